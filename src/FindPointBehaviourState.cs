using UnityEngine;

/// <summary>
/// Picks the next patrol point on the NavMesh: around the nest for a group's leader, near the
/// leader for the others, and within the patrol radius of the player for a pet. The creature turns
/// first when the point lies more than rotationNeededAngle off its heading.
/// </summary>
[System.Serializable]
public class FindPointBehaviourState : FSMState<AI.SmartAI, AI.SmartAI.States> {
    public AI.SmartAI.States rotationState = AI.SmartAI.States.Rotation;
    public AI.SmartAI.States patrolState = AI.SmartAI.States.Patrol;
    /// <summary>
    /// A follower wanders within this many attack distances of its group leader.
    /// </summary>
    public float followerRange = 4f;

    public override AI.SmartAI.States StateID {
        get {
            return AI.SmartAI.States.FindPoint;
        }
    }

    public override void Execute() {
        Vector3 origin;
        float distance;
        if(entity.leader == entity.selfTransform && entity.spawnSpot != null) {
            origin = entity.spawnSpot.transform.position;
            distance = System.Math.Min(entity.PatrolDistance, entity.spawnSpot.patrolDistance);
        } else if(entity.leader.CompareTag("Player")) {
            origin = entity.leader.position;
            distance = entity.PatrolDistance;
        } else {
            origin = entity.leader.position;
            distance = entity.AttackDistance * followerRange;
        }
        // A point that cannot be found gives the origin itself.
        entity.destPoint = entity.randomPoint = entity.NewDestPoint(origin, distance);
        // NewDestPoint sends a creature whose origin is under water back to idle.
        if(!entity.CheckState(StateID)) {
            return;
        }
        Vector3 direction = entity.randomPoint - entity.selfTransform.position;
        direction.y = 0;
        bool needTurn = direction.sqrMagnitude > 0.01f && Vector3.Angle(entity.selfTransform.forward, direction) > entity.rotationNeededAngle;
        entity.ChangeState(needTurn ? rotationState : patrolState);
    }
}
