/*
 * Tab toggles for the craft panel. Each handler ignores the toggle being switched off. When
 * switched on, it asks the craft manager to build slots for that tab's fixed number: 0, 2, 3, 4 or
 * 5. Showing and hiding the panel comes from the base controller.
 */
using UnityEngine;
using UnityEngine.UI;


namespace GameUI.CraftPanel
{
    public class CraftPanelUIController : AbstractUIController
    {
        public void Tgl_OverallTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            GameItems.CraftManager.instance.CreatSlots(0);
        }

        public void Tgl_ArmorTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            GameItems.CraftManager.instance.CreatSlots(2);
        }

        public void Tgl_WeaponTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            GameItems.CraftManager.instance.CreatSlots(3);
        }

        public void Tgl_ConsumablesTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            GameItems.CraftManager.instance.CreatSlots(4);
        }

        public void Tgl_ConstructionTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            GameItems.CraftManager.instance.CreatSlots(5);
        }
    }
}
