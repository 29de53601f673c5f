using UnityEngine;

namespace PG.GameManagement
{
    /// <summary>
    /// Measures frames per second over short periods; UserControl uses it to allow one frame of
    /// slack when timing taps.
    /// </summary>
    public class FPSManager : MonoBehaviour
    {
        private const float MEASURE_PERIOD = 0.5f;

        private static FPSManager _instance;

        /// <summary>
        /// Null when the scene has no FPS manager.
        /// </summary>
        public static FPSManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<FPSManager>();
                return _instance;
            }
        }

        /// <summary>
        /// Frames per second of the last period; 30 until the first period ends.
        /// </summary>
        public float m_CurrentFps = 30f;

        private int _frames;
        private float _periodEnd;

        void Awake()
        {
            _instance = this;
        }

        void Start()
        {
            _periodEnd = Time.realtimeSinceStartup + MEASURE_PERIOD;
        }

        void Update()
        {
            _frames++;
            var now = Time.realtimeSinceStartup;
            if (now < _periodEnd)
                return;

            m_CurrentFps = _frames / (MEASURE_PERIOD + now - _periodEnd);
            _frames = 0;
            _periodEnd = now + MEASURE_PERIOD;
        }

        void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }
    }
}
