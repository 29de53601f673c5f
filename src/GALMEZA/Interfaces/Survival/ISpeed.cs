using GALMEZA.Reusable;

namespace GALMEZA.Interfaces.Survival
{
    /// <summary>
    /// A component whose movement speed a power-up can change (SpeedupContiniousEffect).
    /// </summary>
    public interface ISpeed
    {
        RangedFloatValue Speed { get; }
    }
}
