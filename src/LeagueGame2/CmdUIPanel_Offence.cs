/*
 * Builds the offence command menu for the ball holder. It shows the holder's gauge and one gauge
 * per defender. For skill, dribble, pass and pass-and-go it registers the matching command nodes
 * with CmdUIMgr and shows a button only when the holder's stamina covers the cost. The dribble
 * button resolves its command directly through SetResultNode_forNodeId, while the pass,
 * pass-and-go and skill buttons open a follow-up panel that resolves it. When neither dribble nor
 * pass is affordable, a "do nothing" button is offered instead so a command can still be chosen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LeagueGame2
{
	public class CmdUIPanel_Offence : CmdUIPanel
	{
        /// <summary>
        /// Defenders whose gauges fill EnemyInfo1, EnemyInfo2 and so on. It must be set through
        /// SetStartParam_DefenceCharaList before the panel starts, since onStart iterates it.
        /// </summary>
        List<Chara> _defence_chara_list;
        List<Chara> _pass_chara_list;


        public CmdUIPanel_Offence()
        {
        }

        public void SetStartParam_DefenceCharaList(List<Chara> defence_chara_list)
        {
            _defence_chara_list = defence_chara_list;
        }


        /// <summary>
        /// Picks the UI half opposite the attacking side: when the attacker is on the right the
        /// menu lives under "left/Offence", otherwise under "right/Offence".
        /// </summary>
        public override void Startup(LeagueGame2 league, CmdUIMgr cmd_mgr)
        {
            base.Startup(league, cmd_mgr);


            var obj = _league.GetActionSelectUI();
            string tmp_path = "right";
            if (_league.IsAtkRight())
            {
                tmp_path = "left";
            }
            _main_obj = Common.GetFindGameObj_formPath(obj, tmp_path + "/Offence");
        }

        protected override void onStart()
        {

            GameObject tmp_obj;
            ButtonAction tmp_btn;

            bool is_can_move = false;

            int total_stamina = _target_chara.GetStamina();

            // Costs come from the holder's own calculation, so the same base value can give
            // different costs per character; each is compared with total_stamina below.
            int use_stamina_dribble = _target_chara.GetCalcUseStamina(30);
            int use_stamina_pass = _target_chara.GetCalcUseStamina(40);
            int use_stamina_pass_and_go = _target_chara.GetCalcUseStamina(60);



            _main_obj.SetActive(true);

            Common.SetActive_OneChild(_main_obj, false);

            var ctrl_chara_ginfo_obj = Common.GetFindGameObj_formPath(_main_obj, "UserPlayerInfo 2");
            var ctrl_chara_ginfo = Common.Add_OR_GetComponent<CharaGauge2>(ctrl_chara_ginfo_obj);
            ctrl_chara_ginfo.Startup(_target_chara);
            ctrl_chara_ginfo_obj.SetActive(true);


            {
                // Starts at 1 because the gauge objects are numbered from EnemyInfo1; three
                // defenders fill EnemyInfo1 to EnemyInfo3.
                int change_list_cntr = 1;
                foreach (var chara in _defence_chara_list)
                {
                    var defence_chara_ginfo_obj = Common.GetFindGameObj_formPath(_main_obj, "EnemyInfo" + change_list_cntr);
                    var defence_chara_ginfo = Common.Add_OR_GetComponent<CharaGauge2>(defence_chara_ginfo_obj);
                    defence_chara_ginfo.Startup(chara);
                    defence_chara_ginfo_obj.SetActive(true);
                    ++change_list_cntr;
                }
            }


            // Teammates who can receive a pass. The list is handed to the pass, pass-and-go and
            // skill panels, and an empty list rules out pass-and-go below.
            _pass_chara_list = _target_chara.GetPassList();//攻撃側(味方)

            //-------
            var skill_type_ary = new SkillDataActive.SKILL_TYPE[]
            {
                SkillDataActive.SKILL_TYPE.DRIBBLE,
                SkillDataActive.SKILL_TYPE.PASS,
                SkillDataActive.SKILL_TYPE.PASS_AND_GO,
            };
            tmp_obj = Common.GetFindGameObj_formPath(_main_obj, "ActionButton_sp");
            tmp_btn = LeagueUtil.CreateButtonAction(tmp_obj, "se_0001");
            bool enable2 = _target_chara.IsUseSkill_Ok(skill_type_ary);
            if (enable2)
            {
                // Nodes for every eligible skill are registered up front, so the ids later
                // resolved on the skill panel are already known to CmdUIMgr.
                CmdUIPanel_Skill.AddSelectNodeSkill(_cmd_mgr, _target_chara, _target_chara.GetPassList(), skill_type_ary);
                tmp_btn.SetActionFunction(delegate
                {
                    // This panel disables itself and becomes the skill panel's previous panel, so
                    // the skill panel's back button can return here.
                    SetEnable(false);
                    var panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Skill>();
                    panel.SetPrevPanel(this);
                    panel.SetStartParam_TypeFillter(skill_type_ary);
                    panel.SetStartParam_PassCharaList(_pass_chara_list);
                    panel.Start(_target_chara);
                });
                tmp_obj.SetActive(true);
            }
            else
            {
                tmp_obj.SetActive(false);
            }
            //-------------





            bool is_use_pass = false;
            // Pass-and-go needs a plain pass to be possible, so this requires both a receiver and
            // enough stamina for a pass.
            if (_pass_chara_list.Count > 0 && total_stamina >= use_stamina_pass)
            {
                is_use_pass = true;
            }




            tmp_obj = Common.GetFindGameObj_formPath(_main_obj, "ActionButton_dribble");
            tmp_btn = LeagueUtil.CreateButtonAction(tmp_obj, "se_0001");
            CmdUIUtil.SetBtnStamina(tmp_obj, use_stamina_dribble);
            if (total_stamina >= use_stamina_dribble)
            {
                // The node id "dribble_btl" must match the id resolved by the button below.
                _cmd_mgr.AddSelectNode(new CmdNode_Dribble("dribble_btl", "ドリブル突破", use_stamina_dribble));
                tmp_btn.SetActionFunction(delegate
                {
                    _cmd_mgr.SetResultNode_forNodeId("dribble_btl");
                    SetEnable(false);
                });
                is_can_move = true;
                tmp_obj.SetActive(true);
            }
            else
            {
                tmp_obj.SetActive(false);
            }



            tmp_obj = Common.GetFindGameObj_formPath(_main_obj, "ActionButton_pass");
            tmp_btn = LeagueUtil.CreateButtonAction(tmp_obj, "se_0001");
            CmdUIUtil.SetBtnStamina(tmp_obj, use_stamina_pass);
            if (total_stamina >= use_stamina_pass)
            {
                // false selects "pass_" node ids, matching what the pass panel builds while its
                // advance lock stays off. With an empty receiver list no node is added, but the
                // button still shows.
                CmdUIPanel_Pass.AddSelectNodePassChara(_cmd_mgr, _target_chara, _pass_chara_list,
                    false, use_stamina_pass);
                tmp_btn.SetActionFunction(delegate
                {
                    var pass_panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Pass>();
                    pass_panel.SetStartParam_PassCharaList(_pass_chara_list);
                    pass_panel.Start(_target_chara);
                });
                is_can_move = true;
                tmp_obj.SetActive(true);
            }
            else
            {
                tmp_obj.SetActive(false);
            }



            tmp_obj = Common.GetFindGameObj_formPath(_main_obj, "ActionButton_pass_and_go");
            CmdUIUtil.SetBtnStamina(tmp_obj, use_stamina_pass_and_go);
            tmp_btn = LeagueUtil.CreateButtonAction(tmp_obj, "se_0001");
            // is_use_pass already requires the pass cost, so whenever this branch is taken the
            // pass branch above has set is_can_move. That is why this branch does not touch it.
            if (is_use_pass && total_stamina >= use_stamina_pass_and_go)
            {
                // true gives "passandgo_" ids; the panel below is started with the advance lock
                // on, so the ids it resolves match these.
                CmdUIPanel_Pass.AddSelectNodePassChara(_cmd_mgr, _target_chara, _pass_chara_list,
                    true, use_stamina_pass_and_go);
                tmp_btn.SetActionFunction(delegate
                {
                    var pass_panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_PassAndGo>();
                    pass_panel.SetStartParam_PassCharaList(_pass_chara_list);
                    pass_panel.SetStartParam_IsAdvanceLock(true);
                    pass_panel.Start(_target_chara);
                });
                tmp_obj.SetActive(true);
            }
            else
            {
                tmp_obj.SetActive(false);
            }




            // Reached only when both dribble and pass are unaffordable. It registers a node with
            // cost -1 and shows a zero-stamina button.
            if(!is_can_move)
            {
                tmp_obj = Common.GetFindGameObj_formPath(_main_obj, "ActionButton_nothing_dribble");
                tmp_btn = LeagueUtil.CreateButtonAction(tmp_obj, "se_0001");
                tmp_obj.SetActive(true);
                _cmd_mgr.AddSelectNode(new CmdNode_CantMove("cant_move", "何もしない", -1));
                CmdUIUtil.SetBtnStamina(tmp_obj, 0, true);
                tmp_btn.SetActionFunction(delegate
                {
                    _cmd_mgr.SetResultNode_forNodeId("cant_move");
                });

                _main_obj.SetActive(true);
            }
        }
    }
}
