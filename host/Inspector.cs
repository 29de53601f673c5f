// What a scene file would hold: GameObjects with components and the Inspector values the code reads.
using System;
using System.Reflection;
using UnityEngine;

public static class Inspector
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>A GameObject under the parent (or at the root of the loading scene).</summary>
    public static GameObject Go(string name, Component parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A GameObject with the component added.</summary>
    public static T Add<T>(string name, Component parent = null) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    /// <summary>Sets a serialized field (any access level, declared on the type or a base) as the Inspector does.</summary>
    public static T Set<T>(this T target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var f = type.GetField(field, Any | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return target; }
            var p = type.GetProperty(field, Any | BindingFlags.DeclaredOnly);
            if (p != null && p.CanWrite) { p.SetValue(target, value); return target; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Reads a field as the Inspector shows it.</summary>
    public static object Get(this object target, string field)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var f = type.GetField(field, Any | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
            var p = type.GetProperty(field, Any | BindingFlags.DeclaredOnly);
            if (p != null) return p.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
