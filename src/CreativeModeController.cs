/*
 * On Awake, hides every object in the creative list and shows every object in the not-creative
 * list.
 */
using UnityEngine;

public class CreativeModeController : MonoBehaviour
{
    [SerializeField] GameObject[] creative;
    [SerializeField] GameObject[] notCreative;

    void Awake()
    {
        foreach (var obj in creative)
        {
            obj.SetActive(false);
        }
        foreach (var obj in notCreative)
        {
            obj.SetActive(true);
        }
    }
}
