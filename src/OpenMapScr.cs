/*
 * Reports map open and close as analytics screens and raises the map-opened game event with true
 * or false.
 */
using UnityEngine;
using GameEvents;

public class OpenMapScr : MonoBehaviour {

	public void OpenMap()
    {
		MySingleton.Instance.googleAnalytics.SendScreen ("Screen _ OpenMap");
        EventManager.Instance.RaiseOnMapOpened(true);
    }

    public void CloseMap()
    {
		MySingleton.Instance.googleAnalytics.SendScreen ("Screen _ CloseMap");
        EventManager.Instance.RaiseOnMapOpened(false);
    }
}
