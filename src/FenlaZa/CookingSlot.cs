/*
 * A cooking ingredient slot that shows the item's sprite untinted, with its count text hidden.
 * Selecting it passes the slot itself to CookingSystem to show its info.
 */
using UnityEngine;
using GameItems;
using UnityEngine.UI;

namespace FenlaZa
{
    public class CookingSlot : BaseSlot
    {

        public override void SetActive()
        {
            CookingSystem.instance.SetInfo(this);
        }


        public override void InitializeSlot(int id, int count)
        {
            base.InitializeSlot(id, count);

            SetActiveCountText(false);

            image.color = Color.white;

            countText.text = count.ToString();
            image.sprite = DB_Core.GetItemSprite(id);
        }
    }
}
