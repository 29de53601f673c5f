/*
 * While the main camera is inside this trigger, the global water level is set to this object's
 * height. On exit it goes back to the level saved on entry.
 */
using UnityEngine;

public class Island_1000_Lake : MonoBehaviour {
	PlayerAnimator _playerAnim;
	
	void Awake () {
		_waterPosition = transform.position;
	}
	
	void OnTriggerEnter (Collider col) {
		if(!_playerAnim)
		{
			// Caches the PlayerAnimator from the first collider that has one in its parents.
			_playerAnim = col.GetComponentInParent<PlayerAnimator> ();
		}
		
		if (col.gameObject.CompareTag ("MainCamera")) {
			_waterPositionBackup = GameWater.WaterLevel;
			GameWater.WaterLevel = _waterPosition.y;
		}
	}
	
	void OnTriggerExit (Collider col) {
		if (col.gameObject.CompareTag ("MainCamera")) {
			 GameWater.WaterLevel = _waterPositionBackup;
		}
	}
	
	[SerializeField]
	Vector3 _waterPosition;
	[SerializeField]
	float _waterPositionBackup;
	
	void OnDrawGizmos () {
		Gizmos.DrawLine (transform.position, transform.position + Vector3.up);
	}

}
