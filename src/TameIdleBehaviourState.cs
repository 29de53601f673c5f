using UnityEngine;

/// <summary>
/// Stands by the player: still while being fed (taming), otherwise beside its player leader. A
/// fighter attacks a hittable target, a leader farther than the patrol radius is run back to
/// (evade), and after a random wait the pet goes back to idle to wander near the leader. Without a
/// player leader it idles.
/// </summary>
[System.Serializable]
public class TameIdleBehaviourState : FSMState<AI.SmartAI, AI.SmartAI.States> {
    public AI.SmartAI.States idleState = AI.SmartAI.States.Idle;
    public AI.SmartAI.States attackState = AI.SmartAI.States.Attack;
    public AI.SmartAI.States evadeState = AI.SmartAI.States.Evade;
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
        if(Vector3.Distance(entity.leader.position, entity.selfTransform.position) > entity.PatrolDistance) {
            entity.ChangeState(evadeState);
            return;
        }
        waitTime -= Time.deltaTime;
        if(waitTime <= 0) {
            entity.ChangeState(idleState);
        }
    }
}
