/*
 * Weapon kinds; Null is 0, and tameRod alone uses lower camel case.
 */
namespace GameItems
{
    public enum WeaponType
    {
        Null = 0,
        Melee = 1,
        Bow = 2,
        Fishing = 3,
        Spear = 4,
        Torch = 5,
        Bucket = 6,
        tameRod = 7,
    }
}
