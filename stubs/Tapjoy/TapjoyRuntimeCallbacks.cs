// Stand-in for the Tapjoy Unity plug-in's TapjoyRuntimeCallbacks (base of the game's callbacks sample).
namespace TapjoyUnity
{
    public class TapjoyRuntimeCallbacks
    {
        public virtual string GetFyberUserId()
        {
            return string.Empty;
        }
    }
}
