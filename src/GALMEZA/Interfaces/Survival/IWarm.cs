using GALMEZA.Reusable;

namespace GALMEZA.Interfaces.Survival
{
    /// <summary>
    /// Something a fire can warm (GameFire.warmableObjects).
    /// </summary>
    public interface IWarm
    {
        RangedFloatValue Warm { get; }
    }
}
