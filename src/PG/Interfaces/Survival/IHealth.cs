using GALMEZA.Reusable;

namespace PG.Interfaces.Survival
{
    /// <summary>
    /// Something with a health range that damage is taken from.
    /// </summary>
    public interface IHealth
    {
        RangedFloatValue Health { get; set; }
    }
}
