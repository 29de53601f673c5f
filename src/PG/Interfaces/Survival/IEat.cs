using GALMEZA.Reusable;

namespace PG.Interfaces.Survival
{
    /// <summary>
    /// Something that gets hungry: Eat falls over time and food fills it.
    /// </summary>
    public interface IEat
    {
        RangedFloatValue Eat { get; set; }
    }
}
