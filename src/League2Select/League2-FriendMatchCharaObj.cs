/*
 * List-row components for the friend match screens: one row per friend, one per registered user,
 * and one per match result. Each row receives its screen root and parent window through Init,
 * which must come before SetData. SetData fills labels and the captain icon under fixed child
 * paths and wires the buttons. The friend and registration rows show either the decision button or
 * a shortage button, depending on whether current action points cover the exhibition's cost. Their
 * decision button stores the chosen user on the root and then asks the parent window to advance.
 */
using System.Collections.Generic;
using UnityEngine;
namespace League2Select
{
    public class FriendMatchFriendOne : MonoBehaviour
    {
        private Main_League2Select _root = null;
        private League2UserInfoData _user_info_data = null;
        private SubWnd_FriendMatchFriend _parent_wnd = null;

        public FriendMatchFriendOne() { }

        public void Init(Main_League2Select a_root, SubWnd_FriendMatchFriend a_parent_wnd)
        {   
            _root = a_root;
            _parent_wnd = a_parent_wnd;
        }

        public void SetData(League2UserInfoData a_user_info_data)
        {
            _user_info_data = a_user_info_data;

            Common.SetFindTextVal2(gameObject, "flag_owner_level/_dytext_owner_lv", _user_info_data.GetOwnerLvStr());

            Common.SetFindTextVal2(gameObject, "owner_info/_dytext_owner_name", _user_info_data.GetOwnerName());
            Common.SetFindTextVal2(gameObject, "owner_info/_dytext_login_time", _user_info_data.GetOwnerLoginTimeStr());

            // Only the SpriteRenderer is null-checked. The Icon object itself is used directly, so
            // the row prefab must contain Chara_icon/Icon.
            GameObject icon_obj = Common.GetFindGameObj_formPath(gameObject, "Chara_icon/Icon");
            SpriteRenderer icon_obj_comp = icon_obj.GetComponent<SpriteRenderer>();
            if(null != icon_obj_comp)
            {
                string bank_path = Resource.GetPath(Resource.Type.CharaExtra, Resource.Kind.Icon, _user_info_data.GetCaptainCharaId(), _user_info_data.GetCaptainCharaPose(), _user_info_data.GetCaptainCharaCostume());
                // The sprite name is "icon_" followed by StdChara.CharaFormat of the captain's
                // pose and costume. It is looked up in the bank resolved from the captain's chara
                // id, pose and costume.
                string sprite_name = "icon_" + StdChara.CharaFormat(_user_info_data.GetCaptainCharaPose(), _user_info_data.GetCaptainCharaCostume());
                icon_obj_comp.sprite = SpriteManager.SetSprite(bank_path, sprite_name);
            }
            Exhibition2DataM ex_data_m = _parent_wnd.GetExhibitionData();
            GameObject button_action_btn = Common.GetFindGameObj_formPath(gameObject, "btn_partner_decision");
            GameObject lack_action_point_obj = Common.GetFindGameObj_formPath(gameObject, "btn_lack_actionP");
            int current_actionp_val = UserData.GetMotivationNow();
            // Cost check: with _use_act 5 and 3 current points, the decision button is hidden and
            // the shortage button shows the cost 5. At 5 or more points the decision button shows
            // it instead. Both show the same cost text.
            if(ex_data_m._use_act <= current_actionp_val)
            {
                button_action_btn.SetActive(true);
                Common.SetFindTextVal2(button_action_btn, "_dytext_actopnP", ex_data_m._use_act.ToString());
                lack_action_point_obj.SetActive(false);
            }
            else
            {
                button_action_btn.SetActive(false);
                Common.SetFindTextVal2(lack_action_point_obj, "_dytext_actopnP", ex_data_m._use_act.ToString());
                lack_action_point_obj.SetActive(true);
            }
            
            // The handler is attached even when the button is hidden. The lambda reads the
            // _user_info_data field at click time, so a later SetData on this row changes which
            // user gets selected.
            ButtonAction button_action = button_action_btn.GetComponent<ButtonAction>();
            button_action.SetActionFunction
            (
                () =>
                {
                    _root.SetSelectExhibitionUserData(_user_info_data);
                    _parent_wnd.MoveNextWnd(1);
                }
            );
        }
    }
    public class FriendMatchRegistOne : MonoBehaviour
    {
        private Main_League2Select _root = null;
        private League2UserInfoData _user_info_data = null;
        private SubWnd_FriendMatchRegist _parent_wnd = null;
        public FriendMatchRegistOne() { }

