/*
 * Shows the player's item record as a scrolling list. SetItemData reads the item entries, writes
 * their count to the header label and rebuilds the list. Rebuilding empties the ScrollControlList
 * on _item_data_list, then clones the template once per entry, fills its icon, name and quantity,
 * and registers it before the scroll bar is rescaled.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using GameLib;

namespace GameRecord
{
    public class GameRecordItemInfo : MonoBehaviour
    {
        [SerializeField]
        private GameObject _item_data_list;
        [SerializeField]
        private GameObject _base_list_obj;
        [SerializeField]
        private TextUnit _pos_item_num;

        public void SetItemData(Data.StdRecord std_record)
        {
            List<Data.StdRecord.RecordItemData> data = std_record.GetItemRecordData();
            // "#,0" adds group separators, so 1234 items shows as "1,234" under a comma culture.
            // An empty list shows "0".
            _pos_item_num._text = data.Count.ToString("#,0");
            fnc_createItemList(data);
        }



        /// <summary>リスト初期化</summary>
        private void fnc_deleteItemList()
        {
            ScrollControlList _itemList = _item_data_list.GetComponent<ScrollControlList>();

            Common.DeleteChildAll(_item_data_list);
            _itemList.ClearObjectList();
            _itemList.ClearRendererList();
            _itemList.SetNum(0);
            Debug.Log("アイテムリストリセット");
        }

        /// <summary>リスト作成</summary>
        private void fnc_createItemList(List<Data.StdRecord.RecordItemData> src_list)
        {
            //リスト初期化
            ScrollControlList _itemList = _item_data_list.GetComponent<ScrollControlList>();
            // Clearing first means repeated calls replace the nodes from an earlier record rather
            // than add to them.
            fnc_deleteItemList();
            for (int _i = 0; _i < src_list.Count; _i++)
            {
                GameObject _node = Object.Instantiate(_base_list_obj);
                // The clone is activated explicitly, so the template object itself can stay
                // hidden.
                _node.SetActive(true);
                fnc_setupListNode(_node, src_list[_i]);
                // The node gets the list's current count as its index before AddNum registers it,
                // so entries take indices 0, 1, 2 and so on in source order.
                _itemList.SetObjectParam(ref _node, _itemList.GetNum());
                _itemList.AddNum(_node, -1.0f, -1.0f);
            }


            // The bar is rescaled after the loop, so it matches the final number of entries.
            ScrollControlListBar _bar = _itemList.GetBar();
            if (_bar != null)
                _bar.SetScale();

            Debug.Log("アイテムリスト作成");
        }

        /// <summary>リストに表示するアイテム作成</summary>
        private static void fnc_setupListNode(GameObject list_node, Data.StdRecord.RecordItemData list_data)
        {
            GameObject _icon_obj = Common.GetFindGameObj(list_node, "Icon");
            ObjectIcon _icon = _icon_obj.GetComponent<ObjectIcon>();
            _icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_96, list_data._item_id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);

            Common.SetFindTextVal(list_node, "_dytext_item_name", list_data._item_name);
            Common.SetFindTextVal(list_node, "_dytext_count", list_data._item_num.ToString("#,0"));
        }

    }
}
