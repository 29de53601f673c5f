/// <summary>
/// Destinations for moving icons; Bag is the only member.
/// </summary>
public enum MoveIconDestination
{
    Bag
}
