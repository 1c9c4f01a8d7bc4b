// Stand-in for the Tapjoy Unity plug-in's Tapjoy class (TapjoyUnity): no service here, so the
// user settings and tracking calls go nowhere and no currency or video event ever comes.
using System;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;
        public static event Action<string, int> OnAwardCurrencyResponse;
        public static event Action<string> OnAwardCurrencyResponseFailure;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;
        public static event Action<string, int> OnEarnedCurrency;
        public static event Action OnVideoStart;
        public static event Action<string> OnVideoError;
        public static event Action OnVideoComplete;

        public static void SetAppDataVersion(string version) { }

        public static void SetUserID(string userId) { }

        public static void SetUserLevel(int level) { }

        public static void SetUserFriendCount(int count) { }

        public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId) { }

        public static void TrackEvent(string category, string name, long value) { }

        public static void SetUserCohortVariable(int variableIndex, string value) { }

        public static void ShowDefaultEarnedCurrencyAlert() { }
    }
}