        public void Init(Main_League2Select a_root, SubWnd_FriendMatchRegist a_parent_wnd)
        {
            _root = a_root;
            _parent_wnd = a_parent_wnd;
        }

        public void SetData(League2UserInfoData a_user_info_data)
        {
            _user_info_data = a_user_info_data;

            Common.SetFindTextVal2(gameObject, "flag_owner_level/_dytext_owner_lv", _user_info_data.GetOwnerLvStr());

            Common.SetFindTextVal2(gameObject, "owner_info/_dytext_owner_name", _user_info_data.GetOwnerName());
            Common.SetFindTextVal2(gameObject, "owner_info/_dytext_login_time", _user_info_data.GetOwnerLoginTimeStr());

            GameObject icon_obj = Common.GetFindGameObj_formPath(gameObject, "Chara_icon/Icon");
            SpriteRenderer icon_obj_comp = icon_obj.GetComponent<SpriteRenderer>();
            if (null != icon_obj_comp)
            {
                string bank_path = Resource.GetPath(Resource.Type.CharaExtra, Resource.Kind.Icon, _user_info_data.GetCaptainCharaId(), _user_info_data.GetCaptainCharaPose(), _user_info_data.GetCaptainCharaCostume());
                string sprite_name = "icon_" + StdChara.CharaFormat(_user_info_data.GetCaptainCharaPose(), _user_info_data.GetCaptainCharaCostume());
                icon_obj_comp.sprite = SpriteManager.SetSprite(bank_path, sprite_name);
            }
            Exhibition2DataM ex_data_m = _parent_wnd.GetExhibitionData();
            GameObject button_action_btn = Common.GetFindGameObj_formPath(gameObject, "btn_partner_decision");
            GameObject lack_action_point_obj = Common.GetFindGameObj_formPath(gameObject, "btn_lack_actionP");
            // This button is found under btn_list_releace, apart from the decision and shortage
            // buttons.
            GameObject sended_waiting_obj = Common.GetFindGameObj_formPath(gameObject, "btn_list_releace/btn_exivision_notSubmit");
            int current_actionp_val = UserData.GetMotivationNow();
            if (ex_data_m._use_act <= current_actionp_val)
            {
                button_action_btn.SetActive(true);
                Common.SetFindTextVal2(button_action_btn, "_dytext_actopnP", ex_data_m._use_act.ToString());
                lack_action_point_obj.SetActive(false);
            }
            else
            {
                button_action_btn.SetActive(false);
                Common.SetFindTextVal2(lack_action_point_obj, "_dytext_actopnP", ex_data_m._use_act.ToString());
                lack_action_point_obj.SetActive(true);
            }

            ButtonAction button_action = button_action_btn.GetComponent<ButtonAction>();
            button_action.SetActionFunction
            (
                () =>
                {
                    _root.SetSelectExhibitionUserData(_user_info_data);
                    _parent_wnd.MoveNextWnd(1);
                }
            );

            // Set whatever the action points are; clicking calls the parent's OpenConfirm(1, …)
            // with this row's user.
            ButtonAction send_waiting_button_action = sended_waiting_obj.GetComponent<ButtonAction>();
            send_waiting_button_action.SetActionFunction
            (
                () => _parent_wnd.OpenConfirm(1, _user_info_data)
            );
        }
    }
    public class FriendMatchResultOne : MonoBehaviour
    { 
        private Main_League2Select _root = null;
        private SubWnd_FriendMatchResult _parent_wnd = null;
        private FriendMatchResultData _result_data = null;
        public FriendMatchResultOne() { }

