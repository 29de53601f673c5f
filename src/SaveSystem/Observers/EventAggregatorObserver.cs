/*
 * Saves and restores an EventAggregator's received-events map as Newtonsoft JSON under key "EAGGR"
 * in SaveController's per-save storage. The constructor loads right away. Later load events from
 * the base class deserialize the map and push it back, and save events take a fresh snapshot of
 * the aggregator.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SaveSystem.Observers
{
    public class EventAggregatorObserver : AbstractObserver
    {
        private EventAggregator _eventAggregator;
        private EventAggregatorSnapshot _snapshot;

        public EventAggregatorObserver(EventAggregator aggr)
        {
            _eventAggregator = aggr;       
            OnLoadHandler();
        }

        protected override string SAVE_KEY => "EAGGR";

        protected override void OnLoadHandler()
        {
            // In a new game nothing is read, so the aggregator keeps its current events.
            if (MySingleton.isNewGame)
                return;

            string snapshotData = SaveController.GetKey<string>(SAVE_KEY, MySingleton.saveID);

            // A missing or empty key leaves both the snapshot and the aggregator unchanged.
            if (String.IsNullOrEmpty(snapshotData))
                return;

            _snapshot = JsonConvert.DeserializeObject<EventAggregatorSnapshot>(snapshotData);
            ApplySnapshot();
        }

        protected override void OnSaveHandler(int saveID)
        {
            // A new snapshot is built on every save, so it always reflects the aggregator at save
            // time.
            _snapshot = new EventAggregatorSnapshot(_eventAggregator);
            SaveController.instance.WriteKey(SAVE_KEY, _snapshot.GetData(), saveID);
        }

        protected override void ApplySnapshot()
        {
           _eventAggregator.SetRecievedEvents(_snapshot.RecievedEvents);
        }
    }

    public class EventAggregatorSnapshot : AbstractSnapshot
    {
        public Dictionary<string, string> RecievedEvents;

        /// <summary>
        /// Newtonsoft uses this constructor and then fills RecievedEvents from the JSON.
        /// </summary>
        [JsonConstructor]
        public EventAggregatorSnapshot()
        {

        }

        public EventAggregatorSnapshot(EventAggregator aggr)
        {
            RecievedEvents = aggr.GetRecievedEvents();
        }

        public override string GetData()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
