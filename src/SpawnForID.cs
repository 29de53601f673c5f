/*
 * Keeps a table of spawn records, each an ID and a position, in an XML file under the persistent
 * data path. Start writes a file with one default record when none exists, and LoadSpawnTable
 * reads the file into SpawnRecords.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using static GALMEZA.Patterns.Base;

public class SpawnRecord {
    public int Id;
    public float X, Y, Z;

    /// <summary>
    /// Built from the three floats, so the XML stores only X, Y and Z.
    /// </summary>
    public Vector3 spawnPoint { get { return new Vector3(X, Y, Z); } }
}
public class SpawnForID : MonoBehaviour {
    public List<SpawnRecord> SpawnRecords;

    public static string filename = "spawnPointsByID.xml";
    public static string fullPath {
        get { return Application.persistentDataPath + Path.DirectorySeparatorChar + filename; }
    }

    [ContextMenu("Save XML")]
    void Save() {
        List<SpawnRecord> testSave = new List<SpawnRecord>();
        SpawnRecord rec = new SpawnRecord();
        testSave.Add(new SpawnRecord());
        XmlSerial.WriteXml<List<SpawnRecord>>(fullPath, testSave, false);
    }

    public void LoadSpawnTable() {
        // Replaces the whole list with the file's contents.
        SpawnRecords = XmlSerial.ReadXml<List<SpawnRecord>>(fullPath);
    }

    void Start() {
        if(!File.Exists(fullPath)) {
            Save();
        }
    }
}
