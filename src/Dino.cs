/*
 * Each frame estimates how fast the object moves across the ground plane and feeds that speed,
 * clamped to 0 to 1, into the Animator's Vert float.
 */
using UnityEngine;

public class Dino : MonoBehaviour {
	private Animator _anim;
	private float _state;
	private float _horInput;
	private float _vertInput;
	private Vector3 _oldPos;
	private float _sens = 5f;

	void Start () {
		_anim = GetComponent<Animator>();
	}

	void Update () {
		_vertInput = Mathf.Abs(_oldPos.z - transform.position.z) / Time.deltaTime;
		_horInput = Mathf.Abs(_oldPos.x - transform.position.x) / Time.deltaTime;
		_oldPos = transform.position;
		
		if(float.IsNaN(_anim.GetFloat("Vert")))
		{
			_anim.SetFloat("Vert", 0);
		}
		// The damping time of 1/_sens, 0.2 seconds, smooths jumps in speed.
		_anim.SetFloat("Vert", Mathf.Clamp((_vertInput + _horInput), 0, 1), (1/_sens), Time.deltaTime);
	}
}
