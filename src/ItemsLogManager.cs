/*
 * Spawns pooled log entries from a prefab under root, or under this object when root is unset, and
 * fills each entry with an item id and count.
 */
using UnityEngine;

public class ItemsLogManager : MonoBehaviour
{
	public static ItemsLogManager instance;

	public GameObject prefab;

	public Transform root;

	public void AddLog(int id, int count)
	{
		GameObject obj = SmartPool.Instance.Spawn(prefab);
		obj.transform.SetParent(root ? root : base.transform);
		obj.transform.localScale = Vector3.one;
		obj.GetComponent<LoggingSlot>().InitializeSlot(id, count);
	}

	private void Awake()
	{
		instance = this;
	}
}
