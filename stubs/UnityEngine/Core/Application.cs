// Stand-in for UnityEngine.Application, SystemInfo and Debug (engine not present): settable paths, console logging, screenshots as blank PNGs.
using System;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        static string data, streaming, persistent, temp;

        /// <summary>Host hook: settable. Defaults to ./Assets.</summary>
        public static string dataPath { get => data ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets"); set => data = value; }
        /// <summary>Host hook: settable. Defaults to dataPath/StreamingAssets.</summary>
        public static string streamingAssetsPath { get => streaming ?? Path.Combine(dataPath, "StreamingAssets"); set => streaming = value; }
        /// <summary>Host hook: settable; the folder is created on first use.</summary>
        public static string persistentDataPath { get => Ensure(ref persistent, "persistent"); set => persistent = value; }
        public static string temporaryCachePath { get => Ensure(ref temp, "cache"); set => temp = value; }
        /// <summary>
        /// Paths default to a folder under the system temp folder and can be set, whereas Unity
        /// chooses a folder for each platform and its paths are read-only.
        /// </summary>
        static string Ensure(ref string p, string sub)
        {
            if (p == null) p = Path.Combine(Path.GetTempPath(), "game-data", sub);
            Directory.CreateDirectory(p);
            return p;
        }

        /// <summary>Settable so the host/tests can go offline.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static event Action<string, string, LogType> logMessageReceived;
        internal static void RaiseLog(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);

        /// <summary>
        /// Only sets a flag, whereas Unity closes the player.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
        /// <summary>
        /// Only logs the URL, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        /// <summary>Writes the screen's image to the file: no screen exists here, so a blank PNG of its size, as ReadPixels gives.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            // superSize is ignored, whereas Unity multiplies the resolution by it.
            var shot = new Texture2D(Screen.width, Screen.height);
            shot.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
            File.WriteAllBytes(filename, shot.EncodeToPNG());
        }
        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 0);

        public static string loadedLevelName => SceneManager.GetActiveScene().name;
        public static void LoadLevelAdditive(string name) => SceneManager.LoadScene(name, LoadSceneMode.Additive);
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always 4096, whereas Unity reports the device's memory in megabytes.
        /// </summary>
        public static int systemMemorySize => 4096;
    }

    public static class Debug
    {
        /// <summary>
        /// Always false, whereas Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        static void Write(LogType type, string prefix, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix + text);
            Application.RaiseLog(text, "", type);
        }

        public static void Log(object message) => Write(LogType.Log, "[Log] ", message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, "[Warning] ", message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, "[Error] ", message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write(LogType.Exception, "[Exception] ", exception == null ? null : string.Join("\n",
            exception.ToString().Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains("InvokeStub_") && !l.Contains(" UnityEngine.Engine."))));
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "[Assert] ", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, "[Assert] ", message); }

        /// <summary>
        /// These draw nothing, unlike Unity, which draws in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) Debug.LogError("Assertion failed: " + message); }
        public static void IsNotNull(object value, string message = null) { if (value == null || (value is Object o && !o)) Debug.LogError("Assertion failed: value is null. " + message); }
    }
}
