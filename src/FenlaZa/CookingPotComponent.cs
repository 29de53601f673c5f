using GALMEZA.Reusable;
using UnityEngine;

namespace FenlaZa
{
    /// <summary>
    /// A pot the player cooks at. Entering its trigger raises onCookingTriggerEnter, which makes
    /// it CraftManager's nearest pot; leaving (or the pot going away) raises onCookingTriggerExit.
    /// Each dish takes its craftTime from Warm, which heats back up at warmPerSecond while the
    /// GameFire under it (if any) burns.
    /// </summary>
    public class CookingPot : MonoBehaviour
    {
        private const string PLAYER_TAG = "Player";

        public static event CookingPotHandler onCookingTriggerEnter;
        public static event CookingPotHandler onCookingTriggerExit;

        [SerializeField]
        private RangedFloatValue _warm = new RangedFloatValue(0, 300, 300);
        [SerializeField]
        private float warmPerSecond = 1f;

        private GameFire _fire;

        public RangedFloatValue Warm
        {
            get { return _warm; }
        }

        /// <summary>
        /// Also re-raised by CraftManager every second and after a cook so listeners refresh.
        /// </summary>
        public static void OnCookingTriggerEnter(CookingPot pot)
        {
            if (pot != null && onCookingTriggerEnter != null)
            {
                onCookingTriggerEnter(pot);
            }
        }

        void Awake()
        {
            _fire = GetComponentInParent<GameFire>();
        }

        void Update()
        {
            if (_fire == null || _fire.IsFire)
            {
                Warm.CurrentValue += warmPerSecond * Time.deltaTime;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag(PLAYER_TAG))
            {
                OnCookingTriggerEnter(this);
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (other.CompareTag(PLAYER_TAG))
            {
                RaiseExit();
            }
        }

        void OnDisable()
        {
            RaiseExit();
        }

        private void RaiseExit()
        {
            if (onCookingTriggerExit != null)
            {
                onCookingTriggerExit(this);
            }
        }
    }
}
