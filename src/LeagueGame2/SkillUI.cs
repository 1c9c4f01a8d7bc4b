/*
 * Drives the skill-activation panel. Startup looks up child objects, adds a SkillGauge to BallList
 * and hides every position icon. SetSkill fills in one character's skill name, name, position
 * icon, 1P or 2P title and glowing cost balls, and snaps the gauge to the starting SP.
 * ApplyUseSkillVal then lowers the gauge target by the skill cost, so SkillGauge animates the
 * drop. Startup must run first, because the other methods use the gauge and the looked-up objects.
 */
using System.Collections.Generic;
using UnityEngine;


namespace LeagueGame2
{
	public class SkillUI : MonoBehaviour
	{
		// 使用スキルとか
		private LeagueGame2 _league;
		private SkillGauge _skill_gauge;
		private Chara _use_chara;
		private SkillDataActive _use_skill;
		
		// 開始時
		private int _start_sp_point;
		
		private GameObject _title_wnd_1p;
		private GameObject _title_wnd_2p;
		
		protected Dictionary<POSITION_CATEGORY, GameObject> _pos_obj_map;
		
		public void Startup(LeagueGame2 league)
		{
			_league = league;
			
			// ボールゲージ
			GameObject ball_list_obj = Common.GetFindGameObj_formPath(gameObject, "BallList");
			_skill_gauge = ball_list_obj.AddComponent<SkillGauge>();
			_skill_gauge.Startup(_league);
			// SkillGauge moves (int)(100 * 0.4) = 40 points per frame toward its target, so a
			// 200-point change takes 5 frames.
			_skill_gauge.SetSpeedRate(0.4f);
			
			// 選手情報
			GameObject skill_panel_player_obj  = Common.GetFindGameObj_formPath(gameObject, "SkillPanel/player");
			
			// ゴール球背景
			_pos_obj_map = new Dictionary<POSITION_CATEGORY, GameObject>();
			_pos_obj_map.Add(POSITION_CATEGORY.FW, Common.GetFindGameObj_formPath(skill_panel_player_obj, "position/posi_fw"));
			_pos_obj_map.Add(POSITION_CATEGORY.MF, Common.GetFindGameObj_formPath(skill_panel_player_obj, "position/posi_mf"));
			_pos_obj_map.Add(POSITION_CATEGORY.DF, Common.GetFindGameObj_formPath(skill_panel_player_obj, "position/posi_df"));
			_pos_obj_map.Add(POSITION_CATEGORY.GK, Common.GetFindGameObj_formPath(skill_panel_player_obj, "position/posi_gk"));

			foreach(KeyValuePair<POSITION_CATEGORY, GameObject> pair in _pos_obj_map)
			{
				pair.Value.SetActive(false);
			}
			
			// 上部窓の名前
			_title_wnd_1p = Common.GetFindGameObj_formPath(gameObject, "SkillPanel/back/1P_back");
			_title_wnd_2p = Common.GetFindGameObj_formPath(gameObject, "SkillPanel/back/2P_back");
		}
		
		/// <summary>
		/// With force, the gauge's current and target values are set together and there is no
		/// animation; otherwise only the target changes and the gauge's Update steps toward it.
		/// </summary>
		public void SetNowSkillVal(int val, bool is_force)
		{
			if(is_force == true)
			{
				_skill_gauge.SetVal_force(val);
			}
			else
			{
				_skill_gauge.SetVal(val);
			}
		}
		
		public void ApplyUseSkillVal()
		{
			if(_use_skill != null)
			{
				// For example, with a start of 350 and a cost of 200, the target becomes 150, and
				// the gauge steps 350, 310, 270, 230, 190, 150.
				_skill_gauge.SetVal(_start_sp_point - _use_skill.GetLeagueSPCost());
			}
		}
		
		public void SetActive(bool value)
		{
			gameObject.SetActive(value);
		}
		
		public void SetSkill(Chara use_chara, SkillDataActive use_skill, int start_sp_point)
		{
			// A null character or skill returns early and leaves the previous skill and display
			// unchanged.
			if(use_chara == null)
			{
				return;
			}
			
			if(use_skill == null)
			{
				return;
			}
			
			_use_chara = use_chara;
			_use_skill = use_skill;
			_start_sp_point = start_sp_point;
			
			// 選手が敵ならばゲージ非アクティブ
			if(_use_chara.IsEnemy() == true)
			{
				_skill_gauge.SetActive(false);
			}
			else
			{
				_skill_gauge.SetActive(true);
			}
			
			// 最初のゲージ設定
			_skill_gauge.SetVal_force(_start_sp_point);
			
			// ゲージ更新
			_skill_gauge.UpdateGauge();
			
			// 選手情報設定
			GameObject skill_panel_player_obj  = Common.GetFindGameObj_formPath(gameObject, "SkillPanel/player");
			
			Common.SetFindTextVal(skill_panel_player_obj, "text_skillName", use_skill._skill_name);
			Common.SetFindTextVal(skill_panel_player_obj, "text_name", use_chara.GetName());
			
			SetPosition(use_chara.GetPositionCategory());
			
			// ゲージの球を生成
			GameObject ball_list_obj = Common.GetFindGameObj_formPath(gameObject, "SkillPanel/BallList");
			// Balls spawned by an earlier SetSkill call live under work and are deleted first, so
			// they do not pile up.
			GameObject ball_list_work_obj = Common.GetFindGameObj_formPath(gameObject, "SkillPanel/BallList/work");
			// 表示子の削除
			Common.DeleteChildAll(ball_list_work_obj);
			
			if(use_chara.IsEnemy() == true)
			{
				_title_wnd_1p.SetActive(false);
				_title_wnd_2p.SetActive(true);
			}
			else
			{
				_title_wnd_1p.SetActive(true);
				_title_wnd_2p.SetActive(false);
			}
			
			// 発光ボールを生成する
			GameObject skill_ball_on_effect_obj = Common.GetFindGameObj_formPath(ball_list_obj, "skillBall_OnEffect");
			for(int idx = 0; idx < use_skill._cost; idx++)
			{
				// At most 7 balls are shown, the same count SkillGauge creates, so a cost of 9
				// shows 7.
				if(idx >= 7)
				{
					break;
				}
				
				GameObject new_game_obj = Instantiate(skill_ball_on_effect_obj);
				new_game_obj.transform.SetParent(ball_list_work_obj.transform);
				
				// X座標だけスライド
				Vector3 pos = skill_ball_on_effect_obj.transform.localPosition;
				// Balls run leftward from the template's x, keeping its y and z: ball 0 is at 0
				// and ball 2 is at -0.98.
				new_game_obj.transform.localPosition = new Vector3(idx * -0.49f, pos.y, pos.z);
				
				new_game_obj.SetActive(true);
			}
		}
		
		protected void SetPosition(POSITION_CATEGORY position_type)
		{
			GameObject use_obj = null;
			foreach(KeyValuePair<POSITION_CATEGORY, GameObject> pair in _pos_obj_map)
			{
				pair.Value.SetActive(false);
			}
			
			// A category missing from the map leaves every position icon hidden.
			if(_pos_obj_map.ContainsKey(position_type) == true)
			{
				use_obj = _pos_obj_map[position_type];
			}
			
			if(use_obj != null)
			{
				use_obj.SetActive(true);
			}
		}
		
		public void Update()
		{
			
		}
	
	}
	
}
