/*
 * Drives a first-person character from CnControls virtual axes. Each Update checks grounding,
 * feeds the animator, handles jumping and gravity, turns the model and camera, then moves through
 * a CharacterController. The CharacterController, Rigidbody and AudioSource are looked up lazily
 * and cached on first use. AnimatorUsed splits two modes: with it, grounding comes from the
 * controller and only airborne forward speed plus vertical speed is moved; without it, a downward
 * ray decides grounding and the full input vector is moved. UI toggles call SetRun and SetCrouch,
 * and updateSens copies sensitivity from a shared singleton.
 */
using UnityEngine;
using CnControls;

[RequireComponent(typeof(AudioSource))]
public class PlayerController : MonoBehaviour
{
	private const float k_Half = 0.5f;

	public bool SimulatePhysics = false;
	[SerializeField] public bool walking;
	[SerializeField] public bool crouching;
	[SerializeField] public bool swiming;
	[SerializeField] float walkSpeed;
	[SerializeField] float runSpeed;
	/// <summary>
	/// Used only when not walking, where it scales the input speed that ProgressStepCycle adds to
	/// the step cycle.
	/// </summary>
	[SerializeField] [Range(0f, 1f)] float runstepLenghten;
	[SerializeField] float jumpSpeed;
	[SerializeField] float stickToGroundForce;
	/// <summary>
	/// Scales Physics.gravity, which is added to _moveDir only while airborne.
	/// </summary>
	[SerializeField] float _gravityMultiplier;
	float _stepInterval;
	AudioClip[] _footstepSounds;
	AudioClip _jumpSound;
	AudioClip _landSound;
	Camera firstPersonCamera;
	bool _jump;
	float _yRotation;
	public CharacterController characterController;

	bool _previouslyGrounded;
	Vector3 _originalCameraPosition;
	float _stepCycle;
	float _nextStep;
	[SerializeField] Rigidbody _rigidBody;
	Rigidbody rigidBody
	{
		get
		{
			if(this._rigidBody == null)
				this._rigidBody = GetComponent<Rigidbody>();
			return this._rigidBody;
		}
		set
		{
			this._rigidBody = value;
		}
	}
	public bool AnimatorUsed = true;
	public Animator m_Animator;
    private float forwardSpeed = 0.0F;
	private float sideSpeed = 0.0F;
    private float verticalRotation = 0.0F;
    private float horizontalRotation = 0.0F;
    public float minY = -60.0F;
    public float maxY = 60.0F;
	public float sensX = 10.0F;
	public float sensY = 10.0F;
	/// <summary>
	/// Set by CheckIsGrounded at the top of every Update and read by the rest of that frame, the
	/// animator and footstep playback.
	/// </summary>
	private bool my_isGrounded;


