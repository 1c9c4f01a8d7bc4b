/*
 * Sets up and runs a throw-in. The constructor works out from the ball position which touchline
 * the throw is from. Input setup places the thrower, a receiver and the given defender, then
 * offers a pass panel. Execution turns the chosen "pass_<id>" command into a pass, with cut events
 * for interceptors and a closing pass-end event. StartupUserInput must run before OnExeEvent,
 * since it sets _throwin_chara.
 */
using UnityEngine;
using System.Collections.Generic;

using Data;


namespace LeagueGame2 {
public class EventNode_ThrowIn : EventNode {
	private bool _is_bottom;
	private Chara _throwin_chara;
	private Chara _defence_chara;
	private Vector2 _ball_pos;

	public EventNode_ThrowIn ( Vector2 ball_pos, Chara defence_chara ) {
		_ball_pos = ball_pos;
		_is_bottom = false;
		// Projects the ball onto a vertical segment from y 0 to 680 at the ball's x. The throw
		// counts as from the bottom only when that projection lands exactly on the 680 end.
		if ( Common.GetNearestPoint ( _ball_pos, new Vector2 ( _ball_pos.x, 0 ), new Vector2 ( _ball_pos.x, 680f ) ).y == 680f ) {
			_is_bottom = true;
		}
		_defence_chara = defence_chara;
	}

	public override void StartupUserInput () {
		Chara owner_chara = GetEventOwnerChara();
		CmdUIMgr cmd_mgr = _league.GetCmdUIMgr();
		
		SetupThrowInPos ( out _throwin_chara );
		List<Chara> pass_list = _throwin_chara.GetPassList ( 0, false, false );
		// An empty pass list falls back to the nearest character on the thrower's side, excluding
		// the thrower, so the panel always has a target.
		if ( pass_list.Count <= 0 ) {
			Chara nearest_chara = _league.GetFind_NearChara_Pos ( _throwin_chara._pos, _throwin_chara.IsEnemy(), new Chara[]{ _throwin_chara } );
			pass_list.Add ( nearest_chara );
		}

		CmdUIPanel_Pass start_pass_panel = cmd_mgr.GetFindPanel_AndPreStart < CmdUIPanel_Pass > ();
		CmdUIPanel_Pass.AddSelectNodePassChara ( cmd_mgr, _throwin_chara, pass_list, false, 0, false );
		start_pass_panel.SetStartParam_PassCharaList ( pass_list );
		start_pass_panel.SetStartParam_SetBackBtn ( false );
		start_pass_panel.Start ( _throwin_chara );

		if ( _league.IsInputAutoSelect ( _throwin_chara ) ) {
			cmd_mgr.ExeAutoSelect( _throwin_chara, true );
		} else {
			if ( _is_bottom ) {
				_league.PlayInputDemo ( "input_throw_in_btm", _league.IsDemoRev ( _throwin_chara ), new Chara[]{ _throwin_chara }, null );
			} else {
				_league.PlayInputDemo ( "input_throw_in_top", _league.IsDemoRev ( _throwin_chara ), new Chara[]{ _throwin_chara }, null );
			}
		}
	}

	/// <summary>
	/// With team advantage below 0.5 the owner throws, and the receiver is its nearest teammate
	/// toward goal, or simply its nearest. Otherwise the owner stands on the line and becomes the
	/// receiver, and the thrower is its nearest teammate in the direction away from goal.
	/// </summary>
	private void SetupThrowInPos ( out Chara throwin_chara ) {
		Chara owner_chara = GetEventOwnerChara();
		Vector2 ball_pos = _ball_pos;

		_league.ResetStopCntCharaAll();
		Vector2 nearest_point = Common.GetNearestPoint ( ball_pos, new Vector2 ( ball_pos.x, 0 ), new Vector2 ( ball_pos.x, 680f ) );
		float my_adv_val = _league.GetTeamAdvantageVal ( owner_chara );
		throwin_chara = null;
		Chara other_chara = null;
		if ( my_adv_val < 0.5f ) {
			throwin_chara = owner_chara;
			throwin_chara.SetPos ( nearest_point );
			other_chara = throwin_chara.GetCalcGoalDirNearChara ( true );
			if ( other_chara == null ) {
				other_chara = throwin_chara.GetCalcNearChara ( true );
			}
		} else {
			owner_chara.SetPos ( nearest_point );
			throwin_chara = owner_chara.GetCalcNearChara_Dir ( new Vector2 ( -owner_chara.GetGoalDir_X ( 1f ), 0 ), true );
			if ( throwin_chara == null ) {
				throwin_chara = owner_chara.GetCalcNearChara ( true );
			}
			throwin_chara.SetPos ( nearest_point );
			other_chara = owner_chara;
		}

		_league.SetBallChara ( throwin_chara );
		Vector2 other_pos;
		Vector2 defence_pos;
		
		Vector2 normalized;

		// The receiver and defender are placed along the line from the throw point toward the
		// thrower's goal. For example, with pass range 200 the receiver goes 100 units along it
		// and the defender 80.
		normalized = ( throwin_chara.GetGoalPos() - nearest_point ).normalized;
		other_pos = normalized * throwin_chara.GetPassRange() * 0.5f;
		other_pos = other_pos + nearest_point;
		other_chara.SetPos ( other_pos );

		defence_pos = normalized * throwin_chara.GetPassRange() * 0.4f;
		defence_pos = defence_pos + nearest_point;
		_defence_chara.SetPos ( defence_pos );
	}

	public override void OnExeEvent () {
		Vector2 ball_pos = (Vector2)_league.GetBallPos();
		CmdUIMgr cmd_mgr = _league.GetCmdUIMgr();
		CmdNode result_node = cmd_mgr.GetResultNode();
		// The chosen node id has the form "pass_<id>", so "pass_12" gives id 12. An unknown id
		// returns without queuing anything or ending the turn.
		string tmp_id = result_node.GetId().Replace ( "pass_", string.Empty );
		Chara target_chara = _league.GetFindChara_formLgManId ( int.Parse ( tmp_id ) );
		if ( target_chara == null ) {
			return;
		}
		_throwin_chara.SetCmdNode_UseStamina ( new CmdNode_Pass ( "dummy", "スローイン", -1, target_chara, true ), true );
		_throwin_chara.AddFan ( 1 );
		_throwin_chara.SetStopCnt ( 30 );
		Chara[] cutAry = _league.GetCreatePassCutCharaAry ( _throwin_chara, target_chara, false, GetEventParamCharaList().ToArray() );
		foreach ( Chara cut_chara in cutAry ) {
			_league.PushEvent ( new EventNode_PassCut ( false, false, target_chara ), 0, cut_chara, _throwin_chara );
		}
		// PassEnd is queued after the cut events with a count of 0, whatever number of cuts was
		// pushed.
		_league.PushEvent ( new EventNode_PassEnd ( 0 ), 0, target_chara, _throwin_chara );
		SetNextTern ( false );
	}

	public override void OnPlayResultDemo () {
		LeagueDemoPlayer demo;
		if ( _is_bottom ) {
			demo = CreateAddDemo ( "throw_in_bottom", _league.IsDemoRev ( _throwin_chara ) );
		} else {
			demo = CreateAddDemo ( "throw_in_top", _league.IsDemoRev ( _throwin_chara ) );
		}
		demo.SetDemo_1P ( new Chara[]{ _throwin_chara } );
		// Requests that the thrower's command node be cleared after the throw-in demo.
		SetReqCmdNodeClear ( _throwin_chara );
	}

}

}
