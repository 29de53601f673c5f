/*
 * Binds a memory pool of QuestUIView objects, served through QuestUIController.Pool. Ten instances
 * are created up front from the prototype prefab.
 */
using UnityEngine;

using Zenject;
using GameUI.Quest;

namespace Zenject
{
    public class QuestUIInstaller : MonoInstaller<QuestUIInstaller>
    {
        [SerializeField]
        private GameObject _questViewPrototype;

        public override void InstallBindings()
        {
            Container.BindMemoryPool<QuestUIView, QuestUIController.Pool>().
                WithInitialSize(10).
                FromComponentInNewPrefab(_questViewPrototype);
        }
    }
}
