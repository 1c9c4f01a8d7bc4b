// Stand-in for the Party Track install-tracking plug-in: nothing is tracked here.
public static class Partytrack
{
    public static void start(int appId, string appKey) { }
}
