/*
 * Holds edit-mode settings for a world map generator and a plain data type for one world segment.
 * WorldMapGenerator keeps two inspector flags, a segment scale, and lists of segments and game
 * objects. WorldSegment builds its scene name and its full name from bundleName and the x/z grid
 * coordinates.
 */
using System;
using System.Collections.Generic;
using GameItems;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace BaseEditor
{
    [ExecuteInEditMode]
    public class WorldMapGenerator : MonoBehaviour
    {
        public const string path = "Assets/_Scenes/WorldMap/";
        public const string savePath = "Assets/StreamingAssets/globalMap.xml";
        [SerializeField]
        [Tooltip("ISLAND PARTS TO SCENE")]
        private bool generateScenes;
        [SerializeField]
        [Tooltip("FULL ISLAND TO SCENE")]
        private bool CreateScenes;
        public int segmentScale = 100;
        private List<WorldSegment> worldSegments = new List<WorldSegment>();
        [SerializeField]
        private List<GameObject> woldGameObjects = new List<GameObject>();
    }
}

public class WorldSegment
{
    public string bundleName;
    /// <summary>
    /// Lowercases bundleName on every read, so a null bundleName throws here.
    /// </summary>
    public string sceneName { get { return bundleName.ToLower(); } }

    public string name
    {
        // For example, bundleName "Isle" with x 2 and z 3 gives "Isle_2_3".
        get { return string.Format("{0}_{1}_{2}", this.bundleName, this.x, this.z); }
    }
    public UnityEngine.Vector3 root;
    public int x;
    public int z;
    public bool isBundle;
}
