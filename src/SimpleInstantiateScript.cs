/*
 * Spawns its prefab at this object's position on Awake. If the copy has a DB_Core, it is made
 * pickup-able and physical.
 */
using UnityEngine;

public class SimpleInstantiateScript : MonoBehaviour
{
    public static SimpleInstantiateScript instance;
    public GameObject prefab;
    private GameObject spawned;

    public void Awake()
    {
        if (spawned == null)
        {
            spawned = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;
            var db = spawned.GetComponent<GameItems.DB_Core>();

            if (db)
            {
                db.isPickupAble = true;
                spawned.GetComponent<Rigidbody>().useGravity = true;
                spawned.GetComponent<Rigidbody>().isKinematic = false;
                // The copy needs a Rigidbody and a BoxCollider. GetComponentInChildren checks the
                // root first, so it may return the same collider again.
                spawned.GetComponent<BoxCollider>().isTrigger = false;
                spawned.GetComponentInChildren<BoxCollider>().isTrigger = false;
            }

        }
    }
}
