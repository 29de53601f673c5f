/*
 * Applies damage to any EnvironmentObject that enters the trap's trigger collider, found on the
 * collider itself or on one of its parents. The trap type only selects a branch of a switch.
 */
using System;
using GameItems;
using GALMEZA.Patterns;
using UnityEngine;

public class Trap : MonoBehaviour
{
    [SerializeField] private bool isActive;
    [SerializeField] private TrapTypes _trapType;
    [SerializeField] private float _actionRange = 5;
    [SerializeField] private float damage = 5;
    [SerializeField] private float deltaSpeed = 5;
    [SerializeField] private float restTime = 60;

    private enum TrapTypes {trap,thorns,snare}

    private void OnTriggerEnter(Collider _collider)
    {
        var eobj = _collider.GetComponent<EnvironmentObject>() ?? _collider.GetComponentInParent<EnvironmentObject>();
        if (eobj == null) return;
        DoAction(eobj);
    }

    private void DoAction(EnvironmentObject eobj)
    {
        // The cast truncates the float damage, so 5.7 deals 5.
        eobj.GetDamage((int)damage);
        switch (_trapType)
        {
            case TrapTypes.trap:
                break;
            case TrapTypes.thorns:
                break;
            case TrapTypes.snare:
                break;
            default:
                // Reached only for a _trapType outside the three declared values.
                throw new ArgumentOutOfRangeException();
        }
    }
}
