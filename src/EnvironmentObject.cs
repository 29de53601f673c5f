/*
 * Models a damageable, poolable world object whose health is refilled to its maximum on every
 * enable. GetDamage runs incoming damage through two reductions: a halving when the damage type
 * differs from objectType, then a scale by the DamageReduce range. It then notifies onGetDamage
 * listeners and subtracts the result from Health. When health reaches zero the hp-bar event and
 * the static destroy callback fire, and the object goes back to SmartPool. The taming fraction is
 * tamingBar over TamingBarMax.
 */
using System;
using PG.Interfaces.Survival;
using UnityEngine;

[ExecuteInEditMode]
[Serializable]
public class EnvironmentObject : MonoBehaviour, IEnviromentObject, IDamageReduce, IHealth, GALMEZA.Interfaces.Survival.IHealth
{
    #region consts

    /// <summary>
    /// Divisor applied by ReduceDamage when the hit's damage type does not match objectType.
    /// </summary>
    public const int ReduceCoof = 2;

    #endregion

    #region exported serialized fields

    [SerializeField] protected GALMEZA.Reusable.RangedFloatValue _health = new GALMEZA.Reusable.RangedFloatValue();
    [SerializeField] protected GALMEZA.Reusable.RangedFloatValue _damageReduce = new GALMEZA.Reusable.RangedFloatValue(0, 1, 0);
    public float tamingBar;
    public GameItems.DamageType objectType;
    public bool IsTameAble;

    #endregion

    #region private vars

    private bool _isHitable;
    private float _tamingBarMax = 100f;
    public event Action<float, string> updateHpBar;
    public static Action destroy;
    public event Action<float> onGetDamage = a => { };

    #endregion

    public float TamingBarMax
    {
        get { return _tamingBarMax; }
        set { _tamingBarMax = value; }
    }

    public GALMEZA.Reusable.RangedFloatValue Health
    {
        get { return _health; }
        set { _health = value; }
    }

    public GALMEZA.Reusable.RangedFloatValue DamageReduce
    {
        get { return _damageReduce; }
        set { _damageReduce = value; }
    }

    public float GetReducedDamage(float damage)
    {
        // Scales by the gap between the range's maximum and current value. For example, damage 5
        // with MaxValue 1 and CurrentValue 0.2 gives 5 * 0.8 = 4.
        var newDamage = damage * (DamageReduce.MaxValue - DamageReduce.CurrentValue);

        damage = newDamage;

        return newDamage;
    }

    public bool IsHitable
    {
        // Hitability is derived from health alone; writes to the setter are discarded.
        get { return Health.CurrentValue > 0; }
        set { }
    }

    // ReSharper disable once UnusedMember.Local
    private void SetParent()
    {
        // Casts downward from 100 units above the object. The object is reparented to every hit
        // carrying a MeshCollider, so the last such entry in the returned array wins, and
        // RaycastAll does not sort hits by distance.
        var hits = Physics.RaycastAll(transform.position + (Vector3.up * 100), Vector3.down);

        foreach (var hit in hits)
        {
            if (hit.transform.GetComponent<MeshCollider>())
            {
                transform.SetParent(hit.transform);
            }
        }
    }

    public virtual void OnEnable()
    {
        // Runs on each pool respawn, so a reused object starts at full health.
        Health.CurrentValue = Health.MaxValue;
    }

    public float GetTamePersents()
    {
        return tamingBar / TamingBarMax;
    }


    public virtual void GetDamage(float damage, GameItems.DamageType damageType = GameItems.DamageType.Null, Transform sender = null, Vector3 hitPoint = default(Vector3), Collider hitCollider = null)
    {
        // A zero hit returns before any listener is notified.
        if (damage == 0)
        {
            return;
        }

        // Type reduction comes first, then range reduction. For example, 10 damage of a
        // non-matching type becomes 10 / 2 = 5 before DamageReduce scales it.
        damage = ReduceDamage(damage, damageType);

        damage = GetReducedDamage(damage);

        // Listeners hear the reduced amount even when the object is already at zero health and the
        // hit is then ignored.
        onGetDamage(damage);

        if (!IsHitable)
        {
            return;
        }

        Health.CurrentValue -= damage;

        if (Health.CurrentValue > 0)
            return;
        IsHitable = false;
        // The hp-bar event is raised only on the killing hit, with the remaining percentage and
        // the object type name.
        if(updateHpBar!=null)
             updateHpBar(Health.Percents, objectType.ToString());

        Destroy();

    }

    public float ReduceDamage(float damage, GameItems.DamageType damageType)
    {
        return damageType == objectType ? damage: damage / ReduceCoof; 
    }


    public virtual bool Destroy()
    {
        // The static destroy callback is shared by every EnvironmentObject, so subscribers cannot
        // tell which instance was destroyed.
        if (destroy != null)
            destroy();
        MySingleton.Instance.googleAnalytics.SendEvent("System", "Destroy " + gameObject.name, "Objects Destroy");
        SmartPool.Instance.Despawn(gameObject);
        return false;
    }
}
