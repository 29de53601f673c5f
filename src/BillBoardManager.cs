/*
 * Lazily creates one shared root object named "Billboard" and lets each manager reparent its
 * assigned billboard under it, or clear its own static flag.
 */
using UnityEngine;

public class BillBoardManager : MonoBehaviour
{
    [SerializeField]
    private GameObject billboard;
    public static GameObject par
    {
        get
        {
            if (_par == null)
            {
                _par = new GameObject("Billboard");
            }
            return _par;
        }
    }
    private static GameObject _par;

    public void SetBillBoardParent()
    {
        billboard.transform.SetParent(par.transform);
    }

    public void SetUnstatic()
    {
        this.gameObject.isStatic = false;
    }
}
