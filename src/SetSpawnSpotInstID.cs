/*
 * Edit-mode button that writes each spawn spot's own instance ID into its SmartAIGroup and skips
 * spots without one.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetSpawnSpotInstID : MonoBehaviour {

	[SerializeField]
	bool _setData;
	[SerializeField]
	GameObject[] _spawnSpots;

	void Update () {

		if (_setData) {
			_setData = !_setData;
			foreach (var item in _spawnSpots) {
				var t = item.transform.GetComponent<SmartAIGroup>();
				if (t != null)
					t.SpawnSpotInstID = item.gameObject.GetInstanceID();
			}	
		}	
	}
}
