/*
 * Fire toggle that registers its transform in the day-time fire list while lit and switches the
 * light and the optional fire object.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleGameFire : MonoBehaviour
{
	[SerializeField]
	private GameObject fireObject;
	[SerializeField]
	private GameObject light;

	private bool fire;
	public bool IsFire
	{
		get
		{
			// Reports lit only while the object is also active in the hierarchy. Disabling the
			// object unregisters it.
			return this.gameObject.activeInHierarchy & fire;
		}
		set
		{
			if(value)
			{
				DayTime.Instance.SimplGameFires.Add(transform);
			}
			else
			{
				DayTime.Instance.SimplGameFires.Remove(transform);
			}
			fire = value;
			light.SetActive(value);
			if(fireObject)
			{
				fireObject.SetActive(value);
			}
        }
	}

	void OnDisable()
	{
		IsFire = false;
	}
}
