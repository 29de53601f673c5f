using UnityEngine;

/// <summary>
/// Gives up a chase or flight that went too far and runs back: to a point near the nest for a
/// wild creature, to the leader for a pet. While evading the creature takes no damage and, unless
/// it is a pet, is healed to full (SmartAI.FullHealAfterEvade); it ignores targets until it is
/// back, then idles.
/// </summary>
[System.Serializable]
public class EvadeBehaviourState : FSMState<AI.SmartAI, AI.SmartAI.States> {
    public AI.SmartAI.States idleState = AI.SmartAI.States.Idle;
    /// <summary>
    /// Radius around the nest in which the return point is picked.
    /// </summary>
    public float homeRadius = 5f;
    public float arriveDistance = 1f;
    public float repathInterval = 1f;
    /// <summary>
    /// A creature that cannot get back within this time idles where it is.
    /// </summary>
    public float maxEvadeTime = 30f;

    float repathTimer;
    float evadeTime;

    public override AI.SmartAI.States StateID {
        get {
            return AI.SmartAI.States.Evade;
        }
    }

    public override void Enter() {
        entity.FullHealAfterEvade(true);
        entity.SetTarget(null);
        repathTimer = 0;
        evadeTime = maxEvadeTime;
        entity.Animator.SetBool("Attack", false);
        entity.SetAnimationState("State", 1f);
        if(entity.navAgent.enabled) {
            entity.navAgent.Resume();
        }
        if(!entity.InLove && entity.spawnSpot != null) {
            entity.destPoint = entity.NewDestPoint(entity.spawnSpot.transform.position, homeRadius);
            if(entity.navAgent.enabled) {
                entity.navAgent.SetDestination(entity.destPoint);
            }
        }
    }

    public override void Execute() {
        entity.ChangeNavAgentSpeed(entity.runSpeed, entity.speedChangeFactor);
        evadeTime -= Time.deltaTime;
        bool toLeader = entity.InLove || entity.spawnSpot == null;
        Vector3 home = toLeader ? entity.leader.position : entity.destPoint;
        Vector3 offset = home - entity.selfTransform.position;
        offset.y = 0;
        float arrive = toLeader ? entity.AttackDistance * 1.5f : entity.navAgent.stoppingDistance + arriveDistance;
        if(offset.magnitude <= arrive || evadeTime <= 0) {
            entity.ChangeState(idleState);
            return;
        }
        // A pet follows its moving leader.
        repathTimer -= Time.deltaTime;
        if(toLeader && repathTimer <= 0 && entity.navAgent.enabled) {
            repathTimer = repathInterval;
            entity.navAgent.SetDestination(home);
        }
    }

    public override void Exit() {
        entity.FullHealAfterEvade(false);
    }
}
