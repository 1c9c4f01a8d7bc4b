/*
 * Shows the field map for choosing a pass receiver. Every player and enemy is cloned from a face
 * template onto the map, and only characters in the pass list get a pass mark, an enabled collider
 * and a tap button. A tap resolves the pass command by node id through CmdUIMgr. When a select
 * callback has been set, as the skill panel does, the chosen character goes to that callback
 * instead. The static AddSelectNodePassChara registers the matching nodes beforehand, and both
 * sides build ids with tmp_CreatePassNodeId so they agree. CmdUIPanel_SkillPass and
 * CmdUIPanel_PassAndGo reuse all of this as separate panel types.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace LeagueGame2
{
	public class CmdUIPanel_SkillPass : CmdUIPanel_Pass
	{
        public CmdUIPanel_SkillPass()
        {
        }
    }

    
	public class CmdUIPanel_PassAndGo : CmdUIPanel_Pass
	{
        public CmdUIPanel_PassAndGo()
        {
        }
    }


    public class CmdUIPanel_Pass : CmdUIPanel
    {
        /// <summary>
        /// When set, a tapped receiver is handed here instead of resolving a command node.
        /// </summary>
        private Action<Chara> _select_act;
        private bool _is_back_btn = true;
        /// <summary>
        /// Run by the back button before the panel disables itself.
        /// </summary>
        private Action _back_act;
        /// <summary>
        /// Makes the tap buttons use "passandgo_" node ids instead of "pass_".
        /// </summary>
        private bool _is_advance_lock = false;

        private List<Chara> _pass_chara_list;




        public CmdUIPanel_Pass()
        {
        }

        /// <summary>
        /// Resets per-use options to their defaults. _back_act and _pass_chara_list are not reset,
        /// so they keep whatever the last caller set, and setters must run after this reset to take
        /// effect.
        /// </summary>
        protected override void onPreStart()
        {
            _select_act = null;
            _is_back_btn = true;
            _is_advance_lock = false;
        }

        public void SetStartParam_SelectCallBack(Action<Chara> act)
        {
            _select_act = act;
        }

        public void SetStartParam_SetBackBtn(bool is_back_btn)
        {
            _is_back_btn = is_back_btn;
        }

        public void SetStartParam_BackBtnCallBack(Action action)
        {
            _back_act = action;
        }

        public void SetStartParam_PassCharaList(List<Chara> pass_chara_list)
        {
            _pass_chara_list = pass_chara_list;
        }

        public void SetStartParam_IsAdvanceLock(bool enable)
        {
            _is_advance_lock = enable;
        }


        public override void Startup(LeagueGame2 league, CmdUIMgr cmd_mgr)
        {
            base.Startup(league, cmd_mgr);


            var obj = _league.GetActionSelectUI();
            _main_obj = Common.GetFindGameObj_formPath(obj, "FieldPlayers");
            _main_obj.SetActive(true);
        }

        protected override void onStart()
        {
            // Clones from an earlier opening are deleted first, so each character appears on the
            // map only once.
            var root_work_obj = Common.GetFindGameObj_formPath(_main_obj, "MapBase/players/work");
            Common.DeleteChildAll(root_work_obj);


            // Both teams are checked against the same pass list, so only listed characters become
            // tappable.
            var player_chara_obj_list = tmp_StartMapChara(_league.GetPlayerAry(), _pass_chara_list);
            var enemy_chara_obj_list = tmp_StartMapChara(_league.GetEnemyAry(), _pass_chara_list);

            MapCharaNode target_chara_node = null;
            // Each non-holder player pushes overlapping teammates away. The ball holder is handled
            // after the loop, so its neighbours are moved clear of it last. Enemy icons are never
            // moved.
            for (int i = 0; i < player_chara_obj_list.Count; i++)
            {
                var node = player_chara_obj_list[i].GetComponent<MapCharaNode>();
                var chara = node.GetTargetChara();
                if (chara.IsBall())
                {
                    target_chara_node = node;
                }
                else
                {
                    tmp_UpdatePosBounding(node, player_chara_obj_list);
                }
            }

            if (target_chara_node != null)
            {
                tmp_UpdatePosBounding(target_chara_node, player_chara_obj_list);
            }


            var tmp_obj = Common.GetFindGameObj_formPath(_main_obj, "btn_back");
            var tmp_btn = LeagueUtil.CreateButtonAction(tmp_obj, "se_0001");
            // The back callback runs before the panel disables itself; the skill panel uses it to
            // re-enable itself.
            tmp_btn.SetActionFunction(delegate
            {
                if (_back_act != null)
                {
                    _back_act();
                }

                SetEnable(false);
            });


            if (_is_back_btn)
            {
                tmp_obj.SetActive(true);
            }
            else
            {
                tmp_obj.SetActive(false);
            }


            SetEnable(true);
        }


        /// <summary>
        /// For every other player icon except the ball holder, this calls GetCalcHitCicleRebellion
        /// with radius 0.3 on both sides, around target1's position. The returned 2D position is
        /// written back with the icon's original z. target1 itself is never moved.
        /// </summary>
        private void tmp_UpdatePosBounding(MapCharaNode target1, List<GameObject> player_obj_list)
        {
            for (int i = 0; i < player_obj_list.Count; i++)
            {
                var chara = player_obj_list[i].GetComponent<MapCharaNode>();
                if (chara.GetTargetChara().IsBall())
                {
                    continue;
                }

                if (target1 == chara)
                {
                    continue;
                }

                Vector2 anchor_pos = target1.gameObject.transform.localPosition;
                Vector2 target_pos = chara.gameObject.transform.localPosition;
                target_pos = Common.GetCalcHitCicleRebellion(target_pos, 0.3f, anchor_pos, 0.3f);

                var tmp_vec3 = new Vector3();
                tmp_vec3.Set(target_pos.x, target_pos.y, chara.gameObject.transform.localPosition.z);
                chara.gameObject.transform.localPosition = tmp_vec3;
            }
        }

        /// <summary>
        /// Instantiates one map icon per character and returns the icons in array order. chara_ary
        /// must not be empty, because the first character's goal direction picks the left or right
        /// face template for the whole array. pass_chara_list must not be null.
        /// </summary>
        private List<GameObject> tmp_StartMapChara(Chara[] chara_ary, List<Chara> pass_chara_list)
        {
            var ret_obj_list = new List<GameObject>();
            string map_face_path = "right";
            if (chara_ary[0].GetGoalDir_X(1.0f) > 0.0f)
            {
                map_face_path = "left";
            }
            var face_obj = Common.GetFindGameObj_formPath(_main_obj, "MapBase/players/FieldPlayerFace_" + map_face_path);
            var root_work_obj = Common.GetFindGameObj_formPath(_main_obj, "MapBase/players/work");



            foreach (var chara in chara_ary)
            {
                var tmp_obj = GameObject.Instantiate(face_obj);
                tmp_obj.SetActive(true);


                if (chara.IsEnemy())
                {
                    // スタミナ表示を非表示にする
                    Common.GetFindGameObj_formPath(tmp_obj, "StaminaGage").SetActive(false);
                }
                else
                {
                    // Only own-team icons get their order offset raised by 100.
                    Common.SetOffsetOrder_All(tmp_obj, 100);
                }


                var node = Common.Add_OR_GetComponent<CmdUIPanel_Pass.MapCharaNode>(tmp_obj);
                node.Startup(_league, _cmd_mgr, chara);


                GameObject pass_mark_obj = Common.GetFindGameObj_formPath(tmp_obj, "PassMark");
                GameObject if_ball_obj = Common.GetFindGameObj_formPath(tmp_obj, "_if_ball");
                GameObject if_enemy_obj = Common.GetFindGameObj_formPath(tmp_obj, "_if_enemy");


                var is_pass = false;
                const int GET_IDX_ERROR = -1;
                // Tests membership by reference; FindIndex returns -1 when the character is not a
                // receiver.
                var bef_idx = pass_chara_list.FindIndex(t_tmp_chara => t_tmp_chara == chara);
                if (bef_idx != GET_IDX_ERROR)
                {
                    is_pass = true;
                }

                pass_mark_obj.SetActive(is_pass);

                if_ball_obj.SetActive(chara.IsBall());
                if_enemy_obj.SetActive(chara.IsEnemy());

                if (is_pass)
                {
                    var btn_act = LeagueUtil.CreateButtonAction(tmp_obj, "se_0001");
                    tmp_SetupBtn(chara, btn_act);

                    {
                        // Receivers need the collider enabled so their tap button can be hit.
                        // Everyone else has it disabled below, so taps on them do nothing.
                        var col = tmp_obj.GetComponent<Collider2D>();
                        if (col != null)
                        {
                            col.enabled = true;
                        }
                    }


                    // Receivers are shifted by -2 on z relative to the other icons.
                    var adj_loc_pos = new Vector3(0.0f, 0.0f, -2.0f);
                    tmp_obj.transform.localPosition += adj_loc_pos;
                }
                else
                {
                    var col = tmp_obj.GetComponent<Collider2D>();
                    if (col != null)
                    {
                        col.enabled = false;
                    }
                }


                tmp_obj.transform.SetParent(root_work_obj.transform, false);

                ret_obj_list.Add(tmp_obj);
            }

            return ret_obj_list;
        }


        #region 静的メソッド
        
        /// <summary>
        /// Adds one pass command node per receiver, with its id from tmp_CreatePassNodeId, so the
        /// node exists before the player taps. is_action_move is set when the receiver is at least
        /// 200 units away, compared as squared values. A receiver 120 by 160 away gives 40000
        /// against 40000, so it is set. A corner kick always sets it.
        /// </summary>
        public static void AddSelectNodePassChara(CmdUIMgr cmd_mgr, Chara target_chara, List<Chara> pass_chara_list,
                                                    bool is_advance_lock, int use_stamina, bool is_corner_kick = false)
        {
            for (int i = 0; i < pass_chara_list.Count; ++i)
            {
                var chara = pass_chara_list[i];
                var node_id = tmp_CreatePassNodeId(chara, is_advance_lock);


                var is_action_move = false;

                float dis_sqr = Common.GetCalcPointLengthSqr(target_chara._pos, chara._pos);
                if (dis_sqr >= Common.GetSqr(200.0f))
                {
                    is_action_move = true;
                }

                if (is_corner_kick)
                {
                    is_action_move = true;
                }

                cmd_mgr.AddSelectNode(new CmdNode_Pass(node_id, chara.GetName(), use_stamina, chara, is_action_move, is_advance_lock, is_corner_kick));
            }
        }

        /// <summary>
        /// A receiver whose GetLgManId is 7 gives "pass_7", or "passandgo_7" with the advance lock.
        /// These ids must match those registered in AddSelectNodePassChara.
        /// </summary>
        public static string tmp_CreatePassNodeId(Chara pass_chara, bool is_advance_lock)
        {
            string node_id;
            if (is_advance_lock)
            {
                node_id = "passandgo_" + pass_chara.GetLgManId();
            }
            else
            {
                node_id = "pass_" + pass_chara.GetLgManId();
            }

            return node_id;
        }

        #endregion
        




        private void tmp_SetupBtn(Chara chara, ButtonAction btn_act)
        {
            // The id is built once, with the advance lock as it stands at start, and captured by
            // the delegate.
            string node_id = tmp_CreatePassNodeId(chara, _is_advance_lock);
            btn_act.SetActionFunction(delegate
            {
                Common.Log2("pass:" + chara.GetName(), 1);

                // _select_actがnullじゃなかったら、ボールマークを押した時になにかやるよ
                if (_select_act != null)
                {
                    _select_act(chara);
                }
                else
                {
                    _cmd_mgr.SetResultNode_forNodeId(node_id);
                }
                // Runs after either path, so a select callback does not need to disable the panel
                // itself.
                SetEnable(false);
            });
        }

        /// <summary>
        /// Per-icon component that remembers which character the icon shows and sets its face,
        /// stamina gauge and map position.
        /// </summary>
        public class MapCharaNode : MonoBehaviour
        {
            private Chara _target_chara;


            public MapCharaNode()
            {

            }


            public void Startup(LeagueGame2 league, CmdUIMgr cmd_mgr, Chara chara)
            {
                _target_chara = chara;

                {
                    var icon_obj = Common.GetFindGameObj_formPath(gameObject, "PlayerFace/Player_00");
                    var sp_rend = Common.Add_OR_GetComponent<SpriteRenderer>(icon_obj);
                    sp_rend.sprite = chara.GetIconSprite();
                }

                {
                    var g_obj = Common.GetFindGameObj_formPath(gameObject, "StaminaGage/gage");
                    var g_bar = Common.Add_OR_GetComponent<SpriteUtil.BarSpriteRenderer>(g_obj);
                    g_bar.MaxVal = chara.GetStaminaMax();
                    g_bar.Val = chara.GetStamina();
                    g_bar.UpdateSprite();
                }

                {
                    var gage_pinch_obj = Common.GetFindGameObj_formPath(gameObject, "StaminaGage/gage_pinch");
                    // The pinch marker is optional in the template. When present, it is shown only
                    // while IsStaminaPinch is true.
                    if (gage_pinch_obj != null)
                    {
                        if (_target_chara.IsStaminaPinch())
                        {
                            gage_pinch_obj.SetActive(true);
                        }
                        else
                        {
                            gage_pinch_obj.SetActive(false);
                        }
                    }
                }

                {
                    var pos = chara._pos;
                    const float px_ratio_x = 0.010533334f;
                    const float px_ratio_y = -0.007308823f;

                    float add_z = 0.0f;
                    if (!chara.IsEnemy())
                    {
                        add_z = -0.1f;  // アイコンを自チームを上書きしてしまう対応
                    }
                    // Scales the field position into map units, and the negative y ratio flips the
                    // vertical axis: pos (300, 200) lands at about (3.16, -1.46).
                    gameObject.transform.localPosition = new Vector3(pos.x * px_ratio_x, pos.y * px_ratio_y, add_z);
                }
            }

            public Chara GetTargetChara()
            {
                return _target_chara;
            }
        }
    }
}
