using UnityEngine;

/// <summary>
/// Flees from the target at run speed: every second a NavMesh point is chosen a reaction
/// distance away on the far side from the target. With no target left (enemies are forgotten
/// after leaving the reaction sphere) the creature goes back to idle.
/// </summary>
[System.Serializable]
public class RunBehaviourState : FSMState<AI.SmartAI, AI.SmartAI.States> {
    public AI.SmartAI.States idleState = AI.SmartAI.States.Idle;
    public float repathInterval = 1f;
    public float stuckCheckInterval = 2f;
    /// <summary>
    /// Spread of the flee point around the spot straight away from the target.
    /// </summary>
    public float fleeSpread = 2f;

    float repathTimer;
    float stuckTimer;

    public override AI.SmartAI.States StateID {
        get {
            return AI.SmartAI.States.Run;
        }
    }

    public override void Enter() {
        repathTimer = 0;
        stuckTimer = stuckCheckInterval;
        if(entity.navAgent.enabled) {
            entity.navAgent.Resume();
        }
        entity.SetAnimationState("State", 1f);
        entity.Animator.SetBool("Attack", false);
    }

    public override void Execute() {
        var target = entity.TargetObject;
        if(target == null || !target.IsHitable) {
            entity.ChangeState(idleState);
            return;
        }
        entity.ChangeNavAgentSpeed(entity.runSpeed, entity.speedChangeFactor);
        repathTimer -= Time.deltaTime;
        if(repathTimer <= 0) {
            repathTimer = repathInterval;
            Vector3 away = entity.selfTransform.position - target.transform.position;
            away.y = 0;
            if(away.sqrMagnitude < 0.01f) {
                away = entity.selfTransform.forward;
            }
            Vector3 fleePoint = entity.selfTransform.position + away.normalized * System.Math.Max(entity.reactionDistance, fleeSpread);
            entity.destPoint = entity.NewDestPoint(fleePoint, fleeSpread);
            if(!entity.CheckState(StateID)) {
                return;
            }
            entity.navAgent.SetDestination(entity.destPoint);
            // Running out of the nest's radius turns into a return home.
            if(entity.InLove || entity.spawnSpot != null) {
                entity.CheckEvadeState();
                if(!entity.CheckState(StateID)) {
                    return;
                }
            }
        }
        stuckTimer -= Time.deltaTime;
        if(stuckTimer <= 0) {
            stuckTimer = stuckCheckInterval;
            entity.CheckBug(true);
        }
    }

    public override void Exit() {
        if(!entity.isCanAttack) {
            entity.CheckBug(false);
        }
    }
}
