/*
 * Shows a marker object when an item is picked up and hides it once the inventory tab becomes the
 * active interface panel. Handlers are attached in Start and detached in OnDestroy.
 */
using GameItems;
using UnityEngine;

public class BagView : MonoBehaviour
{
    [SerializeField] private GameObject mark;

    private void Start()
    {
        InteractionController.instance.ItemPickuped += OnItemPickuped;
        InterfaceController.Instance.onSetActiveInterfacePanel += OnSetActivePanel;
    }

    private void OnDestroy()
    {
        InteractionController.instance.ItemPickuped -= OnItemPickuped;
        InterfaceController.Instance.onSetActiveInterfacePanel -= OnSetActivePanel;
    }

    private void OnSetActivePanel(GameObject go)
    {
        if (InterfaceController.Instance.IsInventoryTab(go))
        {
            ToggeleMark(false);
        } 
    }

    private void OnItemPickuped(DB_Core obj)
    {
        ToggeleMark(true);
    }

    private void ToggeleMark(bool value)
    {
        mark.SetActive(value);
    }
}
