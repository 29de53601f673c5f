/*
 * Controls a creature whose state is switched by other code. A trigger sphere sized by
 * reactionDistance picks a target: the player, or a creep from another spawn group when either
 * side can attack. AttackCor deals damage after a delay if the target is still in range. Destroy
 * kills the creep and asks the parent CreepSpawnSpot to respawn it. SetActiveCreep shows or hides
 * it and restores full health and the idle state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public class CreepController : EnvironmentItemSource
{
    [SerializeField] private State m_creepState;
    public State creepState
    {
        get { return m_creepState; }
        set { m_creepState = value; }
    }

    SphereCollider reactionSphere;
    NavMeshAgent _navMeshAgent;
    AudioSource _audioSource;

    SphereCollider _reactionSphere
    {
        get
        {
            // Cached on first access, so callers get the component even before Start runs.
            if (reactionSphere == null)
                reactionSphere = GetComponent<SphereCollider>();
            return reactionSphere;
        }
    }

    NavMeshAgent navMeshAgent
    {
        get
        {
            if (_navMeshAgent == null)
                _navMeshAgent = GetComponent<NavMeshAgent>();
            return _navMeshAgent;
        }
    }

    [SerializeField] private float reactionDistance;

    public float attackDistance;
    [SerializeField] string randomAttackName = "attack";
    [SerializeField] float attackDistanceBonus = 1;

    [SerializeField] int damageScores;

    [SerializeField] AnimationClip[] attackAnimations;
    [SerializeField] AudioClip[] attackSounds;

    public Collider rigidCollider;
    public bool isCanAttack;

    float distanceToTarget;

    public Vector3 randomPoint;
    public override void Start()
    {
        base.Start();
        _audioSource = GetComponent<AudioSource>();
        SetReactionDistance(reactionDistance);
    }

    public override bool Destroy()
    {
        creepState = State.death;
        enemy = null;
        enemyPride = null;
        // Stop is called only while the object is active and the agent enabled; the agent is then
        // disabled either way.
        if (gameObject.activeSelf && navMeshAgent.enabled)
            navMeshAgent.Stop();

        if (GetComponentInParent<CreepSpawnSpot>().changeTargetCorr != null)
        {
            StopCoroutine(GetComponentInParent<CreepSpawnSpot>().changeTargetCorr);
            GetComponentInParent<CreepSpawnSpot>().changeTargetCorr = null;
        }

        navMeshAgent.enabled = false;
        if (attackCor != null)
        {
            StopCoroutine(attackCor);
            attackCor = null;
        }
        rigidCollider.enabled = false;
        // Passes this creep's id to its spawn spot for the respawn.
        GetComponentInParent<CreepSpawnSpot>().Respawn(480, id);
        // Detaching comes after every GetComponentInParent lookup above, because once unparented
        // the spawn spot can no longer be found.
        transform.SetParent(null);
        GetComponentInChildren<Animation>().Play("death");

        this.enabled = false;
        return true;
    }

    public void SetActiveCreep(bool state)
    {
        SetActiveCreep(state, false);
    }

    public void SetActiveCreep(bool state, bool checkSphere)
    {
        // A walkSpeed left at 0 defaults to half the agent speed, e.g. 3.5 gives 1.75; once set,
        // it is kept.
        if (walkSpeed == 0)
        {
            walkSpeed = navMeshAgent.speed / 2;
        }

        transform.GetChild(0).gameObject.SetActive(state);
        navMeshAgent.enabled = state;
        this.enabled = state;
        // The rigid collider is re-enabled whether showing or hiding, undoing Destroy.
        rigidCollider.enabled = true;
        Health.CurrentValue = Health.MaxValue;
        creepState = State.idle;
        // isDead is always the inverse of state.
        isDead = !state;
    }

    /// <summary>
    /// Picks a random point within sphereMulti of the creep, lifted by sphereMulti, and snaps it to
    /// the NavMesh within 3 × sphereMulti, e.g. up to 15 units for 5. If there is no hit, or the
    /// hit is at height 10 or below, the parent spawn spot's position is returned.
    /// </summary>
    public Vector3 RandomizePoint(float sphereMulti)
    {
        Vector3 fromSphere = transform.position + Random.insideUnitSphere * sphereMulti + Vector3.up * sphereMulti;
        NavMeshHit hit;
        if (NavMesh.SamplePosition(fromSphere, out hit, sphereMulti * 3, NavMesh.AllAreas))
        {
            if (hit.position.y > 10)
            {
                fromSphere = hit.position;
                return fromSphere;
            }

        }

        return transform.parent.position;
    }

    /// <summary>
    /// Keeps the field and the trigger sphere's radius in step; Start applies the inspector value
    /// through here.
    /// </summary>
    public void SetReactionDistance(float value)
    {
        reactionDistance = value;
        _reactionSphere.radius = reactionDistance;
    }

    public void OnTriggerEnter(Collider collider)
    {
        // A target is chosen only when there is none, so the first qualifying collider holds until
        // enemy is cleared.
        if (enemy != null)
            return;

        if (collider.CompareTag("Player"))
        {
            enemyPride = null;
            enemy = collider.transform;
        }

        // Another creep counts only if it belongs to a different parent and both are alive. At
        // least one of the two must be able to attack; otherwise both targets are cleared.
        if (collider.CompareTag("Creeps"))
            if (collider.transform.parent != transform.parent)
                if (collider.transform.GetComponent<CreepController>().creepState != State.death)
                    if (creepState != State.death)
                    {
                        if (!collider.transform.GetComponent<CreepController>().isCanAttack && !isCanAttack)
                        {
                            enemyPride = null;
                            enemy = null;
                        }
                        else
                        {
                            // enemyPride records the other creep's group parent.
                            enemyPride = collider.transform.parent;
                            enemy = collider.transform;
                        }
                    }
    }

    /// <summary>
    /// Waits attackRate seconds, then hits only if the target still exists and is within
    /// attackDistance plus the bonus, e.g. 2 + 1 gives 3 units. Damage goes through
    /// EnvironmentObject.GetDamage with a Null damage type, and a random attack sound plays if any
    /// are assigned.
    /// </summary>
    public System.Collections.IEnumerator AttackCor(float attackRate, Transform enemy)
    {
        yield return new WaitForSeconds(attackRate);

        if (enemy != null)
        {
            Vector3 heading = transform.position - enemy.position;

            if (heading.magnitude <= attackDistance + attackDistanceBonus)
            {
                if (enemy.GetComponent<EnvironmentObject>())
                    enemy.GetComponent<EnvironmentObject>().GetDamage(damageScores, GameItems.DamageType.Null, null, default(Vector3));
                if (attackSounds.Length > 0)
                    _audioSource.PlayOneShot(attackSounds[Random.Range(0, attackSounds.Length)]);
            }
        }
        // Reset when the attack ends, so a null handle means no attack is pending.
        attackCor = null;
    }


    public enum State
    {
        attack,
        run,
        idle,
        death,
        walk,
        patrol,

    }

    #region Setup at game object

    public Transform boss;

    public float walkSpeed;

    Vector3 oldPos;
    Vector3 differencePosition;

    public bool toTheHome;
    public bool isDead;
    /// <summary>
    /// Current target, set by OnTriggerEnter and cleared by Destroy.
    /// </summary>
    public Transform enemy;
    public Transform enemyPride;
    System.Collections.IEnumerator attack;
    public int id;
    /// <summary>
    /// Handle of a running AttackCor; AttackCor and Destroy set it back to null.
    /// </summary>
    public System.Collections.IEnumerator attackCor;

    #endregion
}
