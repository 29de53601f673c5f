/*
 * Deletes every PlayerPrefs key once, when the component starts.
 */
using UnityEngine;

public class ClearKeys : MonoBehaviour
{
    private void Start()
    {
        PlayerPrefs.DeleteAll();
    }
}
