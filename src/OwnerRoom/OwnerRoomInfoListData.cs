/*
 * Keeps a single app-wide flag for the info list view in a static field; it starts false and holds
 * until setViewFlg changes it.
 */
using UnityEngine;
using OwnerRoom;

namespace OwnerRoom
{
    public static class OwnerRoomInfoListData
    {
        private static bool _info_list_view_flg = false;

        // フラグ設定
        public static void setViewFlg (bool a_flg) {
            _info_list_view_flg = a_flg;
        }

        // フラグ取得
        public static bool getViewFlg () {
            return _info_list_view_flg;
        }
    }
}
