/*
 * Stores the game settings as one XML file, settings.xml in the persistent data path, by
 * serializing the SettingsSerializable struct with XmlSerializer. Save overwrites that file.
 * LoadSettings and GetSettings return the stored struct, or a default one with every flag false
 * and every number 0 when no file exists. Load passes the stored values to
 * SettingsController.SetupSettings and reports whether a file was found.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

/// <summary>
/// game settings saved to xml file
/// </summary>
[Serializable]
[XmlRootAttribute("Settings")]
public struct SettingsSerializable
{
    /// <summary>
    /// These public fields are what XmlSerializer writes, each as an element named after the field.
    /// </summary>
    public bool Sound;
    public bool Fog;
    public bool ColorCorrection;
    public bool WaterReflection;
    public int WaterQuality;
    public int Sensitivity;
    public float CameraFarPlane;
    public int GraphicsQuality;
    public int AutosavePeriod;
    
    public SettingsSerializable(bool sound, bool fog, bool colorCorrection, bool waterReflection, int waterQuality, int sensitivity, float cameraFarPlane, int graphicsQuality, int autosavePeriod)
    {
        this.Sound = sound;
        this.Fog = fog;
        this.ColorCorrection = colorCorrection;
        this.WaterReflection = waterReflection;
        this.WaterQuality = waterQuality;
        this.Sensitivity = sensitivity;
        this.CameraFarPlane = cameraFarPlane;
        this.GraphicsQuality = graphicsQuality;
        this.AutosavePeriod = autosavePeriod;
    }
}

internal static class SaveLoadSetting
{
    private static readonly string filename = "settings.xml";

    private static string fullPath
    {
        get
        {
            return Application.persistentDataPath + Path.DirectorySeparatorChar + filename;
        }
    }

    public static void Save(SettingsSerializable seriatlSettings)
    {
        var serializable = new XmlSerializer(typeof(SettingsSerializable));
        // FileMode.Create truncates an existing file, so each save replaces the whole settings
        // file.
        var stream = new FileStream(fullPath, FileMode.Create);
        serializable.Serialize(stream, seriatlSettings);
        stream.Close();
        Debug.Log("Serialization...");
        Debug.Log("fullPath = " + fullPath);
    }

    public static SettingsSerializable LoadSettings()
    {
        Debug.Log("Deserialization settings...");
        var serializable = new XmlSerializer(typeof(SettingsSerializable));
        if (File.Exists(fullPath) == false)
        {
            return new SettingsSerializable();
        }
        var stream = new FileStream(fullPath, FileMode.Open);
        var container = (SettingsSerializable)serializable.Deserialize(stream);
        stream.Close();
        return container;
    }

    /// <summary>
    /// Unlike LoadSettings, this applies the values to SettingsController. It returns false and
    /// changes nothing when there is no file.
    /// </summary>
    public static bool Load()
    {
        Debug.Log("Deserialization settings...");
        var serializable = new XmlSerializer(typeof(SettingsSerializable));
        if (File.Exists(fullPath) == false)
        {
            return false;
        }
        var stream = new FileStream(fullPath, FileMode.Open);
        var container = (SettingsSerializable)serializable.Deserialize(stream);
        SettingsController.Instance.SetupSettings(container);
        stream.Close();
        return true;
    }

    public static SettingsSerializable GetSettings()
    {
        var serializable = new XmlSerializer(typeof(SettingsSerializable));
        
        if (File.Exists(fullPath) == false)
        {
            return new SettingsSerializable();
        }
        var stream = new FileStream(fullPath, FileMode.Open);
        var container = (SettingsSerializable)serializable.Deserialize(stream);
        stream.Close();
        return container;
    }
}

internal class SaveSettings
{
}
