/*
 * Component that receives an IDataService by injection and at once loads quest and quest-giver
 * configurations into its public collections. It raises OnConfigsLoaded when the service reports
 * completion.
 */
using UnityEngine;
using Zenject;
using System;
using Core.QuestSystem.Configuration;
using System.Collections.ObjectModel;

namespace Core.QuestSystem
{
    namespace Data{
        public class QuestDataController : MonoBehaviour
        {
            private IDataService _dataService;

            public event Action OnConfigsLoaded;

            public ReadOnlyCollection<QuestConfig> Configuration;
            public ReadOnlyCollection<QuestGiverConfig> QuestGivers;

            [Inject]
            private void Construct(IDataService service)
            {
                _dataService = service;

                // Loading runs during injection. With a service that calls back before returning,
                // as DummyDataService does, OnConfigsLoaded fires before any later subscriber
                // attaches.
                Load();
            }

            public void Load()
            {
                // Both fields are passed as out, so the service sets them.
                if (_dataService != null)
                    _dataService.Load(out Configuration, out QuestGivers , RaiseOnConfigsLoaded);
            }

            private void RaiseOnConfigsLoaded()
            {
                if (OnConfigsLoaded != null)
                    OnConfigsLoaded();
            }
        }
    }
}
