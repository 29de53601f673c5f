/*
 * MonoBehaviour whose Start and Update methods are empty.
 */
using UnityEngine;

public class SimpleInput : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
