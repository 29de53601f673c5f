// Stand-in for Zenject's MonoInstaller (library not present): a component whose InstallBindings a SceneContext runs
// with Container set to the context's container.
namespace Zenject
{
    public abstract class MonoInstaller : UnityEngine.MonoBehaviour
    {
        [Inject]
        protected DiContainer Container;

        public virtual void InstallBindings() { }
    }

    public abstract class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }
}
