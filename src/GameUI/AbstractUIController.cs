/*
 * Base UI controller whose overridable SetState shows or hides its game object.
 */
using UnityEngine;


namespace GameUI
{
    public abstract class AbstractUIController : MonoBehaviour 
    {
        public virtual void SetState(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }
    }
}
