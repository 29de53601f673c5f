/*
 * Editor action that spawns a text label with the object's name below it.
 */
using UnityEngine;

public class GraphicName : MonoBehaviour
{
	[ContextMenu("CreateNames")]
	void CreateNames(){
		var text = new GameObject();
		var txt = text.AddComponent<TextMesh>();
		text.transform.position = transform.position - Vector3.up;
		txt.text = gameObject.name;
	}
}
