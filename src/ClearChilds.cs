/*
 * Runs in edit mode, but declares no members.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClearChilds : MonoBehaviour {
}
