/// <summary>
/// Damage reduction, in percent, given by one piece of each armour set. XMLCreating stores the
/// int value in ItemDataDB.damageReduce, and PlayerStats turns it into a share (15 becomes 0.15).
/// </summary>
public enum ArmorClass
{
    None = 0,
    BoneArl = 10,
    IronArl = 15
}
