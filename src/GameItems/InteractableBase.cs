/*
 * Gives an interactable a default that does nothing: it cannot be interacted with, has no icon
 * path and takes zero interact time, so subclasses must override these members to take part.
 * SpawnIcon loads the prefab at path from Resources, spawns it through the pool one unit above the
 * object and parents it. DespawnIcon returns the icon to the pool and resets the cached renderer.
 */
using RootMotion;

using UnityEngine;

namespace GameItems
{
	public class InteractableBase : MonoBehaviour, IInteractable
	{
		private Renderer _render;

		public virtual bool DontDestroyOnUse
		{
			get
			{
				return false;
			}
		}

		public virtual bool canInteract
		{
			get
			{
				return false;
			}
		}

		public virtual GameObject icon
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public Renderer render
		{
			get
			{
				// Looks up the Renderer once per icon and caches it; icon must be non-null by
				// then.
				return _render ?? (_render = icon.GetComponent<Renderer>());
			}
		}

		public virtual string path
		{
			get
			{
				return null;
			}
		}

		public virtual float interactTime
		{
			get
			{
				return 0f;
			}
		}

		public virtual void SpawnIcon()
		{
			// Does nothing when there is no path or an icon already exists, so repeated calls
			// spawn at most one icon.
			if (path == null || icon != null)
			{
				return;
			}
			icon = SmartPool.Instance.Spawn(Resources.Load(path) as GameObject, transform.position + Vector3.up, Quaternion.identity);
			icon.transform.SetParent(transform);
		}

		public virtual void DespawnIcon()
		{
			if (icon == null)
			{
				return;
			}
			SmartPool.Instance.Despawn(icon);
			icon = null;
			// Clearing the cache makes the next render read the Renderer of whatever icon is
			// spawned next.
			_render = null;
		}

		public virtual void Use()
		{
		}
	}
}
