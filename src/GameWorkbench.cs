/*
 * Holds a workbench's level and type states, which PlaceItem registers on placement.
 */
using UnityEngine;
using GameEvents;

public class GameWorkbench : MonoBehaviour
{
    [SerializeField]
    private WorkbenchState[] _wbStates;

    public WorkbenchState[] WbStates
    {
        get { return _wbStates; }
        set { _wbStates = value; }
    }
}
