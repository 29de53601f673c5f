using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SmartPool's store for one prefab name. Spawn reuses the copy despawned first when there is one and
/// otherwise instantiates the given prefab; copies carry the prefab's name, so SmartPool finds
/// their pool again by name. Despawned copies wait inactive under the pool's parent.
/// </summary>
public class Pool
{
    public string poolName;
    public List<GameObject> spawned = new List<GameObject>();

    private readonly List<GameObject> _despawned = new List<GameObject>();
    private readonly Transform _parent;

    public Pool(GameObject prefab, Transform parent)
    {
        poolName = prefab.name;
        _parent = parent;
    }

    public GameObject Spawn(GameObject prefab)
    {
        GameObject go = null;
        // Copies destroyed with their scene compare equal to null and are skipped.
        while (go == null && _despawned.Count > 0)
        {
            go = _despawned[0];
            _despawned.RemoveAt(0);
        }
        if (go == null)
        {
            go = (GameObject)Object.Instantiate(prefab);
            go.name = poolName;
        }
        go.transform.SetParent(null);
        spawned.Add(go);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Also takes objects this pool never spawned (scene objects of the same name).
    /// </summary>
    public void Despawn(GameObject go)
    {
        spawned.Remove(go);
        go.SetActive(false);
        go.transform.SetParent(_parent);
        if (!_despawned.Contains(go))
        {
            _despawned.Add(go);
        }
    }

    public void DespawnAll()
    {
        foreach (var go in spawned.ToArray())
        {
            if (go != null)
            {
                Despawn(go);
            }
        }
        spawned.Clear();
    }
}
