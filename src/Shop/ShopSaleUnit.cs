/*
 * Fills one shop list row from a StoreItemInfo and wires its tap handler. StoreItemList
 * instantiates the prefab, sets _view_type and several GameObject fields, may hand over banner
 * data through getBannerData, and then calls one of Init, InitNoahOffer or InitTapjoy. _view_type
 * selects the icon type, name and count text, the price suffix and which affordability check runs.
 * Every banner branch reads _bana_data["img"], so banner data must arrive before an Init call when
 * BanaViewFlg is positive. Init settles the sold-out, scout-pass and currency-icon states last,
 * after the affordability checks.
 */
using UnityEngine;
using System.Collections.Generic;
using NoahUnity;

using Shop;

namespace Shop {
	public class ShopSaleUnit : MonoBehaviour
	{


		[SerializeField] private ObjectIcon _icon;
		[SerializeField] private TextUnit _text_name;
		[SerializeField] private TextUnit _text_num;

		[SerializeField] private TextUnit _text_price;
		[SerializeField] private TextUnit _text_explain;
		[SerializeField] private ButtonAction _button_buy;

		/// <summary>
		/// StoreItemList overwrites the serialized value after instantiation; Init tests for 1, 2,
		/// 3 and &gt;= 1, so 0 takes only the default branches.
		/// </summary>
		[SerializeField] public int _view_type;					// 0:解禁メダル, 1:プレイヤー, 2:交換, 3:フリーで賄うドリームキャストなとど
		[SerializeField] public GameObject _icon_obj;

		[SerializeField] public GameObject _price_obj;
		[SerializeField] public GameObject _num_obj;
		[SerializeField] public GameObject _num_unit_obj;
		[SerializeField] public GameObject _num_limit_obj;

		[SerializeField] public GameObject _bana_img_obj;
		[SerializeField] public GameObject _no_bana_img_obj;
        
        [SerializeField] public GameObject _buy_button_obj;
        [SerializeField] public GameObject _not_buy_obj;
		[SerializeField] public GameObject _not_vheart_obj;

		/// <summary>
		/// Set only through getBannerData; the banner branches expect a Texture2D under its "img"
		/// key.
		/// </summary>
		Dictionary<string,object> _bana_data;

		/// <summary>
		/// Used only by InitNoahOffer and InitTapjoy, which show it, remove its BoxCollider2D and
		/// reparent it under the banner image.
		/// </summary>
		[SerializeField] private ButtonAction _noahBannerBtn;

