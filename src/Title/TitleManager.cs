using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Amazon.MiniJSON;
using Uniject;



namespace Title
{
	public class TitleManager : CommonManager
	{
		// ---
		// Init
		// ---
		[SerializeField]
		private ButtonAction _start;
		[SerializeField]
		private ButtonAction _to_contact;
		[SerializeField]
		private ButtonAction _to_defect_report;
		[SerializeField]
		private ButtonAction _to_takeover;
		[SerializeField]
		private ButtonAction _v_logo;
		[SerializeField]
		private TextUnit _copyright;
		[SerializeField]
		private TextUnit _version;
		// 引き継ぎ時
		[SerializeField]
		private GameObject _takeover_input;
		[SerializeField]
		private ButtonAction _takeover_input_close;
		[SerializeField]
		private TextUnit _takeover_serihu;
		[SerializeField]
		private ButtonAction _takeover_send;
		[SerializeField]
		private GameObject _takeover_input_error;
		[SerializeField]
		private TextUnit _takeover_error_serihu;
		[SerializeField]
		private ButtonAction _takeover_input_error_close;
		[SerializeField]
		private GameObject _takeover_input_success;
		[SerializeField]
		private TextUnit _takeover_input_success_serihu;
		[SerializeField]
		private ButtonAction _takeover_input_success_close;
		[SerializeField]
		private ButtonAction _takeover_game_start;

		// 追加キャッシュ削除関連
		[SerializeField]
		private ButtonAction _btnCallDeleteCacheDialog;
		[SerializeField]
		private ConfirmBase _windowEndCacheDelete;

		// [WD]デバックメニュー呼び出しボタン
		[SerializeField]
		private ButtonAction _debug_tool_button;

		[SerializeField]
		private ConfirmBase _windowConstitution;

		private
		bool _take_input = false;
		string _input_id = string.Empty;
		string _input_pass = string.Empty;
		bool _deleting_cache = false;

