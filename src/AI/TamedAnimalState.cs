using UnityEngine;

namespace AI
{
    /// <summary>
    /// Saved form of the player's pet (XML under SmartAI.SMART_AI_KEY): its own state, the
    /// player's pet hunger, the prefab to load from Resources/NewAnimals and where the leader
    /// stood. LocationManager_v2.LoadTamedAnimal reads it back.
    /// </summary>
    public class TamedAnimalState
    {
        public AnimalState animalState;
        public float beastHungerLevel;
        public string prefabName;
        public Vector3 leaderPosition;
        public Quaternion leaderRotation;
        public Vector3 leaderScale;
        public bool inLoveState;
    }
}
