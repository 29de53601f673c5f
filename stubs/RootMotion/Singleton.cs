// Stand-in for FinalIK's RootMotion.Singleton<T> (plug-in not present): the component's instance is kept on Awake.
namespace RootMotion
{
    public abstract class Singleton<T> : UnityEngine.MonoBehaviour where T : Singleton<T>
    {
        public static T instance { get; private set; }

        protected virtual void Awake()
        {
            if (instance != null && instance != this)
                UnityEngine.Debug.LogError("Singleton<" + typeof(T).Name + "> already has an instance.");
            else
                instance = (T)this;
        }
    }
}