		public void Init(ShopManager.StoreItemInfo StoreItem)
		{

			// SaleItemIconId serves as the character id for player rows and as the item id
			// otherwise; int.Parse throws on a non-numeric id. item_data is looked up for every
			// view type, because the title below uses its category and name.
			int chara_id = int.Parse(StoreItem.SaleItemIconId);
			ItemManager.ItemData item_data = ItemManager.GetItemData(chara_id);

			if( _view_type == 1){	// プレイヤー購入
				// CharaFormat yields the chara_id, pose and costume keys needed for a character
				// icon.
				Dictionary<string,int> chara_param = StdChara.CharaFormat(chara_id);
				_icon.SetIcon( ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96 , chara_param["chara_id"], chara_param["pose"], chara_param["costume"], ObjectIcon.FRAME.NOT_TOUCH );
			}else{					// それ以外
				// Other view types show an item icon with pose and costume 0.
				_icon.SetIcon( ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_96 , chara_id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH );
			}

			// フリーフレンドポイントのみ一つだけなので特別対応
			if( _view_type == 3){

				// For view type 3, a sale of one item uses the item's own category and name, while
				// a bundle uses SaleName; the explanation text further down follows the same
				// split.
				if( StoreItem.SaleItemListNum <= 1 ){
					_text_name.SetText( ItemManager.GetCategoryHeadName(item_data._item_category) + item_data._item_name, 0, true );	
				}else{
					_text_name.SetText( StoreItem.SaleName, 0, true );	
				}

			}else{
				_text_name.SetText( ItemManager.GetCategoryHeadName(item_data._item_category) + item_data._item_name, 0, true );	
			}
			

			if( _view_type == 1){	// プレイヤー購入
			    // Player rows show SaleText on the count line; all others show SaleNum.
			    _text_num.SetText( StoreItem.SaleText, 0, true );		
			}else{					// それ以外
				_text_num.SetText( StoreItem.SaleNum.ToString(), 0, true );		
			}

			// Only view type 0 keeps this yen text, because any view type of 1 or more overwrites
			// it just below. "#,0" groups thousands, so 12000 shows as 12,000 in a culture that
			// uses commas.
			_text_price.SetText("￥" + StoreItem.SalePrice.ToString("#,0") );

			if( _view_type >= 1 ){
				// 交換所(SKLPT、DCとか) or get_gold(フリ券)なら、GOLD(G)を価格表示可能にした
				//金額表示
				if( _view_type == 3){
					_text_price.SetText(StoreItem.SalePrice.ToString("#,0") + "個");	
				}else{
					_text_price.SetText(StoreItem.SalePrice.ToString("#,0") + "G" );
				}
				
			}

			//説明文の取得
			if( _view_type == 2){
	        	// Exchange rows take their explanation from the item data; types 0 and 1 keep the
	        	// serialized text.
	        	_text_explain.SetText( item_data._item_text );
	    	}

			//説明文の取得
			if( _view_type == 3){
				if( StoreItem.SaleItemListNum <= 1 ){
					_text_explain.SetText( item_data._item_text );	
				}else{
					_text_explain.SetText( StoreItem.SaleText );	
				}
	    	}
	    
	    	if( _view_type >= 1 ){
				// A LimitCount of 0 or less, or exactly 100, hides the remaining-count label.
				// Otherwise the label shows LimitCount minus BuyCount, so a limit of 5 with 2
				// bought shows 3.
				if( StoreItem.LimitCount > 0 && StoreItem.LimitCount != 100 ){		// 1~100
					int num = StoreItem.LimitCount - StoreItem.BuyCount;

		            Common.SetFindTextVal( _num_limit_obj,"_dytext_limit_count", num.ToString());
		            _num_limit_obj.SetActive(true);
            	}else{
            		_num_limit_obj.SetActive(false);
            	}
			}

	        //バナー画像設置
			if(StoreItem.BanaViewFlg > 0){

				// Needs a Texture2D under "img" from getBannerData; the sprite covers the whole
				// texture with a centred pivot.
				Texture2D bana_tex = _bana_data["img"] as Texture2D;
				Rect r = new Rect(0, 0,bana_tex.width,bana_tex.height); 
				Sprite sp = Sprite.Create (bana_tex, r,new Vector2(0.5f,0.5f));

				GameObject textarea_ue = Common.GetFindGameObj(_bana_img_obj,"_dytext_notice(バナーの上にテキストエリア)");	// バナー上のテキスト
				GameObject _dytext_weekly = Common.GetFindGameObj(_bana_img_obj,"_dytext_weekly");// バナー上のテキスト（週毎リセット）
				
				GameObject bana_obj = Common.GetFindGameObj(_bana_img_obj,"banner_sample(重ねる画像)");// 画像
				bana_obj.GetComponent<SpriteRenderer>().sprite = sp;	
				// Both overlay texts start hidden; IsWeekly decides which one, if any, is shown.
				textarea_ue.SetActive(false);
				_dytext_weekly.SetActive(false);

				if(StoreItem.BanaStrViewFlg > 0){
					System.DateTime ldt = TimeManager.String2DateTime(StoreItem.LimitEnd);
					string setstr = string.Empty;

					if( StoreItem.IsWeekly == true ){
						// weekly
						setstr = ldt.Month + "月" + ldt.Day + "日" + ldt.Hour + ":" + ldt.Minute + "にリセット";
						Common.SetFindTextVal(_bana_img_obj,"_dytext_weekly",setstr);
						Color c = ColorManager.GetNormalColor(StoreItem.LimitTextColor);
						_dytext_weekly.GetComponent<TextUnit>().SetColor(c);
						_dytext_weekly.SetActive(true);
					}else{
						setstr = ldt.Month + "月" + ldt.Day + "日" + ldt.Hour + ":" + ldt.Minute + "まで";
						// Minutes below 10 get a leading zero while month, day and hour stay
						// unpadded. A LimitEnd of March 7 at 18:05 becomes "3月7日18:05まで" instead
						// of ending in "18:5".
						if(ldt.Minute < 10){
							setstr = ldt.Month + "月" + ldt.Day + "日" + ldt.Hour + ":0" + ldt.Minute + "まで";
						}

						Common.SetFindTextVal(_bana_img_obj,"_dytext_notice(バナーの上にテキストエリア)",setstr);
						Color c = ColorManager.GetNormalColor(StoreItem.LimitTextColor);
						textarea_ue.GetComponent<TextUnit>().SetColor(c);
						textarea_ue.SetActive(true);
					}

				}


				// The banner takes the place of the item icon in this row.
				_icon_obj.SetActive(false);
				_bana_img_obj.SetActive(true);
			}else{
				// The no-banner panel is optional in the prefab; when present, it carries the
				// deadline text and the bonus count.
				if(_no_bana_img_obj != null){
					GameObject textarea_ue = Common.GetFindGameObj(_no_bana_img_obj,"_dytext_notice(バナーの上にテキストエリア)");	// バナー上のテキスト

					System.DateTime ldt = TimeManager.String2DateTime(StoreItem.LimitEnd);
					// A year of 9999 counts as no deadline: the text is hidden and the panels are
					// left as they are. Only a real deadline swaps the banner panel for the
					// no-banner panel.
					if(ldt.Year != 9999 ){
						string setstr = ldt.Month + "月" + ldt.Day + "日" + ldt.Hour + ":" + ldt.Minute + "まで";
						if(ldt.Minute < 10){
							setstr = ldt.Month + "月" + ldt.Day + "日" + ldt.Hour + ":0" + ldt.Minute + "まで";
						}

						Common.SetFindTextVal(_no_bana_img_obj,"_dytext_notice(バナーの上にテキストエリア)",setstr);
						Color c = ColorManager.GetNormalColor(StoreItem.LimitTextColor);
						textarea_ue.GetComponent<TextUnit>().SetColor(c);
						textarea_ue.SetActive(true);
						_bana_img_obj.SetActive(false);
						_no_bana_img_obj.SetActive(true);
					}else{
						textarea_ue.SetActive(false);
					}

					// お得な個数表示
					GameObject extra_num_obj = Common.GetFindGameObj(_no_bana_img_obj,"_dytext_extra_num");
					// ExtraHeart is a string that must parse as an integer when it is not null.
					// Only a positive value shows the label, e.g. "30" gives "30個 お得！".
					if(StoreItem.ExtraHeart != null && (int.Parse(StoreItem.ExtraHeart) > 0) ){
						Common.SetFindTextVal(_no_bana_img_obj,"_dytext_extra_num",StoreItem.ExtraHeart + "個 お得！");
						_no_bana_img_obj.SetActive(true);
						extra_num_obj.SetActive(true);
					}else{
						extra_num_obj.SetActive(false);
					}

				}
			}

			
			if( _view_type >= 1){
				// Exchange rows compare gold with SalePrice; a shortfall swaps the buy button for
				// the not-buy notice.
				if( _view_type == 2){	// 交換所なら、購入可能額超えているかチェック

					_not_vheart_obj.SetActive(false);
					if( UserData.GetGold(false) < StoreItem.SalePrice){
						_buy_button_obj.SetActive(false);
                    	_not_buy_obj.SetActive(true);
                	}else{
                		_buy_button_obj.SetActive(true);
                   		_not_buy_obj.SetActive(false);
						
                	}

				}else if( _view_type == 3){		// フリーで賄うドリームキャストなら、ストーンが足りているかチェック->不足していたら不足メッセージ

					// View type 3 compares the count of user item "1" with SalePrice and shows
					// _not_vheart_obj on a shortfall.
					_not_buy_obj.SetActive(false);

					// ストーン残数の確認
					UserItemHolder uci = UserItemHolder.GetInstance();
					int stone_item = uci.GetItemNum("1"); 

					if( stone_item < StoreItem.SalePrice){
						_buy_button_obj.SetActive(false);
						_not_vheart_obj.SetActive(true);
					}else{
						_buy_button_obj.SetActive(true);
						_not_vheart_obj.SetActive(false);
					}
				}
			}
			
			// 買うボタンを消し売り切れの表示を行う
			GameObject so_obj = Common.GetFindGameObj_formPath(gameObject,"Soldout");
			// プレミアのお得パス眠らせてる
			GameObject val_effective_icon = Common.GetFindGameObj_formPath(gameObject, "icon_effective");
			// The effective-pass icon is optional in the prefab and starts hidden here.
			if( val_effective_icon != null){
				val_effective_icon.SetActive(false);
			}

			// プレミア購入パスはアイテム購入数の初期化
			int nes_count = 0;
			// The count kept in ShopManager._buyCountDic for this id, or 0 when the id is absent,
			// is a second sold-out source besides BuyCount.
			if(ShopManager._buyCountDic.ContainsKey(StoreItem.Id)){
				nes_count = ShopManager._buyCountDic[StoreItem.Id];
			}

			// The row is sold out when LimitCount is positive and either count has reached it,
			// e.g. a limit of 1 with BuyCount 1. Purchase controls are then hidden only if the
			// prefab has a Soldout child.
			Common.Log2("@@@@ chk LimitCount:" + StoreItem.LimitCount +"@@chk BuyCount:" + StoreItem.BuyCount);

			// 購入上限個数以上なら売り切れ
			if( StoreItem.LimitCount > 0 && ( StoreItem.LimitCount <= StoreItem.BuyCount  || StoreItem.LimitCount <= nes_count ) ) {
				// 売り切れのオブジェクトがあった場合
				if( so_obj != null){
					_buy_button_obj.SetActive(false);
					if( _not_buy_obj != null){
						_not_buy_obj.SetActive(false);
					}
					if( _not_vheart_obj != null){
						_not_vheart_obj.SetActive(false);
					}
					so_obj.SetActive(true);
				}
			}else{
				// プレミアム購入パスの制御
				if(StoreItem.IsScoutPass()){
					// 購入済みソールドアイテムを非表示に
					so_obj.SetActive(false);
					// プレミアム購入の有効期限がきれていたらFalseになる
					if(TimeManager.GetNowDateTime(false) >= UserInfo.GetInstance().ScoutPassInst.ScoutPassEndTime){
						// At or after ScoutPassEndTime the pass can be bought again; before it,
						// the buy button is hidden and the effective icon is shown.
						_buy_button_obj.SetActive(true);
					}else{
						// プレミアム購入者は購入ボタンを非表示に
						_buy_button_obj.SetActive(false);
						val_effective_icon.SetActive(true);	// 「有効期限内です」表示
					}
				}else{
					// 購入数が規定数下回った際は購入できるよう変更
					if( so_obj != null){
						so_obj.SetActive(false);
					}
				}
			}

			//購入ボタン
			if( _button_buy != null){
				// The closure captures StoreItem, so a tap confirms this row's item.
				// CommonManager.Instance must be a ShopManager at the time of the tap.
				_button_buy.SetActionFunction( () => {
					ShopManager manager = CommonManager.Instance as ShopManager;
	                // アイテム購入
					manager.ExeBuyConfirm(StoreItem);

	            });
	        }


	        // value_heart（贈答品高速ガシャ）の時はバレンタインハートマークにする
	        GameObject price_obj = Common.GetFindGameObj(gameObject,"Price");
	        // The currency icons change only when the Price child contains both _case_vheart and
	        // Back.
	        GameObject pay_heart_obj = Common.GetFindGameObj(price_obj,"_case_vheart");
	        GameObject free_heart_obj = Common.GetFindGameObj(price_obj,"_case_free_vheart");
	        GameObject gold_obj = Common.GetFindGameObj(price_obj,"Back");

	        if ( pay_heart_obj != null && gold_obj != null ) {

	            // Gold items show the Back plate. Other items show the paid or free heart icon,
	            // chosen by IsNeedPayVHeart, together with a deadline label.
	            if( StoreItem.IsUseGold ){	// value_heart（贈答品以外）
	                pay_heart_obj.SetActive(false);
	                free_heart_obj.SetActive(false);
	                gold_obj.SetActive(true);
	            }else{
					if( StoreItem.IsNeedPayVHeart == true ){
						pay_heart_obj.SetActive(true);
						free_heart_obj.SetActive(false);
					}else{
						pay_heart_obj.SetActive(false);
						free_heart_obj.SetActive(true);
					}
	                gold_obj.SetActive(false);

					// The _dytext_limit_time child must exist here, because both outcomes below
					// call into limit_obj.
					GameObject limit_obj = Common.GetFindGameObj(gameObject,"_dytext_limit_time");
					// A null LimitEnd hides the label. Otherwise the label uses the same
					// zero-padded minute format, and LimitTextColor sets its colour when it is not
					// null.
					if(StoreItem.LimitEnd != null){
						//期限の設定
						System.DateTime ldt = TimeManager.String2DateTime(StoreItem.LimitEnd);
						string setstr = ldt.Month + "月" + ldt.Day + "日" + ldt.Hour + ":" + ldt.Minute + "まで";
						if(ldt.Minute < 10){
							setstr = ldt.Month + "月" + ldt.Day + "日" + ldt.Hour + ":0" + ldt.Minute + "まで";
						}

						limit_obj.GetComponent<TextUnit>().SetText(setstr);

						//期限テキストの色を設定
						if(StoreItem.LimitTextColor != null){
							Color c = ColorManager.GetNormalColor(StoreItem.LimitTextColor);
							limit_obj.GetComponent<TextUnit>().SetColor(c);	
						}
						limit_obj.SetActive(true);
					}else{
						limit_obj.SetActive(false);
					}

	            }
	           
	        }
		}
		/// <summary>
		/// Lays out an offer-wall row. The icon, count unit, price and buy button are hidden, and
		/// the banner image becomes the tap target. The banner button loses its collider and is
		/// reparented under the banner, so taps go to the ButtonActionParent added to the image.
		/// Without a positive BanaViewFlg, no handler is attached.
		/// </summary>
		public void InitNoahOffer(ShopManager.StoreItemInfo StoreItem)
		{
			//オファーウォール30071がオブジェクトの構成が違い指定の場所に表示しらないのでオファーウォールは別処理にしました。
			_icon_obj.SetActive(false);
	        _num_unit_obj.SetActive(false);
	        _price_obj.SetActive(false);

			_noahBannerBtn.gameObject.SetActive(true);

			Destroy(_noahBannerBtn.gameObject.GetComponent<BoxCollider2D>());

            _button_buy.gameObject.SetActive(false);

			ButtonAction bNBtn = null;
			if(StoreItem.BanaViewFlg > 0){

				Texture2D bana_tex = _bana_data["img"] as Texture2D;
				Rect r = new Rect(0, 0,bana_tex.width,bana_tex.height); 
				Sprite sp = Sprite.Create (bana_tex, r,new Vector2(0.5f,0.5f));

				GameObject textarea_ue = Common.GetFindGameObj(_bana_img_obj,"_dytext_notice(バナーの上にテキストエリア)");	// バナー上のテキスト
				GameObject bana_obj = Common.GetFindGameObj(_bana_img_obj,"banner_sample(重ねる画像)");// 画像
				bana_obj.GetComponent<SpriteRenderer>().sprite = sp;	

				// 週間設定(オファーウォールで必要だったら対応する)
				GameObject _dytext_weekly = Common.GetFindGameObj(_bana_img_obj,"_dytext_weekly");// バナー上のテキスト（週毎リセット）
				_dytext_weekly.SetActive(false);

				// The added collider lets the banner image receive taps for the ButtonActionParent
				// added next.
				bana_obj.AddComponent<BoxCollider2D>();
				bNBtn = bana_obj.AddComponent<ButtonActionParent>();

				textarea_ue.SetActive(false);
				if(StoreItem.BanaStrViewFlg > 0){

					System.DateTime ldt = TimeManager.String2DateTime(StoreItem.LimitEnd);
					string setstr = ldt.Month + "月" + ldt.Day + "日" + ldt.Hour + ":" + ldt.Minute + "まで";
					if(ldt.Minute < 10){
						setstr = ldt.Month + "月" + ldt.Day + "日" + ldt.Hour + ":0" + ldt.Minute + "まで";
					}

					Common.SetFindTextVal(_bana_img_obj,"_dytext_notice(バナーの上にテキストエリア)",setstr);
					textarea_ue.SetActive(true);
				}


				_icon_obj.SetActive(false);
				_bana_img_obj.SetActive(true);

				_noahBannerBtn.gameObject.transform.parent = bana_obj.transform;
			}

			// UnityEngine.Object converts to bool, so this test is false when no banner was built.
			if(bNBtn){
				// A tap opens the Noah offer wall in portrait orientation for the current user id.
				bNBtn.SetActionFunction( () => {
					// オファーウォール呼び出し
					Noah.Instance.Offer(UserData.GetUserId().ToString(), Noah.Orientation.PORTRAIT, null);
				});
			}
		}

