/*
 * Crosshair controller reached through a lazily found static Instance. Callers add or remove
 * CrossHairStates flags, and the highest set flag decides the image colour. Other methods move the
 * crosshair over a world target, clamped toward the screen centre, reset its position, and toggle
 * a fill circle.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CrossHairIndicator : MonoBehaviour
{
    public enum CrossHairStates
    {
        Empty,
        CanAim,
        CanAttack,
    }

    private static CrossHairIndicator _instance;

    public static CrossHairIndicator Instance
    {
        get
        {
            if (_instance == null)
            {
                // The scene is searched only while no instance is cached; OnEnable also sets the
                // instance, so the last enabled object wins.
                _instance = FindObjectOfType<CrossHairIndicator>();
            }
            return _instance;
        }
    }

    private CrossHairStates _state;
    public CrossHairStates state
    {
        get { return _state; }
    }

    private CrossHairStates _stateTemp;
    public int byteState = 0;
    public bool Aim = false;

    [SerializeField] private Color def;
    [SerializeField] private Color canAttack;
    [SerializeField] private Color canAim;
    [SerializeField] private Image _image;
    [SerializeField] private Transform root;
    [SerializeField] private Image _fillСircle;

    public void AddState(CrossHairStates ch, bool isAdd = true)
    {
        // Each state maps to one bit: Empty is 1, CanAim is 2 and CanAttack is 4.
        byte nextState = (byte) Mathf.Pow(2, (int) ch);
        if (isAdd) {
            byteState |= nextState;
        }
        else {
            byteState &= ~nextState;
        }
        UpdateState();
    }

    private void UpdateState()
    {
        CrossHairStates newState = CrossHairStates.Empty;
        var byteStateBitArr = new System.Collections.BitArray(BitConverter.GetBytes(byteState));
        // Scans the 32 bits from the top, so the highest-valued state wins: byteState 6 (CanAim
        // and CanAttack) gives CanAttack, and clearing CanAttack leaves 2, which is CanAim. With
        // no bit set the state stays Empty.
        for (int i = byteStateBitArr.Length - 1; i >= 0; i--)
        {
            if (byteStateBitArr[i]) {
                newState = (CrossHairStates) i;
                break;
            }
        }
        
        // The colour is reassigned only when the chosen state changes.
        if (newState != _state) {
            _state = newState;
            switch (_state) {
                case CrossHairStates.Empty:
                    _image.color = def;
                    break;
                case CrossHairStates.CanAim:
                    _image.color = canAim;
                    break;
                case CrossHairStates.CanAttack:
                    _image.color = canAttack;
                    break;
            }
        }   
    }

    public Image FillСircle
    {
        get { return _fillСircle; }
        set { _fillСircle = value; }
    }

    private void OnEnable()
    {
        _instance = this;
    }


    public Ray attackRay
    {
        // Casts from the crosshair image's screen position through the first-person camera, so the
        // ray follows wherever UpdateTarget moved it.
        get { return SettingsController.Instance.FPCamera.ScreenPointToRay(_image.transform.position); }
    }

    public void UpdateTarget(Vector3 position)
    {
        root.position = SettingsController.Instance.FPCamera.WorldToScreenPoint(position);
        // Keeps the crosshair within the middle 60% of the screen: on a 1000-pixel width, x is
        // held between 200 and 800.
        clampedPos.x = Mathf.Clamp(root.position.x, 0.2f*Screen.width, 0.8f*Screen.width);
        clampedPos.y = Mathf.Clamp(root.position.y, 0.2f * Screen.height, 0.8f * Screen.height);
        clampedPos.z = root.position.z;
        root.position = clampedPos;
    }

    public void Clear()
    {
        root.localPosition = Vector3.zero;
    }

    public void SetActiveFillСircle(bool state)
    {
        FillСircle.fillAmount = state ? 1 : 0;
        FillСircle.gameObject.SetActive(state);
    }


    Vector3 clampedPos = new Vector3();
}
