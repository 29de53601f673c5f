/*
 * Destroys every child object under the left and right hand transforms, leaving the hand
 * transforms themselves in place.
 */
using UnityEngine;

public class ModelController : EnvironmentObject
{
    public Transform leftHand;
    public Transform rightHand;

    public void UnequipAll()
    {
        foreach (Transform child in leftHand)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in rightHand)
        {
            Destroy(child.gameObject);
        }
    }
}
