/*
 * TPCam orbits a camera around a target. Pitch comes from MouseTouchY, clamped, and yaw from the
 * camera's current yaw minus MouseTouchX, both scaled by sens and deltaTime. FPCam aims at its
 * target and drops roll.
 */
using UnityEngine;
using CnControls;

[System.Serializable]
public class TPCam {     // Камера 
	[Range(0,50)]
	public float sens = 3;
	[Range(-90,90)]
	public float minLimit = -10;
	[Range(-90,90)]
	public float maxLimit = 80;
	[HideInInspector]
	public float deltaTime;

	public Transform camTrans;
	public Transform targetTrans;
	public Vector3 newRot;
	public Vector3 offset;

	public bool InvertControlls;

	public void rotCam (bool unbend) {
		// With unbend, pitch eases toward 0 instead of following input.
		if (unbend) {
			newRot.x = Mathf.Lerp(newRot.x,0,sens*deltaTime);
		} else {
			// The sign is -1 unless InvertControlls is set.
			newRot.x += CnInputManager.GetAxis("MouseTouchY") * sens * deltaTime * (!InvertControlls? -1 : 1);
		}

		// Example: a pitch of 85 with maxLimit 80 becomes 80.
		newRot.x = Mathf.Clamp(newRot.x, minLimit, maxLimit);               // Мин и Макс пределы наклона
		newRot.y =  camTrans.transform.eulerAngles.y - CnInputManager.GetAxis("MouseTouchX") * sens * deltaTime * (!InvertControlls? -1 : 1);  
		camTrans.eulerAngles = newRot;
		// The offset is rotated into the camera's frame, so the camera stays at a fixed orbit
		// around the target.
		camTrans.position = camTrans.rotation * offset + targetTrans.position;
	}

	public void SetSensetivity (int newSens){
		sens = newSens;
	}
	
	
}
        
        


[System.Serializable]
public class FPCam {
	public Transform camTrans;
	public Transform targetTrans;
	private Vector3 newRot;

	 public void rotCam () {
	         camTrans.LookAt (targetTrans.position);
	         newRot = camTrans.eulerAngles;
	         // LookAt can leave roll, and zeroing z keeps the horizon level.
	         newRot.z = 0;
	         camTrans.eulerAngles = newRot;
        }
    }
