/*
 * Runs the character-detail scene. It loads data and assets in two polled stages, then switches
 * between the status, appearance, skill, present, scenario and training panels. InitScene starts
 * GetDataCoroutine, which may fetch get_chara from the server, waits for the selected panel's data
 * and then sets _loaded, which gates IsStartSceneOK. InitScene_Step2 starts the asset, voice-line,
 * icon and SE loads, all tagged "CharaManager"; IsStartSceneOK_Step2 polls them, and DestoryScene
 * releases them under the same tag. ChangeTab moves the scroll page, refreshes panels through the
 * UPDATE_* bit flags and swaps the footer text and help link from FOOTER_DATA.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Chara
{
	public class CharaManager : CommonManager
	{
		// タイプ.
		public enum TYPE
		{
			DEFAULT = 0,
			PLAYERS_BOOK,	// 選手図鑑
		}

		// アップデートフラグ.
		public const int UPDATE_STATUS		= 1 << 0;
		public const int UPDATE_APPEARANCE	= 1 << 1;
		public const int UPDATE_SKILL		= 1 << 2;
		public const int UPDATE_PRESENT		= 1 << 3;
		public const int UPDATE_SCENARIO	= 1 << 4;
		public const int UPDATE_TRAINING	= 1 << 5;

		[SerializeField] private ScrollControl _scroll			= null;	// スクロール

		[SerializeField] private CharaStatus _chara_status		= null;	// ステータス画面
		[SerializeField] private CharaAppearance _chara_appearance		= null;	// 外見変更画面
		[SerializeField] private CharaSkill _chara_skill			= null;	// スキル画面
		[SerializeField] private CharaPresent _chara_present		= null;	// プレゼント画面
		[SerializeField] private CharaScenario _chara_scenario	= null; // キャラシナリオ画面
		[SerializeField] private CharaTraining _chara_training	= null; // 特訓メニュー画面
		[SerializeField] private ConfirmCharaHelp _confirm_help	= null;	// ヘルプ画面

		// ロード処理を行う SE 群.
		private readonly string[] _load_se = new string[] {
			"se_0021",		// 通常タップ
			"se_0022",		// 空欄タップ
			"se_0023",		// キャンセル
			"se_0024",		// キャラ切り替え
			"se_0025",		// 画面切り替え
			"se_0026",		// 決定

			"se_0027",		// スキル装着
			"se_0028",		// スキル外す
			"se_0029",		// スキル紹介タップ
			"se_0030",		// スキル紹介エフェクト

			"se_0031",		// 衣装変え
			"se_0032",		// 外見登録

			"se_0033",		// プレゼントタップ
			"se_0034",		// プレゼント確認
			"se_0035",		// プレゼントエフェクト
			"se_0036",		// ハートエフェクト
			"se_0037",		// 好感度MAXエフェクト

			"se_0103",// 特訓決定ボタンタップ時
			"se_0105",// 特訓キャンセルボタン
			"se_0109",// 覚醒の再強化ボタンをタップ時
			"se_0113",// 親密度アップ部分
			"se_0107",// カードを出現させる時
		};

		// フッター情報
		private static Dictionary< CharaMenu.MENU, Dictionary<string, object> > FOOTER_DATA = new Dictionary< CharaMenu.MENU, Dictionary<string, object> >()
		{
			{ CharaMenu.MENU.APPEARANCE, new Dictionary<string, object>() {
				{ "text", "所持している衣装を着せ替えることができます" },
				{ "help_url", "web/html/help/help_costume.html" },
				{ "help_id", -1 }
			}},
			{ CharaMenu.MENU.SKILL, new Dictionary<string, object>() {
				{ "text", "装備するスキルを選択し、スキルを変更しましょう！" },
				{ "help_url", "web/html/help/help_skill.html" },
				{ "help_id", -1 }
			}},
			{ CharaMenu.MENU.PRESENT, new Dictionary<string, object>() {
				{ "text", "選手が好きなものをプレゼントして、好感度をアップしましょう！" },
				{ "help_url", "web/html/help/help_chara.html" },
				{ "help_id", -1 }
			}},
			{ CharaMenu.MENU.SCENARIO, new Dictionary<string, object>() {
				{ "text", "キャラクターシナリオを閲覧することができます" },
				{ "help_url", "web/html/help/help_scenario.html" },
				{ "help_id", -1 }
			}},
			{ CharaMenu.MENU.TRAINING, new Dictionary<string, object>() {
 				{ "text", "選手を特訓させて強化しましょう！" },
				{ "help_url", "web/html/help/help_training.html" },
				{ "help_id", -1 }
			}},
		};

		/// <summary>
		/// The tab chosen last by ChangeTab; SetFooterMessage uses it to restore that tab's default
		/// text.
		/// </summary>
		private CharaMenu.MENU _footer_menu = CharaMenu.MENU.STATUS;

		/// <summary>
		/// Used by GetDataCoroutine and passed to the status panel in StartEndScene and
		/// IsEndSceneOK.
		/// </summary>
		private HttpLoader _http_loader = new HttpLoader();
		/// <summary>
		/// Becomes true only at the very end of GetDataCoroutine, after the footer is initialised.
		/// </summary>
		private bool _loaded = false;
		public static bool _update_navi_serif = false;

		// -------------------------------------------------------
		// 初期化.
		public void ParamInit()
		{
			// Runs from StartScene_Step2, after every Step2 load has finished. It builds callbacks
			// and initialises each sub-panel with the current StdChara._man_id, then opens the tab
			// stored in StdChara._select_menu.
			SetFooterReturnFunction();

		// 立ち位置設定
		_chara_status.SetVisiblePositionPanel(true);

			_chara_status.Init(StdChara._man_id);
			// ステータス画面でスキルパネルをタップした時の処理.
			_chara_status.SetCallbackStatus(delegate(){
				// Shows the footer and position panel again when the status panel leaves zoom; the
				// zoom callback below hides both.
				GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(true);

				// 立ち位置設定
				_chara_status.SetVisiblePositionPanel(true);
			});
			// ステータス画面でキャラクターをタップした時の処理.
			_chara_status.SetCallbackZoom(delegate(){
				GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(false);
			
				// 立ち位置設定
				_chara_status.SetVisiblePositionPanel(false);
			});

			_chara_appearance.Init(StdChara._man_id);
			_chara_skill.Init(StdChara._man_id);
			_chara_present.Init(StdChara._man_id);
			_chara_scenario.Init(StdChara._man_id);
			_chara_training.Init(StdChara._man_id);
			_confirm_help.Init();

			ChangeTab(StdChara._select_menu);
		}

		// -------------------------------------------------------
		// データを取得.
		private System.Collections.IEnumerator GetDataCoroutine()
		{
			// The cached extend data, together with RequestMenuResponse, decides whether get_chara
			// is fetched. When the cache holds data and no menu response is requested, the request
			// and its side effects are skipped entirely.
			object temp_extend_data = Singleton<DataCache>.GetInstance().getData("training_menu_extend_data");
			if((temp_extend_data == null) ||
				(GameLib.GameMgr.GetInstance().RequestMenuResponse() == true))
			{
				// 選手の情報を取得.
				_http_loader.Startup();
				_http_loader.AddRequest("get_chara", Common.GetWebServerURL("web/chara/get_chara.php"), new Dictionary<string, object>() {
					{"man_id", StdChara._man_id},
				});
				_http_loader.StartRequest();

				// yield return 0 waits one frame per check, so the coroutine polls the loader each
				// frame without blocking.
				while(_http_loader.IsCmpAll() == false)
				{
					yield return 0;
				}

				Dictionary< string, object > ret_data = _http_loader.GetResponceData("get_chara");
				if(ret_data.ContainsKey("extend_data") != false)
				{
					Singleton<DataCache>.GetInstance().addData("training_menu_extend_data", ret_data["extend_data"]);
				}
				if(ret_data.ContainsKey("is_use_rarity_fragment") != false)
				{
					// Only the exact string "1" turns the flag on; "0", "true" or any other value
					// leaves it false.
					_chara_present.IsRarityFragment = ( ret_data["is_use_rarity_fragment"].ToString() == "1");
				}
			}

			// Only PRESENT and SCENARIO start a fetch that GetLoaded waits for; the other tabs
			// pass straight through.
			GetData(StdChara._select_menu);

			while(GetLoaded(StdChara._select_menu) == false)
			{
				yield return 0;
			}

			// フッター.
			GameLib.GameMgr.GetInstance().InitStartMenu();
			GameLib.GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Chara);
			
			// Set last so that IsStartSceneOK cannot pass before the footer is initialised.
			_loaded = true;
		}

		// -------------------------------------------------------
		// システムから見た初期化処理.
		public override void InitScene()
		{
			AdvertiseTapjoy.GetInstance().TrackEvent("vev", "chara_ikusei", 1);	// キャラ育成一覧を開く.

			// 初回プレイチェックタスク.
			bool exist_tutorial = Singleton<SceneTutorialManager>.GetInstance().ShowSceneTutorial();
			// A shown tutorial forces the status tab whatever StdChara._select_menu held before.
			if(exist_tutorial == true)
			{
				StdChara._select_menu = CharaMenu.MENU.STATUS;
			}

			// The scroll is reset to page 0 only when it exists and its object is active.
			if(_scroll != null && _scroll.gameObject.activeSelf == true)
			{
				_scroll.Init(0, true);
				_scroll.ScrollIn(0.0f);
			}

			StartCoroutine(GetDataCoroutine());
		}

		// -------------------------------------------------------
		// シーン移行可能か.
		public override bool IsStartSceneOK()
		{
			if(GameLib.GameMgr.GetInstance().IsFinishInitMenu() == false)
			{
				return false;
			}

			if(_loaded == true)
			{
				return true;
			}

			return false;
		}

		// -------------------------------------------------------
		// シーンを開始.
		public override void StartScene()
		{

		}

		// -------------------------------------------------------
		// シーンに移行後の初期化処理.
		public override void InitScene_Step2()
		{
			LoadBGAsset("CharaManager");

			GameLib.GameMgr.GetInstance().GetFooterManager().GetCreateFooter_Chara().UpdateBtn(this);

			MenuHiddenFooter footer = GameLib.GameMgr.GetInstance().GetFooterManager().GetCreateFooter_Common();
			// The common footer's back button returns to the status tab; the footer stays hidden
			// until ChangeTab makes it active.
			footer.SetReturnActionFunction(delegate(){
				ChangeTab(CharaMenu.MENU.STATUS);
			});
			footer.EnableBtnBack();
			footer.gameObject.SetActive(false);

			StdChara.CharaDataEx charaData = GameLib.GameMgr.GetInstance().GetCharaData(StdChara._man_id);
			NaviChara.LoadSerifData(this, new List<int>(){charaData._chara_id});

			// ゲームアセットのロード
			GameLib.GameMgr.GetInstance().StartLoad_Chara("CharaManager", new int[]{StdChara._man_id}, true);
			GameLib.GameMgr.GetInstance().StartLoad_CharaIcon();		// 特訓のアイコンで使用.
			

			// キャラ専用のステータス情報をロード
			_chara_status.LoadCharaStatusInfo(charaData._chara_id, this, "CharaManager");

			// ギフトのプレゼントアイテムアイコンをロード
			List<int> items = new List<int>();
			// Duplicate ids from the present list are dropped, so each item asset is requested
			// once.
			foreach(int item_id in _chara_present.GetItemIdList()) {
				if(!items.Contains(item_id)) items.Add(item_id);
            }

			foreach(int item_id in items) {
				GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Item(this, item_id, "CharaManager");
            }

			// SE
			foreach (string key in _load_se)
			{
				AudioManager.LoadSe(key);
			}
		}

		// -------------------------------------------------------
		// シーンに移行可能か.
		public override bool IsStartSceneOK_Step2()
		{
			// SEを全てロードしたか.
			if(SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd() == false)
			{
				return false;
			}

			// Waits for the navigator voice-line load as well as the SEs, the character icons and
			// every asset tagged "CharaManager".
			if(NaviChara.IsLoadingSerifData() == true)
			{
				return false;
			}

			if(GameLib.GameMgr.GetInstance().IsLoading_CharaIcon())
			{
				return false;
			}

			return GameLib.GameAssetMgr.GetInstance().IsEndLoadAsset("CharaManager");
		}

		// -------------------------------------------------------
		// シーン移行後の初期化処理.
		public override void StartScene_Step2()
		{
			SetupBG();

			ParamInit();

			// The login bonus notice appears only when this scene has no tutorial, so the two
			// never overlap.
			if(Singleton<SceneTutorialManager>.GetInstance().IsSceneHaveTutorial == false)
			{	// ログインボーナスの確認.
				ConfirmLoiginBonus.ShowLoginBonusNotification();
			}
		}

		// -------------------------------------------------------
		// シーン終了処理開始.
		public override void StartEndScene()
		{
			GameLib.TrainingMenuParamHolder.GetInstance().ReleaseData();

			// The end sequence is handed to the status panel together with the shared loader;
			// IsEndSceneOK then polls the same panel.
			_chara_status.StartEndScene(_http_loader);
		}

		// -------------------------------------------------------
		// シーン終了可能か.
		public override bool IsEndSceneOK()
		{
			return _chara_status.IsEndSceneOK(_http_loader);
		}

		// -------------------------------------------------------
		// シーン破棄.
		public override void DestoryScene()
		{
			foreach (string key in _load_se)
			{
				AudioManager.UnloadSe(key);
			}

			_chara_status.ReleaseCharaStatusInfo();

			Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset("CharaManager", false);
			
			NaviChara.ReleaseAssetSerifData();

			// 選手のランキングを削除.
			{
				// Looks up the character again by StdChara._man_id, so the ranking removed belongs
				// to the character current at teardown.
				StdChara.CharaDataEx charaData = GameLib.GameMgr.GetInstance().GetCharaData(StdChara._man_id);
				GameLib.GameMgr.GetInstance().RemoveCharaRankingData(charaData._chara_id);
			}
		}

		// -------------------------------------------------------
		// フッター戻るボタンの処理を設定.
		public void SetFooterReturnFunction(ButtonAction.DelegateFunc a_func = null){
			// The default goes through CommonManager.Instance instead of this, and the handler is
			// attached to whichever footer is current at call time.
			if(a_func == null) a_func = delegate(){
				(CommonManager.Instance as CharaManager).ChangeTab(CharaMenu.MENU.STATUS);
			};
			
		GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetReturnActionFunction(a_func);
		}

		// -------------------------------------------------------
		// キャラメニュータブ切り替え.
		public void ChangeTab(CharaMenu.MENU a_menu, object a_param = null)
		{
			// 戻る時にナビの音声が再生されないように設定
			_chara_status.StopNaviVoice();

			// Getが２回行われるので一時保存する.
			_footer_menu = a_menu;

			// The scroll page index is the menu value plus one: STATUS (-1) → 0, APPEARANCE (0) →
			// 1 and so on up to TRAINING (4) → 5. A menu with no case leaves the scroll and panels
			// unchanged.
			switch (_footer_menu)
			{
				case CharaMenu.MENU.STATUS:
					_scroll.ListMoveIndex(0, 0.0f);
					UpdateData(UPDATE_STATUS);
					break;
				case CharaMenu.MENU.APPEARANCE:
					_scroll.ListMoveIndex(1, 0.0f);
					UpdateData(UPDATE_APPEARANCE);
					break;
				case CharaMenu.MENU.SKILL:
					_scroll.ListMoveIndex(2, 0.0f);
					UpdateData(UPDATE_SKILL);
					break;
				case CharaMenu.MENU.PRESENT:
					// For PRESENT, a_param must be an ItemManager.CATEGORY, or null to mean NONE.
					// A value of any other type makes the cast throw.
					if(a_param == null)
					{
						StdChara._present_category = ItemManager.CATEGORY.NONE;
					}
					else
					{
						StdChara._present_category = (ItemManager.CATEGORY)a_param;
					}
					_scroll.ListMoveIndex(3, 0.0f);
					UpdateData(UPDATE_PRESENT);
					break;
				case CharaMenu.MENU.SCENARIO:
					_scroll.ListMoveIndex(4, 0.0f);
					UpdateData(UPDATE_SCENARIO);
					break;
				case CharaMenu.MENU.TRAINING:
					_scroll.ListMoveIndex(5, 0.0f);
					UpdateData(UPDATE_TRAINING);
					break;
			}

			// footerの切り替え
			if(_footer_menu != CharaMenu.MENU.STATUS)
			{
				// Every tab other than status uses the common footer, with that tab's text and
				// help link.
				GameLib.GameMgr.GetInstance().GetFooterManager().ChangeActiveFooter(MenuHiddenFooterManager.FooterType.Common);
				GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText((string)FOOTER_DATA[_footer_menu]["text"]);
				GameLib.GameMgr.GetInstance().GetMenu().SetHelpUrl((string)FOOTER_DATA[_footer_menu]["help_url"]);
			}
			else
			{
				GameLib.GameMgr.GetInstance().GetFooterManager().ChangeActiveFooter(MenuHiddenFooterManager.FooterType.Chara);
			}
		}

		// -------------------------------------------------------
		// 表示しているデータを更新.
		public void UpdateData(int a_update)
		{
			// Each bit is tested on its own, so any mix of flags works; 0 refreshes nothing.
			if((a_update & UPDATE_STATUS) != 0)
			{
				_chara_status.UpdateData(0);
			}

			if((a_update & UPDATE_APPEARANCE) != 0)
			{
				_chara_appearance.UpdateData(true, true);
			}

			if((a_update & UPDATE_SKILL) != 0)
			{
				_chara_skill.UpdateData(StdChara._man_id);
			}

			if((a_update & UPDATE_PRESENT) != 0)
			{
				_chara_present.UpdateData(StdChara._man_id);
			}

			if((a_update & UPDATE_SCENARIO) != 0)
			{
				_chara_scenario.UpdateData();
			}

			if((a_update & UPDATE_TRAINING) != 0)
			{
				_chara_training.UpdateData(StdChara._man_id);
			}
		}
		public void GetData(CharaMenu.MENU a_menu)
		{
			switch(a_menu)
			{
			case CharaMenu.MENU.PRESENT:
				// The panel is activated before its fetch is started. TRAINING is only activated,
				// and tabs with no case do nothing.
				if(_chara_present.gameObject.activeSelf == false) _chara_present.gameObject.SetActive(true);
				_chara_present.GetData(StdChara._man_id);
				break;
			case CharaMenu.MENU.SCENARIO:
				if(_chara_scenario.gameObject.activeSelf == false) _chara_scenario.gameObject.SetActive(true);
				_chara_scenario.GetData(StdChara._man_id);
				break;
			case CharaMenu.MENU.TRAINING:
				if(_chara_training.gameObject.activeSelf == false) _chara_training.gameObject.SetActive(true);
				break;
			}
		}
		public bool GetLoaded(CharaMenu.MENU a_menu)
		{
			// Tabs without a case count as loaded at once, so GetDataCoroutine does not wait on
			// them.
			bool loaded = true;
			switch(a_menu)
			{
			case CharaMenu.MENU.PRESENT:
				loaded = _chara_present.loaded;
				break;
			case CharaMenu.MENU.SCENARIO:
				loaded = _chara_scenario.loaded;
				break;
			}
			return loaded;
		}

		// -------------------------------------------------------
		// ヘルプ画面を開く.
		public void OpenHelp(ConfirmCharaHelp.TYPE a_type)
		{
			_confirm_help.Open(a_type);
		}

		// -------------------------------------------------------
		// フッタのメッセージを変更する.
		public void SetFooterMessage(string a_message)
		{
			// Passing null restores the current tab's default text. The status tab has no entry in
			// FOOTER_DATA, so it gets an empty string.
			if(a_message == null)
			{
				switch(_footer_menu)
				{
				case CharaMenu.MENU.STATUS:
					a_message = string.Empty;
					break;

				default:
					a_message = (string)FOOTER_DATA[_footer_menu]["text"];
					break;
				}
			}

			GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText(a_message);
		}

		// -------------------------------------------------------
		// キャラデータを取得.
		public StdChara.CharaDataEx GetCharData()
		{
			return GameLib.GameMgr.GetInstance().GetCharaData(StdChara._man_id);
		}
	}
}
