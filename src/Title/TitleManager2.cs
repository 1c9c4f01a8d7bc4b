using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameLib;
using TapjoyUnity;

namespace Title
{
	/// <summary>
	/// タイトル画面を管理します。
	/// </summary>
	public class TitleManager2 : CommonManager {

		/// <summary>
		/// Status that selects the wrong-ID-or-password message; it is also the default when a
		/// failed response has no takeover_error key.
		/// </summary>
		private const int TAKEOVER_ERROR_CODE = 1;
		private const string ASSET_KEY = "title";

		/// <summary>
		/// These button and text fields are assigned in InitDisplayObj from the instantiated
		/// default prefab, so they stay null until StartScene runs.
		/// </summary>
		ButtonAction2 _start;
		ButtonAction2 _to_youbou;
		ButtonAction2 _to_contact;
		ButtonAction2 _to_defect_report;
		ButtonAction2 _to_takeover;
		ButtonAction2 _toLightSetting;
		ButtonAction2 _v_logo;
		TextUnit _copyright;
		Text _version;
		GameObject _info_obj;
		ButtonAction2 _btnCallDeleteCacheDialog;

		[SerializeField]
		GameObject _takeover_input;
		[SerializeField]
		ButtonAction _takeover_input_close;
		[SerializeField]
		TextUnit _takeover_serihu;
		[SerializeField]
		ButtonAction _takeover_send;

		[SerializeField]
		GameObject _takeover_input_error;
		[SerializeField]
		TextUnit _takeover_error_serihu;
		[SerializeField]
		ButtonAction _takeover_input_error_close;

		[SerializeField]
		GameObject _takeover_input_success;
		[SerializeField]
		TextUnit _takeover_input_success_serihu;
		[SerializeField]
		ButtonAction _takeover_game_start;

		[SerializeField]
		ConfirmBase _windowEndCacheDelete;

		[SerializeField]
		ButtonAction _debug_tool_button;

		[SerializeField]
		ConfirmBase _windowConstitution;
		[SerializeField]
		Canvas _confirm_take_over_select;

		bool _isDispJDE = true;

		/// <summary>
		/// Gates the OnGUI text fields; it is set whenever the takeover input panel is shown and
		/// cleared when that panel is closed or replaced by a result panel.
		/// </summary>
		bool _take_input = false;
		/// <summary>
		/// Filled from the OnGUI fields each GUI pass; it is reset to empty after a close, an error
		/// or a success, so each attempt starts blank.
		/// </summary>
		string _input_id = string.Empty;
		string _input_pass = string.Empty;
		/// <summary>
		/// Set while DeleteCacheCoroutine runs so repeated OK presses start only one deletion.
		/// </summary>
		bool _deleting_cache = false;

		Font _font = null;

		GameObject _notBGObj;
		GameObject _lightSettingObj;

		GuiScaler _gui_scaler;
		GameLib.GameAssetMgr _asset_mgr = new GameAssetMgr();
		/// <summary>
		/// False from LoadAssetDisplayObj until the coroutine finishes, whether it succeeds, fails
		/// or has no path, so IsStartSceneOK always turns true in the end.
		/// </summary>
		bool _is_load_end_asset = false;
		GameObject _title_display_obj;
		/// <summary>
		/// Prefab found in the bundle; null means the default prefab is used unchanged.
		/// </summary>
		GameObject _load_title_display_obj_base;
		/// <summary>
		/// Kept so ReleaseDisplayObj can unload the bundle when the scene is destroyed.
		/// </summary>
		AssetBundle _assetBundle = null;

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		public override void Init() {
			FadeManager.Instance.ResetBack() ;
			// OnGUI rects and font sizes are given in this 1138x640 reference space and scaled by
			// the GuiScaler.
			_gui_scaler = new GuiScaler(1138, 640, false);

			_font = Resources.Load("FOT-NEWRODINPRON-DB") as Font;

			// Loading is asynchronous, so the scene must not start until IsStartSceneOK reports
			// the result.
			LoadAssetDisplayObj();
		}

