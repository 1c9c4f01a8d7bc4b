/*
 * Lists the active skills of the requested types as buttons and turns a tap into a command. A
 * non-pass skill resolves "skill_<id>" directly, while a pass skill opens CmdUIPanel_SkillPass to
 * pick a receiver and then resolves a per-receiver id. The opener calls SetStartParam_TypeFillter,
 * gives a pass list where pass skills are possible, and sets itself as previous panel so the back
 * button can return. The static AddSelectNodeSkill registers nodes beforehand, building ids the
 * same way. SkillNode fills one button's type icon, name, stamina cost and description.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LeagueGame2
{
    public class CmdUIPanel_Skill : CmdUIPanel
    {
        /// <summary>
        /// Skill types to list. It must be set before Start, because onStart filters the
        /// character's skills with it.
        /// </summary>
        private SkillDataActive.SKILL_TYPE[] _skill_type_ary;
        /// <summary>
        /// Receivers offered when a pass skill is chosen; the list is handed unchanged to the pass
        /// panel.
        /// </summary>
        private List<Chara> _pass_chara_list;



        public CmdUIPanel_Skill()
        {
        }


        public override void Startup(LeagueGame2 league, CmdUIMgr cmd_mgr)
        {
            base.Startup(league, cmd_mgr);


            var obj = _league.GetActionSelectUI();
            _main_obj = Common.GetFindGameObj_formPath(obj, "SkillSelect");
            _main_obj.SetActive(true);


            // @@@ いちおう戻るボタンも配置する
            var tmp_obj = Common.GetFindGameObj_formPath(_main_obj, "btn_back");
            var tmp_btn = LeagueUtil.CreateButtonAction(tmp_obj, "se_0001");
            // Returns to whichever panel the opener passed to SetPrevPanel.
            tmp_btn.SetActionFunction(delegate
            {
                // @@@ 前のパネルへ戻る
     
                MovePrevPanel();//戻るボタンを押したとき
            });


            
            tmp_obj.SetActive(true);
        }





        /// <summary>
        /// params lets a caller pass either a single type or an array.
        /// </summary>
        public void SetStartParam_TypeFillter(params SkillDataActive.SKILL_TYPE [] type_ary)
        {
            _skill_type_ary = type_ary;
        }

        public void SetStartParam_PassCharaList(List<Chara> pass_list)
        {
            _pass_chara_list = pass_list;
        }




        protected override void onStart()
        {
            SetEnable(true);


            //------
            var skill_pos_tbl = new Vector2[]
            {
                new Vector2(-3.473f, 0.614f),
                new Vector2(-3.473f, 0.614f - 1.184f),
                new Vector2(-3.473f, -1.754f),


                new Vector2( 3.473f, 1.610f), new Vector2(3.473f, 1.610f - 0.970f), new Vector2(3.473f, -0.32f),
            };
            //-------
            var base_main_obj = _league.GetActionSelectUI();
            // Looked up again from the action UI, using the same path as Startup.
            _main_obj = Common.GetFindGameObj_formPath(base_main_obj, "SkillSelect");

            var chara_ginfo_l_obj = Common.GetFindGameObj_formPath(_main_obj, "CenterPlayerInfo_left");
            if (chara_ginfo_l_obj != null)
            {
                chara_ginfo_l_obj.SetActive(false);
            }
            var chara_ginfo_r_obj = Common.GetFindGameObj_formPath(_main_obj, "CenterPlayerInfo_right");
            if (chara_ginfo_r_obj != null)
            {
                chara_ginfo_r_obj.SetActive(false);
            }


            // After both info boxes were hidden above, only the one on the half opposite the
            // attacking side is shown.
            string fld_path = "right";
            if (_league.IsAtkRight())
            {
                fld_path = "left";
            }
            var chara_ginfo_obj = Common.GetFindGameObj_formPath(_main_obj, "CenterPlayerInfo_" + fld_path);
            var chara_ginfo = Common.Add_OR_GetComponent<CharaGauge2>(chara_ginfo_obj);
            chara_ginfo.Startup(_target_chara);
            chara_ginfo_obj.SetActive(true);


            //--------
            var root_skill_icon_obj = Common.GetFindGameObj_formPath(_main_obj, "SkillButton");
            // The SkillButton template stays hidden, and visible buttons are clones under "work".
            // "work" is cleared first so buttons from an earlier opening disappear.
            root_skill_icon_obj.SetActive(false);
            var root_work_obj = Common.GetFindGameObj_formPath(_main_obj, "work");
            Common.DeleteChildAll(root_work_obj);

            var skill_list = _target_chara.GetSkillList_fromTypeAry(_skill_type_ary);
            int count = 0;
            foreach (var skill in skill_list)
            {
                // Shoot and direct-shoot skills are skipped out of range, matching
                // AddSelectNodeSkill, which registers no node for them there.
                if ((skill.IsSkill_Shoot() || skill.IsSkill_DirectShoot()) && !_target_chara.IsShootRange(false, 1.0f))
                    continue;
                
                var create_obj = GameObject.Instantiate(root_skill_icon_obj);
                create_obj.name = "SkillButton_" + count;
                var create_node = Common.Add_OR_GetComponent<SkillNode>(create_obj);
                create_node.Startup(_league, _cmd_mgr, _target_chara, skill);


                var tmp_btn = LeagueUtil.CreateButtonAction(create_obj, "se_0001");
                {
                    // The copy gives each button's delegate its own skill.
                    var tmp_skill = skill;
                    tmp_btn.SetActionFunction(delegate
                    {
                        if (tmp_skill.IsSkill_Pass())
                        {
                            tmp_StartSkillPassPanel(tmp_skill);
                        }
                        else
                        {
                            // Same "skill_<id>" format AddSelectNodeSkill registers; skill id 12
                            // gives "skill_12".
                            var node_id = "skill_" + tmp_skill._skill_id;
                            SetEnable(false);
                            _cmd_mgr.SetResultNode_forNodeId(node_id);
                        }
                    });
                }

                create_obj.transform.SetParent(root_work_obj.transform, false);
                create_obj.SetActive(true);

                // count rises only for shown skills, so buttons fill the table in order: (-3.473,
                // 0.614), then (-3.473, -0.57), then (-3.473, -1.754), then the right column at x
                // 3.473.
                create_obj.transform.localPosition = skill_pos_tbl[count];

                ++count;
                if (count >= skill_list.Count)
                    break;
            }
        }

        /// <summary>
        /// Choosing a receiver resolves the skill pass node. The pass panel's back button
        /// re-enables this panel through its callback, instead of going through MovePrevPanel.
        /// </summary>
        private void tmp_StartSkillPassPanel(SkillDataActive skill)
        {
            SetEnable(false);

            var pass_panel = _cmd_mgr.GetFindPanel_AndPreStart<CmdUIPanel_SkillPass>();
            pass_panel.SetStartParam_PassCharaList(_pass_chara_list);
            pass_panel.SetStartParam_SelectCallBack(delegate(Chara chara)
            {
                // 実際にパスを出す

                var node_id = tmp_CreateSkillPassNodeId(chara, skill);
                // The pass panel disables itself after this callback returns.
                _cmd_mgr.SetResultNode_forNodeId(node_id);
            });

            pass_panel.SetStartParam_BackBtnCallBack(delegate
            {
                SetEnable(true);
            });


            pass_panel.Start(_target_chara);
        }

        /// <summary>
        /// Skill id 12 with a receiver whose GetLgManId is 3 gives "skill_pass_12_3", or
        /// "skill_passandgo_12_3" for a PASS_AND_GO skill.
        /// </summary>
        private static string tmp_CreateSkillPassNodeId(Chara pass_chara, SkillDataActive skill)
        {
            string node_id;
            if (skill.IsSkillType(SkillDataActive.SKILL_TYPE.PASS_AND_GO))
            {
                node_id = string.Format("skill_passandgo_{0}_{1}", skill._skill_id, pass_chara.GetLgManId());
            }
            else
            {
                node_id = string.Format("skill_pass_{0}_{1}", skill._skill_id, pass_chara.GetLgManId());
            }

            return node_id;
        }


        //----
        // スキルノードひとくくり
        public static void AddSelectNodeSkill(CmdUIMgr cmd_mgr, Chara target_chara, List<Chara> pass_chara_list, SkillDataActive.SKILL_TYPE[] skill_type_ary, bool is_corner_kick = false)
        {
            // A pass skill gets one node per receiver, so an empty receiver list gives it none.
            // Shoot-type skills get a "skill_<id>" node only inside range, and every other skill
            // always gets one. All costs come from GetCalcUseSkillStamina.
            var skill_list = target_chara.GetSkillList_fromTypeAry(skill_type_ary);

            for (int i = 0; i < skill_list.Count; ++i )
            {
                var tmp_skill = skill_list[i];

                string node_id = string.Empty;

                if (tmp_skill.IsSkill_Pass())
                {
                    foreach (var pass_chara in pass_chara_list)
                    {
                        node_id = tmp_CreateSkillPassNodeId(pass_chara, tmp_skill);
                        cmd_mgr.AddSelectNode(new CmdNode_Skill_Pass(node_id, tmp_skill._skill_name, target_chara.GetCalcUseSkillStamina(tmp_skill), target_chara, tmp_skill, pass_chara, is_corner_kick));
                    }
                }
                else if(tmp_skill.IsSkill_Shoot() || tmp_skill.IsSkill_DirectShoot())
                {
                    //---@@@ DIRECT_SHOOTは必ずポストの内側になる仕様なので、SHOOTとDIRECT_SHOOT全部のスキルを表示したくない。
                    if (target_chara.IsShootRange(false, 1.0f) == true)
                    {
                        node_id = "skill_" + tmp_skill._skill_id;
                        cmd_mgr.AddSelectNode(new CmdNode_Skill(node_id, tmp_skill._skill_name, target_chara.GetCalcUseSkillStamina(tmp_skill), target_chara, tmp_skill));
                    }
                }
                else
                {
                    node_id = "skill_" + tmp_skill._skill_id;
                    cmd_mgr.AddSelectNode(new CmdNode_Skill(node_id, tmp_skill._skill_name, target_chara.GetCalcUseSkillStamina(tmp_skill), target_chara, tmp_skill));
                }
            }
        }



        public class SkillNode : MonoBehaviour
        {
            public SkillNode()
            {

            }

            public void Startup(LeagueGame2 league, CmdUIMgr cmd_mgr, Chara use_chara, SkillDataActive skill)
            {
                var skill_type_tbl = new Dictionary<SkillDataActive.SKILL_TYPE, string>
                {
                    { SkillDataActive.SKILL_TYPE.SHOOT               , "701" },
	                { SkillDataActive.SKILL_TYPE.DIRECT_SHOOT        , "704" },
	                { SkillDataActive.SKILL_TYPE.PASS                , "707" },
	                { SkillDataActive.SKILL_TYPE.DRIBBLE             , "708" },
	                { SkillDataActive.SKILL_TYPE.KEEPER_CATCH        , "709" },
	                { SkillDataActive.SKILL_TYPE.PASS_CUT            , "710" },
	                { SkillDataActive.SKILL_TYPE.TACKLE              , "711" },
	                { SkillDataActive.SKILL_TYPE.SLIDING             , "712" },
	                { SkillDataActive.SKILL_TYPE.KEEPER_PUNCHING     , "715" },
                    { SkillDataActive.SKILL_TYPE.PASS_AND_GO         , "717" },
                };

                //---
                var type_obj = Common.GetFindGameObj_formPath(gameObject, "SkillType");
                Common.SetActive_OneChild(type_obj, false);

                // Only the child named by the table for this skill's type is shown. A type not in
                // the table makes the Dictionary indexer throw KeyNotFoundException.
                var type_img_obj = Common.GetFindGameObj_formPath(type_obj, skill_type_tbl[(SkillDataActive.SKILL_TYPE)skill.GetSkillType()]);
                type_img_obj.SetActive(true);

                // This is the same cost calculation used when registering nodes, so the displayed
                // number matches the node's cost.
                int use_stamina = use_chara.GetCalcUseSkillStamina(skill);

                Common.SetFindTextVal(gameObject, "_dytext_skillName", skill.GetSkillName());

                Common.SetFindTextVal(gameObject, "_dytext_stamina", "" + use_stamina);

                Common.SetFindTextVal(gameObject, "_dytext_explain", "" + skill.GetSkillText(), 15);
            }
        }
    }
}
