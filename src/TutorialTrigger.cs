/*
 * Raises the static tutorial end action when an object tagged Player leaves this trigger, provided
 * something has subscribed.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    public static System.Action tutorialEnd;

    private void OnTriggerExit(Collider _collider)
    {
        if (_collider.CompareTag("Player") && tutorialEnd != null)
        {
            tutorialEnd();
        }
    }
}