		/// <summary>
		/// Builds the same layout as InitNoahOffer; only the tap handler differs.
		/// </summary>
		public void InitTapjoy(ShopManager.StoreItemInfo StoreItem)
		{
			//タップジョイ（性格にはオファーウォールみたいな者だそう）は処理が違うので関数を分けました
			_icon_obj.SetActive(false);
	        _num_unit_obj.SetActive(false);
	        _price_obj.SetActive(false);

			_noahBannerBtn.gameObject.SetActive(true);

			Destroy(_noahBannerBtn.gameObject.GetComponent<BoxCollider2D>());

            _button_buy.gameObject.SetActive(false);

			ButtonAction bNBtn = null;
			if(StoreItem.BanaViewFlg > 0){

				Texture2D bana_tex = _bana_data["img"] as Texture2D;
				Rect r = new Rect(0, 0,bana_tex.width,bana_tex.height); 
				Sprite sp = Sprite.Create (bana_tex, r,new Vector2(0.5f,0.5f));

				GameObject textarea_ue = Common.GetFindGameObj(_bana_img_obj,"_dytext_notice(バナーの上にテキストエリア)");	// バナー上のテキスト
				GameObject bana_obj = Common.GetFindGameObj(_bana_img_obj,"banner_sample(重ねる画像)");// 画像
				bana_obj.GetComponent<SpriteRenderer>().sprite = sp;	

				// 週間設定(オファーウォールで必要だったら対応する)
				GameObject _dytext_weekly = Common.GetFindGameObj(_bana_img_obj,"_dytext_weekly");// バナー上のテキスト（週毎リセット）
				_dytext_weekly.SetActive(false);

				bana_obj.AddComponent<BoxCollider2D>();
				bNBtn = bana_obj.AddComponent<ButtonActionParent>();

				textarea_ue.SetActive(false);
				if(StoreItem.BanaStrViewFlg > 0){

					System.DateTime ldt = TimeManager.String2DateTime(StoreItem.LimitEnd);
					string setstr = ldt.Month + "月" + ldt.Day + "日" + ldt.Hour + ":" + ldt.Minute + "まで";
					if(ldt.Minute < 10){
						setstr = ldt.Month + "月" + ldt.Day + "日" + ldt.Hour + ":0" + ldt.Minute + "まで";
					}

					Common.SetFindTextVal(_bana_img_obj,"_dytext_notice(バナーの上にテキストエリア)",setstr);
					textarea_ue.SetActive(true);
				}


				_icon_obj.SetActive(false);
				_bana_img_obj.SetActive(true);

				_noahBannerBtn.gameObject.transform.parent = bana_obj.transform;
			}
			if(bNBtn){
				// A tap creates a SHOP_CANCEL placement, raises the shop mask and registers a
				// ShopTapjoyDelegate bound to the ShopManager. That delegate lowers the mask when
				// no ad ends up on screen.
				bNBtn.SetActionFunction( () => {
					// タップジョイの広告呼び出しプラグイン
					AdvertiseTapjoy ad_tapjoy = AdvertiseTapjoy.GetInstance();
					AdvertiseTapjoy.GetInstance().CreatePlacement(AdvertiseTapjoy.PLACEMENT_TYPE.SHOP_CANCEL);

					ShopTapjoyDelegate shop_delegate = new ShopTapjoyDelegate();

					// ShopManagerの参照を渡す
					ShopManager _man = CommonManager.Instance as ShopManager;
					_man.SetMaskFlg(true);
					shop_delegate.Init(_man);

					ad_tapjoy.SetSceneDelegate(shop_delegate);
				});
			}
		}

	

		/// <summary>
		/// バナーのデータを取得（リスト）
		/// </summary>
		/// <param name="a_data">A_data.</param>
		public void getBannerData(Dictionary<string,object> a_data)
		{
			// _bana_data ends up pointing at the caller's dictionary itself, so later changes to
			// that dictionary show here; a null a_data leaves it null.
			_bana_data = new Dictionary<string,object>();
			_bana_data = a_data;
		}

    }

}
