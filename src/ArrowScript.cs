/*
 * Flies a pooled arrow object either in an arc onto an AI target or in a free ballistic path until
 * it hits something or times out. LaunchTo takes one arrow item out of the inventory, keeps the
 * target only if it carries a SmartAI component, and starts one of two coroutines. The guided
 * coroutine deals damage on arrival and parents the arrow to the target before despawning. The
 * free coroutine steers the arrow frame by frame along its own up axis, so both coroutines turn
 * the model by 90 degrees about X after aiming it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameItems;
using GALMEZA.Patterns;
using PromoHubAds.Unity.Api;
using SmartLocalization;
using FyberPlugin;

public class ArrowScript : MonoBehaviour
{
    [SerializeField]
    private TrailRenderer trailRenderer;
    [SerializeField]
    private Transform selfTrans;
    /// <summary>
    /// Per-flight state for the guided arc: startPos is fixed at launch, virtPos moves in a
    /// straight line toward the target, and actPos is virtPos lifted by the arc height.
    /// </summary>
    private Vector3 startPos, virtPos, actPos;
    private float startDistance, curDistance;
    public Transform targetTrans;
    public float launchForce = 10f;
    [SerializeField, Range(0f, 10f)]
    private float h = 10f;
    public float gravForce = 1.5f;
    // A free flight that meets nothing ends after this many seconds.
    public float maxFlightTime = 10f;
    public EnvironmentObject eo;

    GameItems.DB_Core _core;
    /// <summary>
    /// Looked up lazily from this same object; items[0].id is used both as the item taken from the
    /// inventory and as the key for the damage lookup.
    /// </summary>
    public GameItems.DB_Core Core
    {
        get
        {
            if (_core == null)
            {
                _core = transform.GetComponent<GameItems.DB_Core>();
            }
            return _core;
        }
    }
    IEnumerator followTarget;
    public void LaunchTo(EnvironmentObject eo = null, int startDamage = 0)
    {
        // A target without a SmartAI component is dropped, so the arrow takes the free flight
        // instead.
        if (eo && !eo.GetComponent<AI.SmartAI>()) eo = null;

        // Adds a count of -1 of the arrow item, which takes one arrow from the stock before flight
        // starts.
        InventoryDB.inventoryDB.AddItem(Core.items[0].id, -1, ItemSource.Null);
        this.eo = eo;
        if (eo) targetTrans = eo.transform;
        // The running coroutine is kept in followTarget so the guided coroutine can refer to
        // itself when it ends.
        followTarget = eo ? FollowTarget(startDamage) : FollowTargetSimple();
        StartCoroutine(followTarget);
    }

    private IEnumerator FollowTarget(int startDamage)
    {
        trailRenderer.enabled = true;
        startPos = selfTrans.position;
        virtPos = startPos;
        curDistance = Mathf.Infinity;
        while (curDistance > 1f)
        {
            // startDistance is recomputed every frame from the fixed launch point, so a moving
            // target rescales the arc's progress.
            startDistance = Vector3.Distance(startPos, targetTrans.position);
            virtPos = Vector3.MoveTowards(virtPos, targetTrans.position, Time.deltaTime * launchForce);
            curDistance = Vector3.Distance(virtPos, targetTrans.position);
            // Progress is 1 - cur/start, and height is h*sin(pi*progress). For example, with start
            // 20 and cur 10, progress is 0.5 and the lift is the full h, while at arrival sin(pi)
            // gives 0.
            actPos = virtPos + Vector3.up * h * Mathf.Sin(Mathf.PI * (1f-curDistance/startDistance));
            // The extra 90 degrees about X turns the model's local up axis onto the direction of
            // travel.
            selfTrans.rotation = Quaternion.LookRotation(actPos - selfTrans.position) * Quaternion.Euler(90f, 0f, 0f);
            selfTrans.position = actPos;
            yield return null;
        }
        trailRenderer.enabled = false;
        var damage = BalanceManager.GetItemData(Core.items[0].id).damageScores;

        AI.SmartAI smAI = eo as AI.SmartAI;
        if (!smAI || !smAI.InLove) //если не приручено, попадать
        {
            // Damage is the arrow item's damageScores plus the startDamage passed to LaunchTo,
            // credited to the player's transform.
            eo.GetDamage(damage + startDamage, DamageType.Animal, PlayerStats.instance.transform);
            if (Interface_TargetInfo.instance != null)
            {
                Interface_TargetInfo.instance.SetInto(eo.Health.Percents, eo.objectType.ToString());
            }
        }

        // Parenting to the target makes the arrow stay stuck in it while the pooled despawn waits.
        selfTrans.parent = targetTrans;
        Debug.Log(targetTrans.name);
        SmartPool.Instance.Despawn(this.gameObject, 1);
        StopCoroutine(followTarget);
        followTarget = null;
    }
    Vector3 newPos;
    float speed;
    Ray ray;
    RaycastHit hit;
    private IEnumerator FollowTargetSimple()
    {
        trailRenderer.enabled = true;
        float flightTime = 0f;
        while (flightTime < maxFlightTime)
        {
            yield return null;
            flightTime += Time.deltaTime;
            // The step uses a fixed per-second vector, up times launchForce plus down times
            // gravForce. Because the arrow is re-aimed along each step, its heading bends further
            // downward every frame.
            newPos = selfTrans.position + (selfTrans.up * launchForce + Vector3.down * gravForce) * Time.deltaTime;
            speed = Vector3.Distance(newPos, selfTrans.position);
            ray = new Ray(selfTrans.position, newPos - selfTrans.position);
            // Casts only as far as this frame's step, on all layers, ignoring triggers, so
            // anything crossed during the step counts as a hit.
            if (Physics.Raycast(ray, out hit, speed, -1, QueryTriggerInteraction.Ignore))
            {
                // Hits on anything in the Player-tagged object's hierarchy are ignored, so the
                // arrow can pass out of the shooter.
                if (hit.transform.root != GameObject.FindGameObjectWithTag("Player").transform.root)
                {
                    // The arrow stops where it is, before the hit point, and the component is
                    // disabled.
                    this.enabled = false;
                    break;
                }
            }
            selfTrans.LookAt(newPos);
            selfTrans.rotation *= Quaternion.Euler(90f, 0f, 0f);
            selfTrans.position = newPos;
        }
        trailRenderer.enabled = false;
        // Hits and timeouts both end here, with a despawn delay argument of 3 where the guided
        // path uses 1.
        SmartPool.Instance.Despawn(this.gameObject, 3);
    }
}
