using GALMEZA.Reusable;

namespace GALMEZA.Interfaces.Survival
{
    /// <summary>
    /// A component whose health a power-up can change (HealupEffect).
    /// </summary>
    public interface IHealth
    {
        RangedFloatValue Health { get; }
    }
}
