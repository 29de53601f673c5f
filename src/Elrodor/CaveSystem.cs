/*
 * Edit-mode component that only stores a nearest-cave transform, a tag defaulting to CSystem, and
 * transforms to update.
 */
using UnityEngine;



namespace Elrodor{
	[ExecuteInEditMode]
	public class CaveSystem : MonoBehaviour {

        public Transform nearestCave;
		public string Tag = "CSystem";
        public Transform[] transformsToUpdate;

        private Transform thisTransform;
		
		
	}
}
