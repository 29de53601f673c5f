using UnityEngine;
using System.Collections.Generic;
using System;
using Core.QuestSystem.Rewards;

namespace Core.QuestSystem
{
    namespace Configuration
    {
        // класс конфига квеста 
        [Serializable] 
        public class QuestConfig
        {
            // Идентификатор квеста, для уникального нахождения в базе квестов
            public int ID;
            //Список условий выполнения квеста
            public List<QuestCondition> Conditions;

            //Параметр содержащий данные о повтори квеста или нет.
            public bool IsRepeatable;

            //Список наград
            public List<RewardItem> Rewards = new List<RewardItem>();

            //Пары - ключ/значение для передачи дополнительных данных.
            public Dictionary<string, string> AdditionalData = new Dictionary<string, string> { { "key", "value" } };

            //Лист ключей локализации для названия и описания квеста
            public Dictionary<string, string> LocalizationKeys = new Dictionary<string, string> { { "Title", "NAME" } };


        }

        /// <summary>
        /// Links a quest ID to named trigger flags.
        /// </summary>
        [Serializable]
        public class QuestGiverConfig
        {
            public int QuestID;
            public Dictionary<string, bool> Triggers;
        }

        /// <summary>
        /// Observers read their settings from AdditionalData, such as "Count", "Level", "Name" and
        /// "Category", and write their progress there too.
        /// </summary>
        [Serializable]
        //Класс, определяющий условия выполнения квеста.
        public class QuestCondition
        {
            //Действие которое нужно вопролнить игроку
            public ActionType QuestAction;

            //ID объекта
            public List<int> ObjectIDs;

            public Dictionary<string, string> AdditionalData;

            /// <summary>
            /// Returns an empty string when no "progress" key is set; a null AdditionalData throws.
            /// </summary>
            public virtual string GetProgress()
            {
                string value = string.Empty;

                if (AdditionalData.ContainsKey("progress"))
                    value = AdditionalData["progress"];

                return value;
            }

            /// <summary>
            /// Sprite name for displaying in slot -reward or condition
            /// </summary>
            public virtual string GetSpriteName()
            {
                // An empty result means no sprite name is set; a null AdditionalData throws here
                // as well.
                string value = string.Empty;

                if (AdditionalData.ContainsKey("SpriteName"))
                    value = AdditionalData["SpriteName"];

                return value;
            }
        }
    }
}
