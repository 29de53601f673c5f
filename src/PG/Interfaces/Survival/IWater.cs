using GALMEZA.Reusable;

namespace PG.Interfaces.Survival
{
    /// <summary>
    /// Something that gets thirsty: Water falls over time and drinking fills it.
    /// </summary>
    public interface IWater
    {
        RangedFloatValue Water { get; set; }
    }
}
