/*
 * Sends each UI action to the event aggregator twice: first as (action, value), then as the joined
 * name with an empty value. For example, ReportUIEvent("Shop") sends ("OpenMenu", "Shop") and then
 * ("OpenMenuShop", "").
 */
using UnityEngine;
using Zenject;

namespace Core.QuestSystem
{
    public class QuestUIReporter : MonoBehaviour
    {
        [Inject] private EventAggregator _aggregator;

        public void ReportEvent(string action, string value)
        {
            _aggregator.ReportEvent(action, value);
            _aggregator.ReportEvent(action + value, string.Empty);
        }

        public void ReportUIEvent(string value)
        {
            ReportEvent("OpenMenu", value);
        }
    }
}
