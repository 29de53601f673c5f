/*
 * Marks a PlayerStats as inside while its collider is within this trigger and clears the mark when
 * it leaves.
 */
using UnityEngine;

public class PlayerInsideTrigger : MonoBehaviour
{
	public static System.Collections.Generic.List<PlayerInsideTrigger> activeInside;

	private void OnTriggerEnter(Collider _collider)
	{
		PlayerStats _playerStats = _collider.GetComponent<PlayerStats>();
		if(_playerStats != null)
			_playerStats.IsInside = true;
	}
	private void OnTriggerExit(Collider _collider)
	{
		PlayerStats _playerStats = _collider.GetComponent<PlayerStats>();
		// Any exit clears the flag, even if the collider is still inside another such trigger.
		if(_playerStats != null)
			_playerStats.IsInside = false;
	}
}
