using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;
using System.Linq;

namespace Scenario {
	public class ScenarioSelectManager : CommonManager
	{
		[SerializeField]
		private ScrollControl _scroll;
		[SerializeField]
		private TabControl _tab_control;
		[SerializeField]
		private ScenarioSelectTab1 _tab1;
		[SerializeField]
		private ScenarioSelectTab2 _tab2;

		private bool _loaded = false;
		private NaviChara _navi_chara;

		private List<Adv.StdAdv.ScenarioInfo> _chara_scenario;
		private List<Adv.StdAdv.ScenarioInfo> _main_scenario_new;
		private List<Adv.StdAdv.ScenarioInfo> _main_scenario;


		//-----------------------------------------------

		public void ParamInit()
		{
			GameObject unit_object = Common.GetFindGameObj_formPath(gameObject, "NaviCharaSerif_Delay");
			_navi_chara = unit_object.GetComponent<NaviChara>();
			_navi_chara.SetSerifForList(NaviChara.PLACE_ID.SCENARIO, -1);
            _navi_chara.UpdateComment();

			_tab1.Init();
			_tab2.Init();
			// The tab and category stored in SceneManager are used once, then reset below so the
			// next visit opens on tab 0.
			_tab_control.SetTab(Singleton<SceneManager>.GetInstance()._scenario_tab);
			if (Singleton<SceneManager>.GetInstance()._scenario_tab == 1) {	//キャラ、シナリオ、イベントの時
				if (Singleton<SceneManager>.GetInstance()._scenario_category != -1) {	//カテゴリ選択時
					_tab2.SetMode(ScenarioSelectTab2.MODE.SCENARIO, Singleton<SceneManager>.GetInstance()._scenario_category);
				} else {	//キャラ、シナリオ、イベントの時
					_tab2.SetMode(ScenarioSelectTab2.MODE.CATEGORY, -1);
				}
			}
			// Clearing here means only the scene entered right after playback restores the
			// previous tab.
			Singleton<SceneManager>.GetInstance()._scenario_tab = 0;
			Singleton<SceneManager>.GetInstance()._scenario_category = -1;

			UserInfo info = Singleton<UserInfo>.GetInstance();
		}

		private HttpLoader _http_loader = new HttpLoader();
		/// <summary>
		/// Requests the user's scenario progress, then reads info for each adv id it returns, then
		/// the categories; _loaded is set only after all three finish.
		/// </summary>
		IEnumerator GetDataCoroutine()
		{
			List<string> adv_list = new List<string>();

			GameLib.GameMgr.GetInstance().RequestMenuResponse();

			_http_loader.Startup();
			_http_loader.AddRequest( "get_data" , Common.GetWebServerURL("web/scenario/get_data.php"), new Dictionary<string, System.Object>(), HttpRequest2.SIMPLE_MODE.NONE, true );
			_http_loader.StartRequest();

			while (_http_loader.IsCmpAll () == false) {
				yield return 0;
			}
			GameLib.GameMgr.GetInstance().InitStartMenu ();	
			GameLib.GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);

			// This lookup is overwritten on the next line; only the get_data response is used.
			Dictionary<string,System.Object> ret_data = _http_loader.GetResponceData("exe_chara_skill_equip");
			ret_data = _http_loader.GetResponceData ("get_data");



			GameLib.GameMgr.GetInstance().SetScenarioUserInfoData (ret_data ["scenario_user"]);


			//↓ADVリスト抽出に変更↓
			Dictionary<string, object> scenario_user = ret_data["scenario_user"] as Dictionary<string, object>;
			foreach( string key in scenario_user.Keys )
			{
				adv_list.Add( key );
			}

			//-----------------------------------------------
			//必要な物すべて読み込み
			GameLib.GameMgr.GetInstance().ReadScenarioInfoRequest(adv_list.ToArray(), null);

			while( GameLib.GameMgr.GetInstance().IsReadingScenarioInfo() == true )
			{
				yield return 0;
			}

			//読み込み
			GameLib.GameMgr.GetInstance().ReadScenarioCategoryRequest();

			while( GameLib.GameMgr.GetInstance().IsReadingScenarioCategory() == true )
			{
				yield return 0;
			}


			_loaded = true;

		}

		//-----------------------------------------------
		#region Initialize
		//-----------------------------------------------

		public override void InitScene()
		{
			// The coroutine runs across frames; IsStartSceneOK keeps returning false until _loaded
			// is set.
			StartCoroutine (GetDataCoroutine ());
			if (_scroll != null && _scroll.gameObject.activeSelf) {
				_scroll.Init(0);
				_scroll.ScrollIn(0);
			}
		}

		public override bool IsStartSceneOK()
		{
			//必要なコンポーネントが取得できているかチェック
			if (!GameLib.GameMgr.GetInstance().IsFinishInitMenu()) {
				return false;
			}
			if( _loaded == true )
				return true;
			else
				return false;
		}
		public override void StartScene()
		{
		}

