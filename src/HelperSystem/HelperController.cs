/*
 * Drives in-game hint and tutorial messages. Each frame it walks an ordered list of conditions,
 * and the first one that is not yet shown and reports itself available is paired by message ID
 * with an action. That message is recorded as shown, together with any linked messages, announced
 * through OnCompleteCondition, and then executed. The record of shown messages is a dictionary
 * keyed by the message enum's integer value; it is restored from and written to save slots through
 * SaveController events, and it keeps each message from firing again until it is removed. Message
 * configuration is read once content bundles finish loading, and the UI lives in an additively
 * loaded scene whose controller is looked up after that scene loads.
 */
using GameItems;
using GALMEZA.Patterns;
using static GALMEZA.Patterns.Base;
using Fishing;
using HelperSystem.Actions.Fishing;
using HelperSystem.Containers;
using HelperSystem.Analytic;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HelperSystem
{
    public sealed class HelperController : SingletonMonoBehaviour<HelperController>
    {
        #region Constants
        /// <summary>
        /// Appended to Application.persistentDataPath or Application.streamingAssetsPath in
        /// LoadConfig, so the leading slash supplies the path separator.
        /// </summary>
        private const string CONFIG_FILE_NAME = "/helperConfig.xml";
        /// <summary>
        /// Resources path without an extension, used by Resources.Load as the last fallback when
        /// neither config file yields entries.
        /// </summary>
        private const string CONFIG_RESOURCE_PATH = "Configurations/helperConfig";

        private const string CONFIG_PROGRESS_FILE_NAME = "/helperProgress.xml";
        #endregion

        #region Scene / Prefs keys
        /// <summary>
        /// Additive scene holding the helper UI; OnActiveSceneChanged loads it whenever it is not
        /// already loaded.
        /// </summary>
        private const string HELPER_SCENE_NAME = "Message Helper";
        /// <summary>
        /// Passed to every condition and compared against the active scene for the fishing reset in
        /// OnActiveSceneChanged.
        /// </summary>
        private const string GAME_SCENE_NAME = "GameScene";

        /// <summary>
        /// PlayerPrefs key for the enabled flag; a missing key reads as 1, so the helper starts
        /// enabled.
        /// </summary>
        private const string HELPER_STATE = "helper_state";

        /// <summary>
        /// Save key under which the list of shown messages is stored as XML for each save slot.
        /// </summary>
        private const string LOCAL_HELPER_PROGRESS = "helperLocalProgress";
        #endregion

        #region Fields
        /// <summary>
        /// Kept in the order built by SetConditions; Update scans it front to back, so an earlier
        /// entry wins when several are available in the same frame.
        /// </summary>
        private List<AbstractHelperCondition> _conditions;

        /// <summary>
        /// Matched to conditions by message ID with List.Find, so the order of this list does not
        /// matter; the first action with a given ID is the one used.
        /// </summary>
        private List<AbstractHelperAction> _actions;

        /// <summary>
        /// Message types already triggered, keyed by the enum's integer value; the values are what
        /// OnSaveHandler serializes. It is created here so IsComplete and Update work before any
        /// save is loaded.
        /// </summary>
        private Dictionary<int, HelperMessageType> _showedMessages = new Dictionary<int, HelperMessageType>();

        /// <summary>
        /// Filled by LoadConfig and read through GetConfiguration; it stays null until
        /// configuration has loaded.
        /// </summary>
        private Dictionary<int, Data.HelperMessageData> _messageData;

        /// <summary>
        /// Assigned only after the helper scene has loaded; null before that.
        /// </summary>
        private GameUI.Helper.HelperUIController _uiController;

        /// <summary>
        /// Scratch slots reused by Update each frame; the Find lambda reads _tempCondition, so it
        /// must be assigned before the search runs.
        /// </summary>
        private AbstractHelperCondition _tempCondition;
        private AbstractHelperAction _tempAction;
        #endregion

        #region Events
        /// <summary>
        /// Raised from Update with the message type just before that message's action is executed.
        /// </summary>
        public event Action<HelperMessageType> OnCompleteCondition;
        /// <summary>
        /// RaiseOnCompleteAction is handed to every action as a callback, so actions raise this
        /// event themselves when they finish.
        /// </summary>
        public event Action<HelperMessageType> OnCompleteAction;
        /// <summary>
        /// Raised at the end of OnLoadHandler, after shown messages have been restored from the
        /// save.
        /// </summary>
        public event Action OnSetupConfig;
        #endregion

        #region Open properties
        /// <summary>
        /// Saving in prefs
        /// </summary>
        /// <value><c>true</c> if this instance is helper enabled; otherwise, <c>false</c>.</value>
        public bool IsHelperEnabled
        {
            // Read from PlayerPrefs on every access rather than cached, so Update sees a change on
            // the next frame.
            get { return PlayerPrefs.GetInt(HELPER_STATE, 1) == 1; }
            // Only 0 or 1 is ever stored.
            private set { PlayerPrefs.SetInt(HELPER_STATE, value == false ? 0 : 1); }
        }

        /// <summary>
        /// Created in InitializeHelper, so it is null until content bundles have loaded. Clean is
        /// called on it when the helper state changes, the tutorial is reset, a save is loaded or
        /// the config is loaded.
        /// </summary>
        public HelperEventListener EventListener
        {
            get;
            private set;
        }

        public bool IsShowing
        {
            get
            {
                // Before the helper scene's controller is found nothing can be on screen, so this
                // reports not showing and lets Update proceed.
                if (_uiController == null)
                {
                    return false;
                }

                return _uiController.IsShowing;
            }
        }

        public GameUI.Helper.HelperUIController UIController
        {
            get { return _uiController;}
        }

        /// <summary>
        /// Created alongside EventListener in InitializeHelper.
        /// </summary>
        public HelperAnalyticListener AnalyticListener
        {
            get;
            private set;
        }
        #endregion

        #region Unity methods
        /// <summary>
        /// Runs when ContentManager reports that bundles have loaded. EventListener must exist
        /// before LoadConfig, which calls Clean on it. Actions and conditions are built last, and
        /// Update returns early until both lists exist.
        /// </summary>
        private void InitializeHelper()
        {
            EventListener = new HelperEventListener();
            AnalyticListener = new HelperAnalyticListener();

            LoadConfig();

            SetActions();
            SetConditions();
        }

        /// <summary>
        /// Each subscription is paired with a removal in OnDisable, so a disabled instance receives
        /// no scene, bundle or save callbacks.
        /// </summary>
        private void OnEnable()
        {
            SceneManager.activeSceneChanged += OnActiveSceneChanged;

            ContentManager.OnBundlesLoaded += InitializeHelper;

            SaveController.onLoad += OnLoadHandler;
            SaveController.onSaveID += OnSaveHandler;
        }

        private void OnDisable()
        {
            SceneManager.activeSceneChanged -= OnActiveSceneChanged;

            ContentManager.OnBundlesLoaded -= InitializeHelper;

            SaveController.onLoad -= OnLoadHandler;
            SaveController.onSaveID -= OnSaveHandler;
        }

        /// <summary>
        /// Rebuilds the shown set from the current save slot. It replaces the dictionary rather
        /// than merging, so entries from a previously loaded slot are dropped. It calls Clean on
        /// EventListener, which must already have been created.
        /// </summary>
        private void OnLoadHandler()
        {
            string tutorialData = SaveController.GetKey<string>(LOCAL_HELPER_PROGRESS, MySingleton.saveID);
            _showedMessages = new Dictionary<int, HelperMessageType>();
            EventListener.Clean();

            // An empty or missing save value leaves the set empty apart from the tutorial phases
            // added below.
            if (string.IsNullOrEmpty(tutorialData) == false)
            {
                List<HelperMessageType> messages = XmlSerial.GetObjectFromXML<List<HelperMessageType>>(tutorialData);

                foreach (var message in messages)
                {
                    // Skips repeated entries in the saved list, because Dictionary.Add throws on a
                    // key that is already present.
                    if (IsComplete(message) == false)
                    {
                        _showedMessages.Add((int)message, message);
                    }
                }
            }

            // Every loaded save ends with all four tutorial phases marked as shown, so the
            // tutorial does not replay after a load. For example, a save holding only RunButton
            // yields RunButton plus TutorialPhase1 to TutorialPhase4.
            if (IsTutorialComplete() == false)
            {
                CompleteTutorial();
            }

            RaiseOnSetupConfig();
        }

        /// <summary>
        /// Writes the shown set as an XML list of message types to the slot whose id the save event
        /// supplies.
        /// </summary>
        private void OnSaveHandler(int id)
        {
            if (_showedMessages == null)
            {
                return;
            }

            // Only the values are written; on load the keys are rebuilt from each value's integer
            // cast.
            List<HelperMessageType> messages = new List<HelperMessageType>(_showedMessages.Values);
            string serializedValue = XmlSerial.GetXML(messages);

            SaveController.instance.WriteKey<string>(LOCAL_HELPER_PROGRESS, serializedValue, id);
        }

        /// <summary>
        /// Runs on every active-scene change, so the helper scene is loaded again if a scene switch
        /// has unloaded it.
        /// </summary>
        private void OnActiveSceneChanged(Scene oldScene, Scene newScene)
        {
            Scene scene = SceneManager.GetSceneByName(HELPER_SCENE_NAME);

            if (scene.isLoaded == false)
            {
                LoadHelperScene();
            }

            // Entering the game scene while the fishing tutorial is active forgets the two fishing
            // messages, which lets their conditions fire again. Removing a key that is not present
            // does nothing.
            if (SceneManager.GetActiveScene().name == GAME_SCENE_NAME && PlayerStats.instance != null
                && FishingSystem.Instance.IsFishTutorualActive)
            {
                _showedMessages.Remove((int)HelperMessageType.FishingTap);
                _showedMessages.Remove((int)HelperMessageType.FishingSwipe);
            }
        }

        /// <summary>
        /// Starts at most one new message per frame. The first check lets tutorial messages keep
        /// firing while the helper is disabled; the disabled flag stops everything only after all
        /// four phases are done.
        /// </summary>
        private void Update()
        {
            if (IsTutorialComplete() && IsHelperEnabled==false)
            {
                return;
            }

            // No new message starts while one is on screen.
            if (IsShowing)
            {
                return;
            }

            if (_conditions == null || _actions == null)
            {
                return;
            }

            // When the shown set has as many entries as there are conditions, the scan is skipped.
            if (_showedMessages.Count == _conditions.Count)
            {
                return;
            }

            for (int i = 0; i < _conditions.Count; i++)
            {
                _tempCondition = _conditions[i];

                // Messages that are already shown are skipped before IsAvailable is asked.
                if (IsComplete(_tempCondition.GetHelperMessageID()) == true)
                {
                    continue;
                }

                if (_tempCondition.IsAvailable() == true)
                {
                    // A condition with no action of the same ID is passed over, and the scan moves
                    // on to the next condition.
                    _tempAction = _actions.Find(act => act.GetHelperMessageID() == _tempCondition.GetHelperMessageID());

                    if (_tempAction != null)
                    {
                        // The message is recorded before Execute, so its condition cannot trigger
                        // again on a later frame even while the action is still running. Linked
                        // messages are marked as well, so their own conditions are skipped
                        // afterwards.
                        _showedMessages.Add((int)_tempCondition.GetHelperMessageID(), _tempCondition.GetHelperMessageID());

                        CheckLinkedMessages(_tempCondition.GetHelperMessageID());

                        // Listeners hear about the condition before the action runs.
                        RaiseOnCompleteCondition(_tempCondition.GetHelperMessageID());
                        _tempAction.Execute();

                        // Stops after the first triggered message, so only one starts per frame.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after all Update calls in the frame, and is skipped until InitializeHelper has
        /// created the listener.
        /// </summary>
        private void LateUpdate()
        {
            if (EventListener != null)
            {
                EventListener.UpdateLoop();
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Checks membership only: a message counts as complete once it has triggered, whether or
        /// not its action has finished.
        /// </summary>
        public bool IsComplete(HelperMessageType messageType)
        {
            return _showedMessages.ContainsKey((int)messageType);
        }

        /// <summary>
        /// Setting the current value again does nothing; a real change also clears the event
        /// listener.
        /// </summary>
        public void SetHelperState(bool isEnabled)
        {
            if (IsHelperEnabled == isEnabled)
            {
                return;
            }

            IsHelperEnabled = isEnabled;
            EventListener.Clean();
        }

        /// <summary>
        /// Forgets every shown message, tutorial phases included, so every condition can trigger
        /// again; nothing is written until the next save event.
        /// </summary>
        public void CleanTutorial()
        {
            _showedMessages = new Dictionary<int, HelperMessageType>();
            EventListener.Clean();
        }

        /// <summary>
        /// True only when all four tutorial phases are in the shown set.
        /// </summary>
        public bool IsTutorialComplete()
        {
            return
                IsComplete(HelperMessageType.TutorialPhase1) &&
                IsComplete(HelperMessageType.TutorialPhase2) &&
                IsComplete(HelperMessageType.TutorialPhase3) &&
                IsComplete(HelperMessageType.TutorialPhase4);
        }

        /// <summary>
        /// Uses the indexer rather than Add, so phases that are already present do not throw.
        /// </summary>
        private void CompleteTutorial()
        {
            _showedMessages[(int)HelperMessageType.TutorialPhase1] = HelperMessageType.TutorialPhase1;
            _showedMessages[(int)HelperMessageType.TutorialPhase2] = HelperMessageType.TutorialPhase2;
            _showedMessages[(int)HelperMessageType.TutorialPhase3] = HelperMessageType.TutorialPhase3;

            _showedMessages[(int)HelperMessageType.TutorialPhase4] = HelperMessageType.TutorialPhase4;
        }

        /// <summary>
        /// Marks each message linked to the triggered one as shown, so that message's own condition
        /// is skipped later. Entries already present are left alone to keep Add from throwing, and
        /// a null result means there are no links.
        /// </summary>
        private void CheckLinkedMessages(HelperMessageType message)
        {
            List<HelperMessageType> linkedMessage = HelperLinkedMessages.GetLinkedMessages(message);

            if (linkedMessage != null)
            {
                foreach (var doubledMessage in linkedMessage)
                {
                    if (IsComplete(doubledMessage) == false)
                    {
                        _showedMessages.Add((int)doubledMessage, doubledMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Lets a single message trigger again; removing one that is not in the set has no effect.
        /// </summary>
        public void RemoveFromShown(HelperMessageType message)
        {
            _showedMessages.Remove((int)message);
        }
        #endregion

        #region UI
        /// <summary>
        /// The ContextMenu attribute lets this load be run by hand from the Inspector.
        /// </summary>
        [ContextMenu("Load scene")]
        private void LoadHelperScene()
        {
            Debug.Log("HELPER::SCENE LOADED");
            SceneManager.LoadScene(HELPER_SCENE_NAME, LoadSceneMode.Additive);
            // The handler filters by scene name and removes itself, so it acts once, for the
            // helper scene only.
            SceneManager.sceneLoaded += OnSceneLoadedHandler;
        }

        /// <summary>
        /// Ignores other scenes, unsubscribes, then looks up the UI controller and hides any
        /// message so the helper starts with nothing on screen.
        /// </summary>
        private void OnSceneLoadedHandler(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != HELPER_SCENE_NAME)
            {
                return;
            }

            SceneManager.sceneLoaded -= OnSceneLoadedHandler;

            _uiController = FindObjectOfType<GameUI.Helper.HelperUIController>();
            _uiController.HideMessage();
        }
        #endregion

        #region Setters & Getters
        /// <summary>
        /// Tries three sources in order, moving on only when the previous one gave no entries: a
        /// file in persistent data, then one in streaming assets, then the Resources text asset.
        /// Entries are added to _messageData keyed by message ID; Dictionary.Add throws if the same
        /// ID appears twice in the data.
        /// </summary>
        private void LoadConfig()
        {
            string expectedFilePath = Application.persistentDataPath + CONFIG_FILE_NAME;

            var data = new List<Data.HelperMessageData>();

            // Needs EventListener, which InitializeHelper creates just before calling this method.
            EventListener.Clean();

            if (File.Exists(expectedFilePath))
            {
                data = XmlSerial.ReadXml<List<Data.HelperMessageData>>(expectedFilePath);
            }
            if (data.IsNullOrEmpty())
            {
                expectedFilePath = Application.streamingAssetsPath + CONFIG_FILE_NAME;

                if (File.Exists(expectedFilePath))
                {
                    data = XmlSerial.ReadXml<List<Data.HelperMessageData>>(expectedFilePath);
                }
            }

            if (data.IsNullOrEmpty())
            {
                TextAsset content = Resources.Load<TextAsset>(CONFIG_RESOURCE_PATH);

                if (content != null)
                {
                    data = XmlSerial.GetObjectFromXML<List<Data.HelperMessageData>>(content.text);
                }
            }

            if (_messageData == null)
            {
                _messageData = new Dictionary<int, Data.HelperMessageData>();
            }

            foreach (var messageData in data)
            {
                _messageData.Add((int)messageData.GetHelperMessageID(), messageData);
            }

            expectedFilePath = Application.persistentDataPath + CONFIG_PROGRESS_FILE_NAME;

            Debug.Log("HELPER::DATA LOADED CNT:" + _messageData.Count);
        }

        /// <summary>
        /// Returns null when there is no configuration entry for the type, so callers must handle
        /// that case.
        /// </summary>
        public Data.HelperMessageData GetConfiguration(HelperMessageType messageType)
        {
            Data.HelperMessageData data = null;

            _messageData.TryGetValue((int)messageType, out data);

            return data;
        }

        /// <summary>
        /// The null checks here and in the two methods below skip the call when nothing is
        /// subscribed.
        /// </summary>
        private void RaiseOnCompleteCondition(HelperMessageType messageType)
        {
            if (OnCompleteCondition != null)
            {
                OnCompleteCondition(messageType);
            }
        }
        private void RaiseOnCompleteAction(HelperMessageType messageType)
        {
            if (OnCompleteAction != null)
            {
                OnCompleteAction(messageType);
            }
        }

        private void RaiseOnSetupConfig()
        {
            if (OnSetupConfig != null)
            {
                OnSetupConfig();
            }
        }

        /// <summary>
        /// The order of this list is the priority order that Update uses. Most entries pair a
        /// message type with the game scene and an event type of the same name; among the calls
        /// with a final bool, only TutorialPhase4 passes false.
        /// </summary>
        private void SetConditions()
        {
            _conditions = new List<AbstractHelperCondition>();

            _conditions.Add(new Conditions.ConditionTutorialPhase1());
            _conditions.Add(new Conditions.ConditionTutorialPhase2());
            _conditions.Add(new Conditions.ConditionTutorialPhase3());

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.TutorialPhase4, GAME_SCENE_NAME,
                HelperEventType.TutorialPhase4, false));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.RunButton, GAME_SCENE_NAME,
                HelperEventType.Run, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.CrouchButton, GAME_SCENE_NAME,
                HelperEventType.Crouch, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.OpenInventory, GAME_SCENE_NAME,
                HelperEventType.OpenInventory, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.OpenStore, GAME_SCENE_NAME,
                HelperEventType.OpenStore, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.BedPicked, GAME_SCENE_NAME,
                HelperEventType.BedPicked, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.WallPicked, GAME_SCENE_NAME,
                HelperEventType.WallPicked, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.RoofPicked, GAME_SCENE_NAME,
                HelperEventType.RoofPicked, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.PlayerLevelUp, GAME_SCENE_NAME,
                HelperEventType.PlayerLevelUp, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.StatsLowHealth, GAME_SCENE_NAME,
                HelperEventType.StatsLowHealth, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.StatsCriticalHealth, GAME_SCENE_NAME,
                HelperEventType.StatsCriticalHealth, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.StatsLowFood, GAME_SCENE_NAME,
                HelperEventType.StatsLowFood, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.StatsCriticalFood, GAME_SCENE_NAME,
                HelperEventType.StatsCriticalFood, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.StatsLowMadness, GAME_SCENE_NAME,
                HelperEventType.StatsLowMadness, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.StatsCriticalMadness, GAME_SCENE_NAME,
                HelperEventType.StatsCriticalMadness, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.StatsLowWater, GAME_SCENE_NAME,
                HelperEventType.StatsLowWater, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.StatsCriticalWater, GAME_SCENE_NAME,
                HelperEventType.StatsCriticalWater, true));

            // This listens for the same OpenInventory event as the OpenInventory condition above.
            // If both are available in the same frame, the earlier OpenInventory entry wins and
            // this one has to wait at least one frame.
            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.RupertLookAtStats, GAME_SCENE_NAME,
                HelperEventType.OpenInventory, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.ThirstCreateBucket, GAME_SCENE_NAME,
                HelperEventType.ThirstCreateBucket, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.ThirstPickWater, GAME_SCENE_NAME,
                HelperEventType.ThirstPickWater, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.InventoryOpenConstructions, GAME_SCENE_NAME,
                HelperEventType.InventoryOpenConstructions, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.InventoryOpenEat, GAME_SCENE_NAME,
                HelperEventType.InventoryOpenEat, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.InventoryOpenWeapons, GAME_SCENE_NAME,
                HelperEventType.InventoryOpenWeapons, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.WorkbenchEatPlaced, GAME_SCENE_NAME,
                HelperEventType.WorkbenchEatPlaced, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.WorkbenchSmithyPlaced, GAME_SCENE_NAME,
                HelperEventType.WorkbenchSmithyPlaced, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.WorkbenchStonePlaced, GAME_SCENE_NAME,
                HelperEventType.WorkbenchStonePlaced, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.WorkbenchWoodPlaced, GAME_SCENE_NAME,
                HelperEventType.WorkbenchWoodPlaced, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.DetectResource, GAME_SCENE_NAME,
                HelperEventType.DetectResource, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.DetectAnimal, GAME_SCENE_NAME,
                HelperEventType.DetectAnimal, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.EquipBow, GAME_SCENE_NAME,
                HelperEventType.EqupBow, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.EquipFishingRod, GAME_SCENE_NAME,
                HelperEventType.EquipFishingRod, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.FishingTap, GAME_SCENE_NAME,
                HelperEventType.FishingTap, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.FishingSwipe, GAME_SCENE_NAME,
                HelperEventType.FishingSwipe, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.PetHealthLess50, GAME_SCENE_NAME,
                HelperEventType.PetHealthLess50, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.PetHealthLess0, GAME_SCENE_NAME,
                HelperEventType.PetHealthLess0, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.PetFirstTame, GAME_SCENE_NAME,
                HelperEventType.PetFirstTame, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.PetLost, GAME_SCENE_NAME,
                HelperEventType.PetLost, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.PetHungerLess100, GAME_SCENE_NAME,
                HelperEventType.PetHungerLess100, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.PetHungerLess50, GAME_SCENE_NAME,
                HelperEventType.PetHungerLess50, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.SelectBrokenTameRod, GAME_SCENE_NAME,
                HelperEventType.SelectBrokenTameRod, true));

            _conditions.Add(new Conditions.ConditionNoInterface(HelperMessageType.PetHungerLess70part0, GAME_SCENE_NAME,
                HelperEventType.PetHungerLess70part0, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.PetHungerLess70part1, GAME_SCENE_NAME,
                HelperEventType.PetHungerLess70part1, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.PetHungerLess70part2, GAME_SCENE_NAME,
                HelperEventType.PetHungerLess70part2, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.CraftItemSelected, GAME_SCENE_NAME,
                HelperEventType.CraftItemSelected, true));

            // Takes only the scene name, so its message ID comes from the class itself.
            _conditions.Add(new Conditions.ConditionPlayerHasItemToEquip(GAME_SCENE_NAME));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.Autosave, GAME_SCENE_NAME, HelperEventType.Autosave, true));

            // AxeBreak0 is gated by a craftability check on MakeshiftStoneAxe rather than by an
            // event alone; AxeBreak1 to AxeBreak3 below use event conditions.
            _conditions.Add(new Conditions.ConditionCanCraftItem(HelperMessageType.AxeBreak0, GAME_SCENE_NAME, 
                AllItems.MakeshiftStoneAxe, HelperEventType.AxeBreak0, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.AxeBreak1, GAME_SCENE_NAME, HelperEventType.AxeBreak1, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.AxeBreak2, GAME_SCENE_NAME, HelperEventType.AxeBreak2, true));

            _conditions.Add(new Conditions.ConditionBasic(HelperMessageType.AxeBreak3, GAME_SCENE_NAME, HelperEventType.AxeBreak3, true));
        }

        /// <summary>
        /// Every action receives RaiseOnCompleteAction so it can raise OnCompleteAction for its own
        /// type. Update pairs actions with conditions through Find by message ID, so the order of
        /// this list does not matter.
        /// </summary>
        private void SetActions()
        {
            _actions = new List<AbstractHelperAction>();

            _actions.Add(new Actions.ActionTutorialPhase1(RaiseOnCompleteAction));
            _actions.Add(new Actions.ActionTutorialPhase2(RaiseOnCompleteAction));
            _actions.Add(new Actions.ActionTutorialPhase3(RaiseOnCompleteAction));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction,HelperMessageType.TutorialPhase4,false));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.RunButton));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.CrouchButton));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.OpenStore));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.OpenInventory));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.BedPicked));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.RoofPicked));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.WallPicked));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.PlayerLevelUp));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsCriticalHealth));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowHealth));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowFood));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsCriticalFood));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowMadness));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsCriticalMadness));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowWater));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsCriticalWater));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.RupertLookAtStats));


            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.ThirstCreateBucket));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.ThirstPickWater));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpenEat));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpenWeapons));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpenConstructions));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchEatPlaced));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchSmithyPlaced));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchStonePlaced));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchWoodPlaced));


            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.DetectResource));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.DetectAnimal));


            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.EquipBow));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.EquipFishingRod));

            _actions.Add(new ActionFishingTap(RaiseOnCompleteAction));
            _actions.Add(new ActionFishingSwipe(RaiseOnCompleteAction));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.PetHealthLess0));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.PetHealthLess50));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.PetFirstTame));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.PetLost));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.PetHungerLess50));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.PetHungerLess100));

            // Unlike ActionBasic, this action is also given an event type, here the one with the
            // same name as its message.
            _actions.Add(new Actions.ActionContinuous(RaiseOnCompleteAction,
                HelperMessageType.SelectBrokenTameRod, HelperEventType.SelectBrokenTameRod));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.Autosave));

            // These three, TutorialPhase4 and the axe sequence pass false as a last argument,
            // while the other ActionBasic entries leave it out.
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.PetHungerLess70part0, false));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.PetHungerLess70part1, false));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.PetHungerLess70part2, false));

            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.AxeBreak0,false));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.AxeBreak1, false));
            // AxeBreak2 uses an action tied to MakeshiftStoneAxe, the same item the AxeBreak0
            // condition checks.
            _actions.Add(new Actions.ActionSelectCraftItem(RaiseOnCompleteAction,AllItems.MakeshiftStoneAxe
                ,HelperMessageType.AxeBreak2, false));
            _actions.Add(new Actions.ActionBasic(RaiseOnCompleteAction, HelperMessageType.AxeBreak3, false));
        }
        #endregion
    }
}
