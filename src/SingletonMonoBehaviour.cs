/****************************************
*           Singleton Mono              *
*****************************************/
using UnityEngine;

	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : Component
	{
		/// <summary>Attempt to access an object by this parameter ONLY if you definitely need.</summary>
		public static T Instance
		{
			get
			{
				// Statics exist per T. Once an instance has been destroyed, no new one is created,
				// and the stale reference is returned; Unity's == treats it as null.
				if (_instance == null && !_isDestroyed)
				{
                    GameObject gameObject = new GameObject("~" + typeof(T).Name);
                    // AddComponent runs Awake at once, which assigns the same component to
                    // _instance.
                    _instance = gameObject.AddComponent<T>();
                }
				return _instance;
			}
		}
		
		/// <summary>Returns True if the Instance exists, False otherwise.</summary>
		public static bool HasInstance { get { return _instance != null; }}
		
		private static T _instance;
		
		private static bool _isDestroyed;

		/// <summary> Awake is called when the script instance is being loaded.<br />
		/// To override the mechanism override  protected virtual void OnAwake()</summary>
		public virtual void Awake()
		{
            // A second instance removes only its component, not its GameObject, and skips OnAwake.
            if (_instance != null && _instance != this)
            {
                Destroy(this);
                return;
            }
            _instance = this as T;
			DontDestroyOnLoad(gameObject);
			OnAwake();
		}
		
		protected void OnDestroy()
		{
			// Also runs for duplicates destroyed in Awake, so they set the shared flag too.
			_isDestroyed = true;
			OnReleaseResource();
		}

		/// <summary>If you want, put your code. Nothing requered</summary>
		protected virtual void OnAwake(){}
		
		/// <summary>Note: method can't be called in Singleton OnApplicationQuit() method</summary>
		protected virtual void OnReleaseResource(){}
	}
