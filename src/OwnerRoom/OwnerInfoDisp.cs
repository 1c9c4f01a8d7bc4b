/*
 * Builds the owner profile window. CreateCoroutine instantiates the prefab, fills it through
 * Setup, keeps it alive until its close button deactivates it, and then destroys it, so a caller
 * can yield on it to wait for the window to close. Setup binds the record, ranking and close
 * buttons and copies the owner, team, fan-point, experience and rental-character data into the
 * text fields and icon.
 */
using GameLib;
using System.Collections;
using UnityEngine;

namespace OwnerRoom
{
    public class OwnerInfoDisp : MonoBehaviour
    {
        [SerializeField]
        private ButtonAction _btnToRecord;

        [SerializeField]
        private ButtonAction _btnToRanking;

        [SerializeField]
        private ButtonAction _btnToClose;

        [SerializeField]
        private TextUnit _txtOwnerName;

        [SerializeField]
        private TextUnit _txtOwnerLv;

        [SerializeField]
        private TextUnit _txtOwnerNextExp;

        [SerializeField]
        private TextUnit _txtRentalCharaName;

        [SerializeField]
        private TextUnit _txtRentalPoint;

        [SerializeField]
        private TextUnit _txtTeamName;

        [SerializeField]
        private TextUnit _txtUserId;

        [SerializeField]
        private ObjectIcon _icon;
        
        [SerializeField]
        private TextUnit _txtFanPoint;

        //---------------------------------------

        public void Setup()
        {
            // 対戦記録
            _btnToRecord.SetActionFunction(() =>
            {
                FadeManager.Instance.LoadLevel("game_record", 0.2f, -0.2f);
            });
            
            // ランキング
            _btnToRanking.SetActionFunction(() =>
            {
                FadeManager.Instance.LoadLevel("ranking", 0.2f, -0.2f);
            });
            
            // 閉じる
            _btnToClose.SetActionFunction(() =>
            {
                // Deactivating rather than destroying lets CreateCoroutine's loop notice the close
                // and do the Destroy itself.
                gameObject.SetActive(false);
            });


            //---------------------------------------------------------

            GameMgr gm = GameMgr.GetInstance();

            _txtOwnerName.SetText(UserData.GetOwnerName());
            _txtOwnerLv.SetText(UserData.GetOwnerLv().ToString());
            _txtTeamName.SetText(UserData.GetTeamName());
            _txtUserId.SetText(UserData.GetUserId().ToString());

            // ファンポイント
            if(_txtFanPoint == null)
            {
                // When the field is not set in the inspector, the fan-point text is looked up by
                // path; if that also fails, the fan point is left unset.
                GameObject obj = Common.GetFindGameObj_formPath(gameObject,"owner_info/fan_point/Text");
                if (obj != null)
                {
                    _txtFanPoint = obj.GetComponent<TextUnit>();
                }
            }
            if (_txtFanPoint != null)
            {
                _txtFanPoint.SetText(UserData.GetFanPointStr(),0,true);
            }

            long exp = gm.GetNextUserLvExp();
            // A negative next-level value is shown as a dash: -1 displays - while 250 displays
            // 250.
            if (exp < 0)
            {
                _txtOwnerNextExp.SetText("-");
            }
            else
            {
                _txtOwnerNextExp.SetText(exp.ToString());
            }

            StdChara.CharaDataEx r_chara = gm.GetCharaData_fromRental();
            _icon.SetIcon(r_chara, ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH, true);
            _txtRentalCharaName.SetText(r_chara._name);

            UserInfo user_info = Singleton<UserInfo>.GetInstance();
            // The rental point count is read from the user's item holder under item key 13.
            int rental_point = Singleton<UserItemHolder>.GetInstance().GetItemNum(13.ToString());
            _txtRentalPoint.SetText(rental_point.ToString(),0,true);
        }

        public static IEnumerator CreateCoroutine()
        {
            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/OwnerRoom/owner_info_window"));
            OwnerInfoDisp ownerInfoDisp = obj.GetComponent<OwnerInfoDisp>();
            ownerInfoDisp.Setup();
            obj.SetActive(true);
            // The loop polls once per frame. Setup runs before activation, so the window is
            // already filled when it first appears.
            while (obj.activeSelf)
            {
                yield return null;
            }
            Destroy(obj);
        }
    }
}
