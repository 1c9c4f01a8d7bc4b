/*
 * Resolves a shot at goal, decides whether it misses, and queues what follows. OnExeEvent hands
 * the ball to the opposing keeper and first reduces the shot power once for each blocking
 * character. For a non-skill shot it then rolls a distance-based miss chance. A miss becomes a
 * corner kick or goal kick, and a shot on target becomes EventNode_ShootStep2 with the final
 * power. The power, the blockers and the miss flag are kept in fields so the demo and end steps
 * can replay the same result. The passer and the shot command can be written to and restored from
 * a save dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

namespace LeagueGame2 {
	public class EventNode_Shoot : EventNode {
		private bool _is_direct_shoot = false;
		private CmdNode _shoot_node;
		private bool _is_shoot_miss;
		private Chara _keeper_chara;
		/// <summary>
		/// The character whose pass set up this shot, or null for a shot without a pass. It selects
		/// the direct-shot demo variant.
		/// </summary>
		private Chara _from_pass_chara;
		/// <summary>
		/// Characters that weakened the shot. OnExeEvent fills it, and both the demo and OnPlayEnd
		/// walk it, so those two must run after OnExeEvent.
		/// </summary>
		private Chara[] _shoot_decay_ary;
		private int _shoot_pow;
		private bool _is_shoot_decay;

		public EventNode_Shoot () {
		}

		public EventNode_Shoot ( Chara from_pass_chara ) {
			_from_pass_chara = from_pass_chara;
		}

		public override string GetNodeName ()
		{
			return "EventNode_Shoot";
		}

		public override bool IsExistCreateMetaObj () {
			return true;
		}
		public override bool IsTrySave () {
			return true;
		}

		/// <summary>
		/// Saves the passer's id and pass style, plus the shot's direct flag and skill id (-1 when
		/// not a skill). "from_pass_chara_is_low" is written only when the passer had a command
		/// node.
		/// </summary>
		public override Dictionary<string, object> CreateMetaObj () {
			Dictionary<string, object> obj = base.CreateMetaObj ();

			if ( _from_pass_chara != null ) {
				obj.Add ( "from_pass_chara_lg_man_id", _from_pass_chara.GetLgManId() );
				CmdNode from_node = _from_pass_chara.GetCmdNode();
				if ( from_node != null ) {
					if ( from_node.IsCmdType( CMD_TYPE.LOW_PASS ) ) {
						obj.Add ( "from_pass_chara_is_low", 1 );
					} else {
						obj.Add ( "from_pass_chara_is_low", 0 );
					}
					if ( from_node.IsCmdType( CMD_TYPE.PASS_AND_GO ) ) {
						obj.Add ( "from_pass_chara_is_advance_lock", 1 );
					} else {
						obj.Add ( "from_pass_chara_is_advance_lock", 0 );
					}
				}
			} else {
				obj.Add ( "from_pass_chara_lg_man_id", -1 );
				obj.Add ( "from_pass_chara_is_advance_lock", 0 );
			}

			if ( _shoot_node != null ) {
				obj.Add ( "shoot_node_is_direct_shoot", (_shoot_node.IsCmdType ( CMD_TYPE.DIRECT_SHOOT )) ? 1 : 0 );
				int skill_id = -1;
				SkillDataActive active = _shoot_node.GetSkillData();
				if ( active != null ) {
					skill_id = active._skill_id;
				}
				obj.Add ( "shoot_node_skill_id", skill_id );
			}

			return obj;
		}

		/// <summary>
		/// Rebuilds the passer and shot state from a saved dictionary. Values go through ToString
		/// and int.Parse, so any stored type whose text is an integer is accepted.
		/// </summary>
		public override void SetData_FromMetaObj ( Dictionary<string, object> meta_obj ) {
			base.SetData_FromMetaObj ( meta_obj );
			_from_pass_chara = null;
			if ( meta_obj.ContainsKey ( "from_pass_chara_lg_man_id" ) ) {
				int lg_man_id = int.Parse ( meta_obj["from_pass_chara_lg_man_id"].ToString() );
				// Negative ids, such as the -1 saved when there was no passer, leave the passer
				// null.
				if ( lg_man_id >= 0 ) {
					_from_pass_chara = _league.GetFindChara_formLgManId ( lg_man_id );
				}
				if ( _from_pass_chara != null ) {
					if ( meta_obj.ContainsKey ( "from_pass_chara_is_low" ) ) {
						int is_low = int.Parse ( meta_obj["from_pass_chara_is_low"].ToString() );
						bool is_advance_lock = false;
						if ( meta_obj.ContainsKey ( "from_pass_chara_is_advance_lock" ) ) {
							is_advance_lock = (int.Parse ( meta_obj["from_pass_chara_is_advance_lock"].ToString() ) != 0 ) ? true : false;
						}
						// Recreates the passer's pass command aimed at this shooter: high when the
						// saved low flag is 0, low when it is positive.
						if ( is_low > 0 ) {
							_from_pass_chara.SetCmdNode ( new CmdNode_Pass ( "pass_" + _from_pass_chara.GetLgManId(), string.Empty, 0, _owner_chara, false, is_advance_lock ) );
						} else {
							_from_pass_chara.SetCmdNode ( new CmdNode_Pass ( "pass_" + _from_pass_chara.GetLgManId(), string.Empty, 0, _owner_chara, true, is_advance_lock ) );
						}
					}
				}
			}

			if ( meta_obj.ContainsKey ( "shoot_node_is_direct_shoot" ) && meta_obj.ContainsKey ( "shoot_node_skill_id" ) ) {
				int skill_id = int.Parse ( meta_obj["shoot_node_skill_id"].ToString() );
				int is_direct = int.Parse ( meta_obj["shoot_node_is_direct_shoot"].ToString() );
				CmdNode node = null;
				// A saved skill id takes priority and the direct flag is then ignored. If the
				// owner no longer has that skill, the node stays null and is still set on the
				// owner.
				if ( skill_id >= 0 ) {
					SkillDataActive skill = _owner_chara.GetFindSkill ( skill_id );
					if ( skill != null ) {
						node = new CmdNode_Skill ( "skill_" + skill_id, skill.GetSkillName(), 0, _owner_chara, skill );
					}
				} else {
					if ( is_direct > 0 ) {
						node = new CmdNode_Shoot ( "shoot", string.Empty, 0, true );
					} else {
						node = new CmdNode_Shoot ( "shoot", string.Empty, 0, false );
					}
				}
				_shoot_node = node;
				_owner_chara.SetCmdNode ( _shoot_node );
			}
		}

		/// <summary>
		/// Keeps the keeper and passer references pointing at the replacement character when one
		/// character is swapped for another.
		/// </summary>
		public override void NotifyChangeChara (Chara from, Chara to) {
			base.NotifyChangeChara (from, to);
			if ( _keeper_chara == from ) {
				_keeper_chara = to;
			}
			if ( _from_pass_chara == from ) {
				_from_pass_chara = to;
			}
		}

		/// <summary>
		/// An owner with no command node gets a non-direct dummy shot with stamina charged, so
		/// later steps always have a shot node.
		/// </summary>
		public override void onStartup ()
		{
			Chara owner_chara = GetEventOwnerChara();
			_shoot_node = owner_chara.GetCmdNode();
			if ( _shoot_node == null ) {
				_shoot_node = new CmdNode_Shoot ( "dummy", "dummy", -1, false );
				GetEventOwnerChara().SetCmdNode_UseStamina ( _shoot_node, true );
			}
		}

		public override void onStartupEvent () {
			Chara owner_chara = GetEventOwnerChara();
			// The keeper is looked up once here and reused by OnExeEvent, the demos and OnPlayEnd.
			_keeper_chara = _league.GetTargetTeamKeeper ( owner_chara );
			AddEventChara ( _keeper_chara );
		}

		public override void OnPlayEncountDemo () {
		}

		public override void OnExeEvent () {
			Chara owner_chara = GetEventOwnerChara();

			Vector2 ball_pos = (Vector2)_league.GetBall().GetPos();
			Chara now_ball_chara = _league.GetBallChara();
			Vector2 keeper_target_pos = _league.GetGoalPos ( owner_chara );
			owner_chara._target_pos.x = keeper_target_pos.x;
			owner_chara._target_pos.y = now_ball_chara._pos.y;
			owner_chara.SetStopCnt ( 60 );
			owner_chara.AddShootCnt(1);
			// The keeper becomes the ball holder before the outcome is known. The queued follow-up
			// events decide what happens next.
			_league.SetBallChara ( _keeper_chara );
			// シュート失敗判定
			_is_shoot_miss = false;
			float shoot_range = owner_chara.GetShootRange();
			// ミス計算クラス
			_shoot_decay_ary = _league.GetCreateShootDecayCharaAry ( owner_chara, _keeper_chara );
			_shoot_pow = LeagueUtil.GetShootPow ( _league, owner_chara, _keeper_chara );
			_is_shoot_decay = false;
			// Each blocker reduces the power in turn, feeding the previous result into the next
			// calculation. Any blocker at all sets _is_shoot_decay.
			for ( int i=0; i<_shoot_decay_ary.Length; ++i ) {
				Chara decay_chara = _shoot_decay_ary[i];
				_is_shoot_decay = true;
				_shoot_pow = LeagueUtil.GetCalcShootPow ( _shoot_pow, _league, owner_chara, decay_chara );
			}
			// Only non-skill shots with a non-zero range roll the distance miss. A skill shot
			// cannot miss this way.
			if ( _shoot_node.IsSkill() == false && shoot_range != 0 ) {
				{// 距離補正
					float calc_range = Mathf.Sqrt ( Common.GetCalcPointLengthSqr ( owner_chara._pos, keeper_target_pos ) );
					const float GOAL_AREA_RATE = 0.5f;
					const float LIMIT_RANGE_RARE = 0.6f;
					// 成率 0.0 〜 1.0
					float target_range = calc_range / shoot_range;
					// Below 60% of range there is no miss roll. Above it the chance rises linearly
					// to 50% at full range. For example, distance 80 with range 100 gives 0.8, so
					// (0.8-0.6)/0.4 = 0.5, and 0.5*0.5 = 25% miss chance. Beyond full range the
					// value is clamped, so it stays 50%.
					if ( target_range >= LIMIT_RANGE_RARE ) {
						float tmp_rare = ( target_range - LIMIT_RANGE_RARE );
						tmp_rare *= 1.0f / ( 1-LIMIT_RANGE_RARE );
						Common.Clamp ( ref tmp_rare, 0.0f, 1.0f );
						float percent = GOAL_AREA_RATE * tmp_rare;
						_is_shoot_miss = _league.IsPercentTrue ( (int)( percent * 100 ) );
					}
				}
			}

			// Power used up by blockers forces a miss, but a tutorial still overrides every miss
			// afterwards.
			if ( _shoot_pow <= 0 ) {
				_is_shoot_miss = true;
			}
			if ( _league.IsTutorial() ) {// チュートリアルならミスは無し
				_is_shoot_miss = false;
			}
			if ( _is_shoot_miss ) {
				if ( _league.IsMemberChangeData () ) {
					_league.PushEvent ( new EventNode_MemberChange(), 0, _keeper_chara );
				}

				// A miss after a block restarts with a corner kick taken by the attacking team. An
				// unblocked miss gives the keeper a goal kick.
				if ( _is_shoot_decay ) {
					Chara corner_chara = tmp_GetCornerKickChara ( (Vector2)_league.GetBallPos() );
					_league.PushEvent ( new EventNode_CornerKick ( _league.IsPercentTrue ( 50 ) ), 0, corner_chara );
				} else {
					_league.PushEvent ( new EventNode_GoalKick ( true ), 0, _keeper_chara );
				}
			} else {
				_league.PushEvent ( new EventNode_ShootStep2 ( _shoot_node, _shoot_pow ), 0, owner_chara );
			}

			// Fans awarded: skill 6 or plain 3 on target, skill 2 or plain 1 on a miss.
			if ( _is_shoot_miss == false ) {
				if ( _shoot_node.IsSkill() ) {
					owner_chara.AddFan ( 6 );
				} else {
					owner_chara.AddFan ( 3 );
				}
			} else {
				if ( _shoot_node.IsSkill() ) {
					owner_chara.AddFan ( 2 );
				} else {
					owner_chara.AddFan ( 1 );
				}
			}
		}

		/// <summary>
		/// Picks the owner-team defender whose formation position is nearest the ball, comparing
		/// squared distances. If there is no defender, it takes the team member at index 10.
		/// </summary>
		private Chara tmp_GetCornerKickChara ( Vector2 ball_pos ) {
			Chara owner_chara = GetEventOwnerChara();
			Chara[] chara_ary = _league.GetMyTeamAry ( owner_chara );
			Chara ret_chara = null;
			float nearest_range = 0;
			for ( int i=0; i<chara_ary.Length; ++i ) {
				Chara find_chara = chara_ary[i];
				if ( find_chara.GetPositionCategory() != POSITION_CATEGORY.DF ) {
					continue;
				}
				float range = Common.GetCalcPointLengthSqr ( find_chara.GetFormationPos(), ball_pos );
				if ( ret_chara == null || range < nearest_range ) {
					ret_chara = find_chara;
					nearest_range = range;
				}
			}
			if ( ret_chara == null ) {
				ret_chara = chara_ary[10];
			}
			return ret_chara;
		}

		public override void onStartupResultDemo () {
			Chara owner_chara = GetEventOwnerChara();
			CmdNode node = _shoot_node;
			// In a tutorial the node's skill data is added even when the shot is not a skill.
			if ( node.IsCmdType ( CMD_TYPE.SKILL ) || _league.IsTutorial() ) {
				SkillDataActive skill = node.GetSkillData();
				AddEventSkill ( skill );
			}
		}

		public override void OnPlayResultDemo () {
			_league.PlayLeagueSe_Rand ( "shoot_00" );
			Chara owner_chara = GetEventOwnerChara();
			CmdNode node = _shoot_node;
			SkillDataActive skill = _shoot_node.GetSkillData();
			LeagueDemoPlayer demo;
			if ( node.IsCmdType ( CMD_TYPE.SKILL ) ) {
				// Skill shots count their use here, during the result demo, not in OnExeEvent.
				node.GetSkillData().AddUseCount ( 1 );
				if ( node.IsCmdType ( CMD_TYPE.DIRECT_SHOOT ) ) {
					demo = CreateAddDemo ( skill.GetDemoName ( 0 ), _league.IsDemoRev ( owner_chara ) );
					demo.SetDemo_1P ( new Chara[]{ owner_chara } );
					demo.SetDemo_2P ( new Chara[]{ _keeper_chara } );
					demo.SetGaugeChara_1P ( owner_chara, STATUS_INDEX.SHOOT, STATUS_INDEX.NONE );
					demo.SetGaugeChara_2P ( _keeper_chara, STATUS_INDEX.TEC, STATUS_INDEX.SHOOT );
					demo.SetFateChara ( new Chara[]{ owner_chara, _keeper_chara } );
					demo.SetSkill ( owner_chara, _shoot_node.GetSkillData(), _league.GetSPPoint ( owner_chara.IsEnemy() ) );
					
				} else {
					demo = CreateAddDemo ( skill.GetDemoName ( 0 ), _league.IsDemoRev ( owner_chara ) );
					demo.SetDemo_1P ( new Chara[]{ owner_chara } );
					demo.SetDemo_2P ( new Chara[]{ _keeper_chara } );
					demo.SetGaugeChara_1P ( owner_chara, STATUS_INDEX.SHOOT, STATUS_INDEX.NONE );
					demo.SetGaugeChara_2P ( _keeper_chara, STATUS_INDEX.TEC, STATUS_INDEX.SHOOT );
					demo.SetFateChara ( new Chara[]{ owner_chara, _keeper_chara } );
					demo.SetSkill ( owner_chara, skill, _league.GetSPPoint ( owner_chara.IsEnemy() ) );
				}
			} else {
				// This is a squared distance, so it is compared with 160 squared. For example, 150
				// units gives 22500, which is at most 25600 and qualifies for a header after a
				// high pass.
				float distance = Common.GetCalcPointLengthSqr ( owner_chara._pos, owner_chara.GetGoalPos() );
				if ( node.IsCmdType ( CMD_TYPE.DIRECT_SHOOT ) ) {
					// The direct-shot demo depends on the incoming pass style: header when close
					// after a high pass, low volley after a low pass, otherwise the generic direct
					// shot.
					CmdNode from_node = _from_pass_chara.GetCmdNode();
					if ( distance <= Common.GetSqr ( 160f ) && from_node.IsCmdType ( CMD_TYPE.HI_PASS ) )  {
						demo = CreateAddDemo ( "shoot_direct_head", _league.IsDemoRev ( owner_chara ) );
					} else if ( from_node.IsCmdType ( CMD_TYPE.LOW_PASS ) )  {
						demo = CreateAddDemo ( "shoot_direct_low", _league.IsDemoRev ( owner_chara ) );
					} else {
						demo = CreateAddDemo ( "shoot_direct", _league.IsDemoRev ( owner_chara ) );
					}
					demo.SetDemo_1P ( new Chara[]{ owner_chara } );
					demo.SetDemo_2P ( new Chara[]{ _keeper_chara } );
					demo.SetGaugeChara_1P ( owner_chara, STATUS_INDEX.SHOOT, STATUS_INDEX.NONE );
					demo.SetGaugeChara_2P ( _keeper_chara, STATUS_INDEX.TEC, STATUS_INDEX.SHOOT );
					demo.SetFateChara ( new Chara[]{ owner_chara, _keeper_chara } );
				} else {
					demo = CreateAddDemo ( "shoot", _league.IsDemoRev ( owner_chara ) );
					demo.SetDemo_1P ( new Chara[]{ owner_chara } );
					demo.SetDemo_2P ( new Chara[]{ _keeper_chara } );
					demo.SetGaugeChara_1P ( owner_chara, STATUS_INDEX.SHOOT, STATUS_INDEX.NONE );
					demo.SetGaugeChara_2P ( _keeper_chara, STATUS_INDEX.TEC, STATUS_INDEX.SHOOT );
					demo.SetFateChara ( new Chara[]{ owner_chara, _keeper_chara } );
				}
			}
			// One blocking demo plays per blocker, each facing a random side at 50%.
			for ( int i=0; i<_shoot_decay_ary.Length; ++i ) {
				Chara decay_chara = _shoot_decay_ary[i];
				demo = CreateAddDemo ( "shoot_decay", Common.IsPercentTrue ( 50, Common.GetRandClass() ) );
				demo.SetDemo_1P ( null );
				demo.SetDemo_2P ( new Chara[]{ decay_chara } );
				demo.SetGaugeChara_1P ( owner_chara, STATUS_INDEX.SHOOT, STATUS_INDEX.NONE );
				demo.SetGaugeChara_2P ( decay_chara, STATUS_INDEX.TEC, STATUS_INDEX.SHOOT );
				demo.SetFateChara ( new Chara[]{ owner_chara, decay_chara } );
			}

			if ( _is_shoot_miss ) {
				demo = CreateAddDemo ( "shoot_miss", _league.IsDemoRev ( owner_chara ) );
				demo.SetDemo_1P ( new Chara[]{ owner_chara } );
				demo.SetDemo_2P ( new Chara[]{ _keeper_chara } );
				demo.SetGaugeChara_1P ( owner_chara, STATUS_INDEX.SHOOT, STATUS_INDEX.NONE );
				demo.SetGaugeChara_2P ( _keeper_chara, STATUS_INDEX.TEC, STATUS_INDEX.SHOOT );
				demo.SetFateChara ( new Chara[]{ owner_chara, _keeper_chara } );
			}
		}

		/// <summary>
		/// Moves each blocker to a point from LeagueUtil.GetLinePos, built from its own, the
		/// shooter's and the keeper's positions, after the demos finish.
		/// </summary>
		public override void OnPlayEnd () {
			Chara owner_chara = GetEventOwnerChara();
			for ( int i=0; i<_shoot_decay_ary.Length; ++i ) {
				Chara decay_chara = _shoot_decay_ary[i];
				Vector2 tmp_ball_pos = LeagueUtil.GetLinePos( decay_chara._pos, owner_chara._pos, _keeper_chara._pos );
				decay_chara.SetPos ( tmp_ball_pos );
			}
		}

		public override bool IsReqEndCheck () {
			return _is_shoot_miss;
		}
	}
}
