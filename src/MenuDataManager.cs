/*
 * Keeps cached, time-filtered menu master data: events, menu match banners, the active ranking
 * vote, expeditions and page banners. Init takes a reference time and, for each cache, builds it
 * on the first call. It rebuilds the cache once the reference time reaches that cache's next
 * update time, and otherwise just prunes entries that fell out of their period. The event cache is
 * handled first because the match banner cache looks up events by id during its own Init. Match
 * banner images are requested from the data loader after each build, and IsFinishInit reports when
 * the loader has finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MenuDataManager
{
  /// <summary>
  /// Event type value that marks team battle events; the ids of those events are also kept in a
  /// separate list.
  /// </summary>
  private const int EVENT_TYPE_TEAM_BTL = 127;

  /// <summary>
  /// Reference time from the last Init call. RemoveOutPeriodData and CreateBannerData compare
  /// against it rather than against the clock.
  /// </summary>
  private DateTime _initDateTime;

  private BannerDataMManager _bannerDataMManager;
  private MenuUpdateData_Event _menuUpdateData_Event;
  private MenuUpdateData_MenuMatch _menuUpdateData_MenuMatch;
  private MenuUpdateData_Vote _menuUpdateData_Vote;
  private MenuUpdateData_Expedition _menuUpdateData_Expedition;

  public MenuDataManager(){}

  public void Init( System.DateTime dateTime )
  {
    _initDateTime = dateTime;

    // Eventは初期化を保持
    if( _menuUpdateData_Event == null )
    {
      _menuUpdateData_Event = new MenuUpdateData_Event();
      _menuUpdateData_Event.Init( dateTime, this );
    }
    else
    {
      // 現在時刻を越えたら再取得
      if( !_menuUpdateData_Event.IsValid( _initDateTime ) )
      {
        _menuUpdateData_Event.Init( dateTime, this );
      }
      else
      {
        _menuUpdateData_Event.RemoveOutPeriodData();
      }
    }

    // MatchTopMenuの初期化を保持
    if( _menuUpdateData_MenuMatch == null )
    {
      _menuUpdateData_MenuMatch = new MenuUpdateData_MenuMatch();
      _menuUpdateData_MenuMatch.Init( dateTime, this );

      // Image loads are queued only right after a build or rebuild. On the prune path, the
      // textures already loaded stay on the existing MenuMatchData objects.
      List<MenuMatchData> lst = _menuUpdateData_MenuMatch.GetMenuMatchDataList();
      foreach(MenuMatchData data in lst)
      {
        // The image path is read after Init, so a weekday exhibition path swapped in during Init
        // is the one requested.
        string url = Common.GetDataServerURL( data._menuMatchDataM._img_path, "cmn/", null );
        Singleton<DataLoaderMgr>.GetInstance().requestLoad( (int)DataLoaderMgr.DataType.IMG, url, data, onEndLoadImg );
      }
    }
    else
    {
      // 現在時刻を越えたら再取得
      if( !_menuUpdateData_MenuMatch.IsValid( _initDateTime ) )
      {
        _menuUpdateData_MenuMatch.Init( dateTime, this );
        
        List<MenuMatchData> lst = _menuUpdateData_MenuMatch.GetMenuMatchDataList();
        foreach(MenuMatchData data in lst)
        {
          string url = Common.GetDataServerURL( data._menuMatchDataM._img_path, "cmn/", null );
          Singleton<DataLoaderMgr>.GetInstance().requestLoad( (int)DataLoaderMgr.DataType.IMG, url, data, onEndLoadImg );
        }
      }
      else
      {
        _menuUpdateData_MenuMatch.RemoveOutPeriodData();
      }
    }

    // 投票結果の初期化を保持
    if( _menuUpdateData_Vote == null )
    {
      _menuUpdateData_Vote = new MenuUpdateData_Vote();
      _menuUpdateData_Vote.Init( dateTime, this );
    }
    else
    {
      // 現在時刻を越えたら再取得
      if( !_menuUpdateData_Vote.IsValid( _initDateTime ) )
      {
        _menuUpdateData_Vote.Init( dateTime, this );
      }
      else
      {
        _menuUpdateData_Vote.RemoveOutPeriodData();
      }
    }

    // 遠征の更新データの初期化を保持
    if( _menuUpdateData_Expedition == null )
    {
      _menuUpdateData_Expedition = new MenuUpdateData_Expedition();
      _menuUpdateData_Expedition.Init( dateTime, this );
    }
    else
    {
      // The expedition cache has no prune step; it is only rebuilt once its next update time has
      // passed.
      if( !_menuUpdateData_Expedition.IsValid( _initDateTime ) )
      {
        _menuUpdateData_Expedition.Init( dateTime, this );
      }    
    }
  }

  /// <summary>
  /// Stores the loaded texture on the MenuMatchData passed as the callback parameter. On failure,
  /// the banner keeps no image.
  /// </summary>
  private void onEndLoadImg(bool isSuccess, int type, string url, object loadingData, object cbParam)
  {
    if( isSuccess ){
      MenuMatchData data = cbParam as MenuMatchData;
      Texture img = loadingData as Texture;
      data._menuMatchImg = img;
    }
  }

  /// <summary>
  /// Uses the time from the last Init, so Init must run first. pageUrl is used only when the banner
  /// data is created or recreated.
  /// </summary>
  public void CreateBannerData( string pageUrl )
  {
    // バナーの初期化
    if( _bannerDataMManager == null )
    {
      _bannerDataMManager = new BannerDataMManager();
      _bannerDataMManager.Create( _initDateTime, pageUrl );
    }
    else
    {
      if( !_bannerDataMManager.IsValid( _initDateTime ) )
      {
        _bannerDataMManager.Create( _initDateTime, pageUrl );
      }
      else
      {
        _bannerDataMManager.RemoveOutPeriodData( _initDateTime );
      }
    }
  }

  //////////////////////////////////////////////
  /// <summary>
  /// 初期化が終わったかどうか
  /// </summary>
  public bool IsFinishInit()
  {
    // Reports the global data loader's state, so any other loads queued on it also delay this
    // result.
    return Singleton<DataLoaderMgr>.GetInstance().isLoadingEnd();
  }

  //////////////////////////////////////////////
  /// 各種変数の取得

  /// <summary>
  /// 初期化時間の取得
  /// 各種データは、この時間が基準になっている
  /// </summary>
  public DateTime GetInitDateTime()
  {
    return _initDateTime;
  }


  /// <summary>
  /// メニュー画面左側に表示されるイベント情報を取得する
  /// </summary>
  public List<MenuMatchData> GetMenuMatchDataList()
  {
    // Requires Init to have run, since the cache field is null until then.
    return _menuUpdateData_MenuMatch.GetMenuMatchDataList();
  }

  /// <summary>
  /// MenuMatchDataM._event_id によって、EventDataMを引きたいときに使われます。
  /// </summary>
  public Dictionary<int, EventDataM> GetEventDataMDic()
  {
    return _menuUpdateData_Event.GetEventDataMDic();
  }

  /// <summary>
  /// System.Collections.Generic.Dictionary<int, EventDataM> の Listへの変換がしたいときに使われます。
  /// Event選択画面で使われます。
  /// </summary>
  public List<EventDataM> GetEventDataMList()
  {
    return _menuUpdateData_Event.GetEventDataMList();
  }

  /// <summary>
  /// system.Collections.Generic.Dictionary<int, EventDataM> の Listへの変換がしたいときに使われます。
  /// イベント情報メニューで使われます。TeamBattleしか出したくないです。
  /// </summary>
  public List<EventDataM> GetEventDataMTeamBtlList()
  {
    return _menuUpdateData_Event.GetEventDataMTeamBtlList();
  }

  /// <summary>
  /// メニュー上から表示される、セール情報などのバナーを取得する
  /// </summary>
  public BannerDataMManager GetBannerDataMManager()
  {
    // Stays null until CreateBannerData has been called.
    return _bannerDataMManager;
  }

  /// <summary>
  /// 人気投票情報の取得
  /// </summary>
  public RankingVoteDataM GetRankingVoteDataM()
  {
    // Returns null when no vote had started without ending at the last Init, or when the kept vote
    // has since left its period.
    return _menuUpdateData_Vote.GetRankingVoteDataM();
  }

  public Dictionary<int, Expedition.ExpeditionDataM> GetExpeditionDataMDic()
  {
    return _menuUpdateData_Expedition.GetExpeditionDataMDic();
  }


  //////////////////////////////////////////////
  /// <summary>
  /// 更新用データ
  /// </summary>
  class MenuUpdateData
  {
    protected DateTime _lastUpdateTime;
    /// <summary>
    /// Earliest future start time among the skipped entries. Init resets it to a far-future
    /// sentinel, and IsValid stays true until the reference time reaches it.
    /// </summary>
    protected DateTime _nextUpdateTime;
    protected MenuDataManager _menuDataManager;

    public MenuUpdateData(){}

    public virtual void Init( System.DateTime dateTime, MenuDataManager menuDataManager )
    {
      _lastUpdateTime = dateTime;
      _menuDataManager = menuDataManager;
      _nextUpdateTime = new DateTime( 2099, 1, 1 );
    }

    public bool IsValid( System.DateTime dateTime )
    {
      return dateTime.CompareTo( _nextUpdateTime ) < 0;
    }
  }

  class MenuUpdateData_Event : MenuUpdateData
  {
    Dictionary<int, EventDataM> _eventDataMDic = new Dictionary<int, EventDataM>();

    /// <summary>
    /// Ids of team battle events. Each id is also a key in _eventDataMDic, which
    /// GetEventDataMTeamBtlList relies on.
    /// </summary>
    List<int> _eventDataMIndexList_TeamBtl = new List<int>();

    public MenuUpdateData_Event(){}
	
    public override void Init( System.DateTime dateTime, MenuDataManager menuDataManager )
    {
      base.Init( dateTime, menuDataManager );
      _eventDataMDic.Clear();
      _eventDataMIndexList_TeamBtl.Clear();

      // Ended events are dropped. Events whose teaser has not begun are skipped, but they pull
      // _nextUpdateTime down to their teaser start, so the cache rebuilds when the first such
      // teaser opens.
      List<EventDataM> lst = EventDataM.GetDataMList( dateTime );
      foreach( EventDataM eventDataM in lst )
      {
        if( eventDataM.IsEnd( dateTime ) ) continue;

        if( !eventDataM.IsAfterTeaser( dateTime ) )
        {
          System.DateTime start_teaser = TimeManager.String2DateTime2( eventDataM._start_teaser_time );
          if( start_teaser.CompareTo( _nextUpdateTime ) < 0 ){
            _nextUpdateTime = start_teaser;
          }
          continue;
        }

        if( eventDataM._event_type == EVENT_TYPE_TEAM_BTL ){
          _eventDataMIndexList_TeamBtl.Add( eventDataM._event_id );
        }
        // The events kept are those that have not ended and whose teaser has begun, keyed by event
        // id.
        _eventDataMDic.Add( eventDataM._event_id, eventDataM );
      }
    }

    public Dictionary<int, EventDataM> GetEventDataMDic()
    {
      return _eventDataMDic;
    }

    public List<EventDataM> GetEventDataMList()
    {
      List<EventDataM> returnList = new List<EventDataM>();

      foreach( KeyValuePair<int, EventDataM> data in _eventDataMDic )
      {
        returnList.Add( data.Value );
      }

      return returnList;
    }

    public List<EventDataM> GetEventDataMTeamBtlList()
    {
      List<EventDataM> returnList = new List<EventDataM>();
      
      foreach( int id in _eventDataMIndexList_TeamBtl )
      {
        returnList.Add( _eventDataMDic[id] );
      }
      
      return returnList;
    }

    public void RemoveOutPeriodData()
    {
      if( _eventDataMDic == null || _eventDataMDic.Count == 0 ) return;

      DateTime time = _menuDataManager.GetInitDateTime();

      List<int> removeList = new List<int>();
      // Keys are collected first and removed in a second loop, because a Dictionary cannot be
      // modified while it is being enumerated.
      foreach( KeyValuePair<int, EventDataM> data in _eventDataMDic )
      {
        if( !data.Value.IsInPeriod( time ) ) removeList.Add( data.Key );
      }

      foreach( int index in removeList )
      {
        // The team battle list is kept in step so that GetEventDataMTeamBtlList never looks up a
        // removed key.
        if( _eventDataMDic[index].IsTeamBtl() ){
          _eventDataMIndexList_TeamBtl.Remove( _eventDataMDic[index]._event_id );
        }
        _eventDataMDic.Remove( index );
      }
    }
  }

  class MenuUpdateData_Expedition : MenuUpdateData
  {
    private Dictionary<int, Expedition.ExpeditionDataM> _expeditionDataMDic = new Dictionary<int, Expedition.ExpeditionDataM>();

    public MenuUpdateData_Expedition(){}

    public override void Init( System.DateTime dateTime, MenuDataManager menuDataManager )
    {
      base.Init( dateTime, menuDataManager );

      // Expeditions are loaded from a file with no time filter, so _nextUpdateTime stays at the
      // base sentinel.
      List<Expedition.ExpeditionDataM> lst = Expedition.ExpeditionDataM.LoadGetExpeditionDataMList_fromFile();
      foreach( Expedition.ExpeditionDataM data in lst )
      {
        _expeditionDataMDic.Add( data._expedition_id, data );
      }
    }

    public Dictionary<int, Expedition.ExpeditionDataM> GetExpeditionDataMDic()
    {
      return _expeditionDataMDic;
    }
  }

  class MenuUpdateData_MenuMatch : MenuUpdateData
  {
    private List<MenuMatchData> _menuMatchDataList = new List<MenuMatchData>();

    public MenuUpdateData_MenuMatch(){}
	
    public override void Init( System.DateTime dateTime, MenuDataManager menuDataManager )
    {
      base.Init( dateTime, menuDataManager );
      _menuMatchDataList.Clear();

      List<MenuMatchDataM> menuDataMList = MenuMatchDataM.GetDataMList();
      // Requires the event cache to be already built for this time; MenuDataManager.Init
      // guarantees this by initializing events first.
      Dictionary<int, EventDataM> eventDataMDic = menuDataManager.GetEventDataMDic();
      foreach( MenuMatchDataM data in menuDataMList )
      {
        // Same scheme as for events: ended banners are dropped, and banners that have not started
        // only lower _nextUpdateTime.
        if( data.IsEnd( dateTime ) ) continue;

        if( !data.IsStart( dateTime ) )  // 開始時刻を過ぎていないなら、開始時刻を更新日時に加算して、終了。
        {
          System.DateTime start_time = TimeManager.String2DateTime2( data._start_time );
          if( start_time.CompareTo( _nextUpdateTime ) < 0 ){
            _nextUpdateTime = start_time;
          }
          continue;
        }

        // イベントIDから、イベント情報を引く
        int eventID = data._event_id;
        EventDataM eventDataM = null;
        // An event id of -1 stands for no event. A real id that is absent from the event cache
        // also leaves eventDataM null.
        if( eventID != -1 ) // 無効IDなら固定の遷移を設定する。
        {
          if( eventDataMDic.ContainsKey( eventID ) )
          {
            eventDataM = eventDataMDic[eventID];
          }
        }
        
        MenuMatchData menuMatchData = new MenuMatchData( data, eventDataM, dateTime );
        _menuMatchDataList.Add( menuMatchData );
                
        // For this transition, the record's image path is replaced with the one for the weekday of
        // _lastUpdateTime. The change is made on the shared MenuMatchDataM object.
        if( menuMatchData._transition == "league2_select%1%-1" )
        {
          data._img_path = GetExshibisionImgPath();
        }
      }
    }


    /// <summary>
    /// 曜日で親善試合の画像を変える
    /// </summary>
    string GetExshibisionImgPath()
    {
      string img_path = string.Empty;
      // Every DayOfWeek value has a case, so the empty initial value is never returned.
      switch( _lastUpdateTime.DayOfWeek )
      {
      case DayOfWeek.Monday:
        img_path = "menu/match/3_exhibition_mon.png";
        break;
      case DayOfWeek.Tuesday:
        img_path = "menu/match/3_exhibition_tue.png";
        break;
      case DayOfWeek.Wednesday:
        img_path = "menu/match/3_exhibition_wed.png";
        break;
      case DayOfWeek.Thursday:
        img_path = "menu/match/3_exhibition_thu.png";
        break;
      case DayOfWeek.Friday:
        img_path = "menu/match/3_exhibition_fri.png";
        break;
      case DayOfWeek.Saturday:
        img_path = "menu/match/3_exhibition_sat.png";
        break;
      case DayOfWeek.Sunday:
        img_path = "menu/match/3_exhibition_sun.png";
        break;
      }
      return img_path;
    }


    public List<MenuMatchData> GetMenuMatchDataList()
    {
      return _menuMatchDataList;
    }

    public void RemoveOutPeriodData()
    {
      if( _menuMatchDataList == null || _menuMatchDataList.Count == 0 ) return;

      DateTime time = _menuDataManager.GetInitDateTime();

      List<MenuMatchData> removeList = new List<MenuMatchData>();
      // Matches are collected first and removed afterward, so the list is not changed during
      // enumeration.
      foreach( MenuMatchData data in _menuMatchDataList )
      {
        if( !data._menuMatchDataM.IsInPeriod( time ) ) removeList.Add( data );
      }

      foreach( MenuMatchData data in removeList )
      {
        _menuMatchDataList.Remove( data );
      }
    }
  }

  class MenuUpdateData_Vote : MenuUpdateData
  {
    private RankingVoteDataM _rankingVoteDataM;

    public MenuUpdateData_Vote(){}

    public override void Init( System.DateTime dateTime, MenuDataManager menuDataManager )
    {
      base.Init( dateTime, menuDataManager );

      List<RankingVoteDataM> lstRankingVoteDataM = RankingVoteDataM.GetDataMList();
      _rankingVoteDataM = null;
      foreach( RankingVoteDataM data in lstRankingVoteDataM )
      {
        // If several votes are running at once, the last one in list order is kept.
        if( data.IsEnd( dateTime ) ) continue;
        
        if( !data.IsStart( dateTime ) )  // 開始時刻を過ぎていないなら、開始時刻を更新日時に加算して、終了。
        {
          DateTime start_time = data._start_time;
          if( start_time.CompareTo( _nextUpdateTime ) < 0 ){
            _nextUpdateTime = start_time;
          }
          continue;
        }

        _rankingVoteDataM = data;
      }
    }

    public RankingVoteDataM GetRankingVoteDataM()
    {
      return _rankingVoteDataM;
    }

    public void RemoveOutPeriodData()
    {
      if( _rankingVoteDataM == null ) return;

      DateTime time = _menuDataManager.GetInitDateTime();
      
      if( !_rankingVoteDataM.IsInPeriod( time ) ) _rankingVoteDataM = null;
    }
  }
}
