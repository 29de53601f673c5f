/*
 * Base asset type for power-ups that act on a GameObject.
 */
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups {
	public abstract class PowerupEffect : ScriptableObject {
		public abstract void ApplyTo(GameObject go);
	}
}
