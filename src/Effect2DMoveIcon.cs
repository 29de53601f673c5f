/*
 * Plays two kinds of 2D move effect on a canvas. The args-based Init spawns a pooled icon under
 * the canvas, subscribes a handler that returns the icon to SmartPool on arrival, and starts its
 * flight with the serialized duration and finish scale. The object-based Init reuses or adds a
 * ButtonDynamic on a caller-owned object and animates it over a fixed 3 seconds with scales the
 * caller gives. Both curves run linearly from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class Effect2DMoveIconArgs : IEffect2DArgs
{
    public Vector2 ViewportPosition;
    public Sprite Icon;
    public string Name { get { return "Move Icon"; } }
}


public class Effect2DMove
{
    public Vector2 ViewportPosition;
    public GameObject Icon;
}


public class Effect2DMoveIcon : MonoBehaviour
{
    [SerializeField] private RectTransform destination;
    [SerializeField] private Canvas canvas;

    private AnimationCurve speed = new AnimationCurve(new Keyframe(0, 0f), new Keyframe(1f, 1f));
    private AnimationCurve speedButton = new AnimationCurve(new Keyframe(0, 0f), new Keyframe(1f, 1f));

    [SerializeField]
    private float Duration = 1.0f;
    [SerializeField]
    float ScaleFinish = 0.4f;


    public void Init(IEffect2DArgs args, GameObject prefab)
    {

        var go = SmartPool.Instance.Spawn(prefab, canvas.GetComponent<RectTransform>(),Vector3.one);
        var icon = go.GetComponent<IconDynamic>();
        icon.Arrived += OnIconArrived;
        // The cast throws InvalidCastException if args is not an Effect2DMoveIconArgs.
        icon.Init((Effect2DMoveIconArgs)args, destination, speed, canvas,Duration,ScaleFinish);

    }

    private void OnIconArrived(GameObject go)
    {
        SmartPool.Instance.Despawn(go);
    }

    public void Init(GameObject go, Vector2 ViewportPosition, RectTransform destination, float scaleStart, float  scaleFinish)
    {
        var buttonDynamic = (go.GetComponent<ButtonDynamic>()?? go.AddComponent<ButtonDynamic>());
        buttonDynamic.Init(go, ViewportPosition, destination, speedButton, canvas, 3f, scaleStart, scaleFinish);

    }
}
