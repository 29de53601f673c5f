/*
 * A list entry for a downloadable bundle that stores its name, bundle name and URL and shows the
 * name as its title. Selecting it asks ContentManager to load the bundle by name and moves the
 * highlight to this entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentSlot : MonoBehaviour
{
    [SerializeField] Text title;
    [SerializeField] Image indicator;

    /// <summary>
    /// Last selected slot, shared by all instances; SetActiveThis turns off its indicator before
    /// lighting its own.
    /// </summary>
    public static ContentSlot slot;

    public string name { get; set; }
    public string bundleName { get; set; }
    public string URL { get; set; }

    public void UpdateSlot(string prefabName, string bundleName, string URL)
    {
        name = prefabName;
        this.bundleName = bundleName;
        this.URL = URL;
        Debug.LogFormat("{0} {1} {2}", prefabName, bundleName, URL);
        SetTitle(prefabName);
    }

    public void UpdateSlot(Bundle bundle)
    {
        // The bundle's name serves as both the prefab name and the bundle name.
        UpdateSlot(bundle.name, bundle.name, bundle.link);
    }

    void SetTitle(string text)
    {
        title.text = text;
    }

    public void SetActiveThis()
    {
        ContentManager.Instance.StartLoadBundle(name);
        if (slot != null)
            slot.indicator.enabled = false;
        indicator.enabled = true;
        slot = this;
    }
}
