using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the save and load slots: swaps the slot's picture for the screenshot taken when that
/// save slot was written (SaveController.SCREEN_NAME + slot, under persistentDataPath).
/// </summary>
public class SwappableSlot : MonoBehaviour
{
    private Sprite _defaultSprite;

    /// <summary>
    /// Shows the slot's screenshot on the image, or its first sprite when there is no screenshot.
    /// </summary>
    protected void SwapImage(int saveID, Image image, string extension)
    {
        if (image == null)
            return;
        if (_defaultSprite == null)
            _defaultSprite = image.sprite;

        var path = Application.persistentDataPath + Path.DirectorySeparatorChar + SaveController.SCREEN_NAME + saveID + extension;
        if (!File.Exists(path))
        {
            image.sprite = _defaultSprite;
            return;
        }

        var texture = new Texture2D(2, 2);
        // LoadImage resizes the texture to the picture's size.
        texture.LoadImage(File.ReadAllBytes(path));
        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
