/*
 * Keeps one integer counter per rating type and saves all of them to PlayerPrefs as one separated
 * string. Cache writes the values in dictionary order and Load reads them back by position in key
 * order. Drop zeroes every counter and saves at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rating
{
    public class RatingData
    {
        private const string PREFS_NAME = "rt_data";
        private const char PREFS_SEPARATOR = ';';
        /// <summary>
        /// Seeded with exactly four rating types; any other type passed to GetValue or AddValue
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<RatingType, int> _iterators;

        public RatingData()
        {
            _iterators = new Dictionary<RatingType, int> {
                {RatingType.VIP, 0},
                {RatingType.SURVIVAL, 0},
                {RatingType.HUNTERS, 0},
                {RatingType.RESOURCE, 0}
            };
        }

        public void Load()
        {
            if (PlayerPrefs.HasKey(PREFS_NAME))
            {
                // A saved "3;0;5;1;" splits into five parts, and the empty last part from the
                // trailing separator is never read.
                var bits = PlayerPrefs.GetString(PREFS_NAME).Split(PREFS_SEPARATOR);

                var index = 0;
                // The keys are copied first because changing values while enumerating the
                // dictionary itself can invalidate the enumerator.
                foreach (var key in new List<RatingType>(_iterators.Keys))
                {
                    _iterators[key] = int.Parse(bits[index]);
                    index++;
                }
            }
        }

        public int GetValue(RatingType type)
        {
            return _iterators[type];
        }

        public void AddValue(RatingType type, int incrementValue)
        {
            _iterators[type] += incrementValue;
        }

        public void AddValue(RatingType type)
        {
            _iterators[type] += 1;
        }

        public void Cache()
        {
            var value = string.Empty;

            foreach (int val in _iterators.Values)
            {
                value += val.ToString() + PREFS_SEPARATOR.ToString();
            }

            PlayerPrefs.SetString(PREFS_NAME, value);
        }

        public void Drop()
        {
            foreach (RatingType type in new List<RatingType>(_iterators.Keys))
            {
                _iterators[type] = 0;
            }

            Cache();
        }
    }
}
