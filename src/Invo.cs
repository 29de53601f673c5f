using UnityEngine;
using GALMEZA.Patterns;
using GameItems;
using GameEvents;
public class Invo : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
