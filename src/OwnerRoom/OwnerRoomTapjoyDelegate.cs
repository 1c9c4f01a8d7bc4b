/*
 * Bridges Tapjoy placement events to OwnerRoomManager. Init stores the manager, and dismissing
 * placement content calls EndTapjoyContents to refresh items.
 */
using TapjoyUnity;

namespace OwnerRoom
{
    public class OwnerRoomTapjoyDelegate : AdvertiseTapjoy.AdvertiseTapjoySceneDelegate
    {
        private OwnerRoomManager _manager;

        /**
         * 初期化
         */
        public void Init(OwnerRoomManager manager)
        {
            _manager = manager;
        }

        /**
         * 広告コンテンツが閉じられた
         */
        public override void HandlePlacementContentDismiss(TJPlacement placement)
        {
            // Init must run first, or _manager is null here. InitScene calls Init right after
            // creating this delegate.
            _manager.EndTapjoyContents();
        }
    }
}