		/// <summary>
		/// Scene開始前の初期化を行います。
		/// </summary>
		public override void InitScene()
		{
		}

		/// <summary>
		/// Sceneの開始準備ができていればtrue, まだならfalse
		/// </summary>
		public override bool IsStartSceneOK() {
			return IsLoadedAssetDisplayObj();
		}

		/// <summary>
		/// Sceneの開始処理を行います。
		/// </summary>
		public override void StartScene () {
			// Must come first because it assigns the button fields that the null checks below
			// test.
			InitDisplayObj();

			if (_version != null) {
				_version.text = "Ver " + Common.GetBinVersion ().ToString() + " " + 50;
			}
		
			// TapJoyContents
			AdvertiseTapjoy instance = AdvertiseTapjoy.GetInstance ();
			// Registers a title placement and a delegate, so dismissing Tapjoy content calls
			// EndTapjoyContents.
			AdvertiseTapjoy.GetInstance().CreatePlacement(AdvertiseTapjoy.PLACEMENT_TYPE.TITLE);
			TitleTapjoyDelegate tapjoyDelegate = new TitleTapjoyDelegate ();
			tapjoyDelegate.Init (this);
			instance.SetSceneDelegate (tapjoyDelegate);

			// Relative path resolved by GetWebPageServerURL; the web buttons below differ only in
			// c_type: 3 for opinions, 0 for contact and the series logo, 1 for defect reports.
			string contact_url = "web/contact/contact_input.php";

			/* INIT_SCENE:START */

			ButtonAction close_btn = Common.GetFindGameObj_formPath(_confirm_take_over_select.gameObject,"black").GetComponent<ButtonAction>();
			close_btn.SetActionFunction(
				() =>{
					_notBGObj.SetActive(true);
					_confirm_take_over_select.gameObject.SetActive(false);
				});

			ButtonAction new_start_btn = Common.GetFindGameObj_formPath(_confirm_take_over_select.gameObject,"button_new").GetComponent<ButtonAction>();
			new_start_btn.SetActionFunction(
				() =>{
					PushGameStart();
					_confirm_take_over_select.gameObject.SetActive(false);
				});

			ButtonAction takeover_start_btn = Common.GetFindGameObj_formPath(_confirm_take_over_select.gameObject,"button_takeover").GetComponent<ButtonAction>();
			takeover_start_btn.SetActionFunction(
				() =>{
					_take_input = true;
					_takeover_input.SetActive ( true );
				});

			// スタートボタンがあったら: タイトル画面用処理ブロック.
			if ( _start != null )
			{
				_start.SetPlaySe("se_0001");
				_start.SetActionFunction (
					()=>{
						// A user id of -1 means no account on this device, so the choice dialog
						// replaces notBG; any other id starts the game directly.
						if(UserData.GetUserId() != -1){
							PushGameStart();
						}else{
							_notBGObj.SetActive(false);
							_confirm_take_over_select.gameObject.SetActive(true);
						}
						_start.OnMouseExit();
					});
			}

			if (_info_obj != null) {
				ButtonAction2 btn = _info_obj.GetComponent<ButtonAction2> ();
				if (btn != null) {
					btn.SetActionFunction (() => {
						GameMgr.GetInstance ().GetSystemMonobehaviour().StartCoroutine(ExeOpenInfomation());
					});
				}

				// Wired only when the information object was found; the light setting dialog is
				// instantiated once, reused, and re-initialised with Init(false) on each press.
				if(_toLightSetting != null){
					_toLightSetting.SetActionFunction (() => {
						_toLightSetting.ResetState ();
						if ( _lightSettingObj == null) {
							_lightSettingObj = Instantiate(Resources.Load ("Prefabs/Other/DialogLightSetting")) as GameObject;
						}
						LightSettingManager ls = _lightSettingObj.GetComponent<LightSettingManager> ();
						ls.Init (false);
					});
				}
			}

			// ご意見・ご要望.
			if ( _to_youbou != null )
			{
				_to_youbou.SetActionFunction (
					() =>{
						_to_youbou.OnMouseExit();
						// The URL gets c_type, id, platform and version query parameters added in
						// that order, and the platform number is URL-escaped.
						string idStr = UserData.GetUserId().ToString();
						string pStr = ((int)Common.GetPlatformType()).ToString();
						string url = Common.GetWebPageServerURL (contact_url);
						url = Common.AddURLGetQuery (url, "c_type=3");
						url = Common.AddURLGetQuery (url, "id=" + idStr);
						url = Common.AddURLGetQuery (url, "platform=" + WWW.EscapeURL(pStr));
						url = Common.AddURLGetQuery (url, "version=" + Common.GetBinVersion ().ToString());
						Application.OpenURL(url);
					});
			}
			// お問い合わせ.
			if ( _to_contact != null )
			{
				_to_contact.SetActionFunction (
					() =>{
						_to_contact.OnMouseExit();
						string idStr = UserData.GetUserId().ToString();
						string pStr = ((int)Common.GetPlatformType()).ToString();
						string url = Common.GetWebPageServerURL (contact_url);
						url = Common.AddURLGetQuery (url, "c_type=0");
						url = Common.AddURLGetQuery (url, "id=" + idStr);
						url = Common.AddURLGetQuery (url, "platform=" + WWW.EscapeURL(pStr));
						url = Common.AddURLGetQuery (url, "version=" + Common.GetBinVersion ().ToString());
						Application.OpenURL(url);
					});
			}
			// 不具合報告.
			if ( _to_defect_report != null )
			{
				_to_defect_report.SetActionFunction (
					() =>{
						if(_to_contact != null){
							_to_contact.OnMouseExit();
						}
						string idStr = UserData.GetUserId().ToString();
						string pStr = ((int)Common.GetPlatformType()).ToString();
						string url = Common.GetWebPageServerURL (contact_url);
						url = Common.AddURLGetQuery (url, "c_type=1");
						url = Common.AddURLGetQuery (url, "id=" + idStr);
						url = Common.AddURLGetQuery (url, "platform=" + WWW.EscapeURL(pStr));
						url = Common.AddURLGetQuery (url, "version=" + Common.GetBinVersion ().ToString());
						Application.OpenURL(url);
					});
			}

			// 引き継ぎボタン.
			if ( _to_takeover != null )
			{
				// Hidden from the menu at start, though its action stays wired.
				_to_takeover.gameObject.SetActive(false);
				_to_takeover.SetActionFunction (
					() =>{
						if( _to_takeover != null){
							_to_takeover.OnMouseExit();
						}
						_take_input = true;
						_takeover_input.SetActive ( true );
					});
			}
			/* INIT_SCENE:END */
			/* 引き継ぎボタンが押された後のUI */
			_takeover_input_close.SetActionFunction (
				()=>{
					// Closing clears both fields and _take_input, so OnGUI stops drawing them.
					_takeover_input_close.OnMouseExit();
					_take_input = false;
					_input_id = string.Empty;
					_input_pass = string.Empty;
					_takeover_input.SetActive ( false );
				});
			
			_takeover_send.SetActionFunction (
				()=>{
					_takeover_send.OnMouseExit();
					// If either field is empty, no request is sent and the error panel opens at
					// once; otherwise the coroutine runs on GameMgr's system MonoBehaviour with
					// UserData.GetIv as the takeover key.
					if(_input_id == string.Empty || _input_pass == string.Empty)
					{
						_take_input = false;
						_takeover_input.SetActive ( false );
						_input_pass = string.Empty;
						_input_id = string.Empty;
						_takeover_error_serihu.SetText("引き継ぎIDもしくは\r\nパスワードが違います｡\r\nもう一度入力してください｡");
						_takeover_input_error.SetActive ( true );
					}
					else
					{
						GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(ExeTakeover(_input_id, _input_pass, UserData.GetIv()));
					}
				});

			_takeover_game_start.SetActionFunction (
				()=>{
					_takeover_game_start.OnMouseExit();
					// The success callback has already set the constitution flag, so PushGameStart
					// goes straight to loading.
					PushGameStart();
				});

			_takeover_input_error_close.SetActionFunction (
				()=>{
					_takeover_input_error_close.OnMouseExit();
					// Reopens the input panel; the fields were cleared before the error panel
					// appeared.
					_take_input = true;
					_takeover_input_error.SetActive ( false );
					_takeover_input.SetActive ( true );
				});

			if ( _v_logo != null)
			{
				_v_logo.SetActionFunction (
					() =>{
						_v_logo.OnMouseExit();
						string idStr = UserData.GetUserId().ToString();
						string pStr = ((int)Common.GetPlatformType()).ToString();
						string url = Common.GetWebPageServerURL (contact_url);
						url = Common.AddURLGetQuery (url, "c_type=0");
						url = Common.AddURLGetQuery (url, "id=" + idStr);
						url = Common.AddURLGetQuery (url, "platform=" + WWW.EscapeURL(pStr));
						url = Common.AddURLGetQuery (url, "version=" + Common.GetBinVersion ().ToString());
						Application.OpenURL(url);
					});
			}

			if (_btnCallDeleteCacheDialog != null) {
				_btnCallDeleteCacheDialog.SetActionFunction (
					() =>{
						// The dialog is set up each time, with DeleteCache as its OK action.
						_windowEndCacheDelete.gameObject.SetActive(true);
						((ConfirmEndCacheDel)_windowEndCacheDelete).Setup();
						((ConfirmEndCacheDel)_windowEndCacheDelete).SetOKFunc(DeleteCache);
					}
				);
			}

			UserInfo userInfo = Singleton<UserInfo>.GetInstance ();

			// The new icon shows while InformationNum is above zero. Closing the information help
			// hides it, sets the count to 0, and stores the close time, which ExeOpenInfomation
			// later sends as "last". It also stores today's yyyyMMdd as the boot time.
			if (_info_obj != null) {
				GameObject newIcon = Common.GetFindGameObj (_info_obj, "icon_new");
				if (newIcon != null) {
					if (userInfo.InformationNum > 0) {
						newIcon.SetActive (true);
					} else {
						newIcon.SetActive (false);
					}
					help.HelpButtonAction2 infoBtn = _info_obj.GetComponent<help.HelpButtonAction2>();
					if(infoBtn != null){
						infoBtn.SetCloseFunc(() => {
							newIcon.SetActive (false);
							System.DateTime closeTime = TimeManager.GetNowDateTime(false);
							Singleton<UserInfo>.GetInstance().LastSawInformationTime = closeTime; 
							Singleton<UserInfo>.GetInstance().InformationNum = 0;
							UserData.setViewInfoDatetime(closeTime);
							string nextCheckTime = TimeManager.GetNowTime("yyyyMMdd");
							UserData.setBootTime(nextCheckTime);
						});
					}
				}
			}
		}

