/*
 * Starts a pass from the event owner to a target character and plays its opening animation. When
 * the event runs, it clears the pending pass-cut and pass-end events if there is no target.
 * Otherwise it queues one pass-cut event per possible interceptor, then one pass-end event that
 * carries the interceptor count. The demo step reads that count back to decide whether to add the
 * ball-travel demo. So OnExeEvent must run before OnPlayResultDemo.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

namespace LeagueGame2 {
	public class EventNode_PassStart : EventNode {
		/// <summary>
		/// The receiver of the pass, not the kicker; the kicker is always the event owner.
		/// </summary>
		private Chara _pass_chara;
		/// <summary>
		/// Number of pass-cut events queued by OnExeEvent; it is handed to EventNode_PassEnd and
		/// checked by OnPlayResultDemo.
		/// </summary>
		private int _pass_cut_num;
		private bool _is_advance_lock;
		private bool _is_corner_kick;

		/// <summary>
		/// Builds the pass command for the kicker here and charges its stamina. The owner's command
		/// node already describes the pass before the event runs.
		/// </summary>
		public EventNode_PassStart ( bool is_hi_pass, Chara pass_start_chara, Chara pass_target_chara, bool is_advance_lock = false ) {
			_pass_chara = pass_target_chara;
			CmdNode_Pass pass_node = new CmdNode_Pass ( "dummy", "パス", -1, pass_target_chara, is_hi_pass, is_advance_lock );
			pass_start_chara.SetCmdNode_UseStamina ( pass_node, true );
			_is_advance_lock = is_advance_lock;
			_is_corner_kick = false;
		}
		/// <summary>
		/// Expects the owner to already hold a pass or skill command, because later steps read it
		/// through GetCmdNode.
		/// </summary>
		public EventNode_PassStart ( Chara pass_target_chara, bool is_advance_lock = false, bool is_corner_kick = false ) {
			_pass_chara = pass_target_chara;
			_is_advance_lock = is_advance_lock;
			_is_corner_kick = is_corner_kick;
		}

		public override void onStartupEvent () {
			Chara start_chara = GetEventOwnerChara ();
			Chara target_chara = _pass_chara;
			AddEventChara ( start_chara );
			AddEventChara ( target_chara );
		}

		/// <summary>
		/// Corner kicks get the opening demo only when the kick is a skill. Every other pass always
		/// gets it.
		/// </summary>
		private bool IsBeginDemo () {
			Chara owner_chara = GetEventOwnerChara ();
			CmdNode cmd_node = owner_chara.GetCmdNode ();
			if ( _is_corner_kick ) {
				if ( cmd_node.IsCmdType ( CMD_TYPE.SKILL ) ) {
					return true;
				}
				return false;
			}
			return true;
		}

		public override void OnExeEvent () {
			Chara owner_chara = GetEventOwnerChara ();
			CmdNode cmd_node = owner_chara.GetCmdNode ();

			if ( _is_advance_lock ) {
				owner_chara.SetAdvanceLock ( 60 );
			}
			
			// A null target cancels the pass. The cut and end events already queued for it are
			// removed so they do not fire on their own.
			if ( _pass_chara == null ) {
				Common.Log ( "パスキャンセル" );
				_league.RemoveEvent ( typeof ( EventNode_PassCut ) );
				_league.RemoveEvent ( typeof ( EventNode_PassEnd ) );
				SetCancel ( true );
			} else {
				// A skill pass counts toward its skill's use count here, once per executed pass.
				if ( cmd_node.IsCmdType ( CMD_TYPE.SKILL ) ) {
					cmd_node.GetSkillData().AddUseCount ( 1 );
				}
				_pass_cut_num = 0;
				List<Chara> pack_ary = GetEventParamCharaList ();
				{// パスカットインターセプトキャラ
					// Event parameter characters that are in PASS_CUT_STANDBY are queued as
					// intercepting cuts (first flag true). Each one raises the count.
					foreach ( Chara find_chara in pack_ary ) {
						CmdNode find_node = find_chara.GetCmdNode ();
						if ( find_node.IsCmdType ( CMD_TYPE.PASS_CUT_STANDBY ) == false ) {
							continue;
						}
						_league.PushEvent ( new EventNode_PassCut ( true, false, _pass_chara ), 0, find_chara, new Chara[]{ owner_chara } );
						_pass_cut_num++;
					}
				}
				// パスカットキャラ生成
				Chara[] tmp_cut_chara_ary = _league.GetCreatePassCutCharaAry ( owner_chara, _pass_chara, false, pack_ary.ToArray() );
				// The league adds further cut candidates between kicker and receiver, excluding
				// the parameter list. These are queued as ordinary cuts and also counted.
				foreach ( Chara find_chara in tmp_cut_chara_ary ) {
					_league.PushEvent ( new EventNode_PassCut ( false, false, _pass_chara ), 0, find_chara, new Chara[]{ owner_chara } );
					_pass_cut_num++;
				}
				// PassEnd is pushed after every cut and is owned by the receiver. For example, one
				// standby interceptor plus two generated ones gives PassEnd(3).
				_league.PushEvent ( new EventNode_PassEnd ( _pass_cut_num ), 0, _pass_chara, new Chara[]{ owner_chara } );
				SetNextTern ( false );
			}
		}

		public override void onStartupResultDemo () {
			Chara owner_chara = GetEventOwnerChara ();
			CmdNode node = owner_chara.GetCmdNode();
			if ( node.IsCmdType ( CMD_TYPE.SKILL ) ) {
				SkillDataActive skill = node.GetSkillData();
				AddEventSkill ( skill );
			}
		}

		public override void OnPlayResultDemo () {
			Chara owner_chara = GetEventOwnerChara ();
			CmdNode node = owner_chara.GetCmdNode();
			SkillDataActive skill = node.GetSkillData();
			CmdUIMgr cmd_mgr = _league.GetCmdUIMgr ();
			Chara target_chara = _pass_chara;
			LeagueDemoPlayer demo;

			string back_name = string.Empty;
			// A back pass inserts "back_" into plain demo names. For example, a high pass-and-go
			// backwards plays "pass_back_hi_go".
			bool is_back_pass = LeagueUtil.IsBackPass ( owner_chara, _pass_chara );
			if ( is_back_pass ) {
				back_name = "back_";
			}

			// 開始デモ
			if ( IsBeginDemo () ) {
				if ( node.IsCmdType ( CMD_TYPE.HI_PASS ) ) {
					// Skill passes use the skill's own demo: index 1 for a back pass, index 0
					// otherwise.
					if ( node.IsCmdType ( CMD_TYPE.SKILL ) ) {
						if ( is_back_pass ) {
							demo = CreateAddDemo ( skill.GetDemoName(1), _league.IsDemoRev ( owner_chara ) );
						} else {
							demo = CreateAddDemo ( skill.GetDemoName(0), _league.IsDemoRev ( owner_chara ) );
						}
					} else if ( _is_advance_lock ) {
						demo = CreateAddDemo ( "pass_" + back_name + "hi_go", _league.IsDemoRev ( owner_chara ) );
					} else {
						demo = CreateAddDemo ( "pass_" + back_name + "hi_start", _league.IsDemoRev ( owner_chara ) );
					}
				} else {
					if ( node.IsCmdType ( CMD_TYPE.SKILL ) ) {
						if ( is_back_pass ) {
							demo = CreateAddDemo ( skill.GetDemoName(1), _league.IsDemoRev ( owner_chara ) );
						} else {
							demo = CreateAddDemo ( skill.GetDemoName(0), _league.IsDemoRev ( owner_chara ) );
						}
					} else if ( _is_advance_lock ) {
						demo = CreateAddDemo ( "pass_" + back_name + "low_go", _league.IsDemoRev ( owner_chara ) );
					} else {
						demo = CreateAddDemo ( "pass_" + back_name + "low_start", _league.IsDemoRev ( owner_chara ) );
					}
				}
				demo.SetDemo_1P ( new Chara[]{ owner_chara } );
				demo.SetDemo_2P ( new Chara[]{ _pass_chara } );
				demo.SetGaugeChara_1P ( owner_chara, STATUS_INDEX.PASS, STATUS_INDEX.NONE );
				demo.SetGaugeChara_2P ( null, STATUS_INDEX.NONE, STATUS_INDEX.NONE );
				demo.SetFateChara ( new Chara[]{ owner_chara, _pass_chara } );
				demo.SetSkill ( owner_chara, skill, _league.GetSPPoint ( owner_chara.IsEnemy() ) );
			}

			// The kicker gains 4 fans for a skill pass and 2 for a plain one.
			if ( node.IsCmdType ( CMD_TYPE.SKILL ) ) {
				owner_chara.AddFan ( 4 );
			} else {
				owner_chara.AddFan ( 2 );
			}

			// The ball-travel demo plays only when nothing can intercept. A back pass flips its
			// facing relative to the kicker's usual side.
			if ( _pass_cut_num == 0 ) {
				bool is_pass_rev = _league.IsDemoRev ( owner_chara );
				if ( is_back_pass ) {
					is_pass_rev = !is_pass_rev;
				}
				{
					if ( node.IsCmdType ( CMD_TYPE.HI_PASS ) ) {
						demo = CreateAddDemo ( "pass_hi_joint", is_pass_rev );
					} else {
						demo = CreateAddDemo ( "pass_low_joint", is_pass_rev );
					}
				}
				demo.SetDemo_1P ( new Chara[]{ owner_chara } );
				demo.SetDemo_2P ( new Chara[]{ target_chara } );
			}
		}
	}
}
