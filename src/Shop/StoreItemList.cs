/*
 * Rebuilds the scrollable shop list from a list of StoreItemInfo, creating one prefab row for each
 * visible item. When banners are used, getBannerDataList must run first: it stores the banner list
 * and resets the cursor that SetData advances in item order. SetData skips ids from 10000 to 19999
 * unless the Noah offer flag is on, and ids of 20000 and up unless the Tapjoy setting is on. It
 * sends each remaining row to InitNoahOffer, InitTapjoy or Init.
 */
using UnityEngine;
using System.Collections.Generic;
using NoahUnity;

namespace Shop {
	/// <summary>
	/// 購入できる一覧のリスト.
	/// </summary>
	public class StoreItemList : MonoBehaviour
	{


		[SerializeField] private ScrollControlList _list;
		[SerializeField] private ScrollControlListCamera _list_camera;
		/// <summary>
		/// This value is copied onto every row and selects the prefab: 1 gives PlayerUnit, 2 and 3
		/// give ExchangeUnit, anything else gives ShopSaleUnit.
		/// </summary>
		[SerializeField] private int _view_type;					// 0:解禁メダル, 1:プレイヤー, 2:交換, 3:フリーで賄うドリームキャストなど


        List<object> _banner_data;
        /// <summary>
        /// Index of the next _banner_data entry. It advances for every view-type-0 item with a
        /// non-empty BanaName, skipped items included, so banner entries stay aligned with those
        /// items in list order.
        /// </summary>
        int _banner_cnt = 0;

		/// <summary>
		/// データ設定
		/// </summary>
		/// <param name="saleItemList">Sale item list.</param>
		public void SetData( List<ShopManager.StoreItemInfo> saleItemList)
		{
			_list.ClearObjectList ();
			_list.SetNum (0);
			_list_camera.SetTarget (_list);
			
			string prefab_path = "Prefabs/Shop/ShopSaleUnit";

			if( _view_type == 1){	// プレイヤー購入
				prefab_path = "Prefabs/Shop/PlayerUnit";
			}else if( _view_type == 2 || _view_type == 3 ){	// 交換所
				prefab_path = "Prefabs/Shop/ExchangeUnit";
			}

			foreach( ShopManager.StoreItemInfo StoreItem in saleItemList){

				// ノアオファーウォールフラグ(Noah.Instance.GetOfferFlag() == true はオファーウォール表示フラグ)
				bool is_offer_wall =  NoahUnity.Noah.Instance.GetOfferFlag();
				// The id passes through ToString and int.Parse, so a non-numeric id throws. For
				// example, id 15000 with the flag off is skipped but still advances the banner
				// index if the item has a banner name.
				if( int.Parse(StoreItem.Id.ToString()) >= 10000 && int.Parse(StoreItem.Id.ToString()) < 20000 && is_offer_wall == false){

					if(_view_type == 0){
						if( StoreItem.BanaName != string.Empty){
		        			_banner_cnt++;
		        		}
					}
                    continue;
                }else if( int.Parse(StoreItem.Id.ToString()) >= 20000){
                	// タップジョイフラグ
                	bool is_tapjoy_flg = GameLib.ApplicationSettingData.GetTapjoyViewFlg();
					if(is_tapjoy_flg == false){
						if(_view_type == 0){
							if( StoreItem.BanaName != string.Empty){
			        			_banner_cnt++;
			        		}
						}
						continue;
					}
                }
                

				GameObject sale_item_obj = Instantiate(Resources.Load(prefab_path)) as GameObject;
				_list.SetObjectParam( ref sale_item_obj, _list.GetNum() );
				
				ShopSaleUnit ssu = sale_item_obj.GetComponent<ShopSaleUnit>();
				ssu._view_type = _view_type;

				// プレイヤーはnumのオブジェクトが存在しない
				if( _view_type != 1 ) {
					// Player prefabs have no count objects, so for view type 1 these fields keep
					// their serialized values.
					ssu._num_obj = Common.GetFindGameObj( ssu.gameObject, "TextNum");
					ssu._num_unit_obj = Common.GetFindGameObj( ssu.gameObject, "TextNumUnit");
				}
				
				ssu._price_obj = Common.GetFindGameObj( ssu.gameObject, "Price");

				// プレミアムパスolの制御がプレハブによってめんどくさい
				GameObject over_image_obj = Common.GetFindGameObj( sale_item_obj, "overImage");
				// プレハブにプレミアムパスのオーバーイメージが含まれているプレハブかどうか
				if(over_image_obj != null){
					over_image_obj.SetActive(false);
				}

					// バナーHTML取得
				if(_view_type == 0 && StoreItem.BanaName != string.Empty){
					Common.Log2("@@@@item_info banner_cnt:" + _banner_cnt);
					Common.Log2("@@@@_banner_data.Count:" + _banner_data.Count);
	                // getBannerDataList must have supplied more than _banner_cnt entries, and each
	                // entry should be a dictionary for the row's banner branches.
	                ssu.getBannerData(_banner_data[_banner_cnt] as Dictionary<string,object>);
	                _banner_cnt ++;
	            }

				// An offer-wall id reaches this point only with the flag on, because the check
				// above drops it otherwise.
				if( int.Parse(StoreItem.Id.ToString()) >= 10000 && int.Parse(StoreItem.Id.ToString()) < 20000){
					if(is_offer_wall == true){
						ssu.InitNoahOffer( StoreItem );
						_list.AddNum(ssu.gameObject, -1, -1 );
					}					
				}else if( int.Parse(StoreItem.Id.ToString()) >= 20000){
					ssu.InitTapjoy( StoreItem );
                	_list.AddNum(ssu.gameObject, -1, -1 );
                }else{
					ssu.Init( StoreItem );
					_list.AddNum( ssu.gameObject, -1, -1 );
				}
			}
			
			// The bar is rescaled once after all rows are added, so it reflects the final count.
			ScrollControlListBar bar = _list.GetBar();
			if( bar != null ){
				bar.SetScale();
			}

			//スワイプロック
			_list_camera.DragStart();
			_list_camera.Drag();
			_list_camera.DragRelease();

		}

		public void Reflesh(){



		}

        /// <summary>
		/// バナーのデータを取得（リスト）
		/// </summary>
		/// <param name="a_data">A_data.</param>
		public void getBannerDataList(List<object> a_data)
		{
			// Resets the cursor so the next SetData starts at the first entry of this list.
			_banner_cnt = 0;
			_banner_data = a_data;
		}
	}
}