		public override void Init()
		{
			SingletonMonoBehaviour2<FadeManager>.Instance.ResetBack();
			#region メニュー
			_copyright.SetText ("Copyright c 2015 Example Studio Inc./Example Licensing Inc. All Rights reserved.");
			_version.SetText ("Ver " + Common.GetBinVersion().ToString());

			// ---
			// Tapjoy関連
			// ---
			// Tapjoy處理を生成
			AdvertiseTapjoy tapjoy_system = AdvertiseTapjoy.GetInstance();
			tapjoy_system.CreatePlacement(AdvertiseTapjoy.PLACEMENT_TYPE.TITLE);

			TitleTapjoyDelegate tapjoy_delegate = new TitleTapjoyDelegate();
			tapjoy_system.SetSceneDelegate(tapjoy_delegate);

			// お問い合わせ
			string contact_url = "web/contact/contact_input.php";
			// 読み込み開始
			_start.SetActionFunction (new ButtonAction.DelegateFunc (() => {
				_start.OnMouseExit();

				PushGameStart();
			}));
			// お問い合わせ
			_to_contact.SetActionFunction (new ButtonAction.DelegateFunc (() => {
				_to_contact.OnMouseExit();
				string user_id = UserData.GetUserId().ToString();
				string this_platform_type = ((int)Common.GetPlatformType()).ToString();
				string target_url = Common.GetWebPageServerURL(contact_url );
				target_url = Common.AddURLGetQuery(target_url, "c_type=0");
			    target_url = Common.AddURLGetQuery(target_url, "id=" + user_id);
			    target_url = Common.AddURLGetQuery(target_url, "platform=" + WWW.EscapeURL(this_platform_type));
				target_url = Common.AddURLGetQuery(target_url, "version=" + Common.GetBinVersion());

#if !UNITY_IPHONE
				Application.OpenURL(target_url);
#endif
			}));

			// 不具合
			_to_defect_report.SetActionFunction (new ButtonAction.DelegateFunc (() => {
				_to_defect_report.OnMouseExit();
				string user_id = UserData.GetUserId().ToString();
				string this_platform_type = ((int)Common.GetPlatformType()).ToString();
				string target_url = Common.GetWebPageServerURL(contact_url );
				target_url = Common.AddURLGetQuery(target_url, "c_type=1");
				target_url = Common.AddURLGetQuery(target_url, "id=" + user_id);
				target_url = Common.AddURLGetQuery(target_url, "platform=" + WWW.EscapeURL(this_platform_type));
				target_url = Common.AddURLGetQuery(target_url, "version=" + Common.GetBinVersion());
#if !UNITY_IPHONE
				Application.OpenURL(target_url);
#endif
			}));

			// 引き継ぎ
			_to_takeover.SetActionFunction ((() => {
				_to_takeover.OnMouseExit();
				_take_input = true;
				_takeover_input.SetActive (true);
			}));

			// 引き継ぎ - close
			_takeover_input_close.SetActionFunction ((() => {
				_takeover_input_close.OnMouseExit();
				_take_input = false;
				_input_id = string.Empty;
				_input_pass = string.Empty;
				_takeover_input.SetActive (false);
			}));

			// 引き継ぎ - send
			_takeover_send.SetActionFunction ((() => {
				_takeover_send.OnMouseExit();
				if(_input_id == string.Empty || _input_pass == string.Empty)
				{
					// ID or パスワード 未設定
					_take_input = false;
					_takeover_input.SetActive (false);
					_input_pass = string.Empty;
					_input_id = string.Empty;

					_takeover_error_serihu.SetText("引き継ぎIDもしくは\r\nパスワードが違います｡\r\nもう一度入力してください｡");
					_takeover_input_error.SetActive(true);
				}
				else
				{
					GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(ExeTakeover(_input_id, _input_pass, UserData.GetIv()));
				}
			}));

			// 引き継ぎ - success - OK
			_takeover_game_start.SetActionFunction ((() => {
				_takeover_game_start.OnMouseExit();
				PushGameStart();
			}));

			// 引き継ぎ - success - close
			_takeover_input_success_close.SetActionFunction ((() => {
				_takeover_input_success_close.OnMouseExit();
				_takeover_input_success.SetActive (false);
			}));

			// 引き継ぎ - error - close
			_takeover_input_error_close.SetActionFunction ((() => {
				_takeover_input_error_close.OnMouseExit();
				_take_input = true;
				_takeover_input_error.SetActive (false);
				_takeover_input.SetActive (true);
			}));

			//	バイナリバージョン
			_v_logo.SetActionFunction ((() => {
				_v_logo.OnMouseExit();
				string user_id = UserData.GetUserId().ToString();
				string this_platform_type = ((int)Common.GetPlatformType()).ToString();
				string target_url = Common.GetWebPageServerURL(contact_url );
				target_url = Common.AddURLGetQuery(target_url, "c_type=0");
				target_url = Common.AddURLGetQuery(target_url, "id=" + user_id);
				target_url = Common.AddURLGetQuery(target_url, "platform=" + WWW.EscapeURL(this_platform_type));
				target_url = Common.AddURLGetQuery(target_url, "version=" + Common.GetBinVersion());

			#if !UNITY_IPHONE
						Application.OpenURL(target_url);
			#endif
			}));

			#endregion

		
			// 追加キャッシュ削除関連
			_btnCallDeleteCacheDialog.SetActionFunction( () =>
			{
				_windowEndCacheDelete.gameObject.SetActive(true);
				((ConfirmEndCacheDel)_windowEndCacheDelete).Setup();				
				((ConfirmEndCacheDel)_windowEndCacheDelete).SetOKFunc( () =>
				{
					DeleteCache();
				});
			});

			string noahid = NoahUnity.Noah.Instance.GetNoahID ();
			bool isBanner = NoahUnity.Noah.Instance.GetBannerFlag ();

			Common.Log2("noah_id=" + noahid);
			Common.Log2("banner_flg=" + isBanner);

			// 下から110はるように
			int pixel_width = Camera.main.pixelWidth;
			int pixel_height = Camera.main.pixelHeight;
			int dev_width = UnityEngine.Screen.width;
			int dev_height = UnityEngine.Screen.height;
			int offset_x = (dev_width - pixel_width) / 2;
			int offset_y = (dev_height - pixel_height) / 2;

			if (isBanner) {
				// Banner btn
				NoahUnity.Noah.Instance.ShowBannerView (NoahUnity.Noah.BannerSize.AUTO, 0, dev_height - (110 + offset_y));
				NoahUnity.Noah.Instance.SetBannerEffect (NoahUnity.Noah.BannerEffect.NORMAL);
			}

			//スケールの初期化
			float contentWidth = 1138;
			float contentHeight = 640;
			SingletonMonoBehaviour<GUIScaler>.Instance.Init(contentWidth, contentHeight, false);

		}

