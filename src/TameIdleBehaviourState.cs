using UnityEngine;

/// <summary>
/// Stands by the player: still while being fed (taming), otherwise beside its player leader. A
/// fighter attacks a hittable target, a leader that walks off is followed, and after a random
/// wait the pet goes back to idle to wander near the leader. Without a player leader it idles.
/// </summary>
[System.Serializable]
public class TameIdleBehaviourState : FSMState<AI.SmartAI, AI.SmartAI.States> {
    public AI.SmartAI.States idleState = AI.SmartAI.States.Idle;
    public AI.SmartAI.States attackState = AI.SmartAI.States.Attack;
    public AI.SmartAI.States tameRunState = AI.SmartAI.States.TameRun;
    /// <summary>
    /// The pet follows again once the leader is this many attack distances away; TameRun stops
    /// at 1.5, so the gap keeps it from flickering between the two states.
    /// </summary>
    public float followDistanceFactor = 3f;
    public float minWaitTime = 3f;
    public float maxWaitTime = 8f;

    float waitTime;

    public override AI.SmartAI.States StateID {
        get {
            return AI.SmartAI.States.TameIdle;
        }
    }

    public override void Enter() {
        if(entity.navAgent.enabled) {
            entity.navAgent.Stop();
        }
        entity.SetAnimationState("State", 0f);
        entity.Animator.SetBool("Attack", false);
        entity.Animator.SetBool("isRot", false);
        waitTime = Random.Range(minWaitTime, maxWaitTime);
    }

    public override void Execute() {
        // While food is being given the creature waits; UnLove sends it back to idle.
        if(entity.IsTaming) {
            return;
        }
        if(!entity.leader.CompareTag("Player")) {
            entity.ChangeState(idleState);
            return;
        }
        if(entity.isCanAttack && entity.TargetObject != null && entity.TargetObject.IsHitable) {
            entity.ChangeState(attackState);
            return;
        }
        if(Vector3.Distance(entity.leader.position, entity.selfTransform.position) > entity.AttackDistance * followDistanceFactor) {
            entity.ChangeState(tameRunState);
            return;
        }
        waitTime -= Time.deltaTime;
        if(waitTime <= 0) {
            entity.ChangeState(idleState);
        }
    }
}
