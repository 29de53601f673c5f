using UnityEngine;

/// <summary>
/// Turns on the spot toward destPoint at the animal's turn speed (degrees a second), then walks
/// there. A hittable target interrupts the turn.
/// </summary>
[System.Serializable]
public class RotationBehaviourState : FSMState<AI.SmartAI, AI.SmartAI.States> {
    public AI.SmartAI.States idleState = AI.SmartAI.States.Idle;
    public AI.SmartAI.States patrolState = AI.SmartAI.States.Patrol;
    /// <summary>
    /// Used when the balance data gives no turn speed.
    /// </summary>
    public float defaultTurnSpeed = 90f;
    public float doneAngle = 5f;

    public override AI.SmartAI.States StateID {
        get {
            return AI.SmartAI.States.Rotation;
        }
    }

    public override void Enter() {
        if(entity.navAgent.enabled) {
            entity.navAgent.Stop();
        }
        entity.SetAnimationState("State", 0f);
        entity.Animator.SetBool("isRot", true);
    }

    public override void Execute() {
        if(entity.TargetObject != null && entity.TargetObject.IsHitable) {
            entity.ChangeState(idleState);
            return;
        }
        Vector3 direction = entity.destPoint - entity.selfTransform.position;
        direction.y = 0;
        if(direction.sqrMagnitude < 0.01f || Vector3.Angle(entity.selfTransform.forward, direction) <= doneAngle) {
            entity.ChangeState(patrolState);
            return;
        }
        float speed = entity.ternSpeed > 0 ? entity.ternSpeed : defaultTurnSpeed;
        entity.selfTransform.rotation = Quaternion.RotateTowards(entity.selfTransform.rotation, Quaternion.LookRotation(direction), speed * Time.deltaTime);
    }

    public override void Exit() {
        entity.Animator.SetBool("isRot", false);
    }
}
