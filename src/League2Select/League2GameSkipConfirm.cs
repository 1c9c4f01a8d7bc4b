/*
 * Fills the match-skip confirmation window for one division. It reads the skip ticket's item data
 * and the user's ticket count, shows the ticket icon, name and text, and previews one reward from
 * the division's league reward join list. It then shows either the enough-ticket panel or the
 * lack-ticket panel. The enough-ticket button calls SubWnd_DivisionConfirm.ExeSkip with the stored
 * division; the lack-ticket panel shows a shortage message. Show and Hide only toggle the
 * ConfirmBase, so the window shows whatever the last SetGameSkipConfirmData call set.
 */
using UnityEngine;
using GameLib;

namespace League2Select
{
    public class League2GameSkipConfirm : MonoBehaviour
    {
        private const int ITEM_ID_GAMESKIP_TICKET = 6;	// 試合スキップチケットのアイテムID
        private const int ITEM_ID_G = 4;				// GのアイテムID

        [SerializeField]
        private SpriteRenderer _ticket_icon_sprite_renderer;	// チケットのアイコンのスプライトレンダラー

        [SerializeField]
        private TextUnit _ticket_name_text_unit;				// チケットの名前のテキスト

        [SerializeField]
        private TextUnit _ticket_rem_text_unit;					// チケットの残数テキスト

        [SerializeField]
        private TextUnit _ticket_count_text_unit;				// チケットの枚数テキスト

        [SerializeField]
        private TextUnit _ticket_explain_text_unit;			// チケットの説明テキスト

        [SerializeField]
        private ObjectIcon _reward_icon;						// 報酬のアイコン

        [SerializeField]
        private TextUnit _reward_name_text_unit;				// 報酬の名前テキスト

        [SerializeField]
        private TextUnit _reward_explain_text_unit;			// 報酬の説明テキスト

        [SerializeField]
        private GameObject _obj_case_enough_ticket;			// 足りる時の画面

        [SerializeField]
        private GameObject _obj_case_lack_ticket;				// 足りない時の画面

        [SerializeField]
        private ConfirmBase _confirmBase;						// 確認画面のベース

        /// <summary>
        /// Kept as fields because the skip button's handler reads them when it is clicked, not when
        /// it is set up.
        /// </summary>
        private SubWnd_DivisionConfirm _subWnd;					// サブウィンドウ

        private League2DivisionDataM _divisionData;				// 対象とするディビジョン