		/// <summary>
		/// Sceneの破棄を行います。
		/// </summary>
		public override void DestoryScene() {
			// Deactivates the title object and unloads the asset bundle.
			ReleaseDisplayObj ();

			if ( _isDispJDE == true )
			{
				return;
			}
		}

		/// <summary>
		/// タイトル開始処理の2ステップ目を行います。
		/// </summary>
		public override void StartScene_Step2() {
			AudioManager.PlayVoice (0, 0);
		}

		public override void UpdateTapJoy() {
			// タップジョイコンテンツをタイトルで表示
			AdvertiseTapjoy.GetInstance().ShowContents();
		}

		/// <summary>
		/// OnGUIメソッドです。
		/// </summary>
		void OnGUI() {
			if ( _take_input )
			{
				// Both fields are redrawn on every GUI pass at reference rects (155,258) and
				// (155,373), each 525x50. The font size is 36 times the scale rate, so a rate of
				// 0.5 gives 18. Line breaks are stripped from each result.
				TouchScreenKeyboard.hideInput = false;
				GUIStyle myStyle = new GUIStyle();
				myStyle.fontSize = (int)( 36 * _gui_scaler.GetScaleRate() );
				myStyle.normal.textColor = Color.white;
				myStyle.alignment = TextAnchor.MiddleCenter;
				if ( _font != null ) myStyle.font = _font;
				Rect rect = _gui_scaler.GetRect(155, 258, 525, 50);
				_input_id = ObretiaGUIText.TextField(rect, _input_id, 12, myStyle);
				_input_id = _gui_scaler.SetNoLineBreakString( _input_id );
				Rect rect2 = _gui_scaler.GetRect(155, 373, 525, 50);
				_input_pass = ObretiaGUIText.TextField(rect2, _input_pass, 12, myStyle);
				_input_pass = _gui_scaler.SetNoLineBreakString( _input_pass );		
			}
		}

