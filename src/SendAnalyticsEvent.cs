/*
 * Sends an event with the configured category, action and label through MySingleton's
 * googleAnalytics, either when the lifecycle point chosen by type is reached or whenever BtnSend
 * is called.
 */
using UnityEngine;

public class SendAnalyticsEvent : MonoBehaviour
{
    public string category;
    public string action;
    public string label;

    [SerializeField] EventType type;

    /// <summary>
    /// For update and manual nothing is sent automatically here; only BtnSend or a subclass sends
    /// for them.
    /// </summary>
    private enum EventType { start, update, onEnable, onDisable, manual }

    public void Start()
    {
        if (type == EventType.start)
            SendEvent();
    }

    public void OnEnable()
    {
        if (type == EventType.onEnable)
            SendEvent();
    }

    public void OnDisable()
    {
        if (type == EventType.onDisable)
            SendEvent();
    }

    public void BtnSend()
    {
        SendEvent();
    }

    protected virtual void SendEvent()
    {
        MySingleton.Instance.googleAnalytics.SendEvent(category, action, label);
    }
}
