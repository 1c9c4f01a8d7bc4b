/*
 * Runs a node-board screen for one character and board number: it reads local master tables,
 * downloads graph, position and condition-text files, fetches per-board state from a web API, and
 * builds a CharaGraph under a Pinch component. StartLoadDataCoroutine is the load path for both
 * InitScene and ChangeBoard, and it raises _isLoadEnd, which IsStartSceneOK polls. Charge spent on
 * nodes is held in _chargeDic and taken off _vvvPt at once. It is then sent as a charge_info
 * string with the next server request, after which ClearChargeData folds it into the cached
 * BoardServerData. Download callbacks only store data and set a flag, and the coroutines poll
 * those flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace ValsaTia {
    /// <summary>
    /// ビビッドボードのマネージャークラス
    /// </summary>
    public class ValsaTiaManager : CommonManager{
        private const int CONDITION_DATA_CHARA_ID = 0; // 条件データのキャラID
        /// <summary>
        /// Asset-manager key for the board background: the load coroutine requests the background
        /// under it and waits on it, IsLoadEndGraphData checks it, and DestoryScene releases it.
        /// </summary>
        private const string ASSET_LOAD_KEY = "testValsaTiaManager";  // アセットのキー
        /// <summary>
        /// Two alternating keys for character art and icons. LoadCharaKey flips between them, so
        /// the next board's assets load under one key while the previous board's key is released.
        /// DestoryScene releases both.
        /// </summary>
        private const string CHARA_LOAD_KEY1 = "vvbCharaLoadKey1";
        private const string CHARA_LOAD_KEY2 = "vvbCharaLoadKey2";

        /// <summary>
        /// Relative API paths, turned into full URLs by Common.GetWebServerURL. GET_DATA_URL is
        /// called on a load that is not served from cache, EXE_RELEASE_URL on a node release,
        /// EXE_CHARGE_URL for the scene-end charge flush and for point conversion, and the two item
        /// paths for item use and item exchange.
        /// </summary>
        public const string GET_DATA_URL = "web/valsatia/get_chara_data.php"; // サーバへのデータ取得APIのURL
        public const string EXE_RELEASE_URL = "web/valsatia/exe_node_release.php"; // サーバへのノード解放APIのURL
        public const string EXE_CHARGE_URL = "web/valsatia/exe_add_vividpoint.php"; // サーバへのビビッドポイントの加算APIのURL
        public const string EXE_USE_ITEM_URL = "web/valsatia/exe_use_special_item.php"; // サーバへのアイテム使用APIのURL
        public const string EXE_CNV_ITEM_URL = "web/valsatia/exe_cnv_special_item.php"; // サーバへのアイテム交換APIのURL

        /// <summary>
        /// Local install database files, read by ReadMasterData with Common.ENCRYPT_KEY the first
        /// time a board loads in this scene.
        /// </summary>
        private const string VVB_MASTER_DATA = "db/vvboard_data_m.dat";  // ビビッドボードのマスターデータ名
        private const string ITEM_CATEGORY_MASTER_DATA = "db/item_category_data_m.dat"; // アイテムカテゴリのマスターデータ名
        private const string SVENUS_COST_MASTER_DATA = "db/svenus_cost_data_m.dat"; // S金星に必要なコストのマスターデータ名

        /// <summary>
        /// Text that ShowErrorPopCoroutine shows when a release or conversion response sets
        /// is_expired, before the screen fades to the valsatia_list scene.
        /// </summary>
        private const string ERROR_EXPIRED = "期限切れです。画面を抜けます。"; // 期限切れ時のエラーメッセージ

        /// <summary>
        /// Inspector-assigned panels. StartScene calls Init(this) on each of them, so they can call
        /// back into this manager.
        /// </summary>
        [SerializeField]
        private VVBoardChange.VVBoardChange _boardChangeInfo;         // ボード変更パネル
        [SerializeField] 
        private VVBoardPlayerInfo _playerInfo;               // プレイヤー情報パネル
        [SerializeField]
        private VVBoardPlayerInfoEvent _playerInfoEvent;          // プレイヤー情報イベントパネル
        [SerializeField]
        private ConfirmVVVPt _confirmConvVVVpt;               // ビビッドポイント変換パネル
        [SerializeField] 
        private VVBoardItemInfo _itemInfo;                   // アイテム情報パネル

        [SerializeField] 
        private ConfirmSpecialItemUse _confirmUseItem;        // アイテム使用パネル
        [SerializeField]
        private ConfirmSpecialItemCnv _confirmCnvItem;        // アイテム交換パネル
        [SerializeField] 
        private VVBoardNodeWindow _nodeWindow;               // ノード情報パネル
        /// <summary>
        /// Each effect object is deactivated in InitScene and shown with SetActive(true). InitScene
        /// registers a handler on its AnimationCallback, and that handler hides the object again
        /// when the animation finishes.
        /// </summary>
        [SerializeField]
        private GameObject _itemUseAnmGameObj;  // アイテム使用時のアニメーションオブジェクト
        [SerializeField] 
        private AnimationCallback _itemUseAnmCb;  // アイテム使用時のアニメーションコールバック
        [SerializeField] 
        private GameObject _nodeReleaseAnmObj;        // ノード解放時のアニメーションオブジェクト
        [SerializeField] 
        private AnimationCallback _nodeReleasedAnmCb; // ノード解放時のアニメーションコールバック

        [SerializeField]
        private NaviChara _naviChara; // ナビキャラ
        [SerializeField] 
        private GameObject _vividPtAnmObj; // ポイント変換時のアニメーションオブジェクト
        [SerializeField] 
        private AnimationCallback _vividPtAnmCb;  // ポイント変換時のアニメーションコールバック

        /// <summary>
        /// _sVenusAnmObj2 carries a League.LeagueCharaEffect that InitScene initialises and
        /// StartSVenusEffect opens. _sVenusAnmObj is only switched off, in InitScene and
        /// EndSVenusEffect.
        /// </summary>
        [SerializeField]
        private GameObject _sVenusAnmObj;  // S金星時のアニメーションオブジェクト
        [SerializeField]
        private GameObject _sVenusAnmObj2; // S金星時のアニメーションオブジェクト
        
        /// <summary>
        /// Parent of the graph GameObject. Every load limits its zoom to between 0.5 and 2.0 and
        /// resets it to 1.0 at the origin. After the graph is filled, SetChildRect bounds panning
        /// to the graph's rect.
        /// </summary>
        [SerializeField] 
        private Pinch _pinch;  // ピンチ可能な機能を有したコンポーネント

        [SerializeField]
        private int _tmpCharaId; // デフォルトで読み込むキャラID
        [SerializeField] 
        private int _tmpBoardId; // デフォルトで読み込むボードID

        [SerializeField]
        private SpriteRenderer _bg;   // ビビッドボードの背景

        /// <summary>
        /// Set when the load coroutine starts a new background load. SetBackBoundImg swaps the
        /// sprite only while this is true and always clears it afterwards.
        /// </summary>
        private bool _isBGLoad; // 背景を読んだかどうか
        
        // ロード済みのSE
        private readonly string[] _load_se = 
        { "se_0107", // ビビッドボードノード解放演出
         "se_0113",  // ビビッドボードS金星アイテム獲得演出
         "se_0119"  // アイテム使用演出
        };   
        
        /// <summary>
        /// Identity of the board being shown. These change only near the end of a successful load,
        /// so while a reload is running they still name the previous board.
        /// </summary>
        private int _charaId = 1;  // キャラID
        private int _boardNumber = 1; // ボードID
        private bool _isFirst;  // 初回ＳＴのフラグ
        /// <summary>
        /// False from StartLoadData or ChangeBoardCoroutine until the last step of the load
        /// coroutine. IsStartSceneOK waits on it.
        /// </summary>
        private bool _isLoadEnd; // 読み込み完了中フラグ
        /// <summary>
        /// Each of these three flags is set by the matching Set...Data method, whether the text
        /// came from the DataLoaderMgr cache or from a download callback. The position and
        /// condition flags are reset only on a load where _positionData is still null.
        /// </summary>
        private bool _isLoadEndConditionDescDat;  // コンディション説明文のマスターデータ読込完了フラグ
        private bool _isLoadEndPosDat;    // マスターデータ読み込み完了フラグ
        private bool _isLoadEndGraphDat;  // キャラグラフデータ読み込み完了フラグ
        private VVBMasterData.BOARD_TYPE _boardType; // ボードタイプ
        /// <summary>
        /// Encrypted condition text. InitConditionData sets it to null once the text has been
        /// parsed into _conditionDescDic.
        /// </summary>
        private string _conditionDescData;  // コンディション説明文のマスターデータ
        private string _positionData;  // マスターデータ
        private string _charaGraphData;  // キャラグラフデータ

        /// <summary>
        /// Master row for the board being loaded or shown. It is set at the start of each load, so
        /// during a reload it already points to the new board while _charaId and _boardNumber still
        /// hold the old one.
        /// </summary>
        private VVBMasterData _masterData; // ビビッドボードのマスターデータ
        /// <summary>
        /// Captured when a load completes. IsExpiredCharge compares the board's end time with this
        /// value, not with the live clock.
        /// </summary>
        private DateTime _showBoardTime; // ビビッドボードを表示した時間

        /// <summary>
        /// Master rows keyed by character ID and then board number. It stays null until the first
        /// load, and that null check is how the coroutine knows to read the master data and sound
        /// effects.
        /// </summary>
        private Dictionary<int, Dictionary<int, VVBMasterData>> _masterDataDic; // ビビッドボードのマスターデータ辞書
        private Dictionary<int, string> _conditionDescDic; // 条件説明文字列の辞書
        /// <summary>
        /// Cost keyed by rarity, read from the S-venus cost table. GetSVenusCost indexes it.
        /// </summary>
        private Dictionary<int, long> _SVenusCostDic; // S金星変換の必要スタミナを突っ込んだ辞書
        /// <summary>
        /// Point balances keyed by a board's _pointId, so boards that share a point ID share one
        /// balance. A vvvpt_dic response rebuilds it, and SetVVVPt writes the current board's
        /// entry.
        /// </summary>
        private Dictionary<int, long> _vvvPtDic = new Dictionary<int, long>(); // ビビッドポイントを突っ込んだ辞書
        private Dictionary<int, string> _itemCategoryDic; // アイテムカテゴリマスターデータ
        /// <summary>
        /// Charge not yet sent, keyed by board number and then node ID. It has no character level,
        /// and makeChargeStr tags every segment with the current _charaId.
        /// </summary>
        private Dictionary<int, Dictionary<int, int>> _chargeDic = new Dictionary<int, Dictionary<int, int>>();// 課金データ

        private GameObject _graphGameObject;  // キャラグラフを生成したGameObject
        private CharaGraph _charaGraph;  // キャラグラフ
        private long _vvvPt; // ビビッドポイント
        /// <summary>
        /// Raw flag strings per condition ID. It is replaced only when a response carries
        /// condition_flags.
        /// </summary>
        private Dictionary<int, string> _conditionFlagDic; // 条件開放のフラグを突っ込んだ辞書
        /// <summary>
        /// Raw flag strings per node ID, taken from the last response or from the cached board
        /// entry.
        /// </summary>
        private Dictionary<int, string> _charaBoardNodeFlagDic; // キャラボードノードフラグを突っ込んだ辞書
        /// <summary>
        /// Charge already known to the server or cache for the last loaded board. It is the same
        /// object as that board's cached BoardServerData._chargeDic, so charge folded in by
        /// ClearChargeData for that board also appears here.
        /// </summary>
        private Dictionary<int, int> _prevChargeDic; // 前回の課金のデータ

        /// <summary>
        /// State of the board being shown. It is set by onGetPHPResponse or taken from _dataHolder
        /// on a cache hit.
        /// </summary>
        private BoardServerData _boardServerData; // サーバーから取得するデータ

        /// <summary>
        /// Per-character, per-board cache of BoardServerData. A hit skips the GET_DATA request
        /// unless gameMgr.RequestMenuResponse() returns true.
        /// </summary>
        private VVBCharaDataHolder _dataHolder = new VVBCharaDataHolder();
        /// <summary>
        /// -1 means nothing is loading or nothing has been loaded. A background load starts only
        /// when the board's _bgId differs from _lastBgId, so moving between boards with the same
        /// background keeps the current sprite.
        /// </summary>
        private int _nowLoadBgId = -1; // 読み込み中のビビッドボードの背景紐
        private int _lastBgId = -1; // 最後に読み込んでいるビビッドボードの背景紐

        private Dictionary<string, Adv.StdAdv.ScenarioInfo> _advInfoDataDic; // アドベンチャーの情報のdic
        /// <summary>
        /// Scenario IDs whose info was requested during this scene. DestoryScene releases them all
        /// together. The load coroutine and ReadyCondition both append, so entries can repeat.
        /// </summary>
        private List<string> _loadAdvIds = new List<string> ();

        /// <summary>
        /// 0 or 1, the index into the two character load keys.
        /// </summary>
        private int _loadCharaKeyIndex;

        private bool _isNeedCharaBoardFlags;
        private bool _isNeedConditionFlags;

        /// <summary>
        /// True whenever the scene may end. StartEndScene clears it, and EndSceneRoutine sets it
        /// again once any pending charge has been sent.
        /// </summary>
        private bool _isEndOK = true;

        /// <summary>
        /// Cleared when an item request (use or exchange) or a point-conversion request starts, and
        /// set again when its response has arrived.
        /// </summary>
        private bool _isEndLoadUseItem = true;
        private bool _isEndLoadConvFavor = true;

        /// <summary>
        /// Character data captured before and after an item request. EndItemUseEffect compares the
        /// two rarity values to decide whether to play the S-venus effect.
        /// </summary>
        private StdChara.CharaDataEx _charaDataBeforeUseItem; // アイテム使用前のキャラデータ
        private StdChara.CharaDataEx _charaDataAfterUseItem;  // アイテム使用後のキャラデータ

        /// <summary>
        /// キャラグラフデータのパスを返す
        /// </summary>
        private string GetCharaGraphPath(int charaId, int boardNumber) {
            // The character ID is zero-padded to four digits: charaId 12 with boardNumber 3 gives
            // "valsatia/0012_3.graphdat".
            string path = string.Format("valsatia/{0:d4}_{1}.graphdat", charaId, boardNumber);
            return path;
        }

        /// <summary>
        /// ポジションデータのパスを返す
        /// </summary>
        private string GetPositionDataPath() {
            // One position file serves every board, so it is fetched only while _positionData is
            // still null.
            string path = "valsatia/position.dat";
            return path;
        }

        /// <summary>
        /// コンディション説明文データのパスを返す
        /// </summary>
        private string GetConditionDescFilePath() {
            string path = "valsatia/condition_data.dat";
            return path;
        }
        
        /// <summary>
        /// Assetのキーを作る
        /// </summary>
        /// <returns>The chara key.</returns>
        /// <param name="isSamePrev">前回と同じキーを返すか</param>
        private string LoadCharaKey(bool isSamePrev){
            // With isSamePrev false the index toggles 0→1→0, so consecutive loads alternate keys.
            // With true it returns the key last handed out and leaves the state unchanged.
            if (isSamePrev==false) {
                _loadCharaKeyIndex++;
                _loadCharaKeyIndex = _loadCharaKeyIndex % 2;
            }
            // Index 0 maps to CHARA_LOAD_KEY1 and index 1 to CHARA_LOAD_KEY2.
            string[] keys = {CHARA_LOAD_KEY1,CHARA_LOAD_KEY2};
            return keys[_loadCharaKeyIndex];
        }

        /// <summary>
        /// マスターデータなどを読み込みだす
        /// </summary>
        private void StartLoadData(int charaId, int boardNumber) {
            // Cleared before the coroutine starts, so IsStartSceneOK cannot pass on the state left
            // by an earlier load.
            _isLoadEnd = false;
            StartCoroutine(StartLoadDataCoroutine(charaId,boardNumber));
        }

        /// <summary>
        /// マスターデータなどを読み込みだす(coroutine)
        /// </summary>
        /// <returns>The load data coroutine.</returns>
        private IEnumerator StartLoadDataCoroutine(int charaId,int boardNumber) {
            int prevCharaId = _charaId;
            int prevBoardNumber = _boardNumber;
            
            GameLib.GameAssetMgr gaMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
            GameLib.GameMgr gameMgr = GameLib.GameMgr.GetInstance();
            DataLoaderMgr dataLoaderMgr = Singleton<DataLoaderMgr>.GetInstance();

            // マスターデータの読み込み
            if(_masterDataDic == null) {
                // マスターデータの読み込み
                ReadMasterData();

                // 使用するSEをすべて読み込む
                foreach(string se in _load_se) {
                    // The sound effects in _load_se are loaded only together with the first
                    // master-data read, so each is loaded once per scene and unloaded in
                    // DestoryScene.
                    AudioManager.LoadSe(se);
                }                

                // 二重呼出させたくないので一旦待機
                yield return 0;
            }
            // The dictionary indexers throw KeyNotFoundException when the master tables have no
            // row for this character and board. Every later step relies on _masterData.
            _masterData = _masterDataDic[charaId][boardNumber];

            // The current key is read before the index advances. On the first load the index is 0,
            // so prevLoadCharaKey is CHARA_LOAD_KEY1, the index moves to 1, and the new assets go
            // under CHARA_LOAD_KEY2. The next load releases CHARA_LOAD_KEY2 and loads under
            // CHARA_LOAD_KEY1.
            string prevLoadCharaKey = LoadCharaKey(true);
            string loadCharaKey = LoadCharaKey(false);
            // The previous board's character and icon assets are released before the new ones are
            // requested under the other key.
            gaMgr.ReleaseAsset(prevLoadCharaKey);
            // Only character-type boards load navigator lines. IsLoadEndGraphData later waits
            // until NaviChara reports that no lines are loading.
            if(_masterData._boardType == VVBMasterData.BOARD_TYPE.CHARA) {
                NaviChara.LoadSerifData(this,new List<int>{charaId},-1);
            }


            // Graph data belongs to one board, so it is fetched on every load. A copy held by
            // DataLoaderMgr completes at once through SetCharaGraphData. Otherwise
            // onLoadEndCharaGraph sets it when the download finishes.
            _isLoadEndGraphDat = false; // 未読込
            string charaGraphDataPath = null;
            string charaGraphData = null;
            charaGraphDataPath = GetCharaGraphPath(charaId,boardNumber);
            charaGraphData = dataLoaderMgr.GetHoldData(charaGraphDataPath) as string;
            if (charaGraphData==null) {
                string url = Common.GetDataServerURL(charaGraphDataPath, "cmn/", null);
                Singleton<DataLoaderMgr>.GetInstance().requestLoad(2, url, null,
                                                                   onLoadEndCharaGraph);
            } else {
                SetCharaGraphData(charaGraphData);
            }

            // Position and condition-description files are shared by all boards. They are read
            // only while _positionData is null, which also triggers the item-list setup in
            // ConfrimVVVPtSubItemList under the key just chosen.
            if(_positionData == null) { // positionのファイルがない場合はデータを読み直す
                _isLoadEndConditionDescDat = false; // 未読込
                _isLoadEndPosDat = false; // 未読込

                // PositionデータのDownload
                string tmpPath2 = GetPositionDataPath();
                string posData = dataLoaderMgr.GetHoldData(tmpPath2) as string;

                if (posData==null) {
                    string url = Common.GetDataServerURL(tmpPath2, "cmn/", null);
                    Singleton<DataLoaderMgr>.GetInstance().requestLoad(2, url, null,
                                                                       onLoadEndPosFile);
                } else {
                    SetPositionData(posData);
                }

                // コンディション説明文のDownload
                string tmpPath3 = GetConditionDescFilePath(); // 読み込むファイルのパスを返してもらう
                string conditionDescData = dataLoaderMgr.GetHoldData(tmpPath3) as string;
                if(conditionDescData == null) {
                    string url = Common.GetDataServerURL(tmpPath3, "cmn/", null);
                    Singleton<DataLoaderMgr>.GetInstance().requestLoad(2, url, null,
                                                                       onLoadEndConditionDescFile);
                } else {
                    SetConditionDescData(conditionDescData);
                }
               
                // Grade,Locationのラベル読み込み、初期化
                ConfrimVVVPtSubItemList.LoadAndSetupItem(this, loadCharaKey);
            }
            
            // サーバーで管理する条件情報と教えてもらう
            ValsaTiaManager.BoardServerData tmpBoardData = _dataHolder.GetData(charaId,boardNumber);
            // Goes to the server when this board has no cache entry, or when
            // gameMgr.RequestMenuResponse() is true. Because || short-circuits,
            // RequestMenuResponse is not called when the cache is empty. Otherwise the cached
            // flags, charge, icons and scenario list are reused.
            if(tmpBoardData == null || gameMgr.RequestMenuResponse())  {
                HttpLoader _http_loader = new HttpLoader();    // HTTPローダー

                Dictionary<string, object> query1 = new Dictionary<string, object>();
                query1["chara_id"] = charaId;
                query1["board_number"] = boardNumber;
                query1["is_need_chara"] = _isNeedCharaBoardFlags ? 1 : 0;
                query1["is_need_condition"] = _isNeedConditionFlags ? 1 : 0;
                // Any charge still buffered travels with this request as charge_info. The next
                // call folds it into the cached totals before the request is sent, without waiting
                // for the response.
                query1["charge_info"] = makeChargeStr();
                
                // Expects every buffered board to have a cache entry for charaId, since
                // ClearChargeData reads that entry's _chargeDic.
                ClearChargeData(charaId);

                _http_loader.Startup();    // 起動.
                _http_loader.AddRequest("php1", Common.GetWebServerURL(GET_DATA_URL), query1, HttpRequest2.SIMPLE_MODE.NONE, true);
                _http_loader.StartRequest();
                
                while (_http_loader.IsCmpAll() == false) {
                    yield return 0;
                }
                
                Dictionary<string, object> ret_data = _http_loader.GetResponceData("php1");
                // Parses the response into the flag, charge, condition and point dictionaries and
                // sets _boardServerData, creating the cache entry on this board's first request.
                onGetPHPResponse(charaId,boardNumber,ret_data);
            } else {
                BoardServerData boardServerData = _dataHolder.GetData(charaId, boardNumber);
                _charaBoardNodeFlagDic = boardServerData._charaBoardNodeFlagDic;
                _prevChargeDic = boardServerData._chargeDic;
                _boardServerData = tmpBoardData;

                // ボードそれぞれに持っているvvvポイントを計算する
                int vvvPtId = _masterData._pointId;
                // The balance is looked up by the board's point ID. A point ID missing from
                // _vvvPtDic means 0.
                if(_vvvPtDic.ContainsKey(vvvPtId)) {
                    _vvvPt = _vvvPtDic[vvvPtId];
                } else {
                    _vvvPt = 0;
                }
            }
            
            // メニューとフッターの初期化
            gameMgr.InitStartMenu();
            // The menu and footer are rebuilt on every load, including board changes. The menu's
            // return scene is valsatia_list, and the footer's back action calls FadeManager.GoBack
            // with 0.2.
            gameMgr.GetMenu().SetReturnScene("valsatia_list");
            gameMgr.InitFooterManager(MenuHiddenFooterManager.FooterType.Common);
            gameMgr.GetFooterManager().GetNowFooter().SetReturnActionFunction(() => {
                FadeManager.GetInstance().GoBack(0.2f);
            });      // 戻るを可能にする．
            gameMgr.GetFooterManager().GetNowFooter().EnableBtnBack();    // 戻るボタン可

            // ビビッドボードの背景を読み込み
            if(_lastBgId != _masterData._bgId) {
                // The background is loaded only when the new board uses a different background ID.
                // _isBGLoad then tells SetBackBoundImg to swap in the sprite once loading ends.
                _nowLoadBgId = _masterData._bgId;
                gaMgr.StartLoadAsset_Bg(this,_nowLoadBgId,ASSET_LOAD_KEY);
                _isBGLoad = true;
            }

            // ボタンに表示してあるキャラを読み込み(キャラの表示を変えたいならここに個別の処理を作る)
            if(_masterData._boardType == VVBMasterData.BOARD_TYPE.CHARA) {
                // Character art is loaded only for character-type boards, using the fresh
                // character key.
                gaMgr.StartLoadAsset_Chara(this,_masterData._charaId,_masterData._pose, _masterData._costume, loadCharaKey);
            }

            // ボタンに表示してあるアイコンを読み込み(ボタンの配置を固定で作ったので、個別処理を入れる場所恐らく作る)
            for(int i = 0 ; i < _boardServerData._charaIconIds.Count ; i++) {
                // CharaFormat splits a packed icon ID into chara_id, pose and costume, which the
                // icon asset request needs.
                Dictionary<string,int> charaInfo = StdChara.CharaFormat(_boardServerData._charaIconIds[i]);
                gaMgr.StartLoadAsset_CharaIcon(this,charaInfo["chara_id"],charaInfo["pose"],charaInfo["costume"],loadCharaKey);
            }

            // サーバの情報から、読み込んでないシナリオのアドベンチャー情報を混ぜる
            bool isScenarioRead = false;
            // When a scenario ID has no info in GameMgr, the whole list is requested and appended
            // to _loadAdvIds. The loop continues, so each further missing ID repeats the request
            // and the append. isScenarioRead tells the coroutine to wait for reading later.
            for(int i = 0 ; i < _boardServerData._scenarioIdList.Count ; i++) {
                
                Adv.StdAdv.ScenarioInfo advInfo = gameMgr.GetScenarioInfo(_boardServerData._scenarioIdList[i]);
                if(advInfo == null) {
                    string[] tmpSenarioAry = _boardServerData._scenarioIdList.ToArray();
                    gameMgr.ReadScenarioInfoRequest(tmpSenarioAry);
                    isScenarioRead = true;
                    _loadAdvIds.AddRange(tmpSenarioAry);

                }
                    
            }

            // CharaGraph.Init runs only while the graph reports itself uninitialized. It needs the
            // shared position text, so only the position flag is awaited here.
            if(_charaGraph.IsInitialized() == false) {
                while(_isLoadEndPosDat == false) {
                    yield return 0;
                }
                // onNodeClick becomes the graph's click handler. Its return value tells the graph
                // whether a window was opened.
                _charaGraph.Init(_positionData,Common.ENCRYPT_KEY,onNodeClick);
            }
           
            // 読み込み待ち
            while(gaMgr.IsEndLoadAsset(ASSET_LOAD_KEY) == false) {
                yield return 0;
            }
            // Together with the background wait just before it, the coroutine waits in turn for
            // the current character-key assets, GameMgr's character loading and the graph file.
            // The graph cannot be filled until all four have finished.
            while(gaMgr.IsEndLoadAsset(loadCharaKey) == false) {
                yield return 0;
            }
            while(gameMgr.IsLoading_Chara() == true) {
                yield return 0;
            }
            // On a failed graph download the callback sets nothing, so this flag stays false and
            // the wait continues.
            while(_isLoadEndGraphDat == false) {
                yield return 0;
            }

            // ピンチ機能初期化
            _pinch.SetPinchRateLimit(0.5f,2.0f);
            // The view is recentred and unzoomed on every load, so switching boards also resets
            // the pan and zoom.
            _pinch.SetPos(new Vector3(0,0,0));
            _pinch.SetPinchRate(1.0f);
            
            // キャラグラフにデータを設定
            Dictionary<int,int> tmpChargeDic = GetNodeChargeDic(boardNumber);
            // The graph is cleared and rebuilt from the downloaded graph text with the current
            // node flags, condition flags and merged charge.
            _charaGraph.Clear();
            _charaGraph.SetData(_charaGraphData,Common.ENCRYPT_KEY,_charaBoardNodeFlagDic,_conditionFlagDic,tmpChargeDic,_pinch);
            
            // gameObjectが作られるので、その大きさを読み込んで、ピンチのカメラ制限をかける projectは1024x1024範囲だが、余白かしっかり欲しい
            Rect rect = _charaGraph.GetRect();
            // SetData has just built the node objects, so the graph's rect is now valid as the
            // Pinch panning bound.
            _pinch.SetChildRect(rect);

            // コンディション説明文データの読み込み待ち
            while(_isLoadEndConditionDescDat == false) {
                yield return 0;
            }           
            // コンディション初期化
            InitConditionData();
            // On the first load, condition text may still be downloading, hence the wait above;
            // later loads find the flag already true. InitConditionData parses the text only once
            // per scene. ReadyCondition then needs both that dictionary and the refilled graph's
            // condition list.
            ReadyCondition();

            // グラフ用データ、背景の再読み込み
            while(IsLoadEndGraphData() == false) {
                yield return 0;
            }

            // The loop above rechecks DataLoaderMgr, the background key, the current character key
            // and the navigator lines together, which covers anything requested after the earlier
            // waits. GameMgr's scenario reading is awaited only if the icon-list loop issued a
            // request.
            if(isScenarioRead == true) {
                while(gameMgr.IsReadingScenarioInfo() == true) {
                    yield return 0;
                }
            }
            
            // このシーンのID更新
            _charaId = charaId;
            // The current board identity changes only here, after every wait. Methods that run
            // during a reload still see the previous _charaId and _boardNumber.
            _boardNumber = boardNumber;
            
            // Marks when the board was shown. IsExpiredCharge compares against this value, so
            // expiry is judged at load time.
            _showBoardTime = TimeManager.GetNowDateTime(false);

            // The first icon ID becomes the graph's character icon, loaded synchronously from
            // assets already awaited under the character key.
            if(_boardServerData._charaIconIds.Count >0) {
                Dictionary<string,int> charaInfo = StdChara.CharaFormat(_boardServerData._charaIconIds[0]);
                Sprite icon = gaMgr.Load2_chara_icon<Sprite>(
                    charaInfo["chara_id"],charaInfo["pose"],charaInfo["costume"]);
                _charaGraph.SetCharaIcon(icon);
            }
            
            // ナビキャラの読み込み
            if(_masterData._boardType == VVBMasterData.BOARD_TYPE.CHARA) {
                // The navigator shows the board's pose and costume with the basic face and with
                // mouth animation turned off.
                _naviChara.SetChara(_charaId,_masterData._pose,_masterData._costume,StdChara.FACE.BASIC);    
                _naviChara._chara.SetMouthAnim(false);
            }
            
            // BGの更新
            SetBackBoundImg();

            // SetBackBoundImg, called just above, has already swapped in a newly loaded
            // background. Setting _isLoadEnd last lets IsStartSceneOK pass only after every step
            // has finished.
            _isLoadEnd = true;
        }
        
        /// <summary>
        /// マスターデータをテキストから読み込んでくる
        /// </summary>
        private void ReadMasterData() {
            // Receives each file's version and is otherwise ignored.
            int tmpVersion;

            // テーブルの読み込み
            _masterDataDic = new Dictionary<int, Dictionary<int, VVBMasterData>>();
            // pathを指定して呼び出し(データでどこを見るのかを確認しなければならない).
            var vvboardMasterData = ObretiaFile.LoadLocalDBFile_toDicionary(Common.GetLocalInstallFilePath(VVB_MASTER_DATA), Common.ENCRYPT_KEY, out tmpVersion);
            // Rows are grouped by character ID and then board number. A later row with the same
            // pair overwrites an earlier one.
            foreach(string key in vvboardMasterData.Keys) {
                Dictionary<string, object> tmpDic = (Dictionary<string, object>)vvboardMasterData[key];
                VVBMasterData mData = new VVBMasterData(tmpDic);

                if(!_masterDataDic.ContainsKey(mData._charaId)) {
                    _masterDataDic[mData._charaId] = new Dictionary<int, VVBMasterData>();
                }
                _masterDataDic[mData._charaId][mData._boardNumber] = mData;
            }

            // Cost keyed by rarity. Values go through ToString before parsing, so numeric and
            // string cells both parse. A non-numeric cell throws FormatException.
            _SVenusCostDic = new Dictionary<int, long>();
            var SVenusCostData = ObretiaFile.LoadLocalDBFile_toDicionary(Common.GetLocalInstallFilePath(SVENUS_COST_MASTER_DATA), Common.ENCRYPT_KEY, out tmpVersion);
            foreach(string key in SVenusCostData.Keys) {
                Dictionary<string,object> tmpDic = (Dictionary<string,object>)SVenusCostData[key];

                int charaRarity = int.Parse(tmpDic["rarity"].ToString());
                long SVenusNeedCost = long.Parse(tmpDic["cost"].ToString());
                _SVenusCostDic[charaRarity] = SVenusNeedCost;
            }

            // Maps category type to display name. GetItemCategory and GetItemObject look names up
            // here.
            _itemCategoryDic = new Dictionary<int, string>();
            var itemCategoryData = ObretiaFile.LoadLocalDBFile_toDicionary(Common.GetLocalInstallFilePath(ITEM_CATEGORY_MASTER_DATA), Common.ENCRYPT_KEY, out tmpVersion);
            foreach(string key in itemCategoryData.Keys) {
                Dictionary<string,object> tmpDic = (Dictionary<string,object>)itemCategoryData[key];
                int category_type = int.Parse(tmpDic["category_type"].ToString());
                string categoryName = tmpDic["category_name"].ToString();

                _itemCategoryDic[category_type] = categoryName;
            }
        }
        
        /// <summary>
        /// サーバーから取得したボードのデータを反映する
        /// </summary>
        /// <param name="charaId">Chara identifier.</param>
        /// <param name="boardNumber">Board number.</param>
        /// <param name="ret_data">Response data.</param>
        private void onGetPHPResponse(int charaId,int boardNumber,Dictionary<string,object> ret_data) {
            // Node sections are read only when chara_node_flags is present. The code then also
            // expects node_charge_data, user_adv_info and vvb_user_data, plus header and bgid for
            // a new cache entry. A missing key throws.
            if(ret_data.ContainsKey("chara_node_flags")) {
                Dictionary<string,object> getBordNodeDic = (Dictionary<string,object>)ret_data["chara_node_flags"];
                // Keys arrive as strings and are parsed into node IDs. Flag values are kept in
                // their string form.
                _charaBoardNodeFlagDic = new Dictionary<int,string>();
                foreach(string key in getBordNodeDic.Keys) {
                    int nodeId = int.Parse(key);
                    _charaBoardNodeFlagDic[nodeId] = getBordNodeDic[key].ToString();
                }
                
                Dictionary<string,object> getChargeDic = (Dictionary<string,object>)ret_data["node_charge_data"];
                // A new dictionary replaces _prevChargeDic, so the server's totals supersede
                // anything ClearChargeData folded into the old one.
                _prevChargeDic = new Dictionary<int, int>();
                foreach(string key in getChargeDic.Keys) {
                    int nodeId = int.Parse(key);
                    _prevChargeDic[nodeId] = int.Parse(getChargeDic[key].ToString());
                }

                Dictionary<string,object> getUserAdvRawData = (Dictionary<string,object>)ret_data["user_adv_info"];
                Dictionary<long, UserAdvData> userAdvData = new Dictionary<long, UserAdvData>();
                // Entries are keyed by each entry's own _advId rather than by the response key.
                foreach(string key in getUserAdvRawData.Keys) {
                    UserAdvData data = new UserAdvData((Dictionary<string,object>)getUserAdvRawData[key]);
                    userAdvData[data._advId] = data;
                }

                Dictionary<string,object> getUserBoardDataRaw = (Dictionary<string,object>)ret_data["vvb_user_data"];
                VVBUserBoardData vvbUserBoardData = new VVBUserBoardData();
                vvbUserBoardData._itemNum = int.Parse(getUserBoardDataRaw["item_num"].ToString());

                // Header data (scenario and icon lists, item and node counts, background ID) is
                // taken only when this board is not cached yet. Later responses update only the
                // flags, charge, progress and item count.
                BoardServerData myBoardServerData = _dataHolder.GetData(charaId, boardNumber);
                if(myBoardServerData == null) {
                    // シナリオのリストを呼び出す
                    List<string> scenarioList = new List<string>();
                    List<int> charaIconArray = new List<int>();
                    Dictionary<string,object> headerDic = (Dictionary<string,object>)ret_data["header"];
                    // The scenario list is comma-separated. An empty string gives an empty list,
                    // and "101,102" gives ["101", "102"].
                    string scenarioStr = headerDic["scenario_ids"].ToString(); 
                    if(String.IsNullOrEmpty(scenarioStr) != true) {
                        string[] tmpArray = scenarioStr.Split(new char[]{','});
                        for(int i=0 ; i < tmpArray.Length ; i++) {
                            scenarioList.Add(tmpArray[i]);
                        }
                    }

                    // キャラIDの呼び出し
                    string charaIdStr = headerDic["chara_ids"].ToString();
                    // The character list is split the same way, but each part is parsed as an int,
                    // so "3,7" gives [3, 7] and a non-numeric part throws.
                    if(String.IsNullOrEmpty(charaIdStr) != true) {
                        string[] charaIdArray = charaIdStr.Split(new char[]{','});
                        for(int i=0 ; i < charaIdArray.Length ; i++) {
                            charaIconArray.Add(int.Parse(charaIdArray[i]));
                        }
                    }
                    myBoardServerData = new BoardServerData();
                    myBoardServerData._charaBoardNodeFlagDic = _charaBoardNodeFlagDic;
                    myBoardServerData._chargeDic = _prevChargeDic;
                    myBoardServerData._userAdvData = userAdvData;
                    myBoardServerData._userBoardData = vvbUserBoardData;
                    myBoardServerData._charaIconIds = charaIconArray;
                    myBoardServerData._scenarioIdList = scenarioList;
                    myBoardServerData._specialItemNum =  int.Parse(headerDic["item_num"].ToString());
                    myBoardServerData._nodeNum = int.Parse(headerDic["node_num"].ToString());
                    myBoardServerData._bgId = int.Parse(ret_data["bgid"].ToString());
                    // Stored so that later loads of this board can use the cache instead of
                    // re-reading the header.
                    _dataHolder.SetData(charaId, boardNumber, myBoardServerData);
                } else {
                    // The existing entry keeps its scenario list, icons, counts and background ID.
                    // The assignments share these dictionaries with the manager's fields.
                    myBoardServerData._charaBoardNodeFlagDic = _charaBoardNodeFlagDic;
                    myBoardServerData._chargeDic = _prevChargeDic;
                    myBoardServerData._userAdvData = userAdvData;
                    myBoardServerData._userBoardData = vvbUserBoardData;
                }

                _boardServerData = myBoardServerData;
            }
            
            // conditionのフラグデータがあれば取得しておく
            if(ret_data.ContainsKey("condition_flags")) {
                // Condition flags are replaced only when the response carries them. Otherwise the
                // previous dictionary stays in use, and it is null if no response has carried them
                // yet.
                Dictionary<string,object> getConditionFlag = (Dictionary<string,object>)ret_data["condition_flags"];

                _conditionFlagDic = new Dictionary<int, string>();
                // condition_flagsを取得しておく
                foreach(string key in getConditionFlag.Keys) {
                    int conditionId = int.Parse(key);
                    _conditionFlagDic[conditionId] = getConditionFlag[key].ToString();
                }
            }

            // ビビッドポイントを取得しておく
            if(ret_data.ContainsKey("vvvpt_dic")) {
                Dictionary<string,object> vvvptDic = (Dictionary<string,object>)ret_data["vvvpt_dic"];

                // The point dictionary is emptied and refilled, so a point ID missing from this
                // response reads as 0 below.
                _vvvPtDic.Clear();
                foreach(string key in vvvptDic.Keys) {
                    int pointId = int.Parse(key);
                    long pointNum = long.Parse(vvvptDic[key].ToString());
                    _vvvPtDic[pointId] = pointNum;
                }
            }

            // ボードそれぞれに持っているvvvポイントを計算する
            int vvvPtId = _masterData._pointId;
            // Recomputed after every response from the dictionary as it now stands. A response
            // without vvvpt_dic keeps the local balances, including charge already subtracted.
            if(_vvvPtDic.ContainsKey(vvvPtId)) {
                _vvvPt = _vvvPtDic[vvvPtId];
            } else {
                _vvvPt = 0;
            }
        }
        
        /// <summary>
        /// キャラグラフデータのロードが終わったので、中身を見る
        /// </summary>
        /// <param name="isSuccess">Is success.</param>
        /// <param name="type">Type.</param>
        /// <param name="url">URL.</param>
        /// <param name="loadingData">Loading data.</param>
        /// <param name="cbParam">Cb parameter.</param>
        private void onLoadEndCharaGraph(bool isSuccess, int type, string url, object loadingData, object cbParam) {
            // Only a successful download stores the text and raises the flag.
            if(isSuccess == true) {
                string tmpText = loadingData as string;
                SetCharaGraphData(tmpText);
            }
        }

        /// <summary>
        /// キャラグラフデータをセットするメソッド
        /// </summary>
        /// <param name="graphData">Graph data.</param>
        private void SetCharaGraphData(string graphData) {
            // Used by both the cache path and the download callback. The flag is what the load
            // coroutine polls.
            _charaGraphData = graphData;
            _isLoadEndGraphDat = true;
        }

        /// <summary>
        /// ポジションファイルのロードが終わったので、中身を見る
        /// </summary>
        /// <param name="isSuccess">Is success.</param>
        /// <param name="type">Type.</param>
        /// <param name="url">URL.</param>
        /// <param name="loadingData">Loading data.</param>
        /// <param name="cbParam">Cb parameter.</param>
        private void onLoadEndPosFile(bool isSuccess, int type, string url, object loadingData, object cbParam) {
            if(isSuccess == true) {
                string tmpText = loadingData as string;
                SetPositionData(tmpText);
            }
        }

        /// <summary>
        /// ポジションデータをセットするメソッド
        /// </summary>
        /// <param name="posData">Position data.</param>
        private void SetPositionData(string posData) {
            // This flag is what the load coroutine waits on before calling CharaGraph.Init.
            _positionData = posData;
            _isLoadEndPosDat = true;
        }

        /// <summary>
        /// Conditionのデータを読み込みを待つ
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="type"></param>
        /// <param name="url"></param>
        /// <param name="loadingData"></param>
        /// <param name="cbParam"></param>
        private void onLoadEndConditionDescFile(bool isSuccess, int type, string url, System.Object loadingData, System.Object cbParam) {
            if(isSuccess == true) {
                string tmpText = loadingData as string;
                SetConditionDescData(tmpText);
            }
        }
        
        /// <summary>
        /// Conditionのデータを更新するメソッド
        /// </summary>
        /// <param name="descData"></param>
        private void SetConditionDescData(string descData) {
            // This flag gates InitConditionData in the load coroutine.
            _conditionDescData = descData;
            _isLoadEndConditionDescDat = true;
        }

        /// <summary>
        /// Conditionのデータを初期化するメソッド
        /// </summary>
        private void InitConditionData(){
            // Parses only once per scene. Later loads reuse the dictionary and never read
            // _conditionDescData again.
            if(_conditionDescDic == null){
                int version;
                // Decrypted with the shared key. The version output is not used.
                string text = TextUtil.DecryptText(_conditionDescData,Common.ENCRYPT_KEY,out version);
                _conditionDescDic = new Dictionary<int, string>();
                // Each line holds one condition as id,text: "5,Clear stage" maps 5 to "Clear
                // stage". Text after a second comma is dropped, and every line, including any
                // empty one, must start with a numeric ID or int.Parse throws.
                string[] splitText = text.Split(new char[]{'\n'});

                for(int i =0 ; i < splitText.Length ; i++){
                    string[] tmpArray = splitText[i].Split(new char[]{','});
                    int tmpId = int.Parse(tmpArray[0]);
                    _conditionDescDic[tmpId] = tmpArray[1];
                }
                // Drops the encrypted text once it has been parsed.
                _conditionDescData = null;
            }
        }

        /// <summary>
        /// 条件解放の説明文を出すメソッド
        /// </summary>
        /// <returns>The condition unlock explain.</returns>
        /// <param name="conditionId">Condition identifier.</param>
        internal string GetConditionUnlockExplain(int conditionId) {
            // このボードの条件説明文を読み取る
            string tmpExplainText = _conditionDescDic[conditionId];

            // 全部の条件から条件に独自で設定しているパラメータを探し出す正規表現
            System.Text.RegularExpressions.Regex regexGetNeedValueFromCondition =
                new System.Text.RegularExpressions.Regex(@"\[([0-9a-zA-Z]+:[0-9a-zA-Z]+)\]");   // []:[]で指定してある箇所を読み出す
            // The pattern matches bracketed key:value tokens made of ASCII letters and digits. For
            // "Read [advId:1001]", Groups[1] is "advId:1001" and m.Value is "[advId:1001]".
            System.Text.RegularExpressions.MatchCollection matches = regexGetNeedValueFromCondition.Matches(tmpExplainText);
            foreach(System.Text.RegularExpressions.Match m in matches) {
                Common.Log2("GetConditionUnlockExplain:"+m.Groups[1].Value,1);
                Common.Log2("GetConditionUnlockExplain:"+m.Value,1);
                // 見つけ出した条件内の文字列に対して、[]を取り除いた文字列を取り出す。
                string tmpConditionStr = m.Groups[1].Value;
                string[] needParamTypes = tmpConditionStr.Split(new char[]{':'});
                // advId is replaced by the scenario title, rarity by the name from
                // StdChara.RARITY_NAME, and charaId by the character's master name. Other keys
                // leave the token in the text. Replace swaps every occurrence of the same token at
                // once.
                if(needParamTypes[0] == "advId") {
                    // Relies on the scenario info requested by ReadyCondition having loaded,
                    // because adv._title is read directly.
                    Adv.StdAdv.ScenarioInfo adv = GetAdvInfo(needParamTypes[1]);
                    tmpExplainText = tmpExplainText.Replace(m.Value, adv._title);
                    
                } else if(needParamTypes[0] == "rarity") {
                    int rarityId = int.Parse(needParamTypes[1]);
                    string rarityStr = StdChara.RARITY_NAME[(StdChara.RARITY)rarityId];
                    tmpExplainText = tmpExplainText.Replace(m.Value, rarityStr);
                } else if(needParamTypes[0] == "charaId") {
                    int charaId = int.Parse(needParamTypes[1]);
                    GameLib.CharaMasterData charaMasterData = GameLib.GameMgr.GetInstance().GetCharaMasterData(charaId);
                    tmpExplainText = tmpExplainText.Replace(m.Value, charaMasterData._name);
                }
            }

            return tmpExplainText;
        }

        /// <summary>
        /// 条件解放に必要なアドベンチャーの読み込みを実施するメソッド
        /// </summary>
        internal void ReadyCondition() {

            // Requests the scenario info named in every condition's text on the current graph, so
            // GetConditionUnlockExplain can later substitute titles.
            GameLib.GameMgr gameMgr = GameLib.GameMgr.GetInstance();

            // A condition ID on the graph that is missing from the description table throws
            // KeyNotFoundException here.
            List <int> conditionIdArray = _charaGraph.GetConditionList();
            for(int i =0 ; i < conditionIdArray.Count ; i++) {
                int conditionId = conditionIdArray[i];

                string tmpExplainText = _conditionDescDic[conditionId];
                System.Text.RegularExpressions.Regex regexGetNeedValueFromCondition =
                    new System.Text.RegularExpressions.Regex(@"\[([0-9a-zA-Z]+:[0-9a-zA-Z]+)\]");
                System.Text.RegularExpressions.MatchCollection matches = regexGetNeedValueFromCondition.Matches(tmpExplainText);
                foreach(System.Text.RegularExpressions.Match m in matches) {
                    // 見つけ出した条件内の文字列に対して、[]を取り除いた文字列を取り出す。
                    string tmpConditionStr = m.Groups[1].Value;
                    string[] needParamTypes = tmpConditionStr.Split(new char[]{':'});
                    if(needParamTypes[0] == "advId") {
                        gameMgr.ReadScenarioInfoRequest(needParamTypes[1]);
                        // Recorded so that DestoryScene releases it.
                        _loadAdvIds.Add(needParamTypes[1]);
                    }
                    
                }
                
            }
        }
        
        /// <summary>
        /// 必要データが読み込めているかを確認
        /// </summary>
        /// <returns>The load end graph data.</returns>
        private bool IsLoadEndGraphData() {
            DataLoaderMgr dataLoaderMgr = Singleton<DataLoaderMgr>.GetInstance();
            GameLib.GameAssetMgr gaMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
                                               
            // IsEndLoadAsset is checked for the background key and, below, for the key chosen at
            // the start of the current load. LoadCharaKey(true) returns that key without advancing
            // the index.
            bool isEndBgLoad = gaMgr.IsEndLoadAsset(ASSET_LOAD_KEY);
            
            string loadCharaKey = LoadCharaKey(true);
            bool isEndCharaLoad = gaMgr.IsEndLoadAsset(loadCharaKey);

            bool isEndLoadSerif = !NaviChara.IsLoadingSerifData();
            
            // Returns true only when DataLoaderMgr is idle, both asset keys are done, and no
            // navigator lines are loading.
            if(dataLoaderMgr.isLoadingEnd() == true && isEndBgLoad &&
               isEndCharaLoad && isEndLoadSerif) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// BGを読み込んで差し替える
        /// </summary>
        private void SetBackBoundImg() {
            // Uses the first sprite of the background asset. _lastBgId records it, so a later
            // board with the same background skips reloading.
            if(_isBGLoad == true) {
                //ビビッドボードの背景
                GameLib.GameAssetMgr gaMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
                // bgをロード
                Sprite[] bgs = gaMgr.LoadAll2_bg<Sprite>(_nowLoadBgId);
                _bg.sprite = bgs[0];
                _lastBgId = _nowLoadBgId;
                _nowLoadBgId = -1;
            }
            _isBGLoad = false;
        }
        /// <summary>
        /// ノードリリースを実施するメソッド
        /// </summary>
        public void StartExeReleaseNode(int nodeId, int charge) {
            // The public entry charges the node on the board currently shown.
            StartExeReleaseNode(_charaId, _boardNumber, nodeId, charge);
        }
        
        /// <summary>
        /// ノードリリースを実施するメソッド
        /// </summary>
        private void StartExeReleaseNode(int charaId, int boardNumber, int nodeId, int charge) {
            // ノードの必要コッコロ度を取得することになるんだが

            CharaGraph.NodeInfo nodeInfo = _charaGraph.GetGraphNodeFromNodeID(nodeId);
            // Reads the node's requirement with argument 0.
            int needKoukando = nodeInfo.GetNeedKoukando(0);  //ひとまず現状はIDで運用(将来的に?カウントされる基準指定できるのかな?)
            // Total after this charge is buffered plus server-known plus the new amount. With 30
            // buffered, 50 known and a charge of 20, a node needing 100 is released.
            int nowNodeCharge = GetNodeCharge(charaId, boardNumber, nodeId) + charge;

            // Release starts only on an exact match. Any other total, including one above the
            // requirement, is buffered and redrawn but not released. Both branches buffer the
            // charge and refresh the player panel first.
            if(nowNodeCharge == needKoukando) {
                // リリースできるノードである場合

                // チャージして棒グラフをUp
                AddNodeCharge(nodeId,charge);

                // ビビッドポイントの作成
                SetVVVptToPlayerInfo();

                _isNowExeReleaseNode = true;
                StartCoroutine(StartExeReleaseNodeCoroutine(charaId,boardNumber,nodeId));
            } else {
                // リリースできないノードである場合

                // チャージして棒グラフをUp
                AddNodeCharge(nodeId,charge);

                SetVVVptToPlayerInfo();

                // Only this node is redrawn with merged charge. No request is sent, so the charge
                // waits in _chargeDic.
                Dictionary<int,int> nodeChargeDic = GetNodeChargeDic(boardNumber);
                _charaGraph.updateNode(nodeInfo, _charaBoardNodeFlagDic, _conditionFlagDic, nodeChargeDic);
            }
        }

        private bool _isNowExeReleaseNode;
        private bool IsExeReleaseNode() {
            return _isNowExeReleaseNode;
        }

        /// <summary>
        /// ノードリリースを実施するメソッド(coroutine)
        /// </summary>
        /// <param name="charaId">Chara identifier.</param>
        /// <param name="boardNumber">Board number.</param>
        /// <param name="nodeId">Node identifier.</param>
        private IEnumerator StartExeReleaseNodeCoroutine(int charaId,int boardNumber, int nodeId) {
            HttpLoader _http_loader = new HttpLoader();    // HTTPローダー

            Dictionary<string, object> query1 = new Dictionary<string, object>();
            query1["chara_id"] = charaId;
            query1["board_number"] = boardNumber;
            query1["node_id"] = nodeId;
            // This node's buffered charge on this board is left out of charge_info, and all other
            // buffered charge goes with the release. With _charaId 7 and buffer {1: {4: 20, 9:
            // 5}}, releasing node 4 on board 1 sends "|7,1,9:5|".
            query1["charge_info"] = makeChargeStr(boardNumber,nodeId);

            // Every buffered entry, including the one left out of the string, is folded into the
            // cached totals before the request goes out.
            ClearChargeData(charaId);

            _http_loader.Startup();    // 起動.
            _http_loader.AddRequest("php1", Common.GetWebServerURL(EXE_RELEASE_URL), query1, HttpRequest2.SIMPLE_MODE.NONE, true);
            _http_loader.StartRequest();
            
            while (_http_loader.IsCmpAll() == false) {
                yield return 0;
            }
            
            Dictionary<string, object> ret_data = _http_loader.GetResponceData("php1");
            // Parsed before is_expired is checked, so the state dictionaries are updated even when
            // the board turns out to be expired.
            onExePHPResponse(charaId,boardNumber,ret_data);

            // Any nonzero is_expired shows the error popup, waits until it closes, and fades to
            // valsatia_list without redrawing the board.
            bool isExpired = int.Parse(ret_data["is_expired"].ToString()) == 0 ? false : true;
            if(isExpired == true) {
                yield return StartCoroutine(ShowErrorPopCoroutine(ERROR_EXPIRED));
                FadeManager.GetInstance().LoadLevel("valsatia_list", 0.2f, -0.2f);
                yield break;
            }

            // A nonzero is_send_present is passed to the release effect.
            bool isSendPresent = int.Parse(ret_data["is_send_present"].ToString()) == 0 ? false : true;

            // サーバーから取得するキャラボードノードフラグとコンディションフラグで更新する
            Dictionary<int,int> tmpChargeDic = GetNodeChargeDic(boardNumber);
            // Redraws every node from the new node flags, condition flags and merged charge.
            _charaGraph.updateAllNode(_charaBoardNodeFlagDic, _conditionFlagDic, tmpChargeDic);

            // Waits one frame after the redraw before choosing the highlighted node.
            yield return 0;
            SetHighLightNode();

            // その他のパネル更新
            int releaseNodeNum = _charaGraph.GetReleasedNodeNum();
            int getItemNum = GetSpecailItemGetNum();
            _itemInfo.SetBoardInfo(_masterData);
            _itemInfo.SetBoardStateInfo(_boardServerData._nodeNum,releaseNodeNum,getItemNum,_boardServerData._specialItemNum);

            // ところてんノード最新化
            _isNowExeReleaseNode = true;
            // プレイヤー情報も最新化
            SetVVVptToPlayerInfo();
            

            ShowReleaseNodeEffect(nodeId,isSendPresent);
        }

        /// <summary>
        /// ノード立ち上げのAPIを叩いてきたときにデータを更新する
        /// </summary>
        /// <param name="charaId">Chara identifier.</param>
        /// <param name="boardNumber">Board number.</param>
        /// <param name="ret_data">Response data.</param>
        private void onExePHPResponse(int charaId,int boardNumber,Dictionary<string,object> ret_data) {
            onGetPHPResponse(charaId,boardNumber,ret_data);
        }

        /// <summary>
        /// ノード起動の演出を流すメソッド
        /// </summary>
        private void ShowReleaseNodeEffect(int nodeId,bool isSendPresent) {
            CharaGraph.NodeInfo nodeInfo = _charaGraph.GetGraphNodeFromNodeID(nodeId);

            // The node's head item is passed to the release effect's text. RefleshNodeInfoWindow
            // then redraws the last opened node window with the new state.
            ObjectManager.ObjectData itemData = nodeInfo.HeadItemData;
            NodeReleaseEffect effect = _nodeReleaseAnmObj.GetComponent<NodeReleaseEffect>();
            effect.SetItemText(this,itemData,isSendPresent);
            AudioManager.PlaySe("se_0107");
            _nodeReleaseAnmObj.SetActive(true);
            RefleshNodeInfoWindow();
        }
        
        /// <summary>
        /// Nodeを解放した演出を止めるメソッド
        /// </summary>
        private void EndReleaseNodeEffect() {
            _nodeReleaseAnmObj.SetActive(false);
        } 

        /// <summary>
        /// 次にハイライト表示するノードを選ぶ処理
        /// </summary>
        private void SetHighLightNode() {
            // Expired boards get no highlight. Otherwise the node linked to the first scenario
            // with no progress entry is highlighted, or none if there is no such node.
            bool isExpired = IsExpiredCharge();
            if(isExpired == false) {
                CharaGraph.NodeInfo nodeInfo = GetNextScenarioNode();
                _charaGraph.SetHighLight(nodeInfo);
            } else {
                _charaGraph.SetHighLight(null);
            }
        }
        
        /// <summary>
        /// シーンを初期化
        /// </summary>
        public override void InitScene() {

            // 開放演出の消去
            _nodeReleaseAnmObj.SetActive(false);
            // The release effect is hidden, and its animation-finished callback is wired to
            // EndReleaseNodeEffect so the effect hides itself again.
            _nodeReleasedAnmCb.SetCallbackAnimationFinish(EndReleaseNodeEffect);

            // アイテム使用演出の消去
            _sVenusAnmObj.SetActive(false);
            // The S-venus effect component is initialised here, before any StartSVenusEffect call
            // opens it.
            League.LeagueCharaEffect sVebuseEffect = _sVenusAnmObj2.GetComponent<League.LeagueCharaEffect>();
            sVebuseEffect.Init();
            _sVenusAnmObj2.SetActive(false);

            // アイテム使用演出の消去
            _itemUseAnmGameObj.SetActive(false);
            _itemUseAnmCb.SetCallbackAnimationFinish(EndItemUseEffect);

            // VVV変換の演出の消去
            _vividPtAnmObj.SetActive(false);
            _vividPtAnmCb.SetCallbackAnimationFinish(EndConvVividPtEffect);

            // キャラグラフを生成してアタッチ
            _graphGameObject = new GameObject();
            _charaGraph = _graphGameObject.AddComponent<CharaGraph>();
            _pinch.AddChild(_graphGameObject);
            
            // The character and board to show come from SceneManager.
            StartLoadData(Singleton<SceneManager>.GetInstance().GetVVDBoardId(), Singleton<SceneManager>.GetInstance().GetVVDBoardNumber());
        }

        /// <summary>
        /// ビビッドボードシーンを開始できるか
        /// </summary>
        public override bool IsStartSceneOK() {
            // InitStartMenu()してから、戻るする可能性があるので、ここも対象
            bool isGameMgrInited = GameLib.GameMgr.GetInstance().IsFinishInitMenu();
            // Both menu initialisation and the load must be finished. The load coroutine calls
            // InitStartMenu itself, so the menu check cannot pass before the coroutine reaches
            // that point.
            if(isGameMgrInited == false) {
                return false;
            }
            
            // シーンが始まる条件
            if(_isLoadEnd == true){
                return true;
            }
            return false;
        }

        /// <summary>
        /// ビビッドボードシーンを開始
        /// </summary>
        public override void StartScene() {
            // ボード切り替え情報を生成
            _boardChangeInfo.Init(this);
            // The board-switch panel lists every board of the current character from the master
            // data, with the current board number selected.
            _boardChangeInfo.SetData(_masterDataDic[_charaId], _boardNumber);
            _boardChangeInfo.gameObject.SetActive(true);
            
            // プレイヤー情報を生成(ボードがイベントで無い時のプレイヤー情報)
            _playerInfoEvent.Init(this);

            // プレイヤー情報を生成(ボードがイベントである時のプレイヤー情報)
            _playerInfo.Init(this);
            // Shows the panel that matches the board type and hides the other one.
            ShowVVVPtDisp(); // vvvポイントの値を更新する

            // ビビッドポイント変換パネルを生成し非表示にして初期化
            _confirmConvVVVpt.Init(this);
            _confirmConvVVVpt.gameObject.SetActive(false);
            // Initialised, then hidden. The conversion panel opens only through
            // ShowConvertPointWindow or ShowItemListWindow.
            _confirmConvVVVpt.Off();
            
            // アイテム使用パネル生成する
            _confirmUseItem.Init(this);
            _confirmUseItem.gameObject.SetActive(false);
            
            // アイテム交換パネルを生成する
            _confirmCnvItem.Init(this);
            _confirmCnvItem.gameObject.SetActive(false);

            // ノード情報パネルを生成して非表示にして初期化
            List<long> actionScenarioList = _charaGraph.GetItemScenarioIDList();
            _nodeWindow.Init(this, actionScenarioList);
            _nodeWindow.gameObject.SetActive(false);
            
            // This is the first highlight for the board. Release and board change recompute it
            // later.
            SetHighLightNode(); // 最初にハイライト表示するノードを選ぶ

            // アイテム情報パネルを有効にして、取得状況の描画と更新
            int releaseNodeNum = _charaGraph.GetReleasedNodeNum();
            // The item panel shows node totals from the server data and the released count from
            // the graph.
            int getItemNum = GetSpecailItemGetNum();
            _itemInfo.Init(this);
            _itemInfo.SetBoardInfo(_masterData);
            _itemInfo.SetBoardStateInfo(_boardServerData._nodeNum,releaseNodeNum,getItemNum,_boardServerData._specialItemNum);
            _itemInfo.gameObject.SetActive(true);


            // s金星キャラから来た時に、対象ノード情報を見せる
            if(Singleton<SceneManager>.GetInstance().GetVVDBoardNodeId() != -1) {
                // When SceneManager holds a node ID other than -1, the view moves to that node's
                // position and its window opens with isLeft set to true.
                CharaGraph.NodeInfo nodeInfo = _charaGraph.GetGraphNodeFromNodeID(Singleton<SceneManager>.GetInstance().GetVVDBoardNodeId());
                // 見せるノードの表示位置を変更
                Vector3 posttion = nodeInfo.gameObject.transform.position;
                _pinch.SetPos(posttion);
                ShowNodeInfoWindow(nodeInfo,true);
            }
            // Resets the focus value with -1 through the same setter that ToAdvScene uses to store
            // a node ID.
            Singleton<SceneManager>.GetInstance().SetValsaTiaFocusNode(-1);
        }

        /// <summary>
        /// ビビッドボードシーンの準備
        /// </summary>
        public override void Preparation() {            
        }

        /// <summary>
        /// キャラグラフをクリックしたら実行されるメソッド
        /// </summary>
        /// <returns><c>true</c>, if node click was ony, <c>false</c> otherwise.</returns>
        /// <param name="nodeInfo">Node info.</param>
        bool onNodeClick(CharaGraph.NodeInfo nodeInfo) {
            // Released nodes return false and open no window. Other nodes open the window and
            // return true.
            bool isRelease = nodeInfo.IsOpenNode;
            //ノードがリリース済みかどうか
            // リリース済みなら速攻で抜け出す．
            if(isRelease == true){
                return false;
            }

            // ノードの位置を画面上の割合に直して、枠を出す向きを決める
            Vector3 nodeWindow = _pinch.SetChildRect(nodeInfo.gameObject.gameObject.transform.position);

            // Pinch converts the node position into a screen fraction. Past 0.5 horizontally the
            // window opens on the left: at x 0.7 it goes left, and at 0.3 it goes right.
            bool leftFlag = false;
            if(nodeWindow.x > 0.5f){
                leftFlag = true;
            }
            ShowNodeInfoWindow(nodeInfo,leftFlag);
            return true;
        }

        /// <summary>
        /// ノードチャージ
        /// </summary>
        internal void AddNodeCharge(int nodeId,int charge){

            // Board and node entries are created on the first charge. Two charges of 10 on node 3
            // of board 1 leave _chargeDic[1][3] at 20.
            if (_chargeDic.ContainsKey (_boardNumber) == false) {
                _chargeDic [_boardNumber] = new Dictionary<int, int> ();
            }

            if (_chargeDic [_boardNumber].ContainsKey (nodeId) == false) {
                _chargeDic [_boardNumber] [nodeId] = 0;
            }
            
            _chargeDic [_boardNumber] [nodeId] += charge;

            // Points drop immediately by the charge amount, and the board's point entry is updated
            // too. The server hears about it only with a later request.
            SetVVVPt(_vvvPt-charge);
        }

        /// <summary>
        /// 送信した課金データを保持データに反映してクリアする
        /// </summary>
        /// <param name="charaId">Chara identifier.</param>
        private void ClearChargeData(int charaId){
            // For each buffered board, adds its charge into that board's cached _chargeDic for
            // charaId, then empties the buffer. Cached {4: 50} plus buffered {4: 20, 9: 5} becomes
            // {4: 70, 9: 5}.
            foreach (int key_boardNum in _chargeDic.Keys) {
                Dictionary<int,int> tmpDic = _chargeDic [key_boardNum];

                BoardServerData boardServerData = _dataHolder.GetData (charaId, key_boardNum);
                Dictionary<int, int> chargeDic = boardServerData._chargeDic;

                foreach (int key_NodeId in tmpDic.Keys) {
                    if (chargeDic.ContainsKey (key_NodeId) == false) {
                        chargeDic [key_NodeId] = 0;
                    }
                    chargeDic [key_NodeId] += tmpDic [key_NodeId];
                }
            }

            _chargeDic.Clear ();
        }

        /// <summary>
        /// 課金データをSERVER受け入れ用に成形する
        /// 除外指定されたノードの課金データは除く
        /// </summary>
        /// <returns>The charge string.</returns>
        private string makeChargeStr(int exceptBoardNumber=-1, int exceptNodeId=-1) {
            // Builds one "|chara,board,node:charge,...|" segment per board that has any charge
            // left after the exclusion. An empty buffer gives an empty string. With _charaId 7 and
            // buffer {1: {4: 20, 9: 5}}, the result is "|7,1,4:20,9:5|".
            string tmpString = string.Empty;
            
            foreach(int key_boardNum in _chargeDic.Keys) {
                string tmpRowString = string.Empty;
                Dictionary<int,int> tmpDic = _chargeDic [key_boardNum];
                foreach(int key_nodeId in tmpDic.Keys){
                    if(key_boardNum == exceptBoardNumber && key_nodeId == exceptNodeId){
                        //除外する分は何もしない
                    } else {
                        string keyNodeIdString = key_nodeId.ToString();
                        string junctionString = ":";
                        string junctionString2 = "," + keyNodeIdString + junctionString + _chargeDic[key_boardNum][key_nodeId];
                        tmpRowString += junctionString2;
                    }
                }

                if (string.IsNullOrEmpty(tmpRowString) == false) {
                    // Segments are simply concatenated, so two boards give "|7,1,4:20||7,2,3:10|".
                    // Node order follows dictionary enumeration.
                    tmpString += "|" + _charaId + "," + key_boardNum + tmpRowString + "|";
                }
            }
            
            return tmpString;
        }

        /// <summary>
        /// 各ノードのチャージ数を読み込みを呼び出す
        /// </summary>
        /// <returns>The node charge dic.</returns>
        /// <param name="boradNumber">Up bord number.</param>
        private Dictionary<int,int> GetNodeChargeDic(int boradNumber) {
            // Copies the buffered charge for the given board, then adds _prevChargeDic, which
            // holds the last loaded board's totals. Buffered {4: 20} plus known {4: 50, 9: 5}
            // gives {4: 70, 9: 5}. The copy keeps _chargeDic unchanged.
            Dictionary<int, int> chargeDic = null;
            if (_chargeDic.ContainsKey (boradNumber)) {
                chargeDic = new Dictionary<int, int> (_chargeDic [boradNumber]);
            } else {
                chargeDic = new Dictionary<int, int> ();
            }

            foreach (int NodeId in _prevChargeDic.Keys) {
                if (chargeDic.ContainsKey (NodeId) == false) {
                    chargeDic[NodeId] = 0;
                }
                chargeDic [NodeId] += _prevChargeDic [NodeId];
            }

            return chargeDic;
        }
        
        /// <summary>
        /// 指定のノードのチャージ数を取得する
        /// </summary>
        /// <returns>The node charge.</returns>
        /// <param name="nodeId">Node identifier.</param>
        internal int GetNodeCharge(int nodeId) {
            return GetNodeCharge(_charaId, _boardNumber, nodeId);
        }

        /// <summary>
        /// 指定のノードのチャージ数を取得する
        /// </summary>
        /// <returns>The node charge.</returns>
        /// <param name="nodeId">Node identifier.</param>
        private int GetNodeCharge(int charaId, int boradNumber, int nodeId){
            // Gives the same sum for one node: buffered charge on the board plus _prevChargeDic. A
            // node absent from both gives 0.
            int charge = 0;
            if(_chargeDic.ContainsKey(boradNumber) &&
               _chargeDic[boradNumber].ContainsKey(nodeId)) {
                charge += _chargeDic[boradNumber] [nodeId];
            }

            if(_prevChargeDic.ContainsKey (nodeId)) {
                charge += _prevChargeDic [nodeId];
            }

            return charge;
        }

        /// <summary>
        /// ビビッドポイントを取得する
        /// </summary>
        /// <returns>The vvv pt.</returns>
        public long GetVVVPt() {
            return _vvvPt;
        }

        /// <summary>
        /// ビビッドポイントをSetする
        /// </summary>
        /// <param name="vvvpt">Vvvpt.</param>
        public void SetVVVPt(long vvvpt) {
            // Also stores the value under the board's point ID, so boards sharing that ID see it
            // after a board change.
            _vvvPt = vvvpt;
            _vvvPtDic[_masterData._pointId] = _vvvPt;
        }

        /// <summary>
        /// アイテムの所持数を調べるメソッド
        /// </summary>
        /// <returns>The item number.</returns>
        /// <param name="itemId">Item identifier.</param>
        public int GetItemNum(int itemId){
            // Item IDs are passed to UserItemHolder as strings.
            return Singleton<UserItemHolder>.GetInstance().GetItemNum(itemId.ToString());
        }
        
        /// <summary>
        /// プレイヤー情報にビビッドポイントを渡す
        /// </summary>
        private void SetVVVptToPlayerInfo() {
            long vvvPt = GetVVVPt();
            SetVVVptToPlayerInfo(vvvPt);
        }

        internal void SetVVVptToPlayerInfo(long vvvPt) {
            // Event boards show points in the event panel, and every other board type uses the
            // normal panel.
            if (_masterData._boardType == VVBMasterData.BOARD_TYPE.EVENT) {
                _playerInfoEvent.SetVividPt(vvvPt);
            } else {
                _playerInfo.SetVividPt(vvvPt);
            }
        }

        /// <summary>
        /// ビビッドポイントの表示すパネル以外を非表示にする
        /// </summary>
        public void ShowVVVPtDisp() {

            // Only one of the two player panels is active at a time, and the active one gets
            // SetData.
            if(_masterData._boardType == VVBMasterData.BOARD_TYPE.EVENT) {
                _playerInfoEvent.gameObject.SetActive(true);
                _playerInfoEvent.SetData();
                _playerInfo.gameObject.SetActive(false);
            } else {
                _playerInfo.gameObject.SetActive(true);
                _playerInfo.SetData();
                _playerInfoEvent.gameObject.SetActive(false);
            }
            
        }

        /// <summary>
        /// キャラクターの好感度を返す
        /// </summary>
        /// <returns>The chara favor.</returns>
        public int GetCharaFavor() {
            StdChara.CharaDataEx charaData = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(_charaId);
            // Returns 0 when GameMgr has no data for the character.
            if(charaData == null) {
                return 0;
            }
            return charaData.favor;
        }

        /// <summary>
        /// シーン終了時の処理
        /// </summary>
        public override void StartEndScene() {
            // Runs on GameMgr's system MonoBehaviour, so the flush coroutine does not depend on
            // this component staying active. IsEndSceneOK stays false until the coroutine
            // finishes.
            _isEndOK = false;
            GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(EndSceneRoutine());
            //ビビットポイント変換
            // サーバーにアクセス
        }

        /// <summary>
        /// シーン終了可能かを返すメソッド
        /// </summary>
        /// <returns><c>true</c>, if end scene was ised, <c>false</c> otherwise.</returns>
        public override bool IsEndSceneOK() {
            if(_isEndOK == true) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// シーン破棄
        /// </summary>
        public override void DestoryScene() {
            GameLib.GameAssetMgr gaMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
            // Releases the background key and both character keys, then all scenario info recorded
            // in _loadAdvIds.
            gaMgr.ReleaseAsset(ASSET_LOAD_KEY,false);
            gaMgr.ReleaseAsset(CHARA_LOAD_KEY1,false);
            gaMgr.ReleaseAsset(CHARA_LOAD_KEY2,false);
            GameLib.GameMgr.GetInstance ().ReleaseScenarioInfo (_loadAdvIds.ToArray ());

            // The navigator character is released only for character-type boards, matching where
            // it was loaded.
            if(_masterData._boardType == VVBMasterData.BOARD_TYPE.CHARA) {
                GameLib.GameMgr.GetInstance().ReleaseChara();
            }
            
            // 使用したSEをすべて解放する
            foreach(string se in _load_se) {
                AudioManager.UnloadSe(se);
            }                
        }

        /// <summary>
        /// シーン終了時の処理(coroutine)
        /// </summary>
        /// <returns>The scene routine.</returns>
        private IEnumerator EndSceneRoutine() {
            // With nothing buffered, no request is sent and the scene may end at once.
            string chargeInfo = makeChargeStr();
            
            if(string.IsNullOrEmpty(chargeInfo) == true) {
                _isEndOK = true;
                yield break;
            }
            
            // Sends the remaining charge to the conversion endpoint. The response is not
            // inspected.
            HttpLoader _http_loader = new HttpLoader();    // ボードデータ取得用のHTTPローダー
            Dictionary<string, object> query1 = new Dictionary<string, object>();
            query1["chara_id"] = _charaId;
            query1["board_number"] = _boardNumber;
            query1["charge_info"] = chargeInfo;
            
            _http_loader.Startup();    // 起動.
            _http_loader.AddRequest("php1", Common.GetWebServerURL(EXE_CHARGE_URL), query1, HttpRequest2.SIMPLE_MODE.NONE, true);
            _http_loader.StartRequest();

            while (_http_loader.IsCmpAll() == false) {
                yield return 0;
            }
            // Waits one extra frame after completion before allowing the scene to end.
            yield return 0;
            _isEndOK = true;
            
        }

        /// <summary>
        /// アドベンチャーを取得する
        /// </summary>
        /// <returns>The advi info.</returns>
        /// <param name="scenarioId">Scenario identifier.</param>
        public Adv.StdAdv.ScenarioInfo GetAdvInfo(string scenarioId) {
            return GameLib.GameMgr.GetInstance().GetScenarioInfo(scenarioId);
        }
		
		/// <summary>
		/// サーバーのアドベンチャー情報をロードする
		/// </summary>
		/// <returns>The user advi info.</returns>
		/// <param name="scenarioId">Scenario identifier.</param>
        internal UserAdvData GetUserAdvInfo(string scenarioId) {
            // Progress is keyed by long, so the string is parsed, and a non-numeric ID throws
            // FormatException. null means the user has no progress entry for this scenario.
            long tmpScenarioId = long.Parse(scenarioId);
            if(_boardServerData._userAdvData.ContainsKey(tmpScenarioId) == false) {
                return null;
            }
            return _boardServerData._userAdvData[tmpScenarioId];
        }
        
        /// <summary>
        /// 次にクリアしていないシナリオのノードを返す
        /// </summary>
        /// <returns>The next scenario node.</returns>
        public CharaGraph.NodeInfo GetNextScenarioNode() {
            // Finds the first scenario, in the server's order, that has no progress entry.
            long notClearScenario = -1;
            List<string> scenarioIdList = _boardServerData._scenarioIdList;
            for(int i=0 ; i < scenarioIdList.Count ; i++) {
                UserAdvData userInfo = GetUserAdvInfo(scenarioIdList[i]);
                if(userInfo == null) {
                    notClearScenario = long.Parse(scenarioIdList[i]);
                    break;
                }
            }
            
            // Then returns the graph node whose scenario matches that ID. Returns null when every
            // scenario has progress or no node matches.
            if(notClearScenario != -1) {
                List<CharaGraph.NodeScenarioInfo> nodeActionInfoList = _charaGraph.GetNodeScenarioInfoList();
                for(int i=0 ; i < nodeActionInfoList.Count ; i++) {
                    if(notClearScenario == nodeActionInfoList[i]._advId) {
                        return nodeActionInfoList[i]._nodeInfo;
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// アイテムカテゴリをアイテムタイプから引っ張ってくるメソッド
        /// </summary>
        /// <returns>The item object.</returns>
        /// <param name="objData">Object data.</param>
        public string GetItemObject(ObjectManager.ObjectData objData) {
            return GetItemCategory(objData._type);
        }

        /// <summary>
        /// アイテムカテゴリをアイテムタイプから引っ張ってくるメソッド
        /// </summary>
        /// <returns>The item category.</returns>
        /// <param name="itemType">Item type.</param>
        public string GetItemCategory(int itemType) {
            // A type missing from the category table throws KeyNotFoundException.
            return _itemCategoryDic[itemType];
        }

        /// <summary>
        /// アイテムオブジェクトの名称を取得する
        /// </summary>
        /// <returns>The item object name.</returns>
        /// <param name="objData">Object data.</param>
        public string GetItemObjectName(ObjectManager.ObjectData objData) {
            string objNameText = string.Empty;
            
            // Items and character items use their own master name plus "×" and the count. The G
            // and VC types use item master IDs 4 and 1. Adventures show the scenario head title,
            // the board-parameter type shows a fixed label plus the amount, and characters show
            // the name from the unpacked ID. Any other type gives an empty string.
            switch(objData._type){
            case ObjectManager.OBJECT_TYPE_ITEM:
            case ObjectManager.OBJECT_TYPE_CHARA_ITEM:
                ItemManager.ItemData tmpItemMaterData = ItemManager.GetItemData((int)objData._id);
                objNameText = tmpItemMaterData._item_name + "×" + objData._num;
                break;
            case ObjectManager.OBJECT_TYPE_G:
                ItemManager.ItemData itemMasterData1 = ItemManager.GetItemData(4);
                objNameText = itemMasterData1._item_name + "×" + objData._num ;
                break;
            case ObjectManager.OBJECT_TYPE_VC:
                ItemManager.ItemData itemMasterData2 = ItemManager.GetItemData(1);
                objNameText = itemMasterData2._item_name + "×" + objData._num ;
                break;
            case ObjectManager.OBJECT_TYPE_ADV:
                Adv.StdAdv.ScenarioInfo advInfo = GetAdvInfo(objData._id.ToString());
                objNameText = advInfo._head_title;
                break;
            case ObjectManager.OBJECT_TYPE_CHARA_BOARD_PARAM:
                objNameText = "スタミナ ＋" + objData._num;
                break;
            case ObjectManager.OBJECT_TYPE_CHARA:
                Dictionary<string, int> charaInfo = StdChara.CharaFormat((int)objData._id);
                GameLib.CharaMasterData charaMasterData = GameLib.GameMgr.GetInstance().GetCharaMasterData(charaInfo["chara_id"]);
                objNameText = charaMasterData._name;
                break;
            }
            return objNameText;
        }

        /// <summary>
        /// S金星アイテム獲得に必要なvvv数を取得
        /// </summary>
        /// <returns>The s venus cost.</returns>
        public long GetSVenusCost() {
            StdChara.CharaDataEx charaData = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId( _charaId);
            
            // Rarity 6 or lower returns -1. Rarity 7 or higher is looked up in the cost table and
            // throws if that rarity has no row.
            if(charaData._rarity < 7) {
                return -1;
            }
            return _SVenusCostDic[charaData._rarity];
        }

        /// <summary>
        /// ビビッドポイントの名称を取得
        /// </summary>
        /// <returns>The V VV point name.</returns>
        internal string GetVVVPtName() {
            // Point ID 0 gives an empty name. Otherwise the item master name for the point ID is
            // returned.
            if(_masterData._pointId == 0) {
                return string.Empty;
            }
            
            ItemManager.ItemData itemData = ItemManager.GetItemData(_masterData._pointId);
            return itemData._item_name;
        }
        
        /// <summary>
        /// スペシャルアイテムのゲット回数
        /// </summary>
        /// <returns>The special item get number.</returns>
        public int GetSpecailItemGetNum() {
            // The count comes from vvb_user_data.item_num in the last response for this board.
            return _boardServerData._userBoardData._itemNum;
        }

        /// <summary>
        /// ビビッドボードの課金期限が切れているかを判定
        /// </summary>
        /// <returns><c>true</c>, if expired charge was ised, <c>false</c> otherwise.</returns>
        internal bool IsExpiredCharge() {
            // The board is expired only when its end time is strictly before the load time. A
            // board loaded exactly at its end time still counts as live.
            if(_masterData._endTime < _showBoardTime) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// エラーが出てきた時に出すポップアップ
        /// </summary>
        /// <returns>The error pop coroutine.</returns>
        /// <param name="str">String.</param>
        private IEnumerator ShowErrorPopCoroutine(string str) {
            // Instantiates the general error panel prefab from Resources and shows the message.
            // Callers yield on this coroutine to block until the panel closes.
            GameObject errorPanel = Instantiate(Resources.Load("Prefabs/Common/ErrorPanelGeneral-purpose")) as GameObject;
            ErrorPanelGeneralPurpose panel = errorPanel.GetComponent<ErrorPanelGeneralPurpose>();
            panel.SetMsg(str);
            panel.Show();
            
            // Polls once per frame until the panel reports that it has closed, then destroys its
            // GameObject.
            while(panel.isShowEnd() == false) {
                yield return 0;
            }
            
            panel = null;
            Destroy(errorPanel);
            errorPanel = null;
            yield return 0;
        }
        /// <summary>
        /// ビビッドボードのウインドウを表示する
        /// </summary>
        /// <param name="nodeInfo">Node info.</param>
        /// <param name="isLeft">If set to <c>true</c> is left.</param>
        internal void ShowNodeInfoWindow(CharaGraph.NodeInfo nodeInfo, bool isLeft) {
            // Remembers the node and side, so RefleshNodeInfoWindow can redraw the same window
            // after a release or a point conversion.
            _nodeWindowLastNodeInfo = nodeInfo;
            _nodeWindowIsLastLeft = isLeft;
            _nodeWindow.SetData(nodeInfo,isLeft);
            _nodeWindow.gameObject.SetActive(true);
        }

        /// <summary>
        /// ビビッドボードのウインドウを更新する
        /// </summary>
        internal void RefleshNodeInfoWindow() {
            // Does nothing after HideNodeInfoWindow has cleared the remembered node.
            if(_nodeWindowLastNodeInfo != null) {
                _nodeWindow.SetData(_nodeWindowLastNodeInfo,_nodeWindowIsLastLeft);
                _nodeWindow.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 前回のnodeWIndow情報
        /// </summary>
        private CharaGraph.NodeInfo _nodeWindowLastNodeInfo;

        /// <summary>
        /// 前回のnodeWindowの向き
        /// </summary>
        private bool _nodeWindowIsLastLeft;

        /// <summary>
        /// ビビッドボードのウインドウを非アクティブにする
        /// </summary>
        internal void HideNodeInfoWindow() {
            _nodeWindow.gameObject.SetActive(false);
            _nodeWindowLastNodeInfo = null;
        }
        
        /// <summary>
        /// 課金中アドベンチャーのリストを取ってくる
        /// </summary>
        /// <returns>The scenario identifier list.</returns>
        internal List<string> GetScenarioIdList() {
            // Reads the cache for the current IDs. During a reload these still name the previous
            // board.
            BoardServerData tmpData = _dataHolder.GetData(_charaId,_boardNumber);
            return tmpData._scenarioIdList;
        }

        /// <summary>
        /// ビビッドボードのボード番号を変更して最新化するメソッド
        /// </summary>
        /// <param name="boardNumber">Board number.</param>
        internal void ChangeBoard(int boardNumber) {
            // Clears the highlight and the graph first, so the old board disappears while the new
            // one loads.
            _charaGraph.SetHighLight(null);
            _charaGraph.Clear();
            StartCoroutine(ChangeBoardCoroutine(_charaId, boardNumber));
        }

        /// <summary>
        /// ビビッドボードのボード番号を変更して最新化するメソッド
        /// </summary>
        /// <returns>The board coroutine.</returns>
        /// <param name="charaId">Chara identifier.</param>
        /// <param name="boardNumber">Board number.</param>
        private IEnumerator ChangeBoardCoroutine(int charaId, int boardNumber) {
            _isLoadEnd = false;
            // Waits for the full load, inside which _charaId and _boardNumber change to the new
            // board.
            yield return StartCoroutine(StartLoadDataCoroutine(charaId,boardNumber));
            
            // BGの更新を読み込み完了待ちが取れるタイミング
            SetBackBoundImg();
            
            SetHighLightNode();
            
            // メニューの切り替えボタンを最新化
            _boardChangeInfo.SetSelect(boardNumber);
            // The selector is switched to the new board number and re-shown.
            _boardChangeInfo.gameObject.SetActive(true);
            
            // ビビッドポイントの変化したので再読み込み
            ShowVVVPtDisp();
            
            // The item panel gets the new board's node and item counts.
            int releaseNodeNum = _charaGraph.GetReleasedNodeNum();
            int getItemNum = GetSpecailItemGetNum();
            _itemInfo.SetBoardStateInfo(_boardServerData._nodeNum,releaseNodeNum,getItemNum,_boardServerData._specialItemNum);
            
            // Any open conversion, item-use or node window is closed, since it referred to the
            // previous board.
            _confirmConvVVVpt.gameObject.SetActive(false);
            _confirmConvVVVpt.Off();

            _confirmUseItem.gameObject.SetActive(false);
            _nodeWindow.gameObject.SetActive(false);

        }
        
        /// <summary>
        /// アイテム使用の確認窓を立ち上げる
        /// </summary>
        /// <param name="itemId">Item identifier.</param>
        public void ShowUseItemWindow(int itemId){
            _confirmUseItem.SetData(itemId);
            _confirmUseItem.On();
        }

        /// <summary>
        /// アイテム使用の確認窓を隠す
        /// </summary>
        public void HideUseItemWindow(){
            _confirmUseItem.Off();
        }

        /// <summary>
        /// アイテム変換の確認窓を立ち上げる
        /// </summary>
        /// <param name="item1_id">item_id.</param>
        /// <param name="item2_id">item_id.</param>
        public void ShowCnvItemWindow(int item1_id,int item2_id){
           _confirmCnvItem.SetData(_charaId,item1_id,item2_id);
           _confirmCnvItem.On();
        }

        /// <summary>
        /// アイテム変換の確認窓を隠す
        /// </summary>
        public void HideCnvItemWindow(){
            _confirmCnvItem.Off();
        }
        
        /// <summary>
        /// キャラアイテムを使用する
        /// </summary>
        internal void ExeUseCharaItem(int itemId, int itemNum){
            // The coroutine sets this flag back to true once the server has answered.
            _isEndLoadUseItem = false;
            StartCoroutine(ExeUseCharaItemCoroutine(itemId, itemNum));
        }

        /// <summary>
        /// キャラアイテムを使用するcoroutine
        /// </summary>
        /// <returns>The use chara item coroutine.</returns>
        /// <param name="itemId">Item identifier.</param>
        /// <param name="itemNum">Item number.</param>
        private IEnumerator ExeUseCharaItemCoroutine(int itemId, int itemNum){
            // Waits one frame before building the request.
            yield return 0;

            // The character data captured here and again after the request lets EndItemUseEffect
            // detect a rarity change. _man_id from this data is sent in the request.
            _charaDataBeforeUseItem = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(_charaId);
            
            // サーバさんにチャージアイテム使用
            HttpLoader _http_loader = new HttpLoader();    // HTTPローダー
            Dictionary<string, object> query1 = new Dictionary<string, object>();
            query1["chara_id"] = _charaId;
            query1["board_number"] = _boardNumber;
            // Buffered charge travels with the item request and is folded into the cache before
            // sending.
            query1["charge_info"] = makeChargeStr();
            query1["item_id"] = itemId;
            query1["man_id"] = _charaDataBeforeUseItem._man_id;
            query1["num"] = itemNum;
            
            ClearChargeData(_charaId);
            
            _http_loader.Startup();    // 起動.
            _http_loader.AddRequest("php1", Common.GetWebServerURL(EXE_USE_ITEM_URL), query1, HttpRequest2.SIMPLE_MODE.NONE, true);
            _http_loader.StartRequest();
            
            while (_http_loader.IsCmpAll() == false) {
                yield return 0;
            }
            
            // The response body is not read. Character data is fetched from GameMgr again once the
            // request completes.
            _charaDataAfterUseItem = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(_charaId);
            _isEndLoadUseItem = true;

            ShowItemUseEffect(itemId);
        }

        /// <summary>
        /// ビビッドボードシーン内でアイテム変換を使用するとき
        /// </summary>
        internal void ExeCnvCharaItem(int item1_id, int item1_num, int item2_id, int item2_num){
            // The exchange shares the item-use completion flag.
            _isEndLoadUseItem = false;
            StartCoroutine(ExeCnvCharaItemCoroutine(item1_id, item1_num, item2_id, item2_num));
        }
        
        /// <summary>
        /// ビビッドボードシーン内でアイテム変換を使用するとき
        /// </summary>
        /// <returns>The cnv chara item coroutine.</returns>
        /// <param name="item1_id">Item identifier.</param>
        /// <param name="item1_num">Item number.</param>
        private IEnumerator ExeCnvCharaItemCoroutine(int item1_id, int item1_num, int item2_id, int item2_num){
            yield return 0;
            
            _charaDataBeforeUseItem = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(_charaId);
            
            // サーバさんにチャージアイテム使用
            HttpLoader _http_loader = new HttpLoader();    // HTTPローダー
            Dictionary<string, object> query1 = new Dictionary<string, object>();
            query1["chara_id"] = _charaId;
            query1["board_number"] = _boardNumber;
            query1["charge_info"] = makeChargeStr();
            // Only the first item's ID and count go into the request. The second item ID is used
            // for the effect text.
            query1["item_id"] = item1_id;
            query1["man_id"] = _charaDataBeforeUseItem._man_id;
            query1["num"] = item1_num;

            ClearChargeData(_charaId);

            // The item panel's board info is refreshed before the request is sent.
            _itemInfo.SetBoardInfo(_masterData);
            
            _http_loader.Startup();    // 起動.
            _http_loader.AddRequest("php1", Common.GetWebServerURL(EXE_CNV_ITEM_URL), query1, HttpRequest2.SIMPLE_MODE.NONE, true);
            _http_loader.StartRequest();
            
            while (_http_loader.IsCmpAll() == false) {
                yield return 0;
            }
            
            _charaDataAfterUseItem = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(_charaId);
            _isEndLoadUseItem = true;
            
            // The effect is shown after the request completes.
            ShowItemCnvEffect(item1_id, item2_id);
        }

        /// <summary>
        /// アイテム交換したときの演出
        /// </summary>
        private void ShowItemCnvEffect(int item1_id, int item2_id) {
            HideCnvItemWindow();

            int releaseNodeNum = _charaGraph.GetReleasedNodeNum();
            int getItemNum = GetSpecailItemGetNum();
            _itemInfo.SetBoardInfo(_masterData);
            _itemInfo.SetBoardStateInfo(_boardServerData._nodeNum,releaseNodeNum,getItemNum,_boardServerData._specialItemNum);
            
            ItemManager.ItemData itemData1 = ItemManager.GetItemData(item1_id);
            ItemManager.ItemData itemData2 = ItemManager.GetItemData(item2_id);
            EffectShowStripeText effect = _itemUseAnmGameObj.GetComponent<EffectShowStripeText>();

            // The first text row is the resulting item's name, and the second row is a fixed
            // suffix.
            string text1 = string.Format("{0}", itemData2._item_name);
            effect.SetTextLine1(text1);
            effect.SetTextLine2("に変換しました");
            AudioManager.PlaySe("se_0107");
            _itemUseAnmGameObj.SetActive(true);
        }

        /// <summary>
        /// アイテム使用したときの演出
        /// </summary>
        private void ShowItemUseEffect(int itemId) {
            HideUseItemWindow();

            int releaseNodeNum = _charaGraph.GetReleasedNodeNum();
            int getItemNum = GetSpecailItemGetNum();
            _itemInfo.SetBoardInfo(_masterData);
            _itemInfo.SetBoardStateInfo(_boardServerData._nodeNum,releaseNodeNum,getItemNum,_boardServerData._specialItemNum);
            
            ItemManager.ItemData itemData = ItemManager.GetItemData(itemId);
            EffectShowStripeText effect = _itemUseAnmGameObj.GetComponent<EffectShowStripeText>();

            // The first text row is the item name. The empty format string adds nothing before the
            // fixed suffix on the second row.
            string text1 = string.Format("{0}", itemData._item_name);
            string text2 = string.Format("");
            effect.SetTextLine1(text1);
            effect.SetTextLine2(text2+"を使用しました");
            AudioManager.PlaySe("se_0107");
            _itemUseAnmGameObj.SetActive(true);
        }

        /// <summary>
        /// アイテム使用演出終了時に実行する処理
        /// </summary>
        private void EndItemUseEffect() {
            _itemUseAnmGameObj.SetActive(false);

            // The S-venus effect plays only when rarity reaches 14 with this item: 13 before and
            // 14 after triggers it, while 14 before and after does not.
            if(_charaDataBeforeUseItem._rarity < 14 && _charaDataAfterUseItem._rarity == 14){
                StartSVenusEffect();
            } else {
                HideUseItemWindow();
            }
        }

        /// <summary>
        /// S金星になったときの演出
        /// </summary>
        private void StartSVenusEffect() {

            // Opens the S_VENUS_UP effect for the current character and plays se_0113.
            League.LeagueCharaEffect sVebuseEffect = _sVenusAnmObj2.GetComponent<League.LeagueCharaEffect>();
            sVebuseEffect.Open(League.LeagueCharaEffect.TYPE.S_VENUS_UP,_charaId);
            _sVenusAnmObj2.SetActive(true);
            AudioManager.PlaySe("se_0113");
        }
        
        /// <summary>
        /// S金星演出終了時に実行する処理
        /// </summary>
        private void EndSVenusEffect() {
            HideUseItemWindow();
            _sVenusAnmObj.SetActive(false);
        }

        /// <summary>
        /// ビビッドポイント変換パネルを表示する
        /// </summary>
        public void ShowConvertPointWindow(){
            // One panel serves both favour conversion and the item list; the setup call chooses
            // which mode is shown.
            _confirmConvVVVpt.SetupFavorToVVVPtWindow();
            _confirmConvVVVpt.On();
        }

        /// <summary>
        /// ビビッドポイント変換パネルを表示する
        /// </summary>
        public void ShowItemListWindow(){
            _confirmConvVVVpt.SetupItemListWindow();
            _confirmConvVVVpt.On();
        }
        
        /// <summary>
        /// ビビッドポイントパネルを非表示にする
        /// </summary>
        public void HideConvWindow(){
            _confirmConvVVVpt.Off();
        }

        /// <summary>
        /// 好感度をビビッドポイントに変換する
        /// </summary>
        /// <param name="amount">Amount.</param>
        internal void ExeConvVVVPtFromFavor(int amount) {
            Dictionary<string,object> query = new Dictionary<string,object>();
            // The favour string has the same "|id,value|" shape as the charge rows: character 7
            // with amount 30 gives "|7,30|". Buffered charge is attached and folded into the cache
            // before the coroutine starts.
            string favorStr = "|" + _charaId  + "," +amount.ToString() + "|";

            query["chara_id"] = _charaId;
            query["board_number"] = _boardNumber;
            // The item variant sends 0 together with item_favor_str instead.
            query["is_chara_favor"] = 1; //現状変換できるのは好感度のみ(値だけで判定)
            query["chara_favor_str"] = favorStr;
            query["charge_info"] = makeChargeStr();

            ClearChargeData(_charaId);

            _isEndLoadConvFavor = false;
            StartCoroutine(ExeConvFavor(query));
        }

        /// <summary>
        /// アイテムをビビッドポイントに変換する
        /// </summary>
        /// <param name="itemId">Item identifier.</param>
        /// <param name="num">Number.</param>
        internal void ExeConvVVVPtFromItem(int itemId,int num) {
            Dictionary<string,object> query = new Dictionary<string,object>();
            // Item 501 with count 3 gives "|501,3|".
            string itemStr = "|" + itemId  + "," +num.ToString() + "|";

            query["chara_id"] = _charaId;
            query["board_number"] = _boardNumber;
            query["is_chara_favor"] = 0;
            query["item_favor_str"] = itemStr;
            query["charge_info"] = makeChargeStr();

            ClearChargeData(_charaId);

            _isEndLoadConvFavor = false;
            StartCoroutine(ExeConvFavor(query));
        }

        /// <summary>
        /// ビビッドポイントへの変更の通信を行う
        /// </summary>
        /// <param name="query">Query.</param>
        private IEnumerator ExeConvFavor(Dictionary<string,object> query) {
            yield return 0;
            // Waits one frame, then resets the panel's item list before the request is sent.
            _confirmConvVVVpt.ResetItemList();

            HttpLoader _http_loader = new HttpLoader();    // HTTPローダー
            
            _http_loader.Startup();    // 起動.
            _http_loader.AddRequest("php1", Common.GetWebServerURL(EXE_CHARGE_URL), query, HttpRequest2.SIMPLE_MODE.NONE, true);
            _http_loader.StartRequest();
            
            while (_http_loader.IsCmpAll() == false) {
                yield return 0;
            }
            
            Dictionary<string, object> ret_data = _http_loader.GetResponceData("php1");
            // Any nonzero is_expired shows the error popup, waits until it closes, and fades to
            // valsatia_list without changing points.
            bool isExpired = int.Parse(ret_data["is_expired"].ToString()) == 0 ? false : true;
            if(isExpired == true) {
                yield return StartCoroutine(ShowErrorPopCoroutine(ERROR_EXPIRED));
                FadeManager.GetInstance().LoadLevel("valsatia_list", 0.2f, -0.2f);
                yield break;
            }
            
            // The server's vvvpt becomes the balance for this board's point ID. get_vvvpt is
            // stored for the effect text.
            SetVVVPt(long.Parse(ret_data["vvvpt"].ToString()));
            _getVVVpt = int.Parse(ret_data["get_vvvpt"].ToString());
            
            // Refreshes the normal player panel, whatever the board type.
            _playerInfo.SetData();
            _isEndLoadConvFavor = true;
            
            ShowConvVividPtEffect();
            RefleshNodeInfoWindow();
        }
        
        /// <summary>
        /// ビビッドポイントへの変換した演出
        /// </summary>
        private void ShowConvVividPtEffect() {
            EffectShowStripeText effect = _vividPtAnmObj.GetComponent<EffectShowStripeText>();
            // The gained amount fills the first text row and a fixed suffix fills the second.
            effect.SetTextLine1(_getVVVpt.ToString());
            effect.SetTextLine2("取得しました");
            AudioManager.PlaySe("se_0107");
            _vividPtAnmObj.SetActive(true);
        }
        
        /// <summary>
        /// ポイント変換演出押した時に実行する処理
        /// </summary>
        private void EndConvVividPtEffect() {
            // When the animation finishes, both the effect and the conversion panel are hidden.
            _vividPtAnmObj.SetActive(false);
            HideConvWindow();
        }
        
        /// <summary>
        /// Amount gained by the last conversion, kept for the effect text.
        /// </summary>
        private int _getVVVpt;
        
        internal void ToAdvScene(CharaGraph.NodeInfo nodeInfo, string advId) {
            
            // Stores the current board and the node in SceneManager before the adventure loads,
            // and passes Application.loadedLevelName, the current scene's name, to
            // Adv.StdAdv.LoadLevel.
            Singleton<SceneManager>.GetInstance().SetCharaValsaTiaId(_charaId, _boardNumber);
            Singleton<SceneManager>.GetInstance().SetValsaTiaFocusNode(nodeInfo.NodeID);
            Adv.StdAdv.LoadLevel(advId, Application.loadedLevelName, 0.2f, -0.2f);
        }

        /// <summary>
        /// BoardServerDataを突っ込むためのクラス
        /// </summary>
        internal class BoardServerData {
            /// <summary>
            /// The header fields (scenario list, icons, item and node counts, background ID) are
            /// set when the entry is created. Flags, charge, progress and user board data are
            /// replaced on each response.
            /// </summary>
            public Dictionary<int,string> _charaBoardNodeFlagDic; // キャラボードノードフラグを突っ込んだ辞書
            /// <summary>
            /// The same object as _prevChargeDic while this board is the last one loaded.
            /// ClearChargeData adds buffered charge into it.
            /// </summary>
            public Dictionary<int,int> _chargeDic; // 前回の課金のデータ
            /// <summary>
            /// Scenario IDs as strings, in server order. GetNextScenarioNode scans them in this
            /// order.
            /// </summary>
            public List<string> _scenarioIdList; // シナリオIDリスト
            /// <summary>
            /// Packed character IDs that StdChara.CharaFormat unpacks. The first one becomes the
            /// graph's icon.
            /// </summary>
            public List<int> _charaIconIds; // バナーのキャラ情報
            public int _specialItemNum; // スペシャルアイテムの所有数
            public int _nodeNum; // ノードの数(固定値になってもいいかな?)
            public Dictionary<long, UserAdvData> _userAdvData; // ユーザーの進捗状況
            public VVBUserBoardData _userBoardData; // ユーザのボードの状態
            public int _bgId; // BGのID
        }

        /// <summary>
        /// ボードのユーザーの遊んでいる場所の状態
        /// </summary>
        internal class VVBUserBoardData {
            /// <summary>
            /// Set from vvb_user_data.item_num, and returned by GetSpecailItemGetNum.
            /// </summary>
            public int _itemNum; // スペシャルアイテム数
        }

        /// <summary>
        /// ビビッドポイントの情報を、保持しておくための構造体
        /// </summary>
        internal class VVVPtInfoData {
            public int _id;
            public string _name;
        }
    }
}