		public void TakeOverSearchSuccessAction(HttpRequest2 a_http)
		{
			// Success depends on the get_take_over_user_data key. When it is present, the user
			// data is replaced, the input is cleared and the success panel is shown.
			Dictionary <string , object> retDat = a_http.GetReturnData();
			if ( retDat.ContainsKey( "get_take_over_user_data" ) )
			{
				UserData.SetUserData_fromResponseStr(retDat["get_take_over_user_data"].ToString());
				_input_pass = string.Empty;
				_input_id = string.Empty;
				_take_input = false;
				_takeover_input.SetActive ( false );
				_takeover_input_success_serihu.SetText("引き継ぎが完了しました｡");
				_takeover_input_success.SetActive ( true );

				// Expects a minigameHeart key holding an integer in the same response; setting the
				// constitution flag lets the following game start skip the constitution window.
				int miniGameHeart = int.Parse( retDat["minigameHeart"].ToString() );
				UserData.setMinigameVHeart(miniGameHeart);
				UserData.SetReadConstitutionFlag(true);
			}
			else
			{
				// With no takeover_error key, the status falls back to TAKEOVER_ERROR_CODE and the
				// wrong-ID message. Any other code keeps whatever text the error label already
				// holds.
				int errorStatus = TAKEOVER_ERROR_CODE;
				if( retDat.ContainsKey("takeover_error") ){
					errorStatus = int.Parse(retDat["takeover_error"].ToString());
				}
				if( errorStatus == TAKEOVER_ERROR_CODE ) {
					_takeover_error_serihu.SetText("引き継ぎIDもしくは\r\nパスワードが違います｡\r\nもう一度入力してください｡");
				}

				_take_input = false;
				_takeover_input.SetActive ( false );
				_input_pass = string.Empty;
				_input_id = string.Empty;
				_takeover_input_error.SetActive ( true );
			}
		}

