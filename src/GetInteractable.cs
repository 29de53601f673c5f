/*
 * Editor helper: ticking getInteractable in the Inspector makes the next Update, which also runs
 * in edit mode, collect this object's IInteractable components and log each one.
 */
using GameItems;
using UnityEngine;

[ExecuteInEditMode]
public class GetInteractable : MonoBehaviour
{
    [SerializeField] private IInteractable[] inter;
    [SerializeField] private bool getInteractable;

    void Start ()
    {
        
    }
	
	void Update () {
	    if (getInteractable)
	    {
	        // Reset first, so the lookup happens once per tick.
	        getInteractable = false;
	        GetInter();
	    }
	}

    void GetInter()
    {
        inter = this.GetComponents<IInteractable>();
        foreach (var interactable in inter)
        {
            Debug.Log(interactable);
        }
    }
}
