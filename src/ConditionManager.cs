/*
 * Runs a scene that lists the player's characters as icons, lets the player sort, filter and pick
 * a house, and opens a detail panel in which a condition cure can be run. Setup has two stages.
 * InitScene starts the condition data request, and IsStartSceneOK waits for it and the menu.
 * InitScene_Step2 then loads the background, icons and sounds, and StartScene_Step2 builds and
 * sorts the list through ParamInit. After setup sets _chk_scene_flg, UpdateAfter checks the cure
 * flag kept in StdCondition on every frame. On exit, changed favorites and houses are sent, and
 * IsEndSceneOK waits for that request.
 */
using GameLib;
using System.Collections;
using System.Collections.Generic;
using static ObjectIcon;
using static StdChara;

public class ConditionManager : CommonManager {
	[UnityEngine.SerializeField] private ScrollControl _scroll;
	[UnityEngine.SerializeField] private ButtonAction _button_sort;
	[UnityEngine.SerializeField] private TextUnit _text_sort;
	[UnityEngine.SerializeField] private ScrollControlList _list;
	[UnityEngine.SerializeField] private ScrollControlListCamera _list_camera;

	[UnityEngine.SerializeField] private UnityEngine.GameObject scene_obj;
	[UnityEngine.SerializeField] private UnityEngine.GameObject result_effect_obj;
	[UnityEngine.SerializeField] private UnityEngine.GameObject use_icon_obj;

	[UnityEngine.SerializeField] private ConditionCharaDetail _detail;
	[UnityEngine.SerializeField] private TextUnit _text_num;
	[UnityEngine.SerializeField] private ConfirmHouse _confirm_house;
	[UnityEngine.SerializeField] private ButtonAction _button_house;
	[UnityEngine.SerializeField] private TextUnit _text_house;
	/// <summary>
	/// Icon units keyed by character ID, built on the first list build and reused by every later
	/// sort.
	/// </summary>
	private Dictionary<int, ConditionCharaUnit> _chara_list;
	private StdChara.SORT _sort = StdChara.SORT.NONE;
	private StdChara.FILTER _filter = StdChara.FILTER.NONE;
	private int _house = -1;
	private ConfirmSort _confirm_sort;

	private CharaDataEx _select_chara_data;

	private bool _chk_scene_flg = false;

	private bool _loaded = false;
	private readonly string[] _load_se = new string[] { "se_0008", "se_0100" };

	/// <summary>
	/// Set by InitScene when a scene tutorial shows; ParamInit gives it priority over the scene
	/// default.
	/// </summary>
	private StdChara.SORT _force_sort = StdChara.SORT.NONE;
	private StdChara.FILTER _force_filter = StdChara.FILTER.NONE;
	private HttpLoader _http_loader = new HttpLoader();

	/// <summary>
	/// ID of the character whose detail is open, or -1; that unit's invalid flag stays set while it
	/// is selected.
	/// </summary>
	private int _select_man_id = -1;

	/// <summary>
	/// Sort and filter are each chosen in order: a forced value first, then the default when the
	/// scene is named "condition", then the choice remembered in StdChara.
	/// </summary>
	public void ParamInit() {
		if (_force_sort != StdChara.SORT.NONE) {
			_sort = _force_sort;
		}else if (UnityEngine.Application.loadedLevelName == "condition") {
			_sort = StdChara.SORT.CONDITION_ASC;
		} else {
			_sort = StdChara._list_sort;
		}
		if (_force_filter != StdChara.FILTER.NONE) {
			_filter = _force_filter;
		}else if(UnityEngine.Application.loadedLevelName == "condition") {
			_filter = StdChara.FILTER.ALL;
		} else {
			_filter = StdChara._list_filter;
        }

		// The house dialog is set up first because the sort dialog and the sorts below read its
		// selected house.
		_confirm_house.Init(_text_house);
		_button_house.SetDecisionState(ButtonAction.State.NONE);
		_button_house.SetActionFunction(() => {
			_confirm_house.Open(_confirm_house.select_home_id, UpdateSortFilter);
		});

		// ソートフィルター確認画面
		UnityEngine.GameObject confirm_sort_parent = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Confirm/DialogSort")) as UnityEngine.GameObject;
		_confirm_sort = confirm_sort_parent.GetComponent<ConfirmSort>();
		// The sort dialog passes the chosen sort, filter and sorted IDs back through
		// SortCharaList.
		_confirm_sort.Init(_sort, _filter, _confirm_house.select_home_id, SortCharaList);
		_button_sort.SetDecisionState(ButtonAction.State.NONE);
		_button_sort.SetActionFunction(() => {
			_confirm_sort.On();
		});

		// ビューの初期化.
		fnc_setConditionViewData();

		// ソート.
		int[] sort_result = StdChara.SortCharaData(_sort, _filter, _confirm_house.select_home_id);
		SortCharaList(_sort, _filter, sort_result);
	}
	/// <summary>
	/// Fetches condition data at scene start, stores it through StdCondition, sets up the menu and
	/// footer, and only then sets _loaded, which IsStartSceneOK waits for.
	/// </summary>
	private IEnumerator GetDataCoroutine() {
		// リクエストパラメータの設定.
		Dictionary<string, object> set_query = new Dictionary<string, object>();

		GameMgr.GetInstance().RequestMenuResponse();
		_http_loader = new HttpLoader();
		_http_loader.Startup();
		_http_loader.AddRequest("scene_start", Common.GetWebServerURL("web/treatment/get_condition_data.php"), set_query, HttpRequest2.SIMPLE_MODE.NONE, true);
		_http_loader.StartRequest();

		while (!_http_loader.IsCmpAll()) {
			yield return 0;
		}
		Dictionary<string, object> result_data = _http_loader.GetResponceData("scene_start");
		StdCondition.setConditionCharaDBData(result_data);

		GameMgr.GetInstance().InitStartMenu();
		GameLib.GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);

