/*
 * Groups on-screen control objects; SetAcive switches touch pad, joystick, use and controls
 * together, leaving crouch and hit unchanged.
 */
using UnityEngine;

[System.Serializable]
public class PlayerControls
{
	public GameObject touchPad;
	public GameObject joystick;
	public GameObject use;
	public GameObject crouch;
	public GameObject controls;
	public GameObject hit;

	public void SetAcive(bool state)
	{
		touchPad.SetActive(state);
		joystick.SetActive(state);
		use.SetActive(state);
		controls.SetActive(state);
	}
}
