/*
 * Central input hub. UI buttons, toggles and sliders call its public methods, which forward to
 * static events that other systems subscribe to; several of these also send an analytics event
 * when a listener exists. Instance finds a UserControl, or creates one, on first use. SetAgresive
 * swaps the handler of OnClicked between attack and interaction. Update turns a short press and
 * release of the "Pickup" button into an OnClicked call with the press position.
 */
using UnityEngine;
using CnControls;
using PG.GameManagement;
using System;
using Object = UnityEngine.Object;

public class UserControl : MonoBehaviour
{
    public static event System.Action<UnityEngine.Vector3> OnClicked;
    public static event System.Action<bool> OnSetAgresive;
    public static event System.Action onUse;
    public static event System.Action onSetAim;
    public static event System.Action<int> onChangeSensetivity;
    public static event System.Action<bool> onSetSwim;
    public static event System.Action<bool> onSetCrouch;
    public static event System.Action<bool> onSetRun;
    public static event Action OnJump;
    private static UserControl _instance;
    public static UserControl Instance
    {
        // Looks for an existing component first; creating a new GameObject is the fallback and
        // logs a warning.
        get
        {
            if (_instance == null)
            {
                _instance = Object.FindObjectOfType<UserControl>();
            }

            if (_instance != null)
            {
                return _instance;
            }

            GameObject go = new GameObject("UserControl");
            _instance = go.AddComponent<UserControl>();
            Debug.LogWarning("[Creating UserControl].");
            return _instance;
        }
        set { _instance = value; }
    }

    public void SetAgresive(bool state)
    {
        // Clearing before adding leaves exactly one handler, attack or interaction; any other
        // subscriber to OnClicked is dropped.
        OnClicked = null;
        OnClicked += state ? (System.Action<Vector3>)PlayerAttack.OnClick : InteractionController.OnClick;
        if (OnSetAgresive != null)
        {
            OnSetAgresive(state);
        }
    }

    public void SetAgresive(UnityEngine.UI.Toggle tog)
    {
        SetAgresive(tog.isOn);
    }

    /// <summary>
    /// Longest press, in seconds, still counted as a click; Update adds one frame's duration to it.
    /// </summary>
    public const float touchTimeDelta = 0.15f;
    private Vector3 touchPossition = Vector3.zero;
    private float touchTime = 0;

    void Start()
    {
        // The player starts in aggressive mode, so clicks go to PlayerAttack.
        SetAgresive(true);
    }

    void Awake()
    {
        // Keeps the first instance; a later duplicate does not replace it.
        if (!_instance)
        {
            _instance = this;
        }
    }

    public void Use()
    {
        if (onUse != null)
        {
            onUse();
        }
    }

    public void SetAim()
    {
        if (onSetAim != null)
        {
            onSetAim();
        }
    }

    public void ChangeSensetivity(int value)
    {
        if (onChangeSensetivity != null)
        {
            onChangeSensetivity(value);
        }
    }

    public void ChangeSensetivity(UnityEngine.UI.Slider slider)
    {
        // The slider value is truncated toward zero, so 3.7 becomes 3.
        ChangeSensetivity((int)slider.value);
    }

    public void SetSwim(bool value)
    {
        if (onSetSwim != null)
        {
            // Analytics are sent only when a listener exists, so unheard toggles are not reported.
            MySingleton.Instance.googleAnalytics.SendEvent("Interface", "setSwim " + value, "Controlls", 1);

            onSetSwim(value);
        }
    }

    public void SetCrouch(bool value)
    {
        if (onSetCrouch != null)
        {
            MySingleton.Instance.googleAnalytics.SendEvent("Interface", "SetCrouch " + value, "Controlls", 1);
            onSetCrouch(value);
        }
    }

    public void SetCrouch(UnityEngine.UI.Toggle toggle)
    {
        SetCrouch(toggle.isOn);
    }

    public void OnSetRun(bool value)
    {
        if (onSetRun != null)
        {
            MySingleton.Instance.googleAnalytics.SendEvent("Interface", "SetRun " + value, "Controlls", 1);
            onSetRun(value);
        }
    }

    public void OnSetRun(UnityEngine.UI.Toggle toggle)
    {
        OnSetRun(toggle.isOn);
    }

    public static void RaiseOnJump()
    {
        if (OnJump != null)
        {
            MySingleton.Instance.googleAnalytics.SendEvent("Interface", "SetJump" , "Controlls", 1);
            OnJump();
        }
    }

    void Update()
    {
        if (CnInputManager.GetButton("Pickup"))
        {
            // Records the time of the first held frame only; the position is refreshed every held
            // frame.
            if (touchTime == 0)
            {
                touchTime = Time.time;
            }
            touchPossition = CnInputManager.GetButtonPossition("Pickup");
        }
        else if (touchPossition == Vector3.zero)
        {
            // Resets the timer only once no release is pending.
            touchTime = 0;
        }
        if (touchPossition != Vector3.zero && CnInputManager.GetButtonUp("Pickup"))
        {
            float frameFix = 0;
            if (FPSManager.Instance)
            {
                // At 30 fps this adds about 0.033 s, widening the click window to about 0.183 s.
                frameFix += 1f / FPSManager.Instance.m_CurrentFps;
            }
            // For example, pressed at 10.00 and released at 10.12 at 60 fps: 10 + 0.15 + 0.0167 =
            // 10.1667 > 10.12, so it counts as a click.
            if (touchTime + touchTimeDelta + frameFix > Time.time)
            {
                if (OnClicked != null)
                {
                    OnClicked(touchPossition);
                }
            }
            // Clearing the position lets the else-if branch reset touchTime on the next frame the
            // button is not held.
            touchPossition = Vector3.zero;
        }
    }

    bool inventoryState = false;
    public void OpenMap()
    {
        Debug.Log("OpenMap");
    }

    public void SocialMenu()
    {
        Debug.Log("SocialMenu");

    }

    public void OpenInventory()
    {
        // Only flips and logs a flag; no inventory is opened here.
        inventoryState = !inventoryState;
        Debug.Log("OpenInventory " + inventoryState);
    }
}
