/*
 * A component holding an inspector-assigned array of DB_Core entries named waters.
 */
using GameItems;
using UnityEngine;

public class WaterManager : MonoBehaviour {
	[SerializeField]
	private DB_Core[] waters;
}
