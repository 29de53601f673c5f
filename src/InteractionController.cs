/*
 * Handles tap interaction and the delayed pickup of spawned items. OnClick casts a ray from the
 * camera through the tap point up to the pickup range. For each hit with an interactable that can
 * interact, it creates a pickup-progress effect whose callback calls Use. SpawnPickupable spawns
 * from the pool and queues non-tappable items, merging them by first item id. After pickupPause
 * seconds the queue is used and cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GameItems;

using RootMotion;

using UnityEngine;

public class InteractionController : MonoBehaviour
{
	private const float pickupPause = 2f;

	/// <summary>
	/// Set in Awake, so the latest awakened instance wins.
	/// </summary>
	public static InteractionController instance;

	public Action<DB_Core> ItemPickuped;

	private List<DB_Core> itemsToAdd = new List<DB_Core>();

	private void Awake()
	{
		instance = this;
	}

	public static void OnClick(Vector3 pos)
	{
		bool actionIsFound = false;
		// RaycastAll returns every hit in no guaranteed order, and each matching hit gets its own
		// effect.
		RaycastHit[] hits = Physics.RaycastAll(SettingsController.Instance.GetNPCamera().ScreenPointToRay(pos), PickupTrigger.instance.InteractRange);
		foreach (RaycastHit hit in hits)
		{
			IInteractable[] iinteractables = hit.collider.GetComponents<IInteractable>();
			if (iinteractables.Length == 0)
			{
				// Parents are searched only when the hit collider itself has no interactable.
				iinteractables = hit.collider.GetComponentsInParent<IInteractable>();
			}
			if (iinteractables == null)
			{
				return;
			}
			IInteractable firstInteractable = iinteractables.FirstOrDefault(i => i.canInteract);
			if (firstInteractable == null)
			{
				continue;
			}
			MonoBehaviour scriptMostInteractable = (MonoBehaviour)firstInteractable;
			if (scriptMostInteractable == null)
			{
				continue;
			}
			PuckupProgressArgs args = new PuckupProgressArgs() { WorldPosition = hit.point, Time = firstInteractable.interactTime, Callback = () =>
{
	firstInteractable.Use();
} };
			Singleton<EffectController>.instance.CreateEffect(Effect2DType.PickupProgress, args);
			actionIsFound = true;
		}
		if (!actionIsFound)
		{
			// With no match, the effect is still created, with zero time and no callback.
			PuckupProgressArgs args = new PuckupProgressArgs() { WorldPosition = Vector3.zero, Time = 0f, Callback = null };
			Singleton<EffectController>.instance.CreateEffect(Effect2DType.PickupProgress, args);
		}
	}

	public void SpawnPickupable(GameObject prefab, Vector3 position, Quaternion rot)
	{
		GameObject resourcePrefab = SmartPool.Instance.Spawn(prefab, position, rot);
		DB_Core dbItem = resourcePrefab.GetComponentInParent<DB_Core>();
		// Tappable items are used on tap and are not queued for automatic pickup.
		if (dbItem != null && dbItem.canInteract)
		{
			return;
		}
		// Merging by the first item id: 3 wood pending plus 2 wood spawned leaves one entry of 5,
		// and the new item is not queued.
		DB_Core repeatedDBItem = itemsToAdd.FirstOrDefault(x => ((x.items != null) && (x.items[0].id == dbItem.items[0].id)));
		if (repeatedDBItem == null)
		{
			itemsToAdd.Add(dbItem);
		}
		else
		{
			repeatedDBItem.items[0].count += dbItem.items[0].count;
		}
		// Each non-tappable spawn starts its own coroutine, even when merged.
		if (dbItem != null && !dbItem.canInteract)
		{
			StartCoroutine(DelayedPickup(dbItem));
		}
	}

	/// <summary>
	/// The first coroutine to finish uses and clears the whole queue; later ones find it empty but
	/// still raise ItemPickuped and despawn their own item.
	/// </summary>
	private IEnumerator DelayedPickup(DB_Core item)
	{
		yield return new WaitForSeconds(pickupPause);
		if (ItemPickuped != null)
		{
			ItemPickuped(item);
		}
		Effect2DMoveIconArgs args = new Effect2DMoveIconArgs() { ViewportPosition = SettingsController.Instance.GetNPCamera().WorldToViewportPoint(item.transform.position),
			Icon = DB_Core.GetItemSprite(((AllItems)item.items[0].id).ToString())
		};
		Singleton<EffectController>.instance.CreateEffect(Effect2DType.MoveIcon, args);
		item.Despawn();
		foreach (DB_Core dbItem in itemsToAdd)
		{
			dbItem.Use();
		}
		itemsToAdd.Clear();
	}
}
