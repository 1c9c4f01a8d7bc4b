using UnityEngine;

namespace GameLib {
    /// <summary>
    /// Static app-wide settings: offerwall flag, friend-invite flag and a message.
    /// </summary>
    public class ApplicationSettingData
    {
        /*
         * 説    明：オファーウォール表示フラグの設定・取得
         * 戻 り 値：void
         * 引    数：　bool a_tapJoyViewFlg　a_appSetting:オファーウォール表示フラグ
         *                                           　true:表示　フォルス:非表示
         */

        private static bool _appTapjoyViewFlg;

        /// <summary>
        /// Defaults to false until set.
        /// </summary>
        static private bool _app_friend_invite_flg = false;

        /*
         * 説    明：コインを増やす機能を使うかどうかをセットする
         * 戻 り 値：void
         * 引    数：bool a_set_flg true:使用  false:不使用
         */

        public static void setFriendInviteViewFlg(bool a_set_flg) {
            _app_friend_invite_flg = a_set_flg;
            Common.Log2("setFriendInviteViewFlg:"+_app_friend_invite_flg, 1);
        }

        /*
         * 説    明：コインを増やす機能を使うかどうかを取得する関数
         * 戻 り 値：bool true:使用する。　false：使用しない。
         * 引    数：void
         */
        public static bool getFriendInviteViewFlg() {

            return _app_friend_invite_flg;
        }


        /// <summary>
        /// The offerwall flag has no explicit default, so it reads false until set.
        /// </summary>
        public static void SetTapjoyViewFlg(bool a_set_flg) {
            _appTapjoyViewFlg = a_set_flg;
        }
        public static bool GetTapjoyViewFlg() {
            return _appTapjoyViewFlg;
        }
        /// <summary>
        /// Stays null until SetMngMsg is called.
        /// </summary>
        private static string _mngMsg;
        public static void SetMngMsg(string msg)
        {
            _mngMsg = msg;
        }

        public static string GetMngMsg()
        {
            return _mngMsg;
        }
    }
}
