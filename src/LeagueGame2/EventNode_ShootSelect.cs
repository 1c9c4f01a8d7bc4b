/*
 * Lets the shooter, who has just received a pass, choose how to shoot. It queues EventNode_Shoot
 * only if a shot command is picked. Event parameter 0 must be the passing character; its pass
 * command picks the input demo and the fallback demo.
 */
using UnityEngine;
using Data;

namespace LeagueGame2 {
	public class EventNode_ShootSelect : EventNode {
		public EventNode_ShootSelect () {
		}

		public override void StartupUserInput () {
			Chara owner_chara = GetEventOwnerChara();
			CmdUIMgr cmd_mgr = _league.GetCmdUIMgr();
			 
			Chara pass_chara = GetEventParamChara ( 0 );
			CmdNode pass_node = pass_chara.GetCmdNode();

			// The panel opens in either case. Automatic selection then picks for the character,
			// and otherwise the input demo plays, in a low variant after a low pass.
			cmd_mgr.StartCmdPanel < CmdUIPanel_ShootSelect > ( owner_chara );
			if ( _league.IsInputAutoSelect ( owner_chara ) ) {
				cmd_mgr.ExeAutoSelect( owner_chara, true );
			} else {
				if ( pass_node.IsCmdType ( CMD_TYPE.LOW_PASS ) ) {
					_league.PlayInputDemo ( "input_shoot_select_low", _league.IsDemoRev ( owner_chara ), new Chara[]{ owner_chara }, null );
				} else {
					_league.PlayInputDemo ( "input_shoot_select", _league.IsDemoRev ( owner_chara ), new Chara[]{ owner_chara }, null );
				}
			}
		}

		public override void OnPlayEncountDemo () {
		}

		public override void OnExeEvent ()  {
			Chara owner_chara = GetEventOwnerChara();
			Chara pass_chara = GetEventParamChara ( 0 );
			CmdNode pass_node = pass_chara.GetCmdNode ();

			Vector2 ball_pos = (Vector2)_league.GetBall().GetPos();
			Chara now_ball_chara = _league.GetBallChara();
			Vector2 keeper_target_pos = _league.GetGoalPos ( owner_chara );
			owner_chara._target_pos.x = keeper_target_pos.x;
			owner_chara._target_pos.y = now_ball_chara._pos.y;

			CmdUIMgr cmd_mgr = _league.GetCmdUIMgr();
			CmdNode result_node = cmd_mgr.GetResultNode();
			// Applies the chosen command to the shooter with stamina charged, whatever was picked.
			owner_chara.SetCmdNode_UseStamina ( result_node, true );

			// Any choice other than SHOOT or DIRECT_SHOOT queues no follow-up event here.
			if ( result_node.IsCmdTypeOR ( CMD_TYPE.SHOOT, CMD_TYPE.DIRECT_SHOOT ) ) {
				_league.PushEvent ( new EventNode_Shoot ( pass_chara ), 0, owner_chara );
			}
			SetNextTern ( false );
		}

		public override void OnPlayResultDemo () {
			Chara owner_chara = GetEventOwnerChara();
			Chara pass_chara = GetEventParamChara ( 0 );
			CmdNode my_node = owner_chara.GetCmdNode();
			CmdNode pass_node = pass_chara.GetCmdNode ();
			
			// When the player chose not to shoot, the pass's end demo is played instead, matching
			// the high or low pass.
			if ( my_node.GetId() == "shoot_select_none" || my_node.GetId() == "cant_move_shoot_select_none" ) {
				LeagueDemoPlayer demo;
				if ( pass_node.IsCmdType ( CMD_TYPE.HI_PASS ) ) {
					demo = CreateAddDemo ( "pass_hi_end", _league.IsDemoRev ( owner_chara ) );
				} else {
					demo = CreateAddDemo ( "pass_low_end", _league.IsDemoRev ( owner_chara ) );
				}
				demo.SetDemo_1P ( new Chara[]{ owner_chara } );
			}			
		}
	}
}
