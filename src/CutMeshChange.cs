/*
 * Component whose Start and Update methods are empty, so it does nothing.
 */
using UnityEngine;

public class CutMeshChange : MonoBehaviour
{

	void Start () {
		
	}
	
	void Update () {
		
	}
}
