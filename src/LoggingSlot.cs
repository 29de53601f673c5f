/*
 * Slot showing an item's icon, count and name, or a fail label when count is zero or less, then
 * calling Despawn three seconds after setup.
 */
using GameItems;
using UnityEngine.UI;

public class LoggingSlot : BaseSlot
{
    public static GameItems.BaseSlot lastCraft;
    public Text itemName;
    public override void InitializeSlot(int id, int count)
    {
        base.InitializeSlot(id, count);

        countText.text = count.ToString();
        // The fail label is Russian only when the loaded culture code is exactly "ru"; every other
        // culture gets English.
        itemName.text = (count <= 0)?(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ru") ? "провал".ToUpper() : "fail".ToUpper() : Localization.GetItemName(((AllItems)id).ToString());
        image.sprite = DB_Core.GetItemSprite(id);

        Invoke("Despawn", 3f);
    }

    public override void SetActive()
    {
    }
}
