/*
 * Shows one inventory stack as a UI slot and decides its lock, timer and count display. It asks
 * InventoryDB whether the item has a running recovery timer. On selection it either opens the item
 * description or, for slots tagged fastSlot, the context menu.
 */
using GALMEZA.Patterns;
using UnityEngine.UI;
using UnityEngine;
using GameItems;


public class InventorySlot : BaseSlot {

	public static BaseSlot lastInventory;

	private int count;

	[SerializeField]
	private Image _lockImage;

	/// <summary>
	/// Stores the lock flags before the two-argument overload runs, because that overload reads
	/// IsLock to pick what to display.
	/// </summary>
	public override void InitializeSlot(int id, int count, bool isLock, int stackKey, bool shouldBeLocked)
	{
		IsLock = isLock;

		StackKey = stackKey;

		IsShouldBeLocked = shouldBeLocked;

		InitializeSlot(id, count);
	}
	
	public override void InitializeSlot (int id, int count) {
		base.InitializeSlot(id, count);
		isEmpty = false;
		SetActiveCountText (true);
		this.count = count;
		if (countText != null) {
			countText.text = count.ToString ();
		}
		image.color = Color.white;
		Sprite sprite = DB_Core.GetItemSprite (id);
		// A slot whose item has no sprite is returned to the pool at once, before any lock or
		// timer state is applied.
		if (sprite == null) {
			SmartPool.Instance.Despawn (gameObject);
			return;
		}
		image.sprite = sprite;
		backGround.color = new Color(255f,255f,255f,255f);
		
		//has active timer
		bool hasTimer = InventoryDB.Instance.AddToLockedItems (id) != null;
		
		// A timer or a locked stack both lock the slot. The count text shows only when neither
		// applies.
		SetLockState(hasTimer || IsLock);
		SetActiveTimerText (hasTimer);
		SetActiveCountText (!hasTimer && !IsLock);

		SetActiveLockImage(IsLock);

	}

	public override void SetActive () {
		
		// Empty or zero-count slots ignore selection. A tame-rod item under a timer returns early,
		// after the analytics event, without opening any menu.
		if (isEmpty) return;
		
		if (count <= 0) return;
		
		ChangeActive (ref lastInventory);
		
		MySingleton.Instance.googleAnalytics.SendEvent ("Interface", "Inventory Slot SetActive " + DB_Core.IdToName (items[0].id), "Slots", 1);
		
	if (TamingRod.Instance.CheckTameRodInLockedItems (items [0].id)) {
		return;
	}
	if (IsLock) {
			TipsController.instance.SetTip ("Unlock the inventory slots or transfer excess items to the chest");
		}
		if (!gameObject.CompareTag ("fastSlot")) {
			ItemDescription.Instance.SetDescription (BalanceManager.GetItemData (items[0].id).itemType, items[0].id, this, false, !IsLock);
		} else {
			GameItems.ContextMenu.Instance.SetActive (transform,BalanceManager.GetItemData (items[0].id).itemType, items[0].id);
		}
	}

	public void SetActiveLockImage(bool state)
	{
		if (_lockImage != null)
			_lockImage.gameObject.SetActive(state);
	}
}
