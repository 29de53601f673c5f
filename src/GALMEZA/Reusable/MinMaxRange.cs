/*
 * A Unity property attribute for fields that stores a float minimum and maximum. It can also draw
 * a random value from that range.
 */
using System;
using UnityEngine;

namespace GALMEZA.Reusable
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Field)]
    public class MinMaxRange : PropertyAttribute
    {
        public float MinValue;
        public float MaxValue;

        public MinMaxRange (float min, float max)
        {
            this.MaxValue = max;
            this.MinValue = min;
        }

        public float GetRandomValue ()
        {
            // Unity's float Random.Range can return either endpoint.
            return UnityEngine.Random.Range (MinValue, MaxValue);
        }

        public override string ToString ()
        {
            return string.Format("MinMaxRange: [MinValue = {0}; MaxValue = {1}]", MinValue, MaxValue);
        }
    }    
}
