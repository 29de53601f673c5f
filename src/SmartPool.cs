/*
 * Pools game objects by prefab name, with one Pool per name, each under its own child transform of
 * the SmartPool object. Instance creates a host object on first use if none exists, and Awake also
 * registers any SmartPool placed in a scene. Every Spawn overload goes through Spawn(GameObject),
 * which finds or creates the pool and hands the work to it; the overloads then set position,
 * rotation, parent and scale. Despawn finds the pool the same way and can be delayed with a
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class SmartPool : MonoBehaviour {
    private static SmartPool m_instance;

    public static SmartPool Instance {
        // Creates a new "SmartPool" object the first time Instance is read while none is
        // registered.
        get { return m_instance != null ? m_instance : (m_instance = new GameObject("SmartPool").AddComponent<SmartPool>()); }
    }

    private List<Pool> pools = new List<Pool>();

    private void Awake() {
        m_instance = this;
    }

    private Pool FindTargetPool(GameObject prefab) {
        // Matches on name alone and takes the first match, so different prefabs with the same name
        // share one pool.
        return pools.FirstOrDefault(pool => pool.poolName == prefab.name);
    }

    public GameObject Spawn(GameObject prefab) {
        if (prefab == null) {
            Debug.LogError("Trying spawn NULL");
            return null;
        }

        // The first spawn of a name creates its pool.
        var targetPool = FindTargetPool(prefab) ?? AddPool(prefab);
        if (targetPool == null) {
            return null;
        }

        return targetPool.Spawn(prefab);
    }
    public bool IsSpawned(GameObject go) {
        // Checks the spawned set of every pool in turn.
        return pools.Any(pool => pool.spawned.Contains(go));
    }

    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation) {
        if (prefab == null) {
            Debug.LogError("Trying spawn NULL");
            return null;
        }

        var instanseTransform = Spawn(prefab).transform;
        instanseTransform.position = position;
        instanseTransform.rotation = rotation;
        return instanseTransform.gameObject;
    }
    public GameObject Spawn(int ID, Vector3 position, Quaternion rotation) {
        // The ID is turned into an item name and loaded from the "Items/" Resources folder.
        var instanseTransform = Spawn((GameObject)Resources.Load("Items/" + GameItems.DB_Core.IdToName(ID))).transform;
        instanseTransform.position = position;
        instanseTransform.rotation = rotation;
        return instanseTransform.gameObject;
    }


    public GameObject Spawn(GameObject prefab, Transform parent, Vector3 localScale) {
        if (prefab == null) {
            Debug.LogError("Trying spawn NULL");
            return null;
        }

        var instanseTransform = Spawn(prefab).transform;
        // SetParent keeps the world pose by default; only the local scale is then set.
        instanseTransform.SetParent(parent);
        instanseTransform.localScale = localScale;
        return instanseTransform.gameObject;
    }

    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent, Vector3 localScale) {
        if (prefab == null) {
            Debug.LogError("Trying spawn NULL");
            return null;
        }

        // The pose is set before reparenting, and because SetParent keeps world position, the
        // object stays at the given world position.
        var instanseTransform = Spawn(prefab, position, rotation).transform;
        instanseTransform.SetParent(parent);
        instanseTransform.localScale = localScale;
        return instanseTransform.gameObject;
    }

    IEnumerator DespCor(GameObject prefab, float time) {
        yield return new WaitForSeconds(time);
        Despawn(prefab);
    }

    public void Despawn(GameObject prefab) {
        if (prefab == null) {
            Debug.LogError("TRY TO DESPAWN NULL");
            return;
        }

        // An object whose name matches no pool gets a new, empty pool before the Despawn call.
        var targetPool = FindTargetPool(prefab) ?? AddPool(prefab);
        targetPool.Despawn(prefab);
    }

    /// <summary>
    /// The delay coroutine runs on this component, so disabling it drops any pending despawns.
    /// </summary>
    public void Despawn(GameObject prefab, float time) {
        StartCoroutine(DespCor(prefab, time));
    }
    public void DespawnAll() {
        foreach (var pool in pools) {
            pool.DespawnAll();
        }
    }

    private Pool AddPool(GameObject prefab) {
        if (prefab == null) {
            return null;
        }
        Pool result;

        var poolParent = new GameObject(prefab.name).transform;
        poolParent.SetParent(transform);

        result = new Pool(prefab, poolParent);
        pools.Add(result);
        return result;
    }
}
