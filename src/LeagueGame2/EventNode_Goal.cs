/*
 * Handles the event that follows a scored shot. It writes the shooter's command into a metadata
 * dictionary and can rebuild it from one, gives the ball to the opposing keeper at the goal
 * position, and plays the goal demo. PlayResultDemo then shows the scoreboard and two sprite
 * animations, waits three seconds scaled by game speed, sends a goal-score request built around a
 * kickoff node, applies the returned scores and removes the display. Afterwards it queues a
 * member-change event if one is pending, then either a kickoff event while the turn count is below
 * 14 or the forced end of the game. CreateMetaObj and SetData_FromMetaObj must agree on the two
 * keys they share.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace LeagueGame2
{
	public class EventNode_Goal : EventNode 
	{
		public EventNode_Goal() : base()
		{

		}

		public override string GetNodeName()
		{
			return "EventNode_Goal";
		}

		public override bool IsExistCreateMetaObj()
		{
			return true;
		}
		
		/// <summary>
		/// Returns false even though CreateMetaObj supplies metadata; EventNode_KeeperCatch builds
		/// a goal node and sends its metadata itself through SendSaveData_forMetaObj.
		/// </summary>
		public override bool IsTrySave()
		{
			return false;
		}

		/// <summary>
		/// Adds the shooter's command to the base metadata: a direct-shoot flag as 1 or 0, and the
		/// skill id, or -1 when the command carries no skill. With no owner neither key is written,
		/// so a reader must accept both being absent.
		/// </summary>
		public override Dictionary<string,object> CreateMetaObj()
		{
			Dictionary<string,object> ret_obj = base.CreateMetaObj();

			if(_owner_chara != null)
			{
				CmdNode cmd_node = _owner_chara.GetCmdNode();

				ret_obj.Add("shoot_node_is_direct_shoot", cmd_node.IsCmdType(CMD_TYPE.DIRECT_SHOOT) ? 1 : 0);

				int skill_id = -1;
				SkillDataActive skill = cmd_node.GetSkillData();
				if(skill != null)
				{
					skill_id = skill._skill_id;
				}
				ret_obj.Add("shoot_node_skill_id", skill_id);
			}

			return(ret_obj);
		}

		/// <summary>
		/// Rebuilds the owner's command from the two keys written by CreateMetaObj; unless both are
		/// present the owner's command is left as it was. Values are parsed through ToString, so
		/// any numeric type stored in the dictionary works. Example: skill id 12 gives a skill
		/// command with id "skill_12"; skill id -1 with flag 1 gives a direct "shoot" command, and
		/// with flag 0 a non-direct one.
		/// </summary>
		public override void SetData_FromMetaObj(Dictionary<string,object> meta_obj)
		{
			base.SetData_FromMetaObj(meta_obj);

			if(meta_obj.ContainsKey("shoot_node_is_direct_shoot") && meta_obj.ContainsKey("shoot_node_skill_id"))
			{
				int skill_id = int.Parse(meta_obj["shoot_node_skill_id"].ToString());
				int is_direct_shoot = int.Parse(meta_obj["shoot_node_is_direct_shoot"].ToString());

				CmdNode cmd_node = null;
				// If the owner has no skill with this id, cmd_node stays null and null is passed
				// to SetCmdNode.
				if(skill_id >= 0)
				{
					SkillDataActive skill = _owner_chara.GetFindSkill(skill_id);
					if(skill != null)
					{
						cmd_node = new CmdNode_Skill
						(
							"skill_"+skill_id,
							skill.GetSkillName(),
							0,
							_owner_chara,
							skill
						);
					}
				}
				else
				{
					if(is_direct_shoot > 0)
					{
						cmd_node = new CmdNode_Shoot
						(
							"shoot",
							string.Empty,
							0,
							true
						);
					}
					else
					{
						cmd_node = new CmdNode_Shoot
						(
							"shoot",
							string.Empty,
							0,
							false
						);
					}
				}

				_owner_chara.SetCmdNode(cmd_node);
			}
		}

		/// <summary>
		/// Refreshes the scoreboard, moves the keeper of the opposing team to the position returned
		/// by the scorer's GetGoalPos and makes that keeper the ball holder. It then gives team 2P
		/// a random strategy and requests a command clear.
		/// </summary>
		public override void OnExeEvent()
		{
			Chara owner_chara = GetEventOwnerChara();

			_league.Update_ScoreBoard();

			Chara targetTeamKeeper = _league.GetTargetTeamKeeper(owner_chara);
			Vector2 goal_pos = owner_chara.GetGoalPos();
			targetTeamKeeper.SetPos(goal_pos);
			_league.SetBallChara(targetTeamKeeper);
			_league.SetTeamStrategy((TEAM_STRATEGY)_league.GetRandVal(0, 3), (int)LeagueGame2.TEAM_ID.TEAM_2P, true);
			SetReqCmdNodeClear(null);
		}

		/// <summary>
		/// Registers the shooter's skill only for a skill shot; a plain shot adds no skill.
		/// </summary>
		public override void onStartupResultDemo()
		{
			Chara owner_chara = GetEventOwnerChara();
			CmdNode cmd_node = owner_chara.GetCmdNode();
			if(cmd_node.IsCmdType(CMD_TYPE.SKILL))
			{
				SkillDataActive skill = cmd_node.GetSkillData();
				AddEventSkill(skill);
			}
		}

		/// <summary>
		/// A skill shot uses the skill's goal demo and any other shot uses "goal_01", with the
		/// scorer as 1P and the conceding keeper as 2P.
		/// </summary>
		public override void OnPlayResultDemo()
		{
			Chara owner_chara = GetEventOwnerChara();
			Chara targetTeamKeeper = _league.GetTargetTeamKeeper(owner_chara);
		
			CmdNode cmd_node = owner_chara.GetCmdNode();
			SkillDataActive skill = cmd_node.GetSkillData();

			LeagueDemoPlayer demo = null;
			if(cmd_node.IsCmdType(CMD_TYPE.SKILL))
			{
				demo = CreateAddDemo(skill.GetDemoName((int)DEMO_TYPE.GOAL),_league.IsDemoRev(owner_chara));
			}
			else
			{
				demo = CreateAddDemo("goal_01",_league.IsDemoRev(owner_chara));
			}
			demo.SetDemo_1P(owner_chara);
			demo.SetDemo_2P(targetTeamKeeper);
			demo.SetGaugeChara_1P(owner_chara,STATUS_INDEX.SHOOT,STATUS_INDEX.NONE);
			demo.SetGaugeChara_2P(targetTeamKeeper,STATUS_INDEX.TEC,STATUS_INDEX.SHOOT);
		}

		public override IEnumerator PlayResultDemo()
		{
			// One of two goal sound effects is picked at random before the base demo plays. In the
			// tutorial the method stops right after the base demo, so no score display, request or
			// follow-up event happens there.
			_league.PlayLeagueSe_Rand(new string[]{"goal_00","goal_01"});

			yield return _league.StartCoroutine(base.PlayResultDemo());
		
			if(_league.IsTutorial())
			{
				yield break;
			}

			//演出を再生
			bool is_ssp_unit_end = false;
			// Set to the first character returned by GetTargetTeamAry for the scorer and reused at
			// the end as the owner of the queued kickoff.
			Chara kickoff_owner_chara = null;
			{
				//スコア表示
				{
					GameObject score_obj = _league.GetScoreObj();
					score_obj.SetActive(true);

					int left_val = 0;
					int right_val = 0;
					// Scores are placed to match the attacking side: when IsAtkRight, the left
					// slot shows GetScore(false) and the right slot GetScore(true).
					if(_league.IsAtkRight())
					{
						left_val = _league.GetScore(false);
						right_val = _league.GetScore(true);
					}
					else
					{
						left_val = _league.GetScore(true);
						right_val = _league.GetScore(false);
					}

					var left_score = Common.GetFindGameObj_formPath(score_obj,"left").GetComponent<NumericObj>();
					var right_score = Common.GetFindGameObj_formPath(score_obj,"right").GetComponent<NumericObj>();
					var left10_score = Common.GetFindGameObj_formPath(score_obj,"left10").GetComponent<NumericObj>();
					var right10_score = Common.GetFindGameObj_formPath(score_obj,"right10").GetComponent<NumericObj>();

					// Two-digit scores use the separate left10 and right10 numeric objects; a
					// score of 10 shows left10 and hides left, while 9 does the reverse.
					if(left_val >= 10)
					{
						left_score.SetActive(false);
						left10_score.SetActive(true);
						left10_score.SetNum(left_val,null);
					}
					else
					{
						left_score.SetActive(true);
						left10_score.SetActive(false);
						left_score.SetNum(left_val,null);
					}

					if(right_val >= 10)
					{
						right_score.SetActive(false);
						right10_score.SetActive(true);
						right10_score.SetNum(right_val,null);
					}
					else
					{
						right_score.SetActive(true);
						right10_score.SetActive(false);
						right_score.SetNum(right_val,null);
					}
				}

				// bg170 plays once on sorting order 30 and its end callback records the finish;
				// display_kmfbk loops on order 31, drawn above it.
				GameObject src_obj = _league.GetSSP_Obj("bg170");
				SSPUnit ssp_unit=new SSPUnit();
				ssp_unit.SeGroup = LeagueGame2.SE_GROUP;
				ssp_unit.LoadFile_fromResourceObj(src_obj,false,null);
				ssp_unit._obj.transform.position = Vector3.zero;
				ssp_unit.SetSortingLayer("middle",30);
				ssp_unit.SetPos_Z(-2.0f);
				LeagueDemoPlayer.SetCoreTexture(ssp_unit,_league);
				ssp_unit.AnimationPlay((int)LeagueDemoPlayer.ANIME_LABEL_TYPE.IDLE,
									   (int)LeagueDemoPlayer.ANIME_LABEL_LOOP_TYPE.ONECE,
										-1,_league.GetGameSpeedRate());
				ssp_unit._ssspr.FunctionPlayEnd = (GameObject ObjectControl) => { is_ssp_unit_end = true; return(true); };

				_league.ClearNowDemo(false);

				GameObject src_obj2 = _league.GetSSP_Obj("display_kmfbk");
				SSPUnit ssp_unit2=new SSPUnit();
				ssp_unit2.SeGroup = LeagueGame2.SE_GROUP;
				ssp_unit2.LoadFile_fromResourceObj(src_obj2,false,null);
				LeagueDemoPlayer.SetCoreTexture(ssp_unit2,_league);
				ssp_unit2._obj.transform.position = Vector3.zero;
				ssp_unit2.SetSortingLayer("middle",31);
				ssp_unit2.SetPos_Z(-2.0f);
				ssp_unit2.AnimationPlay((int)LeagueDemoPlayer.ANIME_LABEL_TYPE.IDLE,
										(int)LeagueDemoPlayer.ANIME_LABEL_LOOP_TYPE.LOOP,
										-1,_league.GetGameSpeedRate());

				{
					// The wait is divided by the game speed rate, so a rate of 2.0 waits 1.5
					// seconds.
					yield return new WaitForSeconds(3.0f/_league.GetGameSpeedRate());
				}

				//キックオフイベント生成
				Chara own_chara = GetEventOwnerChara();
				Chara[] chara_ary = _league.GetTargetTeamAry(own_chara);
				kickoff_owner_chara = chara_ary[0];

				// This kickoff node only carries the kickoff owner into the metadata of the
				// goal-score request; the kickoff event queued at the end is a separate new
				// instance.
				EventNode_KickOff event_node = new EventNode_KickOff();
				event_node.Startup(_league);
				event_node._owner_chara = kickoff_owner_chara;

				IDictionary meta_obj = _league.CreateDictionary
				(
					_league.GetTurnCnt(),
					_league.GetTurnPhaseNo(),
					_league.IsSecondHalf(),
					!_league.GetBallChara().IsEnemy(),
					false,
					event_node
				);
				HttpLoader http = _league.SendGoalScore_forMetaObj("exe_goal_score",meta_obj);

				//スコアを受け取る
				while(http.IsCmpAll() == false)
					{ yield return null; }

				// The loop above waits one frame at a time until the request completes; each score
				// is overwritten only when its key is in the response.
				Dictionary<string,object> res_data = http.GetResponceData("exe_goal_score");
				if(res_data.ContainsKey("score_1p")) { _league.SetScore1P(int.Parse(res_data["score_1p"].ToString())); }
				if(res_data.ContainsKey("score_2p")) { _league.SetScore2P(int.Parse(res_data["score_2p"].ToString())); }

				//スコア表示解除
				{
					GameObject score_obj = _league.GetScoreObj();
					score_obj.SetActive(false);
				}

				//レンダラー破棄
				ssp_unit.Delete();
				ssp_unit2.Delete();
			}

			//選手交代データがいた場合は追加する
			if(_league.IsMemberChangeData())
			{
				_league.PushEvent(new EventNode_MemberChange(),0,_league.GetBallChara());
			}

			// A kickoff is queued while the turn count is below 14; from 14 on,
			// SetForceEndGoal(true) is set instead.
			if(_league.GetTurnCnt() < 14)
			{
				//キックオフイベントは演出に入れず先に入れる
				_league.PushEvent(new EventNode_KickOff(),0,kickoff_owner_chara);
			}
			else
			{
				//終了処理へ
				_league.SetForceEndGoal(true);
			}
		}
	}
}
