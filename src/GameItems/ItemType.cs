/*
 * Enums for resource sources, item categories and supply kinds. SourceType starts at Tree (0),
 * while ItemTypes and SupplyType give 0 to None or Null.
 */
namespace GameItems
{
    public enum SourceType
    {
        Tree = 0,
        Bush = 1,
        Rock = 2,
        Animal = 3,
        Player = 4
    }
    public enum ItemTypes
    {
        None = 0,
        Craft = 1,
        Armour = 2,
        Weapon = 3,
        Consumable = 4,
        Constructions = 5,
        ThrowAble = 6,
        Supply = 7
    }
    public enum SupplyType
    {
        Null = 0,
        Arrow = 1,
        Hook = 2
    }
}
