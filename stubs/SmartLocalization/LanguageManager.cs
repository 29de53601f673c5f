// Stand-in for Smart Localization's LanguageManager (plug-in not present): string tables read from language files.
//
// Language file format: one text file a culture, Assets/Resources/Localization/<culture code>.txt (read with
// Resources.Load<TextAsset>("Localization/<culture code>"), e.g. Localization/en-GB.txt, Localization/ru.txt).
// One entry a line: `Category.Key=Value`, split at the first '='; key and value are trimmed of spaces, and the value
// has the two characters \n turned into a line break. Blank lines and lines starting with '#' are
// skipped. A culture is supported when its file exists. The manager starts with en-GB loaded.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;

        public SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }
    }

    public class LanguageManager : MonoBehaviour
    {
        private const string FOLDER = "Localization/";
        private const string DEFAULT_CULTURE = "en-GB";

        private static LanguageManager _instance;
        private readonly Dictionary<string, Dictionary<string, string>> _tables = new Dictionary<string, Dictionary<string, string>>();
        private Dictionary<string, string> _values = new Dictionary<string, string>();

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        public static LanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("LanguageManager");
                    _instance = go.AddComponent<LanguageManager>();
                    _instance.CurrentlyLoadedCulture = new SmartCultureInfo(DEFAULT_CULTURE);
                    _instance._values = _instance.LoadTable(DEFAULT_CULTURE) ?? new Dictionary<string, string>();
                }
                return _instance;
            }
        }

        public static void SetDontDestroyOnLoad()
        {
            DontDestroyOnLoad(Instance.gameObject);
        }

        public bool IsCultureSupported(string languageCode)
        {
            return LoadTable(languageCode) != null;
        }

        public void ChangeLanguage(string languageCode)
        {
            var table = LoadTable(languageCode);
            if (table == null)
            {
                Debug.LogWarning("LanguageManager: culture not supported: " + languageCode);
                return;
            }
            _values = table;
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
        }

        /// <summary>The value of the key in the loaded culture, or an empty text when the key is absent (ErrorDialog relies on it).</summary>
        public string GetTextValue(string key)
        {
            string value;
            return key != null && _values.TryGetValue(key, out value) ? value : string.Empty;
        }

        /// <summary>Every key of the loaded culture that starts with the category, e.g. "Item." gives "Item.Axe".</summary>
        public List<string> GetKeysWithinCategory(string category)
        {
            var keys = new List<string>();
            foreach (string key in _values.Keys)
                if (key.StartsWith(category, System.StringComparison.Ordinal))
                    keys.Add(key);
            return keys;
        }

        // Parsed tables are kept per culture, since the game switches cultures back and forth while it looks up.
        private Dictionary<string, string> LoadTable(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode))
                return null;
            Dictionary<string, string> table;
            if (_tables.TryGetValue(languageCode, out table))
                return table;
            var asset = Resources.Load<TextAsset>(FOLDER + languageCode);
            if (asset == null)
                return null;
            table = new Dictionary<string, string>();
            foreach (string raw in asset.text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                int eq = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || eq <= 0)
                    continue;
                table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            }
            _tables[languageCode] = table;
            return table;
        }
    }
}
