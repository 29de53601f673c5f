/*
 * Inspector toggle that applies Layer to this GameObject once and then clears itself.
 */
using UnityEngine;

public class SetGOLayer : MonoBehaviour {

	public bool set;
	public int Layer;

	void Update () {

		if (set) {
			set = !set;
			gameObject.layer = Layer;
		}
	}
}
