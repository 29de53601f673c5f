using System;
using System.Collections.Generic;
using UnityEngine;

public class TriggerScript : MonoBehaviour
{
    public enum TriggerType
    {
        TutorialCrouch = 0,
        TutorialBucket = 1,
        TutorialRockFall = 2,
        CubeEnter = 3,
        LionAgression = 4
    }

    public TriggerType type;
    public Dictionary<TriggerType, Action> actions;

    public static event Action crouch;
    public static event Action bucket;
    public static event Action rockFall;
    public static event Action cubeEnter;
    public static event Action lionAgression;

    void OnTriggerEnter(Collider collider)
    {
        // Each trigger type maps to its own event.
        actions = new Dictionary<TriggerType, Action>();
        // The table is rebuilt on every entry because Add stores each event's delegate as it is at
        // that moment, which picks up the current subscribers.
        actions.Add(TriggerType.TutorialCrouch, crouch);
        actions.Add(TriggerType.TutorialBucket, bucket);
        actions.Add(TriggerType.TutorialRockFall, rockFall);
        actions.Add(TriggerType.CubeEnter, cubeEnter);
        actions.Add(TriggerType.LionAgression, lionAgression);

        Action action;
        // Fires only for colliders carrying PlayerStats, and only when the event for this
        // trigger's type has subscribers. Any other collider does nothing.
        if(collider.GetComponent<PlayerStats>() && actions.TryGetValue(type, out action) && action != null)
            action();
    }
}
