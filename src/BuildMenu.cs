using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// The building menu: a panel of constructions to place, opened and closed from the HUD.
/// </summary>
public class BuildMenu : Singleton<BuildMenu>
{
    [Tooltip("The menu panel; this object itself when not set.")]
    [SerializeField] private GameObject _menu;

    public void SetActiveMenu(bool state)
    {
        (_menu != null ? _menu : gameObject).SetActive(state);
    }
}
