using UnityEngine;

/// <summary>
/// Runs ContiniousEffectsController every frame; the controller is a ScriptableObject, which the
/// engine never updates by itself.
/// </summary>
public class ContiniousEffectsRunner : MonoBehaviour
{
    private void Update()
    {
        ContiniousEffectsController.Instance.Update();
    }
}
