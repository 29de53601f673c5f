/*
 * Serializable data shapes for a versioned config with base bundle names and key/value pairs, plus
 * a name/link bundle record.
 */
using System;
using UnityEngine;

[Serializable]
public class Bundle {
    public string name;
    public string link;
}

[Serializable]
public class Config {
    public int version;
    public string manifest;
    public string[] baseBundles;
    /// <summary>
    /// An empty array by default, so the field is never null before it is assigned.
    /// </summary>
    public Pair[] configs = new Pair[0];
}

[Serializable]
public class Pair {
    public string key;
    public string value;

    public Pair(string key, string value)
    {
        this.key = key;
        this.value = value;
    }
}
