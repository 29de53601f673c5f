/*
 * Flies a pooled icon image from a viewport point to a destination's anchored position, shrinking
 * it from scale 1 to scaleFinish along a curve over a set duration. Init sets the sprite, converts
 * the viewport point to canvas units and re-arms the component, so the same object can be reused
 * for each flight. Update uses scaled time, so the flight pauses with the game. On completion,
 * Arrived is raised once and the component disarms itself instead of being destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

class IconDynamic : MonoBehaviour
{
    [SerializeField]
    Image _img;

    float _duration;
    Vector2 _start;
    Vector2 _finish;
    AnimationCurve _speed;
    float _scaleFinish;

    float _time;
    bool _enable;

    public Action<GameObject> Arrived;

    public void Init(Effect2DMoveIconArgs args, RectTransform dest, AnimationCurve speed, Canvas canv, float duration, float scaleFinish)
    {
        
        _img.sprite = args.Icon;
        var cr = canv.GetComponent<RectTransform>();
        _start =  new Vector2(args.ViewportPosition.x * cr.sizeDelta.x, args.ViewportPosition.y * cr.sizeDelta.y);
        _finish = dest.anchoredPosition;
        _scaleFinish = scaleFinish;

        _duration = duration;
        _speed = speed;
        _time = 0;
        _enable = true;

        var image = transform as RectTransform;
        image.anchoredPosition = _start;
    }

    void Update()
    {
        if (!_enable) return;
        if (_time >= _duration)
        {
            if (Arrived != null) Arrived(gameObject);
            _enable = false;
        }
        else
        {
            var image = transform as RectTransform;
            float speed = _speed.Evaluate(_time / _duration);
            // A curve value of 0 gives scale 1 and a value of 1 gives scaleFinish; with 0.4, a
            // value of 0.5 gives 0.7.
            float s = ((1 - speed) * ( 1 - _scaleFinish) + _scaleFinish);
            image.anchoredPosition = Vector2.Lerp(_start, _finish, speed);
            image.localScale =  Vector3.one * s;
            _time += Time.deltaTime;
        }
    }

    void OnDestroy()
    {
        // Drops all subscribers when the object is destroyed.
        Arrived = null;
    }
}
