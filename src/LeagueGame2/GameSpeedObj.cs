/*
 * Manages the game speed toggle under the league UI's GameSpeed object and forwards speed requests
 * to the league. Startup must run first. If GameSpeed is not found, SetHiSpeed and Update return
 * at once, while SetActive and SetEnableChanging use the fields without checking. The changing
 * object works as a lock: it is shown when a request is made, and it blocks button presses and
 * further SetHiSpeed calls while shown. Update hides it once the league reports the change
 * finished, so Update must run regularly.
 */
using UnityEngine;

namespace LeagueGame2
{
    /// <summary>
    /// ゲームスピード表示など.
    /// </summary>
    public class GameSpeedObj
    {// const, static, enum
        private LeagueGame2 _league;
        private GameObject _game_speed_obj;
        private GameObject _on;
        private GameObject _off;
        private ButtonAction _on_btn;
        private ButtonAction _off_btn;
        private GameObject _changing;
        private GameObject _changing_limit;

        /// <summary>
        /// 準備.
        /// </summary>
        public void Startup(LeagueGame2 league, bool is_hi_speed)
        {
            _league = league;
            GameObject root_obj = _league.GetUIItemObj();

            _game_speed_obj = Common.GetFindGameObj_formPath(root_obj, "GameSpeed");
            if (_game_speed_obj == null)
            {
                return;
            }
            _on = Common.GetFindGameObj_formPath(_game_speed_obj, "on");
            _off = Common.GetFindGameObj_formPath(_game_speed_obj, "off");

            _on_btn = Common.Add_OR_GetComponent<ButtonAction>(_on);
            _off_btn = Common.Add_OR_GetComponent<ButtonAction>(_off);

            _changing = Common.GetFindGameObj_formPath(_game_speed_obj, "changing");
            _changing_limit = Common.GetFindGameObj_formPath(_game_speed_obj, "changing_limit");
            _changing_limit.SetActive(false);

            SetApplyHiSpeed(is_hi_speed);


            // Each button requests the opposite of what it shows: pressing on, which is shown at
            // high speed, asks for normal speed.
            _on_btn.SetActionFunction(
                delegate ()
                {
                    if (_changing.activeSelf) return;

                    SetHiSpeed(false);
                }
            );
            _off_btn.SetActionFunction(
                delegate ()
                {
                    if (_changing.activeSelf) return;

                    SetHiSpeed(true);
                        
                }
            );
            // Hides the changing object right away if it starts shown and the league reports no
            // change in progress.
            Update();
        }
        /// <summary>
        /// 表示状態をオン、オフ.
        /// </summary>
        public void SetActive(bool val)
        {
            _game_speed_obj.SetActive(val);
        }

        /// <summary>
        /// 切り替えを有効状態にする.
        /// </summary>
        public void SetEnableChanging(bool enable)
        {
            // Only visibility is changed here; the lock and the button handlers do not read this
            // object.
            _changing_limit.SetActive(!enable);
        }

        private void SetApplyHiSpeed(bool is_hi_speed)
        {
            if (is_hi_speed)
            {
                _on.SetActive(true);
                _off.SetActive(false);
            }
            else
            {
                _on.SetActive(false);
                _off.SetActive(true);
            }
        }

        public void SetHiSpeed(bool is_hi_speed, bool is_send_league=true)
        {
            if (_game_speed_obj == null)
            {
                return;
            }

            if (_changing.activeSelf) return;
            _changing.SetActive(true);

            if (is_hi_speed)
            {
                // With is_send_league false no request is sent, but the lock is still set and the
                // buttons are updated; Update then releases the lock once the league reports no
                // change.
                if (is_send_league)
                {
                    _league.SetGameSpeedRateRequest(Def.GAME_SPEED_HI);
                }
            }
            else
            {
                if (is_send_league)
                {
                    _league.SetGameSpeedRateRequest(Def.GAME_SPEED);
                }
            }

            SetApplyHiSpeed(is_hi_speed);
        }

        public void Update()
        {
            if (_game_speed_obj == null)
            {
                return;
            }

            // 切り替え処理が終わったら切り替え許可.
            if (_changing.activeSelf)
            {
                if (!_league.IsGameSpeedChanging())
                {
                    _changing.SetActive(false);
                }
            }
        }
    }
}
