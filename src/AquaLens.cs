/*
 * Plays a wet-lens effect when EventManager raises dryLense. The renderer is shown, spray textures
 * are stepped through on the lens material over dryingTime, the _Cutout value then fades as the
 * lens dries, and the renderer is hidden. The dryEnum reference keeps runs from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using GameEvents;
using UnityEngine;

public class AquaLens : MonoBehaviour
{
    [SerializeField] private Material airLensMaterial;
    [SerializeField] private Renderer _render;

    [Space(5)] public Texture2D[] sprayFrames;
    public Texture2D[] sprayFramesCutout;
    [SerializeField] private bool dry = false;
    private System.Collections.IEnumerator dryEnum;
    private int _sprayFrameIndex;

    [Header("Set how long the lens stays wet after diving up.")]
    public float wetTime = 1.0f;

    [Space(5)]
    [Header("Set how long the lens needs to dry.")]
    public float dryingTime = 1.5f;

    public float rundownSpeed = 72.0f;

    public AquaLens(Material airLensMaterial)
    {
        this.airLensMaterial = airLensMaterial;
    }

    private void OnEnable()
    {
        EventManager.Instance.dryLense += StartDrying;
    }

    private void OnDisable()
    {
        EventManager.Instance.dryLense -= StartDrying;
        // Deactivation stops running coroutines, so drying can be requested again afterwards.
        dryEnum = null;
    }

    private void StartDrying()
    {
        // A new request is ignored while drying runs; dryEnum is cleared when Dry finishes or
        // the lens is disabled.
        if(dryEnum != null) {
            return;
        }          
        dryEnum = Dry();
        StartCoroutine(dryEnum);
    }

    IEnumerator Rundown()
    {
        foreach (var tex in sprayFrames)
        {
            // Each step waits an equal share of dryingTime, so with 1.5 s and 6 frames the frame
            // changes every 0.25 s.
            yield return new WaitForSeconds(dryingTime / sprayFrames.Length);
            NextFrame();
        }
    }

    IEnumerator Dryng()
    {
        float i = 1;
        // i falls from 1 by frame time until it passes -0.1, which takes about 1.1 seconds.
        // Dividing by wetTime scales the cutout, so wetTime 2 starts it at 0.5.
        while (i > -0.1)
        {
            SetCutout(i / wetTime);
            yield return null;
            i -= Time.deltaTime;
        }
    }

    IEnumerator Dry()
    {
        _render.enabled = true;
        SetCutout(1);
        yield return Rundown();
        yield return Dryng();
        // Cleared before hiding, so the next dryLense event can start a new run.
        dryEnum = null;
        _render.enabled = false;
    }


    private void NextFrame()
    {
        // With 4 frames, textures 0 to 2 are applied and the fourth call resets the index to 0;
        // the index carries over between runs.
        if (_sprayFrameIndex >= sprayFrames.Length - 1)
        {
            _sprayFrameIndex = 0;
            return;
        }

        airLensMaterial.SetTexture("_CutoutReferenceTexture", sprayFramesCutout[_sprayFrameIndex]);
        airLensMaterial.SetTexture("_Normal", sprayFrames[_sprayFrameIndex]);

        _sprayFrameIndex++;
    }

    private void SetCutout(float value)
    {
        airLensMaterial.SetFloat("_Cutout", value);
    }
}
