// Stand-in for UnityEngine's Random (engine not present): a seeded pseudo-random source with Unity's ranges.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        /// <summary>
        /// A given seed yields a different sequence here than in Unity, because numbers come from
        /// System.Random rather than Unity's own xorshift generator.
        /// </summary>
        public static void InitState(int seed) { s_Seed = seed; s_Rng = new System.Random(seed); }
        public static int seed { get => s_Seed; set => InitState(value); }

        /// <summary>Float in [min, max] (max inclusive).</summary>
        public static float Range(float min, float max) => min + (max - min) * value;
        /// <summary>Int in [min, max) (max exclusive); min when the range is empty.</summary>
        public static int Range(int min, int max) => max > min ? s_Rng.Next(min, max) : max < min ? s_Rng.Next(max + 1, min + 1) : min;

        public static float value => (float)(s_Rng.Next(0, 16777217) / 16777216.0);

        public static Vector3 insideUnitSphere
        {
            get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; }
        }
        public static Vector2 insideUnitCircle
        {
            get { Vector2 v; do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; }
        }
        public static Vector3 onUnitSphere
        {
            get { Vector3 v; do v = insideUnitSphere; while (v.sqrMagnitude < 1e-4f); return v.normalized; }
        }
        public static Quaternion rotation
        {
            get
            {
                float u1 = value, u2 = value * 2f * Mathf.PI, u3 = value * 2f * Mathf.PI;
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }
        public static Quaternion rotationUniform => rotation;
    }
}