		public override void InitScene_Step2()
		{
			LoadBGAsset ("ScenarioManager" );
			List<int> chara_id_list = new List<int>();
			// -1 loads the navigator's serif data for this place, not a character icon.
			chara_id_list.Add(-1);
			NaviChara.LoadSerifData(this, chara_id_list, 104);

			//キャラアイコン
			chara_id_list = new List<int>();
			// Icon 1 is always loaded besides those from the scenario lists.
			chara_id_list.Add(1);
			//キャラシナリオ一覧からキャラID一覧
			List<Adv.StdAdv.ScenarioInfo> chara_scenario_list = GetCharaScenario();
			foreach (Adv.StdAdv.ScenarioInfo info1 in chara_scenario_list) {
				// Icons are keyed by the formatted chara/pose/costume code, deduplicated so each
				// is requested once.
				int info1_id = int.Parse(StdChara.CharaFormat(info1._chara_id, info1._pose, info1._costume));
				if (!chara_id_list.Contains(info1_id)) {
					chara_id_list.Add(info1_id);
				}
			}
			//メインシナリオ一覧からキャラID一覧
			List<Adv.StdAdv.ScenarioInfo> main_scenario_list = GetMainScenario(false);
			foreach (Adv.StdAdv.ScenarioInfo info2 in main_scenario_list) {
				int info2_id = int.Parse(StdChara.CharaFormat(info2._chara_id, info2._pose, info2._costume));
				if (!chara_id_list.Contains(info2_id)) {
					chara_id_list.Add(info2_id);
				}
			}
			foreach (var chara_id in chara_id_list) {
				Dictionary<string, int> code = StdChara.CharaFormat(chara_id);
				Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(this, code["chara_id"], code["pose"], code["costume"], "ScenarioManager");
			}
		}
		public override bool IsStartSceneOK_Step2()
		{
			if (GameLib.GameMgr.GetInstance().IsLoading_CharaIcon()) {
				return false;
			}
			if (NaviChara.IsLoadingSerifData()) {
				return false;
			}

			// All icons are loaded under the "ScenarioManager" tag, which DestoryScene releases as
			// a group.
			return Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset("ScenarioManager");
		}
		public override void StartScene_Step2()
		{
			SetupBG ();
			// ParamInit builds the tabs from the lists, so it runs only after icon loading is
			// complete.
			ParamInit();
		}
		public override void DestoryScene()
		{
			Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset("ScenarioManager", false);
			NaviChara.ReleaseAssetSerifData();
		}
		#endregion

