/*
 * Animates an existing UI object from a viewport point to a destination's anchored position,
 * blending its scale from a start value to a finish value along an animation curve. Init must run
 * first: it converts the viewport point to canvas units and places the object there. Update then
 * advances on unscaled time, so the motion runs even while the game is paused. On completion it
 * raises Arrived and removes only this component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

class ButtonDynamic : MonoBehaviour
{
    float _scaleStart = 1;
    float _duration;
    Vector2 _start;
    Vector2 _finish;
    AnimationCurve _speed;
    float _scaleFinish;

    float _time;

    public Action<GameObject> Arrived;


    public void Init(GameObject go, Vector2 viewportPosition, RectTransform destination, AnimationCurve speed, Canvas canv, float duration, float scaleStart, float scaleFinish)
    {
        
        _scaleStart = scaleStart;
        var cr = canv.GetComponent<RectTransform>();
        // Viewport coordinates times canvas size: (0.5, 0.25) on an 800×600 canvas gives (400,
        // 150).
        _start = new Vector2(viewportPosition.x * cr.sizeDelta.x, viewportPosition.y * cr.sizeDelta.y);
        _finish = destination.anchoredPosition;
        _scaleFinish = scaleFinish;

        _duration = duration;
        _speed = speed;
        _time = 0;

       var image = transform as RectTransform;
        image.anchoredPosition = _start;

       
    }


   

    void Update()
    {
        if (_time >= _duration)
        {
            if (Arrived != null) Arrived(gameObject);
            // Destroy(this) removes only this component; the GameObject and its final position
            // remain.
            Destroy(this);
        }
        else
        {
            var image = transform as RectTransform;
            float speed = _speed.Evaluate(_time / _duration);
            // A curve value of 0 gives scaleStart and a value of 1 gives scaleFinish; with 3 and
            // 1, a value of 0.5 gives scale 2.
            float s = ((1 - speed) * (_scaleStart - _scaleFinish) + _scaleFinish);

            image.anchoredPosition = Vector2.Lerp(_start, _finish, speed);
            image.localScale = Vector3.one * s;
            _time += Time.unscaledDeltaTime;
        }
    }

    void OnDestroy()
    {
        Arrived = null;
    }
}
