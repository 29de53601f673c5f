using System;
using System.Collections;
using GameEvents;
using GameItems;
using GALMEZA.Patterns;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Fishing
{
    /// <summary>
    /// One fishing round per cast (EventManager.onStartFishing, raised by PlayerAttack). After a
    /// random wait a fish bites; the player has tapTime seconds to Tap (hook it) and then
    /// swipeTime seconds to Swipe (pull it out). A caught fish goes to the inventory, a lost one
    /// costs the hook that was cast; either way EventManager.OnFinishFishing reports the result.
    /// Until the first catch of a save the round is the fishing tutorial: there are no time
    /// limits, and the tutorial events drive the tap and swipe hints.
    /// </summary>
    public class FishingSystem : Singleton<FishingSystem>
    {
        private const string TUTORIAL_DONE_KEY = "FISHING_TUTORIAL_DONE";

        public static event Action OnTutorialWaitTap;
        public static event Action OnTutorialCompleteTap;
        public static event Action OnTutorialCompleteSwipe;

        [SerializeField]
        private float minBiteTime = 2f;
        [SerializeField]
        private float maxBiteTime = 6f;
        [SerializeField]
        private float tapTime = 2f;
        [SerializeField]
        private float swipeTime = 2f;

        private enum Stage { None, Waiting, Bite, Hooked, Caught }

        private Stage _stage;
        private IEnumerator _round;
        private bool _tutorialDone;

        public bool IsFishTutorualActive
        {
            get { return !_tutorialDone; }
        }

        void OnEnable()
        {
            EventManager.Instance.onStartFishing += StartRound;
            SaveController.onLoad += OnLoadHandler;
            SaveController.onSaveID += OnSaveHandler;
        }

        void OnDisable()
        {
            EventManager.Instance.onStartFishing -= StartRound;
            SaveController.onLoad -= OnLoadHandler;
            SaveController.onSaveID -= OnSaveHandler;
        }

        /// <summary>
        /// A cast while a round is running is ignored.
        /// </summary>
        private void StartRound()
        {
            if (_round != null)
            {
                return;
            }
            _round = Round();
            StartCoroutine(_round);
        }

        private IEnumerator Round()
        {
            _stage = Stage.Waiting;
            yield return new WaitForSeconds(Random.Range(minBiteTime, maxBiteTime));

            _stage = Stage.Bite;
            if (OnTutorialWaitTap != null)
            {
                OnTutorialWaitTap();
            }
            float timeLeft = tapTime;
            while (_stage == Stage.Bite && (IsFishTutorualActive || timeLeft > 0))
            {
                timeLeft -= Time.deltaTime;
                yield return null;
            }
            timeLeft = swipeTime;
            while (_stage == Stage.Hooked && (IsFishTutorualActive || timeLeft > 0))
            {
                timeLeft -= Time.deltaTime;
                yield return null;
            }
            Finish(_stage == Stage.Caught);
        }

        /// <summary>
        /// Hooks a biting fish; any other time it does nothing.
        /// </summary>
        public void Tap()
        {
            if (_stage != Stage.Bite)
            {
                return;
            }
            _stage = Stage.Hooked;
            if (OnTutorialCompleteTap != null)
            {
                OnTutorialCompleteTap();
            }
        }

        /// <summary>
        /// Pulls out a hooked fish; any other time it does nothing.
        /// </summary>
        public void Swipe()
        {
            if (_stage != Stage.Hooked)
            {
                return;
            }
            _stage = Stage.Caught;
            if (OnTutorialCompleteSwipe != null)
            {
                OnTutorialCompleteSwipe();
            }
        }

        private void Finish(bool success)
        {
            _stage = Stage.None;
            _round = null;
            if (success)
            {
                int fishID = BalanceManager.NameToId(AllItems.Fish.ToString());
                InventoryDB.inventoryDB.AddItem(fishID, 1);
                ItemsLogManager.instance.AddLog(fishID, 1);
                _tutorialDone = true;
            }
            else
            {
                if (PlayerAttack.instance != null)
                {
                    InventoryDB.inventoryDB.RemoveItem(PlayerAttack.instance.CurrentSupplyID, 1);
                }
                ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.HookLosed);
            }
            EventManager.Instance.OnFinishFishing(success);
        }

        private void OnLoadHandler()
        {
            _tutorialDone = SaveController.GetKey<bool>(TUTORIAL_DONE_KEY, MySingleton.saveID);
        }

        private void OnSaveHandler(int saveID)
        {
            SaveController.instance.WriteKey(TUTORIAL_DONE_KEY, _tutorialDone, saveID);
        }
    }
}
