using GameEvents;
using GameItems;
using UnityEngine;
using UnityEngine.UI;

namespace FenlaZa
{
    /// <summary>
    /// The cooking panel: lists the consumables that have a recipe, shows the one picked and the
    /// warmth of the pot nearby, and its cook button raises EventManager.OnCookButton, which
    /// CraftManager.CookButton handles at the nearest pot.
    /// </summary>
    public class CookingSystem : MonoBehaviour
    {
        public static CookingSystem instance;

        [SerializeField]
        private Transform slotsRoot;
        [SerializeField]
        private Text itemName;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Text warmText;

        private int _selectedID;

        void Awake()
        {
            instance = this;
        }

        void OnEnable()
        {
            CookingPot.onCookingTriggerEnter += ShowWarm;
        }

        void OnDisable()
        {
            CookingPot.onCookingTriggerEnter -= ShowWarm;
        }

        public void CreateSlots()
        {
            InventoryDB.Instance.CreatingCraftSlots<CookingSlot>(slotsRoot, InventoryDB.new_craftDB,
                InventoryDB.Instance.prefabSlotCook, ItemTypes.Consumable, PlayerStats.GetCurrentLevel());
        }

        public void SetInfo(CookingSlot slot)
        {
            _selectedID = slot.items[0].id;
            itemName.text = Localization.GetItemName(DB_Core.IdToName(_selectedID));
            icon.sprite = DB_Core.GetItemSprite(_selectedID);
            CraftManager.instance.SetInfoEvent(_selectedID);
        }

        /// <summary>
        /// Does nothing until a dish is picked.
        /// </summary>
        public void Cook()
        {
            if (_selectedID != 0)
            {
                EventManager.Instance.OnCookButton(_selectedID);
            }
        }

        private void ShowWarm(CookingPot pot)
        {
            if (warmText != null)
            {
                warmText.text = ((int)pot.Warm.CurrentValue).ToString();
            }
        }
    }
}
