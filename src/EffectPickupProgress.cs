/*
 * Shows a radial fill indicator over a world position, fills it over a given number of seconds,
 * then hides it and runs the caller's callback. Init casts the args, cancels any pickup already
 * running and starts a new coroutine; a cancelled pickup never reaches its callback. The position
 * is projected only once at the start, through the camera from SettingsController, so the
 * indicator does not follow a moving target.
 */
using System.Collections;
using UnityEngine;
using  UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PuckupProgressArgs : IEffect2DArgs
{
    public Vector3 WorldPosition;
    public float Time; //Время наполнения
    public Action Callback;

    public string Name { get { return "Puckup progress effect"; } }

}

public class EffectPickupProgress : MonoBehaviour
{

    [SerializeField]
    private Image pickupIndicator;
    [SerializeField]
    private RectTransform _canvRect;
    private bool _inProgress;
    private PuckupProgressArgs _args;
    private IEnumerator pickup;

    public void Init(IEffect2DArgs args)
    {
        if (_inProgress)
        {
            StopCoroutine(pickup);
            pickup = null;   
        }
        _inProgress = true;
        _args = (PuckupProgressArgs)args;
        pickup = Pickup();
        StartCoroutine(pickup);     
    }

    IEnumerator Pickup()
    {
        pickupIndicator.gameObject.SetActive(true);
        var viewPos = SettingsController.Instance.GetNPCamera().WorldToViewportPoint(_args.WorldPosition);                    
        // Viewport point scaled by canvas size and lossy scale; (0.5, 0.5) on a 1920×1080 canvas
        // at scale 1 gives (960, 540).
        var canvasPos = new Vector2(_canvRect.sizeDelta.x * viewPos.x * _canvRect.lossyScale.x, _canvRect.sizeDelta.y * viewPos.y * _canvRect.lossyScale.y);

        pickupIndicator.transform.position = canvasPos;
        float i = 0;
        while (i < 1)
        {
            pickupIndicator.fillAmount = i;
            yield return null;
            // With Time 2, each 1/60 s frame adds about 0.0083; a Time of 0 makes the step
            // non-finite, so the loop ends after the first frame.
            i += Time.deltaTime / _args.Time;
        }
        pickupIndicator.gameObject.SetActive(false);
        // The state is cleared before the callback, so a pickup the callback starts keeps its own.
        _inProgress = false;
        pickup = null;
        if (_args.Callback != null) _args.Callback();
    }

}
