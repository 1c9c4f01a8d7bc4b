/*
 * Receives Tapjoy placement callbacks for the shop and lowers the ShopManager mask whenever no ad
 * will stay on screen. InitTapjoy raises the mask, passes the manager to Init and registers this
 * object. A request failure, a success without content, a failed show and a dismissal each call
 * SetMaskFlg(false); a null manager skips that call.
 */
using UnityEngine;
using TapjoyUnity;

/// <summary>
/// Tapjoyの制御を行うデリゲート(ショップ用)
/// </summary>
namespace Shop {
	public class ShopTapjoyDelegate : AdvertiseTapjoy.AdvertiseTapjoySceneDelegate
	{

		private ShopManager _manager;

		public ShopTapjoyDelegate()
		{
		}

		public void Init(ShopManager manager)
		{
			_manager = manager;
		}


		// プレースメントのリクエストが成功したときの処理
		public override void HandlePlacementRequestSuccess(TJPlacement placement)
		{	
			Common.Log2("ShopTapjoyDelegate : HandlePlacementRequestSuccess : " + placement.GetName());

			// 広告表示可能な時
			if( placement.IsContentAvailable() ){
				Common.Log2(" +*+*+*+*+ HandlePlacementRequestSuccess IsContentAvailable +*+*+*+");
			// 広告が表示できない時
			}else{

				if(_manager != null){
					_manager.SetMaskFlg(false);	// マスク消す
				}
			}
		}


		/// プレースメントのリクエストが失敗した時に呼ばれる処理
		public override void HandlePlacementRequestFailure(TJPlacement placement, string error)
		{

			if(_manager != null){
				_manager.SetMaskFlg(false);	// マスク消す
			}
		}

		public override void HandlePlacementContentDismiss(TJPlacement placement)
		{
			if(_manager != null){
				_manager.SetMaskFlg(false);	// マスク消す
			}
		}

		// 広告表示が出来る時
		public override void HandlePlacementContentReady(TJPlacement placement)
		{

			// Ready content is shown at once, so the mask stays up only while the ad is displayed.
			bool is_showed = AdvertiseTapjoy.GetInstance().ShowContents();
			// ただし表示に失敗した時
			if(is_showed == false){

				if(_manager != null){
					_manager.SetMaskFlg(false);	// マスク消す
				}

			}

		}	


	}
}