        // 試合スキップ確認ウィンドウのデータを設定する
        public void SetGameSkipConfirmData(SubWnd_DivisionConfirm subWnd, League2DivisionDataM a_division_data)
        {
            _subWnd = subWnd; 
            _divisionData = a_division_data;

            ItemManager.ItemData ticket_data = ItemManager.GetItemData(ITEM_ID_GAMESKIP_TICKET);
            // The item holder is looked up by the item id as a string, so the int constant is
            // converted.
            int ticket_num = Singleton<UserItemHolder>.GetInstance().GetItemNum(ITEM_ID_GAMESKIP_TICKET.ToString());

            GameObject only_ticket_obj = Common.GetFindGameObj(this.gameObject , "reward");
            // The reward block stays hidden unless the loop below finds a qualifying reward node.
            only_ticket_obj.SetActive(false);

	        
	        // The sprite path is built from the ticket item id, and 0 is passed as the second
	        // SetSprite argument.
	        _ticket_icon_sprite_renderer.sprite = SpriteManager.SetSprite(Resource.GetPath(
				        Resource.Type.Item,
				        Resource.Kind.Icon,
				        ITEM_ID_GAMESKIP_TICKET
			        ) ,0);

            _ticket_name_text_unit.SetText(ticket_data._item_name);
            
            // The count is formatted by Common.GetValueCommaStr and placed after a fixed prefix.
            _ticket_count_text_unit.SetText("残り" + Common.GetValueCommaStr(ticket_num));

            _ticket_explain_text_unit.SetText(ticket_data._item_name + "を1枚使用して試合スキップすることが出来ます。", 16, false);
            
            {
	            // 通常報酬の参照。
	            System.Collections.Generic.List<RewardNode> reward_nodes = a_division_data.GetLeagueRewardData()._reward_join_list;
	            // Nodes whose _per_val is below 10000 are skipped, and the loop stops after the
	            // first node that passes. So only one reward is previewed, and with no such node
	            // the reward block stays hidden.
	            if (0 < reward_nodes.Count) {
	                for (int i = 0; i < reward_nodes.Count; i++) {
                        RewardNode data = reward_nodes[i];
                        if (data._per_val < 10000)
                            continue;

                        int num = data._num;
	                    ItemManager.ItemData item_data;
	                    string name = string.Empty;
	                    string comment = string.Empty;

                        only_ticket_obj.SetActive(true);
	                    // The node type is read as an int: 1 is a character, 2 an item and 3 G, as
	                    // the case comments say. Any other value leaves the name and comment empty
	                    // and the icon unchanged, but the block is still shown.
	                    switch ((int)data._type) {
	                        case 1:     // 選手
	                            {
	                                // Element 0 is the character id used for the name lookup;
	                                // elements 1 and 2 are passed to the icon as they are.
	                                int[] icon_id = data.CreateIconIdAry();
	
	                                StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData_fromCharaId(icon_id[0]);
	                                name = chara_data._name;
	                                comment = string.Empty;
	
	                                _reward_icon.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_76, icon_id[0], icon_id[1], icon_id[2]);
	                                // An _extra of -1 means no rarity override, so SetRarity is
	                                // called only for other values.
	                                int rarity = -1;
	                                if (data._extra != -1){
	                                    rarity = data._extra;
	                                }
	                                if (rarity != -1) {
	                                    _reward_icon.SetRarity(rarity);
	                                }
	                            }
	                            break;
	                        case 2:     // アイテム
	                            {
	                                item_data = ItemManager.GetItemData(data._id);
	                                // The amount follows a multiplication sign; for example, a
	                                // node with _num 3 shows the item name followed by ×3.
	                                name = item_data._item_name + "×" + num;
	                                comment = item_data._item_text;
	                                _reward_icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_76, data._id);
	                            }
	                            break;
	                        case 3:     // G
	                            {
	                                // G rewards take their name and text from the fixed G item id
	                                // rather than the node id, and the icon id is -1.
	                                item_data = ItemManager.GetItemData(ITEM_ID_G);
	                                name = item_data._item_name + "×" + num;
	                                comment = item_data._item_text;
	                                _reward_icon.SetIcon(ObjectIcon.TYPE.G, ObjectIcon.SIZE.SIZE_76, -1);
	                            }
	                            break;
	                    }
	
	                    _reward_name_text_unit.SetText(name);
	
	                    _reward_explain_text_unit.SetText(comment);

                        break;		// 報酬の抽出をやめる（有償チケットは常に一つの報酬しかない前提）

	                }
	            }
	        }
	        
	        // Both panels are hidden first so that repeated calls leave only the panel that
	        // matches the current count.
	        _obj_case_enough_ticket.SetActive(false);
            _obj_case_lack_ticket.SetActive(false);

            // 1枚以上で処理
            if (ticket_num >= 1) {
                _obj_case_enough_ticket.SetActive(true);
                
                ButtonAction ticket_use_button = Common.GetFindGameObj(_obj_case_enough_ticket, "btn_gameskip").GetComponent<ButtonAction>();
                // The lambda reads _divisionData when clicked, so a later call with another
                // division changes what this button skips.
                ticket_use_button.SetActionFunction(() => { _subWnd.ExeSkip(_divisionData); });
            }
            else {
                _obj_case_lack_ticket.SetActive(true);
                
                Common.SetFindTextVal(_obj_case_lack_ticket, "text", ticket_data._item_name + "が足りません");
           }
        }
        
        /// <summary>
        /// 確認ウィンドウを開く
        /// </summary>
        public void Show()
        {
            _confirmBase.On();
        }

        /// <summary>
        /// 確認ウィンドウを閉じる
        /// </summary>
        public void Hide()
        {
            _confirmBase.Off();
        }
    }
}
