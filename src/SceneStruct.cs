/*
 * Serializable record pairing a position with a scene name and a bundle name.
 */
using UnityEngine;

[System.Serializable]
public struct SceneStruct
{
    public Vector3 coords;
    public string sceneName;
    public string bundleName;
}
