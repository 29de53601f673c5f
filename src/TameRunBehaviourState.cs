/*
 * FSM state in which a SmartAI runs toward its target or, when it has no target, toward a leader
 * tagged Player. Each frame it sets run speed, turns smoothly by easing only the yaw, and sets the
 * nav destination. Getting close switches to TameIdle, and a target beyond the spawn spot's patrol
 * distance switches to idleState.
 */
using UnityEngine;

public class TameRunBehaviourState : FSMState<AI.SmartAI, AI.SmartAI.States> {
    /// <summary>
    /// Has no initializer, so it holds the enum's default value unless it is set elsewhere.
    /// </summary>
    public AI.SmartAI.States idleState;
    public AI.SmartAI.States dieState = AI.SmartAI.States.Die;
    public AI.SmartAI.States tameIdleState = AI.SmartAI.States.TameIdle;

    /// <summary>
    /// Yaw easing factor per second; at 60 fps each frame moves about 0.25 of the remaining angle.
    /// </summary>
    float rotSpeed = 15f;
    Vector3 newDestPos;
    Vector3 oldRot;

	public override AI.SmartAI.States StateID {
	    get {
			return AI.SmartAI.States.TameRun;
		}
	}

	public override void Enter() {
        if(entity.navAgent.enabled) {
            entity.navAgent.Resume();
        }
        entity.SetAnimationState("State", 1f);
        entity.Animator.SetBool("Attack", false);
        entity.Animator.SetBool("isRot", false);
	}

	public override void Execute() {
        entity.ChangeNavAgentSpeed(entity.runSpeed, entity.speedChangeFactor);

        if(entity.TargetObject != null) {
            // Within attack distance of the target, the creature stops running and goes to
            // TameIdle.
            if(Vector3.Distance(entity.selfTransform.position, entity.TargetObject.transform.position) < (entity.AttackDistance )) {
                entity.ChangeState(tameIdleState);
            } else {
                // LookAt gives the exact facing, then only its yaw is blended into the old angles,
                // so the turn is gradual and pitch and roll stay unchanged.
                oldRot = entity.selfTransform.eulerAngles;
                entity.selfTransform.LookAt(entity.TargetObject.transform.position);
                oldRot.y = Mathf.LerpAngle(oldRot.y, entity.selfTransform.eulerAngles.y, rotSpeed * Time.deltaTime);
                entity.selfTransform.eulerAngles = oldRot;
                if(entity.navAgent.enabled) {
                    entity.navAgent.SetDestination(entity.TargetObject.transform.position);
                }
            }
            // Checked after the distance test, so it can override a switch to TameIdle in the same
            // frame. With a patrol distance of 75, a target 80 units from the spawn spot ends the
            // chase.
            if(entity.IsTameAble && Vector3.Distance(entity.TargetObject.transform.position, entity.spawnSpot.transform.position) > entity.spawnSpot.patrolDistance) {
                entity.ChangeState(idleState);
            }
        }
        else {
            // With no target, only a leader tagged Player is followed; any other leader leaves the
            // state idle for this frame.
            if(entity.leader.CompareTag("Player")) {
                oldRot = entity.selfTransform.eulerAngles;
                entity.selfTransform.LookAt(entity.leader.transform.position);
                oldRot.y = Mathf.LerpAngle(oldRot.y, entity.selfTransform.eulerAngles.y, rotSpeed * Time.deltaTime);
                entity.selfTransform.eulerAngles = oldRot;
                
                // Uses a stop radius 1.5 times the attack distance, so an attack distance of 2
                // stops 3 units from the player.
                if (Vector3.Distance(entity.leader.transform.position, entity.selfTransform.position) < (entity.AttackDistance * 1.5f))  {
                    entity.ChangeState(tameIdleState);
                } else if(entity.navAgent.enabled) {
                    entity.navAgent.SetDestination(entity.leader.transform.position);
                }

            }
           
        }
	}

    public override void Exit() {
        // CheckBug(false) is called on exit only when the creature cannot attack.
        if(!entity.isCanAttack) {
            entity.CheckBug(false);
        }
    }
}
