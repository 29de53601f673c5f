/*
 * On Start, points the SimpleFollow on the DayTime instance at this rig's transform, if that
 * component exists.
 */
using UnityEngine;

public class CameraSetup : GALMEZA.Patterns.Singleton<CameraSetup>{

	public Camera TPCamera;
	public Camera FPCamera;
	public Camera NPCamera;

	void Start () {

		SimpleFollow sf = DayTime.Instance.GetComponent<SimpleFollow>();
		if (sf) sf.m_transform = transform;
	}
}
