/*
 * Bonus-reward dialog that rebuilds its scroll list from a list of dictionaries. It clears the
 * list and sets a fixed title. For each entry it loads and instantiates the row prefab, fills it
 * through OmakePrefab.SetData, parents and places it, and registers it with the scroll list. The
 * scroll bar is rescaled once at the end.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScoutResult
{
    public class OmakeWindow : ConfirmBase
    {
        /// <summary>描画物親.</summary>
        [SerializeField]
        private GameObject _obj_list_parent;

        /// <summary>リストコントロール.</summary>
        [SerializeField]
        private ScrollControlList _scroll_control_list;

        /// <summary>
        /// データセットアップ.
        /// </summary>
        /// <param name="omakeList"></param>
        ///  キャラかアイテム ID 個数
        public void SetData(List<Dictionary<string, int>> omakeList)
        {
            // リスト要素削除.
            _scroll_control_list.SetNum(0);

            // The title text is found by name under the child object "Dialog", so both names must
            // exist in the prefab hierarchy.
            var title = Common.GetFindGameObj(
                Common.GetFindGameObj(this.gameObject, "Dialog"), "text_title_recieve")
                    .GetComponent<TextUnit>();
            title.SetText("アイテムは受取Boxから受け取ってください。");

            // リスト設定.
            for (int i = 0; i < omakeList.Count; i++)
            {
                // リスト要素生成.
                var listElem = Instantiate(
                    Resources.Load("Prefabs/ScoutResult/omakePrefab"))
                    as GameObject;

                var item = listElem.GetComponent<OmakePrefab>();
                item.SetData(omakeList[i]);

                // 配置調整.
                listElem.transform.parent = _obj_list_parent.transform;
                // GetListPos(-1) is read before AddNum, so it gives the slot for the element being
                // added. z is forced to 0 to keep the row in the list plane.
                Vector3 lp
                    = _scroll_control_list.GetListPos(-1);
                lp.z = 0.0f;
                listElem.transform.localPosition = lp;

                _scroll_control_list.AddNum(listElem, -1.0f);
            }

            // The bar is rescaled only after every row has been added, so its size matches the
            // final count.
            ScrollControlListBar scroll_bar = _scroll_control_list.GetBar();
            if (scroll_bar != null)
            {
                scroll_bar.SetScale();
            }
        }
    }
}
