/*
 * Runs a corner kick as a turn event: it lays out both teams around the corner, gives the ball to
 * the kicker, and then either opens the corner-kick command panel or auto-selects a command.
 * OnExeEvent turns the chosen command into a queued pass start event, and OnPlayResultDemo plays
 * the kick demo. StartupUserInput must run before OnExeEvent and OnPlayResultDemo, because it
 * fills _corner_kick_chara, which both read. Layout coordinates are written for one fixed corner.
 * tmp_GetCalcPos mirrors them for the attacking direction and for the top or bottom corner held in
 * _is_bottom.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace LeagueGame2{
	/// <summary>
	/// コーナーキック
	/// </summary>
	public class EventNode_CornerKick : EventNode{
		/// <summary>
		/// Chooses the bottom or top corner. It picks the input and kick demo names, and when false
		/// it mirrors every layout y around 340.
		/// </summary>
		private bool _is_bottom = false;
		private Chara _pass_chara = null;
		/// <summary>
		/// Set by SetupCornerKickPosition to the outfield player with the highest pass value; it
		/// stays null until StartupUserInput has run.
		/// </summary>
		private Chara _corner_kick_chara = null;
		//=============================================
	//=============================================
		public EventNode_CornerKick( bool is_bottom ){
			_is_bottom = is_bottom;
		}
		//=============================================
	//=============================================
		public override void OnPlayEncountDemo(){
			Chara owner_chara = GetEventOwnerChara();
			LeagueDemoPlayer player = CreateAddDemo( "corner_kick_begin" );

			_league.UpdateActionComboResetCheck( owner_chara );
		}

		public override void StartupUserInput(){
			// Placement comes first so the kicker is known before the ball and the panel are given
			// to it.
			SetupCornerKickPosition();

			_league.SetBallChara( _corner_kick_chara );
			CmdUIMgr cmd_ui_mgr = _league.GetCmdUIMgr();

			CmdUIPanel_CornerKick panel = cmd_ui_mgr.GetFindPanel_AndPreStart<CmdUIPanel_CornerKick>();
			panel.Start( _corner_kick_chara );

			// Auto-selected players skip the input demo; otherwise the input demo for the matching
			// corner side is played.
			if( _league.IsInputAutoSelect( _corner_kick_chara ) == true ){
				cmd_ui_mgr.ExeAutoSelect( _corner_kick_chara );
			}else if( _is_bottom == true ){
				_league.PlayInputDemo( "input_cornerkick_btm" , _league.IsDemoRev( _corner_kick_chara ), new Chara[]{ _corner_kick_chara } );

			}else{
				_league.PlayInputDemo( "input_cornerkick_top" , _league.IsDemoRev( _corner_kick_chara ), new Chara[]{ _corner_kick_chara } );
			}
		}


		public override void OnExeEvent(){
			CmdUIMgr cmd_ui_mgr = _league.GetCmdUIMgr();
			CmdNode node = cmd_ui_mgr.GetResultNode();

			Chara pass_chara = null;
			// This is an exact type comparison, so a subclass of either pass node gives no target
			// here and drops to the nearest-player fallback below.
			if( node.GetType() == typeof(CmdNode_Skill_Pass) ){
				// パス系スキル
				CmdNode_Skill_Pass pass_skill = node  as CmdNode_Skill_Pass;
				pass_chara = pass_skill.GetTargetPassChara();

			}else if( node.GetType() == typeof(CmdNode_Pass) ){
				// パス
				CmdNode_Pass pass = node  as CmdNode_Pass;
				pass_chara = pass.GetTargetPassChara();
			}

			// When the command named no receiver, the player nearest the kicker, looked up with
			// the kicker's side, is used instead, so a pass always has a target.
			if( pass_chara == null ){
				pass_chara = _league.GetFind_NearChara( _corner_kick_chara, _corner_kick_chara.IsEnemy() );
			}

			string strike_id = node.GetId();
			{
				// Kicking always adds 2 fans and charges the command's stamina, whatever command
				// was chosen.
				_corner_kick_chara.AddFan(2);
				_corner_kick_chara.SetCmdNode_UseStamina( node, true );
			}

			// Pass skills carry their own pass-and-go flag, while an ordinary pass is always
			// queued without it. A command that is not a pass queues no event, and the turn still
			// advances below.
			if( node.IsSkill() && node.IsCmdType( CMD_TYPE.PASS ) ){
				// パス系スキル
				_league.PushEvent( new EventNode_PassStart( pass_chara, node.IsCmdType( CMD_TYPE.PASS_AND_GO ), true ), 0, _corner_kick_chara );

			// ここからソケットパスの分岐
			}else if( node.IsCmdType(CMD_TYPE.PASS) ){
				// ソケット以外のパス
				bool is_pass_and_go = false;
				_league.PushEvent( new EventNode_PassStart( pass_chara, is_pass_and_go, true ), 0, _corner_kick_chara );

			}else if( node.IsCmdType(CMD_TYPE.CANT_MOVE) && node.IsCmdType(CMD_TYPE.PASS) ){
				// パス
				_league.PushEvent( new EventNode_PassStart( pass_chara, false, true ), 0, _corner_kick_chara );
			}

			// ターンを次へ
			SetNextTern( false );

		}

		public override void OnPlayResultDemo(){
			CmdUIMgr cmd_ui_mgr = _league.GetCmdUIMgr();
			CmdNode node = cmd_ui_mgr.GetResultNode();
			// Skills get no kick demo here; only plain commands play the top or bottom kick demo.
			// The kicker's command node is cleared in both cases.
			if( node.IsSkill() == false ){
				if( _is_bottom == true ){

					LeagueDemoPlayer player = CreateAddDemo( "corner_kick_bottom" , _league.IsDemoRev( _corner_kick_chara ) );
					player.SetDemo_1P( _corner_kick_chara );

				}else{

					LeagueDemoPlayer player = CreateAddDemo( "corner_kick_top" , _league.IsDemoRev( _corner_kick_chara ) );
					player.SetDemo_1P( _corner_kick_chara );

				}
			}

			SetReqCmdNodeClear( _corner_kick_chara );
		}

		public override bool IsReqNextTurn(){
			return true;
		}






		//=============================================
	//=============================================
		private void SetupCornerKickPosition(){
			// Places every outfield player. Slot i of Def.CORNER_KICK_POS_DATA_ARY gets the ally
			// picked by my_team_elect_func_ary[i] and, where a selector exists, an enemy picked by
			// tgt_team_elect_func_ary[i]. Each picked player is removed from its list so nobody is
			// placed twice, and whoever is left is scattered afterwards.
			_league.ResetStopCntCharaAll();

			// 味方
			Func<List<Chara>, Chara> [] my_team_elect_func_ary = new Func<List<Chara>, Chara>[]
			{
				tmp_GetElect_CornerKicker,
				tmp_GetElect_MyTeam_PosA,
				tmp_GetElect_MyTeam_PosB,
				tmp_GetElect_MyTeam_PosC,
				tmp_GetElect_MyTeam_PosD,
				tmp_GetElect_MyTeam_PosE,
				tmp_GetElect_MyTeam_PosF,
				tmp_GetElect_MyTeam_PosG,
			};

			// Indices match the ally array. The two null entries place no enemy for slots 6 and 7,
			// which leaves those enemies for the random scatter at the end.
			Func<List<Chara>, Chara> [] tgt_team_elect_func_ary = new Func<List<Chara>, Chara>[]
			{
				tmp_GetElect_TgtTeam_PosGoalDef,
				tmp_GetElect_TgtTeam_PosA,
				tmp_GetElect_TgtTeam_PosB,
				tmp_GetElect_TgtTeam_PosC,
				tmp_GetElect_TgtTeam_PosD,
				tmp_GetElect_TgtTeam_PosE,
				null,	// GK
				null,	// GK
			};

			Chara [] my_team_member_ary = _league.GetMyTeamAry( _owner_chara );
			Chara [] tgt_team_member_ary = _league.GetTargetTeamAry( _owner_chara );

			List<Chara> my_team_memebr_list = new List<Chara>( my_team_member_ary );
			List<Chara> tgt_team_memebr_list = new List<Chara>( tgt_team_member_ary );



			// キーパーを除外
			my_team_memebr_list.Remove( _league.GetMyTeamKeeper( _owner_chara ) );
			// Keepers are removed so that no slot or scatter ever moves them.
			tgt_team_memebr_list.Remove( _league.GetTargetTeamKeeper( _owner_chara ) );

			// The kicker must be chosen before the loop, because the slot 0 selector returns this
			// field instead of searching.
			_corner_kick_chara = tmp_GetPassMost( my_team_memebr_list );

			// The loop stops at whichever runs out first: layout slots, remaining allies, or the
			// eight ally selectors.
			for( int i=0; i < Def.CORNER_KICK_POS_DATA_ARY.Length; i++ ){
				if( my_team_memebr_list.Count <= 0 ){
					break;
				}

				if( i >= my_team_elect_func_ary.Length ){
					break;
				}

				// 味方
				Chara my_chara = my_team_elect_func_ary[ i ]( my_team_memebr_list );
				// A selector that finds nobody falls back to the last player still in the list.
				if( my_chara == null ){
					my_chara = my_team_memebr_list[ my_team_memebr_list.Count - 1 ];
				}
				my_team_memebr_list.Remove( my_chara );
				// Ally slots use the table position and its random radius, mirrored by
				// tmp_GetCalcPos.
				my_chara.SetPos( tmp_GetCalcPos( Def.CORNER_KICK_POS_DATA_ARY[ i ] ) );

				// 敵チーム
				if( tgt_team_elect_func_ary[ i ] == null ){
					continue;
				}

				Chara tgt_chara = tgt_team_elect_func_ary[ i ]( tgt_team_memebr_list );

				if( tgt_chara == null ){
					tgt_chara = tgt_team_memebr_list[ tgt_team_memebr_list.Count - 1 ];
				}
				tgt_team_memebr_list.Remove( tgt_chara );

				// Enemy placement works by slot. Slot 0 gets x from GetRandVal(980, 1000) at y 340
				// before mirroring, slot 5 gets a random point around (670, 340), and every other
				// slot gets a point near the ally just placed. That ally's _pos is already
				// mirrored, so the default case does not pass through tmp_GetCalcPos again.
				switch( i ){
					case 0:
						tgt_chara.SetPos( tmp_GetCalcPos( _league.GetRandVal( 980, 1000 ), 340 ) );
					break;

					case 5:
						tgt_chara.SetPos( tmp_GetCalcPos( 670, 340, Def.CORNER_KICK_POS_RAND_RADIUS_ARY[2]  ) );
					break;

					default:
						// 複製した位置から25mずらす
						tgt_chara.SetPos( _league.GetRandamPoint( my_chara._pos, 25, 20 ) );
					break;

				}

			}


			// 残りの味方
			for( int i=0; i < my_team_memebr_list.Count; i++ ){
				int x = _league.GetRandVal( 940, 980 );
				int y = _league.GetRandVal( 100, 580 );

				my_team_memebr_list[i].SetPos( tmp_GetCalcPos( x, y ) );
			}

			// 残りの敵
			for( int i=0; i < tgt_team_memebr_list.Count; i++ ){
				int x = _league.GetRandVal( 940, 1000 );
				int y = _league.GetRandVal( 100, 580 );

				tgt_team_memebr_list[i].SetPos( tmp_GetCalcPos( x, y ) );
			}


		}


		private Vector2 tmp_GetCalcPos( Def.CORNER_KICK_POS_DATA corner_kick_pos_data ){
			return tmp_GetCalcPos( corner_kick_pos_data._pos, corner_kick_pos_data._rand_radius );
		}
		private Vector2 tmp_GetCalcPos( int x, int y, float rand_radius = 0 ){
			return tmp_GetCalcPos( new Vector2( x, y ), rand_radius );
		}

		/// <summary>
		/// Adds a random offset within rand_radius, then mirrors: x around 525 when the owner's
		/// goal direction is not positive, and y around 340 for the top corner. For example, layout
		/// (990, 100) becomes (60, 100) when attacking toward negative x, and (990, 580) for the
		/// top corner.
		/// </summary>
		private Vector2 tmp_GetCalcPos( Vector2 pos, float rand_radius = 0 ){
			Chara owner_chara = GetEventOwnerChara();
			Vector2 ret_pos = _league.GetRandamPoint( pos, rand_radius );

			if( owner_chara.GetGoalDir_X() > 0 ){
			}else{
				ret_pos.x -= 525;
				ret_pos.x = -ret_pos.x;
				ret_pos.x += 525;
			}

			if( _is_bottom == true ){
			}else{
				ret_pos.y -= 340;
				ret_pos.y = -ret_pos.y;
				ret_pos.y += 340;
			}

			return ret_pos;
		}



		// キック選手を設定
		private Chara tmp_GetElect_CornerKicker( List<Chara> chara_list ){
			// Ignores the list; the outer loop's Remove then takes the kicker out of it.
			return _corner_kick_chara;
		}

		// 味方PosAを選出（シュート最高）
		private Chara tmp_GetElect_MyTeam_PosA( List<Chara> chara_list ){
			// シュート最高
			Chara best_chara = null;
			// Unlike the other selectors, this one falls back to the last entry itself and removes
			// its pick, so the outer loop's second Remove finds nothing.
			best_chara = tmp_GetShootMost( chara_list );
			if( best_chara == null ){
				best_chara = chara_list[ chara_list.Count - 1 ];
			}
			chara_list.Remove( best_chara );
			return best_chara;
		}

		// 味方PosBを選出（DFシュート最高）
		private Chara tmp_GetElect_MyTeam_PosB( List<Chara> chara_list ){
			// DFシュート最高
			Chara best_chara = null;
			// Only DF_CB players compete. It returns null when none remain, which leaves the
			// choice to the outer fallback.
			for( int i=0; i < chara_list.Count; i++ ){
				Chara wk_chara = chara_list[ i ];

				if( wk_chara.IsKeeper() == true ){
					continue;
				}

				if( wk_chara.GetPositionType() != POSITION_TYPE.DF_CB ){
					continue;
				}

				if( best_chara == null ){
					best_chara = wk_chara;
				}else{
					if( best_chara.GetShoot() < wk_chara.GetShoot() ){
						best_chara = wk_chara;
					}
				}				
			}
			return best_chara;
		}

		// 味方PosCを選出（パス最高）
		private Chara tmp_GetElect_MyTeam_PosC( List<Chara> chara_list ){
			// パス最高
			return tmp_GetPassMost( chara_list );
		}

		// 味方PosDを選出（シュート最高）
		private Chara tmp_GetElect_MyTeam_PosD( List<Chara> chara_list ){
			return tmp_GetShootMost( chara_list );
		}

		// 味方PosEを選出（ポジション指定）
		private Chara tmp_GetElect_MyTeam_PosE( List<Chara> chara_list ){
			return tmp_GetPositionChara( chara_list, POSITION_TYPE.MF_DMF, POSITION_TYPE.DF_SB, POSITION_TYPE.DF_CB );
		}

		// 味方PosFを選出（ポジション指定）
		private Chara tmp_GetElect_MyTeam_PosF( List<Chara> chara_list ){
			return tmp_GetPositionChara( chara_list, POSITION_TYPE.DF_SB, POSITION_TYPE.DF_CB, POSITION_TYPE.MF_SMF, POSITION_TYPE.MF_DMF, POSITION_TYPE.MF_OMF );
		}

		// 味方PosGを選出（ポジション指定）
		private Chara tmp_GetElect_MyTeam_PosG( List<Chara> chara_list ){
			return tmp_GetPositionChara( chara_list, POSITION_TYPE.DF_SB, POSITION_TYPE.MF_SMF, POSITION_TYPE.MF_DMF, POSITION_TYPE.MF_OMF );
		}

		// 敵チームGKを選出
		private Chara tmp_GetElect_TgtTeam_PosGoalDef( List<Chara> chara_list ){
			// GKはここに来る前に除外しているので、除外。
			// なので、DF
			return tmp_GetPositionChara( chara_list, POSITION_TYPE.DF_SB, POSITION_TYPE.DF_CB );
		}

		// 敵チームを選出（ポジション指定）
		private Chara tmp_GetElect_TgtTeam_PosA( List<Chara> chara_list ){
			return tmp_GetPositionChara( chara_list, POSITION_TYPE.DF_CB );
		}

		// 敵チームを選出（ポジション指定）
		private Chara tmp_GetElect_TgtTeam_PosB( List<Chara> chara_list ){
			return tmp_GetPositionChara( chara_list, POSITION_TYPE.DF_CB );
		}

		// 敵チームを選出（ポジション指定）
		private Chara tmp_GetElect_TgtTeam_PosC( List<Chara> chara_list ){
			return tmp_GetPositionChara( chara_list, POSITION_TYPE.MF_DMF, POSITION_TYPE.DF_SB );
		}

		// 敵チームを選出（ポジション指定）
		private Chara tmp_GetElect_TgtTeam_PosD( List<Chara> chara_list ){
			return tmp_GetPositionChara( chara_list, POSITION_TYPE.FW_CF, POSITION_TYPE.FW_WG, POSITION_TYPE.MF_OMF, POSITION_TYPE.MF_DMF );
		}

		// 敵チームを選出（ポジション指定）
		private Chara tmp_GetElect_TgtTeam_PosE( List<Chara> chara_list ){
			return tmp_GetPositionChara( chara_list, POSITION_TYPE.FW_CF, POSITION_TYPE.FW_WG );
		}


		/// <summary>
		/// Skips keepers and keeps the earlier player on a tie, since only a strictly higher shoot
		/// value replaces the best. It returns null for an empty or keeper-only list.
		/// </summary>
		private Chara tmp_GetShootMost( List<Chara> chara_list ){
			// シュート最高
			Chara best_chara = null;
			for( int i=0; i < chara_list.Count; i++ ){
				Chara wk_chara = chara_list[ i ];

				if( wk_chara.IsKeeper() == true ){
					continue;
				}

				if( best_chara == null ){
					best_chara = wk_chara;
				}else{
					if( best_chara.GetShoot() < wk_chara.GetShoot() ){
						best_chara = wk_chara;
					}
				}				
			}
			return best_chara;
		}

		/// <summary>
		/// Uses the same scan as tmp_GetShootMost but compares the pass value, so ties also keep
		/// the earlier player.
		/// </summary>
		private Chara tmp_GetPassMost( List<Chara> chara_list ){
			Chara best_chara = null;
			for( int i=0; i < chara_list.Count; i++ ){
				Chara wk_chara = chara_list[ i ];

				if( wk_chara.IsKeeper() == true ){
					continue;
				}

				if( best_chara == null ){
					best_chara = wk_chara;
				}else{
					if( best_chara.GetPass() < wk_chara.GetPass() ){
						best_chara = wk_chara;
					}
				}				
			}
			return best_chara;
		}


		/// <summary>
		/// Position types are tried in the given order, and within one type the first matching
		/// non-keeper in list order wins. For example, with (DF_SB, DF_CB) any DF_SB is chosen
		/// before every DF_CB. It returns null when no type matches.
		/// </summary>
		private Chara tmp_GetPositionChara( List<Chara> chara_list, params POSITION_TYPE [] position_type_ary ){
			Chara best_chara = null;

			for( int i=0; i < position_type_ary.Length; i++ ){
				POSITION_TYPE position_type = position_type_ary[i];

				for( int j=0; j < chara_list.Count; j++ ){
					Chara wk_chara = chara_list[ j ];
					if( wk_chara.IsKeeper() == true ){
						continue;
					}
					if( wk_chara.GetPositionType() == position_type ){
						return wk_chara;
					}
				}
			}

			return null;
		}

	}
}
