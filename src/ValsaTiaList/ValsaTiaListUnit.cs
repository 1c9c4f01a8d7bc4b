/*
 * Renders one row of the board list. Init stores the ids, creates the icon the first time, binds
 * the button, and clears the New badge. The manager then calls SetChara, SetText, SetSpecialItem
 * and SetNew, and SetChara and SetSpecialItem need the icon that Init creates.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace ValsaTiaList
{
    /// <summary>
    /// One row in the board list; pressing it opens the valsatia screen for this character and
    /// board number.
    /// </summary>
    public class ValsaTiaListUnit : MonoBehaviour
    {
        [SerializeField]
        GameObject _obj_icon = null;

        ObjectIcon _icon = null;

        [SerializeField]
        TextUnit _text_chara_name = null;

        [SerializeField]
        TextUnit _text_title = null;
        [SerializeField]
        TextUnit _text_title_event = null;

        [SerializeField]
        TextUnit _text_lecture = null;

        [SerializeField]
        TextUnit _text_item_name = null;

        [SerializeField]
        TextUnit _text_release = null;


        [SerializeField]
        ButtonAction _button_board = null;

        [SerializeField]
        GameObject _obj_new = null;

        int _chara_id;

        int _board_number;

        public int chara_id
        {
            get { return _chara_id; }
        }

        public int board_number
        {
            get { return _board_number; }
        }

        /// <summary>
        /// The icon is instantiated only on the first call. Later calls reuse it, so a row object
        /// can be filled again with another board.
        /// </summary>
        public void Init(int a_chara_id, int a_board_number)
        {
            _chara_id = a_chara_id;
            _board_number = a_board_number;

            // アイコン生成
            if (_icon == null)
            {
                GameObject icon_obj = Instantiate(UnityEngine.Resources.Load("Prefabs/Common/Icon")) as GameObject;
                icon_obj.transform.parent = _obj_icon.transform;
                icon_obj.transform.localPosition = Vector3.zero;

                _icon = icon_obj.GetComponent<ObjectIcon>();
                _icon.SetLayer("List", "middle", 10);
            }

            _button_board.SetDecisionState(ButtonAction.State.NONE);
            // The handler reads the fields at press time, so it uses the ids from the latest Init.
            // It stores them in SceneManager and then fades to the "valsatia" scene.
            _button_board.SetActionFunction(() =>
            {
                {
                    Singleton<SceneManager>.GetInstance().SetCharaValsaTiaId(_chara_id, _board_number);

                    FadeManager.GetInstance().LoadLevel("valsatia", 0.2f, -0.2f);
                }

            }
           );

            SetNew(false);
        }

        /// <summary>
        /// キャラ情報入力
        /// </summary>
        public void SetChara( int a_chara_id , int a_pose , int a_costume , bool a_chara_name  = true)
        {
            _icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, a_chara_id, a_pose, a_costume, ObjectIcon.FRAME.NOT_TOUCH);

            _text_chara_name.gameObject.SetActive(a_chara_name);
            if (a_chara_name)
            {
                var chara_mst = GameMgr.GetInstance().GetCharaMasterData(a_chara_id);
                _text_chara_name.SetText(chara_mst._name);
            }
        }

        /// <summary>
        /// テキスト入力
        /// </summary>
        public void SetText( string a_title , string a_lecture , string a_now , string a_max , bool a_chara_name = true)
        {
            // The flag picks which of the two title labels is visible, and both receive the text.
            // Progress shows as "now/max", for example "3/10".
            _text_title.gameObject.SetActive(a_chara_name);
            _text_title.SetText(a_title);

            _text_title_event.gameObject.SetActive(!a_chara_name);
            _text_title_event.SetText(a_title);

            _text_lecture.SetText(a_lecture);

            _text_release.SetText(a_now + "/" + a_max);
        }

        /// <summary>
        /// アイテム入力
        /// </summary>
        public void SetSpecialItem( int a_item_id , int item_num , string a_now , string a_max )
        {
            // An item id of -1 hides the whole item line. Otherwise the line shows the item name,
            // the held count and the "now/max" item progress.
            if (a_item_id != -1)
            {
                // アイテムを表示する
                _text_item_name.gameObject.transform.parent.gameObject.SetActive(true);

                var item_mst = ItemManager.GetItemData(a_item_id);

                _text_item_name.SetText(item_mst._item_name + "(所持:" + item_num + "  " + a_now + "/" + a_max+")");
            }
            else
            {
                _text_item_name.gameObject.transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// New入力
        /// </summary>
        public void SetNew(bool a_new_flag)
        {
            _obj_new.SetActive(a_new_flag);
        }
    }
}
