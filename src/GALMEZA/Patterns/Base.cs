/*
 * Static helpers: coroutines that fetch text or bytes through Unity's WWW, attribute and enum
 * lookups, a delayed action, byte-file saving, GameObject and Vector3 extensions, a blocking ping,
 * and XmlSerializer wrappers for files and strings. The coroutine methods do nothing until started
 * with StartCoroutine and deliver results only through their callbacks. The XML string pair is
 * what the inventory uses to store stack layouts inside records.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using GALMEZA.Reusable;
using System.Linq;
using System.Xml.Serialization;

namespace GALMEZA.Patterns
{
    public static class Base
    {    

    #region IENUMERATORS
    public static System.Collections.IEnumerator GetFileInStreamingAssets(string path, Action<string> fileCallback)
    {
        WWW www = new WWW(path);
        
        // Polls once per frame until the request finishes, then hands its text to the callback.
        while (!www.isDone)
        {
            yield return null;
        }
       
        fileCallback(www.text);
        yield return null;
    }
        
    public static System.Collections.IEnumerator GetFileInStreamingAssets(string path, Action<byte[]> fileCallback)
    {
        WWW www = new WWW(path);

        while (!www.isDone)
        {
            yield return null;
        }

        // Same polling as the text overload, but the callback gets the raw bytes.
        fileCallback(www.bytes);
        yield return null;
    }
        
    #endregion

    // "StatusAttribute":T이라는 속성을 가져와 정보를 출력
    public static T GetAttribute<T>(System.Type t) where T : Attribute
    {
        // 타입에 적용된 StatusAttribute 형을 Status에 저장
        T Status = (T)Attribute.GetCustomAttribute(t, typeof(T));

        if (Status == null)
            Debug.Log("The attribute was not found.");
        else
            Debug.Log(Status.ToString());

        // The MinMaxRange lookup is only logged; the return value is the T attribute, or null when
        // absent.
        MinMaxRange minMaxRange = (MinMaxRange)Attribute.GetCustomAttribute(t, typeof(MinMaxRange));

        if (minMaxRange == null)
            Debug.Log("The attribute was not found.");
        else
            Debug.Log(minMaxRange.ToString());

        return Status;
    }

    public static T StringToEnum<T>(string value) where T : struct, IConvertible
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException("<T> must be an enumerated type");
        }

        // Picks the first value, in the order Enum.GetValues gives, whose name contains the text
        // as a case-sensitive substring; e.g. with DarkRed=0 and Red=1, "Red" returns DarkRed. No
        // match gives default(T), the zero value.
        var item = Enum.GetValues(typeof(T))
                   .Cast<T>()
                   .FirstOrDefault(x => x.ToString().Contains(value));
        return item;
    }

    public static System.Collections.IEnumerator DelayedAction(float time, Action action)
    {

        // Waits in scaled game time before invoking.
        yield return new WaitForSeconds(time);
        action.Invoke();
    }

    public enum SaveMode
    {
        Rewrite
    }
           
    public static void SaveFile(byte[] data, string path, SaveMode savemode)
    {

        // Only logs; the path is used as given.
        bool IsContainsFolder = path.Contains('/');

        if (IsContainsFolder)
        {
            Debug.Log("IsContainsFolder " + path);
        }

        if (savemode == SaveMode.Rewrite)
            if (File.Exists(path))
                File.Delete(path);

        // CreateNew throws if the file exists, so the delete above is what lets Rewrite overwrite.
        FileStream save = new FileStream(path, FileMode.CreateNew);
        save.Write(data, 0, data.Length);
        save.Dispose();
    }
           
    public static void SetLayerRecursive(this GameObject go, int layer)
        {
            go.layer = layer;

            // Recurses through every descendant, depth first.
            foreach (Transform trans in go.transform)
                SetLayerRecursive(trans.gameObject, layer);
        }

        public static Vector3 Round(this Vector3 vector, float accuracy = 1f)
        {
            vector /= accuracy;
            // Snaps to the nearest multiple of accuracy, e.g. (1.26, 0, 3.74) with 0.5 becomes
            // (2.52, 0, 7.48), rounds to (3, 0, 7) and returns (1.5, 0, 3.5).
            return new Vector3(Mathf.Round(vector.x), Mathf.Round(vector.y), Mathf.Round(vector.z)) * accuracy;
        }

        public static Vector3 Floor(Vector3 vector, float accuracy = 1f)
        {
            vector /= accuracy;
            // The int cast truncates toward zero, so with accuracy 1, (-1.5, 2.7, 0) becomes (-1,
            // 2, 0).
            return new Vector3((int)vector.x, (int)vector.y, (int)vector.z) * accuracy;
        }
                   
        public static class Ping
        {
            public static float GetPing(string adress)
            {
                System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
                // Send blocks the calling thread until a reply or timeout.
                System.Net.NetworkInformation.PingReply pr = ping.Send(adress);
                var sts = pr.Status;
                var ip = pr.Address;
                Debug.LogWarning(String.Format("[Ping status : {0}]", sts.ToString()));
                // Returns round-trip milliseconds, or positive infinity for any non-success
                // status.
                return sts == System.Net.NetworkInformation.IPStatus.Success ? pr.RoundtripTime : float.PositiveInfinity;
            }

        }

        public static class XmlSerial
    {
    #region XMLizer
    public static void WriteXml<T>(string filePath, T objectToWrite, bool append = false)
        where T : new()
    {
    TextWriter writer = null;
    try
    {
    var serializer = new XmlSerializer(typeof(T));
    writer = new StreamWriter(filePath, append);
    // Serializer exceptions propagate; finally still closes the writer.
    serializer.Serialize(writer, objectToWrite);
    }
    finally
    {
    if (writer != null)
    writer.Close();
    }
    }

            public static T ReadXml<T>(string filePath) where T : new()
            {
                if (!File.Exists(filePath))
                {
                    Debug.LogError("File Not Found : " + filePath);
                    // A missing file or a deserialize error is logged and yields default(T) rather
                    // than throwing.
                    return default(T);
                }

                TextReader reader = null;
                try
                {
                    var serializer = new XmlSerializer(typeof (T));
                    reader = new StreamReader(filePath);
                    return (T)serializer.Deserialize(reader);
                }
                catch (Exception exception)
                {
                    Debug.LogError(filePath + exception);
                    return default(T);
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }
           
            public static string GetXML<T>(T obj)
            where T : new()
            {
                var serializer = new XmlSerializer(typeof(T));
                using (var sww = new StringWriter())
                {
                    serializer.Serialize(sww, obj);
                    // Serializes into memory and returns the XML text.
                    return sww.ToString();
                }
            }
            public static T GetObjectFromXML<T>(string txt)
            where T : new()
            {
                StringReader reader = null;
                try
                {
                    var serializer = new XmlSerializer(typeof(T));
                    reader = new System.IO.StringReader(txt);
                    return ((T)serializer.Deserialize(reader));
                }
                catch (Exception exception)
                {
                    Debug.LogError(exception);
                    // For reference types default(T) is null, so a failed parse returns a new
                    // empty instance, e.g. an empty List<StackInfo>.
                    return default(T) != null ? default(T) : new T();
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }
            #endregion

        }
      

        #region WWW



        /// <summary>
        /// 주소에서 넘어온 스트링값을 callback에 넘김.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="progress"></param>
        /// <param name="error"></param>
        /// <param name="data">Data.</param>
        public static System.Collections.IEnumerator WWWLoad(string url, Action<float> progress, Action<string> error, Action<string> data)
        {
            WWW w = new WWW(url);

            while (!w.isDone)
            {
                // Progress and error callbacks are optional; data must be non-null.
                if (progress != null)
                    progress(w.progress);
                yield return null;
            }

            if (w.error != null)
            {
                Debug.LogError(w.error);
                if (error != null)
                    error(w.error);
                // Stops without calling data or disposing the request.
                yield break;
            }

            if (progress != null)
                progress(1);
            data(w.text);
            w.Dispose();
        }
        #endregion
    
    }

}
