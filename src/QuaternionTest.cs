/*
 * Runs in edit mode and play mode and sets its own rotation on every Update according to mode. The
 * object either faces along the line from target to itself or takes the Euler angles in offset.
 */
using UnityEngine;

[ExecuteInEditMode]

public class QuaternionTest : MonoBehaviour
{
    enum QaternionMode
    {
        LookTo,
        EulerAngle,
        Quater,
    }

    [SerializeField]
    private Vector3 offset;
    [SerializeField]
    private Quaternion quater;

    [SerializeField]
    private Transform target;

    [SerializeField]
    private QaternionMode mode;

    void Update ()
    {
        switch (mode)
        {
            case QaternionMode.EulerAngle:
                Angle();
                break;
            case QaternionMode.LookTo:
                LookTo();
                break;
            case QaternionMode.Quater:
                LookTo();
                break;
        }
    }

    void LookTo()
    {
         // The direction is this position minus the target's, so the forward axis points away from
         // target. target must be assigned, or this line throws on each Update.
         transform.rotation = Quaternion.LookRotation(transform.position - target.position, Vector3.up);
    }
    void Angle()
    {
        transform.rotation = Quaternion.Euler(offset);
    }
    void Quater()
    {
        transform.rotation = Quaternion.Euler(offset);
    }
}
