using UnityEngine;

/// <summary>
/// Stands still for a random wait, then looks for a new point. A hittable target sends a fighter
/// to attack and anything else to run; a creature following the player runs back to them (evade)
/// once the player is farther than its patrol radius.
/// </summary>
[System.Serializable]
public class IdleBehaviourState : FSMState<AI.SmartAI, AI.SmartAI.States> {
    public AI.SmartAI.States attackState = AI.SmartAI.States.Attack;
    public AI.SmartAI.States runState = AI.SmartAI.States.Run;
    public AI.SmartAI.States evadeState = AI.SmartAI.States.Evade;
    public AI.SmartAI.States findPointState = AI.SmartAI.States.FindPoint;
    public float minWaitTime = 2f;
    public float maxWaitTime = 6f;

    float waitTime;

    public override AI.SmartAI.States StateID {
        get {
            return AI.SmartAI.States.Idle;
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
        if(entity.TargetObject != null && entity.TargetObject.IsHitable) {
            entity.ChangeState(entity.isCanAttack ? attackState : runState);
            return;
        }
        if(entity.leader.CompareTag("Player") && Vector3.Distance(entity.leader.position, entity.selfTransform.position) > entity.PatrolDistance) {
            entity.ChangeState(evadeState);
            return;
        }
        waitTime -= Time.deltaTime;
        if(waitTime <= 0) {
            entity.ChangeState(findPointState);
        }
    }
}
