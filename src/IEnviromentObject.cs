/*
 * Damageable world object that takes hits with a type, sender and hit data, reports whether it can
 * be hit, and returns a bool from Destroy.
 */
using UnityEngine;

internal interface IEnviromentObject
{
    bool Destroy();

    void GetDamage(float damage, GameItems.DamageType damageType, Transform sender, Vector3 hitPoint, Collider hitCollider);

    bool IsHitable { get; }
}
