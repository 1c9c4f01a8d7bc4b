/*
 * Drives the game record scene through the CommonManager lifecycle. InitScene hands the shared
 * HttpLoader and the StdRecord component to GameRecordInfoList and starts the background and
 * character icon loads. IsStartSceneOK holds the scene until the menu, those loads and every HTTP
 * request have finished. The second phase requests an icon asset for each item record, waits on
 * the same asset key, then has the info list build its display. DestoryScene releases the assets
 * under both keys.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

using GameLib;

namespace GameRecord
{
    public class GameRecordManager : CommonManager
    {
        /// <summary>
        /// The background and the item icons both load under this key, so a single IsEndLoadAsset
        /// check covers them together.
        /// </summary>
        private const string ASSET_LOAD_KEY = "GameRecordManager";
        private const string ASSET_CTRL_KEY = "GameRecordManager";

        /// <summary> 背景スクロールコンポーネント </summary>
        [SerializeField]
        private ScrollControl _scroll;

        /// <summary> カメラスクロールコンポーネント </summary>
        [SerializeField]
        private ScrollControlListCamera _list_camera;

        /// <summary>
        /// Both components are fetched from this same GameObject in InitScene, so they must be
        /// attached alongside this manager.
        /// </summary>
        private GameRecordInfoList _game_record_info_list;

        private Data.StdRecord _std_record;

        private HttpLoader _http_loader = new HttpLoader();

        /// <summary>
        /// シーン最初化
        /// </summary>
        public override void InitScene()
        {
            _game_record_info_list = GetComponent<GameRecordInfoList>();
            _std_record = GetComponent<Data.StdRecord>();

            LoadBGAsset(ASSET_LOAD_KEY);

            GameMgr.GetInstance().StartLoad_CharaIcon();

            // The info list receives the loader whose completion IsStartSceneOK checks, and the
            // record component that the later steps read.
            _game_record_info_list.InitItemList(_http_loader, _std_record);

            //背景スクロール開始
            if (_scroll != null && _scroll.gameObject.activeSelf)
            {
                // Scrolling starts only when the background scroller is assigned and its object is
                // active.
                _scroll.Init(0, true);
                _scroll.ScrollIn(0);
            }
        }

        /// <summary>
        /// シーン最初化
        /// </summary>
        public override bool IsStartSceneOK()
        {
            // Returning here means the load checks below are not evaluated until the menu is
            // ready.
            if (!GameMgr.GetInstance().IsFinishInitMenu())
                return false;

            if (_http_loader.IsCmpAll() && !GameMgr.GetInstance().IsLoading_CharaIcon() && GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_LOAD_KEY))
            {
                return true; //結果の表示準備完了
            }

            return false;
        }

        public override void StartScene()
        {
            SetupBG();
        }

        /// <summary>
        /// シーン最初化2
        /// </summary>
        public override void InitScene_Step2()
        {
            //　アイテムアイコン取得
            List<Data.StdRecord.RecordItemData> data = _std_record.GetItemRecordData();
            Common.Log2("item_num:" + data.Count, Common.LOG_TYPE.DEBUG1);
            // Each record entry calls StartLoadAsset_Item, including entries that repeat an item
            // id. An empty record list adds no requests, so the step-2 check then depends only on
            // earlier loads under the key.
            foreach (Data.StdRecord.RecordItemData each_data in data)
            {
                Common.Log2("itemId:" + each_data._item_id, Common.LOG_TYPE.DEBUG1);
                GameAssetMgr.GetInstance().StartLoadAsset_Item(this, each_data._item_id, ASSET_LOAD_KEY);
            }
        }

        /// <summary>
        /// シーン最初化2
        /// </summary>
        public override bool IsStartSceneOK_Step2()
        {
            //アイテムアイコンロード終了 
            if (!GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_LOAD_KEY))
                return false;

            return true;
        }


        public override void StartScene_Step2()
        {
            // Builds the record display from the data fetched during the first phase.
            _game_record_info_list.Init(_std_record);
        }


        public override void UpdateAfter()
        {
        }

        public override void DestoryScene()
        {
            GameAssetMgr.GetInstance().ReleaseAsset(ASSET_CTRL_KEY, false);
            GameAssetMgr.GetInstance().ReleaseAsset(ASSET_LOAD_KEY, false);
        }

    }
}
