/*
 * Remembers the Slot component of the most recently chosen slot object, listening only while
 * enabled. Unsubscribing on disable keeps the event from calling a disabled controller.
 */
using GameEvents;
using UnityEngine;
using UnityEngine.UI;
using GameItems;

public class SliderController : MonoBehaviour
{
    private Slot _chosenSlot;

    private void OnEnable()
    {
        EventManager.Instance.onSlotChosen += SlotValuesAccept;
    }
    
    private void OnDisable()
    {
        EventManager.Instance.onSlotChosen -= SlotValuesAccept;
    }

    private void SlotValuesAccept(GameObject slot)
    {
        _chosenSlot = slot.GetComponent<Slot>();
    }

    private void OnValueChanged()
    {
    }
}
