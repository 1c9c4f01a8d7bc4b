/*
 * Builds the command-selection panels for a chosen character: corner kick, defence, keeper and
 * normal ball-holder play. Each panel's Startup picks the "left" or "right" copy of its UI subtree
 * by which side attacks. onStart then fills player gauges and, for each action, compares the
 * character's current stamina with a cost from GetCalcUseStamina. An affordable action registers a
 * CmdNode with the command manager under a string id, and its button either sets that id as the
 * result or opens the Skill, Pass or PassAndGo panel; an unaffordable button is hidden. When a
 * panel's stamina-tracked actions are all out of reach, a "do nothing" button backed by a
 * CantMove-style node with cost -1 is shown instead.
 */
using UnityEngine;
using System.Collections.Generic;


namespace LeagueGame2
{
	//--------------------------------------------------------------------------------
	//
	// CmdUIUtil
	//
	//--------------------------------------------------------------------------------
	public class CmdUIUtil 
	{
		/// <summary>
		/// Writes the cost into the NumericObj on the button's "stamina" child, adding the
		/// component if missing. The number shows only when the cost is above zero, unless
		/// is_force_visible keeps it on. For example, a cost of 0 hides it, while the do-nothing
		/// buttons pass 0 with true so that "0" is displayed.
		/// </summary>
		public static void SetBtnStamina( GameObject btn_obj, int use_stamina, bool is_force_visible = false )
		{
			GameObject stamina_obj = Common.GetFindGameObj_formPath(btn_obj,"stamina" );
			NumericObj stamina = Common.Add_OR_GetComponent<NumericObj>( stamina_obj );
			// Startup runs on every call, before SetNum, whether the component was just added or
			// was already there.
			stamina.Startup();
			stamina.SetNum( use_stamina );
			
			if ( is_force_visible )
			{
				stamina_obj.SetActive( true );
			}
			else
			{
				// Zero or negative costs hide the number when visibility is not forced.
				if ( use_stamina <= 0 )
				{
					stamina_obj.SetActive(false);	
				}
				else
				{
					stamina_obj.SetActive(true);
				}
			}
		}	
	}
	
		
	//--------------------------------------------------------------------------------
	//
	// CmdUIPanel_CornerKick 
	//
	// (コーナーキックコマンド)
	//
	//--------------------------------------------------------------------------------
	public class CmdUIPanel_CornerKick : CmdUIPanel 
	{
		/// <summary>
		/// Pass targets fetched once per onStart. The skill node setup, the pass node setup, the
		/// pass button delegate and the do-nothing loop all read this same list.
		/// </summary>
		private List<Chara> _pass_chara_list;
		
		/// <summary>
		/// base.Startup must run first because it supplies _league. The panel is looked up under
		/// "left" when IsAtkRight() is true and under "right" otherwise.
		/// </summary>
		public override void Startup( LeagueGame2 league, CmdUIMgr cmd_mgr )
		{
			base.Startup( league, cmd_mgr );
			
			GameObject root_obj = _league.GetActionSelectUI();
			
			string dir = "right";
			if ( _league.IsAtkRight() ) dir = "left";
				
			_main_obj  = Common.GetFindGameObj_formPath( root_obj, dir + "/CornerKick" );
		}
		 
