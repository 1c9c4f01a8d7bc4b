/*
 * Gathers several match services for the league game: finding shot blockers, direction signs, demo
 * playback, posting save and goal-score data, seeded random helpers, sound-effect and skill-effect
 * bookkeeping, league SE master data, a debug demo viewer and tutorial click helpers. All random
 * draws go through the shared _rand generator, so a run seeded by InitRandSeed can be replayed
 * with ResetRandSeed. League SEs come from master data: LoadLeagueSeDataM fills
 * _league_se_data_m_list, then InitLeagueSe copies common entries and then league-specific entries
 * into _league_se_data_map, which PlayLeagueSe reads. Skill effect resources are reference counted
 * in _skill_effect_res_map through paired Set and Remove calls.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using GameLib;
using LitJson;

namespace LeagueGame2
{
	public partial class LeagueGame2 : CommonManager
	{
		/// <summary>
		/// Keeps only team members that can act, are not goalkeepers, are not keeper_chara and are
		/// not listed in not_chara_list, and that pass LeagueUtil.IsHitShootCutCheck against the
		/// line from the shooter's position to the keeper's position. Survivors are returned in the
		/// order SortList leaves them, keyed by squared distance from the shooter.
		/// </summary>
		public Chara[] GetCreateShootDecayCharaAry(Chara shoot_chara, Chara keeper_chara, params Chara[] not_chara_list)
		{
			// dist_list and chara_list are filled in pairs, so index i of one always matches index
			// i of the other, which lets SortList reorder both together.
			List<float> dist_list = new List<float>();
			List<Chara> chara_list = new List<Chara>();
			Chara[] chara_ary = GetTargetTeamAry(shoot_chara);
			for(int i = 0;i < chara_ary.Length;i++)
			{
				Chara chara = chara_ary[i];
				
				if(chara.IsAction() == false)
				{
					continue;
				}

				// GKは除外
				if(chara.IsKeeper())
				{
					continue;
				}

				if(keeper_chara == chara)
				{
					continue;
				}

				// Linear scan of the exclusion list; an empty not_chara_list leaves flag true, so
				// nobody is excluded here.
				bool flag = true;
				for(int i2 = 0;i2 < not_chara_list.Length;i2++)
				{
					if(not_chara_list[i2] == chara)
					{
						flag = false;
						break;
					}
				}
				if(flag == false)
				{
					continue;
				}

				// keeper_chara must be non-null, because its _pos is read for every candidate that
				// reaches this check.
				bool is_hit = LeagueUtil.IsHitShootCutCheck(chara, shoot_chara._pos, keeper_chara._pos);
				if(is_hit == true)
				{
					// Squared length ranks candidates the same as true length while skipping the
					// square root.
					float	dist_sqr = Common.GetCalcPointLengthSqr(shoot_chara._pos,chara._pos);
					chara_list.Add(chara);
					dist_list.Add(dist_sqr);
					continue;
				}
			}
			
			// Both lists go by ref so the distances and characters are reordered together.
			LeagueGame2.SortList<Chara>(ref dist_list,ref chara_list);
			
			return chara_list.ToArray();
		}

		// ゴールの右足下から見て左方向
		public float GetLeftSideDir_Y(Chara chara,float scale)
		{
			if(chara.IsEnemy() == true)
			{
				if(_is_atk_right == true)
				{
					return (1f) * scale;	// 相手はた下にキック
				}
				else
				{
					return -1f * scale;
				}
			}
			else
			{
				if(_is_atk_right == true)
				{
					return -1f * scale;		// こっちはた上にキック
				}
				else
				{
					return (1f) * scale;
				}
			}
		}
		
		// ゴールの右足下から見て右方向
		public float GetRightSideDir_Y(Chara chara,float scale)
		{
			// Mirrors the left sign. For example, with scale 2, a player and _is_atk_right true,
			// left is -2 and right is 2.
			return -GetLeftSideDir_Y(chara,scale);
		}

		/// <summary>
		/// Each call builds a fresh LeagueDemoPlayer in main-loop mode. It assigns 1P or 2P
		/// characters only when those arrays are non-null, starts playback, then makes the new
		/// player the current demo.
		/// </summary>
		public void PlayInputDemo(string demo_name,bool is_rev,Chara[] chara_1p_ary,Chara[] chara_2p_ary = null)
		{
			LeagueDemoPlayer player = new LeagueDemoPlayer();

			player.Startup(this,_debug_panel_obj);

			player.Setup(demo_name,is_rev,"middle",20,gameObject.layer);

			player.SetMainLoop(true);

			if(chara_1p_ary != null)
			{
				player.SetDemo_1P(chara_1p_ary);
			}

			if(chara_2p_ary != null)
			{
				player.SetDemo_2P(chara_2p_ary);
			}

			player.PlayDemo();

			// The previous demo is cleared before the new player is registered; the new one is
			// already playing by this point.
			ClearNowDemo(true);
			SetNowDemo(player);

			return ;
		}


		/// <summary>
		/// is_player_turn stays true when ball_chara is null; only an enemy ball holder turns it
		/// false. Turn count, phase and half flag are packed into the meta dictionary.
		/// </summary>
		public void SendSaveData(Chara ball_chara,string league_man_id)
		{
			bool is_player_turn = true;
			if(ball_chara != null && ball_chara.IsEnemy() == true)
			{
				is_player_turn = false;
			}
			IDictionary save_meta_obj = CreateDictionary(_turn_cnt,_turn_phase_no,_is_second_half,is_player_turn,false);

			SendSaveData_forMetaObj(save_meta_obj,league_man_id);


		}


		/// <summary>
		/// Serialises the meta object to JSON and posts it with the user id, league ids and
		/// cheat-check results. The success callback only logs and no failure handler is given, so
		/// the caller gets no result back.
		/// </summary>
		public void SendSaveData_forMetaObj(IDictionary meta_obj,string league_man_id)
		{
			string play_data_str = Common.ConvertObjectToJsonStr(meta_obj);
			// symbol_type is the part of _league_man_id before the first '-'; a value starting
			// "3-" gives 3. int.Parse throws FormatException if that part is not an integer.
			string[] temp_ary = _league_man_id.Split('-');
			int symbol_type = int.Parse(temp_ary[0]);

			// _http_work is replaced on every call, so only the latest save request stays
			// referenced.
			_http_work = new HttpRequest2();
			_http_work.Startup();

			_http_work.Url = Common.GetWebServerURL("web/league2/exe_save_league.php");
			_http_work.ChkTokenFlg = true;
			_http_work.Field["user_id"] = UserData.GetUserId();
			_http_work.Field["play_data_str"] = play_data_str;
			_http_work.Field["symbol_type"] = symbol_type;

			_http_work.Field["league_man_id"] = league_man_id;
			_http_work.Field["league_key_id"] = League.StdLeague.GetLeagueKeyId();

			_http_work.Field["cheat_result"] = _cheat_result;
			_http_work.Field["cheat_result_msg"] = _cheat_result_msg;

			_http_work.Field["symbol_type"] = symbol_type;

			_http_work.TimeOutSecond = 5f;

			_http_work.SetLodingPanel(false,false,false);

			_http_work.SetSimpleMode(HttpRequest2.SIMPLE_MODE.WEB);

			_http_work.SetCallBack (null, (req) => {
				Common.Log("exe_save_league.php:OK");
			});

			_http_work.ConnectionWithRequest();
		}

		/// <summary>
		/// Unlike the save path, this queues a keyed request on a new HttpLoader and returns it, so
		/// the caller can follow its progress. The current scores are included along with the meta
		/// JSON.
		/// </summary>
		public HttpLoader SendGoalScore_forMetaObj(string key,IDictionary meta_obj)
		{
			string play_data_str = Common.ConvertObjectToJsonStr(meta_obj);

			Dictionary<string,object> field = new Dictionary<string, object>();
			field.Add("user_id",UserData.GetUserId());
			field.Add("play_data_str",play_data_str);

			field.Add("league_man_id",GetLeagueManId());
			field.Add("league_key_id",League.StdLeague.GetLeagueKeyId());

			field.Add("score_1p",_score_1p);
			field.Add("score_2p",_score_2p);

			field.Add("cheat_result",_cheat_result);
			field.Add("cheat_result_msg",_cheat_result_msg);

			_http_loader = new HttpLoader();
			_http_loader.Startup();

			_http_loader.AddRequest(key,Common.GetWebServerURL("web/league2/exe_goal_score.php"),field,HttpRequest2.SIMPLE_MODE.NONE,true);

			_http_loader.StartRequest();

			return _http_loader;
		}


		/// <summary>
		/// Forwards a character swap to every registered event, in list order.
		/// </summary>
		public void NotifyChangeChara_toEvent(Chara from,Chara to)
		{
			for(int i = 0;i < _event_list.Count;i++)
			{
				_event_list[i].NotifyChangeChara(from,to);
			}
			
			return ;
		}

		/// <summary>
		/// int.Parse throws on text that is not a number before any lookup happens.
		/// </summary>
		public Chara GetFindChara_fromStrLgManId(string lg_man_id_str)
		{
			int lg_man_id = int.Parse(lg_man_id_str);
			return GetFindChara_formLgManId(lg_man_id);
		}

		public void SetMetaLoadError(bool val)
		{
			_is_meta_load_error = val;
		}

		public bool IsMetaLoadError()
		{
			return _is_meta_load_error;
		}


		/// <summary>
		/// With Def.ENABLE_ENEMY_CTRL set, the result is always false. With no owner, it follows
		/// semi-auto mode. An enemy owner always gives true, and a player owner gives true only in
		/// semi-auto mode.
		/// </summary>
		public bool IsInputAutoSelect(Chara owner_chara = null){
			if(Def.ENABLE_ENEMY_CTRL == true)
			{
				return false;
			}

			if(owner_chara == null)
			{
				return IsPlayMode_SemiAuto();
			}

			if(owner_chara.IsEnemy() == true || IsPlayMode_SemiAuto() == true)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// The gauge slot follows the character's goal direction, not the side: a negative
		/// goal_dir_x uses slot 1, otherwise slot 0. A null character hides slot 0. The main mark
		/// is set at level 2 and the sub mark at level 1.
		/// </summary>
		public void SetCharaGaugeDemo_1p(Chara chara,STATUS_INDEX mark_status_index,STATUS_INDEX sub_mark_status_index)
		{
			if(chara == null)
			{
				_chara_gauge_demo[0].gameObject.SetActive(false);
				return ;
			}

			int idx = 0;
			float goal_dir_x = chara.GetGoalDir_X();
			if(goal_dir_x < 0)
			{
				idx = 1;
			}

			CharaGauge2 chara_gauge = _chara_gauge_demo[idx];
			chara_gauge.SetChara(chara);
			chara_gauge.gameObject.SetActive(true);

			chara_gauge.SetParamMarkLv(2, mark_status_index);
			chara_gauge.SetParamMarkLv(1, sub_mark_status_index);
		}
		
		
		/// <summary>
		/// Chooses the slot by goal direction in the same way as the 1P version, but a null
		/// character hides slot 1 instead.
		/// </summary>
		public void SetCharaGaugeDemo_2p(Chara chara,STATUS_INDEX mark_status_index,STATUS_INDEX sub_mark_status_index)
		{
			if(chara == null)
			{
				_chara_gauge_demo[1].gameObject.SetActive(false);
				return ;
			}
			
			int idx = 0;
			float goal_dir_x = chara.GetGoalDir_X();
			if(goal_dir_x < 0)
			{
				idx = 1;
			}

			CharaGauge2 chara_gauge = _chara_gauge_demo[idx];
			chara_gauge.gameObject.SetActive(true);
			chara_gauge.SetChara(chara);
			
			chara_gauge.SetParamMarkLv(2, mark_status_index);
			chara_gauge.SetParamMarkLv(1, sub_mark_status_index);
		}

		public bool IsEnableArcheMiraAi()
		{
			return _enable_arche_mira_ai;
		}

		/// <summary>
		/// Returns the first entry whose id, pose and costume all match the character, or null when
		/// none matches.
		/// </summary>
		private ActionPointBonusCharaData GetFindActionPointBonusCharaData(Chara chara)
		{
			for(int i = 0;i < _action_point_bonus_chara_data_list.Count;i++)
			{
				ActionPointBonusCharaData data = _action_point_bonus_chara_data_list[i];
				if(data._chara_id != chara.GetCharaId())
				{
					continue;
				}

				if(data._pose != chara.GetPose())
				{
					continue;
				}

				if(data._costume != chara.GetCostume())
				{
					continue;
				}

				return data;
			}

			return null;
		}

		/// <summary>
		/// AddList_NoDuplication keeps each core SE name in the list at most once.
		/// </summary>
		private void AddCoreSeName(string se_name)
		{
			Common.AddList_NoDuplication<string>(ref _core_se_name_list,se_name);
			return ;
		}

		/// <summary>
		/// List.Find returns the first match or null, so a null result means the name is not
		/// registered.
		/// </summary>
		private bool IsCoreSeName(string se_name)
		{
			string command = _core_se_name_list.Find(
				(x) => {
					if(x == se_name)
					{
						return true;
					}

					return false;
			}
			);

			if(command == null)
			{
				return false;
			}

			return true;

		}

		/// <summary>
		/// Creates the list the first time a skill id is seen. Names under one skill id stay
		/// unique.
		/// </summary>
		public void AddSkillSeNameMap(string skill_demo_id,string se_name)
		{
			List<string> se_name_list = null;
			if(_skill_se_name_map.ContainsKey(skill_demo_id))
			{
				se_name_list = _skill_se_name_map[skill_demo_id];
				Common.AddList_NoDuplication<string>(ref se_name_list,se_name);
			}
			else
			{
				se_name_list = new List<string>();
				Common.AddList_NoDuplication<string>(ref se_name_list,se_name);
				_skill_se_name_map.Add(skill_demo_id,se_name_list);
			}
			return ;
		}

		/// <summary>
		/// Returns the stored list itself, so changes by the caller show up in _skill_se_name_map.
		/// </summary>
		public List<string> GetSkillSeNameList(string skill_demo_id)
		{
			if(_skill_se_name_map.ContainsKey(skill_demo_id))
			{
				return _skill_se_name_map[skill_demo_id];
			}
			return null;
		}

		/// <summary>
		/// Loads every SE registered for the skill, passing -1 as the second argument. An unknown
		/// skill id does nothing.
		/// </summary>
		public void LoadSe_Skill(string skill_demo_id)
		{
			List<string> se_name_list = GetSkillSeNameList(skill_demo_id);

			if(se_name_list == null)
			{
				return ;
			}

			for(int i = 0;i < se_name_list.Count;i++)
			{
				LoadSe(se_name_list[i],-1);
			}

			return ;
		}

		/// <summary>
		/// Unloads the same names LoadSe_Skill loaded, so the two calls are meant to be paired per
		/// skill id.
		/// </summary>
		public void UnloadSe_Skill(string skill_demo_id)
		{
			List<string> se_name_list = GetSkillSeNameList(skill_demo_id);
			
			if(se_name_list == null)
			{
				return ;
			}
			
			for(int i = 0;i < se_name_list.Count;i++)
			{
				UnloadSe(se_name_list[i]);
			}
			
			return ;
		}

		/// <summary>
		/// Keyed by effect resource id, so different skills that share an id share one cache entry.
		/// </summary>
		public SkillEffectResource GetSkillEffectRes(SkillDataActive skill)
		{
			string key = skill.GetEffectResID();

			if(_skill_effect_res_map.ContainsKey(key))
			{
				return _skill_effect_res_map[key];
			}

			return null;
		}

		/// <summary>
		/// Only the first Set for an id stores demo_ssp_obj_list; later calls keep the original
		/// list and just raise the count. For example, two Sets and one Remove leave _ref_cnt at 1
		/// and the entry in place.
		/// </summary>
		public void SetSkillEffectRes(SkillDataActive skill,List<GameObject> demo_ssp_obj_list)
		{
			SkillEffectResource res = GetSkillEffectRes(skill);

			if(res == null)
			{
				res = new SkillEffectResource();

				res._demo_ssp_obj_list = demo_ssp_obj_list;

				_skill_effect_res_map.Add(skill.GetEffectResID(),res);
			}

			res._ref_cnt++;
		}

		/// <summary>
		/// Removing an unknown id does nothing. The map entry is dropped only once the count
		/// reaches 0 or less, and nothing else is released here.
		/// </summary>
		public void RemoveSkillEffectRes(SkillDataActive skill)
		{
			SkillEffectResource res = GetSkillEffectRes(skill);

			if(res == null)
			{
				return ;
			}

			res._ref_cnt--;

			if(res._ref_cnt <= 0)
			{
				_skill_effect_res_map.Remove(skill.GetEffectResID());
			}

			return ;
		}


		/// <summary>
		/// Sums GetBtlPoint across _all_player_ary, giving 0 for an empty array. The other three
		/// totals differ only in the array or the getter used.
		/// </summary>
		public int GetPlayerTotalBtlPoint()
		{
			int total_point = 0;

			for(int i = 0;i < _all_player_ary.Length;i++)
			{
				Chara chara = _all_player_ary[i];
				
				total_point += chara.GetBtlPoint();
			}

			return total_point;
		}
		
		public int GetEnemyTotalBtlPoint()
		{
			int total_point = 0;
			
			for(int i = 0;i < _all_enemy_ary.Length;i++)
			{
				Chara chara = _all_enemy_ary[i];
				
				total_point += chara.GetBtlPoint();
			}
			
			return total_point;
		}

		public int GetPlayerTotalBtlPointBase()
		{
			int total_point = 0;
			
			for(int i = 0;i < _all_player_ary.Length;i++)
			{
				Chara chara = _all_player_ary[i];
				
				total_point += chara.GetBtlPointBase();
			}
			
			return total_point;
		}
		
		public int GetEnemyTotalBtlPointBase()
		{
			int total_point = 0;
			
			for(int i = 0;i < _all_enemy_ary.Length;i++)
			{
				Chara chara = _all_enemy_ary[i];
				
				total_point += chara.GetBtlPointBase();
			}
			
			return total_point;
		}




		/// <summary>
		/// Splits _league_man_id with PauseLeagueManId, but only the league type and league id are
		/// used for the event lookup. A missing event gives false.
		/// </summary>
		public bool IsArcheMiraEvent()
		{
			EventDataMgr event_data_mgr = EventDataMgr.GetInstance();

			// _league_man_idからリーグIDを取得する
			LEAGUE_TYPE league;
			int lid;
			int btl_id;
			int turn;

			League2Util.PauseLeagueManId(out league,out lid,out btl_id,out turn,_league_man_id);

			EventDataMgr.OneEventData event_data = event_data_mgr.GetEventData_fromLeagueId(league,lid);
			if(event_data == null)
			{
				return false;
			}

			if(event_data.IsArcheEvent() == true ||
			   event_data.IsMiraEvent() == true)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// _rand is the single seeded generator behind every random helper here, so a replay that
		/// starts from the same seed draws the same sequence.
		/// </summary>
		public ObretiaRandom GetRand()
		{
			return _rand;
		}

		/// <summary>
		/// Replays from the seed last recorded by InitRandSeed. SetRandSeed does not update
		/// _start_rand_seed.
		/// </summary>
		public void ResetRandSeed()
		{
			SetRandSeed(_start_rand_seed);
			Common.Log("ResetRandSeed:" + _start_rand_seed);
		}

		public void InitRandSeed(int seed)
		{
			_start_rand_seed = seed;

			SetRandSeed(seed);

			Common.Log("InitRandSeed:" + seed);

			return ;
		}
		
		public void SetRandSeed(int seed)
		{
			_rand.SetRandSeed(seed);
		}

		public int GetRandSeed()
		{
			return _rand.GetRandSeed();
		}
		
		/// <summary>
		/// An empty list returns null before any draw, so the generator does not advance in that
		/// case.
		/// </summary>
		public T GetRandamListNode<T>(List<T> list) where T : class
		{
			if(list.Count <= 0)
			{
				return null;
			}
			
			int idx = GetRandVal(0,list.Count);
			
			return list[idx];
		}

		/// <summary>
		/// Draws once. For example, with per 30 the result is true only when the draw is below 30,
		/// and per 0 never succeeds because the draw starts at 0.
		/// </summary>
		public bool IsPercentTrue(int per)
		{
			int val = GetRandVal(0,100);
			if(val < per)
			{
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Same check on a 0 to 1000 range for finer steps; per 25 succeeds only for draws below
		/// 25.
		/// </summary>
		public bool IsPercentTrue_1000(int per)
		{
			int val = GetRandVal(0,1000);
			if(val < per)
			{
				return true;
			}
			
			return false;
		}
		

		/// <summary>
		/// Draws the angle first and then the rate, and this order matters for seeded replay. The
		/// radius is range*rate + offset_range, with rate in tenths. For example, range 5, rate 0.3
		/// and offset 1 give radius 2.5; at 90 degrees, about (0, 2.5) is added to pos.
		/// </summary>
		public Vector2 GetRandamPoint(Vector2 pos,float range,float offset_range = 0)
		{
			Vector2 s_pos = new Vector2();

			int dir = GetRandVal(0,360);
			float rate = (GetRandVal(0,10))*0.1f;
			float r = dir * Mathf.Deg2Rad;
			s_pos.Set(Mathf.Cos(r)*((range*rate) + offset_range),Mathf.Sin(r)*((range*rate) + offset_range));

			s_pos = pos + s_pos;

			return s_pos;
		}

		/// <summary>
		/// Elliptical version with no offset: x is scaled by range_x and y by range_y, and a rate
		/// draw of 0 returns pos unchanged.
		/// </summary>
		public Vector2 GetRandamPointEx(Vector2 pos,float range_x,float range_y)
		{
			Vector2 s_pos = new Vector2();

			int dir = GetRandVal(0,360);
			float rate = (GetRandVal(0,10))*0.1f;
			float r = dir * Mathf.Deg2Rad;
			s_pos.Set(Mathf.Cos(r)*range_x*rate,Mathf.Sin(r)*range_y*rate);
			
			s_pos = pos + s_pos;
			
			return s_pos;
		}


		/// <summary>
		/// Both overloads pass _rand, so integer and float draws advance the same sequence.
		/// </summary>
		public int GetRandVal(int min,int max_minus_one)
		{
			return Common.GetRandVal(min,max_minus_one,_rand);
		}

		public float GetRandVal(float min,float max)
		{
			return Common.GetRandVal(min,max,_rand);
		}


		/// <summary>
		/// Debug viewer loop that never ends. Each pass plays the demo at index using characters
		/// taken from index 10 downward in _player_ary and _enemy_ary. It then waits until the demo
		/// ends or an arrow key is released.
		/// </summary>
		private IEnumerator Update_GameProc_EventPlayer()
		{
			int index = 0;
			bool rev = false;
			for(;;)
			{
				Chara chara_1p = _player_ary[10];
				Chara chara_2p = _enemy_ary[10];
				int add_index = 0;

				LeagueDemoPlayer demo = new LeagueDemoPlayer();

				List<LeagueDemoPlayer.DATA> data_list = _demo_data_mgr.GetAllDemoDataList();			
				LeagueDemoPlayer.DATA demo_data = data_list[index];

				string debug_text = "";

				// Stamina is refilled before setup, and 100 is subtracted after the skill is
				// assigned, just before playback.
				chara_1p.AddStamina(chara_1p.GetStaminaMax());
				chara_2p.AddStamina(chara_1p.GetStaminaMax());
				List<SkillDataActive> chara_1p_skill = chara_1p.GetActiveTypeSkillList();

				// Both sides' damage display is set to 100 before each demo.
				GetBattleUIClass().SetDamage(0,100);
				GetBattleUIClass().SetDamage(1,100);
				
				demo.Startup(this,_debug_panel_obj);
				demo.Setup(demo_data.name, rev, "middle", 20, gameObject.layer);

				int num_1p = demo.GetCharaTextureNum_1P();
				int num_2p = demo.GetCharaTextureNum_2P();

				debug_text += "No." + index + " " + demo_data.name + "\n";
				debug_text += demo_data.main_id + "\n";
				debug_text += demo_data.bg_id + "\n";
				debug_text += demo_data.text_id + "\n";
				debug_text += demo_data.effect1_id + "\n";
				debug_text += demo_data.effect2_id + "\n";
				debug_text += "PlayerNum " + num_1p + ":" + num_2p + "\n";
				debug_text += demo_data.effect2_id + "\n";

				demo.SetDebugStr(debug_text);

				if(num_1p > 0)
				{
					Chara[] chara_1p_ary = new Chara[num_1p];

					for(int i = 0;i < num_1p;i++)
					{
						// Slots are filled from 10 downward, so num_1p can be at most 11 before
						// the index goes negative; the same holds for 2P.
						chara_1p_ary[i] = _player_ary[10 - i];
					}

					demo.SetDemo_1P(chara_1p_ary);
				}

				if(num_2p > 0)
				{
					Chara[] chara_2p_ary = new Chara[num_2p];
					for(int i = 0;i < num_2p;i++)
					{
						chara_2p_ary[i] = _enemy_ary[10 - i];
					}
					demo.SetDemo_2P(chara_2p_ary);
				}

				if(chara_1p_skill.Count > 0)
				{
					demo.SetSkill(chara_1p, null, 100);
				}

				chara_1p.AddStamina(-100);
				chara_2p.AddStamina(-100);

				demo.PlayDemo();

				// The frame yield comes before the key checks, so keys are read from the next
				// frame onward. A reverse toggle leaves add_index at 0, so the same demo replays
				// mirrored, and a demo that ends naturally also replays.
				do
				{
					yield return null;
					int cnt = 0;

					// [↑]又は[↓]で反転
					if(Input.GetKeyUp(KeyCode.DownArrow) ||
					   Input.GetKeyUp(KeyCode.UpArrow))
					{
						rev = !rev;
						break;
					}
					
					// [→]で次のデモ
					if(Input.GetKeyUp(KeyCode.RightArrow))
					{
						add_index = 1;
						break;
					}
					
					// [←]で前のデモ
					if(Input.GetKeyUp(KeyCode.LeftArrow))
					{
						add_index = -1;
						break;
					}

					cnt++;

				}
				while(demo.IsEnd() != true);

				// Wraps around the list: with 5 demos, index 4 + 1 becomes 0, and index 0 - 1
				// becomes 4.
				index += add_index;
				if(index >= data_list.Count)
				{
					index = 0;
				}

				if(index < 0)
				{
					index = data_list.Count - 1;
				}

				// The finished demo is cleared before the next pass creates a new one.
				demo.Clear();

			}
		}


		/// <summary>
		/// Clears the list first so repeated runs do not pile up entries. A load error sets
		/// _scnene_cancel and stops with the list empty; a missing file or empty data falls back to
		/// two default entries.
		/// </summary>
		private IEnumerator tmp_StartSceneMasterFile_Coroutine()
		{
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

			_enemy_uniform_map_data_m_list.Clear();
			string path = Common.GetLocalInstallFilePath("db/enemy_uniform_map_data_m.dat");
			if(File.Exists(path))
			{
				int error_id;
				
				Dictionary<string,object> data = ObretiaFile.LoadLocalDBFile_toDicionary(path, "YOUR_DB_FILE_KEY", out error_id);
				
				if(error_id != 0)
				{
					_scnene_cancel = true;	// 全体マスターデータのロードが終わったらキャンセルする処理追加
					yield break;
				}
				
				IDictionary<string,object> work_ary = data;
				foreach(KeyValuePair<string,object> node  in work_ary)
				{
					EnemyUniformMapDataM tmp_data = new EnemyUniformMapDataM();
					tmp_data.SetData_fromMetaObj(node.Value as IDictionary<string,object>);
					_enemy_uniform_map_data_m_list.Add(tmp_data);
				}
			}
			
			// The fallback is reached only when the file is missing or produced no entries,
			// because a load error already left the coroutine.
			if(_enemy_uniform_map_data_m_list.Count <= 0)
			{
				_enemy_uniform_map_data_m_list.Add(new EnemyUniformMapDataM(1,3));
				_enemy_uniform_map_data_m_list.Add(new EnemyUniformMapDataM(2,4));
			}

			yield return null;
		}


		/// <summary>
		/// Returns false on a load error without touching the list. On success, entries are
		/// appended to _league_se_data_m_list, which is not cleared here.
		/// </summary>
		private bool LoadLeagueSeDataM()
		{
			int error_id;
			Dictionary<string,object> data = ObretiaFile.LoadLocalDBFile_toDicionary(Common.GetLocalInstallFilePath("db/league2_se_data_m.dat"), "YOUR_DB_FILE_KEY",out error_id);
			
			if(error_id != 0)
			{
				return false;
			}
			
			IDictionary<string,object> work_ary = data;
			foreach(KeyValuePair<string,object> node  in work_ary)
			{
				League2SeDataM tmp_data = new League2SeDataM();
				tmp_data.SetData_fromMetaObj(node.Value as IDictionary<string,object>);
				_league_se_data_m_list.Add(tmp_data);
			}
			
			return true;
		}
		
		/// <summary>
		/// Filters by exact league id; InitLeagueSe asks for -1 to get the entries shared by all
		/// leagues.
		/// </summary>
		public List<League2SeDataM> GetLeagueSeDataMList(int league_id)
		{
			List<League2SeDataM> list = new List<League2SeDataM>();
			
			for(int i = 0;i < _league_se_data_m_list.Count;i++)
			{
				League2SeDataM data = _league_se_data_m_list[i];
				if(data.GetLeagueId() == league_id)
				{
					list.Add(data);
				}
			}
			
			return list;
		}
		
		/// <summary>
		/// An entry with an existing league SE id replaces the stored one, so later entries win.
		/// </summary>
		private void SetLeagueSeDataM_fromList(List<League2SeDataM> league_se_data_m_list)
		{
			for(int i = 0;i < league_se_data_m_list.Count;i++)
			{
				League2SeDataM node = league_se_data_m_list[i];
				
				string key = node.GetLeagueSeId();
				
				if(_league_se_data_map.ContainsKey(key))
				{
					_league_se_data_map[key] = node;
				}
				else
				{
					_league_se_data_map.Add(key,node);
				}
			}
		}
		
		/// <summary>
		/// The order matters: common entries go in first, so league-specific entries with the same
		/// id overwrite them.
		/// </summary>
		private void InitLeagueSe()
		{
			GameMgr game_mgr = GameMgr.GetInstance();
			
			// どのリーグでも設定するSE
			List<League2SeDataM> list = GetLeagueSeDataMList(-1);
			SetLeagueSeDataM_fromList(list);
			
			// リーグ固有のSE
			int league_id = GetLeagueId();
			list = GetLeagueSeDataMList(league_id);
			SetLeagueSeDataM_fromList(list);
		}
		
		/// <summary>
		/// Runs as a coroutine so the caller does not wait for loading or playback.
		/// </summary>
		public void PlayLeagueSe(string league_se_id)
		{
			StartCoroutine(tmp_PlayLeagueSeCorotune(league_se_id));
		}
		
		/// <summary>
		/// The pick draws from _rand, so it advances the seeded sequence like any other random
		/// call.
		/// </summary>
		public void PlayLeagueSe_Rand(params string[] league_se_id_ary)
		{
			int idx = Common.GetRandVal(0,league_se_id_ary.Length,_rand);
			string league_se_id = league_se_id_ary[idx];
			
			PlayLeagueSe(league_se_id);
		}
		
		private League2SeDataM GetLeagueSeData(string league_se_id)
		{
			if(_league_se_data_map.ContainsKey(league_se_id))
			{
				return _league_se_data_map[league_se_id];
			}
			
			return null;
		}
		
		/// <summary>
		/// Stops quietly for an empty id, an unknown id or empty data. When GetSeData finds the SE
		/// in the game's own table, it is played through PlaySe and nothing is unloaded afterwards.
		/// </summary>
		private IEnumerator tmp_PlayLeagueSeCorotune(string league_se_id)
		{
			if(string.IsNullOrEmpty(league_se_id))
			{
				yield break;
			}
			
			AudioManager audio_mgr = AudioManager.GetInstance();
			
			League2SeDataM league_se_data = GetLeagueSeData(league_se_id);
			
			if(league_se_data == null)
			{
				yield break;
			}
			
			if(league_se_data.IsEmpty())
			{
				yield break;
			}

			LeagueGame2.SE_DATA se_data = GetSeData(league_se_data.GetSeId());

			if(se_data != null)
			{
				PlaySe(league_se_data.GetSeId(),null,false);
				yield break;
			}

			// Otherwise the SE is loaded, played and unloaded within this coroutine. It waits for loading to
			// finish and for playback to end before unloading.
			AudioManager.LoadSe(league_se_data.GetSeId());
			
			// Waits on the audio manager's loading flag before playing.
			while(audio_mgr.IsLoadingEnd() == false)
			{
				yield return null;
			}
			
			AudioManager.PlaySe(league_se_data.GetSeId(),null,false);
			
			while(AudioManager.IsPlaySe(league_se_data.GetSeId()) == true)
			{
				yield return null;
			}
			
			AudioManager.UnloadSe(league_se_data.GetSeId());
		}


		/// <summary>
		/// Shows the speed panel, waits for a key on the first tutorial step, then runs the second
		/// step aimed at the normal-speed button. It then sets speed rate 1 and hides the panel.
		/// </summary>
		private IEnumerator tmp_InputGameSpeedSelect_tutorial()
		{
			GameObject game_speed_select_obj = _game_speed_select;
			game_speed_select_obj.SetActive(true);
			
			bool is_end = false;

			GameObject hi_speed_obj = Common.GetFindGameObj_formPath(game_speed_select_obj,"speed_hi");
			ButtonAction hi_speed_btn = Common.Add_OR_GetComponent<ButtonAction>(hi_speed_obj);
			
			GameObject noramal_speed_obj = Common.GetFindGameObj_formPath(game_speed_select_obj,"speed_normal");
			ButtonAction noramal_speed_btn = Common.Add_OR_GetComponent<ButtonAction>(noramal_speed_obj);
			
			tmp_StartTutorialObj("t05-1");
			yield return StartCoroutine(tmp_WaitKey_Coroutine());
			tmp_EndTutorialObj();
			
			yield return StartCoroutine(StartTutorialObj_AndWait("t05-2",noramal_speed_btn,0f));
			
			SetGameSpeedRate(1f);
			game_speed_select_obj.SetActive(false);
			
			yield return null;
		}
		
		/// <summary>
		/// Looks up the root by name and the child by path, and gives up silently if either the
		/// object or its ButtonAction is missing. GetComponent is used here, so no component is
		/// added.
		/// </summary>
		private IEnumerator ClickAction_tutorial_ObjPath(string root_obj_name,string obj_path)
		{
			GameObject root_obj = GameObject.Find(root_obj_name);

			GameObject obj = Common.GetFindGameObj_formPath(root_obj,obj_path);

			if(obj == null)
			{
				yield break;
			}
			
			ButtonAction btn_act = obj.GetComponent<ButtonAction>();

			if(btn_act == null)
			{
				yield break;
			}

			yield return StartCoroutine(ClickAction_tutorial(btn_act));
		}

		/// <summary>
		/// Simulates a tap by pressing, waiting 0.1 s, releasing and waiting another 0.1 s;
		/// WaitForSeconds uses scaled game time.
		/// </summary>
		public IEnumerator ClickAction_tutorial(ButtonAction btn)
		{
			btn.OnMouseDown();
			yield return new WaitForSeconds(0.1f);
			btn.OnMouseUp();
			yield return new WaitForSeconds(0.1f);
		}
	}
}
