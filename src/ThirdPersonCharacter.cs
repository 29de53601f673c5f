using System;
using UnityEngine;

/// <summary>
/// Drives a rigidbody capsule from per-tick input; horizontal speed comes from animator root motion
/// while grounded and from physics while airborne.
/// </summary>
[RequireComponent(typeof (Rigidbody))]
[RequireComponent(typeof (CapsuleCollider))]
public class ThirdPersonCharacter : MonoBehaviour
{
    const float k_Half = 0.5f;
    Rigidbody m_Rigidbody;
    [SerializeField] float m_MovingTurnSpeed = 360;
    [SerializeField] float m_StationaryTurnSpeed = 180;
    [SerializeField] float m_JumpPower = 12f;
    [Range(1f, 4f)] [SerializeField] float m_GravityMultiplier = 2f;
    bool m_IsGrounded;
    float m_OrigGroundCheckDistance;
    
    float m_TurnAmount;
    float m_ForwardAmount;
    
    Vector3 m_GroundNormal;
    float m_CapsuleHeight;
    Vector3 m_CapsuleCenter;
    CapsuleCollider m_Capsule;
    bool m_Crouching;

    [field: SerializeField]
    public Animator m_Animator { get; private set; }
    [SerializeField] float m_RunCycleLegOffset = 0.2f; //specific to the character in sample assets, will need to be modified to work with others
    [SerializeField] public float m_MoveSpeedMultiplier = 1f;
    [SerializeField] float m_AnimSpeedMultiplier = 1f;
    [SerializeField] float m_GroundCheckDistance = 0.1f;
    [SerializeField] float m_stepOffset=0.2f;
    bool m_IsSwim;

    bool isCheck=true;

    int oldLeg;
    int newLeg;

    public AudioSource _audioSource;
    public AudioClip[] leftRightSound;
    float delay = 0.6f;
    float last = 1.0f;



    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Capsule = GetComponent<CapsuleCollider>();
        m_CapsuleHeight = m_Capsule.height;
        m_CapsuleCenter = m_Capsule.center;

