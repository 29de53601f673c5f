/*
 * Shows a modal error panel through a singleton. Instance searches the scene for the dialog and
 * otherwise loads "ErrorScene" additively and searches again. The enum overload of SetError maps
 * the error type to an English key, delegates to the string overload, and afterwards shows the
 * store button for error types listed in _showWithStore. The string overload localizes the text
 * and rewires the close and action buttons. Btn_visitStore moves the player to the coins tab of
 * the shop and hides the panel.
 */
using System.Collections.Generic;
using SmartLocalization;
using GameUI.Shop;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ErrorDialog : MonoBehaviour {

    public enum ActionType
    {
        onlyCansel,
        onlyAction,
        ActionCansel,
    }

    public enum ErrorType
    {
        CantSleep,
        CraftFail,
        Fishing,
        DeleteStack,
        NotEnoughtMoney,
        CantPlace,
        EmptyCraftRecepie,
        HookLosed,
        VideoFailed,
        ShopSure,
        CraftSkip,
        RewardNotReady,
        IslandLoad
    }

    /// <summary>
    /// Each ErrorType maps to the key used for the localization lookup and as the fallback text.
    /// </summary>
    public Dictionary<ErrorType, string> ErrorString = new Dictionary<ErrorType, string>
    {
        {ErrorType.CantSleep, "You can sleep only at night."},
        {ErrorType.Fishing, "You can't go fishing here."},

        {ErrorType.DeleteStack, "DeleteStack"},

        {ErrorType.NotEnoughtMoney, "Not enough money!"},
        {ErrorType.CantPlace, "This object should be combined!"},
        {ErrorType.CraftFail,"Not enough resources! Do you wanna Buy it? You need only gold to buy all needed resources!"},
        {ErrorType.EmptyCraftRecepie,"Select what you want to craft."},
        {ErrorType.HookLosed,"Fishing failed. You lost a hook."},
        {ErrorType.VideoFailed,"Video failed to load."},
        {ErrorType.ShopSure,"Are you sure you want to buy this?"},
        {ErrorType.CraftSkip,"Are you sure you want to spend 5 GOLD to skip?"},
        {ErrorType.RewardNotReady,"Reward video not yet available."},
        {ErrorType.IslandLoad,"Island was loaded."},
    };

    /// <summary>
    /// Errors that can be resolved by buying gold, so the store button is shown with them.
    /// </summary>
    List<ErrorType> _showWithStore = new List<ErrorType>
    {
        ErrorType.NotEnoughtMoney,
        ErrorType.CraftFail,
        ErrorType.CraftSkip
    };

    /// <summary>
    /// Static, so Unity does not serialize it; it is set by Awake or by the Instance lookup.
    /// </summary>
    [SerializeField] private static ErrorDialog instance;

    [SerializeField] private Text errorText;
    [SerializeField] private GameObject panel;
    [SerializeField] private GameObject ActionButton;
    [SerializeField] private GameObject CloseButton;
    [SerializeField] private GameObject StoreButton;


    public static ErrorDialog Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ErrorDialog>();
            }
            if (instance == null)
            {
                // As a last resort the error scene is loaded additively and searched again.
                SceneManager.LoadScene("ErrorScene", LoadSceneMode.Additive);
                instance = FindObjectOfType<ErrorDialog>();
            }
           

            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Set Custom Error
    /// </summary>
    /// <param name="message">Message for UI and SmartLocalization</param>
    /// <param name="action">Action for ActionButton</param>
    /// <param name="canselAction">Action for CanselButton (or CloseButton)</param>
    public void SetError(string message, UnityAction action = null, UnityAction canselAction = null)
    {
        Debug.Log(message);
        // The message is replaced by the "Error." category lookup before being used as the
        // LanguageManager key.
        message = Localization.GetValueWithinCategory("Error.", message);

        Debug.LogFormat("SetError. Message is = " + message);

        SetActive(true);

        // Listeners are cleared before adding, so repeated calls do not stack handlers. Without a
        // cancel action, the close button only hides the panel.
        RemoveListeners(CloseButton);
        CloseButton.SetActive(true);

        if (canselAction == null)
        {
            CloseButton.GetComponent<Button>().onClick.AddListener(delegate { SetActive(false); });
        }
        else
        {
            CloseButton.GetComponent<Button>().onClick.AddListener(canselAction);
        }

        errorText.text = LanguageManager.Instance.GetTextValue("Error." + message);

        // A missing translation yields empty text, and the untranslated message is shown instead.
        if(errorText.text == string.Empty)
        {
            errorText.text = message;
        }

        // Action listeners are reset only when an action is given; otherwise the button is hidden.
        if (action != null)
        {
            RemoveListeners(ActionButton);
            ActionButton.SetActive(true);
            ActionButton.GetComponent<Button>().onClick.AddListener(action);
        }
        else
        {
            ActionButton.SetActive(false);
        }

        if (StoreButton != null)
        {
            // Hidden on every string-based call; the enum overload re-enables it afterwards.
            StoreButton.SetActive(false);
        }
    }

    /// <summary>
    ///  Set Error By ErrorType
    /// </summary>
    /// <param name="error">Error</param>
    /// <param name="action">Action for ActionButton</param>
    /// <param name="canselAction">Action for CanselButton (or CloseButton)</param>
    public void SetError(ErrorType error, UnityAction action = null, UnityAction canselAction = null)
    {
        string message;

        ErrorString.TryGetValue(error, out message);

        if (string.IsNullOrEmpty(message))
        {
            Debug.LogError("Cant Get Text By ErrorType: " + error);
        }

        // Must run before setting the store button, because the string overload hides it.
        SetError(message, action, canselAction);

        if (StoreButton != null)
        {
            StoreButton.SetActive(_showWithStore.Contains(error));
        }
    }


    /// <summary>
    /// Set StoreButton state
    /// </summary>
    /// <param name="isActive">Button state</param>
    public ErrorDialog SetStoreButton(bool isActive)
    {
        if (StoreButton != null)
        {
            StoreButton.SetActive(isActive);
        }
        return this;
    }

    private void RemoveListeners(GameObject go)
    {
        go.GetComponent<Button>().onClick.RemoveAllListeners();
    }


    public void SetActive(bool state)
    {
        panel.SetActive(state);
    }


    public void Btn_visitStore()
    {
        InterfaceController.Instance.SetActivePanel(InterfaceController.Instance.PlayerCanvas);


        // The shop is opened by invoking the click of the scene object named "Button Gold".
        // Without that object, the dialog just closes unless the market panel is already active.
        var button = GameObject.Find("Button Gold");
        if (button)
        {
            var unityB = button.GetComponent<Button>();
            unityB.onClick.Invoke();
        }
        else
        {
            if (!InterfaceController.Instance.IsMarketActive())
            {
                SetActive(false);
                return;
            }
        }

        // Opens the coins tab and scrolls to its header before hiding the dialog.
        var gameShopUIController = FindObjectOfType<GameShopUIController>();
        gameShopUIController.SetTab(GameShopUIController.ShopTabType.Coins);
        gameShopUIController.ScrollToHeader(gameShopUIController.CoinsContentView);

        SetActive(false);
    }
}
