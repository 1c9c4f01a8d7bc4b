/*
 * Fills one rental character row. Startup stores the select screen, the rental sub-window, the
 * owner's user info and the character data, and then UpdateParam draws everything. UpdateParam
 * marks the owner as NPC or friend and sets the character icon, status, name and rarity. It adds
 * an event point-up badge for the current league or exhibition event. It writes the owner's name,
 * deepest league and level, and binds the detail and rent buttons to the sub-window. Each call
 * looks up the child objects again, so UpdateParam can be rerun to refresh the row.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace League2Select {
    public class League2RentalOne : MonoBehaviour
    {
        private Main_League2Select      _root;
        private SubWnd_RentalSelect     _rental_select;
        private League2UserInfoData     _rental_user_data;
        private StdChara.CharaDataEx    _rental_chara_data;


        public void Startup(
            Main_League2Select  root, 
            SubWnd_RentalSelect rental_select,
            League2UserInfoData rental_user_data,
            StdChara.CharaDataEx
            rental_chara_data )
        {
            _root               = root;
            _rental_select      = rental_select;
            _rental_user_data   = rental_user_data;
            _rental_chara_data  = rental_chara_data;
            UpdateParam();
        }

        public void UpdateParam()
        {
            GameObject  icon_1_obj          = Common.GetFindGameObj_formPath( this.gameObject, "Icon" );
            GameObject  status_1_obj        = Common.GetFindGameObj_formPath( this.gameObject, "status 1" );
            GameObject  chara_name_obj      = Common.GetFindGameObj_formPath( this.gameObject, "chara_name_set" );
            GameObject  rarity_emblem_obj   = Common.GetFindGameObj_formPath( this.gameObject, "rarity_emblem" );
            GameObject  owner_info_obj      = Common.GetFindGameObj_formPath( this.gameObject, "owner_info" );

            GameObject  btn_detail          = Common.GetFindGameObj_formPath( this.gameObject, "btn_rental_user_detail" );
            GameObject  btn_rental          = Common.GetFindGameObj_formPath( this.gameObject, "btn_rental_submit" );


            // The friend mark is looked up without a check, while the NPC mark may be missing and
            // is null-checked wherever it is used.
            GameObject  if_friend   = Common.GetFindGameObj_formPath( owner_info_obj, "_if_friend" );
            if_friend.SetActive( false );

            GameObject  if_npc      = Common.GetFindGameObj_formPath( owner_info_obj, "_if_npc" );
            if( if_npc != null ){
                if_npc.SetActive( false );
            }


            // An NPC owner gets only the NPC mark. The friend list is scanned for non-NPC owners,
            // and also when the row has no NPC mark object.
            if( if_npc != null
            &&  _rental_user_data.isNpc() == true ){
                if_npc.SetActive( true );
            }
            else {
                // Linear scan of the root's friend id list; the mark is shown on the first id
                // equal to the owner's user id.
                List<int>   list    = _root.GetFriendIdList();
                for( int i = 0; i < list.Count; i++ ){
                    int idx = list[ i ];
                    if( idx == _rental_user_data.GetOwnerUserId() ){
                        if_friend.SetActive( true );
                        break;
                    }
                }
            }


            // レンタル選手のアイコン
            ObjectIcon  o_icon  = icon_1_obj.GetComponent<ObjectIcon>();
            o_icon.SetIcon( _rental_chara_data, ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH, true );
            // The first badge pass uses event id 0 together with the league type, league id and
            // division id currently selected on the root.
            o_icon.SetEventPointUp( _rental_chara_data, 0, _root.GetSelectLeagueType(), _root.GetSelectLeagueId(), _root.GetSelectDivisionId() );


            // レンタル選手のステータス
            PresetParam p       = status_1_obj.GetComponent<PresetParam>();
            PresetName  p_name  = chara_name_obj.GetComponent<PresetName>();
            RarityEmblem rp     = rarity_emblem_obj.GetComponent<RarityEmblem>();

            p.SetParam( _rental_chara_data, true );
            p_name.SetParam( _rental_chara_data );
            rp.SetRarity( _rental_chara_data );

            // In exhibition mode the event id comes from the selected exhibition; otherwise it
            // comes from the league of the selected division. It stays 0 when nothing is selected.
            int event_id = 0;
            if( _root.IsExhibitionMode() == true ){
                Exhibition2DataM    exhibition_data_m   = _root.GetSelectExhibision();
                if( exhibition_data_m != null ){
                    event_id = exhibition_data_m._event_id;
                }
            }
            else {
                League2DivisionDataM            division_data_m     = _root.GetSelectLeagueDivision();
                if( division_data_m != null ){
                    event_id = division_data_m.GetLeagueDataM()._event_id;
                }
            }

            // Only a positive event id triggers a second SetEventPointUp call, keyed by the event
            // with no league (LEAGUE_TYPE.NONE, -1, -1).
            if( event_id > 0 ){
                o_icon.SetEventPointUp( _rental_chara_data, event_id, LEAGUE_TYPE.NONE, -1, -1 );
            }


            // レンタル選手のオーナー情報
            Common.SetFindTextVal2( owner_info_obj, "_dytext_owner_name", _rental_user_data.GetOwnerName() );
            if( _rental_user_data.isNpc() == true ){
                Common.SetFindTextVal2( owner_info_obj, "_dytext_owner_league", "????" );
            }
            else {
                // The owner's deepest division is shown as its league's name followed directly by
                // the division name, with no separator.
                League2DivisionDataM    owner_division_data_m   = _root.GetRentalUserDeepestDivisionM( _rental_user_data.GetOwnerUserId() );
                string                  owner_league_name_str   = string.Empty;
                if( owner_division_data_m != null ){
                    owner_league_name_str = GameMgr.GetInstance().GetLeagueDataM( owner_division_data_m._league_id )._name + owner_division_data_m._name;
                    Common.SetFindTextVal2( owner_info_obj, "_dytext_owner_league", owner_league_name_str );
                }
                else {
                    // Without a deepest division, both the label and the value text are cleared.
                    Common.SetFindTextVal2( owner_info_obj, "text_owner_league", string.Empty );
                    Common.SetFindTextVal2( owner_info_obj, "_dytext_owner_league", string.Empty );
                }
            }

            Common.SetFindTextVal2( owner_info_obj, "flag_owner_level/_dytext_owner_lv", _rental_user_data.GetOwnerLvStr() );

            // Both handlers read the fields when clicked, so they act on whatever data the row
            // holds at that moment.
            btn_detail.GetComponent<ButtonAction>().SetActionFunction(
                () => {
                    _rental_select.SetDetailWindow( _rental_chara_data, _rental_user_data );
                } );

            btn_rental.GetComponent<ButtonAction>().SetActionFunction(
                () => {
                    _rental_select.SetRentalCharaData( _rental_user_data, _rental_chara_data );
                } );


            // The name and status objects are activated last, after their contents have been set.
            chara_name_obj.SetActive( true );
            status_1_obj.SetActive( true );        

        }
    }
}
