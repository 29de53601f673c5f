/*
 * Singleton that routes effect requests by Effect2DType to its serialized effect components; types
 * not listed in the switch are ignored. CreateMove activates the given object first, then flies it
 * to dest while it shrinks from scale 3 to 1.
 */
using UnityEngine;
using RootMotion;

class EffectController : Singleton<EffectController>
{
    [SerializeField]
    private GameObject iconPrefab;
    [SerializeField]
    private Effect2DMoveIcon effectMoveIcon;

    [SerializeField]
    private EffectPickupProgress effectPickupingProgress;

    public void CreateEffect(Effect2DType type,IEffect2DArgs args)
    {
        switch(type)
        {
            case Effect2DType.MoveIcon:
                effectMoveIcon.Init(args, iconPrefab);
                break;
            case Effect2DType.PickupProgress:
                effectPickupingProgress.Init(args);
                break;    
        }
    }


    public void CreateMove(GameObject go, Vector2 ViewportPosition, RectTransform dest)
    {
        Debug.Log("CreateMove");
        go.SetActive(true);
        effectMoveIcon.Init(go,ViewportPosition, dest,3f,1f);
    }
}
