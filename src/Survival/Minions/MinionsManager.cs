/*
 * Keeps one flag per Creeps value in a bit set, loads it from and saves it to cloud storage under
 * keyName, and shows a pooled slot for each creep type. UpdateSlots clears the slots and requests
 * the saved bytes. OnGetData turns those bytes into the bit set and rebuilds the slots. AddCreep
 * sets a flag, rebuilds the slots and saves the packed bytes. Every rebuild despawns the slots
 * tracked in items before spawning new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SA.Common.Pattern;
using GameEvents;

namespace Survival.Minions
{
    public class MinionsManager : GALMEZA.Patterns.Singleton<MinionsManager>
    {
        public const string keyName = "MinionsSave";

        [SerializeField]
        private GameObject minionSlotPrefab;
        [SerializeField]
        private Transform slotsRoot;
        [SerializeField]
        private GameObject[] minionsPrefabs;

        /// <summary>
        /// Starts with one cleared bit per Creeps name until saved data replaces it.
        /// </summary>
        private BitArray bits = new BitArray(Enum.GetNames(typeof(Creeps)).Length);
        private List<GameObject> items = new List<GameObject>();

        void Start()
        {
            items.Clear();
            Debug.Log("Minions start");
            DespawnSlots();
        }

        public void UpdateSlots()
        {
            MySingleton.Instance.googleAnalytics.SendEvent("Interface", "petPanel open", "Pets", 1);
            if (items.Count == 0)
                Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(Localization.GetTip("Wait data load."));
            DespawnSlots();
            Debug.Log("LoadData");
            SingletonMonoBehaviour<CloudServicesManager>.Instance.LoadData(keyName, OnGetData);
        }

        void DespawnSlots()
        {
            Debug.Log("DespawnSlots");
            foreach (GameObject go in items)
            {
                SmartPool.Instance.Despawn(go);
            }
            items.Clear();
        }

        void SpawnCreeps()
        {
            DespawnSlots();
            if (bits.Length == 0)
            {
                // Replaces an empty set with 32 cleared bits, built from the four zero bytes of an
                // int.
                bits = new BitArray(BitConverter.GetBytes(0));
            }

            Debug.Log("BitArray");
            for (int i = 0; i < Enum.GetNames(typeof(Creeps)).Length; i++)
            {
                Debug.Log(i);
                GameObject go = SmartPool.Instance.Spawn(minionSlotPrefab, slotsRoot, Vector3.one);
                // Slot i gets creep value i, the prefab at the same index and bit i, so
                // minionsPrefabs must follow the enum order.
                go.GetComponent<CreepSlot>().Init((Creeps)i, minionsPrefabs[i], bits[i]);
                Debug.Log(go);
                items.Add(go);
            }
        }

        void OnGetData(GP_SpanshotLoadResult _result)
        {
            if (_result.IsFailed)
            {
                Debug.Log("GP !IsConnected");
                Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(Localization.GetTip("Connection Lost."));
                return;
            }
            if (items.Count == 0)
            {
                Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(Localization.GetTip("Data loaded."));
            }
            // If the load did not succeed, SetBits keeps the current bits and the slots are
            // rebuilt from them.
            SetBits(_result);
            SpawnCreeps();
        }

        public void AddCreep(Creeps creep, bool state = true)
        {
            bits.Set((int)creep, true);
            // One spare byte is always added: 10 bits need 2 bytes, and 16 bits give 3 bytes whose
            // last byte stays zero.
            byte[] targetArray = new byte[bits.Length / 8 + 1];
            bits.CopyTo(targetArray, 0);
            SpawnCreeps();
            SingletonMonoBehaviour<CloudServicesManager>.Instance.SaveData(keyName, targetArray);
        }

        public void DismissCurrentPetEvent()
        {
            EventManager.Instance.OnDismissPet();
        }

        void SetBits(GP_SpanshotLoadResult _result)
        {
            if (!_result.IsSucceeded)
            {
                Debug.Log("Bytes result empty");
                Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(Localization.GetTip("Data load failed."));
                return;
            }
            // Each byte gives 8 bits, lowest bit first, so 2 saved bytes load as 16 flags.
            bits = new BitArray(_result.Snapshot.bytes);
            Debug.Log("Bits Length " + bits.Length);
        }
    }
}
