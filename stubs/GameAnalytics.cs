// Stand-in for the GameAnalytics SDK (an analytics service): it logs each event.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    public static class GameAnalytics
    {
        /// <summary>
        /// Only logs here; the real SDK queues the event and sends it to the service.
        /// </summary>
        public static void NewDesignEvent(string _eventName) => Debug.Log("analytics: " + _eventName);

        public static void NewProgressionEvent(GAProgressionStatus _status, string _progression) =>
            Debug.Log("analytics: " + _status + " " + _progression);

        public static void NewBusinessEvent(string _currency, int _amount, string _itemType, string _itemId, string _cartType) =>
            Debug.Log($"analytics: business {_currency} {_amount} {_itemType} {_itemId} {_cartType}");
    }
}
