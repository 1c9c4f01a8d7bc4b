/*
 * Handles a normal turn input. StartupUserInput opens the normal command panel and either
 * auto-selects or plays an input demo; OnExeEvent charges the chosen command to the owner with
 * stamina and turns it into a dribble target or a queued pass or shoot event. The two tutorial
 * subclasses replace ExeUserInput with scripted steps that point at buttons of the panel stored in
 * _panel, then wait for the command panel to finish.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace LeagueGame2
{
	public class EventNode_Input_tutorial : EventNode_Input 
	{
		public EventNode_Input_tutorial() : base()
		{
		}

		/// <summary>
		/// Plays three tutorial steps in order, the third pointing at the center dribble button of
		/// _panel, then waits until the panel manager reports the end. _panel must already be set
		/// by StartupUserInput.
		/// </summary>
		public override IEnumerator ExeUserInput()
		{
			CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();

			yield return _league.StartCoroutine(_league.StartTutorialObj_AndWait("t05-3"));
			yield return _league.StartCoroutine(_league.StartTutorialObj_AndWait("t05-4"));

			ButtonAction btn_act = _panel.GetFindButtonAction("ActionButton_dribble_center");
			yield return _league.StartCoroutine(_league.StartTutorialObj_AndWait("t05-5",btn_act));

			while(cmd_panel_mgr.IsEnd() == false)
			{
				yield return null;
			}

			yield return null;
		}
	}

	public class EventNode_Input_tutorial2 : EventNode_Input 	
	{
		/// <summary>
		/// Set by StartTutorial; until then ExeUserInput only waits one frame at a time.
		/// </summary>
		bool _is_start_tutorial=false;

		public EventNode_Input_tutorial2() : base()
		{
		}

		public void StartTutorial()
		{
			_is_start_tutorial = true;
		}

		public override IEnumerator ExeUserInput()
		{
			//開始フラグが立つまで待機
			while(_is_start_tutorial == false)
			{
				yield return null;
			}

			CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();
	
			//スペシャルボタンを説明
			ButtonAction btn_act = _panel.GetFindButtonAction("ActionButton_sp");
			yield return _league.StartCoroutine(_league.StartTutorialObj_AndWait("t05-13",btn_act));

			// The skill button is looked up in whichever panel is active after step t05-13.
			CmdUIPanel skill_panel = cmd_panel_mgr.GetActivePanel();
			btn_act = skill_panel.GetFindButtonAction("/work/SkillButton_0");
			yield return _league.StartCoroutine(_league.StartTutorialObj_AndWait("t05-14",btn_act));

			while(cmd_panel_mgr.IsEnd() == false)
			{
				yield return null;
			}

			yield return null;
		}
	}

	public class EventNode_Input : EventNode
	{
		/// <summary>
		/// Set by StartupUserInput and read by the tutorial subclasses to find buttons.
		/// </summary>
		protected CmdUIPanel _panel=null;

		public EventNode_Input() : base()
		{
		}

		public override void StartupUserInput()
		{
			Chara own_chara = GetEventOwnerChara();
			CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();

			_panel = cmd_panel_mgr.StartCmdPanel<CmdUIPanel_Normal>(own_chara);

			if(_league.IsInputAutoSelect(own_chara))
			{
				cmd_panel_mgr.ExeAutoSelect(own_chara);
			}
			else
			{
				// Keepers get their own input demo with the inverted IsDemoRev orientation.
				if(own_chara.IsKeeper())
				{
					_league.PlayInputDemo("input_keeper_pass",!_league.IsDemoRev(own_chara),new Chara[]{own_chara},null);
				}
				else
				{
					_league.PlayInputDemo("input_normal",_league.IsDemoRev(own_chara),new Chara[]{own_chara},null);
				}
			}
		}

		public override void OnExeEvent()
		{
			Chara own_chara = GetEventOwnerChara();
			CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();
			CmdNode result_node = cmd_panel_mgr.GetResultNode();
			own_chara.SetCmdNode_UseStamina(result_node);

			string result_node_id = result_node.GetId();
			if(result_node_id == "dribble_center")
			{
				CharaAI ai = own_chara.GetCharaAI();
				ai.SetDribbleTargetPos(own_chara.GetGoalPos());
			}
			else
			if(result_node_id == "dribble_up")
			{
				CharaAI ai = own_chara.GetCharaAI();
				// Dribble up and down take the first or second entry of SIDE_POS1 when the goal
				// direction x is positive, and of SIDE_POS2 otherwise.
				if(own_chara.GetGoalDir_X(1.0f) > 0.0f)
				{
					ai.SetDribbleTargetPos(Def.SIDE_POS1[0]);
				}
				else
				{
					ai.SetDribbleTargetPos(Def.SIDE_POS2[0]);
				}
			}
			else
			if(result_node_id == "dribble_down")
			{
				CharaAI ai = own_chara.GetCharaAI();
				if(own_chara.GetGoalDir_X(1.0f) > 0.0f)
				{
					ai.SetDribbleTargetPos(Def.SIDE_POS1[1]);
				}
				else
				{
					ai.SetDribbleTargetPos(Def.SIDE_POS2[1]);
				}
			}
			else
			{
				// Order matters: the CANT_MOVE checks run first, so an immobile command whose id
				// contains "pass" or "shoot" still queues its event while an immobile dribble does
				// nothing; skill passes are checked before plain passes.
				if(result_node.IsCmdType(CMD_TYPE.CANT_MOVE) && result_node_id.Contains("dribble"))
				{
				}
				else
				if(result_node.IsCmdType(CMD_TYPE.CANT_MOVE) && result_node_id.Contains("pass"))
				{
					// Immobile pass ids have the form "cant_move_pass_" followed by the target's
					// league man id; the event is skipped if no character matches.
					string target_chara_id = result_node_id.Replace("cant_move_pass_",string.Empty);
					Chara chara = _league.GetFindChara_formLgManId(int.Parse(target_chara_id));
					if(chara != null)
					{
						_league.PushEvent(new EventNode_PassStart(chara),0,own_chara);
					}
				}
				else
				if(result_node.IsCmdType(CMD_TYPE.CANT_MOVE) && result_node_id.Contains("shoot"))
				{
					_league.PushEvent(new EventNode_Shoot(),0,own_chara);
				}
				else
				if(result_node.IsCmdType(CMD_TYPE.SHOOT))
				{
					_league.PushEvent(new EventNode_Shoot(),0,own_chara);
				}
				else
				if(result_node.IsSkill() && result_node.IsCmdType(CMD_TYPE.PASS))
				{
					CmdNode_Skill_Pass skill_pass_node = result_node as CmdNode_Skill_Pass;
					Chara chara = skill_pass_node.GetTargetPassChara();
					if(chara != null)
					{
						_league.PushEvent(new EventNode_PassStart(chara,result_node.IsCmdType(CMD_TYPE.PASS_AND_GO)),0,own_chara);
					}
				}
				else
				if(result_node.IsCmdType(CMD_TYPE.PASS))
				{
					CmdNode_Pass pass_node = result_node as CmdNode_Pass;
					Chara chara = pass_node.GetTargetPassChara();

					// The pass-and-go flag comes from the command type and is passed on to the
					// pass-start event.
					bool is_pass_and_go = false;
					if(result_node.IsCmdType(CMD_TYPE.PASS_AND_GO))
					{
						is_pass_and_go=true;
					}
					if(chara != null)
					{
						_league.PushEvent(new EventNode_PassStart(chara,is_pass_and_go),0,own_chara);
					}
				}
			}
		}
	}
}
