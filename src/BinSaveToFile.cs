/*
 * Deletes files and writes or reads whole object graphs to disk with BinaryFormatter. Each
 * operation logs a SerializationException's message through Unity's console and then rethrows it
 * to the caller.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Collections;
using UnityEngine;

public static class BinSaveToFile {
    public static void DeleteFile(string filePath) {
        try {
            File.Delete(filePath);
        } catch (SerializationException ex) {
            Debug.Log($"Exeption: {ex.Message}");
            throw;
        }
    }

    public static void Save(object obj, string filePath) {
        // FileMode.Create truncates an existing file, so a failed Serialize can leave a partial or
        // empty file behind.
        FileStream stream = new FileStream(filePath, FileMode.Create);
        BinaryFormatter formatter = new BinaryFormatter();

        try {
            formatter.Serialize(stream, obj);
        } catch (SerializationException ex) {
            Debug.Log($"Exeption: {ex.Message}");
            throw;
        } finally {
            // The stream is closed in finally, so the file handle is released even when
            // serialization throws.
            stream.Close();
        }
    }

    public static object Load(string fileName) {
        if (!File.Exists(fileName)) return null; // a slot never saved: callers take null as "no data"
        FileStream stream = new FileStream(fileName, FileMode.Open);
        // This empty Hashtable is what callers get back when the file exists but holds one byte or
        // none.
        object data = new Hashtable();

        try {
            if (stream.Length > 1) {
                BinaryFormatter formatter = new BinaryFormatter();
             
                data = formatter.Deserialize(stream);
            }
            
        } catch (SerializationException ex) {
            Debug.Log($"Exeption: {ex.Message}");
            throw;
        } finally {
            stream.Close();
        }
        return data;
    }

}
