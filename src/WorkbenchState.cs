/*
 * Serializable pair of a workbench type and level, editable in the inspector and exposed through
 * read-write properties.
 */
using UnityEngine;
using GameItems;

[System.Serializable]
public class WorkbenchState
{
    [SerializeField]
    private int _level;
    [SerializeField]
    private Workbench _type;

    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    public Workbench Type
    {
        get { return _type; }
        set { _type = value; }
    }
}