	/// <summary>
	/// Length of the downward ground ray, used only when AnimatorUsed is false.
	/// </summary>
	[SerializeField] float rayToGroundLenght = 0.3f; 
	/// <summary>
	/// Only the y component is used: set to jumpSpeed on a jump, lowered by gravity in the air and
	/// zeroed on landing.
	/// </summary>
	private Vector3 _moveDir = Vector3.zero;
	private CharacterController _characterController
	{
		get
		{
			// Looks on this object, then the parent, then children, and caches the first found; if
			// none is found, every access searches again.
			if(this.characterController == null)
				this.characterController = GetComponent<CharacterController>();
			if(this.characterController == null)
				this.characterController = GetComponentInParent<CharacterController>();
			if(this.characterController == null)
				this.characterController = GetComponentInChildren<CharacterController>();
			return this.characterController;
		}
		set
		{
			this.characterController = value;
		}
	}
	AudioSource audioSource;
	AudioSource _audioSource
	{
		get
		{
			if(this.audioSource == null)
				this.audioSource = GetComponent<AudioSource>();
			return this.audioSource;
		}
		set
		{
			this.audioSource = value;
		}
	}
	void PlayLandingSound()
	{
		_audioSource.clip = _landSound;
		_audioSource.Play();
		// Puts the next footstep half a unit of step cycle ahead, so a step sound does not follow
		// the landing sound straight away.
		_nextStep = _stepCycle + 0.5f;
	}
	public void SetRun()
	{
		// walking is the inverse of the run toggle, so a checked toggle gives the wider speed
		// limits in GetInput.
		walking = !InterfaceController.Instance.runToggle.isOn;
	}
	public void SetCrouch()
	{
		crouching = InterfaceController.Instance.crouchToggle.isOn;
		// Each call halves or doubles the follow offset whatever it was before, so the offset only
		// returns to its start value when on and off calls alternate.
		if (crouching)
			SimpleFollow.instance.deltaPosition.y /= 2;
		else
			SimpleFollow.instance.deltaPosition.y *= 2;
		if (AnimatorUsed) { m_Animator.SetBool("Crouch", crouching); }
	}
	void GetInput()
	{
		// Axes are scaled by walkSpeed and then clamped; with walkSpeed 12 and full forward input,
		// 12 is clamped to 10, or to 5 while walking.
		forwardSpeed = CnInputManager.GetAxis("Vertical") * walkSpeed;
		sideSpeed = CnInputManager.GetAxis("Horizontal") * walkSpeed;
        // Pitch accumulates across frames, while yaw is a per-frame increment; both use sensX,
        // which updateSens keeps equal to sensY.
        verticalRotation -=CnInputManager.GetAxis("MouseTouchY") * sensX  * Time.deltaTime;
		horizontalRotation = CnInputManager.GetAxis("MouseTouchX") * sensX  * Time.deltaTime; 
		forwardSpeed = Mathf.Clamp(forwardSpeed, -8.5f, 10f);
		sideSpeed = Mathf.Clamp(sideSpeed, -5f, 5f);
		if(walking)
		{
			forwardSpeed = Mathf.Clamp(forwardSpeed, -3f, 5f);
			sideSpeed = Mathf.Clamp(sideSpeed, -3f, 3f);
		}
		// Swimming applies the same limits as walking.
		if (swiming)
		{
			forwardSpeed = Mathf.Clamp(forwardSpeed, -3f, 5f);
			sideSpeed = Mathf.Clamp(sideSpeed, -3f, 3f);
		}
	}
	public void updateSens()
	{
		sensY = MySingleton.Instance.senstitivity;
		sensX = sensY;
	}

