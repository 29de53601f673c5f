/*
 * Maps a slider onto a list of color swatch images, so each whole slider step selects one swatch's
 * color. Enabling sets the slider range to the swatch indices, subscribes to its value changes and
 * moves it to the default swatch. Each change rounds the value to an index, copies that image's
 * color into the stored color and raises the color event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class DiscreteColorPicker : MonoBehaviour
{
    [SerializeField]
    private Image _defaultColor;

    [SerializeField]
    private List<Image> _colors;

    [SerializeField]
    private Slider _slider;

    [SerializeField]
    private Color _color;

    [System.Serializable]
    public class ColorEvent : UnityEvent<Color> { }

    [SerializeField]
    private ColorEvent _changeColors;

    /// <summary>
    /// Highest valid swatch index, used as the slider maximum: five swatches give 4, an empty list
    /// gives 0. Creates an empty list when none is assigned.
    /// </summary>
    private int ColorsCount
    {
        get
        {
            if (_colors == null)
                _colors = new List<Image>();
            return _colors.Count <= 0 ? 0 : _colors.Count - 1;
        }
    }

    public Color ColorValue { get { return _color; } set { _color = value; } }

    void OnEnable()
    {
        _slider.minValue = 0;
        _slider.maxValue = ColorsCount;

        _slider.onValueChanged.AddListener(ChangeColor);

        SetDefault();
    }

    void OnDisable()
    {
        _slider.onValueChanged.RemoveListener(ChangeColor);
    }

    /// <summary>
    /// Rounds the slider value to the nearest index, so 2.6 selects swatch 3.
    /// </summary>
    private void ChangeColor(float value)
    {
        int colorIndex = (int)Mathf.Round(value);
        ChangeColor(colorIndex);
    }

    private void ChangeColor(int value)
    {
        int targetIndex = (int)Mathf.Round(value);

        Image targetImage = _colors[targetIndex];

        _color = targetImage.color;

        if (_changeColors != null)
            _changeColors.Invoke(_color);
    }

    public void SetDefault()
    {
        if (_colors != null)
        {
            // A default image that is not in the list gives -1, which falls back to the first
            // swatch.
            int index = _colors.IndexOf(_defaultColor);
            index = index < 0 ? 0 : index;
            // When the new value differs from the current one, the slider raises onValueChanged,
            // which applies that swatch's color.
            _slider.value = index;
        }
    }
}
