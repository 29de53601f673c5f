using UnityEngine;

/// <summary>
/// Walks to destPoint at walk speed and idles on arrival. A creature that moved less than a unit
/// between two checks is sent to idle by SmartAI.CheckBug; one that bumps into an object backs
/// away; a hittable target hands over to idle, which picks attack or run.
/// </summary>
[System.Serializable]
public class PatrolBehaviourState : FSMState<AI.SmartAI, AI.SmartAI.States> {
    public AI.SmartAI.States idleState = AI.SmartAI.States.Idle;
    public float arriveDistance = 0.5f;
    public float stuckCheckInterval = 3f;

    float stuckTimer;

    public override AI.SmartAI.States StateID {
        get {
            return AI.SmartAI.States.Patrol;
        }
    }

    public override void Enter() {
        stuckTimer = stuckCheckInterval;
        entity.SetAnimationState("State", 0.5f);
        entity.Animator.SetBool("Attack", false);
        if(!entity.navAgent.enabled) {
            return;
        }
        entity.navAgent.Resume();
        entity.navAgent.SetDestination(entity.destPoint);
        // A point outside the nest's radius, or too far from the player for a pet, turns into a
        // return home.
        if(entity.InLove || entity.spawnSpot != null) {
            entity.CheckEvadeState();
        }
    }

    public override void Execute() {
        if(entity.TargetObject != null && entity.TargetObject.IsHitable) {
            entity.ChangeState(idleState);
            return;
        }
        entity.ChangeNavAgentSpeed(entity.walkSpeed, entity.speedChangeFactor);
        if(entity.CheckBodyCollision()) {
            entity.navAgent.SetDestination(entity.destPoint);
        }
        Vector3 offset = entity.destPoint - entity.selfTransform.position;
        offset.y = 0;
        if(offset.magnitude <= entity.navAgent.stoppingDistance + arriveDistance) {
            entity.ChangeState(idleState);
            return;
        }
        stuckTimer -= Time.deltaTime;
        if(stuckTimer <= 0) {
            stuckTimer = stuckCheckInterval;
            entity.CheckBug(true);
        }
    }
}
