/*
 * Builds a scrolling list of scenario rows for one character. It makes one row per appearance
 * whose stage scenarios are all known, plus one row per board taken from server header data. Init
 * must run first, because it stores the man id that UpdateData passes on as -1 to GetData. The
 * first UpdateData call starts GetDataCoroutine, which collects scenario ids, fetches user data
 * and board headers from the server, requests scenario info, reads board master data once and then
 * creates rows stacked downward. Rows live in _list_data keyed by appearance key or by "9999_"
 * plus board number, and later UpdateData calls refresh them in place by that key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Chara
{
	/// <summary>
	/// 心音レコードちゃん.
	/// </summary>
	public class CharaScenario : MonoBehaviour {
		/// <summary>
		/// Local DB file holding board master data; it is read at most once per component in
		/// GetDataCoroutine.
		/// </summary>
		private const string VVB_MASTER_DATA = "db/vvboard_data_m.dat";

		///--------------------------------------------------------------
		///　SerializeField
		///--------------------------------------------------------------
		#region SerializField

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
		#region member

		// リストデータ
		private Dictionary<string, CharaScenarioUnit> _list_data;

        // ビビッドボードデータ
        private Dictionary<int, ValsaTia.VVBMasterData>	_board_data;
        /// <summary>
        /// Board headers from the last response that carried them, keyed by board number; the field
        /// stays null until such a response arrives.
        /// </summary>
        private Dictionary<int, ValsaTiaList.VVBoardHeaderData> _board_header_data;

		// 真名
		private int _man_id;

		// ロード完了.
		public bool loaded {
			get{ return _loaded; }
		}
		private bool	_loaded;

		// HTTP通信制御クラス.
		private HttpLoader _http_loader = new HttpLoader();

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
			// id記憶
			_man_id = a_man_id;

			// キャラ取得
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData( _man_id );

			// ナビー絵
			_navi_chara.SetChara( chara_data._chara_id, chara_data._pose, chara_data._costume, StdChara.FACE.BASIC );

			// スクロールバー設定
			ScrollControlListBar bar = _list.GetBar();
			if( bar != null ){
				bar.SetBarActive( false );
			}
		}



		#endregion

		///--------------------------------------------------------------
		///　データ更新
		///--------------------------------------------------------------
		#region データ更新

		/// <summary>
		/// 指定真名でデータ更新
		/// </summary>
		public void UpdateData()
		{
			// キャラ取得
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData( _man_id );

			// ナビー絵
			_navi_chara.SetChara( chara_data._chara_id, chara_data._pose, chara_data._costume, StdChara.FACE.BASIC );

			// はじめて呼ばれた
			if( _list_data == null )
			{
				// Calling with no argument passes -1, which the coroutine maps to the _man_id
				// stored by Init.
				GetData();
			}
			// 既に生成されているケース
			else
			{
				// リスト構造体のクリア
				_list.SetNum( 0 );

				// リストへの追加
				foreach( string key in _list_data.Keys )
				{
					float height = 0f;

					// 特別枠はビビッドボード.
					if( key.StartsWith( "9999_" ) )
					{
						// Keys with the "9999_" prefix are board rows, and they refresh from the
						// character data as a whole.
						height = _list_data[ key ].UpdateData( chara_data );
					}
					else
					{
						// Any other key names an appearance, which must still exist in
						// _appearance_data or the lookup throws KeyNotFoundException. Rows are not
						// moved, because UpdateData returns the height cached at Init.
						height = _list_data[ key ].UpdateData( chara_data._appearance_data[ key ] );
					}

					// Rows are re-added in dictionary key order with their returned height, negated
					// as in the initial build.
					_list.AddNum( _list_data[ key ].gameObject, 0, -height );
				}

				// スクロールバー設定
				ScrollControlListBar bar = _list.GetBar();
				if( bar != null ){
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
			StartCoroutine( GetDataCoroutine( a_man_id ) );
		}

		/// <summary>
		/// GetData実行中の処理
		/// </summary>
		private IEnumerator GetDataCoroutine( int a_man_id )
		{
			// キャラ取得
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(a_man_id == -1 ? this._man_id : a_man_id);
			// ローディングパネル
			bool loading_panel = !GameLib.GameMgr.GetInstance().IsLoadingPanel();

			// The indicator is started only when none is already showing, and it is ended at the
			// close under the same condition, so a panel shown by the caller is left alone.
			if( loading_panel )
			{
				// new ローディングパネル
				GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);
			}

			// 表示に必要なシナリオIDを集める.
			List<string> adv_list = new List<string>();
			bool http_access = false;
			// Sent to the server as 0 or 1; it becomes 1 only when no board scenarios are known
			// locally.
			int get_board_scenario = 0;
			foreach( StdChara.AppearanceData temp_data in chara_data._appearance_data.Values )
			{
				foreach( StdChara.AppearanceData.AppearanceStageData temp_stage in temp_data._stage_data ){
					// Ids of "-1" or empty are skipped, and repeated ids are not removed before
					// ReadScenarioInfoRequest.
					if( temp_stage._adv_id != "-1" && !string.IsNullOrEmpty( temp_stage._adv_id ) ){
						if( GameLib.GameMgr.GetInstance().GetScenarioUserInfoData( temp_stage._adv_id ) == null )
						{
							http_access	=	true;
						}
						adv_list.Add(temp_stage._adv_id);
					}
				}
			}

			// ボードシナリオが無い場合はサーバから取得する.
			List<Adv.StdAdv.ScenarioInfo> board_scenario = GameLib.GameMgr.GetInstance().GetScenarioInfoArray_fromBoardScenario( chara_data._chara_id );
			// A character with no board scenarios yet sends 1; otherwise the known board scenario
			// ids join adv_list.
			if ( ( board_scenario.Count == 0 ) ) {
	            get_board_scenario = 1;
	            http_access = true;
	        } else {
	            foreach( Adv.StdAdv.ScenarioInfo scenario_info in board_scenario ){
	                adv_list.Add( scenario_info._adv_id );
	            }
	        }

			// サーバから親密度データを取得
			_http_loader.Startup();
			_http_loader.AddRequest( "get_data" , Common.GetWebServerURL( "web/scenario/get_data.php" ),
                new Dictionary<string, object>{ { "chara_id", chara_data._chara_id }, { "get_board_scenario", get_board_scenario} });
			_http_loader.StartRequest();

			while( !_http_loader.IsCmpAll() )
			{
				yield return 0;
			}

			// 取得したシナリオステータスでシナリオ情報を取得.
			Dictionary<string, object> ret_data = _http_loader.GetResponceData( "get_data" );
			// Stored before the board loop below, so the GetScenarioUserInfoData calls there see
			// the new user data.
			GameLib.GameMgr.GetInstance().SetScenarioUserInfoData( ret_data["scenario_user"] );


			// Headers are replaced only when the response carries them; otherwise headers from an
			// earlier run stay in use.
			if( ret_data.ContainsKey( "board_header_data" ) ){
				// ヘッダーデータのパース.
				_board_header_data = new Dictionary<int, ValsaTiaList.VVBoardHeaderData>();

				IDictionary data_list = (IDictionary)ret_data["board_header_data"];

				foreach( DictionaryEntry entry in data_list )
				{
					// Each header entry must be a string-keyed dictionary whose "board_number" is
					// a boxed int. Any other boxed type makes the unboxing cast throw
					// InvalidCastException, and a repeated board number makes Add throw.
					Dictionary<string, object> data = (Dictionary<string, object>) entry.Value;

					// ボード番号取得.
					int board_number = (int) data[ "board_number" ];

					// ヘッダー情報の作成、管理変数への追加.
					ValsaTiaList.VVBoardHeaderData header_data = new ValsaTiaList.VVBoardHeaderData( data );
					_board_header_data.Add( board_number, header_data );

					// シナリオIDを登録.
					adv_list.AddRange( _board_header_data[ board_number ]._scenario_ids );
				}
			}

            ///--------------------------------------------------------------
            /// シナリオ情報の取得.
            ///--------------------------------------------------------------
			GameLib.GameMgr.GetInstance().ReadScenarioInfoRequest( adv_list.ToArray(), null );

			///--------------------------------------------------------------
			/// ボードのマスターデータ読み込み.
			///--------------------------------------------------------------
			if( _board_data == null )
			{
				// Loaded only while _board_data is null, so later runs reuse it. Only entries for
				// this character are kept, and a repeated board number keeps the last entry.
				_board_data = new Dictionary<int, ValsaTia.VVBMasterData>();

				int error_id = 0;
				Dictionary<string, object> data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath( VVB_MASTER_DATA ), "YOUR_LOCAL_DB_KEY", out error_id );

				foreach( string key in data.Keys )
				{
					Dictionary<string, object> oneData = (Dictionary<string, object>)data[ key ];
					ValsaTia.VVBMasterData masterData = new ValsaTia.VVBMasterData( oneData );

					if( masterData._charaId != chara_data._chara_id )
					{
						continue;
					}

					_board_data[ masterData._boardNumber ] = masterData;
				}
				// Yields one frame after parsing the file.
				yield return 0;
			}

			// シナリオ情報の取得待ち.
			while( GameLib.GameMgr.GetInstance().IsReadingScenarioInfo() )
			{
				// Waits for the scenario info requested above; the master data load runs while
				// that request is pending.
				yield return 0;
			}

			///--------------------------------------------------------------
			/// UI系リソース初期化.
			///--------------------------------------------------------------
			_list.SetNum( 0 );
			_list_camera.SetTarget( _list );

			// キャラパーツの作成
			_list_data = new Dictionary<string, CharaScenarioUnit>();

			// total_height sums each row's height plus the margin, and each row is placed at
			// -total_height before that sum grows, so rows stack downward. height ends up holding
			// the last row's height, or 0 if no row is made.
			float total_height = 0.0f;
			float height = 0.0f;
			// キャラパーツの作成
			foreach( StdChara.AppearanceData data in chara_data._appearance_data.Values )
			{
				// 一つでもデータが足りない場合は作成しない.
				bool create = true;
				// An appearance is skipped if any stage lacks an id or lacks scenario info, so a
				// partly known appearance gets no row.
				foreach( StdChara.AppearanceData.AppearanceStageData stage_data in data._stage_data )
				{
					if( string.IsNullOrEmpty( stage_data._adv_id ) )
					{
						create = false;
						break;
					}

					if( GameLib.GameMgr.GetInstance().GetScenarioInfo( stage_data._adv_id ) == null )
					{
						create = false;
						break;
					}
				}

				if( !create )
				{
					continue;
				}

				GameObject obj = Instantiate( Resources.Load("Prefabs/Chara/CharaScenarioUnit") ) as GameObject;
				_list.SetObjectParam( ref obj , -1 );

				// ボタンの位置を修正
				obj.transform.localPosition	=	new Vector3( 0.0f , -total_height , 0.0f );

				CharaScenarioUnit content = obj.GetComponent<CharaScenarioUnit>();
				height = content.Init( data );
				// With heights 3.43 and then 2.58, the rows sit at 0 and -3.51, and total_height
				// ends at 6.17.
				total_height += height + CharaScenarioUnit._height_margin;

                _list.AddNum(content.gameObject, 0, -height);

				// データ保持に使用
				_list_data.Add( data.Appearance , content );
			}
			// キャラパーツの作成.
			if( _board_header_data != null )
			{
				foreach( ValsaTiaList.VVBoardHeaderData data in _board_header_data.Values ){
					// ボードに登録されているシナリオが見れない場合は作成しない.
					List<string> board_adv_list = new List<string>();
					for( int i = 0; i < data._scenario_ids.Count; ++i ){
						// A board row lists only scenarios that have user info. A board with no
						// such scenario, or with no master data for its number, gets no row.
						if( GameLib.GameMgr.GetInstance().GetScenarioUserInfoData( data._scenario_ids[i] ) != null ){
							board_adv_list.Add( data._scenario_ids[ i ] );
						}
					}

					// ScenarioMasterが存在しなかった場合何も表示しない.
					if (board_adv_list.Count > 0){
						if (!_board_data.ContainsKey( data._board_number ) ){
							continue;
						}

						GameObject obj = Instantiate( Resources.Load("Prefabs/Chara/CharaScenarioUnit") ) as GameObject;
						_list.SetObjectParam( ref obj , -1 );

						// ボタンの位置を修正
						obj.transform.localPosition	=	new Vector3( 0.0f , -total_height , 0.0f );

						CharaScenarioUnit content = obj.GetComponent<CharaScenarioUnit>();
						height = content.Init( board_adv_list, chara_data, _board_data[ data._board_number ]._title );
						total_height += height + CharaScenarioUnit._height_margin;
	                    _list.AddNum(content.gameObject, 0, -height);

						// データ保持に使用
						_list_data.Add( "9999_" + data._board_number , content );
					}
				}
			}

			// スクロールバー設定.
            float specialContentHeight = 4f;
            // Both values use the last row's height; with the example above, the limit is 6.17 -
            // 2.58 = 3.59 and the offset is 2.58 - 4 = -1.42.
            _list.SetScrollLimit(0f, total_height - height);
            _list.SetScrollOffset(0f, height- specialContentHeight);
            ScrollControlListBar bar = _list.GetBar();

			if( bar != null ){
				bar.SetScale();
			}

            if( loading_panel )
			{
				// loading終了
				GameLib.GameMgr.GetInstance().EndIndicatorPanel();
			}

			// Set only after the rows and scroll settings are done, and never reset in this class.
			_loaded = true;
		}
								
		#endregion
	}
}
