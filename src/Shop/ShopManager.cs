/*
 * Runs a Unity shop scene that sells items for real money, for hearts (VHeart) and for gold, and
 * shows a VIP level with its rewards and shop-reset counts. InitScene starts a coroutine that
 * fetches the get_shop response, turns it through SetData into four sorted sale lists and a VIP
 * level table, queues icon and banner downloads and waits for the payment plugin; only then can
 * IsStartSceneOK report ready and StartScene fill the widgets. Buttons mostly raise flags that
 * UpdateAfter reads once per frame to open dialogs or advance animations, while gold and heart
 * purchases run as coroutines that post to web endpoints and redraw the list they changed. Store
 * purchases end in PaymentCallback, which updates buy counts, recomputes the VIP level and may
 * start the level-up request. _buyStoreItem, the shared plus/minus counter and the VIP data kept
 * in UserDataManager are read by almost every dialog, so the order in which they are set matters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameLib;

namespace Shop
{
    /// <summary>
    /// ショップマネージャー.
    /// </summary>
    public class ShopManager : CommonManager
    {
        /// <summary>
        /// Relative path of a local database file that SetData reads only when the shop response
        /// carries no vip_base_data key; its rows are parsed into the same VIP level table as the
        /// server copy, so both sources must use the same column names.
        /// </summary>
        private const string EXPEDITION_DATA = "db/expedition_data_m.dat";

        #region Menu Object

        /// <summary>
        /// Scroll area reset in StartScene only when it is assigned and its GameObject is active;
        /// an inactive or unassigned scroll is skipped.
        /// </summary>
        [SerializeField]  private ScrollControl _scroll = null;     // スクロールオブジェクト

        /// <summary>
        /// Its current index picks the purchase flow everywhere in this class: 0 is the real-money
        /// store path, 1 the heart-priced confirm dialog and 2 the gold confirm dialog, as read in
        /// ExeBuyConfirm, ExeBuy and UpdateAfter.
        /// </summary>
        [SerializeField] private TabControl     _tabCtrl = null;    // タブ
        /// <summary>
        /// Tab bar GameObject, hidden in StartScene when the shop was opened from halftime, so only
        /// the first tab chosen there stays reachable.
        /// </summary>
        [SerializeField] private GameObject     _tabObj = null;     // タブ

        /// <summary>
        /// Point areas whose _dytext_own_hearts and _dytext_gold children are written by SetData,
        /// the gold purchase coroutine and updateGameTokenDisp, always formatted with thousands
        /// separators.
        /// </summary>
        [SerializeField] private GameObject _account_point = null;     // ポイントエリア(アカウントポイント)
        [SerializeField] private GameObject _chara_gold_point = null;  // ポイントエリア(キャラクター、ゴールドポイント)
        [SerializeField] private GameObject _gold_point = null;        // ポイントエリア(ゴールドポイント)

        [SerializeField] private NaviChara _navi_chara = null;

        /// <summary>
        /// One confirm dialog and one result dialog serve both gold and heart purchases; the
        /// fnc_ConfirmDialogView variants switch its gold or heart text panel, the item or
        /// character panel and the title text set in UpdateAfter.
        /// </summary>
        [SerializeField] private GameObject     _confirm_gold_dialog = null;// 購入確認ダイアログ
        [SerializeField] private GameObject     _result_gold_dialog = null; // 結果ダイアログ
        /// <summary>
        /// Quantity counter shared by both confirm dialogs; its Val is the quantity sent to the
        /// server and shown in the totals, and fnc_ResetPlusMinusButton restores its 1..100 range
        /// after every dialog close or completed purchase.
        /// </summary>
        [SerializeField] private PlusMinusBehaviour _gold_plus_minus = null;

        /// <summary>
        /// List widgets filled from _saleItemList, _saleVHeartItemList and _saleGoldItemList; every
        /// rebuild first deletes the children of the matching container below so old rows do not
        /// remain.
        /// </summary>
        [SerializeField] private StoreItemList _storeItemList = null;  // ストアアイテムリスト(アカウントアイテム)
        [SerializeField] private StoreItemList _storeVHeartItemList = null;  // ストアアイテムリスト(VHアイテム)
        [SerializeField] private StoreItemList _storeGoldItemList = null;  // ストアアイテムリスト(ゴールドアイテム)

        /// <summary>
        /// Containers whose children are the rows of the three list widgets; Common.DeleteChildAll
        /// is called on them before each rebuild.
        /// </summary>
        [SerializeField] private GameObject _account_item_list = null;
        [SerializeField] private GameObject _vheart_item_list = null;
        [SerializeField] private GameObject _gold_item_list = null;

        /// <summary>
        /// Holds one child per VIP level named by the level number, plus the Next text and the
        /// vip_level_btn, all configured in fnc_VipParamInit and updateGameTokenDisp.
        /// </summary>
        [SerializeField] private GameObject _vip_obj = null;
        [SerializeField] private GameObject _vip_dialog_confirm_obj = null;
        [SerializeField] private GameObject _vip_confirm_reward_list_obj = null;
        [SerializeField] private GameObject _vip_dialog_result_obj = null;
        [SerializeField] private GameObject _vip_result_reward_list_obj = null;
        [SerializeField] private GameObject _vip_dialog_goods_reset_obj = null;

        /// <summary>
        /// Animation objects whose Animator state time fnc_VipUpdate polls each frame to decide
        /// when to hide them.
        /// </summary>
        [SerializeField] private GameObject _vip_anime_vip_lvup_obj = null;
        [SerializeField] private GameObject _vip_anime_goods_reset_obj = null;
        /// <summary>
        /// Screen mask that fnc_VipUpdate shows while a list reset request runs or while _mask_flg
        /// is set during a store purchase.
        /// </summary>
        [SerializeField] private GameObject _goods_reset_mask_obj = null;
        [SerializeField] private GameObject _goods_reset_obj = null;
        /// <summary>
        /// Error dialog filled by PaymentCallback with a title, text and close action for each
        /// handled error code.
        /// </summary>
        [SerializeField] private ConfirmShopError   _purchaseErrorDialog = null;
        /// <summary>
        /// Heart count display refreshed after a heart purchase returns virtual_currancy_data.
        /// </summary>
        [SerializeField] private NumberDisp _numberDispHeart = null;
        #endregion


        /// <summary>
        /// Sale lists kept sorted by ascending SortNo; SetData replaces all four, while the
        /// purchase coroutines and PaymentCallback rebuild only the one they changed.
        /// </summary>
        private List<StoreItemInfo> _saleItemList = null;           // 販売アイテムリスト(アカウント)
        private List<StoreItemInfo> _saleGoldItemList = null;       // 販売アイテムリスト(ゴールド)
        private List<StoreItemInfo> _saleGoldCharaItemList  = null;       // 販売アイテムリスト(ゴールド)
        private List<StoreItemInfo> _saleVHeartItemList = null;     // 販売アイテムリスト  

        /// <summary>
        /// Static, so the buy counts recorded per sale Id in PaymentCallback outlive this scene
        /// instance and are shared by every ShopManager.
        /// </summary>
        public static Dictionary<string, int> _buyCountDic = new Dictionary<string, int>();

        /// <summary>
        /// SE names loaded in SceneAssetLoad and unloaded in DestoryScene; se_0107 is also played
        /// by the result dialog and the two VIP animations, so it must stay in this list.
        /// </summary>
        private readonly string[] _load_se = new string[]
        {
            "se_0107"       // SE: 金銭の増減
        };

        /// <summary>
        /// Holder queried by item id string: "1" for the hearts shown in the point areas and reset
        /// dialog, "2" for the paid hearts checked in the heart confirm dialog.
        /// </summary>
        private UserItemHolder  item_holder = Singleton<UserItemHolder>.GetInstance();
        /// <summary>
        /// With _pressBuyBtnTime this makes ExeBuy ignore repeat presses for five seconds while a
        /// store purchase is open; PaymentCallback clears it at the end of every result.
        /// </summary>
        private bool            _isNowBuyProcess = false;

        /// <summary>
        /// Item of the purchase in progress; the confirm dialogs, purchase coroutines, result
        /// dialog, PaymentCallback and fnc_VipLvUpChk all read it, so ExeBuy must set it before any
        /// of them run.
        /// </summary>
        private StoreItemInfo   _buyStoreItem = null;
        private DateTime        _pressBuyBtnTime;

        /// <summary>
        /// True once sceneInitCoroutine finishes; fnc_VipLvUP and fnc_ResetItemList also use it as
        /// a loop sentinel, setting it false when their assets are ready and back to true at the
        /// end, so IsStartSceneOK reports false in between.
        /// </summary>
        private bool    _isLoadEnd = false;                         // シーンの初期設定処理が正常に完了フラグ

        /// <summary>
        /// Raised by ExeBuy or by a quantity change and consumed by UpdateAfter on the next frame,
        /// which redraws and opens the confirm dialog once and clears it.
        /// </summary>
        private bool    _confirm_dialog_view_flg = false;           // 購入確認ダイアログ表示フラグ
        private bool    _result_dialog_view_flg = false;            // 購入結果ダイアログ表示フラグ
        /// <summary>
        /// Last counter value seen by UpdateAfter; when _gold_plus_minus.Val differs the player
        /// changed the quantity, so the confirm dialog is redrawn with new totals.
        /// </summary>
        private int     _set_buy_num = 0;                           // 設定購入数

        /// <summary>
        /// One dictionary per account item that has a banner name, in list order; onEndLoadImg
        /// writes the downloaded texture under "img" into it, and the list is handed to the account
        /// list widget.
        /// </summary>
        private List<object>    _bana_data_list;                    // バナー画像データリスト
        /// <summary>
        /// Purchase amount per amount_date string from the response, passed to the ConfirmAmount
        /// popup in ParamInit; a response without amount_data keeps the previous dictionary.
        /// </summary>
        private Dictionary<string,int> _amount_total = new Dictionary<string, int>();                   // 購入金額　テスト用    
        /// <summary>
        /// Popup created in ParamInit; the real-money tab opens it before a purchase and
        /// PaymentCallback adds each successful SalePrice to its running amount.
        /// </summary>
        private ConfirmAmount _confirm_amount = null;               // ポップアップ（クレジット用）

        /// <summary>
        /// True when the previous scene was the halftime scene; it selects the halftime footer,
        /// skips the menu request, hides the tabs and suppresses the login bonus notice.
        /// </summary>
        private bool   _shopIsHalfTime;                             // ショップ起動場所タグ(ハーフタイムからの流れか判定)
        
        /// <summary>
        /// Heart cost of a paid shop reset, sent as use_heart_num by fnc_ResetItemList and
        /// subtracted in the reset dialog preview.
        /// </summary>
        private int _reset_use_heart_num = 100;

        private List<ExchangeDataInfo>      _exchangeDataList               = new List<ExchangeDataInfo>();

        /// <summary>
        /// Static VIP level table; the code reads the row for level n at index n-1, so the rows
        /// must arrive in level order, and SetData rebuilds it on every load.
        /// </summary>
        private static List<ExpeditionBaseInfo> _base_expedition_data = null;

        /// <summary>
        /// Dialog flags raised by buttons or coroutines and consumed once by fnc_VipUpdate on the
        /// next UpdateAfter.
        /// </summary>
        private bool    _vip_comfirm_dialog_view_flg = false;           // VIP確認ダイアログ表示フラグ
        private bool    _vip_result_dialog_view_flg = false;            // VIP結果ダイアログ表示フラグ
        private bool    _vip_goods_reset_dialog_view_flg = false;       // VIPリセット確認ダイアログ表示フラグ
        /// <summary>
        /// Shared by both VIP animations so se_0107 plays only on the first frame of whichever
        /// animation starts after it is raised.
        /// </summary>
        private bool    _anime_first_flg = false;
        private bool    _vip_lvup_anime_view_flg = false;           // VIPLvアップアニメ表示フラグ
        private bool    _vip_goods_reset_anime_view_flg = false;        // VIPリセット確認ダイアログ表示フラグ
        /// <summary>
        /// Re-entry guard for fnc_ResetItemList; while true the reset mask is shown and further
        /// reset requests return at once.
        /// </summary>
        private bool    _do_reset_gold_data_flg = false;                // リセットの多重処理防止フラグ
        /// <summary>
        /// True while a store purchase or a VIP level-up is in flight; ExeBuyConfirm returns
        /// immediately while it is set.
        /// </summary>
        private bool    _do_vip_lvup_flg = false;                       // LvUpの多重処理防止フラグ
        private bool    _mask_flg = false;                              // マスクフラグ
        /// <summary>
        /// Makes the double-purchase caution appear only once per scene instance;
        /// CautionPurchaseWindow sets it before calling ExeBuyConfirm again.
        /// </summary>
        private bool    _isShowCautionWindow = false;

        /// <summary>
        /// Checks the peeked back scene before starting the load coroutine, because that coroutine
        /// reads _shopIsHalfTime to decide whether to request the menu and which footer to build.
        /// </summary>
        public override void InitScene()
        {
            // 戻ってきたシーンの取得
            string backScene = FadeManager.GetInstance().GetBackScenePeek();
            if(backScene == "league_game_halftime"){
                _shopIsHalfTime = true;
            }

            // シーン初期設定コルーチン
            StartCoroutine("sceneInitCoroutine");

            // StartCoroutine runs the coroutine only up to its first yield, and every path through
            // it yields at least once before setting _isLoadEnd, so this reset cannot overwrite a
            // finished load.
            _isLoadEnd = false;
        }

        // シーン初期設定コルーチン
        private IEnumerator sceneInitCoroutine(){

            // HttpLoader
            HttpLoader http_loader = new HttpLoader();

            // 情報取得
            Dictionary<string, object> query = new Dictionary<string, object>();
            // Loads in a fixed order: shop request and serif data started together, footer set up,
            // SetData on the response, asset loading, then polling the payment plugin; _isLoadEnd
            // turns true only after all of them.
            query["platform"] = (int)Common.GetPlatformType();

            // セリフ読み込み
            NaviChara.LoadSerifData(this, new List<int>{ -1 }, 102);
            
            // A halftime entry skips the menu request, matching the halftime footer chosen below
            // instead of InitStartMenu.
            if (_shopIsHalfTime == false)
            {
                // メニュー情報を取得
                GameLib.GameMgr.GetInstance().RequestMenuResponse();
            }

            http_loader.Startup();
            // Single get_shop request tagged "get_shop", polled each frame until complete; its
            // response is read only after the footer has been built.
            http_loader.AddRequest("get_shop", Common.GetWebServerURL("web/shop/get_shop.php"), query);
            http_loader.StartRequest();
            while (http_loader.IsCmpAll() == false)
            {
                yield return 0;
            }

            // セリフの読み込み待機
            while (NaviChara.IsLoadingSerifData())
            {
                yield return 0;
            }

            // Halftime uses the halftime shop footer with a fixed message and without its
            // scene-back button; otherwise the start menu and common footer are shown.
            if (_shopIsHalfTime)
            {   // フッター初期化
                GameLib.GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.HalfTimeShop);

                GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText("ビーナスハートとアイテムを購入することができます");
                // シーンに戻るを削除
                GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().EnableBtnSceneBack();
            }
            else
            {
                // メニューを表示
                GameLib.GameMgr.GetInstance().InitStartMenu();
                // フッター初期化
                GameLib.GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);
            }

            yield return 0;

            //------------------
            // Json読み込み
            //------------------

            Dictionary<string, object> ret_data = http_loader.GetResponceData("get_shop");
            // SetData must run before SceneAssetLoad, because the asset loader walks the lists and
            // VIP table that SetData builds to find icons and banners.
            SetData(ret_data);


            yield return 0;


            //------------------
            // アセット読み込み
            //------------------

            SceneAssetLoad();

            //アセット反映したりするのを待つ
            PurchasePlugin.SetupPaymentPlugin(this,PaymentCallback);

            // Polls the plugin once per frame until setup reports finished; an exception from
            // IsSetupEnd is written to the debug string and polling continues on the next frame.
            while(true)
            {
                try
                {
                    if (PurchasePlugin.IsSetupEnd())
                    {
                        break;
                    }

                }
                catch (Exception e)
                {
                    DebugStatus.SetDebugString2(e.Message);
                }
                yield return 0;
            }

              yield return 0;
                      
            _isLoadEnd = true;
        }


        /// <summary>
        /// シーン初期設定が正常に完了したかを返す.
        /// </summary>
        public override bool IsStartSceneOK()
        {
            // Ready only when the menu finished, _isLoadEnd is true, every asset tagged with this
            // class name has loaded and the data loader, which handles the banner downloads, is
            // idle.
            if (GameLib.GameMgr.GetInstance().IsFinishInitMenu() == false)
            {
                return false;
            }

            bool is_end_asset = Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(this.GetType().Name);
            if (_isLoadEnd && is_end_asset && Singleton<DataLoaderMgr>.GetInstance().isLoadingEnd())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// シーンを開始する直前に呼ばれる.
        /// </summary>
        public override void StartScene()
        {
            // スクロール初期化
            if (_scroll != null && _scroll.gameObject.activeSelf)
            {
                // Starts the scroll at position 0 before the list contents are filled in
                // ParamInit.
                _scroll.Init(0, true);
                _scroll.ScrollIn(0);
            }

            // 背景有効化
            SetupBG();
            // ParamInit hands the banner data and sale lists to the widgets, so it relies on
            // SetData and SceneAssetLoad having run in the load coroutine.
            ParamInit();

            _tabCtrl.ChangeTab(0);
            if(_shopIsHalfTime && _tabCtrl != null){
                // In halftime the tab bar is hidden after selecting tab 0, so the player stays on
                // the first tab.
                _tabObj.SetActive(false);
            }

            #region VIP機能
                // Reads _base_expedition_data at lv-1 and next_lv-1, so the VIP level from the
                // response must be at least 1 and the table must not be empty.
                fnc_VipParamInit();
            #endregion

			// チュートリアル時は表示しない
			if(!_shopIsHalfTime && !Singleton<SceneTutorialManager>.GetInstance().IsSceneHaveTutorial)
				ConfirmLoiginBonus.ShowLoginBonusNotification();
        }

        #region ショップ情報取得

        #region

        /// <summary>
        /// Waits for the caution message to close, marks it shown and re-enters ExeBuyConfirm,
        /// which now skips the caution and opens the amount popup for the same item.
        /// </summary>
        private IEnumerator CautionPurchaseWindow(StoreItemInfo StoreItem)
        {
            yield return StartCoroutine(ErrorPanelGeneralPurpose.StartMsgWnd_Coroutine("二重購入になる可能性があります。\nストアからのメールが来ている\n場合はしばらく時間を空け\n再起動してください。",null));
            _isShowCautionWindow = true;
            ExeBuyConfirm(StoreItem);
        }


        // 購入処理　ゴールド
        private IEnumerator fnc_exeGoldBuyItem()
        {
            // ダイアログを閉じる
            _confirm_gold_dialog.SetActive(false);

            // HttpLoader
            HttpLoader http_loader = new HttpLoader();

            // Queryを作成
            Dictionary<string, object> query = new Dictionary<string, object>();
            // Query for exe_buy_gold: use_gold is price times quantity, e.g. SalePrice 500 with
            // quantity 3 sends 1500; a character sale (SaleType 1) always sends quantity 1, so it
            // would send 500.
            query["platform"]   = (int)Common.GetPlatformType();
            query["sale_id"]    = _buyStoreItem.Id;
            query["sale_type"]   = _buyStoreItem.SaleType;
            int set_price       = _buyStoreItem.SalePrice;
            int set_buy_num     = _gold_plus_minus.Val;
            if( _buyStoreItem.SaleType == 1){ //キャラクターは1個のみ
                set_buy_num=1;
            }
            query["buy_num"]    = set_buy_num;
            query["use_gold"]   = set_price*set_buy_num;

            // 選択アイテムリストの作成
            string tmp_item_list = string.Empty;
            string tmp_chara_list = string.Empty;
            // Comma-joins the ids of every gold item currently listed, e.g. ids 11, 12 and 15 give
            // "11,12,15"; an empty list sends an empty string. The character list below is joined
            // the same way.
            for (int i = 0; i < _saleGoldItemList.Count; ++i)
            {
                if (i != 0)
                {
                    tmp_item_list += ("," + _saleGoldItemList[i].Id);
                }
                else
                {
                    tmp_item_list += _saleGoldItemList[i].Id;
                }
            }
            query["buy_item_list"] = tmp_item_list;

            for (int i = 0; i < _saleGoldCharaItemList.Count; ++i)
            {
                if (i != 0)
                {
                    tmp_chara_list += ("," + _saleGoldCharaItemList[i].Id);
                }
                else
                {
                    tmp_chara_list += _saleGoldCharaItemList[i].Id;
                }
            }
            query["buy_chara_list"] = tmp_chara_list;

            http_loader.Startup();
            http_loader.AddRequest("exe_gold_buy", Common.GetWebServerURL("web/shop/exe_buy_gold.php"), query);
            http_loader.StartRequest();
            while (http_loader.IsCmpAll() == false)
            {
                yield return 0;
            }

            // The response's sale_gold_data is parsed into whichever list matches the purchased
            // sale type.
            Dictionary<string, object> ret_data = http_loader.GetResponceData("exe_gold_buy");

            // SaleType 0 rebuilds the gold item list and its widget from sale_gold_data; any other
            // type refills the character list from the same key and clears the children of the
            // heart list container.
            if (_buyStoreItem.SaleType == 0) //アイテム購入
            {
                _saleGoldItemList.Clear();
                _saleGoldItemList = new List<StoreItemInfo>();

                Dictionary<string, object> gold_data = (Dictionary<string, object>)ret_data["sale_gold_data"];
                foreach (object data in gold_data.Values)
                {
                    StoreItemInfo item = new StoreItemInfo();
                    item.SetStoreGoldItemInfo((Dictionary<string, object>)data);
                    _saleGoldItemList.Add(item);
                }
                if (0 < _saleGoldItemList.Count)
                {
                    _saleGoldItemList.Sort(
                        delegate(StoreItemInfo a, StoreItemInfo b) {
                            // Comparing by SortNo difference sorts ascending, e.g. SortNo 2 comes
                            // before 7.
                            return a.SortNo - b.SortNo;
                        });
                }
                // Rows are deleted before SetData so the widget does not keep rows from the
                // previous list.
                Common.DeleteChildAll(_gold_item_list);
                _storeGoldItemList.SetData(_saleGoldItemList);
            }
            else　//キャラ購入
            {
                _saleGoldCharaItemList.Clear();
                _saleGoldCharaItemList = new List<StoreItemInfo>();

                Dictionary<string, object> gold_data = (Dictionary<string, object>)ret_data["sale_gold_data"];
                foreach (object data in gold_data.Values)
                {
                    StoreItemInfo item = new StoreItemInfo();
                    item.SetStoreGoldItemInfo((Dictionary<string, object>)data);
                    _saleGoldCharaItemList.Add(item);
                }
                if (0 < _saleGoldCharaItemList.Count)
                {
                    _saleGoldCharaItemList.Sort(
                        delegate (StoreItemInfo a, StoreItemInfo b) {
                            return a.SortNo - b.SortNo;
                        });
                }
                Common.DeleteChildAll(_vheart_item_list);
            }
            // Both gold labels are refreshed from UserData.GetGold with thousands separators, e.g.
            // 12345 shows as 12,345.
            Common.SetFindTextVal(_chara_gold_point, "_dytext_gold", UserData.GetGold(false).ToString("#,0"));
            Common.SetFindTextVal(_gold_point, "_dytext_gold", UserData.GetGold(false).ToString("#,0"));
            // Setting _set_buy_num together with the counter keeps UpdateAfter from reading the
            // reset as a quantity change and reopening the confirm dialog.
            _gold_plus_minus.Val = _gold_plus_minus.MinVal;
            _set_buy_num = _gold_plus_minus.MinVal;
       
            // The result dialog reads _buyStoreItem and the current item holdings, so it is drawn
            // after the lists and labels are refreshed.
            fnc_ResultDialogView();
            _result_gold_dialog.SetActive(true);
            _result_dialog_view_flg = false;

            
            //識別ヘッダ
            GameObject text_obj = Common.GetFindGameObj_formPath(_result_gold_dialog.gameObject, "Dialog/text_title");
            TextUnit text_title = text_obj.GetComponent<TextUnit>();
            text_title.SetText("ゴールドで商品を購入しました");
        }

        // 購入処理　VHeart
        private IEnumerator fnc_exeVHeartBuyItem()
        {
            // ダイアログを閉じる
            _confirm_gold_dialog.SetActive(false);

            // HttpLoader
            HttpLoader http_loader = new HttpLoader();

            // Queryを作成
            Dictionary<string, object> query = new Dictionary<string, object>();
            // Heart purchases send no price; the server gets only the sale id, type and quantity,
            // with characters forced to quantity 1.
            query["platform"] = (int)Common.GetPlatformType();
            query["sale_id"] = _buyStoreItem.Id;
            query["sale_type"] = _buyStoreItem.SaleType;
            int set_buy_num = _gold_plus_minus.Val;
            if (_buyStoreItem.SaleType == 1)
            { //キャラクターは1個のみ
                set_buy_num = 1;
            }
            query["buy_num"] = set_buy_num;

            http_loader.Startup();
            http_loader.AddRequest("exe_vheart_buy", Common.GetWebServerURL("web/shop/exe_buy_vheart.php"), query);
            http_loader.StartRequest();
            while (http_loader.IsCmpAll() == false)
            {
                yield return 0;
            }

            Dictionary<string, object> ret_data = http_loader.GetResponceData("exe_vheart_buy");

            // is_out_period 0 means the sale is still valid; any other value goes to
            // PaymentCallback as OUT_PERIOD_ERROR, whose dialog reloads all lists when closed.
            if (int.Parse( ret_data["is_out_period"].ToString()) == 0 )
            {
                // Only SaleType 2 rebuilds the heart item list from sale_item_data; other types
                // keep the current list.
                if (_buyStoreItem.SaleType == 2) //アイテム購入
                {
                    _saleVHeartItemList.Clear();
                    _saleVHeartItemList = new List<StoreItemInfo>();

                    Dictionary<string, object> item_data = (Dictionary<string, object>)ret_data["sale_item_data"];
                    foreach (object data in item_data.Values)
                    {
                        StoreItemInfo item = new StoreItemInfo();
                        item.SetStoreUseVHeartItemInfo((Dictionary<string, object>)data);
                        _saleVHeartItemList.Add(item);
                    }
                    if (0 < _saleVHeartItemList.Count)
                    {
                        _saleVHeartItemList.Sort(
                            delegate (StoreItemInfo a, StoreItemInfo b) {
                                return a.SortNo - b.SortNo;
                            });
                    }
                    Common.DeleteChildAll(_vheart_item_list);
                    _storeVHeartItemList.SetData(_saleVHeartItemList);
                }

                //購入完了後、最新の残りビーナスハートを設定
                if (ret_data.ContainsKey("virtual_currancy_data"))
                {
                    GameMgr.GetInstance().SetVitrualCurrancyData(ret_data["virtual_currancy_data"]);
                    _numberDispHeart.updateDisp();
                }

                // Counter and _set_buy_num are reset together so UpdateAfter does not redraw the
                // confirm dialog after the purchase.
                _gold_plus_minus.Val = _gold_plus_minus.MinVal;
                _set_buy_num = _gold_plus_minus.MinVal;

                fnc_ResultDialogView();
                _result_gold_dialog.SetActive(true);
                _result_dialog_view_flg = false;


                //識別ヘッダ
                GameObject text_obj = Common.GetFindGameObj_formPath(_result_gold_dialog.gameObject, "Dialog/text_title");
                TextUnit text_title = text_obj.GetComponent<TextUnit>();
                text_title.SetText("ビーナスハートで商品を購入しました");
            }
            else
            {
                // Besides the error dialog, PaymentCallback runs the VIP check without adding
                // points, refreshes the token labels and clears _isNowBuyProcess.
                PaymentCallback(false, PurchasePlugin.PurchaseErrorCode.OUT_PERIOD_ERROR);
            }
        }


        #endregion
    

        /// <summary>
        /// ショップ情報取得を設定.
        /// </summary>
        public void SetData(Dictionary<string, object> ret_data)
        {

            //---------------
            // アイテム関連
            //---------------

            _saleItemList = new List<StoreItemInfo>();

            // Replaces all four sale lists, the VIP state and the point labels from one response;
            // fnc_ResetItemList also calls it, so every key read here without ContainsKey must
            // exist in both responses.
            Dictionary<string, object> item_data = (Dictionary<string, object>)ret_data["sale_data"];
            foreach (object data in item_data.Values)
            {
                StoreItemInfo item = new StoreItemInfo((Dictionary<string, object>)data);
                // A banner item (BanaViewType above 0) stays only while unlimited (LimitCount -1),
                // under its limit, or weekly; e.g. LimitCount 1 with BuyCount 1 and not weekly is
                // dropped, while items without a banner type are always kept.
                if(0< item.BanaViewType){
                    if(item.LimitCount == -1 || item.BuyCount < item.LimitCount){
                        _saleItemList.Add(item);
                    }
                    else if(item.IsWeekly == true){
                        _saleItemList.Add(item);
                    }
                }else{
                    _saleItemList.Add(item);
                }
            }
            if (0 < _saleItemList.Count)
            {
                _saleItemList.Sort(
                    delegate(StoreItemInfo a, StoreItemInfo b) {
                        return a.SortNo - b.SortNo;
                    });
            }
            
            //---------------
            // ゴールドアイテム関連
            //---------------
            
            _saleGoldItemList = new List<StoreItemInfo>();

            // Gold items are parsed with SetStoreGoldItemInfo, which turns a negative limit_count
            // into 100 with BuyCount 0.
            Dictionary<string, object> gold_data = (Dictionary<string, object>)ret_data["sale_gold_data"];
             
            foreach (object data in gold_data.Values)
            {
                StoreItemInfo item = new StoreItemInfo();
                item.SetStoreGoldItemInfo((Dictionary<string, object>)data);
                _saleGoldItemList.Add(item);
            }

            if (0 < _saleGoldItemList.Count)
            {
                _saleGoldItemList.Sort(
                    delegate(StoreItemInfo a, StoreItemInfo b) {
                        return a.SortNo - b.SortNo;
                    });
            }
            
            //------------------
            // ゴールドキャラ関連
            //------------------
            _saleGoldCharaItemList = new List<StoreItemInfo>();

            // Characters sold for gold use the same parser, read from sale_gold_chara_data into
            // their own list.
            Dictionary<string, object> gold_chara_data = (Dictionary<string, object>)ret_data["sale_gold_chara_data"];
             
            foreach (object data in gold_chara_data.Values)
            {
                StoreItemInfo item = new StoreItemInfo();
                item.SetStoreGoldItemInfo((Dictionary<string, object>)data);
                _saleGoldCharaItemList.Add(item);
            }

            if (0 < _saleGoldCharaItemList.Count)
            {
                _saleGoldCharaItemList.Sort(
                    delegate (StoreItemInfo a, StoreItemInfo b) {
                        return a.SortNo - b.SortNo;
                    });
            }

            //------------------
            // VHアイテム関連
            //------------------
            _saleVHeartItemList = new List<StoreItemInfo>();

            // Heart-priced items come from sale_item_data and use SetStoreUseVHeartItemInfo, which
            // also sets the paid-heart flag.
            Dictionary<string, object> vheart_data = (Dictionary<string, object>)ret_data["sale_item_data"];
             
            foreach (object data in vheart_data.Values)
            {
                StoreItemInfo item = new StoreItemInfo();
                item.SetStoreUseVHeartItemInfo((Dictionary<string, object>)data);
                _saleVHeartItemList.Add(item);
            }

            if (0 < _saleVHeartItemList.Count){
                _saleVHeartItemList.Sort(
                    delegate (StoreItemInfo a, StoreItemInfo b) {
                        return a.SortNo - b.SortNo;
                    });
            }

            //---------------
            // VIP関連
            //---------------

            UserDataManager UDmanager = Singleton<UserDataManager>.GetInstance();
            Dictionary<string, object> vip_data = (Dictionary<string, object>)ret_data["user_vip_data"];

            // A new UserVipInfo replaces the shared one and stamps the current hour; next_lv
            // starts at lv+1 and is clamped once the table size is known.
            UDmanager._userVipInfo = new UserVipInfo();
            UDmanager._userVipInfo.lv = int.Parse( vip_data["vip_lv"].ToString() );
            UDmanager._userVipInfo.next_lv = UDmanager._userVipInfo.lv+1;

            Dictionary<string, object> data_tmp;
            // The table comes from the response when vip_base_data is present, otherwise from the
            // local file; both paths reset the static list first.
            if (ret_data.ContainsKey("vip_base_data"))
            {
                _base_expedition_data = new List<ExpeditionBaseInfo>();
                data_tmp = (Dictionary<string, object>)ret_data["vip_base_data"];
            }
            else
            {

                _base_expedition_data = new List<ExpeditionBaseInfo>();
                int errorType = 0;//デバッグ用ローカルDBエラー判定
                // Fallback loads the same-shaped table from the installed file at EXPEDITION_DATA;
                // errorType receives the loader's result code.
                data_tmp = ObretiaFile.LoadLocalDBFile_toDicionary(Common.GetLocalInstallFilePath(EXPEDITION_DATA),"YOUR_LOCAL_DB_KEY",out errorType);
            }

            // Each row becomes one ExpeditionBaseInfo in the order the dictionary yields them; all
            // numeric columns go through int.Parse, so a missing or non-numeric column throws.
            foreach (object data in data_tmp.Values)
            {
                ExpeditionBaseInfo val = new ExpeditionBaseInfo();
                Dictionary<string, object> tmp_val = (Dictionary<string, object>)data;
                val.lv           = int.Parse(tmp_val["expedition_lv"].ToString());
                val.member_num   = int.Parse(tmp_val["member_num"].ToString());
                val.boost_param  = int.Parse(tmp_val["boost_param"].ToString());
                val.need_use_charge = int.Parse(tmp_val["need_use_charge"].ToString());
                val.goods_update_limit = int.Parse(tmp_val["goods_update_limit"].ToString());
                val.common_update_limit = int.Parse(tmp_val["common_update_limit"].ToString());
                val.common_reset_use_num = int.Parse(tmp_val["common_reset_use_num"].ToString());
                val.need_time = int.Parse(tmp_val["need_time"].ToString());
                val.reward_exp = int.Parse(tmp_val["reward_exp"].ToString());
                // reward_item is copied only when not null; lv_up_reward_item only when the key
                // exists and its text is non-empty, otherwise the field keeps its default.
                if (tmp_val["reward_item"] != null)
                {
                    val.reward_item = tmp_val["reward_item"].ToString();
                }
                if (tmp_val.ContainsKey("lv_up_reward_item") && tmp_val["lv_up_reward_item"] != null && !string.IsNullOrEmpty(tmp_val["lv_up_reward_item"].ToString()) )
                {
                    val.lv_up_reward_item = tmp_val["lv_up_reward_item"].ToString();
                }
                _base_expedition_data.Add(val);
            }

            // Clamps next_lv to the table size, e.g. a 10-row table with lv 10 gives next_lv 11,
            // clamped to 10, so index next_lv-1 stays valid.
            if (_base_expedition_data.Count <= UDmanager._userVipInfo.next_lv)
            {
                UDmanager._userVipInfo.next_lv = _base_expedition_data.Count;
            }

            // Counters for free resets used, heart points paid, the level-up flag and paid resets
            // used, read by the VIP panel and dialogs.
            UDmanager._userVipInfo.update_num = int.Parse(vip_data["update_num"].ToString());
            UDmanager._userVipInfo.pay_point = int.Parse(vip_data["pay_point"].ToString());
            UDmanager._userVipInfo.lvUp_flg = int.Parse(vip_data["vip_lvup_flg"].ToString());
            UDmanager._userVipInfo.common_update_num = int.Parse(vip_data["common_update_num"].ToString());


            //---------------
            // 表示情報
            //---------------

            int have_crystal_num = item_holder.GetItemNum(1.ToString());
            // アカウント
            Common.SetFindTextVal(_account_point, "_dytext_own_hearts", have_crystal_num.ToString("#,0"));
            // キャラクター、ゴールド
            Common.SetFindTextVal(_chara_gold_point, "_dytext_gold", UserData.GetGold(false).ToString("#,0"));

            // ゴールド
            Common.SetFindTextVal(_gold_point, "_dytext_gold", UserData.GetGold(false).ToString("#,0"));
            // キャラクター
            Common.SetFindTextVal(_chara_gold_point, "_dytext_own_hearts", have_crystal_num.ToString("#,0"));

            // Rebuilds the amount totals only when the key exists; a null value leaves an empty
            // dictionary rather than the previous one.
            if (ret_data.ContainsKey("amount_data"))
            {
                _amount_total = new Dictionary<string, int>();
                if (ret_data["amount_data"] != null)
                {
                    Dictionary<string, object> shop_data = (Dictionary<string, object>)ret_data["amount_data"];

                    foreach (Dictionary<string, object> data in shop_data.Values)
                    {
                        // Each amount_date must be unique, since Dictionary.Add throws on a
                        // repeated key.
                        _amount_total.Add(data["amount_date"].ToString(), int.Parse(data["amount"].ToString()));
                    }
                }
            }
        }

        #endregion


        #region アセット読み込み

        /// <summary>
        /// シーンに必要なアセットを読み込み.
        /// </summary>
        private void SceneAssetLoad()
        {
            // BGグループ読み込み
            LoadBGAsset(this.GetType().Name); // 引数(識別子(シーン名))

            // SE読み込み
            foreach (string se_name in _load_se)
            {
                // SEs are loaded once per scene start and released in DestoryScene.
                AudioManager.LoadSe(se_name);
            }

            //アイコン画像読み込み
            {
                // Collects unique ids into two lists, item icons and character icons, from every
                // sale list and every VIP reward, then starts one load per id tagged with the
                // class name so IsStartSceneOK and ReleaseAsset can track them.
                List<int> addIconObject = new List<int>();
                List<int> addIconChara  = new List<int>();

                //バナーセット
                _bana_data_list = new List<object>();
                // Account items contribute SaleItemId as an item icon and, when BanaName is not
                // empty, a banner download whose target dictionary is appended to _bana_data_list
                // in list order.
                foreach (StoreItemInfo info in _saleItemList)
                {
                    // Icon設定
                    int item_id = int.Parse(info.SaleItemId);
                    if (!addIconObject.Contains(item_id))
                    {
                        addIconObject.Add(item_id);
                    }

                    if (info.BanaName != string.Empty)
                    {
                        //ここにはバイナリでくるのでロードしなきゃだめだ
                        string url = "shop_list_banner/" + info.BanaName + ".png";
                        string cdnUrl = Common.GetDataServerURL(url,"cmn/",null);
                        Dictionary<string,object>   wkIconImgSavePath = new Dictionary<string, object>();
                        _bana_data_list.Add(wkIconImgSavePath);
                        // The download fills its dictionary later through onEndLoadImg;
                        // IsStartSceneOK and fnc_ResetItemList wait on the data loader being idle
                        // before the banners are used.
                        Singleton<DataLoaderMgr>.GetInstance().requestLoad(1, cdnUrl, wkIconImgSavePath, onEndLoadImg);
                    }
                }

                // アカウントのアイテムリストに表示するアイテムアイコン
                foreach (StoreItemInfo info in _saleGoldItemList)
                {
                    // Icon設定
                    int item_id = int.Parse(info.SaleItemIconId);
                    // Gold items are loaded by SaleItemIconId, not SaleItemId, since gold entries
                    // carry a separate icon id.
                    if (!addIconObject.Contains(item_id))
                    {
                        addIconObject.Add(item_id);
                    }
                }

                //ゴールドキャラアイコン
                foreach (StoreItemInfo info in _saleGoldCharaItemList)
                {
                    // Icon設定
                    Common.Log2("itemId:" + info.SaleItemId + ",SaleType:" + info.SaleType, 1);
                     // Characters for gold use SaleItemId as a character code that
                     // StdChara.CharaFormat later splits into chara id, pose and costume.
                     int item_id = int.Parse(info.SaleItemId);
                    if (!addIconChara.Contains(item_id))
                    {
                        addIconChara.Add(item_id);
                    }
                }

                // VHアカウントのアイテムリストに表示するアイテムアイコン
                foreach (StoreItemInfo info in _saleVHeartItemList)
                {
                    // Icon設定
                    int item_id = int.Parse(info.SaleItemIconId);
                    if (!addIconObject.Contains(item_id))
                    {
                        addIconObject.Add(item_id);
                    }
                }

                //VIPアイテムで登場するキャラクターアイコン取得対象

                // VIP関連
                for (int i = 0; i < _base_expedition_data.Count; i++)
                {
                    // Each level's lv_up_reward_item is split on "|" into rewards and each reward
                    // on ","; the first three fields are parsed as ints for GetObjectData2, whose
                    // result type picks a character, item or gold icon.
                    string tmp_reward_data = _base_expedition_data[i].lv_up_reward_item;

                    List<string> reward_item_list = Common.SplitText(tmp_reward_data, "|");
                    foreach (string tmp_reward_data_tmp in reward_item_list)
                    {
                        Common.Log2("@@@@tmp_reward_data:" + tmp_reward_data_tmp, 1);
                        List<string> reward_item_data = Common.SplitText(tmp_reward_data_tmp, ",");
                        GameLib.ObjectData reward_object_data = GameMgr.GetInstance().GetObjectData2(int.Parse(reward_item_data[0].ToString()), int.Parse(reward_item_data[1].ToString()), int.Parse(reward_item_data[2].ToString()), -1, 10000, false);
                        if (reward_object_data._type == ObjectManager.OBJECT_TYPE_CHARA) //キャラクター
                        {
                            if (!addIconChara.Contains(reward_object_data._id))
                            {
                                addIconChara.Add(reward_object_data._id);
                            }
                        }
                        else if (reward_object_data._type == ObjectManager.OBJECT_TYPE_ITEM) //アイテム
                        {
                            if (!addIconObject.Contains(reward_object_data._item_data._item_id))
                            {
                                addIconObject.Add(reward_object_data._item_data._item_id);
                            }
                        }
                        else if (reward_object_data._type == ObjectManager.OBJECT_TYPE_G) //ゴールド
                        {
                            // Gold rewards add the fixed item icon id 4 once, however many levels
                            // grant gold.
                            if (!addIconObject.Contains(4))
                            {
                                addIconObject.Add(4);
                            }
                        }
                    }
                }

                // アイテムアイコン
                foreach (int item_id in addIconObject)
                {
                    Common.Log2("itemId:" + item_id, 1);
                    // One load per unique item id, tagged with this class name for release in
                    // DestoryScene.
                    Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, item_id, this.GetType().Name);
                }

                // キャラアイコン
                foreach (int chara in addIconChara)
                {
                    // CharaFormat gives the chara_id, pose and costume keys that the character
                    // icon loader needs.
                    Dictionary<string, int> chara_data = StdChara.CharaFormat(chara);
                    Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(this, chara_data["chara_id"], chara_data["pose"], chara_data["costume"], this.GetType().Name);
                }
            }
        }

        /// <summary>
        /// シーンに必要なアセットを読み込み.
        /// </summary>
        private void SceneRewardAssetLoad()
        {
            // 読み込みリスト
            List<int>   addIconObject = new List<int>();
            List<int>   addIconChara  = new List<int>();

            // アカウントのアイテムリストに表示するアイテムアイコン
                // VIP関連
                UserDataManager UDmanager = Singleton<GameLib.UserDataManager>.GetInstance();

                // Loads icons only for the rewards of the row at next_lv-1 and the row before it,
                // after SetUserVipData stored the new level; e.g. next_lv 4 reads rows 3 and 2,
                // while next_lv 1 reads row 0 and an empty string.
                int next_lv = UDmanager._userVipInfo.next_lv;
                int set_base_data_no = next_lv - 1;
                Common.Log2("@@@@set_base_data_no:" + set_base_data_no, 1);

                string tmp_reward_data_info;
                if (0 <= set_base_data_no - 1)
                {
                    tmp_reward_data_info = _base_expedition_data[set_base_data_no - 1].lv_up_reward_item;
                }
                else
                {
                    tmp_reward_data_info = string.Empty;
                }

                string tmp_reward_data = _base_expedition_data[set_base_data_no].lv_up_reward_item;
                tmp_reward_data = tmp_reward_data + tmp_reward_data_info;

                List<string> reward_item_list = Common.SplitText(tmp_reward_data, "|");
                foreach (string tmp_reward_data_tmp in reward_item_list)
                {
                    Common.Log2("@@@@tmp_reward_data:" + tmp_reward_data_tmp, 1);
                    List<string> reward_item_data = Common.SplitText(tmp_reward_data_tmp, ",");
                    GameLib.ObjectData reward_object_data = GameMgr.GetInstance().GetObjectData2(int.Parse(reward_item_data[0].ToString()), int.Parse(reward_item_data[1].ToString()), int.Parse(reward_item_data[2].ToString()), -1, 10000, false);
                    // Only character and item rewards are queued here; gold rewards load no icon
                    // in this method.
                    if (reward_object_data._type == ObjectManager.OBJECT_TYPE_CHARA) //キャラクター
                    {
                        if (!addIconChara.Contains(reward_object_data._id))
                        {
                            addIconChara.Add(reward_object_data._id);
                        }
                    }
                    else if (reward_object_data._type == ObjectManager.OBJECT_TYPE_ITEM) //アイテム
                    {
                        if (!addIconObject.Contains(reward_object_data._item_data._item_id))
                        {
                            addIconObject.Add(reward_object_data._item_data._item_id);
                        }
                    }
                }

                // アイテムアイコン
                foreach (int item_id in addIconObject)
                {
                    Common.Log2("itemId:" + item_id, 1);
                    Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, item_id, this.GetType().Name);
                }

                // キャラアイコン
                foreach (int chara in addIconChara)
                {
                    Dictionary<string, int> chara_data = StdChara.CharaFormat(chara);
                    Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(this, chara_data["chara_id"], chara_data["pose"], chara_data["costume"], this.GetType().Name);
                }

        }


        #endregion

        #region コールバック

        // アセットバナー設定用コールバック
        private void onEndLoadImg(bool isSuccess, int type, string url, object loadingData, object cbParam)
        {
            // On success stores the texture under "img" in the dictionary passed as cbParam; on
            // failure the dictionary is left empty.
            if (isSuccess) {
                IDictionary   paramDict = cbParam as IDictionary;
                Texture       imgTexture = loadingData as Texture;
                paramDict["img"] = imgTexture;
            }
        }

        #endregion

        #region  ポーズ処理制御
        /// <summary>
        /// UpdateAfter.
        /// </summary>
        public override void UpdateAfter()
        {
            // Tab 1 is the heart flow and tab 2 the gold flow; both redraw the shared confirm
            // dialog whenever the counter differs from _set_buy_num or ExeBuy asked for it.
            if (_tabCtrl.getTabIndex() == 1)
            {
                // A changed counter value is remembered and turned into a redraw request, so the
                // totals follow every plus or minus press.
                if (_set_buy_num != _gold_plus_minus.Val)
                {
                    _set_buy_num = _gold_plus_minus.Val;
                    _confirm_dialog_view_flg = true;
                }

                // 購入確認ダイアログ表示
                if (_confirm_dialog_view_flg)
                {
                    // The heart variant draws the dialog before it is shown, then the title text
                    // is set for the heart flow.
                    fnc_ConfirmDialogViewVHeart();
                    _confirm_gold_dialog.SetActive(true);
                    _confirm_dialog_view_flg = false;

                    //識別ヘッダ
                    GameObject text_obj = Common.GetFindGameObj_formPath(_confirm_gold_dialog.gameObject, "Dialog/text_title");
                    TextUnit text_title = text_obj.GetComponent<TextUnit>();
                    text_title.SetText("ビーナスハートで商品を購入します");
                }
            }
            else if (_tabCtrl.getTabIndex() == 2)
            {
                if (_set_buy_num != _gold_plus_minus.Val)
                {
                    _set_buy_num = _gold_plus_minus.Val;
                    _confirm_dialog_view_flg = true;
                }

                // 購入確認ダイアログ表示
                if (_confirm_dialog_view_flg)
                {
                    // The gold variant draws the same dialog with gold totals and its own title
                    // text.
                    fnc_ConfirmDialogView();
                    _confirm_gold_dialog.SetActive(true);
                    _confirm_dialog_view_flg = false;

                    //識別ヘッダ
                    GameObject text_obj = Common.GetFindGameObj_formPath(_confirm_gold_dialog.gameObject, "Dialog/text_title");
                    TextUnit text_title = text_obj.GetComponent<TextUnit>();
                    text_title.SetText("ゴールドで商品を購入します");
                }
            }
            //--------------------
            // VIP処理
            //--------------------

            fnc_VipUpdate();  //リスト更新処理と遠征確認ダイアログ・リセットダイアログ
        }
        #endregion

        /// <summary>
        /// シーン終了直前に呼ばれる.
        /// </summary>
        public override void DestoryScene()
        {
            // Tears down what the scene set up: the payment plugin, assets tagged with this class
            // name, the SEs and the serif data.
            PurchasePlugin.EndPaymentPlugin();

            // リソース解放
            Singleton<GameAssetMgr>.GetInstance().ReleaseAsset(this.GetType().Name);

            // SE解放
            foreach (string se_name in _load_se)
            {
                AudioManager.UnloadSe(se_name);
            }

            // Re-allows resumed HTTP requests that ExeBuy disabled for a store purchase, in case
            // the scene ends before PaymentCallback.
            GameMgr.GetInstance().IsAllowResumeHttpRequest = true;

            // セリフ解放
            NaviChara.ReleaseAssetSerifData();
        }

        #region ダイアログ表示・実行　共通            

        public void ParamInit(){

            // Banner data is passed before SetData so the account list can draw banners; ParamInit
            // is called from StartScene after the load coroutine finished.
            _storeItemList.getBannerDataList(_bana_data_list);
            _storeItemList.SetData(_saleItemList);
            _storeVHeartItemList.SetData(_saleVHeartItemList);
            _storeGoldItemList.SetData(_saleGoldItemList);

            _navi_chara.SetSerifForList(NaviChara.PLACE_ID.SHOP);
            _navi_chara.UpdateComment();

            // Instantiates the amount popup from Resources and initializes it with the totals
            // parsed in SetData.
            GameObject amount = GameObject.Instantiate(Resources.Load("Prefabs/Confirm/DialogAmount")) as GameObject;
            _confirm_amount = amount.GetComponent<ConfirmAmount>();
            _confirm_amount.Init(_amount_total);

            // Starts the counter at 1 in the range 1..100 before any dialog opens.
            fnc_ResetPlusMinusButton();
        }

        private void updateGameTokenDisp(){
            UserDataManager UDmanager = Singleton<GameLib.UserDataManager>.GetInstance();

            // Both heart labels show item "1" with thousands separators.
            int have_crystal_num = item_holder.GetItemNum(1.ToString());
            Common.SetFindTextVal(_account_point, "_dytext_own_hearts", have_crystal_num.ToString("#,0"));
            Common.SetFindTextVal(_chara_gold_point, "_dytext_own_hearts", have_crystal_num.ToString("#,0"));
        
            // Hearts still needed for the next VIP level: need_use_charge of row next_lv-1 minus
            // pay_point, forced to 0 at the top level or when negative; e.g. need 1000 and
            // pay_point 750 shows 250, pay_point 1200 shows 0.
            int next_lv = UDmanager._userVipInfo.next_lv;
            int set_base_data_no = next_lv - 1;
            int need_use_charge = _base_expedition_data[set_base_data_no].need_use_charge - UDmanager._userVipInfo.pay_point;
            if (_base_expedition_data.Count <= UDmanager._userVipInfo.lv)
            {
                need_use_charge = 0;
            }
            if (need_use_charge <= 0)
            {
                need_use_charge = 0;
            }

            GameObject next_amount = Common.GetFindGameObj(_vip_obj, "Next");
            Common.SetFindTextVal(next_amount, "_dytext_next", need_use_charge.ToString());

        }

        /// <summary>
        /// ビーナスハート実行.
        /// </summary>
        /// <param name="StoreItem">Store item.</param>
        public void ExeBuyConfirm(StoreItemInfo StoreItem)
        {
            // Entry for a buy button: returns while a store purchase or VIP level-up runs; tab 0
            // goes through the suspended-purchase caution and the amount popup, other tabs go
            // straight to ExeBuy.
            Common.Log2("@@!!button _do_vip_lvup_flg:" + _do_vip_lvup_flg, 1);
            if(_do_vip_lvup_flg)
            {
                return;
            }

            if (_tabCtrl.getTabIndex() == 0)
            {//ビーナスハート
                // The caution appears only when the plugin reports a suspended purchase and it has
                // not been shown yet in this scene.
                if (PurchasePlugin.CheckSuspendedPuchase()  && !_isShowCautionWindow)
                {
                  
                    StartCoroutine(CautionPurchaseWindow(StoreItem));
                    return;
                }

                _confirm_amount.Open(StoreItem);
            }
            else
            {
                ExeBuy(StoreItem);
            }

        }

        /// <summary>
        /// ダイアログ実行.
        /// </summary>
        /// <param name="StoreItem">Store item.</param>
        public void ExeBuy(StoreItemInfo StoreItem)
        {
            // While a purchase is marked in progress, presses within five whole seconds are
            // ignored; e.g. a press 4.9 s later truncates to 4 and returns, one 5.2 s later
            // proceeds.
            if (_isNowBuyProcess == true)
            {
                DateTime now = TimeManager.GetNowDateTime();
                TimeSpan due = now - _pressBuyBtnTime;
                if ((int)due.TotalSeconds < 5)
                {
                    return;
                }
            }

            Common.Log2("tab_index:" + _tabCtrl.getTabIndex(), 1);

            // Tab 0 starts a store purchase; tabs 1 and above only prepare the confirm dialog.
            if (_tabCtrl.getTabIndex() == 0)
            {
                //ビーナスハート


                GameMgr.GetInstance().IsAllowResumeHttpRequest = false; //通信中のリクエストを行わない

                // Item and time are stored before the purchase starts because PaymentCallback
                // reads _buyStoreItem when the plugin reports back.
                _isNowBuyProcess = true;
                _buyStoreItem = StoreItem;
                _pressBuyBtnTime = TimeManager.GetNowDateTime();

                bool error = PurchasePlugin.IsSetupError();
                Common.Log("is_setup_error :" + error);

                // Only without a setup error is the screen masked, ExeBuyConfirm blocked and the
                // purchase started with the item's StoreId; with an error none of these happen and
                // _isNowBuyProcess stays set.
                if (error == false)
                {
 
                    SetMaskFlg(true);
                    _do_vip_lvup_flg = true;//VIPLvUpの巻き込み防止

                    PurchasePlugin.StartPurchaseUnity(_buyStoreItem.StoreId);
                }
            }
            else  if(_tabCtrl.getTabIndex() >= 1)
            {
               
                //ゴールド・BHでの購入

                //確認ダイアログ表示
                Common.Log2("view dialog", 1);
              
                // Gold and heart tabs only record the item and time and raise the flag;
                // UpdateAfter draws the confirm dialog on the next frame.
                _buyStoreItem = StoreItem;
                _pressBuyBtnTime = TimeManager.GetNowDateTime();
                 _confirm_dialog_view_flg = true;
                
            }
        }



        //BHでの決済処理完了時にコールバック　ペイロード通知を待たず直ちに通知する
        /// <summary>
        /// 実行された.
        /// </summary>
        private void PaymentCallback(bool isSuccess, PurchasePlugin.PurchaseErrorCode errorCode)
        {
            // Receives the store result from the plugin, and from fnc_exeVHeartBuyItem for an
            // expired sale; every path re-enables HTTP resume, runs the VIP check, refreshes the
            // token labels and clears _isNowBuyProcess.
            DebugStatus.SetDebugString("PaymentCallback :"+isSuccess);

            GameMgr.GetInstance().IsAllowResumeHttpRequest = true;

            if (isSuccess)
            {
                //タップジョイイベント送信する
                AdvertiseTapjoy.GetInstance().TrackPurchase(_buyStoreItem.StoreId, _buyStoreItem.SalePrice);
                // Reports the purchased StoreId, SaleName and SalePrice to the tracking calls
                // before local state changes.
                Advertise.PartyTrackPaymentObserve(_buyStoreItem.SaleName, 1, _buyStoreItem.SalePrice, 0);

                Common.Log2("ShopManager PaymentCallback  Successed:", 1);

                //クレジット用
                _confirm_amount.AddAmount(_buyStoreItem.SalePrice);

                // Copies the list in order, incrementing BuyCount on every entry whose Id matches
                // the purchase; e.g. BuyCount 2 becomes 3. The account list is rebuilt only when a
                // match was found.
                bool isUpdate = false;
                List<StoreItemInfo> wkSaleItem = new List<StoreItemInfo>();
                for (int i = 0; i < _saleItemList.Count; i++)
                {
                    if (_saleItemList[i].Id == _buyStoreItem.Id)
                    {
                        Common.Log2("chk StoreId:" + _saleItemList[i].Id,1);

                        _saleItemList[i].BuyCount++;
                        isUpdate = true;
                        wkSaleItem.Add (_saleItemList[i]);

                        // The new count is also stored in the static dictionary under the sale Id,
                        // replacing any earlier value.
                        _buyCountDic[_saleItemList[i].Id] = _saleItemList[i].BuyCount;
                    }
                    else
                    {
                        wkSaleItem.Add (_saleItemList[i]);
                    }
                }
                _saleItemList = wkSaleItem;

                if (isUpdate)
                {

                    // リスト作りなおし
                    Common.DeleteChildAll(_account_item_list);
                    _storeItemList.getBannerDataList(_bana_data_list);
                    _storeItemList.SetData(_saleItemList);
                }

                // The purchase mask set in ExeBuy is lifted here on success; on failure the
                // dialog's close action lifts it.
                SetMaskFlg(false);//VIP用マスク解除

            }
            else
            {
                Common.Log2("ShopManager PaymentCallback  Failed:" + errorCode.ToString(),1);

                string sETitle = string.Empty;
                string sEText = string.Empty;
                
                // Each handled code sets a title, text and close action that clears its own
                // handler and the mask; a code not listed leaves both texts empty and sets no new
                // close action.
                switch(errorCode){
                    case PurchasePlugin.PurchaseErrorCode.USER_CANCELED:
                        sETitle = "キャンセル";
                        sEText = "購入をキャンセルしました";
                        _purchaseErrorDialog.SetFunctionCloseButton(() =>
                            {
                                _purchaseErrorDialog.SetFunctionCloseButton(null);
                                SetMaskFlg(false);
                            });
                        break;
                    case PurchasePlugin.PurchaseErrorCode.CONNECTION_ERROR:
                    case PurchasePlugin.PurchaseErrorCode.CONNECTION_APPSERVER_ERROR:
                        sETitle = "購入エラー";
                        sEText = "購入処理中にエラーが発生しました";
                        _purchaseErrorDialog.SetFunctionCloseButton(() =>
                            {
                                _purchaseErrorDialog.SetFunctionCloseButton(null);
                                SetMaskFlg(false);
                            });
                        break;
                    case PurchasePlugin.PurchaseErrorCode.INVALID_ITEM_ID:
                        sETitle = "アイテムIDエラー";
                        sEText = "購入できないアイテムです";
                        _purchaseErrorDialog.SetFunctionCloseButton(() =>
                            {
                                _purchaseErrorDialog.SetFunctionCloseButton(null);
                                SetMaskFlg(false);
                            });
                        break;
                    case PurchasePlugin.PurchaseErrorCode.OUT_PERIOD_ERROR:
                        sETitle = "期限外エラー";
                        sEText = "購入期限が終了しました";
                        _purchaseErrorDialog.SetFunctionCloseButton(() =>
                            {
                                // Closing the expired-sale dialog reloads every list with flag 0
                                // and plays the reset animation.
                                StartCoroutine(fnc_ResetItemList(0, true));
                                _purchaseErrorDialog.SetFunctionCloseButton(null);
                                SetMaskFlg(false);
                            });
                        break;
                    case PurchasePlugin.PurchaseErrorCode.PURCHASE_FAILED:
                        sETitle = "購入エラー";
                        sEText = "購入できませんでした";
                        _purchaseErrorDialog.SetFunctionCloseButton(() =>
                            {
                                _purchaseErrorDialog.SetFunctionCloseButton(null);
                                SetMaskFlg(false);
                            });
                        break;
                }
                _purchaseErrorDialog.SetText(sETitle,sEText);

                _purchaseErrorDialog.On();

                // Cleared so ExeBuyConfirm accepts presses again after a failed purchase.
                _do_vip_lvup_flg = false;

            }


            // On success fnc_VipLvUpChk adds SaleNum to pay_point before recomputing the level; on
            // failure it recomputes from the current points.
            fnc_VipLvUpChk(isSuccess);//必ずコールバックされるから成功してもエラーでも但し_confirm_amount.AddAmountしているので失敗してもTotalをあげる

            // Labels are redrawn after the VIP check so the next-level charge reflects any new
            // points.
            updateGameTokenDisp();
            _isNowBuyProcess = false;
        }


        #endregion

        #region ダイアログ処理　ゴールド購入確認ダイアログ

        /// <summary>
        /// 購入確認ダイアログ表示.
        /// </summary>
        private void fnc_ConfirmDialogView()
        {
            // Draws the gold confirm dialog from _buyStoreItem and the counter: picks the item or
            // character panel, limits the counter, computes cost and remaining gold, sets messages
            // and wires the buttons; the OK button stays hidden when the limit is used up or gold
            // is short.
            bool buy_btn_view_flg = true;
            GameObject set_obj = Common.GetFindGameObj(_confirm_gold_dialog, "Set");
            GameObject set_icon_obj = Common.GetFindGameObj(set_obj, "Icon");
            GameObject set_ok_btn = Common.GetFindGameObj(set_obj, "OkBtn");

            GameObject set_player_obj = Common.GetFindGameObj(_confirm_gold_dialog, "Set_player");
            GameObject set_player_icon_obj = Common.GetFindGameObj(set_player_obj, "Icon");

            GameObject status = Common.GetFindGameObj(_confirm_gold_dialog, "status");

            set_obj.SetActive(true);
            set_player_obj.SetActive(false);


            // Characters use the Set_player panel and its own OK button, so set_ok_btn is replaced
            // before the button is wired.
            if (_buyStoreItem.SaleType == 1)
            {//プレイヤー

                set_ok_btn = Common.GetFindGameObj(set_player_obj, "OkBtn");
                set_obj.SetActive(false);
                set_player_obj.SetActive(true);
            }


            //表示ダイアログ切り替え
            GameObject text_obj = Common.GetFindGameObj_formPath(_confirm_gold_dialog.gameObject, "Dialog/gold_confirm/dialog_gold");
            GameObject text_heart_obj = Common.GetFindGameObj_formPath(_confirm_gold_dialog.gameObject, "Dialog/gold_confirm/dialog_heart");

            text_obj.SetActive(true);
            text_heart_obj.SetActive(false);
            //プラスマイナスの制御
            int max_limit_num = _buyStoreItem.LimitCount - _buyStoreItem.BuyCount;
            // Remaining purchases are LimitCount minus BuyCount; gold items without a limit were
            // stored as 100 and 0, so they allow 100. At 0 or below the counter is pinned to
            // MinVal, its buttons turned off and buying hidden.
            _gold_plus_minus.MaxVal = max_limit_num;
            if ( max_limit_num <= 0){
                _gold_plus_minus.MaxVal = _gold_plus_minus.MinVal;

                _gold_plus_minus.fncButtonOff();
                buy_btn_view_flg = false;
            }
            // When only one value is possible the plus and minus buttons are turned off.
            if( _gold_plus_minus.MinVal == _gold_plus_minus.MaxVal){
                _gold_plus_minus.fncButtonOff();
            }
            int set_buy_num = _gold_plus_minus.Val;
            if( _buyStoreItem.SaleType == 1){ //キャラクターは1個のみ
                set_buy_num=1;
            }
            long have_gold_num = UserData.GetGold(false);
            // Cost is computed in long, e.g. SalePrice 1,200 times quantity 3 is 3,600, and with
            // 10,000 gold held the after-balance shows 6,400; characters always count as quantity
            // 1.
            long set_price = _buyStoreItem.SalePrice * (long)set_buy_num;
            long lave_gold_num = have_gold_num - set_price;


            // Writes the quantity back to the counter so a character dialog shows 1.
            _gold_plus_minus.SetVal(set_buy_num);

            //アイテム情報取得
            int item_id = int.Parse(_buyStoreItem.SaleItemIconId);
            ItemManager.ItemData item_data = ItemManager.GetItemData(item_id);

            string set_limit_amount_str = "(数量限定:なし)";
            // Limit text shows only for a positive limit other than 100, the value used for no
            // limit; e.g. LimitCount 5, BuyCount 2 and quantity 2 shows 3→2 becomes 3→1, and an
            // exhausted limit shows 0.
            if (0<_buyStoreItem.LimitCount && _buyStoreItem.LimitCount != 100)
            {
                set_limit_amount_str = "(数量限定:" + max_limit_num.ToString() + "→" + (max_limit_num - _gold_plus_minus.Val).ToString() + ")";
                if (max_limit_num <= 0)
                {
                    set_limit_amount_str = "(数量限定:0)";
                }
            }
            

            //Player設定
            if (_buyStoreItem.SaleType == 1)
            {
                ObjectIcon obj_icon = set_player_icon_obj.GetComponent<ObjectIcon>();
                Dictionary<string, int> data = StdChara.CharaFormat(item_id);
                obj_icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, data["chara_id"], data["pose"], data["costume"], ObjectIcon.FRAME.NOT_TOUCH);
                Common.SetFindTextVal(set_player_obj, "_dytext_item_name", _buyStoreItem.SaleName);
                Common.SetFindTextVal(set_player_obj, "_dytext_cloth_name", _buyStoreItem.SaleText, 22);
            }
            else
            { //Item


                ObjectIcon obj_icon = set_icon_obj.GetComponent<ObjectIcon>();
                obj_icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_96, item_id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
                GameObject item_explain_obj = Common.GetFindGameObj(set_obj, "_case_statusNotUp_item(ステータスアップが絡まないアイテム用))");
                Common.SetFindTextVal(set_obj, "_dytext_item_name", ItemManager.GetCategoryHeadName(item_data._item_category) + item_data._item_name);
                Common.SetFindTextVal(item_explain_obj, "_dytext_item_explain", item_data._item_text, 22);
                Common.SetFindTextVal(set_obj, "_dytext_item_name_count", set_limit_amount_str);

            }

            //非表示確認用
            status.SetActive(false);

            GameObject heart_obj = Common.GetFindGameObj(_confirm_gold_dialog, "gold_confirm");
            Common.SetFindTextVal(heart_obj, "_dytext_heart_before",  have_gold_num.ToString("#,0"));
            Common.SetFindTextVal(heart_obj, "_dytext_heart_after", lave_gold_num.ToString("#,0"));

            // Message precedence: the cost total, replaced by the limit message, replaced by the
            // short-gold message, which also hides the OK button.
            string message = "価格合計：" + set_price.ToString("#,0") + "G";
            if (max_limit_num <= 0)
            {
                message = "これ以上、購入できません。";
            }
            if (lave_gold_num < 0)
            {
                message = "ゴールドが足りないので購入できません。";
                buy_btn_view_flg = false;
            }

            Common.SetFindTextVal(_confirm_gold_dialog, "_dytext_amount", message);

            // 閉じるボタン
            GameObject close_btn_obj = Common.GetFindGameObj(_confirm_gold_dialog, "ButtonClose");
            ButtonAction close_btn = close_btn_obj.GetComponent<ButtonAction>();
            close_btn.SetPlaySe("se_0002");
            // ボタンアクション
            close_btn.SetActionFunction(() =>
                {
                    fnc_ResetPlusMinusButton();
                    _confirm_gold_dialog.SetActive(false);
                    close_btn.OnMouseExit();//これを忘れると次が呼ばれないぽん
                });

            // 購入決定ボタン
            ButtonAction buy_btn = set_ok_btn.GetComponent<ButtonAction>();
            // ボタンアクション
            buy_btn.SetActionFunction(() =>
                {
                    // Started by name, the purchase coroutine reads the counter and _buyStoreItem
                    // when it runs, so it uses the quantity shown at the moment of the press.
                    StartCoroutine("fnc_exeGoldBuyItem");
                    buy_btn.OnMouseExit();//これを忘れると次が呼ばれないぽん
                });

            // The OK button is hidden first and shown only when no check above cleared
            // buy_btn_view_flg.
            set_ok_btn.SetActive(false);

            if (buy_btn_view_flg)
            {
                set_ok_btn.SetActive(true);
            }
        }


        /// <summary>
        /// 購入確認（VH）ダイアログ表示.
        /// </summary>
        private void fnc_ConfirmDialogViewVHeart()
        {
            // Same layout as the gold dialog but priced in hearts: the heart text panel is shown
            // and the compensation text only for sales that need paid hearts.
            bool buy_btn_view_flg = true;
            GameObject set_obj = Common.GetFindGameObj(_confirm_gold_dialog, "Set");
            GameObject set_icon_obj = Common.GetFindGameObj(set_obj, "Icon");
            GameObject set_ok_btn = Common.GetFindGameObj(set_obj, "OkBtn");

            GameObject set_player_obj = Common.GetFindGameObj(_confirm_gold_dialog, "Set_player");
            GameObject set_player_icon_obj = Common.GetFindGameObj(set_player_obj, "Icon");

            GameObject status = Common.GetFindGameObj(_confirm_gold_dialog, "status");

            set_obj.SetActive(true);
            set_player_obj.SetActive(false);


            if (_buyStoreItem.SaleType == 1)
            {//プレイヤー

                set_ok_btn = Common.GetFindGameObj(set_player_obj, "OkBtn");
                set_obj.SetActive(false);
                set_player_obj.SetActive(true);
            }


            //表示ダイアログ切り替え
            GameObject text_obj = Common.GetFindGameObj_formPath(_confirm_gold_dialog.gameObject, "Dialog/gold_confirm/dialog_gold");
            GameObject text_heart_obj = Common.GetFindGameObj_formPath(_confirm_gold_dialog.gameObject, "Dialog/gold_confirm/dialog_heart");

            text_obj.SetActive(false);
            text_heart_obj.SetActive(true);             

            GameObject text_heart_obj_compensation = Common.GetFindGameObj_formPath(text_heart_obj, "text_compensation ");

            // IsNeedPayVHeart comes from need_item_id 2 in SetStoreUseVHeartItemInfo and also
            // selects which heart item is counted below.
            if (_buyStoreItem.IsNeedPayVHeart)
            {
                text_heart_obj_compensation.SetActive(true);
            }
            else
            {
                text_heart_obj_compensation.SetActive(false);
            }
            //プラスマイナスの制御
            int max_limit_num = _buyStoreItem.LimitCount - _buyStoreItem.BuyCount;
            _gold_plus_minus.MaxVal = max_limit_num;
            if (max_limit_num <= 0)
            {
                _gold_plus_minus.MaxVal = _gold_plus_minus.MinVal;

                _gold_plus_minus.fncButtonOff();
                buy_btn_view_flg = false;
            }
            if (_gold_plus_minus.MinVal == _gold_plus_minus.MaxVal)
            {
                _gold_plus_minus.fncButtonOff();
            }

            int set_buy_num = _gold_plus_minus.Val;
            UserItemHolder itemHolder = Singleton<UserItemHolder>.GetInstance();
            int have_heart_num = 0;
            // Paid-heart sales count item "2", all others item "1".
            if (_buyStoreItem.IsNeedPayVHeart)
            {
                 have_heart_num = itemHolder.GetItemNum(2.ToString());
            }
            else{
                have_heart_num = itemHolder.GetItemNum(1.ToString());
            }

            // Cost is SalePrice times the counter value in int, e.g. 50 times 4 is 200 hearts;
            // with 350 held the after-count shows 150.
            int set_payment = _buyStoreItem.SalePrice * set_buy_num;
            int lave_heart_num = have_heart_num - set_payment;


            //アイテム情報取得
            int item_id = int.Parse(_buyStoreItem.SaleItemIconId);
            ItemManager.ItemData item_data = ItemManager.GetItemData(item_id);

            string set_limit_amount_str = "(数量限定:なし)";
            if (0 < _buyStoreItem.LimitCount && _buyStoreItem.LimitCount != 100)
            {
                set_limit_amount_str = "(数量限定:" + max_limit_num.ToString() + "→" + (max_limit_num - _gold_plus_minus.Val).ToString() + ")";
                if (max_limit_num <= 0)
                {
                    set_limit_amount_str = "(数量限定:0)";
                }
            }


            //Player設定
            if (_buyStoreItem.SaleType == 1)
            {
                ObjectIcon obj_icon = set_player_icon_obj.GetComponent<ObjectIcon>();
                Dictionary<string, int> data = StdChara.CharaFormat(item_id);
                obj_icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, data["chara_id"], data["pose"], data["costume"], ObjectIcon.FRAME.NOT_TOUCH);
                Common.SetFindTextVal(set_player_obj, "_dytext_item_name", _buyStoreItem.SaleName);
                Common.SetFindTextVal(set_player_obj, "_dytext_cloth_name", _buyStoreItem.SaleText, 22);
            }
            else
            { //Item


                ObjectIcon obj_icon = set_icon_obj.GetComponent<ObjectIcon>();
                obj_icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_96, item_id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
                GameObject item_explain_obj = Common.GetFindGameObj(set_obj, "_case_statusNotUp_item(ステータスアップが絡まないアイテム用))");
                Common.SetFindTextVal(set_obj, "_dytext_item_name", ItemManager.GetCategoryHeadName(item_data._item_category) + item_data._item_name);
                Common.SetFindTextVal(item_explain_obj, "_dytext_item_explain", item_data._item_text, 22);
                Common.SetFindTextVal(set_obj, "_dytext_item_name_count", set_limit_amount_str);

            }

            //非表示確認用
            status.SetActive(false);

            GameObject heart_obj = Common.GetFindGameObj(_confirm_gold_dialog, "gold_confirm");
            Common.SetFindTextVal(heart_obj, "_dytext_heart_before", have_heart_num.ToString("#,0"));
            Common.SetFindTextVal(heart_obj, "_dytext_heart_after", lave_heart_num.ToString("#,0"));

            string message = "消費合計：" + set_payment.ToString("#,0") + "個";
            if (max_limit_num <= 0)
            {
                message = "これ以上、購入できません。";
            }
            // A shortfall replaces every other message and hides the OK button, with separate
            // texts for paid and ordinary hearts.
            if (lave_heart_num < 0)
            {
                if (_buyStoreItem.IsNeedPayVHeart)
                {
                    message = "ビーナスハート(有償)が足りないので購入できません。";
                }
                else { 
                    message = "ビーナスハートが足りないので購入できません。";
                }
                buy_btn_view_flg = false;
            }

            Common.SetFindTextVal(_confirm_gold_dialog, "_dytext_amount", message);

            // 閉じるボタン
            GameObject close_btn_obj = Common.GetFindGameObj(_confirm_gold_dialog, "ButtonClose");
            ButtonAction close_btn = close_btn_obj.GetComponent<ButtonAction>();
            close_btn.SetPlaySe("se_0002");
            // ボタンアクション
            close_btn.SetActionFunction(() =>
            {
                fnc_ResetPlusMinusButton();
                _confirm_gold_dialog.SetActive(false);
                close_btn.OnMouseExit();//これを忘れると次が呼ばれないぽん
            });

            // 購入決定ボタン
            ButtonAction buy_btn = set_ok_btn.GetComponent<ButtonAction>();
            // ボタンアクション
            buy_btn.SetActionFunction(() =>
            {
                // Started by name like the gold button, so the heart coroutine reads the counter
                // when pressed.
                StartCoroutine("fnc_exeVHeartBuyItem");
                buy_btn.OnMouseExit();//これを忘れると次が呼ばれないぽん
            });

            set_ok_btn.SetActive(false);

            if (buy_btn_view_flg)
            {
                set_ok_btn.SetActive(true);
            }
        }

        /// <summary>
        /// 結果ダイアログ表示（ゴールド・VH共通）.
        /// </summary>
        private void fnc_ResultDialogView()
        {
            //効果音
            AudioManager.PlaySe("se_0107");
            
            // Shows the result for _buyStoreItem: the Set_player panel for SaleType 1, otherwise
            // the item panel with the held count of SaleItemIconId.
            GameObject set_obj = Common.GetFindGameObj(_result_gold_dialog, "Set");
            GameObject icon_obj = Common.GetFindGameObj(set_obj, "Icon");

            GameObject set_player_obj = Common.GetFindGameObj(_result_gold_dialog, "Set_player");
            GameObject set_icon_obj = Common.GetFindGameObj(set_player_obj, "Icon");

            GameObject set_icon = icon_obj;
            
            set_obj.SetActive(true);
            set_player_obj.SetActive(false);


            // Characters switch to the Set_player panel and its icon before the icon component is
            // fetched.
            if (_buyStoreItem.SaleType == 1)
            {//プレイヤー
                set_icon = set_icon_obj;
                set_obj.SetActive(false);
                set_player_obj.SetActive(true);
            }
            ObjectIcon obj_icon = set_icon.GetComponent<ObjectIcon>();

            // アイテム情報取得
            int item_id = int.Parse(_buyStoreItem.SaleItemIconId);
            ItemManager.ItemData item_data = ItemManager.GetItemData(item_id);
            int have_icon_num = item_holder.GetItemNum(item_id.ToString());
            //crystal対応
            if (have_icon_num < 0)
            {
                // Negative held counts are shown as 0.
                have_icon_num=0;
            }

            if (_buyStoreItem.SaleType == 1)
            {
                Dictionary<string, int> data = StdChara.CharaFormat(item_id);
                obj_icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, data["chara_id"], data["pose"], data["costume"], ObjectIcon.FRAME.NOT_TOUCH);
                Common.SetFindTextVal(set_player_obj, "_dytext_item_name", _buyStoreItem.SaleName);
                Common.SetFindTextVal(set_player_obj, "_dytext_cloth_name", _buyStoreItem.SaleText, 22);
            }
            else
            {
                obj_icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_96, item_id);
                GameObject item_explain_obj = Common.GetFindGameObj(set_obj, "_case_statusNotUp_item(ステータスアップが絡まないアイテム用))");
                Common.SetFindTextVal(set_obj, "_dytext_item_name", ItemManager.GetCategoryHeadName(item_data._item_category) + item_data._item_name);
                Common.SetFindTextVal(item_explain_obj, "_dytext_item_explain", item_data._item_text, 22);
                Common.SetFindTextVal(set_obj, "_dytext_item_name_count", "(残:" + have_icon_num.ToString() + ")");
            }

            // 閉じるボタン
            GameObject close_btn_obj = Common.GetFindGameObj(_result_gold_dialog, "ButtonClose");
            ButtonAction close_btn = close_btn_obj.GetComponent<ButtonAction>();
            close_btn.SetPlaySe("se_0002");
            // ボタンアクション
            close_btn.SetActionFunction(() =>
            {
                // Closing resets the counter so the next dialog starts at quantity 1.
                fnc_ResetPlusMinusButton();
                _result_gold_dialog.SetActive(false);
                close_btn.OnMouseExit();//これを忘れると次が呼ばれないぽん
            });
        }

        /// <summary>
        /// プラスマイナスボタン　リセット.
        /// </summary>
        private void fnc_ResetPlusMinusButton()
        {
            // Restores the 1..100 range and syncs _set_buy_num so UpdateAfter does not read the
            // reset as a quantity change.
            _gold_plus_minus.MinVal = 1;
            _gold_plus_minus.MaxVal = 100;
            _gold_plus_minus.Val = _gold_plus_minus.MinVal;
            _set_buy_num = _gold_plus_minus.MinVal;
        }
        #endregion

        #region 引き換えダイアログ
        /// <summary>
        /// Replaces the exchange list with one ExchangeDataInfo per value of the given dictionary,
        /// in the order the dictionary yields them.
        /// </summary>
        private void SetExchangeData(Dictionary<string, object> exchange_data)
        {
            _exchangeDataList = new List<ExchangeDataInfo>();

            foreach (object data in exchange_data.Values)
            {
                ExchangeDataInfo item = new ExchangeDataInfo((Dictionary<string, object>)data);
                _exchangeDataList.Add(item);
            }
        }

       
        #endregion

        #region 登録用のデータ
        /// <summary>
        /// Taps終了後によばれる
        /// </summary>
        public void EndTapjoyContents()
        {
            // Runs the refresh request as a coroutine so the caller returns at once.
            StartCoroutine(updateItemWhenEndTapjoy());
        }

        /// <summary>
        /// Sends a request to the do_nothing endpoint with ChkTokenFlg and IsItemUpdateFlag set, so
        /// whatever those flags trigger in the request layer runs; the coroutine ends when the end
        /// callback fires.
        /// </summary>
        private IEnumerator updateItemWhenEndTapjoy()
        {
            bool isEnd = false;
            HttpRequest2 http = new HttpRequest2();
            http.Startup();
            http.Url = Common.RequestDomain + "web/common/do_nothing.php";
            http.ChkTokenFlg = true;
            http.IsItemUpdateFlag = true;
            http.SetCallBack(
                (HttpRequest2 HttpRequest2 ) => {
                    //事前処理
                },(HttpRequest2 HttpRequest2 ) => {
                    //終了処理
                    isEnd = true;

                }
            );
            http.ConnectionWithRequest();

            yield return 0;
            // Waits frame by frame for isEnd, which only the second callback sets.
            while (!isEnd)
            {
                yield return 0;
            }
        }
        #endregion

        #region VIP機能

        /// <summary>
        /// Draws the VIP panel and wires its buttons; called at scene start, after a level-up and
        /// after a list reset, so it must tolerate being run repeatedly.
        /// </summary>
        private void fnc_VipParamInit()
        {
            // 現在のレベル表示
            UserDataManager UDmanager = Singleton<GameLib.UserDataManager>.GetInstance();
            // Shows only the child of _vip_obj named after the current level, e.g. lv 3 activates
            // "3" and hides the others; the table size sets how many children are touched.
            for (int i = 0; i < _base_expedition_data.Count; i++)
            {
                string lv = (i + 1).ToString();
                GameObject set_vip_icon = Common.GetFindGameObj(_vip_obj, lv);
                set_vip_icon.SetActive(false);
                if (UDmanager._userVipInfo.lv == i + 1)
                {
                    set_vip_icon.SetActive(true);
                }
            }

            int next_lv = UDmanager._userVipInfo.next_lv;
            int set_base_data_no = next_lv - 1;
            // Next-level charge is need_use_charge of row next_lv-1 minus pay_point, shown as 0 at
            // the top level.
            int need_use_charge = _base_expedition_data[set_base_data_no].need_use_charge - UDmanager._userVipInfo.pay_point;
            if (_base_expedition_data.Count <= UDmanager._userVipInfo.lv)
            {
                need_use_charge = 0;
            }

            GameObject next_amount = Common.GetFindGameObj(_vip_obj, "Next");
            Common.SetFindTextVal(next_amount, "_dytext_next", need_use_charge.ToString());

            //レベルボタン
            GameObject level_btn_obj = Common.GetFindGameObj(_vip_obj, "vip_level_btn");
            ButtonAction level_btn = level_btn_obj.GetComponent<ButtonAction>();
            // ボタンアクション
            level_btn.SetActionFunction(() =>
                {
                    // The button only raises a flag; fnc_VipUpdate opens the confirm dialog on the
                    // next frame.
                    _vip_comfirm_dialog_view_flg = true;
                });

            //リセットボタン
            // ボタン
            GameObject reset_btn_obj = Common.GetFindGameObj(_goods_reset_obj, "icon_hearts_count");
            // The reset button is the ButtonAction on _goods_reset_obj itself and also only raises
            // a flag.
            ButtonAction reset_btn = _goods_reset_obj.GetComponent<ButtonAction>();
            // ボタンアクション
            reset_btn.SetActionFunction(() =>
            {
                _vip_goods_reset_dialog_view_flg = true;
            });

            int reset_num = 0;
            int use_lv = Singleton<GameLib.UserDataManager>.GetInstance()._userVipInfo.lv;
            set_base_data_no = use_lv - 1;
            // Free resets left are goods_update_limit of the current level minus update_num,
            // floored at 0; the paid pool is common_update_limit minus common_update_num, also
            // floored.
            int reset_limit_num = _base_expedition_data[set_base_data_no].goods_update_limit - UDmanager._userVipInfo.update_num;//0以下になる可能性がある
            if (reset_limit_num < 0)
            {
                reset_limit_num = 0;
            }

            int common_update_limit_num = _base_expedition_data[set_base_data_no].common_update_limit - UDmanager._userVipInfo.common_update_num;//0以下になる可能性がある
            if (common_update_limit_num < 0)
            {
                common_update_limit_num = 0;
            }


            reset_num = reset_limit_num;

            // With free resets left the label reads free and shows their count; otherwise it shows
            // the cost common_reset_use_num and the paid pool, e.g. limit 3 used 3 with pool 5
            // used 2 shows the cost and 3.
            string set_limit_amount_str = "無料";
            if (reset_num <= 0)
            {
                set_limit_amount_str = _base_expedition_data[set_base_data_no].common_reset_use_num.ToString();

                reset_num = common_update_limit_num;
            }

            Common.SetFindTextVal(_goods_reset_obj, "_dytext_leave", reset_num.ToString());
            Common.SetFindTextVal(_goods_reset_obj, "text_hearts", set_limit_amount_str);

        }

        /// <summary>
        /// VIP確認ダイアログ表示.
        /// </summary>
        private void fnc_VipComfirmDialogView()
        {

            UserDataManager UDmanager = Singleton<GameLib.UserDataManager>.GetInstance();

            // The dialog shows next_lv, which SetData clamped to the table size.
            Common.SetFindTextVal(_vip_dialog_confirm_obj, "_dytext_level", UDmanager._userVipInfo.next_lv.ToString());

            int next_lv = UDmanager._userVipInfo.next_lv;
            int set_base_data_no = next_lv - 1;
            // e.g. need 1000 with pay_point 750 reads 250 more hearts to reach the lv of row
            // next_lv-1; at the top level a fixed max message replaces it.
            int need_use_charge = _base_expedition_data[set_base_data_no].need_use_charge - UDmanager._userVipInfo.pay_point;
            string set_next_message = "(あとビーナスハート" + need_use_charge.ToString() + "個購入でVIP"+_base_expedition_data[set_base_data_no].lv+"に)";
            if (_base_expedition_data.Count <= UDmanager._userVipInfo.lv)
            {
                set_next_message = "VIP Lvは最大です。アイテムを取得済みです。";
            }
            Common.SetFindTextVal(_vip_dialog_confirm_obj, "_dytext_next_vip", set_next_message);

            // Type 0 lists the rewards of the next level.
            fnc_createRewardList(_vip_confirm_reward_list_obj);

            // 閉じるボタン
            GameObject close_btn_obj = Common.GetFindGameObj(_vip_dialog_confirm_obj, "ButtonClose");
            ButtonAction close_btn = close_btn_obj.GetComponent<ButtonAction>();
            close_btn.SetPlaySe("se_0002");
            // ボタンアクション
            close_btn.SetActionFunction(() =>
            {
                _vip_dialog_confirm_obj.SetActive(false);
            });

            // 表示
            _vip_dialog_confirm_obj.SetActive(true);
        }

        /// <summary>
        /// VIP報酬リスト　リセット表示
        /// </summary>
        private void fnc_deleteRewardList(GameObject a_list_obj)
        {
            // Destroys the rows and clears the scroll list's objects, renderers and count so a new
            // list starts from position 0.
            ScrollControlList list = a_list_obj.GetComponent<ScrollControlList>();

            Common.DeleteChildAll(a_list_obj);

            list.ClearObjectList();
            list.ClearRendererList();
            list.SetNum(0);
            Debug.Log("リストリセット");
        }

        /// <summary>
        /// VIP報酬リスト　データカウントリセット
        /// </summary>
        private void fnc_createRewardList(GameObject a_list_obj, int a_type = 0)
        {

            UserDataManager UDmanager = Singleton<GameLib.UserDataManager>.GetInstance();

            // a_type 0 reads row next_lv-1 for the confirm dialog, a_type 1 reads row lv-1 for the
            // result dialog.
            int next_lv = UDmanager._userVipInfo.next_lv;
            int set_base_data_no = next_lv - 1;
            if (a_type == 1)
            {
                set_base_data_no = UDmanager._userVipInfo.lv - 1;
            }
            int goods_update_limit = _base_expedition_data[set_base_data_no].goods_update_limit;
            string reward_data_info = _base_expedition_data[set_base_data_no].lv_up_reward_item;

            List<string> reward_item_list = Common.SplitText(reward_data_info, "|");

            ScrollControlList list = a_list_obj.GetComponent<ScrollControlList>();
            fnc_deleteRewardList(a_list_obj);

            // Two label rows (expedition level, shop resets) precede the rewards, or one when
            // goods_update_limit is 0; e.g. three rewards with limit 2 give five rows where rows
            // 2..4 read rewards 0..2, and with limit 0 four rows where rows 1..3 read rewards
            // 0..2.
            int tmp_rewa_num = 2;
            if (goods_update_limit == 0) //遠征レベルのみの処理数量Setで実行予定に班フラグ遠征LvUpなら0に上書きぽん
            {
                tmp_rewa_num = 1;
            }
            int count = reward_item_list.Count + tmp_rewa_num;

            for (int i = 0; i < count; i++)
            {
                GameObject load_tmp_obj = GameObject.Instantiate(Resources.Load("Prefabs/Shop/VIP_reward_one")) as GameObject;
                load_tmp_obj.SetActive(true);
                string set_data_str = string.Empty;
                if (i == 0)
                {
                    set_data_str = "遠征レベル";
                }
                else if (i == 1)
                {
                    if(tmp_rewa_num == 2)
                    {
                        set_data_str = "ショップ更新回数";
                    }
                    else
                    {
                        int set_tmp_val = i - tmp_rewa_num;
                        set_data_str = reward_item_list[set_tmp_val];
                    }
                }
                else
                {
                    int set_tmp_val = i - tmp_rewa_num;
                    set_data_str = reward_item_list[set_tmp_val];
                }
                fnc_createRewardListNode(load_tmp_obj, set_data_str,a_type);
                // Each row is positioned at the current count and then added, so rows stack in
                // loop order.
                list.SetObjectParam(ref load_tmp_obj, list.GetNum());
                list.AddNum(load_tmp_obj);
            }

            // Rescales the scroll bar, when present, to the new row count.
            ScrollControlListBar list_bar = list.GetBar();
            if (list_bar != null)
            {
                list_bar.SetScale();
            }
            Debug.Log("リスト作成");
        }

        /// <summary>
        /// VIP報酬リスト　ひとつ作成
        /// </summary>
        private void fnc_createRewardListNode(GameObject tmp_obj, string reward_data,int a_type = 0)
        {
            // Fills one row: the two fixed label strings pick the level or reset icon and text,
            // any other non-null string is parsed as a reward whose item icon is shown.
            UserDataManager UDmanager = Singleton<GameLib.UserDataManager>.GetInstance();
            GameObject item_icon = Common.GetFindGameObj(tmp_obj, "Icon");
            GameObject level_icon = Common.GetFindGameObj(tmp_obj, "icon_expedition");
            GameObject goods_icon = Common.GetFindGameObj(tmp_obj, "icon_reset");

            //初期化
            item_icon.SetActive(false);
            level_icon.SetActive(false);
            goods_icon.SetActive(false);

            // Uses next_lv for the confirm dialog and the current lv for the result dialog,
            // matching fnc_createRewardList.
            int lv = UDmanager._userVipInfo.next_lv;
            if(a_type == 1)
            {
                lv = UDmanager._userVipInfo.lv;
            }
            //文章生成
            string set_str = string.Empty;
            if (reward_data == "遠征レベル")
            {
                set_str = "遠征レベル" + lv + "に到達";
                level_icon.SetActive(true);
            }
            else if (reward_data == "ショップ更新回数")
            {
                // The free reset count comes from row lv-1 of the table.
                int set_base_data_no = lv - 1;
                set_str = "ショップ無料更新回数１日" + _base_expedition_data[set_base_data_no].goods_update_limit + "回まで";
                goods_icon.SetActive(true);
            }
            else if (reward_data != null)
            {
                List<string> reward_item_data = Common.SplitText(reward_data, ",");
                GameLib.ObjectData reward_object_data = GameMgr.GetInstance().GetObjectData2(int.Parse(reward_item_data[0].ToString()), int.Parse(reward_item_data[1].ToString()), int.Parse(reward_item_data[2].ToString()), -1, 10000, false);
                ObjectIcon obj_icon = item_icon.GetComponent<ObjectIcon>();
                obj_icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_96, reward_object_data._item_data._item_id);
                item_icon.SetActive(true);
                // The first reward field picks the text: 2 appends the count with 個, 3 appends it
                // with G, other types leave the text empty; an exception while formatting is
                // logged and the row keeps whatever text it had.
                int get_item_type = int.Parse(reward_item_data[0].ToString());
                try
                {
                    if (get_item_type == 2)
                    {
                        set_str = ItemManager.GetCategoryHeadName(reward_object_data._item_data._item_category) + reward_object_data._item_data._item_name + " x " + reward_item_data[2].ToString() + "個";
                    }
                    else if (get_item_type == 3)
                    {
                        set_str = ItemManager.GetCategoryHeadName(reward_object_data._item_data._item_category) + reward_object_data._item_data._item_name + " x " + reward_item_data[2].ToString() + "G";
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("" + e.StackTrace);
                }
            }

            Common.SetFindTextVal(tmp_obj, "_dytext_recieve_item", set_str);
        }

        /// <summary>
        /// VIP結果表示.
        /// </summary>
        private void fnc_VipResultDialogView()
        {

            UserDataManager UDmanager = Singleton<GameLib.UserDataManager>.GetInstance();

            // Shows the current level and its rewards through type 1 after a level-up.
            Common.SetFindTextVal(_vip_dialog_result_obj, "_dytext_level", UDmanager._userVipInfo.lv.ToString());

            fnc_createRewardList(_vip_result_reward_list_obj, 1);

            // 閉じるボタン
            GameObject close_btn_obj = Common.GetFindGameObj(_vip_dialog_result_obj, "ButtonClose");
            ButtonAction close_btn = close_btn_obj.GetComponent<ButtonAction>();
            close_btn.SetPlaySe("se_0002");
            // ボタンアクション
            close_btn.SetActionFunction(() =>
            {
                _vip_dialog_result_obj.SetActive(false);
            });

            // 表示
            _vip_dialog_result_obj.SetActive(true);
        }

        /// <summary>
        /// 更新回数リセット確認ダイアログ表示.
        /// </summary>
        private void fnc_GoodsResetDialogView()
        {
            UserDataManager UDmanager = Singleton<GameLib.UserDataManager>.GetInstance();

            // Computes the counts for the reset dialog from row lv-1, the same way
            // fnc_VipParamInit does for the panel.
            int left_time = 0;
            int use_lv = Singleton<GameLib.UserDataManager>.GetInstance()._userVipInfo.lv;
            int set_base_data_no = use_lv - 1;
            int reset_limit_num = _base_expedition_data[set_base_data_no].goods_update_limit - UDmanager._userVipInfo.update_num;//0以下になる可能性がある
            if (reset_limit_num < 0)
            {
                reset_limit_num = 0;
            }
            int common_update_limit_num = _base_expedition_data[set_base_data_no].common_update_limit - UDmanager._userVipInfo.common_update_num;
            if (common_update_limit_num < 0)
            {
                common_update_limit_num = 0;
            }

            // Free resets are counted first; only when none remain does the paid pool count, e.g.
            // free 0 and pool 2 shows 2 before and 1 after.
            left_time = reset_limit_num;
            if (left_time <= 0)
            {
                left_time = common_update_limit_num;
            }

            Common.SetFindTextVal(_vip_dialog_goods_reset_obj, "_dytext_before_count", left_time.ToString());

            // The after count never goes below 0.
            int after_time = left_time - 1;
            if (after_time <= 0)
            {
                after_time = 0;
            }
            Common.SetFindTextVal(_vip_dialog_goods_reset_obj, "_dytext_after_count", after_time.ToString());

            //heart関連
            GameObject heart_obj = Common.GetFindGameObj(_vip_dialog_goods_reset_obj, "heart_confirm");
            int have_heart_num = item_holder.GetItemNum(1.ToString());
            Common.SetFindTextVal(heart_obj, "_dytext_heart_before", have_heart_num.ToString("#,0"));
            // Preview subtracts the fixed _reset_use_heart_num, e.g. 250 hearts shows 150 after.
            int set_heart_num = have_heart_num - _reset_use_heart_num;
            Common.SetFindTextVal(heart_obj, "_dytext_heart_after", set_heart_num.ToString("#,0"));


            GameObject enogh_obj = Common.GetFindGameObj(_vip_dialog_goods_reset_obj, "_case_enough_heart");
            GameObject lack_obj = Common.GetFindGameObj(_vip_dialog_goods_reset_obj, "_case_lack_heart");

            enogh_obj.SetActive(false);
            lack_obj.SetActive(false);
            //実行ボタンシーン
            if (left_time == 0)
            {
                // With no resets of either kind left, only the lack message is shown and no reset
                // button is wired.
                Common.SetFindTextVal(lack_obj, "_dytext_heart_after", "更新回数が残っていません");
                lack_obj.SetActive(true);

            }
            else if (0 < reset_limit_num)
            {
                // A free reset hides the heart cost and enables the reset button directly.
                heart_obj.SetActive(false);

                // ボタン
                GameObject reset_btn_obj = Common.GetFindGameObj(enogh_obj, "btn_reset");
                ButtonAction reset_btn = reset_btn_obj.GetComponent<ButtonAction>();
                // ボタンアクション
                reset_btn.SetActionFunction(() =>
                    {
                        // Requests a reset with flag 1; fnc_ResetItemList returns at once while
                        // another reset is running.
                        StartCoroutine(fnc_ResetItemList(1));
                    });

                enogh_obj.SetActive(true);
            }
            else
            {
                // A paid reset shows the heart cost and offers the button only when the preview is
                // not negative.
                heart_obj.SetActive(true);

                if (set_heart_num < 0)
                {
                    Common.SetFindTextVal(lack_obj, "_dytext_heart_after", "ビーナスハートが不足しています");
                    lack_obj.SetActive(true);
                }
                else
                {

                    // ボタン
                    GameObject reset_btn_obj = Common.GetFindGameObj(enogh_obj, "btn_reset");
                    ButtonAction reset_btn = reset_btn_obj.GetComponent<ButtonAction>();
                    // ボタンアクション
                    reset_btn.SetActionFunction(() =>
                        {
                            StartCoroutine(fnc_ResetItemList(1));
                        });

                    enogh_obj.SetActive(true);
                }
            }

            // 閉じるボタン
            GameObject close_btn_obj = Common.GetFindGameObj(_vip_dialog_goods_reset_obj, "ButtonClose");
            ButtonAction close_btn = close_btn_obj.GetComponent<ButtonAction>();
            close_btn.SetPlaySe("se_0002");
            // ボタンアクション
            close_btn.SetActionFunction(() =>
            {
                _vip_dialog_goods_reset_obj.SetActive(false);
            });

            // 表示
            _vip_dialog_goods_reset_obj.SetActive(true);
        }

        /// <summary>
        /// VIP関連　Update　updateAfter　ダイアログ表示
        /// </summary>
        private void fnc_VipUpdate()
        { //updateAfter

            // Consumes each dialog flag once, so a button press or coroutine opens its dialog on
            // the next UpdateAfter.
            if (_vip_comfirm_dialog_view_flg)
            {
                fnc_VipComfirmDialogView();
                _vip_comfirm_dialog_view_flg = false;
            }

            if (_vip_result_dialog_view_flg)
            {
                fnc_VipResultDialogView();
                _vip_result_dialog_view_flg = false;
            }

            if (_vip_goods_reset_dialog_view_flg)
            {
                fnc_GoodsResetDialogView();
                _vip_goods_reset_dialog_view_flg = false;
            }


            //--------------------
            // アニメ制御
            //--------------------
            if (_vip_lvup_anime_view_flg)
            {
                // The level-up animation stays active while its flag is set, playing se_0107 on
                // its first frame.
                _vip_anime_vip_lvup_obj.SetActive(true);

                if (_anime_first_flg == true)
                {
                    // SE再生
                    AudioManager.PlaySe("se_0107");
                    _anime_first_flg = false;
                }

                Animator anim = _vip_anime_vip_lvup_obj.GetComponent<Animator>();
                AnimatorStateInfo current_state_info = anim.GetCurrentAnimatorStateInfo(0);
                // normalizedTime counts loops of the current state, so 3 means it played three
                // times its length; then the result dialog is flagged for the next frame.
                if (current_state_info.normalizedTime >= 3)
                {
                    _vip_lvup_anime_view_flg = false;
                    _vip_anime_vip_lvup_obj.SetActive(false);
                    _vip_result_dialog_view_flg = true;
                }
            }

            //--------------------
            //マスク制御
            //--------------------
            _goods_reset_mask_obj.SetActive(_do_reset_gold_data_flg || _mask_flg);

            //--------------------
            // アニメ制御
            //--------------------
            if (_vip_goods_reset_anime_view_flg)
            {
                // Clears the reset guard as the animation starts; fnc_ResetItemList has cleared it
                // already when it raises this flag.
                _do_reset_gold_data_flg = false;

                _vip_anime_goods_reset_obj.SetActive(true);

                if (_anime_first_flg == true)
                {
                    // SE再生
                    AudioManager.PlaySe("se_0107");
                    _anime_first_flg = false;
                }

                Animator anim = _vip_anime_goods_reset_obj.GetComponent<Animator>();
                AnimatorStateInfo current_state_info = anim.GetCurrentAnimatorStateInfo(0);
                // After three loops both the reset dialog and the animation close.
                if (current_state_info.normalizedTime >= 3)
                {
                    _vip_goods_reset_anime_view_flg = false;
                    _vip_dialog_goods_reset_obj.SetActive(false);
                    _vip_anime_goods_reset_obj.SetActive(false);
                }
            }

        }

        /// <summary>
        /// VIPレベルチェック実行　購入時
        /// </summary>
        private void fnc_VipLvUpChk(bool a_buy_flg)
        {
            // On success adds the sale's SaleNum to pay_point; e.g. 750 points plus a 300 pack
            // gives 1050.
            UserDataManager UDmanager = Singleton<GameLib.UserDataManager>.GetInstance();
            int point = UDmanager._userVipInfo.pay_point;
            if (a_buy_flg)
            {
                point = UDmanager._userVipInfo.pay_point + _buyStoreItem.SaleNum;
                UDmanager._userVipInfo.pay_point = point;
            }

            int before_lv = UDmanager._userVipInfo.lv;
            int now_lv = 1;
            // The level is the lv of the last row whose need_use_charge is at most the points,
            // defaulting to 1; e.g. rows needing 0, 100, 500, 1000 with 600 points give the third
            // row's lv.
            for (int i = 0; i < _base_expedition_data.Count; i++)
            {
                if (_base_expedition_data[i].need_use_charge <= point)
                {
                    now_lv = _base_expedition_data[i].lv;
                }
            }

            // The flag stays true only when the level rose, keeping ExeBuyConfirm blocked until
            // fnc_VipLvUP finishes.
            _do_vip_lvup_flg = false;
            if (before_lv < now_lv)
            {
                Debug.Log("VIP LvUp");
                _do_vip_lvup_flg = true;
                StartCoroutine("fnc_VipLvUP");
            }
        }

        /// <summary>
        /// VIPレベルアップ関連　Json読み込み.
        /// </summary>
        private void SetUserVipData(Dictionary<string, object> ret_data)
        {
            // Applies the level-up response to the shared VIP info without replacing the object,
            // so its stamped hour and common_update_num are kept.
            UserDataManager UDmanager = Singleton<GameLib.UserDataManager>.GetInstance();
            Dictionary<string, object> vip_data = (Dictionary<string, object>)ret_data["user_vip_data"];

            UDmanager._userVipInfo.lv = int.Parse(vip_data["vip_lv"].ToString());
            UDmanager._userVipInfo.next_lv = UDmanager._userVipInfo.lv + 1;
            // Same clamp as SetData, keeping next_lv-1 a valid index.
            if (_base_expedition_data.Count <= UDmanager._userVipInfo.next_lv)
            {
                UDmanager._userVipInfo.next_lv = _base_expedition_data.Count;
            }
            UDmanager._userVipInfo.update_num = int.Parse(vip_data["update_num"].ToString());
            UDmanager._userVipInfo.pay_point = int.Parse(vip_data["pay_point"].ToString());
            UDmanager._userVipInfo.lvUp_flg = int.Parse(vip_data["vip_lvup_flg"].ToString());
        }

        /// <summary>
        /// VIPレベルアップ　コルーチン.
        /// </summary>
        private IEnumerator fnc_VipLvUP()
        {
            Debug.Log("VIP LvUp処理開始"); //demo tmp_log

            // ユーザの確認
            Dictionary<string, object> set_query = new Dictionary<string, object>();

            // HttpLoader
            HttpLoader _http_loader = new HttpLoader();
            _http_loader.Startup();
            // Posts an empty query; the response supplies the new level, which SetUserVipData
            // applies before the reward icons load.
            _http_loader.AddRequest("scene_vip_lvup", Common.GetWebServerURL("web/shop/exe_vip_lvup.php"), set_query);
            _http_loader.StartRequest();
            while (_http_loader.IsCmpAll() == false)
            {
                yield return 0;
            }

            yield return 0;

            Dictionary<string, object> ret_data = _http_loader.GetResponceData("scene_vip_lvup");
            SetUserVipData(ret_data);
            SceneRewardAssetLoad();

            // Uses _isLoadEnd as the loop condition: once the assets tagged with this class finish
            // it turns false to leave the loop, and is set true again below; if it was already
            // false the wait is skipped.
            while (_isLoadEnd == true)
            {
                bool is_end_asset = Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(this.GetType().Name);
                if (_isLoadEnd && is_end_asset)
                {
                    _isLoadEnd = false;
                }

                Debug.Log("@@@chk img get@@@");
                yield return 0;
            }

            // Redraws the panel with the new level, starts the animation and allows purchases
            // again.
            fnc_VipParamInit();

            _vip_lvup_anime_view_flg = true;
            _anime_first_flg = true;
            _do_vip_lvup_flg = false;

            _isLoadEnd = true;

            Debug.Log("VIP LvUp　処理完全終了"); //demo tmp_log
        }

        /// <summary>
        /// アイテムリスト更新の処理　コルーチン.
        /// </summary>
        private IEnumerator fnc_ResetItemList(int gold_list_reset_flg = 1, bool reset_anime_view_flg = true)
        { //gold_list_reset_flg　＝＝1は金銭変更でシーン更新する 2はVIPのshop更新回数で変更せずに実行
            // Returns at once while another reset runs; the guard is cleared at the end of this
            // coroutine.
            if (_do_reset_gold_data_flg)
            {//多重防止
                yield break;
            }
            _do_reset_gold_data_flg = true;

            Dictionary<string, object> set_query = new Dictionary<string, object>();
            set_query["platform"] = (int)Common.GetPlatformType();
            // list_reset_flg is the caller's flag, 1 from the reset dialog and 0 from the
            // expired-sale dialog, sent with the fixed heart cost to the same get_shop endpoint
            // used at load.
            set_query["list_reset_flg"] = gold_list_reset_flg;
            set_query["use_heart_num"] = _reset_use_heart_num.ToString();

            //POSTする
            HttpLoader _http_loader = new HttpLoader();
            _http_loader.Startup();
            _http_loader.AddRequest("scene_item_reset", Common.GetWebServerURL("web/shop/get_shop.php"), set_query);
            _http_loader.StartRequest();
            while (_http_loader.IsCmpAll() == false)
            {
                yield return 0;
            }

            // リスト作りなおし
            Common.DeleteChildAll(_account_item_list);
            Common.DeleteChildAll(_vheart_item_list);
            Common.DeleteChildAll(_gold_item_list);

            // Old rows and lists are cleared before SetData replaces the lists with the response.
            _saleItemList.Clear();
            _saleVHeartItemList.Clear();
            _saleGoldItemList.Clear();

            yield return 0;

            Dictionary<string, object> ret_data = _http_loader.GetResponceData("scene_item_reset");
            // SetData also rewrites the VIP state and point labels, so the panel is redrawn below.
            SetData(ret_data);

            yield return 0;

            SceneAssetLoad();



            // Same sentinel wait as fnc_VipLvUP, but it also waits for the data loader so banner
            // textures are ready before the lists are filled.
            while (_isLoadEnd == true)          
            {
                bool is_end_asset = Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(this.GetType().Name);

                if( _isLoadEnd && is_end_asset && Singleton<DataLoaderMgr>.GetInstance().isLoadingEnd())
                {
                    _isLoadEnd = false;
                }

 
                Debug.Log("@@@chk img get@@@");
                yield return 0;
            }

            // バナーセット
            _storeItemList.getBannerDataList(_bana_data_list);

            yield return 0;


            // アイテムリスト初期化
            _storeItemList.SetData(_saleItemList);
            // The widgets are filled only after the banners were handed over and assets finished
            // loading.
            _storeVHeartItemList.SetData(_saleVHeartItemList);
            _storeGoldItemList.SetData(_saleGoldItemList);
            yield return 0;


            fnc_VipParamInit();

            // Restores the ready flag, raises the reset animation when asked, clears the guard and
            // lifts the purchase mask.
            _isLoadEnd = true;
            _vip_goods_reset_anime_view_flg = reset_anime_view_flg;
            _anime_first_flg = true;
            _do_reset_gold_data_flg = false;
            SetMaskFlg(false);
        }

        /// <summary>
        /// マスクフラグ変更.
        /// </summary>
        public void SetMaskFlg(bool flg)
        {
            // Only stores the flag; fnc_VipUpdate applies it to the mask each frame.
            _mask_flg = flg;
        }
        #endregion
        #region 定義

        /// <summary>
        /// Sale entry built one of three ways: the data constructor for real-money items,
        /// SetStoreGoldItemInfo for gold items and characters, SetStoreUseVHeartItemInfo for
        /// heart-priced items; each fills a different subset of properties.
        /// </summary>
        public class StoreItemInfo
        {
            /// <summary>
            /// Limit given to gold and heart items whose limit_count is negative; the dialogs treat
            /// a LimitCount of 100 as no limit.
            /// </summary>
            public const int BASE_MAX_NUM = 100;

            /// <summary>
            /// Initializes a new instance of the <see cref="StoreItemInfo"/> class.
            /// </summary>
            public StoreItemInfo()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="StoreItemInfo"/> class.
            /// </summary>
            /// <param name="data">Data.</param>
            public StoreItemInfo(Dictionary<string, object> data)
            {
                // Real-money entries use the item id as their icon id; every key read without a
                // null or ContainsKey check must be present, and numeric ones must parse.
                Id = data["sale_id"].ToString();
                SaleName = data["sale_name"].ToString();
                SaleItemId = data["item_id"].ToString();
                SaleItemIconId = SaleItemId;
                SaleNum = int.Parse(data["sale_num"].ToString());
                SalePrice = int.Parse(data["sale_price"].ToString());
                SaleItemListNum = 1;
                StoreId = data["store_item_id"].ToString();
                LimitCount = int.Parse(data["limit_count"].ToString()); //スペシャル100のみ上限100でジェム100回までロジック
                BuyCount = int.Parse(data["count"].ToString());
                BanaViewFlg = int.Parse(data["bana_view_flg"].ToString());
                BanaViewType = int.Parse(data["bana_view_type"].ToString());

                BanaName = string.Empty; //バナーの画像ファイル名
                // A null banner name becomes empty, and SceneAssetLoad downloads a banner only for
                // a non-empty name.
                if (data["bana_image_name"] != null)
                {
                    BanaName = data["bana_image_name"].ToString();
                }
                BanaStrViewFlg = int.Parse(data["bana_str_view_flg"].ToString());
                Common.Log2("BanaName:" + BanaName, 1);
                Common.Log2("BanaStrViewFlg:" + BanaStrViewFlg, 1);
                SortNo = int.Parse(data["sort_no"].ToString());


                LimitStart = string.Empty;
                if(data["limit_start"] != null){
                    LimitStart = data["limit_start"].ToString();
                }
                LimitEnd = string.Empty;
                if(data["limit_end"] != null){
                    LimitEnd = data["limit_end"].ToString();
                }
                LimitTextColor = string.Empty;
                if(data["limit_text_color"] != null){
                    LimitTextColor = data["limit_text_color"].ToString();
                }

                //"追加ビーナスハート"
                if( data.ContainsKey("extra_num") && data["extra_num"] != null){
                    ExtraHeart = data["extra_num"].ToString();
                }

                IsWeekly = false;
                if (data.ContainsKey("weekly") && data["weekly"] != null)
                {
                    // Any nonzero weekly value counts as weekly.
                    IsWeekly = int.Parse(data["weekly"].ToString()) == 0 ? false : true; ;
                }


                IsNeedPayVHeart = false;
                IsOmakeVH = false;
                // When sale_item_str is present the entry is marked as carrying bonus hearts; each
                // decoded object of type OBJECT_TYPE_VC sets AmountOmakeVH when its _id is 0 and
                // AmountPayVH otherwise, a later match overwriting an earlier one.
                if(data.ContainsKey("sale_item_str") && data["sale_item_str"] != null){
                    IsOmakeVH = true;
                    List<ObjectManager.ObjectData> objData = ObjectManager.DecodeObject(data["sale_item_str"].ToString());
                    for(int i = 0; i < objData.Count; i++){
                        ObjectManager.ObjectData val = objData[i];
                        if(val._type != ObjectManager.OBJECT_TYPE_VC){
                            continue;
                        }
                        
                        if(val._id == 0){
                            AmountOmakeVH = (int)val._num;
                        }else{
                            AmountPayVH = (int)val._num;
                        }
                    }
                }
            }

            #region プロパティ
            public string Id { get; set; }
            public string SaleName { get; set; }
            public string SaleItemId { get; set; }
            public string SaleItemIconId { get; set; }
            public int SaleItemListNum { get; set; }
            public int SaleNum { get; set; }
            public int SalePrice { get; set; }
            public string StoreId { get; set; }
            public int LimitCount { get; set; }
            public int BuyCount { get; set; }
            public int BuyLv { get; set; }
            public int IsHighOrLow { get; set; }
            public int ResetFlg { get; set; }
            public int BanaViewFlg { get; set; }
            public int BanaViewType { get; set; }
            public string BanaName { get; set; }
            public int BanaStrViewFlg { get; set; }
            public int SortNo { get; set; }
            public int SaleType { get; set; } //ゴールド用　0metaBaseItem=20001 itemId　1キャラ　2bHear
            public string SaleText { get; set; } //ゴールド用
            public string LimitStart { get; set; }
            public string LimitEnd { get; set; }
            public string LimitTextColor { get; set; }
            public bool IsUseGold { get; set; }
            public bool IsNeedPayVHeart { get; set; }

            public string ExtraHeart { get; set; }
            public bool IsWeekly { get; set; }
            public bool IsOmakeVH { get; set; }
            public int AmountOmakeVH { get; set; } //おまけビーナスハートの数
            public int AmountPayVH { get; set; } //有償ビーナスハートの数
            #endregion

            /// <summary>
            /// ゴールドのIDセット.
            /// </summary>
            /// <param name="data">Data.</param>
            public void SetStoreGoldItemInfo(Dictionary<string, object> data)
            {
                Id = data["sale_id"].ToString();
                SaleName = data["sale_name"].ToString();
                String itemData = data["item_data"].ToString();
                // item_data is split on "|" into entries whose count becomes SaleItemListNum;
                // SaleItemId is the second comma field of the first entry only, e.g. two entries
                // whose first has 2001 as its second field give 2 and "2001".
                List<string> tmp_item_data = Common.SplitText(itemData, "|");
                SaleItemListNum = tmp_item_data.Count;
                foreach(string itemIter in tmp_item_data)
                {
                    List<string> arraydata = Common.SplitText(itemIter, ",");
                    SaleItemId = arraydata[1];
                    break;
                }
                SaleItemIconId = data["item_icon_id"].ToString();
                SaleNum = int.Parse(data["sale_num"].ToString());
                SalePrice = int.Parse(data["sale_price"].ToString());
                StoreId = string.Empty;
                LimitCount = int.Parse(data["limit_count"].ToString());
                BuyCount = int.Parse(data["count"].ToString());
                BuyLv = int.Parse(data["buy_lv"].ToString());
                IsHighOrLow = int.Parse(data["is_high_or_low"].ToString());
                ResetFlg = int.Parse(data["reset_flg"].ToString());
                // A negative limit becomes 100 with BuyCount 0, e.g. -1 and 7 become 100 and 0,
                // which the dialogs read as 100 purchases left.
                if (LimitCount < 0)
                {
                    LimitCount = BASE_MAX_NUM;
                    BuyCount = 0;
                }
                SortNo = int.Parse(data["sort_no"].ToString());
                SaleType = int.Parse(data["sale_type"].ToString());//ゴールド購入専用
                SaleText = data["sale_text"].ToString();

                IsUseGold = true;
                IsNeedPayVHeart = false;
                IsOmakeVH = false;
            }
            /// <summary>
            /// 有料ビーナスハートのIDセット.
            /// </summary>
            /// <param name="data">Data.</param>
            public void SetStoreUseVHeartItemInfo(Dictionary<string, object> data)
            {
                Id = data["sale_id"].ToString();
                SaleName = data["sale_name"].ToString();
                String itemData = data["item_data"].ToString();
                List<string> tmp_item_data = Common.SplitText(itemData, "|");
                SaleItemListNum = tmp_item_data.Count;
                foreach (string itemIter in tmp_item_data)
                {
                    List<string> arraydata = Common.SplitText(itemIter, ",");
                    SaleItemId = arraydata[1];
                    break;
                }
                SaleItemIconId = data["item_icon_id"].ToString();
                SaleNum = int.Parse(data["sale_num"].ToString());
                SalePrice = int.Parse(data["sale_price"].ToString());
                StoreId = string.Empty;
                LimitCount = int.Parse(data["limit_count"].ToString());
                BuyCount = int.Parse(data["count"].ToString());
                BuyLv = int.Parse(data["buy_lv"].ToString());
                IsHighOrLow = int.Parse(data["is_high_or_low"].ToString());
                ResetFlg = int.Parse(data["reset_flg"].ToString());
                if (LimitCount < 0)
                {
                    LimitCount = BASE_MAX_NUM;
                    BuyCount = 0;
                }
                SortNo = int.Parse(data["sort_no"].ToString());
                SaleType = int.Parse(data["sale_type"].ToString());//ゴールド購入専用
                SaleText = data["sale_text"].ToString();

                //購入制限終了日
                if (data.ContainsKey("limit_date") && int.Parse(data["limit_date"].ToString()) > 0)
                {
                    // The end date and its text colour are read only when limit_date is above 0;
                    // otherwise they stay unset.
                    LimitEnd = data["limit_end"].ToString();
                    LimitTextColor = string.Empty;
                    if (data.ContainsKey("limit_text_color") && data["limit_text_color"] != null)
                    {
                        LimitTextColor = data["limit_text_color"].ToString();
                    }
                }

                IsUseGold = false;
                // need_item_id 2 marks a sale paid with paid hearts; any other value or a missing
                // key clears the flag.
                if (data.ContainsKey("need_item_id") && data["need_item_id"] != null)
                {
                    int needID = int.Parse(data["need_item_id"].ToString());
                    if (needID == 2)
                    {//有償ビーナスハート
                        IsNeedPayVHeart = true;
                    }else{
                        IsNeedPayVHeart = false;
                    }
                }else{
                    IsNeedPayVHeart = false;
                }
                IsOmakeVH = false;
            }

            /// <summary>
            /// チャレンジパスのパラメータを返す
            /// </summary>
            public bool IsScoutPass()
            {
                // True only when SaleItemId parses to 20007; a non-numeric SaleItemId makes
                // int.Parse throw.
                if (int.Parse(SaleItemId) == 20007)
                {
                    return true;
                }

                return false;
            }
        }

        public class UserVipInfo
        {
            /// <summary>
            /// Stamps the current time truncated to the hour by removing seconds then minutes, e.g.
            /// 14:37:52 becomes 14:00:00.
            /// </summary>
            public UserVipInfo()
            {
                _setDataDate = TimeManager.GetNowDateTime();
                _setDataDate = _setDataDate.AddSeconds(-_setDataDate.Second);
                _setDataDate = _setDataDate.AddMinutes(-_setDataDate.Minute);
            }


            public UserVipInfo(System.Object meta_obj)
            {
                // Tab-separated record: fields 1 to 6 fill the six properties in order and field 0
                // is not read.
                string s = meta_obj.ToString();
                string[] data = s.Split('\t');

                lv = int.Parse(data[1]);
                next_lv = int.Parse(data[2]);
                update_num = int.Parse(data[3]);
                pay_point = int.Parse(data[4]);
                lvUp_flg = int.Parse(data[5]);
                common_update_num = int.Parse(data[6]);

                _setDataDate = TimeManager.GetNowDateTime();
                _setDataDate = _setDataDate.AddSeconds(-_setDataDate.Second);
                _setDataDate = _setDataDate.AddMinutes(-_setDataDate.Minute);
            }

            
            /// <summary>
            /// 現在のレベル
            /// </summary>
            public int lv
            {
                get;
                set;
            }
            public int next_lv
            {
                get;
                set;
            }
            public int update_num
            {
                get;
                set;
            }
            public int pay_point
            {
                get;
                set;
            }
            public int lvUp_flg
            {
                get;
                set;
            }
            public int common_update_num
            {
                get;
                set;
            }
    
            
            private DateTime _setDataDate;

            /// <summary>
            /// Valid while fewer than one whole hour has passed since the stamped hour, e.g.
            /// stamped 14:00, true at 14:59 and false from 15:00; a clock moved back an hour or
            /// more also gives false.
            /// </summary>
            public bool IsValid()
            {
                DateTime now = TimeManager.GetNowDateTime();
                TimeSpan due = now - _setDataDate;
                if ((int)(due.TotalHours) != 0)
                {
                    return false;
                }
                return true;
            }
        }

        public class ExchangeDataInfo
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ExchangeDataInfo"/> class.
            /// </summary>
            public ExchangeDataInfo()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ExchangeDataInfo"/> class.
            /// </summary>
            /// <param name="data">Data.</param>
            public ExchangeDataInfo(Dictionary<string, object> data)
            {
                // Parses one exchange row; the four int fields use int.Parse, so missing or
                // non-numeric values throw, while the text fields take ToString of the stored
                // value.
                Id                      = data["exchange_id"].ToString();
                Title                   = data["text1"].ToString();
                Explain                 = data["text2"].ToString();
                RewardType              = data["reward_type"].ToString();
                RewardNum               = data["reward_num"].ToString();
                LimitNum                = int.Parse(data["limit_num"].ToString());
                Remain                  = int.Parse(data["remain"].ToString());
                NeedItemId              = int.Parse(data["need_item_id"].ToString());
                NeedItemNum             = int.Parse(data["need_item_num"].ToString());
            }

            #region プロパティ
            public string Id { get; set; }
            public string Title { get; set; }
            public string Explain { get; set; }
            public string RewardType { get; set; }
            public string RewardNum { get; set; }
            public int LimitNum { get; set; }
            public int Remain { get; set; }
            public int NeedItemId { get; set; }
            public int NeedItemNum { get; set; }
            public string StoreId { get; set; }

            #endregion

        }
        #endregion
    }
}
