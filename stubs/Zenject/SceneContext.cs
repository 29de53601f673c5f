// Stand-in for Zenject's SceneContext (library not present): runs its installers and injects its scene's MonoBehaviours.
//
// Usage (host/ or a test, inside a scene's setup): add a SceneContext to a GameObject, add the installer components and
// put them in Installers. When the scene's sceneLoaded is raised (or at Awake when Installers is already filled, or when
// Run() is called) the context makes a DiContainer (binding itself, the container and the SceneContext), runs each
// installer's InstallBindings with its Container set, injects every MonoBehaviour of its scene (roots and children,
// inactive too), then creates the NonLazy bindings. Run() again injects scene objects added since. The container's
// parent is the latest other installed SceneContext of a loaded scene (so the additive QuestPanel scene resolves the
// game scene's QuestGameManager). A context opened while another one is installing (a scene loaded from an installer)
// runs right after it. On destroy the container's IDisposable bindings are disposed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public class SceneContext : MonoBehaviour
    {
        private static readonly List<SceneContext> _contexts = new List<SceneContext>();
        private static readonly List<SceneContext> _waiting = new List<SceneContext>();
        private static SceneContext _installing;

        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        private void Awake()
        {
            _contexts.RemoveAll(c => c == null);
            _contexts.Add(this);
            SceneManager.sceneLoaded += OnSceneLoaded;
            if (Installers.Count > 0)
                Run();
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (this != null && scene == gameObject.scene)
                Run();
        }

        public void Run()
        {
            if (_installing != null)
            {
                if (_installing != this && !_waiting.Contains(this))
                    _waiting.Add(this);
                return;
            }
            if (Container != null)
            {
                InjectScene();
                return;
            }
            var parent = _contexts.LastOrDefault(c => c != this && c != null && c.Container != null
                && c.gameObject.scene.isLoaded && c.gameObject.scene != gameObject.scene);
            Container = new DiContainer(parent == null ? null : parent.Container) { ContextObject = gameObject };
            Container.Bind<SceneContext>().FromInstance(this);
            _installing = this;
            try
            {
                foreach (var installer in Installers)
                {
                    Container.Inject(installer);
                    installer.InstallBindings();
                }
                InjectScene();
                Container.ResolveNonLazy();
            }
            finally
            {
                _installing = null;
            }
            var waiting = _waiting.ToList();
            _waiting.Clear();
            foreach (var context in waiting)
                if (context != null)
                    context.Run();
        }

        private void InjectScene()
        {
            var behaviours = gameObject.scene.GetRootGameObjects()
                .SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(true)).ToList();
            foreach (var behaviour in behaviours)
            {
                if (behaviour == null || Container.WasInjected(behaviour))
                    continue;
                try
                {
                    Container.Inject(behaviour);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            _contexts.Remove(this);
            _waiting.Remove(this);
            if (Container != null)
                Container.DisposeAll();
        }
    }
}
