using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Parent of a group of CreepControllers. A creep that dies asks for a respawn and detaches; after
/// the delay it is put back under this spot, at the spot, alive and idle.
/// </summary>
public class CreepSpawnSpot : MonoBehaviour
{
    /// <summary>
    /// Running change of the group's target, if any; a dying creep stops and clears it.
    /// </summary>
    public IEnumerator changeTargetCorr;

    private List<CreepController> _creeps = new List<CreepController>();

    void Awake()
    {
        // The creeps are remembered here because a dead one leaves the hierarchy.
        _creeps.AddRange(GetComponentsInChildren<CreepController>(true));
    }

    /// <summary>
    /// Brings back the creep with this id after delay seconds.
    /// </summary>
    public void Respawn(int delay, int id)
    {
        StartCoroutine(RespawnAfter(delay, id));
    }

    IEnumerator RespawnAfter(int delay, int id)
    {
        yield return new WaitForSeconds(delay);
        var creep = _creeps.Find(c => c != null && c.id == id);
        if (creep == null)
        {
            yield break;
        }
        creep.transform.SetParent(transform);
        creep.transform.position = transform.position;
        creep.SetActiveCreep(true);
    }
}