		public override void InitScene()
		{
		}

		// -----
		// 起動シーン終了時の呼び出しメソッド
		// -----

		// シーン解放条件
		public override bool IsStartSceneOK()
		{
			return true;
		}


		// 開始（チェックなし）
		public override void StartScene()
		{
		}
		
		// 他、インスタンスの解放等の事前処置
		public override void StartScene_Step2()
		{
			AudioManager.PlayVoice (0);
		}

		// Update
		public void TitleUpdate(bool a_start_chk)
		{
			// ---
			// Dialog関連
			// ---
			if (StdTitle.getAppDialogFncFlg()) {
				fnc_DialogAction();
				StdTitle.setAppDialogFncFlg(false);
			}
		}

		// ---
		// Tapjoy関連
		// ---
		public override void UpdateTapJoy()
		{
			// 表示中のTapjoyのコンテンツを表示
			AdvertiseTapjoy tapjoy_system = AdvertiseTapjoy.GetInstance();
			tapjoy_system.ShowContents();
		}

		// ---
		// その他 - GUI
		// ---
		void OnGUI()
		{
			if (_take_input)
			{
				TouchScreenKeyboard.hideInput = false;
				GUIStyle input_style = new GUIStyle();
				input_style.fontSize = (int)(36 * SingletonMonoBehaviour<GUIScaler>.Instance.GetScaleRate());
				input_style.normal.textColor = Color.white;
				input_style.alignment = TextAnchor.MiddleCenter;
				Rect inputID_range = SingletonMonoBehaviour<GUIScaler>.Instance.GetRect(155, 215, 525, 50);
				_input_id = GUI.TextField (inputID_range, _input_id, 12, input_style);
				_input_id = SingletonMonoBehaviour<GUIScaler>.Instance.SetNoLineBreakString(_input_id);
				
				Rect inputPass_range = SingletonMonoBehaviour<GUIScaler>.Instance.GetRect(155, 340, 525, 50);
				_input_pass = GUI.TextField (inputPass_range, _input_pass, 12, input_style);
				_input_pass = SingletonMonoBehaviour<GUIScaler>.Instance.SetNoLineBreakString(_input_pass);
			}
		}

		// ---
		// 引継ぎ関連
		// ---
		public void TakeOverSearchSuccessAction(HttpRequest2 a_http)
		{
			SingletonMonoBehaviour2<FadeManager>.Instance.SetRequestEnd();
			Dictionary<string,object> r_val = a_http.GetReturnData ();

			if (r_val.ContainsKey ("get_take_over_user_data") == true) {
				UserData.SetUserData_fromMetaData(r_val["get_take_over_user_data"]);
				_input_pass = string.Empty;
				_input_id = string.Empty;
				_take_input = false;
				_takeover_input.SetActive (false);
				
				// 引き継ぎ完了
				_takeover_input_success_serihu.SetText("引き継ぎが完了しました｡");
				_takeover_input_success.SetActive (true);
				UserData.SetReadConstitutionFlag(true);
			}
			else
			{
				
				// データなし
				_take_input = false;
				_takeover_input.SetActive (false);
				_input_pass = string.Empty;
				_input_id = string.Empty;
				
				_takeover_error_serihu.SetText("引き継ぎIDもしくは\r\nパスワードが違います｡\r\nもう一度入力してください｡");
				_takeover_input_error.SetActive (true);
			}
		}

