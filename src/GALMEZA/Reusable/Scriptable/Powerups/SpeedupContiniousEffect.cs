/*
 * Multiplies the target's ISpeed value by SpeedFactor once, so 10 × 1.5 gives 15. This override
 * neither starts the base timer nor registers with the controller.
 */
using GALMEZA.Interfaces.Survival;
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups {
	public class SpeedupContiniousEffect : SimpleContiniousEffect {

		public float SpeedFactor;

		public SpeedupContiniousEffect() {
		}

		

		public override void ApplyTo(GameObject go) {
			var speedComponent = go.GetComponent<ISpeed>();
			if (speedComponent != null) {
				speedComponent.Speed.CurrentValue *= SpeedFactor;
			}
		}

		
	}
}
