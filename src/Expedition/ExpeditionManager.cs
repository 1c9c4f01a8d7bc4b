/*
 * Runs the expedition screen through three views: choosing members, an expedition in progress with
 * a countdown, and the result with experience gauges and reward items. The scene hooks load the
 * server or cached expedition record, and GetExpeditionState then picks _scene_type.
 * InitScene_Step2 runs one per-view setup coroutine that loads that view's asset group, and
 * StartScene_Step2 shows the view. Member edits go into _expeditionMemberList and
 * _copyCharaDataDict, copies that StartScene must build before the Step2 coroutines read them.
 * Starting an expedition, or leaving the scene with changed members, sends the member list to the
 * server, and IsEndSceneOK holds the scene open until that upload finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Expedition
{
public class ExpeditionManager : CommonManager
{
	// type
    public const int EXPEDITION_SCENE_TYPE_MAIN = 0;
    public const int EXPEDITION_SCENE_TYPE_NOW = 1;
    public const int EXPEDITION_SCENE_TYPE_RESULT = 2;

	// data
	public const int EXPEDITION_STAFF_MAX = 11;
	public const int EXPEDITION_STAFF_REMOVE_ID = 999;
    public const string EXPEDITION_RESULT_ICON_OBJ_BASE_NAME = "animation_item";
    /// <summary>
    /// Number of reward item slots on the result view, named animation_item1 to animation_item5
    /// under _expedition_result_item_obj.
    /// </summary>
    public const int EXPEDITION_REWAED_MAX = 5;

	// ssp
	public const string EXPEDITION_SSP_NAME = "ssp_obretia1406_ensei_anim01";
	public const string EXPEDITION_ACTION_SSP_NAME = "ssp_ensei";

	// position
	public const float START_POS_X = -1.21f;
	/// <summary>
	/// Top-left corner of the member slot grid, in local coordinates of
	/// _expedition_member_list_obj.
	/// </summary>
	public const float START_POS_Y = 1.889f;
	public const float START_POS_Z = 0;

	/// <summary>
	/// Column step (X) and row step (Y) between member slots; InitMemverView adds one per column
	/// and one per row of three.
	/// </summary>
	public const float ADD_BASE_POS_X = 1.19f;
	public const float ADD_BASE_POS_Y = -0.945f;

	// asset key
	private const string ASSET_CTRL_KEY_SHARE = "Expedition_Share";
	/// <summary>
	/// Per-view asset groups; each setup coroutine releases the other two before loading its own,
	/// and DestoryScene releases all four.
	/// </summary>
	private const string ASSET_CTRL_KEY_BEFORE = "Expedition_Before";
	private const string ASSET_CTRL_KEY_NOW = "Expedition_Now";
	private const string ASSET_CTRL_KEY_RESULT = "Expedition_Result";

	// npc
	private const int _use_npc_chara_id = 3900;

	// Object
    [SerializeField] private GameObject _expedition_main;
    [SerializeField] private GameObject _expedition_now;
    [SerializeField] private GameObject _expedition_result;

	[SerializeField] private GameObject _expedition_chara_list_obj;
	[SerializeField] private GameObject _expedition_chara_node;

	[SerializeField] private GameObject _expedition_member_list_obj;
	[SerializeField] private GameObject _expedition_member_node;

	[SerializeField] private GameObject _expedition_now_member_list_obj;
	[SerializeField] private GameObject _expedition_now_timer_obj;

	[SerializeField] private GameObject _expedition_result_chara_obj;
	[SerializeField] private GameObject _expedition_result_item_obj;


	[SerializeField] private GameObject _member_remove_btn_obj;
	[SerializeField] private GameObject _expedition_start_btn_obj;

	[SerializeField] private GameObject _move_member_select_btn_obj;
	[SerializeField] private GameObject _debug_next_btn_obj;

	// sort
    [SerializeField] private ButtonAction _button_sort;
    [SerializeField] private TextUnit _text_sort;
	private ConfirmSort _confirm_sort;
	private StdChara.SORT _sort = StdChara.SORT.NONE;
	private StdChara.FILTER _filter = StdChara.FILTER.NONE;	//v1.6.0
	[SerializeField] private GameObject _btn_can_put;

	// ssp
	[SerializeField] private GameObject _ssp_camera_obj;
	[SerializeField] private GameObject _ssp_bg_obj;

	// Detail
	[SerializeField] private GameObject _charaDetailWindow;
	[SerializeField] private ConfirmRewardDetail _confirm_reward;

	// 結果ボタン押下時アニメ
	[SerializeField] private ResultAnmRoot _resultAnmRoot;
	[SerializeField] private ResultBackBehaviour _resultBack;

	// state
	private bool _data_update_flg;
	/// <summary>
	/// One of the EXPEDITION_SCENE_TYPE_* values; set by fnc_setDBdata from GetExpeditionState, and
	/// by StartExpedition and the result button when the view changes.
	/// </summary>
	private int _scene_type;
	/// <summary>
	/// Slot-by-slot man ids being edited; a value of 0 or less means an empty slot. It is a copy of
	/// the user data list, so edits stay local until UpdateMember.
	/// </summary>
	private List<int> _expeditionMemberList;
	/// <summary>
	/// Per-character copies keyed by _man_id, built in ListSortParamInit; every lookup of member
	/// data in this class goes through this dictionary.
	/// </summary>
	private Dictionary<int, StdChara.CharaDataEx> _copyCharaDataDict;
	/// <summary>
	/// Dirty flag for the scroll list; fnc_updateStaffList rebuilds its item list only while this
	/// is true, then clears it.
	/// </summary>
	private bool _isDispCharaListUpdate;
	private List<StdChara.CharaDataEx> _dispCharaDataList;
	/// <summary>
	/// Characters in the order set by the last sort and filter, before narrow-down; ExeSortList
	/// returns it unchanged when sort and filter repeat.
	/// </summary>
	private List<StdChara.CharaDataEx> _sortedCharaList;
	private GameObject _ssp_obj;
	private SSPUnit _ssp;
	private Dictionary<string, object> _ssp_bg_data;
	/// <summary>
	/// Set when a start or end animation must finish before UpdateAfter moves on; the main view
	/// sets it through fnc_playSE(0), the result view sets it directly.
	/// </summary>
	private bool _chk_anime_flg;
	/// <summary>
	/// True while a setup coroutine is loading; IsStartSceneOK_Step2 and StartExpedition wait for
	/// it to become false.
	/// </summary>
	private bool _isNowLoading;
	/// <summary>
	/// True while the narrow-down button is on, which hides every character IsOutChara rejects.
	/// </summary>
	private bool _isNarrowDown;
	/// <summary>
	/// Character table kept from Init; setResultMemberView passes each member's entry from it into
	/// ResultAnimationInfo.
	/// </summary>
	private Dictionary<int, StdChara.CharaDataEx> _prevAllChara;
	private GameLib.ExpeditionData.ExditionUserData _expeditionUserData;
	/// <summary>
	/// Index of the member slot the cursor is on; ChangeMemberData and RemoveMember edit this slot.
	/// </summary>
	private int _scelectMenberNumber;
	private List<ExpeditionDataM> _expeditionDataMList;
	private bool _isSceneEnd;
	private List<ResultAnimationInfo> _resultAnimationList;
	/// <summary>
	/// Counts ResultAnmCallback calls; each call starts the gauge at that position in
	/// _resultAnimationList.
	/// </summary>
	private int _callbackCnt;
	private GameObject _ssp_view_obj;
	private int _chara_set_no;
	/// <summary>
	/// The eleven member slot objects, in slot order, created by InitMemverView;
	/// setMemberObjectData and fuc_view_selectChara index it by slot number.
	/// </summary>
	private List<GameObject> _staff_obj = new List<GameObject>();

	// SE
	private readonly string[] _load_se = new string[] { "se_0110", "se_0111", "se_0067", "se_0080", "se_0008", "se_0009" };

	/// <summary>
	/// One-time setup: loads the expedition master table, hides all three views and wires the
	/// narrow-down toggle.
	/// </summary>
	public override void Init()
	{
		// Each list entry is read as one expedition level: index Lv-1 gives that level's
		// _member_num, _need_time, _reward_exp and _reward_item.
		_expeditionDataMList = ExpeditionDataM.LoadGetExpeditionDataMList_fromFile();
        _expedition_main.SetActive(false);
        _expedition_now.SetActive(false);
        _expedition_result.SetActive(false);

		GameObject img_obj = Common.GetFindGameObj(_ssp_bg_obj, "img");
		// Clearing the sprite makes fnc_SetNowSceneData build a new one from the downloaded
		// background the first time the in-progress view is shown.
		img_obj.GetComponent<SpriteRenderer>().sprite = null;
		_ssp_bg_obj.SetActive(false);

		//絞込みボタン(初期OFF)
		Common.GetFindGameObj(_btn_can_put, "btn_narrow").SetActive(true);
		// Narrow-down starts off: the plain button image is shown and the selected image is
		// hidden.
		Common.GetFindGameObj(_btn_can_put, "btn_narrow-selected").SetActive(false);
		_btn_can_put.GetComponent<ButtonAction>().SetPlaySe("se_0001");
		_btn_can_put.GetComponent<ButtonAction>().SetActionFunction(
		delegate ()
		{
			// Each press swaps which of the two images is visible; the selected image being
			// visible afterwards means narrow-down is now on.
			GameObject obj_off = Common.GetFindGameObj(_btn_can_put, "btn_narrow-selected");
			obj_off.SetActive(!obj_off.activeSelf);

			GameObject obj_on = Common.GetFindGameObj(_btn_can_put, "btn_narrow");
			obj_on.SetActive(!obj_on.activeSelf);

			if (obj_off.activeSelf)
			{
				ChangeStaffListByDeck(true); //デッキ外を隠す
			}
			else
			{
				ChangeStaffListByDeck(false);
			}
		}
		);

		// 結果ボタンアニメ
		_resultAnmRoot.Init(this);
		_resultBack.Init(this);

		// Kept for the result screen, where each member's entry is passed next to the current
		// copy.
		_prevAllChara = GameLib.GameMgr.GetInstance().GetCharaDataArray();
	}

	/// <summary>
	/// Starts the shared SSP loads and either fetches expedition data from the server or uses the
	/// cached copy, then prepares the character scroll list.
	/// </summary>
	public override void InitScene()
	{
		LoadBGAsset(ASSET_CTRL_KEY_SHARE);
		Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Ssp(this, EXPEDITION_ACTION_SSP_NAME, ASSET_CTRL_KEY_SHARE);
		Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Ssp(this, EXPEDITION_SSP_NAME, ASSET_CTRL_KEY_SHARE);

		// The server is asked again when no cached data exists, when the cached state is already
		// RESULT, or when the menu requests a response; otherwise the cache is used as is.
		bool force_update = true;
		GameLib.ExpeditionData.ExditionUserData expeditionData = Singleton<GameLib.UserDataManager>.GetInstance()._expeditionData;
		if (expeditionData != null)
		{
			int state = GetExpeditionState(expeditionData);
			if (state != EXPEDITION_SCENE_TYPE_RESULT)
			{
				force_update = false;
			}
		}

		if (GameLib.GameMgr.GetInstance().RequestMenuResponse())
		{
			force_update = true;
		}

		if (force_update)
		{
			//強制更新 or 遠征リザルト状態 は、GetExpedition を呼び出す
			_data_update_flg = false;
			// The coroutine sets _data_update_flg to true once the response is stored, which lets
			// IsStartSceneOK pass.
			StartCoroutine(getExpeditionData());
		}
		else
		{
			// The cached path is synchronous, so the flag can be set straight away.
			_data_update_flg = true;
			_expeditionUserData = expeditionData;
			fnc_setDBdata();
		}

		foreach (var load_se in _load_se)
		{
			AudioManager.LoadSe(load_se);
		}

		ScrollControlList scrollCotrol = _expedition_chara_list_obj.GetComponent<ScrollControlList>();

		// リスト削除
		fnc_deleteStaffList();

		// キャラリスト初期化
		GameObject character_node = GameObject.Instantiate(Resources.Load("Prefabs/Expedition/ExpeditionListOne")) as GameObject;
		// The prefab instance is a template for the scroll list and stays inactive itself.
		character_node.SetActive(false);

		scrollCotrol.SetNum(0);
		scrollCotrol.SetUseBaseObject(true);
		scrollCotrol.SetReverseOffset(1);
		// Both callbacks bind a CharaDataEx list item to its row through
		// ExpeditionCharaListDetail, giving it this manager to call back into.
		scrollCotrol.CreateBaseObject(character_node, 8,
			(_self, temp) =>
			{
				// 生成callback
				StdChara.CharaDataEx chara_data = (StdChara.CharaDataEx)temp;
				ExpeditionCharaListDetail chara_detail = _self.gameObject.GetComponent<ExpeditionCharaListDetail>();
				chara_detail.SetCharaDetail(this, chara_data);
			},
			(_self, temp) =>
			{
				// 更新callback
				StdChara.CharaDataEx chara_data = (StdChara.CharaDataEx)temp;
				ExpeditionCharaListDetail chara_detail = _self.gameObject.GetComponent<ExpeditionCharaListDetail>();
				chara_detail.SetCharaDetail(this, chara_data);
			}
		);
	}

	/// <summary>
	/// Scene start waits for the menu, the sound effect loads, the shared asset group and the
	/// expedition data, checked in that order.
	/// </summary>
	public override bool IsStartSceneOK()
	{
		if (GameLib.GameMgr.GetInstance().IsFinishInitMenu() == false)
		{
			return false;
		}

		if (SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd() == false)
		{
			return false;
		}

		if (Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_SHARE) == false)
		{
			return false;
		}

		return _data_update_flg;
	}

	/// <summary>
	/// Builds _copyCharaDataDict and the sort dialog; the Step2 setup coroutines read that
	/// dictionary, so this must run before them.
	/// </summary>
	public override void StartScene()
	{
		// ソート初期化
		ListSortParamInit();
	}

    /// <summary>
    /// Picks the setup coroutine for the current view; _isNowLoading is set first so
    /// IsStartSceneOK_Step2 cannot pass before the coroutine starts.
    /// </summary>
    public override void InitScene_Step2()
    {
		_isNowLoading = true;
        switch (_scene_type)
        {
            case EXPEDITION_SCENE_TYPE_MAIN:
                StartCoroutine(ExpedtionBeforeSetupCoroutine());
                break;

            case EXPEDITION_SCENE_TYPE_NOW:
                StartCoroutine(ExpedtionNowSetupCoroutine());
                break;

            case EXPEDITION_SCENE_TYPE_RESULT:
                StartCoroutine(ExpedtionResultSetupCoroutine());
                break;
        }
    }

	public override bool IsStartSceneOK_Step2()
	{
		if (_isNowLoading)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Shows the view chosen by _scene_type once the Step2 assets are loaded.
	/// </summary>
	public override void StartScene_Step2()
    {
        Common.Log2("@@@@@chk start _scene_type:" + _scene_type);
		SetupBG();
		SetFirstScreen();

		// The login bonus notice is skipped on scenes that carry a tutorial.
		if(!Singleton<SceneTutorialManager>.GetInstance().IsSceneHaveTutorial)
		{
			ConfirmLoiginBonus.ShowLoginBonusNotification();
		}

	}

	/// <summary>
	/// Switches the visible panels for the current view and fills its data.
	/// </summary>
	private void SetFirstScreen()
	{

        Common.Log2("@@@@@ Ready _scene_type:" + _scene_type);
        switch (_scene_type)
        {
            case EXPEDITION_SCENE_TYPE_MAIN:
                SetSceneExpeditionMain();
                break;

            case EXPEDITION_SCENE_TYPE_NOW:
                SetSceneExpeditionNow();
                fnc_SetNowSceneData();
                break;

            // SetSceneExpeditionResult has just set _chk_anime_flg, so the panels stay hidden
            // here; UpdateAfter reveals them through SetSceneExpeditionResult2 once the end
            // animation stops.
            case EXPEDITION_SCENE_TYPE_RESULT:
                SetSceneExpeditionResult();
                GameObject darkObj = Common.GetFindGameObj(_expedition_result, "alpha_dark");
                GameObject resultTitle = Common.GetFindGameObj(_expedition_result, "result_title");
                GameObject resultExp = Common.GetFindGameObj(_expedition_result, "EXP");
                GameObject resultHead = Common.GetFindGameObj(_expedition_result, "btn_expedition");
                GameObject resultItem = Common.GetFindGameObj(_expedition_result, "Item");

                darkObj.SetActive(false);
                resultTitle.SetActive(false);
                resultExp.SetActive(false);
                resultHead.SetActive(false);
                resultItem.SetActive(false);

                Common.Log2("@@@@@chk result_view off!!");
                if (!_chk_anime_flg)
                {

                    Common.Log2("@@@@@chk result_view on!!");
                    darkObj.SetActive(true);
                    resultTitle.SetActive(true);
                    resultExp.SetActive(true);
                    resultHead.SetActive(true);
                    resultItem.SetActive(true);

                    fnc_SetResultSceneData();
                }
                break;
        }
    }

    /// <summary>
    /// Per-frame poll that moves on once an SSP animation has stopped playing.
    /// </summary>
    public override void UpdateAfter()
    {
        switch (_scene_type)
        {
            case EXPEDITION_SCENE_TYPE_MAIN:
                // On the main view the flag is set one frame after the start button plays its
                // sound; once the start animation has stopped, the server request is made exactly
                // once.
                if (_chk_anime_flg)
                {
                    if (!_ssp.AnimationCheckPlay())
                    {
                        StartCoroutine(StartExpedition());
                        _chk_anime_flg = false;
                    }
                }
                else
                {
                }
                break;

            case EXPEDITION_SCENE_TYPE_NOW:
                break;

            case EXPEDITION_SCENE_TYPE_RESULT:
                // On the result view the panels and the result data appear only after the end
                // animation stops.
                if (_chk_anime_flg && !_ssp.AnimationCheckPlay())
                {
                    _chk_anime_flg = false;
                    SetSceneExpeditionResult2();
                }
                break;
        }
    }

	/// <summary>
	/// Tears down the SSP animation and starts uploading member changes; _isSceneEnd stops
	/// fnc_ExpeditionAnime from restarting itself.
	/// </summary>
	public override void StartEndScene()
	{
		_isSceneEnd = true;

		if (_ssp != null)
		{
			if (_ssp.AnimationCheckPlay()) {
				_ssp.AnimationStop();
			}
			_ssp.Delete();
		}

		if (_ssp_view_obj != null)
		{
			Destroy( _ssp_view_obj );
		}

		// This upload clears _data_update_flg, so IsEndSceneOK blocks the scene change until the
		// server call returns.
		StartCoroutine(UpdateChangeMemberData());
	}

	/// <summary>
	/// The scene may end only when no fetch or upload is running.
	/// </summary>
	public override bool IsEndSceneOK()
	{
		bool ret = true;
		if (_data_update_flg == false)
		{
			ret = false;
		}

		return ret;
	}

	/// <summary>
	/// Releases all four asset groups, whichever ones were loaded, plus the preloaded sound effects
	/// and the character data.
	/// </summary>
	public override void DestoryScene()
	{
		Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_CTRL_KEY_SHARE);
		Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_CTRL_KEY_BEFORE);
		Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_CTRL_KEY_NOW);
		Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_CTRL_KEY_RESULT);

		foreach (var load_se in _load_se) {
			AudioManager.UnloadSe(load_se);
		}

        //キャラデータ破棄
        GameLib.GameMgr.GetInstance().ReleaseChara();
	}

	/// <summary>
	/// Image-load callback for the in-progress background: on success it stores the texture under
	/// "img" and sets "isLoadEnd" in the dictionary passed as cbParam.
	/// </summary>
	void onEndLoadImg(bool isSuccess, int type, string url, System.Object loadingData, System.Object cbParam)
	{
		if (isSuccess)
		{
			IDictionary data = cbParam as IDictionary;
			Texture data_load = loadingData as Texture;
			// ExpedtionNowSetupCoroutine polls for the "isLoadEnd" key, and fnc_SetNowSceneData
			// reads "img" as a Texture2D.
			data["img"] = data_load;
			data["isLoadEnd"] = true;
		}
	}

	/// <summary>
	/// Fetches the expedition record with an empty query, stores it globally and locally, and
	/// derives the view state from it.
	/// </summary>
	private IEnumerator getExpeditionData()
	{
		_data_update_flg = false;

		Dictionary<string, System.Object> set_query = new Dictionary<string, System.Object>();

		HttpLoader http_loader = new HttpLoader();
		http_loader.Startup();
		// The request is registered under the key "scene_start", the same key used to read the
		// response back below.
		http_loader.AddRequest(
			"scene_start",
			Common.GetWebServerURL("web/expedition/get_expedition.php"),
			set_query,
			HttpRequest2.SIMPLE_MODE.NONE,
			true
		);
		http_loader.StartRequest();

		while (http_loader.IsCmpAll() == false)
		{
			yield return 0;
		}

		Dictionary<string, System.Object> result_data = http_loader.GetResponceData("scene_start");

		// 上位データ設定
		GameLib.ExpeditionData.ExditionUserData userData = new GameLib.ExpeditionData.ExditionUserData(result_data["expedition_data"]);		//start
		// Storing it in UserDataManager lets the next InitScene reuse it without a request when
		// the state is not RESULT.
		Singleton<GameLib.UserDataManager>.GetInstance()._expeditionData = userData;
		_expeditionUserData = userData;

		fnc_setDBdata();

		_data_update_flg = true;
	}

    /// <summary>
    /// Sends the chosen members, starts the local countdown and switches to the in-progress view
    /// once its assets are loaded.
    /// </summary>
    private IEnumerator StartExpedition()
    {
		_expedition_main.SetActive(false);

		Common.Log2("@@@@@StartExpedition start");

		//チェック処理結果で分岐して更新
		string update_man_id = string.Empty;
		string update_chara_id = string.Empty;

		// Builds two parallel comma lists: slot numbers from 1 and man ids, with -1 for empty
		// slots. Example: members [12, 0, 7] give "1,2,3" and "12,-1,7".
		for (int member_no = 0; member_no < _expeditionMemberList.Count; ++member_no)
		{
			if (member_no != 0)
			{
				update_man_id += ",";
				update_chara_id += ",";
			}

			update_man_id += (member_no + 1).ToString();
			int set_list_man_id = -1;

			if(0 < _expeditionMemberList[member_no])
			{
				set_list_man_id = _expeditionMemberList[member_no];
			}
			update_chara_id += set_list_man_id.ToString();


		}

		Dictionary<string, System.Object> set_query = new Dictionary<string, System.Object>();

		set_query["deck_man_id"] = update_man_id;
		set_query["chara_man_id"] = update_chara_id;

		HttpLoader http_loader = new HttpLoader();
		http_loader.Startup();
		http_loader.AddRequest("scene_start_expedition",
			Common.GetWebServerURL("web/expedition/exe_start_expedition.php"),
			set_query, HttpRequest2.SIMPLE_MODE.NONE, true);
		http_loader.StartRequest();

		while (http_loader.IsCmpAll() == false)
		{
			yield return 0;
		}

		Dictionary<string, System.Object> result_data = http_loader.GetResponceData("scene_start_expedition");

		// The duration is the current level's _need_time in seconds, so the end time is the device
		// time now plus that many seconds.
		int sec = _expeditionDataMList[_expeditionUserData._expeditionLv - 1]._need_time;
		var endtime = TimeManager.GetNowDateTime().AddSeconds(sec);
		// The local record is updated without reading the response, so the countdown starts from
		// the device clock.
		_expeditionUserData.StartExpedition(endtime);
		_expeditionUserData.UpdateMember(_expeditionMemberList);

		// Switched before the setup coroutine runs because the coroutine and fnc_SetNowSceneData
		// read the member list of the in-progress view.
		_scene_type = EXPEDITION_SCENE_TYPE_NOW;

		Common.Log2("@@@@@fnc_Sucess_start expedition call_back!!");
		// _isNowLoading is set here because the coroutine only clears it; without this the wait
		// below would end at once.
		_isNowLoading = true;
		StartCoroutine(ExpedtionNowSetupCoroutine());
		while (_isNowLoading)
		{
			yield return 0;
		}

		SetSceneExpeditionNow();
		// Closes the indicator that the start button opened.
		GameLib.GameMgr.GetInstance().EndIndicatorPanel();
	}

	// メンバーデータの更新
	private IEnumerator UpdateChangeMemberData()
	{
		Common.Log2("@@@@@UpdateChangeMemberData start");
		// Cleared first so IsEndSceneOK holds the scene while this coroutine runs.
		_data_update_flg = false;

		//チェック処理結果で分岐して更新
		string update_man_id = string.Empty;
		string update_chara_id = string.Empty;
		bool isUpdate = false;

		for (int member_no = 0; member_no < _expeditionMemberList.Count; ++member_no)
		{

			if (member_no != 0)
			{
				update_man_id += ",";
				update_chara_id += ",";
			}

			update_man_id += (member_no + 1).ToString();

			int set_list_man_id = -1;
			if(0 < _expeditionMemberList[member_no])
			{
				set_list_man_id = _expeditionMemberList[member_no];
			}

			update_chara_id += set_list_man_id.ToString();

			// Raw slot values are compared with the stored list, so any difference in any slot, an
			// emptied one included, triggers the upload.
			if (_expeditionUserData._memberList[member_no] != _expeditionMemberList[member_no])
			{
				isUpdate = true;
			}
		}
		//変更があった場合のみ送信
		if (isUpdate)
		{
			Dictionary<string, System.Object> set_query = new Dictionary<string, System.Object>();
Common.Log2("update_man_id:" + update_man_id);
Common.Log2("update_chara_id:" + update_chara_id);
			set_query["deck_man_id"] = update_man_id;
			set_query["chara_man_id"] = update_chara_id;

			HttpLoader http_loader = new HttpLoader();
			http_loader.Startup();
			http_loader.AddRequest(
				"scene_change_member",
				Common.GetWebServerURL("web/expedition/exe_change_member.php"),
				set_query,
				HttpRequest2.SIMPLE_MODE.NONE,
				true
			);
			http_loader.StartRequest();

			while (http_loader.IsCmpAll() == false)
			{
				yield return 0;
			}

			//メンバー登録
			Dictionary<string, System.Object> result_data = http_loader.GetResponceData("scene_change_member");

			// 上位データ設定
			_expeditionUserData.UpdateMember(_expeditionMemberList);

			Common.Log2("@@@@@fnc_Sucess_change_member call_back!!");
		}

		// Set on both paths, so an unchanged member list ends the scene without a request.
		_data_update_flg = true;
	}

    /// <summary>
    /// Returns the filled slots' man ids in slot order, dropping values of 0 or less. Example: [5,
    /// -1, 9] gives [5, 9].
    /// </summary>
    public static List<int> getUseExpeditionMemberData(GameLib.ExpeditionData.ExditionUserData expeditionData) {
        List<int> rlst = new List<int>();
        for (int n = 0; n < expeditionData._memberList.Count; n++)
        {
            int man_id = expeditionData._memberList[n];
            if(0 < expeditionData._memberList[n]) {
                rlst.Add(man_id);
            }
        }
        return rlst;
    }

	// 端末の現在時刻と遠征終了時刻から状態を判定
	private static int GetExpeditionState(GameLib.ExpeditionData.ExditionUserData expeditionData)
	{
		// The server's end flag wins; otherwise a running expedition counts as finished once its
		// end time has passed on the device clock.
		int ret = EXPEDITION_SCENE_TYPE_MAIN;

		//遠征結果が出たフラグ。
		if (expeditionData._isEndNow)
		{
			return EXPEDITION_SCENE_TYPE_RESULT;
		}

		if (!expeditionData.IsNowExpedition())
		{
			//遠征が開始できるMODE(まだ始まる前)
			ret = EXPEDITION_SCENE_TYPE_MAIN;
		}
		else
		{
			var now = TimeManager.GetNowDateTime();
			if (expeditionData._endTime < now) {
				//終了時刻経過済み
				ret = EXPEDITION_SCENE_TYPE_RESULT;
			} else {
			 //送り出し中の遠征状態
				ret = EXPEDITION_SCENE_TYPE_NOW;
			}
		}

		return ret;
	}

    /// <summary>
    /// Sets the view from the expedition record and copies its member list for editing, then
    /// initialises the menu and common footer.
    /// </summary>
    private void fnc_setDBdata()
 	{

		_scene_type = GetExpeditionState(_expeditionUserData);

        // A new list, so slot edits do not reach _expeditionUserData until UpdateMember is called.
        _expeditionMemberList = new List<int>(_expeditionUserData._memberList);
        GameLib.GameMgr.GetInstance().InitStartMenu();
        GameLib.GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);
	}

	/// <summary>
	/// Builds the member grid, the character list and the selected-member panel for the main view.
	/// </summary>
	private void fnc_SetMainSceneData()
    {
		InitMemverView();
		fnc_view_list();
        fuc_view_selectChara();
    }


    /// <summary>
    /// Fills the in-progress view: the travel animation for the party size, the background, the
    /// timer and the member faces.
    /// </summary>
    private void fnc_SetNowSceneData()
    {
        string ssp_anme_name = "ensei_01";
        List<int> use_expedition_member_data = getUseExpeditionMemberData(_expeditionUserData);
		int chk_val = getExpeditionMemberLv(_expeditionUserData._expeditionLv, use_expedition_member_data.Count, _expeditionDataMList);
        Common.Log2("main anme");
        Common.Log2("get chk_val" + chk_val);
        // Party level 1 to 4 picks ensei_01 to ensei_04, and 5 or more picks ensei_05; a level of
        // 0 keeps the ensei_01 default.
        switch (chk_val)
        {
            case 0:
                break;

            case 1:
                ssp_anme_name = "ensei_01";
                break;

            case 2:
                ssp_anme_name = "ensei_02";
                break;

            case 3:
                ssp_anme_name = "ensei_03";
                break;

            case 4:
                ssp_anme_name = "ensei_04";
                break;

            case 5:
                ssp_anme_name = "ensei_05";
                break;

            case 6:
                ssp_anme_name = "ensei_05";
                break;

            case 7:
                ssp_anme_name = "ensei_05";
                break;

            default:
                ssp_anme_name = "ensei_05";
                break;
        }

		// The sprite is built once from the downloaded texture with a centred pivot; later calls
		// reuse it while it is set.
		GameObject img_obj = Common.GetFindGameObj(_ssp_bg_obj, "img");
		Sprite spr = img_obj.GetComponent<SpriteRenderer>().sprite;
		if (spr == null)
		{
			Dictionary<string, object> data = _ssp_bg_data;
			Texture2D tex = (data["img"]) as Texture2D;
			Rect rct = new Rect(0, 0, tex.width, tex.height);
			Sprite spr_new = Sprite.Create(tex, rct, new Vector2(0.5f, 0.5f));
			img_obj.GetComponent<SpriteRenderer>().sprite = spr_new;
		}

		_ssp_bg_obj.SetActive(true);

		// Reset to 0 here and not read anywhere else in this class.
		_chara_set_no = 0;

		// 更新時に再起動のないアニメなので起動呼び出し
		StartCoroutine(fnc_ExpeditionAnime(ssp_anme_name));


		// A one-second repeating timer is registered only if none named "ExpeditionTime" exists,
		// so re-entering this view does not add a second one.
		if (TimeCounter.IsTimer("ExpeditionTime") == false)
		{
			TimeCounter.StartTimer("ExpeditionTime", 1, UpdateExpeditionTime, true);
		}

		// 初期処理呼び出し
		UpdateExpeditionTime();

        //表示OBJ切り替え
        string icon_name = "Icon";
        string bg_name = "_dytext_name";
        // Every level group, from lv1 up to the last master entry's level, is hidden before one is
        // shown.
        int MaxLv = _expeditionDataMList[_expeditionDataMList.Count - 1]._expedition_lv;
        for (int tmp_member_no = 0; tmp_member_no < MaxLv; tmp_member_no++)
        {
            GameObject hide_staff_group_obj = Common.GetFindGameObj(_expedition_now_member_list_obj, "lv" + (tmp_member_no + 1));
            hide_staff_group_obj.SetActive(false);
        }

		// The face layout uses the rounding-up variant, so a party between two levels' member
		// counts uses the larger group. getExpeditionMemberFaceLv shows a worked example.
		chk_val = getExpeditionMemberFaceLv(_expeditionUserData._expeditionLv, use_expedition_member_data.Count, _expeditionDataMList);
        GameObject staff_group_obj = Common.GetFindGameObj(_expedition_now_member_list_obj, "lv" + chk_val);
        // Loops over every slot of the chosen group; slot 0 uses unsuffixed names ("Icon",
        // "_dytext_name") and slot n uses names like "Icon1".
        for (int tmp_person_no = 0; tmp_person_no < _expeditionDataMList[chk_val - 1]._member_num; tmp_person_no++)
        {
            string set_no = string.Empty;
            if (0 < tmp_person_no)
            {
                set_no = tmp_person_no.ToString();
            }

            GameObject icon_obj = Common.GetFindGameObj(staff_group_obj, icon_name + set_no);
            GameObject bg_obj = Common.GetFindGameObj(staff_group_obj, bg_name + set_no);
            icon_obj.SetActive(false);
            bg_obj.SetActive(false);

            // Slots beyond the actual member count stay hidden.
            if (tmp_person_no < use_expedition_member_data.Count)
            {
                StdChara.CharaDataEx chara_data = _copyCharaDataDict[use_expedition_member_data[tmp_person_no]];

                ObjectIcon icon = icon_obj.GetComponent<ObjectIcon>();
                icon.SetIcon(chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH, true);
                icon.SetInjury(false);
                icon.SetRarity(chara_data._rarity, chara_data._rank);
                TextUnit bg_obj_text = bg_obj.GetComponent<TextUnit>();
                bg_obj_text.SetText(chara_data._name, 0);
                icon_obj.SetActive(true);
                bg_obj.SetActive(true);
            }
        }
        staff_group_obj.SetActive(true);

        _debug_next_btn_obj.SetActive(false);
    }

	/// <summary>
	/// Plays the travel animation; ensei_06 and ensei_07 play once and restart themselves, other
	/// names are started once with loop type 0.
	/// </summary>
	private IEnumerator fnc_ExpeditionAnime( string a_anme_name )
	{
        Common.Log2( "set_cor anime" + a_anme_name );

		if( a_anme_name == "ensei_06" || a_anme_name == "ensei_07" ) {
			fnc_PlaySSPAnime( EXPEDITION_ACTION_SSP_NAME, a_anme_name, 1, 1 );

			// 再生終了まで待機
			while( _ssp.AnimationCheckPlay() ){
				// The replay stops as soon as the view leaves NOW, so it cannot keep playing over
				// another view.
				if( _scene_type != EXPEDITION_SCENE_TYPE_NOW ){
					_ssp.AnimationStop();
					yield break;
				}
				yield return null;
			}

			// 一応
			if ( _isSceneEnd == false ) {
				// Restarts itself after each play unless the scene is ending, which keeps the
				// animation going.
				StartCoroutine( fnc_ExpeditionAnime( a_anme_name ) ) ;
			}
		} else {
			fnc_PlaySSPAnime( EXPEDITION_ACTION_SSP_NAME, a_anme_name, 0, 1 );
		}
	}

    /// <summary>
    /// Fills the result title and experience text, builds the member gauges and rewards, and wires
    /// the button back to member selection.
    /// </summary>
    private void fnc_SetResultSceneData()
    {
        GameObject exp_title_obj = Common.GetFindGameObj(_expedition_result, "result_title");
        Common.SetFindTextVal(exp_title_obj, "_dytext_expeditionLv", _expeditionUserData._expeditionLv.ToString());

        // The experience label uses _reward_exp from the master entry at index Lv-1.
        int chk_expedition = _expeditionUserData._expeditionLv - 1;
        string chara_exp_text = "獲得経験値(+ " + _expeditionDataMList[chk_expedition]._reward_exp.ToString() + " exp)";
        Common.SetFindTextVal(_expedition_result_chara_obj, "_dytext_exp", chara_exp_text);

        setResultMemberView();

        ButtonAction button_action = _move_member_select_btn_obj.GetComponent<ButtonAction>();
        // The button skips any gauges still running, then rebuilds the main view from the current
        // user data.
        button_action.SetActionFunction(
            () =>
            {
                //アニメーション終了
                SetResultAnmEnd();

                _scene_type = EXPEDITION_SCENE_TYPE_MAIN;

                StartCoroutine(StartMainCoroutine());
            }
        );
    }

    /// <summary>
    /// Switches from result to main: reloads the record into view state, runs the main setup and
    /// then shows the main view.
    /// </summary>
    private IEnumerator StartMainCoroutine()
    {
        GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);
        _expedition_result.SetActive(false);
        fnc_setDBdata();

        // Waits for the nested coroutine to finish, so SetSceneExpeditionMain runs only after the
        // BEFORE assets are loaded.
        yield return StartCoroutine( ExpedtionBeforeSetupCoroutine() );
        SetSceneExpeditionMain();
        GameLib.GameMgr.GetInstance().EndIndicatorPanel();
    }

	/// <summary>
	/// Wires the remove and start buttons and creates the eleven member slot objects in a grid
	/// three wide.
	/// </summary>
	private void InitMemverView()
	{
		// 消すボタンアクション
		ButtonAction button_action = _member_remove_btn_obj.GetComponent<ButtonAction>();
		// Remove empties the selected slot, then redraws the grid, the character list and the
		// selection panel.
		button_action.SetActionFunction(
			() =>
			{
				RemoveMember();
				fnc_view_member();
				fnc_view_list();
				fuc_view_selectChara();
			}
		);

		// テキスト設定
        Common.SetFindTextVal(_expedition_start_btn_obj, "_dytext_field_param", "遠征Lv." + _expeditionUserData._expeditionLv.ToString());

		// 遠征開始ボタンアクション
		ButtonAction start_button_action = _expedition_start_btn_obj.GetComponent<ButtonAction>();
		// Start plays the opening animation and sound and opens the indicator; fnc_playSE(0) then
		// sets _chk_anime_flg so UpdateAfter sends the request when the animation ends.
		start_button_action.SetActionFunction(
			() =>
			{
				// 開始演出用処理呼び出し
				fnc_PlaySSPAnime(EXPEDITION_SSP_NAME, "obretia1406_ensei_kaishi01", 1 );
				StartCoroutine(fnc_playSE(0));
				GameLib.GameMgr.GetInstance().StartIndicatorPanel(0);

			}
		);

		// スタッフ作成
		float ofs_x = 0.0f;
		float ofs_y = 0.0f;
		int squarePosition = 0;
		for (int i = 0; i < EXPEDITION_STAFF_MAX; i++)
		{
			GameObject node = GameObject.Instantiate(_expedition_member_node);
			node.transform.parent = _expedition_member_list_obj.transform;

			ExpeditionSetMemberControl data_set = node.GetComponent<ExpeditionSetMemberControl>();
			data_set.setMemberObjNo(i);

			if (0 < i)
			{
				// Column is i % 3; each time the column returns to 0 the row index grows. Example:
				// i = 4 is row 1, column 1, giving (-1.21 + 1.19, 1.889 - 0.945) = (-0.02, 0.944,
				// 0).
				int ser = (i % 3);
				if (ser == 0)
				{
					squarePosition++;
					ofs_x = 0f;
					ofs_y = ADD_BASE_POS_Y * squarePosition;
				}

				ofs_x = ADD_BASE_POS_X * ser;
			}

			float _ap_x = START_POS_X + ofs_x;
			float _ap_y = START_POS_Y + ofs_y;
			float _ap_z = START_POS_Z;
			node.transform.localPosition = new Vector3(_ap_x, _ap_y, _ap_z);
			node.SetActive(true);

			_staff_obj.Add(node);
		}

		fnc_view_member();
	}

    /// <summary>
    /// Refreshes the slot grid and shows the start button only while at least one slot holds a
    /// character.
    /// </summary>
    private void fnc_view_member()
    {
        setMemberObjectData();

        bool start_desition_flg = false;
        for (int chk_no = 0; chk_no < _expeditionMemberList.Count; ++chk_no)
        {
            if (0 < _expeditionMemberList[chk_no])
            {
                start_desition_flg = true;
            }
        }

        _expedition_start_btn_obj.SetActive(false);
        if (start_desition_flg)
        {
            _expedition_start_btn_obj.SetActive(true);
        }
    }

    /// <summary>
    /// Plays the start (type 0) or end (type 1) sound; after one frame, type 0 sets _chk_anime_flg
    /// for UpdateAfter.
    /// </summary>
    private IEnumerator fnc_playSE(int a_type)
    {
        int se_cnt = 0;
        int se_limit_cnt = 0;

		string use_se_name = string.Empty;
		if( a_type == 0 ){
			use_se_name = "se_0110";
		} else {
		    use_se_name = "se_0111";
		}
		AudioManager.PlaySe( use_se_name );

        // With se_limit_cnt at 0 the do-while yields once, so the flag is set one frame after the
        // sound starts.
        do
        {
            se_cnt = se_cnt + 1;
            yield return null;
        } while (se_cnt < se_limit_cnt);

        if( a_type == 0 )
        {
            _chk_anime_flg = true;
        }
    }

	private void fnc_view_list()
	{
		// スタッフリスト更新
		fnc_updateStaffList();
	}

	/// <summary>
	/// Shows the detail panel for the character in the selected slot, or the empty-selection title
	/// when that slot has no character.
	/// </summary>
	private void fuc_view_selectChara()
	{
		GameObject select_player_window = Common.GetFindGameObj(_expedition_main, "selected_player");
		GameObject none_select_window = Common.GetFindGameObj(_expedition_main, "title(何も選択されていないorタブが切り替えられた時に表示)");
		select_player_window.SetActive(false);
		none_select_window.SetActive(false);

		// 選択スタッフ表示
		ExpeditionSetMemberControl member_data = _staff_obj[_scelectMenberNumber].GetComponent<ExpeditionSetMemberControl>();
		// The id is read from the slot object, which setMemberObjectData fills, so it is -1 for
		// locked slots as well as empty ones.
		int man_id = member_data.getCharaManId();
		if (0 < man_id)
		{
            select_player_window.SetActive(true);
			ExpeditionCharaDetail detail = select_player_window.GetComponent<ExpeditionCharaDetail>();
			StdChara.CharaDataEx chara_data = _copyCharaDataDict[man_id];
			detail.SetCharaDetail(this, chara_data._chara_id, chara_data._affiliation_position, true);
		}
		else
		{
			// 未選択
			none_select_window.SetActive(true);
		}
	}

    /// <summary>
    /// Writes the remaining time, end time minus the device's current time, in whole seconds, as a
    /// string from Common.GetTimeLeftStr; nothing is written when no expedition is running.
    /// </summary>
    public void UpdateExpeditionTime()
    {
        if (_expeditionUserData.IsNowExpedition())
        {
            var now = TimeManager.GetNowDateTime();
            var result = _expeditionUserData._endTime - now;
            string time_text = Common.GetTimeLeftStr((int)result.TotalSeconds);
            Common.SetFindTextVal(_expedition_now_timer_obj, "_dytext_expedition_time", time_text);
        }
    }

    /// <summary>
    /// Puts the character picked from the list into the selected slot, replacing any previous one,
    /// and redraws all three views.
    /// </summary>
    public void ChangeMemberData( int a_chara_man_id )
    {
        Common.Log2("ChangeMemberData");
        Common.Log2("chara_man_id:" + a_chara_man_id);

        int select_member_no = _scelectMenberNumber;
        Common.Log2("@@@@select_no:" + select_member_no);

        // 前に入っていた人戻す
        int before_chara_man_id = _expeditionMemberList[select_member_no];
        if (0 < before_chara_man_id)
        {
            StdChara.CharaDataEx before_set_chra_data = _copyCharaDataDict[before_chara_man_id];
        }

        // リストから選択したID
        StdChara.CharaDataEx set_chra_data = _copyCharaDataDict[a_chara_man_id];
        // _isDispCharaListUpdate is set next because the list content depends on the member list
        // through IsOutChara when narrow-down is on.
        _expeditionMemberList[select_member_no] = set_chra_data._man_id;

        _isDispCharaListUpdate = true;
        fnc_view_member(); // 名簿表示
        fnc_view_list(); // スタッフ右リスト
        fuc_view_selectChara(); // 選択スタッフ表示
    }

    /// <summary>
    /// Empties the selected slot by writing -1; an already empty slot is left as it is and the list
    /// is not marked for rebuild.
    /// </summary>
    public void RemoveMember()
    {
        Common.Log2("RemoveMember");
        int select_member_no = _scelectMenberNumber;
        Common.Log2("@@@@select_no:" + select_member_no);

        // 前に入っていた人戻す
        int before_chara_man_id = _expeditionMemberList[select_member_no];

        if (0 < before_chara_man_id)
        {
            StdChara.CharaDataEx before_set_chra_data = _copyCharaDataDict[before_chara_man_id];
            _expeditionMemberList[select_member_no] = -1;
            _isDispCharaListUpdate = true;
        }
    }

	/// <summary>
	/// Builds the sort dialog, copies every character into _copyCharaDataDict and produces the
	/// first sorted list, newest first with no filter.
	/// </summary>
	public void ListSortParamInit()
	{
		// ソート初期化
		GameObject obj = GameObject.Instantiate(Resources.Load("Prefabs/Confirm/DialogSort")) as GameObject;
		_confirm_sort = obj.GetComponent<ConfirmSort>();

		// Copies are used so list, grid and detail views all read the same instances, separate
		// from the GameMgr table.
		_copyCharaDataDict = new Dictionary<int, StdChara.CharaDataEx>();

		// データをコピー
		Dictionary<int, StdChara.CharaDataEx> chara_data_dict = GameLib.GameMgr.GetInstance().GetCharaDataArray();
		foreach (var kv in chara_data_dict)
		{
			StdChara.CharaDataEx chara_data = new StdChara.CharaDataEx();
			Common.CopyMembery<StdChara.CharaDataEx>(chara_data, kv.Value);
			_copyCharaDataDict.Add(chara_data._man_id, chara_data);
		}

		// ソート用意
		Common.Log2("sort set");
		// The dialog is given the copy dictionary and reports new orders through SortCallback.
		_confirm_sort.Init( 
		    ConfirmSort.TYPE.MANAGE, 
			StdChara.SORT.GET_TIME_DESC, 
			StdChara.FILTER.ALL, 
		    new ConfirmSort.DelegateFuncSort(SortCallback), 
		    _copyCharaDataDict );

        // ソートボタン
        _button_sort.SetDecisionState(ButtonAction.State.NONE);
        _button_sort.SetActionFunction(
            () =>
            {
                _confirm_sort.On();
            }
        );

		// 初期解析
		StdChara.SORT sort = StdChara.SORT.GET_TIME_DESC;
		StdChara.FILTER filter = StdChara.FILTER.ALL;
		// The first ExeSortList call always builds a list, because _sort starts as NONE and
		// differs from GET_TIME_DESC.
		int[] sorted_id = StdChara.SortCharaData(sort, filter, _copyCharaDataDict);
		_sortedCharaList = ExeSortList(sort, filter, sorted_id);
		// The label reads _sort, which ExeSortList has just updated.
		_text_sort.SetText(StdChara.SORT_NAME[_sort]);

	}

	/// <summary>
	/// Sort dialog result: updates the sorted list and label and rebuilds the scroll list.
	/// </summary>
	public void SortCallback(StdChara.SORT a_sort, StdChara.FILTER a_filter, int[] a_sort_resut)
	{
		// ソートかかってたら更新
		_sortedCharaList = ExeSortList(a_sort, a_filter, a_sort_resut);
		_text_sort.SetText(StdChara.SORT_NAME[_sort]);
		fnc_createStaffList();
	}

	/// <summary>
	/// Turns an array of man ids into the matching character copies, in array order.
	/// </summary>
	private List<StdChara.CharaDataEx> ExeSortList(StdChara.SORT a_sort, StdChara.FILTER a_filter, int[] a_sort_resut)
	{
		// When sort and filter are unchanged, the current sorted list is returned and
		// a_sort_resut is ignored.
		if (_sort == a_sort && _filter == a_filter)
		{
			return _sortedCharaList;
		}
		// Saved so the next call with the same settings can return the cached list.
		_sort = a_sort;
		_filter = a_filter;	//v1.6.0

		List<StdChara.CharaDataEx> list_chara_data = new List<StdChara.CharaDataEx>();
		for (int i = 0; i < a_sort_resut.Length; i++)
		{
			StdChara.CharaDataEx chara_data = _copyCharaDataDict[a_sort_resut[i]];
			list_chara_data.Add(chara_data);
		}

		return list_chara_data;
	}

	/// <summary>
	/// Opens the status window for a character, looking it up again by _man_id in the copies, and
	/// closes the reward popup.
	/// </summary>
	public void ShowCharaDetailWindow(StdChara.CharaDataEx chara_data)
	{
		StdChara.CharaDataEx comp_chara_data = _copyCharaDataDict[chara_data._man_id];
		_charaDetailWindow.SetActive(true);
        Team.CharaDetailWindow detailWindow = _charaDetailWindow.GetComponent<Team.CharaDetailWindow>();
        // The detail window's static asset key is set to the BEFORE group before it opens.
        Team.CharaDetailWindow.asset_key = ASSET_CTRL_KEY_BEFORE;
        detailWindow.OpenDetailWindow(this, comp_chara_data, Team.CharaDetailWindow.DETAIL_TYPE.STATUS, -1, null, false);

        _confirm_reward.Off();
    }

    /// <summary>
    /// Redraws every member slot: unlock-level badge, open or locked board, character icon,
    /// selection cursor and tap handler.
    /// </summary>
    public void setMemberObjectData()
    {
		// v3.1.0 配置設定を_expeditionDataMList 取得データに従って設定

		//Lv解禁オブジェクトON/OFF
		int MaxLv = 0;
        // StartFieldLv ends up as the level at which this slot opens, from getMemberOpenLvData.
        int StartFieldLv = 1;
        List<int> member_data = getMemberOpenLvData(_expeditionDataMList);

        for (int tmp_member_no = 0; tmp_member_no < _staff_obj.Count; ++tmp_member_no)
        {
            //解放leval数表す数字にセット
            GameObject use_field_no_obj = Common.GetFindGameObj(_staff_obj[tmp_member_no], "btn_paneled_empty");
            GameObject chara_icon_obj = Common.GetFindGameObj(_staff_obj[tmp_member_no], "Icon");
            GameObject remove_obj = Common.GetFindGameObj(_staff_obj[tmp_member_no], "Close");
            GameObject board_cursor_obj = Common.GetFindGameObj(_staff_obj[tmp_member_no], "Cursor_c76");

            //▼解放Lvの表示
            if (0 < member_data.Count && MaxLv < member_data.Count)
            {
                // The badge is drawn from two sprites, named "10" and "0", each given the unlock
                // level with position 1 and 0.
                StartFieldLv = member_data[tmp_member_no];
                GameObject hideLvObj = Common.GetFindGameObj(remove_obj, "Lv");
                GameObject lv_text_1 = Common.GetFindGameObj(hideLvObj, "10");
                GameObject lv_text_2 = Common.GetFindGameObj(hideLvObj, "0");

                //▼テキスト変更
                SpriteRenderer lv_renderer_1 = lv_text_1.GetComponent<SpriteRenderer>();
                SpriteRenderer lv_renderer_2 = lv_text_2.GetComponent<SpriteRenderer>();

                ManageImgLvControl tmp_chara_num_control_1 = lv_renderer_1.gameObject.GetComponent<ManageImgLvControl>();
                lv_renderer_1.sprite = tmp_chara_num_control_1.getNumSprite(StartFieldLv, 1);

                tmp_chara_num_control_1 = lv_renderer_2.gameObject.GetComponent<ManageImgLvControl>();
                lv_renderer_2.sprite = tmp_chara_num_control_1.getNumSprite(StartFieldLv, 0);
            }

            bool _img_open_board_flg = false;
            bool _img_chara_flg = false;
            bool _img_close_flg = false;
            bool tmp_select_flg = false;

            // A slot is open when its index is below the current level's _member_num; other slots
            // show the locked panel.
            if (tmp_member_no < _expeditionDataMList[_expeditionUserData._expeditionLv - 1]._member_num)
            {
                _img_open_board_flg = true;
            }
            else
            {
                _img_close_flg = true;
            }

            int chara_rarity = 0;
            int chara_rank = 0;

            ExpeditionSetMemberControl tmp_set_data = _staff_obj[tmp_member_no].GetComponent<ExpeditionSetMemberControl>();
            BoxCollider2D tmp_coll = _staff_obj[tmp_member_no].GetComponent<BoxCollider2D>();
            // The collider and button are added only if missing, so repeated redraws do not add
            // more handlers.
            if (tmp_coll == null)
            {
                _staff_obj[tmp_member_no].AddComponent(typeof(BoxCollider2D));
            }

            ButtonAction tmp_target = _staff_obj[tmp_member_no].GetComponent<ButtonAction>();
            // The handler captures this slot's control component, moves the cursor to that slot
            // and redraws.
            if (tmp_target == null)
            {
                _staff_obj[tmp_member_no].AddComponent(typeof(ButtonAction));
                tmp_target = _staff_obj[tmp_member_no].GetComponent<ButtonAction>();
                tmp_target.SetActionFunction(
                    () =>
                    {
                        // 選択ボタンアクション
                        _scelectMenberNumber = tmp_set_data.getMemberObjNo();
                        setMemberObjectData();
                        fuc_view_selectChara();
                    }
                );
				tmp_target.SetPlaySe( "se_0008" );
			}

			// Locked slots are forced to -1 and their button is made invalid, whatever the member
			// list holds for them.
			if (tmp_member_no < _expeditionMemberList.Count && _img_open_board_flg == true)
			{
				tmp_set_data.setCharaManId(_expeditionMemberList[tmp_member_no]);
				tmp_target._invalid_flg = false;
			}
			else
			{
				tmp_set_data.setCharaManId(-1);
				tmp_target._invalid_flg = true;
			}

			// A filled slot shows the character icon instead of the empty board or the locked
			// panel.
			if (0 < tmp_set_data.getCharaManId())
			{
				StdChara.CharaDataEx data = _copyCharaDataDict[tmp_set_data.getCharaManId()];
				chara_rarity = data._rarity;
				chara_rank = data._rank;
                ObjectIcon chara_icon = chara_icon_obj.GetComponent<ObjectIcon>();
                chara_icon.SetIcon(data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.TOUCH, true);
                chara_icon.SetInjury(false);
                chara_icon.SetRarity(chara_rarity, chara_rank);
                chara_icon.SetBackActive(true);
				chara_icon.SetBackActive(false);
				_img_chara_flg = true;
                _img_open_board_flg = false;
				_img_close_flg = false;
			}

			if (_scelectMenberNumber == tmp_member_no)
			{
				tmp_select_flg = true;
			}


			// Each of the four parts is shown or hidden from the flags worked out above.
			use_field_no_obj.SetActive(_img_open_board_flg);
			chara_icon_obj.SetActive(_img_chara_flg);
			remove_obj.SetActive(_img_close_flg);
			board_cursor_obj.SetActive(tmp_select_flg);

			_staff_obj[tmp_member_no].SetActive(true);
		}
	}

    /// <summary>
    /// Fills the result member icons and builds one gauge animation per member, then starts the
    /// gauge loop and the reward view.
    /// </summary>
    public void setResultMemberView()
    {
        List<GameObject> use_result_obj_list = new List<GameObject>();

        // obj list取得
        List<int> use_expedition_member_data = getUseExpeditionMemberData(_expeditionUserData);
        // All eleven result slots are hidden first; only the first N, for N actual members, are
        // shown again.
        for (int tmp_person_no = 0; tmp_person_no < EXPEDITION_STAFF_MAX; tmp_person_no++)
        {
            string set_name = EXPEDITION_RESULT_ICON_OBJ_BASE_NAME + (tmp_person_no + 1).ToString();
            GameObject staff_group_obj = Common.GetFindGameObj(_expedition_result_chara_obj, set_name);
            GameObject icon_obj = Common.GetFindGameObj(staff_group_obj, "animation_root");
            use_result_obj_list.Add(icon_obj);
            use_result_obj_list[tmp_person_no].SetActive(false);
        }

        // _resultAnimationList初期化
        _resultAnimationList = new List<ResultAnimationInfo>();

        // Member i goes into result slot i in slot order, since getUseExpeditionMemberData keeps
        // that order.
        for (int tmp_person_no = 0; tmp_person_no < use_expedition_member_data.Count; tmp_person_no++)
        {
            StdChara.CharaDataEx chara_data = _copyCharaDataDict[use_expedition_member_data[tmp_person_no]];

            // アイコン
            GameObject set_icon_obj = Common.GetFindGameObj(use_result_obj_list[tmp_person_no], "Icon");
            ObjectIcon set_icon = set_icon_obj.GetComponent<ObjectIcon>();
            set_icon.SetIcon(chara_data, ObjectIcon.SIZE.SIZE_120, ObjectIcon.FRAME.TOUCH, true);
            set_icon.SetRarity(chara_data._rarity, chara_data._rank);

			// アイコン押下で詳細表示
			{

                    // Each icon gets its control, collider and button once; tapping it opens the
                    // detail window for the stored man id.
                    ExpeditionSetMemberControl set_tmp_ctl = set_icon_obj.GetComponent<ExpeditionSetMemberControl>();
                    if (set_tmp_ctl == null)
                    {
                        set_icon_obj.AddComponent(typeof(ExpeditionSetMemberControl));
                        set_tmp_ctl = set_icon_obj.GetComponent<ExpeditionSetMemberControl>();
                        set_tmp_ctl.setCharaManId(chara_data._man_id);
                    }

					BoxCollider2D tmp_coll = set_icon_obj.GetComponent<BoxCollider2D>();
					if (tmp_coll == null)
					{
						set_icon_obj.AddComponent(typeof(BoxCollider2D));
					}

					ButtonAction tmp_target = set_icon_obj.GetComponent<ButtonAction>();
					if (tmp_target == null)
					{
						set_icon_obj.AddComponent(typeof(ButtonAction));
						tmp_target = set_icon_obj.GetComponent<ButtonAction>();
						tmp_target.SetActionFunction(
							() =>
							{
                                if (set_tmp_ctl != null)
                                {
                                    StdChara.CharaDataEx comp_chara_data = new StdChara.CharaDataEx();
                                    comp_chara_data = _copyCharaDataDict[set_tmp_ctl.getCharaManId()];     // 変更を受けない元データ
                                    // 詳細ウィンドウ開く
                                    ShowCharaDetailWindow(comp_chara_data);
                                }

                            }
						);
						tmp_target.SetPlaySe( "se_0008" );
					}
			}

            // The gauge is built from the current copy; its old level and experience come from
            // that copy's _back_param.
            int main_chara_id = use_expedition_member_data[tmp_person_no];
            StdChara.CharaDataEx prev_chara_data = _prevAllChara[main_chara_id];
            ResultAnimationInfo tmp_anm_info = new ResultAnimationInfo(use_result_obj_list[tmp_person_no], chara_data, prev_chara_data);
            _resultAnimationList.Add(tmp_anm_info);

            use_result_obj_list[tmp_person_no].SetActive(true);
        }

		// The gauges start waiting; each begins moving only when ResultAnmCallback reaches it.
		_callbackCnt = 0;
		StartCoroutine(fnc_gageExp2( _resultAnimationList));
		setResultRewardItemView();
	}

	/// <summary>
	/// Each call starts the next member's gauge in list order; calls past the end only raise the
	/// counter.
	/// </summary>
	internal void ResultAnmCallback()
	{
		if (_callbackCnt < _resultAnimationList.Count) { 
			_resultAnimationList [_callbackCnt].SetBarAnimationStart();
		}

		_callbackCnt++;

	}

	/// <summary>
	/// Jumps every unfinished gauge to its final level and experience, then stops the looping gauge
	/// sound.
	/// </summary>
	internal void SetResultAnmEnd() {
		for (int i = 0; i < _resultAnimationList.Count; ++ i) {

			//終了済みのアニメは無視
			if (_resultAnimationList [i].UpdateBarAnm ()) {
				// UpdateBarAnm returns true for gauges that have already finished, so they are
				// skipped.
				continue;
			}

			//ここにきて有効なアニメは終了させる
			_resultAnimationList [i].SetAnmEnd ();

		}

		//遷移前にSE停止
		AudioManager.StopSe( "se_0080" );


	}

	/// <summary>
	/// Per-frame driver for all gauges; it ends when every gauge reports finished and manages the
	/// gauge and level-up sounds.
	/// </summary>
	IEnumerator fnc_gageExp2(List<ResultAnimationInfo> resultAnimationList)
	{
		//最初のアニメ開始は外部から。
		//終了条件は全アニメの終了。

		bool isAllEnd = true;
		// Gauges of members already at max level finish in their constructor; if all have, nothing
		// runs.
		for (int i = 0; i < resultAnimationList.Count; i++) {
			if( !resultAnimationList[i].IsAnimationEnd ){
				isAllEnd = false;
			}
		}

		//アニメ完了したらこれ以上不要なのでコルーチン抜ける。
		if (isAllEnd) {
			Common.Log2("result animation already end");
			yield break;
		}

		//再生中true
		bool isSe0080Play = false;

		// Each pass advances every gauge by one frame and collects whether any bar moved or
		// levelled up this frame.
		while (!isAllEnd) {
			isAllEnd = true;
			bool isBarAnm = false;
			bool isLvUp = false;

			for (int i = 0; i < resultAnimationList.Count; i++) {

                if (!resultAnimationList[i].UpdateBarAnm())
                {
                    isAllEnd = false;
                }

                if (resultAnimationList[i].IsAnimationNowBar)
                {
					isBarAnm = true;
				}

				if (resultAnimationList[i].IsAnimationNowLvUp)
				{
					isLvUp = true;
				}
			}

			//バーアニメ中はSE再生してSE停止しない(ループさせる)
			if (isBarAnm && !isSe0080Play) {
				// The gauge sound is started once, looped, on the first frame any bar moves, and
				// stopped after the loop.
				AudioManager.PlaySe( "se_0080", "se_group", true);
				isSe0080Play = true;
			}

			//Lvアップ時はSE再生(再生中なら重ねない)
			if (isLvUp && !AudioManager.IsPlaySe("se_0067")) {
				// The level-up sound is not layered over itself while it is still playing.
				AudioManager.PlaySe ("se_0067");
			}

			yield return null;
		}

		//完了してたら再生停止
		if (isSe0080Play) {
			AudioManager.StopSe ("se_0080");
		}

		Common.Log2("result animation end");
	}

    /// <summary>
    /// Shows up to five reward item icons with their counts for the current level's rewards, or
    /// hides the reward area when there are none.
    /// </summary>
    public void setResultRewardItemView()
    {
        List<GameObject> use_result_item_obj_list = new List<GameObject>();

        // Keys run from 0 upward in reward order, which lets the loops below index it by counter.
        Dictionary<int, GameLib.ObjectData> reward_data = getExpeditionRewardDetailData(_expeditionUserData._expeditionLv, _expeditionDataMList);

        if (0 < reward_data.Count)
        {
            GameObject animation_obj = Common.GetFindGameObj(_expedition_result_item_obj, "animation_root");
            animation_obj.SetActive(true);

            for (int reward_cnt = 0; reward_cnt < EXPEDITION_REWAED_MAX; reward_cnt++)
            {
                string set_name = EXPEDITION_RESULT_ICON_OBJ_BASE_NAME + (reward_cnt + 1).ToString();
                GameObject staff_group_obj = Common.GetFindGameObj(_expedition_result_item_obj, set_name);
                GameObject icon_obj = Common.GetFindGameObj(staff_group_obj, "item");
                use_result_item_obj_list.Add(icon_obj);

                Common.Log2("@@@@set_obj_name:" + set_name);
                use_result_item_obj_list[reward_cnt].SetActive(false);
            }

            for (int reward_cnt = 0; reward_cnt < reward_data.Count; reward_cnt++)
            {
                GameObject item_icon_obj = Common.GetFindGameObj(use_result_item_obj_list[reward_cnt], "Icon");
                ObjectIcon icon = item_icon_obj.GetComponent<ObjectIcon>();
                icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_120, reward_data[reward_cnt]._item_data._item_id, 0, 0, ObjectIcon.FRAME.TOUCH);

                GameObject icon_num_obj = Common.GetFindGameObj_formPath(use_result_item_obj_list[reward_cnt], "number");
                NumericObj icon_num = icon_num_obj.GetComponent<NumericObj>();

                if (icon_num != null)
                {
                    // The "by" object is moved to the position of the digit object for the
                    // number's length. Example: 120 has three characters, so GetNumObjcet(3)
                    // supplies the position.
                    int set_num = int.Parse(reward_data[reward_cnt]._num.ToString());
                    icon_num.SetNum(set_num);
                    GameObject icon_num_first_obj = icon_num.GetNumObjcet(set_num.ToString().ToCharArray().Length);
                    if (icon_num_first_obj != null)
                    {
                        GameObject set_icon_num = Common.GetFindGameObj(icon_num_obj, "by");
                        set_icon_num.transform.localPosition = icon_num_first_obj.transform.localPosition;
                    }
                }

				//v3.6.0
				ButtonAction button_action = use_result_item_obj_list[reward_cnt].GetComponent<ButtonAction>();
				if (button_action != null)
				{
					button_action.SetDecisionState(ButtonAction.State.NONE);
					// The reward is stored on the button, and the handler reads it back and opens
					// the reward popup with it.
					button_action.SetUserParamObj(reward_data[reward_cnt]);
					button_action.SetActionFunction2(
						delegate (ButtonAction a_self)
						{
							//リクエスト来たObject を開く
							GameLib.ObjectData item_data = (GameLib.ObjectData)a_self.GetUserParamObj();
							{
								_confirm_reward.Open(item_data);
							}
						}
					);
				}

				use_result_item_obj_list[reward_cnt].SetActive(true);
            }
        }
        else
        {
            GameObject animation_obj = Common.GetFindGameObj(_expedition_result_item_obj, "animation_root");
            animation_obj.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces any current SSP animation with a new one from a_ssp_name and starts it; when
    /// a_play_type is above 0 it also puts member faces and uniforms onto the animation.
    /// </summary>
    private void fnc_PlaySSPAnime(string a_ssp_name, string a_ssp_play_name, int a_loop_type, int a_play_type = 0)
    {
        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

		// The previous unit and its view object are torn down first, so only one SSP animation
		// exists at a time.
		if (_ssp != null)
		{
			_ssp.AnimationStop();
			_ssp.Delete();
		}

		if (_ssp_view_obj != null)
		{
			Destroy( _ssp_view_obj );
		}

        _ssp_obj = Singleton<GameLib.GameAssetMgr>.GetInstance().Load2_ssp<GameObject>(a_ssp_name, a_ssp_play_name);
		_ssp_view_obj = SSPUnit.CreateSSPViewObj( _ssp_camera_obj );
        _ssp = new SSPUnit();
        _ssp.LoadFile_fromResourceObj(_ssp_obj, false, _ssp_view_obj );
		// Fixed placement and a 0.01 scale for the loaded animation.
		_ssp._obj.transform.position = new Vector3( 0.0f, 0.3f, 0 );
		_ssp._obj_ssp.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );

        List<int> use_expedition_member_data = getUseExpeditionMemberData(_expeditionUserData);

        // リストシャッフル
        for (int chk_no = 0; chk_no < use_expedition_member_data.Count; ++chk_no)
        {
            // swap
            int tmp_man_id = use_expedition_member_data[chk_no];
            // Each position is swapped with a random position, so which members fill the first
            // five texture slots changes between plays.
            int swap_ser_no = UnityEngine.Random.Range(0, use_expedition_member_data.Count);
            use_expedition_member_data[chk_no] = use_expedition_member_data[swap_ser_no];
            use_expedition_member_data[swap_ser_no] = tmp_man_id;
        }

        if (0 < a_play_type)
        {
            int set_chara_data_no = getExpeditionMemberLv(_expeditionUserData._expeditionLv, use_expedition_member_data.Count, _expeditionDataMList);
			// The value used below is the shuffled member count.
			set_chara_data_no = use_expedition_member_data.Count;
			for (int chk_no = 0; chk_no < use_expedition_member_data.Count; ++chk_no)
            {

                StdChara.CharaDataEx chara_data = _copyCharaDataDict[use_expedition_member_data[chk_no]];
                int chara_id = chara_data._chara_id;

                // キャラ情報
                Texture2D face_tex = Singleton<GameLib.GameAssetMgr>.GetInstance().Load2_chara_league_face<Texture2D>(chara_id, "sd_face_00");

                // キャラ固有のユニフォームを読み込む
                CharaDataM charDataM = game_mgr.GetCharaDataM(chara_data._chara_id);
                string uniformId = charDataM.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);
                GameLib.GameAssetMgr asMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
                Texture2D uniform_tex_00 = asMgr.Load2_chara_uniform3<Texture2D>(uniformId, "uniform_00");
                Texture2D uniform_tex_01 = asMgr.Load2_chara_uniform3<Texture2D>(uniformId, "uniform_01");

                // Only the first five shuffled members get textures, under two-digit slot names:
                // "player_00_00" up to "player_04_00", with matching "player_uf_" uniform names.
                if (chk_no < 5)
                {
					string use_chk_no = chk_no.ToString();
					if (chk_no < 10) {
						use_chk_no = "0" + chk_no.ToString();
					}

					_ssp.SetTexture( "player_" + use_chk_no + "_00", face_tex );
					_ssp.SetTexture( "player_uf_" + use_chk_no + "_00", uniform_tex_00 );
					_ssp.SetTexture( "player_uf_" + use_chk_no + "_01", uniform_tex_01 );
                }
            }

            if (set_chara_data_no == 5 && use_expedition_member_data.Count == 4)
            {
                Texture2D face_tex = Singleton<GameLib.GameAssetMgr>.GetInstance().Load2_chara_league_face<Texture2D>(_use_npc_chara_id, "sd_face_00");
                _ssp.SetTexture( "player_04_00", face_tex );
            }
        }


        // Z is moved to -1 before the animation starts.
        _ssp.SetPos_Z(-1.0f);
        _ssp.AnimationPlay( 0, a_loop_type, -1, 0 );
    }

	// ソートしたリストからスタッフリストに入れる人とそうでない人を分ける
	private void ChangeStaffListByDeck(bool isNarrowDown)
	{
		// Stores the narrow-down choice and rebuilds the scroll list from the sorted list.
		_isNarrowDown = isNarrowDown;
		fnc_createStaffList();
	}

	/// <summary>
	/// Returns only characters IsOutChara accepts while narrow-down is on; otherwise returns the
	/// same list instance it was given.
	/// </summary>
	private List<StdChara.CharaDataEx> GetListCharaList( List<StdChara.CharaDataEx> argList )
	{
		List<StdChara.CharaDataEx> retList = null;
		if (_isNarrowDown) {
			retList = new List<StdChara.CharaDataEx> () ;
			for (int i = 0; i < argList.Count; i++) {
				if (IsOutChara (argList[i]) == false) {
					retList.Add (argList [i]);
				}
			}
		} else {
			retList = argList;
		}
		return retList;
	}

    /// <summary>
    /// True when the man id appears in any slot of the list being edited, so characters placed but
    /// not yet sent count too.
    /// </summary>
    public bool IsExpeditionMember(StdChara.CharaDataEx chara_data)
    {
        if (_expeditionMemberList.Contains(chara_data._man_id))
        {
            return true;
        }
        return false;
    }

	// デッキに組み込めない一覧フラグ
	public bool IsOutChara(StdChara.CharaDataEx chara_data)
	{
        // Rejects characters in a deck, those with CLUBHOUSE, STADIUM or COMPANY affiliation,
        // those already placed, and those whose level is at or above their maximum.
        if (GameLib.GameMgr.GetInstance().IsInDeck(chara_data._man_id))
        {
            return true;
        }

        if (chara_data._affiliation == (int)StdChara.AFFILIATION.CLUBHOUSE)
        {
            return true;
        }

        if (chara_data._affiliation == (int)StdChara.AFFILIATION.STADIUM)
        {
            return true;
        }

        if (chara_data._affiliation == (int)StdChara.AFFILIATION.COMPANY) //v1.6.0
        {
            return true;
        }

        if (IsExpeditionMember(chara_data))
        {
            return true;
        }

        //Lv最大
        if (chara_data._lv >= chara_data._max_lv)
        {
            return true;
        }

		return false;
	}

	/// <summary>
	/// Destroys every row under the scroll list and resets its object, renderer and count state.
	/// </summary>
	private void fnc_deleteStaffList()
	{
		ScrollControlList scroll_ctrl = _expedition_chara_list_obj.GetComponent<ScrollControlList>();
		Common.DeleteChildAll(_expedition_chara_list_obj);
		scroll_ctrl.ClearObjectList();
		scroll_ctrl.ClearRendererList();
		scroll_ctrl.SetNum(0);
		Common.Log2("リストリセット");
	}

	/// <summary>
	/// Forces a full rebuild of the scroll list from the sorted list.
	/// </summary>
	private void fnc_createStaffList()
	{
		Debug.Log( "fnc_createStaffList" );
		ScrollControlList scroll_ctrl = _expedition_chara_list_obj.GetComponent<ScrollControlList>();

		_isDispCharaListUpdate = true;
		scroll_ctrl.SetNum(0);
		fnc_updateStaffList();
	}

	/// <summary>
	/// Rebuilds the scroll list's item list only when marked dirty, then refreshes the visible rows
	/// either way.
	/// </summary>
	private void fnc_updateStaffList()
	{
		ScrollControlList scroll_ctrl = _expedition_chara_list_obj.GetComponent<ScrollControlList>();
		if (_isDispCharaListUpdate)
		{
			// スタッフリスト作り直し
			List<object> base_object_list = new List<object>();
			_dispCharaDataList = new List<StdChara.CharaDataEx>();

			// With narrow-down on, rejected characters are dropped and the sorted order of the
			// rest is kept.
			if (_isNarrowDown)
			{
				for (int chk_no = 0; chk_no < _sortedCharaList.Count; ++chk_no)
				{
					StdChara.CharaDataEx tmpStaffData = _sortedCharaList[chk_no];
					if ( !IsOutChara(tmpStaffData))
					{
						base_object_list.Add(tmpStaffData);
						_dispCharaDataList.Add(tmpStaffData);
					}
				}
			}
			else
			{
				for (int chk_no = 0; chk_no < _sortedCharaList.Count; ++chk_no)
				{
					base_object_list.Add(_sortedCharaList[chk_no]);
					_dispCharaDataList.Add(_sortedCharaList[chk_no]);
				}
			}
			// _dispCharaDataList holds the same characters as the scroll items, in the same order.
			scroll_ctrl.SetBaseObjectList(base_object_list);
			scroll_ctrl.UpdatePos();
			_isDispCharaListUpdate = false;
		}

		scroll_ctrl.UpdateBaseObject();
		Common.Log2("リスト更新");
	}

	//----------------- setup コルーチン----------------

	private IEnumerator ExpedtionBeforeSetupCoroutine()
	{
		//前データ解放
		GameLib.GameAssetMgr gaMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
		// Releases the NOW and RESULT groups, loads the list icons and waits for them and the
		// BEFORE group.
		gaMgr.ReleaseAsset(ASSET_CTRL_KEY_NOW);
		gaMgr.ReleaseAsset(ASSET_CTRL_KEY_RESULT);

		// スタッフリスト用素材読み込み
		GameLib.GameMgr.GetInstance().StartLoad_CharaIcon();

		// フィルタ用データを事前計算
		Dictionary<int, StdChara.CharaDataEx> charaDict = GameLib.GameMgr.GetInstance().GetCharaDataArray();
		// The filter data is precomputed on GameMgr's character table, which the copies were taken
		// from.
		foreach (var charaData in charaDict.Values)
		{
			charaData.PrecomputeFilter();
		}

		// 本体素材読み込み完了待ち
		while (GameLib.GameMgr.GetInstance().IsLoading_CharaIcon())
		{
			yield return 0;
		}

		while (Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_BEFORE) == false)
		{
			yield return 0;
		}

		// Clearing this lets IsStartSceneOK_Step2 pass, or ends StartMainCoroutine's wait for it.
		_isNowLoading = false;
	}

	private IEnumerator ExpedtionNowSetupCoroutine()
	{

 		//前データ解放
		GameLib.GameAssetMgr gaMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
        // Releases the BEFORE and RESULT groups and queues every member's icon, league and uniform
        // assets under the NOW key.
        gaMgr.ReleaseAsset(ASSET_CTRL_KEY_BEFORE);
        gaMgr.ReleaseAsset(ASSET_CTRL_KEY_RESULT);

		// スタッフ読み込み
		List<int> member_list = getUseExpeditionMemberData(_expeditionUserData);

        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
        for (int n = 0; n < member_list.Count; n++)
        {
			{
				StdChara.CharaDataEx chara_data = _copyCharaDataDict[member_list[n]];
				int chara_id = chara_data._chara_id;

				// fnc_PlaySSPAnime later loads each member's league face and uniforms
				// synchronously, so they are queued here first.
				gaMgr.StartLoadAsset_CharaIcon(this,chara_id, chara_data._pose, chara_data._costume, ASSET_CTRL_KEY_NOW);

				gaMgr.StartLoadAsset_CharaLeague(this, chara_id, ASSET_CTRL_KEY_NOW);
				CharaDataM charDataM = game_mgr.GetCharaDataM(chara_data._chara_id);
				string uniformId = charDataM.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);
				GameLib.GameAssetMgr asMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
				asMgr.StartLoadAsset_CharaUniform3(this, uniformId, ASSET_CTRL_KEY_NOW);
                Debug.Log("ExpedtionNowSetupCoroutine:" + chara_id);
			}
        }

		//NPC読み込み
		gaMgr.StartLoadAsset_CharaLeague(this, _use_npc_chara_id, ASSET_CTRL_KEY_NOW);

		// 背景読み込み
		string ssp_bg_path = GetEnseiBackBG(_expeditionUserData._expeditionLv, member_list.Count, _expeditionDataMList);
		// The background file is chosen from the party level and fetched from the data server; the
		// path shows how.
		string set_url = Common.GetDataServerURL(ssp_bg_path, "cmn/");

		_ssp_bg_data = new Dictionary<string, object>();
		Singleton<DataLoaderMgr>.GetInstance().requestLoad((int)DataLoaderMgr.DataType.IMG,
			set_url, _ssp_bg_data, onEndLoadImg);

		// Waits for onEndLoadImg to mark the load done, then one more frame before waiting on the
		// NOW asset group.
		while (!_ssp_bg_data.ContainsKey("isLoadEnd"))
		{
			yield return 0;
		}
		yield return 0;

		while (Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_NOW) == false)
		{
			yield return 0;
		}

		// StartExpedition and IsStartSceneOK_Step2 both wait on this flag.
		_isNowLoading = false;
	}

	private IEnumerator ExpedtionResultSetupCoroutine()
	{
        //前データ解放
        GameLib.GameAssetMgr gaMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
        // Releases the BEFORE and NOW groups and queues every reward item's icon under the RESULT
        // key.
        gaMgr.ReleaseAsset(ASSET_CTRL_KEY_BEFORE);
        gaMgr.ReleaseAsset(ASSET_CTRL_KEY_NOW);

        // アイテム読み込み
        Dictionary<int, GameLib.ObjectData> tmp_reward_data = getExpeditionRewardDetailData(_expeditionUserData._expeditionLv, _expeditionDataMList);
        for (int reward_cnt = 0; reward_cnt < tmp_reward_data.Count; reward_cnt++)
        {
            gaMgr.StartLoadAsset_Item(this, tmp_reward_data[reward_cnt]._item_data._item_id, ASSET_CTRL_KEY_RESULT);
        }

        while (Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_RESULT) == false)
        {
            yield return 0;
        }

        // The local end flag is cleared only after the item assets have loaded.
        _isNowLoading = false;

        //一端切る
        _expeditionUserData.ClearExpeditonEndFlag();

    }

    /// <summary>
    /// Shows the main view with the footer and builds the character list before the member grid and
    /// detail panel.
    /// </summary>
    private void SetSceneExpeditionMain()
    {
        _expedition_main.SetActive(true);
        _expedition_now.SetActive(false);
        _expedition_result.SetActive(false);

		// フッター表示
	    GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(true);

		// スタッフリスト作成
		fnc_createStaffList();

		// The scroll list is built first; fnc_SetMainSceneData's fnc_view_list then only refreshes
		// it.
		fnc_SetMainSceneData();

    }

    /// <summary>
    /// Shows the in-progress view with the footer and fills its data.
    /// </summary>
    private void SetSceneExpeditionNow()
    {
        _expedition_main.SetActive(false);
        _expedition_now.SetActive(true);
        _expedition_result.SetActive(false);

        // フッター表示
        GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(true);

        // テキスト表示
        fnc_SetNowSceneData();
    }

    /// <summary>
    /// Shows the result panel without the footer, starts the end animation and sound, and hides the
    /// result parts until UpdateAfter reveals them.
    /// </summary>
    private void SetSceneExpeditionResult()
    {
        _expedition_main.SetActive(false);
        _expedition_now.SetActive(false);
        _expedition_result.SetActive(true);

        // フッター無し
        GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(false);

        // アニメ開始
        _chk_anime_flg = true;
        // _chk_anime_flg is set before the call so UpdateAfter waits for this animation to stop.
        fnc_PlaySSPAnime( EXPEDITION_SSP_NAME, "obretia1406_ensei_syuryoh01", 1, 0);
        StartCoroutine(fnc_playSE(1));

        GameObject darkObj = Common.GetFindGameObj(_expedition_result, "alpha_dark");
        GameObject resultTitle = Common.GetFindGameObj(_expedition_result, "result_title");
        GameObject resultExp = Common.GetFindGameObj(_expedition_result, "EXP");
        GameObject resultHead = Common.GetFindGameObj(_expedition_result, "btn_expedition");
        GameObject resultItem = Common.GetFindGameObj(_expedition_result, "Item");

        darkObj.SetActive(false);
        resultTitle.SetActive(false);
        resultExp.SetActive(false);
        resultHead.SetActive(false);
        resultItem.SetActive(false);
    }

    /// <summary>
    /// Reveals the result parts once the end animation has stopped, then fills them.
    /// </summary>
    private void SetSceneExpeditionResult2()
    {
        GameObject darkObj = Common.GetFindGameObj(_expedition_result, "alpha_dark");
        GameObject resultTitle = Common.GetFindGameObj(_expedition_result, "result_title");
        GameObject resultExp = Common.GetFindGameObj(_expedition_result, "EXP");
        GameObject resultHead = Common.GetFindGameObj(_expedition_result, "btn_expedition");
        GameObject resultItem = Common.GetFindGameObj(_expedition_result, "Item");

        Common.Log2("@@@@@chk result_view on!!");
        darkObj.SetActive(true);
        resultTitle.SetActive(true);
        resultExp.SetActive(true);
        resultHead.SetActive(true);
        resultItem.SetActive(true);

        fnc_SetResultSceneData();
	}


	//----------------- static メソッド------------------

	private static int getExpeditionMemberFaceLv(int expeditionLv, int memberNum ,List<ExpeditionDataM> masterDataList)
	{
		// Walks the master table from the last entry backwards and returns the level whose member
		// count matches memberNum. A count between two entries goes to the higher entry's level.
		int retLv = 0;
		int maxIdx = masterDataList.Count - 1;

		// Example with member counts 3, 5, 7 at levels 1, 2, 3: a party of 4 fails the checks at
		// entries 2 and 1, then falls between entries 0 and 1 and returns level 2. A party of 1 or
		// of 8 matches nothing and returns 0.
		for (int idx = maxIdx; 0 <= idx; idx--)
		{
			if (idx == maxIdx) //配列の最後
			{
				if (memberNum == masterDataList[idx]._member_num)
				{
					retLv = masterDataList[idx]._expedition_lv;
					break;
				}
			}
			else  //それ以外
			{
				if (masterDataList[idx]._member_num < memberNum && memberNum <= masterDataList[idx + 1]._member_num)
				{
					retLv = masterDataList[idx + 1]._expedition_lv;
					break;
				}
				else if (memberNum == masterDataList[idx]._member_num)
				{
					retLv = masterDataList[idx]._expedition_lv;
					break;
				}
			}
		}

		//送り出しMAXを超えないよう補正
		if (expeditionLv < retLv)
		{
			// The result is capped at the player's expedition level.
			retLv = expeditionLv;
		}

		return retLv;
	}

	/// <summary>
	/// Same walk as getExpeditionMemberFaceLv, except a count between two entries goes to the lower
	/// entry's level. With counts 3, 5, 7 at levels 1, 2, 3, a party of 4 returns 1.
	/// </summary>
	private static int getExpeditionMemberLv(int expeditionLv, int memberNum ,List<ExpeditionDataM> masterDataList)
	{
		int retLv = 0;
		int maxIdx = masterDataList.Count - 1;

		for (int idx = maxIdx; 0 <= idx; idx--)
		{
			if (idx == maxIdx) //配列の最後
			{
				if (memberNum == masterDataList[idx]._member_num)
				{
					retLv = masterDataList[idx]._expedition_lv;
					break;
				}
			}
			else  //それ以外
			{
				if (masterDataList[idx]._member_num < memberNum && memberNum <= masterDataList[idx + 1]._member_num)
				{
					retLv = masterDataList[idx]._expedition_lv;
					break;
				}
				else if (memberNum == masterDataList[idx]._member_num)
				{
					retLv = masterDataList[idx]._expedition_lv;
					break;
				}
			}
		}

		//送り出しMAXを超えないよう補正
		if (expeditionLv < retLv)
		{
			retLv = expeditionLv;
		}

		return retLv;
	}

	/// <summary>
	/// Chooses the in-progress background file from the party level and widens the random choice as
	/// the level rises.
	/// </summary>
	private static string GetEnseiBackBG(int expeditionLv, int memberNum, List<ExpeditionDataM> masterDataList)
	{

        //v1.6.0 レベルから決める。
		 // 背景設定
        int ssp_bg_no = 0;
	 
		int chk_val = getExpeditionMemberLv(expeditionLv, memberNum, masterDataList);
        switch (chk_val)
        {
            case 0:
                //有り得ないコードだが、最低を決めておく
                break;
                    
            case 1:
                ssp_bg_no = 0;
                break;

            case 2:
                ssp_bg_no = 0;
                break;

            case 3:
                ssp_bg_no = 0;
                break;

            case 4:
                // Levels 0 to 3 always use "001". Level 4 picks from the first two files, 5 from
                // three, 6 from four, and 7 or above from all five; the upper bound of the integer
                // Random.Range is excluded.
                ssp_bg_no = UnityEngine.Random.Range(0, 2);
                break;

            case 5:
                ssp_bg_no = UnityEngine.Random.Range(0, 3);
                break;

            case 6:
                ssp_bg_no = UnityEngine.Random.Range(0, 4);
                break;

            case 7:
                ssp_bg_no = UnityEngine.Random.Range(0, 5);
                break;

            default:
                ssp_bg_no = UnityEngine.Random.Range(0, 5);
                break;
        }

		string[] ssp_bg_list = { "001", "002", "003", "004", "005" };

		// Example: index 2 gives "expedition_background/003.png".
		string ssp_bg_path = "expedition_background/" + ssp_bg_list[ssp_bg_no] + ".png";

		return ssp_bg_path;
	}

	/// <summary>
	/// Turns the level's reward text into item data keyed 0, 1, 2 and so on.
	/// </summary>
	private static Dictionary<int, GameLib.ObjectData> getExpeditionRewardDetailData(int expeditionLv, List<ExpeditionDataM> masterDataList)
	{
		Dictionary<int, GameLib.ObjectData>  retResult = new Dictionary<int, GameLib.ObjectData>();

		List<string> getRewardList = new List<string>();

		getRewardList = getExpeditionRewardData(expeditionLv, masterDataList);

		for (int idx = 0; idx < getRewardList.Count; idx++)
		{
			// Each entry has at least three comma-separated integers; the first three are parsed
			// and passed to GetObjectData2.
			List<string> itemData = Common.SplitText(getRewardList[idx], ",");

			GameLib.ObjectData item = GameLib.GameMgr.GetInstance().GetObjectData2(
				int.Parse(itemData[0].ToString()),
				int.Parse(itemData[1].ToString()),
				int.Parse(itemData[2].ToString()), -1, 10000L, false
			);

			retResult.Add(idx, item);
		}

		return retResult;
	}

	/// <summary>
	/// Splits the reward text of the master entry at index expeditionLv-1 on "|"; a null reward
	/// text gives an empty list.
	/// </summary>
	public static List<string> getExpeditionRewardData(int expeditionLv, List<ExpeditionDataM> masterDataList)
	{
		List<string> retResult = new List<string>();

		//送りだしMASTERデータ
		// 遠征レベルに対して報酬データを取得
		int select_exception_lv_no = expeditionLv - 1;

		if (masterDataList[select_exception_lv_no]._reward_item != null)
		{
			string get_reward_array_text = masterDataList[select_exception_lv_no]._reward_item;
			retResult = Common.SplitText(get_reward_array_text, "|");
		}

		return retResult;
	}

	/// <summary>
	/// For each of the eleven slots, finds the first master entry whose member count exceeds the
	/// slot index and takes its level as the slot's unlock level.
	/// </summary>
	private static List<int> getMemberOpenLvData(List<ExpeditionDataM> masterDataList)
	{
		// Declared outside the loop, so a slot that no entry covers keeps the previous slot's
		// level. Example: counts 3, 5 at levels 1, 2 give 1 for slots 0–2, and 2 for slots 3–4 and
		// every slot after.
		int open_lv = 1;
		List<int> retResult = new List<int>();

		for (int tmp_member_no = 0; tmp_member_no < EXPEDITION_STAFF_MAX; ++tmp_member_no)
		{
			for (int idx = 0; idx < masterDataList.Count; idx++)
			{
				if (tmp_member_no < masterDataList[idx]._member_num)
				{
					open_lv = masterDataList[idx]._expedition_lv;
					break;
				}
			}

			retResult.Add(open_lv);
		}

		return retResult;
	}

	/// <summary>
	/// One member's experience gauge on the result view: it animates from the pre-expedition level
	/// and experience to the current ones, one level range at a time.
	/// </summary>
	private class ResultAnimationInfo
	{
		private readonly GameObject _charaObj;
		private readonly StdChara.CharaDataEx _charaData;
		private readonly StdChara.CharaDataEx _prevChara;

		private readonly GameObject _expObj;           // 選手の経験値のオブジェクト
		private readonly GameObject _lvUpObj;          // Lvupオブジェクト
		private readonly GameObject _lvMaxObj;         // Lv最大表示オブジェクト
		private readonly GameObject _barObj;           // ゲージオブジェクト
		private readonly TextUnit _lvText;             // レベルのテキストボックス
		private readonly SpriteUtil.BarSpriteRenderer _barSprite;  // ゲージのスプライト

		/// <summary>
		/// _isBarAnimationStart is set from outside through SetBarAnimationStart; _isAnimationEnd
		/// stops further updates.
		/// </summary>
		private bool _isBarAnimationStart;             // ゲージアニメ着火フラグ
		private bool _isAnimationEnd;                  // ゲージアニメ完了フラグ

		private bool _isAnimationNowLvUp;              // 現フレームでLvアップ中か
		private bool _isAnimationNowBar;               // 現フレームでゲージ増加中か

		/// <summary>
		/// Frames counted after the start signal; the bar starts moving only after 30 of them.
		/// </summary>
		private int _barAnmStartCnt;    // アニメ開始までの待機フレーム数

		private int _nowLv;             // 現Lv
		private int _nowExp;            // 現Exp

		private int _oldLv;             // 旧Lv
		private int _oldExp;            // 旧Exp

		/// <summary>
		/// _barMinExp and _barMaxExp bound the level shown; _barNowExp is compared against them
		/// directly.
		/// </summary>
		private int _barAnimeLv;        // ゲージアニメーション中Lv
		private int _barNowExp;         // ゲージアニメーション中Exp
		private int _barMinExp;         // アニメーション中Lv下限値
		private int _barMaxExp;         // アニメーション中Lv上限値

		private int _maxLv;


		/// <summary>
		/// Finds the gauge objects and sets the bar to the old level and experience, or shows MAX
		/// at once if the old level is already the maximum.
		/// </summary>
		public ResultAnimationInfo(GameObject a_chara_obj, StdChara.CharaDataEx a_chara_data, StdChara.CharaDataEx a_prevChara)
		{
			_charaObj = a_chara_obj;
			_charaData = a_chara_data;
			_prevChara = a_prevChara;

			//あらかじめ GameObject 取っておく
			_expObj = Common.GetFindGameObj(a_chara_obj, "phase4_exp");
			_lvUpObj = Common.GetFindGameObj(a_chara_obj, "Lvup");

			_barObj = Common.GetFindGameObj(_expObj, "bar");
			_barSprite = _barObj.GetComponent<SpriteUtil.BarSpriteRenderer>();

			GameObject lvTextObj = Common.GetFindGameObj(_expObj, "_dytext_lv");
			_lvText = lvTextObj.GetComponent<TextUnit>();

			_lvMaxObj = Common.GetFindGameObj(_expObj, "_dytext_lvMAX");

			//コンポーネント取得が終わったら
			_expObj.SetActive(true);
			_lvUpObj.SetActive(false);

			_isBarAnimationStart = false;  // ゲージアニメ着火フラグ
			_isAnimationEnd = false; // ゲージアニメ完了フラグ

			//遠征結果反映後の値と、遠征前の値(_back_param)
			_maxLv = a_chara_data._max_lv;
			_nowLv = a_chara_data._lv;
			_nowExp = a_chara_data._exp;

			// The old values come from _back_param on the current data, not from a_prevChara.
			_oldLv = a_chara_data._back_param._lv;
			_oldExp = a_chara_data._back_param._exp;

			//最大Lv以外の時、ゲージ表示する用の値を算出してセット
			if (_oldLv < _maxLv )
			{
				// The bar starts at the old experience within the old level's range.
				_barAnimeLv = _oldLv;
				_barNowExp = _oldExp;
				SetBarAnimationParam(_barAnimeLv, _barNowExp);
				_lvText.SetText( "Lv." + _barAnimeLv.ToString() );
				_barSprite.SetParam( _barNowExp, _barMaxExp, _barMinExp, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL );
				_barSprite.UpdateSprite();

				_isAnimationEnd = false;
				_lvText.gameObject.SetActive(true);
				_barObj.SetActive(true);
				_lvMaxObj.SetActive(false);
			}
			else
			{
				//最大Lv　ならアニメなしで終了扱い
				_barAnimeLv = _maxLv;
				// A member already at max level counts as finished from the start, so fnc_gageExp2
				// does not wait for it.
				_isAnimationEnd = true;
				_lvText.gameObject.SetActive(false);
				_barObj.SetActive(false);
				_lvMaxObj.SetActive(true);
			}
		}

		public bool IsAnimationEnd
		{
			get { return _isAnimationEnd; }
		}

		public bool IsAnimationNowLvUp
		{
			get { return _isAnimationNowLvUp; }
		}

		public bool IsAnimationNowBar
		{
			get { return _isAnimationNowBar; }
		}

		/// <summary>
		/// ゲージアニメーションフレーム
		/// </summary>
		/// <returns></returns>
		public bool UpdateBarAnm()
		{
			//初期化
			_isAnimationNowLvUp = false;

			// Advances the gauge by one frame and returns whether it has finished; the per-frame
			// flags are reset first so they describe this frame only.
			_isAnimationNowBar = false;

			//アニメ終了してたら即終了
			if (_isAnimationEnd)
			{
				return true;
			}

			//開始前
			if (!_isBarAnimationStart)
			{
				// Until the start signal arrives the gauge reports unfinished, which keeps
				// fnc_gageExp2 running.
				return false;
			}

			//開始前のウエイト
			if (_barAnmStartCnt < 30)
			{
				_barAnmStartCnt++;
				return false;
			}

			//ここからゲージアニメ
			_isAnimationNowBar = true;

			// Lv アップ
			if (_barNowExp >= _barMaxExp)
			{
				// Reaching the range's top moves to the next level, and the new range starts at
				// the old top. Example: a 100–300 range becomes 300 up to the next level's bound.
				_isAnimationNowLvUp = true;

				_barAnimeLv++;

				//次の範囲に更新。
				SetBarAnimationParam(_barAnimeLv, _barMaxExp);

				//Lv アップアニメ
				_lvUpObj.SetActive(false);
				// Switching the level-up object off and on again restarts its display for every
				// new level.
				_lvUpObj.SetActive(true);

				_lvText.SetText("Lv." + _barAnimeLv.ToString());

				// Reaching the maximum level ends the gauge with the MAX display and an empty bar.
				if (_barAnimeLv >= _maxLv)
				{
					//最大LvになったらMAX表示
					_isAnimationEnd = true;
					_lvText.gameObject.SetActive(false);
					_barObj.SetActive(false);
					_lvMaxObj.SetActive(true);

					_barSprite.SetParam(0, 100, 0, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL);
					_barSprite.UpdateSprite();
				}
				else
				{
					//最大Lv 前の場合の処理
					_barSprite.SetParam(_barNowExp, _barMaxExp, _barMinExp, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL);
					_barSprite.UpdateSprite();
				}
			}
			else
			{
				//バーアニメーション(端数は切り捨て)
				_barNowExp += (_barMaxExp - _barMinExp) / 20;
				// Each frame adds a twentieth of the range, rounded down, and stops at the final
				// experience. Example: range 100–300 steps 10, so 150 reaches a final 230 in eight
				// frames and ends; a final above 300 goes on to a level-up on the next frame.
				if (_barNowExp >= _nowExp)
				{
					_barNowExp = _nowExp;

					//Lvアップが必要であれば、上のifで処理されるので、そうでなければアニメ終了
					if (_barNowExp < _barMaxExp)
					{
						// The gauge ends only when the final experience lies inside the current
						// range; otherwise the next frame levels up.
						_isAnimationEnd = true;

					}
				}

				_barSprite.SetParam(_barNowExp, _barMaxExp, _barMinExp, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL);
				_barSprite.UpdateSprite();
			}

			return _isAnimationEnd;

		}

		/// <summary>
		/// Sets the bar range from StdChara.GetNextExpBase for the level below and the level
		/// itself, and sets the current value.
		/// </summary>
		private void SetBarAnimationParam(int animationLv, int animationExp)
		{
			//現Lvの下限経験値
			_barMinExp = StdChara.GetNextExpBase(animationLv - 1, _maxLv);

			//次Lv に至るまでの必要経験値
			_barMaxExp = StdChara.GetNextExpBase(animationLv, _maxLv);

			//現在値をセット
			_barNowExp = animationExp;

		}

		/// <summary>
		/// Lets the gauge begin its 30-frame wait and then its animation.
		/// </summary>
		public void SetBarAnimationStart()
		{
			_isBarAnimationStart = true;
		}

		/// <summary>
		/// アニメ更新処理を中断して、強制的にアニメ完了状態にする
		/// </summary>
		public void SetAnmEnd(){

			//アニメ完了済みなら不要
			if (IsAnimationEnd)
			{
				// A finished gauge is left as it is.
				return;
			}

			_isAnimationEnd = true;

			//レベル範囲をセットして、強制的に最終アニメ状態に
			_barAnimeLv = _nowLv;
			// Jumps straight to the final level's range and the final experience, skipping the
			// steps in between.
			SetBarAnimationParam(_nowLv, _nowExp);

			// A final level at the maximum shows MAX; otherwise the final level and a bar at the
			// final experience are shown, with the level-up object hidden.
			if (_barAnimeLv >= _maxLv)
			{
				//最大LvになったらMAX表示
				_lvText.gameObject.SetActive(false);
				_barObj.SetActive(false);
				_lvMaxObj.SetActive(true);

				_barSprite.SetParam(0, 100, 0, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL);
				_barSprite.UpdateSprite();
			}
			else
			{
				_lvText.SetText("Lv." + _barAnimeLv.ToString());
				_lvUpObj.SetActive(false);

				//最大Lv 前の場合の処理
				_barSprite.SetParam(_barNowExp, _barMaxExp, _barMinExp, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL);
				_barSprite.UpdateSprite();
			}
		}

	}
}

}
