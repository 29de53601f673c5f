/*
 * Component whose Start and Update bodies are empty, so it adds no runtime behaviour.
 */
using GALMEZA.EnvironmentStates;
using UnityEngine;

using Object = UnityEngine.Object;

public class LocationRenderers : MonoBehaviour {

    private void Start() {
    }
    
    private void Update() {
    }

}
