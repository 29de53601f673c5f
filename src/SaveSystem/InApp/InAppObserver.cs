/*
 * Tracks shop items flagged as single purchase as snapshot records and keeps them in two places
 * under one key: JSON in PlayerPrefs and ASCII bytes in the cloud service. The constructor loads
 * the local copy, then asks the cloud for its copy, and a successful cloud load replaces the list.
 * Each shop-buy event for a tracked item marks it purchased and rewrites both stores with the full
 * list. RestorePurchases gives back the shop contents of recorded items missing from the
 * inventory. Dispose removes the event subscription.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GameEvents;
using static BalanceManager;
using GameItems;
using UnityEngine;
using SmartLocalization;
using System.Linq;

namespace SaveSystem.InApp
{
    /// <summary>
    /// Observer for inapp tracking.
    /// </summary>
    public sealed class InAppObserver : IDisposable
    {
        public InAppObserver()
        {
            // The local load runs first so the list is usable even if the cloud load fails or
            // never returns.
            LoadLocal();

            LoadCloud();

            EventManager.Instance.onShopItemBuy += OnShopItemBuyHandler;
        }

        private void OnShopItemBuyHandler(int itemID)
        {
            AddPurchase(itemID);
        }

        private void OnCloudLoadCallback(GP_SpanshotLoadResult result)
        {
            // On failure or a parse error the list loaded from PlayerPrefs is kept, and parse
            // errors are only logged.
            if (result.IsSucceeded)
            {
                try
                {
                    InAppSnapshotStorage data = InAppSnapshotStorage.FromBytes(result.Snapshot.bytes);
                    _snapshots = new List<InAppSnapshot>(data.Snapshots);
                }
                catch (Exception e)
                {
                    Debug.Log("InAppObserver failed in OnCloudLoadCallback: " + e);
                }
            }
        }

        public bool IsPurchased(int itemID)
        {
            InAppSnapshot snapshot = _snapshots.Find(item => item.InAppItemID == itemID);

            return snapshot.IsPurchased;
        }

        public void AddPurchase(int itemID)
        {
            // Items missing from ShopBalance or not flagged as single purchase are ignored, and
            // nothing is saved for them.
            if (!IsTracked(itemID))
                return;

            int index = _snapshots.FindIndex(rec => rec.InAppItemID == itemID);

            if (index >= 0)
            {
                InAppSnapshot snapshot = _snapshots[index];
                snapshot.IsPurchased = true;
            }
            else
            {
                InAppSnapshot snapshot = new InAppSnapshot();
                snapshot.InAppItemID = itemID;
                snapshot.IsPurchased = true;
                _snapshots.Add(snapshot);
            }

            SaveLocal();

            SaveCloud();
        }

        public void RestorePurchases()
        {
            foreach (InAppSnapshot snapshot in _snapshots)
            {
                // An item counts as held only when its inventory row has a count above zero, so a
                // row with count 0 is restored again.
                if (IsInInventory(snapshot.InAppItemID))
                    continue;

                var item = ShopBalance.Find(rec => rec.Id == snapshot.InAppItemID);

                if (item != null)
                {
                    // The shop entry's files are turned into items and added to the inventory with
                    // ItemSource.Null.
                    Item[] items = BalanceManager.ToItems(item.files);
                    InventoryDB.inventoryDB.AddItems<InventoryDB_Record>(items, ItemSource.Null);
                }
            }

            Debug.Log("in-game store purchases restored; cnt:" + _snapshots.Count);
        }

        private const string KEY_NAME = "inAppObserverData";

        private bool IsTracked(int itemID)
        {
            var res = ShopBalance.Find(rec => rec.Id == itemID);

            return res != null && res.IsSinglePurchase;
        }

        private bool IsInInventory(int itemID)
        {
            var InventoryTable = InventoryDB.inventoryDB.GetTable<InventoryDB_Record>();
            var res = InventoryTable.Find(a => a.id == itemID && a.count > 0);
            return res != null ? true : false;
        }

        private void LoadLocal()
        {
            // PlayerPrefs returns an empty string for a missing key, which leads to an empty list.
            string data = PlayerPrefs.GetString(KEY_NAME);

            if (!string.IsNullOrEmpty(data))
            {
                InAppSnapshotStorage serializable = InAppSnapshotStorage.FromJson(data);
                _snapshots = new List<InAppSnapshot>(serializable.Snapshots);
            }
            else
            {
                _snapshots = new List<InAppSnapshot>();
            }
        }

        private void LoadCloud()
        {
            try
            {
                CloudServicesManager.Instance.LoadData(KEY_NAME, OnCloudLoadCallback);
            }
            catch (Exception e)
            {
                Debug.Log("InAppObserver failed : " + e);
            }
        }

        private void SaveLocal()
        {
            InAppSnapshotStorage serializable = new InAppSnapshotStorage();
            // Each save writes the whole list, not only the changed record.
            serializable.Snapshots = _snapshots.ToArray();

            var data = serializable.ToJson();

            Debug.LogFormat("<color=green>{0}</color>", data);

            PlayerPrefs.SetString(KEY_NAME, data);
        }

        private void SaveCloud()
        {
            InAppSnapshotStorage serializable = new InAppSnapshotStorage();
            serializable.Snapshots = _snapshots.ToArray();

            CloudServicesManager.Instance.SaveData(KEY_NAME, serializable.ToBytes());
        }

        /// <summary>
        /// Without this call EventManager keeps a reference to the handler and it keeps firing
        /// after disposal.
        /// </summary>
        public void Dispose()
        {
            EventManager.Instance.onShopItemBuy -= OnShopItemBuyHandler;
        }

        private List<InAppSnapshot> _snapshots = new List<InAppSnapshot>();
    }

    /// <summary>
    /// Data structure storing all purchases data
    /// </summary>
    [Serializable]
    public struct InAppSnapshotStorage
    {
        /// <summary>
        /// JsonUtility cannot serialize a bare array at the top level, so the array is wrapped in
        /// this field.
        /// </summary>
        public InAppSnapshot[] Snapshots;

        public string ToJson()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }

        public byte[] ToBytes()
        {
            string json = ToJson();
            // ASCII replaces any non-ASCII character with '?'. FromBytes decodes with the same
            // encoding.
            byte[] bytes = ASCIIEncoding.ASCII.GetBytes(json);

            return bytes;
        }

        public static InAppSnapshotStorage FromBytes(byte[] bytes)
        {
            string json = ASCIIEncoding.ASCII.GetString(bytes);           
            return FromJson(json);
        }

        public static InAppSnapshotStorage FromJson(string json)
        {
            InAppSnapshotStorage data = UnityEngine.JsonUtility.FromJson<InAppSnapshotStorage>(json);
            return data;
        }
        
    }
}
