/*
 * Turns on the assigned Behaviour once, delay seconds after Start.
 */
using UnityEngine;

public class DelayActivate : MonoBehaviour
{
    [SerializeField] float delay;
	[SerializeField] Behaviour beh;
	
	void Start ()
    {
        Invoke("Activate", delay);
    }
	
    void Activate()
    {
        beh.enabled = true;
    }
}
