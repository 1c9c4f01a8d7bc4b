/*
 * Provides a debug panel for inspecting and editing the current user's league progress on the web
 * server. Start copies the league and division master lists from GameMgr and starts load_league,
 * which fetches the user's league, division and match records and passes them to onGetPHPResponse.
 * OnGUI lists the leagues in a scroll view. Choosing one sets _leagueId and derives the reached
 * division, after which buttons send unlock, match-result and division-change requests. The play
 * and division-change coroutines clear the division and match lists, apply the server reply, and
 * record the resulting division as the reset point for the +/- editor.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LeagueGame2;
using GameLib;

public class DebugLeague : DebugInputBase {
	
	[SerializeField]
	protected DebugInputBase.DebugConstParam[] _constParam;
	
	[SerializeField]
	private string _labelText = string.Empty;
	
	[SerializeField]
	private int	_labelLabelWidth = 250;
	
	[SerializeField]
	private string _url = string.Empty;
	
	HttpLoader _http_loader = null;
	
	int _get_league_flg; // 1:あり 0:なし
	string _leagueName;
	
	int _divisionId; 
	/// <summary>
	/// Match count of the reached division, taken from its record through GetDivisionCnt. It is -1
	/// when the selected league has no division record.
	/// </summary>
	int _divisionCnt; 
	int _winPoint; 
	string _startTime; 
	string _endTime;
	
	/// <summary>
	/// Division id confirmed by the last league selection or the last completed request. The reset
	/// button and the reached-division label read this value, so +/- edits do not change the label
	/// until a change request completes.
	/// </summary>
	int _resetDivisionId;
	bool _isNowDivisionCtrl = false; // 今divisionを変更しようとしているか
	Vector2 scrollViewVector = Vector2.zero;
	Vector2 scrollViewVector2 = Vector2.zero;
	Vector2 scrollViewVector3 = Vector2.zero;
	Vector2 scrollViewVector4 = Vector2.zero;
	
	List<League2DataM>	_league_data_m_list
		= new List<League2DataM>();
	List<League2DivisionDataM> _league_division_data_m_list
		= new List<League2DivisionDataM>();
	List<Exhibition2DataM>	_exhibition_data_m_list
		= new List<Exhibition2DataM>();
	
#region ResourceData読み込み
	GuiScaler _gui_scaler;
#endregion

	/// <summary>
	/// Distance moved by each press of the scroll arrows. OnGUI recomputes it every frame from the
	/// scaled list height.
	/// </summary>
	float scrol_spped = 10.0f;
	float scrol_spped_sub = 10.0f;
	Vector2 scrollViewVector_main = Vector2.zero;
	Vector2 scrollViewVector_sub = Vector2.zero;
	void Start()
	{
		this._league_data_m_list	
			 = GameMgr.GetInstance().GetLeagueDataMList();
		this._league_division_data_m_list
			 = GameMgr.GetInstance().GetLeagueDivisionDataMList();

		this._gui_scaler = new GuiScaler (Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT, false);
		
		 
		StartCoroutine( load_league() );
	}
	
	/// <summary>
	/// Waits on the loader by polling IsCmpAll once per frame, so the reply is always handled on a
	/// later frame than the request. The query dictionary is sent empty.
	/// </summary>
	IEnumerator load_league()
	{
		HttpLoader http_loader = new HttpLoader();
		http_loader.Startup();
		Dictionary<string,object> query = new Dictionary<string, object>();
		http_loader.AddRequest("php1", 
			Common.GetWebServerURL("web/test/debug_league.php"), 
									query, 
									HttpRequest2.SIMPLE_MODE.NONE, 
									true);
		
		http_loader.StartRequest();
		while( !http_loader.IsCmpAll() )
		{
			yield return null;	
		}
		
		Dictionary<string,object> ret_data 
			= http_loader.GetResponceData("php1");
		onGetPHPResponse(ret_data);
	}
	
	/// <summary>
	/// Sends the selected league and division together with _result and _divisionLastPlay. Both of
	/// those keep their last assigned value between presses, so a result button pressed after a
	/// shortcut button still sends the shortcut's division_last_play.
	/// </summary>
	IEnumerator play_league()
	{
		HttpLoader http_loader = new HttpLoader();
		
		Dictionary<string,object> query = new Dictionary<string, object>();
		query["user_id"] = UserData.GetUserId();
		query["league_id"] = this._leagueId;
		query["division_id"] = this._divisionId;
		query["result"]	=	this._result;
		query["division_last_play"] = this._divisionLastPlay;
		
		http_loader.Startup();
		http_loader.AddRequest("php1", 
			Common.GetWebServerURL("web/test/debug_league2_play.php"), 
									query, 
									HttpRequest2.SIMPLE_MODE.NONE, 
									true);
		
		http_loader.StartRequest();
		while( !http_loader.IsCmpAll() )
		{
			yield return null;	
		}
		
		Dictionary<string,object> ret_data 
			= http_loader.GetResponceData("php1");
		// Division and play lists are cleared before they are refilled so they are not duplicated.
		// _league_data_list is cleared in onGetPHPResponse when the response carries league data.
		this._division_data_i_list.Clear();
		this._league_divison_play_data_i_list.Clear();
		onGetPHPResponse(ret_data);
		// When a league is selected, onGetPHPResponse has already recomputed _divisionId from the
		// refreshed records. The reset point therefore becomes the division reported by the
		// server.
		this._resetDivisionId = this._divisionId;
	}
	
	/// <summary>
	/// Sends the division chosen with +/-. After the reply, the recomputed division becomes the new
	/// reset point and the panel leaves division-edit mode.
	/// </summary>
	IEnumerator chg_division()
	{
		HttpLoader http_loader = new HttpLoader();
		
		Dictionary<string,object> query = new Dictionary<string, object>();
		query["user_id"] = UserData.GetUserId();
		query["league_id"] = this._leagueId;
		query["division_id"] = this._divisionId;
		
		http_loader.Startup();
		http_loader.AddRequest("php1", 
			Common.GetWebServerURL("web/test/debug_league2_division_chg.php"), 
									query, 
									HttpRequest2.SIMPLE_MODE.NONE, 
									true);
		
		http_loader.StartRequest();
		while( !http_loader.IsCmpAll() )
		{
			yield return null;	
		}
		
		Dictionary<string,object> ret_data 
			= http_loader.GetResponceData("php1");
		this._division_data_i_list.Clear();
		this._league_divison_play_data_i_list.Clear();
		onGetPHPResponse(ret_data);

		this._resetDivisionId = this._divisionId;
		this._isNowDivisionCtrl = false;
	}
	
	/// <summary>
	/// Per-user league record parsed from the server reply: which league it is and whether it is
	/// unlocked.
	/// </summary>
	private class League2DataI
	{
		public bool _unlock_flg = false;
		public int _league_id = -1;
	}
	
	List<League2DataI> _league_data_list
		= new List<League2DataI>();
	List<League2DivisionDataI> _division_data_i_list
		= new List<League2DivisionDataI>();
	List<League2DivisionPlayDataI> _league_divison_play_data_i_list
		= new List<League2DivisionPlayDataI>();
	/// <summary>
	/// -1 means no league has been chosen yet. In that state onGetPHPResponse skips the division
	/// lookup and OnGUI draws no detail panel.
	/// </summary>
	int _leagueId = -1;
	int _result = 1;
	int _divisionLastPlay = -1;
	int _x2 = 600;
	int _y2 = 100;
	/// <summary>
	/// Parses each section of the reply only if its key is present. League entries are read as
	/// dictionaries and parsed with int.Parse on their text form, so a non-numeric id or flag
	/// throws FormatException.
	/// </summary>
	void onGetPHPResponse(Dictionary<string,object> ret_data)
	{
		
		// 参加してるリーグ情報
		if(ret_data.ContainsKey("league_data_i") )
		{
			IDictionary<string,object> league_data_i_obj = ret_data["league_data_i"] as IDictionary<string,object>;
			_league_data_list.Clear();
			foreach( KeyValuePair<string,object> pair in league_data_i_obj)
			{
				Dictionary<string, object> value = pair.Value as Dictionary<string, object>;	
				
				League2DataI data = new League2DataI();
				data._league_id 	= int.Parse( value["league_id"].ToString() );	
				// Any non-zero unlock_flag counts as unlocked; for example 2 gives true and 0
				// gives false.
				data._unlock_flg	= (int.Parse( value["unlock_flag"].ToString() ) != 0 ) ? true : false;
				
				_league_data_list.Add(data);
			}
		}
		
		// ディビジョン情報
		if(ret_data.ContainsKey("division_data_i") )
		{
			IDictionary<string,object> division_data_i_obj = ret_data["division_data_i"] as IDictionary<string,object>;
			foreach( KeyValuePair<string,object> pair in division_data_i_obj)
			{
				League2DivisionDataI data = new League2DivisionDataI();
				data.SetData_fromMetaObj(pair.Value as IDictionary<string,object>);	
				_division_data_i_list.Add(data);
			}
		}
		
		
		// リーグ対戦情報
		if(ret_data.ContainsKey("league_division_play_data_i") )
		{
			IDictionary<string,object> league_division_play_data_i_obj = ret_data["league_division_play_data_i"] as IDictionary<string,object>;
			foreach( KeyValuePair<string,object> pair in league_division_play_data_i_obj)
			{
				League2DivisionPlayDataI	data = new League2DivisionPlayDataI();
				data.SetData_fromMetaObj(pair.Value as IDictionary<string,object>);	
				_league_divison_play_data_i_list.Add(data);
			}
		}
		

		if( _leagueId == -1 ) return; // リーグが選択されていない間はリターン

		// Recomputes _divisionId and _divisionCnt from the records just added.
		SetDivisionIdFromDivisionDataI();
	}
	
	/// <summary>
	/// Returns the unlock flag of the first record matching leagueId. A league with no record
	/// counts as not joined.
	/// </summary>
	bool isJoinLeague(int leagueId)
	{
		for( int i=0; i<this._league_data_list.Count; ++i )
		{
			if( this._league_data_list[i]._league_id == leagueId )
			{
				return this._league_data_list[i]._unlock_flg;	
			}
		}
		return false;
	}
	
	/// <summary>
	/// Picks the record with the highest division id among those of the selected league. For
	/// division ids 0, 2, 1 the loop keeps 0, replaces it with 2, then keeps 2 because 1 is lower.
	/// A tie keeps the earlier record because the comparison is strict. With no record both fields
	/// become -1, which OnGUI shows as not yet challenged.
	/// </summary>
	void SetDivisionIdFromDivisionDataI()
	{
		League2DivisionDataI max_info = null;
		for( int i=0; i<this._division_data_i_list.Count; ++i)
		{
			League2DivisionDataI info = this._division_data_i_list[i];
			if( this._leagueId != info._league_id ) continue;
			
			if( max_info != null )
			{
				if( max_info._division_id < info._division_id )	
				{
					max_info = info;	
				}
			}
			else
			{
				max_info = info;	
			}	
		}

		if( max_info != null )
		{
			this._divisionId = max_info._division_id;
			this._divisionCnt = max_info.GetDivisionCnt();
		}
		else
		{
			this._divisionId = -1;
			this._divisionCnt = -1;
		}
	}
	
	/// <summary>
	/// Returns the first per-user division record matching both ids, or null if there is none.
	/// </summary>
	public League2DivisionDataI GetDivisionDataI(int league_id, int division_id)
	{
		for( int i=0; i<this._division_data_i_list.Count; ++i )
		{
			if( this._division_data_i_list[i]._league_id == league_id 
				&& this._division_data_i_list[i]._division_id == division_id )
			{
				return this._division_data_i_list[i];
			}	
		}
		
		return null;
	}
	
	/// <summary>
	/// Looks up the master division entry. OnGUI treats a null result both as the locked state and
	/// as the upper limit for the + button.
	/// </summary>
	public League2DivisionDataM GetDivisionDataM(int league_id, int division_id)
	{
		for(int i=0; i<this._league_division_data_m_list.Count; ++i)
		{
			League2DivisionDataM data = this._league_division_data_m_list[i];
			if( data._league_id == league_id && data._division_id == division_id )
			{
				return data;	
			}
		}
		return null;
	}
	
	void Update () 
	{
	}

	/// <summary>
	/// Toggles the two static uniform-memory check flags in LeagueGame2.Def. Each button label
	/// shows the flag's current state, and the change applies wherever those flags are read.
	/// </summary>
	void tmp_OnGUI_LeagueUniformMemCheck()
	{
		int x = this._x2;
		int y = this._y2;
		
		GUIStyle	uTxt	= new GUIStyle();
		uTxt.fontSize	= (int)(40.0f*this._gui_scaler.GetScaleRate());
		uTxt.normal.textColor	= Color.white;
		string str = "Uniform メモリ Max";
		GUI.Label(_gui_scaler.GetRect(x, y, 100, 40*(str.Length+0)),str, uTxt);
		
		string onOff = LeagueGame2.Def.ENABLE_UNIFORM_MEM_PLAYER_CHECK ? "ON" : "OFF";
		if(GUI.Button(_gui_scaler.GetRect(x, y+50, 100, 100), "1P "+ onOff))
		{
			LeagueGame2.Def.ENABLE_UNIFORM_MEM_PLAYER_CHECK = !LeagueGame2.Def.ENABLE_UNIFORM_MEM_PLAYER_CHECK;
		}	
		
		onOff = LeagueGame2.Def.ENABLE_UNIFORM_MEM_ENEMY_CHECK ? "ON" : "OFF";
		if(GUI.Button(_gui_scaler.GetRect(x+100, y+50, 100, 100), "2P "+ onOff))
		{
			LeagueGame2.Def.ENABLE_UNIFORM_MEM_ENEMY_CHECK = !LeagueGame2.Def.ENABLE_UNIFORM_MEM_ENEMY_CHECK;
		}	
	}
	
	void OnGUI()
	{
		GUIStyle	uTxt	= new GUIStyle();
		uTxt.fontSize	= (int)(40.0f*this._gui_scaler.GetScaleRate());
		uTxt.normal.textColor	= Color.white;

		int x = this._x;
		int y = this._y;
		Rect rect = _gui_scaler.GetRect(x, y+2, this._labelLabelWidth, 90);
		GUI.Label(rect,  this._labelText, uTxt );

		
		rect = _gui_scaler.GetRect(0, 0, 0, 0);
		Rect webviewRect = _gui_scaler.GetRect(0, 0, 0, 0);
		float content_height = 0.0f;
		Dictionary<string, object> viewParam = new  Dictionary<string, object>();
		{
			int width = 200;
			int height = 50;
			int leageViewHeight = 9;
			// Each league button is 50 units tall in layout space, so the scrollable content is
			// the list count times 50.
			content_height = this._league_data_m_list.Count * 50;
			rect = _gui_scaler.GetRect(0, 70 , width, height * leageViewHeight);
			webviewRect = _gui_scaler.GetRect(0, 0, 70, content_height);
			CreateLeagueScrollView(
					rect,
					webviewRect,
					0,
					0,
					width, 
					height);
			// Because rect is already scaled, one arrow press moves the view by exactly one scaled
			// button row.
			scrol_spped = rect.height / leageViewHeight; // ９行しか見えてないので
			
		
			if( GUI.Button(_gui_scaler.GetRect(x + 250, (this._y -25 + 375) , 70, 60), "▲") )
			{
				scrollViewVector_main.y -= scrol_spped;
				// Only the upward direction is clamped here, at 0.
				if( scrollViewVector_main.y < 0 ) scrollViewVector_main.y = 0;
			}
			
			if( GUI.Button(_gui_scaler.GetRect(x + 250, (this._y + 70 + 375) , 70, 60), "▼") )
			{
				scrollViewVector_main.y += scrol_spped;
			}
		}
		
		if( this._leagueId != -1)
		{
			string strLeague = "リーグID:" + this._leagueId.ToString();
			rect = _gui_scaler.GetRect(x + 230, y+50, 200, 300);
			string strResult = "result:" + this._result.ToString();
			string str = "到達division:" + this._resetDivisionId.ToString();
			string strDivCnt = this._divisionCnt.ToString()+"試合";
			string strPoint = "勝ち点合計:" + this._winPoint.ToString();
			DateTime start_time, end_time;
			// Start and end times may arrive in either of two string formats. The format check
			// picks the TimeManager parser, and the same choice is made separately for the end
			// time.
			if( TimeManager.IsFormat_yyyyMMddHHmmss(this._startTime) )
			{
				start_time = TimeManager.String2DateTime2(this._startTime);
			}
			else	
			{
				start_time = TimeManager.String2DateTime(this._startTime);
			}
			if( TimeManager.IsFormat_yyyyMMddHHmmss(this._endTime) )
			{
				end_time = TimeManager.String2DateTime2(this._endTime);
			}
			else
			{
				end_time = TimeManager.String2DateTime(this._endTime);
			}
			bool is_open = TimeManager.IsPeriod(start_time, end_time);
			string tmpStr = string.Empty;
			// The period check takes priority, so an out-of-period league shows that status even
			// when a division has been reached. The points line is hidden in both non-playing
			// cases.
			if( !is_open )
			{
				tmpStr = "期間外";	
				strPoint = string.Empty;
			}
			else if( this._divisionId == -1 )
			{
				tmpStr = "未挑戦";
				strPoint = string.Empty;
			}
			else
			{
				tmpStr = str + "\n" + strDivCnt;
			}
			
			GUI.Label(rect,  strLeague + "\n" + this._leagueName + "\n" + strResult + "\n\n" + tmpStr + "\n" + strPoint);

			Color uOldColor = GUI.backgroundColor;
			int start_x = x+400;
			int start_y = y+50;
			GUI.backgroundColor	= Color.magenta;
			rect	= this._gui_scaler.GetRect ( start_x, start_y, 240, 60 );
			if( GUI.Button(rect, "アンロック(参加)") )
			{
				// The loader is local and never polled, so nothing here reads the unlock reply.
				HttpLoader http_loader = new HttpLoader();
				
				Dictionary<string,object> query = new Dictionary<string, object>();
				query["user_id"] = UserData.GetUserId();
				query["league_id"] = this._leagueId;
						
				http_loader.Startup();
				http_loader.AddRequest("php1", 
					Common.GetWebServerURL("web/test/debug_league2_unlock.php"), 
											query, 
											HttpRequest2.SIMPLE_MODE.NONE, 
											true);
				
				http_loader.StartRequest();
				// Reload does not wait for the unlock request, so the list may still show the
				// state from before the unlock. The reload replaces the league entries.
				StartCoroutine( load_league() );	
			}
			start_y +=70;
			
			// dM is null when the master list has no entry for the current division, which
			// includes _divisionId -1 for a league without records.
			League2DivisionDataM dM = this.GetDivisionDataM(this._leagueId, this._divisionId);
			
			rect	= this._gui_scaler.GetRect ( start_x+10, start_y, 500, 30 );
			string tmpStr2 = string.Empty;
			if( dM != null)
			{
				if( !this._isNowDivisionCtrl)
				{
					tmpStr2 = "到達divisionを変更するには＋－で操作する。";
				}
				else
				{
					tmpStr2 = "到達divisionを: " + dM._name + "に設定する。";
				}
			}
			else
			{
				tmpStr2 = "ロック状態（このリーグに参加していない）";	
			}
			
			// Leagues the user has not unlocked stop here, so the edit and result buttons are
			// never drawn for them.
			if( ! isJoinLeague(this._leagueId) )
			{
				return;	
			}
			
			GUI.Label(rect,  tmpStr2);

			GUI.backgroundColor	= uOldColor;
			
			int prevDivisionId = this._divisionId;
			rect	= this._gui_scaler.GetRect ( start_x, start_y+40, 180, 60 );
			// The - button never goes below division 0.
			if( GUI.Button(rect, "-") )
			{
				this._divisionId--;
				if( this._divisionId < 0 ) this._divisionId = 0;
			}
			rect	= this._gui_scaler.GetRect ( start_x+220, start_y+40, 180, 60 );
			// The + button steps up only while the master list has an entry for the next id. For
			// example, with master divisions 0 to 4, pressing + at 4 tries 5, finds nothing and
			// returns to 4.
			if( GUI.Button(rect, "+") )
			{
				this._divisionId++;
				if(this.GetDivisionDataM(this._leagueId, this._divisionId) == null)
				{
					this._divisionId--;
				}
			}
				
			GUI.backgroundColor	= Color.magenta;
			// Any change made by +/- this frame enters division-edit mode. The mode stays on until
			// reset is pressed or a division change completes.
			if( !this._isNowDivisionCtrl && prevDivisionId != this._divisionId )
			{
				this._isNowDivisionCtrl = true;	
			}
			
			GUI.backgroundColor	= uOldColor;
			
			if( this._isNowDivisionCtrl)
			{
				start_y += 100;
			
				Rect rcc = _gui_scaler.GetRect ( start_x+10, start_y, 200, 40 );
				GUI.Label(rcc, "---division操作中 ---");
				
				start_y += 45;
				
				GUI.backgroundColor	= Color.magenta;
				rect	= this._gui_scaler.GetRect ( start_x, start_y, 150, 60 );
				// Reset leaves edit mode and restores the confirmed division without contacting
				// the server.
				if( GUI.Button(rect, "リセット") )
				{
					this._isNowDivisionCtrl = false;
					this._divisionId = this._resetDivisionId;
				}
				
				GUI.backgroundColor	= Color.magenta;
				rect	= this._gui_scaler.GetRect ( start_x+200, start_y, 150, 60 );
				if( GUI.Button(rect, "division変更") )
				{
					StartCoroutine( chg_division() );	
				}
			}
			else
			{
				start_y += 100;
			
				Rect rcc = _gui_scaler.GetRect ( start_x+10, start_y, 200, 40 );
				GUI.Label(rcc, "--- 勝ち点操作 ---");
				
				start_y += 45;
				
				GUI.backgroundColor	= Color.magenta;
				rect	= this._gui_scaler.GetRect ( start_x, start_y, 150, 60 );
				// The three result buttons differ only in the _result value they send: 1, 4 and 0.
				if( GUI.Button(rect, "勝ち +３点") )
				{
					this._result = 1;
					StartCoroutine( play_league() );	
				}
				
				GUI.backgroundColor	= Color.magenta;
				rect	= this._gui_scaler.GetRect ( start_x+200, start_y, 150, 60 );
				if( GUI.Button(rect, "勝ち +１点") )
				{
					this._result = 4;
					StartCoroutine( play_league() );	
				}
				
				GUI.backgroundColor	= Color.magenta;
				rect	= this._gui_scaler.GetRect ( start_x+400, start_y, 150, 60 );
				if( GUI.Button(rect, "負け") )
				{
					this._result = 0;
					StartCoroutine( play_league() );	
				}
				
				start_y += 80;
				
				Rect rc = _gui_scaler.GetRect ( start_x+10, start_y, 200, 40 );
				GUI.Label(rc, "--- 便利ボタン ---");
				
				start_y += 45;
				
				GUI.backgroundColor	= Color.magenta;
				rect	= this._gui_scaler.GetRect ( start_x, start_y, 150, 60 );
				// The shortcut buttons send division_last_play 0, 1 or 2 together with whatever
				// _result was last set.
				if( GUI.Button(rect, "昇格戦に") )
				{
					this._divisionLastPlay = 0;
					StartCoroutine( play_league() );	
				}
				
				GUI.backgroundColor	= Color.magenta;
				rect	= this._gui_scaler.GetRect ( start_x+170, start_y, 150, 60 );
				if( GUI.Button(rect, "降格戦に") )
				{
					this._divisionLastPlay = 1;
					StartCoroutine( play_league() );	
				}
				
				GUI.backgroundColor	= Color.magenta;
				rect	= this._gui_scaler.GetRect ( start_x+340, start_y, 150, 60 );
				if( GUI.Button(rect, "維持寸前に") )
				{
					this._divisionLastPlay = 2;	
					StartCoroutine( play_league() );	
				}
			}
			
			GUI.backgroundColor	= uOldColor;
			
		}
		
	}
	
	/// <summary>
	/// Draws one button per master league inside a scroll view whose position is kept in
	/// scrollViewVector_main. Button rects pass through the scaler at row i*a_height, so
	/// a_view_rect must be scaled the same way for every row to be reachable. Selecting a league
	/// copies its name and period, recomputes the reached division, sets it as the reset point and
	/// leaves edit mode.
	/// </summary>
	public void CreateLeagueScrollView(Rect a_position, Rect a_view_rect, int a_start_x, int a_start_y, int a_width, int a_height)
	{
		// With no master leagues, the scroll view is not opened at all.
		if (this._league_data_m_list.Count <= 0) return;
		

		GUISkin skin = GUI.skin;
		GUIStyle	scroll	= new GUIStyle(skin.verticalScrollbar);
		GUIStyle	bar	= skin.horizontalScrollbar;

		this.scrollViewVector_main = GUI.BeginScrollView(a_position, this.scrollViewVector_main,  a_view_rect, bar, scroll);
		for(int i=0; i<this._league_data_m_list.Count; ++i)
		{

			Rect rect = this._gui_scaler.GetRect ( a_start_x+10, a_start_y + i*a_height, a_width, a_height );
			if( GUI.Button(rect, this._league_data_m_list[i]._name) )
			{
				this._leagueId = this._league_data_m_list[i]._league_id;
				this._leagueName = this._league_data_m_list[i]._name;
				
				this._startTime = this._league_data_m_list[i]._start_time;
				this._endTime = this._league_data_m_list[i]._end_time;
				SetDivisionIdFromDivisionDataI();	
				
				this._resetDivisionId = this._divisionId;
				this._isNowDivisionCtrl = false;
			}
		}
		GUI.EndScrollView();
	}
}
