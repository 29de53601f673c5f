/*
 * Sends an analytics custom event at most once per PlayerPrefs store by recording a PlayerPrefs
 * key after the first send.
 */
namespace DevToDev
{
    public class DevToDevOneTimeEvent
    {
        private string _prefsName;
        private string _eventName;
        private CustomEventParams _eventParams;

        public DevToDevOneTimeEvent(string prefsName, string eventName, CustomEventParams customParams)
        {
            _prefsName = prefsName;
            _eventName = eventName;
            _eventParams = customParams;
        }

        public DevToDevOneTimeEvent(string prefsName, string eventName)
            : this(prefsName, eventName, null) { }

        /// <summary>
        /// Returns this in both paths, so calls can chain. Example: the first call finds no key,
        /// sends, and sets the key to 1; the second call finds the key and returns without sending.
        /// </summary>
        public DevToDevOneTimeEvent Send()
        {
            if (UnityEngine.PlayerPrefs.HasKey(_prefsName))
                return this;

            // The object cast compares the reference directly, and null params fall back to the
            // overload without parameters.
            if ((object)_eventParams != null)
                Analytics.CustomEvent(_eventName, _eventParams);
            else
                Analytics.CustomEvent(_eventName);

            // Only the key's presence is tested above, so the stored value 1 itself is never read.
            UnityEngine.PlayerPrefs.SetInt(_prefsName, 1);

            return this;
        }
    }
}
