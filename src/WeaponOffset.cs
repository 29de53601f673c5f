/*
 * Shifts the chosen player limb's IK goal by weaponOffset while enabled and removes the same
 * offset when disabled.
 */
using UnityEngine;
using System;
using GameItems;

public class WeaponOffset : MonoBehaviour
{
	[SerializeField]
	private Vector3 weaponOffset;

	/// <summary>
	/// The 0-1 range limits limb to index 0 or 1.
	/// </summary>
	[SerializeField, Range(0f, 1f)]
	private int limb = 0;

	void OnEnable()
	{		
		PlayerAnimator.instance.limbs[limb].goalTargetTrans.localPosition += weaponOffset;
	}

	void OnDisable()
	{
        Debug.Log("ASDOHJASOJBDHASPODASOJUBDASPO:DNJ");
        PlayerAnimator.instance.limbs[limb].goalTargetTrans.localPosition -= weaponOffset;
    }
}
