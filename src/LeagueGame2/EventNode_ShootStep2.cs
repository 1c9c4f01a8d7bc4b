/*
 * Lets the opposing keeper answer a shot already judged on target, carrying over the shot node and
 * power from EventNode_Shoot. A catch or a punch is queued with that power, and the shooter is
 * passed as the other character.
 */
using UnityEngine;


namespace LeagueGame2 {
	public class EventNode_ShootStep2 : EventNode {
		private CmdNode _shoot_node;
		private int _shoot_pow;
		private Chara _keeper_chara;
		public EventNode_ShootStep2 ( CmdNode shoot_node, int shoot_pow )  {
			_shoot_node = shoot_node;
			_shoot_pow = shoot_pow;
		}

		public override void onStartupEvent () {
			Chara owner_chara = GetEventOwnerChara();
			CmdNode pass_node = _shoot_node;
			_keeper_chara = _league.GetTargetTeamKeeper ( owner_chara );
			AddEventChara ( _keeper_chara );
		}

		public override void StartupUserInput () {
			CmdUIMgr cmd_mgr = _league.GetCmdUIMgr();
			Chara owner_chara = GetEventOwnerChara();
			Chara target_chara = _league.GetTargetTeamKeeper ( owner_chara );
			// In a tutorial no panel opens; only a punching node is offered as the keeper's
			// choice.
			if ( _league.IsTutorial () ) {
				cmd_mgr.AddSelectNode(new CmdNode_KeeperPunching ( "dummy", string.Empty, -1 ) );
			} else {
				cmd_mgr.StartCmdPanel < CmdUIPanel_Keeper > ( target_chara );
			}

			if ( _league.IsInputAutoSelect ( target_chara ) ) {
				cmd_mgr.ExeAutoSelect( target_chara, true );
			} else {
				_league.PlayInputDemo( "input_keeper", _league.IsDemoRev ( target_chara ), new Chara[]{ target_chara }, null );
			}
		}

		public override void OnPlayEncountDemo () {
		}

		public override void OnExeEvent () {
			CmdUIMgr cmd_mgr = _league.GetCmdUIMgr();
			Chara owner_chara = GetEventOwnerChara();
			CmdNode pass_node = _shoot_node;
			Chara target_chara = _keeper_chara;

			CmdNode result_node = cmd_mgr.GetResultNode();
			target_chara.SetCmdNode_UseStamina ( result_node, true );
			owner_chara.SetStopCnt ( 60 );

			// CANT_MOVE is treated as a punch. Any other result type queues nothing.
			if ( result_node.IsCmdTypeOR ( CMD_TYPE.KEEPER_CATCH ) ) {
				_league.PushEvent ( new EventNode_KeeperCatch ( _shoot_pow ), 0, target_chara, owner_chara );
			} else if ( result_node.IsCmdTypeOR ( CMD_TYPE.KEEPER_PUNCHING, CMD_TYPE.CANT_MOVE ) ) {
				_league.PushEvent ( new EventNode_KeeperPunching ( _shoot_pow ), 0, target_chara, owner_chara );
			}

		}

		public override void OnPlayResultDemo () {
		}
	}
}
