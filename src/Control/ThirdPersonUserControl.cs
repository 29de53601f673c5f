/*
 * Turns CnInputManager input into per-physics-tick movement for the ThirdPersonCharacter on the
 * same object. Each FixedUpdate does the following in order. It reads the move and look axes, or
 * for one tick uses values passed to SetControll instead. It then clamps the pitch and rotates the
 * camera pivot and the body. Last, it passes a move vector with crouch, jump, swim and run flags
 * to the character's Move. Swimming skips rigidbody velocity and moves the rigidbody position
 * directly. Setter methods let other scripts change those flags, and a static accessor finds the
 * instance.
 */
using UnityEngine;
using CnControls;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Control
{
    [RequireComponent(typeof(ThirdPersonCharacter))]
    public class ThirdPersonUserControl : MonoBehaviour
    {
        public static ThirdPersonUserControl _instance;
        /// <summary>
        /// Returns the instance set in Awake. If none is set yet, or it was destroyed, it looks one
        /// up in the loaded scene and caches it.
        /// </summary>
        public static ThirdPersonUserControl instance
        {
            get
            {
                if(!_instance) _instance = FindObjectOfType<ThirdPersonUserControl>();
                return _instance;
            }
        }

        public ThirdPersonCharacter m_Character { get; private set; }

        [HeaderAttribute("Move Axis")]
        [SerializeField]
        public string horizontalAxisMove = "Horizontal";
        [SerializeField]
        public string verticalAxisMove = "Vertical";

        [HeaderAttribute("Rotate Axis")]
        [SerializeField]
        public string horizontalAxisCamera = "MouseTouchX";
        [SerializeField]
        public string verticalAxisCamera = "MouseTouchY";

        [SerializeField] Transform m_CameraAxis;

        [SerializeField]
        Transform FPCamera;

        private Vector3 m_CamForward;
        private Vector3 m_Move;

        [TooltipAttribute("Camera Angles")]
        [SerializeField]
        Vector2 cameraMinMaxAngle = new Vector2(-45, 60);
        const int aimSpeed = 10;
        [SerializeField]
        public float Sensetivity = 1.0f;


        private bool m_Jump;

        /// <summary>
        /// Lets other code request a jump. The flag stays set until the next FixedUpdate passes it
        /// to the character and clears it.
        /// </summary>
        public bool Jump
        {
            set
            {
                m_Jump = value;
            }
        }

        [SerializeField]
        private bool crouching;

        [SerializeField]
        private bool swim;

        private Rigidbody _cachedRigidbody;

        [SerializeField] private bool run = true;

        bool canControl = true;

        private float _moveV;
        private float _moveH;
        private float _camH;
        public float _camV;
        [SerializeField]
        private bool isDebug;

        public float aimNear = 1;

        private void Awake()
        {
            _instance = this;
            _cachedRigidbody = GetComponent<Rigidbody>();
        }


        private void Start()
        {
            // get the third person character ( this should never be null due to require component )
            if (!m_Character) m_Character = GetComponent<ThirdPersonCharacter>();
        }

        public void OnSetAim()
        {
            isAim = !isAim;
        }


        /// <summary>
        /// The integer is stored as a float and scales both look axes on every tick.
        /// </summary>
        public void SetSensetivity(int value)
        {
            Sensetivity = value;
        }

        public void SetSwim(bool state)
        {
            swim = state;
        }


        public void SetRun(bool state)
        {
            run = state;
        }

        /// <summary>
        /// Halves the follow camera's height offset when entering a crouch and doubles it when
        /// leaving, so calls must alternate true and false. With an offset of 1.6, true then false
        /// gives 0.8 and then 1.6, but two true calls in a row leave 0.4.
        /// </summary>
        public void SetCrouch(bool state)
        {
            crouching = state;
            if (crouching)
            {
                SimpleFollow.instance.deltaPosition.y /= 2f;
            }
            else
            {
                SimpleFollow.instance.deltaPosition.y *= 2f;
            }
        }

        /// <summary>
        /// Supplies movement and look values for the next physics tick in place of input.
        /// canControl stays false only until that tick resets it. _camV is stored as an absolute
        /// pitch, while _camH is a yaw change applied on that tick.
        /// </summary>
        public void SetControll(float _moveV, float _moveH, float _camH, float _camV)
        {
            canControl = false;
            this._moveV = _moveV;
            this._moveH = _moveH;
            this._camH = _camH;
            this._camV = _camV;
        }


        bool isAim;

        private string targetsList;


        private int i;
        float changeTime;

        private void FixedUpdate()
        {
            // An injected tick skips reading input only, so the injected values are still sent to
            // the character.
            bool readInput = canControl;
            canControl = true;

            // The check keeps a jump that was already requested through the Jump setter, so input
            // cannot overwrite it with false.
            if (!m_Jump) m_Jump = CnInputManager.GetButtonDown("Jump");

            if (readInput)
            {
                _moveV = CnInputManager.GetAxis(verticalAxisMove);
                _moveH = CnInputManager.GetAxis(horizontalAxisMove);
                // Pitch accumulates across ticks, while yaw is a fresh per-tick delta. Both scale
                // with Sensetivity and frame time.
                _camV -= CnInputManager.GetAxis(verticalAxisCamera) * Sensetivity * Time.deltaTime;
                _camH = CnInputManager.GetAxis(horizontalAxisCamera) * Sensetivity * Time.deltaTime;
            }
            // Runs for injected pitch too. With the default range of -45 to 60, an accumulated 70
            // becomes 60.
            _camV = Mathf.Clamp(_camV, cameraMinMaxAngle.x, cameraMinMaxAngle.y);

            m_CameraAxis.rotation = Quaternion.Euler(_camV, m_CameraAxis.rotation.eulerAngles.y + _camH, 0);
            // The body takes its yaw from the pivot's updated yaw plus the same delta, so
            // horizontal camera input also turns the character.
            transform.rotation = Quaternion.Euler(0, m_CameraAxis.rotation.eulerAngles.y + _camH, 0);

            if (swim)
            {
                // While swimming, the velocity is zeroed and the position is moved by hand.
                // Holding Jump rises at one unit per second; otherwise the character moves along
                // the first-person camera's forward and right axes.
                if (_cachedRigidbody.velocity != Vector3.zero) _cachedRigidbody.velocity = Vector3.zero;
                if (CnInputManager.GetButton("Jump"))
                {
                    _cachedRigidbody.position += Vector3.up * Time.deltaTime;
                }
                else
                {
                    _cachedRigidbody.position += FPCamera.transform.forward * _moveV * Time.deltaTime + FPCamera.transform.right * _moveH * Time.deltaTime;
                }
            }

            if (isDebug)
            {
                Debug.LogWarning($"MOVE  _moveH = {_moveH} ; _moveV = {_moveV}");
                Debug.LogWarning($"1  camHorizontal = {_camH} ; camVertical = {_camV}");
                Debug.LogWarning(
                    $"2  camHorizontal = {CnInputManager.GetAxis(horizontalAxisCamera)} ; camVertical = {CnInputManager.GetAxis(verticalAxisCamera)}");
            }

            // With a camera pivot assigned, input is relative to the body's facing. Without one,
            // it maps onto world forward and right.
            if (m_CameraAxis != null)
            {
                // calculate move direction to pass to character
                m_Move = _moveV * transform.forward + _moveH * transform.right;
            }
            else
            {
                m_Move = _moveV * Vector3.forward + _moveH * Vector3.right;
            }


            // pass all parameters to the character control script

            m_Character.Move(m_Move, crouching, m_Jump, swim, run);
            // Cleared after use so that one request produces one jump.
            m_Jump = false;
        }
    }
}
