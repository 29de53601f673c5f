/*
 * Plain serializable record of an item entry. CreateCopy makes a shallow copy, so any
 * reference-typed members stay shared.
 */
using GameItems;

[System.Serializable]
public class Item {
    public int id;
    public int count;
    public float rate;
    public int discountPercent;
    public int handlerId;
    public int GetExp;
    public ItemSource Source { get; set; }
    public string name = string.Empty;
    public Item CreateCopy() {
        return (Item)this.MemberwiseClone();
    }
}