		/// <summary>
		/// Shows the kicker's gauge in slot 2, then offers a skill button, a pass button and a
		/// do-nothing pass fallback. Only the pass button sets isActive, so the fallback depends on
		/// pass stamina alone, not on skill availability.
		/// </summary>
		protected override void onStart()
		{
			_main_obj.SetActive( true );

			// Called with false before anything else is enabled; every element the panel needs is
			// switched on explicitly below.
			Common.SetActive_OneChild( _main_obj, false );	
			

			// バトルプレイヤー情報設定
			int player_no = 2;
			{
				GameObject obj  = Common.GetFindGameObj_formPath( _main_obj, "UserPlayerInfo " + player_no );
				CharaGauge2 gauge = Common.Add_OR_GetComponent<CharaGauge2>( obj );
				
				gauge.Startup( _target_chara );
				obj.SetActive( true );
			}
			
			
			// Fetched before the buttons are built because both the skill and pass setups, and
			// their click delegates, read it.
			_pass_chara_list = _target_chara.GetCornerKickPassList( false );
				
			
			GameObject btn_obj;
			bool isActive = false;
			
			int target_stamina = _target_chara.GetStamina();
			// The pass cost is GetCalcUseStamina(0). This one value is shown on the pass button
			// and gates it.
			int dribble_stamina = _target_chara.GetCalcUseStamina( 0 );
			
			
			// スキルアクション
			ButtonAction action;
			{ 
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_sp" );
				action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				
				// スキルアクション設定
				SkillDataActive.SKILL_TYPE[] skill_type_ary = new SkillDataActive.SKILL_TYPE[1];
				
				if ( _target_chara.IsUseSkill_Ok( skill_type_ary ) )
				{
					// Skill nodes are registered now, with the pass list, so they exist before the
					// Skill panel is opened from the button.
					CmdUIPanel_Skill.AddSelectNodeSkill( _cmd_mgr, _target_chara, _pass_chara_list, skill_type_ary, true );
	
					// On click this panel disables itself and opens the Skill panel. It passes
					// itself as the previous panel, along with the same type filter and pass list
					// used to register the nodes.
					action.SetActionFunction( delegate() {
						SetEnable( false );
						
						CmdUIPanel_Skill panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Skill>();
						panel.SetPrevPanel( this );
						panel.SetStartParam_TypeFillter( skill_type_ary );
						panel.SetStartParam_PassCharaList( _pass_chara_list );
						panel.Start( _target_chara );
					}); 
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
			}
			


			// パスアクション設定
			bool is_pass = false;
			if ( _pass_chara_list.Count > 0 && target_stamina >= dribble_stamina )
			{
				is_pass = true;
			}
			{ 
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_pass" );
				action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				CmdUIUtil.SetBtnStamina( btn_obj, dribble_stamina );
				
				// Pass availability here depends only on stamina. isActive records that a real
				// action was offered, which suppresses the fallback below.
				if ( target_stamina >= dribble_stamina )
				{
					// パスアクション設定
					CmdUIPanel_Pass.AddSelectNodePassChara( _cmd_mgr, _target_chara, _pass_chara_list, false, dribble_stamina, true );
	
					// The Pass panel receives the same list that was used to register the pass
					// nodes just above.
					action.SetActionFunction( delegate() {
						CmdUIPanel_Pass panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Pass>();
						panel.SetStartParam_PassCharaList( _pass_chara_list );
						panel.Start( _target_chara );
					}); 
					isActive = true;
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
			}

			
			// スルーアクション設定
			if ( ! isActive )
			{
				// The fallback is built only when targets exist. It registers one CantMovePass
				// node per target with cost -1 and id "cant_move_pass_" plus GetLgManId(); for
				// example, a target whose id is 7 gets "cant_move_pass_7". A target picked later
				// is resolved to its node through this id.
				if ( _pass_chara_list.Count > 0 )
				{
					btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_nothing_pass" );
					action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
					
					btn_obj.SetActive( true );
					
					// Forces a visible "0" on the do-nothing button.
					CmdUIUtil.SetBtnStamina( btn_obj, 0, true );
					
					foreach ( Chara chara in _pass_chara_list )
					{
						// パスアクション設定
						_cmd_mgr.AddSelectNode( new CmdNode_CantMovePass( "cant_move_pass_" + chara.GetLgManId(), "何もしない", -1 ) );
					}
					
					// 遷移先UI
					action.SetActionFunction(
						() => tmp_StartCantMovePassPanel()
					); 
					
				}
				_main_obj.SetActive( true );

			}
		}
		
		
		/// <summary>
		/// Opens the Pass panel with a fresh GetPassList(0, true, true) and a callback. The
		/// callback sets the result to the "cant_move_pass_" node of whichever character is picked,
		/// so the choice ends in a do-nothing node rather than a pass.
		/// </summary>
		private void tmp_StartCantMovePassPanel()
		{
			CmdUIPanel_Pass panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Pass>();
			
			panel.SetStartParam_PassCharaList( _target_chara.GetPassList( 0, true, true ) );

			panel.SetStartParam_SelectCallBack( 
				( chara ) => 
			    {
					_cmd_mgr.SetResultNode_forNodeId( "cant_move_pass_" + chara.GetLgManId() ); 
				} 
			);
			panel.Start( _target_chara );
		}
	}


	//--------------------------------------------------------------------------------
	//
	// CmdUIPanel_Defence 
	//
	// (ディフェンスコマンド)
	//
	//--------------------------------------------------------------------------------
	public class CmdUIPanel_Defence : CmdUIPanel 
	{
		/// <summary>
		/// The attacker shown in the EnemyInfo1 gauge. It is set through SetStartParam_OffenceChara
		/// before Start.
		/// </summary>
		private Chara _offence_chara;
		/// <summary>
		/// Defenders shown in numbered slots starting at 1. It must be set before Start, because
		/// onStart enumerates it.
		/// </summary>
		private List<Chara> _defence_chara_list;
		
		/// <summary>
		/// Resolves the "Deffense3" subtree on the side chosen by IsAtkRight(), after base.Startup
		/// has supplied _league.
		/// </summary>
		public override void Startup( LeagueGame2 league, CmdUIMgr cmd_mgr )
		{
			base.Startup( league, cmd_mgr );
			
			GameObject root_obj = _league.GetActionSelectUI();
			
			string dir = "right";
			if ( _league.IsAtkRight() ) dir = "left";
				
			_main_obj  = Common.GetFindGameObj_formPath( root_obj, dir + "/Deffense3" );
		}
		 
		public void SetStartParam_DefenceCharaList( List<Chara> defence_chara_list )
		{
			_defence_chara_list = defence_chara_list;	
		}
		
		public void SetStartParam_OffenceChara( Chara offence_chara )
		{
			_offence_chara = offence_chara;	
		}
		
		/// <summary>
		/// Shows the icon and its SelectedAction child, then enables one child based on the command
		/// the character has already chosen. SKILL shows "sp"; DRIBBLE, CANT_MOVE or SLIDING shows
		/// "dribble"; PASS or PASS_CUT_STANDBY shows "pass".
		/// </summary>
		private void tmp_SetupPlayerSelectIcon( GameObject icon_obj, Chara chara )
		{
			icon_obj.SetActive(true);
			
			GameObject select_obj = Common.GetFindGameObj_formPath( icon_obj, "SelectedAction" );
			select_obj.SetActive(true);

			Common.SetActive_OneChild(select_obj, false );

			
			CmdNode cmdn = chara.GetCmdNode();
			// A character with no command yet returns here, leaving SelectedAction visible but
			// without the child enabled for any command.
			if ( cmdn == null ) return;
			
			if ( cmdn.IsCmdType( CMD_TYPE.SKILL ) )
			{
				Common.GetFindGameObj_formPath( select_obj, "sp" ).SetActive(true);
			}
			else
			if ( cmdn.IsCmdTypeOR( 
					new CMD_TYPE[]
					{ 
						CMD_TYPE.DRIBBLE, 
						CMD_TYPE.CANT_MOVE, 
					    CMD_TYPE.SLIDING 
					} 
				) 
			)
			{
				Common.GetFindGameObj_formPath( select_obj, "dribble" ).SetActive(true);
			}
			else
			if ( cmdn.IsCmdTypeOR( 
					new CMD_TYPE[]
					{ 
						CMD_TYPE.PASS, 
						CMD_TYPE.PASS_CUT_STANDBY, 
					} 
				) 
			)
			{
				Common.GetFindGameObj_formPath( select_obj, "pass" ).SetActive(true);
			}
		}
		
		/// <summary>
		/// Lays out the defender slots and the enemy gauge, then the skill, sliding, pass-cut and
		/// wait buttons. Only sliding, pass-cut and wait set isActive, so an available skill does
		/// not prevent the CantMove fallback.
		/// </summary>
		protected override void onStart()
		{
			Common.SetActive_OneChild( _main_obj, false );

			
			GameObject btn_obj;
			bool isActive = false;
			
			int target_stamina  = _target_chara.GetStamina();

			// Each cost comes from the target's own GetCalcUseStamina. The buttons below both
			// display and compare against these exact values.
			int slide_stamina      = _target_chara.GetCalcUseStamina( 30 );
			int passcut_stamina    = _target_chara.GetCalcUseStamina( 50 );
			int deffense_stamina   = _target_chara.GetCalcUseStamina( 0 );

			
			_main_obj.SetActive( true );
			
			
			// 守備プレイヤー情報設定
			int player_no = 1;
			// Slots are numbered in list order from 1. Only the target's gauge is visible, but
			// every defender's action icon is filled in, so the commands already chosen by the
			// others are shown.
			foreach ( var chara in _defence_chara_list )
			{
				// プレイヤー情報表示
				GameObject obj  = Common.GetFindGameObj_formPath( _main_obj, "UserPlayerInfo " + player_no );
				CharaGauge2 gauge = Common.Add_OR_GetComponent<CharaGauge2>( obj );
				
				gauge.Startup( chara );
				
				if ( chara == _target_chara )
				{
					obj.SetActive(true);
				}
				else
				{
					obj.SetActive(false);
				}
				
				
				// 行動表示
				GameObject action_obj  = Common.GetFindGameObj_formPath( _main_obj, "PlayerSelectedAction" + player_no );
				tmp_SetupPlayerSelectIcon( action_obj, chara );

				
				player_no++;
			} 

			
			// スキルアクション
			ButtonAction action;
			{ 
	
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_sp" );
				action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				
				// 敵プレイヤー情報設定
				{
					// The enemy gauge is filled inside the skill block, but it runs whether or not
					// a skill is available.
					GameObject btn_enemy_chara  = Common.GetFindGameObj_formPath( _main_obj, "EnemyInfo1" );
					CharaGauge2 gauge = Common.Add_OR_GetComponent<CharaGauge2>( btn_enemy_chara );
				
					gauge.Startup( _offence_chara );
					btn_enemy_chara.SetActive( true );
				}
				
				// スキルアクション設定
				SkillDataActive.SKILL_TYPE[] skill_type_ary =
				{
					SkillDataActive.SKILL_TYPE.SLIDING,
					SkillDataActive.SKILL_TYPE.PASS_CUT,
				};
				
				if ( _target_chara.IsUseSkill_Ok( skill_type_ary ) )
				{
					// Defensive skill nodes are registered with no pass list.
					CmdUIPanel_Skill.AddSelectNodeSkill( _cmd_mgr, _target_chara, null, skill_type_ary, false );
	
					action.SetActionFunction( delegate() {
						SetEnable( false );
						
						CmdUIPanel_Skill panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Skill>();
						panel.SetPrevPanel( this );
						panel.SetStartParam_TypeFillter( skill_type_ary );
						panel.Start( _target_chara );
					}); 
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
			}
			

			// スライディング
			{ 
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_dribble" );
				action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				CmdUIUtil.SetBtnStamina( btn_obj, slide_stamina );
				
				if ( target_stamina >= slide_stamina )
				{
					// The id passed to AddSelectNode must match the one the button passes to
					// SetResultNode_forNodeId; the same pairing holds for every button below.
					_cmd_mgr.AddSelectNode( new CmdNode_Sliding("sliding", "スライディング", slide_stamina) );
					action.SetActionFunction( delegate() { 
						_cmd_mgr.SetResultNode_forNodeId( "sliding" );
						SetEnable(false);
					}); 
					isActive = true;
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
			}
			
			// パスカット
			{ 
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_pass" );
				CmdUIUtil.SetBtnStamina( btn_obj, passcut_stamina );
				action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				
				if ( target_stamina >= passcut_stamina )
				{
					_cmd_mgr.AddSelectNode( new CmdNode_PassCutStandby("passcut", "パスカット", passcut_stamina) );
					action.SetActionFunction( delegate() { 
						_cmd_mgr.SetResultNode_forNodeId( "passcut" );
						SetEnable(false);
					}); 
					isActive = true;
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
			}
			
			// ディフェンス
			{ 
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_wait" );
				action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				CmdUIUtil.SetBtnStamina( btn_obj, deffense_stamina );

				// Waiting is gated like the other actions and also counts toward isActive when
				// affordable.
				if ( target_stamina >= deffense_stamina )
				{
					_cmd_mgr.AddSelectNode( new CmdNode_DefenceWait("deffence_wait", "何もしない", deffense_stamina) );
					action.SetActionFunction( delegate() { 
						_cmd_mgr.SetResultNode_forNodeId( "deffence_wait" );
						SetEnable(false);
					}); 
					isActive = true;
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
			}
			
			// Reached only when sliding, pass-cut and wait are all unaffordable. Unlike the other
			// result buttons, this one does not call SetEnable(false).
			if ( ! isActive ) 
			{
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_nothing_dribble" );
				action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				
				btn_obj.SetActive( true );
				
				_cmd_mgr.AddSelectNode( new CmdNode_CantMove("cant_move", "何もしない", -1) );
				CmdUIUtil.SetBtnStamina( btn_obj, 0, true );
				
				action.SetActionFunction( delegate() { 
					_cmd_mgr.SetResultNode_forNodeId( "cant_move" );
				}); 
				
				_main_obj.SetActive( true );
			}
		}
	}
	
	
	
	//--------------------------------------------------------------------------------
	//
	// CmdUIPanel_Keeper 
	//
	// (キーパーコマンド)
	//
	//--------------------------------------------------------------------------------
	public class CmdUIPanel_Keeper : CmdUIPanel 
	{
		/// <summary>
		/// Resolves the "Keeper" subtree on the side chosen by IsAtkRight(), after base.Startup has
		/// supplied _league.
		/// </summary>
		public override void Startup( LeagueGame2 league, CmdUIMgr cmd_mgr )
		{
			base.Startup( league, cmd_mgr );
			
			GameObject root_obj = _league.GetActionSelectUI();
			
			string dir = "right";
			if ( _league.IsAtkRight() ) dir = "left";
				
			_main_obj  = Common.GetFindGameObj_formPath( root_obj, dir + "/Keeper" );
		}
		
		/// <summary>
		/// Offers the goalkeeper skill, catch and punching. Here an available skill also sets
		/// isActive, so the fallback appears only when skill, catch and punching are all
		/// unavailable.
		/// </summary>
		protected override void onStart()
		{
			// (最初に表示するものを表示)
			_main_obj.SetActive( true );

			Common.SetActive_OneChild( _main_obj, false );	
			

			GameObject btn_obj;
			bool isActive = false;
			
			int target_stamina    = _target_chara.GetStamina();

			int punching_stamina = _target_chara.GetCalcUseStamina( 50 );
			// Catch and punching costs are computed separately. Each is both shown on and compared
			// against its own button.
			int catch_stamina    = _target_chara.GetCalcUseStamina( 70 );
			
			{
				GameObject obj  = Common.GetFindGameObj_formPath( _main_obj, "CenterPlayerInfo" );
				CharaGauge2 gauge = Common.Add_OR_GetComponent<CharaGauge2>( obj );
				
				gauge.Startup( _target_chara );
				obj.SetActive( true );
			}
			
				
			// スキルアクション
			ButtonAction action;
			{ 
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_sp" );
				action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				
				// スキルアクション設定
				SkillDataActive.SKILL_TYPE[] skill_type_ary =
				{
					SkillDataActive.SKILL_TYPE.KEEPER_CATCH,
					SkillDataActive.SKILL_TYPE.KEEPER_PUNCHING,
				};
				
				if ( _target_chara.IsUseSkill_Ok( skill_type_ary ) )
				{
					CmdUIPanel_Skill.AddSelectNodeSkill( _cmd_mgr, _target_chara, null, skill_type_ary, false );
					
					action.SetActionFunction( delegate() {
						SetEnable( false );
						
						CmdUIPanel_Skill panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Skill>();
						panel.SetPrevPanel( this );
						panel.SetStartParam_TypeFillter( skill_type_ary );
						panel.Start( _target_chara );
					}); 
					isActive = true;
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
			}
			


			// キャッチ
			{ 
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_catch" );
				action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				CmdUIUtil.SetBtnStamina( btn_obj, catch_stamina );

				
				// An affordable catch registers the "keeper_catch" node, which the button's
				// delegate then selects.
				if ( target_stamina >= catch_stamina )
				{
					_cmd_mgr.AddSelectNode( new CmdNode_KeeperCatch("keeper_catch", "キャッチ", catch_stamina) );
					action.SetActionFunction( delegate() { 
						_cmd_mgr.SetResultNode_forNodeId( "keeper_catch" );
						SetEnable(false);
					}); 
					isActive = true;
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
			}
			
			// パンチング
			{ 
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_punching" );
				action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				CmdUIUtil.SetBtnStamina( btn_obj, punching_stamina );
				
				// Punching follows the same pattern under the id "keeper_punching".
				if ( target_stamina >= punching_stamina )
				{
					_cmd_mgr.AddSelectNode( new CmdNode_KeeperPunching("keeper_punching", "パンチング", punching_stamina) );
					action.SetActionFunction( delegate() {
						_cmd_mgr.SetResultNode_forNodeId( "keeper_punching" );
						SetEnable(false);
					}); 
					isActive = true;
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
			}
			
			// The fallback registers a "cant_move" node with cost -1 and shows its button with a
			// forced "0".
			if ( ! isActive ) 
			{
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_nothing" );
				action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				
				btn_obj.SetActive( true );
				
				_cmd_mgr.AddSelectNode( new CmdNode_CantMove("cant_move", "何もしない", -1) );
				CmdUIUtil.SetBtnStamina( btn_obj, 0, true );
				
				action.SetActionFunction( delegate() { 
					_cmd_mgr.SetResultNode_forNodeId( "cant_move" );
				}); 
				
				_main_obj.SetActive( true );
			}
		}
	}
	
	
	
	//--------------------------------------------------------------------------------
	//
	// CmdUIPanel_Normal 
	//
	// (通常コマンド)
	//
	//--------------------------------------------------------------------------------
	public class CmdUIPanel_Normal : CmdUIPanel 
	{
		/// <summary>
		/// Filled inside the dribble-up block by GetPassList(0, true, true). It is read afterwards
		/// by the skill delegate, the pass and pass-and-go buttons, and the do-nothing pass
		/// fallback.
		/// </summary>
		private List<Chara> _pass_chara_list;
		
		/// <summary>
		/// Resolves the "DrribleAction" subtree on the side chosen by IsAtkRight(), after
		/// base.Startup has supplied _league.
		/// </summary>
		public override void Startup( LeagueGame2 league, CmdUIMgr cmd_mgr )
		{
			base.Startup( league, cmd_mgr );
			
			GameObject root_obj = _league.GetActionSelectUI();
			
			string dir = "right";
			if ( _league.IsAtkRight() ) dir = "left";
				
			_main_obj  = Common.GetFindGameObj_formPath( root_obj, dir + "/DrribleAction" );
		}
		 
		/// <summary>
		/// Builds the ball holder's choices: three dribble directions, skill, shoot, pass and
		/// pass-and-go. Only the three dribble buttons set isActive, and isActive decides the final
		/// do-nothing dribble fallback.
		/// </summary>
		protected override void onStart()
		{
			int target_stamina    = _target_chara.GetStamina();
			
			// These are base values for GetCalcUseStamina. As used below, dribble_move_cost gates
			// shoot, dribble_up_cost gates pass, dribble_down_cost gates all three dribble
			// buttons, and pass_go_cost_resut gates pass-and-go.
			const int dribble_move_cost_def = 60;
			const int dribble_cost_defResult = 40;
			const int dribble_cost_up = 15;
			const int pass_go_cost = 60;
			
			int dribble_move_cost  = _target_chara.GetCalcUseStamina( dribble_move_cost_def );
			int dribble_up_cost    = _target_chara.GetCalcUseStamina( dribble_cost_defResult );
			int dribble_down_cost  = _target_chara.GetCalcUseStamina( dribble_cost_up );
			int pass_go_cost_resut = _target_chara.GetCalcUseStamina( pass_go_cost );

			
			_main_obj.SetActive( true );

			Common.SetActive_OneChild( _main_obj, false );	
			
			
			bool isActive = false;

			// ドリブル情報設定
			{
				GameObject dribble_player_obj  = Common.GetFindGameObj_formPath( _main_obj, "CenterPlayerInfo" );
				CharaGauge2 dribble_player = Common.Add_OR_GetComponent<CharaGauge2>( dribble_player_obj );
				
				dribble_player.Startup( _target_chara );
				dribble_player_obj.SetActive( true );
			}

			
			
			GameObject btn_obj;


			// ドリブル上
			{
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_dribble_up" );
				CmdUIUtil.SetBtnStamina( btn_obj, dribble_down_cost );
				
				// This must stay before every later block, since they all read _pass_chara_list.
				_pass_chara_list = _target_chara.GetPassList(0, true, true);
				

				
				
				// ボタンセットアップ
				ButtonAction action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				// Each dribble direction registers a CmdNode_DribbleMove with its MOVE_TYPE and
				// sets isActive when affordable.
				if ( target_stamina >= dribble_down_cost )
				{
					_cmd_mgr.AddSelectNode( new CmdNode_DribbleMove("dribble_up", string.Empty, dribble_down_cost, CmdNode_DribbleMove.MOVE_TYPE.UP ) );
					action.SetActionFunction( delegate() {
						_cmd_mgr.SetResultNode_forNodeId( "dribble_up" );
						SetEnable(false);
					}); 
					isActive = true;
					
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
				// Keepers never see the dribble buttons, but the node is still registered and
				// isActive still set when the cost is affordable.
				if ( _target_chara.IsKeeper() ) btn_obj.SetActive( false );
			}

			// ドリブル
			{ 
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_dribble_center" );
				CmdUIUtil.SetBtnStamina( btn_obj, dribble_down_cost );
				
				// ボタンセットアップ
				ButtonAction action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				if ( target_stamina >= dribble_down_cost )
				{
					_cmd_mgr.AddSelectNode( new CmdNode_DribbleMove("dribble_center", string.Empty, dribble_down_cost, CmdNode_DribbleMove.MOVE_TYPE.CENTER) );
					action.SetActionFunction( delegate() {
						_cmd_mgr.SetResultNode_forNodeId( "dribble_center" );
						SetEnable(false);
					}); 
					isActive = true;
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
				if ( _target_chara.IsKeeper() ) btn_obj.SetActive( false );
			}
				
			
			

			// ドリブル下
			{
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_dribble_down" );
				CmdUIUtil.SetBtnStamina( btn_obj, dribble_down_cost );
				
				// ボタンセットアップ
				ButtonAction action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				if ( target_stamina >= dribble_down_cost )
				{
					_cmd_mgr.AddSelectNode( new CmdNode_DribbleMove("dribble_down", string.Empty, dribble_down_cost, CmdNode_DribbleMove.MOVE_TYPE.DOWN) );
					action.SetActionFunction( delegate() {
						_cmd_mgr.SetResultNode_forNodeId( "dribble_down" );
						SetEnable(false);
					}); 
					isActive = true;
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
				if ( _target_chara.IsKeeper() ) btn_obj.SetActive( false );
			}

			
			
			// スキルアクション
			{ 
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_sp" );
				ButtonAction action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				
				// スキルアクション設定
				SkillDataActive.SKILL_TYPE[] skill_type_ary;
				
				// Keepers get PASS and SHOOT skills; other characters also get PASS_AND_GO.
				if ( _target_chara.IsKeeper() )
				{
					skill_type_ary = new SkillDataActive.SKILL_TYPE[]
					{
						SkillDataActive.SKILL_TYPE.PASS,
						SkillDataActive.SKILL_TYPE.SHOOT
				    };
				}
				else
				{
					skill_type_ary = new SkillDataActive.SKILL_TYPE[]
					{
						SkillDataActive.SKILL_TYPE.SHOOT,
				        SkillDataActive.SKILL_TYPE.PASS,
				        SkillDataActive.SKILL_TYPE.PASS_AND_GO,
				    };
				}
				
				if ( _target_chara.IsUseSkill_Ok( skill_type_ary ) )
				{
					// Skill nodes get their targets from GetPassList(0, true, true), the same call
					// that filled _pass_chara_list.
					CmdUIPanel_Skill.AddSelectNodeSkill( _cmd_mgr, _target_chara, _target_chara.GetPassList(0, true, true), skill_type_ary, false );

					action.SetActionFunction( delegate() {
						SetEnable( false );
						
						CmdUIPanel_Skill panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Skill>();
						panel.SetPrevPanel( this );
						panel.SetStartParam_TypeFillter( skill_type_ary );
						panel.SetStartParam_PassCharaList( _pass_chara_list );
						panel.Start( _target_chara );
					}); 
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
			}
			
			
			
			// シュート
			if ( _target_chara.IsShootRange( false ) )
			{
				// In shoot range, an affordable shot registers the "shoot" node. Otherwise a
				// do-nothing shoot button backed by "cant_move_shoot" with cost -1 is shown. Out
				// of range, both buttons are hidden and no shoot node is added.
				if ( target_stamina >= dribble_move_cost )
				{
					btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_shoot" );
					CmdUIUtil.SetBtnStamina( btn_obj, dribble_move_cost );
					
					ButtonAction action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
					action.SetActionFunction( delegate() { 
						_cmd_mgr.SetResultNode_forNodeId( "shoot" );
						SetEnable(false);
					}); 
					_cmd_mgr.AddSelectNode( new CmdNode_Shoot( "shoot", "シュート", dribble_move_cost, false ) );
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_nothing_shoot" );
					
					ButtonAction action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
					
					btn_obj.SetActive(true);
					
					_cmd_mgr.AddSelectNode( new CmdNode_CantMoveShoot( "cant_move_shoot", "何もしない", -1, false ) );
					CmdUIUtil.SetBtnStamina( btn_obj, 0, true );
					
					action.SetActionFunction( delegate() { 
						_cmd_mgr.SetResultNode_forNodeId( "cant_move_shoot" );
						SetEnable(false);
					}); 
				}
			}
			else
			{
				// シュート
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_shoot" );
				btn_obj.SetActive(false);
				
				// 何もしない
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_nothing_shoot" );
				btn_obj.SetActive(false);
				
				btn_obj.SetActive( false );
			}

			// パス
			bool is_pass = false;
			// is_pass needs at least one target and enough stamina for the pass cost. Pass-and-go
			// below also requires it.
			if ( _pass_chara_list.Count > 0 && target_stamina >= dribble_up_cost ) is_pass = true;
			{
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_pass" );
				CmdUIUtil.SetBtnStamina( btn_obj, dribble_up_cost );
				ButtonAction action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				
				if ( is_pass )
				{
					CmdUIPanel_Pass.AddSelectNodePassChara( _cmd_mgr, _target_chara, _pass_chara_list, false, dribble_up_cost, false );
					action.SetActionFunction( delegate() {
						CmdUIPanel_Pass panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Pass>();
						panel.SetStartParam_PassCharaList( _pass_chara_list );
						panel.Start( _target_chara );
					}); 
					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
				
			}
			
			
			// Shown when targets exist but the pass is unaffordable. For example, with stamina 20,
			// a pass cost of 30 and 2 targets, the pass button is hidden and two cant_move_pass_
			// nodes are registered for this button.
			if ( ( target_stamina < dribble_up_cost ) && ( _pass_chara_list.Count > 0 ) )
			{
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_nothing_pass" );
				ButtonAction action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				
				btn_obj.SetActive( true );
				CmdUIUtil.SetBtnStamina( btn_obj, 0, true );
				foreach ( Chara chara in _pass_chara_list )
				{
					_cmd_mgr.AddSelectNode( new CmdNode_CantMovePass( "cant_move_pass_" + chara.GetLgManId(), "何もしない", -1 ) );
				}

				action.SetActionFunction(
					() => tmp_StartCantMovePassPanel()
				); 
				
			}

			// パスアンドゴー
			{
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_pass_and_go" );
				CmdUIUtil.SetBtnStamina( btn_obj, pass_go_cost_resut );
				
				ButtonAction action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				
				// Pass-and-go needs both is_pass and its own cost. For example, with stamina 50, a
				// pass cost of 40 and a pass-and-go cost of 60, pass is offered but pass-and-go is
				// hidden.
				if ( is_pass && target_stamina >= pass_go_cost_resut )
				{
					CmdUIPanel_Pass.AddSelectNodePassChara( _cmd_mgr, _target_chara, _pass_chara_list, true, pass_go_cost_resut, false );
					action.SetActionFunction( delegate() {
						
						CmdUIPanel_PassAndGo panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_PassAndGo>();
						panel.SetStartParam_PassCharaList( _pass_chara_list );
						panel.SetStartParam_IsAdvanceLock( true );
 						panel.Start( _target_chara );
					 }); 

					btn_obj.SetActive( true );
				}
				else
				{
					btn_obj.SetActive( false );
				}
				if ( _target_chara.IsKeeper() ) btn_obj.SetActive( false );
			}
			
			
			
			// Reached only when no dribble direction was affordable. The node is registered even
			// for keepers, whose button is then hidden.
			if ( !isActive ) 
			{
				// スルーアクション設定
				btn_obj  = Common.GetFindGameObj_formPath( _main_obj, "ActionButton_nothing_dribble" );
				ButtonAction action = LeagueUtil.CreateButtonAction( btn_obj, "se_0001" );
				
				btn_obj.SetActive( true );
				
				CmdUIUtil.SetBtnStamina( btn_obj, 0, true );
				_cmd_mgr.AddSelectNode( new CmdNode_CantMove("cant_move_dribble", "何もしない", -1 ) );
				action.SetActionFunction( delegate() { 
					_cmd_mgr.SetResultNode_forNodeId( "cant_move_dribble" );
				}); 
				
				if ( _target_chara.IsKeeper() ) btn_obj.SetActive( false );
			}
		}
		
		/// <summary>
		/// Matches the corner-kick version: a fresh pass list, with a callback that maps the picked
		/// character to its "cant_move_pass_" node id.
		/// </summary>
		private void tmp_StartCantMovePassPanel()
		{
			CmdUIPanel_Pass panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Pass>();
			panel.SetStartParam_PassCharaList( _target_chara.GetPassList( 0, true, true ) );
			panel.SetStartParam_SelectCallBack( 
				( chara ) => 
			    {
					_cmd_mgr.SetResultNode_forNodeId( "cant_move_pass_" + chara.GetLgManId() ); 
				} 
			);
			panel.Start( _target_chara );
		}
	}
}
