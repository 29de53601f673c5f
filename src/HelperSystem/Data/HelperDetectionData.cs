/*
 * Finds a component of type T on a collider or its parents and caches the result per collider
 * instance id. Misses are remembered too, so those colliders are not searched again.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HelperSystem.Data
{
    public class HelperDetectionData<T> where T : Component
    {
        private List<int> _ignored;
        private Dictionary<int, T> _cachedResources;

        private T _tempRes;

        public HelperDetectionData()
        {
            _ignored = new List<int>();
            _cachedResources = new Dictionary<int, T>();
        }

        public T GetResource(Collider col)
        {
            if (_ignored.Contains(col.GetInstanceID()))
            {
                return null;
            }
            // Each lookup writes the shared _tempRes field, and the result is returned from it
            // after the branch.
            if (!_cachedResources.TryGetValue(col.GetInstanceID(), out _tempRes))
            {
                _tempRes = col.GetComponent<T>();
                if (_tempRes == null)
                {
                    _tempRes = col.GetComponentInParent<T>();
                }
                if (_tempRes == null)
                {
                    // A collider that had no T once is ignored from then on, even if the component
                    // is added later.
                    _ignored.Add(col.GetInstanceID());
                    return null;
                }
                _cachedResources.Add(col.GetInstanceID(), _tempRes);
            }
            return _tempRes;
        }
    }
}
