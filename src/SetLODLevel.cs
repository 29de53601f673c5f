/*
 * Runs once in edit mode. If the first LOD level has no renderers and the object has children, it
 * rebuilds the group as a single LOD using the first Renderer found, then destroys this component.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetLODLevel : MonoBehaviour {
	bool state = true;
	void Update () {
		if (!state) {
			return;
		}
		state = !state;

		var lod = GetComponent<LODGroup>();
		if (!lod) {
			Debug.Log("www");
			return;
		}
		if (lod.GetLODs()[0].renderers.Length == 0 && lod.transform.childCount != 0) {
			Renderer[] renderer = { lod.transform.GetComponentInChildren<Renderer>() };
			lod.SetLODs(new LOD[] {
				new LOD(0.08f, renderer)
			});
			lod.RecalculateBounds();
		}
		Debug.LogError(lod.GetLODs()[0].renderers.Length);
		DestroyImmediate(this);
	}
}
