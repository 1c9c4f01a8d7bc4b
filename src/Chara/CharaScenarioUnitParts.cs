/*
 * Drives one row of a character's scenario list: it shows the scenario title and a favor
 * requirement, picks the middle or tail frame, and wires a play button that loads the scenario.
 * Both Init overloads store the scenario id, look up the scenario info to get the character id,
 * and then call UpdateData. UpdateData recomputes the NEW mark, the skill-unlock icon, the favor
 * text and the lock state from the game manager's current data. It can be called again later to
 * refresh the row, but it depends on _adv_id and _need_favor having been set by Init first.
 */
using UnityEngine;

namespace Chara
{
    public class CharaScenarioUnitParts : MonoBehaviour
    {
        //-------------------------------------------------------------
        #region [SerializeField]

        //中パーツ(通常)
        [SerializeField]
        private GameObject _obj_middle;
        //最下パーツ(シナリオ終わり)
        [SerializeField]
        private GameObject _obj_tail;

        //シナリオ名称
        [SerializeField]
        private TextUnit _text_scenario_name;
        //必要好感度
        [SerializeField]
        private TextUnit _text_need_favor;

        //再生ボタン
        [SerializeField]
        private ButtonAction _button_play;
        //NEWマーク
        [SerializeField]
        private GameObject _obj_new;

        //Lockマーク
        [SerializeField]
        private GameObject _obj_lock;

        //スキル解放アイコン
        [SerializeField]
        private GameObject _obj_skill_up;

        #endregion //[SerializeField]
        //-------------------------------------------------------------

        private string _adv_id;
        /// <summary>
        /// The favor threshold shown on the row; -1 marks a row built from preset text by the
        /// second Init, and UpdateData then leaves that text untouched.
        /// </summary>
        private int _need_favor;
        private int _chara_id;

        //-------------------------------------------------------------

        #region [public]

        //	初期化(初回)
        public void Init(StdChara.AppearanceData.AppearanceStageData a_stage_data, bool a_tail = false, int a_index = 0)
        {
            _adv_id = a_stage_data._adv_id;
            _need_favor = a_stage_data._favor;

            Adv.StdAdv.ScenarioInfo adv_info = GameLib.GameMgr.GetInstance().GetScenarioInfo(_adv_id);
            // Kept so the play button can find the character whose unread-scenario count it
            // lowers.
            _chara_id = adv_info._chara_id;

            // Exactly one of the two frames is visible; a_tail selects the bottom frame instead of
            // the middle one.
            _obj_middle.SetActive(!a_tail);
            _obj_tail.SetActive(a_tail);

            _text_scenario_name.SetText(adv_info._title, 0, false);
            // For a favor of 30 this gives "好感度 30Pt"; UpdateData rewrites the same text and may
            // append "+？".
            _text_need_favor.SetText("好感度 " + _need_favor + "Pt", 0, false);

            // The closure reads _adv_id and _chara_id when it is clicked, not when it is built, so
            // a later Init on the same row changes which scenario it plays.
            _button_play.SetActionFunction(() =>
            {
                Adv.StdAdv.ScenarioUserInfo user_info = GameLib.GameMgr.GetInstance().GetScenarioUserInfoData(_adv_id);
                // Only a scenario whose read flag is 0 lowers the character's count, so replaying
                // an already read scenario leaves the count unchanged.
                if (user_info._read_flg == 0)
                {
                    //シナリオ未読なので未読数ー１
                    StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(_chara_id);
                    if (chara_data != null)
                    {
                        chara_data._new_scenario_num--;
                        GameLib.GameMgr.GetInstance().UpdateCharaData(chara_data);
                    }
                }

                // Records SCENARIO as the selected chara menu before LoadLevel is called; the
                // "chara" string and both float values are passed to LoadLevel as they are.
                StdChara._select_menu = CharaMenu.MENU.SCENARIO;
                Adv.StdAdv.LoadLevel(_adv_id, "chara", 0.2f, -0.2f);
            });

            UpdateData();
        }

        //	初期化(初回)
        public void Init(string a_adv_id, string a_need_text, bool a_tail = false, int a_index = 0)
        {
            _adv_id = a_adv_id;
            // -1 stops UpdateData from overwriting a_need_text with a favor value.
            _need_favor = -1;

            Adv.StdAdv.ScenarioInfo adv_info = GameLib.GameMgr.GetInstance().GetScenarioInfo(_adv_id);
            _chara_id = adv_info._chara_id;

            _obj_middle.SetActive(!a_tail);
            _obj_tail.SetActive(a_tail);

            _text_scenario_name.SetText(adv_info._title, 0, false);
            // The caller's text is shown as given, with no "Pt" formatting added.
            _text_need_favor.SetText(a_need_text, 0, false);

            _button_play.SetActionFunction(() =>
            {
                Adv.StdAdv.ScenarioUserInfo user_info = GameLib.GameMgr.GetInstance().GetScenarioUserInfoData(_adv_id);
                if (user_info._read_flg == 0)
                {
                    StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(_chara_id);
                    if (chara_data != null)
                    {
                        chara_data._new_scenario_num--;
                        GameLib.GameMgr.GetInstance().UpdateCharaData(chara_data);
                    }
                }

                StdChara._select_menu = CharaMenu.MENU.SCENARIO;
                Adv.StdAdv.LoadLevel(_adv_id, "chara", 0.2f, -0.2f);
            });

            UpdateData();
        }

