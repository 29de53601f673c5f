/*
 * Keeps this object at a fixed offset from a target transform every LateUpdate, in edit mode too.
 * It can also copy the target's rotation and pin chosen axes to a start position. The target falls
 * back to the PlayerAttack instance when none is assigned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SimpleFollow : MonoBehaviour {
    public static SimpleFollow instance;
    [SerializeField]
    private Transform _transform;
    public Transform m_transform
    {
        get
        {
            if (_transform == null)
            {
                if (PlayerAttack.instance != null)
                {
                    m_transform = PlayerAttack.instance.transform;
                }
            } 
            return _transform;
        }
        set
        {
            _transform = value;
        }
    }

    [SerializeField]
    private bool useLocal;
    [SerializeField, Range(0, 5)]
    private float smooth = 0.25f;
    public bool freezeX;
    public bool freezeY;
    public bool freezeZ;
    public Vector3 deltaPosition;
    public Vector3 startPosition;
    Vector3 plusDelta = Vector3.zero;
    public bool makeInstance;

    private void Awake()
    {
        if (makeInstance)
            instance = this;
        // Zero counts as unset for both vectors. The offset is taken from the target at Awake, so
        // a target must resolve by then when deltaPosition is zero.
        if (startPosition == Vector3.zero)
        {
            startPosition = transform.position;
        }
        if (deltaPosition == Vector3.zero)
        {
            deltaPosition = startPosition - m_transform.position;
        }
    }

    void LateUpdate ()
    {
        if (m_transform)
        {

            transform.position = m_transform.position + deltaPosition;
            if (useLocal)
            {
                transform.rotation = m_transform.rotation;
            }
            // Each frozen axis is pulled back to startPosition: with startPosition.x 2 and the
            // target now giving x 5, x returns to 2.
            if (freezeX)
            {
                transform.position -= (transform.position.x - startPosition.x) * Vector3.right;
            }
            if (freezeY)
            {
                transform.position -= (transform.position.y - startPosition.y) * Vector3.up;
            }
            if (freezeZ)
            {
                transform.position -= (transform.position.z - startPosition.z) * Vector3.forward;
            }
        }
	}




}
