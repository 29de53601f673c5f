/*
 * UI helpers. BringToFront moves an object under the nearest Canvas found on it or its ancestors,
 * keeping its world position, and makes it the last sibling so it draws above its siblings.
 * FindInParents checks the object and then walks up its parents, returning the first component of
 * type T or null.
 */
using System;
using Object = UnityEngine.Object;

namespace UnityEngine.UI
{
	public static class UIUtility
	{
		public static void BringToFront(GameObject go)
		{
			var canvas = FindInParents<Canvas>(go);
			if (canvas != null)
			{
				go.transform.SetParent(canvas.transform, true);
			}
			
			// Runs even when no canvas is found, so the object is still moved to the end of its
			// current parent.
			go.transform.SetAsLastSibling();
		}
		
		public static T FindInParents<T>(GameObject go) where T : Component
		{
			if (go == null)
				return null;
			var comp = go.GetComponent<T>();

			if (comp != null)
				return comp;

			Transform t = go.transform.parent;
			while (t != null && comp == null)
			{
				comp = t.gameObject.GetComponent<T>();
				t = t.parent;
			}

			return comp;
		}
	}
}
