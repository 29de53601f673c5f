/*
 * Gives call points for timing, event and screen analytics; every method body here is empty, so
 * the calls record nothing.
 */
using UnityEngine;

public class GoogleAnalyticsService {

    public GoogleAnalyticsService ()
    {
    }

    public void TrackTime (string category, string variable, int time, string label)
    {
    }

    public void SendEvent (string category, string action, string label)
    {
    }

    public void SendEvent (string category, string action, string label, int p3)
    {
    }

    public void SendScreen(string screenName)
    {
    }
}
