/*
 * Builds a flat width-by-height quad in a new child object named after this one, with normals
 * facing -Z and UVs covering the whole texture; the child gets a MeshRenderer but no material
 * here.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Billboard : MonoBehaviour {

	[SerializeField]
	private float width = 1;

	[SerializeField]
	private float height = 1;

	private void CreateBillBoardInChindren(){
		GameObject billBoard = new GameObject (gameObject.name);
		// Passing false keeps the local pose, so the quad's corner sits at the parent's origin.
		billBoard.transform.SetParent (transform, false);

		MeshFilter mf = billBoard.AddComponent<MeshFilter> ();
		Mesh billBoardMesh = new Mesh ();
		mf.mesh = billBoardMesh;

		billBoardMesh.vertices  = new Vector3[]{
			new Vector3(0, 0,0),
			new Vector3(width, 0,0),
			new Vector3(0,height,0),
			new Vector3(width,height,0),
		};

		// The winding is clockwise when viewed from -Z, so the quad's front faces the same way as
		// its normals.
		billBoardMesh.triangles = new int[]{ 
			0,2,1,
			2,3,1
		};

		billBoardMesh.normals = new Vector3[]{
			-Vector3.forward,-Vector3.forward,-Vector3.forward,-Vector3.forward
		};
		billBoardMesh.uv = new Vector2[]
		{
			new Vector2(0,0),
			new Vector2(1,0),
			new Vector2(0,1),
			new Vector2(1,1)
		};
			
		MeshRenderer renderer = billBoard.AddComponent<MeshRenderer> ();
	}
}