		public void TakeOverSearchErrorAction( HttpRequest2 a_http )
		{
			// Shows the same wrong-ID message as a rejected takeover and clears both fields.
			_take_input = true;
			_takeover_input.SetActive ( false );
			_input_pass = string.Empty;
			_input_id = string.Empty;
			_takeover_error_serihu.SetText("引き継ぎIDもしくは\r\nパスワードが違います｡\r\nもう一度入力してください｡");
			_takeover_input_error.SetActive ( true );
		}

		IEnumerator ExeTakeover(string a_set_id, string a_set_pass, string a_takeover_key)
		{
			// If either domain is unknown, GetDomainCoroutine runs to completion before the
			// takeover check is sent.
			if( Common.web_domain == null || Common.asset_domain == null ){
				yield return GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(GameMgr.GetInstance().GetDomainCoroutine());
			}
			StdTitle.chkTakeOver(a_set_id, a_set_pass, a_takeover_key);
		}

		IEnumerator ExeOpenInfomation()
		{
			if( Common.web_domain == null || Common.asset_domain == null ){
				yield return GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(GameMgr.GetInstance().GetDomainCoroutine());
			}

			// Builds a query with platformType, app_time and last in yyyyMMddHHmmss form, and
			// scene=title, then opens the information page with it.
			string html_quely = "?platformType=" +  (int)Common.GetPlatformType();

			// アプリ時間
			html_quely += "&app_time=" + TimeManager.GetNowDateTime (false).ToString ("yyyyMMddHHmmss");

			// シーン名
			html_quely += "&scene=title";

			//前回のモーダルを閉じた時間
			html_quely += "&last=" + UserData.getViewInfoDatetime().ToString("yyyyMMddHHmmss");
			help.HelpButtonAction2 info_help = _info_obj.GetComponent<help.HelpButtonAction2>();
			if (info_help != null) {
				info_help.SetHelpUrl ("web/html/information/information_top.php" + html_quely);
			}
			_info_obj.GetComponent<help.HelpButtonAction2>().ActionScene();
		}

