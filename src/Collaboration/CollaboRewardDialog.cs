/*
 * Shows a dialog that lists collaboration rewards in a scrolling list. On the first Open the list
 * is found, given a row prefab whose callbacks bind each CollaboRewardRow to its RewardData, then
 * filled and laid out. Every Open then shows the dialog and re-enables the list camera.
 */
using GameLib;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Collaboration
{
    public class CollaboRewardDialog : ConfirmBase
    {
        /// <summary>
        /// チェック済み
        /// </summary>
        private bool is_chk = false;

        /// <summary>
        /// オープン
        /// </summary>
        public void Open(List<RewardData> reward_data_list)
        {
            // 初期化
            if (!is_chk)
            {
                // 初期化済み
                is_chk = true;

                // コンポーネント初期化
                if (_scroll_list == null)
                {
                    // The list is looked up by path only when it is not already assigned, so a
                    // reference set beforehand is kept.
                    _scroll_list = Common.GetFindGameObj_formPath(gameObject, "Scroll/ScrollList/Tab1/Window/List/List").GetComponent<ScrollControlList>();
                }

                // Because of the is_chk guard, this setup runs once per dialog. A later Open with
                // another list still shows the rewards from the first call.
                GameObject prefab = Resources.Load<GameObject>("Prefabs/Collaboration/CollaboRewardRow");

                _scroll_list.SetNum(0);
                _scroll_list.SetUseBaseObject(true);
                _scroll_list.SetReverseOffset(0);
                // Both callbacks bind a row the same way. Each list item is cast back to
                // RewardData, so every entry passed in must be one.
                _scroll_list.CreateBaseObject(prefab, 8, (ScrollControlListObject _self, System.Object _temp) =>
                {
                    CollaboRewardRow _scr = _self.GetComponent<CollaboRewardRow>();
                    _scr.SetData((RewardData)_temp);
                }, (ScrollControlListObject _self, System.Object _temp) =>
                {
                    CollaboRewardRow _scr = _self.GetComponent<CollaboRewardRow>();
                    _scr.SetData((RewardData)_temp);
                });

                // リスト情報更新
                List<object> p_list = new List<object>();

                // The scroll list takes a list of objects, so the rewards are copied into one in
                // their given order.
                foreach (var reward_data in reward_data_list)
                {
                    p_list.Add(reward_data);
                }

                _scroll_list.SetBaseObjectList(p_list);
                _scroll_list.UpdatePos();
                _scroll_list.UpdateBaseObject(true);

                _scroll_list.GetBar().SetScale();
            }

            // ダイアログ表示
            On();

            // カメラの処理
            GameObject camera = Common.GetFindGameObj_formPath(gameObject, "Scroll/ScrollList/Tab1/List Camera");
            Common.Log2("List Camera pos z:" + camera.transform.position.z, Common.LOG.COMMON);
            // The camera components are enabled on every Open, including repeat calls that skip
            // the list setup.
            camera.GetComponent<Camera>().enabled = true;
            camera.GetComponent<CameraUtility>().enabled = true;
            camera.GetComponent<ScrollControlListCamera>().enabled = true;
            camera.GetComponent<BoxCollider2D>().enabled = true;
        }
    }
}
