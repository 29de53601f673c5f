using GALMEZA.Reusable;

namespace PG.Interfaces.Survival
{
    /// <summary>
    /// Something whose incoming damage is cut by a reduce range (armour).
    /// </summary>
    public interface IDamageReduce
    {
        RangedFloatValue DamageReduce { get; set; }

        float GetReducedDamage(float damage);
    }
}