		public void TakeOverSearchErrorAction(HttpRequest2 a_http)
		{
			SingletonMonoBehaviour2<FadeManager>.Instance.SetRequestCancel();
			_take_input = true;
			_takeover_input.SetActive (false);
			_input_pass = string.Empty;
			_input_id = string.Empty;
			
			_takeover_error_serihu.SetText("引き継ぎIDもしくは\r\nパスワードが違います｡\r\nもう一度入力してください｡");
			_takeover_input_error.SetActive (true);
		}

		private System.Collections.IEnumerator ExeTakeover( string a_set_id, string a_set_pass, string a_takeover_key )
		{
			var global = GameLib.GameMgr.GetInstance();
			if( Common.web_domain==null || Common.asset_domain==null ){
				yield return global.GetSystemMonobehaviour().StartCoroutine(global.GetDomainCoroutine());
			}
			StdTitle.chkTakeOver (a_set_id, a_set_pass, a_takeover_key);
		}

		private void PushGameStart()
		{
			Common.Log2("noah_banner_close");
			NoahUnity.Noah.Instance.CloseBanner ();

			if (! UserData.GetReadConstitutionFlag())
			{
				_windowConstitution.GetComponent<ConfirmConstitution>().Init();
				_windowConstitution.On();
			}
			else
			{
				SingletonMonoBehaviour2<FadeManager>.Instance.LoadLevel("downloading", 0.2f, -0.2f);
			}
		}


		// ---
		// Tapjoy関連デリゲート
		// ---
		public void EndTapjoyContents()
		{
			StartCoroutine(updateItemWhenEndTapjoy());
		}

		IEnumerator updateItemWhenEndTapjoy()
		{
			bool isEnd = false;
			HttpRequest2 http = new HttpRequest2();
			http.Startup();

			//アイテムの変更をサーバから取得させるためにダミーアクセス
			http.Url = Common.RequestDomain + "web/common/do_nothing.php";
			http.ChkTokenFlg = true; //トークンのチェックは必要あり
			http.IsItemUpdateFlag = true; //アイテム同期

			http.SetCallBack(
				(HttpRequest2) => {
					//do nothing
				},
				(HttpRequest2) => {
					//endEvent
					isEnd = true;
				});

			http.ConnectionWithRequest();

			yield return 0;

			while (isEnd == false) {
				yield return 0;
			}
		}


		private void fnc_DialogAction()
		{
			int dialog_type = StdTitle.getAppDialogViewType();
		}


		// ---
		// 追加キャッシュ削除関連
		// ---
		/// <summary>
		/// キャッシュ削除の呼出し元
		/// </summary>
		private void DeleteCache()
		{
			if (_deleting_cache) return;
			_deleting_cache = true;
			((ConfirmEndCacheDel)_windowEndCacheDelete).Setup();
			StartCoroutine(DeleteCacheCoroutine());
		}
		
		private IEnumerator DeleteCacheCoroutine()
		{
			GameLib.GameMgr gameMgr = GameLib.GameMgr.GetInstance();
			
			gameMgr.exeDeleteCache();
		
			while (!gameMgr.IsEndDeleteCache()) yield return 0;

			((ConfirmEndCacheDel)_windowEndCacheDelete).AfterChacheDel();
			_deleting_cache = false;
				
		}

	}
}
