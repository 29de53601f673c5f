using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// The player's body: its animator and character controller (charMain), the third-person camera
/// rig (camTP) and the IK limbs whose goal targets weapons shift (WeaponOffset). Each frame the
/// camera orbits the player from touch input; in the IK pass the head looks at the IK target and
/// each limb reaches for its goal.
/// </summary>
public class PlayerAnimator : Singleton<PlayerAnimator>
{
    public CharacterMain charMain = new CharacterMain();
    public TPCam camTP = new TPCam();
    public Limb[] limbs = new Limb[0];

    [Range(0, 1)]
    public float limbsWeight = 1f;

    [Tooltip("Orbit the third-person camera in LateUpdate.")]
    public bool rotateCamera = true;

    void Update()
    {
        charMain.deltaTime = Time.deltaTime;
        camTP.deltaTime = Time.deltaTime;
    }

    void LateUpdate()
    {
        if (rotateCamera && camTP.camTrans != null && camTP.targetTrans != null)
            camTP.rotCam(false);
    }

    void OnAnimatorIK(int layerIndex)
    {
        if (charMain.anim == null)
            return;

        if (charMain.targetIKTrans != null)
            charMain.LookAtIK();

        foreach (var limb in limbs)
        {
            if (limb.goalTargetTrans != null && limb.hintTargetTrans != null)
                charMain.MoveLimbTo(limb, limbsWeight);
        }
    }
}
