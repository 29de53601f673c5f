/*
 * Plain data classes for animal records. AnimalData_DB holds per-species stats as settable
 * properties, AnimalDrops names an animal with its list of Drops, and each Drops pairs an item
 * name with a float value.
 */
using System.Collections.Generic;


public class AnimalData_DB

{
    public int id { get; set; }
    public string name { get; set; }
    public int health { get; set; }
    public float baseSpeed { get; set; }
    public float runSpeed { get; set; }

    public float addSpeed { get; set; }

    public float ternSpeed { get; set; }
    

    public int IsCanAttack { get; set; }
    public float AttackRate { get; set; }

    public int DamageScore { get; set; }


    public float attackDistance { get; set; }
    public float AttackDistanceBonus { get; set; }
    public float ReactionDistance { get; set; }

    public int growHpPerSec { get; set; }

    public int lifeTime { get; set; }






    public int flockCount { get; set; }

    public float attackRadius { get; set; }
    
    
    public float spawnChance { get; set; }
    public float NestSize { get; set; }
    public float SpawnTime { get; set; }

    
    
    

   
}

public class AnimalDrops
{
    /// <summary>
    /// Initialized to an empty list, so it is not null after construction unless it is reassigned.
    /// </summary>
    public List<Drops> files = new List<Drops>();
    public string name { get; set; }
    public int id { get; set; }



}
public class Drops
{
    public string Item { get; set; }
    public float Value { get; set; }
}
