/*
 * Power-up that adds HealValue once to the target's IHealth component and ignores targets that
 * have none.
 */
using GALMEZA.Interfaces.Survival;
using UnityEngine;
using UnityEngine.Assertions;

namespace GALMEZA.Reusable.Scriptable.Powerups {
	public class HealupEffect : PowerupEffect {

		public float HealValue;

		public override void ApplyTo(GameObject go) {

			var healthComp = go.GetComponent<IHealth>();

			if (healthComp != null) {
				healthComp.Health.CurrentValue += HealValue;
			}
		}
		
	}
}
