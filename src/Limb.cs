/*
 * Serializable IK setup pairing an avatar IK goal and hint with their target transforms.
 */
using UnityEngine;

[System.Serializable]
public struct Limb
{
    public string name;
    public AvatarIKGoal limbGoal;
    public AvatarIKHint limbHint;
    public Transform goalTargetTrans;
    public Transform hintTargetTrans;
}