        // Rotation is frozen so physics never tips the capsule; turning is done only through
        // transform.Rotate in ApplyExtraTurnRotation.
        m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        m_OrigGroundCheckDistance = m_GroundCheckDistance;
    }


    public void Move(Vector3 move, bool crouch, bool jump, bool swim,bool run)
    {
        m_IsSwim = swim;
        // convert the world relative moveInput vector into a local-relative
        // turn amount and forward amount required to head in the desired
        // direction.
        move = transform.InverseTransformDirection(move);
        // Ground status must be known before choosing grounded or airborne handling below.
        CheckGroundStatus();
        
        
        // After InverseTransformDirection, x is sideways and z is forward, so a stick pushed
        // straight right gives turn 1, forward 0.
        m_TurnAmount = move.x;
        m_ForwardAmount = move.z;

        ApplyExtraTurnRotation();

        if (m_IsGrounded)
        {
            HandleGroundedMovement(crouch, jump);
        }
        else
        {
            HandleAirborneMovement();
        }

        ScaleCapsuleForCrouching(crouch);
        PreventStandingInLowHeadroom();

        // send input and other state parameters to the animator
        UpdateAnimator(move,run);
    }



    void ScaleCapsuleForCrouching(bool crouch)
    {
        // While swimming the capsule keeps whatever size it had when swimming began.
        if (m_IsSwim) return;
        if (m_IsGrounded && crouch)
        {
            // Guard so repeated crouch ticks do not halve the capsule again and again.
            if (m_Crouching) return;
            m_Capsule.height = m_Capsule.height / 2f;
            m_Capsule.center = m_Capsule.center / 2f;
            m_Crouching = true;
        }
        else
        {
            // Casts upward from half a radius above the feet to see if a full-height capsule would
            // hit a ceiling; if so the character stays crouched.
            Ray crouchRay = new Ray(m_Rigidbody.position + Vector3.up * m_Capsule.radius * k_Half, Vector3.up);
            float crouchRayLength = m_CapsuleHeight - m_Capsule.radius * k_Half ;
            if (Physics.SphereCast(crouchRay, m_Capsule.radius * k_Half, crouchRayLength, ~0, QueryTriggerInteraction.Ignore))
            {
                m_Crouching = true;
                return;
            }
            // Standing capsule is shortened by m_stepOffset and raised by the same amount, leaving
            // a gap under it that the step raycast in CheckGroundStatus fills.
            m_Capsule.height = m_CapsuleHeight-m_stepOffset;
            m_Capsule.center = m_CapsuleCenter+Vector3.up* m_stepOffset;
            m_Crouching = false;
        }
    }

    void PreventStandingInLowHeadroom()
    {
        // prevent standing up in crouch-only zones
        if (!m_Crouching && !m_IsSwim)
        {
            Ray crouchRay = new Ray(m_Rigidbody.position + Vector3.up * m_Capsule.radius * k_Half, Vector3.up);
            float crouchRayLength = m_CapsuleHeight - m_Capsule.radius * k_Half;
            if (Physics.SphereCast(crouchRay, m_Capsule.radius * k_Half, crouchRayLength, ~0, QueryTriggerInteraction.Ignore))
            {
                m_Crouching = true;
            }
        }
    }


    void UpdateAnimator(Vector3 move,bool run)
    {
        // update the animator parameters
        m_Animator.SetFloat("Forward", m_ForwardAmount * (run ? 1 : 0.7f), 0.1f, Time.deltaTime);
        m_Animator.SetFloat("Turn", m_TurnAmount * (run ? 1 : 0.7f), 0.1f, Time.deltaTime);
        m_Animator.SetBool("Crouch", m_Crouching);
        m_Animator.SetBool("OnGround", m_IsGrounded);
        if (!m_IsGrounded)
        {
            m_Animator.SetFloat("Jump", m_Rigidbody.velocity.y);
        }

        m_Animator.SetBool("Swim", m_IsSwim);
        

        // calculate which leg is behind, so as to leave that leg trailing in the jump animation
        // (This code is reliant on the specific run cycle offset in our animations,
        // and assumes one leg passes the other at the normalized clip times of 0.0 and 0.5)
        float runCycle = Mathf.Repeat(m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime + m_RunCycleLegOffset, 1);
        // Sign picks the trailing leg: +1 in the first half of the cycle, -1 in the second, scaled
        // by forward amount so it is 0 when standing.
        float jumpLeg = (runCycle < k_Half ? 1 : -1)*m_ForwardAmount;

        

        // Called with the signed jumpLeg value, so any negative value (including standing still)
        // counts as leg 1.
        playStepSound(jumpLeg);
        if (m_IsGrounded)
        {
            m_Animator.SetFloat("JumpLeg", jumpLeg);
        }
    }

    public void playStepSound(float runCycle)
    {
        if (m_IsSwim) return;
        newLeg = runCycle < k_Half ? 1 : 0;
        if (newLeg != oldLeg)
        {
            if (Time.time > last)
            {
                // Throttles steps to at most one per delay (0.6 s) after a leg change.
                last = Time.time + delay;
            }
        }
        
    }

    void HandleAirborneMovement()
    {
        // apply extra gravity from multiplier:
        Vector3 extraGravityForce = (Physics.gravity * m_GravityMultiplier) - Physics.gravity;
        m_Rigidbody.AddForce(extraGravityForce);

        // While rising the check distance is tiny so the character is not snapped back to ground
        // during the jump's ascent.
        m_GroundCheckDistance = m_Rigidbody.velocity.y < 0 ? m_OrigGroundCheckDistance : 0.01f;
    }


    void HandleGroundedMovement(bool crouch, bool jump)
    {
        // check whether conditions are right to allow a jump:
        if (jump && !crouch&& m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Grounded") && !m_IsSwim)
        {
            // jump!
            m_Rigidbody.AddForce(Vector3.up * m_JumpPower, ForceMode.VelocityChange);
            m_IsGrounded = false;

            m_Animator.applyRootMotion = false;
            m_GroundCheckDistance = 0.1f;

            // Ground checks are paused for 0.2 s; without this the sphere cast would still see the
            // floor on the next tick and cancel the jump.
            isCheck = false;

            Invoke("GroundOff", 0.2f);
        }
    }


    void GroundOff()
    {
        isCheck = true;
    }

    void ApplyExtraTurnRotation()
    {
        // help the character turn faster (this is in addition to root rotation in the animation)
        float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
        transform.Rotate(0, m_TurnAmount * turnSpeed * Time.deltaTime, 0);
    }


    public void OnAnimatorMove()
    {
        // we implement this function to override the default root motion.
        // this allows us to modify the positional speed before it's applied.
        if (m_IsGrounded && Time.deltaTime > 0)
        {
            // Root motion displacement is turned into a velocity so the rigidbody moves with
            // collisions instead of teleporting.
            Vector3 v = (m_Animator.deltaPosition * m_MoveSpeedMultiplier) / Time.deltaTime;

            // we preserve the existing y part of the current velocity.
            v.y = m_Rigidbody.velocity.y;
            m_Rigidbody.velocity = v;
        }
    }


    void CheckGroundStatus()
    {
        if (m_IsSwim)
        {
            return;
        }
        if (!isCheck) return;

        m_IsGrounded = false;
        m_GroundNormal = Vector3.up;
        m_Animator.applyRootMotion = false;

        // Starts 0.1 above the feet so a capsule resting on the ground still registers a hit.
        RaycastHit[] hit = Physics.SphereCastAll(transform.position + (Vector3.up * 0.1f), m_Capsule.radius, Vector3.down, m_GroundCheckDistance);

        foreach (RaycastHit value in hit)
        {
            // Cast hits can include this character's own collider and triggers, which must not
            // count as ground.
            if (!value.collider.isTrigger && value.collider != m_Capsule)
            {
                m_GroundNormal = value.normal;
                m_IsGrounded = true;
                m_Animator.applyRootMotion = true;
                break;
            }
        }

        
        // Any hit within step height plus 0.4 snaps the feet onto it and cancels vertical speed,
        // which is how small steps are climbed.
        RaycastHit[] hit2 = Physics.RaycastAll(transform.position+ (Vector3.up * m_stepOffset)+(Vector3.up*0.4f), Vector3.down, m_stepOffset+0.4f, ~0, QueryTriggerInteraction.Ignore);

        foreach (RaycastHit value2 in hit2)
        {
            transform.position = value2.point;
            Vector3 velocityTMP = m_Rigidbody.velocity;
            velocityTMP.y = 0;
            m_Rigidbody.velocity = velocityTMP;
            break;
        }
    }
}
