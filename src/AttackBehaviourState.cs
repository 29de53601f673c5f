using UnityEngine;

/// <summary>
/// Chases the target at run speed until it is within AttackDistance, then faces it and bites once
/// every attackRate seconds while it stays within AttackDistance plus the animal's attack radius.
/// Each bite picks a random attack animation and sound and deals damageScores, with this
/// creature as the sender so the victim fights back. A target that died or was dropped ends the
/// attack.
/// </summary>
[System.Serializable]
public class AttackBehaviourState : FSMState<AI.SmartAI, AI.SmartAI.States> {
    public AI.SmartAI.States idleState = AI.SmartAI.States.Idle;
    public float repathInterval = 0.25f;

    float rotSpeed = 15f;
    float attackTimer;
    float repathTimer;
    bool chasing;

    public override AI.SmartAI.States StateID {
        get {
            return AI.SmartAI.States.Attack;
        }
    }

    public override void Enter() {
        attackTimer = 0;
        repathTimer = 0;
        chasing = false;
        StartChase();
    }

    public override void Execute() {
        var target = entity.TargetObject;
        if(target == null || !target.IsHitable || !target.gameObject.activeInHierarchy) {
            entity.ChangeState(idleState);
            return;
        }
        Vector3 targetPosition = target.transform.position;
        float distance = Vector3.Distance(entity.selfTransform.position, targetPosition);
        float hitRange = entity.AttackDistance + (entity.animal != null ? entity.animal.attackRadius : 0);

        if(distance > (chasing ? entity.AttackDistance : hitRange)) {
            StartChase();
            entity.ChangeNavAgentSpeed(entity.runSpeed, entity.speedChangeFactor);
            repathTimer -= Time.deltaTime;
            if(repathTimer <= 0 && entity.navAgent.enabled) {
                repathTimer = repathInterval;
                entity.navAgent.SetDestination(targetPosition);
                // Chasing out of the nest's radius, or a pet too far from the player, gives up
                // and returns home.
                if(entity.InLove || entity.spawnSpot != null) {
                    entity.CheckEvadeState();
                }
            }
            return;
        }

        if(chasing) {
            chasing = false;
            if(entity.navAgent.enabled) {
                entity.navAgent.Stop();
            }
            entity.SetAnimationState("State", 0f);
        }
        // Only the yaw turns toward the target, as in TameRunBehaviourState.
        Vector3 oldRot = entity.selfTransform.eulerAngles;
        entity.selfTransform.LookAt(targetPosition);
        oldRot.y = Mathf.LerpAngle(oldRot.y, entity.selfTransform.eulerAngles.y, rotSpeed * Time.deltaTime);
        entity.selfTransform.eulerAngles = oldRot;

        attackTimer -= Time.deltaTime;
        if(attackTimer <= 0) {
            attackTimer = entity.attackRate > 0 ? entity.attackRate : 1f;
            Bite(target, targetPosition);
        }
    }

    public override void Exit() {
        entity.Animator.SetBool("Attack", false);
    }

    void StartChase() {
        if(chasing) {
            return;
        }
        chasing = true;
        entity.Animator.SetBool("Attack", false);
        entity.SetAnimationState("State", 1f);
        if(entity.navAgent.enabled) {
            entity.navAgent.Resume();
        }
    }

    void Bite(EnvironmentObject target, Vector3 targetPosition) {
        var animations = entity.AttackAnimations;
        if(animations != null && animations.Length > 0) {
            var clip = animations[Random.Range(0, animations.Length)];
            if(clip != null) {
                entity.SetAttackName(clip.name);
            }
        }
        entity.Animator.SetBool("Attack", true);
        var sounds = entity.AttackSounds;
        if(sounds != null && sounds.Length > 0 && entity.audioSource != null) {
            entity.audioSource.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
        }
        target.GetDamage(entity.damageScores, GameItems.DamageType.Animal, entity.selfTransform, targetPosition, null);
    }
}