		_loaded = true;
	}

	// シーン開始時の処理.
	public override void InitScene() {
		bool is_tutorial = SceneTutorialManager.GetInstance().ShowSceneTutorial();
		if(is_tutorial) {
			if(UnityEngine.Application.loadedLevelName == "chara_list") {
				_force_sort = StdChara.SORT.AFFILIATION_DESC;
			}else if(UnityEngine.Application.loadedLevelName == "condition") {
				_force_sort = StdChara.SORT.CONDITION_ASC;
			}
		}

		// 初期化.
		scene_obj.SetActive(true);
		result_effect_obj.SetActive(false);
		_chk_scene_flg = false;
		_select_chara_data = new CharaDataEx();

		// リスト構築.
		_list.SetNum(0);
		_list_camera.SetTarget(_list);

		// 詳細.
		_detail.Init(this);
		// On close, the cursor and the invalid flag are cleared and the sort button returns. The
		// list is re-sorted only if the detail changed a house while a house is selected
		// (select_home_id not -1).
		_detail.SetFunctionCloseButton(() => {
			ObjectIcon.SetCursorOff("chara");

			if(_select_man_id != -1) {
				_chara_list[_select_man_id]._invalid_flg = false;
			}
			_select_man_id = -1;

			_button_sort.transform.parent.gameObject.SetActive(true);
			_list_camera.ResetSlideParam();
			if(_detail.IsUpdateHouse() && _confirm_house.select_home_id != -1) {
				UpdateSortFilter();
			}
		});

		// 条件データ取得.
		StartCoroutine(GetDataCoroutine());

		// スクロール初期化.
		if (_scroll != null && _scroll.gameObject.activeSelf ) {
			// トップへスクロール.
			_scroll.Init(0, true);
			_scroll.ScrollIn(0);
		}
		StdCondition.initConditionCharaAppData();
		StdCondition.initConditionCharaDBData();
	}
	public override bool IsStartSceneOK() {
		if (!GameMgr.GetInstance().IsFinishInitMenu()) {
			return false;
		}

		if( !_loaded ) {
			return false;
		}

		return true;
	}
	public override void StartScene() {
	}
	
	public override void InitScene_Step2() {
		// BG読み込み開始.
		LoadBGAsset("CharaListManager");

		GameMgr.GetInstance().StartLoad_CharaIcon();

		foreach(string load_se in _load_se) {
			AudioManager.LoadSe(load_se);
		}
	}
	public override bool IsStartSceneOK_Step2() {
		if(!AudioManager.GetInstance().IsLoadingEnd()) {
			return false;
		}

		if(GameMgr.GetInstance().IsLoading_CharaIcon()) {
			return false;
		}

		// BG読み込み待ち.
		return GameAssetMgr.GetInstance().IsEndLoadAsset("CharaListManager");
	}
	public override void StartScene_Step2() {
		// BG設定.
		SetupBG();

		ParamInit();

		// シーン開始チェック.
		_chk_scene_flg = true;
		if(!SceneTutorialManager.GetInstance().IsSceneHaveTutorial) {
			ConfirmLoiginBonus.ShowLoginBonusNotification();
		}
	}
	/// <summary>
	/// Only characters whose unit reports a favorite or house change are sent, with their current
	/// values read from GameMgr. The Keys and Values of one Dictionary enumerate in the same order,
	/// so each ID list lines up with its value list: IDs 3,7 pair with values 1,0.
	/// </summary>
	public override void StartEndScene() {
		Dictionary<int, int> chg_favorite = new Dictionary<int, int>();
		Dictionary<int, int> chg_house = new Dictionary<int, int>();
		foreach (int man_id in _chara_list.Keys) {
			ConditionCharaUnit list_data = _chara_list[man_id];
			bool upd_favorite = list_data.IsUpdateFavorite();
			bool upd_house = list_data.IsUpdateHouse();

			if (upd_favorite || upd_house) {
				StdChara.CharaDataEx base_data = GameLib.GameMgr.GetInstance().GetCharaData(man_id);

				if (upd_favorite) {
					chg_favorite.Add(man_id, base_data._favorite);
				}

				if (upd_house) {
					chg_house.Add(man_id, base_data._house_id);
				}
			}
		}

		string chg_favorite_id = null;
		string chg_favorite_value = null;
		string chg_house_id = null;
		string chg_house_value = null;
		if (chg_favorite.Count > 0) {
			chg_favorite_id = Common.JoinText(new List<int>(chg_favorite.Keys));
			chg_favorite_value = Common.JoinText(new List<int>(chg_favorite.Values));
		}

		if (chg_house.Count > 0) {
			chg_house_id = Common.JoinText(new List<int>(chg_house.Keys));
			chg_house_value = Common.JoinText(new List<int>(chg_house.Values));
		}

		// No request is sent when nothing changed.
		if (chg_favorite_id != null || chg_house_id != null) {
			// リクエストパラメータの設定.
			_http_loader.Startup();
			Dictionary<string, object> set_query = new Dictionary<string, object>();

			if (chg_favorite_id != null) {
				set_query["favorite_id"] = chg_favorite_id;
				set_query["favorite_val"] = chg_favorite_value;
			}

			if (chg_house_id != null) {
				set_query["house_id"] = chg_house_id;
				set_query["house_val"] = chg_house_value;
			}

			set_query["req_update_chara"] = 0;
			_http_loader.AddRequest("exe_chara_data", Common.GetWebServerURL("web/chara/exe_chara_data.php"), set_query, HttpRequest2.SIMPLE_MODE.NONE, true);
			_http_loader.StartRequest();
		}
	}
	public override bool IsEndSceneOK() { return _http_loader.IsCmpAll(); }
	public override void DestoryScene() {
		GameMgr.GetInstance().ReleaseChara();

		foreach (string load_se in _load_se) {
			AudioManager.UnloadSe(load_se);
		}

		_detail.Release();

		GameAssetMgr.GetInstance().ReleaseAsset("CharaListManager");
	}

	// 遅い更新.
	public override void UpdateAfter() {
		ConditionUpdate(_chk_scene_flg);
	}

	//==============================================================
	// 条件更新処理.
	//==============================================================
	/** 更新:通常 */
	public void ConditionUpdate(bool a_start_chk) {
		// Runs only after setup and while the cure flag is set. The result effect is shown and
		// left to play until its first layer's normalized time reaches 1. The cure coroutine then
		// starts, and both flags are cleared so that it starts only once.
		if (a_start_chk && StdCondition.getConditionCureFlg()) {
			fnc_setResultViewData();
			result_effect_obj.SetActive(true);
			UnityEngine.Animator effect_anim = result_effect_obj.GetComponent<UnityEngine.Animator>();
			if (effect_anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) {
				Common.Log2("anime play", 1);
			} else {
				GameLib.GameMgr.GetInstance().StartIndicatorPanel();
				StartCoroutine("CureConditionData");
				StdCondition.setConditionCureFlg(false);
				StdCondition.setAppConfirmViewFlg(false);
			}
		}
	}

	public void UpdateSortFilter() {
		_confirm_sort.SetHouse(_confirm_house.select_home_id);

		int[] sort_result = StdChara.SortCharaData(_sort, _filter, _confirm_house.select_home_id);
		SortCharaList(_sort, _filter, sort_result);
	}

	/// <summary>
	/// Lays out the units in the given order: the list count is reset, each ID in a_sort_result is
	/// placed at slot i and re-added, and units not in the result are hidden. Only the chara_list
	/// scene stores the choice in StdChara. The label reads "filter / sort" when a filter is set,
	/// or only the sort name otherwise. Every ID must be a key of _chara_list, or the lookup throws
	/// KeyNotFoundException.
	/// </summary>
	public void SortCharaList(StdChara.SORT a_sort, StdChara.FILTER a_filter, int[] a_sort_result) {
		_sort = a_sort;
		_filter = a_filter;
		if (UnityEngine.Application.loadedLevelName == "chara_list") {
			StdChara._list_sort = a_sort;
			StdChara._list_filter = a_filter;
		}

		// 条件に応じたパラメータを作成.
		PARAM icon_param = ObjectIcon.GetParam_fromSort(_sort);

		_list.SetNum(0);

		// 並び替え.
		for (int i = 0; i < a_sort_result.Length; i++) {
			_chara_list[a_sort_result[i]].gameObject.SetActive(true);
			_chara_list[a_sort_result[i]].gameObject.transform.localPosition = _list.GetListPos(i);
			_chara_list[a_sort_result[i]].SetParam(icon_param);
			_list.AddNum(_chara_list[a_sort_result[i]].gameObject);
		}

		// スクロールに準じたバーのスケールを指定.
		ScrollControlListBar bar = _list.GetBar();
		if (bar != null) {
			bar.SetScale();
		}

		// フィルタリングからアイコンを外す.
		foreach (int key in _chara_list.Keys) {
			// Array.IndexOf scans the whole result for each unit, so this costs units times
			// results.
			if (System.Array.IndexOf(a_sort_result, key) == -1) {
				_chara_list[key].gameObject.SetActive(false);
			}
		}

		string sort_name = string.Empty;
		if (_filter != StdChara.FILTER.NONE) {
			sort_name += StdChara.FILTER_NAME[_filter] + " / ";
		}
		sort_name += StdChara.SORT_NAME[_sort];
		_text_sort.SetText(sort_name);

		// 先頭から表示.
		_list.SetPosY_fromRate(0.0f, true);
		UpdateNum();
	}

	/// <summary>
	/// Sends the same request as GetDataCoroutine, but only stores the reply: there is no menu
	/// setup and _loaded is not changed.
	/// </summary>
	private IEnumerator UpdateConditionData() {

		// リクエストパラメータの設定.
		Dictionary<string, object> set_query = new Dictionary<string, object>();

		_http_loader = new HttpLoader();
		_http_loader.Startup();
		_http_loader.AddRequest("scene_start", Common.GetWebServerURL("web/treatment/get_condition_data.php"), set_query, HttpRequest2.SIMPLE_MODE.NONE, true);
		_http_loader.StartRequest();

		while (!_http_loader.IsCmpAll()) {
			yield return 0;
		}

		Dictionary<string, object> result_data = _http_loader.GetResponceData("scene_start");
		StdCondition.setConditionCharaDBData(result_data);
	}

	// 状態変化
	private IEnumerator CureConditionData() {
		// Scrolling, the detail panel and the timers are paused while the request runs. The reply
		// is stored, then the list and detail are rebuilt, and everything is resumed after the
		// indicator ends.
		Pauser.Pause("Scroll");
		Pauser.Pause("Detail");
		TimeCounter.PauseTimer();

		// リクエストパラメータの設定.
		Dictionary<string, object> set_query = new Dictionary<string, object>();
		set_query["man_id"] = _select_chara_data._man_id;
		// Item count is computed from the selected character's condition and condition time by
		// StdCondition.
		set_query["use_item_num"] = StdCondition.getUseAccountItemNum( _select_chara_data.GetCondition(), _select_chara_data.GetConditionTime() );

		_http_loader = new HttpLoader();
		_http_loader.Startup();
		_http_loader.AddRequest("exe_start", Common.GetWebServerURL("web/treatment/exe_condition.php"), set_query, HttpRequest2.SIMPLE_MODE.NONE, true);
		_http_loader.StartRequest();

		while (!_http_loader.IsCmpAll()) {
			yield return 0;
		}
		Dictionary<string, object> result_data = _http_loader.GetResponceData("exe_start");
		StdCondition.setConditionCharaDBData(result_data);

		fnc_setConditionListViewData();

		result_effect_obj.SetActive(false);

		// リストアイテム更新.
		_detail.UpdateCondition();

		GameLib.GameMgr.GetInstance().EndIndicatorPanel();

		Pauser.Resume("Scroll");
		Pauser.Resume("Detail");
		TimeCounter.ResumeTimer();
	}

	//==============================================================
	// 表示関連.
	//==============================================================
	private void fnc_setConditionViewData() {
		fnc_setConditionListViewData();
	}
	/// <summary>
	/// Units are created only when _chara_list is null, one per character held by GameMgr, and each
	/// opens its detail when pressed. Dictionary.Add throws if two characters share an ID. Later
	/// calls refresh each unit, re-add it to the list and sort again with the current settings.
	/// </summary>
	private void fnc_setConditionListViewData() {
		// 保持していなければ生成.
		if (_chara_list == null) {
			_chara_list = new Dictionary<int, ConditionCharaUnit> ();

			var chara_list = GameLib.GameMgr.GetInstance().GetCharaDataArray();
			foreach (var chara_data in chara_list.Values) {
				UnityEngine.GameObject icon_obj = UnityEngine.Object.Instantiate(use_icon_obj);

				_list.SetObjectParam(ref icon_obj, _list.GetNum());
				ConditionCharaUnit icon = icon_obj.GetComponent<ConditionCharaUnit>();
				icon.Init(chara_data._man_id, _list_camera,
					(ButtonAction a_self) => {
						int man_id = (int) a_self.GetUserParamObj();
						OpenDetail(man_id);
					}
				);
				_list.AddNum(icon.gameObject);
				_chara_list.Add(chara_data._man_id, icon);
			}
		}

		_list.SetNum(0);
		_list_camera.SetTarget(_list);

		foreach (var chara in _chara_list.Values ) {
			// ステータス更新.
			chara.UpdateData();
			_list.AddNum(chara.gameObject);
		}

		// スクロールに準じたバーのスケールを指定.
		ScrollControlListBar bar = _list.GetBar();
		if (bar != null) {
			bar.SetScale();
		}

		// Filter values are computed on the characters the condition reply stored (the scene
		// start's and the cure's), so later sorts and filters can reuse them.
		foreach (var chara_data in GameLib.GameMgr.GetInstance().GetCharaDataArray().Values) {
			chara_data.PrecomputeFilter();
		}

		// 再構築.
		int[] sort_result = StdChara.SortCharaData(_sort, _filter, _confirm_house.select_home_id);
		SortCharaList(_sort, _filter, sort_result);
	}

	private void fnc_setResultViewData() {
		// The selected character's name is put in front of the result effect's status text.
		string name_val = _select_chara_data._name + "のコンディションが";
		Common.SetFindTextVal(result_effect_obj, "_dytext_status1", name_val);
	}

	// テスト仕様
	private void fnc_setConditionListViewDataTest() {

		// 作り直すためにリストクリア.
		_list.SetNum(0);
		_list.ClearObjectList();
		_chara_list.Clear();

		// 残留してしまう可能性があるので、先に止めておく.
		TimeCounter.StopTimer("IconParam");
		TimeCounter.StopTimer("confirmParm");
		// アイコン生成.
		UnityEngine.GameObject icon_parent = Common.GetFindGameObj(scene_obj, "List");
		UnityEngine.GameObject icon_area = Common.GetFindGameObj(icon_parent, "List");
		if (icon_area.transform.childCount > 0) {
			foreach (UnityEngine.Transform child in icon_area.transform) {
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		_list_camera.SetTarget(_list);
	}

	// 詳細を開く.
	public void OpenDetail(int a_man_id) {
		StdCondition.setSelectCharaManId(a_man_id);
		_select_chara_data = GameLib.GameMgr.GetInstance().GetCharaData(a_man_id);
		_detail.Open(this, a_man_id);
		ObjectIcon.SetCursorOn("chara", _chara_list[a_man_id].icon);
		if(_select_man_id != -1) {
			_chara_list[_select_man_id]._invalid_flg = false;
		}
		_chara_list[a_man_id]._invalid_flg = true;
		_select_man_id = a_man_id;
		_button_sort.transform.parent.gameObject.SetActive(false);
		_list_camera.ResetSlideParam();
	}

	// 指定のコンテンツの情報を更新.
	public void UpdateContent(int a_man_id){
		if(_chara_list.ContainsKey(a_man_id)){
			ObjectIcon.PARAM icon_param = ObjectIcon.GetParam_fromSort(_sort);
			_chara_list[a_man_id].SetParam(icon_param);
		}
	}
	// 表示数を更新する.
	public void UpdateNum() {
		if(_text_num != null) {
			int num = GameMgr.GetInstance().GetCharaDataArray().Count;
			int pos_num = _list.GetNum();
			_text_num.SetText(pos_num + "/" + num);
		}
	}
}
