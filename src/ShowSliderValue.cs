/*
 * Shows a 0–1 slider value as a whole percentage in the sibling Text: 0.756 becomes 76%.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ShowSliderValue : MonoBehaviour {

	public void UpdateLabel(float value)
    {
        Text label = GetComponent<Text>();
        if (label != null)
            label.text = Mathf.RoundToInt(value*100) + "%" ;
    }
}
