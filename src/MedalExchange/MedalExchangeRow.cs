/*
 * Fills one row of a medal exchange list with either a character reward or an ordinary item,
 * together with the cost count and the icon of the currency item, and wires the row's exchange and
 * detail buttons to callbacks supplied by the caller. Init must run for each entry. It first calls
 * findObj, which caches child widgets by hierarchy path, and then branches on the reward type. For
 * characters, UpdateOverLay checks the reward against a list of encoded character values and the
 * player's owned character data. That check decides whether a stop or lock overlay covers the row
 * and whether the exchange button is marked invalid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameLib;

namespace MedalExchange
{
    public class MedalExchangeRow : MonoBehaviour
    {
        /// <summary>
        /// Caption shown with the stop icon when UpdateOverLay blocks an exchange because the
        /// character, or that exact costume, is already owned.
        /// </summary>
        private const string TEXT_OVER_LAY_STOP = "獲得済選手は交換できません";
        /// <summary>
        /// Caption shown with the lock icon when the character is not owned and the entry carries a
        /// nonzero _lock_flg.
        /// </summary>
        private const string TEXT_OVER_LAY_LOCK = "衣装は選手所持で解放";

        /// <summary>
        /// Groups the widgets that exist only for character rewards, so the item branch of Init can
        /// hide them all in one call.
        /// </summary>
        private class RowCharaData
        {
            public PositionPanel _position;
            public GameObject _status_obj;
            public TextUnit _text_shoot;
            public TextUnit _text_dribble;
            public TextUnit _text_pass;
            public TextUnit _text_technic;
            public TextUnit _text_stamina;
            public ScoutResult.RarityIcon _rarity;

            /// <summary>
            /// Toggles the position panel, the rarity icons and the status container; the
            /// individual stat texts sit under the status object, so hiding it hides them too.
            /// </summary>
            public void SetActive(bool active)
            {
                _position.gameObject.SetActive(active);
                _rarity.gameObject.SetActive(active);
                _status_obj.gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Callback run by the exchange button; it receives the row's item data.
        /// </summary>
        public delegate void OpenDialogFunc( MedalExchangeItemDataM medal_exchange_data_m );
        /// <summary>
        /// Callback run by the detail button; it receives the row's item data.
        /// </summary>
        public delegate void OpenDetailFunc(MedalExchangeItemDataM medal_exchange_data_m);

        private RowCharaData _row_chara_data = new RowCharaData();

        private ObjectIcon _icon;
        private TextUnit _name;
        private TextUnit _furigana;
        
        private ButtonAction _detail_btn;
        
        private SpriteRenderer _use_item_icon_sprite;
        private TextUnit _use_item_num;
        private ButtonAction _exchange_btn;

        private GameObject _over_lay_obj;
        private GameObject _over_lay_lock;
        private GameObject _over_lay_stop;
        private TextUnit _over_lay_text;

        /// <summary>
        /// Finds each widget from a fixed child path, but only where the cached field is still
        /// null, so repeated Init calls on a reused row do no further lookups. The paths are
        /// relative to this row, except the overlay children, which are searched under the overlay
        /// object.
        /// </summary>
        public void findObj()
        {
            if( _icon == null )
            {
                _icon = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/Icon").GetComponent<ObjectIcon>();
            }
            if( _name == null )
            {
                _name = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/chara_name_set/texts/_dytext_name").GetComponent<TextUnit>();
            }
            if( _furigana == null )
            {
                _furigana = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/chara_name_set/texts/_dytext_furigana").GetComponent<TextUnit>();
            }
            
            if(_row_chara_data._status_obj == null )
            {
                _row_chara_data._status_obj = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/status");
            }      
            if( _row_chara_data._position == null )
            {
                _row_chara_data._position = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/status/PositionPanel").GetComponent<PositionPanel>();
            }
            if( _row_chara_data._text_shoot == null )
            {
                _row_chara_data._text_shoot = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/status/status1/_dytext_status").GetComponent<TextUnit>();
            }      
            if( _row_chara_data._text_dribble == null )
            {
                _row_chara_data._text_dribble = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/status/status2/_dytext_status").GetComponent<TextUnit>();
            }
            if( _row_chara_data._text_pass == null )
            {
                _row_chara_data._text_pass = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/status/status3/_dytext_status").GetComponent<TextUnit>();
            }
            if( _row_chara_data._text_technic == null )
            {
                _row_chara_data._text_technic = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/status/status4/_dytext_status").GetComponent<TextUnit>();
            }
            if( _row_chara_data._text_stamina == null )
            {
                _row_chara_data._text_stamina = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/status/stamina_gage/_dytext_status").GetComponent<TextUnit>();
            }

            if( _detail_btn == null )
            {
                _detail_btn = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/btn_detail").GetComponent<ButtonAction>();
            }

            if( _use_item_num == null )
            {
                _use_item_num = Common.GetFindGameObj_formPath(gameObject, "_dytext_status").GetComponent<TextUnit>();
            }
            if( _use_item_icon_sprite == null )
            {
                _use_item_icon_sprite = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/use_item_icon").GetComponent<SpriteRenderer>();
            }
            if( _exchange_btn == null )
            {
                _exchange_btn = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/btn_exchange").GetComponent<ButtonAction>();
            }

            if( _row_chara_data._rarity == null )
            {
                _row_chara_data._rarity = Common.GetFindGameObj_formPath(gameObject, "_case_not_empty/rarity_icons").GetComponent<ScoutResult.RarityIcon>();
            }
            
            // The caption, stop icon and lock icon are looked up only in the same call that finds
            // the overlay object; once the overlay is cached, these three are not searched again.
            if( _over_lay_obj == null )
            {
                _over_lay_obj = Common.GetFindGameObj_formPath(gameObject, "overlay");
                if( _over_lay_text == null )
                {
                    _over_lay_text = Common.GetFindGameObj_formPath(_over_lay_obj, "_dytext_caution").GetComponent<TextUnit>();
                }
                if( _over_lay_stop == null )
                {
                    _over_lay_stop = Common.GetFindGameObj_formPath(_over_lay_obj, "icon_stop");
                }
                if( _over_lay_lock == null )
                {
                    _over_lay_lock = Common.GetFindGameObj_formPath(_over_lay_obj, "icon_lock");
                }
            }
        }

        /// <summary>
        /// Populates the row from one exchange entry. medal_exchange_data_m supplies the currency
        /// item id, medal_exchange_item_data_m supplies the reward and its cost, and chara_list
        /// holds the encoded character values handed to UpdateOverLay. The two callbacks are bound
        /// to the buttons at the end of the method.
        /// </summary>
        public void Init(MedalExchangeDataM medal_exchange_data_m, MedalExchangeItemDataM medal_exchange_item_data_m, List<string> chara_list, OpenDialogFunc func, OpenDetailFunc open_detail_func )
        {
            findObj();

            _use_item_num.SetText( Common.GetValueCommaStr(medal_exchange_item_data_m._use_item_num ) );
            // The currency icon uses the item master's image id as a sprite name, loaded from the
            // scout icon atlas path.
            ItemManager.ItemData use_item_data = ItemManager.GetItemData(medal_exchange_data_m._use_item_id );
            Sprite sprite = DelaySprite.GetSprite("scout/scout_icon_Delay.png", use_item_data._image_id.ToString() );
            
            _use_item_icon_sprite.sprite = sprite;
            
            // Character rewards show stats, rarity and the ownership overlay; every other object
            // type takes the else branch, which hides those widgets.
            if( medal_exchange_item_data_m._item_obj_data._type == ObjectManager.OBJECT_TYPE_CHARA )
            {
                _icon.SetIcon(medal_exchange_item_data_m._item_obj_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH );
                _name.SetText(medal_exchange_item_data_m._item_obj_data._chara_data._name);
                _furigana.SetText(medal_exchange_item_data_m._item_obj_data._chara_data._furigana);
                //===== chara_data
                int chara_id = medal_exchange_item_data_m._item_obj_data._id;
                // Base stats come from the character master record; its grow type supplies the
                // position aptitude shown in the position panel.
                CharaMasterData m_data = GameMgr.GetInstance().GetCharaMasterData(chara_id);
                CharaUtil util = GameMgr.GetInstance().GetCharaUtil();
                var proper_data = GameMgr.GetInstance().GetGrowTypeData(m_data._type);
                _row_chara_data._position.SetProper(proper_data._proper);
                // The reward's _extra value serves as its star rarity, both for the rarity icons
                // and for the stat bonuses below.
                int star = medal_exchange_item_data_m._item_obj_data._extra;
                _row_chara_data._rarity.SetRarity(star);
                
                // Shoot, dribble, pass and technic each add a CharaUtil rarity bonus to the master
                // value at indexes 0 to 3, while stamina at index 4 is shown unchanged. For
                // example, a master shoot of 50 with a bonus of 12 for this star count displays
                // 62.
                int param_shoot = m_data._param[0] + util.GetCharaRarityParamShoot(chara_id, star, 1) ;
                _row_chara_data._text_shoot.SetText( param_shoot.ToString() );
                
                int param_dribble = m_data._param[1] + util.GetCharaRarityParamDribble(chara_id, star, 1);
                
                _row_chara_data._text_dribble.SetText( param_dribble.ToString() );
                int param_pass =  m_data._param[2] + util.GetCharaRarityParamPass(chara_id, star, 1);
                
                _row_chara_data._text_pass.SetText( param_pass.ToString() );
                int param_technic = m_data._param[3] +  util.GetCharaRarityParamTechnic(chara_id, star, 1);
                
                _row_chara_data._text_technic.SetText( param_technic.ToString() );
                _row_chara_data._text_stamina.SetText( m_data._param[4].ToString() );
                _row_chara_data.SetActive(true);
                
                // Sets the overlay and the exchange button's invalid flag; the detail button is
                // shown only in this branch.
                UpdateOverLay(medal_exchange_item_data_m, chara_list);
                _detail_btn.gameObject.SetActive(true);
            }
            else
            {
                // A non-character reward gets an icon built from its object type, cast to the icon
                // type, and from the item's image id.
                _icon.SetIcon( 
                    (ObjectIcon.TYPE)medal_exchange_item_data_m._item_obj_data._type,
                    ObjectIcon.SIZE.SIZE_76,
                    medal_exchange_item_data_m._item_obj_data._item_data._image_id,
                    0, 0,
                    ObjectIcon.FRAME.NOT_TOUCH );
                string obj_name = medal_exchange_item_data_m._item_obj_data._object_name;
                // A quantity above 1 is appended to the name, so an object named Ball with _num 3
                // displays Ball×3; a quantity of 1 or less shows the name alone.
                if( medal_exchange_item_data_m._item_obj_data._num > 1 )
                {
                    obj_name += "×" + medal_exchange_item_data_m._item_obj_data._num;
                }
                _name.SetText(obj_name);
                // Item rows have no reading, stats, detail button or overlay, and their exchange
                // button is always left valid.
                _furigana.gameObject.SetActive(false);
                _row_chara_data.SetActive(false);
                _detail_btn.gameObject.SetActive(false);
                _over_lay_obj.SetActive(false);
                _exchange_btn._invalid_flg = false;
            }
            
            // Both closures capture the entry passed to this call, so a press reports that entry
            // to the caller's callback.
            _exchange_btn.SetActionFunction(
                delegate
                {
                    func.Invoke(medal_exchange_item_data_m);
                }
            );
            
            // The detail handler is bound for item rows too, even though its button is hidden
            // there.
            _detail_btn.SetActionFunction(
                delegate
                {
                    open_detail_func.Invoke(medal_exchange_item_data_m);
                }
            );
        }
        
        /// <summary>
        /// Sets the overlay and the exchange button's _invalid_flg for a character reward from two
        /// flags. id_match is set when the character appears in chara_list or in the owned
        /// character data. id_costume_match is set when the same pose and costume pair is found in
        /// either source.
        /// </summary>
        private void UpdateOverLay(
            MedalExchangeItemDataM medal_exchange_item_data_m,
            List<string> chara_list )
        {
            int id = medal_exchange_item_data_m._item_obj_data._id;
            int pose = medal_exchange_item_data_m._item_obj_data._chara_pose;
            int costume = medal_exchange_item_data_m._item_obj_data._chara_costume;
            // Starts valid; only the stop and lock outcomes below set the flag to true.
            _exchange_btn._invalid_flg = false;

            bool id_match = false;
            bool id_costume_match = false;
            
            // キャラの衣装があるか確認
            if( chara_list.Count > 0 )
            {
                // Each string is parsed as an integer and split by StdChara.CharaFormat into
                // chara_id, pose and costume; a string that is not a valid integer makes int.Parse
                // throw. Only entries whose chara_id equals the reward's id can set either flag.
                foreach( string span_chara_data_str in chara_list )
                {
                    Dictionary<string, int> span_chara_data = StdChara.CharaFormat(int.Parse(span_chara_data_str) );
                    if( id == span_chara_data["chara_id"] )
                    {
                        id_match = true;
                        if( pose == span_chara_data["pose"] && costume == span_chara_data["costume"] )
                        {
                            id_costume_match = true;
                        }
                    }
                }
            }
            // Owned character data, when present, counts as an id match, and its appearance
            // dictionary is checked for the key built by the two-argument CharaFormat from the
            // reward's pose and costume.
            StdChara.CharaDataEx chara_data_ex = GameMgr.GetInstance().GetCharaData_fromCharaId(id);
            if( chara_data_ex != null )
            {
                id_match = true;
                string char_costume_key = StdChara.CharaFormat(pose, costume);
                if( chara_data_ex._appearance_data.ContainsKey(char_costume_key) == true )
                {
                    id_costume_match = true;
                }
            }
            
            // 通常衣装ならストップ
            if( pose == 0 && costume == 0 )
            {
                // For pose 0 with costume 0, owning the character in any pose or costume is enough
                // to block the exchange.
                if( id_match == true )
                {
                    _over_lay_obj.SetActive(true);
                    _over_lay_lock.SetActive(false);
                    _over_lay_stop.SetActive(true);
                    _over_lay_text.SetText2(TEXT_OVER_LAY_STOP,0,false);
                    _exchange_btn._invalid_flg = true;
                }
                else
                {
                    _over_lay_obj.SetActive(false);
                }
            }
            else
            {
                // A reward with any other pose or costume has three outcomes. If both the
                // character and the costume are found, the stop overlay is shown. If the character
                // is found without the costume, the row stays open for exchange. If the character
                // is not found, the lock overlay is shown only when _lock_flg is nonzero.
                if( id_match == true )
                {
                    // 衣装もあるならストップ
                    if( id_costume_match == true )
                    {
                        _over_lay_obj.SetActive(true);
                        _over_lay_lock.SetActive(false);
                        _over_lay_stop.SetActive(true);
                        _over_lay_text.SetText2(TEXT_OVER_LAY_STOP,0,false);
                        _exchange_btn._invalid_flg = true;
                    }
                    else
                    {
                        // なければ表示なし
                        _over_lay_obj.SetActive(false);
                    }
                }
                else
                {
                    // キャラがいなかったらロックか表示なしかを見る
                    if( medal_exchange_item_data_m._lock_flg == 0 )
                    {
                        _over_lay_obj.SetActive(false);
                    }
                    else
                    {
                        // Lock also marks the button invalid, so an unowned character's costume
                        // cannot be exchanged while its entry is locked.
                        _over_lay_obj.SetActive(true);
                        _over_lay_lock.SetActive(true);
                        _over_lay_stop.SetActive(false);
                        _over_lay_text.SetText2(TEXT_OVER_LAY_LOCK,0,false);
                        _exchange_btn._invalid_flg = true;
                    }
                }
            }
        }
    }
}
