using UnityEngine;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
// Classes for Data and configurations for quest system
namespace Core.QuestSystem
{
    namespace Data
    {
        using Core.QuestSystem.Configuration;
        /// <summary>
        /// Reads both configs synchronously from Resources text assets and calls the callback
        /// before returning.
        /// </summary>
        public class DummyDataService : IDataService
        {
            string _resPath = string.Empty;
            string _questGiversPath = string.Empty;
            /// <summary>
            /// The list must hold at least two paths: index 0 is the quest configs and index 1 is
            /// the quest givers.
            /// </summary>
            public DummyDataService(List<string> resourcesPath)
            {
               _resPath = resourcesPath[0];
               _questGiversPath = resourcesPath[1];
            }

            /// <summary>
            /// Парсинг файла конфига квестов 
            /// </summary>
            public void Load(out System.Collections.ObjectModel.ReadOnlyCollection<QuestConfig> configurationList,out System.Collections.ObjectModel.ReadOnlyCollection<QuestGiverConfig>  questGivers, Action completeCallback)
            {
                // Загрузить текст из файла конфигурации

                var configAsset = Resources.Load<TextAsset>(_resPath);

                // A missing asset leaves configAsset null and the .text access throws, so the
                // callback is never reached.
                List<QuestConfig> config = JsonConvert.DeserializeObject<List<QuestConfig>>(configAsset.text);

                configurationList = new System.Collections.ObjectModel.ReadOnlyCollection<QuestConfig>(config);

                configAsset = Resources.Load<TextAsset>(_questGiversPath);
                // Reuses configAsset for the second file, so the quest config must be parsed
                // before this point.
                List<QuestGiverConfig> config1 = JsonConvert.DeserializeObject<List<QuestGiverConfig>>(configAsset.text);

                questGivers = new System.Collections.ObjectModel.ReadOnlyCollection<QuestGiverConfig>(config1);

                // The callback fires only after both out parameters are assigned, so listeners see
                // both collections filled.
                if(completeCallback != null)
                     completeCallback();
            }

        }
    }
}
