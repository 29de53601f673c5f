/*
 * Coroutine that flies the third-person camera rig from the first-person camera's pose through a
 * list of target transforms, holds at the last one, then flies back and restores the rig. It finds
 * the cameras by scene object name and switches off the rig's Animator and the nearby cameras for
 * the flight. Unscaled time keeps it moving when Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;

public class CameraMover_Scr : MonoBehaviour {

	public static IEnumerator CameraMoveEnum(Transform[] targetTrans, float speed)
	{
        // An empty array ends at once, before any camera state is changed.
        if (targetTrans.Length == 0)
            yield break;
		float accur = 0.1f;
		GameObject camFP = GameObject.Find("FPCamera");
		Transform camFPTrans = camFP.transform;
		Camera camFPCamera = camFP.GetComponent<Camera>();
		GameObject camTProot = GameObject.Find("TPCameraRoot");
		GameObject camTP = GameObject.Find("TPCamera");
		Transform camTPTrans = camTProot.transform;
		Camera camTPCamera = camTP.GetComponent<Camera>();
		Animator camTPAnim = camTProot.GetComponent<Animator>();

		// The parent and local pose are saved so the rig can be restored exactly at the end; the
		// world pose is the target of the return flight.
		Transform oldParent = camTPTrans.parent;
		Vector3 oldLocPos = camTPTrans.localPosition;
		Quaternion oldLocRot = camTPTrans.localRotation;
		Vector3 oldPos = camTPTrans.position;
		Quaternion oldRot = camTPTrans.rotation;

		SettingsController.Instance.SetActiveNearCameras(false);

		camTPAnim.enabled = false;
		camTPTrans.parent = null;
		camTPTrans.position = camFPTrans.position;
		camTPTrans.rotation = camFPTrans.rotation;

		for (int i=0; i<targetTrans.Length; i++)
		{
			while(Vector3.Distance(camTPTrans.position, targetTrans[i].position) > accur)
			{
				yield return new WaitForEndOfFrame();
				// Turning speed is ten times the travel speed, in degrees; for example, speed 5 at
				// 0.02 s per frame moves 0.1 units and turns 1 degree.
				float dist = speed*Time.unscaledDeltaTime;
				camTPTrans.position = Vector3.MoveTowards(camTPTrans.position, targetTrans[i].position, dist);
				camTPTrans.rotation = Quaternion.RotateTowards(camTPTrans.rotation, targetTrans[i].rotation, dist*10);
			}
		}

		// Parented to the last target for one real-time second, so the rig follows that target if
		// it moves.
		camTPTrans.parent = targetTrans[targetTrans.Length-1];

		yield return new WaitForSecondsRealtime(1f);

		camTPTrans.parent = null;

		while(Vector3.Distance(camTPTrans.position, oldPos) > accur && Quaternion.Angle(camTPTrans.rotation, oldRot)>accur)
		{
			yield return new WaitForEndOfFrame();
			float dist = speed*Time.unscaledDeltaTime;
			// Using speed times frame time as the Lerp factor covers a fixed fraction of the
			// remaining gap each frame, which eases the rig in.
			camTPTrans.position = Vector3.Lerp(camTPTrans.position, oldPos, dist);
			camTPTrans.rotation = Quaternion.Lerp(camTPTrans.rotation, oldRot, dist);
		}

        SettingsController.Instance.SetActiveNearCameras(true);

        camTPTrans.parent = oldParent;
		camTPTrans.localPosition = oldLocPos;
		camTPTrans.localRotation = oldLocRot;

		camTPAnim.enabled = true;
	}
}
