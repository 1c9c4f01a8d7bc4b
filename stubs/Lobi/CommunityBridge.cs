// Stand-in for the Lobi SDK's CommunityBridge: no Lobi community app here, so nothing opens.
namespace Lobi
{
    public static class CommunityBridge
    {
        public static void officialCommunityHandler() { }
    }
}
