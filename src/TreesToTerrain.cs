/*
 * Runs in the editor. Ticking setParent triggers one pass that reparents each grandchild onto the
 * mesh-collider object below it, then clears the flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TreesToTerrain : MonoBehaviour
{
	[SerializeField] private bool setParent;
	
	void Start () {
	
	}

	void Update () {
		if (setParent)
		{
			setParent = false;
			foreach (Transform zone in transform)
			{
				// Iterates backwards because reparenting removes the child from zone and would
				// shift later indices.
				for (int i = zone.childCount - 1; i >= 0; i--)
				{
					Transform items = zone.GetChild(i);
					RaycastHit[] hit = Physics.RaycastAll(items.position+Vector3.up*100 , Vector3.down);
					foreach (var value in hit)
					{
						if (value.transform.GetComponent<MeshCollider>())
						{
							items.SetParent(value.transform);
						}
					}
				}
			}
		}
	}
}
