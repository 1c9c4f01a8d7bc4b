/*
 * Runs an older back-side encounter in which every command is auto-selected and only the first
 * defender takes part in the battle. OnPlayEncountDemo shows a "defence_1" demo of the owner
 * against the first defender. ExeUserInput auto-selects the owner's command and stores it without
 * waiting; each defender's panel is also auto-selected, but then polled until it ends. OnExeEvent
 * queues EventNode_DlibbleBtlBackOld whatever the commands are.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2
{
	public class EventNode_EncountBackOld : EventNode
	{
        string _offence_user_input_id;

        public EventNode_EncountBackOld()
		{
		}

		override public void OnPlayEncountDemo()
		{
            Chara offence = GetEventOwnerChara();
            Chara defence = GetEventParamChara(0);

            LeagueDemoPlayer demo = CreateAddDemo("defence_1", _league.IsDemoRev(offence));
            demo.SetDemo_1P(new Chara[]{offence});
            demo.SetDemo_2P(new Chara[]{defence});
            demo.SetGaugeChara_1P(offence, STATUS_INDEX.NONE, STATUS_INDEX.NONE);
            demo.SetGaugeChara_2P(defence, STATUS_INDEX.NONE, STATUS_INDEX.NONE);
            demo.SetFateChara(new Chara[]{offence, defence});
        }

        override public void OnPlayResultDemo()
		{
		}

        override public bool IsUserInputCustomOverRide()
        {
            return true;
        }

        public override IEnumerator ExeUserInput()
        {
            Chara owner_chara = GetEventOwnerChara();
            List<Chara> chara2_list = GetEventParamCharaList();

            CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();

            cmd_panel_mgr.Reset();

            CmdUIPanel_Offence panel = cmd_panel_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Offence>();
            panel.SetStartParam_DefenceCharaList(chara2_list);
            panel.Start(owner_chara);

            // The owner's result node is read right after auto-select, with no wait on IsEnd.
            cmd_panel_mgr.ExeAutoSelect(owner_chara, false);

            // Stamina is charged as the command is stored, with true for the offence side and
            // false for defenders below.
            owner_chara.SetCmdNode_UseStamina(cmd_panel_mgr.GetResultNode(), true);
            cmd_panel_mgr.Clear();


            for(int i = 0; i < chara2_list.Count; ++i)
            {
                Chara chara2 = chara2_list[i];

                cmd_panel_mgr.Reset();

                tmp_StartupUserInput_Defence(i);


                while(cmd_panel_mgr.IsEnd() == false)
                {
                    // Logs the end state on each frame while waiting for the defence panel.
                    Common.Log2("or_encout_back_ExeUserInput:" + cmd_panel_mgr.IsEnd());
                    yield return null;
                }

                chara2.SetCmdNode_UseStamina(cmd_panel_mgr.GetResultNode(), false);
                cmd_panel_mgr.Clear();
            }

            // One extra frame is yielded after all commands are stored.
            yield return null;
		}

        private void tmp_StartupUserInput_Defence(int index)
        {
            Chara offence_chara = GetEventOwnerChara();
            Chara defence_chara = GetEventParamChara(index);

            CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();
            CmdUIPanel_Defence panel = cmd_panel_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Defence>();
            panel.SetStartParam_OffenceChara(offence_chara);
            panel.SetStartParam_DefenceCharaList(GetEventParamCharaList());
            panel.Start(defence_chara);

            // The defender's command is auto-selected right after the panel starts, so the wait
            // loop in ExeUserInput only runs until the panel reports its end.
            cmd_panel_mgr.ExeAutoSelect(defence_chara, false);
        }

        public override void OnExeEvent()
        {
            Chara chara1 = GetEventOwnerChara();
            List<Chara> chara2_list = GetEventParamCharaList();


            // Only the first defender is passed on, so the dribble battle loop runs for one
            // defender.
            _league.PushEvent(new EventNode_DlibbleBtlBackOld(), 0,
                                        chara1, new Chara[]{chara2_list[0]});

        }
    }
}
