/*
 * Base analytics listener that forwards events and timings to the googleAnalytics object held by
 * MySingleton.
 */
using System;

namespace Analytics {
    public abstract class AbstractListener : IListener {
        protected AbstractListener() {

        }

        public void TrackEvent(string category, string action, string label="", int value = 1) {
            MySingleton.Instance.googleAnalytics.SendEvent(category,action, label, value);

            string str = string.Format("category:{0},action:{1}, label:{2}, value{3}", category, action, label, value);
            Log(str);
        }

        public void TrackTime(string category, string variable, TimeSpan time, string label) {
            // Convert.ToInt32 rounds to the nearest millisecond, e.g. 1.5 s gives 1500, and throws
            // OverflowException for spans beyond int range, about 24.8 days.
            Int32 miliseconds = Convert.ToInt32(time.TotalMilliseconds);
            MySingleton.Instance.googleAnalytics.TrackTime(category, variable, miliseconds, label);
        }

        void Log(string message) {
        }

    }
}
