using System.Collections.Generic;
using GALMEZA.CharacterDoll;
using GameItems;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The equipment panel: one EquipSlot per equip reference and the paper doll (man or woman) that
/// wears what is equipped. EquipSystem.equipedItems is the source of truth; Refresh redraws the
/// slots from it.
/// </summary>
public class Interface_Equip : MonoBehaviour
{
    private static Interface_Equip _instance;

    /// <summary>
    /// The panel set in Awake, or one found in the scene; null while the panel has never been
    /// active.
    /// </summary>
    public static Interface_Equip Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<Interface_Equip>();
            return _instance;
        }
    }

    public List<EquipSlot> slots = new List<EquipSlot>();

    [Tooltip("Item types the context menu offers to equip.")]
    public List<ItemTypes> ItemsCanEquipped = new List<ItemTypes> { ItemTypes.Weapon, ItemTypes.Armour, ItemTypes.Supply };

    [SerializeField] private CharacterDoll _manDoll;
    [SerializeField] private CharacterDoll _womanDoll;
    [Tooltip("Tattoo images of both dolls, tinted by ChangeDollTattoo.")]
    [SerializeField] private Image[] _tattooImages;
    [Tooltip("Resources folder of the worn-look sprites, named as the items.")]
    [SerializeField] private string _wearSpritesPath = "WearSprites/";

    private bool _isMan = true;

    void Awake()
    {
        _instance = this;
    }

    void OnEnable()
    {
        Refresh();
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    private CharacterDoll CurrentDoll
    {
        get { return _isMan ? _manDoll : _womanDoll; }
    }

    /// <summary>
    /// Fills each slot with the item equipped under its reference, or empties it.
    /// </summary>
    public void Refresh()
    {
        foreach (var slot in slots)
        {
            if (slot == null)
                continue;

            var id = GetEquipedItemID(slot.Equip);
            if (id == 0)
            {
                slot.SetEmpty(true);
                continue;
            }

            slot.SetEmpty(false);
            var wearImage = CurrentDoll != null ? CurrentDoll.GetWearImage(slot.Equip) : null;
            if (wearImage != null)
                slot.InitializeSlot(id, 1, wearImage);
            else
                slot.InitializeSlot(id, 1);
        }
    }

    /// <summary>
    /// The id equipped under the reference, 0 when nothing is.
    /// </summary>
    public int GetEquipedItemID(EquipReference equip)
    {
        int id;
        if (EquipSystem.Instance != null && EquipSystem.Instance.equipedItems.TryGetValue(equip, out id))
            return id;
        return 0;
    }

    /// <summary>
    /// The sprite the doll wears for the item: Resources/WearSprites/&lt;item name&gt;, else the item icon.
    /// </summary>
    public Sprite GetWearSprite(int id)
    {
        var sprite = Resources.Load<Sprite>(_wearSpritesPath + DB_Core.IdToName(id));
        return sprite != null ? sprite : DB_Core.GetItemSprite(id);
    }

    /// <summary>
    /// Shows the doll of the gender and redraws the worn items on it.
    /// </summary>
    public void ChangeDoll(bool isMan)
    {
        _isMan = isMan;
        if (_manDoll != null)
            _manDoll.gameObject.SetActive(isMan);
        if (_womanDoll != null)
            _womanDoll.gameObject.SetActive(!isMan);
        Refresh();
    }

    public void ChangeDollTattoo(Color color)
    {
        if (_tattooImages == null)
            return;
        foreach (var image in _tattooImages)
        {
            if (image != null)
                image.color = color;
        }
    }
}
