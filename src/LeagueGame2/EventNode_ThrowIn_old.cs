/*
 * Sets up and resolves a throw-in as a pass event. StartupUserInput first calls SetupThrowInPos,
 * which picks the thrower by team advantage and moves the thrower, the receiver and the defender
 * into place. It then fills the pass panel and either auto-selects or plays the top or bottom
 * input demo. OnExeEvent reads the chosen "pass_<id>" command node, queues pass-cut events and a
 * pass-end event, and ends the turn. OnPlayResultDemo plays the matching result demo;
 * _throwin_chara, set during startup, is shared by all three steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2
{
	public class EventNode_ThrowIn_old : EventNode
	{
		/// <summary>
		/// Chooses between the "bottom" and "top" variants of both the input demo and the result
		/// demo.
		/// </summary>
		private bool _is_bottom;
		private Chara _throwin_chara;
		/// <summary>
		/// Character moved in front of the throw during setup; it takes no other part in the event.
		/// </summary>
		private Chara _defence_chara;
		
		public EventNode_ThrowIn_old( bool is_bottom, Chara defence_chara ){
			_is_bottom = is_bottom;
			_defence_chara = defence_chara;
		}
		
		public override void StartupUserInput()
		{
			Chara chara = GetEventOwnerChara();
			CmdUIMgr cmd_ui_mgr = _league.GetCmdUIMgr();
			// Must run before anything reads _throwin_chara, since it is only assigned here.
			SetupThrowInPos( out _throwin_chara );

			List<Chara> pass_chara_list = _throwin_chara.GetPassList( 0, false, false );
			// With no pass candidates, the nearest character on the thrower's side is added, so
			// the panel has at least one entry.
			if( pass_chara_list.Count <= 0 ){
				Chara pass_target = _league.GetFind_NearChara_Pos( _throwin_chara._pos, _throwin_chara.IsEnemy(), _throwin_chara );
				pass_chara_list.Add( pass_target );
			}

			{	//パスパネル
				CmdUIPanel_Pass ui_panel = cmd_ui_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Pass>();
				CmdUIPanel_Pass.AddSelectNodePassChara( cmd_ui_mgr ,_throwin_chara, pass_chara_list, false, 0, false );
				ui_panel.SetStartParam_PassCharaList( pass_chara_list );
				ui_panel.SetStartParam_SetBackBtn( false );
				ui_panel.Start( _throwin_chara );
			}
			// Auto-selection picks the command at once; otherwise the input demo runs while the
			// user chooses.
			if( _league.IsInputAutoSelect( _throwin_chara ) ){
				cmd_ui_mgr.ExeAutoSelect( _throwin_chara, true );
			}else{
				if( _is_bottom ){
					_league.PlayInputDemo("input_throw_in_btm", _league.IsDemoRev( _throwin_chara ), new Chara[]{ _throwin_chara } );
				}else{
					_league.PlayInputDemo("input_throw_in_top", _league.IsDemoRev( _throwin_chara ), new Chara[]{ _throwin_chara } );
				}
			}
		}

		private  void SetupThrowInPos( out Chara throwin_chara )
		{
			Chara chara = GetEventOwnerChara();
			Vector2 ball_pos = (Vector2)_league.GetBallPos();
			_league.ResetStopCntCharaAll();
			// The throw spot comes from the ball's x and the two points at y = 0 and y = 680 on
			// that x.
			Vector2 throw_pos = Common.GetNearestPoint( ball_pos, new Vector2( ball_pos.x ,0.0f ), new Vector2( ball_pos.x ,680.0f )  );
			float advantage_rate = _league.GetTeamAdvantageVal( chara );
			Chara target;
			// Below 0.5 advantage the event owner throws the ball. Otherwise the owner becomes the
			// receiver, and a teammate found in the direction opposite the owner's goal side
			// throws.
			if( advantage_rate < 0.5f ){
				throwin_chara = chara;

				throwin_chara.SetPos( throw_pos );
				target = throwin_chara.GetCalcGoalDirNearChara( true );
				if( target == null ){
					target = throwin_chara.GetCalcNearChara( true );
				}
			}else{
				chara.SetPos( throw_pos );
				throwin_chara = chara.GetCalcNearChara_Dir( new Vector2( -chara.GetGoalDir_X( 1.0f ), 0.0f ), true );
				if( throwin_chara == null ){
					throwin_chara = chara.GetCalcNearChara( true );
				}
				throwin_chara.SetPos( throw_pos );
				target = chara;
			}
			_league.SetBallChara( throwin_chara );
			{
				// The receiver stands at half the pass range toward the thrower's goal, and the
				// defender at 0.4 of it. For example, with pass range 200, throw spot (300,0) and
				// direction (1,0), the receiver goes to (400,0) and the defender to (380,0).
				Vector2 v = throwin_chara.GetGoalPos() - throw_pos;
				v.Normalize();
				
				Vector2 pos = v * throwin_chara.GetPassRange() * 0.5f;
				pos += throw_pos;
				target.SetPos( pos );
				
				Vector2 pos2 = v * throwin_chara.GetPassRange() * 0.4f;
				pos2 += throw_pos;
				_defence_chara.SetPos( pos2 );
			}
		}

		public override void OnExeEvent()
		{
			Vector2 ball_pos = (Vector2)_league.GetBallPos();
			
			CmdUIMgr cmd_ui_mgr = _league.GetCmdUIMgr();
			CmdNode cmd_node = cmd_ui_mgr.GetResultNode();
			
			// The panel node id has the form "pass_<id>", so "pass_12" resolves to league man id
			// 12. A missing character ends the event with no pass.
			string chara_id_str = cmd_node.GetId().Replace( "pass_", string.Empty );
			int chara_id = int.Parse( chara_id_str );
			Chara target_chara = _league.GetFindChara_formLgManId( chara_id );
			if( target_chara == null ){
				return;
			}

			_throwin_chara.SetCmdNode_UseStamina( new CmdNode_Pass( "dummy", "スローイン", -1, target_chara, true, false, false ), true );
			_throwin_chara.AddFan(1);

			// Holds the thrower for 30 counts after the throw.
			_throwin_chara.SetStopCnt(30);
			
			// One EventNode_PassCut is queued for each interceptor found, all before the PassEnd
			// event for the receiver.
			Chara[] pass_cut_chara_ary = _league.GetCreatePassCutCharaAry( _throwin_chara, target_chara, false, GetEventParamCharaList().ToArray() );
			foreach( var pass_cut_chara in pass_cut_chara_ary ){
				_league.PushEvent( new EventNode_PassCut( false ,false, target_chara ), 0, pass_cut_chara, _throwin_chara );
			}
			
			_league.PushEvent( new EventNode_PassEnd( 0 ), 0, target_chara, _throwin_chara );
			
			SetNextTern( false );
		}
		
		public override void OnPlayResultDemo()
		{
			LeagueDemoPlayer player;
			
			if( _is_bottom ){
				player = CreateAddDemo("throw_in_bottom", _league.IsDemoRev( _throwin_chara ) );
			}else{
				player = CreateAddDemo("throw_in_top", _league.IsDemoRev( _throwin_chara ) );
			}
			player.SetDemo_1P( _throwin_chara );
			// Clears the thrower's command node once the throw-in demo has been queued.
			SetReqCmdNodeClear( _throwin_chara );
		}
	}

}
