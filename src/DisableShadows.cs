/*
 * Edit-mode helper whose two inspector booleans act as one-shot buttons. When either is ticked,
 * the next Update clears it and rewrites shadow casting, shadow receiving and reflection-probe use
 * on every Renderer in this object and its children. If both are ticked in the same frame, the
 * disable pass runs first and the enable pass overwrites it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DisableShadows : MonoBehaviour {
    public bool disableShadows = false;
    public bool enableShadows = false;
	
	void Start () {
	}
		
	void Update ()
	{
	    if (disableShadows)
	    {
            // Cleared before the pass so each tick applies it once.
            disableShadows = false;
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer rd in renderers)
            {
                rd.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                rd.receiveShadows = false;
                rd.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            }
        }

        if (enableShadows)
        {
            enableShadows = false;
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer rd in renderers)
            {
                rd.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                rd.receiveShadows = true;
                rd.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Simple;
            }
        }
    }
	
}
