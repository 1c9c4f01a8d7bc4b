/*
 * Passes the dismissal of Tapjoy placement content to the TitleManager2 given to Init, which then
 * refreshes item data from the server.
 */
using UnityEngine;
using TapjoyUnity;

namespace Title{
	public class TitleTapjoyDelegate : AdvertiseTapjoy.AdvertiseTapjoySceneDelegate {

		private TitleManager2 _manager;

		public void Init(TitleManager2 manager) {
			_manager = manager;
		}

		/// <summary>
		/// YouBouタップジョイコンテンツ閉じた時の処置
		/// </summary>
		override public void HandlePlacementContentDismiss(TJPlacement placement)
		{
			_manager.EndTapjoyContents();
		}
	}
}
