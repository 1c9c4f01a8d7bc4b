/*
 * Builds the board list screen. InitScene starts GetDataCoroutine, which reads the local master
 * table and drops rows whose draw-list end time has passed. The coroutine then merges the server's
 * header and user rows into one nested dictionary, keyed by character id and then by board number.
 * IsStartSceneOK waits for the coroutine's _loaded flag and for the menu to finish initialising.
 * The Step2 methods load the background and navi lines, and StartScene_Step2 then calls ParamInit,
 * which fills the character and event scroll lists from the dictionary. Sort and filter are
 * static, and the sort dialog reapplies them through SortCharaList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ValsaTiaList {

public class ValsaTiaListManager : CommonManager {

/// <summary>
/// Tag for the icon and background loads started here, so IsStartSceneOK_Step2 can wait on them and
/// DestoryScene can release them as one group.
/// </summary>
private	const	string	ASSET_KEY = "ValsaTiaListManager";

// マスタデータ関連 //
private	const	string	VVB_MASTER_DATA		= "db/vvboard_data_m.dat";		// 課題設定データ

/// <summary>
/// Only one request is sent, and its response is read back under the key "get".
/// </summary>
private HttpLoader _http_loader = new HttpLoader();
// ****************************************************************
// statics

public enum SORT {
	RELEASE_ASC = 0,            // 解放数昇順
	RELEASE_DESC = 1,           // 解放数降順
	NEW_ASC = 2,                // 新着発生順
	NEW_DESC = 3,               // 新着発生降順
}

public enum FILTER {
	ALL = 0,
	UN_RELEASE = 1,             // 未解放のみ
};

// ****************************************************************
// variables

[SerializeField]
private	ScrollControl	_scroll;

[SerializeField]
private	ScrollControlList	_list_chara;		// キャラボードリスト

[SerializeField]
private	ScrollControlList	_list_event;		// イベントボードリスト

[SerializeField]
private	TabControl	_tab_control;				// タブ切り替え

[SerializeField]
private	TabCheck	_tab_check_chara;			// キャラボードチェック

[SerializeField]
private	TabCheck	_tab_check_event;			// イベントボードチェック

// ビビッドポイント
[SerializeField]
private	TextUnit		_text_vivid_point;

// ナビキャラ
[SerializeField]
private	NaviChara		_navi_chara;

[SerializeField]
private	GameObject		_obj_base_window;


/// <summary>
/// Set from the server's event_board_tab flag. InitScrollList also sets it when the event list has
/// any rows, and it decides whether the tab control is shown.
/// </summary>
private bool _event_board_tab = false;


/// <summary>
/// Gathers the master, header and user data for one board, and any of the three may still be null.
/// An _add_id of -1 means no order has been assigned yet.
/// </summary>
private class CreateListUnitData {
    public ValsaTia.VVBMasterData _master_data;
    public VVBoardHeaderData _header_data;
    public VVBoardUserData _user_data;
    public int _add_id = -1;
}

/// <summary>
/// Keyed by character id and then by board number. Entries are created by master rows, and by
/// server rows only when that character id is already present from the master data.
/// </summary>
private Dictionary<int, Dictionary<int, CreateListUnitData>> _create_list_unit_data_all_dic = new Dictionary<int, Dictionary<int, CreateListUnitData>>();

/// <summary>
/// Being static, the choices outlive this manager, so reopening the screen keeps the last sort.
/// _filter starts at its default value, FILTER.ALL.
/// </summary>
private static SORT _sort = SORT.NEW_ASC;
private static FILTER _filter;

// ****************************************************************
// functions

// STD　初期化
public void ParamInit() {
	// Relies on the dictionary already being filled: StartScene_Step2 only runs after
	// IsStartSceneOK has seen _loaded.
	InitScrollList();



	// ナビキャラ
	_navi_chara.SetSerifForList(NaviChara.PLACE_ID.VALSATIA_LIST);
	_navi_chara.UpdateComment();

	// ビビッドポイント表示
	int vvv_point	= UserData.GetVvvPt();
	_text_vivid_point.SetText(vvv_point.ToString());

	// Selects the first tab and sets both tab check counts to 0.
	_tab_control.SetTab(0);
	_tab_check_chara.SetNum(0);
	_tab_check_event.SetNum(0);
}

bool _loaded = false;
IEnumerator GetDataCoroutine() {
	// One counter for all three merge loops, so the arrival order is: master file order first,
	// then boards first seen in the header rows, then boards first seen in the user rows. NEW_ASC
	// and NEW_DESC sort on this order.
	int add_id = 0;

	// マスタデータロード
	{
		int			error_id		= 0;
		DateTime chk_date_time = TimeManager.GetNowDateTime();
		// Each value in the loaded dictionary is itself a dictionary holding one master row.
		Dictionary<string, object> data  = ObretiaFile.LoadLocalDBFile_toDicionary(Common.GetLocalInstallFilePath(VVB_MASTER_DATA), Common.ENCRYPT_KEY, out error_id);
		foreach (string tmp_key in data.Keys) {
			Dictionary<string, object>  dt			= (Dictionary<string, object>)data[tmp_key];
            ValsaTia.VVBMasterData     one_data	= new ValsaTia.VVBMasterData( dt );
            // Rows whose end time is already past are skipped. For example, an end time one minute
            // ago compares as less than now and is dropped, while an end time equal to now is
            // kept.
            if ((one_data._endDrawListTime).CompareTo(chk_date_time) < 0) continue;

            // Creates the inner dictionary and the board entry the first time a character or board
            // number appears.
            if (!_create_list_unit_data_all_dic.ContainsKey(one_data._charaId)) {
                _create_list_unit_data_all_dic.Add(one_data._charaId, new Dictionary<int, CreateListUnitData>());
                _create_list_unit_data_all_dic[one_data._charaId].Add(one_data._boardNumber, new CreateListUnitData());
            }
            else {
                if (!_create_list_unit_data_all_dic[one_data._charaId].ContainsKey(one_data._boardNumber)) {
                    _create_list_unit_data_all_dic[one_data._charaId].Add(one_data._boardNumber, new CreateListUnitData());
                }
            }

            // Only the first sighting sets the order. A second master row for the same board
            // replaces _master_data but keeps the original _add_id.
            if (_create_list_unit_data_all_dic[one_data._charaId][one_data._boardNumber]._add_id == -1) {
                _create_list_unit_data_all_dic[one_data._charaId][one_data._boardNumber]._add_id = add_id;
                add_id++;
            }

            _create_list_unit_data_all_dic[one_data._charaId][one_data._boardNumber]._master_data = one_data;
        }
    }
    // Waits one frame between the local file load and the network request.
    yield return null;

    GameLib.GameMgr.GetInstance().RequestMenuResponse();

    _http_loader.Startup();
    // リクエストを飛ばす
    {
        string url = Common.GetWebServerURL("web/valsatia/get_board_list.php");
        Dictionary<string, object> sendData = new Dictionary<string, object>();

        // The request sends no parameters.
        _http_loader.AddRequest("get", url, sendData, HttpRequest2.SIMPLE_MODE.NONE, true);
    }
    _http_loader.StartRequest();

    // 通信完了待ち
    while (!_http_loader.IsCmpAll()) {
        yield return null;
    }

    yield return null;

    // Menu setup starts only after the response arrives, and IsStartSceneOK checks
    // IsFinishInitMenu.
    GameLib.GameMgr.GetInstance().InitStartMenu();
    GameLib.GameMgr.GetInstance().InitFooterManager( MenuHiddenFooterManager.FooterType.Common);


    // ここでサーバーからボードの表示データを取得する
    var res_data = _http_loader.GetResponceData("get");
    if (res_data.ContainsKey("board_header_data")) {
        var board_list = (System.Collections.IDictionary)res_data["board_header_data"];
        foreach (System.Collections.DictionaryEntry elem in board_list) {
            var tmp_data = (Dictionary<string, object>)elem.Value;
            // Unlike the VVBoardHeaderData constructor, this casts with (int), so chara_id and
            // board_number must arrive boxed as ints.
            int chara_id = (int)tmp_data["chara_id"];
            int board_number = (int)tmp_data["board_number"];

            // Header rows for a character with no live master row are dropped. A new board number
            // for a known character is added anyway, with no master data, and InitScrollList later
            // skips it.
            if (!_create_list_unit_data_all_dic.ContainsKey(chara_id)) {
                continue;
            }

            if (!_create_list_unit_data_all_dic[chara_id].ContainsKey(board_number)) {
                _create_list_unit_data_all_dic[chara_id].Add(board_number, new CreateListUnitData());
            }

            if (_create_list_unit_data_all_dic[chara_id][board_number]._add_id == -1) {
                _create_list_unit_data_all_dic[chara_id][board_number]._add_id = add_id;
                add_id++;
            }

            _create_list_unit_data_all_dic[chara_id][board_number]._header_data = new VVBoardHeaderData(tmp_data);
        }
    }

    // User rows follow the same rules as the header rows.
    if (res_data.ContainsKey("board_user_data")) {
        var board_list = (System.Collections.IDictionary)res_data["board_user_data"];
        foreach (System.Collections.DictionaryEntry elem in board_list) {
            var tmp_data = (Dictionary<string, object>)elem.Value;
            int chara_id = (int)tmp_data["chara_id"];
            int board_number = (int)tmp_data["board_number"];

            if (!_create_list_unit_data_all_dic.ContainsKey(chara_id)) {
                continue;
            }

            if (!_create_list_unit_data_all_dic[chara_id].ContainsKey(board_number)) {
                _create_list_unit_data_all_dic[chara_id].Add(board_number, new CreateListUnitData());
            }

            if (_create_list_unit_data_all_dic[chara_id][board_number]._add_id == -1) {
                _create_list_unit_data_all_dic[chara_id][board_number]._add_id = add_id;
                add_id++;
            }

            _create_list_unit_data_all_dic[chara_id][board_number]._user_data = new VVBoardUserData(tmp_data);
        }
    }

    if (res_data.ContainsKey("event_board_tab")) {
        // Only the value 1 turns the flag on; any other value turns it off.
        _event_board_tab = int.Parse(res_data["event_board_tab"].ToString()) == 1;
    }

    // Queues an icon load under ASSET_KEY for each board that has header data, using the first
    // entry of its chara_ids. StdChara.CharaFormat splits that number into chara_id, pose and
    // costume.
    foreach (int chara_id in _create_list_unit_data_all_dic.Keys) {
        foreach (int board_number in _create_list_unit_data_all_dic[chara_id].Keys) {
            // ヘッダー情報が欠けるのはおかしいので、続行させない
            if (_create_list_unit_data_all_dic[chara_id][board_number]._header_data == null) continue;

            var chara = StdChara.CharaFormat(int.Parse(_create_list_unit_data_all_dic[chara_id][board_number]._header_data._chara_ids[0]));
            Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(),
                 chara["chara_id"], chara["pose"], chara["costume"],
                ASSET_KEY);
        }
    }

    yield return null;

    // Set last, so the scene only starts once the dictionary is complete and the icon loads have
    // been queued.
    _loaded = true;
}



public override void InitScene() {
	// The sort dialog opens with the current static sort and filter.
	ButtonAction dialog_sort_btn = Common.GetFindGameObj_formPath(gameObject, "sortbtn").GetComponent<ButtonAction>();
	dialog_sort_btn.SetActionFunction(delegate()
	{
		var dialog = ValsaTiaListSortDialog.Create(null);
		dialog.Open(this, ValsaTiaListManager._sort, ValsaTiaListManager._filter);
	});


	// Leaving the character tab shows the sort button, and leaving the event tab hides it, because
	// sorting only applies to the character list.
	Common.GetFindGameObj_formPath(_tab_check_chara.transform.parent.gameObject, "Off").GetComponent<ScrollControlButton>().SetActionFunction(delegate() {
		dialog_sort_btn.gameObject.SetActive(true);
	});

	Common.GetFindGameObj_formPath(_tab_check_event.transform.parent.gameObject, "Off").GetComponent<ScrollControlButton>().SetActionFunction(delegate() {
		dialog_sort_btn.gameObject.SetActive(false);
	});

	// The coroutine runs on the system MonoBehaviour, and IsStartSceneOK waits for the _loaded
	// flag it sets.
	GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(GetDataCoroutine());
	// The scroll view is set up only when it is assigned and active.
	if(_scroll != null && _scroll.gameObject.activeSelf) {
		_scroll.Init();
		_scroll.ScrollIn(0.0f);
	}
}

public override bool IsStartSceneOK() {
	if(GameLib.GameMgr.GetInstance().IsFinishInitMenu() == false) {
			return false;
	}

	if(_loaded) {
		return true;
	}

	return false;
}

public override void StartScene() {
}

public override void InitScene_Step2() {
	LoadBGAsset(ASSET_KEY);

    List<int> list = new List<int>();
    list.Add(-1);
    // Loads navi lines for the list {-1} with the arguments 108 and false. IsStartSceneOK_Step2
    // waits until this load has finished.
    NaviChara.LoadSerifData(this, list, 108, false);
}

public override bool IsStartSceneOK_Step2()
{
	if (NaviChara.IsLoadingSerifData()) return false;
    // Waits for every asset under ASSET_KEY, both the background and the character icons queued
    // earlier.
    if( Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_KEY) == false)	return false;
	return true;
}

public override void StartScene_Step2() {
	SetupBG();


	ParamInit();
}


public override void DestoryScene() {
    GameLib.GameMgr.GetInstance().ReleaseChara();
    NaviChara.ReleaseAssetSerifData();
    // Releases everything loaded under ASSET_KEY together.
    Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_KEY);
}

private void InitScrollList() {
    GameObject obj = Resources.Load<GameObject>("Prefabs/ValsaTia_list/ValsaTiaUnit");

    // Both lists use the same prefab and 6 base objects, and both of their callbacks fill a row
    // through InitListUnit from the CreateListUnitData passed in.
    _list_chara.CreateBaseObject(obj, 6, delegate (ScrollControlListObject a_self, object a_temp) {
        var list_unit = a_self.GetComponent<ValsaTiaListUnit>();
        var unit_data = (CreateListUnitData)a_temp;
        InitListUnit(list_unit, unit_data);
    },
    delegate (ScrollControlListObject a_self, object a_temp) {
        var list_unit = a_self.GetComponent<ValsaTiaListUnit>();
        var unit_data = (CreateListUnitData)a_temp;
        InitListUnit(list_unit, unit_data);
    });

    _list_event.CreateBaseObject(obj, 6, delegate (ScrollControlListObject a_self, object a_temp) {
        var list_unit = a_self.GetComponent<ValsaTiaListUnit>();
        var unit_data = (CreateListUnitData)a_temp;
        InitListUnit(list_unit, unit_data);
    },
    delegate (ScrollControlListObject a_self, object a_temp) {
        var list_unit = a_self.GetComponent<ValsaTiaListUnit>();
        var unit_data = (CreateListUnitData)a_temp;
        InitListUnit(list_unit, unit_data);
    });

    // Starts each list empty, with the row offset set to 1, before it is filled below.
    _list_chara.SetNum(0);
    _list_chara.SetUseBaseObject(true);
    _list_chara.SetReverseOffset(1);

    _list_event.SetNum(0);
    _list_event.SetUseBaseObject(true);
    _list_event.SetReverseOffset(1);


    List<CreateListUnitData> list_unit_charaboard_list = new List<CreateListUnitData>();
    List<CreateListUnitData> list_unit_eventboard_list = new List<CreateListUnitData>();

    // ボード種別ごとに振り分け（ヘッダー情報がないものは除外）
    foreach (int chara_id in _create_list_unit_data_all_dic.Keys) {
        foreach (int board_number in _create_list_unit_data_all_dic[chara_id].Keys) {
            var elem = _create_list_unit_data_all_dic[chara_id][board_number];
            // A board needs both master data and header data to be listed, and InitListUnit
            // depends on both.
            if (elem._header_data == null || elem._master_data == null) continue;

            // A board known only from the server, with a header but no master row, is skipped above
            // so _master_data is set here.
            ValsaTia.VVBMasterData.BOARD_TYPE board_type = elem._master_data._boardType;
            if (board_type == ValsaTia.VVBMasterData.BOARD_TYPE.CHARA) {
                list_unit_charaboard_list.Add(elem);
            }
            else {
                list_unit_eventboard_list.Add(elem);
            }
        }
    }


    // The character list is built by SortCharaList with the saved sort and filter. The event list
    // keeps the order in which the dictionary is enumerated.
    SortCharaList(_sort, _filter);

    UpdateScrollList(_list_event, list_unit_eventboard_list);


    // Resizes the scroll bars now that the row counts are set.
    var scroll_bar = _list_chara.GetBar();
    if (scroll_bar != null) scroll_bar.SetScale();
    var scroll_bar_event = _list_event.GetBar();
    if (scroll_bar_event != null) scroll_bar_event.SetScale();

    _event_board_tab = (_event_board_tab || _list_event.GetNum() > 0);
    // Hides the "IfEmptyList" placeholder for a list that has rows.
    if (_list_chara.GetNum() > 0)
    {
        Common.GetFindGameObj_formPath(_list_chara.gameObject, "IfEmptyList").SetActive(false);
    }
    if (_list_event.GetNum() > 0) {
        Common.GetFindGameObj_formPath(_list_event.gameObject, "IfEmptyList").SetActive(false);
    }
    _tab_control.gameObject.SetActive(_event_board_tab);

    // With no tabs shown, the base window moves to a fixed position.
    if (!_event_board_tab && _obj_base_window != null) {
        _obj_base_window.transform.localPosition = new Vector3(-1.68f, 0.28f, 0);
    }
}

/// <summary>
/// Shows the loading indicator until every ASSET_KEY asset has finished loading, then hides it.
/// </summary>
private IEnumerator LoadCharaIconCoroutine() {
    GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);

    List<int> chara_list = new List<int>();

    while (Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_KEY) == false)    yield return null;

    GameLib.GameMgr.GetInstance().EndIndicatorPanel();

    yield return null;
}

/// <summary>
/// Returns null if the dictionary, the character or the board is missing, and also when that board
/// has no header data.
/// </summary>
private VVBoardHeaderData GetBoardHeaderData(int a_chara_id, int a_board_number) {
    if (_create_list_unit_data_all_dic == null) {
        return null;
    }
    if (!_create_list_unit_data_all_dic.ContainsKey(a_chara_id)) {
        return null;
    }

    if (!_create_list_unit_data_all_dic[a_chara_id].ContainsKey(a_board_number)) {
        return null;
    }

    return _create_list_unit_data_all_dic[a_chara_id][a_board_number]._header_data;
}

/// <summary>
/// Same lookup as GetBoardHeaderData, returning the user row, or null at any missing step.
/// </summary>
private VVBoardUserData GetBoardUserData(int a_chara_id, int a_board_number) {
    if (_create_list_unit_data_all_dic == null) {
        return null;
    }
    if (!_create_list_unit_data_all_dic.ContainsKey(a_chara_id)) {
        return null;
    }

    if (!_create_list_unit_data_all_dic[a_chara_id].ContainsKey(a_board_number)) {
        return null;
    }

    return _create_list_unit_data_all_dic[a_chara_id][a_board_number]._user_data;
}

/// <summary>
/// Clears the count, then copies the rows into a list of objects because SetBaseObjectList takes
/// objects. It then repositions and refreshes the rows.
/// </summary>
private void UpdateScrollList(ScrollControlList scroll_controll_list, List<CreateListUnitData> list_unit_data_list) {
    scroll_controll_list.SetNum(0);

    var tmp_list = new List<object>();
    foreach (var c in list_unit_data_list) {
        tmp_list.Add(c);
    }

    scroll_controll_list.SetBaseObjectList(tmp_list);
    scroll_controll_list.UpdatePos();
    scroll_controll_list.UpdateBaseObject(true, true);
}

/// <summary>
/// Needs non-null master and header data, because header_data._chara_ids[0] is read without a null
/// check.
/// </summary>
private void InitListUnit(ValsaTiaListUnit list_unit, CreateListUnitData unit_data) {
    list_unit.Init(unit_data._master_data._charaId, unit_data._master_data._boardNumber);

    var master_data = unit_data._master_data;
    var header_data = unit_data._header_data;
    var user_data = unit_data._user_data;

    // 書式:キャラデータ処理
    int chara_id = list_unit.chara_id;
    int special_item_id = master_data._specialItemId;

    //  強化素材取得
    int card_extplus= Singleton<CharaItemHolder>.GetInstance().GetItemNum(chara_id, special_item_id.ToString());

    // For example, node_now 3 and node_num 10 show as "3/10", and node_now -1 shows as "???/10".
    // With no header, both numbers show "???".
    string num_text_node_now = (header_data != null) ?  
        ((header_data._node_now != -1) ? (header_data._node_now.ToString()) : ("???")) : ("???");
    string num_text_node_all = (header_data != null) ? (header_data._node_num.ToString()) : ("???");
    string num_text_item_need = (header_data != null) ? (header_data._item_num.ToString()) : ("???");
    // With no user row, the held count shows "0" when the needed count is known, and "???"
    // otherwise.
    string num_text_item_num = (user_data != null) ? (user_data._item_num.ToString()) : (num_text_item_need == "???" ? "???" : "0");

    // 新規判定
    bool is_new = (user_data != null) ? (user_data._new_flag != 0) : (false);

    // A character board shows the character name and the normal title label, while other boards
    // use the event title label.
    bool is_chara_board = (master_data._boardType == ValsaTia.VVBMasterData.BOARD_TYPE.CHARA);
    var chara_tmp = StdChara.CharaFormat(int.Parse(header_data._chara_ids[0]));
    list_unit.SetChara(chara_tmp["chara_id"], chara_tmp["pose"], chara_tmp["costume"], is_chara_board);
    list_unit.SetText(master_data._title, master_data._lecture, num_text_node_now, num_text_node_all, is_chara_board);
    list_unit.SetSpecialItem(special_item_id, card_extplus, num_text_item_num, num_text_item_need);
    list_unit.SetNew(is_new);
}

/// <summary>
/// Maps each character id to its master data, leaving out ids that have no master data.
/// </summary>
private Dictionary<int, GameLib.CharaMasterData> GetCharaMasterDataDic() {
    var ret = new Dictionary<int, GameLib.CharaMasterData>();

    foreach (var pair in _create_list_unit_data_all_dic) {
        int chara_id = pair.Key;

        GameLib.CharaMasterData master_data = GameLib.GameMgr.GetInstance().GetCharaMasterData(chara_id);
        if (master_data == null) {
            continue;
        }
        ret.Add(chara_id, master_data);
    }
    return ret;
}

/// <summary>
/// Saves the choice in the static fields and rebuilds only the character list.
/// </summary>
public void SortCharaList(SORT a_sort, FILTER a_filter) {
    _sort = a_sort;
    _filter = a_filter;
    var test = GetCharaMasterDataDic();
    var list_unit_charaboard_list = SortCharaData(a_sort, a_filter);

    UpdateScrollList(_list_chara, list_unit_charaboard_list);

    // The placeholder is hidden whenever the dictionary has any entry, whatever the filtered list
    // holds.
    if (_create_list_unit_data_all_dic.Count > 0)
    {
        Common.GetFindGameObj_formPath(_list_chara.gameObject, "IfEmptyList").SetActive(false);
    }
}

private List<CreateListUnitData> SortCharaData(SORT a_sort, FILTER a_filter) {
    var list_unit_charaboard_list = new List<CreateListUnitData>();


    foreach (var pair in _create_list_unit_data_all_dic) {
        // キャラデータ取得
        CreateListUnitData unit_data = pair.Value.First().Value;
        ValsaTia.VVBMasterData.BOARD_TYPE board_type = unit_data._master_data._boardType;
        if (board_type != ValsaTia.VVBMasterData.BOARD_TYPE.CHARA) {
            continue;
        }

        // ボードヘッドなければ処理スキップ
        var header_data = unit_data._header_data;
        if (header_data == null) {
            continue;
        }

        // フィルター条件: 未解放
        bool is_skip = (a_filter == FILTER.UN_RELEASE) &&
            !(header_data._node_num > header_data._node_now);
        if (is_skip) {
            continue;
        }


        list_unit_charaboard_list.Add(unit_data);
    }


    // None of the comparers returns 0. NEW_ASC puts smaller _add_id first, and NEW_DESC puts
    // larger first. RELEASE_ASC puts more remaining nodes first: a board with 7 left (10-3) comes
    // before one with 2 left (10-8). RELEASE_DESC puts fewer remaining nodes first.
    switch (a_sort) {
        case SORT.NEW_ASC:
            list_unit_charaboard_list.Sort(delegate (CreateListUnitData a, CreateListUnitData b) {
                if (a._add_id >= b._add_id) return 1;
                return -1;
            });
            break;
        case SORT.NEW_DESC:
            list_unit_charaboard_list.Sort(delegate (CreateListUnitData a, CreateListUnitData b) {
                if (a._add_id <= b._add_id) return 1;
                return -1;
            });
            break;
        case SORT.RELEASE_ASC:
            list_unit_charaboard_list.Sort(delegate (CreateListUnitData a, CreateListUnitData b) {
                int a_num = a._header_data._node_num - a._header_data._node_now;
                int b_num = b._header_data._node_num - b._header_data._node_now;

                if (a_num <= b_num) return 1;
                return -1;
            });
            break;
        case SORT.RELEASE_DESC:
            list_unit_charaboard_list.Sort(delegate (CreateListUnitData a, CreateListUnitData b) {
                int a_num = a._header_data._node_num - a._header_data._node_now;
                int b_num = b._header_data._node_num - b._header_data._node_now;

                if (a_num >= b_num) return 1;
                return -1;
            });
            break;
    }

    return list_unit_charaboard_list;
}
}

}
