/// <summary>
/// Two 2D effect kinds: MoveIcon (0) and PickupProgress (1).
/// </summary>
public enum Effect2DType
{
    MoveIcon,
    PickupProgress
}
