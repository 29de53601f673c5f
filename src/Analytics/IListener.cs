using System;

namespace Analytics
{
    public interface IListener
    {
        /// <summary>
        /// Tracks when a event occurs within the application
        /// </summary>
        void TrackEvent(string category, string action, string label, int value);

        /// <summary>
        /// Reports a measured duration for category and variable, tagged with label.
        /// </summary>
        void TrackTime(string category, string variable, TimeSpan time, string label);
    }
}
