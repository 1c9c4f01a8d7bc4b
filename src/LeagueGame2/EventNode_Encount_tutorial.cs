/*
 * Replaces the encounter input for the tutorial: when global auto-select is off, it plays the
 * input demo, starts the offence panel and runs the tutorial object "t05-6" on the dribble button.
 * It then waits for the offence panel to end and stores the owner's command. Defender commands are
 * auto-selected and stored without waiting. When global auto-select is on, no commands are
 * collected here and only one frame is yielded. The demo and battle steps are inherited from
 * EventNode_Encount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2
{
	public class EventNode_Encount_tutorial : EventNode_Encount
	{
        public EventNode_Encount_tutorial()
        {
        }

        override public IEnumerator ExeUserInput()
        {
            Chara owner_chara = GetEventOwnerChara();
            List<Chara> chara2_list = GetEventParamCharaList();

            CmdUIMgr cmd_panel_mgr = _league.GetCmdUIMgr();

            if(_league.IsInputAutoSelect() == false)
            {
                string input_demo_name;
                if(owner_chara.IsEnemy() == true)
                {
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

                cmd_panel_mgr.Reset();

                CmdUIPanel_Offence offence_panel = cmd_panel_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Offence>();
                offence_panel.SetStartParam_DefenceCharaList(chara2_list);
                offence_panel.Start(owner_chara);

                if(_league.IsInputAutoSelect() == true)
                {
                    cmd_panel_mgr.ExeAutoSelect(owner_chara, true);
                }

                var btn_act = offence_panel.GetFindButtonAction("ActionButton_dribble");
                // The tutorial object is run to completion as a coroutine before the panel is
                // polled for its end.
                yield return _league.StartCoroutine(_league.StartTutorialObj_AndWait("t05-6", btn_act));

                // Polls once per frame until the player's choice closes the offence panel.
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

                    // Each defender's command comes from auto-select and is read at once, with no
                    // wait on IsEnd.
                    cmd_panel_mgr.ExeAutoSelect(chara2, true);

                    chara2.SetCmdNode(cmd_panel_mgr.GetResultNode());
                    cmd_panel_mgr.Clear();
                }
            }

            // A final frame is yielded on both paths, so the caller always waits at least one
            // frame.
            yield return null;
        }
    }
}
