// Stand-in for the Party Track install-tracking plug-in: nothing is tracked here.
public static class Partytrack
{
    public static void start(int appId, string appKey) { }

    public static void setConfigure(string key, string value) { }

    public static void sendEvent(int eventId) { }

    public static void sendPayment(string itemName, int itemNum, string currency, double price) { }
}
