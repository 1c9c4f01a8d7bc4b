/*
 * Builds a paged catalogue of player characters in two loading phases and lets the user browse it.
 * In the first phase, the player id list and background ids are fetched from the web server,
 * keeping only ids that exist in master data and are of player type. In the second phase, the
 * background asset is loaded and PAGE_NUM list slots are created from one prefab. Both phases
 * report readiness through the shared _loaded flag. ParamInit then splits the sorted ids into
 * pages, and each SetPage call refills the slots from _chara_page_list once their icons have
 * loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayersbookManager : CommonManager
{
  [SerializeField] private ScrollControl _scroll;
  [SerializeField] private TextUnit _text_num;

  [SerializeField] private ScrollControlList _list;
  /// <summary>
  /// Page-number buttons for one visible group; button i stands for page i + _page_offset *
  /// PAGE_OFFSET_NUM.
  /// </summary>
  [SerializeField] private PlayersbookPage[] _page;
  [SerializeField] private ButtonAction _button_offset_up;
  [SerializeField] private ButtonAction _button_offset_down;
  
  [SerializeField] private PlayersbookDetail _detail;

  private int _page_index;
  private int _page_max;
  /// <summary>
  /// Index of the visible group of page buttons; group g starts at page g * PAGE_OFFSET_NUM.
  /// </summary>
  private int _page_offset;
  /// <summary>
  /// Set at the end of each loading coroutine and read by the matching readiness check.
  /// </summary>
  private bool _loaded = false;

  private Dictionary<int, GameLib.CharaMasterData> _chara_data = new Dictionary<int, GameLib.CharaMasterData>();
  /// <summary>
  /// Page index to the ordered character ids on that page, at most PAGE_NUM per page.
  /// </summary>
  private Dictionary<int, List<int>> _chara_page_list = new Dictionary<int, List<int>>();
  /// <summary>
  /// Sorted ids that have character data; used for the registered count and for next and previous
  /// navigation.
  /// </summary>
  private List<int> _chara_all_list = new List<int>();
  /// <summary>
  /// The slot units created in LoadResourceCoroutine, reused for every page.
  /// </summary>
  private List<PlayersbookUnit> _unit_list = new List<PlayersbookUnit>();
  //通信
  private HttpLoader _http_loader = new HttpLoader();

  //==============================================

  private const string ASSET_KEY = "PlayersbookManager";
  private const int PAGE_OFFSET_NUM = 4;
  /// <summary>
  /// Characters per page, which is also the number of slot units created.
  /// </summary>
  private const int PAGE_NUM = 21;

  //==============================================

  public void ParamInit()
  {
    // Must run first, because it fills the page lists and the id list that everything below reads.
    SortCharaList(StdChara.SORT.NAME_ASC, StdChara.FILTER.NONE);
    _detail.Init(this);

    _text_num.SetText("(登録選手 " + _chara_all_list.Count + "/" + _chara_data.Count + ")", 0, false);
    foreach (PlayersbookPage page in _page)
    {
      page.Init(this);
    }
    _button_offset_up.SetDecisionState(ButtonAction.State.NONE);
    // Moving up a group selects that group's last page; from offset 2 the offset becomes 1 and
    // page 1 * 4 + 3 = 7 is shown.
    _button_offset_up.SetActionFunction(() =>
    {
      SetPageOffset(_page_offset - 1);
      SetPage(_page_offset * PAGE_OFFSET_NUM + PAGE_OFFSET_NUM - 1);
    });
    _button_offset_down.SetDecisionState(ButtonAction.State.NONE);
    // Moving down selects the first page of the new group; offset 1 becomes 2 and page 8 is shown.
    _button_offset_down.SetActionFunction(() =>
    {
      SetPageOffset(_page_offset + 1);
      SetPage(_page_offset * PAGE_OFFSET_NUM);
    });
    // The group is derived from the current page before SetPage, so the current page's button is
    // in the visible group.
    SetPageOffset_fromPage();
    SetPage(_page_index);

    // A pending id opens its detail view straight away, and resetting it to -1 makes this happen
    // only once.
    if (StdChara._playersbook_chara_id != -1)
    {
      _detail.Open(StdChara._playersbook_chara_id, true);
      StdChara._playersbook_chara_id = -1;
    }
  }

  /// <summary>
  /// Runs the first loading phase. The menu and footer are started only after the reply arrives.
  /// When the reply is null nothing is stored, but _loaded is still set, so the scene starts with
  /// no players.
  /// </summary>
  private IEnumerator GetDataCoroutine()
  {
    GameLib.GameMgr.GetInstance().RequestMenuResponse();

    _http_loader.Startup();
    _http_loader.AddRequest("get_data", Common.GetWebServerURL("web/chara/get_chara_list.php"), new Dictionary<string, object>(), HttpRequest2.SIMPLE_MODE.NONE, true);
    _http_loader.StartRequest();

    while (!_http_loader.IsCmpAll())
    {
      yield return 0;
    }

    GameLib.GameMgr.GetInstance().InitStartMenu();
    GameLib.GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);

    Dictionary<string, object> ret_data = null;
    ret_data = _http_loader.GetResponceData("get_data");
    if (ret_data != null)
    {
      // Each chara_list value is parsed as an int id. Ids without master data, or not of player
      // type, are skipped, and a repeated id overwrites the same key.
      Dictionary<int, GameLib.CharaMasterData> temp_data = GameLib.GameMgr.GetInstance().GetCharaMasterDataArray();
      
      //選手リストからキャラデータをかき集める
      foreach (object data in (ret_data["chara_list"] as Dictionary<string, object>).Values)
      {
        int chara_id = int.Parse(data.ToString());
        if (!temp_data.ContainsKey(chara_id)) continue;
        if (StdChara.GetCharaType(chara_id) != StdChara.CHARA_TYPE.PLAYER) continue;

        _chara_data[chara_id] = temp_data[chara_id];
      }

      //背景データ取得
      foreach (object data in (ret_data["bg_list"] as Dictionary<string, object>).Values)
      {
        int bg_id = int.Parse(data.ToString());
        _detail.AddBg(bg_id);
      }
    }
    _loaded = true;
    yield return 0;
  }

  //==============================================

  public override void InitScene()
  {
    //Player情報取得
    GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(GetDataCoroutine());
  }

  /// <summary>
  /// Step one is ready only when the menu has finished initialising and the data coroutine has set
  /// _loaded.
  /// </summary>
  public override bool IsStartSceneOK()
  {
    if (!GameLib.GameMgr.GetInstance().IsFinishInitMenu()) return false;

    if (_loaded) return true;
    return false;
  }

  public override void StartScene()
  {
  }

  //==============================================

  public override void InitScene_Step2()
  {
    // Cleared here so that IsStartSceneOK_Step2 waits for LoadResourceCoroutine rather than for
    // the step-one result.
    _loaded = false;
    LoadBGAsset(ASSET_KEY);

    GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(LoadResourceCoroutine());
    // When a detail id is pending, ParamInit will open the detail view, so a loading panel is
    // started here.
    if (StdChara._playersbook_chara_id != -1)
    {
      GameLib.GameMgr.GetInstance().StartLoadingPanel();
    }
  }

  /// <summary>
  /// Step two also waits for every asset registered under ASSET_KEY, including the background.
  /// </summary>
  public override bool IsStartSceneOK_Step2()
  {
    if (!_loaded) return false;
    return Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_KEY);
  }

  public override void StartScene_Step2()
  {
    SetupBG();
    ParamInit();
  }

  //==============================================

  public override void DestoryScene()
  {
    GameLib.GameMgr.GetInstance().ReleaseChara();
    Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_KEY, false);
    GameLib.GameMgr.GetInstance().ReleaseCharaLeague();
    _detail.ReleaseSSP();
  }
  //==============================================

  IEnumerator LoadResourceCoroutine()
  {
    // Starts PAGE_NUM asynchronous loads of the same slot prefab, keyed 0 to PAGE_NUM - 1.
    Dictionary<int, ResourceRequest> request_list = new Dictionary<int, ResourceRequest>();
    for (int i = 0; i < PAGE_NUM; ++i)
    {
      request_list.Add(i ,Resources.LoadAsync("Prefabs/Players_book/PlayersbookUnit"));
    }
    yield return 0;

    //ロード待ち
    while (true)
    {
      // Polls once per frame until every request reports isDone.
      bool loaded = true;
      foreach (ResourceRequest request in request_list.Values)
      {
        if (!request.isDone)
        {
          loaded = false;
          break;
        }
      }
      if (loaded) break;
      yield return 0;
    }

    yield return 0;

    // Each loaded prefab becomes one slot: it is placed at the list's current count, bound to the
    // detail view, shown as empty and then counted in.
    foreach (int index in request_list.Keys)
    {
      GameObject obj = Instantiate(request_list[index].asset) as GameObject;
      _list.SetObjectParam(ref obj, _list.GetNum());

      PlayersbookUnit unit = obj.GetComponent<PlayersbookUnit>();
      unit.Init(_detail);
      unit.SetNone();
      _unit_list.Add(unit);
      _list.AddNum(obj, -1.0f, -1.0f);
    }
    yield return 0;

    _loaded = true;
  }

  //ページ数の更新
  private void UpdatePage()
  {
    // The integer division runs before CeilToInt, so the result is (count - 1) / 21 + 1. For
    // example, 42 players give 2 pages and 43 give 3, while 0 players give 1 page because -1 / 21
    // truncates to 0.
    _page_max = Mathf.CeilToInt((_chara_data.Count - 1) / PAGE_NUM) + 1;
    // An index greater than _page_max is set to _page_max - 1.
    if (_page_max < _page_index)
    {
      _page_index = _page_max - 1;
    }
  }

  // 先頭ページ数設定
  public void SetPageOffset(int a_page_offset)
  {
    _page_offset = a_page_offset;
    // offset_max is _page_max / 4, rounded down. A request above it becomes offset_max - 1, so
    // with 10 pages offset_max is 2 and a request for 3 becomes 1.
    int offset_max = Mathf.FloorToInt(_page_max / PAGE_OFFSET_NUM);
    if (offset_max < _page_offset)
    {
      _page_offset = offset_max - 1;
    }
  }

  //　ページ番号から先頭ページ設定
  public void SetPageOffset_fromPage()
  {
    // For example, page 6 with four buttons per group gives group 1.
    int offset = Mathf.FloorToInt(_page_index / PAGE_OFFSET_NUM);
    SetPageOffset(offset);
  }

  //ページ番号設定
  public void SetPage(int a_page)
  {
    // UpdatePage recomputes _page_max and may adjust the index before the buttons are laid out.
    _page_index = a_page;
    UpdatePage();

    for (int i = 0; i < _page.Length; ++i)
    {
      // Buttons past the last page are hidden. The button for the current page is shown selected,
      // and the others show their page numbers.
      if (i + _page_offset * PAGE_OFFSET_NUM >= _page_max)
      {
        _page[i].gameObject.SetActive(false);
      }
      else
      {
        _page[i].gameObject.SetActive(true);
        if (i + _page_offset * PAGE_OFFSET_NUM == _page_index)
        {
          _page[i].SetSelect(i + _page_offset * PAGE_OFFSET_NUM);
        }
        else
        {
          _page[i].SetPage(i + _page_offset * PAGE_OFFSET_NUM);
        }
      }
    }

    // Up is flagged at the first group and down from group (_page_max - 1) / 4 onward; with 10
    // pages, down is flagged from group 2.
    _button_offset_up._invalid_flg = (_page_offset <= 0);
    _button_offset_down._invalid_flg = (_page_offset >= Mathf.FloorToInt((_page_max - 1) / PAGE_OFFSET_NUM));

    // Slot contents are refreshed asynchronously after every page change.
    GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(LoadCharaIconCoroutine());
  }

  //ページ内容設定
  private IEnumerator LoadCharaIconCoroutine()
  {
    GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);

    // A page with no entries is shown as empty, for example when no athletes were loaded.
    List<int> chara_list;
    if (!_chara_page_list.TryGetValue(_page_index, out chara_list)) chara_list = new List<int>();
    foreach (int chara_id in chara_list)
    {
      if (GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(chara_id) == null) continue;

      // Icons are queued only for ids that have character data, and under ASSET_KEY, so the wait
      // below covers them.
      Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(this, chara_id, 0, 0, ASSET_KEY);
    }

    while (!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_KEY))
    {
      yield return 0;
    }

    // Slot i shows the page's i-th id. Ids with character data get their icon, ids without it
    // appear empty, and slots past the page's count are hidden; a last page of 3 ids shows 3
    // slots.
    for (int i = 0; i < _unit_list.Count; ++i)
    {
      if (i < chara_list.Count)
      {
        _unit_list[i].gameObject.SetActive(true);
        if (GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(chara_list[i]) != null)
        {
          _unit_list[i].SetChara(chara_list[i]);
        }
        else
        {
          _unit_list[i].SetNone();
        }
      }
      else
      {
        _unit_list[i].gameObject.SetActive(false);
      }
    }

    GameLib.GameMgr.GetInstance().EndIndicatorPanel();
    yield return 0;
  }

  public void SetListActive(bool a_active)
  {
    // Only the scroll control's currently selected list is toggled; when it has none, nothing
    // happens.
    GameObject target = _scroll.GetSelectList();
    if (target != null)
    {
      target.SetActive(a_active);
    }
  }

  /// <summary>
  /// Returns the id after a_chara_id in _chara_all_list. When a_chara_id is last or absent, it
  /// wraps to the first id that differs from it: with [5, 8, 9], 8 gives 9, 9 gives 5 and 7 gives
  /// 5. An empty list, or one holding only a_chara_id, gives -1.
  /// </summary>
  public int GetNextChara(int a_chara_id)
  {
    int ret_chara_id = -1;
    int first_id = -1;

    bool get_next = false;
    foreach (int chara_id in _chara_all_list)
    {
      //キャラゲットしてたら本当の次の人を返す
      if (get_next)
      {
        ret_chara_id = chara_id;
        break;
      }

      //キャラ一致
      if (chara_id == a_chara_id)
      {
        get_next = true;
      }else if (first_id == -1)
      {
        first_id = chara_id;
      }
    }
    return ret_chara_id == -1 ? first_id : ret_chara_id;
  }

  /// <summary>
  /// Walks a reversed copy the same way as GetNextChara, so it returns the preceding id: with [5,
  /// 8, 9], 8 gives 5 and 5 wraps to 9.
  /// </summary>
  public int GetBackChara(int a_chara_id)
  {
    int ret_chara_id = -1;
    int first_id = -1;

    bool get_back = false;
    var temp_list = new List<int>(_chara_all_list);
    temp_list.Reverse();
    foreach (int chara_id in temp_list)
    {
      //キャラゲットしてたら今までの人を返す
      if (get_back)
      {
        ret_chara_id = chara_id;
        break;
      }

      //キャラ一致
      if (chara_id == a_chara_id)
      {
        get_back = true;
      }
      else if (first_id == -1)
      {
        first_id = chara_id;
      }
    }
    return ret_chara_id == -1 ? first_id : ret_chara_id;
  }

  /* @brief キャラをソートしてページに設定する */
  public void SortCharaList(StdChara.SORT a_sort = StdChara.SORT.NAME_ASC, StdChara.FILTER a_filter = StdChara.FILTER.NONE)
  {
    // Ids are appended to the current page until it holds PAGE_NUM, then the next page starts, so
    // 45 ids give pages of 21, 21 and 3. Every id is paged, but only ids with character data are
    // appended to _chara_all_list.
    int[] list = StdChara.SortCharaData(a_sort, a_filter, _chara_data);
    int page = 0;
    foreach (int chara_id in list)
    {
      if (!_chara_page_list.ContainsKey(page))
      {
        _chara_page_list[page] = new List<int>();
      }
      _chara_page_list[page].Add(chara_id);
      if (_chara_page_list[page].Count >= PAGE_NUM)
      {
        ++page;
      }

      if (GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(chara_id) != null)
      {
        _chara_all_list.Add(chara_id);
      }
    }
  }
}
