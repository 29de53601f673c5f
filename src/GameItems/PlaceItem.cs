/*
 * A pickup that can also be placed as a building piece. Place raises the static itemPlaced event
 * unless it is restoring from a save, forwards Place to every other PlaceAble on the object and
 * registers any workbench with the craft manager. It then makes box colliders solid, swaps in a
 * mesh collider, activates the listed objects and lights a fire component. Unplace turns box
 * colliders back into triggers, disables the mesh collider and hides those objects.
 */
using System;
using System.Collections.Generic;
using RootMotion;
using UnityEngine;

namespace GameItems
{
    public class PlaceItem : DB_Core, PlaceAble
    {
        public int placingID;
        public bool requierCombine;
        public bool normalize;

        [SerializeField]
        private bool _checkHeightByCorners;
        [SerializeField]
        private bool _checkBuildingSurface;
        [SerializeField]
        private bool _rotateByNormal;

        public struct CheckHightDifference
        {
            public bool isCheckDif;
            public Vector3 rayOffSet;
            public float maxHeightDif;
        }


        public Vector3 deltaRotation;
        public GameObject [] addMeshColider;
        public Behaviour [] activateBeh;
        public GameObject [] activate;
        public List<CombinedPoints> combineBuildName;
        public BuildingTypes buildingType;

        [SerializeField]
        private List<BuildingTypes> _exceptionBuildingTypes;
        [SerializeField]
        private List<BuildingTypes> _acceptBuildingSurfaces;
        public string[] crossTags;

        /// <summary>
        /// Ray start offset and length drawn by OnDrawGizmos to show the height check in the
        /// editor.
        /// </summary>
        public bool isCheckDif;
        public Vector3 rayOffSet;
        public float maxHeightDif;
        public int matrixId;
        public Vector2 pointDelta;

        public bool isMatrixPart;
        /// <summary>
        /// Mesh collider created on the first enabled pass of AddMeshCollider and only toggled
        /// after that.
        /// </summary>
        private MeshCollider mc;
        public bool convex;
        public bool enableTriggers = true;
        public bool isCheckCollisions = true;

        public static event Action itemPlaced;

        public bool CheckHeightByCorners { get { return _checkHeightByCorners; } }
        public bool CheckBuildingSurface { get { return _checkBuildingSurface; } }
        public bool RotateByNormal { get { return _rotateByNormal; } }
        public List<BuildingTypes> ExceptionBuildingTypes { get { return _exceptionBuildingTypes; }}
        public List<BuildingTypes> AcceptBuildingSurfaces { get{ return _acceptBuildingSurfaces; }}

        public void Place(bool isFromSave = false)
        {
            // Objects restored from a save do not fire itemPlaced, so listeners react only to
            // fresh placements.
            if (!isFromSave && itemPlaced!=null)
            {
                itemPlaced();
            }
            foreach (var place in GetComponents<PlaceAble>())
            {
                // Skips itself, because it is also a PlaceAble and calling its own Place would
                // recurse without end.
                if (place == (PlaceAble)this)
                {
                    continue;
                }
                Debug.LogWarning("Place()");
                place.Place();
            }
            AddWorkBench();
            if (enableTriggers) {
			    EnableTriggers ();
            }
			AddMeshCollider ();
			ActivetaObjects ();
            SetFire();
		}
		public void Unplace ()
		{
			EnableTriggers (true);
			AddMeshCollider (false);
			ActivetaObjects (false);
		}

		public void ActivetaObjects (bool state = true)
		{
			foreach (var obj in activate) {
				obj.SetActive (state);
			}
		}
        

        public void AddWorkBench()
        {
            var workbech = GetComponent<GameWorkbench>();
            if (workbech != null)
            {
                // Passes the bench's level and type states to the craft manager.
                CraftManager.instance.AddWorkBench(workbech.WbStates);
            }
        }

        public void SetFire()
        {
            var fire = GetComponent<SimpleGameFire>();
            if (fire != null)
            {
                fire.IsFire = true;
            }
        }

        public override void GetDrop (Vector3 pos, ItemSource source = ItemSource.Null)
		{
			base.GetDrop (pos, source);
		}

		public void AddMeshCollider (bool state = true)
		{
			// Only the first listed object gets a MeshCollider: once mc is set, every later
			// iteration and call just enables or disables that one collider. With state false and
			// no mc yet, nothing changes.
			if (addMeshColider.Length == 0)
				return;

			foreach (GameObject colObject in addMeshColider) {
				if (mc) {
					mc.enabled = state;
				} else {
					if (state) {
                        // The existing collider is removed first so the object does not end up
                        // with both colliders.
                        Destroy(colObject.GetComponent<Collider>());
						mc = colObject.AddComponent<MeshCollider> ();
					}
				}
			}
		}

        #region Height Difference
        // Building height difference methods

        private bool IsHightDifference()
        {
            return true;
        }

        void OnDrawGizmos()
        {
            Gizmos.DrawRay(transform.position+rayOffSet, -transform.up * maxHeightDif);
        }

        #endregion

        #region Trigger methods

        public void EnableTriggers(bool isTrigger = false)
        {
            // When enableTriggers is off, the box colliders are touched neither by Place nor by
            // Unplace.
            if (!enableTriggers)
                return;
            var triggers = new List<BoxCollider>();
		    var cMain = GetComponent<BoxCollider> ();
		    if (cMain != null)
		    {
                triggers.Add(cMain);
            }
		    foreach (var c in GetComponentsInChildren<BoxCollider> ()) {
                triggers.Add(c);
            }
            foreach (var trigger in triggers)
            {
                // False makes the boxes solid for a placed object; Unplace passes true to make
                // them triggers again.
                trigger.isTrigger = isTrigger;
            }
		}

        #endregion
    }
}
