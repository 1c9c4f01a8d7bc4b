/*
 * Fills the user profile panel of the game record screen from the record data plus live user, game
 * and item state. Server fields use sentinels: a next-experience value of -1 shows "-", a friend
 * count of -1 shows "?", and a missing start time shows "-". The panel also draws the rental
 * character's icon and name. It lists the free and paid virtual currency next to the held count of
 * item id "1".
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace GameRecord
{
    public class GameRecordUserInfo : MonoBehaviour
    {
        [SerializeField]
        private TextUnit _user_id;
        [SerializeField]
        private TextUnit _user_name;
        [SerializeField]
        private TextUnit _user_level;
        [SerializeField]
        private TextUnit _user_next_level_exp;
        [SerializeField]
        private TextUnit _act;
        [SerializeField]
        private TextUnit _friend;
        [SerializeField]
        private TextUnit _scout_ball;
        [SerializeField]
        private TextUnit _heart;
        [SerializeField]
        private TextUnit _money;
        [SerializeField]
        private TextUnit _start_date;
        [SerializeField]
        private TextUnit _fan_month;
        [SerializeField]
        private TextUnit _fan_total;
        [SerializeField]
        private GameObject _obj_icon;
        /// <summary>
        /// Resolved from _obj_icon on every SetUserData call.
        /// </summary>
        private ObjectIcon _icon;

        [SerializeField]
        private TextUnit _text_team_name;
        [SerializeField]
        private TextUnit _text_rental_chara_name;
        [SerializeField]
        private TextUnit _text_free_VH;
        [SerializeField]
        private TextUnit _text_buy_VH;
        [SerializeField]
        private TextUnit _text_sum_VH;


        public void SetUserData(Data.StdRecord std_record)
        {
            Data.StdRecord.UserRecordData userRecord = std_record.GetUserRecordData();

            _user_id.SetText(UserData.GetUserId().ToString());
            _user_name.SetText(UserData.GetOwnerName());
            _user_level.SetText("" + UserData.GetOwnerLv());
            string nextExp = userRecord._next_exp == -1 ? "-" : userRecord._next_exp.ToString();
            _user_next_level_exp.SetText(nextExp, 0, true);
            _act.SetText("" + UserData.GetMotivationMax(false));
            string now_friend = userRecord._now_friend == -1 ? "?" : userRecord._now_friend.ToString();
            _friend.SetText(now_friend, 0, true);

            //ハート
            _heart.SetText("" + GameMgr.GetInstance().GetVirtualCurrancySum(), 0, true);
            _money.SetText("" + UserData.GetGold(false), 0, true);

            // The pattern asks for year, month and day with Japanese unit characters, with month
            // and day unpadded.
            string start_date = userRecord._begin_time == null ? "-" : TimeManager.StringFormat(userRecord._begin_time, "yyyy年M月d日");
            _start_date.SetText(start_date);

            //レンタル選手
            StdChara.CharaDataEx rentalChara = GameMgr.GetInstance().GetCharaData_fromRental();
            //キャラアイコン
            _icon = _obj_icon.GetComponent<ObjectIcon>();
            // Expects GetCharaData_fromRental to return a character; its id, pose and costume
            // select the icon.
            _icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, rentalChara._chara_id, rentalChara._pose, rentalChara._costume, ObjectIcon.FRAME.NOT_TOUCH);


            _text_rental_chara_name.SetText(rentalChara._name);
            _text_team_name.SetText(UserData.GetTeamName());

            //金庫
            UserItemHolder _id_holder = Singleton<UserItemHolder>.GetInstance();
            // The sum label receives the held count of item id "1", looked up by its string key in
            // the user item holder.
            int vital_heal_item = _id_holder.GetItemNum(1.ToString());
            Dictionary<string, int> virtualCurrency = GameMgr.GetInstance().GetVirtualCurrancy();
            // Indexing the dictionary throws KeyNotFoundException if the "free" or "pay" entry is
            // absent.
            _text_free_VH.SetText("" + virtualCurrency["free"], 0, true);
            _text_buy_VH.SetText("" + virtualCurrency["pay"], 0, true);
            _text_sum_VH.SetText("" + vital_heal_item, 0, true);


            //ファンポイント取得
            _fan_month.SetText(UserData.GetFanPointStr(), 0, true);
        }
    }
}
