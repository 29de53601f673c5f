/*
 * Slot component base that keeps one item in the inherited items array and drives the slot's UI:
 * icon tint, count and timer texts, background highlight, lock overlay and button. Callers fill
 * the data through one of the InitializeSlot overloads, then set display state with SetEmpty,
 * SetLockState and the text setters. Highlighting goes through a caller-owned reference passed to
 * ChangeActive. The nested shop subclass spends wallet money and adds its item to the inventory.
 */
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace GameItems
{
	public abstract class BaseSlot : DB_Core, Slot
	{

		[SerializeField]
		public Color _imageLockColor;
		[SerializeField]
		public Color _imageUnlockColor;
		public Image image;
		[SerializeField]
		private Image _blockedState;
		public Image backGround;
		public Text countText;
		[SerializeField]
		private Text _timer;
		public Text Timer
		{
			get { return _timer; }
		}

		public bool updateInventory;
		
		public virtual void OnlyIcon(bool state)
		{
			Debug.LogError("OnlyIcon");
		}

		public Color activeColor, inactiveColor;

		private bool _isLock;

		public bool IsLock
		{
			get { return _isLock; }
			set { _isLock = value; }
		}

		private bool _isShouldBeLocked;

		public bool IsShouldBeLocked
		{
			get { return _isShouldBeLocked; }
			set { _isShouldBeLocked = value; }
		}
		public bool isEmpty = false;
		public bool isInactive = false;
		public int StackKey { get; set; }

		/// <summary>
		/// Keeps items as exactly one entry: a null array gets a fresh one, and an array of any
		/// other length is replaced. The handler id is reset to 0 and the count is always written,
		/// so only the id write is skipped when it is unchanged. No UI is touched here.
		/// </summary>
		public virtual void InitializeSlot(int id, int count)
		{
			if (items == null)
			{
				items = new Item[]
				{
					new Item
					{
						id = id,
						count = count
					}
				};
			}
			else
			{
				if (items.Length != 1)
				{
					items = new Item[]
					{
						new Item()
					};
				}
				items[0].handlerId = 0;
				items[0].count = count;
				if (items[0].id == id)
				{
					return;
				}
				items[0].id = id;
			}
		}

		/// <summary>
		/// Only the flags are stored here; the lock visuals change only when SetLockState is
		/// called.
		/// </summary>
		public virtual void InitializeSlot(int id, int count, bool isLock, int stackKey, bool shouldBeLocked = false)
		{
			IsLock = isLock;
			StackKey = stackKey;
			IsShouldBeLocked = shouldBeLocked;
			InitializeSlot(id, count);
		}

		public void InitializeSlot(string name, int count)
		{
			InitializeSlot(BalanceManager.NameToId(name), count);
		}

	    /// <summary>
	    /// activeSlot is the caller's record of the highlighted slot. The previous slot gets
	    /// inactiveColor, this one gets activeColor, and the reference moves here. Calling this on
	    /// the slot that is already active changes nothing.
	    /// </summary>
	    public void ChangeActive(ref BaseSlot activeSlot)
	    {
		    if (activeSlot == this)
		    {
			    return;
		    }
		    if (activeSlot != null) activeSlot.backGround.color = inactiveColor;
		    activeSlot = this;
		    activeSlot.backGround.color = activeColor;
	    }
		
		public abstract void SetActive();

		/// <summary>
		/// Unlike the two-argument overload, this keeps handlerId. On the reuse path it also shows
		/// the count text and reloads the sprite when the id changes. When items was null, only the
		/// data is created.
		/// </summary>
		public virtual void InitializeSlot(int id, int count, int handlerId)
		{
			if (items == null)
			{
				items = new Item[]
				{
					new Item
					{
						id = id,
						count = count,
						handlerId = handlerId
					}
				};
			}
			else
			{
				if (items.Length != 1)
				{
					items = new Item[] { new Item() };
				}

				items[0].count = count;
				items[0].handlerId = handlerId;
				
				SetActiveCountText(true);
				countText.text = count.ToString();
				
				if (items[0].id == id)
				{
					return;
				}

				items[0].id = id;
				image.sprite = GetItemSprite(items[0].id);
			}
		}

		public void SetCountText(string text)
		{
			if (countText != null && countText.enabled)
			{
				countText.text = text;
			}
		}

		public void Despawn()
		{
			SmartPool.Instance.Despawn(this.gameObject);
		}

		public void SetActiveCountText(bool state)
		{
			if (countText != null)
			{
				countText.gameObject.SetActive(state);
				countText.enabled = state;
			}
		}

		/// <summary>
		/// Empty clears the stored id to 0 and hides the icon by tinting it clear. The timer text
		/// is hidden in both cases.
		/// </summary>
		public virtual void SetEmpty(bool state)
		{
			if (state && items != null && items.Length > 0)
			{
				items[0].id = 0;
			}
			isEmpty = state;
			SetActiveCountText(!state);
			SetActiveTimerText(false);
			image.color = !state ? Color.white : Color.clear;
		}

		public void SetInteractive(bool state)
		{
			GetComponent<Button>().interactable = state;
		}

		public void SetActiveTimerText(bool state)
		{
			if (Timer != null)
			{
				Timer.gameObject.SetActive(state);
				Timer.enabled = state;
			}
		}

		public void SetTimer(string timer)
		{
			if (Timer != null)
			{
				Timer.text = timer;
			}
		}

		/// <summary>
		/// Reads items[0], so items must hold an entry whenever the overlay image is assigned. The
		/// overlay is forced on for the id named RupertCoconut and for any id whose name contains
		/// "Chest"; otherwise it follows IsShouldBeLocked. state only picks the icon tint.
		/// </summary>
		public virtual void SetLockState(bool state)
		{
            if (_blockedState != null)
			{
				if (BalanceManager.IdToName(items[0].id) == "RupertCoconut" || BalanceManager.IdToName(items[0].id).Contains("Chest"))
					_blockedState.enabled = true;
				else
					_blockedState.enabled = IsShouldBeLocked;
			}
			image.color = !state ? _imageUnlockColor :  _imageLockColor ;
		}

		public virtual void ResetLockState()
		{
			IsLock = false;
			SetLockState(false);
		}
	}

	public class ShopSlot : BaseSlot
	{
		public Image itemImage;
		public Text priceText;
		public int price;

		public override void SetActive()
		{
		}

		/// <summary>
		/// The item is added to the inventory before the price is taken from the wallet. Without
		/// enough money an error dialog is shown and nothing changes.
		/// </summary>
		public void BuyThis()
		{
			if (Wallet.CanBuy(price))
			{
				SA.Analytics.Google.Manager.Client.SendTransactionHit(items[0].id.ToString(), "items", price.ToString(), 0, 0, 0);
				InventoryDB.inventoryDB.AddItem(items[0].id, items[0].count);
				Wallet.Buy(price); 
			}
			else
			{
                ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney, null, null);
			}
		}
	}
}
