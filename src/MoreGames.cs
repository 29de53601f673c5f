/*
 * Main menu helper: on wake it clears the pending level name and hides the tutorial button, and it
 * relays a static rate-panel toggle to every enabled instance; button handlers store a flag, open
 * a link or quit.
 */
using UnityEngine;

using System;

public class MoreGames : MonoBehaviour
{

    [SerializeField]
    private GameObject tutorialButton;

    [SerializeField]
    private GameObject rateUsPanel;

    public static event Action<bool> showRate;

    private void Awake()
    {
        LevelLoader.LevelToLoad = "";
        tutorialButton.SetActive(false);
    }

    public static void ShowRateUs(bool state)
    {
        // Does nothing when no instance is enabled to listen.
        if (showRate != null)
        {
            showRate(state);
        }
    }

    private void OnEnable()
    {
        showRate += ShowRatePanel;
    }

    private void OnDisable()
    {
        showRate -= ShowRatePanel;
    }

    private void ShowRatePanel(bool state)
    {
        rateUsPanel.SetActive(state);
    }

    public void SetInt(string name = "ShowRateUs")
    {
        PlayerPrefs.SetInt(name, 1);
    }

    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public void ExitButton()
    {
        Application.Quit();
    }
}
