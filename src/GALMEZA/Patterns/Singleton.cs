/*
 * Three generic bases that give each closed type T one shared static instance. Instance returns
 * the cached reference, or else searches for an existing object of type T, and failing that
 * creates one: a new GameObject named after the type for the two MonoBehaviour bases, or
 * CreateInstance for ScriptableSingleton. HasInstance and IsDestroyed only inspect the cache and
 * never create anything. Singleton<T> also claims the cache in Awake, while Portable<T> fills it
 * only through Instance and returns null once its quitting flag is set.
 */
using UnityEngine;

namespace GALMEZA.Patterns
{
	/// <summary>
	/// Be aware this will not prevent a non singleton constructor
	///   such as `T myT = new T();`
	/// To prevent that, add `protected T () {}` to your singleton class.
	/// 
	/// As a note, this is made as lazy instantiated for safety as that it must be
	/// called from correct thread.
	/// </summary>

	public abstract class Portable<T> : MonoBehaviour where T : MonoBehaviour
	{
		/// <summary>
		/// Static fields in a generic class are separate for each T, so every subclass has its own
		/// cache and flag.
		/// </summary>
		private static T _instance;

		[System.Obsolete("instance is deprectaed, plase use Instance instaed")]
		public static T instance
		{
			get
			{
				return Instance;
			}
		}
		
		public static T Instance
		{
			get
			{
				// After OnDestroy or OnApplicationQuit sets the flag, Instance returns null
				// instead of creating a new object, and nothing shown clears the flag again.
				if (applicationIsQuitting)
				{
					return null;
				}

				if (_instance == null)
				{
					_instance = FindObjectOfType(typeof(T)) as T;
					if (_instance == null)
					{
						_instance = new GameObject().AddComponent<T>();

						_instance.gameObject.name = _instance.GetType().Name;
					}
				}
				return _instance;
			}
		}

		public static bool HasInstance
		{
			get { return !IsDestroyed; }
		}

		public static bool IsDestroyed
		{
			get { return _instance == null; }
		}

        protected virtual void OnDestroy()
        {
            // Destroying any Portable<T> of this T, not only at quit, sets the flag, so later
            // Instance reads return null.
            _instance = null;
            applicationIsQuitting = true;
        }

        protected virtual void OnApplicationQuit()
        {
            _instance = null;
            applicationIsQuitting = true;
        }

        #region Private Implementation

        private static bool applicationIsQuitting = false;

        #endregion
    }


    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        [System.Obsolete("instance is deprectaed, plase use Instance instaed")]
        public static T instance
        {
            get
            {
                return Instance;
            }
        }
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Searches the loaded scene objects only when the cache is empty; the created
                    // fallback is named after its type.
                    _instance = FindObjectOfType(typeof(T)) as T;
                    
                    if (_instance == null)
                    {
                        _instance = new GameObject().AddComponent<T>();

                        _instance.gameObject.name = _instance.GetType().Name;
                    }
                }
                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return !IsDestroyed; }
        }

        public static bool IsDestroyed
        {
            get { return _instance == null; }
        }

        /// <summary>
        /// Any component of type T that wakes registers itself, so the last one to wake becomes
        /// Instance. Subclasses that override Awake have to call base.Awake to keep this.
        /// </summary>
        public virtual void Awake()
        {
            _instance = this as T;
        }

        protected virtual void OnDestroy()
        {
            // The next Instance read after this searches again or builds a new object.
            _instance = null;
            applicationIsQuitting = true;
        }

        protected virtual void OnApplicationQuit()
        {
            _instance = null;
            applicationIsQuitting = true;
        }

        #region Private Implementation

        private static bool applicationIsQuitting = false;

        #endregion
    }



    public abstract class ScriptableSingleton<T> : ScriptableObject where T : ScriptableObject
    {

        private static T _instance;

        [System.Obsolete("instance is deprectaed, plase use Instance instaed")]
        public static T instance
        {
            get
            {
                return Instance;
            }
        }
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Finds an already loaded asset of type T before falling back to
                    // CreateInstance, which makes an in-memory object that is not saved as an
                    // asset.
                    _instance = FindObjectOfType(typeof(T)) as T;
                }

                if (_instance == null)
                {
                    _instance = CreateInstance<T>();
                }

                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return !IsDestroyed; }
        }

        public static bool IsDestroyed
        {
            get { return _instance == null; }
        }

        protected virtual void OnDestroy()
        {
            // Runs when the ScriptableObject is destroyed or unloaded, so the next access looks up
            // or creates a fresh instance.
            _instance = null;
            applicationIsQuitting = true;
        }

        #region Private Implementation

        private static bool applicationIsQuitting = false;

        #endregion
    }
}
