/*
 * First-person movement on a CharacterController driven by CnControls axes. Each unlocked frame
 * turns the body by horizontal look input, pitches only the camera within minY..maxY, then builds
 * a local velocity from the movement axes plus a vertical part, rotates it into world space and
 * moves. The vertical part is a downward stick force on the ground, jumpSpeed when a pending jump
 * fires, or accumulated gravity in the air. Movement advances a step cycle that triggers
 * footsteps, and landing, jumping and footsteps share one AudioSource.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(AudioSource))]
public class ModifyFirstPersonController : MonoBehaviour
{
    [SerializeField]
    private bool _isWalking;
    [SerializeField]
    private float walkSpeed;
    [SerializeField]
    private float runSpeed;
    [Range(0f, 1f)]
    [SerializeField]
    private float runstepLenghten;
    [SerializeField]
    private float jumpSpeed;
    [SerializeField]
    private float stickToGroundForce;
    [SerializeField]
    private float _gravityMultiplier;
    [SerializeField]
    private float _stepInterval;
    [SerializeField]
    private AudioClip[] _footstepSounds;
    [SerializeField]
    private AudioClip _jumpSound;
    [SerializeField]
    private AudioClip _landSound;

    private Camera firstPersonCamera;

    private bool _jump;
    private float _yRotation;
    private Vector2 _input;
    private Vector3 _moveDir = Vector3.zero;
    private CharacterController _characterController;
    private bool _previouslyGrounded;
    private Vector3 _originalCameraPosition;
    private float _stepCycle;
    private float _nextStep;
    private bool _jumping;

    private Animator _animator;

    private float rotationY;
    private float rotationX;

    private float forwardSpeed;
    private float sideSpeed;

    private float verticalRotation = 0;
    private float rotationLeftRight;

    public float minX = -360.0f;
    public float maxX = 360.0f;
    public float minY = -45.0f;
    public float maxY = 45.0f;

    public float sensX = 10f;
    public float sensY = 10f;

    void PlayLandingSound()
    {
        GetComponent<AudioSource>().clip = _landSound;
        GetComponent<AudioSource>().Play();
        // Pushes the next footstep half a cycle unit out, so a footstep does not fire right on top
        // of the landing sound.
        _nextStep = _stepCycle + .5f;
    }

    public void lockControl()
    {
        // Toggles rather than sets; while locked, Update skips all look, movement, gravity and
        // jump handling, though the landing checks still run.
        isLock = !isLock;
    }

    public void SetSenstitivity(float sens)
    {
        sensY = sensX = sens;
    }

    void Start()
    {
        _animator = GetComponentInChildren<Animator>();

        _characterController = GetComponent<CharacterController>();
        firstPersonCamera = Camera.main;
        _originalCameraPosition = firstPersonCamera.transform.localPosition;
        _stepCycle = 0f;
        _nextStep = _stepCycle / 2f;
        _jumping = false;
    }

    public void jump()
    {
        // Only a request: it stays pending until Update runs on a grounded, unlocked frame, so a
        // press made in the air fires on landing.
        _jump = true;

    }

    public bool isLock = false;

    public bool testMode;
    private void Update()
    {
        if (testMode)
        {
            // Overwrites the serialized speeds every frame while testMode is set; they are not
            // restored when it is cleared.
            walkSpeed = 20;
            jumpSpeed = 20;
        }
        if (!_characterController.isGrounded && !_jumping && _previouslyGrounded)
        {
            // Leaving the ground without a jump, such as walking off an edge, drops the downward
            // stick force so the fall starts from zero vertical speed.
            _moveDir.y = 0f;
        }

        if (!_previouslyGrounded && _characterController.isGrounded)
        {
            PlayLandingSound();
            _moveDir.y = 0f;
            _jumping = false;
        }

        // Updated after the landing check, so that check compares with the last frame.
        _previouslyGrounded = _characterController.isGrounded;

        if (!isLock)
        {
            // Uses the speeds stored on the previous frame, since they are refreshed further down;
            // ProgressStepCycle only checks whether it is non-zero.
            _input = new Vector2(sideSpeed / walkSpeed, forwardSpeed / walkSpeed);

            rotationLeftRight = CnControls.CnInputManager.GetAxis("MouseTouchX") * sensX;
            transform.Rotate(0, rotationLeftRight, 0);

            verticalRotation -= CnControls.CnInputManager.GetAxis("MouseTouchY") * sensX;
            verticalRotation = Mathf.Clamp(verticalRotation, minY, maxY);
            firstPersonCamera.transform.localRotation = Quaternion.Euler(verticalRotation, 0, 0);

            if (_characterController.isGrounded)
            {
                _moveDir.y = -stickToGroundForce;

                if (_jump)
                {
                    _moveDir.y = jumpSpeed;
                    PlayJumpSound();
                    _jump = false;
                    _jumping = true;
                }
            }
            else
            {
                // Gravity accumulates on every airborne frame; only the y part of _moveDir is used
                // when the move is built below.
                _moveDir += Physics.gravity * _gravityMultiplier * Time.deltaTime;
            }

            forwardSpeed = CnControls.CnInputManager.GetAxis("Vertical") * walkSpeed;
            sideSpeed = CnControls.CnInputManager.GetAxis("Horizontal") * walkSpeed;

            Vector3 speed = Vector3.right * sideSpeed + Vector3.up * _moveDir.y + Vector3.forward * forwardSpeed;
            Rigidbody rigidbody = GetComponent<Rigidbody>();

            // Local velocity is rotated into world space by the body's rotation and scaled by
            // frame time; e.g. walkSpeed 5, full forward input and deltaTime 0.02 give 0.1 units
            // forward this frame.
            speed = transform.rotation * speed * Time.deltaTime;
            _characterController.Move(speed);

            ProgressStepCycle(walkSpeed);
        }

    }

    private void PlayJumpSound()
    {
        GetComponent<AudioSource>().clip = _jumpSound;
        GetComponent<AudioSource>().Play();
    }

    private void ProgressStepCycle(float speed)
    {
        var velocity = _characterController.velocity;
        if (velocity.sqrMagnitude > 0)
        {
            if (_input.x != 0 || _input.y != 0)
            {
                // The cycle grows by actual speed plus the given speed, the latter scaled by
                // runstepLenghten unless _isWalking; e.g. velocity 5, speed 5, walking, deltaTime
                // 0.02 adds 0.2.
                _stepCycle += (_characterController.velocity.magnitude + (speed * (!_isWalking ? runstepLenghten : 1f))) *
                              Time.deltaTime;
            }
        }

        if (!(_stepCycle > _nextStep))
        {
            return;
        }

        // Schedules from the current cycle value rather than the old threshold, so any overshoot
        // is not carried into the next step.
        _nextStep = _stepCycle + _stepInterval;

        PlayFootStepAudio();
    }

    private void PlayFootStepAudio()
    {
        if (!_characterController.isGrounded)
        {
            return;
        }

        // Always plays index 1, then swaps entries 0 and 1, so steps alternate between the first
        // two clips: [A, B] plays B and becomes [B, A], and the next step plays A. Needs at least
        // two clips.
        int n = 1;
        GetComponent<AudioSource>().clip = _footstepSounds[n];
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);

        _footstepSounds[n] = _footstepSounds[0];
        _footstepSounds[0] = GetComponent<AudioSource>().clip;
    }
}
