/*
 * RangedFloat holds a min/max pair and samples random values from it. RangedFloatValue adds a
 * current value that is clamped to the range. It raises events when that value changes or sits on
 * a bound. The events start with empty handlers, so they can be invoked without null checks.
 */
using System;
using UnityEngine;

namespace GALMEZA.Reusable
{

    [Serializable]
    public class RangedFloat
    {
        public float MinValue;
        /// <summary>
        /// A new instance has no upper bound until MaxValue is set.
        /// </summary>
        public float MaxValue = float.PositiveInfinity;

        public RangedFloat(){}

        public RangedFloat(float minValue, float maxValue){
            MinValue = minValue;
            MaxValue = maxValue;
        }

        [ContextMenu("Get Random Value")]
        public float GetRandomValue()
        {
            var res = UnityEngine.Random.Range(MinValue, MaxValue);
            Debug.Log(res);
            return res;
        }
    }

    [Serializable]
    public class RangedFloatValue : RangedFloat
    {
        public event Action<float> OnValueChange = (float currentValue) => { };
        public event Action OnBecomeMax = () => { };
        public event Action OnBecomeMin = () => { };

        [SerializeField]
        private float _currentValue;
        public float CurrentValue
        { 
            get {  return _currentValue; }
            set 
            { 
                // Clamps to the range: with min 0 and max 100, assigning 120 stores 100.
                var tempValue = Mathf.Clamp(value, MinValue, MaxValue);
                if (_currentValue != tempValue)
                {
                    _currentValue = tempValue;
                    OnValueChange(_currentValue);
                }
                // The bound events fire on every assignment that ends on a bound, even when the
                // value did not change. The minimum is checked first, so when MinValue equals
                // MaxValue only OnBecomeMin fires.
                if (_currentValue == MinValue)
                {
                    OnBecomeMin();
                } else if (_currentValue == MaxValue)
                {
                    OnBecomeMax();
                }
            }
        }

        public RangedFloatValue() : base() { }
        public RangedFloatValue(float minValue, float maxValue, float currentValue):base(minValue, maxValue)
        {
            // Goes through the property so clamping applies. No outside handlers can be attached
            // yet, so only the empty defaults run.
            CurrentValue = currentValue;
        }


        public void SetValues(float minValue = 0.0f, float maxValue = float.PositiveInfinity, float currentValue = 0.0f)
        {
            // The bounds are set before CurrentValue so that the new value is clamped to the new
            // range.
            MinValue = minValue;
            MaxValue = maxValue;
            CurrentValue = currentValue;
        }

        public float Percents
        {
            // Gives the position within the range: min 0, max 200 and current 50 yield 0.25. With
            // an infinite MaxValue the result is 0, and equal bounds give NaN.
            get {return (_currentValue - MinValue) / (MaxValue - MinValue); }
        }

        public void SetCurrentToMax()
        {
            // Writes the field directly, which skips clamping and raises neither OnValueChange nor
            // OnBecomeMax.
            _currentValue = MaxValue;
        }

        /// <summary>
        /// Takes damage off the current value, clamped at MinValue like any other change.
        /// </summary>
        public void Damage(float damage)
        {
            CurrentValue -= damage;
        }
    }

}
