/*
 * Editor helpers reached from this component's context menu in the Unity inspector. Two of them
 * build a sample quest config and a sample quest-giver config and log each as indented JSON. Three
 * fire test events through the injected signals, one loads a test scene additively, and one
 * applies the rewards of every Complete quest held by the injected QuestGameManager.
 */
using Core.QuestSystem.Configuration;
using Core.QuestSystem.Data;
using Core.QuestSystem.QuestGivers;
using Core.QuestSystem.Rewards;
using Newtonsoft.Json;
using SmartLocalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Core.QuestSystem
{
    public class QUEST_UTIL : MonoBehaviour
    {
        [Inject] private EventAggregatorSignal _signal;

        [Inject] private PlayerSignal _playerSignal;

        [Inject] private QuestGameManager _qGameManager;

        [ContextMenu("load scene add")]
        private void LoadSc()
        {
            // Additive mode keeps the scenes already loaded instead of replacing them.
            SceneManager.LoadScene("questTest", LoadSceneMode.Additive);
        }

        [ContextMenu("Generate quest config")]
        public void GenerateQuestConfig()
        {
            CoinsReward reward = new CoinsReward(10);
            ExpReward expReward = new ExpReward(10);


            // The sample condition is to eat object ID 13, with a "Count" of "3" kept as a string
            // in AdditionalData like every other extra value.
            QuestCondition cond = new QuestCondition();
            cond.AdditionalData = new System.Collections.Generic.Dictionary<string, string>() {{"Count", "3"}};
            cond.ObjectIDs = new System.Collections.Generic.List<int>() {13};
            cond.QuestAction = ActionType.Eat;

            QuestConfig quest = new QuestConfig();
            quest.IsRepeatable = false;
            quest.Rewards = new System.Collections.Generic.List<RewardItem>();
            quest.Rewards.Add(reward);
            quest.Rewards.Add(expReward);

            quest.Conditions = new System.Collections.Generic.List<QuestCondition>();
            quest.Conditions.Add(cond);

            // Enums are written by name, for example QuestAction as "Eat", and no type names are
            // added, so the JSON does not record which RewardItem subclass each reward is.
            var serializationSetting = new JsonSerializerSettings()
            {
                Converters = {new Newtonsoft.Json.Converters.StringEnumConverter()},
                TypeNameHandling = TypeNameHandling.None
            };
            var list = new System.Collections.Generic.List<Core.QuestSystem.Configuration.QuestConfig>()
            {
                quest
            };

            Debug.Log(JsonConvert.SerializeObject(list, Formatting.Indented, serializationSetting));
        }

        [ContextMenu("Generate quest givers config")]
        public void GenerateQuestGivers()
        {
            System.Collections.Generic.List<QuestGiverConfig> givers = new System.Collections.Generic.List<QuestGiverConfig>();

            // A giver for quest 0 whose single trigger, "newTrigger", is expected to be true.
            QuestGiverConfig g = new QuestGiverConfig()
            {
                QuestID = 0,
                Triggers = new System.Collections.Generic.Dictionary<string, bool>()
                {
                    {"newTrigger", true}
                }
            };
            givers.Add(g);

            var serializationSetting = new JsonSerializerSettings()
            {
                Converters = {new Newtonsoft.Json.Converters.StringEnumConverter()},
                TypeNameHandling = TypeNameHandling.None
            };

            Debug.Log(JsonConvert.SerializeObject(givers, Formatting.Indented, serializationSetting));
        }

        [ContextMenu("push test event")]
        private void PushGetLevelEvent()
        {
            // Fires "GetLevel3" on the event aggregator signal, separate from the player signal
            // that the observers listen to.
            _signal.Fire("GetLevel3");
        }

        [ContextMenu("Push eat id:9 item event")]
        private void PushEatEvent()
        {
            // Player signals carry an action and a string value; the ID goes as text, and
            // observers such as TameQuestObserver parse it back with int.Parse.
            _playerSignal.Fire("Eat", "9");
        }

        [ContextMenu("Push place id:34 item event")]
        private void PushPlaceEvent()
        {
            _playerSignal.Fire("PlaceItem", 34.ToString());
        }

        [ContextMenu("apply rewards")]
        private void ApplyRewards()
        {
            // Only Complete quests get rewards; ApplyReward then sets RewardApplied, so a second
            // run skips them. A reward may add the next quest, so a copy is iterated.
            foreach (var activeQuest in _qGameManager.ActiveQuests.ToArray())
            {
                if (activeQuest.State == QuestState.Complete)
                    _qGameManager.ApplyReward(activeQuest);
            }
        }
    }
}
