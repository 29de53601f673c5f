// Stand-in for the DevToDev analytics SDK (service not present): each event is written to the log and kept in RecordedEvents; nothing leaves the machine.
using System.Collections.Generic;
using System.Linq;

namespace DevToDev
{
    public enum AccrualType { Earned, Purchased }

    public class CustomEventParams
    {
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void AddParam(string key, string value) { Values[key] = value; }
        public void AddParam(string key, int value) { Values[key] = value; }
        public void AddParam(string key, long value) { Values[key] = value; }
        public void AddParam(string key, float value) { Values[key] = value; }
        public void AddParam(string key, double value) { Values[key] = value; }

        public override string ToString()
        {
            return "{" + string.Join(", ", Values.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }

    public static class Analytics
    {
        /// <summary>Every event sent, as "Name {params}", oldest first (tests read it).</summary>
        public static readonly List<string> RecordedEvents = new List<string>();

        static void Record(string text)
        {
            lock (RecordedEvents) RecordedEvents.Add(text);
            UnityEngine.Debug.Log("[DevToDev] " + text);
        }

        public static void CustomEvent(string eventName) { Record(eventName); }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Record(eventName + " " + (eventParams == null ? "{}" : eventParams.ToString()));
        }

        public static void LevelUp(int level, Dictionary<string, int> resources)
        {
            Record("LevelUp " + level + " {" + string.Join(", ", (resources ?? new Dictionary<string, int>()).Select(p => p.Key + "=" + p.Value)) + "}");
        }

        public static void CurrencyAccrual(int amount, string currencyName, AccrualType accrualType)
        {
            Record("CurrencyAccrual " + amount + " " + currencyName + " " + accrualType);
        }

        public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency)
        {
            Record("InAppPurchase " + purchaseId + " " + purchaseType + " x" + purchaseAmount + " " + purchasePrice + " " + purchaseCurrency);
        }
    }
}
