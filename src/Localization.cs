/*
 * Wraps the SmartLocalization LanguageManager. Static getters join a category prefix such as
 * "Item." to a key and look it up, falling back to English when the current text is empty and to
 * the bare key when nothing is found. The chosen culture code is stored in PlayerPrefs under
 * "Language", with en-GB as the default. Start loads en-GB first, then the saved language, and
 * then syncs the dropdown.
 */
using GameEvents;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Localization : MonoBehaviour
{
	public delegate void OnFailedGetKeyDelegate(string key);

	private const string DEFAULT_LANGUAGE_CODE = "en-GB";

	public static Localization instance;

	[SerializeField] private Font ru;

	[SerializeField] private Font en;

	[SerializeField] private Dropdown dd;

	/// <summary>
	/// Compared with the stored culture code from PlayerPrefs, not with the culture currently
	/// loaded.
	/// </summary>
	private static readonly List<string> _hieroglyphLanguages = new List<string>
	{
		"zh-CN",
		"ja-JP",
		"th-TH",
		"ko"
	};

	public Text[] allTexts;

	public Transform transf;

	public bool getTexts;

	public static event OnFailedGetKeyDelegate OnGetKeyFailed;

	public static event OnFailedGetKeyDelegate OnGetKeyEmpty;

	public static string GetCultureCode()
	{
		return PlayerPrefs.GetString("Language", DEFAULT_LANGUAGE_CODE);
	}

	private void Awake()
	{
		instance = this;
		LanguageManager.SetDontDestroyOnLoad();
	}

	[ExecuteInEditMode]
	private void Start()
	{
		// en-GB is loaded first so that a base language is active even when no preference has been
		// saved.
		if (LanguageManager.Instance.IsCultureSupported(DEFAULT_LANGUAGE_CODE))
		{
			LanguageManager.Instance.ChangeLanguage(DEFAULT_LANGUAGE_CODE);
		}
		if (PlayerPrefs.HasKey("Language"))
		{
			SetLocale(PlayerPrefs.GetString("Language"));
		}
		SetCurrentImage();
	}

	private void SetCurrentImage()
	{
		if (dd != null)
		{
			for (int i = 0; i < dd.options.Count; i++)
			{
				// Dropdown option texts have to be culture codes for a match; if several options
				// match, the last one wins.
				if (string.Equals(dd.options[i].text, LanguageManager.Instance.CurrentlyLoadedCulture.languageCode))
				{
					dd.captionImage.sprite = dd.options[i].image;
					dd.value = i;
				}
			}
		}
	}

	public static string GetTutorialLane(string engName)
	{
		return GetValueWithinCategory("Tutorial.", engName);
	}

	public static string GetItemName(string engName)
	{
		return GetValueWithinCategory("Item.", engName);
	}

	public static string GetTip(string engName)
	{
		return GetValueWithinCategory("Tips.", engName);
	}

	public static string GetTabName(string engName)
	{
		return GetValueWithinCategory("Tab.", engName);
	}

	public static string GetFishingName(string engName)
	{
		return GetValueWithinCategory("Fishing.", engName);
	}

	public static string GetDescriptionLane(string engName)
	{
		return GetValueWithinCategory("Description.", engName);
	}

	public static string GetQuestNotification(string engName)
	{
		return GetValueWithinCategory("QuestNotification.", engName);
	}

	public static string GetGameName(string engName)
	{
		return GetValueWithinCategory("Game.", engName);
	}

	public static string GetSourceName(string engName)
	{
		return GetValueWithinCategory("SourceName.", engName);
	}

	public static string GetError(string engName)
	{
		return GetValueWithinCategory("Error.", engName);
	}

	/// <summary>
	/// Splits at the first dot. For "Item.Axe", num is 4, engName is ".Axe" and category is "Item",
	/// so the lookup key becomes "Item.Axe", and a miss returns ".Axe". A key with no dot makes
	/// Substring throw, and the catch looks up the whole key directly, returning it unchanged when
	/// the text is empty.
	/// </summary>
	public static string GetValueWithinCategory(string fullKey)
	{
		string result;
		try
		{
			int num = fullKey.IndexOf('.');
			string engName = fullKey.Substring(num);
			string category = fullKey.Remove(num);
			result = GetValueWithinCategory(category, engName);
		}
		catch
		{
			string textValue = LanguageManager.Instance.GetTextValue(fullKey);
			result = ((!string.IsNullOrEmpty(textValue)) ? textValue : fullKey);
		}
		return result;
	}

	public static string GetValueWithinCategory(string category, string key)
	{
		// Without a LanguageManager instance, the key is returned unchanged.
		if (!LanguageManager.HasInstance)
		{
			return key;
		}
		List<string> keysWithinCategory = LanguageManager.Instance.GetKeysWithinCategory(category);
		if (keysWithinCategory.Exists((string x) => x == category + key))
		{
			string text = LanguageManager.Instance.GetTextValue(keysWithinCategory.Find((string x) => x == category + key));
			if (string.IsNullOrEmpty(text))
			{
				// Switches to en-GB only long enough to read the fallback, then restores the
				// current culture; when en-GB is already loaded, an empty text falls through to
				// the key.
				string languageCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
				string text2 = string.Empty;
				if (languageCode != "en-GB")
				{
					LanguageManager.Instance.ChangeLanguage("en-GB");
					text2 = LanguageManager.Instance.GetTextValue(keysWithinCategory.Find((string x) => x == category + key));
					LanguageManager.Instance.ChangeLanguage(languageCode);
				}
				text = ((!string.IsNullOrEmpty(text2)) ? text2 : key);
			}
			return text;
		}
		return key;
	}

	public void SetLocale(Dropdown dropdown)
	{
		if (!(dropdown == null))
		{
			// The selected option text is used directly as the culture code; a null dropdown is
			// ignored.
			string text = dropdown.options[dropdown.value].text;
			SetLocale(text);
			DevToDev.CustomEventParams customEventParams = new DevToDev.CustomEventParams();
			customEventParams.AddParam("selected language", text);
			DevToDev.Analytics.CustomEvent("Language switch", customEventParams);
		}
	}

	public void SetLocale(string name)
	{
		PlayerPrefs.SetString("Language", name);
		// The "Menu." keys are used while the MainMenu scene is loaded, and the "Game." keys
		// otherwise.
		string nameKeyPrefix = (SceneManager.GetSceneByName("MainMenu").isLoaded ? "Menu." : "Game.");
		Font font = ((name == "ru") ? ru : en);
		Debug.Log(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode + " -> " + name);
		string languageCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
		// The preference is saved before this check, so choosing the current language still stores
		// it but changes no text or font.
		if (name == languageCode)
		{
			return;
		}
		foreach (string item in LanguageManager.Instance.GetKeysWithinCategory(nameKeyPrefix))
		{
			string textValue = LanguageManager.Instance.GetTextValue(item);
			Text[] array = allTexts;
			foreach (Text text in array)
			{
				// A Text is matched when its content equals the key's value in the current
				// language. The target language is loaded just to read the translation and then
				// switched back, so later matches still compare against the old language. The font
				// changes even when the translation is empty.
				if (text == null || !(text.text == textValue))
				{
					continue;
				}
				LanguageManager.Instance.ChangeLanguage(name);
				string textValue2 = LanguageManager.Instance.GetTextValue(item);
				if (!string.IsNullOrEmpty(textValue2))
				{
					text.text = LanguageManager.Instance.GetTextValue(item);
				}
				text.font = font;
				LanguageManager.Instance.ChangeLanguage(languageCode);
			}
		}
		// The target language stays loaded only after every text has been processed.
		LanguageManager.Instance.ChangeLanguage(name);
	}

	public static bool IsHieroglyphLanguageActive()
	{
		return _hieroglyphLanguages.Contains(GetCultureCode());
	}
}
