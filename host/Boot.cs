// Sets the engine stand-in up as the device would: paths, the game's servers (stand-ins) and the scenes.
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Boot
{
    public const float FrameTime = 1f / 30f;

    /// <summary>The checkout's root: the folder that holds Game.sln (recorded at build time).</summary>
    public static string Root
    {
        get
        {
            return typeof(Boot).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "Root").Value;
        }
    }

    /// <summary>Points the paths at Assets/ and the data folder, starts the servers, registers the scenes
    /// and loads the first one.</summary>
    public static void Start(string dataDir = null, string firstScene = "ContentManager")
    {
        Engine.Reset();
        string assets = Path.Combine(Root, "Assets");
        Application.dataPath = assets;
        Application.streamingAssetsPath = Path.Combine(assets, "StreamingAssets");
        Application.persistentDataPath = Path.GetFullPath(dataDir ?? Path.Combine(Root, "data"));
        Application.temporaryCachePath = Path.Combine(Application.persistentDataPath, "cache");
        Directory.CreateDirectory(Application.persistentDataPath);
        ResetStatics();
        Servers.Start();
        SceneSetups.RegisterAll();
        if (firstScene != null) SceneManager.LoadScene(firstScene);
    }

    /// <summary>
    /// A launch starts a new process on the device: the game's static state (and the plug-ins') begins anew,
    /// as its type initializers leave it. The engine resets its own (Engine.Reset); the servers are kept.
    /// </summary>
    static void ResetStatics()
    {
        const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        var types = new HashSet<Type>();
        foreach (var assembly in new[] { typeof(ContentManager).Assembly, typeof(GameServers.ContentServer).Assembly })
            foreach (var type in assembly.GetTypes())
                for (var t = type; t != null && t.Assembly != typeof(object).Assembly; t = t.BaseType)
                    if (!t.ContainsGenericParameters && (t.Namespace ?? "").Split('.')[0] is not ("UnityEngine" or "GameServers"))
                        types.Add(t);
        foreach (var type in types)
        {
            foreach (var field in type.GetFields(Statics))
                if (!field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            if (type.TypeInitializer != null) RunTypeInitializer(type.TypeInitializer);
        }
    }

    /// <summary>Runs a type initializer again (ConstructorInfo.Invoke skips one that has already run).</summary>
    static void RunTypeInitializer(ConstructorInfo initializer)
    {
        var method = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, initializer.DeclaringType.Module, true);
        var il = method.GetILGenerator();
        il.Emit(System.Reflection.Emit.OpCodes.Call, initializer);
        il.Emit(System.Reflection.Emit.OpCodes.Ret);
        try { ((Action)method.CreateDelegate(typeof(Action)))(); }
        catch (Exception e) { Debug.LogWarning("[host] " + initializer.DeclaringType + " initializer: " + e.Message); }
    }

    public static void Stop()
    {
        Servers.Stop();
    }

    /// <summary>Runs frames until the condition holds or the count is spent; true when it held.</summary>
    public static bool RunUntil(Func<bool> condition, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return true;
            Engine.RunFrame(FrameTime);
            System.Threading.Thread.Sleep(1);
        }
        return condition();
    }

    /// <summary>Clicks the active Button (or turns the Toggle) whose GameObject has the name; false when none is on screen.</summary>
    public static bool Press(string name)
    {
        var button = UnityEngine.Object.FindObjectsOfType<Selectable>()
            .FirstOrDefault(b => b is Button or Toggle && b.name == name && b.gameObject.activeInHierarchy && b.interactable);
        if (button == null) return false;
        Debug.Log("[host] press " + name);
        // As in the engine, the tap (down, up, then the click) reaches each handler of the object (the button and, say,
        // an event trigger); a listener's exception is logged and the frame goes on.
        var tap = new PointerEventData(EventSystem.current);
        Send<IPointerDownHandler>(button, h => h.OnPointerDown(tap));
        Send<IPointerUpHandler>(button, h => h.OnPointerUp(tap));
        Send<IPointerClickHandler>(button, h => h.OnPointerClick(tap));
        return true;
    }

    static void Send<T>(Component target, Action<T> call)
    {
        foreach (var handler in target.GetComponents<T>())
        {
            try { call(handler); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
