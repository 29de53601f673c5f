/*
 * UI slot that shows a sprite and a count text, opens the item description for the item named by
 * its sprite, and returns itself to SmartPool.
 */
using UnityEngine;
using UnityEngine.UI;
using GameItems;

/// <summary>
///  Класс отвечающий за отображение слота в хлебных крошках
/// </summary>
public class QuestInfoSlot : MonoBehaviour
{
    public static BaseSlot lastCraft;

    [SerializeField]
    private Image _image;
    [SerializeField]
    private Text _countText;
    int count;
    string _spriteName;

    public void InitializeSlot(string reward, string spriteName)
    {
        _spriteName = spriteName;

        if (_countText != null)
        {
            _countText.text = reward;
        }

        _image.sprite = DB_Core.GetItemSprite(spriteName);
    }

    public void SetActive()
    {
        // The sprite name doubles as the item name, so the lookup works only when the two match.
        int id = BalanceManager.NameToId(_spriteName);
        ItemDescription.Instance.SetDescription(BalanceManager.GetItemData(id).itemType, id, null, true, true);
    }

    public void Despawn()
    {
        SmartPool.Instance.Despawn(gameObject);
    }


}