	void CheckIsGrounded()
	{
		if (AnimatorUsed)
		{
			my_isGrounded = _characterController.isGrounded;
		}
		else
		{
			// The ray starts 0.1 above the animator's position, so a foot resting on the ground
			// still finds it below.
			Ray _ray = new Ray(m_Animator.transform.position + Vector3.up * 0.1f, Vector3.down);
			my_isGrounded = Physics.SphereCast(_ray, 0.3f, rayToGroundLenght);
			my_isGrounded = Physics.Raycast(_ray, rayToGroundLenght);
			Debug.DrawLine(m_Animator.transform.position + Vector3.up * 0.1f, this.transform.position + Vector3.down * rayToGroundLenght );
		}
	}
	[SerializeField]void UpdateAnimator()
	{
		if (m_Animator != null)
		 {  
			    m_Animator.SetFloat("Forward", forwardSpeed, 0.1f, Time.deltaTime);
				m_Animator.SetFloat("Turn", sideSpeed, 0.1f, Time.deltaTime);
				m_Animator.SetBool("OnGround", my_isGrounded);
				if (my_isGrounded == false)
				{
					m_Animator.SetFloat("Jump", rigidBody.velocity.y);
				}
				// normalizedTime is wrapped to 0..1; at 2.3 it becomes 0.3, under k_Half, so
				// JumpLeg equals forwardSpeed, while the second half gives its negative.
				float _runCycle = Mathf.Repeat(m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 1f);
				float _jumpLeg = (_runCycle < k_Half ? 1 : -1) * forwardSpeed;
				if (my_isGrounded == true)
				{
					m_Animator.SetFloat("JumpLeg", _jumpLeg);
				}
		}
	}
	// Use this for initialization
	void Start()
	{
		firstPersonCamera = Camera.main;
		_originalCameraPosition = firstPersonCamera.transform.localPosition;
		_stepCycle = 0f;
		// Starts the first footstep threshold at zero.
		_nextStep = _stepCycle/2f;
	}
	private void Update()
	{
		CheckIsGrounded();
		UpdateAnimator();
		Vector3 _noGroundmoveDir = Vector3.zero;
		if (my_isGrounded)
		{
			if (_jump == false)
			{
				// Jump is only read while grounded, so presses in the air are ignored.
				_jump = CnInputManager.GetButtonDown("Jump");
			}
			if (_jump)
			{
				_moveDir.y = jumpSpeed;
				PlayJumpSound();
				_jump = false;
			}
			// Input is only read on the ground, so in the air the speeds keep their last grounded
			// values.
			GetInput();
		}
		else
		{
			if (AnimatorUsed) { _noGroundmoveDir = (Vector3.forward * forwardSpeed); }
			// Gravity is scaled by Time.deltaTime, so fall acceleration does not depend on
			// frame rate.
			_moveDir += Physics.gravity * _gravityMultiplier * Time.deltaTime;
		}
		// _previouslyGrounded is synced after the landing test, so that test sees the change
		// from the last frame and the landing branch runs.
		if (!_previouslyGrounded && my_isGrounded)
		{
			PlayLandingSound();
			// Clears the fall speed gathered in the air so the character does not keep sinking
			// after landing.
			_moveDir.y = 0f;
		}
		if (_previouslyGrounded != my_isGrounded)
		{
			_previouslyGrounded = my_isGrounded;
		}
		if (m_Animator != null)
		{
			m_Animator.transform.Rotate(0.0F, horizontalRotation, 0.0F);
		}
        // Pitch is clamped to minY..maxY, by default -60 to 60 degrees.
        verticalRotation = Mathf.Clamp(verticalRotation, minY, maxY);
        // Yaw is added to the camera's current local yaw instead of being stored.
        firstPersonCamera.transform.localRotation = Quaternion.Euler(verticalRotation, firstPersonCamera.transform.localRotation.eulerAngles.y + horizontalRotation, 0);
		if (!AnimatorUsed)
		{
			 _noGroundmoveDir += (Vector3.right * sideSpeed + (Vector3.up * _moveDir.y) + Vector3.forward * forwardSpeed);
			// Converts the local input vector to world space; Move is scaled by deltaTime, so
			// speeds are units per second.
			_noGroundmoveDir = transform.rotation * _noGroundmoveDir;
			 _characterController.Move(_noGroundmoveDir * Time.deltaTime);
		}
		else
		{  
			_noGroundmoveDir += ((Vector3.up * _moveDir.y));
			_characterController.Move(transform.rotation * _noGroundmoveDir * Time.deltaTime);
		}
	}
	private void PlayJumpSound()
	{
		_audioSource.clip = _jumpSound;
		_audioSource.Play();
	}
	private void ProgressStepCycle(float speed)
	{
		
		Vector3 _vectorVel = _characterController.velocity;
		
		if (_vectorVel.sqrMagnitude > 0)
		{
			if (sideSpeed / walkSpeed != 0 || forwardSpeed / sideSpeed != 0)
			{
			// The cycle advances by actual controller speed plus input speed, the latter scaled by
			// runstepLenghten while running.
			_stepCycle += (_characterController.velocity.magnitude + speed * (!walking ? runstepLenghten : 1f)) * Time.deltaTime;
			}
		}

		if (!(_stepCycle > _nextStep))
		{
			return;
		}

		_nextStep = _stepCycle + _stepInterval;
			PlayFootStepAudio();
	}
	private void PlayFootStepAudio()
	{
		if (!my_isGrounded)
		{
			return;
		}
		// Plays the clip in slot 1 and then swaps it into slot 0, so successive steps alternate
		// between the first two clips; at least two clips are needed.
		int n = 1;
		audioSource.clip = _footstepSounds[n];
		audioSource.PlayOneShot(audioSource.clip);
		_footstepSounds[n] = _footstepSounds[0];
		_footstepSounds[0] = audioSource.clip;
	}
	
}
