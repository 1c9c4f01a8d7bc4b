/*
 * Lists the items that can be presented to one character, and sends a chosen present to the
 * server. The first UpdateData call starts GetDataCoroutine. That coroutine filters candidate
 * items by holdings, loads their assets, creates one CharaItemUnit per item into _list_data keyed
 * by item id, reads the rarity cost table and then sets loaded. Later UpdateData calls reuse those
 * rows and show or hide them by holdings and by the StdChara._present_category filter. ExePresent,
 * guarded by _isLoading, posts the present, stores the returned scenario user data, refreshes the
 * scene and opens the result dialog, so InitConfirm must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

namespace Chara
{
	/// <summary>
	/// プレゼントちゃん.
	/// </summary>
	public class CharaPresent : MonoBehaviour {

		///--------------------------------------------------------------
		///　SerializeField
		///--------------------------------------------------------------
		#region SerializeField

		/// <summary>キャラナビ</summary>
		[ SerializeField ]
		private NaviChara _navi_chara;

		/// <summary>リストクラス</summary>
		[ SerializeField ]
		private ScrollControlList _list;

		/// <summary>カメラ</summary>
		[ SerializeField ]
		private ScrollControlListCamera _list_camera;

		#endregion

		///--------------------------------------------------------------
		///　Member
		///--------------------------------------------------------------
		#region Member

		// プレゼント確認モーダル
		private ConfirmCharaPresent	_confirm_present;

		// プレゼント結果確認モーダル
		private ConfirmCharaResult	_confirm_result;

		// プレゼントを保有してるかのデータ
		private List<ItemManager.ItemData>	_item_list = new List<ItemManager.ItemData>();

		// リストデータ
		private Dictionary<int, CharaItemUnit>	_list_data;

		// HTTP通信制御クラス.
		private HttpLoader _http_loader = new HttpLoader();

		// Sベル支払い.
		private Dictionary<int, long> _SVenusCostDic;

		// 非同期処理フラグ.
		private bool	_isLoading = false;
		public bool IsRarityFragment {
			get{ return _is_rarity_fragment; }
			set{ _is_rarity_fragment = value; }
		}
		private bool _is_rarity_fragment = false;

		// ロード完了.
		public bool loaded {
			// Becomes true only when GetDataCoroutine reaches its end, and nothing in this class
			// sets it back to false, so callers can poll it after the first load.
			get{ return _loaded; }
		}
		private bool	_loaded;

		#endregion

		///--------------------------------------------------------------
		///　初期化.
		///--------------------------------------------------------------
		#region 初期化.

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init( int a_man_id )
		{
			// モーダル系初期化
			InitConfirm();
			// The bar starts hidden, and UpdateData and GetDataCoroutine later call SetScale on
			// it; a list with no bar returns null and is skipped.
			ScrollControlListBar bar = _list.GetBar();
			if( bar != null ){
				bar.SetBarActive( false );
			}
		}

		/// <summary>
		/// モーダル系初期化
		/// </summary>
		public void InitConfirm()
		{
			// コピー
			GameObject obj = Instantiate( Resources.Load("Prefabs/Confirm/DialogCharaPresent") ) as GameObject;
			// Each call instantiates fresh dialog objects from Resources and replaces the
			// references held here. The GetComponent result is used directly, so the prefab must
			// carry the component.
			_confirm_present = obj.GetComponent<ConfirmCharaPresent>();
			_confirm_present.Init( false );

			obj = Instantiate( Resources.Load("Prefabs/Confirm/DialogCharaResult") ) as GameObject;
			_confirm_result = obj.GetComponent<ConfirmCharaResult>();
			_confirm_result.Init();
		}

		/// <summary>
		/// キャラに関わるItemListを更新
		/// </summary>
		public void UpdateItemList( int a_man_id )
		{
			// キャラ取得
			StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData( a_man_id );

			// Candidates come from the character's type, and the kept list is rebuilt rather than
			// appended to, so entries from an earlier character are dropped.
			List<ItemManager.ItemData> item_list = ItemManager.GetItemData_fromCharaType( chara_data.CharaType );
			_item_list = new List<ItemManager.ItemData>();
			foreach( ItemManager.ItemData item in item_list )
			{
				// アイテムを保持してるか確認
				int hold = Singleton<UserItemHolder>.GetInstance().GetItemNum( item._item_id.ToString() );

				// キャラに対して利用可能アイテム
				int chara_hold = Singleton<CharaItemHolder>.GetInstance().GetItemNum( chara_data._chara_id, item._item_id.ToString() );

				// アイテム表示は持ってるものだけにする
				if( hold > 0 || chara_hold > 0 ){
					// An item is kept when either holder reports a positive count; a user count of
					// 0 with a character count of 2 keeps it, and 0 and 0 drops it.
					_item_list.Add( item );
				}
			}
		}

		/// <summary>
		/// 指定真名でデータ更新
		/// </summary>
		public void UpdateData( int a_man_id )
		{
			// キャラ取得
			StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData( a_man_id );

			// ナビー絵
			_navi_chara.SetChara( chara_data._chara_id, chara_data._pose, chara_data._costume, StdChara.FACE.BASIC );

			// はじめて呼ばれた
			if( _list_data == null )
			{
				// The first call builds rows asynchronously, so the list stays empty until the
				// coroutine finishes and sets loaded.
				GetData( a_man_id );
			}
			// 既に生成されているケース
			else
			{
				// リスト構造体のクリア
				_list.SetNum( 0 );

				// Walks the _item_list built by the last GetDataCoroutine run. Every id must have
				// a row in _list_data, which holds as long as UpdateItemList has not since
				// produced a different list.
				foreach( ItemManager.ItemData item in _item_list )
				{
					// アイテムを保持してるか確認
					int hold = Singleton<UserItemHolder>.GetInstance().GetItemNum( item._item_id.ToString() );

					// キャラに対して利用可能アイテム
					int chara_hold = Singleton<CharaItemHolder>.GetInstance().GetItemNum( chara_data._chara_id, item._item_id.ToString() );



					// 持ってるアイテムならリスト化
					if( hold > 0 || chara_hold > 0 )
					{
						// プレゼントチャンの選択しているフィルタに引っかからない場合は表示しない
						if( StdChara._present_category != ItemManager.CATEGORY.NONE && StdChara._present_category != item._item_category )
						{
							// A set category filter hides rows of any other category, and NONE
							// shows every held item. Hidden rows are not passed to AddNum but stay
							// in _list_data, so a later refresh can show them again.
							_list_data[ item._item_id ].gameObject.SetActive( false );
						}
						else
						{
							_list_data[ item._item_id ].gameObject.SetActive( true );

							// The row's position is taken from GetListPos(-1) before AddNum, and
							// then the row reloads its data for this character.
							_list_data[ item._item_id ].gameObject.transform.localPosition = _list.GetListPos(-1);

							_list_data[ item._item_id ].UpdateData( item, a_man_id );
							_list.AddNum( _list_data[ item._item_id ].gameObject );
						}
					}
					// 持ってないアイテムなら非表示
					else
					{
						_list_data[ item._item_id ].gameObject.SetActive( false );
					}
				}

				// スクロールバー設定
				ScrollControlListBar bar = _list.GetBar();
				if( bar != null ){
					// Rescales the bar only after the visible count is final.
					bar.SetScale();
				}
			}
		}
			
		#endregion

		///--------------------------------------------------------------
		///　シーン全体の初期化処理.
		///--------------------------------------------------------------
		#region Loader

		/// <summary>
		/// データ取得.パラメータ真名でサーバにアクセスしてデータをもらう。
		/// -1のときはデフォルトになる
		/// </summary>
		public void GetData( int a_man_id = -1 )
		{
			// Returns at once; the work runs as a coroutine spread over several frames.
			StartCoroutine( GetDataCoroutine( a_man_id ) );
		}

		/// <summary>
		/// GetData実行中の処理
		/// </summary>
		private IEnumerator GetDataCoroutine( int a_man_id )
		{
			// キャラ取得
			StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData( a_man_id );


			// ローディングパネル
			GameMgr.GetInstance().StartIndicatorPanel(0.5f);

			// プレゼントできるアイテムを取得
			UpdateItemList( a_man_id );

			// Asset loads are requested once per distinct item id, even if _item_list repeats an
			// id.
			List<int> loaded_item_list = new List<int>();
			// プレゼントできるアイテム分だけリソース取得
			foreach( ItemManager.ItemData item_data in _item_list )
			{
				if( !loaded_item_list.Contains( item_data._item_id ) )
				{
					loaded_item_list.Add( item_data._item_id );
				}
			}
			foreach( int item_id in loaded_item_list )
			{
				// リソース取得
				Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Item( this, item_id, "CharaPresent" );
			}
			// Resumes each frame until every load tagged "CharaPresent" finishes; the tag must
			// match the one used when the loads were started.
			while( !Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset( "CharaPresent" ) )
			{
				yield return 0;
			}
			/// リストデータの作成
			//-------------------------------------------
				
			// リスト構造体のクリア
			_list.SetNum( 0 );
			// カメラ連動
			_list_camera.SetTarget( _list );		
			// ListDataの初期化
			_list_data = new Dictionary<int, CharaItemUnit>();
			// Every item in _item_list gets a row, including hidden ones, and _list_data.Add
			// throws if an item id repeats.
			foreach( ItemManager.ItemData data in _item_list )
			{
				GameObject obj = Instantiate( Resources.Load("Prefabs/Chara/CharaItemUnit") ) as GameObject;
				// Passes the current visible count as the row index; that count grows only through
				// AddNum below.
				_list.SetObjectParam( ref obj , _list.GetNum() );

				CharaItemUnit content = obj.GetComponent<CharaItemUnit>();

				// 初期化
				content.Init( data , a_man_id, this, false );

				// リストに反映
				// アイテムを保持してるか確認
				int hold = Singleton<UserItemHolder>.GetInstance().GetItemNum( data._item_id.ToString() );

				// キャラに対して利用可能アイテム
				int chara_hold = Singleton<CharaItemHolder>.GetInstance().GetItemNum( chara_data._chara_id, data._item_id.ToString() );

				// 持ってるアイテムならリスト化
				if( hold > 0 || chara_hold > 0 )
				{
					// プレゼントチャンの選択しているフィルタに引っかからない場合は表示しない
					if( StdChara._present_category != ItemManager.CATEGORY.NONE && StdChara._present_category != data._item_category )
					{
						content.gameObject.SetActive(false);
					}
					else
					{
						// Only held rows that pass the filter are counted in the list, while the
						// other rows are still created and initialized.
						_list.AddNum( content.gameObject );
					}
				}
				// 持ってないアイテムなら非表示
				else
				{
					content.gameObject.SetActive(false);
				}

				// データ保持に使用
				_list_data.Add( data._item_id , content );
			}
				
			// スクロールバー設定
			ScrollControlListBar bar = _list.GetBar();
			if( bar != null ){
				bar.SetScale();
			}

			// Sベルテーブルを読み込む.
			int	errorId =	0;
			// The table is rebuilt on every run, and GetSVenusCost reads from it.
			_SVenusCostDic	=	new Dictionary<int, long>();
			{
				var data	=	ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/svenus_cost_data_m.dat") , "YOUR_LOCAL_DB_KEY" , out errorId );
				foreach( string key in data.Keys )
				{
					var	oneData		=	(Dictionary<string, object>)data[ key ];
					// Both fields go through ToString and Parse, so a non-numeric value throws
					// FormatException; a repeated rarity keeps the last cost read.
					int	rarityId	=	int.Parse( oneData["rarity"].ToString() );
					long cost		=	long.Parse( oneData[ "cost" ].ToString() );
					_SVenusCostDic[ rarityId ] = cost;
				}
			}

			// ロード画面終了
			GameMgr.GetInstance().EndIndicatorPanel();

			// Set last, after the indicator closes, so a true loaded means the rows and the cost
			// table both exist.
			_loaded = true;
		}

		#endregion

		/// <summary>
		/// アイテムリストを渡します
		/// </summary>
		public int[] GetItemIdList()
		{
			// Returns ids in _item_list order, including items hidden by the category filter,
			// because _item_list is filtered only by holdings.
			int[] item_id_list = new int[_item_list.Count];
			for(int i = 0 ; i < _item_list.Count ; i++)
			{
				item_id_list[i] = _item_list[i]._item_id;
			}
			return item_id_list;
		}

		/// <summary>
		/// ConfirmCharaPresentインスタンスを渡す
		/// </summary>
		public ConfirmCharaPresent GetConfirmCharaPresent()
		{
			return _confirm_present;
		}

		/// <summary>
		/// プレゼントデータがあれば対象キャラの親密度が増加します
		/// </summary>
		public void ExePresent( int a_man_id, int a_item_id, int a_num )
		{
			// Calls made while a present is in flight are ignored. The flag is set inside the
			// coroutine, but Unity runs a coroutine up to its first yield inside StartCoroutine,
			// so the flag is already true when this call returns.
			if( !_isLoading )
			{
				// ローディングパネル
				GameMgr.GetInstance().StartIndicatorPanel(0.5f);
				StartCoroutine( ExePresentCoroutine( a_man_id, a_item_id, a_num ) );
			}
		}

		/// <summary>
		/// ExePresent実行中の処理
		/// </summary>
		private IEnumerator ExePresentCoroutine( int a_man_id, int a_item_id, int a_num )
		{
			// 更新中はtrueにする
			_isLoading = true;

			// プレゼントを渡したら実行します
			object result = null;

			// サーバから親密度データを取得
			_http_loader.Startup();
			_http_loader.AddRequest( "exe_chara_item" , Common.GetWebServerURL( "web/chara/exe_chara_item.php" ),
							new Dictionary<string, object>{ { "man_id", a_man_id }, { "item_id", a_item_id },
								{ "num", a_num } });
			_http_loader.StartRequest();
			// Resumes each frame until the loader reports that all requests are complete.
			while( !_http_loader.IsCmpAll() )
			{
				yield return 0;
			}

			// The response is read by the same key passed to AddRequest; a missing "scenario_user"
			// or "result" entry throws KeyNotFoundException.
			Dictionary<string, object> ret_data = _http_loader.GetResponceData( "exe_chara_item" );
			GameMgr.GetInstance().SetScenarioUserInfoData( ret_data["scenario_user"] );

			// The result is passed untyped to the result dialog.
			result = ret_data["result"];

			// プレゼントしたアイテムが減るので更新
			(CommonManager.Instance as CharaManager).UpdateData( 8 );

			// プレゼント完了画面へ
			_confirm_result.Open( a_man_id, a_item_id, result );

			// ローディングパネル終了
			GameMgr.GetInstance().EndIndicatorPanel();

			// 更新中はfalseにする
			_isLoading = false;
		}

        public long GetSVenusCost( int chara_rarity )
        {
            // Rarities below 7 cost 0 without consulting the table.
            if ( chara_rarity < 7 ) {
                return 0; //Sベルがゼロの場合は、レアリティがⅠ以下の場合
            }
            // Rarities of 7 or more that have no table entry also cost 0; a table of {8: 300}
            // gives 300 for rarity 8 and 0 for rarity 9. The table is null until GetDataCoroutine
            // fills it, so a call with rarity 7 or more before then throws NullReferenceException.
            if( _SVenusCostDic.ContainsKey( chara_rarity ) ) {
                return _SVenusCostDic[ chara_rarity ];
            }
            return 0;
        }
	}
}
