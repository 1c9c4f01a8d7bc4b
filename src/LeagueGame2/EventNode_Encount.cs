/*
 * Runs a forward encounter between the event owner, as offence, and the listed defenders, then
 * hands off to a follow-up event chosen from the owner's command. OnPlayEncountDemo shows the
 * meeting, and ExeUserInput plays an input demo when global auto-select is off before stepping
 * through tmp_ExeUserInput. That coroutine collects the owner's command first and then each
 * defender's command in list order, all through the one shared command UI manager. OnExeEvent then
 * charges stamina for all of these commands and queues a pass start or dribble battle event, so
 * input must finish before the event executes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2
{
	public class EventNode_Encount : EventNode
	{
		public EventNode_Encount()
		{
		}

		override public void onStartup()
		{
		}

		override public void OnPlayEncountDemo()
		{
            Chara offence = GetEventOwnerChara();
            List<Chara> defence_list = GetEventParamCharaList();


            // The demo name uses the defender count capped at 3; for example, 5 defenders select
            // "offence_3" and 2 select "offence_2".
            int demo_name_chara_num = defence_list.Count;
            if(demo_name_chara_num > 3){ demo_name_chara_num = 3; }
            LeagueDemoPlayer demo = CreateAddDemo("offence_" + demo_name_chara_num,
                                                _league.IsDemoRev(offence));

            demo.SetDemo_1P(new Chara[]{offence});
            //defence は list で受け取る
            demo.SetDemo_2P(defence_list.ToArray());
            demo.SetGaugeChara_1P(offence, STATUS_INDEX.NONE, STATUS_INDEX.NONE);
            // Only the first defender gets the 2P gauge and the fate slot, so the list must hold
            // at least one character.
            demo.SetGaugeChara_2P(defence_list[0], STATUS_INDEX.NONE, STATUS_INDEX.NONE);
            demo.SetFateChara(new Chara[]{offence, defence_list[0]});
        }

        override public bool IsUserInputCustomOverRide()
        {
            return true;
        }
        /// <summary>
        /// Each panel round follows the same order: Reset, start the panel, auto-select if allowed,
        /// poll IsEnd once per frame, store the result node, then Clear before the next panel.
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

            // Auto-select is decided per character here, unlike the global check in ExeUserInput.
            if(_league.IsInputAutoSelect(owner_chara) == true)
            {
                cmd_panel_mgr.ExeAutoSelect(owner_chara, true);
            }

            while(cmd_panel_mgr.IsEnd() == false)
            {
                yield return null;
            }

            // The result node is read before Clear, since Clear resets the manager for the next
            // panel.
            owner_chara.SetCmdNode(cmd_panel_mgr.GetResultNode());
            cmd_panel_mgr.Clear();


            for(int i = 0; i < chara2_list.Count; ++i)
            {
                Chara chara2 = chara2_list[i];

                cmd_panel_mgr.Reset();

                // Starts the defence panel for list index i, which matches chara2 because both
                // read the same parameter list.
                tmp_StartupUserInput_Defence(i);

                if(_league.IsInputAutoSelect(chara2) == true)
                {
                    cmd_panel_mgr.ExeAutoSelect(chara2, true);
                }


                while(cmd_panel_mgr.IsEnd() == false)
                {
                    yield return null;
                }

                chara2.SetCmdNode(cmd_panel_mgr.GetResultNode());
                cmd_panel_mgr.Clear();
            }
    }

        override public IEnumerator ExeUserInput()
        {
            Chara owner_chara = GetEventOwnerChara();
            List<Chara> chara2_list = GetEventParamCharaList();

            CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();

            // Without the character argument this is a global check; when it is true, no input
            // demo plays, but commands are still collected below.
            if(_league.IsInputAutoSelect() == false)
            {
                string input_demo_name;
                if(owner_chara.IsEnemy() == true)
                {
                    // The count here is not capped; for example, 4 defenders give
                    // "input_encount_defence_4".
                    input_demo_name = string.Format("input_encount_defence_" + chara2_list.Count);

                    // With an enemy owner, the defenders take the 1P side and the direction is
                    // flipped.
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


            // Steps the helper coroutine by hand and yields one frame per inner step, so the
            // caller waits until all commands are collected.
            IEnumerator tmp_func = tmp_ExeUserInput();
            while(tmp_func.MoveNext()){    yield return null;  }
        }

        /// <summary>
        /// Starts the defence panel for one defender, passing it the offence character and the
        /// whole defender list.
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

            // Stamina is charged for the owner and every defender before any follow-up event is
            // queued.
            chara1.SetUseStamina_fromCmdNode(chara1_node);

            for(int i = 0; i < chara2_list.Count; ++i)
            {
                CmdNode node = chara2_list[i].GetCmdNode();
                chara2_list[i].SetUseStamina_fromCmdNode(node);
            }



            // Skill pass is checked before skill dribble, then plain dribble or can't-move, then
            // plain pass; any other command queues nothing.
            if(chara1_node.IsSkill() == true && chara1_node.IsCmdType(CMD_TYPE.PASS) == true)
            {
                CmdNode_Skill_Pass pass_node = (chara1_node as CmdNode_Skill_Pass);

                Chara pass_chara = pass_node.GetTargetPassChara();

                if(pass_chara != null)
                {
                    // For a skill pass the pass-and-go flag comes from the command type, and the
                    // challenge pass flag is false.
                    _league.PushEvent(new EventNode_PassStart(pass_chara, chara1_node.IsCmdType(CMD_TYPE.PASS_AND_GO), false), 0,
                                                chara1, chara2_list.ToArray());
                }

            }
            else if(chara1_node.IsSkill() == true && chara1_node.IsCmdType(CMD_TYPE.DRIBBLE) == true)
            {
                _league.PushEvent(new EventNode_DlibbleBtl(), 0,
                                            chara1, chara2_list.ToArray());
            }
            else if(chara1_node.IsCmdTypeOR(new CMD_TYPE[]{CMD_TYPE.DRIBBLE, CMD_TYPE.CANT_MOVE}) == true)
            {
                // A can't-move owner is also sent into a dribble battle, with the same defenders.
                _league.PushEvent(new EventNode_DlibbleBtl(), 0,
                                            chara1, chara2_list.ToArray());
            }
            else if(chara1_node.IsCmdType(CMD_TYPE.PASS) == true)
            {
                CmdNode_Pass pass_node = (chara1_node as CmdNode_Pass);

                Chara pass_chara = pass_node.GetTargetPassChara();
                bool pass_and_go = false;
                if(chara1_node.IsCmdType(CMD_TYPE.PASS_AND_GO) == true)
                {
                    pass_and_go = true;
                }

                // A pass with no target character queues no event.
                if(pass_chara != null)
                {
                    _league.PushEvent(new EventNode_PassStart(pass_chara, pass_and_go, false), 0,    //チャレンジパスは false を渡す
                                                chara1, chara2_list.ToArray());
                }

            }



        }
    }
}
