/*
 * Drives the facility management screen, which has three views: a selection view of the three
 * facilities, a detail view for upgrading one facility or shortening its construction, and a staff
 * view for assigning characters to a facility's slots. The scene lifecycle overrides load server
 * data, assets and sounds, and ManageUpdate then compares the scene type held by StdManage with
 * its cached copy and runs one-time setup on each change. Request coroutines call web endpoints
 * and store the responses back into StdManage. Static fields cache StdManage lists, which
 * fnc_setManagerUserData refreshes and the view methods read to fill UI objects found by name.
 * Buttons, footer callbacks and timers change StdManage state and call ManageUpdate(true) again to
 * redraw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Team;

namespace Manage
{
	public class ManageManager	: CommonManager
	{

		/// <summary>
		/// Key under which InitScene_Step2 starts asset loading, which IsStartSceneOK and
		/// IsStartSceneOK_Step2 poll for completion, which DestoryScene releases, and which
		/// ShowCharaDetailWindow hands to the detail window.
		/// </summary>
		private const string ASSET_CTRL_KEY = "ManageManager";	//!< ロードアセットキー
		/// <summary>
		/// InitScene_Step2 loads these sound effects and DestoryScene unloads them, both from this
		/// same array, so an entry added here is handled at both ends.
		/// </summary>
		private readonly string[] _load_se = new string[]
		{
		 	"se_0008",
			"se_0009",
			"se_0107"
		};

		/// <summary>
		/// While true, UpdateAfter calls ManageUpdate on every pass. fnc_SetSceneData clears it for
		/// each scene type it handles, so after the first full redraw the screen is redrawn only by
		/// explicit ManageUpdate calls from coroutines, buttons and footer callbacks.
		/// </summary>
		private bool _update_manage = true;			// 管理画面更新許可
		
		// 初期取得リスト数
		private const int INIT_LIST_NUM = 50;

		[SerializeField]	GameObject		_manage_select;					//!< 左に表示される管理画面  
		[SerializeField]	GameObject		_manage_dialog;					//!< 管理画面強化確認ダイアログ
		[SerializeField]	GameObject		_manage_short_dialog;			//!< 管理画面強化短縮確認ダイアログ
		[SerializeField]	GameObject		_manage_view_dialog;			//!< 管理画面_建設確認詳細ダイアログ
		[SerializeField]	GameObject		_manage_short_view_dialog;		//!< 管理画面_建設短縮確認詳細ダイアログ
		[SerializeField]	GameObject		_footer_interface;				//!< フッターデータ
		[SerializeField]	GameObject		_manage_detail;					//!< クラブ選択が表示されている画面
		[SerializeField]	GameObject		_manage_staff;					//!< 左下に表示されている要員画面
		[SerializeField]	GameObject		_manage_act_log_list;			//!< 実績リストスクロール
		[SerializeField]	GameObject		_manage_act_log_node_org;		//!< 実績リストの1件分
		[SerializeField]	GameObject		_manage_staff_list;				//!< 全スタッフリスト
		[SerializeField]	GameObject		_manage_staff_node_org;			//!< スタッフリストの1件分
		[SerializeField]	GameObject		_left_area;						//!< 左画面
		[SerializeField]	GameObject		_right_area;					//!< 右画面
		[SerializeField]	GameObject		_panel_staff;					//!< スタッフ要員配置パネル
		[SerializeField]	GameObject		_staff_select_tab;				//!< スタッフリスト 事業所選択タブ
        [SerializeField] ButtonAction _button_sort;//ソートボタン, ソートダイアログ
        [SerializeField] TextUnit _text_sort;
        [SerializeField]  GameObject _btn_can_put; //出撃可能絞り込みボタン
        /// <summary>
        /// ListSortParamInit creates this dialog each time the staff view is entered.
        /// ChangeStaffList reads its current sort and filter, so ListSortParamInit must have run
        /// before ChangeStaffList is used.
        /// </summary>
        private ConfirmSort _confirm_sort;
		
		// スタッフリスト
		private List<StdManage.ManageDeckCharaData>		_mg_staff_chara_view_list = null;	//!< 表示稼動中スタッフリスト
		private List<GameObject>					_mg_staff_node_list = null;			//!< スタッフリスト表示用オブジェクトリスト

		private static TextUnit							_text_build_lv			=null;
		private static TextUnit							_text_build_base		=null;
		private static TextUnit							_text_build_boost		=null;
		private static TextUnit							_text_pos_gp			=null;		//!< 持ち合わせ額
		private static TextUnit							_text_use_gp			=null;		//!< 消費額
		private static TextUnit							_text_remain_gp			=null;		//!< 残額
		private static TextUnit							_text_before_build_lv	=null;		//!< 強化前建設情報
		private static TextUnit							_text_before_build_base	=null;
		private static TextUnit							_text_before_staff_num	=null;
		private static TextUnit							_text_after_build_lv	=null;		//!< 強化後建設情報
		private static TextUnit							_text_after_build_base	=null;
		private static TextUnit							_text_after_staff_num	=null;


		private static TextUnit							_navi_text_01			=null;		//!< ナビテキスト
		private static TextUnit							_navi_text_02			=null;	

		/// <summary>
		/// Each request coroutine stores a new loader here, then keeps polling and reading this
		/// field until its response has arrived.
		/// </summary>
		private static HttpLoader						_http_loader			=null;
		
		/// <summary>
		/// Holds the entry of the user data list at index _mg_manage_type, refreshed by
		/// fnc_setManagerUserData. While the index is -1 in the selection view, the earlier entry
		/// is kept.
		/// </summary>
		private static StdManage.ManageBuildUserData	_mg_manage_user_data			;		//!< 選択中建設データ
		private static List<StdManage.ManageBuildUserData>	_mg_manage_user_data_list		=null;		//!< 建設リストデータ
		private static StdManage.ManageBaseBuildData		_mg_manage_base_data			;		//!< 基本建設データ
		/// <summary>
		/// Entry from the kind-1 build data list, at the same index as _mg_manage_base_data. When
		/// its _lv equals the current _lv, the code treats the facility as having no further
		/// upgrade. Its _need_gold, _speed_use_num and _base_val feed the upgrade and shorten
		/// dialogs.
		/// </summary>
		private static StdManage.ManageBaseBuildData		_mg_next_manage_base_data		;		//!< 次基本建設データ
		private static List<StdManage.ManageBaseBuildData>	_mg_manage_base_data_list		=null;		//!< 基本建設リストデータ
		private static List<StdManage.ManageBaseBuildData>	_mg_next_manage_base_data_list	=null;		//!< 次基本建設リストデータ
		
		// スタッフ要員選択状態　
		private static List<StdManage.ManageDeckCharaData>		_mg_staff_chara_list		=null;		//!< スタッフ稼動リストデータ
		/// <summary>
		/// Candidate characters in display order. The scroll list's node callback indexes this list
		/// by node index, so it must stay aligned with _dispCharaDataList.
		/// </summary>
		private static List<StdManage.ManageDeckCharaData>		_mg_user_chara_list			=null;		//!< スタッフ候補リストデータ
		
		// 管理画面選択状態
		private static int							_mg_scene_type			= 0;						//!< 管理画面シーンタイプ
		/// <summary>
		/// Facility index used on every per-facility list. Entering the selection view sets it to
		/// -1 so that no single facility is selected there.
		/// </summary>
		private static int							_mg_manage_type			= 0;						//!< 管理画面対象選択タイプ選択中画面(0:会社 |1,スタジアム | 2,クラブハウス)
		
		/// <summary>
		/// Cached copy of the dialog flag. ManageUpdate compares it with
		/// StdManage.getAppDialogViewFlg() in the detail view to redraw when a dialog opens or
		/// closes.
		/// </summary>
		private bool								_mg_manage_dialog_flg					= false;		//!< 管理画面確認ダイアログ表示フラグ
		
		/// <summary>
		/// InitManageData sets this once the server response is stored, and IsStartSceneOK returns
		/// it as its final check.
		/// </summary>
		private bool								_start_scene_chk						= false;		//!< シーン遷移チェック
		/// <summary>
		/// Set in StartScene_Step2 and cleared by UpdateChangeStaffData. While it is true,
		/// UpdateAfter passes it to ManageUpdate, and IsEndSceneOK keeps the scene from ending.
		/// </summary>
		private bool								_chk_scene_flg							= false;		//!< シーン変更フラグ
		/// <summary>
		/// Asks for a full fnc_setManageViewData at the end of ManageUpdate. Only Init clears it,
		/// so once it is set, every later ManageUpdate ends with a full redraw.
		/// </summary>
		private bool								_chk_view_update_flg					= false;		//!< 画面表示更新フラグ
	
		/// <summary>
		/// Counts ManageUpdate calls in the selection view. It is reset to 0 on entry, and the
		/// navigation text advances each time it passes 180.
		/// </summary>
		private int									_mg_update_cnt;											//!< 更新チェックカウント
		/// <summary>
		/// Index 0 to 2 of the navigation message shown next. fnc_SetManageSelectNaviViewData wraps
		/// it back to 0 once it passes 2.
		/// </summary>
		private int									_mg_navi_type							= 0;			//!< ナビゲーションタイプ
		/// <summary>
		/// Remaining-time text written by UpdateBuildingTime and shown in the shorten dialog. After
		/// each pass it holds the text of the last facility with a build start time, checked in
		/// company, stadium, clubhouse order.
		/// </summary>
		private string								_build_time								= null;			//!< 建設時間		
		/// <summary>
		/// Set when ManageUpdate sees a new scene type, and cleared by that scene's branch after
		/// its one-time setup.
		/// </summary>
		private bool								_scene_change_flg						= false;

		/// <summary>
		/// These three objects are the targets whose "_dytext_underconstruction_time" text
		/// UpdateBuildingTime writes, one per facility. fnc_SetManageBuild,
		/// fncSetManageBuildViewData and the shorten dialog each assign them, so the timer writes
		/// into whichever view last drew that facility.
		/// </summary>
		private GameObject							_mg_tmp_com_obj							= null;			//!< 建設中オブジェクト
		private GameObject							_mg_tmp_sta_obj							= null;			//!< 建設中オブジェクト
		private GameObject							_mg_tmp_club_obj						= null;			//!< 建設中オブジェクト

        //ソートウィンドウ
        private Dictionary<int, StdChara.CharaDataEx> sort_chara_list;
		
		/// <summary>
		/// Reset to 0 on entering the staff view and on each tab switch.
		/// </summary>
		private int									_staff_list_no;		//!< スタッフ要員番号

		//詳細ウィンドウ
		[SerializeField] GameObject _charaDetailWindow;
		/// <summary>
		/// Character shown in the staff view's selected panel, or null when the chosen slot is
		/// empty. The remove and detail buttons read it when clicked, not when they are set up.
		/// </summary>
		private StdChara.CharaDataEx _detail_chara_data;

		//全スタッフリストオブジェクト
		private Dictionary<int, GameObject>					_player_list_obj;		//!< 全スタッフリスト管理テーブル

		// データロード中フラグ
		private bool _isLoading		=	false;
        //リスト絞り込み（デッキチーム外のみ出撃可能）
        private bool _isNarrowDown = false;
		//リストカウント
		private int		_list_num;
		public delegate void UpdateManageExtendData_AfterFunc();
		static UpdateManageExtendData_AfterFunc awc = null;
		static ScrollControlListObject.DelegateFunc	awd = null;
		/// <summary>
		/// One-shot callback run after UpdateManageExtendData completes, then replaced with an
		/// empty lambda so that it runs once per assignment. Starting from an empty lambda means
		/// the call never needs a null check.
		/// </summary>
		UpdateManageExtendData_AfterFunc _update_manage_extend_data_after_func = () => {};  //後で実行したい処理を保存
        private List<GameObject> _scroll_obj_list = new List<GameObject>(); //スクロールリストに表示しているオブジェクトリスト

		// リスト更新フラグ
		private bool	_isDispCharaListUpdate = false;	//!< キャラリスト

		/// <summary>
		/// Character data handed to the staff scroll list by fnc_updateStaffList. GetListCharaList
		/// rebuilds it, and _isDispCharaListUpdate marks it for upload.
		/// </summary>
		private List<StdChara.CharaDataEx> _dispCharaDataList;	//!< リスト表示キャラデータ

		// ソート状態
		private StdChara.SORT _sort = StdChara.SORT.NONE;
		/// <summary>
		/// Sort and filter last applied through ExeSortList. _sort picks the label text.
		/// </summary>
		private StdChara.FILTER _filter = StdChara.FILTER.NONE;

		//! アイテム保持クラス
		UserItemHolder item_holder = Singleton<UserItemHolder>.GetInstance();
        //短縮付近の処理
        bool _extend_btn_view_flg = true;

		public ManageManager(){
		}

		public override void AwakeBefore()
		{
		}
		
		public override void AwakeAfter()
		{
		}

		
		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Init()
		{
			// Resets the screen state. _mg_update_cnt starts at 180, but entering the selection
			// view resets it to 0 before it is used.
			_mg_scene_type = 0;
			_mg_manage_type = 0;
			_mg_manage_dialog_flg = false;
			_start_scene_chk = false;
			_chk_scene_flg = false;
			_chk_view_update_flg = false;
			_mg_update_cnt = 180;
			_mg_navi_type = 0;
			
			_mg_tmp_com_obj = null;
			_mg_tmp_sta_obj = null;
			_mg_tmp_club_obj = null;
			
			_staff_list_no = 0;
            _isNarrowDown = false;

            // The narrow-down toggle starts in the unselected state, matching _isNarrowDown =
            // false.
            Common.GetFindGameObj(_btn_can_put, "narrow").SetActive(true);
            Common.GetFindGameObj(_btn_can_put, "narrow-selected").SetActive(false);
            _btn_can_put.GetComponent<ButtonAction>().SetPlaySe("se_0001");
            _btn_can_put.GetComponent<ButtonAction>().SetActionFunction(
            () =>
            {
                // Flips both child objects so that exactly one of them is shown. The selected
                // child's new state decides whether the list drops characters that IsOutChara
                // reports.
                GameObject selected = Common.GetFindGameObj(_btn_can_put, "narrow-selected");
                selected.SetActive(!selected.activeSelf);

                GameObject all = Common.GetFindGameObj(_btn_can_put, "narrow");
                all.SetActive(!all.activeSelf);

                if (selected.activeSelf)
                {
                    ChangeStaffListByDeck(true);
                }
                else
                {
                    ChangeStaffListByDeck(false);
                }
                // After the rebuild, the scroll position is reset to rate 0, since the list length
                // may have changed.
                _manage_staff_list.GetComponent<ScrollControlList>().SetPosY_fromRate(0, true, true);
                
            }
                );
                    
		}
		
		/// <summary>
		/// シーン開始前の初期化
		/// </summary>
		public override void InitScene()
		{

			//Tapjoyトラッキング
			AdvertiseTapjoy.GetInstance().TrackEvent("vev", "manage", 1);

			// 初期化
			StdManage.initManageAppData();
			// StdManage app and DB data are reset here, before InitManageData fills them from the
			// server response.
			StdManage.initManageDBData();
		
			// 管理情報取得
			StartCoroutine("InitManageData");
			
			// 背景、短冊のロード
			LoadBGAsset(ASSET_CTRL_KEY);

            //　一回全部プリコンピュートしとく
            Dictionary<int, StdChara.CharaDataEx> data = GameLib.GameMgr.GetInstance().GetCharaDataArray();
            // Calls PrecomputeFilter once on every character in the game manager's data, before
            // any staff list is built or sorted.
            foreach (StdChara.CharaDataEx charadata in data.Values)
            {
              charadata.PrecomputeFilter();            
            }

            //　リスト、ノードの準備する

            ScrollControlList scrollList = _manage_staff_list.GetComponent<ScrollControlList>();

            // Removes any nodes left from an earlier list before the pooled list is configured.
            this.fnc_deleteStaffList();

            // Loads the template node from resources and keeps it inactive; the scroll list builds
            // its nodes from it.
            var player_data = Instantiate(Resources.Load("Prefabs/Manage/PlayerList")) as GameObject;
            player_data.SetActive(false);

            scrollList.SetNum(0);
            scrollList.SetUseBaseObject(true);
            scrollList.SetReverseOffset(1);
            // The first callback fills a node from the CharaDataEx given through
            // SetBaseObjectList. The second wires the node's icon using the ManageDeckCharaData at
            // the same index in _mg_user_chara_list.
            scrollList.CreateBaseObject(player_data, 8, (a_self, a_temp) =>
            {
                StdChara.CharaDataEx sample = (StdChara.CharaDataEx)a_temp;
                ManageListUnit listUnit = a_self.gameObject.GetComponent<ManageListUnit>();
                listUnit.SetCharaDetail(sample);


            }, (a_self, a_temp) =>
            {
                       StdChara.CharaDataEx copy_chara = (StdChara.CharaDataEx)a_temp;

                       // The node index is used directly on _mg_user_chara_list, so that list must
                       // match _dispCharaDataList in order and length. ExeSortList and
                       // GetListCharaList both filter with IsOutChara when narrowing is on.
                       StdManage.ManageDeckCharaData staffCharaData = _mg_user_chara_list[a_self.index];

                       this.fnc_setupStaffNode(a_self.gameObject, staffCharaData, target_chara =>
                       {
                           // Picking a candidate records it for the slot chosen by
                           // getManageDeckChangeManId in the current facility, and ChangeStaffData
                           // applies it locally. The deck reaches the server later, through
                           // UpdateChangeStaffData at scene end or with an upgrade request.
                           StdManage.ManageDeckUserData change_manage_user_data = StdManage.getChangeStaffDeckData(StdManage.getAppManageType(), StdManage.getManageDeckChangeManId()); 
                           StdManage.setChangeStaffReferenceData(change_manage_user_data, target_chara._man_id);

                           ChangeStaffData();

                           AudioManager.PlaySe("se_0009", null, false, null);
                           ManageUpdate(true);
                       });

            });
            
		}

		/// <summary>
		/// シーンを開始してもいい状態かどうか
		/// </summary>
		/// <returns><c>true</c>, if start scene was ised, <c>false</c> otherwise.</returns>
		public override bool IsStartSceneOK()
		{
			// 再取得
			if( !GameLib.GameMgr.GetInstance().IsFinishInitMenu() ){
				// Waits until the menu data requested in InitManageData has arrived.
				return	false;
			}

			// 管理画面データ
			if( !Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY) ){
				return	false;
			}

			// True once InitManageData has stored the server response.
			return	_start_scene_chk;
		}
		
		/// <summary>
		/// シーン開始。
		/// </summary>
		public override void StartScene()
		{
			// The background is set up here and again on every full redraw in
			// fnc_setManageViewData.
			SetupBG();
		}
	
		/// <summary>
		/// 開始シーン２フレーム目
		/// </summary>
		public override void InitScene_Step2()
		{
			
			// Starts character icon loading. IsStartSceneOK_Step2 waits for the icons, the manage
			// assets and the sound effects before StartScene_Step2 draws the screen.
			GameLib.GameMgr.GetInstance().StartLoad_CharaIcon();

			// All three loads register under ASSET_CTRL_KEY, the key that IsStartSceneOK_Step2
			// polls and DestoryScene releases.
			Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_ManageAll(this, 0, ASSET_CTRL_KEY);
			Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_ManageAll(this, 1, ASSET_CTRL_KEY);
			Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_ManageAll(this, 2, ASSET_CTRL_KEY);
			
			
			foreach( string se_data in _load_se )
			{
				AudioManager.LoadSe(se_data);
			}
		}
		
		public override bool IsStartSceneOK_Step2()
		{
			// All three kinds of loading must finish before the screen is drawn.
			if (GameLib.GameMgr.GetInstance().IsLoading_CharaIcon ())	{	return false;	}
			
			if( !Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY) ){
				return	false;
			}
			
			if( !SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd() )
			{
				return	false;
			}
			
			return true;
		}

		public override void StartScene_Step2()
		{

			// First full draw, using the data cached by InitManageData.
			fnc_setManageViewData();
			
			// Lets UpdateAfter drive ManageUpdate, and makes IsEndSceneOK wait until
			// UpdateChangeStaffData clears this flag at scene end.
			_chk_scene_flg = true;
			
			
			ManageUpdate(true);

			// The login bonus notice is skipped while this scene runs a tutorial.
			if (!Singleton<SceneTutorialManager>.GetInstance().IsSceneHaveTutorial)
			{
				ConfirmLoiginBonus.ShowLoginBonusNotification ();
			}
		}

		public override void Preparation()
		{
			
		}
		
		public override void StartBefore()
		{
		}
		
		public override void StartAfter()
		{
		}
		
		public override void UpdateBefore()
		{

		}
		
		public override void UpdateAfter()
		{
			
			// The first fnc_SetSceneData call clears _update_manage, so this path stops after the
			// first redraw.
			if(_update_manage)
			{
				ManageUpdate(_chk_scene_flg);
			}
		}
		
		public override void StartEndScene()
		{

			// Sends the staff assignments made during the scene. The coroutine clears
			// _chk_scene_flg when the request is done, or at once when there is nothing to send.
			StartCoroutine("UpdateChangeStaffData");
		}
		
		public override bool IsEndSceneOK()
		{
			// The scene can end only once _chk_scene_flg is false.
			bool	end_scene_chk	= true;
			
			// チェックで管理情報取得している場合は待機
			if( _chk_scene_flg )
			{
				end_scene_chk = false;
			}
			
			return	end_scene_chk;
		}
		
		
		/// <summary>
		/// シーン終了の確認後に破棄。
		/// </summary>
		public override void DestoryScene()
		{
			// Assetを解放
			GameLib.GameAssetMgr assetMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
			// Releases what InitScene_Step2 loaded under the key, then the sound effects and the
			// loaded character data.
			assetMgr.ReleaseAsset(ASSET_CTRL_KEY, false);
			
			
			foreach( string se_data in _load_se )
			{
				AudioManager.UnloadSe(se_data);
			}
		
			GameLib.GameMgr.GetInstance().ReleaseChara();
		}
		
		/// <summary>
		/// 管理画面アップデート
		/// </summary>
		/// <param name="a_start_chk">開始チェックフラグ</param>
		public void ManageUpdate( bool a_start_chk )
		{

			// 未初期化の場合は処理しない
			if( !a_start_chk )	return;
			
			// 管理シーン取得
			int chk_scene_type = StdManage.getAppSceneType();
			// The scene type comes from StdManage, which buttons and footer callbacks change. A
			// change here triggers the new scene's one-time setup in the branches below.
			if( _mg_scene_type != chk_scene_type ) {
				_mg_scene_type = chk_scene_type;
				_scene_change_flg = true;
			}
			
			switch( _mg_scene_type )
			{
				// 管理画面選択中
				case (int)StdManage.SceneType.SCENE_SELECT:
					// Entering the selection view. StartCoroutine runs CheakUpdateManageData up to
					// its first yield before returning, so its fnc_setManagerCommonData call
					// happens before _mg_manage_type is set to -1 here. User data is then reloaded
					// with no facility selected, slot 1 is chosen, and the activity log is
					// cleared.
					if( _scene_change_flg ) {
						StartCoroutine("CheakUpdateManageData");
						_mg_manage_type = -1;
						fnc_setManagerUserData();
						StdManage.setManageDeckChangeManId( 1 );
						StdManage.setManageStaffListCreateFlg( false );
						fnc_deleteActLogList();
						_mg_update_cnt = 0;
						_chk_view_update_flg = true;
						_scene_change_flg = false;
					}
					// The counter restarts at 0 on entry, and once it passes 180 the navigation
					// text advances and the counter resets.
					_mg_update_cnt++;
					if( 180 < _mg_update_cnt ) {
						fnc_SetManageSelectNaviViewData();
						_mg_update_cnt = 0;
					}
					break;
				// 管理詳細画面中
				case (int)StdManage.SceneType.SCENE_MAIN:
					// Entering the detail view takes the facility chosen through StdManage and
					// starts the server check, which redraws when it finishes.
					if( _scene_change_flg ) {
						int chk_manage_type = StdManage.getAppManageType();
						if( _mg_manage_type != chk_manage_type ) {
							_mg_manage_type = chk_manage_type;
						}
						StartCoroutine("CheakUpdateManageData");
						_scene_change_flg = false;
					}

					// Starts an upgrade request when StdManage reports one pending and none is
					// running. Clearing the flag at once keeps later calls from starting a second
					// request.
					if( StdManage.getManageUpdateDataFlg() && !_isLoading )
					{
						StartCoroutine("UpdateManageExtendData");
						StdManage.setManageUpdateDataFlg(false, StdManage.UpdateType.NONE);
					}

					// When StdManage opens or closes the confirmation dialog, this requests a
					// redraw and lets the tutorial continue.
					bool chk_dialog_mg = StdManage.getAppDialogViewFlg();
					if( _mg_manage_dialog_flg != chk_dialog_mg ) {
						_mg_manage_dialog_flg = chk_dialog_mg;
						_chk_view_update_flg = true;
						Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = false;
					}
					break;
				// 要員設定画面
				case (int)StdManage.SceneType.SCENE_STAFF:
					// The tab control is read on every call so that a tab switch by the user is
					// detected below.
					TabControl tab_control = _staff_select_tab.gameObject.GetComponent<TabControl> ();
					// Entering the staff view shows the tab of the current facility, selects slot
					// 1, sets up sorting and builds the candidate list.
					if ( _scene_change_flg ) {	
						tab_control = _staff_select_tab.gameObject.GetComponent<TabControl> ();						
						tab_control.ChangeTab (_mg_manage_type);
							
						StdManage.setManageDeckChangeManId( 1 );
						_chk_view_update_flg = true;
						_scene_change_flg = false;
                        // Must run before fnc_createStaffList: it sorts _mg_user_chara_list and
                        // creates _confirm_sort, which ChangeStaffList reads later.
                        ListSortParamInit();
						_staff_list_no = 0;
						fnc_createStaffList(_mg_user_chara_list );
						
					}

					// A different tab index switches the facility. The index is written to
					// StdManage, user data is reloaded for it, and slot 1 is selected again.
					int chk_type = tab_control.getTabIndex();
					if( _mg_manage_type != chk_type ) {
						
						_mg_manage_type = chk_type;
						StdManage.setAppManageType( _mg_manage_type );
						fnc_setManagerUserData();
						StdManage.setManageDeckChangeManId( 1 );
						
						_staff_list_no = 0;
						_chk_view_update_flg = true;
					}
					// In this view the pending-update flag is only cleared, so no upgrade request
					// starts from here.
					if( StdManage.getManageUpdateDataFlg() )
					{
						StdManage.setManageUpdateDataFlg(false, StdManage.UpdateType.NONE);
					}
					// ChangeStaffData, UpdateChangeStaffData and the remove button set this flag.
					// It rebuilds the scroll list once per request.
					if( StdManage.getManageStaffListCreateFlg() )
					{
						StdManage.setManageStaffListCreateFlg(false);
						fnc_updateStaffList();
					}
					break;
			}
			
			// 画面情報更新
			if( _chk_view_update_flg )
			{
				// Full redraw; see _chk_view_update_flg.
				fnc_setManageViewData();
			}
			// 管理タイマーの起動チェック
			ChkManageTimerAct();
		}

	


		/// <summary>
		/// 管理情報取得
		/// </summary>
		private IEnumerator InitManageData()
		{
			// Asks the server for manage data, adding tutorial_flg=1 only when the scene has a
			// tutorial.
			Dictionary<string, System.Object> set_query = new Dictionary<string, System.Object>();

			if (Singleton<SceneTutorialManager>.GetInstance().IsSceneHaveTutorial) {
				set_query["tutorial_flg"] = 1;
				UnityEngine.Debug.Log ("manage tutorial flg:" + set_query["tutorial_flg"]);
			}
			// リクエスト開始
			GameLib.GameMgr.GetInstance().RequestMenuResponse();

			_http_loader = new HttpLoader();
			_http_loader.Startup();
			_http_loader.AddRequest( "scene_start", Common.GetWebServerURL("web/manage/get_manage_data.php"), set_query, HttpRequest2.SIMPLE_MODE.NONE, true);
			_http_loader.StartRequest();
			
			// Yields one frame per check until the request completes.
			while( !_http_loader.IsCmpAll() ) { yield return 0; }

			// メニューの初期化、フッター
			GameLib.GameMgr.GetInstance().InitStartMenu();
			// The menu and footer are set up after the request completes and before the response
			// is applied.
			GameLib.GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);

			// The response is stored in StdManage first. fnc_setManagerCommonData then reads the
			// scene and facility type, which fnc_setManagerUserData needs in order to index the
			// lists.
			Dictionary<string, System.Object> result_data = _http_loader.GetResponceData( "scene_start" );
			
			// レスポンスデータ取得
			StdManage.setManageDBData( result_data );
			
			fnc_setManagerCommonData();
			fnc_setManagerUserData();

			int chk_num = _mg_next_manage_base_data_list[_mg_manage_type]._speed_use_num;
		
			// Lets IsStartSceneOK pass.
			_start_scene_chk = true;
		}
		
		/// <summary>
		/// 管理情報アップデート
		/// </summary>
		private IEnumerator UpdateManageExtendData()
		{
			// Keeps ManageUpdate from starting a second upgrade request until this one has
			// completed.
			_isLoading		=	true;

			Dictionary<string, System.Object> set_query = new Dictionary<string, System.Object>();
			// update_type carries the dialog kind from StdManage, type the facility index, and
			// use_item_num the item cost read from the next-level data.
			set_query["update_type"] = StdManage.getDialogManageType();
			set_query["type"] = _mg_manage_type;
			set_query["use_item_num"] = _mg_next_manage_base_data._speed_use_num;
			List<StdManage.ManageDeckUserData> tmp_all_deck_data = StdManage.getAllStaffDeckData();
			string update_type = string.Empty;
			string update_man_id = string.Empty;
			string update_chara_id = string.Empty;
			// Joins each deck field with commas in list order. For example, three slots with _type
			// 0, 0 and 1 give "0,0,1". An empty deck list leaves all three strings empty.
			for( int i = 0; i < tmp_all_deck_data.Count; i++ )
			{
				if( i != 0 )
				{
					update_type += ",";
					update_man_id += ",";
					update_chara_id += ",";
				}
				update_type += tmp_all_deck_data[i]._type.ToString();
				update_man_id += tmp_all_deck_data[i]._man_id.ToString();
				update_chara_id += tmp_all_deck_data[i]._chara_id.ToString();
			}
			Debug.Log( "update_type:" + update_type );
			Debug.Log( "update_man_id:" + update_man_id );
			Debug.Log( "update_chara_id:" + update_chara_id );
			set_query["deck_type"] = update_type;
			set_query["deck_man_id"] = update_man_id;
			set_query["chara_man_id"] = update_chara_id;
			
			// Uses the same shared-loader pattern as InitManageData.
			_http_loader = new HttpLoader();
			_http_loader.Startup();
			_http_loader.AddRequest( "scene_extend", Common.GetWebServerURL("web/manage/exe_manage_extend.php"), set_query, HttpRequest2.SIMPLE_MODE.NONE, true);
			_http_loader.StartRequest();
			
			while( !_http_loader.IsCmpAll() ) { yield return 0; }
			
			Dictionary<string, System.Object> result_data = _http_loader.GetResponceData( "scene_extend" );
			
			// レスポンスデータ取得
			StdManage.setManageExtendDBData( result_data );
			// After the response is applied, user data is reloaded, the dialog is closed in both
			// StdManage and the cached flag, and a redraw is requested before ManageUpdate runs.
			fnc_setManagerUserData();
			StdManage.setAppDialogViewFlg( false );
			_mg_manage_dialog_flg = false;
			_chk_view_update_flg = true;
			Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = false;

			Common.Log2("fnc_Sucess_extend call_back!!",1);

			ManageUpdate(true);

			// ロード完了
			_isLoading = false;
			
			//後始末
			_update_manage_extend_data_after_func();
			// Reset after the call, so a callback set through SetUpdateManageExtendData_afterFunc
			// runs for one completed request only.
			_update_manage_extend_data_after_func = () => {};  //元に戻しておく
		}

		/// <summary>
		/// Single slot: a second call made before a request completes replaces the first callback.
		/// </summary>
		public void SetUpdateManageExtendData_afterFunc( UpdateManageExtendData_AfterFunc func )
		{
			_update_manage_extend_data_after_func = func;
		}

		/// <summary>
		/// 管理情報アップデート
		/// </summary>
		private IEnumerator UpdateChangeStaffData()
		{
			
			// Uses the same comma join as UpdateManageExtendData, but this query sends the types
			// under "type" instead of "deck_type".
			List<StdManage.ManageDeckUserData> tmp_all_deck_data = StdManage.getAllStaffDeckData();
			string update_type = string.Empty;
			string update_man_id = string.Empty;
			string update_chara_id = string.Empty;
			for( int i = 0; i < tmp_all_deck_data.Count; i++ )
			{
				if( i != 0 )
				{
					update_type += ",";
					update_man_id += ",";
					update_chara_id += ",";
				}
				update_type += tmp_all_deck_data[i]._type.ToString();
				update_man_id += tmp_all_deck_data[i]._man_id.ToString();
				update_chara_id += tmp_all_deck_data[i]._chara_id.ToString();
			}
			Dictionary<string, System.Object> set_query = new Dictionary<string, System.Object>();
			Debug.Log( "update_type:" + update_type );
			Debug.Log( "update_man_id:" + update_man_id );
			Debug.Log( "update_chara_id:" + update_chara_id );
			set_query["type"] = update_type;
			set_query["deck_man_id"] = update_man_id;
			set_query["chara_man_id"] = update_chara_id;
			// When the deck list is empty there is nothing to send, and the flag is still cleared
			// so that the scene can end.
			if( update_type != string.Empty ) {
				_http_loader = new HttpLoader();
				_http_loader.Startup();
				_http_loader.AddRequest( "scene_change_staff", Common.GetWebServerURL("web/manage/exe_change_staff.php"), set_query, HttpRequest2.SIMPLE_MODE.NONE, true);
				_http_loader.StartRequest();
				
				while( !_http_loader.IsCmpAll() ) { yield return 0; }
				
				Dictionary<string, System.Object> result_data = _http_loader.GetResponceData( "scene_change_staff" );
				
				// マネージャーデータ更新
				StdManage.setManageStaffDBData( result_data );
				// Reloads cached user data and asks for the staff list to be rebuilt. Clearing
				// _chk_scene_flg then lets IsEndSceneOK pass.
				fnc_setManagerUserData();
				StdManage.getManageDeckUserData(_mg_manage_type);
				StdManage.setAppDialogViewFlg( false );
				StdManage.setManageStaffListCreateFlg( true );
				_chk_scene_flg = false;

				Debug.Log("fnc_Sucess_change_staff call_back!!");
				
			}else{
				_chk_scene_flg = false;
				// Waits one frame before the coroutine ends.
				yield return 1;
			}
			
		}
		
		/// <summary>
		/// サーバを見て施設を立てていいか調べる
		/// </summary>
		private IEnumerator CheakUpdateManageData()
		{
			Dictionary<string, System.Object> set_query = new Dictionary<string, System.Object>();
			
			// The selection view sends update type 1 and skips the server call; the detail and
			// staff views use 0.
			int set_update_type = 0;
		
			if( _mg_scene_type == (int)StdManage.SceneType.SCENE_SELECT ) {
				set_update_type = 1;
			}else
				if( _mg_scene_type == (int)StdManage.SceneType.SCENE_MAIN ) {
				set_update_type = 0;
			}else
				if( _mg_scene_type == (int)StdManage.SceneType.SCENE_STAFF ) {
				set_update_type = 0;
			}
			
			// 管理情報取得
			fnc_setManagerCommonData();
			// Refreshes the cached scene type, facility type and user data before deciding whether
			// to contact the server.
			fnc_setManagerUserData();
			
			bool start_load_panel = false;
			if( set_update_type == 0 )
			{
				// The loading panel covers the whole check and is closed at the end, only when it
				// was opened here.
				GameLib.GameMgr.GetInstance().StartLoadingPanel();
				start_load_panel = true;
				
				// StdManage decides from the user data list whether a server check is needed. When
				// it is not, the view is just redrawn below.
				bool update = StdManage.IsUpdateManageData(_mg_manage_user_data_list);
				
				if( update )
				{
					set_query["update_type"] = set_update_type;
					set_query["type"] = _mg_manage_type;
					// Sends the current level of the selected facility.
					set_query["lv"] = _mg_manage_user_data._lv;
					
					_http_loader = new HttpLoader();
					_http_loader.Startup();
					_http_loader.AddRequest( "chk_update", Common.GetWebServerURL("web/manage/exe_chk_manage_data.php"), set_query, HttpRequest2.SIMPLE_MODE.NONE, true);
					_http_loader.StartRequest();
					
					while( !_http_loader.IsCmpAll() ) { yield return 0; }
					
					Dictionary<string, System.Object> result_data = _http_loader.GetResponceData( "chk_update" );
					
					// マネージャーデータ更新
					StdManage.cheakManageDBData( result_data );
					
					
					// Icons are reloaded after the server data changes, and they must finish
					// loading before the activity log is rebuilt.
					GameLib.GameMgr.GetInstance().StartLoad_CharaIcon();
					
					while (GameLib.GameMgr.GetInstance().IsLoading_CharaIcon ()) { yield return 0; }
					Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = false;

					// 実績情報更新
					fnc_deleteActLogList();
					UpdateActLogListData();
				}
			}else{
				
				// One-frame wait; the redraw below still runs afterwards.
				yield return 1;
			}
			
			// 画面表示更新
			_chk_view_update_flg = true;
			// The redraw and time text refresh run in every view once the check ends. ManageUpdate
			// does not restart this coroutine, because _scene_change_flg is already false by now.
			ManageUpdate(true);
			UpdateBuildingTime();
			
			if( start_load_panel )
			{
				GameLib.GameMgr.GetInstance().EndLoadingPanel();
			}

			Debug.Log("chk call back end");
		}

		/// <summary>
		/// 固定スタッフリストセット
		/// </summary>
		private void fnc_deleteStaffList()
		{
			// スクロールリスト取得
			ScrollControlList scrollList = _manage_staff_list.GetComponent<ScrollControlList>();
			
			// 子要素削除
			Common.DeleteChildAll(_manage_staff_list);
			// After the child nodes are removed, clears the list's object and renderer bookkeeping
			// and sets its count to 0.
			scrollList.ClearObjectList();
			scrollList.ClearRendererList();
			scrollList.SetNum(0);
			Common.Log2("リストリセット",1);
		}
		

		/// <summary>
		/// 動的のスタッフリスト再生成セット
		/// </summary>
		private void fnc_createStaffList( List<StdManage.ManageDeckCharaData> src_list )
		{
			
			Debug.Log ("fnc_createStaffList");

			ScrollControlList scrollList = _manage_staff_list.GetComponent<ScrollControlList>();

            // Builds the display list (filtered when narrowing is on) and marks it for upload,
            // then resets the count and uploads.
            List<StdChara.CharaDataEx> dict = GetListCharaList(src_list);
            _dispCharaDataList = dict;
            _isDispCharaListUpdate = true;

            
			Common.Log2("リスト作成",1);
			scrollList.SetNum(0);
            fnc_updateStaffList();
		}

		public void fnc_updateStaffList()
		{
			
			Debug.Log ("fnc_updateStaffList");
			
			ScrollControlList list_data = _manage_staff_list.GetComponent<ScrollControlList>();

			// The base object list is replaced only when flagged; otherwise the existing items are
			// just refreshed in place.
			if( _isDispCharaListUpdate )
			{
                List<object> object_list = new List<object>();

                for (int i = 0; i < _dispCharaDataList.Count; i++)
                {
                    object_list.Add(_dispCharaDataList[i]);
                }

                list_data.SetBaseObjectList(object_list);
                list_data.UpdatePos();

				_isDispCharaListUpdate	= false;
			}
			
			// リスト更新
			list_data.UpdateBaseObject(true, true);

			Common.Log2("リスト更新",1);
		}
		
		/// <summary>
		/// スタッフノードの設定
		/// </summary>
		private void fnc_setupStaffNode( GameObject staff_node, StdManage.ManageDeckCharaData src_data, System.Action< StdManage.ManageDeckCharaData > select_callback )
		{
			// Sets up one pooled candidate node. Its icon button is disabled when the character is
			// placed in a facility, has view flag VIEW_NOT or VIEW_INJURY, or is on an expedition;
			// the facility badge and the detail button follow the same data.
			ManageListUnit staffUnit = staff_node.GetComponent<ManageListUnit>();
			StdChara.CharaDataEx tmp_chara_data = src_data._chara_data;
			
			// アイコン設定
			GameObject icon_object = Common.GetFindGameObj_formPath( staff_node, "Icon");
			ObjectIcon icon_script = icon_object.GetComponent< ObjectIcon >();
			
			// BoxCollider2Dを付け忘れた用
			BoxCollider2D box = icon_object.GetComponent<BoxCollider2D>();	//タイルにはBoxCollider2Dがついている
			// Adds a BoxCollider2D to the icon when it has none, before the button is attached to
			// it.
			if (box == null) {
				icon_object.AddComponent( typeof( BoxCollider2D ));
			}
			ButtonAction icon_button = Common.Add_OR_GetComponent< ButtonAction >( icon_object );
			
			if( icon_button != null )
			{
				icon_button._invalid_flg = false;
				icon_button.SetUserParamObj( src_data );
				// The data is read back from the param stored on the button, so the callback
				// receives the data given when this node was last set up.
				icon_button.SetActionFunction2( a_btn =>
				{
					StdManage.ManageDeckCharaData data = (StdManage.ManageDeckCharaData)a_btn.GetUserParamObj();
					// スタッフを選択し遷移
					if( select_callback != null )
					{
						select_callback( data);
					}
				});		
			}

			// All three badges are hidden first, so a reused node shows at most the badge of its
			// current facility.
			staffUnit._in_company_obj.SetActive(false);
			staffUnit._in_stadium_obj.SetActive(false);
			staffUnit._in_clubhouse_obj.SetActive(false);
			switch (src_data._equip_deck_type) {
			case (int)STAFF_TYPE.STAFF_COMPANY:	staffUnit._in_company_obj.SetActive(true); break;
			case (int)STAFF_TYPE.STAFF_STADIUM:	staffUnit._in_stadium_obj.SetActive(true); break;
			case (int)STAFF_TYPE.STAFF_CLUBHOUSE:	staffUnit._in_clubhouse_obj.SetActive(true); break;
			default:	break;
			}


			
			// Characters already placed in a facility are disabled and marked as not selectable.
			if( src_data._equip_deck_type != (int)STAFF_TYPE.NONE )
			{
				icon_button._invalid_flg = true;

				staffUnit._no_select_list_obj.SetActive(true);
				staffUnit._no_select_staff_obj.SetActive(true);
			}
			
			icon_script.SetExpeditionActive (false);
			icon_script.SetDeckParamActive (false);
			icon_script.SetInjury(false);
			icon_script.SetRarity(src_data._chara_data._rarity, src_data._chara_data._rank);
			icon_script.SetBackActive(true);
			// アイコン設定

			if (staffUnit._detail_btn) {
				staffUnit._detail_btn.SetActionFunction (() => {
					ShowCharaDetailWindow (tmp_chara_data);
				});
			}

			// Expedition membership both hides the detail button and disables selection.
			GameLib.ExpeditionData.ExditionUserData eud = Singleton<GameLib.UserDataManager>.GetInstance()._expeditionData;
			bool is_expedition = eud.IsExpeditionMember (src_data._chara_data._man_id);

			// The detail button shows only for characters whose flag is VIEW_ENABLE, who have no
			// facility and are not on an expedition.
			if (src_data._view_list_flg != (int)STAFF_LIST_FLG.VIEW_ENABLE ||
				src_data._equip_deck_type != (int)STAFF_TYPE.NONE ||
				is_expedition) {
				staffUnit._detail_btn.gameObject.SetActive (false);
			} else {
				staffUnit._detail_btn.gameObject.SetActive (true);
			}

			// 配置済みスタッフ
			if( src_data._view_list_flg == (int)STAFF_LIST_FLG.VIEW_NOT )
			{
				// This else-if chain checks VIEW_NOT, then VIEW_INJURY, then expedition, and only
				// the first matching reason shows its marker.
				icon_button._invalid_flg = true;

				staffUnit._no_select_team_obj.SetActive(true);
				staffUnit._no_select_list_obj.SetActive(true);
			// ケガ中
			}else
			if( src_data._view_list_flg == (int)STAFF_LIST_FLG.VIEW_INJURY )
			{
				icon_button._invalid_flg = true;

				staffUnit._no_select_injury_obj.SetActive(true);
				staffUnit._no_select_list_obj.SetActive(true);
			} else if (is_expedition) {
				icon_button._invalid_flg = true;

				staffUnit._no_select_expedition_obj.SetActive(true);
				staffUnit._no_select_list_obj.SetActive(true);
			}
		}
		
		
		/// <summary>
		/// 管理実績リストクリア
		/// </summary>
		private void fnc_deleteActLogList()
		{
			// Removes all log nodes, resets the parent offset, and points the list camera back at
			// this list.
			ScrollControlList scrollList = _manage_act_log_list.GetComponent<ScrollControlList>();
			
			Common.DeleteChildAll(_manage_act_log_list);
			scrollList.ClearObjectList();
			scrollList.ClearRendererList();
			scrollList.SetNum(0);
			scrollList.SetParentOffset(Vector3.zero);
			scrollList.GetCamera().SetTarget(scrollList);
		}

		/// <summary>
		/// 管理実績リスト生成
		/// </summary>
		private void fnc_createActLogList( List<StdManage.ManageCharaActLogData> src_list )
		{
			ScrollControlList scrollList = _manage_act_log_list.GetComponent<ScrollControlList>();
			
			this.fnc_deleteActLogList();

			// Entries whose _chara_id is 0 or less get no node.
			for( int i = 0; i < src_list.Count; i++ ) {
				if( 0 < src_list[i]._chara_id ) {
					GameObject obj = GameObject.Instantiate( _manage_act_log_node_org );
					
					// Reads the element, sets _work_obj to the new node and writes it back, so the
					// list keeps the change whether the element is a value type or a reference
					// type.
					StdManage.ManageCharaActLogData log_data = src_list[i];
					log_data._work_obj = obj;
					src_list[i] = log_data;
					obj.SetActive(true);
					fnc_setupActLogNode(obj, src_list[i] ); 
					
					// The node is placed at the current count, and then the count is advanced.
					scrollList.SetObjectParam( ref obj, scrollList.GetNum() );
					scrollList.AddNum( obj, -1.0f, -1.0f );
				}
			}
			
			// When the list has a scroll bar, it is rescaled to the new length.
			ScrollControlListBar scrollBar = scrollList.GetBar();
			if( scrollBar != null )
			{
				scrollBar.SetScale();
			}
		}

		/// <summary>
		/// 管理実績ノードの設定
		/// </summary>
		private static void fnc_setupActLogNode(GameObject log_node, StdManage.ManageCharaActLogData src_data )
		{
			// 顔ICON
			GameObject icon_object = Common.GetFindGameObj(log_node, "Icon");
			// The icon uses the character looked up by the log entry's _chara_id.
			ObjectIcon icon = icon_object.GetComponent<ObjectIcon>();
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId( src_data._chara_id );
		   	icon.SetIcon(chara_data, ObjectIcon.SIZE.SIZE_76,ObjectIcon.FRAME.TOUCH, true);
			icon.SetExpeditionActive(false);
			icon.SetDeckParamActive(false);
			icon.SetInjury(false);
		 	icon.SetBackActive(true);
			
			GameObject normal_message = Common.GetFindGameObj(log_node, "_case_normal_message");	// 通常表示
			GameObject lvup_message = Common.GetFindGameObj(log_node, "_case_lvup_message");	// レベルアップ表示
			GameObject day_message = Common.GetFindGameObj(normal_message, "_dytext_message_day");

			normal_message.SetActive(false);
			// Both message variants are hidden, and only the normal one is shown again at the end,
			// so the level-up variant stays hidden.
			lvup_message.SetActive(false);	// レベルアップは現在非表示

			// 日付非表示指定の場合は日付表示OFF
			if(	!src_data._act_day_view_flg )
			{
				// The date text is hidden when _act_day_view_flg is false; its value is still
				// written below.
				day_message.SetActive(false);
			}	
			
			Common.SetFindTextVal(normal_message, "_dytext_message_day", src_data._act_day);
			Common.SetFindTextVal(normal_message, "_dytext_message_time", src_data._act_time);
			Common.SetFindTextVal(normal_message, "_dytext_message1", src_data._act_message_01);
			Common.SetFindTextVal(normal_message, "_dytext_message2", src_data._act_message_02);
			Common.SetFindTextVal(normal_message, "_dytext_message3", src_data._act_message_03);

			normal_message.SetActive(true);
		}
		
		/// <summary>
		/// スタッフリストのスタッフノードが選択されたら
		/// </summary>
		private void fnc_SelectStaffNode( GameObject staff_node )
		{
			// Fills the selected-character panel from _detail_chara_data, which must not be null.
			// staff_node is only the panel being written into.
			GameObject normal_node = Common.GetFindGameObj(staff_node, "Normal(非選択時に表示)");
			GameObject select_node = Common.GetFindGameObj(staff_node, "Selected(選択時に表示)");
			
			GameObject text_lv_max = Common.GetFindGameObj_formPath( staff_node, "Chara_name1/texts/text_LEVELMAX" );//LVMAX状態の場合の「の次のレベルまで」をきす
			GameObject text_lv_next = Common.GetFindGameObj_formPath( staff_node, "Chara_name1/texts/text_next" );
				//「の次のレベルまで」
			
			normal_node.SetActive(true);
			select_node.SetActive(false);
			
			StdChara.CharaDataEx tmp_chara_data = _detail_chara_data;
			Common.SetFindTextVal(staff_node, "_dytext_name", tmp_chara_data._name);
			Common.SetFindTextVal(staff_node, "_dytext_furigana", tmp_chara_data._furigana);
			Common.SetFindTextVal(staff_node, "_dytext_lv", tmp_chara_data._lv.ToString());
			
			// A next-exp value of -1 is treated as max level: the level-max label is shown and the
			// next value left empty. Both label objects are optional.
			int next_exp = StdChara.GetNextExp( tmp_chara_data );

			if(	next_exp == -1 )
			{
				if( text_lv_max != null ) 
				{
					text_lv_max.SetActive(true);
				}
				if( text_lv_next != null )
				{
					text_lv_next.SetActive(false);
				}
				// next
				Common.SetFindTextVal(staff_node, "_dytext_next", string.Empty );
			}else{
				if( text_lv_max != null ) 
				{
					text_lv_max.SetActive(false);
				}
				if( text_lv_next != null )
				{
					text_lv_next.SetActive(true);
				}
				// next
				Common.SetFindTextVal(staff_node, "_dytext_next", next_exp.ToString() );
			}			
			// スタッフ要員配置数
			Common.SetFindTextVal(staff_node, "_dytext_status4", tmp_chara_data._company.ToString() );
			Common.SetFindTextVal(staff_node, "_dytext_status5", tmp_chara_data._stadium.ToString() );
			Common.SetFindTextVal(staff_node, "_dytext_status6", tmp_chara_data._clubhouse.ToString() );
			// Adds the gain for the current facility, using the same data.
			fnc_SelectStaffNode_Param( staff_node, _detail_chara_data );
			
			
			// アイコン設定
			GameObject icon_object = Common.GetFindGameObj( staff_node, "Icon");
			ObjectIcon icon_script = icon_object.GetComponent< ObjectIcon >();
			icon_script.SetIcon(_detail_chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH, true);
			icon_script.SetExpeditionActive (false);
			icon_script.SetDeckParamActive (false);
			icon_script.SetInjury(false);
			icon_script.SetRarity(_detail_chara_data._rarity, _detail_chara_data._rank);
			icon_script.SetBackActive(true);
			icon_script.SetLayer("Scroll", "middle", 10);
			// アイコン設定
			
			GameObject detail_obj = Common.GetFindGameObj( staff_node, "btn_detail");
			// The detail button reads _detail_chara_data when clicked, so it opens whoever is
			// selected at that moment.
			ButtonAction btn = detail_obj.GetComponent<ButtonAction> ();
			btn.SetActionFunction ( () => {
				ShowCharaDetailWindow(_detail_chara_data);
			});
		}
		public void fnc_SelectStaffNode_Param( GameObject staff_node, StdChara.CharaDataEx chara_data  )
		{
			
			// Builds "+value unit" for the current facility. For example, company with _company 50
			// and base value 1000 gives "+41G" (see fnc_staff_param_value); any other type keeps
			// "0".
			string add_param = "0";
			string view_param_name = "獲得パラメータ";
			
			switch( _mg_manage_type )
			{
			case (int)StdManage.Type.COMPANY :
				add_param = "+" + fnc_staff_param_value( _mg_manage_type, chara_data._company ).ToString("#,0") + "G";
				view_param_name = "ゴールド";
				break;
			case (int)StdManage.Type.STADIUM :
				add_param = "+" + fnc_staff_param_value( _mg_manage_type, chara_data._stadium ).ToString("#,0") + "人";
				view_param_name = "ファン数";
				break;					
			case (int)StdManage.Type.CLUBHOUSE :
				add_param = "+" + fnc_staff_param_value( _mg_manage_type, chara_data._clubhouse ).ToString("#,0") + "exp";
				view_param_name = "経験値";
				break;					
			}
			
			ManageListUnit list_unit = staff_node.GetComponent<ManageListUnit>();
			if(list_unit != null)
			{
				// "{0,-3}" left-aligns and pads to at least three characters. Nodes without a
				// ManageListUnit are filled through child names instead.
				list_unit._manage_status_title_text.SetText( string.Format( "{0,-3}", view_param_name ) );
				list_unit._manage_status_num_text.SetText( string.Format( "{0,-3}", add_param ) );
			}else{
				Common.SetFindTextVal(staff_node, "text_status_title", string.Format( "{0,-3}", view_param_name ) );
				Common.SetFindTextVal(staff_node, "_dytext_count", string.Format( "{0,-3}", add_param ) );
			}		
		}
		
		/// <summary>
		/// Copies the scene type, facility type and dialog flag from StdManage. It must run before
		/// fnc_setManagerUserData whenever the facility type may have changed.
		/// </summary>
		private void fnc_setManagerCommonData()
		{
			// 管理シーン取得
			_mg_scene_type = StdManage.getAppSceneType();
		
			// 管理対象取得
			_mg_manage_type = StdManage.getAppManageType();
			
			// 管理画面確認ダイアログフラグ取得
			_mg_manage_dialog_flg = StdManage.getAppDialogViewFlg();
		}

		/// <summary>
		/// Reloads the facility lists from StdManage, then the selected entries when
		/// _mg_manage_type is 0 or more, then the deck and candidate lists. Callers must have set
		/// _mg_manage_type first.
		/// </summary>
		private void fnc_setManagerUserData()
		{
			// 管理情報
			_mg_manage_user_data_list = StdManage.getManageUserDataList();
			
			// 基本データ
			_mg_manage_base_data_list = StdManage.getManageBuildDataList(0);	// 基本建設
			// The kind-1 list is the one read as "next" data throughout this class.
			_mg_next_manage_base_data_list = StdManage.getManageBuildDataList(1);	// 基本建設短縮
			
			// With -1 in the selection view, no entry is picked and the earlier selection stays
			// cached.
			if( 0 <= _mg_manage_type )
			{
				// 選択中管理情報
				_mg_manage_user_data = _mg_manage_user_data_list[_mg_manage_type];
				
				// 基本建設データ
				_mg_manage_base_data = _mg_manage_base_data_list[_mg_manage_type];
				
				// 次基本建設データ
				_mg_next_manage_base_data = _mg_next_manage_base_data_list[_mg_manage_type];
			}

			// スタッフ配置データ
			fnc_setStaffCharaData();
			
			// 配置可能スタッフリスト
			fnc_setUserCharaData();

		}
		
		/// <summary>
		/// 管理強化関連データ
		/// </summary>
		private static void fnc_chkManageExtend()
		{
			// Upgrading is allowed only when a next level exists (the next _lv differs) and gold
			// covers its _need_gold. For example, a cost of 5,000 with 4,999 gold clears the flag.
			// fncSetManageBuildViewData reads the flag right after this runs.
			if( _mg_manage_base_data._lv != _mg_next_manage_base_data._lv )
			{
				if( _mg_next_manage_base_data._need_gold <= UserData.GetGold())
				{
					StdManage.setAppManageExtendFlg( true );
				}else{
					StdManage.setAppManageExtendFlg( false );
				}
			}else{
				StdManage.setAppManageExtendFlg( false );
			}
		
		}

		/// <summary>
		/// スタッフ要員設定データ
		/// </summary>
		private static void fnc_setStaffCharaData()
		{
			// Static method; it reads the static _mg_manage_type, which must already be set.
			_mg_staff_chara_list = StdManage.getManageDeckUserData( _mg_manage_type );
		}
		
		/// <summary>
		/// スタッフ候補選択データ
		/// </summary>
		private void fnc_setUserCharaData()
		{
			// Outside the staff view, and inside it when StdManage holds no sort result, the
			// candidate list is rebuilt through StdManage.getSortUserCharaData. In the staff view
			// with a stored sort result, _mg_user_chara_list is left as it is.
			List<StdManage.ManageDeckCharaData> base_list = StdManage.getUserCharaData();
			List<StdManage.ManageDeckCharaData> sortChara_list = StdManage.getManageStaffSortCharaDatalist();

			if( _mg_scene_type == (int)StdManage.SceneType.SCENE_STAFF ) {
				// ソート情報が設定されている場合はソート情報を利用する
				if(0 < sortChara_list.Count ) {

					Dictionary<int, StdChara.CharaDataEx>	dict = new Dictionary<int, StdChara.CharaDataEx>();
					for (int i = 0; i < base_list.Count; i++)
					{
						dict.Add(i, base_list[i]._chara_data);
					}

					Common.Log2("@@@fnc_setUserCharaData chara list use sort data",1);
				}else{
					// 管理候補リストデータのソート
					_mg_user_chara_list	= StdManage.getSortUserCharaData( base_list, _mg_manage_type );
					Common.Log2("@@@fnc_setUserCharaData chara list normal",1);
			} } else {
				// 管理候補リストデータのソート
				_mg_user_chara_list	= StdManage.getSortUserCharaData( base_list, _mg_manage_type );
			}
		}
		
		/// <summary>
		/// スタッフ要員配置チームのパラメータ取得
		/// </summary>
		/// <returns>パラメータ</returns>
		private static long fnc_getStaffCharaSumParam( int a_type )
		{
			// Sums fnc_staff_param_value over the filled slots (_man_id above 0), using the stat
			// that matches the facility. For example, slots giving 41 and 12 sum to 53; an
			// unlisted type returns 0.
			long param_sum = 0;
			List<StdManage.ManageDeckCharaData> chara_list = StdManage.getManageDeckUserData(a_type);
			
			switch( a_type )
			{
			case (int)StdManage.Type.COMPANY:
				for( int i = 0; i < chara_list.Count; i++ ) {
					if( 0 < chara_list[i]._man_id ) {
						param_sum += fnc_staff_param_value( a_type, chara_list[i]._chara_data._company );
					}
				}
				break;
			case (int)StdManage.Type.STADIUM:
				for( int i = 0; i < chara_list.Count; i++ ) {
					if( 0 < chara_list[i]._man_id ) {
						param_sum += fnc_staff_param_value( a_type, chara_list[i]._chara_data._stadium );
					}
				}
				break;
			case (int)StdManage.Type.CLUBHOUSE:
				for( int i = 0; i < chara_list.Count; i++ ) {
					if( 0 < chara_list[i]._man_id ) {
						param_sum += fnc_staff_param_value( a_type, chara_list[i]._chara_data._clubhouse );
					}
				}				
				break;
			}
			
			return	param_sum;
		}

		/// <summary>
		/// スタッフ要員配置参加パラメータ値算出
		/// </summary>
		/// <returns>パラメータ値</returns>
		private static int fnc_staff_param_value( int a_type, int a_param )
		{
			// Gain is ceil(base_val × (a_param / 99) × rate), with rate 0.08, 0.05 or 0.03 chosen
			// by a_type. For example, a_type 0, a_param 50 and base_val 1000 give 50/99 ≈ 0.505,
			// then × 0.08 ≈ 0.0404, then × 1000 ≈ 40.4, rounded up to 41. An a_type outside 0 to 2
			// makes the array index throw.
			int	param_val = 0;
			
			int		lv_max			= 99;			// 最大Lv
			float	param_lv_max	= 0.08f;		// 会社パラメータLv最大値
			float	param_sta_max	= 0.05f;		// スタジアムパラメータLv最大値
			float	param_clb_max	= 0.03f;		// クラブハウスパラメータLv最大値
			float[]	lv_rate_list	= { param_lv_max, param_sta_max, param_clb_max };
		
			float lv_rate 			= a_param / (float)lv_max;		// Lv比率
			float chara_boost_rate	= lv_rate * lv_rate_list[a_type];	// キャラ強化比率
			
			// The base value comes from the static base list, so fnc_setManagerUserData must
			// already have filled it.
			float param_rate 		= _mg_manage_base_data_list[a_type]._base_val * chara_boost_rate;
			param_val	= (int)System.Math.Ceiling((double)param_rate);
			return	param_val;
		}
		/// <summary>
		/// 管理画面表示情報取得
		/// </summary>
		private void fnc_setManageViewData()
		{

			// Redraw order: background, then panel switching and footer, then the parameter views,
			// and the dialogs last.
			SetupBG();
			
			fnc_SetSceneData( _mg_scene_type );

			// パラメータの設定
			fnc_setManageParamViewData();
			
			// 強化確認ダイアログ
			fnc_SetManageDialogViewData( _mg_manage_dialog_flg );
		}
		
		/// <summary>
		/// Shows one of the three panels for the scene type and points the footer back action one
		/// level up (staff to detail, detail to selection). Each case clears _update_manage.
		/// </summary>
		private void fnc_SetSceneData( int a_scene_type )
		{
			switch( a_scene_type ) {
				case (int)StdManage.SceneType.SCENE_SELECT:
					_manage_select.SetActive(true);
					_manage_detail.SetActive(false);		
					_manage_staff.SetActive(false);

					GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText( string.Empty );
					GameLib.GameMgr.GetInstance().GetFooterManager().GetCreateFooter_Common().EnableOwnerroomBack();
					
					_update_manage = false;
					break;
				case (int)StdManage.SceneType.SCENE_MAIN:
					_manage_select.SetActive(false);
					_manage_detail.SetActive(true);	
					_manage_staff.SetActive(false);

					GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().EnableBtnBack();
					GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetReturnActionFunction(
						() =>
						{
							// The callback changes only StdManage's scene type; ManageUpdate then
							// sees the difference and runs the target view's one-time setup.
							StdManage.setAppSceneType( (int)StdManage.SceneType.SCENE_SELECT );
							ManageUpdate(true);
						}
					);
					
					_update_manage = false;
					break;
				case (int)StdManage.SceneType.SCENE_STAFF:
					_manage_select.SetActive(false);
					_manage_detail.SetActive(false);	
					_manage_staff.SetActive(true);

					GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().EnableBtnBack();
					GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetReturnActionFunction(
						() =>
						{
							StdManage.setAppSceneType( (int)StdManage.SceneType.SCENE_MAIN );
							ManageUpdate(true);
						}
					);
					
					_update_manage = false;
					break;
			}
		}
		
		/// <summary>
		/// 管理パラメータ表示
		/// </summary>
		private void fnc_setManageParamViewData()
		{
			// In the detail view, fnc_chkManageExtend must run before fncSetManageBuildViewData,
			// which reads the extend flag it sets.
			switch( _mg_scene_type ) {
				case (int)StdManage.SceneType.SCENE_SELECT:
					fnc_SetManageSelectViewData();
					break;
				
				case (int)StdManage.SceneType.SCENE_MAIN:
					string text = string.Empty;
					switch( _mg_manage_type ) {
						case (int)StdManage.Type.COMPANY:
							text = "会社を強化すると施設レベルが上がり、試合後に獲得するゴールドが増加します";	// 通常説明文
							break;
						case (int)StdManage.Type.STADIUM:
							text = "スタジアムを強化すると施設レベルが上がり、試合後に獲得するファンの人数が増加します";	// 通常説明文
							break;
						case (int)StdManage.Type.CLUBHOUSE:
							text = "クラブハウスを強化すると施設レベルが上がり、試合後に獲得する経験値が増加します";	// 通常説明文
							break;
					}
				
					GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText( text );
					
					fnc_chkManageExtend();
					fncSetManageBuildViewData();
					break;
				
				case (int)StdManage.SceneType.SCENE_STAFF:
					GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText( "セットしたい場所を指定してから、選手を選択してください" );
					
					fnc_SetManageStaffViewData();
					break;
			}
		}
		/// <summary>
		/// 管理選択画面の情報
		/// </summary>
		private void fnc_SetManageSelectViewData()
		{	
			// Gold is padded with full-width spaces by digit count (see getSpaceString) and then
			// formatted with separators.
			long gold = long.Parse( UserData.GetGold().ToString() );
			
			string space = getSpaceString( gold.ToString().Length );
			string gold_str = space + gold.ToString("#,0");
			
			// FindChild looks children up by name, so the "G" object and its "_dytext_gold" child
			// must exist under the selection panel.
			GameObject gold_m = this._manage_select.gameObject.transform.FindChild("G").gameObject;
			GameObject gold_o = gold_m.gameObject.transform.FindChild("_dytext_gold").gameObject;
			_text_pos_gp = gold_o.GetComponent< TextUnit >();
			_text_pos_gp.SetText (gold_str);
			
			
			// 管理画面のSymbol,Count,Lv,Man,Man_frame,UnderConstruction,稼動中に表示する,言葉のやつ等を建物それぞれに設定
			GameObject company = Common.GetFindGameObj(_manage_select, "Company");
			GameObject stadium = Common.GetFindGameObj(_manage_select, "Stadium");
			GameObject clubhouse = Common.GetFindGameObj(_manage_select, "Clubhouse");
			
			// Each facility tile is drawn by the same method, using its own index into the lists.
			fnc_SetManageBuild( company, (int)StdManage.Type.COMPANY		);
			fnc_SetManageBuild( stadium, (int)StdManage.Type.STADIUM		);
			fnc_SetManageBuild( clubhouse, (int)StdManage.Type.CLUBHOUSE	);	
			
			// Refreshes the time text at once, so under-construction labels are filled before the
			// first timer tick.
			UpdateBuildingTime();
		}
		
		/// <summary>
		/// 任意の管理選択画面のナビ情報
		/// </summary>
		private void fnc_SetManageSelectNaviViewData()
		{
			GameObject navi_node = Common.GetFindGameObj( _manage_select, "Navi" );
			GameObject don_m_o = Common.GetFindGameObj( navi_node, "_case_stadium_texts" );
			GameObject normal_n = Common.GetFindGameObj( don_m_o, "_case_normal" );

			// スタジアムナビ
			string text_place = string.Empty;
			// Wraps 3 back to 0, so the messages cycle 0, 1, 2, 0 and so on.
			if( 2 < _mg_navi_type ) {
				_mg_navi_type = 0;
			}
		
			switch( _mg_navi_type ) {
				case 0:
					text_place = "試合後の獲得ゴールドは、\n会社を大きくすることで\n増えちゃうんです♪";
					break;
				case 1:
					text_place = "スタジアムを発展させて、\n試合後の獲得ファン数を\nアップしちゃいましょう♪";
					break;
				case 2:
					text_place = "試合後の獲得経験値を\nもっと増やしたいのなら、\nクラブハウスを発展です♪";
					break;
			}
			
			Common.SetFindTextVal(normal_n, "text_place", text_place);
			// Advanced after drawing, so the next call shows the next message.
			_mg_navi_type++;
		}

		/// <summary>
		/// 任意の管理モードの情報
		/// </summary>
		private void fnc_SetManageBuild(GameObject a_obj, int a_manage_type )
		{
			// Draws one facility tile. A _lv above 0 counts as built, which enables the symbol,
			// level digits, count and select button; otherwise the under-construction base is
			// shown and the button disabled.
			List<GameObject> symbol_obj_list = new List<GameObject>();
			
			GameObject symbol = Common.GetFindGameObj( a_obj, "Symbol" );
			GameObject count = Common.GetFindGameObj( a_obj, "Count" );

			GameObject symbol_on = Common.GetFindGameObj( symbol, "Symbol" );
			GameObject under_construction = Common.GetFindGameObj( symbol, "underconstruction" );
			symbol_on.SetActive(true);
			under_construction.SetActive(false);
			
			// Count
			int null_check = 0;

			if( null_check < ( _mg_manage_user_data_list[a_manage_type]._lv ) ) {

				// Symbol.
				ManageSymbolControl symbol_lv = symbol_on.GetComponent<ManageSymbolControl>();
				symbol_obj_list.Add( symbol_on );
				symbol_lv.setSymbolManageType( a_manage_type );
				symbol_lv.setSymbolObgect( symbol_obj_list );

				symbol_lv.setSymbolLv( _mg_manage_user_data_list[a_manage_type]._lv );
				symbol_lv.setSymbolData( (int)StdManage.SymbolType.SPRITE );

				count.SetActive(true);
			}else{
				GameObject	construction_obj	= Common.GetFindGameObj(under_construction, "text_underconstruction");
				GameObject	time_obj			= Common.GetFindGameObj(under_construction, "left_time");
									
				construction_obj.SetActive(false);	// 常時表示する言葉のやつ
				time_obj.SetActive(false); 	// 時間があれば表示される言葉
				
				// 作成前はシンボル、説明EDY非表示
				count.SetActive(false);	
				under_construction.SetActive(true);	// 共通部分
			}
			
			// Lv設定
			GameObject lv = a_obj.gameObject.transform.FindChild("Lv").gameObject;
			GameObject lv_10o = lv.gameObject.transform.FindChild("10").gameObject;
			GameObject lv_0m = lv.gameObject.transform.FindChild("0").gameObject;
			GameObject lv_max = lv.gameObject.transform.FindChild("lvmax").gameObject; //レベルがMAXの時のオブジェクトを表示
			lv_max.SetActive(false); 

			if( null_check < _mg_manage_user_data_list[a_manage_type]._lv ) {	// 作成前か

				lv.SetActive(true);
				SpriteRenderer lv_ten_num = lv_10o.GetComponent<SpriteRenderer>();	//Lvの十の位の値を取得し10のオブジェクトに代入
				SpriteRenderer lv_one_num = lv_0m.GetComponent<SpriteRenderer>();	//Lvの一の位の値を取得し 0のオブジェクトに代入

				ManageImgLvControl lv_script = lv_ten_num.gameObject.GetComponent<ManageImgLvControl>();
				lv_ten_num.sprite = lv_script.getNumSprite(_mg_manage_user_data_list[a_manage_type]._lv,1);
				
				lv_script = lv_one_num.gameObject.GetComponent<ManageImgLvControl>();
				lv_one_num.sprite = lv_script.getNumSprite(_mg_manage_user_data_list[a_manage_type]._lv,0);
			
			}else{
				lv.SetActive(false);
			}

			// The max-level marker shows once _lv reaches StdManage's max level for this facility.
			if(StdManage.getManageBuildMaxLvData(a_manage_type) <= _mg_manage_user_data_list[a_manage_type]._lv )    //レベルが最大になった場合はlv_maxオブジェクトを表示
			{
				lv_max.SetActive(true);
			}

			// ボタンアクションを付加
			ManageButtonAction mg_act = a_obj.GetComponent<ManageButtonAction>();
			if( null_check < _mg_manage_user_data_list[a_manage_type]._lv )  {	// 作成前か
				mg_act.SetPlaySe("se_0001");
				mg_act._invalid_flg = false;
				mg_act.setBtnType( (int)StdManage.BtnActionType.SELECT );
				mg_act.setSceneType( _mg_scene_type );
				mg_act.setManageType( a_manage_type );
				
			}else{					// ボタンアクションを削除
				mg_act._invalid_flg = true;
			}
			
			// 工事中の場合
			if( null_check < _mg_manage_user_data_list[a_manage_type]._rest_time ) {
				// A positive _rest_time means under construction. This tile's object becomes
				// UpdateBuildingTime's target for the facility, all of its children are shown, and
				// the symbol is hidden.
				switch( a_manage_type )
				{
				case (int)StdManage.Type.COMPANY			: _mg_tmp_com_obj = under_construction; break;
				case (int)StdManage.Type.STADIUM			: _mg_tmp_sta_obj = under_construction; break;
				case (int)StdManage.Type.CLUBHOUSE		: _mg_tmp_club_obj = under_construction; break;
				default:	break;
				}
				foreach (Transform child in under_construction.transform){
					child.gameObject.SetActive(true);
				}
				under_construction.SetActive(true);	// 共通部分
				
				symbol_on.SetActive(false);
			}
			
			//スタジアムの場合は上限解除の表示を変更しない
			if( a_manage_type != (int)StdManage.Type.STADIUM )     //レベルが0の場合は上限解除の表示
			{
				// For company and clubhouse, "under_limit" shows only at level 0 or below; the
				// stadium tile leaves it unchanged.
				GameObject under_limit = Common.GetFindGameObj(symbol, "under_limit");
				under_limit.SetActive(false);

				if(_mg_manage_user_data_list[a_manage_type]._lv <= 0)
				{
					under_limit.SetActive(true);
				}
			}
			// オブジェクトの設定
			long add_param = _mg_manage_base_data_list[a_manage_type]._base_val + fnc_getStaffCharaSumParam( a_manage_type );
			Common.SetFindTextVal( count, "_dytext_count", "+" + add_param.ToString("#,0"));
			
		}
		
		/// <summary>
		/// 左画面
		/// </summary>
		private void fncSetManageBuildViewData()
		{
			// Draws the detail view for _mg_manage_type: facility and staff gains, staff count,
			// level digits and construction state. It then picks one of the upgrade,
			// cannot-upgrade or level-max controls, and draws the right panel.
			GameObject left_obj = _left_area;
			GameObject manage_type_p = Common.GetFindGameObj( left_obj, "manage_type(３つから１つを選択)" );
			GameObject company_m = Common.GetFindGameObj(manage_type_p, "company");		//会社オブジェクト
			GameObject stadium_m = Common.GetFindGameObj(manage_type_p, "stadium");		//スタジアムオブジェクト
			GameObject clubhouse_m = Common.GetFindGameObj(manage_type_p, "clubhouse");	//クラブハウスオブジェクト
			GameObject add_staff_m = Common.GetFindGameObj(left_obj, "btn_addstuff");									//スタッフ配置ボタンオブジェクト
			GameObject after_available_lv_m = Common.GetFindGameObj(left_obj, "btn_extent(お金が足りてて工事中でない)");		//施設反映後の施設Lvオブジェクト
			GameObject cannnot_extent_m = Common.GetFindGameObj(left_obj, "cannnot_extent(お金が足りない)");					//お金が足りないオブジェクト
			GameObject lv_MAX_m = Common.GetFindGameObj(left_obj, "btn_lvMAX");
			lv_MAX_m.SetActive(false);

			company_m.SetActive (false);
			stadium_m.SetActive (false);
			clubhouse_m.SetActive (false);
			cannnot_extent_m.SetActive(false);
			
			// 管理対象表示
			GameObject	manage_type_o	= company_m;
			string		support_result	= "+";
			switch(_mg_manage_type)
			{
				case (int)StdManage.Type.COMPANY:		// 会社
					manage_type_o = company_m;
					support_result	+= _mg_manage_base_data._base_val.ToString("#,0");
					company_m.SetActive(true);
					break;
				case (int)StdManage.Type.STADIUM:		// スタジアム
					manage_type_o = stadium_m;
					support_result	+= _mg_manage_base_data._base_val.ToString("#,0");
					stadium_m.SetActive(true);
					break;
				case (int)StdManage.Type.CLUBHOUSE:	// クラブハウス
					manage_type_o = clubhouse_m;
					support_result	+= _mg_manage_base_data._base_val.ToString("#,0");
					clubhouse_m.SetActive(true);					
					break;
			}

			// 配置しているスタッフの数
			int num = 0;
			// Counts filled slots (_man_id above 0) and shows them as "filled/capacity", for
			// example "2/3".
			for( int i = 0; i < _mg_staff_chara_list.Count; i++ )
			{
				if( 0 < _mg_staff_chara_list[i]._man_id )
				{
					num++;
				}
			}
			
			string mg_man = num.ToString("#,0") + "/" + _mg_manage_user_data._staff_num.ToString("#,0");
			string extend_cost = _mg_next_manage_base_data._need_gold.ToString("#,0") + "G";
			
			// ステータスのスタッフ要員による加算パラメータ取得
			long param_value = fnc_getStaffCharaSumParam( _mg_manage_type );
			
			Common.SetFindTextVal( manage_type_o, "_dytext_facility", support_result);
			Common.SetFindTextVal( manage_type_o, "_dytext_staff", "+" + param_value.ToString("#,0"));
			Common.SetFindTextVal( add_staff_m, "_dytext_staff_count", mg_man);
			Common.SetFindTextVal( after_available_lv_m, "_dytext_cost", extend_cost);

			// 現在LV数
			GameObject lv_m = Common.GetFindGameObj(left_obj, "Level(右揃え)");
			GameObject lv_10o = Common.GetFindGameObj(lv_m, "10");
			GameObject lv_0m = Common.GetFindGameObj(lv_m, "0");
			GameObject lv_max = Common.GetFindGameObj(lv_m, "lvmax");
			
			SpriteRenderer lv_ten_num = lv_10o.GetComponent<SpriteRenderer>();
			SpriteRenderer lv_one_num = lv_0m.GetComponent<SpriteRenderer>();
			ManageImgLvControl lv_script = lv_ten_num.gameObject.GetComponent<ManageImgLvControl>();
			lv_ten_num.sprite = lv_script.getNumSprite(_mg_manage_user_data._lv,1);
			lv_script = lv_one_num.gameObject.GetComponent<ManageImgLvControl>();
			lv_one_num.sprite = lv_script.getNumSprite(_mg_manage_user_data._lv,0);

			if( StdManage.getManageBuildMaxLvData(_mg_manage_type) <= _mg_manage_user_data._lv )
			{
				lv_max.SetActive(true);
			}else{
				lv_max.SetActive(false);
			}
						
			// 工事中
			GameObject manage_obj = Common.GetFindGameObj(manage_type_o, "0001");
			GameObject under_construction = Common.GetFindGameObj(manage_type_o, "underconstruction");
			under_construction.SetActive(false);
			// Under construction: the facility's timer is started when it is not running, the
			// shorten button is shown when _extend_btn_view_flg allows it, and the facility symbol
			// is hidden.
			if( 0 < _mg_manage_user_data_list[_mg_manage_type]._rest_time ) {
				under_construction.SetActive(true);
                
				switch( _mg_manage_type )
				{
				case (int)StdManage.Type.COMPANY :
					_mg_tmp_com_obj = under_construction;
                    // The timer names C_, S_ and CL_BuildingTime are shared with
                    // ChkManageTimerAct, which stops them. A timer that is already running is not
                    // restarted.
                    if (TimeCounter.IsTimer("C_BuildingTime") == false)
                    {
                        TimeCounter.StartTimer(
                            "C_BuildingTime",
                            1,
                            UpdateBuildingTime,
                            true);

                        _extend_btn_view_flg = true;
                    }
                    else
                    {
                         _extend_btn_view_flg = true;
                    }
					break;
				case (int)StdManage.Type.STADIUM :
					_mg_tmp_sta_obj = under_construction;
                    if (TimeCounter.IsTimer("S_BuildingTime") == false)
                    {
                        TimeCounter.StartTimer(
                            "S_BuildingTime",
                            1,
                            UpdateBuildingTime,
                            true);

                        _extend_btn_view_flg = true;
                    }
                    else
                    {
                         _extend_btn_view_flg = true;
                    }
					break;
				case (int)StdManage.Type.CLUBHOUSE :
					_mg_tmp_club_obj = under_construction;
					if (TimeCounter.IsTimer("CL_BuildingTime") == false)
					{
						TimeCounter.StartTimer(
							"CL_BuildingTime",
                            1,
							UpdateBuildingTime,
							true);

                        _extend_btn_view_flg = true;
					}
                    else
                    {
                        _extend_btn_view_flg = true;
                    }
					break;
				}
				
				//このターンは表示しないようにする
				GameObject btn_completing_o = Common.GetFindGameObj(under_construction, "btn_completing");
				// The shorten button is hidden first, then shown again only when
				// _extend_btn_view_flg is set.
				btn_completing_o.SetActive(false);
                Debug.Log("@@@extend_btn_view_flg:" + _extend_btn_view_flg);
                if (_extend_btn_view_flg == true)
                {
                    ManageButtonAction completing_act = btn_completing_o.GetComponent<ManageButtonAction>();
                    completing_act.setBtnType((int)StdManage.BtnActionType.MAIN_SHORT);
                    completing_act.setSceneType(_mg_scene_type);
                    btn_completing_o.SetActive(true);
                    Debug.Log("拡張用ボタン表示");
                }
				manage_obj.SetActive(false);
			
			}else{
				
				List<GameObject> symbol_obj_list = new List<GameObject>();
				//施設表示
				manage_obj.SetActive(true);
				ManageSymbolControl symbol_lv = manage_obj.GetComponent<ManageSymbolControl>();
				symbol_obj_list.Add( manage_obj );
				symbol_lv.setSymbolManageType( _mg_manage_type );
				symbol_lv.setSymbolObgect( symbol_obj_list );
				symbol_lv.setSymbolLv( _mg_manage_user_data_list[_mg_manage_type]._lv );
				symbol_lv.setSymbolData( (int)StdManage.SymbolType.SPRITE );
			}
			
			// 左側の強化ボタン
			ManageButtonAction mg_act = add_staff_m.GetComponent<ManageButtonAction>();
			mg_act.setBtnType( (int)StdManage.BtnActionType.STAFF_VIEW_SELECT );
			// No upgrade button is shown while the facility is under construction.
			if( 0 < _mg_manage_user_data_list[_mg_manage_type]._rest_time ){
				after_available_lv_m.SetActive(false);

			}else{
				// 強化表示
				float def_val = float.Parse(UserData.GetGold().ToString());
				
				// The extend flag from fnc_chkManageExtend decides between the upgrade button and
				// the cannot-upgrade label.
				if(StdManage.getAppManageExtendFlg() == true)
				{
					// お金があり工事中じゃない、かつ上限解放が解除済み
					if( _mg_next_manage_base_data._need_gold <= def_val )
					{
						after_available_lv_m.SetActive(true);
						ManageButtonAction mg_act2 = after_available_lv_m.GetComponent<ManageButtonAction>();
						mg_act2.setBtnType( (int)StdManage.BtnActionType.MAIN_EXTEND );
						mg_act2.setSceneType( _mg_scene_type );
					}else{
						//　お金が足りない
						Common.SetFindTextVal( cannnot_extent_m, "_dytext_cost", _mg_next_manage_base_data._need_gold.ToString("#,0") + "G");
						after_available_lv_m.SetActive(false);
						cannnot_extent_m.SetActive( true );

					}
				}else{

					// Equal current and next levels mean there is no next level, so the label
					// shows the max-level text instead of a cost.
					if( _mg_manage_base_data._lv == _mg_next_manage_base_data._lv )
					{
						//　建設出来ない
						float pos_y = cannnot_extent_m.transform.position.y;
						// Moves the label up by 0.3 only while it sits below -1.6, so repeated
						// redraws stop shifting it once it is at -1.6 or above.
						if(pos_y < -1.6f)
						{
							pos_y += 0.3f;
						}
						cannnot_extent_m.transform.position = new Vector3(cannnot_extent_m.transform.position.x, pos_y, cannnot_extent_m.transform.position.z);

						//最大LVの場合
						string text_cost = "";
						string text_cost2 = "最大Lvです";
						Common.SetFindTextVal( cannnot_extent_m, "text_cost", text_cost);
						Common.SetFindTextVal( cannnot_extent_m, "_dytext_cost", text_cost2);
						after_available_lv_m.SetActive(false);
						cannnot_extent_m.SetActive( true );
					}else{
						//　建設出来ない
						Common.SetFindTextVal( cannnot_extent_m, "_dytext_cost", _mg_next_manage_base_data._need_gold.ToString("#,0") + "G");
						after_available_lv_m.SetActive(false);
						cannnot_extent_m.SetActive( true );
					}				

				}

			}
		
			// At or above the max level, this overrides the choices above and shows only the
			// level-max button.
			if(StdManage.getManageBuildMaxLvData(_mg_manage_type) <= _mg_manage_user_data._lv )
			{
				after_available_lv_m.SetActive(false);
				cannnot_extent_m.SetActive( false );
				lv_MAX_m.SetActive(true);
			}
			// 右上の金額
			long gold = long.Parse( UserData.GetGold().ToString() );
			Common.SetFindTextVal( _right_area, "_dytext_gold", gold.ToString("#,0") );
			
			// 右画面
			GameObject right_obj = _right_area;
			GameObject manage_type_p_r = Common.GetFindGameObj( right_obj, "manage_type(３つから１つを選択)" );
			GameObject r_company_m = Common.GetFindGameObj(manage_type_p_r, "company");		//会社オブジェクト
			GameObject r_stadium_m = Common.GetFindGameObj(manage_type_p_r, "stadium");		//スタジアムオブジェクト
			GameObject r_clubhouse_m = Common.GetFindGameObj(manage_type_p_r, "clubhouse");	//クラブハウスオブジェクト
			
			r_company_m.SetActive (false);
			r_stadium_m.SetActive (false);
			r_clubhouse_m.SetActive (false);
				
			switch(_mg_manage_type)
			{
				case (int)StdManage.Type.COMPANY:		// 会社
					r_company_m.SetActive(true);
					break;
				case (int)StdManage.Type.STADIUM:		// スタジアム
					r_stadium_m.SetActive(true);
					break;
				case (int)StdManage.Type.CLUBHOUSE:	// クラブハウス
					r_clubhouse_m.SetActive(true);		
					break;
			}
		}
		
		/// <summary>
		/// 管理画面の要員設定情報
		/// </summary>
		private void fnc_SetManageStaffViewData()
		{
		
			// 管理施設LVによるタブの表示設定
			for( int i = 0; i < _mg_manage_user_data_list.Count; i++ ) {
			
				// Tabs are named Tab1 to TabN by facility index plus 1, and a tab shows only for a
				// facility whose _lv is above 0.
				string manage_obj = ( i + 1 ).ToString();
				GameObject TabObj = Common.GetFindGameObj(_staff_select_tab, "Tab" + manage_obj );
				TabObj.SetActive(false);
				if( (0 < _mg_manage_user_data_list[i]._lv) )
				{
					TabObj.SetActive(true);
				}
			}
			
			// When no slot is chosen (0), the first slot whose _man_id is -1 is chosen as a
			// 1-based number; for example, man ids 12, -1, 7 choose 2. With no empty slot, slot 1
			// is chosen.
			if( StdManage.getManageDeckChangeManId() == 0 ) {
				for( int i = 0; i < _mg_staff_chara_list.Count; i++ ) {
					if( _mg_staff_chara_list[i]._man_id == -1 )	// 休み
					{
						StdManage.setManageDeckChangeManId( ( i + 1 ) );
						break;
					}
				}
				
				if( StdManage.getManageDeckChangeManId() == 0 ) {
					StdManage.setManageDeckChangeManId( 1 );
				}
			}
			
			// 施設解除データ
			List< StdManage.ManageBaseBuildData > tmp_build_list = StdManage.getManageBuildMasterDataList(_mg_manage_type);
			// Collects the levels whose master data has extend flag UP and passes them to the
			// staff panel.
			List< int > extend_list = new List<int>();
			for( int i = 0; i < tmp_build_list.Count; i++ )
			{
				if( tmp_build_list[i]._extend_flg == (int)SET_EXTEND_FLG.UP )
				{
					extend_list.Add( tmp_build_list[i]._lv );
				}
			}
			
			// ノードのセットアップ
			ManageSetStaffControl staff_control = _panel_staff.gameObject.GetComponent<ManageSetStaffControl>();
			// The staff panel receives the facility data, slots, chosen slot and level list before
			// setObjectData builds it.
			staff_control.setManageUserData( _mg_manage_user_data );
			staff_control.setManageStaffList( _mg_staff_chara_list );
			staff_control.setSelectStaffNo( StdManage.getManageDeckChangeManId() );
			staff_control.setStaffUpLvData( extend_list );
			staff_control.setObjectData();
			
			GameObject manage_type_p_r = Common.GetFindGameObj( _manage_staff, "manage_type(３つから１つを選択)" );
			GameObject r_company_m = Common.GetFindGameObj(manage_type_p_r, "company");		//会社オブジェクト
			GameObject r_stadium_m = Common.GetFindGameObj(manage_type_p_r, "stadium");		//スタジアムオブジェクト
			GameObject r_clubhouse_m = Common.GetFindGameObj(manage_type_p_r, "clubhouse");	//クラブハウスオブジェクト
			
			r_company_m.SetActive (false);
			r_stadium_m.SetActive (false);
			r_clubhouse_m.SetActive (false);
			switch(_mg_manage_type)
			{
				case (int)StdManage.Type.COMPANY:		// 会社
					r_company_m.SetActive(true);
					fnc_SetManageStaffParamView( r_company_m );
					break;
				case (int)StdManage.Type.STADIUM:		// スタジアム
					r_stadium_m.SetActive(true);
					fnc_SetManageStaffParamView( r_stadium_m );
					break;
				case (int)StdManage.Type.CLUBHOUSE:	// クラブハウス
					r_clubhouse_m.SetActive(true);	
					fnc_SetManageStaffParamView( r_clubhouse_m );
					break;
			}
			
			// 右側表示欄
			GameObject staff_title_node = Common.GetFindGameObj( _manage_staff, "title(何も選択されていないorタブが切り替えられた時に表示)" );
			GameObject staff_name_node = Common.GetFindGameObj( _manage_staff, "SelectedPlayer(左のリストの誰かが選択された)" );
			GameObject staff_cancel_btn = Common.GetFindGameObj( _manage_staff, "btn_do_empty" );
			
			staff_title_node.SetActive(false);
			staff_name_node.SetActive(false);

			// スタッフを選択		
			int chk = StdManage.getManageDeckChangeManId();
			// Looks up the chosen slot's character. A _man_id of -1 shows the title and clears
			// _detail_chara_data; any other value fills the selected panel.
			StdManage.ManageDeckUserData tmp_manage_user_data = StdManage.getChangeStaffDeckData( _mg_manage_type, chk );

			StdManage.ManageDeckCharaData tmp_chara_data = StdManage.getChangeStaffData(tmp_manage_user_data._chara_id);
			
			if (tmp_chara_data._man_id == -1)
			{
				_detail_chara_data = null;
				staff_title_node.SetActive (true);
			}
			else
			{
				_detail_chara_data = tmp_chara_data._chara_data;
				fnc_SelectStaffNode (staff_name_node);
				staff_name_node.SetActive (true);

			}
				
			ButtonAction btn = staff_cancel_btn.GetComponent<ButtonAction>();
			// Remove button: does nothing when the slot is empty. Otherwise it sets the
			// character's affiliation to -1, records a change for the slot with its own character
			// id, applies it through ChangeStaffData, and requests a list rebuild and a redraw.
			btn.SetActionFunction(() => {
					if( _detail_chara_data == null )
					{
						return;
					}

					StdChara.CharaDataEx data = GameLib.GameMgr.GetInstance().GetCharaData(_detail_chara_data._man_id);
					if (data != null) {
						data._affiliation = -1; //一旦リストに戻す…
						GameLib.GameMgr.GetInstance().UpdateCharaData(data);
				    }      

					StdManage.setChangeStaffReferenceData(tmp_manage_user_data, tmp_manage_user_data._chara_id);

					ChangeStaffData ();

					StdManage.setManageStaffListCreateFlg(true);

					//ソートし直し
					if(_isNarrowDown)
					{
						// With narrowing on, the display list is rebuilt, since the removed
						// character's affiliation has changed.
						_dispCharaDataList = GetListCharaList(_mg_user_chara_list);
						_isDispCharaListUpdate = true;
					}
					ManageUpdate(true);		
			});
		}
		
		private void fnc_SetManageStaffParamView(GameObject a_obj)
		{
			// The staff gain sum with the facility's unit; for example, 53 for the company gives
			// "+53G".
			long param_value = fnc_getStaffCharaSumParam( _mg_manage_type );
			
			string view_param = "+" + param_value.ToString("#,0");
			switch( _mg_manage_type )
			{
			case (int)StdManage.Type.COMPANY : view_param += "G"; break;
			case (int)StdManage.Type.STADIUM: view_param += "人"; break;
			case (int)StdManage.Type.CLUBHOUSE: view_param += "exp"; break;
			default:	break;
			}
			
			Common.SetFindTextVal(a_obj, "_dytext_addition", view_param);
		}
		
		
		//////////////////////////////////////////////////
		// ダイアログ表示
		/// <summary>
		/// 管理確認ダイアログの情報
		/// </summary>
		private void fnc_SetManageDialogViewData( bool a_chk_flg )
		{
			// Both dialogs are hidden first, and at most one is shown again, chosen by the dialog
			// kind from StdManage.
			_manage_dialog.SetActive( false );
            _manage_short_dialog.SetActive(false);

			if( a_chk_flg ) {
				// 施設強化ダイアログ
				if( StdManage.getDialogManageType() == (int)StdManage.DialogType.EXTEND_TYPE ) {
					GameObject b = Common.GetFindGameObj(_manage_view_dialog, "Dialog");
					GameObject dialog_before = Common.GetFindGameObj(b, "before");
					GameObject dialog_afrer = Common.GetFindGameObj(b, "after");
					
					// "before" shows the current level and data; "after" shows level plus 1 and
					// the next-level data.
					fnc_SetManageDialogBuildView(dialog_before, 0, _mg_manage_type);
					fnc_SetManageDialogBuildView(dialog_afrer, 1, _mg_manage_type);
					
					int before_len_num = UserData.GetGold().ToString().Length;
					// Gold after upgrade is gold minus the next cost; for example, 12,000 minus
					// 5,000 is 7,000. Both values are padded by raw digit count.
					long diff = UserData.GetGold() - _mg_next_manage_base_data._need_gold;
					int after_len_num = diff.ToString().Length;
					
					string space = this.getSpaceString( before_len_num );
					string before_text = space + UserData.GetGold().ToString("#,0");
					space = this.getSpaceString( after_len_num );
					string after_text = space + diff.ToString("#,0");
					
					GameObject money_obj = Common.GetFindGameObj(b, "money");
					Common.SetFindTextVal( money_obj, "_dytext_money_before", before_text);
					Common.SetFindTextVal( money_obj, "_dytext_money_after", after_text);
					
					//強化するボタンのチェック
					GameObject extend_ok_btn = Common.GetFindGameObj(b, "manage_btn");
					GameObject extend_ok_btn_no = Common.GetFindGameObj(b, "ButtonClose");
					ManageButtonAction mg_btn = extend_ok_btn.GetComponent<ManageButtonAction>();
					mg_btn.setBtnType( (int)StdManage.BtnActionType.DIALOG_EXTEND );
					mg_btn.setSceneType( _mg_scene_type );
					
					ManageButtonAction mg_btn_no = extend_ok_btn_no.GetComponent<ManageButtonAction>();
					mg_btn_no.setBtnType( (int)StdManage.BtnActionType.DIALOG_BACK );
					mg_btn_no.setSceneType( _mg_scene_type );
					mg_btn_no.SetPlaySe("se_0002");
					_manage_dialog.SetActive(true);
					
					// 短縮確認ダイアログ
				}else{
					if( StdManage.getDialogManageType() == (int)StdManage.DialogType.SHORT_TYPE ) {
					
						GameObject b = Common.GetFindGameObj(_manage_short_view_dialog, "Dialog");

						//アイテム数
						int item_num = item_holder.GetItemNum(((int)ItemManager.ITEM_ID.VENUS_BALL).ToString());//所持ハート
						int diff = item_num - _mg_next_manage_base_data_list[_mg_manage_type]._speed_use_num;
						
						Common.SetFindTextVal( b, "_dytext_need_hearts", string.Format( "{0,-3}", _mg_next_manage_base_data_list[_mg_manage_type]._speed_use_num.ToString("#,0") ) );
						Common.SetFindTextVal( b, "_dytext_underconstruction_time", _build_time );
						
						string space = this.getSpaceString( item_num.ToString().Length );
						Common.SetFindTextVal( b, "_dytext_money_before", space + item_num.ToString("#,0"));
						space = this.getSpaceString( diff.ToString().Length );
						Common.SetFindTextVal( b, "_dytext_money_after", space + diff.ToString("#,0"));

						// 工事中オブジェクトの取得
						switch( _mg_manage_type )
						{
						// The dialog itself becomes UpdateBuildingTime's target, so its remaining
						// time updates while it is open.
						case (int)StdManage.Type.COMPANY : _mg_tmp_com_obj = _manage_short_view_dialog; break;
						case (int)StdManage.Type.STADIUM : _mg_tmp_sta_obj = _manage_short_view_dialog; break;
						case (int)StdManage.Type.CLUBHOUSE : _mg_tmp_club_obj = _manage_short_view_dialog; break;
						default:	break;
						}
						
						//　ハートでok次回ダイアログは出さないのボタン
						GameObject ok = Common.GetFindGameObj(b, "_case_enough_hearts(ハートが足りている)");
						GameObject lack = Common.GetFindGameObj(b, "_case_lack_hearts(ハートが足りていない)");
						GameObject cbutton = Common.GetFindGameObj(ok, "btn_ok");
						GameObject shop_button = Common.GetFindGameObj(lack, "btn_goto_shop 1");
						GameObject noButton = Common.GetFindGameObj(b, "ButtonClose");
						ok.SetActive(false);
						lack.SetActive(false);
						// A negative diff shows the shop button and hides the balance. Otherwise
						// the OK button is set to shorten and shown only when _extend_btn_view_flg
						// is set.
						if (diff < 0)
						{
							ManageButtonAction shop = shop_button.GetComponent<ManageButtonAction>();
							shop.setBtnType( (int)StdManage.BtnActionType.DIALOG_SHOP );
							shop.setSceneType( _mg_scene_type );

							GameObject money = Common.GetFindGameObj(b, "money");	//　ハートが足りないので残数の部分は非表示
							money.SetActive(false);
							lack.SetActive(true);
						}
						else
						{

							
							ManageButtonAction mg_btn = cbutton.GetComponent<ManageButtonAction>();
							mg_btn.setBtnType( (int)StdManage.BtnActionType.DIALOG_SHORT );
							mg_btn.setSceneType( _mg_scene_type );
							cbutton.SetActive(_extend_btn_view_flg);
							ok.SetActive(true);
						}

						ManageButtonAction mg_btn_no = noButton.GetComponent<ManageButtonAction>();
						mg_btn_no.setBtnType( (int)StdManage.BtnActionType.DIALOG_BACK );
						mg_btn_no.setSceneType( _mg_scene_type );
						mg_btn_no.SetPlaySe("se_0002");
						
						_manage_short_dialog.SetActive(true);
						
					}else{
						// Any other dialog kind clears the stored time text.
						_build_time = string.Empty;
					}
				}
			}
		}

		private void fnc_SetManageDialogBuildView( GameObject a_obj , int a_view_type, int a_manage_type )
		{
			// a_view_type 0 shows current values. Type 1 shows the next level: the next base
			// value, level plus 1, and one more staff slot when the next level's extend flag is
			// UP. For example, level 4 with 3 slots shows level 5 with 4.
			int dialog_after_base_val = _mg_manage_base_data._base_val;
			int dialog_after_lv = _mg_manage_user_data._lv;
			string dialog_after_staff_num = _mg_manage_user_data._staff_num.ToString("#,0");

			if( a_view_type == 1 ) {	
				dialog_after_base_val	= _mg_next_manage_base_data._base_val;
				dialog_after_lv			= _mg_manage_user_data._lv + 1;
				int	staff_val			= _mg_manage_user_data._staff_num;
				if( _mg_next_manage_base_data._extend_flg == (int)SET_EXTEND_FLG.UP ) {
					staff_val++;
				}
				dialog_after_staff_num	= staff_val.ToString("#,0");		
				
			}
			
			List< GameObject > symbol_obj_list = new List<GameObject>();
			
			GameObject symbol_n = Common.GetFindGameObj(a_obj, "Symbol");
			ManageSymbolControl symbol_lv = symbol_n.GetComponent<ManageSymbolControl>();
			symbol_obj_list.Add( symbol_n );
			symbol_lv.setSymbolManageType( _mg_manage_type );
			symbol_lv.setSymbolObgect (symbol_obj_list);
			symbol_lv.setSymbolLv (dialog_after_lv);



			symbol_lv.setSymbolData( (int)StdManage.SymbolType.SPRITE );	
			
			// Lv設定
			GameObject lv = Common.GetFindGameObj(a_obj, "Lv");
			GameObject lv_10o = Common.GetFindGameObj(lv, "10");
			GameObject lv_0m = Common.GetFindGameObj(lv, "0");
			SpriteRenderer lv_ten_num = lv_10o.GetComponent<SpriteRenderer>();
			SpriteRenderer lv_one_num = lv_0m.GetComponent<SpriteRenderer>();
			ManageImgLvControl lv_script = lv_ten_num.gameObject.GetComponent<ManageImgLvControl>();
			lv_ten_num.sprite = lv_script.getNumSprite(dialog_after_lv ,1);
			
			
			lv_script = lv_one_num.gameObject.GetComponent<ManageImgLvControl>();
			lv_one_num.sprite = lv_script.getNumSprite(dialog_after_lv,0);	
		
			GameObject company = Common.GetFindGameObj(a_obj, "company");
			GameObject stadium = Common.GetFindGameObj(a_obj, "stadium");
			GameObject clubhouse = Common.GetFindGameObj(a_obj, "clubhouse");
						
			company.SetActive (false);
			stadium.SetActive (false);
			clubhouse.SetActive (false);
			string view_name = string.Empty;
			switch( a_manage_type )	{
			case (int)StdManage.Type.COMPANY:		// 会社
                    company.SetActive(true);
                    view_name = "G";
				break;
			case (int)StdManage.Type.STADIUM:		// スタジアム
                    stadium.SetActive(true);
                    view_name = "人";
				break;
			case (int)StdManage.Type.CLUBHOUSE:	// クラブハウス
                    clubhouse.SetActive(true);
                    view_name = "exp";
				break;
			}
			
			// オブジェクトの設定
			Common.SetFindTextVal( a_obj, "_dytext_count", "+" + dialog_after_base_val.ToString("#,0") + view_name);
			Common.SetFindTextVal( a_obj, "_dytext_staff_count", dialog_after_staff_num + "人" );
		}

        /// <summary>
        /// For each facility with a build start time, computes the remaining-time text with
        /// Common.GetTimeLeft and writes it into that facility's target object. A result of "0:00"
        /// hides the shorten button and requests a redraw. The building timers,
        /// CheakUpdateManageData and the selection view call it.
        /// </summary>
        public void UpdateBuildingTime()
        {
            if (_mg_manage_user_data_list[(int)StdManage.Type.COMPANY]._build_start_time != null)
            {
                _build_time = Common.GetTimeLeft(0, 1,
                    _mg_manage_user_data_list[(int)StdManage.Type.COMPANY]._build_end_time,
                    _mg_next_manage_base_data_list[(int)StdManage.Type.COMPANY]._build_time,
                    string.Empty,
                    0);

                Common.SetFindTextVal(_mg_tmp_com_obj, "_dytext_underconstruction_time", _build_time);
                // Exact text match: only the string "0:00" counts as finished here.
                if (_build_time == "0:00")
                {
                    this._extend_btn_view_flg = false;
                    this._chk_view_update_flg = true;
                }
            }

			if (_mg_manage_user_data_list[(int)StdManage.Type.STADIUM]._build_start_time != null)
			{
				_build_time = Common.GetTimeLeft(0, 1,
					_mg_manage_user_data_list[(int)StdManage.Type.STADIUM]._build_end_time,
					_mg_next_manage_base_data_list[(int)StdManage.Type.STADIUM]._build_time,
					string.Empty,
					0);

				Common.SetFindTextVal(_mg_tmp_sta_obj, "_dytext_underconstruction_time", _build_time);
                if (_build_time == "0:00")
                {
                    this._extend_btn_view_flg = false;
                    this._chk_view_update_flg = true;
                }
			}

			if (_mg_manage_user_data_list[(int)StdManage.Type.CLUBHOUSE]._build_start_time != null)
			{
				_build_time = Common.GetTimeLeft(0, 1,
					_mg_manage_user_data_list[(int)StdManage.Type.CLUBHOUSE]._build_end_time,
					_mg_next_manage_base_data_list[(int)StdManage.Type.CLUBHOUSE]._build_time,
					string.Empty,
					0);

				Common.SetFindTextVal(_mg_tmp_club_obj, "_dytext_underconstruction_time", _build_time);
                if (_build_time == "0:00")
                {
                    this._extend_btn_view_flg = false;
                    this._chk_view_update_flg = true;
                }
			}	
		}

		private void ChkManageTimerAct()
		{
			// The loop index doubles as the facility type, so the list order must match the
			// StdManage.Type values.
			for (int i = 0; i < _mg_manage_user_data_list.Count; i++)
			{
				// With a positive _rest_time, the facility's timer is started when it is not
				// running. Otherwise a running timer is stopped, the shorten button hidden and a
				// redraw requested; this happens once per stop, since later passes find the timer
				// no longer running.
				if (0 < _mg_manage_user_data_list[i]._rest_time)
				{
					switch (i)
					{
						case (int)StdManage.Type.COMPANY:
                            {
                                
                                if (TimeCounter.IsTimer("C_BuildingTime") == false)
                                {
                                    TimeCounter.StartTimer(
                                        "C_BuildingTime",
                                        1,
                                        UpdateBuildingTime,
                                        true);
                                   _extend_btn_view_flg = true;
                                }
                            }
                            break;

                        case (int)StdManage.Type.STADIUM:
                            {
                                
                                if (TimeCounter.IsTimer("S_BuildingTime") == false)
                                {
                                    TimeCounter.StartTimer(
                                        "S_BuildingTime",
                                        1,
                                        UpdateBuildingTime,
                                        true);
                                    _extend_btn_view_flg = true;
                                }
                            }
                            break;

                        case (int)StdManage.Type.CLUBHOUSE:
                            {
                                
                                if (TimeCounter.IsTimer("CL_BuildingTime") == false)
                                {
                                    TimeCounter.StartTimer(
                                        "CL_BuildingTime",
                                        1,
                                        UpdateBuildingTime,
                                        true);
                                    _extend_btn_view_flg = true;
                                }
                            }
                            break;
					}
				}
				else
				{
					switch (i)
					{
                        case (int)StdManage.Type.COMPANY:
                            {
                                if (TimeCounter.IsTimer("C_BuildingTime"))
                                {
                                    TimeCounter.StopTimer("C_BuildingTime");
                                    this._extend_btn_view_flg = false;
                                    this._chk_view_update_flg = true;
                                }
                            }
                            break;

                        case (int)StdManage.Type.STADIUM:
                            {
                                if (TimeCounter.IsTimer("S_BuildingTime"))
                                {
                                    TimeCounter.StopTimer("S_BuildingTime");
                                    this._extend_btn_view_flg = false;
                                    this._chk_view_update_flg = true;
                                }
                            }
                            break;

                        case (int)StdManage.Type.CLUBHOUSE:
                            {
                                if (TimeCounter.IsTimer("CL_BuildingTime"))
                                {
                                    TimeCounter.StopTimer("CL_BuildingTime");
                                    this._extend_btn_view_flg = false;
                                    this._chk_view_update_flg = true;
                                }
                            }
                            break;
					}
				}
			}
		}
		
		/// <summary>
		/// 実績ログ情報の取得
		/// </summary>
		private bool UpdateActLogListData()
		{
			// Builds the log list only when entries exist, and returns whether it did.
			List< StdManage.ManageCharaActLogData > log_data = StdManage.getCharaActLogDataList( _mg_manage_type );
			Common.Log2("log count:" + log_data.Count,1);
			if( 0 < log_data.Count ) {
				fnc_createActLogList( log_data ); 
				return	true;
			}else{
				return	false;
			}
		} 
		
		/// <summary>
		/// Returns enough full-width spaces to pad a number to 10 digits, the length of 9999999999:
		/// 10 minus a_now_num. For example, 12345 gets 5 spaces, and 10 or more digits get none.
		/// Callers pass ToString().Length, so a minus sign counts as a digit.
		/// </summary>
		private string getSpaceString( int a_now_num )
		{
			string tmp_space = string.Empty;
			long chk_len = 9999999999;
			int chk_num = chk_len.ToString().Length;
			
			for( int i = 0; i < ( chk_num - a_now_num ); i++ ) {
				tmp_space += "　";
			}
			return tmp_space;
		}

        /// <summary>
        /// 所属先とキャラデータを更新する
        /// </summary>
		private void ChangeStaffData()
		{
			// Applies the recorded slot change to StdManage's deck and character data, reloads the
			// slots and candidates, re-sorts, and requests a list rebuild and a redraw. No request
			// is sent to the server here.
			Common.Log2("ChangeStaffData",1);
			
			// 更新要員設定データの取得
			StdManage.ManageChangeStaffReferenceData ref_data = StdManage.getChangeStaffDeckReferenceData();
			StdManage.UpdateStaffDeckData( _mg_manage_type, ref_data._deck_man_id, ref_data._list_chara_man_id );

			StdManage.UpdateStaffDeckCharaData();

			//　配置チームデータを更新
			_mg_staff_chara_list = StdManage.getManageDeckUserData( _mg_manage_type );
			//　残りチームデータを更新
			_mg_user_chara_list = StdManage.getUserCharaData();

			//ソートし直し
			if(_isNarrowDown)
			{
				//　ソート
				ChangeStaffList();	
				// With narrowing on, the display list is also rebuilt from the re-sorted
				// candidates.
				_dispCharaDataList = GetListCharaList(_mg_user_chara_list);
				_isDispCharaListUpdate = true;
			}else{
				ChangeStaffList();	
			}			
			// スタッフ一覧を更新
			StdManage.setManageStaffListCreateFlg(true);
			
			_chk_view_update_flg = true;
		}

        public void ListSortParamInit() {

            // A new sort dialog is instantiated each time this runs, which is on every entry to
            // the staff view.
            GameObject tmp_sort = (GameObject)(GameObject.Instantiate(Resources.Load("Prefabs/Confirm/DialogSort")));
            _confirm_sort = tmp_sort.GetComponent<ConfirmSort>();

 

            // Candidate dictionary keyed by list index 0 to n-1, passed to the dialog and used for
            // the first sort.
            Dictionary<int, StdChara.CharaDataEx> dict = new Dictionary<int, StdChara.CharaDataEx>();
            for (int i = 0; i < _mg_user_chara_list.Count; i++)
            {
                dict.Add(i, _mg_user_chara_list[i]._chara_data);
            }
			Common.Log2 ("sort set",1);
			
			//ソート初期化
			_confirm_sort.Init(ConfirmSort.TYPE.MANAGE, StdChara.SORT.GET_TIME_DESC, StdChara.FILTER.ALL, SortCallback, dict);

            _button_sort.SetDecisionState(ButtonAction.State.NONE); // 押下で決定

            _button_sort.SetActionFunction(() => {
                _confirm_sort.On();
            });
            

            StdChara.SORT sort = StdManage.getManageStaffSortCharaType ();
            // Sorts with the sort type stored in StdManage, then applies the result through
            // ExeSortList, which also sets _sort for the label text.
            int[] sort_result = StdChara.SortCharaData (sort , StdChara.FILTER.ALL, dict);
			ExeSortList (StdChara.SORT.GET_TIME_DESC , StdChara.FILTER.ALL, sort_result);  
            _text_sort.SetText(StdChara.SORT_NAME[_sort],0,false);         
        }
		
        public void ExeSortList(StdChara.SORT a_sort, StdChara.FILTER a_filter, int[] a_sort_resut)
        {
            // Rebuilds _mg_user_chara_list in the order of a_sort_resut, matching each entry to a
            // _man_id. Each result entry adds at most one character, and entries with no match are
            // skipped. Each entry is found by a linear search, so the work is n × m comparisons.
            _sort = a_sort;
            _filter = a_filter;
            //ソート結果をリストに反映
            List<StdManage.ManageDeckCharaData> tmp_sort_result = new List<StdManage.ManageDeckCharaData>();
            for (int i = 0; i < a_sort_resut.Length; i++)
            {
                foreach (StdManage.ManageDeckCharaData w_data in _mg_user_chara_list)
                {
                    if (w_data._man_id == a_sort_resut[i])
                    {
                        // With narrowing on, characters that IsOutChara reports are left out of
                        // the result.
                        if (_isNarrowDown && IsOutChara(w_data._chara_data))
                        {
                            break;
                        }
                        tmp_sort_result.Add(w_data);
                        break;
                    }
                }
            }
			Common.Log2("@@@SortCharaList chara list", 1);
            // The sort type and result are stored in StdManage and read back, so
            // fnc_setUserCharaData keeps this order in the staff view.
            StdManage.SetManageStaffSortCharaType(a_sort);
            StdManage.setManageStaffSortData(a_sort, tmp_sort_result);
            _mg_user_chara_list = StdManage.getManageStaffSortCharaDatalist();
        }

        /// <summary>
        /// Sort dialog callback: applies the result, updates the label, and rebuilds the list.
        /// </summary>
        public void SortCallback(StdChara.SORT a_sort, StdChara.FILTER a_filter, int[] a_sort_resut)
        {

            ExeSortList(a_sort, a_filter, a_sort_resut);
            
            _text_sort.SetText(StdChara.SORT_NAME[_sort],0,false); 

            fnc_createStaffList(_mg_user_chara_list);
        }


        //詳細ウィンドウ
        public void ShowCharaDetailWindow(StdChara.CharaDataEx chara_data)
		{
			// The window is activated and the static asset key set before OpenDetailWindow runs.
			_charaDetailWindow.SetActive (true);
			CharaDetailWindow window = _charaDetailWindow.GetComponent<CharaDetailWindow> ();
			CharaDetailWindow.asset_key = ASSET_CTRL_KEY;
			window.OpenDetailWindow (this, chara_data, CharaDetailWindow.DETAIL_TYPE.STATUS);
		}
		
		public  void SetStaffFocus(int a_man_id)
		{
			ManageSetStaffControl staff_control = _panel_staff.gameObject.GetComponent<ManageSetStaffControl>();
			staff_control.SetFocus(a_man_id);
		}

        /// <summary>
        /// Turning narrowing off reloads the full candidate list first. Turning it on keeps the
        /// current list, which ChangeStaffList then filters through ExeSortList.
        /// </summary>
        private void ChangeStaffListByDeck(bool isNarrowDown) {
            _isNarrowDown = isNarrowDown;
            if (!_isNarrowDown)
            {
                _mg_user_chara_list = StdManage.getUserCharaData();
            }
            //ソート
            ChangeStaffList();
            fnc_createStaffList(_mg_user_chara_list);
        }
        /// <summary>
        /// Re-sorts the candidates with the dialog's current sort and filter, so _confirm_sort must
        /// come from ListSortParamInit first. The dictionary is keyed by _man_id, so Dictionary.Add
        /// throws on a duplicate id.
        /// </summary>
        public void ChangeStaffList()
        {
			//残り要員スタッフソートデータ
			sort_chara_list = new Dictionary<int, StdChara.CharaDataEx> (); //全キャラ

			//スタッフリスト(右)のキャラデータのみ詰め込み
			for (int i = 0; i < _mg_user_chara_list.Count; i++) {
				sort_chara_list.Add (_mg_user_chara_list[i]._chara_data._man_id, _mg_user_chara_list[i]._chara_data);
			}
            int[] sort_result = StdChara.SortCharaData(_confirm_sort.GetSort(), _confirm_sort.GetFilter(), sort_chara_list);
            ExeSortList(_confirm_sort.GetSort(), _confirm_sort.GetFilter(), sort_result);
		}

        /// <summary>
        /// A character counts as out when it is in a team deck, on an expedition, or affiliated
        /// with the clubhouse, stadium or company.
        /// </summary>
        private bool IsOutChara(StdChara.CharaDataEx chara_data)
        {
            GameLib.ExpeditionData.ExditionUserData eud = Singleton<GameLib.UserDataManager>.GetInstance()._expeditionData;
            bool is_expedition = eud.IsExpeditionMember(chara_data._man_id);

            return GameLib.GameMgr.GetInstance().IsInDeck(chara_data._man_id) || is_expedition || chara_data._affiliation == (int)StdChara.AFFILIATION.CLUBHOUSE || chara_data._affiliation == (int)StdChara.AFFILIATION.STADIUM || chara_data._affiliation == (int)StdChara.AFFILIATION.COMPANY;
        }
        /// <summary>
        /// Converts deck entries to character data in order, dropping the ones IsOutChara reports
        /// only when narrowing is on.
        /// </summary>
        private List<StdChara.CharaDataEx> GetListCharaList(List<StdManage.ManageDeckCharaData> argList)
        {
            List<StdChara.CharaDataEx> charaDataList = null;
            if (_isNarrowDown)
            {
                charaDataList = new List<StdChara.CharaDataEx>();
                for (int i = 0; i < argList.Count; i++)
                {
                    if (!IsOutChara(argList[i]._chara_data))
                    {
                        charaDataList.Add(argList[i]._chara_data);
                    }
                }
            }
            else
            {
                List<StdChara.CharaDataEx> tmpList = new List<StdChara.CharaDataEx>();
                for (int i = 0; i < argList.Count; i++)
                {
                    tmpList.Add(argList[i]._chara_data);
                }
                charaDataList = tmpList;
            }
            return charaDataList;
        }

	}
}
