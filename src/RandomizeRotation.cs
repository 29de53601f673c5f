/*
 * Each axis gets a uniform random angle from zero up to its maxAngles value. That random rotation
 * is combined with the fixed multiAngle rotation, which is applied first. ExecuteInEditMode makes
 * this also run in the editor.
 */
using System;
using UnityEngine;

/// <summary>
/// Randomize object rotation. Changes transform.rotation when object enable
/// </summary>
[ExecuteInEditMode]
public class RandomizeRotation : MonoBehaviour {

    [SerializeField]
    private Vector3 maxAngles;

    [SerializeField]
    private Vector3 multiAngle;

    void OnEnable()
    {
        transform.rotation = Quaternion.Euler(
            UnityEngine.Random.Range(0, maxAngles.x),
            UnityEngine.Random.Range(0, maxAngles.y),
            UnityEngine.Random.Range(0, maxAngles.z))
            * Quaternion.Euler(multiAngle.x, multiAngle.y, multiAngle.z);
    }
}
