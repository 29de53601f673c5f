using GALMEZA.Reusable;

namespace GALMEZA
{
    namespace EnvironmentStates
    {
        public class EnvironmentItem
        {
            /// <summary>
            /// An unique identifier for the environment element, based on its position in resources parent.
            /// </summary>
            public int UniqueID { get; set; }

            /// <summary>
            /// Null when the element still has its default health; only a lowered value is kept.
            /// </summary>
            public RangedFloatValue SavedHealth { get; set; }
        }

        /// <summary>
        /// Stores information about the item destroyed
        /// </summary>
        public class EnvironmentItemDestroyed
        {
            /// <summary>
            /// (Transform) Position use in the song machine
            /// </summary>
            public UnityEngine.Vector3 Position;
            /// <summary>
            /// (Transform)Rotation use in the song machine
            /// </summary>
            public UnityEngine.Quaternion Rotation;
            /// <summary>
            /// Name of the prefab used to re-create the object when it respawns.
            /// </summary>
            public string PrefabName;
            /// <summary>
            /// Time left before the destroyed object is spawned again.
            /// </summary>
            public float SpawnTimer;
            
            /// <summary>
            /// The unique identifier for the environment element.
            /// </summary>
            public int UniqueID { get; set; }
            //sae size of item with variable scale
            public UnityEngine.Vector3 Scale { get; set; }
        }

        /// <summary>
        /// Stores information about the disabled point.
        /// </summary>
        public class EnvironmentItemDeactivated
        {
            /// <summary>
            /// The unique identifier for the environment element.
            /// </summary>
            public int UniqueID { get; set; }
            /// <summary>
            /// The respawn time for use in the song machine of destroyable object
            /// </summary>
            public float SpawnTimer { get; set; }

            /// <summary>
            /// The item deactivated
            /// </summary>
            public UnityEngine.Transform Element { get; set; }
        }
        /// <summary>
        /// Save record for one environment element; each info part stays null unless that state
        /// applies.
        /// </summary>
        public class EnvironmentItemStorage
        {
            /// <summary>
            /// The unique identifier for the environment element.
            /// </summary>
            public int id;
            
            /// <summary>
            /// (Transform) Saving the element only if it are disabled.
            /// </summary>
            public DeactivatedEnvironmentInfo DeactivateInfo { get; set; }
            
            /// <summary>
            /// (Instantiate) Saving the element only if it are destroyable but active in the scene.
            /// </summary>
            public DestroyedEnvironmentInfo DestroyedInfo { get; set; }
            
            /// <summary>
            /// Saving the element only if its health is lower than the its Hitbox max value
            /// Else if the element has default health we raplace with null.
            /// </summary>
            public RangedFloatValue SavedHealth { get; set; }
        }

        /// <summary>
        /// Kept only for elements that were disabled rather than destroyed.
        /// </summary>
        public class DeactivatedEnvironmentInfo
        {
            /// <summary>
            /// The respawn time for use in the song machine of destroyable object
            /// </summary>
            public float SpawnTimer { get; set; }
        }

        /// <summary>
        /// Scale is stored so an object with variable scale respawns at its saved size.
        /// </summary>
        public class DestroyedEnvironmentInfo
        {
            public float SpawnTimer;
            public UnityEngine.Vector3 Scale;
        }
    }
}
