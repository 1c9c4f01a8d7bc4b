/*
 * Asks the player to confirm spending venus hearts on a team boost for an exhibition match,
 * showing the enough or lack panel depending on the held count.
 */
using UnityEngine;

namespace LeagueExhibition
{
    public class LeagueExhibitionCheerVenusHeartConfirm : ConfirmBase
    {
        [SerializeField]
        private LeagueExhibitionGameConfirm _league_exhibition_game_confirm;
        [SerializeField]
        private TextUnit _venus_heart_before_text_unit;
        [SerializeField]
        private TextUnit _venus_heart_after_text_unit;
        [SerializeField]
        private TextUnit _venus_heart_need_text_unit;
        [SerializeField]
        private GameObject _case_enough_venus_heart;
        [SerializeField]
        private GameObject _case_lack_venus_heart;
        [SerializeField]
        private ButtonAction _cheer_btn;

        /// <summary>
        /// ビーナスハート消費確認の設定
        /// </summary>
        public void SetCheerVenusHeartConfirmData()
        {
            // ビーナスハートのアイテムID
            int user_venus_heart = Singleton<UserItemHolder>.GetInstance().GetItemNum(1.ToString());
            // The cost comes from the team boost constant and must parse as an int; the held count
            // is the user's item with id 1.
            int use_venus_heart = int.Parse(GameLib.Def.GetConstData(GameLib.Def.USE_TOKEN_BOOST_TYPE_TEAM));

            // Both panels are hidden first so repeated calls show exactly one of them.
            _case_enough_venus_heart.SetActive(false);
            _case_lack_venus_heart.SetActive(false);

            // ビーナスハートが足りている
            if (user_venus_heart >= use_venus_heart)
            {
                _case_enough_venus_heart.SetActive(true);
                // With 1200 held and 300 needed, the before, after and need values are 1200, 900
                // and 300, each passed through Common.GetValueCommaStr.
                _venus_heart_before_text_unit.SetText(Common.GetValueCommaStr(user_venus_heart));
                _venus_heart_after_text_unit.SetText(Common.GetValueCommaStr(user_venus_heart - use_venus_heart));
                _venus_heart_need_text_unit.SetText(Common.GetValueCommaStr(use_venus_heart));
                // Only the enough case sets the button action: it applies the boost parameters on
                // the game confirm and then closes this dialog.
                _cheer_btn.SetActionFunction(() =>
                {
                    _league_exhibition_game_confirm.SetBoostLeagueGameParam();
                    Off();
                });
            }
            // ビーナスハートが足りていない
            else
            {
                _case_lack_venus_heart.SetActive(true);
            }
        }

        public override void Off()
        {
            base.Off();
        }
    }
}
