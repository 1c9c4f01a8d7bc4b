/*
 * Runs the back-side encounter in the same way as the forward one, but with "back_encount_" demos
 * and dribble battles of the back variant. OnPlayEncountDemo shows the meeting, and ExeUserInput
 * plays an input demo when global auto-select is off, then steps through tmp_ExeUserInput. That
 * coroutine collects the owner's command and then each defender's command in list order through
 * the shared command UI manager. OnExeEvent charges stamina for all commands and queues either a
 * pass start or an EventNode_DlibbleBtlBack by the owner's command.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2
{
	public class EventNode_EncountBack : EventNode
	{
		public EventNode_EncountBack()
		{
		}

		override public void onStartup()
		{
		}

		override public void OnPlayEncountDemo()
		{
            Chara offence = GetEventOwnerChara();
            List<Chara> defence_list = GetEventParamCharaList();


            // The defender count is capped at 3 for the demo name; for example, 4 defenders select
            // "back_encount_3".
            int demo_name_chara_num = defence_list.Count;
            if(demo_name_chara_num > 3){ demo_name_chara_num = 3; }
            LeagueDemoPlayer demo = CreateAddDemo("back_encount_" + demo_name_chara_num,
                                                _league.IsDemoRev(offence));

            demo.SetDemo_1P(new Chara[]{offence});
            //defence は list で受け取る
            demo.SetDemo_2P(defence_list.ToArray());
            demo.SetGaugeChara_1P(offence, STATUS_INDEX.NONE, STATUS_INDEX.NONE);
            // Only the first defender is used for the 2P gauge and the fate pair, so the list must
            // not be empty.
            demo.SetGaugeChara_2P(defence_list[0], STATUS_INDEX.NONE, STATUS_INDEX.NONE);
            demo.SetFateChara(new Chara[]{offence, defence_list[0]});
        }

        override public bool IsUserInputCustomOverRide()
        {
            return true;
        }
        /// <summary>
        /// Panels run one after another, owner first and then defenders, each waiting on IsEnd and
        /// storing its result before Clear frees the manager for the next panel.
        /// </summary>
        private IEnumerator tmp_ExeUserInput()
        {
            Chara owner_chara = GetEventOwnerChara();
            List<Chara> chara2_list = GetEventParamCharaList();

            CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();

            cmd_panel_mgr.Reset();

            CmdUIPanel_Offence panel = cmd_panel_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Offence>();
            panel.SetStartParam_DefenceCharaList(chara2_list);
            panel.Start(owner_chara);

            // Auto-select per character fills the panel's choice, but the loop below still waits
            // for IsEnd.
            if(_league.IsInputAutoSelect(owner_chara) == true)
            {
                cmd_panel_mgr.ExeAutoSelect(owner_chara, true);
            }

            while(cmd_panel_mgr.IsEnd() == false)
            {
                yield return null;
            }

            owner_chara.SetCmdNode(cmd_panel_mgr.GetResultNode());
            cmd_panel_mgr.Clear();


            for(int i = 0; i < chara2_list.Count; ++i)
            {
                Chara chara2 = chara2_list[i];

                cmd_panel_mgr.Reset();

                tmp_StartupUserInput_Defence(i);

                if(_league.IsInputAutoSelect(chara2) == true)
                {
                    cmd_panel_mgr.ExeAutoSelect(chara2, true);
                }


                while(cmd_panel_mgr.IsEnd() == false)
                {
                    yield return null;
                }

                // Each defender keeps its own result node, read before Clear.
                chara2.SetCmdNode(cmd_panel_mgr.GetResultNode());
                cmd_panel_mgr.Clear();
            }
    }

        override public IEnumerator ExeUserInput()
        {
            Chara owner_chara = GetEventOwnerChara();
            List<Chara> chara2_list = GetEventParamCharaList();


            CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();


            // The input demo is skipped under global auto-select, but command collection below
            // still runs.
            if(_league.IsInputAutoSelect() == false)
            {
                string input_demo_name;
                if(owner_chara.IsEnemy() == true)
                {
                    // The name carries the full defender count, not the capped count used by the
                    // encounter demo.
                    input_demo_name = string.Format("input_encount_defence_" + chara2_list.Count);

                    _league.PlayInputDemo(input_demo_name,
                                        !_league.IsDemoRev(owner_chara),
                                        chara2_list.ToArray(),
                                        new Chara[]{owner_chara});
                }
                else
                {
                    input_demo_name = string.Format("input_encount_" + chara2_list.Count);

                    _league.PlayInputDemo(input_demo_name,
                                        _league.IsDemoRev(owner_chara),
                                        new Chara[]{owner_chara},
                               chara2_list.ToArray());
                }
            }


            // Drives the helper by hand, yielding one frame per step until it finishes.
            IEnumerator tmp_func = tmp_ExeUserInput();
            while(tmp_func.MoveNext()){    yield return null;  }
        }

        /// <summary>
        /// Starts the defence panel for defender index, with the offence character and the full
        /// defender list as start parameters.
        /// </summary>
        protected void tmp_StartupUserInput_Defence(int index)
        {
            Chara offence_chara = GetEventOwnerChara();
            Chara defence_chara = GetEventParamChara(index);

            CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();
            CmdUIPanel_Defence panel = cmd_panel_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Defence>();
            panel.SetStartParam_OffenceChara(offence_chara);
            panel.SetStartParam_DefenceCharaList(GetEventParamCharaList());
            panel.Start(defence_chara);
        }

        override public void OnPlayResultDemo()
		{
		}

        override public void OnExeEvent()
        {
            Chara chara1 = GetEventOwnerChara();
            List<Chara> chara2_list = GetEventParamCharaList();

            CmdNode chara1_node = chara1.GetCmdNode();

            // Stamina for the owner and every defender is charged before the follow-up event is
            // chosen.
            chara1.SetUseStamina_fromCmdNode(chara1_node);

            for(int i = 0; i < chara2_list.Count; ++i)
            {
                CmdNode node = chara2_list[i].GetCmdNode();
                chara2_list[i].SetUseStamina_fromCmdNode(node);
            }



            // Checks run in order: skill pass, skill dribble, plain dribble or can't-move, plain
            // pass; other commands queue nothing.
            if(chara1_node.IsSkill() == true && chara1_node.IsCmdType(CMD_TYPE.PASS) == true)
            {
                CmdNode_Skill_Pass pass_node = (chara1_node as CmdNode_Skill_Pass);

                Chara pass_chara = pass_node.GetTargetPassChara();

                if(pass_chara != null)
                {
                    // Back-side passes always pass false for both pass-and-go and challenge pass.
                    _league.PushEvent(new EventNode_PassStart(pass_chara, false, false), 0,
                                                chara1, chara2_list.ToArray());
                }

            }
            else if(chara1_node.IsSkill() == true && chara1_node.IsCmdType(CMD_TYPE.DRIBBLE) == true)
            {
                    _league.PushEvent(new EventNode_DlibbleBtlBack(), 0,
                                                chara1, chara2_list.ToArray());
            }
            else if(chara1_node.IsCmdTypeOR(new CMD_TYPE[]{CMD_TYPE.DRIBBLE, CMD_TYPE.CANT_MOVE}) == true)
            {
                // Can't-move is handled like a dribble and leads to a back dribble battle.
                _league.PushEvent(new EventNode_DlibbleBtlBack(), 0,
                                            chara1, chara2_list.ToArray());
            }
            else if(chara1_node.IsCmdType(CMD_TYPE.PASS) == true)
            {
                CmdNode_Pass pass_node = (chara1_node as CmdNode_Pass);

                Chara pass_chara = pass_node.GetTargetPassChara();

                // The plain pass branch queues the pass start with the target read from the pass
                // node.
                _league.PushEvent(new EventNode_PassStart(pass_chara, false, false), 0,
                                            chara1, chara2_list.ToArray());
            }



        }
    }
}
