/*
 * Lays out a row of staff slot objects on a management screen. Callers first pass in the build
 * user data, the staff list, the selected staff number and the per-slot level list through the
 * setters, then call setObjectData to build every slot from that shared state. Each slot shows an
 * empty button, a character icon, or a closed icon with a level; it also gets a collider and a
 * button action, plus a cursor when it matches the selection. SetFocus later moves only the
 * cursor.
 */
using System.Collections.Generic;
using Manage;
using UnityEngine;

public class ManageSetStaffControl : MonoBehaviour
{
    /// <summary>
    /// Slot objects in display order; position index+1 is the staff number used for the selection
    /// and passed to the button action.
    /// </summary>
    [SerializeField] private List<GameObject> _staff_obj = new List<GameObject>();
    private List<StdManage.ManageDeckCharaData> _staff_chara_list = new List<StdManage.ManageDeckCharaData>();
    private StdManage.ManageBuildUserData         _manage_user_data;
    
    private int _select_staff_no;
    
    // 適用しているレベル表示
    private List<int> _staff_up_lv_list = new List<int>();

    public void setManageUserData( StdManage.ManageBuildUserData a_manage_user_data )
    {
        _manage_user_data = a_manage_user_data;
    }

    public void setManageStaffList( List<StdManage.ManageDeckCharaData> a_staff_list )
    {
        // Keeps the caller's list object rather than a copy, so the Clear in UseStaffDataReset
        // also empties the list the caller passed in.
        _staff_chara_list = a_staff_list;
    }

    public void setSelectStaffNo( int a_select_no )
    {
        _select_staff_no = a_select_no;
    }
    
    public void setStaffUpLvData( List<int> a_data )
    {
        _staff_up_lv_list = a_data;
    }

    public void UseStaffDataReset()
    {
        _manage_user_data = default( StdManage.ManageBuildUserData );

        _select_staff_no  = 0;
        _staff_chara_list.Clear();
        _staff_up_lv_list.Clear();
    }
    
