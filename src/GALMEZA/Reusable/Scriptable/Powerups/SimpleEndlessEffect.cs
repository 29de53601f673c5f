/*
 * Effect that registers with ContiniousEffectsController on ApplyTo and, because IsComplete stays
 * false, never completes unless a subclass overrides it.
 */
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups {
	public abstract class SimpleEndlessEffect : PowerupEffect, IContiniousEffects {

		public virtual bool IsComplete {
			get { return false; }
		}

		public float ExecutionTime { get; private set; }

		public override void ApplyTo(GameObject go) {
			ContiniousEffectsController.Instance.AddEffect(this);
		}

		public virtual void Execute() {
		}

		public virtual void Exit() {
			Debug.Log("Effect Exit: " + this);
		}
	}
}
