// Stand-in for Stan's Assets' Google Analytics client (service not present): hits are written to the log and kept in RecordedHits; nothing leaves the machine.
using System.Collections.Generic;

namespace SA.Analytics.Google
{
    public class Manager
    {
        static Manager _client;

        public static Manager Client { get { return _client ?? (_client = new Manager()); } }

        /// <summary>Every hit sent, oldest first (tests read it).</summary>
        public readonly List<string> RecordedHits = new List<string>();

        public void SendTransactionHit(string transactionId, string affiliation, string revenue, float tax, float shipping, float extra)
        {
            string text = "Transaction " + transactionId + " " + affiliation + " revenue " + revenue;
            lock (RecordedHits) RecordedHits.Add(text);
            UnityEngine.Debug.Log("[GoogleAnalytics] " + text);
        }
    }
}
