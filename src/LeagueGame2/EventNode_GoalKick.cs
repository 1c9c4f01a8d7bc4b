/*
 * Runs a goal kick: the owner becomes the ball holder, picks a pass receiver in a pass panel or by
 * auto-select, and the chosen pass is turned into pass-cut events followed by a pass-end event.
 * The constructor flag only decides whether the goal-kick intro demo is added when the encounter
 * demo plays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2
{
	public class EventNode_GoalKick : EventNode 
	{
		Chara	_pass_chara		= null;

		bool	_is_goal_kick	= false;

		public EventNode_GoalKick(bool is_goal_kick): base()
		{
			_is_goal_kick = is_goal_kick;
		}

		public override void onStartup()
		{
		}

		public override void StartupUserInput()
		{
			Chara own_chara = GetEventOwnerChara();
			CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();

			_league.SetBallChara(own_chara);

			//パスカット可能なキャラを格納
			List<Chara> pass_chara_list = own_chara.GetPassList(0,true,true);
			// If no pass candidates are found, the character returned by GetFind_NearChara_Pos for
			// the owner's position, with the owner excluded, is added so the panel still has a
			// target.
			if(pass_chara_list.Count <= 0)
			{
				Chara pass_target_chara = _league.GetFind_NearChara_Pos(own_chara._pos, own_chara.IsEnemy(),new Chara[]{own_chara});
				pass_chara_list.Add(pass_target_chara);
			}

			CmdUIPanel_Pass panel = cmd_panel_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Pass>();
			CmdUIPanel_Pass.AddSelectNodePassChara(cmd_panel_mgr,own_chara,pass_chara_list,false,0,false);
			panel.SetStartParam_PassCharaList(pass_chara_list);
			panel.SetStartParam_SetBackBtn(false);

			panel.Start(own_chara);

			if(_league.IsInputAutoSelect(own_chara))
			{
				cmd_panel_mgr.ExeAutoSelect(own_chara);
			}
			else
			{
				_league.PlayInputDemo("input_goalkick",_league.IsDemoRev(own_chara),new Chara[]{own_chara},null);
			}
		}

		public override void OnPlayEncountDemo()		
		{
			if(_is_goal_kick)
			{
				LeagueDemoPlayer demo=CreateAddDemo("goal_kick_begin",false);
			}

			List<Chara> chara_ary = _league.GetAllCharaList();
			for(int i=0;i<chara_ary.Count;++i)
			{
				chara_ary[i].ResetStopCnt();
				chara_ary[i].SetFormationTargetPos();
			}

			//ちょっと経過させる
			int loop_max = (int)(60.0f / _league.GetGameSpeedRate());
			for(int loop=0;loop<loop_max;++loop)
			{
				for(int i=0;i<chara_ary.Count;++i)
				{
					chara_ary[i].Update_Move(true);
				}
			}
		}

		public override void OnExeEvent()
		{
			Vector2 ball_pos = _league.GetBallPos();
			Chara own_chara = GetEventOwnerChara();

			//ターゲット選択
			CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();
			CmdNode result_node = cmd_panel_mgr.GetResultNode();
			// The chosen id has "pass_" removed and is parsed as a league man id, so a remainder
			// that is not a number makes int.Parse throw. If no character matches, the event
			// returns without a pass.
			string target_chara_id = result_node.GetId().Replace("pass_",string.Empty);
			_pass_chara = _league.GetFindChara_formLgManId(int.Parse(target_chara_id));
			if(_pass_chara == null) { return; }
	
			own_chara.SetCmdNode_UseStamina(new CmdNode_Pass("dummy","ゴールキック",-1,_pass_chara,true,false,false));

			// Each possible interceptor gets its own pass-cut event, and all of them are queued
			// before the pass-end event.
			Chara[] pass_cut_chara_ary  = _league.GetCreatePassCutCharaAry(own_chara,_pass_chara,false,GetEventParamCharaList().ToArray());
			foreach(Chara chara in pass_cut_chara_ary)
			{
				_league.PushEvent(new EventNode_PassCut(false,false,_pass_chara),0,chara,own_chara);
			}

			_league.PushEvent(new EventNode_PassEnd(),0,_pass_chara,own_chara);

			SetNextTern(false);

			own_chara.AddFan(5);
		}

		public override void OnPlayResultDemo()
		{
			Chara own_chara = GetEventOwnerChara();
			
			// Uses the inverted IsDemoRev orientation and shows the owner on both sides.
			LeagueDemoPlayer demo = CreateAddDemo("goal_kick",!_league.IsDemoRev(own_chara));
			demo.SetDemoTitle("ゴールキック");
			demo.SetDemo_1P(own_chara);
			demo.SetDemo_2P(own_chara);
		
			_league.ResetCmdNode(_owner_chara);
		}
	}
}