        //	更新
        public void UpdateData()
        {
            Adv.StdAdv.ScenarioInfo adv_info = GameLib.GameMgr.GetInstance().GetScenarioInfo(_adv_id);
            Adv.StdAdv.ScenarioUserInfo user_info = GameLib.GameMgr.GetInstance().GetScenarioUserInfoData(_adv_id);
            // A scenario with no user record is treated as not new.
            if (user_info == null)
            {
                _obj_new.SetActive(false);
            }
            else
            {
                _obj_new.SetActive(user_info._read_flg == 0);
            }

            // The icon is cleared first and turned on only by one of the two branches below.
            _obj_skill_up.SetActive(false);
            if (adv_info != null && adv_info._skill_up_flg == 1)
            {
                // A fixed reward skill (not -1) shows the icon while the scenario is unread or has
                // no record. Otherwise the icon shows when the best-ending scenario is set and has
                // no user record yet. For example, _skill_up_flg 1, _reward_skill -1 and an
                // unplayed best scenario turn the icon on.
                if (adv_info._reward_skill != -1)
                {
                    //固定でスキル解放
                    if (user_info == null || user_info._read_flg == 0)
                    {
                        _obj_skill_up.SetActive(true);
                    }
                }
                else
                {
                    //終了時ベスト分器が空かチェック
                    if (adv_info._best_adv_id != "-1")
                    {
                        Adv.StdAdv.ScenarioUserInfo s_user_info = GameLib.GameMgr.GetInstance().GetScenarioUserInfoData(adv_info._best_adv_id);
                        if (s_user_info == null)
                        {
                            _obj_skill_up.SetActive(true);
                        }
                    }
                }
            }

            // Only favor-based rows rewrite the text. "+？" is appended when a premise scenario is
            // set (not empty and not "-1") and is unread or has no record.
            if (_need_favor != -1)
            {
                _text_need_favor.SetText("好感度 " + _need_favor + "Pt", 0, false);

                //前提シナリオがありかつ未読なら+?で表示
                if (adv_info != null && !string.IsNullOrEmpty(adv_info._premise_adv_id) && adv_info._premise_adv_id != "-1")
                {
                    Adv.StdAdv.ScenarioUserInfo p_user_info = GameLib.GameMgr.GetInstance().GetScenarioUserInfoData(adv_info._premise_adv_id);
                    if (p_user_info == null || p_user_info._read_flg == 0)
                    {
                        _text_need_favor.SetText("好感度 " + _need_favor + "Pt +？", 0, false);
                    }
                }
            }

            // lock_flg true means playable: the button is enabled and the lock mark hidden. No
            // user record leaves the row locked. With a record, the row stays open when there is
            // no premise. A premise that is unrecorded or unread locks it.
            bool lock_flg = true;
            if (user_info == null)
            { 
                lock_flg = false;
            }
            else
            {
                // This lookup runs before the premise id is checked, but its result is used only
                // when the id names a real scenario.
                Adv.StdAdv.ScenarioUserInfo p_user_info = GameLib.GameMgr.GetInstance().GetScenarioUserInfoData(adv_info._premise_adv_id);
                if (string.IsNullOrEmpty(adv_info._premise_adv_id) || adv_info._premise_adv_id == "-1")
                {
                    lock_flg = true;
                }
                else if (p_user_info == null)
                {
                    lock_flg = false;
                }
                else if (p_user_info._read_flg == 0)
                {
                    lock_flg = false;
                }

                if (lock_flg)
                {
                    // A pose and costume of both 0 skip the appearance check. Otherwise the
                    // character must have appearance data for that format key, and that entry must
                    // have _lock equal to 0, or the row locks.
                    if (adv_info._pose != 0 || adv_info._costume != 0)
                    {
                        StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(adv_info._chara_id);
                        string chara_format = StdChara.CharaFormat(adv_info._pose, adv_info._costume);
                        if (chara_data == null)
                        {
                            lock_flg = false;
                        }
                        else if (!chara_data._appearance_data.ContainsKey(chara_format))
                        {
                            lock_flg = false;
                        }
                        else if(chara_data._appearance_data[chara_format]._lock != 0)
                        {
                            lock_flg = false;
                        }
                    }
                }
            }

            // Only the lock result decides whether the button is enabled and whether the lock mark
            // is shown.
            if (lock_flg)
            {
                _button_play._invalid_flg = false;
                _obj_lock.SetActive(false);
            }
            else
            {
                _button_play._invalid_flg = true;
                _obj_lock.SetActive(true);
            }

        }

        #endregion //[public]
    }

}	//namespace Chara
