using UnityEngine;

/// <summary>
/// Final state. The creature stops, drops its target, leaves its group (which picks a new leader
/// and queues one respawn) and plays its death; after corpseTime seconds it goes back to the
/// pool, from where SmartAIGroup.SpawnAi revives it. Its drops were given by the killing hit
/// (EnvironmentItemSource.GetDamage).
/// </summary>
[System.Serializable]
public class DieBehaviourState : FSMState<AI.SmartAI, AI.SmartAI.States> {
    public float corpseTime = 10f;

    public override AI.SmartAI.States StateID {
        get {
            return AI.SmartAI.States.Die;
        }
    }

    public override void Enter() {
        entity.isDie = true;
        entity.IsTaming = false;
        entity.IsTameAble = false;
        entity.SetTarget(null);
        entity.Animator.SetBool("Attack", false);
        entity.Animator.SetBool("isRot", false);
        entity.SetAnimationState("State", 0f);
        entity.Animator.SetTrigger("Die");
        // With the agent off SmartAI.Update no longer runs the machine.
        if(entity.navAgent.enabled) {
            entity.navAgent.Stop();
            entity.navAgent.enabled = false;
        }
        if(entity.CapsuleCollider != null) {
            entity.CapsuleCollider.enabled = false;
        }
        var group = entity.spawnSpot;
        if(group != null) {
            group.Ai.Remove(entity);
            group.NewLeader();
            group.UpdateDelayRespawn(1, group.SpawnTime);
        }
        SmartPool.Instance.Despawn(entity.gameObject, corpseTime);
    }
}
