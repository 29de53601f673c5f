/*
 * Unloads the scene named loadingScene as soon as this component starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UnloadAtStart : MonoBehaviour
{
    void Start()
    {
        SceneManager.UnloadScene("loadingScene");
    }
}