		private  void PushGameStart(){
			// If the constitution has not been read, its window opens, and disabling that window
			// brings back the choice dialog. Otherwise the scene fades to "downloading".
			if(UserData.GetReadConstitutionFlag() == false){
				_windowConstitution.GetComponent<ConfirmConstitution>().Init();
				_windowConstitution.On();
				_windowConstitution.SetFunctionDisable(()=>{
					_confirm_take_over_select.gameObject.SetActive(true);
				});
			}else{
				FadeManager.Instance.LoadLevel("downloading", 0.2f,-0.2f);
			}
		}

		/// <summary>
		/// YouBouタップジョイコンテンツ閉じた時の処置
		/// </summary>
		public void EndTapjoyContents()
		{
			// アイテム情報更新
			StartCoroutine(updateItemWhenEndTapjoy());
		}

		/// <summary>
		/// アイテム情報を更新する
		/// </summary>
		IEnumerator updateItemWhenEndTapjoy()
		{
			// Sends a request to the do_nothing page with the token check and item update flags
			// set. The coroutine then yields each frame until the second callback given to
			// SetCallBack sets isEnd; the first callback does nothing.
			bool isEnd = false;
			HttpRequest2 http = new HttpRequest2();
			http.Startup();
			http.Url = Common.RequestDomain + "web/common/do_nothing.php";
			http.ChkTokenFlg = true;
			http.IsItemUpdateFlag = true;
			http.SetCallBack(
				(HttpRequest2) => {
				},
				(HttpRequest2) => {
					isEnd = true;
				});

			http.ConnectionWithRequest();
			yield return 0;
			while (!isEnd)
			{
				yield return 0;
			}
		}

		//cache削除
		private void DeleteCache(){
			// Ignores calls made while a deletion is still running.
			if (_deleting_cache) return;
			_deleting_cache = true;
			((ConfirmEndCacheDel)_windowEndCacheDelete).Setup();
			StartCoroutine( DeleteCacheCoroutine() );
		}

		private IEnumerator DeleteCacheCoroutine()
		{
			GameMgr gameMgr = GameMgr.GetInstance();
			gameMgr.exeDeleteCache();
			// Polls once per frame until GameMgr reports the deletion done, then updates the
			// dialog, hides the title menu and clears the guard.
			while(!gameMgr.IsEndDeleteCache())
			{
				yield return 0;
			}
			((ConfirmEndCacheDel)_windowEndCacheDelete).AfterChacheDel();
			Common.GetFindGameObj(_notBGObj, "title_menu").SetActive(false);
			_deleting_cache = false;
		}

		// タイトルのオブジェクト
		private void LoadAssetDisplayObj(){
			string path = string.Empty;
			// GameMgr picks the bundle path from the current time and the binary version; an empty
			// path means no bundle is used.
			path = GameMgr.GetInstance().GetNowTitleDisplayName( TimeManager.GetNowDateTime(false), Common.GetBinVersion ().ToString() );

			_is_load_end_asset = false;

			StartCoroutine(LoadAssetDisplayObjCoroutine( path ));
		}

