/*
 * Keeps a list of interactable objects within a sphere around the player, shows and highlights
 * their icons, and runs timed pickups when the player presses use. Each frame, Update rebuilds the
 * list from a physics overlap, spawns or despawns icons for objects entering or leaving range,
 * moves the nearest icon to the front and greys out the others. The use event starts a coroutine
 * that fills the front icon's shader value over the object's interactTime. The pickup completes
 * only if that object is still first when the timer ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GameItems;

using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class PickupTrigger : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField]
    private float interactRange = 2.5f;

    [SerializeField]
    private const float defaultRange = 2.5f;

    #endregion Serialized Fields

    #region Private Fields
    private static readonly Color normalColor = Color.white;
    private static readonly Color inactiveColor = Color.gray - Color.black / 3f;

    private string _pickupObjectName = string.Empty;

    [SerializeField]
    private Collider[] dirty;

    private IEnumerator pickup;

    #endregion Private Fields

    #region Public Events

    public static event Action<Collider> pickupTriggerEnter;

    /// <summary>
    /// Starts with an empty delegate so OnIconAdded() can be invoked with no subscribers.
    /// </summary>
    public static event Action OnIconAdded = delegate { };

    #endregion Public Events

    #region Public Fields

    public static PickupTrigger instance;

    /// <summary>
    /// After the first FindInteractables this holds the same list object as interactables, so
    /// adding or removing icons here changes that list too.
    /// </summary>
    [SerializeField]
    public List<IInteractable> icons = new List<IInteractable>();

    public SphereCollider spCollider;

    #endregion Public Fields

    #region Private Properties
    private List<IInteractable> interactables = new List<IInteractable>();

    #endregion Private Properties

    #region Public Properties

    public float InteractRange
    {
        get { return interactRange; }
        // Sets both the field and the collider radius, and FindInteractables reads
        // spCollider.radius, so this setter is what changes the detection range.
        set { spCollider.radius = interactRange = value; }
    }

    #endregion Public Properties

    #region Public Methods

    public void AddIcon(IInteractable pi)
    {
        icons.Add(pi);
        SetIconColor();
        pi.icon.GetComponent<Renderer>().material.SetFloat("_Value", 1.05f);

        OnIconAdded();
    }

    public void RemoveExtras()
    {
        icons.RemoveAll(x => x == null);
        // An entry whose icon is null is kept as long as it can still interact.
        icons.RemoveAll(x => !x.canInteract || (x.icon != null && !x.icon.activeInHierarchy));
        icons.RemoveAll(x => !x.canInteract || (x.icon != null && !x.icon.activeInHierarchy));
        SetIconColor();
    }

    public void RemoveIcon(IInteractable inter)
    {
        icons.Remove(inter);
        RemoveExtras();
    }

    #endregion Public Methods

    #region Private Methods

    private void Awake()
    {
        // The static reference points to whichever instance ran Awake last.
        instance = this;

        if (!spCollider)
        {
            // Falls back to a SphereCollider on the same GameObject when none was assigned.
            spCollider = GetComponent<SphereCollider>();
        }
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so Use runs only while this component is
        // enabled.
        UserControl.onUse += Use;
    }

    private void OnDisable()
    {
        UserControl.onUse -= Use;
    }

    private void Update()
    {
        FindInteractables();

        if (InterfaceController.Instance)
        {
            InterfaceController.Instance._playerControls.use.SetActive(icons.Count != 0);
        }
        // Sorting happens before coloring so the nearest icon, now at index 0, is the one left in
        // colour.
        QuasiIconsSort();
        SetIconColor();
    }

    private void FindInteractables()
    {
        // Snapshot of last frame's list, compared below to find objects that entered or left
        // range.
        List<IInteractable> temp = interactables.Where(x => x != null).ToList();

        // A layer mask of -1 tests every layer.
        dirty = Physics.OverlapSphere(transform.position, spCollider.radius, -1);

        interactables.Clear();

        foreach (IInteractable[] interList in dirty.Select(x => x.GetComponents<IInteractable>()).ToList())
        {
            interactables.AddRange(interList);
        }

        // GetComponentInParent also checks the hit object itself, so an object can appear twice
        // and is deduplicated below.
        interactables.AddRange(dirty.Select(x => x.GetComponentInParent<IInteractable>()).ToArray());

        interactables = interactables.Where(x => x != null && x.canInteract && x.interactTime != 0).ToList();

        for (int i = 0; i < interactables.Count; i++)
        {
            // Remove takes the first match, which is index i here, so the last copy survives:
            // [A,B,A] becomes [B,A].
            if (interactables.Where(x => x == interactables[i]).Count() > 1)
            {
                interactables.Remove(interactables[i]);
                i--;
            }
        }

        // Objects in range last frame but gone now lose their icon.
        for (int i = 0; i < temp.Count; i++)
        {
            if (!interactables.Contains(temp[i]) && temp[i] != null)
            {
                temp[i].DespawnIcon();
            }
        }

        for (int i = 0; i < interactables.Count; i++)
        {
            if (!temp.Contains(interactables[i]))
            {
                interactables[i].SpawnIcon();
                if (OnIconAdded != null && !interactables[i].DontDestroyOnUse)
                {
                    OnIconAdded();
                }
            }
        }
        icons = interactables;
    }

    private void SetIconColor()
    {
        for (int i = 0; i < icons.Count; i++)
        {
            if (icons[i].icon == null)
            {
                continue;
            }

            if (icons[i].render == null) continue;
            // Only the first icon is drawn without greyscale.
            icons[i].render.material.SetFloat("_UseGrayScale", i == 0 ? 0 : 1);
            icons[i].render.material.SetFloat("_Value", 1.05f);
        }
    }

    public void QuasiIconsSort()
    {
        if (icons.Count <= 1) return;
        
        float distance = Single.MaxValue;
        int item = 0;
        
        // Moves only the closest entry to the front; the rest stay in place. With distances
        // [3,1,2] the list becomes [1,3,2].
        for (int i = 0; i != icons.Count; i++)
        {
            if (!icons[i].icon) continue;

            float currDistance = (spCollider.transform.position - icons[i].icon.transform.position).magnitude;

            if (currDistance < distance)
            {
                item = i;
                distance = currDistance;
            }
        }

        if (item == 0) return;

        var temp = icons[item];
        icons[item] = icons[0];
        icons[0] = temp;
    }

    private void Use()
    {
        // A pickup cannot start while an item is still being placed.
        if (PlacingItemSystem.Instance && PlacingItemSystem.Instance.PlacingItem != null)
        {
            TipsController.instance.SetTip("Finish Placing First");
            return;
        }
        if (icons.Count == 0) return;

        pickup = Pickup();
        StartCoroutine(pickup);
        RemoveExtras();
    }

    private IEnumerator Pickup()
    {
        RemoveExtras();
        float timer = 0;

        // The target is fixed at the start, so the loop can detect when another object becomes
        // first.
        IInteractable inter = icons[0];
        Renderer iconRender = inter.icon.GetComponent<Renderer>();
        MonoBehaviour iconObject = icons[0] as MonoBehaviour;

        if (iconObject != null)
        {
            _pickupObjectName = iconObject.gameObject.name;
        }

        var iconDBCore = iconObject.GetComponentInParent<InteractableBase>();

        MySingleton.Instance.googleAnalytics.SendEvent(
            "Interface",
            "Collect Begin" + _pickupObjectName,
            "Collect",
            1
        );

        while (timer < inter.interactTime)
        {
            // The pickup is cancelled if the list empties or a different object becomes nearest.
            if (icons.Count == 0 || icons[0] != inter)
            {
                MySingleton.Instance.googleAnalytics.SendEvent(
                    "Interface",
                    "Collect Break" + _pickupObjectName,
                    "Collect",
                    1
                );
                break;
            }

            timer += Time.deltaTime;
            // Shows progress as a fraction; with interactTime 2, after one second the value is
            // 0.5.
            iconRender.material.SetFloat("_Value", timer / inter.interactTime);
            yield return null;
        }

        iconRender.material.SetFloat("_Value", 1.05f);

        if (icons.Count != 0 && icons[0] == inter)
        {
            MySingleton.Instance.googleAnalytics.SendEvent(
                "Interface",
                "Collect Complete" + _pickupObjectName,
                "Collect",
                1
            );

            // The icon is destroyed only when the parent InteractableBase does not set
            // DontDestroyOnUse.
            if (iconDBCore != null && !iconDBCore.DontDestroyOnUse) DestroyImmediate(inter.icon);

            inter.Use();
        }
    }

    private void SetRange(bool state)
    {
        // true shrinks the range to 0.01, which disables pickups in effect; false restores
        // defaultRange.
        InteractRange = !state ? defaultRange : 0.01f;
    }

    #endregion Private Methods
}
