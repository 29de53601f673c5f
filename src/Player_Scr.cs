/*
 * Controls the player character in a scripted scene. At start it picks the male or female body and
 * the tattoo colour from the new-game settings. Each frame it eases a camera toward the current
 * camera point, feeds the animator's hand and head IK targets, and lets input turn a look
 * transform while controls are allowed. Other scripts drive it through the public setters, which
 * change animator parameters, the active camera point, camera speed and IK flags. They also run
 * the chest coroutines, which turn the lid and, in the full-open case, release the hand IK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player_Scr : MonoBehaviour
{
    /// <summary>
    /// Only one of the two bodies is active at a time; either may be left unassigned and is then
    /// skipped.
    /// </summary>
    [SerializeField] private CharacterBody _man;
    [SerializeField] private CharacterBody _woman;

    public Animator anim;

    public Transform RHTarget;
    public Transform LHTarget;
    public Transform LookTarget;
    public Transform boxTrans;
    public Transform cameraTrans;

    public Transform[] camDots;

    /// <summary>
    /// Camera point the camera follows in LateUpdate; it is set in Start, by Crawling and by
    /// SetCameraPoint.
    /// </summary>
    private Transform camAct;

    /// <summary>
    /// Hand IK weights used instead of the animator's WeightHands value once _IKLHActive or
    /// _IKRHActive is false.
    /// </summary>
    private float _LHWeight;
    private float _RHWeight;

    private bool _isAllowControl;

    [SerializeField] private GameObject _chest;

    public enum AnimatorStateType
    {
        Up,
        Down

    };

    public enum CameraPointType
    {
        TPS,  //from behind
        FPS,  //in eyes
        TwoLegs

    };

    void Start()
    {
        // Start needs at least one camera point, and Crawling uses the second. SetCameraPoint
        // indexes by enum value, so TwoLegs needs a third.
        camAct = camDots[0];
        cameraTrans.SetParent(camDots[0]);

        // Only creates the iterator and keeps it in crawling; an iterator method's body runs only
        // when it is advanced, for example by StartCoroutine.
        crawling = Crawling();

        SetGenderForModel(PlayerCustomizationInterface._isManNewGame);
        var tempVec3 = PlayerCustomizationInterface._tattooColorNewGame;
        var tempColor = new Color(tempVec3.x, tempVec3.y, tempVec3.z, 255);
        SetTattooColorForModel(tempColor);
    }

    public void SetGenderForModel(bool value)
    {
        if (_man)
        {
            _man.gameObject.SetActive(value);
        }
        if (_woman)
        {
            _woman.gameObject.SetActive(!value);
        }
    }

    public void SetTattooColorForModel(Color color)
    {
        if (_man)
        {
            _man.SetRendererColor(color, "_EmissiveColor");
        }
        if (_woman)
        {
            _woman.SetRendererColor(color, "_EmissiveColor");
        }
    }

    float handWeight;
    float headWeight;
    private bool _IKRHActive = true;
    private bool _IKLHActive = true;

    void OnAnimatorIK()
    {
        // Weights are read from animator float parameters on every IK pass, so the animation state
        // sets how strongly IK applies.
        handWeight = anim.GetFloat("WeightHands");
        headWeight = anim.GetFloat("WeightHead");

        anim.SetLookAtWeight(headWeight, 0.6f, 0.8f, 1f, 0);
        anim.SetLookAtPosition(LookTarget.position);

        // With the flag on, the hand follows the animator weight; with it off, it follows the
        // script-held weight, which OpenChestFull fades to zero.
        if (_IKRHActive)
            SetIK(AvatarIKGoal.RightHand, handWeight, RHTarget);
        else
            SetIK(AvatarIKGoal.RightHand, _RHWeight, RHTarget);

        if (_IKLHActive)
            SetIK(AvatarIKGoal.LeftHand, handWeight, LHTarget);
        else
            SetIK(AvatarIKGoal.LeftHand, _LHWeight, LHTarget);

        if (_isAllowControl)
        {
            RotateHead();
        }
    }

    [Range(0, 50)]
    public float sens = 3f;

    [Range(-90, 90)]
    public float minLimit = -10f;
    [Range(-90, 90)]
    public float maxLimit = 80f;

    /// <summary>
    /// The same weight is applied to position and rotation, so at 1 the goal takes the target's
    /// full pose and at 0 it is left to the animation.
    /// </summary>
    void SetIK(AvatarIKGoal goal, float weight, Transform target)
    {
        anim.SetIKPositionWeight(goal, weight);
        anim.SetIKPosition(goal, target.position);

        anim.SetIKRotationWeight(goal, weight);
        anim.SetIKRotation(goal, target.rotation);
    }

    public Transform camTrans;
    public Transform targetTrans;

    public Vector3 offset;

    [SerializeField] float _minY;
    [SerializeField] float _maxY;

    Vector3 newRot;

    /// <summary>
    /// Pitch accumulates in newRot.x and is clamped to minLimit..maxLimit. Yaw restarts from the
    /// current local yaw each call and is shifted from 0..360 to -180..180 so the clamp works: 350
    /// becomes -10, then is clamped to _minY.._maxY. z stays zero.
    /// </summary>
    void RotateHead()
    {

        newRot.x -= CnControls.CnInputManager.GetAxis("MouseTouchY") * sens * Time.deltaTime;
        newRot.x = Mathf.Clamp(newRot.x, minLimit, maxLimit);

        newRot.y = camTrans.localEulerAngles.y + CnControls.CnInputManager.GetAxis("MouseTouchX") * sens * Time.deltaTime;

        if (newRot.y > 180f)
            newRot.y -= 360f;
        newRot.y = Mathf.Clamp(newRot.y, _minY, _maxY);

        camTrans.localEulerAngles = newRot;
    }


    [SerializeField] bool _putHands;
    float camSpeed = 4;

    void LateUpdate()
    {
        // Exponential smoothing: at 60 fps with camSpeed 4 the camera closes about 7% of the
        // remaining gap per frame. Crawling raises the speed to 10.
        cameraTrans.position = Vector3.Lerp(cameraTrans.position, camAct.position, Time.deltaTime * camSpeed);

        // While controls are allowed, rotation is not pulled toward the camera point here.
        if (!_isAllowControl)
            cameraTrans.rotation = Quaternion.Lerp(cameraTrans.rotation, camAct.rotation, Time.deltaTime * camSpeed);
    }

    IEnumerator crawling;

    /// <summary>
    /// Intro sequence timed by fixed five-second waits: crawl forward, then three Up triggers. The
    /// camera switches to the second point before the second trigger and speeds up before the
    /// third, and finally the lid tilts to -15 degrees at 10 degrees per second.
    /// </summary>
    IEnumerator Crawling()
    {

        anim.SetFloat("Vert", 1);
        yield return new WaitForSeconds(5f);

        anim.SetTrigger("Up");
        yield return new WaitForSeconds(5f);

        camAct = camDots[1];
        cameraTrans.SetParent(camDots[1]);
        anim.SetTrigger("Up");
        yield return new WaitForSeconds(5f);

        camSpeed = 10;

        anim.SetTrigger("Up");
        yield return new WaitForSeconds(5f);

        var newX = 0f;

        while (newX > -15f)
        {
            yield return null;
            newX -= (Time.deltaTime * 10);

            boxTrans.localEulerAngles = Vector3.right * newX;
        }
    }

    public void Move(float value)
    {
        anim.SetFloat("Vert", value);
    }

    /// <summary>
    /// Trigger names are the enum names, so the animator needs triggers called Up and Down.
    /// </summary>
    public void SetTrigger(AnimatorStateType state)
    {
        anim.SetTrigger(state.ToString());
    }

    public void SetCameraPoint(CameraPointType pointType)
    {
        // The enum value is the index into camDots: TPS 0, FPS 1, TwoLegs 2.
        camAct = camDots[(int)pointType];
        cameraTrans.SetParent(camDots[(int)pointType]);
    }

    public float GetDistanceToChest()
    {
        return (anim.transform.position - _chest.transform.position).magnitude;
    }

    public void SetCameraSpeed(float spd)
    {
        camSpeed = spd;
    }

    public void SetRHIKState(bool isActive)
    {
        _IKRHActive = isActive;
    }

    public void SetControls(bool isActive)
    {
        _isAllowControl = isActive;
    }

    /// <summary>
    /// The lid reaches -15 degrees in about one second at 15 degrees per second; the last frame can
    /// go slightly past.
    /// </summary>
    public IEnumerator OpenChest()
    {
        var newX = 0f;

        while (newX > -15f)
        {
            yield return null;
            newX -= (Time.deltaTime * 15);

            boxTrans.localEulerAngles = Vector3.right * newX;
        }
    }

    /// <summary>
    /// Opens the lid to -180 degrees at two speeds. Up to -25 it turns at 25 degrees per second
    /// (about one second), while the hand targets sink 0.2 units per second if _putHands is set;
    /// the rest turns at 150 per second (about one more second).
    /// </summary>
    public IEnumerator OpenChestFull()
    {
        var newX = 0f;

        float smoothRate = 25f;

        while (newX > -180f)
        {
            yield return new WaitForEndOfFrame();
            newX -= (Time.deltaTime * smoothRate);

            if (newX < -25)
            {
                // Runs once: both hands leave the animator weight and start from full weight 1.
                // The Lerps below then shrink it, by roughly a sixth per frame at 60 fps.
                if (_IKLHActive && _IKRHActive)
                {
                    _IKLHActive = false;
                    _IKRHActive = false;

                    _RHWeight = 1f;
                    _LHWeight = 1f;
                }

                _LHWeight = Mathf.Lerp(_LHWeight, 0f, Time.deltaTime * 10);
                _RHWeight = Mathf.Lerp(_RHWeight, 0f, Time.deltaTime * 10);

                smoothRate = 150f;
            }
            else
            if (_putHands)
            {
                LHTarget.localPosition = new Vector3(
                    LHTarget.localPosition.x,
                    LHTarget.localPosition.y - Time.deltaTime * 0.2f,
                    LHTarget.localPosition.z);

                RHTarget.localPosition = new Vector3(
                    RHTarget.localPosition.x,
                    RHTarget.localPosition.y - Time.deltaTime * 0.2f,
                    RHTarget.localPosition.z);
            }

            boxTrans.localEulerAngles = Vector3.right * newX;
        }
    }
}
