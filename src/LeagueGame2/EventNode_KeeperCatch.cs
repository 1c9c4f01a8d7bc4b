/*
 * Resolves a keeper facing a shot: the owner acts as the keeper, taking the goal kick on success,
 * and parameter 0 is the shooter. OnExeEvent runs the shot check with the stored shot power, or
 * forces the shooter's success in the tutorial, then queues a goal kick when the owner's command
 * succeeded and a goal event otherwise, adding fans either way. OnPlayResultDemo builds the catch
 * demos and, on a goal, adds the point, counts the shooter's success and sends save data carrying
 * a goal node. _is_goal makes IsReqEndCheck return false after a goal.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace LeagueGame2
{
	public class EventNode_KeeperCatch : EventNode 
	{
		int _shoot_pow=0;

		bool _is_goal = false;

		public EventNode_KeeperCatch(int shoot_pow): base()
		{
			_shoot_pow = shoot_pow;
		}

		public override void onStartupEvent()
		{
			Chara own_chara = GetEventOwnerChara();
			Chara target_chara = GetEventParamChara(0);
			AddEventChara(own_chara);
			AddEventChara(target_chara);
		}

		public override void OnPlayEncountDemo()		{}

		public override void OnExeEvent()
		{
			Chara owned_chara = GetEventOwnerChara();
			CmdNode owned_cmd_node = owned_chara.GetCmdNode();
			Chara target_chara = GetEventParamChara(0);
			CmdNode target_cmd_node = target_chara.GetCmdNode();

			_is_goal = false;

			//成功テスト
			bool is_success=false;
			// In the tutorial the success flags are set directly with the shooter winning, which
			// always leads to the goal branch.
			if(_league.IsTutorial())
			{
				is_success=true;
				target_chara.SetCmdSuccess(true);
				owned_chara.SetCmdSuccess(false);
			}
			else
			{
				is_success = LeagueUtil.ExeShootCheck(_league,
													  target_chara,
													  _shoot_pow,
													  owned_chara);
			}

			// The owner's skill use count rises whether or not the catch succeeds.
			if(owned_cmd_node.IsCmdType(CMD_TYPE.SKILL))
			{
				owned_cmd_node.GetSkillData().AddUseCount(1);
			}

			//成功
			if(owned_chara.IsCmdSuccess())
			{
				//ゴールキック移行
				_league.PushEvent(new EventNode_GoalKick(false),0,owned_chara);

				// Fan gains: a save adds 20 with a skill and 10 without; a goal conceded adds 10
				// with a skill and 5 without.
				if(owned_cmd_node.IsCmdType(CMD_TYPE.SKILL))
				{
					owned_chara.AddFan(20);
				}
				else
				{
					owned_chara.AddFan(10);
				}
			}
			//失敗
			else
			{
				_is_goal = true;

				//ゴール移行
				_league.PushEvent(new EventNode_Goal(),0,target_chara);

				if(owned_cmd_node.IsCmdType(CMD_TYPE.SKILL))
				{
					owned_chara.AddFan(10);
				}
				else
				{
					owned_chara.AddFan(5);
				}
			}
			// Called in both branches, after the follow-up event is queued.
			SetNextTern(false);
		}

		public override void onStartupResultDemo()
		{
			Chara owned_chara = GetEventOwnerChara();
			CmdNode owned_cmd_node = owned_chara.GetCmdNode();
			Chara target_chara = GetEventParamChara(0);
			CmdNode target_cmd_node = target_chara.GetCmdNode();

			// Registers the shooter's skill first, then the keeper's.
			if(target_cmd_node.IsCmdType(CMD_TYPE.SKILL))
			{
				SkillDataActive spec_skill = target_cmd_node.GetSkillData();
				AddEventSkill(spec_skill);
			}

			if(owned_cmd_node.IsCmdType(CMD_TYPE.SKILL))
			{
				SkillDataActive spec_skill = owned_cmd_node.GetSkillData();
				AddEventSkill(spec_skill);
			}
		}

		public override void OnPlayResultDemo()
		{
			Chara owned_chara = GetEventOwnerChara();
			CmdNode owned_cmd_node = owned_chara.GetCmdNode();
			SkillDataActive owned_skill = owned_cmd_node.GetSkillData();
			Chara target_chara = GetEventParamChara(0);
			CmdNode target_cmd_node = target_chara.GetCmdNode();
			SkillDataActive target_skill = target_cmd_node.GetSkillData();

			LeagueDemoPlayer demo = null;
			// A keeper skill adds its begin demo before the catch demo; the catch demo itself uses
			// the "_sp" variant only when the shooter used a skill.
			if(owned_cmd_node.IsCmdType(CMD_TYPE.SKILL))
			{
				demo = CreateAddDemo(owned_skill.GetDemoName((int)DEMO_TYPE.BEGIN),!_league.IsDemoRev(owned_chara));
				demo.SetDemo_2P(owned_chara);
				demo.SetSkill(owned_chara,owned_cmd_node.GetSkillData(),_league.GetSPPoint(owned_chara.IsEnemy()));
				demo.SetFateChara(owned_chara,target_chara);
				demo.SetDemoTitle(string.Empty);
			}

			if(target_cmd_node.IsCmdType(CMD_TYPE.SKILL))
			{
				demo = CreateAddDemo("keeper_begin_catch_sp",!_league.IsDemoRev(owned_chara));
			}
			else
			{
				demo = CreateAddDemo("keeper_begin_catch",!_league.IsDemoRev(owned_chara));
			}
			demo.SetDemo_1P(target_chara);
			demo.SetDemo_2P(owned_chara);
			demo.SetGaugeChara_1P(target_chara,STATUS_INDEX.SHOOT,STATUS_INDEX.NONE);
			demo.SetGaugeChara_2P(owned_chara,STATUS_INDEX.TEC,STATUS_INDEX.SHOOT);
			demo.SetFateChara(owned_chara,target_chara);
			demo.SetDemoTitle(LeagueUtil.GetCalcDemoTitle(owned_chara,owned_cmd_node,target_chara,target_cmd_node));
			demo.SetSuccessPer(LeagueUtil.GetCalcDemoSuccessPer(owned_chara,target_chara));

			// A save adds the catch-win demo, requests a clear of the owner's command and checks
			// the action combo reset.
			if(owned_chara.IsCmdSuccess())
			{
				demo = CreateAddDemo("keeper_begin_catch_win",!_league.IsDemoRev(owned_chara));
				demo.SetDemo_1P(target_chara);
				demo.SetDemo_2P(owned_chara);
				demo.SetGaugeChara_1P(target_chara,STATUS_INDEX.SHOOT,STATUS_INDEX.NONE);
				demo.SetGaugeChara_2P(owned_chara,STATUS_INDEX.TEC,STATUS_INDEX.SHOOT);
				demo.SetFateChara(owned_chara,target_chara);
				demo.SetDemoTitle(LeagueUtil.GetCalcDemoTitle(owned_chara,owned_cmd_node,target_chara,target_cmd_node));
				demo.SetSuccessPer(LeagueUtil.GetCalcDemoSuccessPer(owned_chara,target_chara));

				SetReqCmdNodeClear(owned_chara);
				_league.UpdateActionComboResetCheck(owned_chara);
			}
			else
			{
				if(target_cmd_node.IsCmdType(CMD_TYPE.SKILL))
				{
					demo = CreateAddDemo(target_skill.GetDemoName((int)DEMO_TYPE.FAIL),!_league.IsDemoRev(owned_chara));
				}
				else
				{
					demo = CreateAddDemo("keeper_lose",!_league.IsDemoRev(owned_chara));
				}
				demo.SetDemo_1P(target_chara);
				demo.SetDemo_2P(owned_chara);
				demo.SetGaugeChara_1P(target_chara,STATUS_INDEX.SHOOT,STATUS_INDEX.NONE);
				demo.SetGaugeChara_2P(owned_chara,STATUS_INDEX.TEC,STATUS_INDEX.SHOOT);
				demo.SetFateChara(owned_chara,target_chara);
				demo.SetDemoTitle(LeagueUtil.GetCalcDemoTitle(owned_chara,owned_cmd_node,target_chara,target_cmd_node));
				demo.SetSuccessPer(LeagueUtil.GetCalcDemoSuccessPer(owned_chara,target_chara));

				//ゴール点を入れる
				_league.AddScore(target_chara.IsEnemy(),1);
				target_chara.AddShootSuccessCnt(1);		//成功カウント

				//ゴール演出
				{
					// The goal node is given the league and the shooter as owner so that its
					// CreateMetaObj records the shooter's command in the save data.
					EventNode_Goal event_node = new EventNode_Goal();
					event_node.Startup(_league);
					event_node._owner_chara = target_chara;
					IDictionary meta_obj = _league.CreateDictionary
					(
						_league.GetTurnCnt(),
						_league.GetTurnPhaseNo(),
						_league.IsSecondHalf(),
						!_league.GetBallChara().IsEnemy(),
						false,
						event_node
					);
					_league.SendSaveData_forMetaObj(meta_obj,_league.GetLeagueManId());
				}
			}
		}

		/// <summary>
		/// Returns false once OnExeEvent has decided on a goal, and true otherwise, including
		/// before OnExeEvent has run.
		/// </summary>
		public override bool IsReqEndCheck()
		{
			return(!_is_goal);
		}
	}
}