		#region Event
		public List<Adv.StdAdv.ScenarioInfo> GetCharaScenario()
		{
			// Built once and cached; later calls return the same list even if progress data
			// changes.
			if (_chara_scenario == null) {
				_chara_scenario = new List<Adv.StdAdv.ScenarioInfo>();
				Dictionary<string, Adv.StdAdv.ScenarioInfo> all_list = GameLib.GameMgr.GetInstance().GetScenarioInfoArray();
				Dictionary<string, Adv.StdAdv.ScenarioUserInfo> user_list = GameLib.GameMgr.GetInstance().GetScenarioUserInfoDataArray();
				foreach (string key in all_list.Keys)
				{
                    if (all_list[key]._type != Adv.StdAdv.TYPE.CHARA)
                    { 	//シナリオ以外
						continue;
					}
					if (!user_list.ContainsKey(key)) { 	//データがない
						continue;
					}
                    if (user_list[key]._read_flg == 1)
                    {   //読了ステータス
						continue;
					}
					// A scenario with a prerequisite is listed only when that prerequisite exists
					// in user data and has been read.
					if (!string.IsNullOrEmpty(all_list[key]._premise_adv_id)) {	//親がいる（4のバージョンまでのもの。110や111）
						string parent_adv_id = all_list [key]._premise_adv_id.ToString ();
						if (!user_list.ContainsKey (parent_adv_id)) {	//親のデータがない
							continue;
						}
                        if (user_list[parent_adv_id]._read_flg == 0)
                        {	//親の未読了
							continue;
						}
					}

					_chara_scenario.Add(all_list[key]);
				}
				// Sorted by character id, then numerically by adv id; adv ids must parse as int or
				// the sort throws.
				_chara_scenario.Sort((Adv.StdAdv.ScenarioInfo a, Adv.StdAdv.ScenarioInfo b) => {
					if (a._chara_id > b._chara_id) return 1;
					if (a._chara_id < b._chara_id) return -1;
					return int.Parse(a._adv_id) - int.Parse(b._adv_id);
				});
			}
			return _chara_scenario;
		}
		public List<Adv.StdAdv.ScenarioInfo> GetMainScenarioNew()
		{
			// Unread main/event scenarios whose prerequisite is read, cached on first call.
			if (_main_scenario_new == null) {
				_main_scenario_new = new List<Adv.StdAdv.ScenarioInfo>();
				Dictionary<string, Adv.StdAdv.ScenarioInfo> all_list = GameLib.GameMgr.GetInstance().GetScenarioInfoArray();
				Dictionary<string, Adv.StdAdv.ScenarioUserInfo> user_list = GameLib.GameMgr.GetInstance().GetScenarioUserInfoDataArray();
				foreach (string key in all_list.Keys)
				{	
                    if (all_list[key]._type != Adv.StdAdv.TYPE.TEAM && all_list[key]._type != Adv.StdAdv.TYPE.EVENT && all_list[key]._type != Adv.StdAdv.TYPE.EVENT_G)
                    {	//シナリオ以外
						continue;
					}
					if (!user_list.ContainsKey(key)) { 	//データがない
						continue;
					}
                    if (user_list[key]._read_flg == 1)
                    {   //読了ステータス
						continue;
					}
					if (!string.IsNullOrEmpty(all_list[key]._premise_adv_id)) {	//親がいる（4のバージョンまでのもの。110や111）
						string parent_adv_id = all_list [key]._premise_adv_id.ToString ();
						if (!user_list.ContainsKey (parent_adv_id)) {	//親のデータがない
							continue;
						}
                        if (user_list[parent_adv_id]._read_flg == 0)
                        {	//親の未読了
							continue;
						}
					}

					_main_scenario_new.Add(all_list[key]);
				}
				// Order: main category, sub category, then adv id as a number; e.g. (1,2,105)
				// comes before (2,0,101).
				_main_scenario_new.Sort((Adv.StdAdv.ScenarioInfo a, Adv.StdAdv.ScenarioInfo b) => {
					if (a._category_main > b._category_main) return 1;
					if (a._category_main < b._category_main) return -1;
					if (a._category_sub > b._category_sub) return 1;
					if (a._category_sub < b._category_sub) return -1;
					return int.Parse(a._adv_id) - int.Parse(b._adv_id);
				});
			}
			return _main_scenario_new;
		}
		public List<Adv.StdAdv.ScenarioInfo> GetMainScenario(bool a_skip_new = true)
		{
			// The cache is filled by the first call only; a later call with a different a_skip_new
			// gets the same list.
			if (_main_scenario == null) {
				_main_scenario = new List<Adv.StdAdv.ScenarioInfo>();
				Dictionary<string, Adv.StdAdv.ScenarioInfo> all_list = GameLib.GameMgr.GetInstance().GetScenarioInfoArray();
				Dictionary<string, Adv.StdAdv.ScenarioUserInfo> user_list = GameLib.GameMgr.GetInstance().GetScenarioUserInfoDataArray();
				foreach (string key in all_list.Keys)
				{	
                    if (all_list[key]._type != Adv.StdAdv.TYPE.TEAM && all_list[key]._type != Adv.StdAdv.TYPE.EVENT && all_list[key]._type != Adv.StdAdv.TYPE.EVENT_G)
                    {	//シナリオ以外
						continue;
					}
					if (!user_list.ContainsKey(key)) { 	//データがない
						continue;
					}
                    // With a_skip_new true only read scenarios are kept; with false unread ones
                    // pass when the prerequisite is read.
                    if (user_list[key]._read_flg == 0 && a_skip_new)
                    {   //読了ステータス
						continue;
					}
					if (!a_skip_new && !string.IsNullOrEmpty(all_list[key]._premise_adv_id)) {	//親がいる（4のバージョンまでのもの。110や111）
						string parent_adv_id = all_list [key]._premise_adv_id.ToString ();
						if (!user_list.ContainsKey (parent_adv_id)) {	//親のデータがない
							continue;
						}
                        if (user_list[parent_adv_id]._read_flg == 0)
                        {	//親の未読了
							continue;
						}
					}

					_main_scenario.Add(all_list[key]);
				}
				_main_scenario.Sort((Adv.StdAdv.ScenarioInfo a, Adv.StdAdv.ScenarioInfo b) => {
					if (a._category_main > b._category_main) return 1;
					if (a._category_main < b._category_main) return -1;
					if (a._category_sub > b._category_sub) return 1;
					if (a._category_sub < b._category_sub) return -1;
					return int.Parse(a._adv_id) - int.Parse(b._adv_id);
				});
			}
			return _main_scenario;
		}
		public List<Adv.StdAdv.ScenarioInfo> GetMainScenario(int a_main_category, int a_sub_category, bool a_skip_new = true)
		{
			// Filters the cached list by exact main and sub category.
			List<Adv.StdAdv.ScenarioInfo> result = new List<Adv.StdAdv.ScenarioInfo>();
			List<Adv.StdAdv.ScenarioInfo> list = GetMainScenario(a_skip_new);
			foreach (Adv.StdAdv.ScenarioInfo info in list) {
				if (info._category_main == a_main_category && info._category_sub == a_sub_category) {
					result.Add(info);
				}
			}
			return result;
		}
		public Dictionary<int, string> GetMainScenarioCategory(bool a_skip_new = true)
		{
			Dictionary<int, string> result = new Dictionary<int, string>();
			List<Adv.StdAdv.ScenarioInfo> scenario_list = GetMainScenario(a_skip_new);
			foreach (Adv.StdAdv.ScenarioInfo info in scenario_list) {
				// One entry per main category; the name is taken from the first scenario seen,
				// using its sub category.
				if (!result.ContainsKey(info._category_main)) {
					result.Add(info._category_main, GameMgr.GetInstance().GetScenarioCategory(info._category_main, info._category_sub));
				}
			}
			return result;
		}
		#endregion
	}
}
