/*
 * Prepares the league match scene before play and manages its sound effects. InitScene reads saved
 * settings, resets match state and starts the pre-startup coroutine. tmp_pre_startup_step1_2
 * downloads demo lists and command data, numbers the player and enemy characters, and starts the
 * asset, icon, voice and SE loads. It waits for all of them, builds the member change panel, then
 * runs step 2 and the SE pass. It sets _is_pre_setup last, which IsStartSceneOK waits for. Sound
 * effects are reference-counted in _se_data_list through LoadSe, UnloadSe and GetSeData, and
 * PlaySe and StopSe act only on ids found there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using GameLib;

namespace LeagueGame2 {

public partial class LeagueGame2 : CommonManager
{
	private IEnumerator tmp_pre_startup_step1_2()
	{
		GameMgr game_mgr = GameMgr.GetInstance();
		GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
		AudioManager audio_mgr = SingletonMonoBehaviour2<AudioManager>.GetInstance();
		
		_http_loader = new HttpLoader();
		_http_loader.Startup();
		// Each request is keyed by name, and the results are read back by these same keys once
		// IsCmpAll reports completion.
		_http_loader.AddRequest("league_demo_list_league", GetTestURL("league_dat/league_demo_list_league.dat"), null, HttpRequest2.SIMPLE_MODE.DATA, false);
		_http_loader.AddRequest("league_demo_list_skill", GetTestURL("league_dat/league_demo_list_skill.dat"), null, HttpRequest2.SIMPLE_MODE.DATA, false);
		_http_loader.AddRequest("league_demo_list_pk", GetTestURL("league_dat/league_demo_list_pk.dat"), null, HttpRequest2.SIMPLE_MODE.DATA, false);
		
		
		// The first command data file is chosen by the first two commentary chara ids and the
		// commentary type, so _commentary_chara_id_ary must hold at least two entries.
		string cmt_cmd_data_name = string.Format("league_cmd_data_1_{0}_{1}_{2}",_commentary_chara_id_ary[0],_commentary_chara_id_ary[1],_commentary_type);
		_http_loader.AddRequest("league_cmd_data_1", GetTestURL("league_dat/"+cmt_cmd_data_name+".dat"), null, HttpRequest2.SIMPLE_MODE.DATA, false);
		
		if(string.IsNullOrEmpty("") == false) {
			_http_loader.AddRequest("league_cmd_data_2", GetTestURL("league_dat/league_cmd_data_2.dat"), null, HttpRequest2.SIMPLE_MODE.DATA, false);
			_http_loader.AddRequest("league_cmd_data_3", GetTestURL("league_dat/league_cmd_data_3.dat"), null, HttpRequest2.SIMPLE_MODE.DATA, false);
			_http_loader.AddRequest("league_cmd_data_4", GetTestURL("league_dat/league_cmd_data_4.dat"), null, HttpRequest2.SIMPLE_MODE.DATA, false);
			_http_loader.AddRequest("league_cmd_data_5", GetTestURL("league_dat/league_cmd_data_5.dat"), null, HttpRequest2.SIMPLE_MODE.DATA, false);
			_http_loader.AddRequest("league_cmd_data_6", GetTestURL("league_dat/league_cmd_data_6.dat"), null, HttpRequest2.SIMPLE_MODE.DATA, false);
			_http_loader.AddRequest("league_cmd_data_7", GetTestURL("league_dat/league_cmd_data_7.dat"), null, HttpRequest2.SIMPLE_MODE.DATA, false);
		}
		
		_http_loader.StartRequest();
		while(_http_loader.IsCmpAll() == false) {
			yield return null;
		}
		// League man ids run on from the player list into the enemy list, so with 3 players and 4
		// enemies the players get 0 to 2 and the enemies 3 to 6.
		int work_chara_league_man_id = 0;
		
		for(int i=0;i<_load_my_deck_chara_data_list.Count;i++) {
			StdChara.CharaDataEx work_chara = _load_my_deck_chara_data_list[i];
			if(Def.ENABLE_UNIFORM_MEM_PLAYER_CHECK && work_chara._now_appearance_data != null) {
				work_chara._now_appearance_data.SetUniformId(i+1);
			}
			work_chara.SetLeagueManId( work_chara_league_man_id );
			work_chara_league_man_id++;
			_load_player_data_list.Add(work_chara);
		}
		
		for(int i=0;i<_load_tgt_deck_chara_data.Count;i++) {
			StdChara.CharaDataEx work_chara = _load_tgt_deck_chara_data[i];
			if(Def.ENABLE_UNIFORM_MEM_ENEMY_CHECK && work_chara._now_appearance_data != null) {
				// Enemy uniform ids continue after the player count: with 3 players, enemies get
				// 4, 5, 6 and so on, while players got 1 to 3.
				work_chara._now_appearance_data.SetUniformId(i+_load_my_deck_chara_data_list.Count+1);
			}
			work_chara.SetLeagueManId( work_chara_league_man_id );
			work_chara_league_man_id++;
			_load_enemy_data_list.Add(work_chara);
		}
		
		// The demo list is cleared before the three downloaded lists are merged in, so meta data
		// from an earlier load does not remain.
		_demo_data_mgr.ClearDemoList();
		
		Dictionary<string, object> demo_info_res = tmp_get_dic_data_from_respons("league_demo_list_league", _http_loader);
		_demo_data_mgr.AddMetaData_from_InfoData(demo_info_res);
		
		demo_info_res = tmp_get_dic_data_from_respons("league_demo_list_skill", _http_loader);
		_demo_data_mgr.AddMetaData_from_InfoData(demo_info_res);
		
		demo_info_res = tmp_get_dic_data_from_respons("league_demo_list_pk", _http_loader);
		_demo_data_mgr.AddMetaData_from_InfoData(demo_info_res);
		
		_demo_data_mgr.ClearCmdData();
		
		tmp_add_cmd_data_from_respons("league_cmd_data_1", _http_loader);
		
		if(string.IsNullOrEmpty("") == false) {
			tmp_add_cmd_data_from_respons("league_cmd_data_2", _http_loader);
			tmp_add_cmd_data_from_respons("league_cmd_data_3", _http_loader);
			tmp_add_cmd_data_from_respons("league_cmd_data_4", _http_loader);
			tmp_add_cmd_data_from_respons("league_cmd_data_5", _http_loader);
			tmp_add_cmd_data_from_respons("league_cmd_data_6", _http_loader);
			tmp_add_cmd_data_from_respons("league_cmd_data_7", _http_loader);
		} else {
			// Command data 2 to 7 come from these local install files, because the test above on
			// an empty literal is false.
			tmp_add_cmd_data_from_file((Common.GetLocalInstallFilePath("league_dat/league_cmd_data_2.dat")));
			tmp_add_cmd_data_from_file((Common.GetLocalInstallFilePath("league_dat/league_cmd_data_3.dat")));
			tmp_add_cmd_data_from_file((Common.GetLocalInstallFilePath("league_dat/league_cmd_data_4.dat")));
			tmp_add_cmd_data_from_file((Common.GetLocalInstallFilePath("league_dat/league_cmd_data_5.dat")));
			tmp_add_cmd_data_from_file((Common.GetLocalInstallFilePath("league_dat/league_cmd_data_6.dat")));
			tmp_add_cmd_data_from_file((Common.GetLocalInstallFilePath("league_dat/league_cmd_data_7.dat")));
		}
		
		if(_demo_player_mode != DEMO_PLAYER_MODE.NONE) {
		
			int cnt = 0;
			// Override entries are reused in a cycle: with 2 entries and 5 characters, the
			// characters take entries 0, 1, 0, 1, 0. An empty array leaves the list unchanged.
			DEMO_PLAYER_OR_CHARA_DATA[] or_chara_data_ary = Def.DEMO_PLAYER_OV_CHARA_PLAYER;
			List<StdChara.CharaDataEx> chara_data_list = _load_player_data_list;
			if(or_chara_data_ary.Length > 0) {
				for(int i=0;i<chara_data_list.Count;i++) {
					chara_data_list[i]._chara_id = or_chara_data_ary[cnt].chara_id;
					chara_data_list[i]._costume = or_chara_data_ary[cnt].costume;
					chara_data_list[i]._pose = or_chara_data_ary[cnt].pose;
					cnt++;
					if(cnt >= or_chara_data_ary.Length) {
						cnt = 0;
					}
				}
			}
			cnt = 0;
			or_chara_data_ary = Def.DEMO_PLAYER_OV_CHARA_ENEMY;
			chara_data_list = _load_enemy_data_list;
			if(or_chara_data_ary.Length > 0) {
				for(int i=0;i<chara_data_list.Count;i++) {
					chara_data_list[i]._chara_id = or_chara_data_ary[cnt].chara_id;
					chara_data_list[i]._costume = or_chara_data_ary[cnt].costume;
					chara_data_list[i]._pose = or_chara_data_ary[cnt].pose;
					cnt++;
					if(cnt >= or_chara_data_ary.Length) {
						cnt = 0;
					}
				}
			}
		}
		
		asset_mgr.StartLoadAsset_LeagueSSPAll(this, ASSET_KEY);
		asset_mgr.StartLoadAsset_LeagueBg(this, _league_bg_id, ASSET_KEY);
		GameMgr.GetInstance().StartLoad_CharaIcon();
		
		// The bool marks the enemy side; the chara id list built next combines players and enemies
		// for the league chara load.
		tmp_StartLoadLeagueChara(_load_player_data_list, false);
		tmp_StartLoadLeagueChara(_load_enemy_data_list, true);
		
		List<int> load_chara_id_list = new List<int>();
		tmp_AddCharaIdList(ref load_chara_id_list, _load_player_data_list);
		tmp_AddCharaIdList(ref load_chara_id_list, _load_enemy_data_list);
		
		// Commentary characters get their league assets and voices on the same ASSET_KEY, so the
		// IsEndLoadAsset wait below also covers them.
		for(int i=0;i<_commentary_chara_id_ary.Length;i++) {
			int chara_id = _commentary_chara_id_ary[i];
			asset_mgr.StartLoadAsset_CharaLeague(this, chara_id, ASSET_KEY);
			asset_mgr.StartLoadAsset_CharaVoice(this, chara_id, 2, ASSET_KEY);
		}
		
		GameMgr.GetInstance().StartLoad_CharaLeague(load_chara_id_list);
		
		//初期SEロード		
		AudioManager.LoadSe("se_0004");
		// These two go straight to AudioManager and are not entered in _se_data_list, so PlaySe
		// and StopSe here ignore them; the next two are tracked, each with a count of 1 when first
		// added.
		AudioManager.LoadSe("se_0008");
		LoadSe("se_5046", -1);
		LoadSe("se_5047", -1);
		
		// Each loop waits one frame per pass until its loader reports completion, and all of them
		// must finish before the background textures are read below.
		while(game_mgr.IsLoading_CharaIcon() == true) {
			yield return null;
		}
		
		while(asset_mgr.IsEndLoadAsset(ASSET_KEY) == false) {
			yield return null;
		}
		while(audio_mgr.IsLoadingEnd() == false) {
			yield return null;
		}
		while(game_mgr.IsLoading_CharaLeague() == true) {
			yield return 0;
		}
		
		_league_bg_tex_ary = asset_mgr.LoadAll2_league_bg<Texture2D>(_league_bg_id);
		
		// The panel is built once and kept; its callback stores the reserved member data and hides
		// the panel.
		if(_member_change == null) {
			GameObject obj_member_change = Instantiate(Resources.Load("League/ConfirmMemberChange")) as GameObject;
			Vector3 pos = Vector3.zero;
			pos.z = -1.0f;
			obj_member_change.transform.localPosition = pos;
			_member_change = obj_member_change.GetComponent<MemberChange>();
			
			_member_change.Init(_load_my_deck_chara_data_list, GetFormationPosAry_Test(_is_atk_right,false), this, delegate() {
					_member_change_reserve = _member_change.GetReserveData();
					
					_member_change.Off();
				});
		}
				
		// Step 2 runs only after every load above has finished, and the SE pass runs after it,
		// reading the command data loaded earlier.
		yield return StartCoroutine(tmp_pre_startup_step2());
		
		if(IsDemoPlayerMode() == true) {
			yield return StartCoroutine(tmp_LoadDemoSe_tool());
		} else {
			yield return StartCoroutine(tmp_LoadDemoSe());
		}
		
		_is_pre_setup = true;
	}
	
	private IEnumerator tmp_LoadDemoSe()
	{
		//スキルのSEをロード
		{
			// The first pass takes SE nodes whose demo id does not start with "sp_". Their ids are
			// marked as core and loaded with the count forced to 1.
			List<DemoNodeBase> se_node_list = _demo_data_mgr.GetCreateAllDemoNode_fromType_Fillter(DEMO_CMD_TYPE.SE, delegate(DemoCmdData demo_cmd_data) {
				if(demo_cmd_data.GetDemoId().IndexOf("sp_") != 0) {
					return true;
				}
				return false;
			});
			
			int tmp_cnt = 0;
			for(int i=0;i<se_node_list.Count;i++) {
				DemoNode_Se se_node = se_node_list[i] as DemoNode_Se;
				if(se_node == null) {
					continue;
				}
				DemoCmdData demo_cmd_data = se_node.GetDemoCmdData();
				string se_id = se_node.GetDataName();
				
				AddCoreSeName(se_id);
				
				if(LoadSe(se_id, 1) == true) {
					tmp_cnt++;
					// Each second new load yields a frame, which spreads the loading over several
					// frames; SEs already in the list add nothing to the count.
					if((tmp_cnt % 2) == 0) {
						yield return null;
					}
				}
			
			}
			
			// The second pass takes "sp_" nodes and loads nothing. It maps each non-core SE id to
			// the demo id minus its last 3 characters, so "sp_100_01" is keyed as "sp_100".
			se_node_list = _demo_data_mgr.GetCreateAllDemoNode_fromType_Fillter(DEMO_CMD_TYPE.SE, delegate(DemoCmdData demo_cmd_data) {
				if(demo_cmd_data.GetDemoId().IndexOf("sp_") == 0) {
					return true;
				}
				return false;
			});
			
			tmp_cnt = 0;
			for(int i=0;i<se_node_list.Count;i++) {
				DemoNode_Se se_node = se_node_list[i] as DemoNode_Se;
				if(se_node == null) {
					continue;
				}
				DemoCmdData demo_cmd_data = se_node.GetDemoCmdData();
				string demo_id = demo_cmd_data.GetDemoId();
				string se_id = se_node.GetDataName();
				
				if(IsCoreSeName(se_id) == false) {
					AddSkillSeNameMap(demo_id.Substring(0,demo_id.Length-3), se_id);
				}
			
			}
		}
			
		yield return null;
	}
	
	private IEnumerator tmp_LoadDemoSe_tool()
	{
		{
			// Every SE node is loaded here whatever its demo id, with no core or skill split.
			if(IsDemoPlayerMode() == true) {
				List<DemoNodeBase> se_node_list = _demo_data_mgr.GetCreateAllDemoNode_fromType(DEMO_CMD_TYPE.SE);
				int tmp_cnt = 0;
				for(int i=0;i<se_node_list.Count;i++) {
					DemoNode_Se se_node = se_node_list[i] as DemoNode_Se;
					if(se_node == null) {
						continue;
					}
					string se_id = se_node.GetDataName();
					if(LoadSe(se_id, -1) == true) {
						tmp_cnt++;
						if((tmp_cnt % 2) == 0) {
							yield return null;
						}
					}
				}
			}
		}
		yield return null;
	}
	
	public void PlayVoice(int chara_id, int voice_no, string a_group=null, bool a_overwrite=true, System.Action a_callback=null, int costume_id=0)
	{
		// When voice is disabled, the call is dropped and the callback is never invoked.
		if(_enable_voice == false) {
			return;
		}
		AudioManager.PlayVoice(chara_id, voice_no, a_group, a_overwrite, a_callback, costume_id);
	}
	
	/// <summary>
	/// Returns true when the node has no command data or its demo id does not start with "sp_". An
	/// "sp_" id is true only if it begins with some entry in the list, so "sp_12" matches "sp_1",
	/// and an empty list gives false.
	/// </summary>
	private bool tmp_IsUseSe(List<string> skill_demo_id_list, DemoNode_Se demo_node_se)
	{
		DemoCmdData se_cmd_data = demo_node_se.GetDemoCmdData();
		if(se_cmd_data == null) {
			return true;
		}
		string demo_id = se_cmd_data.GetDemoId();
		//number以外はcore扱いで入っている
		//"sp_0" ~ "sp_9"
		if(demo_id.IndexOf("sp_") == 0) {
			for(int i=0;i<skill_demo_id_list.Count;i++) {
				if(demo_id.IndexOf(skill_demo_id_list[i]) == 0) {
					return true;
				}
			}
		} else {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns true only when the id is new and AudioManager.LoadSe is called. A new entry starts
	/// at 1 and an existing one is incremented, and a non-negative force_set_ref_cnt then replaces
	/// the count.
	/// </summary>
	private bool LoadSe(string se_id, int force_set_ref_cnt=-1)
	{
		if(_enable_se == false) {
			return false;
		}
		SE_DATA se_data = GetSeData(se_id);
		if(se_data == null) {
			SE_DATA new_se_data = new SE_DATA();
			new_se_data._se_id = se_id;
			new_se_data._ref_cnt = 1;
			if(force_set_ref_cnt >= 0) {
				new_se_data._ref_cnt = force_set_ref_cnt;
			}
			_se_data_list.Add(new_se_data);
			AudioManager.LoadSe(se_id);
			return true;
		} else {
			// Forcing 1 on an existing entry drops earlier references, so a single UnloadSe
			// afterwards releases it.
			se_data._ref_cnt++;
			if(force_set_ref_cnt >= 0) {
				se_data._ref_cnt = force_set_ref_cnt;
			}
		}
		return false;
	}
	
	private void UnloadSe(string se_id)
	{
		SE_DATA se_data = GetSeData(se_id);
		if(se_data == null) {
			return;
		}
		se_data._ref_cnt--;
		// Two LoadSe calls leave a count of 2; the first UnloadSe keeps the sound, and the second
		// unloads it and removes the entry. Unknown ids are ignored.
		if(se_data._ref_cnt <= 0) {
			AudioManager.UnloadSe(se_id);
			_se_data_list.Remove(se_data);
		}
	}
	
	private SE_DATA GetSeData(string se_id)
	{
		// Only the first entry with a matching id is returned; LoadSe adds an entry only when none
		// is found, so each id appears once.
		return _se_data_list.Find(new System.Predicate<SE_DATA>(delegate(SE_DATA t_tmp){ return (t_tmp._se_id == se_id); }));
	}
	
	public void PlaySe(string se_id, string group=null,bool loop=false)
	{
		if(_enable_se == false) {
			return;
		}
		SE_DATA se_data = GetSeData(se_id);
		if(se_data == null) {
			return;
		}
		AudioManager.PlaySe(se_id, group, loop, null);
	}
	
	public void StopSe(string se_id)
	{
		if(_enable_se == false) {
			return;
		}
		SE_DATA se_data = GetSeData(se_id);
		if(se_data == null) {
			return;
		}
		AudioManager.StopSe(se_id);
	}
	
	private void UnloadAllSe()
	{
		// Every tracked SE is stopped and unloaded whatever its count, and the list is emptied
		// afterwards rather than during the loop.
		foreach(var se_data in _se_data_list) {
			AudioManager.StopSe(se_data._se_id);
			AudioManager.UnloadSe(se_data._se_id);
		}
		_se_data_list.Clear();
	}
		
	public string GetTestURL(string local_url) {
		// An empty literal is tested here, so this returns the data server URL built by
		// Common.GetTargetDataServerURL.
		if(string.IsNullOrEmpty("")) {
			return Common.GetTargetDataServerURL(local_url, null);
		}
		return "file:///"+local_url;
	}
	
	public override void InitScene()
	{
		base.InitScene();
		
		LocalData local_data = GameMgr.GetInstance().Loacl_data;
		if(local_data._league_hi_speed_mode == true) {
			SetGameSpeedRate(Def.GAME_SPEED_HI);
		} else {
			SetGameSpeedRate(Def.GAME_SPEED);
		}
		
		_is_enable_sp_action = local_data._league_enable_sp_action;
		_team_strategy = local_data._league_team_strategy;
		
		// Light sound mode turns off both voice and SE, so PlayVoice, LoadSe, PlaySe and StopSe
		// all return early.
		_enable_voice = !local_data._league_light_sound_mode;
		_enable_se = !local_data._league_light_sound_mode;
		
		_turn_phase_no = 0;
		
		_is_setup = false;
		this._is_pre_setup = false;
		_is_save_data = false;
		// The random seed at scene start is recorded in _start_rand_seed.
		_start_rand_seed = UnityEngine.Random.seed;
		
		_action_point_obj.Init(this);
		_action_point_obj.ResetActionComboCnt(true);
		
		SetScore1P(0);
		SetScore2P(0);
		SetTurnCnt(0);
		
		// In demo player mode the tutorial flag is not read from OpeningTutorial and keeps its
		// current value.
		if(IsDemoPlayerMode() == false) {
			_is_tutorial_mode = Singleton<OpeningTutorial>.GetInstance().IsNowOpening();
		}
		
		_chara_uniform_mgr.Startup();
		_chara_uniform3_mgr.Startup();
		
		StartCoroutine(tmp_pre_startup());
	}
	
	public override bool IsStartSceneOK()
	{
		// The scene may start only after the pre-startup chain has finished and set this flag.
		if(_is_pre_setup == false) {
			return false;
		}
		return true;
	}
	
	public override void StartScene() {
		Startup();
	}
}

}
