/*
 * Acts as one shared hub for game-wide notifications, so code that reports something never needs a
 * direct reference to the code that reacts to it. Each notification has three parts: a private
 * delegate field that holds the current subscribers, a public event whose add and remove accessors
 * change that field, and a public method that calls the field when it is not null. Subscribers
 * attach with Instance.someEvent += handler, and publishers call the matching method on Instance.
 * The delegate runs at once on the publisher's thread and nothing is queued, so a handler attached
 * after a raise never sees that raise.
 */
using System;
using System.Collections.Generic;
using AI;
using GameItems;
using GALMEZA.Patterns;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameEvents
{
	/// <summary>
	/// To add a notification, give it all three parts: a backing field, an event with the same
	/// synchronized add and remove accessors, and a raise method that checks the field for null
	/// before calling it. If the null check is left out, raising with no subscribers throws a
	/// NullReferenceException in the publisher.
	/// </summary>
	public class EventManager
	{
		/// <summary>
		/// Set once, by OnCreate inside the constructor, and read through Instance. No shown code
		/// clears it, so the manager and every delegate it holds stay reachable for the rest of the
		/// run.
		/// </summary>
		private static EventManager _instance;
		/// <summary>
		/// Each backing field starts as null, except the one for the broken tame rod. += builds a
		/// multicast delegate, and removing the last handler sets the field back to null. For
		/// example, add A, then add B, then remove A, then remove B: the field goes null, A, A+B,
		/// B, null.
		/// </summary>
		private System.Action _pickuped;
		private MaterialHandler _setWaterMaterial;
		private System.Action<bool> _setWaterReflection;
		private System.Action<bool> _setSoundEnabled;
		private StringHandler _setTip;
		private System.Action<bool> _setTipBlock;
		private StringHandler _setStaticTip;
		private System.Action<int, int> _onItemRefresh;
		private System.Action<GameObject> _onSlotChosen;
		private System.Action<GameObject> _onChestOpen;
		private System.Action<GameObject> _onItemMoved;
		private System.Action _onSliderAccept;
		private System.Action<GameItems.DB_Chest> _onChestRefresh;
		private System.Action _saveDB;
		private System.Action<List<Item>> _onItemDropped;
		private System.Action<GameObject> _onDB_CoreUsed;
		private System.Action<bool> _inverseView;
		private System.Action _nextDay;
		/// <summary>
		/// The EventHandler&lt;IntValue&gt; fields follow the sender/EventArgs pattern, so a
		/// subscriber must take (object, IntValue) and read the number from val. The IntHandler
		/// fields pass a bare int instead.
		/// </summary>
		private EventHandler<IntValue> _onSave;
		private EventHandler _onAttackStart;
		private IntHandler _onEat;
		private IntHandler _onPlace;
		private IntHandler _onEquip;
		private IntHandler _onFeeding;
		private EventHandler<IntValue> _onFinishAddingGold;
		private IntHandler _addGold;
		private System.Action _onAttackComplete;
		private IntHandler _onCookButton;
		private System.Action _onBundlesLoaded;
		private System.Action _onStartFishing;
		private System.Action<bool> _onFinishFishing;
		private System.EventHandler _locationLoaded;
		private System.Action _dryLense;
		private System.Action<GameItems.ItemData> _unequipItem;
		private System.Action<GameItems.ItemData> _addFastSlot;
		private System.Action _onActiveTab;
		private System.Action _onShopListReady;
		private System.Action<int> _onShopItemBuy;
		private System.Action<int> _onItemPlaced;
		private System.Action<int> _onItemSelectedToPlace;
		private System.Action<int, bool> _onUpdateLockItems;
		private System.Action<int, int> _onDeleteStack;
		private System.Action<InventoryDB_Record[], ItemSource> _onChangeItemRecord;
		private System.Action<int, int> _onAddCapacityBonus;
		private System.Action<AI.SmartAI> _onTameBeast;
		/// <summary>
		/// Starts as an empty lambda, so it is not null even before anyone subscribes. That lambda
		/// instance is never exposed, so no -= can remove it, and the null check in
		/// SelectBrokenTameRod passes even when no real subscriber is left.
		/// </summary>
		private System.Action _onSelectBrokenTameRod = () => { };
		private System.Action _dismissPet;
		private System.Action<int> _onEquipedItemBreak;
		private System.Action<float, float, float, float> _onUpdateStats;
		private System.EventHandler<FloatValue> _updateInterfaceEat;
		private System.EventHandler<FloatValue> _updateInterfaceMadness;
		private System.EventHandler<FloatValue> _updateInterfaceHealth;
		private System.EventHandler<FloatValue> _updateInterfaceArmorHealth;
		private System.EventHandler<FloatValue> _updateInterfaceWater;
		private System.EventHandler<FloatValue> _updateInterfaceBeastHunger;
		private System.EventHandler<FloatValue> _updateInterfaceBeastHealth;
		private FloatHandler _updateInterfaceTime;
		private System.Action<bool> _updateInterfaceArmorIcon;
		private System.Action<int, int> _onItemAdded;
		private System.Action<int> _onCraftItemInfoSet;
		private System.Action<bool> _onMapOpened;
		private System.Action<bool> _onFastUsageOpened;
		private System.Action<int> _onInventoryCategoryCreated;
		private System.Action<int> _onCraftSlotCreated;
		private System.Action<int> _onChangeAutosavePeriod;
		private System.Action<int> _onSetupItemDescription;

		/// <summary>
		/// Private, so only this class can construct an instance. Other code reaches the object
		/// through Instance.
		/// </summary>
		private EventManager()
		{
			// Stores the new object in _instance before the Instance getter performs its own
			// assignment.
			OnCreate ();
		}

		#region events

        /// <summary>
        /// With custom accessors, outside code can only add or remove handlers. It cannot invoke
        /// the event or set it to null; invoking is done by the raise methods below. Every other
        /// event in this region repeats this add/remove pattern with its own field.
        /// </summary>
        public event System.Action pickuped
        {
            // Synchronized on an instance accessor makes the runtime lock the EventManager object
            // while the accessor runs. Two threads adding handlers at once therefore cannot
            // overwrite each other's combined delegate. The raise methods read the field without
            // this lock.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                // Combining appends the handler to the end of the invocation list, and handlers
                // run in the order they were added. Adding the same method twice makes it run
                // twice per raise.
                this._pickuped += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                // Removes the last occurrence of a delegate equal to value. If no such delegate is
                // present, the list does not change. A method group on the same target compares
                // equal, but two separately written lambdas do not, so remove a lambda through the
                // same variable that was used to add it.
                this._pickuped -= value;
            }
        }
        public event MaterialHandler setWaterMaterial
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._setWaterMaterial += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._setWaterMaterial -= value;
            }
        }
        public event System.Action<bool> setWaterReflection
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._setWaterReflection += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._setWaterReflection -= value;
            }
        }
        public event System.Action<bool> setSoundEnabled
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._setSoundEnabled += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._setSoundEnabled -= value;
            }
        }
        public event System.Action<bool> setTipBlock
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._setTipBlock += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._setTipBlock -= value;
            }
        }
        public event StringHandler setTip
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._setTip += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._setTip -= value;
            }
        }
        public event StringHandler setStaticTip
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._setStaticTip += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._setStaticTip -= value;
            }
        }
        /// <summary>
        /// Handlers receive (id, count) in the order OnItemRefresh passes them.
        /// </summary>
        public event System.Action<int, int> onItemRefresh
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onItemRefresh += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onItemRefresh -= value;
            }
        }
        public event System.Action<UnityEngine.GameObject> onSlotChosen
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onSlotChosen += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onSlotChosen -= value;
            }
        }
        public event System.Action<UnityEngine.GameObject> onChestOpen
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onChestOpen += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onChestOpen -= value;
            }
        }
        public event System.Action<UnityEngine.GameObject> onItemMoved
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onItemMoved += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onItemMoved -= value;
            }
        }
        public event System.Action onSliderAccept
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onSliderAccept += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onSliderAccept -= value;
            }
        }
        public event System.Action<GameItems.DB_Chest> onChestRefresh
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onChestRefresh += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onChestRefresh -= value;
            }
        }
        public event System.Action saveDB
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._saveDB += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._saveDB -= value;
            }
        }
        /// <summary>
        /// List&lt;Item&gt; is a reference type, so every handler gets the same list object the
        /// publisher passed in. Changes one handler makes to it are seen by later handlers and by
        /// the caller.
        /// </summary>
        public event System.Action<System.Collections.Generic.List<Item>> onItemDropped
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onItemDropped += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onItemDropped -= value;
            }
        }
        public event System.Action<UnityEngine.GameObject> onDB_CoreUsed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onDB_CoreUsed += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onDB_CoreUsed -= value;
            }
        }
        public event System.Action<bool> inverseView
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._inverseView += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._inverseView -= value;
            }
        }
        public event System.Action nextDay
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._nextDay += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._nextDay -= value;
            }
        }
        /// <summary>
        /// The save id arrives wrapped in a new IntValue, and the sender is this manager.
        /// </summary>
        public event EventHandler<IntValue> onSave
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onSave += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onSave -= value;
            }
        }
        /// <summary>
        /// A plain EventHandler. OnAttackStart passes this manager as the sender and
        /// EventArgs.Empty as the arguments, so the arguments carry no data.
        /// </summary>
        public event System.EventHandler onAttackStart
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onAttackStart += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onAttackStart -= value;
            }
        }
        public event IntHandler onEat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onEat += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onEat -= value;
            }
        }
        public event IntHandler onPlace
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onPlace += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onPlace -= value;
            }
        }
        public event IntHandler onEquip
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onEquip += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onEquip -= value;
            }
        }
        public event IntHandler onFeeding
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onFeeding += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onFeeding -= value;
            }
        }
        public event EventHandler<IntValue> onFinishAddingGold
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onFinishAddingGold += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onFinishAddingGold -= value;
            }
        }
        public event IntHandler addGold
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._addGold += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._addGold -= value;
            }
        }
        public event System.Action onAttackComplete
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onAttackComplete += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onAttackComplete -= value;
            }
        }
        public event IntHandler onCookButton
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onCookButton += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onCookButton -= value;
            }
        }
		/// <summary>
		/// Action here resolves to System.Action through the using at the top. This makes it the
		/// same delegate type as the other parameterless events. The raise method is BundlesLoaded.
		/// </summary>
		public event Action OnBundlesLoaded {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this._onBundlesLoaded += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{
				this._onBundlesLoaded -= value;
			}
		}
		public event System.Action onStartFishing {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this._onStartFishing += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{
				this._onStartFishing -= value;
			}
		}
		public event System.Action<bool> onFinishFishing {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this._onFinishFishing += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{
				this._onFinishFishing -= value;
			}
		}
		/// <summary>
		/// This is the only event whose raise method logs an error when it has no subscribers.
		/// Listeners must attach before LocationLoaded is called, or that call has no effect beyond
		/// the log.
		/// </summary>
		public event EventHandler locationLoaded
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this._locationLoaded += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{
				this._locationLoaded -= value;
			}
		}
		public event System.Action dryLense
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._dryLense += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._dryLense -= value;
            }
        }
        /// <summary>
        /// Raised by OnUnequip, which passes the ItemData it is given without change.
        /// </summary>
        public event System.Action<ItemData> unequipItem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._unequipItem += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._unequipItem -= value;
            }
        }
        /// <summary>
        /// Raised by AddFastSlot, which builds a new ItemData from the id and count it receives.
        /// </summary>
        public event System.Action<ItemData> addFastSlot
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._addFastSlot += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._addFastSlot -= value;
            }
        }
        /// <summary>
        /// Raised by OnActiveItem. Search by the field name, because the event and the method are
        /// named differently.
        /// </summary>
        public event System.Action onActiveTab
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onActiveTab += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onActiveTab -= value;
            }
        }
        public event System.Action onShopListReady
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onShopListReady += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onShopListReady -= value;
            }
        }
        public event System.Action<int> onShopItemBuy
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onShopItemBuy += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onShopItemBuy -= value;
            }
        }
        public event System.Action<int> onItemPlaced
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onItemPlaced += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onItemPlaced -= value;
            }
        }
        public event System.Action<int> onItemSelectedToPlace
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onItemSelectedToPlace += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onItemSelectedToPlace -= value;
            }
        }
        /// <summary>
        /// Handlers get (id, state), in the order UpdateLockItems passes them.
        /// </summary>
        public event System.Action<int, bool> OnUpdateLockItems
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onUpdateLockItems += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onUpdateLockItems -= value;
            }
        }
        public event System.Action<int, int> OnDeleteStack
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onDeleteStack += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onDeleteStack -= value;
            }
        }
        /// <summary>
        /// The record array is passed by reference along with the source value. Any handler that
        /// changes the array changes what later handlers and the caller see.
        /// </summary>
        public event System.Action<GameItems.InventoryDB_Record[], GameItems.ItemSource> OnChangeItemRecord
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onChangeItemRecord += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onChangeItemRecord -= value;
            }
        }
        /// <summary>
        /// The arguments are positional: the previous bonus first and the new bonus second, as
        /// AddCapacityBonus forwards them. A handler can compute a change such as new minus last;
        /// with 10 and 15 that gives 5.
        /// </summary>
        public event System.Action<int, int> OnAddCapacityBonus
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onAddCapacityBonus += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onAddCapacityBonus -= value;
            }
        }
        public event System.Action<AI.SmartAI> OnTameBeast
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onTameBeast += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onTameBeast -= value;
            }
        }
        /// <summary>
        /// Subscribers join the empty lambda already in the field. That lambda runs first on each
        /// raise because it was combined first.
        /// </summary>
        public event System.Action OnSelectBrokenTameRod
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onSelectBrokenTameRod += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onSelectBrokenTameRod -= value;
            }
        }
        public event System.Action DismissPet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._dismissPet += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._dismissPet -= value;
            }
        }
        public event System.Action<int> OnEquipedItemBreak
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onEquipedItemBreak += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onEquipedItemBreak -= value;
            }
        }
        /// <summary>
        /// The four floats are positional in the order UpdateAllStats passes them: madness, eat,
        /// health, water. The compiler cannot detect a handler that reads them in a different
        /// order.
        /// </summary>
        public event System.Action<float, float, float, float> OnUpdateStats
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onUpdateStats += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onUpdateStats -= value;
            }
        }
        /// <summary>
        /// Each of these interface events sends one float inside a new FloatValue as val, with this
        /// manager as sender. The health, armor, madness, water and beast events below work the
        /// same way.
        /// </summary>
        public event System.EventHandler<FloatValue> updateInterfaceEat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._updateInterfaceEat += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._updateInterfaceEat -= value;
            }
        }
        public event System.EventHandler<FloatValue> updateInterfaceMadness
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._updateInterfaceMadness += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._updateInterfaceMadness -= value;
            }
        }
        public event System.EventHandler<FloatValue> updateInterfaceHealth
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._updateInterfaceHealth += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._updateInterfaceHealth -= value;
            }
        }
        public event System.EventHandler<FloatValue> updateInterfaceArmorHealth
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._updateInterfaceArmorHealth += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._updateInterfaceArmorHealth -= value;
            }
        }
        public event System.EventHandler<FloatValue> updateInterfaceWater
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._updateInterfaceWater += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._updateInterfaceWater -= value;
            }
        }
        public event System.EventHandler<FloatValue> updateInterfaceBeastHunger
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._updateInterfaceBeastHunger += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._updateInterfaceBeastHunger -= value;
            }
        }
        public event System.EventHandler<FloatValue> updateInterfaceBeastHealth
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._updateInterfaceBeastHealth += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._updateInterfaceBeastHealth -= value;
            }
        }
        /// <summary>
        /// Unlike the EventHandler&lt;FloatValue&gt; events above, this one gets the bare float
        /// directly, through FloatHandler.
        /// </summary>
        public event GALMEZA.Patterns.FloatHandler updateInterfaceTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._updateInterfaceTime += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._updateInterfaceTime -= value;
            }
        }
        public event System.Action<bool> updateInterfaceArmorIcon
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._updateInterfaceArmorIcon += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._updateInterfaceArmorIcon -= value;
            }
        }
        /// <summary>
        /// Handlers get (itemId, count) in the order OnItemAdded passes them.
        /// </summary>
        public event System.Action<int, int> onItemAdded
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onItemAdded += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onItemAdded -= value;
            }
        }
        public event System.Action<int> onCraftItemInfoSet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onCraftItemInfoSet += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onCraftItemInfoSet -= value;
            }
        }
        // whether map opened or not
        public event System.Action<bool> onMapOpened
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onMapOpened += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onMapOpened -= value;
            }
        }
        //Opened or not fast usage interface
        public event System.Action<bool> onFastUsageOpened
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onFastUsageOpened += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onFastUsageOpened -= value;
            }
        }
        //New category created in inventory
        public event System.Action<int> onInventoryCategoryCreated
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onInventoryCategoryCreated += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onInventoryCategoryCreated -= value;
            }
        }
        //New craft slot created
        public event System.Action<int> onCraftSlotCreated
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onCraftSlotCreated += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onCraftSlotCreated -= value;
            }
        }
        public event System.Action<int> OnChangeAutosavePeriod
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onChangeAutosavePeriod += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onChangeAutosavePeriod -= value;
            }
        }
        public event System.Action<int> OnSetupItemDescription
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._onSetupItemDescription += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                this._onSetupItemDescription -= value;
            }
        }
        #endregion

        /// <summary>
        /// Called only from the constructor. It makes the new object the shared instance as soon as
        /// it exists.
        /// </summary>
        void OnCreate() {
			_instance = this;
		}

		/// <summary>
		/// The right side of ?? runs only while _instance is null. The first read therefore
		/// constructs the manager, and the constructor sets _instance itself. The assignment in the
		/// getter then stores that same reference again. Later reads return the stored object.
		/// </summary>
		public static EventManager Instance { get { return _instance ?? (_instance = new EventManager ()); } }

        /// <summary>
        /// Every raise method follows this form. It reads the field, skips the call if the field is
        /// null, and otherwise runs every handler synchronously before returning. If a handler
        /// throws, the exception reaches the caller and the handlers after it in the list do not
        /// run.
        /// </summary>
        public void InverseView(bool madness)
        {
            if (_inverseView != null)
            {
                _inverseView(madness);
            }
        }

		/// <summary>
		/// Forwards the GameObject reference unchanged to every onDB_CoreUsed handler.
		/// </summary>
		public void OnDB_CoreUsed(GameObject go){
			if (_onDB_CoreUsed != null)
			{
				_onDB_CoreUsed(go);
			}
		}

		/// <summary>
		/// When item dropped from mesh.
		/// </summary>
		/// <param name="dropList">Drop list.</param>
		public void OnItemDropped(List<Item> dropList)
		{
			// Handlers receive the caller's own list object, not a copy.
			if (_onItemDropped != null)
			{
				_onItemDropped(dropList);
			}
		}	

		/// <summary>
		/// Callback to save state dbCore in all chest
		/// </summary>
		public void SaveDB(){
			// The handlers return nothing, so SaveDB cannot tell how many subscribers ran or
			// whether any of them saved anything.
			if (_saveDB != null)
			{
				_saveDB();
			}
		}

		/// <summary>
		/// Refreshes the chest db in uiChestLinear.
		/// </summary>
		/// <param name="dbCh">Db ch.</param>
		public void OnChestRefresh(DB_Chest dbCh)
		{
			// Forwards the DB_Chest reference unchanged, so every handler sees the same chest
			// object.
			if (_onChestRefresh != null)
			{
				_onChestRefresh(dbCh);
			}
		}

		/// <summary>
		/// Takes no arguments. Handlers must already hold whatever slider state they need.
		/// </summary>
		public void OnSliderAccept(){
			if (_onSliderAccept != null)
			{
				_onSliderAccept();
			}

		}
	
			

		/// <summary>
		/// Handlers receive the same GameObject reference that the caller passed.
		/// </summary>
		public void OnChestOpen(GameObject chest){
			if (_onChestOpen != null)
			{
				_onChestOpen(chest);
			}
		}

		/// <summary>
		/// The parameter is named chest, but it is forwarded as is to the onItemMoved handlers.
		/// </summary>
		public void OnItemMoved(GameObject chest){
			if (_onItemMoved != null)
			{
				_onItemMoved(chest);
			}
		}

		/// <summary>
		/// Forwards the chosen slot GameObject to each onSlotChosen handler, in the order they
		/// subscribed.
		/// </summary>
		public void OnSlotChosen(GameObject slot){
			if (_onSlotChosen != null)
			{
                _onSlotChosen(slot);
			}
		}

		/// <summary>
		/// When item magnitude changed in either Inventory, or Chest or Buffered
		/// </summary>
		/// <param name="id">Identifier.</param>
        /// <param name="count">Count.</param>
		public void OnItemRefresh(int id, int count)
		{
			// Passes id and count to each handler in that order.
			if (_onItemRefresh != null)
			{
                _onItemRefresh(id, count);
			}
		}

		/// <summary>
		/// Raises the pickuped event. The method name and the event name differ.
		/// </summary>
		public void TutorialPickup(){
			if (_pickuped != null) {
				_pickuped ();
			}
		}

		/// <summary>
		/// Sets the sound enadled state.
		/// </summary>
		/// <param name="state">If set to <c>true</c> state.</param>
		public void SetSoundEnabled(bool state){
			// The bool is forwarded as is. The manager keeps no copy of the last state, so a
			// handler attached later does not learn the current value until the next call.
			if (_setSoundEnabled != null) {
				_setSoundEnabled (state);
			}
		}

		/// <summary>
		/// Same forwarding as SetSoundEnabled. A late subscriber gets no replay of earlier calls.
		/// </summary>
		public void SetWaterReflection(bool state)
		{
			if (_setWaterReflection != null)
			{
				_setWaterReflection(state);
			}
		}

		/// <summary>
		/// Every handler receives the same Material instance the caller passed.
		/// </summary>
		public void SetWaterMaterial(Material material)
		{
			if (_setWaterMaterial != null)
			{
				_setWaterMaterial(material);
			}
		}

		/// <summary>
		/// Forwards the string to setStaticTip handlers. This is a separate delegate from setTip,
		/// so handlers of one never see calls to the other.
		/// </summary>
		public void SetStaticTip(string value)
		{
			if (_setStaticTip != null)
			{
				_setStaticTip(value);
			}
		}

		/// <summary>
		/// Forwards the string to setTip handlers, and nothing else happens.
		/// </summary>
		public void SetTip(string value)
		{
			if (_setTip != null)
			{
				_setTip(value);
			}
		}

		/// <summary>
		/// Forwards the bool to setTipBlock handlers.
		/// </summary>
		public void SetTipBlock(bool state){
			if (_setTipBlock != null) {
				_setTipBlock (state);
			}
		}

		/// <summary>
		/// A parameterless raise for dryLense handlers.
		/// </summary>
		public void DryLense(){
			if (_dryLense != null)
			{
				_dryLense();
			}
		}

		/// <summary>
		/// Uses the EventHandler form, with this manager as sender and EventArgs.Empty as the
		/// arguments.
		/// </summary>
		public void LocationLoaded(){
			if (_locationLoaded != null) {
				_locationLoaded (this, System.EventArgs.Empty);
			} else {
				// Runs only when there are no subscribers. It writes the error to the Unity
				// console and returns; it does not throw, so the caller goes on.
				Debug.LogError ("LocationLoaded == null");
			}
		}

		/// <summary>
		/// Forwards itemId and count to onItemAdded handlers, in that order.
		/// </summary>
		public void OnItemAdded(int itemId, int count){
			if (_onItemAdded != null)
			{
				_onItemAdded(itemId, count);
			}
		}

        /// <summary>
        /// The float is passed through as given, without a FloatValue wrapper.
        /// </summary>
        public void UpdateInterfaceTime(float rotationAngle){
            if (_updateInterfaceTime != null) {
                _updateInterfaceTime (rotationAngle);
            }
        }

		/// <summary>
		/// Creates a new FloatValue on each call that has subscribers. When there are none, nothing
		/// is created.
		/// </summary>
		public void UpdateInterfaceEat(float fillValue){
			if (_updateInterfaceEat != null) {
				_updateInterfaceEat (this, new FloatValue { val = fillValue });
			}
		}

		/// <summary>
		/// Same wrapping as UpdateInterfaceEat, sent to the health subscribers.
		/// </summary>
		public void UpdateInterfaceHealth(float fillValue){
			if (_updateInterfaceHealth != null) {
				_updateInterfaceHealth (this, new FloatValue { val = fillValue });
			}
		}

		/// <summary>
		/// Same wrapping, sent to the armor-health subscribers.
		/// </summary>
		public void UpdateInterfaceArmorHealth(float fillValue){
			if (_updateInterfaceArmorHealth != null) {
				_updateInterfaceArmorHealth (this, new FloatValue { val = fillValue });
			}
		}

		/// <summary>
		/// Same wrapping, sent to the madness subscribers.
		/// </summary>
		public void UpdateInterfaceMadness(float fillValue){
			if (_updateInterfaceMadness != null) {
				_updateInterfaceMadness (this, new FloatValue { val = fillValue });
			}
		}

		/// <summary>
		/// Same wrapping, sent to the water subscribers.
		/// </summary>
		public void UpdateInterfaceWater(float fillValue){
			if (_updateInterfaceWater != null) {
				_updateInterfaceWater (this, new FloatValue { val = fillValue });
			}
		}

		/// <summary>
		/// Same wrapping, sent to the beast-hunger subscribers.
		/// </summary>
		public void UpdateInterfaceBeastHunger(float fillValue){
			if (_updateInterfaceBeastHunger != null) {
				_updateInterfaceBeastHunger (this, new FloatValue { val = fillValue });
			}
		}

		/// <summary>
		/// Same wrapping, sent to the beast-health subscribers.
		/// </summary>
		public void UpdateInterfaceBeastHealth(float fillValue){
			if (_updateInterfaceBeastHealth != null) {
				_updateInterfaceBeastHealth (this, new FloatValue { val = fillValue });
			}
		}

		/// <summary>
		/// One raise carries all four values, so handlers of OnUpdateStats do not need the separate
		/// interface events. Those events are not raised by this call.
		/// </summary>
		public void UpdateAllStats(float Madness, float Eat, float Health, float Water){
			if (_onUpdateStats != null) {
				_onUpdateStats (Madness, Eat, Health, Water);
			}
		}

		/// <summary>
		/// Forwards the bool to updateInterfaceArmorIcon handlers.
		/// </summary>
		public void UpdateInterfaceArmorIcon(bool value){
			if (_updateInterfaceArmorIcon != null) {
				_updateInterfaceArmorIcon (value);
			}
		}

		/// <summary>
		/// Raises the addFastSlot event with a value it builds here, rather than forwarding its
		/// arguments directly.
		/// </summary>
		public virtual void AddFastSlot(int id, int count){
			if (_addFastSlot != null){
                // Both ints are copied into a new ItemData. For example, AddFastSlot(5, 3) gives
                // handlers an item with id 5 and count 3.
                _addFastSlot(new ItemData { id = id, count = count });
			}
		}

		/// <summary>
		/// Forwards the new value to OnChangeAutosavePeriod handlers.
		/// </summary>
		public void ChangeAutosavePeriod(int value){
			if (_onChangeAutosavePeriod != null) {
				_onChangeAutosavePeriod (value);
			}
		}

		/// <summary>
		/// Raises OnBundlesLoaded. Handlers attached after this call do not run for it.
		/// </summary>
		public void BundlesLoaded(){
			if (_onBundlesLoaded != null) {
				_onBundlesLoaded ();
			}
		}

		/// <summary>
		/// Takes no arguments. The matching end is OnFinishFishing, whose bool is passed on to its
		/// handlers.
		/// </summary>
		public virtual void OnStartFishing(){
			if (_onStartFishing != null) {
				_onStartFishing ();
			}
		}

		public virtual void OnFinishFishing(bool success){
			if (_onFinishFishing != null) {
				_onFinishFishing (success);
			}
		}

		/// <summary>
		/// Forwards the id to onCookButton handlers as a bare int.
		/// </summary>
		public virtual void OnCookButton(int id)
		{
			if (_onCookButton != null) {
				_onCookButton (id);
			}
		}
			
		/// <summary>
		/// Raises the on active item event.
		/// </summary>
		public virtual void OnActiveItem()
		{
			// Raises onActiveTab even though the method is named for an active item.
			if (_onActiveTab != null)
			{
				_onActiveTab();
			}
		}

		/// <summary>
		/// Parameterless raise of onShopListReady.
		/// </summary>
		public virtual void OnShopListReady()
		{
			if (_onShopListReady != null)
			{
				_onShopListReady();
			}
		}
		/// <summary>
		/// Forwards the item id to onShopItemBuy handlers.
		/// </summary>
		public virtual void OnShopItemBuy(int itemID)
		{
			if (_onShopItemBuy != null)
			{
				_onShopItemBuy(itemID);
			}
		}
		/// <summary>
		/// Raises the nextDay event.
		/// </summary>
		public virtual void OnDayChange(){
			if (_nextDay != null)
			{
				_nextDay();
			}
		}

		public virtual void OnSave(int saveID)
		{
			if (_onSave != null)
			{
				// The id travels inside a new IntValue. For example, OnSave(2) gives handlers
				// e.val equal to 2.
				_onSave(this, new IntValue { val = saveID });
			}
		}

		public virtual void OnAttackStart()
		{
			if (_onAttackStart != null)
			{
				// Handlers get this manager as sender and no data.
				_onAttackStart(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Parameterless raise of onAttackComplete.
		/// </summary>
		public virtual void OnAttackComplete()
		{
			if (_onAttackComplete != null) {
				_onAttackComplete ();
			}
		}

		/// <summary>
		/// Passes the id as a bare int through IntHandler, and so do OnFeeding, OnPlace and OnEquip
		/// below.
		/// </summary>
		public virtual void OnEat(int id)
		{
			if (_onEat != null) {
				_onEat (id);
			}
		}

		public virtual void OnFeeding(int id)
		{
			if (_onFeeding != null) {
				_onFeeding (id);
			}
		}

		public virtual void OnPlace(int id)
		{
			if (_onPlace != null) {
				_onPlace (id);
			}
		}

		public virtual void OnEquip(int id)
		{
			if (_onEquip != null) {
				_onEquip (id);
			}
		}

		/// <summary>
		/// Forwards the caller's ItemData to the unequipItem handlers without building a new one,
		/// unlike AddFastSlot.
		/// </summary>
		public virtual void OnUnequip(ItemData item)
		{
			if (_unequipItem != null) {
				_unequipItem (item);
			}
		}

		/// <summary>
		/// Forwards the id to onItemPlaced handlers.
		/// </summary>
		public void RaiseOnItemPlaced(int id)
		{
			if (_onItemPlaced != null)
			{
				_onItemPlaced(id);
			}
		}

		/// <summary>
		/// Forwards the id to onItemSelectedToPlace handlers.
		/// </summary>
		public void RaiseOnItemSelectedToPlace(int id)
		{
			if (_onItemSelectedToPlace != null)
			{
				_onItemSelectedToPlace(id);
			}
		}

		/// <summary>
		/// Sends true or false straight to the onMapOpened handlers.
		/// </summary>
		public void RaiseOnMapOpened(bool isOpened)
		{
			if (_onMapOpened != null)
			{
				_onMapOpened(isOpened);
			}
		}

		/// <summary>
		/// Sends true or false straight to the onFastUsageOpened handlers.
		/// </summary>
		public void RaiseOnFastUsageOpened(bool isOpened)
		{
			if (_onFastUsageOpened != null)
			{
				_onFastUsageOpened(isOpened);
			}
		}

		/// <summary>
		/// Forwards the category int to onInventoryCategoryCreated handlers.
		/// </summary>
		public void RaiseOnInventoryCategoryCreated(int category)
		{
			if (_onInventoryCategoryCreated != null)
			{
				_onInventoryCategoryCreated(category);
			}
		}

		/// <summary>
		/// Raises onCraftSlotCreated. The method name is plural but the event name is singular, and
		/// the int is forwarded unchanged.
		/// </summary>
		public void RaiseOnCraftSlotsCreated(int category)
		{
			if (_onCraftSlotCreated != null)
			{
				_onCraftSlotCreated(category);
			}
		}

		/// <summary>
		/// Raises onCraftItemInfoSet with the id.
		/// </summary>
		public void RaiseOnCraftInfoSet(int id)
		{
			if (_onCraftItemInfoSet != null)
			{
				_onCraftItemInfoSet(id);
			}
		}

		/// <summary>
		/// Every handler receives the same SmartAI reference.
		/// </summary>
		public void RaiseOnTameBeast(AI.SmartAI beast){
			if (_onTameBeast != null) {
				_onTameBeast (beast);
			}
		}

		public void SelectBrokenTameRod(){
			// This condition holds even with no real subscribers, because the field still contains
			// the initial empty lambda.
			if (_onSelectBrokenTameRod != null) {
				_onSelectBrokenTameRod ();
			}
		}

		/// <summary>
		/// Forwards the id and the bool, in that order.
		/// </summary>
		public void UpdateLockItems(int id, bool state)
		{
			if (_onUpdateLockItems != null)
			{
				_onUpdateLockItems(id, state);
			}
		}

		/// <summary>
		/// Raises OnDeleteStack with the id and the count, in that order.
		/// </summary>
		public void DeleteFromStack(int id, int count)
		{
			if (_onDeleteStack != null)
			{
				_onDeleteStack(id, count);
			}
		}

		/// <summary>
		/// Handlers get the caller's array itself and the ItemSource value.
		/// </summary>
		public void ChangeItemRecord(InventoryDB_Record[] rec, GameItems.ItemSource source)
		{
			if (_onChangeItemRecord != null)
			{
				_onChangeItemRecord(rec, source);
			}
		}

		/// <summary>
		/// Raises the DismissPet event.
		/// </summary>
		public void OnDismissPet()
		{
			if (_dismissPet != null)
			{
				_dismissPet();
			}
		}

		/// <summary>
		/// Forwards the item id to OnSetupItemDescription handlers.
		/// </summary>
		public void RaiseOnSetupItemDescription(int itemID)
		{
			if (_onSetupItemDescription != null) 
			{
				_onSetupItemDescription(itemID);
			}
		}

		/// <summary>
		/// Forwards the item id to OnEquipedItemBreak handlers.
		/// </summary>
		public void RaiseOnEquipedItemBreak(int itemID)
		{
			if (_onEquipedItemBreak != null)
			{
				_onEquipedItemBreak(itemID);
			}
		}

        /// <summary>
        /// Passes lastBonus first and newBonus second, without computing a difference. Handlers
        /// work out any change themselves.
        /// </summary>
        public void AddCapacityBonus (int lastBonus,int newBonus){
			if (_onAddCapacityBonus != null) {
				_onAddCapacityBonus (lastBonus, newBonus);
			}
		}
	}
}
