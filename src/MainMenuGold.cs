/*
 * Mirrors the wallet's gold into a text label, listening for changes only while enabled and
 * refreshing once on enable so the label is current before any change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuGold : MonoBehaviour
{
    [SerializeField]
    private Text _goldText;

    private void OnEnable()
    {
        Wallet.OnGoldChanged += OnGoldChangedHandler;
        OnGoldChangedHandler();
    }

    private void OnDisable()
    {
        Wallet.OnGoldChanged -= OnGoldChangedHandler;
    }

    private void OnGoldChangedHandler()
    {
        _goldText.text = Wallet.Gold.ToString();
    }
}
