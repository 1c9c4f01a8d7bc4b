/*
 * Builds the menu for a character who has just received the ball, offering dribble, DIRECT_SHOOT
 * skills and a direct shot. Each choice registers its command node with CmdUIMgr and shows a
 * button that resolves that node by id. The skill button is the exception: it opens the skill
 * panel instead. One of two dribble buttons is shown: the real one when stamina allows, otherwise
 * a "nothing" one with cost -1. The shot row appears only inside shooting range, and it likewise
 * switches to a "nothing" button when stamina is short.
 */
using UnityEngine;

namespace LeagueGame2
{
	public class CmdUIPanel_ShootSelect : CmdUIPanel
	{
        public CmdUIPanel_ShootSelect()
        {
        }

        /// <summary>
        /// Uses the half of the UI opposite the attacking side, under "PassedAction".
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
            _main_obj = Common.GetFindGameObj_formPath(obj, tmp_path + "/PassedAction");
        }

        protected override void onStart()
        {
            GameObject btn_obj;
            ButtonAction btn_convert;


            int total_stamina = _target_chara.GetStamina();
            // Costs come from the character's own calculation and are compared with total_stamina
            // below.
            int use_stamina_shoot = _target_chara.GetCalcUseStamina(60);
            int use_stamina_dribble = _target_chara.GetCalcUseStamina(15);




            _main_obj.SetActive(true);

            Common.SetActive_OneChild(_main_obj, false);

            var ctrl_chara_ginfo_obj = Common.GetFindGameObj_formPath(_main_obj, "UserPlayerInfo 2");
            var ctrl_chara_ginfo = Common.Add_OR_GetComponent<CharaGauge2>(ctrl_chara_ginfo_obj);
            ctrl_chara_ginfo.Startup(_target_chara);
            ctrl_chara_ginfo_obj.SetActive(true);

            //---
            if (total_stamina >= use_stamina_dribble)
            {
                btn_obj = Common.GetFindGameObj_formPath(_main_obj, "ActionButton_dribble");
                btn_convert = Common.Add_OR_GetComponent<ButtonAction>(btn_obj);


                // Dribble here registers a CmdNode_Trap under "shoot_select_none", the same id the
                // button resolves.
                _cmd_mgr.AddSelectNode(new CmdNode_Trap("shoot_select_none", "ドリブル", use_stamina_dribble));

                CmdUIUtil.SetBtnStamina(btn_obj, use_stamina_dribble);

                btn_convert.SetActionFunction(
                    delegate
                    {
                        _cmd_mgr.SetResultNode_forNodeId("shoot_select_none");
                        SetEnable(false);
                    });
            }
            else
            {
                //  スタミナ不足
                btn_obj = Common.GetFindGameObj_formPath(_main_obj, "ActionButton_nothing_dribble");
                btn_convert = Common.Add_OR_GetComponent<ButtonAction>(btn_obj);


                // Cost -1, with the stamina display set to 0, makes this the fallback node when
                // dribble is unaffordable.
                _cmd_mgr.AddSelectNode(new CmdNode_CantMove("cant_move_shoot_select_none", "ドリブル", -1));

                CmdUIUtil.SetBtnStamina(btn_obj, 0, true);

                btn_convert.SetActionFunction(
                    delegate
                    {
                        _cmd_mgr.SetResultNode_forNodeId("cant_move_shoot_select_none");
                        SetEnable(false);
                    });
            }

            // Shows whichever dribble button the branch above picked.
            btn_obj.SetActive(true);

            //---
            btn_obj = Common.GetFindGameObj_formPath(_main_obj, "ActionButton_sp");
            btn_convert = LeagueUtil.CreateButtonAction(btn_obj, "se_0001");
            var skill_type_ary = new SkillDataActive.SKILL_TYPE[]
            {
                SkillDataActive.SKILL_TYPE.DIRECT_SHOOT   
            };
            bool enable2 = _target_chara.IsUseSkill_Ok(skill_type_ary);
            if (enable2)
            {
                // Registers all matching skill nodes first, and the skill panel later resolves one
                // of their ids. Shoot-type skills get nodes only inside shooting range.
                CmdUIPanel_Skill.AddSelectNodeSkill(_cmd_mgr, _target_chara, _target_chara.GetPassList(), skill_type_ary);
                btn_convert.SetActionFunction(delegate
                {
                    SetEnable(false);
                    var panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_Skill>();
                    // Lets the skill panel's back button return to this panel.
                    panel.SetPrevPanel(this);
                    panel.SetStartParam_TypeFillter(skill_type_ary);
                    panel.Start(_target_chara);


                });
                btn_obj.SetActive(true);
            }
            else
            {
                btn_obj.SetActive(false);
            }

            //---
            if (_target_chara.IsShootRange(false, 1.0f) == true)
            {
                if (total_stamina >= use_stamina_shoot)
                {
                    btn_obj = Common.GetFindGameObj_formPath(_main_obj, "ActionButton_shoot");
                    btn_convert = LeagueUtil.CreateButtonAction(btn_obj, "se_0001");
                    CmdUIUtil.SetBtnStamina(btn_obj, use_stamina_shoot);
                    _cmd_mgr.AddSelectNode(new CmdNode_Shoot("direct_shoot", "Dシュート", use_stamina_shoot, true));

                    btn_convert.SetActionFunction(
                        delegate
                        {
                            _cmd_mgr.SetResultNode_forNodeId("direct_shoot");
                            SetEnable(false);
                        });

                    btn_obj.SetActive(true);
                }
                else
                {
                    btn_obj = Common.GetFindGameObj_formPath(_main_obj, "ActionButton_nothing_shoot");
                    btn_convert = LeagueUtil.CreateButtonAction(btn_obj, "se_0001");
                    btn_obj.SetActive(true);
                    CmdUIUtil.SetBtnStamina(btn_obj, 0, true);
                    // Inside range but short on stamina, the shot row offers a "do nothing" node
                    // with cost -1 instead.
                    _cmd_mgr.AddSelectNode(new CmdNode_CantMoveShoot("cant_move_direct_shoot", "何もしない", -1, true));

                    btn_convert.SetActionFunction(
                        delegate
                        {
                            _cmd_mgr.SetResultNode_forNodeId("cant_move_direct_shoot");
                            SetEnable(false);
                        });
                }
            }
            else
            {
                // Out of range, both shot buttons are hidden and no shot node is registered.
                btn_obj = Common.GetFindGameObj_formPath(_main_obj, "ActionButton_shoot");
                btn_obj.SetActive(false);
                btn_obj = Common.GetFindGameObj_formPath(_main_obj, "ActionButton_nothing_shoot");
                btn_obj.SetActive(false);
            }
        }
    }
}
