/*
 * Shows the balance of one currency code in a UI Text. It refreshes on enable, on start and
 * whenever Wallet reports that this code changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class WalletUIController : MonoBehaviour
{
    [SerializeField] private Text _currencyText;
    [SerializeField] private string _currentCurrency = "GOLD";


    public void Start()
    {
        UpdateCurrency(_currentCurrency);
    }

    public void OnEnable()
    {
        Wallet.OnCurrencyChanged += UpdateCurrency;
        UpdateCurrency(_currentCurrency);
    }

    public void OnDisable()
    {
        Wallet.OnCurrencyChanged -= UpdateCurrency;
    }

    public void UpdateCurrency(string currencyCode)
    {
        Debug.Log(" #### On buy " + currencyCode);
        // Changes to other currency codes are ignored. A missing or destroyed Text reference skips
        // the update.
        if(_currencyText && currencyCode == _currentCurrency)
        {
            Debug.Log(" #### On buy " + Wallet.GetCurrency(_currentCurrency));
            _currencyText.text = Wallet.GetCurrency(_currentCurrency).ToString();
        }
    }

    /// <summary>
    /// Reset runs in the editor when the component is added or reset. It looks for a Text on the
    /// same object first, then on its children.
    /// </summary>
    void Reset()
    {
        if(!_currencyText)
        {
            _currencyText = GetComponent<Text>();
        }

        if(!_currencyText)
        {
            _currencyText = GetComponentInChildren<Text>();
        }
    }
}
