/*
 * Where an item came from; Null (0) is the value when unset.
 */
namespace GameItems
{
    public enum ItemSource
    {
        Null = 0,
        Shop = 1,
        CapacityBonus = 2,
        FreeShopPurchase = 3
    }
}
