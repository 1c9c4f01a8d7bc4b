/*
 * Drives the action point display: a point total, a combo count and a combo multiplier, each
 * written to the league's ValueChecker when it changes. Init must come first; Startup then finds
 * UI objects under the league's UI item root and applies any earlier SetEnable. AddActionPoint
 * scales the gain by the rate, multiplies it by the combo count (0 counts as 1), stores the new
 * total at once, and runs coroutines on the league that show the gain and count the displayed
 * total up. The combo grows only for the 1P team in Mira mode and resets when the ball's team
 * changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LeagueGame2
{
    /// <summary>
    /// アクション系ポイント演出.
    /// </summary>
    public class ActionPointObj
    {// const, static, enum
        /// <summary>
        /// ゲームモード.
        /// </summary>
        public enum GAME_MODE
        {
            MIRA,
            ARCHE,
        }
        private LeagueGame2 _league;
        private GameObject _action_point_obj;
        private GameObject _action_point_total_obj;
        private GameObject _action_combo_obj;
        private GameObject _action_combo_root_obj;
        private GameObject _action_combo_rata;
        private GameObject _action_combo_rate_root_obj;
        private GameObject _action_combo_rata_parts1;
        private GameObject _action_combo_rata_parts2;
        private GameObject _action_combo_rata_parts3;
        private NumericObj _action_combo_rate_num_obj;
        private NumericObj _action_combo_num_obj;
        /// <summary>
        /// Each handle holds the running coroutine of one animation kind, so a new call can stop
        /// the previous one on the league before starting another.
        /// </summary>
        private IEnumerator _action_point_coroutine;
        private IEnumerator _action_point_total_coroutine;
        private IEnumerator _action_combo_coroutine;
        private GameSpeedObj _game_speed_obj = new GameSpeedObj();

        // public, protected, private

        /// <summary>
        /// 合計アクションポイント.
        /// </summary>
        private int _action_point_total;

        /// <summary>
        /// 連続希望打ち成功数.
        /// </summary>
        private int _action_combo_cnt;

        /// <summary>
        /// 最後にアクションをしたチーム.
        /// </summary>
        private int _action_combo_team_id;

        /// <summary>
        /// レートにかける.
        /// </summary>
        private float _action_point_rate = 1f;

        /// <summary>
        /// 有効状態フラグ.
        /// </summary>
        private bool _enable;

        /// <summary>
        /// スタートアップチェック.
        /// </summary>
        private bool _is_startup;

        /// <summary>
        /// 合計アクションポイント取得.
        /// </summary>
        public int GetActionPointTotal()
        {
            return _action_point_total;
        }

        public int GetActionComboCnt()
        {
            return _action_combo_cnt;
        }

        public void Init(LeagueGame2 league)
        {
            // Every other method reaches the league through this reference, so Init must run
            // before Startup or any value or combo call.
            _league = league;
        }

        /// <summary>
        /// 加算ポイントのレートを設定.
        /// </summary>
        public void SetActionPointRate(float val)
        {
            _action_point_rate = val;
        }

        /// <summary>
        /// 準備.
        /// </summary>
        public void Startup()
        {
            // Each object below is found by path and used without a null check, so every path must
            // exist under the UI item root.
            GameObject root_obj = _league.GetUIItemObj();

            _action_point_obj = Common.GetFindGameObj_formPath(root_obj, "WeeklyChallengePoint");
            _action_point_obj.SetActive(true);

            _action_combo_obj = Common.GetFindGameObj_formPath(root_obj, "Combo");
            _action_combo_root_obj = Common.GetFindGameObj_formPath(_action_combo_obj, "motion_root");
            // The combo counter starts hidden and is first shown by the in-animation started from
            // AddActionComboCnt.
            _action_combo_root_obj.SetActive(false);

            _action_combo_rata = Common.GetFindGameObj_formPath(root_obj, "Combo_kakeru");
            _action_combo_rate_root_obj = Common.GetFindGameObj_formPath(root_obj, "Combo_kakeru/motion_root");
            _action_combo_rata_parts1 = Common.GetFindGameObj_formPath(root_obj, "Combo_kakeru/motion_root/kakeru_1");
            _action_combo_rata_parts2 = Common.GetFindGameObj_formPath(root_obj, "Combo_kakeru/motion_root/kakeru_10");
            _action_combo_rata_parts3 = Common.GetFindGameObj_formPath(root_obj, "Combo_kakeru/motion_root/keep");
            // The multiplier starts hidden; tmp_StartActionPointGet shows it again with each point
            // gain when the combo is at least 1.
            _action_combo_rate_root_obj.SetActive(false);
            GameObject obj_weak = Common.GetFindGameObj_formPath(root_obj, "Combo_kakeru/motion_root/nums");
            _action_combo_rate_num_obj = Common.Add_OR_GetComponent<NumericObj>(obj_weak);

            GameObject obj_weak2 = Common.GetFindGameObj_formPath(root_obj, "Combo/motion_root/nums");
            _action_combo_num_obj = Common.Add_OR_GetComponent<NumericObj>(obj_weak2);

            GameObject obj_weak3 = Common.GetFindGameObj_formPath(_action_point_obj, "motion_root/nums");
            GameObject obj_weak4 = Common.GetFindGameObj_formPath(_action_point_obj, "motion_root/ActionPoint");
            // The gain number and its label stay hidden until a point gain plays.
            obj_weak3.SetActive(false);
            obj_weak4.SetActive(false);

            // The flag is set before ApplyEnable, which otherwise returns at once.
            _is_startup = true;

            ApplyEnable();
        }

        /// <summary>
        /// 有効判定の反映.
        /// </summary>
        private void ApplyEnable()
        {
            // Before Startup the UI references are null, so a call here only keeps _enable;
            // Startup applies it later.
            if (!_is_startup) return;

            LEAGUE_GAME_MODE mode = _league.GetLeagueGameMode();

            if (_enable)
            {
                // Mira shows points, combo and multiplier; Arche shows only the points. Any other
                // mode leaves visibility as it was.
                switch(mode)
                {
                    case LEAGUE_GAME_MODE.MIRA:
                        _action_point_obj.SetActive(true);
                        _action_combo_obj.SetActive(true);
                        _action_combo_rata.SetActive(true);
                        break;
                    case LEAGUE_GAME_MODE.ARCHE:
                        _action_point_obj.SetActive(true);
                        _action_combo_obj.SetActive(false);
                        _action_combo_rata.SetActive(false);
                        break;
                }
            }
            else
            {
                _action_point_obj.SetActive(false);
                _action_combo_obj.SetActive(false);
                _action_combo_rata.SetActive(false);
            }
        }

        /// <summary>
        /// 有効状態を設定.
        /// </summary>
        public void SetEnable(bool enable)
        {
            _enable = enable;
            ApplyEnable();
        }

        /// <summary>
        /// 更新チェック.
        /// </summary>
        public void UpdateValueCheck()
        {
            ValueChecker checker = _league.GetValueChecker();
            // Each live field is compared with the copy stored through SetValue; the keys must
            // match the strings used there, or the check is skipped.
            checker.UpdateCheck("_action_point_total", _action_point_total);
            checker.UpdateCheck("_action_combo_cnt", _action_combo_cnt);
        }

        /// <summary>
        /// アクションコンボのカウントを設定.
        /// </summary>
        public void SetActionComboCnt(int val)
        {
            _action_combo_cnt = val;

			ValueChecker checker = _league.GetValueChecker();
			// Every change to the combo count is written to the checker, so the next
			// UpdateValueCheck finds matching values.
			checker.SetValue("_action_combo_cnt", _action_combo_cnt);
        }

        /// <summary>
        /// アクションコンボのカウントを加算.
        /// </summary>
        public void AddActionComboCnt(int add_val)
        {
            _action_combo_cnt += add_val;

			ValueChecker checker = _league.GetValueChecker();
			checker.SetValue("_action_combo_cnt", _action_combo_cnt);

            // アニメ.
            if (_action_combo_coroutine != null)
            {
                _league.StopCoroutine(_action_combo_coroutine);
            }
            // The new count is passed in, so the in-animation shows the value at the time of this
            // call.
            _action_combo_coroutine = tmp_StartActionCombo_In(_action_combo_cnt);
            _league.StartCoroutine(_action_combo_coroutine);
        }

        /// <summary>
        /// アクションコンボのカウントをリセット.
        /// </summary>
        public void ResetActionComboCnt(bool is_force = false)
        {
            // An already zero count returns without writing the checker or playing the out
            // animation.
            if (_action_combo_cnt == 0) return;
            _action_combo_cnt = 0;

			ValueChecker checker = _league.GetValueChecker();
			checker.SetValue("_action_combo_cnt", _action_combo_cnt);

            // アニメ.
            if (_action_combo_coroutine != null)
            {
                _league.StopCoroutine(_action_combo_coroutine);
            }
            if (is_force)
            {
                // The force path hides the combo motion root at once, with no out animation.
                GameObject anim_obj = Common.GetFindGameObj_formPath(_action_combo_obj, "motion_root");
                anim_obj.SetActive(false);
            }
            else
            {
                // Without force, the out animation plays and hides the counter when it ends.
                _action_combo_coroutine = tmp_StartActionCombo_Out();
                _league.StartCoroutine(_action_combo_coroutine);
            }
        }

        /// <summary>
        /// アクションコンボ得点加算を継続して良いかをチェック.
        /// </summary>
        public void UpdateActionComboResetCheck(Chara ball_chara)
        {
            if (ball_chara == null)
            {
                // A null argument falls back to the league's ball holder; with no holder the team
                // is taken as -1.
                ball_chara = _league.GetBallChara();
            }
            int team_id = -1;
            if (ball_chara != null)
            {
                team_id = ball_chara.GetTeamId();
            }
            // Any team change resets the combo with its out animation, including a change to or
            // from -1 when no character holds the ball.
            if (team_id != _action_combo_team_id)
            {
                ResetActionComboCnt(false);
            }
            // The team is stored after the check, so the next call compares against this one.
            _action_combo_team_id = team_id;

        }

        /// <summary>
        /// 
        /// 内部処理で必要なので最初に設定する必要がある.
        /// </summary>
        public void SetActionComboTeamId_force(int team_id)
        {
            // Without this call the stored team starts as 0, the field's default, and the first
            // reset check compares against that.
            _action_combo_team_id = team_id;
        }

        /// <summary>
        /// アクションコンボをチェック後に加算.
        /// </summary>
        public void AddActionComboCntCheck(Chara ball_chara, int val)
        {
            if (ball_chara == null)
            {
                ball_chara = _league.GetBallChara();
            }
            int team_id = -1;
            if (ball_chara != null)
            {
                team_id = ball_chara.GetTeamId();
            }
            // Only the 1P team in Mira mode adds to the combo; any other case changes nothing and
            // never resets.
            if (team_id == (int)LeagueGame2.TEAM_ID.TEAM_1P)
            {// ユーザ選手.
                if (_league.IsLeagueGameModeMira())
                {
                    AddActionComboCnt(val);
                }
            }
        }
        /// <summary>
        /// アニメ.
        /// </summary>
        private IEnumerator tmp_StartActionCombo_In(int val)
        {
            GameObject anim_obj = Common.GetFindGameObj_formPath(_action_combo_obj, "motion_root");
            Animator anim = anim_obj.GetComponent<Animator>();

            _action_combo_root_obj.SetActive(true);
            anim.Play("root_in_keep");
            // The number is set one frame after the in state starts playing.
            yield return null;
            _action_combo_num_obj.SetNum(val, null);
        }
        /// <summary>
        /// アニメ.
        /// </summary>
        private IEnumerator tmp_StartActionCombo_Out()
        {
            GameObject anim_obj = Common.GetFindGameObj_formPath(_action_combo_obj, "motion_root");
            Animator anim = anim_obj.GetComponent<Animator>();

            _action_combo_root_obj.SetActive(true);
            anim.Play("root_out_keep");

            // Waits until the out state passes its end (normalized time above 1) or 300 frames,
            // whichever comes first, then hides the counter.
            for (int i = 0; i < 300; ++i)
            {
                AnimatorStateInfo animInfo = anim.GetCurrentAnimatorStateInfo(0);
                if (animInfo.normalizedTime > 1.0f)
                {
                    break;
                }
                else
                {
                    yield return null;
                }
            }
            _action_combo_root_obj.SetActive(false);
            yield return null;
        }

        /// <summary>
        /// 合計表示を設定.
        /// </summary>
        public void SetActionPoint(int val, bool is_update_ui)
        {
            _action_point_total = val;
            // The total is kept within 0 to 999,999,999.
            Common.Clamp(ref _action_point_total, 0, 999999999);

			ValueChecker checker = _league.GetValueChecker();
			checker.SetValue("_action_point_total", _action_point_total);

            if (is_update_ui)
            {
                GameObject total_num_obj = Common.GetFindGameObj_formPath(_action_point_obj, "motion_root/amout/amount_motionBase/_dytext_amout");
                TextUnit total_text = Common.Add_OR_GetComponent<TextUnit>(total_num_obj);
                // The format adds group separators, e.g. 1234567 becomes 1,234,567 under a
                // comma-grouping culture.
                total_text.SetText(string.Format("{0:#,0}", _action_point_total), 0, false);
            }
        }

        /// <summary>
        /// アクションポイントを加算する.
        /// </summary>
        public void AddActionPoint(int val, bool is_combo_calc = true)
        {
            if (_action_point_coroutine != null)
            {
                _league.StopCoroutine(_action_point_coroutine);
            }
            if (_action_point_total_coroutine != null)
            {
                // A count-up stopped midway would leave partial text, so the display is first set
                // to the stored total, which AddActionPoint already set to the last target.
                _league.StopCoroutine(_action_point_total_coroutine);
                SetActionPoint(_action_point_total, true);
            }

            // The raw count goes to the gain display, where 0 hides the multiplier; only the total
            // calculation below raises 0 to 1.
            int combo_cnt = GetActionComboCnt();

            // The cast truncates toward zero: 15 points at rate 1.5 gives 22.
            int new_val = (int)(val * _action_point_rate);

            _action_point_coroutine = tmp_StartActionPointGet(new_val, combo_cnt, 60);
            _league.StartCoroutine(_action_point_coroutine);

            if (combo_cnt <= 0)
            {
                combo_cnt = 1;
            }

            // Example: 100 points, rate 1 and combo 3 give new_add_val 300; with combo 0 the
            // result is 100.
            int new_add_val = new_val * combo_cnt;

            int new_total = _action_point_total + new_add_val;
            Common.Clamp(ref new_total, 0, 999999999);

            // The count-up starts from the old total, read before SetActionPoint overwrites it
            // below.
            _action_point_total_coroutine = tmp_StartActionPointTotal(_action_point_total, new_total, 60);
            _league.StartCoroutine(_action_point_total_coroutine);

            // The field and checker take the new total at once without touching the text; the
            // count-up coroutine updates the display.
            SetActionPoint(new_total, false);
        }
        /// <summary>
        /// Counts the total text up over 30 frames after a 15-frame delay, then writes the exact
        /// target.
        /// </summary>
        private IEnumerator tmp_StartActionPointTotal(int from_val, int to_val, int disp_frame)
        {
            GameObject anim_obj = Common.GetFindGameObj_formPath(_action_point_obj, "motion_root/amout/amount_motionBase");
            Animator anim = anim_obj.GetComponent<Animator>();
            if (anim == null)
            {
                // Without an Animator on the amount object, the count-up does not run at all.
                yield break;
            }

            for (int i = 0; i < 15; ++i)
            {
                yield return null;
            }

            GameObject total_num_obj = Common.GetFindGameObj_formPath(_action_point_obj, "motion_root/amout/amount_motionBase/_dytext_amout");
            TextUnit total_text = Common.Add_OR_GetComponent<TextUnit>(total_num_obj);
            int val = from_val;
            int add_val = to_val - from_val;
            // Integer division drops the remainder of each step, so the final SetText corrects it:
            // from 0 to 100 each step adds 3, the last step shows 90, and then 100 is written.
            int tmp_add_val = add_val / 30;
            for (int i = 0; i < 30; ++i)
            {
                val += tmp_add_val;

                // total
                total_text.SetText(string.Format("{0:#,0}", val), 0, false);

                yield return null;
            }
            // total
            total_text.SetText(string.Format("{0:#,0}", to_val), 0, false);
        }
        /// <summary>
        /// Shows the gained points with the combo multiplier, holds them for disp_frame frames,
        /// then plays the out animations and hides the number.
        /// </summary>
        private IEnumerator tmp_StartActionPointGet(int val, int combo_cnt, int disp_frame)
        {
            GameObject anim_obj = Common.GetFindGameObj_formPath(_action_point_obj, "motion_root");
            GameObject get_action_point_obj = Common.GetFindGameObj_formPath(_action_point_obj, "motion_root/nums");
            GameObject get_action_point_obj2 = Common.GetFindGameObj_formPath(_action_point_obj, "motion_root/ActionPoint");

            _action_combo_rate_num_obj.SetNum(combo_cnt, null);
            _action_combo_rate_root_obj.SetActive(true);
            bool is_kakeru_mark = true;
            // Multiplier parts: a combo of 0 or below hides them all with their root, 1 to 9 shows
            // kakeru_1, and 10 or more shows kakeru_10, each with keep. Example: combo 12 shows
            // kakeru_10 and keep.
            if (combo_cnt >= 1)
            {
                _action_combo_rata_parts3.SetActive(true);
            }
            else
            {
                _action_combo_rata_parts3.SetActive(false);
                is_kakeru_mark = false;
            }
            if (is_kakeru_mark)
            {
                if (combo_cnt >= 10)
                {
                    _action_combo_rata_parts1.SetActive(false);
                    _action_combo_rata_parts2.SetActive(true);
                }
                else
                {
                    _action_combo_rata_parts1.SetActive(true);
                    _action_combo_rata_parts2.SetActive(false);
                }
            }
            else
            {
                _action_combo_rata_parts1.SetActive(false);
                _action_combo_rata_parts2.SetActive(false);
                _action_combo_rata_parts3.SetActive(false);
                _action_combo_rate_root_obj.SetActive(false);
            }

            NumericObj num_obj = Common.Add_OR_GetComponent<NumericObj>(get_action_point_obj);
            num_obj.SetNum(val, null);
            get_action_point_obj.SetActive(true);
            get_action_point_obj2.SetActive(true);

            Animator anim = anim_obj.GetComponent<Animator>();
            Animator anim2 = _action_combo_rate_root_obj.GetComponent<Animator>();
            // If either Animator is missing, the coroutine ends here and leaves the number and
            // label shown.
            if (anim == null)
            {
                yield break;
            }
            if (anim2 == null)
            {
                yield break;
            }

            // Starting at normalized time 0 restarts the in state even if it is already playing.
            anim.Play("root_in", 0, 0.0f);
            anim2.Play("root_in_keep", 0, 0.0f);

            for (int i = 0; i < disp_frame; ++i)
            {
                yield return null;
            }

            anim.Play("root_out");
            anim2.Play("root_out_keep", 0, 0.0f);

            // The multiplier parts are hidden as soon as the out animations start, not after they
            // end.
            _action_combo_rata_parts1.SetActive(false);
            _action_combo_rata_parts2.SetActive(false);
            _action_combo_rata_parts3.SetActive(false);

            // Same wait as the combo out animation: the end of the state or 300 frames.
            for(int i=0; i<300; ++i)
            {
                AnimatorStateInfo animInfo = anim.GetCurrentAnimatorStateInfo(0);
                if (animInfo.normalizedTime > 1.0f)
                {
                    break;
                }
                else
                {
                    yield return null;
                }
            }
            // Only the number is hidden here; the ActionPoint label object is left active.
            get_action_point_obj.SetActive(false);
        }
    }
}
