/*
 * Drives the challenge list screen, tracking daily, total and event challenges, their claimable
 * rewards and their "new" badges. InitScene wires the three list components and sends
 * get_challenge. Success then builds the condition and type data, sorts the response, starts icon
 * loads and sets _success_flg, which IsStartSceneOK polls along with menu, speech and asset
 * loading. Preparation builds the lists and binds the tabs and the receive-all button. Single and
 * bulk claims bump the cached stage in _user_data_ary and rebuild lists. DestoryScene reports the
 * accumulated new flags to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameLib;
using LitJson;

namespace Challenge
{
	public class ChallengeSceneManager : CommonManager
	{
		#region SerializeMember
		[SerializeField] ScrollControl				_scroll_camera;
		[SerializeField] ScrollControlListBar[]		_bar;
		[SerializeField] ScrollControlButton[]		_tab;
		[SerializeField] NaviChara					_navi_chara;
		[SerializeField] TextUnit					_clear_noclear_num;
		[SerializeField] ButtonAction				_recieve_all;
		[SerializeField] GameObject					_recieve_all_disable;
		[SerializeField] ChallengeRecieveDialog		_dialog_all_recieve;
		[SerializeField] ChallengeRecieveReward		_challenge_recieve_reward;
		[SerializeField] ChallengeDetail			_challenge_detail;
		#endregion

		#region memberVariable
		/// <summary>
		/// Set only at the end of Success; until then IsStartSceneOK returns false, so the scene
		/// cannot start before the response is sorted.
		/// </summary>
		private bool						_success_flg		= false;
		/// <summary>
		/// Tab id as a ChallengeType value (0 daily, 1 total, 2 event), not the index of the tab
		/// button pressed.
		/// </summary>
		private int							_now_tab_id			= 0;
		/// <summary>
		/// Raised when any list reports a claimable reward and lowered in RecieveAll, so a second
		/// tap cannot send a second bulk request while one is pending.
		/// </summary>
		private bool						_recieve_all_flg	= false;
		private	ChallengeDaily				_challenge_daily;
		private ChallengeTotal				_challenge_total;
		private ChallengeVenus				_challenge_venus;
		/// <summary>
		/// Keyed by integer challenge id, filled from user_challenge_data in pigeonholeData; every
		/// id passed to the flag accessors must already be a key or the indexer throws.
		/// </summary>
		private	Dictionary<int, NewFlgData>	_new_flg_data_ary	= new Dictionary<int, NewFlgData>();
		/// <summary>
		/// One entry per ChallengeType index, holding the claimable result each list's InitItemList
		/// returned last time it was rebuilt.
		/// </summary>
		private bool[]						_recieve_all_chk	= new bool[3];
		private	HttpLoader					_http_loader		= new HttpLoader();
		/// <summary>
		/// Per-user progress keyed by challenge id as a string; each value is a dictionary with at
		/// least now_stage and new_flg.
		/// </summary>
		private Dictionary<string, object>	_user_data_ary		= new Dictionary<string, object>();
		/// <summary>
		/// These three hold the legacy challenge_data entries sorted by challenge_wide_type, each
		/// keyed by challenge id with a per-stage dictionary as value; a non-empty _dairyData also
		/// selects the legacy path in UpdateTabNumber.
		/// </summary>
		private Dictionary<string, object>	_dairyData			= new Dictionary<string, object>();
		private Dictionary<string, object>	_totalData			= new Dictionary<string, object>();
		private Dictionary<string, object>	_eventData			= new Dictionary<string, object>();
		/// <summary>
		/// Hour of day at which daily challenges roll over, read from daily_update_time;
		/// GetDailyEndTime depends on it, so it must be set before any list is built.
		/// </summary>
		private	int							_dailyEndHour;
		private ChallengeCondiitonDataMManager	_challenge_condition_data_m_manager;
		/// <summary>
		/// Challenge type master data keyed by _challenge_id, passed to each list's InitItemList.
		/// </summary>
		private Dictionary<int, ChallengeTypeDataM>	_challenge_type_data_m_dic = new Dictionary<int, ChallengeTypeDataM>();
		#endregion

		#region enumAndStruct
		/// <summary>
		/// Numeric values 0, 1 and 2 match both the server's challenge_wide_type and the tab ids
		/// stored in _now_tab_id.
		/// </summary>
		public enum ChallengeType
		{
			DAILY,
			TOTAL,
			EVENT
		}

		/// <summary>
		/// _new_flg is the value sent to the server on exit and cleared once the user's current
		/// stage is shown; _draw_new_flg is what GetNewFlg reports for the badge and only catches
		/// up to _new_flg in UpdateDrawNewFlg.
		/// </summary>
		private class NewFlgData
		{
			public int _challenge_id;
			public bool _new_flg;
			public bool _draw_new_flg;
		}
		#endregion
		public ChallengeRecieveReward	GetChallengeRecieveReward(){return _challenge_recieve_reward;}
		public ChallengeDetail			GetChallengeDetail(){return _challenge_detail;}

		/** 初期化 */
		public override void InitScene()
		{
			// The three list components are expected on this same GameObject; each receives this
			// manager so it can call back into AfterRecieve and the flag accessors.
			_challenge_daily	= gameObject.GetComponent<ChallengeDaily>();
			_challenge_total	= gameObject.GetComponent<ChallengeTotal>();
			_challenge_venus	= gameObject.GetComponent<ChallengeVenus>();
			_challenge_daily.SetChallengeSceneManager( this );
			_challenge_total.SetChallengeSceneManager( this );
			_challenge_venus.SetChallengeSceneManager( this );
			
			GameMgr.GetInstance().RequestMenuResponse();

			LoadBGAsset( "ChallengeSceneManager" );

			// The request body is empty; completion goes to Success, which must run before
			// Preparation because the lists read the data it builds.
			string			webserver_url = Common.GetWebServerURL( "web/challenge/get_challenge.php" );
			Dictionary<string, object>	send_data = new Dictionary<string, object>();
			_http_loader.Startup();
			_http_loader.AddRequest( "get_challenge", webserver_url, send_data, HttpRequest2.SIMPLE_MODE.NONE, true );
			_http_loader.SetCmpCallback( Success );
			_http_loader.StartRequest();


			_scroll_camera.Init( 0, true );
			_scroll_camera.ScrollIn( 0.0f );

			AudioManager.LoadSe( "se_0107" );
		}

		/** シーン外部アセット準備が完了しているかどうか */
		public override bool IsStartSceneOK()
		{
			// Polled until true: the menu must be initialised, the get_challenge response handled,
			// the navi speech data loaded and every asset registered under the
			// ChallengeSceneManager key finished.
			if( ! GameMgr.GetInstance().IsFinishInitMenu() )
			{
				return false;
			}
			if( _success_flg )
			{
				if( NaviChara.IsLoadingSerifData() ){ return false; }

				GameAssetMgr	asset_mgr = Singleton<GameAssetMgr>.GetInstance();
				return asset_mgr.IsEndLoadAsset( "ChallengeSceneManager" );
			}
			return false;
		}

		/** シーンを開始させる */
		public override void StartScene()
		{	
			SetupBG();

			// ナビキャラ用意
			_navi_chara.SetSerifForList( NaviChara.PLACE_ID.CHALLENGE, -1, null );
			_navi_chara.UpdateComment( -1 );
		}

		/** シーンを終了させる */
		public override void DestoryScene()
		{
			// Sent first so the flags gathered during the visit reach the server before scene
			// assets are released.
			SendNewFlg();

			AudioManager.UnloadSe( "se_0107" );

			//	ロードしていたアセットファイルを開放
			GameAssetMgr	asset_mgr = Singleton<GameAssetMgr>.GetInstance();
			asset_mgr.ReleaseAsset( "ChallengeSceneManager", false );
			// ナビキャラ用アセットデータ破棄
			NaviChara.ReleaseAssetSerifData();
		}

		private void SendNewFlg()
		{
			// メニュー以外に遷移したとき、キャハトのメニュー通知をなくすためのhttp通信をしておく
			if( _new_flg_data_ary.Count > 0 )
			{
				// Builds a pipe-delimited string of id,flag pairs, e.g. ids 12 (true) and 15
				// (false) give "|12,True|15,False|", since bool.ToString yields True or False.
				string	exe_new_flg_datas	= string.Empty;
				foreach( int chl_id in _new_flg_data_ary.Keys )
				{
					exe_new_flg_datas += "|" + chl_id.ToString() + "," + _new_flg_data_ary[chl_id]._new_flg.ToString();
				}
				exe_new_flg_datas	+= "|";

				// A separate loader with no completion callback, so the scene does not wait for or
				// react to this reply.
				HttpLoader				loader			= new HttpLoader();
				string					webserver_url	= Common.GetWebServerURL( "web/challenge/exe_after_challenge.php" );
				Dictionary<string, object>	send_data	= new Dictionary<string, object>();
				send_data.Add( "str_new_flg_datas", exe_new_flg_datas );
				loader.Startup();
				loader.AddRequest( "AfterChallenge", webserver_url, send_data, HttpRequest2.SIMPLE_MODE.NONE, true );
				loader.StartRequest();
			}
		}

		/** リスポンスデータ */
		public override void Preparation()
		{
			// Requires Success to have run, since the non-legacy branch of UpdateAllList reads
			// _challenge_condition_data_m_manager.
			UpdateAllList();

			Dictionary<string, object>	ret_data	= _http_loader.GetResponceData( "get_challenge" );

			_recieve_all.SetActionFunction( RecieveAll );

			_now_tab_id = 0;
			UpdateTabNumber( _now_tab_id );
			// Each tab rebuilds only its own list, refreshes the counter and new flags, then
			// copies _new_flg into _draw_new_flg; tab 1 maps to EVENT (2) and tab 2 to TOTAL (1).
			_tab[0].SetActionFunction( () =>
			{
				_now_tab_id = 0;
				UpdateList( _now_tab_id );
				UpdateTabNumber( _now_tab_id );
				UpdateDrawNewFlg();
			});

			_tab[1].SetActionFunction( () =>
			{
				_now_tab_id = 2;
				UpdateList( _now_tab_id );
				UpdateTabNumber( _now_tab_id );
				UpdateDrawNewFlg();
			});

			_tab[2].SetActionFunction( () =>
			{
				_now_tab_id = 1;
				UpdateList( _now_tab_id );
				UpdateTabNumber( _now_tab_id );
				UpdateDrawNewFlg();
			});

			_dialog_all_recieve.Init();
		}


		/** get_challengeのリスポンス成功時の処理 */
		private void Success( HttpLoader http_loader )
		{
			// Completion callback for get_challenge; the condition and type data are built only
			// when the response carries out_challenge_id_ary, otherwise the legacy challenge_data
			// path is used later.
			Dictionary<string, object> data	= http_loader.GetResponceData( "get_challenge" );

			if(data.ContainsKey("out_challenge_id_ary"))
			{
				Dictionary<string, object> out_challenge_id_ary = (Dictionary<string, object>)data[ "out_challenge_id_ary" ];
				List<int> out_challenge_ids = new List<int>();
				foreach(KeyValuePair<string, object> e in out_challenge_id_ary)
				{
					out_challenge_ids.Add( int.Parse( e.Value.ToString() ) );
				}
				DateTime now = TimeManager.GetNowDateTime();
				// Condition master data is read from a local file for the current time, with
				// out_challenge_ids passed along to filter it.
				List<ChallengeCondiitonDataM> challenge_condition_data_m_list = ChallengeCondiitonDataM.LoadGetChallengeCondiitonDataMList_fromFile( now, out_challenge_ids );	
				_challenge_condition_data_m_manager = ChallengeCondiitonDataMManager.createData( challenge_condition_data_m_list );


				// Fallback when the server gives no reset time: GetWeeklyEndTime on now plus seven
				// days yields the first weekly reset after now.
				DateTime end_date = GetWeeklyEndTime( TimeManager.GetNowDateTime().AddDays( 7.0d ));
				if( data.ContainsKey( "weekly_reset_time" ) )
				{
					end_date	= TimeManager.String2DateTime2( data[ "weekly_reset_time" ].ToString() );
				}
				string end_date_str		= TimeManager.DateTime2String( end_date, "yyyyMMddHHmmss" );
				// Every event condition gets the same weekly end date, overriding whatever the
				// file held.
				foreach( ChallengeCondiitonDataM challenge_condiiton_data_m in _challenge_condition_data_m_manager._event_data_m_factory._data_m_list )
				{
					challenge_condiiton_data_m._end_date	= end_date_str;
				}

				List<ChallengeTypeDataM> challenge_type_data_m_list = ChallengeTypeDataM.LoadGetChallengeTypeDataMList_fromFile();
				foreach( ChallengeTypeDataM challenge_type_data_m in challenge_type_data_m_list )
				{
					// Dictionary.Add throws if two type rows share a _challenge_id.
					_challenge_type_data_m_dic.Add( challenge_type_data_m._challenge_id, challenge_type_data_m );
				}
			}
			
			// Must run before _success_flg is set, since it fills _user_data_ary, _dailyEndHour
			// and the new flags that every later list build reads.
			pigeonholeData();

			// Queues icon loads under the scene key; IsStartSceneOK waits for them through
			// IsEndLoadAsset.
			LoadSprite();

			// ナビキャラ用アセットデータ取得
			NaviChara.LoadSerifData( this, new List<int>(){-1}, 103 );
			// メニュー設定
			GameMgr.GetInstance().InitStartMenu();
			GameMgr.GetInstance().InitFooterManager( MenuHiddenFooterManager.FooterType.Common );

			// Set last so IsStartSceneOK sees true only after all the setup above has finished.
			_success_flg = true;
		}
		
		/// <summary>
		/// Rebuilds all three lists, each from legacy message_data_ary if present, otherwise from
		/// the condition factories, and stores each list's claimable result for the receive-all
		/// button.
		/// </summary>
		public void UpdateAllList()
		{
			Dictionary<string, object>	data	= _http_loader.GetResponceData( "get_challenge" );
			// Daily lists receive the next rollover, computed fresh on each rebuild.
			DateTime dailyEndTime = GetDailyEndTime( TimeManager.GetNowDateTime() );
			if(data.ContainsKey("message_data_ary"))
			{
				Dictionary<string, object> challenge_data_a = (Dictionary<string, object>)data["message_data_ary"];
				_recieve_all_chk[0] = _challenge_daily.InitItemList_old( _dairyData, challenge_data_a, _user_data_ary, dailyEndTime );
				_recieve_all_chk[1] = _challenge_total.InitItemList_old( _totalData, challenge_data_a, _user_data_ary );
				_recieve_all_chk[2] = _challenge_venus.InitItemList_old( _eventData, challenge_data_a, _user_data_ary );
			}
			else
			{
				_recieve_all_chk[0] = _challenge_daily.InitItemList( _challenge_condition_data_m_manager._daily_data_m_factory, _challenge_type_data_m_dic, _user_data_ary, dailyEndTime );
				_recieve_all_chk[1] = _challenge_total.InitItemList( _challenge_condition_data_m_manager._total_data_m_factory, _challenge_type_data_m_dic, _user_data_ary );
				_recieve_all_chk[2] = _challenge_venus.InitItemList( _challenge_condition_data_m_manager._event_data_m_factory, _challenge_type_data_m_dic, _user_data_ary );
			}

			// The active button and its disabled placeholder are toggled opposite each other; any
			// one claimable list is enough to enable bulk receive.
			if( _recieve_all_chk[0] || _recieve_all_chk[1] || _recieve_all_chk[2] )
			{
				_recieve_all_flg = true;
				_recieve_all.gameObject.SetActive( true );
				_recieve_all_disable.SetActive( false );
			}
			else
			{
				_recieve_all.gameObject.SetActive( false );
				_recieve_all_disable.SetActive( true );
			}

			// Bars are rescaled after rebuilding, since list lengths may have changed.
			for( int i = 0; i < _bar.Length; ++i )
			{
				_bar[i].SetScale();
			}
		}

		/// <summary>
		/// Same as UpdateAllList but rebuilds only the list for cType; an int outside 0 to 2
		/// matches no case and rebuilds nothing.
		/// </summary>
		public void UpdateList( int cType )
		{
			Dictionary<string, object>	data	= _http_loader.GetResponceData( "get_challenge" );

			DateTime dailyEndTime = GetDailyEndTime( TimeManager.GetNowDateTime() );
			if(data.ContainsKey("message_data_ary"))
			{
				Dictionary<string, object> challenge_data_a = (Dictionary<string, object>)data["message_data_ary"];
				switch( (ChallengeType)cType )
				{
				case ChallengeType.DAILY:
					_recieve_all_chk[0] = _challenge_daily.InitItemList_old( _dairyData, challenge_data_a, _user_data_ary, dailyEndTime );
					break;

				case ChallengeType.TOTAL:
					_recieve_all_chk[1] = _challenge_total.InitItemList_old( _totalData, challenge_data_a, _user_data_ary );
					break;

				case ChallengeType.EVENT:
					_recieve_all_chk[2] = _challenge_venus.InitItemList_old( _eventData, challenge_data_a, _user_data_ary );
					break;
				}
			}
			else
			{
				switch( (ChallengeType)cType )
				{
				case ChallengeType.DAILY:
					_recieve_all_chk[0] = _challenge_daily.InitItemList( _challenge_condition_data_m_manager._daily_data_m_factory, _challenge_type_data_m_dic, _user_data_ary, dailyEndTime );
					break;
				
				case ChallengeType.TOTAL:
					_recieve_all_chk[1] = _challenge_total.InitItemList( _challenge_condition_data_m_manager._total_data_m_factory, _challenge_type_data_m_dic, _user_data_ary );
					break;
				
				case ChallengeType.EVENT:
					_recieve_all_chk[2] = _challenge_venus.InitItemList( _challenge_condition_data_m_manager._event_data_m_factory, _challenge_type_data_m_dic, _user_data_ary );
					break;
				}

			}

			// Button state is recomputed from all three cached results, so the untouched lists
			// still count from their last rebuild.
			if( _recieve_all_chk[0] || _recieve_all_chk[1] || _recieve_all_chk[2] )
			{
				_recieve_all_flg = true;
				_recieve_all.gameObject.SetActive( true );
				_recieve_all_disable.SetActive( false );
			}
			else
			{
				_recieve_all.gameObject.SetActive( false );
				_recieve_all_disable.SetActive( true );
			}
		}

		/// <summary>
		/// Advances the cached now_stage by one so rebuilt lists show the next stage; the parsed
		/// value is written back as an int, and an unknown id throws.
		/// </summary>
		public void UpdateUserStage( string challenge_id )
		{
			Dictionary<string, object> user_data = (Dictionary<string, object>)_user_data_ary[challenge_id];
			int stage = int.Parse(user_data["now_stage"].ToString());
			user_data["now_stage"] = stage + 1;
		}

		/// <summary>
		/// Switches every list between clear and no-clear views, then rescales each bar and scrolls
		/// it back to the top.
		/// </summary>
		private void ChangeClearTab( bool no_clear_flg )
		{
			_challenge_daily.ChangeScrollList( no_clear_flg, true );
			_challenge_total.ChangeScrollList( no_clear_flg, true );
			_challenge_venus.ChangeScrollList( no_clear_flg, true );

			for( int i=0; i<_bar.Length; ++i )
			{
				_bar[i].SetScale();
				_bar[i].SetPos_fromRate( 0.0f );
			}
		}

		/** リスポンスデータからチャレンジの種類ごとにデータを仕分けする */ 
		private void pigeonholeData()
		{
			// user_challenge_data and daily_update_time are read without a presence check, so a
			// response lacking either throws here.
			Dictionary<string, object>	data	= _http_loader.GetResponceData( "get_challenge" );

			_user_data_ary	= (Dictionary<string, object>)data["user_challenge_data"];	

			_dailyEndHour	= int.Parse( data["daily_update_time"].ToString() );

			// challenge_data maps challenge id to a dictionary keyed by stage number; date strings
			// in each stage are replaced in place with DateTime values.
			if(data.ContainsKey("challenge_data"))
			{
				Dictionary<string, object> challenge_data = (Dictionary<string, object>)data["challenge_data"];
				foreach( string key in challenge_data.Keys )
				{
					Boolean first = true;
					Dictionary<string, object> challenge = (Dictionary<string, object>)challenge_data[key];
					foreach( string time in challenge.Keys )
					{
						Dictionary<string, object> ch_d = (Dictionary<string, object>)challenge[time];

						// 日付型に変換
						if (ch_d["start_date"] != null)
						{
							ch_d["start_date"] = TimeManager.String2DateTime (ch_d ["start_date"].ToString ());
						}
						if (ch_d["end_date"] != null)
						{
							ch_d["end_date"] = TimeManager.String2DateTime (ch_d ["end_date"].ToString ());
						}

						// Only the first stage's challenge_wide_type decides the group; the whole
						// challenge, all its stages included, is stored under that group. Types
						// outside 0 to 2 go to none.
						if(first)
						{
							int type = int.Parse(ch_d["challenge_wide_type"].ToString());
							switch((ChallengeType)type)
							{
							case ChallengeType.DAILY:
								_dairyData.Add(key, challenge); 
								break;

							case ChallengeType.TOTAL:
								_totalData.Add(key, challenge);
								break;

							case ChallengeType.EVENT:
								_eventData.Add(key, challenge);
								break;
							}
							first = false;
						}
					}
				}
			}
			// One NewFlgData per user challenge; any non-zero new_flg counts as new, and the draw
			// flag starts equal to it.
			foreach( string key in _user_data_ary.Keys )
			{
				Dictionary<string, object>	user_challenge_data		= (Dictionary<string, object>)_user_data_ary[key];
				NewFlgData	new_flg_data	= new NewFlgData();
				new_flg_data._challenge_id	= int.Parse( key );
				new_flg_data._new_flg		= int.Parse( user_challenge_data[ "new_flg" ].ToString() ) != 0;
				new_flg_data._draw_new_flg	= new_flg_data._new_flg;
				_new_flg_data_ary.Add( new_flg_data._challenge_id, new_flg_data );
			}
		}
		
		/// <summary>
		/// Next daily rollover: with _dailyEndHour 5, 10:30 gives tomorrow 05:00 and 03:00 gives
		/// today 05:00; an hour equal to the end hour already counts as past.
		/// </summary>
		private DateTime GetDailyEndTime(DateTime date)
		{
			if (date.Hour >= _dailyEndHour)
			{
				DateTime date2 = new DateTime(date.Year, date.Month, date.Day, _dailyEndHour, 0, 0);
				date2 = date2.AddDays(1);
				return date2;
			}
			return new DateTime(date.Year, date.Month, date.Day, _dailyEndHour, 0, 0);
		}
		/// <summary>
		/// Floors date to the latest weekly reset at or before it, e.g. a date nine days after some
		/// reset floors to seven days after it, so calling with now plus seven days returns the
		/// next reset.
		/// </summary>
		private DateTime GetWeeklyEndTime(DateTime date)
		{
			//基準日(毎週月曜日AM3時)
			DateTime milestone = new DateTime(2015, 11, 16, 3, 0, 0);
			//基準日と本日の秒数の差
			int milestone_sec = (int)TimeManager.convDateTimeToUnixTime (milestone);
			int date_sec = (int)TimeManager.convDateTimeToUnixTime (date);
			// Seconds since the reference Monday 03:00. 604800 is 7×86400, so week_num is the number
			// of whole weeks elapsed. Integer division truncates toward zero.
			int diff_sec = date_sec-milestone_sec;
			//基準日と本日の差を週で求める
			int week_num = diff_sec/604800;
			//直近のイベント更新時間を秒数で求める
			int update_sec = milestone_sec+week_num*604800;
			//直近のイベント更新時間の日時を返す
			return TimeManager.convUnixTimeToDateTime(update_sec);
		}


		/** アイテムアイコン読み込みを行う */
		private void LoadSprite()
		{
			// Starts an icon load for each challenge's reward so it is ready when lists draw; all
			// loads share the scene key released in DestoryScene.
			GameAssetMgr	asset_mgr = Singleton<GameAssetMgr>.GetInstance();
			List<string>	item_icon_name_ary		= new List<string>();
			List<string>	chara_icon_name_ary		= new List<string>();

			Dictionary<string, object>	data	= _http_loader.GetResponceData( "get_challenge" );
			if(data.ContainsKey("challenge_data"))
			{
				Dictionary<string, object> challenge_data = (Dictionary<string, object>)data["challenge_data"];
				foreach( string	key in challenge_data.Keys )
				{
					Dictionary<string, object> challenge = (Dictionary<string, object>)challenge_data[key];
					foreach( string	key2 in challenge.Keys )
					{
						Dictionary<string, object> ch_d = (Dictionary<string, object>)challenge[key2];
						Dictionary<string, object> expand = (Dictionary<string, object>)ch_d["reward_expand"];
						// Only the reward under key "0" of each stage is inspected.
						Dictionary<string, object> reward = (Dictionary<string, object>)expand["0"];
						string id = reward["id"].ToString();
						string type = reward["type"].ToString();
						// Type 1 rewards load a character icon for each appearance entry using its
						// chara_id, pose and costume; type 3 loads the fixed item icon 4; others
						// load the item icon named by id.
						if(int.Parse(type) == 1)
						{
							Dictionary<string, object> extra = (Dictionary<string, object>)reward["extra"];
							Dictionary<string, object> data2 = (Dictionary<string, object>)extra["data"];
							Dictionary<string, object> ad    = (Dictionary<string, object>)data2["appearance_data"];
							foreach(KeyValuePair<string, object> kvp in ad)
							{
								Dictionary<string, object> chara = (Dictionary<string, object>)kvp.Value;
								int chara_id = int.Parse( chara["chara_id"].ToString() );
								int type_id = int.Parse( chara["costume"].ToString() );
								int pose = int.Parse( chara["pose"].ToString() );
								asset_mgr.StartLoadAsset_CharaIcon(this, chara_id, pose, type_id, "ChallengeSceneManager" );
							}
						}
						else if(int.Parse(type) == 3)
						{
							asset_mgr.StartLoadAsset_Item(this, 4, "ChallengeSceneManager" );
						}
						else
						{
							asset_mgr.StartLoadAsset_Item(this, int.Parse(id), "ChallengeSceneManager" );
						}
					}
				}
			}
			else
			{
				// Non-legacy path: the same three-way choice made on each condition's reward
				// object type.
				List<ChallengeCondiitonDataM> challenge_contidion_data_m_list = _challenge_condition_data_m_manager._data_m_list;
				foreach(ChallengeCondiitonDataM challenge in challenge_contidion_data_m_list)
				{
					ObjectData object_data = challenge._reward_obj_data;
					if(object_data._type == ObjectManager.OBJECT_TYPE_CHARA)
					{
						asset_mgr.StartLoadAsset_CharaIcon(this, object_data._id, object_data._chara_pose, object_data._chara_costume, "ChallengeSceneManager" );
					}
					else if(object_data._type == ObjectManager.OBJECT_TYPE_G)
					{
						asset_mgr.StartLoadAsset_Item(this, 4, "ChallengeSceneManager" );
					}
					else
					{
						asset_mgr.StartLoadAsset_Item(this, object_data._id, "ChallengeSceneManager" );
					}
				}
			}
		}

		/** チャレンジ報酬受け取り後の結果を記録しておく  */
		public void AfterRecieve( int challenge_type, string challenge_id )
		{
			// 受け取り後のデータで上書きする
			UpdateUserStage( challenge_id );
			// The stage bump just above must come first so that this rebuild and the tab counter
			// reflect the claimed stage.
			UpdateList( challenge_type );
			UpdateTabNumber( _now_tab_id );
			int complete = Singleton<UserInfo>.GetInstance().challengeNum;
		}

		/** 一括受け取りを開始する */
		private void RecieveAll()
		{
			// Drops the tap if nothing was claimable or a bulk request is already outstanding.
			if( ! _recieve_all_flg )
			{
				return;
			}
			_recieve_all_flg = false;

			HttpLoader		loader			= new HttpLoader();
			String			webserver_url	= Common.GetWebServerURL( "web/challenge/exe_present_challenge_all.php" );
			Dictionary<string, object>	send_data	= new Dictionary<string, object>();
			loader.Startup();
			loader.AddRequest( "ChallengeRecieveAll", webserver_url, send_data, HttpRequest2.SIMPLE_MODE.NONE, true );
			loader.SetCmpCallback( SuccessRecieveAll );
			loader.StartRequest();
		}

		/** 一括受け取りが成功した */ 
		private void SuccessRecieveAll( HttpLoader http_loader )
		{
			// update_ids values are challenge ids; each claimed challenge advances one stage and
			// is marked new for both the server and the badge.
			Dictionary<string, object>	data	= http_loader.GetResponceData( "ChallengeRecieveAll" );
			Dictionary<string, object>	update_ids	= (Dictionary<string, object>)data[ "update_ids" ];
			Dictionary<string, object>	reward_data	= (Dictionary<string, object>)data[ "reward_data" ];
			foreach( string key in update_ids.Keys )
			{
				UpdateUserStage( update_ids[ key ].ToString() );
				// Indexes _new_flg_data_ary directly, so an id unknown to pigeonholeData throws.
				SetNewFlg(int.Parse(update_ids[key].ToString()), true);
				SetDrawNewFlg(int.Parse(update_ids[key].ToString()), true);
			}
			// 受け取り後のデータで上書きする
			UpdateAllList();
			// Rebuilt lists come before the reward dialog so the screen behind it already shows
			// the claimed state.
			UpdateTabNumber( _now_tab_id );
			_dialog_all_recieve.ShowWindow( reward_data );

			int complete = Singleton<UserInfo>.GetInstance().challengeNum;
		}

		/** 達成度を反映する */
		private void UpdateTabNumber( int tab_id )
		{
			// Shows "cleared/not cleared" for the current tab, e.g. "3/10", then clears new flags
			// for challenges of that type that are at a known stage.
			if( tab_id == 0 )
			{
				string	tab_number	= _challenge_daily.GetClearNum().ToString() + "/" + _challenge_daily.GetNoClearNum().ToString();
				_clear_noclear_num.SetText( tab_number, 0 );
			}
			else if( tab_id == 1 )
			{
				string	tab_number	= _challenge_total.GetClearNum().ToString() + "/" + _challenge_total.GetNoClearNum().ToString();
				_clear_noclear_num.SetText( tab_number, 0 );
			}
			else if( tab_id == 2 )
			{
				string	tab_number	= _challenge_venus.GetClearNum().ToString() + "/" + _challenge_venus.GetNoClearNum().ToString();
				_clear_noclear_num.SetText( tab_number, 0 );
			}

			// Legacy data is detected by a non-empty _dairyData, not by message_data_ary as in the
			// list builders.
			if(_dairyData.Count > 0)
			{
				ShowChallenge_old( (ChallengeType)tab_id );
			}
			else
			{
				ShowChallenge( (ChallengeType)tab_id );
			}
		}

		/// <summary>
		/// Changes only the value sent on exit; the badge keeps showing the old state until
		/// SetDrawNewFlg or UpdateDrawNewFlg.
		/// </summary>
		public void SetNewFlg( int challenge_id, bool _new_flg)
		{
			_new_flg_data_ary[challenge_id]._challenge_id = challenge_id;
			_new_flg_data_ary[challenge_id]._new_flg = _new_flg;
		}

		public bool GetNewFlg( int challenge_id )
		{
			// Returns the draw flag, not the server flag, so badges stay stable while the user is
			// on a tab.
			return _new_flg_data_ary[ challenge_id ]._draw_new_flg;
		}

		public void SetDrawNewFlg( int challenge_id, bool _new_flg )
		{
			_new_flg_data_ary[ challenge_id ]._draw_new_flg	= _new_flg;
		}

		/// <summary>
		/// Syncs every badge to the current server flag; tab switches call it after UpdateTabNumber
		/// so flags cleared while viewing take effect.
		/// </summary>
		private void UpdateDrawNewFlg()
		{
			foreach( int challenge_id in _new_flg_data_ary.Keys )
			{
				_new_flg_data_ary[ challenge_id ]._draw_new_flg	= _new_flg_data_ary[ challenge_id ]._new_flg;
			}
		}

		/// <summary>
		/// For each challenge of the given type, a now_stage matching one of its stage keys means
		/// the user has seen it, so its new flag is cleared; a user entry missing for a challenge
		/// id throws.
		/// </summary>
		private void ShowChallenge_old( ChallengeType type)
		{
			Dictionary<string, object> challenges = null;
			switch (type)
			{
			case ChallengeType.DAILY:
				challenges = _dairyData; break;

			case ChallengeType.TOTAL:
				challenges = _totalData; break;

			case ChallengeType.EVENT:
				challenges = _eventData; break;
			}
			foreach (string key in challenges.Keys)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)challenges[key];
				Dictionary<string, object> user_data = (Dictionary<string, object>)_user_data_ary[key];
				int user_stage = int.Parse (user_data ["now_stage"].ToString ());
				foreach (string key2 in data.Keys)
				{
					Dictionary<string, object> c_data = (Dictionary<string, object>)data [key2];
					int stage = int.Parse (key2);
					if (user_stage == stage)
					{
						_new_flg_data_ary [int.Parse (key)]._new_flg = false;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Same rule as ShowChallenge_old, using the condition factory for the type; each
		/// order-number entry is keyed by challenge id and its conditions by stage.
		/// </summary>
		private void ShowChallenge( ChallengeType type)
		{
			ChallengeCondiitonDataMFactoryByType chal_tmp = null;
			switch (type)
			{
			case ChallengeType.DAILY: {
					chal_tmp = _challenge_condition_data_m_manager._daily_data_m_factory; break;
				} 

			case ChallengeType.TOTAL:
				chal_tmp = _challenge_condition_data_m_manager._total_data_m_factory; break;

			case ChallengeType.EVENT:
				chal_tmp = _challenge_condition_data_m_manager._event_data_m_factory; break;
			}
			foreach (var kv in  chal_tmp._data_dic_by_order_no_dic)
			{
				int challenge_id	= kv.Key;
				Dictionary<string, object> user_data = (Dictionary<string, object>)_user_data_ary [challenge_id.ToString ()];
				int user_stage = int.Parse (user_data ["now_stage"].ToString ());
				foreach(var kv2 in kv.Value._challenge_condiiton_data_m_dic)
				{
					int des	= kv2.Key;
					// A user whose now_stage matches no stage in the dictionary keeps the new
					// flag.
					if (user_stage == des)
					{
						_new_flg_data_ary [challenge_id]._new_flg = false;
						break;
					}
				}
			}
		}
	}
}
