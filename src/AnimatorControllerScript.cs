/*
 * Exposes SetValue so that one configured bool parameter on an Animator can be set from outside.
 */
using UnityEngine;

public class AnimatorControllerScript : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private string fieldName;

    public void SetValue(bool value)
    {
        anim.SetBool(fieldName, value);
    }
}