        public void Init(Main_League2Select a_root, SubWnd_FriendMatchResult a_parent_wnd)
        {
            _root = a_root;
            _parent_wnd = a_parent_wnd;
        }

        public void SetData(FriendMatchResultData a_result_data, int a_my_index)
        {
            _result_data = a_result_data;

            // When a_my_index is 0 the row shows the target's profile; otherwise it shows the
            // user's.
            int id = _result_data.GetTargetId();
            if (a_my_index != 0) id = _result_data.GetUserId();

            // Used without a null check, so the root's cache must already hold this id.
            League2UserInfoData owner_user_data = _root.GetUserDataCache(id);

            Common.SetFindTextVal2(gameObject, "flag_owner_level/_dytext_owner_lv", owner_user_data.GetOwnerLvStr());
            Common.SetFindTextVal2(gameObject, "owner_info/_dytext_owner_name", owner_user_data.GetOwnerName());
            Common.SetFindTextVal2(gameObject, "owner_info/_dytext_team_name", owner_user_data.GetOwnerTeamName());

            // The score text is split on '-' and needs two parts: for "2-1", 2 goes to score_one
            // and 1 to score_partner.
            List<string> score_list = Common.SplitText(_result_data.GetScore(), "-");
            Common.SetFindTextVal2(gameObject, "owner_info/score_game/_dytext_score_one", score_list[0]);
            Common.SetFindTextVal2(gameObject, "owner_info/score_game/_dytext_score_partner", score_list[1]);

            List<string> pk_score_list = Common.SplitText(_result_data.GetPKScore(), "-");
            GameObject pk_score_obj = Common.GetFindGameObj_formPath(gameObject, "owner_info/score_PK");
            // The PK block is shown only when the two numbers differ; "0-0" or any other tie hides
            // it. Both parts must parse as integers.
            if (int.Parse(pk_score_list[0]) == int.Parse(pk_score_list[1]))
            {
                pk_score_obj.SetActive(false);
            }
            else
            {
                pk_score_obj.SetActive(true);
                Common.SetFindTextVal2(gameObject, "owner_info/score_PK/_dytext_score_one", pk_score_list[0]);
                Common.SetFindTextVal2(gameObject, "owner_info/score_PK/_dytext_score_partner", pk_score_list[1]);
            }

            GameObject win_obj = Common.GetFindGameObj_formPath(gameObject, "win_or_lose/win");
            GameObject lose_obj = Common.GetFindGameObj_formPath(gameObject, "win_or_lose/lose");
            // Shows win only when GetResult() equals a_my_index; any other value shows lose.
            if (_result_data.GetResult() == a_my_index)
            {
                win_obj.SetActive(true);
                lose_obj.SetActive(false);
            }
            else
            {
                win_obj.SetActive(false);
                lose_obj.SetActive(true);
            }
            
            GameObject icon_obj = Common.GetFindGameObj_formPath(gameObject, "Chara_icon/Icon");
            SpriteRenderer icon_obj_comp = icon_obj.GetComponent<SpriteRenderer>();
            if(null != icon_obj_comp)
            {
                string bank_path = Resource.GetPath(Resource.Type.CharaExtra, Resource.Kind.Icon, owner_user_data.GetCaptainCharaId(), owner_user_data.GetCaptainCharaPose(), owner_user_data.GetCaptainCharaCostume());
                string sprite_name = "icon_" + StdChara.CharaFormat(owner_user_data.GetCaptainCharaPose(), owner_user_data.GetCaptainCharaCostume());
                icon_obj_comp.sprite = SpriteManager.SetSprite(bank_path, sprite_name);
            }
        }
    }
}