		// タイトルのオブジェクトのロードが終わったか
		private bool IsLoadedAssetDisplayObj() {
			return _is_load_end_asset;
		}

		public IEnumerator LoadAssetDisplayObjCoroutine( string resource_path )
		{
			// With no path there is nothing to load, so the default prefab is used.
			if( string.IsNullOrEmpty( resource_path ) == true ){
				_is_load_end_asset = true;
				yield break;
			}

			bool is_download = false;

			// ダウンロード処理をしているか
			try {
				// An exception from IsDownloadFile counts as not downloaded, so the default prefab
				// is used.
				is_download = InstallMgr.GetInstance().IsDownloadFile(resource_path);
			}catch{
				is_download = false;
			}

			if( is_download == true ){

				string asset_path = Common.GetLocalInstallFilePath(resource_path);
				string asset_name = resource_path;
				asset_path += ".dat";
				string url = string.Empty;
				url =  "file://" + asset_path;

				var www = new WWW( url );

				while (!www.isDone) {
					yield return 0;
				}

				if ( string.IsNullOrEmpty(www.error) ) {
					this._assetBundle = www.assetBundle;
				}
				else {
					Debug.LogError( www.error );
				}

				if( this._assetBundle != null ){

					System.Type type = typeof( GameObject );

					try {
						if ( this._assetBundle != null ) {
							
							string asset_local_path = string.Empty;
							// The wanted asset is named after the last path segment, so
							// "a/b/TitleObj" looks for an object named TitleObj.
							string[] path_parts = resource_path.Split( new char[]{'/'} );

							if( path_parts.Length < 2 ){
								// 読み込み先がおかしい
							}else{
								asset_local_path = path_parts[path_parts.Length-1];
							}

							var allObjs = this._assetBundle.LoadAllAssets( typeof( UnityEngine.Object ) );
							var objs = this._assetBundle.LoadAllAssets( type );
							// Takes the first GameObject with that name; any exception is
							// swallowed and leaves the base prefab null.
							for (int n = 0; n < objs.Length; n ++ ) {
								if( objs[n].name != asset_local_path ){
									continue;
								}

								if( objs[n].GetType().IsSubclassOf( type ) || objs[n].GetType() == type ){
									this._load_title_display_obj_base = (GameObject)objs[n];
									break;
								}
							}

						}
					} catch {
					}
				}
			}

			// Reached on both the downloaded and the not-downloaded paths, which lets
			// IsStartSceneOK turn true.
			_is_load_end_asset = true;
		}

