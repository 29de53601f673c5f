/*
 * Summons a pet minion next to the player. TurnOn spawns the prefab from the pool with no leader
 * and creep mode off, then a coroutine retries each frame until it finds a navmesh spot. It then
 * places the minion, allows it to attack, makes the player its leader and drops a temporary arrow
 * marker. The static isPlacing flag is set by TurnOn and cleared only by TurnOff.
 */
using System.Collections;
using System.Collections.Generic;
using AI;
using UnityEngine;
using GALMEZA.Patterns;

public class MinionPlacing : Singleton<MinionPlacing>
{
    private const float MaxLegth = 10;
    
	public static bool isPlacing;
	GameObject minion;
	public GameObject friendlyArrow;

	public void TurnOn(GameObject prefab)
	{
		if(PlacingItemSystem.Instance)
		{
			PlacingItemSystem.Instance.TurnOff(true);
		}

        isPlacing = true;
		if (minion)
		{
			SmartPool.Instance.Despawn(minion);
		}
		minion = SmartPool.Instance.Spawn(prefab);
        minion.GetComponent<SmartAI>().SetLeader(null);
        minion.GetComponent<SmartAI>().SetActiveCreep(false);
		StartCoroutine(Placing(minion.transform));
    }

	/// <summary>
	/// Each try samples near a point about 3 units behind the player, jittered within radius 2, and
	/// accepts only a navmesh hit higher than MaxLegth: a hit at y 12 is used, while one at y 8 is
	/// retried next frame. The arrow goes where a 20-unit ray cast down from 10 above the minion
	/// lands, or on the minion if nothing is hit, and is destroyed after 15 seconds.
	/// </summary>
	IEnumerator Placing(Transform tr)
	{
        MySingleton.Instance.googleAnalytics.SendEvent("Interface", "petPanel summon " + minion.name, "Pets", 1);
        while (minion)
		{
			yield return null;
			Vector3 randomPointNew = PlayerStats.instance.transform.position + (Random.insideUnitSphere * 2) - PlayerStats.instance.transform.forward * 3;
			NavMeshHit hitSpawn;
			if (NavMesh.SamplePosition(randomPointNew, out hitSpawn, 45, NavMesh.AllAreas))
			{
				if (hitSpawn.position.y > MaxLegth)
				{
					tr.position = hitSpawn.position;
					tr.localScale = Vector3.one;
					var minionScr = minion.GetComponent<SmartAI>();
					randomPointNew = PlayerStats.instance.transform.position + (PlayerStats.instance.transform.forward * 15 + Vector3.up * 2);
					minionScr.SetActiveCreep(true);
					minionScr.isCanAttack = true;
					minionScr.spawnSpot = null;
					minionScr.SetLeader(PlayerStats.instance.transform);
					RaycastHit pointPosHit;
					if (Physics.Raycast(new Ray(tr.transform.position + tr.transform.up * MaxLegth, -tr.transform.up), out pointPosHit, 20))
					{
						GameObject fa = Instantiate(friendlyArrow, tr, false) as GameObject;
						fa.transform.SetParent(tr);
						fa.transform.position = pointPosHit.point;
						Destroy(fa, 15);
					}
					else
					{
						GameObject fa = Instantiate(friendlyArrow, tr, false) as GameObject;
						fa.transform.SetParent(tr);
						fa.transform.position = tr.position;
						Destroy(fa, 15);
					}
					break;
				}
			}	
		}
    }

	public void TurnOff()
	{
		if (minion)
		{
			SmartPool.Instance.Despawn(minion);
		}
		isPlacing = false;
	}
}
