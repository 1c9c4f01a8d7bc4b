/*
 * Picks league characters by distance, direction or area, swaps the current demo, times the two
 * commentary panels, and runs the pre-start coroutines that fetch and apply match settings. The
 * search helpers walk _enemy_ary or _player_ary and compare squared distances. A demo that is
 * replaced or cleared without force goes into _demo_del_data_list, and DeleteDemo_funeral clears
 * it later once its count runs out. tmp_pre_startup runs the master-file load and then the two
 * startup steps in order, skipping the rest once _scnene_cancel is set. Step 1_1 gets the
 * start-league response from the server or from the select scene and copies its fields into this
 * manager's state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using League;
using League2Select;

namespace LeagueGame2
{
public partial class LeagueGame2 : CommonManager
{
	/// <summary>
	/// Returns the character on the chosen side whose position is nearest to pos, skipping any
	/// listed in exclusion_chara_ary; returns null if the side is empty or every character is
	/// excluded.
	/// </summary>
	public Chara GetFind_NearChara_Pos(Vector2 pos, bool is_enemy, params Chara[] exclusion_chara_ary)
	{
		Chara result = null;
		float far = 0f;
		Chara[] array = null;
		if (is_enemy)
		{
			array = _enemy_ary;
		}
		else
		{
			array = _player_ary;
		}
		// Compares squared distances, so no square root is taken; for squared lengths 9 and 4 the
		// second wins.
		for (int j = 0; j < array.Length; j++)
		{
			Chara chara = array[j];
			bool flag = true;
			for (int k = 0; k < exclusion_chara_ary.Length; k++)
			{
				if (exclusion_chara_ary[k] == chara)
				{
					flag = false;
					break;
				}
			}
			if (!flag)
			{
				continue;
			}
			float calcPointLengthSqr = Common.GetCalcPointLengthSqr(pos, chara._pos);
			// The null test makes the first candidate win even though far starts at 0, and the
			// strict greater-than keeps the earlier character on a tie.
			if (result == null || far > calcPointLengthSqr)
			{
				result = chara;
				far = calcPointLengthSqr;
			}
		}
		return result;
	}

	/// <summary>
	/// Same search as GetFind_NearChara_Pos, but characters whose IsAction returns false are also
	/// passed over.
	/// </summary>
	public Chara GetFind_NearActionChara_Pos(Vector2 pos, bool is_enemy, params Chara[] exclusion_chara_ary)
	{
		Chara result = null;
		float far = 0f;
		Chara[] array = null;
		if (is_enemy)
		{
			array = _enemy_ary;
		}
		else
		{
			array = _player_ary;
		}
		for (int j = 0; j < array.Length; j++)
		{
			Chara chara = array[j];
			bool flag = true;
			for (int k = 0; k < exclusion_chara_ary.Length; k++)
			{
				if (exclusion_chara_ary[k] == chara)
				{
					flag = false;
					break;
				}
			}
			if (!flag)
			{
				continue;
			}
			if (!chara.IsAction())
			{
				continue;
			}
			float calcPointLengthSqr = Common.GetCalcPointLengthSqr(pos, chara._pos);
			if (result == null || far > calcPointLengthSqr)
			{
				result = chara;
				far = calcPointLengthSqr;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the nearest character to my_chara that my_chara.IsDir accepts for dir, never
	/// my_chara itself; IsAction is not checked here.
	/// </summary>
	public Chara GetFind_NearChara_Dir(Chara my_chara, Vector2 dir, bool is_enemy)
	{
		Chara result = null;
		float far = 0f;
		Chara[] array = null;
		if (is_enemy)
		{
			array = _enemy_ary;
		}
		else
		{
			array = _player_ary;
		}
		Vector2 pos = my_chara._pos;
		for (int i = 0; i < array.Length; i++)
		{
			Chara chara = array[i];
			if (my_chara == chara)
			{
				continue;
			}
			if (!my_chara.IsDir(chara._pos, dir))
			{
				continue;
			}
			float calcPointLengthSqr = Common.GetCalcPointLengthSqr(pos, chara._pos);
			if (result == null || far > calcPointLengthSqr)
			{
				result = chara;
				far = calcPointLengthSqr;
			}
		}
		return result;
	}

	/// <summary>
	/// Counts the characters on the chosen side that pass IsAction and lie inside the circle of
	/// radius r around pos, as Common.IsHitCircle2Point decides; returns 0 for an empty side.
	/// </summary>
	public int GetCntChara_FromCircle(Vector2 pos, float r, bool is_enemy)
	{
		int result = 0;
		Chara[] array = null;
		if (is_enemy)
		{
			array = _enemy_ary;
		}
		else
		{
			array = _player_ary;
		}
		for (int i = 0; i < array.Length; i++)
		{
			Chara chara = array[i];
			if (!chara.IsAction())
			{
				continue;
			}
			if (Common.IsHitCircle2Point(pos, r, chara._pos))
			{
				result++;
			}
		}
		return result;
	}

	// Demo
	public void SetNowDemo(LeagueDemoPlayer demo)
	{
		_now_demo = demo;
	}

	public LeagueDemoPlayer GetNowDemo()
	{
		return _now_demo;
	}

	/// <summary>
	/// Does nothing when no demo is current.
	/// </summary>
	public void PauseDemo(bool enable = true)
	{
		if (_now_demo == null)
		{
			return;
		}
		_now_demo.PauseDemo(enable);
	}

	/// <summary>
	/// Any demo already current is first queued for a deferred clear, then demo becomes current and
	/// starts.
	/// </summary>
	public void PlayDemo(LeagueDemoPlayer demo)
	{
		ClearNowDemo(false);
		SetNowDemo(demo);
		demo.PlayDemo();
	}

	/// <summary>
	/// With is_force the demo is cleared at once; otherwise it waits in _demo_del_data_list for
	/// DeleteDemo_funeral. In both cases _now_demo ends up null.
	/// </summary>
	public void ClearNowDemo(bool is_force = false)
	{
		if (_now_demo != null)
		{
			Common.Log("del:" + _now_demo.GetDebugBaseStr());
			if (is_force)
			{
				_now_demo.Clear();
			}
			else
			{
				_demo_del_data_list.Add(new DEMO_DEL_DATA(_now_demo));
			}
			_now_demo = null;
		}
	}

	/// <summary>
	/// Each call lowers cnt on every queued entry and clears the demo of any entry that has reached
	/// zero or below.
	/// </summary>
	protected void DeleteDemo_funeral()
	{
		int idx = 0;
		while (idx < _demo_del_data_list.Count)
		{
			DEMO_DEL_DATA data = _demo_del_data_list[idx];
			data.cnt -= 1;
			if (data.cnt <= 0)
			{
				data.demo.Clear();
				// RemoveAt moves the next entry into idx, so idx only advances when nothing was
				// removed.
				_demo_del_data_list.RemoveAt(idx);
			}
			else
			{
				idx++;
			}
		}
	}

	/// <summary>
	/// Panel no 0 uses the left-side text animation and any other no uses the right-side one; a
	/// negative time becomes 150, which is the number of UpdateCommentary calls before the panel
	/// resets.
	/// </summary>
	public void SetCommentary(int no, string msg, int anim_no, int time)
	{
		if (time < 0)
		{
			time = 150;
		}
		SetCommentaryAnim(no, anim_no);
		Animator ator;
		GameObject obj = Common.GetFindGameObj_formPath(_commentary_obj[no], "motion_base/text_comment");
		ator = obj.GetComponent<Animator>();
		if (ator != null)
		{
			if (no == 0)
			{
				ator.Play("CommentaryText-in");
			}
			else
			{
				ator.Play("CommentaryText_right--in");
			}
		}
		SetCommentaryText(no, msg);
		// UpdateCommentary counts this value down to reset the panel.
		_commentary_cnt_ary[no] = time;
	}

	/// <summary>
	/// anim_no indexes a five-name table, so it must be 0 to 4; the left and right tables differ
	/// only at index 4.
	/// </summary>
	public void SetCommentaryAnim(int no, int anim_no)
	{
		string[] anim_name_left = new string[]
		{
			"Commentary--default-normal",
			"Commentary--default-jump",
			"Commentary--large1-jump",
			"Commentary--large2-jump",
			"Commentary--large3-leftChara-jump"
		};
		string[] anim_name_right = new string[]
		{
			"Commentary--default-normal",
			"Commentary--default-jump",
			"Commentary--large1-jump",
			"Commentary--large2-jump",
			"Commentary--large3-rightChara-jump"
		};
		GameObject obj = Common.GetFindGameObj_formPath(_commentary_obj[no], "chara_position/Mask/motion_base/chara");
		Animator ator = obj.GetComponent<Animator>();
		string name;
		if (no == 0)
		{
			name = anim_name_left[anim_no];
		}
		else
		{
			name = anim_name_right[anim_no];
		}
		// The animation name is chosen before the null check, so an out-of-range anim_no throws
		// even when there is no Animator.
		if (ator != null)
		{
			ator.Play(name);
		}
	}

	public float GetMoveCnt()
	{
		return _move_cnt;
	}

	public bool IsFirstMove()
	{
		return _is_first_move;
	}

	public void SetCommentaryText(int no, string msg)
	{
		GameObject obj = Common.GetFindGameObj_formPath(_commentary_obj[no], "motion_base/text_comment");
		TextUnit text = obj.GetComponent<TextUnit>();
		text._text = msg;
	}

	/// <summary>
	/// Lowers each running timer by one; when a timer reaches zero the panel goes back to animation
	/// 0 with empty text. Timers already at zero are left alone.
	/// </summary>
	public void UpdateCommentary()
	{
		for (int i = 0; i < _commentary_cnt_ary.Length; i++)
		{
			if (_commentary_cnt_ary[i] > 0)
			{
				_commentary_cnt_ary[i] -= 1;
				if (_commentary_cnt_ary[i] <= 0)
				{
					SetCommentaryAnim(i, 0);
					SetCommentaryText(i, string.Empty);
				}
			}
		}
	}

	/// <summary>
	/// Reads the response stored under res_key in simple mode and parses it from memory into a
	/// dictionary.
	/// </summary>
	private Dictionary<string,object> tmp_get_dic_data_from_respons(string res_key,HttpLoader http_loader)
	{
		int err_code;

		string text_data = http_loader.GetResponceData_SimpleMode(res_key);
		Dictionary<string , object > rep_data = ObretiaFile.LoadLocalDBFile_toDicionary_fromMemory(text_data, "CMD_DATA_KEY_PLACEHOLDER", out err_code);

		return rep_data;
	}


	private Dictionary<string, object> tmp_get_dic_data_from_file(string file_path)
	{
		int err_code;
		Dictionary<string , object > rep_data = ObretiaFile.LoadLocalDBFile_toDicionary(file_path, "CMD_DATA_KEY_PLACEHOLDER", out err_code);

		return rep_data;
	}

	/// <summary>
	/// Parses a response or file and passes the dictionary to _demo_data_mgr as command meta data.
	/// </summary>
	private void tmp_add_cmd_data_from_respons(string cmd_data_key ,HttpLoader http_loader)
	{
		Dictionary<string , object > rep_data = tmp_get_dic_data_from_respons (cmd_data_key, http_loader);
		_demo_data_mgr.SetMetaData_from_CommandData(rep_data);
	}

	private void tmp_add_cmd_data_from_file(string file_path)
	{	
		Dictionary<string , object > rep_data = tmp_get_dic_data_from_file(file_path);
		_demo_data_mgr.SetMetaData_from_CommandData(rep_data);

	}

	private void tmp_AddCharaIdList(ref List<int> ref_chara_id_list, List<StdChara.CharaDataEx> chara_data_ex_list)
	{

		foreach (var chara_data_ex in chara_data_ex_list)
		{
			int chara_id = chara_data_ex._chara_id;
			ref_chara_id_list.Add(chara_id);
		}
	}

	/// <summary>
	/// Starts asset loads for every character in the list: an icon for each enemy, or for a player
	/// only when IsRental, then a cut-in, a voice and a Voice3 set.
	/// </summary>
	private void tmp_StartLoadLeagueChara(List<StdChara.CharaDataEx> chara_data_ex_list,bool is_enemy)
	{
		GameLib.GameAssetMgr asset_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();

		foreach (var chara_data_ex in chara_data_ex_list )
		{
			int chara_id = chara_data_ex._chara_id;
			int pose 	 = chara_data_ex._pose;
			int costume  = chara_data_ex._costume;

			if(is_enemy)
			{
				asset_mgr.StartLoadAsset_CharaIcon ( this , chara_id ,  pose , costume , ASSET_KEY );
			}else{

				if(chara_data_ex.IsRental)
				{
					asset_mgr.StartLoadAsset_CharaIcon ( this , chara_id ,  pose , costume , ASSET_KEY );
				}
			}

			int load_costume = costume;
			// For enemies a costume of 0 is loaded as costume 99 for the cut-in only; the icon and
			// Voice3 still use the unchanged costume.
			if((is_enemy == true) && (costume == 0) )
			{
				load_costume = 99;
			}

			asset_mgr.StartLoadAsset_CharaCutin_ToDisk ( chara_data_ex._chara_id , chara_data_ex._pose , load_costume , ASSET_KEY ,null ) ;
			asset_mgr.StartLoadAsset_CharaVoice ( this , chara_id , 2 , ASSET_KEY );

			asset_mgr.StartLoadAsset_CharaVoice3 ( this , chara_id , costume , ASSET_KEY );

		}
	}

	/// <summary>
	/// Each later step runs only while _scnene_cancel is still false, so a failure or a skip in an
	/// earlier step stops the rest.
	/// </summary>
	private IEnumerator tmp_pre_startup()
	{
		yield return StartCoroutine( tmp_StartSceneMasterFile_Coroutine() );

		if(_scnene_cancel == false)
		{
			yield return StartCoroutine (tmp_pre_startup_step1_1());
		}

		if(_scnene_cancel == false)
		{
			yield return StartCoroutine (tmp_pre_startup_step1_2());
		}

	}

	private IEnumerator tmp_pre_startup_step1_1()
	{
		GameLib.GameMgr game_mgr                 = GameLib.GameMgr.GetInstance ();
		GameLib.GameAssetMgr        asset_mgr    = Singleton<GameLib.GameAssetMgr>.GetInstance ();
		AudioManager 		audio_mgr  		     = SingletonMonoBehaviour2<AudioManager>.GetInstance();

		// The loader is created fresh each time this step runs, and the later HTTP requests go
		// through it.
		_http_loader = new HttpLoader();
		_http_loader.Startup();

		bool rst = LoadLeagueSeDataM();


		// If the SE master data fails to load, the error panel opens with code 2000 and the scene
		// is cancelled.
		if(rst == false)
		{
			Singleton<GameLib.ErrorPanelCtrl>.GetInstance().StartErrorPanel_gotoTop(2000, null);
			_scnene_cancel = true;
			yield break;
		}

		bool is_http_req = false;
		if(IsTutorial() == true)
		{
			_http_loader.AddRequest("exe_start_league",Common.GetWebServerURL("web/league2/exe_start_league_tutorial.php"),null,HttpRequest2.SIMPLE_MODE.NONE,true);
			is_http_req = true;
		}else{

			// A response already received by the select scene is reused and then cleared, so a
			// later start will not pick it up again; only when none is stored does this step send
			// the continue request.
			if( League2Select.Main_League2Select.IsSubmitRespons() == true)
			{
				_exe_start_league_res = League2Select.Main_League2Select.GetSubmitRespons();
				League2Select.Main_League2Select.ClearSubmitRespons();
			}else{
				_http_loader.AddRequest("exe_start_league",Common.GetWebServerURL("web/league2/exe_start_league_continue.php"),null,HttpRequest2.SIMPLE_MODE.NONE,true);
				is_http_req = true;
			}
		}

		if(is_http_req == true)
		{
			_http_loader.StartRequest();

			// Waits one frame at a time until every queued request has finished.
			while(_http_loader.IsCmpAll() == false)
			{
				yield return null;
			}

			_exe_start_league_res = _http_loader.GetResponceData("exe_start_league");
		}


		_demo_data_mgr.Startup(this);

		if( _exe_start_league_res.ContainsKey("league_game_data") )
		{		
			_league_game_data.SetData_fromMetaObj((IDictionary<string, object>)_exe_start_league_res["league_game_data"]);
		}

		// In skip mode the scene jumps straight to league2_result, and the cancel flag stops
		// tmp_pre_startup from running step 1_2.
		if(_league_game_data.IsSkipGamePlayMode() == true )
		{
			_scnene_cancel = true;
			FadeManager.GetInstance().LoadLevel("league2_result",(float)0.0f,(float)0.0f);
			yield break;
		}


		// Both deck lists are cleared before filling, and null entries in the response are
		// skipped.
		_load_my_deck_chara_data_list.Clear();
		if( _exe_start_league_res.ContainsKey("my_deck_chara_data_ex_meta_ary") )
		{		
			IDictionary<string, object> work_ary1 = (IDictionary<string, object>)_exe_start_league_res["my_deck_chara_data_ex_meta_ary"];

			foreach (KeyValuePair<string, object> node in work_ary1)
			{	
				if(node.Value == null )
					continue;

				StdChara.CharaDataEx chara_data_ex =  new StdChara.CharaDataEx((Dictionary<string, object>)node.Value,true);
				_load_my_deck_chara_data_list.Add( chara_data_ex );
			}
		}

		_load_tgt_deck_chara_data.Clear();
		if( _exe_start_league_res.ContainsKey("tgt_deck_chara_data_ex_meta_ary") )
		{		
			IDictionary<string, object> work_ary1 = (IDictionary<string, object>)_exe_start_league_res["tgt_deck_chara_data_ex_meta_ary"];

			foreach (KeyValuePair<string, object> node in work_ary1)
			{	
				if(node.Value == null )
					continue;

				StdChara.CharaDataEx chara_data_ex =  new StdChara.CharaDataEx((Dictionary<string, object>)node.Value,true);
				_load_tgt_deck_chara_data.Add( chara_data_ex );
			}
		}

		// Fills each deck character's current appearance from the master appearance row that
		// matches its chara id, pose and costume.
		int idx = 0;
		while(idx < _load_my_deck_chara_data_list.Count ) 
		{
			StdChara.CharaDataEx data = _load_my_deck_chara_data_list[idx];

			StdChara.AppearanceData tmp_arecamod = data._now_appearance_data;
			CharaAppearanceDataM appearance_data_m = game_mgr.GetCharaAppearanceDataM( tmp_arecamod._chara_id , tmp_arecamod._pose ,  tmp_arecamod._costume );

			data._now_appearance_data.SetData_FromCharaAppearanceDataM(appearance_data_m);

			idx++;
		}

		idx = 0;
		while(idx < _load_tgt_deck_chara_data.Count ) 
		{
			StdChara.CharaDataEx data = _load_tgt_deck_chara_data[idx];

			StdChara.AppearanceData tmp_arecamod = data._now_appearance_data;
			CharaAppearanceDataM appearance_data_m = game_mgr.GetCharaAppearanceDataM( tmp_arecamod._chara_id , tmp_arecamod._pose ,  tmp_arecamod._costume );

			data._now_appearance_data.SetData_FromCharaAppearanceDataM(appearance_data_m);

			idx++;
		}



		// This key is read without a ContainsKey check, unlike the optional fields after it.
		Dictionary<string, object> league_info_data = (Dictionary<string,object>)_exe_start_league_res["league_info_data"];

		if( league_info_data.ContainsKey("cmt_left_chara_id") )
		{
			_commentary_chara_id_ary[0] =  int.Parse( league_info_data["cmt_left_chara_id"].ToString() );
		}
		if( league_info_data.ContainsKey("cmt_right_chara_id") )
		{
			_commentary_chara_id_ary[1] =  int.Parse( league_info_data["cmt_right_chara_id"].ToString() );
		}

		if( league_info_data.ContainsKey("cmt_type") )
		{
			_commentary_type =  int.Parse( league_info_data["cmt_type"].ToString() );
		}

		if( league_info_data.ContainsKey("league_bg_id") )
		{
			_league_bg_id =  int.Parse( league_info_data["league_bg_id"].ToString() );
		}

		if( _exe_start_league_res.ContainsKey("league_man_id") )
		{
			_league_man_id =  _exe_start_league_res["league_man_id"].ToString() ;
		}

		if( _exe_start_league_res.ContainsKey("game_play_mode") )
		{
			SetLeaguePlayMode( (LEAGUE_PLAY_MODE)(int.Parse( _exe_start_league_res["game_play_mode"].ToString()) ));
		}

		// The tutorial always forces MANUAL, even after a server-sent game_play_mode.
		if(IsTutorial() == true)
		{
			SetLeaguePlayMode( LEAGUE_PLAY_MODE.MANUAL );
		}

		if( _exe_start_league_res.ContainsKey("league_ai_lv") )
		{
			_league_ai_lv =  int.Parse( _exe_start_league_res["league_ai_lv"].ToString() );
		}

		if( _exe_start_league_res.ContainsKey("league_ai_skill_use_per") )
		{
			_ai_skill_use_per	=  int.Parse( _exe_start_league_res["league_ai_skill_use_per"].ToString() );
		}

		if( _exe_start_league_res.ContainsKey("stamina_rate_1p") )
		{
			// The server sends a percent, so 120 becomes 1.2f.
			_stamina_rate_1p	 =  int.Parse(_exe_start_league_res["stamina_rate_1p"].ToString()) * 0.01f;

		}

		if( _exe_start_league_res.ContainsKey("stamina_rate_2p") )
		{
			_stamina_rate_2p = int.Parse(_exe_start_league_res["stamina_rate_2p"].ToString() )* 0.01f;
		}

		if( _exe_start_league_res.ContainsKey("league_union_data") )
		{
			_league_data = LeagueUnionData_Base.Create_fromMetaObj( (Dictionary<string,object>)_exe_start_league_res["league_union_data"] );
		}

		if( _exe_start_league_res.ContainsKey("league_key_id") )
		{
			League.StdLeague.SetLeagueKeyId(int.Parse(_exe_start_league_res["league_key_id"].ToString()));
		}	

		if( _exe_start_league_res.ContainsKey("league_rand_seed") )
		{
			_rand.SetRandSeed( int.Parse(_exe_start_league_res["league_rand_seed"].ToString() ) );
		}
		_league_game_mode = LEAGUE_GAME_MODE.NORMAL;
		if( _exe_start_league_res.ContainsKey("league_game_mode") )
		{
			int work = int.Parse(_exe_start_league_res["league_game_mode"].ToString());
			_league_game_mode = (LEAGUE_GAME_MODE)work;
		}

		if( _exe_start_league_res.ContainsKey("is_action_point") )
		{
			int work = int.Parse(_exe_start_league_res["is_action_point"].ToString());

			if (work != 0)
			{
				_action_point_obj.SetEnable(true);
			}
			else
			{
				_action_point_obj.SetEnable(false);				
			}
		}

		// Demo player mode turns action points on whatever is_action_point said.
		if(IsDemoPlayerMode() == true)
		{
			_action_point_obj.SetEnable(true);
		}


		if( _exe_start_league_res.ContainsKey("action_point_rate") )
		{
			_action_point_obj.SetActionPointRate(float.Parse(_exe_start_league_res["action_point_rate"].ToString()));
		}

		if( _exe_start_league_res.ContainsKey("bgm_name") )
		{
			_bgm_name = _exe_start_league_res["bgm_name"].ToString();
		}

		// Both team battle objects are reset to null first, so they stay null when their key is
		// missing from the response.
		_team_btl_data_i = null;
		if( _exe_start_league_res.ContainsKey("team_btl_data_i") )
		{
			_team_btl_data_i =  new TeamBtlDataI();
			_team_btl_data_i.SetData_fromMetaObj((IDictionary<string, object>)_exe_start_league_res["team_btl_data_i"] );
		}

		_team_btl_data_w = null;
		if( _exe_start_league_res.ContainsKey("team_btl_data_w") )
		{
			_team_btl_data_w =  new TeamBtlDataW();
			_team_btl_data_w.SetData_fromMetaObj((IDictionary<string, object>)_exe_start_league_res["team_btl_data_w"] );
		}

		// This is a separate League2GameData from _league_game_data, filled from the same key; it
		// sets the half and the enemy uniform colour below.
		League2GameData league_game_data =  new League2GameData();

		if( _exe_start_league_res.ContainsKey("league_game_data") )
		{
			league_game_data.SetData_fromMetaObj((IDictionary<string, object>)_exe_start_league_res["league_game_data"] );

			// In the second half the attack side flips: _is_atk_right is false in the second half
			// and true otherwise.
			if(league_game_data.IsSecondHalf() == true)
			{
				_is_second_half = true;
				_is_atk_right = false;

			}
			else{
				_is_second_half = false;
				_is_atk_right = true;
			}
		}

		if( _exe_start_league_res.ContainsKey("action_point_bonus_chara_data_ary") )
		{		
			IDictionary<string, object> work_ary1 = (IDictionary<string, object>)_exe_start_league_res["action_point_bonus_chara_data_ary"];

			foreach (KeyValuePair<string, object> node in work_ary1)
			{	
				ActionPointBonusCharaData data =  new ActionPointBonusCharaData();

				data.SetData_fromString( node.Value as string );
				_action_point_bonus_chara_data_list.Add(data);
			}
		}

		if( _exe_start_league_res.ContainsKey("enable_arche_mira_ai") )
		{		
			int work =  0;
			// TryParse leaves _enable_arche_mira_ai at its previous value when the text is not an
			// integer; any nonzero value turns it on.
			if( int.TryParse( _exe_start_league_res["enable_arche_mira_ai"].ToString() , out work ) )
			{
				_enable_arche_mira_ai =  (work == 0 ?false : true);
			}		
		}
	
		_player_uniform_color_type = UserData.GetLeagueSelectUnifromColorType();

		_enemy_uniform_color_type = league_game_data._target_uniform_color_type;

		// If the player's chosen uniform colour matches the target's, the enemy colour is replaced
		// with TYPE_6.
		if(_player_uniform_color_type == _enemy_uniform_color_type)
		{
			_enemy_uniform_color_type = UNIFORM_COLOR_TYPE.TYPE_6; 
		}

		string tmpstr = string.Format("hoshino_check: league [league_ai_skill_use_per:{0} stamina_rate_1p:{1} stamina_rate_2p:{2}] " ,_ai_skill_use_per,_stamina_rate_1p,_stamina_rate_2p);
		Common.Log (tmpstr );

		// Comment data is read with a direct cast, so game_comment_data must be in the response as
		// a Dictionary.
		SetCharaCommentData ((Dictionary<string, object>)_exe_start_league_res ["game_comment_data"] );

	}
}
}