		private void ReleaseDisplayObj(){
			// 破棄するのはシーン進遷移直前で..
			if( this._title_display_obj != null ){
				this._title_display_obj.SetActive( false );
			}

			if( this._assetBundle != null ){
				// Unload(true) also unloads the objects loaded from the bundle.
				this._assetBundle.Unload( true ) ;
			}
		}
		/// <summary>
		/// 各表示要素を読み込み、配置します。
		/// </summary>
		void InitDisplayObj() {

			// デフォルドの各種表示オブジェクトセットアップ
			this._title_display_obj = DefaultDisplayObjParent();

			// The menu, its buttons and the version text are all found under notBG; the menu and
			// close buttons only toggle the title_menu child.
			this._notBGObj = Common.GetFindGameObj (this._title_display_obj, "notBG");
			this._info_obj = Common.GetFindGameObj_formPath (this._notBGObj, "title_menu/btn_infomation");
			ButtonAction2 call_menu = Common.GetFindGameObj (this._notBGObj, "btn_menu").GetComponent<ButtonAction2>();
			call_menu.SetActionFunction (
				()=>{
					Common.GetFindGameObj (_notBGObj, "title_menu").SetActive(true);
				});
			ButtonAction2 back_title_btn = Common.GetFindGameObj_formPath (this._notBGObj, "title_menu/btn_close").GetComponent<ButtonAction2>();
			back_title_btn.SetActionFunction (
				()=>{
					Common.GetFindGameObj (_notBGObj, "title_menu").SetActive(false);
				});
			this._btnCallDeleteCacheDialog = Common.GetFindGameObj_formPath(this._notBGObj, "title_menu/btn_cash_clear").GetComponent<ButtonAction2>();
			this._toLightSetting = Common.GetFindGameObj_formPath(this._notBGObj, "title_menu/btn_keiryou").GetComponent<ButtonAction2>();
			this._to_youbou = Common.GetFindGameObj_formPath(this._notBGObj, "title_menu/btn_goiken") .GetComponent<ButtonAction2>();
			this._to_contact = Common.GetFindGameObj_formPath(this._notBGObj, "title_menu/btn_toiawase").GetComponent<ButtonAction2>();
			this._to_defect_report = Common.GetFindGameObj_formPath(this._notBGObj, "title_menu/btn_huguai").GetComponent<ButtonAction2>();
			this._to_takeover = Common.GetFindGameObj_formPath(this._notBGObj, "title_menu/btn_hikitugi").GetComponent<ButtonAction2>();
			this._start = Common.GetFindGameObj(this._notBGObj, "btn_start").GetComponent<ButtonAction2>();
			this._v_logo = Common.GetFindGameObj(this._notBGObj,"Image_series_rogo").GetComponent<ButtonAction2>();
			this._version = Common.GetFindGameObj_formPath(this._notBGObj, "Text_version").GetComponent<Text>();

			GameObject target_display_obj = null ;

			// プレハブから読み込んだタイトル画面オブジェクトがあれば
			if( this._load_title_display_obj_base != null ){
				target_display_obj = GameObject.Instantiate( this._load_title_display_obj_base );
			}else{
				target_display_obj = this._title_display_obj;
			}

			if( this._load_title_display_obj_base != null ){
				// コピーライトオブジェクト.
				this.ReplaceChildrenAtoB( target_display_obj, this._notBGObj, "copyright" );

				// 背景オブジェクト
				this.ReplaceChildrenAtoB( target_display_obj, this._title_display_obj, "BG" );

				Font fn = Resources.Load<Font>( "FOT-NEWRODINPRON-DB" );
				fn.material.shader = Shader.Find("Custom/MyTextShader");

				Text[] chTexts = target_display_obj.GetComponentsInChildren<Text>();
				foreach (Text chText in chTexts) {
					chText.font = fn;
				}

				GameObject.Destroy(target_display_obj);
			}

		}

		GameObject DefaultDisplayObjParent(){
			return GameObject.Instantiate( Resources.Load<GameObject>( "Prefabs/Title/Canvas_DefaultDisplayObj_v5" ) );
		}

		void ReplaceChildrenAtoB(GameObject objA, GameObject objB, string target_path){

			// Moves A's object at the path under B's object at the same path, after destroying B's
			// children. For example, two default BG children are removed and A's BG becomes the
			// only child. If A lacks the path, nothing changes; B must have it.
			GameObject findObjA = Common.GetFindGameObj_formPath( objA, target_path );

			if( findObjA != null ){

				GameObject findObjB = Common.GetFindGameObj_formPath( objB, target_path );
				List<GameObject> dest_childs = new List<GameObject>();
				// Children are gathered into a list first and destroyed afterwards.
				for( int n = 0; n < findObjB.transform.childCount; n ++ ){
					dest_childs.Add( findObjB.transform.GetChild( n ).gameObject );
				}
				foreach( GameObject dest_child in dest_childs ){
					GameObject.Destroy( dest_child );
				}
				dest_childs.Clear();
				// 子要素の無いものへ、復元
				findObjA.transform.SetParent( findObjB.transform, true );
			}
		}
	}
}
