/*
 * Builds the command menus a character chooses from during play. Each CreateMenu_* gets a named
 * root panel from the CmdPanelMgr and fills it with action nodes costed through the character's
 * GetCalcUseStamina. It also creates the sub-panels those nodes open, linked only by panel name,
 * so a sub-panel can be built after the node that names it. Skill entries appear only when a
 * helper returns a panel. Every CreateMenu_* ends by asking the manager how many nodes the current
 * stamina allows and adds a do-nothing node when there are none, so that check must come after all
 * panel creation.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

namespace LeagueGame2
{
	public static class CmdUtil
	{

		// パスパネル作成
		private static CmdPanel tmp_CreatePanel_Pass(string panel_name, Chara owner_chara
			, bool is_hi_pass, CmdPanelMgr cmd_panel_mgr)
		{
			// Base 40 is the same base the menus use for their "pass" entry, so each target in
			// this panel shows the same scaled cost as the entry that opens it.
			int stamina_cost = owner_chara.GetCalcUseStamina( 40 );

			CmdPanel panel = cmd_panel_mgr.CreateCmdPanel(panel_name);
			// The cost -1 is passed for every entry in this file that is not itself an action:
			// back, info, skill-menu links and do-nothing.
			panel.AddCmdNode(owner_chara, new CmdNode("prev", "    ←", -1, "prev_panel"));

			List<Chara> pass_list = owner_chara.GetPassList(0, true, true);
			// Walks the list backwards, so targets appear in the reverse of GetPassList's order;
			// the first character returned ends up at the bottom.
			for( int i=pass_list.Count-1; 0<=i; i-- ) {
				Chara pass_chara = pass_list[i];
				panel.AddCmdNode(owner_chara, new CmdNode_Pass( "pass_"+pass_chara.GetLgManId()
					, pass_chara.GetName(), stamina_cost, pass_chara, is_hi_pass, false, false ));
			}
			// The callers in this file discard this return value and reach the panel through its
			// name, "panel_pass".
			return panel;
		}


		// スキルノードの生成
		private static CmdNode tmp_CreateNode_Skill( Chara skill_chara, SkillDataActive skill )
		{
			// The cost comes from the skill itself and is not scaled through GetCalcUseStamina,
			// unlike the plain actions.
			return new CmdNode_Skill( "skill_"+skill._skill_id, skill._skill_name, skill.GetSkillStaminaCost(), skill_chara, skill );
		}

		// 必殺パスパネル作成
		private static CmdPanel tmp_CreatePanel_Skill_Pass(Chara owner_chara, string panel_name, Chara skill_chara, CmdPanelMgr cmd_panel_mgr)
		{
			List<SkillDataActive> pass_skill_list = skill_chara.GetSkillList_fromType( SkillDataActive.SKILL_TYPE.PASS );
			// With no pass skills, no panel is created and null tells the caller to leave out the
			// "必殺パス" entry.
			if( pass_skill_list.Count <= 0 ) {
				return null;
			}

			CmdPanel panel = cmd_panel_mgr.CreateCmdPanel(panel_name);
			panel.AddCmdNode(owner_chara, new CmdNode("prev", "    ←", -1, "prev_panel"));

			foreach( SkillDataActive skill in pass_skill_list ) {
				// 各必殺パスの先パネル生成
				string chara_sub_panel_name = "panel_skill_pass_chara_" + skill._skill_id;
				// Each skill entry opens its own target panel, keyed by skill id: skill id 7 opens
				// "panel_skill_pass_chara_7", so two skills never share a target list.
				panel.AddCmdNode( owner_chara, new CmdNode( "skill_"+skill._skill_id, skill._skill_name, skill.GetSkillStaminaCost(), chara_sub_panel_name ) );


				CmdPanel sub_panel = cmd_panel_mgr.CreateCmdPanel( chara_sub_panel_name );
				sub_panel.AddCmdNode( owner_chara, new CmdNode("prev", "    ←", -1, "prev_panel") );

				// Targets are taken from skill_chara; every caller in this file passes the owner
				// as both owner_chara and skill_chara.
				List<Chara> pass_list = skill_chara.GetPassList( 0, true, true );
				for( int i=pass_list.Count-1; 0<=i; i-- ) {
					Chara pass_chara = pass_list[i];
					// A fixed 10 is passed as the cost here rather than a value from
					// GetCalcUseStamina or the skill.
					sub_panel.AddCmdNode( owner_chara, new CmdNode_Skill_Pass(
						"skill_pass_"+pass_chara.GetLgManId(), pass_chara.GetName(), 10
						, skill_chara, skill, pass_chara, false) );
				}

				// Only these per-skill sub-panels get an explicit back link; the top skill panel
				// gets none here.
				sub_panel.SetPrevPanel( panel );
			}

			return panel;
		}

		// スキルパネル作成
		private static CmdPanel tmp_CreatePanel_Skill( string panel_name, Chara owner_chara, CmdPanelMgr cmd_panel_mgr, SkillDataActive.SKILL_TYPE skill_type )
		{
			// 指定タイプの必殺リスト取得
			List<SkillDataActive> pass_skill_list = owner_chara.GetSkillList_fromType( skill_type );
			if( pass_skill_list.Count <= 0 ) {
				return null;
			}

			CmdPanel panel = cmd_panel_mgr.CreateCmdPanel( panel_name );
			panel.AddCmdNode( owner_chara, new CmdNode("prev", "    ←", -1, "prev_panel") );

			foreach( SkillDataActive skill in pass_skill_list ) {
				panel.AddCmdNode( owner_chara, tmp_CreateNode_Skill( owner_chara, skill ) );
			}

			return panel;
		}


		// キャラ情報
		public static CmdPanel CreateCharaParam(Chara chara, CmdPanelMgr chara_panel_mgr)
		{
			// A display-only panel with no actions: the name, then a line such as "スタミナ:30/100"
			// for stamina 30 out of 100.
			CmdPanel panel = chara_panel_mgr.CreateCmdPanel("user_param");
			panel.AddCmdNode(chara, new CmdNode("dummy1", chara.GetName(), -1));
			panel.AddCmdNode(chara, new CmdNode("dummy2", string.Format("スタミナ:{0}/{1}", chara.GetStamina(), chara.GetStaminaMax()), -1));
			return panel;
		}


		// 通常時
		public static CmdPanel CreateMenu_Normal( LeagueGame2 league, Chara owner_chara, CmdPanelMgr cmd_panel_mgr, bool is_atk_right )
		{
			// Bases 60, 40 and 15 are each scaled per character by GetCalcUseStamina before being
			// shown.
			int shoot_stamina = owner_chara.GetCalcUseStamina( 60 );
			int pass_stamina = owner_chara.GetCalcUseStamina( 40 );
			int dribble_stamina = owner_chara.GetCalcUseStamina( 15 );

			CmdPanel panel = cmd_panel_mgr.CreateCmdPanel("panel_normal");

			// Opens "panel_dribble", which is created further down in this method.
			panel.AddCmdNode(owner_chara, new CmdNode("dribble", "ドリブル", dribble_stamina, "panel_dribble"));

			panel.AddCmdNode(owner_chara, new CmdNode("pass", "パス", pass_stamina, "panel_pass"));

        	// 画面端ならシュート打てない
			if( owner_chara.IsShootRange() ) {
            	// The false flag separates this from the direct shot in CreateMenu_ShootSelect,
            	// which passes true.
            	panel.AddCmdNode(owner_chara, new CmdNode_Shoot("shoot", "シュート", shoot_stamina, false));
			}

			CmdPanel shoot_skill_panel = tmp_CreatePanel_Skill_Pass( owner_chara, "panel_skill_pass", owner_chara, cmd_panel_mgr );
			if( shoot_skill_panel != null ) {
				// Added only when the character has pass skills; the returned panel is used just
				// as a presence test.
				panel.AddCmdNode(owner_chara, new CmdNode("skill_pass", "必殺パス", -1, "panel_skill_pass"));
			}


			// 画面端ならシュート打てない
			if( owner_chara.IsShootRange() ) {
				// スキルシュート
				CmdPanel pass_skill_panel = tmp_CreatePanel_Skill( "panel_skill_shoot", owner_chara, cmd_panel_mgr, SkillDataActive.SKILL_TYPE.SHOOT );
				if( pass_skill_panel != null ) {
					panel.AddCmdNode(owner_chara, new CmdNode("skill_shoot", "必殺シュート", -1, "panel_skill_shoot"));
				}
			}


			// ドリブル - - -
			CmdPanel drible_panel = cmd_panel_mgr.CreateCmdPanel("panel_dribble");
			drible_panel.AddCmdNode(owner_chara, new CmdNode("prev", "    ←", -1, "prev_panel"));

			// The three lanes are listed in opposite orders depending on the attack direction:
			// left first when attacking right, right first otherwise.
			if( is_atk_right ) {
				drible_panel.AddCmdNode(owner_chara, new CmdNode("dribble_left", "レフトサイド", dribble_stamina));
				drible_panel.AddCmdNode(owner_chara, new CmdNode("dribble_center", "センターサイド", dribble_stamina));
				drible_panel.AddCmdNode(owner_chara, new CmdNode("dribble_right", "ライトサイド", dribble_stamina));
			} else {
				drible_panel.AddCmdNode(owner_chara, new CmdNode("dribble_right", "ライトサイド", dribble_stamina));
				drible_panel.AddCmdNode(owner_chara, new CmdNode("dribble_center", "センターサイド", dribble_stamina));
				drible_panel.AddCmdNode(owner_chara, new CmdNode("dribble_left", "レフトサイド", dribble_stamina));
			}

			// パス - - -
			tmp_CreatePanel_Pass( "panel_pass", owner_chara, league.IsPercentTrue(50), cmd_panel_mgr );


			// 選択可能数が0になるようなら「何もしない」を追加
			if( cmd_panel_mgr.GetCalcSelectCnt(owner_chara.GetStamina()) <= 0 ) {
				panel.AddCmdNode(owner_chara, new CmdNode_CantMove("cant_move", "何もしない", -1));
			}

			return panel;
		}


		// エンカウント時・オフェンス側
		public static CmdPanel CreateMenu_Encount_Offence( LeagueGame2 league, Chara owner_chara, CmdPanelMgr cmd_panel_mgr )
		{
			// The dribble base here is 30, against 15 in the normal menu, and the node acts
			// directly instead of opening a lane panel.
			int dribble_stamina = owner_chara.GetCalcUseStamina( 30 );
			int pass_stamina = owner_chara.GetCalcUseStamina( 40 );

			var panel = cmd_panel_mgr.CreateCmdPanel("panel_offence");
			panel.AddCmdNode(owner_chara, new CmdNode_Dribble("dribble_btl", "ドリブル突破", dribble_stamina));

			panel.AddCmdNode(owner_chara, new CmdNode("pass", "パス", pass_stamina, "panel_pass"));

			// スキルドリブル
			CmdPanel shoot_skill_panel = tmp_CreatePanel_Skill( "panel_skill_dribble", owner_chara, cmd_panel_mgr, SkillDataActive.SKILL_TYPE.DRIBBLE );
			// The name shoot_skill_panel holds the DRIBBLE skill panel; only its null test
			// matters.
			if( shoot_skill_panel != null ) {
				panel.AddCmdNode(owner_chara, new CmdNode("skill_dribble", "必殺ドリブル", -1, "panel_skill_dribble"));
			}


			// スキルパス
			CmdPanel pass_skill_panel = tmp_CreatePanel_Skill_Pass( owner_chara, "panel_skill_pass", owner_chara, cmd_panel_mgr );
			if( pass_skill_panel != null ) {
				panel.AddCmdNode(owner_chara, new CmdNode("skill_pass", "必殺パス", -1, "panel_skill_pass"));
			}


			// パス
			tmp_CreatePanel_Pass( "panel_pass", owner_chara, league.IsPercentTrue(50), cmd_panel_mgr );


			// 選択可能数が0になるようなら「何もしない」を追加
			if( cmd_panel_mgr.GetCalcSelectCnt(owner_chara.GetStamina()) <= 0 ) {
				panel.AddCmdNode(owner_chara, new CmdNode_CantMove("cant_move", "何もできない", -1));
			}
			return panel;
		}


		// エンカウント時・ディフェンス側
		public static CmdPanel CreateMenu_Encount_Defence( LeagueGame2 league, Chara owner_chara, CmdPanelMgr cmd_panel_mgr )
		{
			// Base 30 for sliding and 50 for pass cut, each scaled per character.
			int sliding_stamina = owner_chara.GetCalcUseStamina( 30 );
			int passcut_stamina = owner_chara.GetCalcUseStamina( 50 );

			var panel = cmd_panel_mgr.CreateCmdPanel("panel_defence");
			panel.AddCmdNode(owner_chara, new CmdNode_Sliding("sliding", "スライディング", sliding_stamina));
			panel.AddCmdNode(owner_chara, new CmdNode_PassCutStandby("passcut", "パスカット", passcut_stamina));


			// スキル スライディング
			CmdPanel pass_skill_sliding = tmp_CreatePanel_Skill( "panel_skill_sliding", owner_chara, cmd_panel_mgr, SkillDataActive.SKILL_TYPE.SLIDING );
			if( pass_skill_sliding != null ) {
				panel.AddCmdNode(owner_chara, new CmdNode("skill_sliding", "必殺スライディング", -1, "panel_skill_sliding"));
			}

			// スキル パスカット
			CmdPanel pass_skill_passcut = tmp_CreatePanel_Skill( "panel_skill_passcut", owner_chara, cmd_panel_mgr, SkillDataActive.SKILL_TYPE.PASS_CUT );
			if( pass_skill_passcut != null ) {
				panel.AddCmdNode(owner_chara, new CmdNode("skill_passcut", "必殺パスカット", -1, "panel_skill_passcut"));
			}

			// Without this, a character too tired for every option would be left with no way to
			// end the turn.
			if( cmd_panel_mgr.GetCalcSelectCnt(owner_chara.GetStamina()) <= 0 ) {
				panel.AddCmdNode(owner_chara, new CmdNode_CantMove("cant_move", "何もできない", -1));
			}

			return panel;
		}


		// オフェンス側・敗北後
		public static CmdPanel CreateMenu_EncountBack_Offence( LeagueGame2 league, Chara owner_chara, CmdPanelMgr cmd_panel_mgr )
		{
			// After a lost encounter the attacker keeps only the direct dribble action, with no
			// pass or skill panels.
			int dribble_stamina = owner_chara.GetCalcUseStamina( 30 );

			var panel = cmd_panel_mgr.CreateCmdPanel("panel_offence");
			panel.AddCmdNode(owner_chara, new CmdNode_Dribble("dribble_btl", "ドリブル突破", dribble_stamina));

			if( cmd_panel_mgr.GetCalcSelectCnt(owner_chara.GetStamina()) <= 0 ) {
				panel.AddCmdNode(owner_chara, new CmdNode_CantMove("cant_move", "何もできない", -1));
			}
			return panel;
		}


		// ディフェンス側・敗北後
		public static CmdPanel CreateMenu_EncountBack_Defence( LeagueGame2 league, Chara owner_chara, CmdPanelMgr cmd_panel_mgr )
		{
			int sliding_stamina = owner_chara.GetCalcUseStamina( 30 );

			// The defender likewise keeps only sliding.
			var panel = cmd_panel_mgr.CreateCmdPanel("panel_defence");
			panel.AddCmdNode(owner_chara, new CmdNode_Sliding("sliding", "スライディング", sliding_stamina));

			if( cmd_panel_mgr.GetCalcSelectCnt(owner_chara.GetStamina()) <= 0 ) {
				panel.AddCmdNode(owner_chara, new CmdNode_CantMove("cant_move", "何もできない", -1));
			}
			return panel;
		}


		// パスカット---
		public static CmdPanel CreateMenu_PassCut( LeagueGame2 league, Chara owner_chara, CmdPanelMgr cmd_panel_mgr )
		{
			// Unlike CreateMenu_Encount_Defence, this menu builds CmdNode_PassCut rather than
			// CmdNode_PassCutStandby.
			int passcut_stamina = owner_chara.GetCalcUseStamina( 50 );

			var panel = cmd_panel_mgr.CreateCmdPanel("panel_passcut");
			panel.AddCmdNode(owner_chara, new CmdNode_PassCut("pass_cut", "パスカット", passcut_stamina));
			if( cmd_panel_mgr.GetCalcSelectCnt(owner_chara.GetStamina()) <= 0 ) {
				panel.AddCmdNode(owner_chara, new CmdNode_CantMove("cant_move", "何もできない", -1));
			}
			return panel;
		}


		// キーパー---
		public static CmdPanel CreateMenu_Keeper( LeagueGame2 league, Chara owner_chara, CmdPanelMgr cmd_panel_mgr )
		{
			int keeper_punching_stamina = owner_chara.GetCalcUseStamina( 50 );
			// Catch, at base 70, costs more than punching at base 50.
			int keeper_catch_stamina    = owner_chara.GetCalcUseStamina( 70 );

			var panel = cmd_panel_mgr.CreateCmdPanel("panel_passcut");
			panel.AddCmdNode(owner_chara, new CmdNode_KeeperPunching("keeper_punching", "パンチング", keeper_punching_stamina));
			panel.AddCmdNode(owner_chara, new CmdNode_KeeperCatch("keeper_catch", "キャッチ", keeper_catch_stamina));



			// スキルキーパー
			CmdPanel pass_skill_keeper_punching = tmp_CreatePanel_Skill( "panel_skill_keeper_punching", owner_chara, cmd_panel_mgr, SkillDataActive.SKILL_TYPE.KEEPER_PUNCHING );
			if( pass_skill_keeper_punching != null ) {
				panel.AddCmdNode(owner_chara, new CmdNode("skill_keeper_punching", "必殺パンチング", -1, "panel_skill_keeper_punching"));
			}

			CmdPanel pass_skill_keeper_catch = tmp_CreatePanel_Skill( "panel_skill_keeper_catch", owner_chara, cmd_panel_mgr, SkillDataActive.SKILL_TYPE.KEEPER_CATCH );
			if( pass_skill_keeper_catch != null ) {
				panel.AddCmdNode(owner_chara, new CmdNode("skill_keeper_catch", "必殺キャッチ", -1, "panel_skill_keeper_catch"));
			}


			if( cmd_panel_mgr.GetCalcSelectCnt(owner_chara.GetStamina()) <= 0 ) {
				panel.AddCmdNode(owner_chara, new CmdNode_CantMove("cant_move", "何もできない", -1));
			}
			return panel;
		}



		// シュートセレクト
		public static CmdPanel CreateMenu_ShootSelect( LeagueGame2 league, Chara owner_chara, CmdPanelMgr cmd_panel_mgr )
		{
			// スタミナ計算
			int direct_shoot_stamina = owner_chara.GetCalcUseStamina( 60 );
			// Base 15 for the trap option, the same base as the dribble entry in the normal menu.
			int cost_panel_stamina = owner_chara.GetCalcUseStamina( 15 );

			var panel = cmd_panel_mgr.CreateCmdPanel("panel_shoot_select");
			// Added without conditions, so this menu keeps at least one entry even when out of
			// shooting range.
			panel.AddCmdNode(owner_chara, new CmdNode_Trap("shoot_select_none", "ドリブル", cost_panel_stamina));

			// 画面端ならシュート打てない
			if( owner_chara.IsShootRange() ) {
				// Passes true, marking it as the direct variant of CmdNode_Shoot.
				panel.AddCmdNode(owner_chara, new CmdNode_Shoot("direct_shoot", "Dシュート", direct_shoot_stamina, true));
			}

			// 画面端ならシュート打てない
			if( owner_chara.IsShootRange() ) {
				// スキルシュート
				CmdPanel pass_skill_panel = tmp_CreatePanel_Skill( "panel_skill_direct_shoot", owner_chara, cmd_panel_mgr, SkillDataActive.SKILL_TYPE.DIRECT_SHOOT );
				if( pass_skill_panel != null ) {
					panel.AddCmdNode(owner_chara, new CmdNode("skill_direct_shoot", "必殺Dシュート", -1, "panel_skill_direct_shoot"));
				}
			}


			// Same closing check as the other menus: if stamina allows nothing, add "何もできない".
			if( cmd_panel_mgr.GetCalcSelectCnt(owner_chara.GetStamina()) <= 0 ) {
				panel.AddCmdNode(owner_chara, new CmdNode_CantMove("cant_move", "何もできない", -1));
			}
			return panel;
		}
	}
}
