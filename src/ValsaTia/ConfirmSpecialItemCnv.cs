/*
 * Runs a confirmation dialog for converting an item that a character holds into another item.
 * SetData reads both items' data and counts, fills in the title, name, explanation and before and
 * after counts, and stores the three ids. Init wires the use button to
 * ValsaTiaManager.ExeCnvCharaItem, with the counts read again when the button is pressed. Init
 * must run first, and SetData must run before the button is pressed, or the stored ids are still
 * 0.
 */
using UnityEngine;
using ValsaTia;
using GameLib; // Singletonのため

namespace ValsaTia
{
public class ConfirmSpecialItemCnv : ConfirmBase
{
    [SerializeField] private TextUnit _itemName;
    [SerializeField] private TextUnit _itemNameExplain;
    [SerializeField] private TextUnit _goldBefore;
    [SerializeField] private TextUnit _goldAfter;
    [SerializeField] private ButtonAction _useItemBtn;

    private ValsaTiaManager _manager;

    private int _item1_id;
    private int _item2_id;
    private int _chara_id;

    public void Init(ValsaTiaManager manager)
    {
        this._manager = manager;
        this._useItemBtn.SetActionFunction2(
            (aBtn) =>
            {
                UserItemHolder uih = Singleton<UserItemHolder>.GetInstance();
                // Counts are re-read when the button is pressed, so they may differ from the
                // values shown in SetData. Item1 is read from the character holder, as in SetData.
                CharaItemHolder cih = Singleton<CharaItemHolder>.GetInstance();
                int myItemNum = cih.GetItemNum( _chara_id, _item1_id.ToString() );
                int cnvItemNum = uih.GetItemNum( _item2_id.ToString() );
                
                this._manager.ExeCnvCharaItem( _item1_id, myItemNum, _item2_id, cnvItemNum );
            } );
    }

    public void SetData(int chara_id, int item1_id, int item2_id)
    {
        UserItemHolder uih = Singleton<UserItemHolder>.GetInstance();
        CharaItemHolder cih = Singleton<CharaItemHolder>.GetInstance();

        ItemManager.ItemData itemData1 = ItemManager.GetItemData(item1_id);
        ItemManager.ItemData itemData2 = ItemManager.GetItemData(item2_id);
        int myItemNum = cih.GetItemNum(chara_id, itemData1._item_id.ToString() );
        int cnvItemNum = uih.GetItemNum(itemData2._item_id.ToString());

        // タイトルの「ITEM_NAME」を置換する
        GameObject textTitleObj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/unlock_special/text_title");
        TextUnit textTitle = textTitleObj.GetComponent<TextUnit>();
        string title = textTitle._text;
        // ITEM_NAME1 is replaced first and does not match ITEM_NAME2, so each placeholder gets its
        // own item name.
        title = title.Replace("ITEM_NAME1", itemData1._item_name);
        title = title.Replace("ITEM_NAME2", itemData2._item_name);
        textTitle.SetText(title);

        this._itemName.SetText( itemData2._item_name );
        this._itemNameExplain.SetText( itemData2._item_text, 18 );

        // 余った分のゴールド
        string goldBeforeStr = string.Format( "{0}", cnvItemNum );
        // Shows item2's current count and its count after the whole item1 count is added; for
        // example, 3 of item1 and 10 of item2 show 10 and then 13.
        string goldAfterStr = string.Format("{0}", myItemNum + cnvItemNum);
        this._goldBefore.SetText(goldBeforeStr);
        this._goldAfter.SetText(goldAfterStr);

        // 今持ってるアイテムは0にして
        GameObject item2GoldObj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/unlock_special/item2_gold_confirm");
        // Shows item1 going from its current count down to 0.
        Common.SetFindTextVal2(item2GoldObj, "_dytext_heart_before", myItemNum.ToString());
        Common.SetFindTextVal2(item2GoldObj, "_dytext_heart_after", "0");

        this._useItemBtn.gameObject.SetActive(true);

        // The ids are stored last and read by the button handler set up in Init.
        this._item1_id = item1_id;
        this._item2_id = item2_id;
        this._chara_id = chara_id;
    }

}
}
