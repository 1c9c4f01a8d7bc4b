// Stand-in for the Tapjoy Unity plug-in's TJActionRequest (purchase/reward request of a placement).
namespace TapjoyUnity
{
    public class TJActionRequest
    {
        public void Completed() { }
    }
}
