/*
 * Timed effect. ApplyTo resets the timer and registers the effect, each Execute subtracts
 * Time.deltaTime, and IsComplete becomes true at zero or below.
 */
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups {
	public abstract class SimpleContiniousEffect : SimpleEndlessEffect {
		[SerializeField] private float _timer;
		[SerializeField] private float _executionTime;

		public override bool IsComplete {
			get { return _timer <= 0; }
		}

		public float ExecutionTime {
			get { return _executionTime; }
			private set { _executionTime = value; }
		}

		public override void ApplyTo(GameObject go) {
			// For example, 5 s at 0.02 s per frame completes after 250 Execute calls. Reapplying
			// while the effect is active restarts the timer but does not register it again.
			_timer = _executionTime;
			ContiniousEffectsController.Instance.AddEffect(this);
		}
		public override void Execute() {
			_timer -= Time.deltaTime;
		}

		public override void Exit() {
			Debug.Log("Effect Exit: " + this);
		}
	}
}
