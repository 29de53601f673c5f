/*
 * Serializable settings record for one prefab group: a name, its prefabs, water and mountain
 * height lines, DPM and a normalize flag; nothing here reads them.
 */
using UnityEngine;

namespace Alvonia {

    [System.Serializable]
    public class GenerateObject
    {
        [Space(8)]
        public string name;
        [Space(10)]
        public GameObject[] prefabs;
        [Space(8)]
        public float waterLine = 2f;
        public float mountainsLine = float.PositiveInfinity;

        public float DPM = 0.001f;
        public bool normalize = true;
    }
}