    public void setObjectData()
    {
        int up_lv_counter = 0;

        for( int index = 0; index < _staff_obj.Count; index++ )
        {
            GameObject empty_btn     = _staff_obj[index].gameObject.transform.FindChild( "btn_paneled_empty" ).gameObject;
            GameObject icon_img      = _staff_obj[index].gameObject.transform.FindChild( "Icon" ).gameObject;
            GameObject close_icon    = _staff_obj[index].gameObject.transform.FindChild( "Close" ).gameObject;
            GameObject cursor        = _staff_obj[index].gameObject.transform.FindChild( "Cursor_c76" ).gameObject;

            // A slot is visible only while the level list still has an entry for it, so with an
            // empty list every slot is hidden.
            if( 0 < _staff_up_lv_list.Count && up_lv_counter < _staff_up_lv_list.Count )
            {
                int lv = 1;

                _staff_obj[index].SetActive( true );

                // The first two slots always show level 1 and use up no entry. Example: with
                // levels [2, 3], slots 0 and 1 show 1, slot 2 shows 2, slot 3 shows 3, and slot 4
                // finds the counter at 2 and is hidden.
                if( 1 < index )
                {
                    lv = _staff_up_lv_list[up_lv_counter];
                    up_lv_counter++;
                }

                GameObject lv_root    = Common.GetFindGameObj( close_icon, "Lv" );
                GameObject lv_img_10  = Common.GetFindGameObj( lv_root, "10" );
                GameObject lv_img_01  = Common.GetFindGameObj( lv_root, "0" );

                SpriteRenderer lv_sprite_1 = lv_img_10.GetComponent<SpriteRenderer>();
                SpriteRenderer lv_sprite_2 = lv_img_01.GetComponent<SpriteRenderer>();

                ManageImgLvControl control_1 = lv_sprite_1.gameObject.GetComponent<ManageImgLvControl>();
                // Both digit sprites get the same level; selector 1 goes to the child named "10"
                // and 0 to the one named "0".
                lv_sprite_1.sprite = control_1.getNumSprite( lv, 1 );

                ManageImgLvControl control_2 = lv_sprite_2.gameObject.GetComponent<ManageImgLvControl>();
                lv_sprite_2.sprite = control_2.getNumSprite( lv, 0 );

                // A level above the maximum for this build type hides the slot, even though its
                // digits were already set.
                if( StdManage.getManageBuildMaxLvData( _manage_user_data._type ) < lv )
                {
                    _staff_obj[index].SetActive( false );
                }
            }
            else
            {
                _staff_obj[index].SetActive( false );
            }

            bool empty_use     = false;
            bool icon_img_use  = false;
            bool close_icon_use= false;
            bool select_stuff  = false;


            // Slots below the unlocked staff count start as empty buttons and the rest as closed
            // icons; a filled staff entry overrides this further down.
            if( index < _manage_user_data._staff_num )
            {
                empty_use = true;
            }
            else
            {
                close_icon_use = true;
            }

            // From the tenth slot on, the slot stays hidden whatever the level check decided.
            if( 9 <= index )
            {
                _staff_obj[index].SetActive( false );
            }

            BoxCollider2D box_coll = _staff_obj[index].GetComponent<BoxCollider2D>();

            if( box_coll == null )
            {
                _staff_obj[index].AddComponent(typeof(BoxCollider2D));
            }

            ManageButtonAction btn_control = _staff_obj[index].GetComponent<ManageButtonAction>();

            // Speed, type and sound are set only when the action component is created here, so a
            // component already on the slot keeps its own settings.
            if( btn_control == null )
            {
                _staff_obj[index].AddComponent( typeof( ManageButtonAction ) );

                btn_control               = _staff_obj[index].GetComponent<ManageButtonAction>();

                float move_speed          = 3f;
                btn_control.SetMoveSpeed( move_speed );
                btn_control.setBtnType( 5 );
                btn_control.SetPlaySe( "se_0008" );
            }

            int rarity = 0;
            int rank = 0;

            // Acts only when counter equals index, so it reads entry index of the staff list, and
            // only if the list is that long; later slots then get no staff number.
            for( int counter = 0; _staff_chara_list.Count > counter; counter++ )
            {
                if( counter == index )
                {
                    // 担当者ID (0 番目はないので、添え字から+1 してる)
                    int staff_no = index + 1;

                    // 担当者IDを紐づけていく
                    btn_control.setSelectDeckManId( staff_no );
                    
                    // 選択中IDと一致するデータを取得
                    if( staff_no == _select_staff_no )
                    {
                        select_stuff = true;
                    }

                    // A man id of 0 or less counts as no staff and leaves the empty or closed
                    // state chosen above.
                    if( 0 < _staff_chara_list[counter]._man_id )
                    {
                        rarity    = _staff_chara_list[counter]._chara_data._rarity;
                        rank      = _staff_chara_list[counter]._chara_data._rank;

                        ObjectIcon icon_control = icon_img.GetComponent<ObjectIcon>();
                        icon_control.SetIcon( _staff_chara_list[counter]._chara_data, global::ObjectIcon.SIZE.SIZE_76, global::ObjectIcon.FRAME.TOUCH, true);
                        icon_control.SetInjury( false );
                        icon_control.SetRarity( rarity, rank );
                        icon_control.SetBackActive( true );

                        // 選択している担当者だった時
                        if( select_stuff )
                        {
                            icon_control.SetBackActive( false );
                        }

                        icon_img_use    = true;
                        empty_use       = false;
                        close_icon_use  = false;
                    }
                }
            }

            // 表示設定
            empty_btn.SetActive( empty_use );
            icon_img.SetActive( icon_img_use );
            close_icon.SetActive( close_icon_use );

            // カーソル設定
            cursor.SetActive( select_stuff );
        }
    }

    public void SetFocus( int a_man_id )
    {
        for( int index = 0; index < _staff_obj.Count; index++ )
        {
            GameObject cursor = null;

            // 過去に設定しているフォーカスがあったら非表示設定
            if( _select_staff_no == index + 1 )
            {
                // Hides the previous selection's cursor; if the new id is the same slot, this
                // cursor is reused and shown again below.
                cursor = _staff_obj[index].gameObject.transform.FindChild( "Cursor_c76" ).gameObject;
                cursor.SetActive( false );
            }

            // フォーカスを設定
            if( a_man_id == index + 1 )
            {
                if( cursor == null )
                {
                    cursor = _staff_obj[index].gameObject.transform.FindChild( "Cursor_c76" ).gameObject;
                }

                cursor.SetActive( true );
            }
        }

        // Stored so the next call knows which cursor to hide; an id with no matching slot only
        // hides the old cursor.
        _select_staff_no = a_man_id;
    }
}
