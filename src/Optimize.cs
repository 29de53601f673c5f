/*
 * Unloads unused assets once each time the inspector flag is ticked, even in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Optimize : MonoBehaviour
{
    [SerializeField]
    bool O;

    void Update ()
    {
        if (O)
        {
            O = false;
            Resources.UnloadUnusedAssets ();
        }
            
    }
}
