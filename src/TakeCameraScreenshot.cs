using System.IO;
using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// Takes the picture of a save slot: renders the camera and writes what is on screen to
/// &lt;directory&gt;&lt;name&gt;.png, which the save and load slots show (SwappableSlot).
/// </summary>
public class TakeCameraScreenshot : Singleton<TakeCameraScreenshot>
{
    [Tooltip("Camera to shoot; the main camera when not set.")]
    [SerializeField] private Camera _camera;

    public void TakeScreenshot(string directory, string fileName)
    {
        var cam = _camera != null ? _camera : Camera.main;
        if (cam != null)
            cam.Render();

        var width = Screen.width;
        var height = Screen.height;
        var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();

        if (!string.IsNullOrEmpty(directory))
            Directory.CreateDirectory(directory);
        File.WriteAllBytes(directory + fileName + ".png", texture.EncodeToPNG());
        Destroy(texture);
    }
}
