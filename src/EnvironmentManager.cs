/*
 * Looks up a serialized environment prefab by name. Each prefab name is cut at its first space and
 * then at its first '(', and compared with the requested name cut at its first space. "Pine(2)"
 * matches a request for "Pine 7"; the first match wins, and null means none matched.
 */
using GameItems;
using GALMEZA.Patterns;
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentManager : Singleton<EnvironmentManager>
{
    [SerializeField]
    private List<GameObject> _environmentObjects;

    public GameObject GetEnvironmentObject(string prefabName)
    {
        foreach(var envObject in _environmentObjects)
        {
            var s = envObject.name.Split(new char[1] { ' ' })[0];
            s = s.Split(new char[1] { '(' })[0];
            if (s == prefabName.Split(new char[1] { ' ' })[0])
                return envObject;
        }
        return null;
    }
}
