/*
 * Runs the world scout result scene. InitScene sets up the candidate list and detail panels, then
 * starts a coroutine that takes the result data from the game manager, starts character and icon
 * loads for each candidate, collects each candidate's character data and loads the background.
 * IsStartSceneOK holds the scene until those loads and the coroutine are done, and StartScene
 * fills the list. Deciding a candidate sends a request to the server and shows the result object;
 * Update moves to the scout scene once the reply has arrived and at least three seconds have
 * passed since the result was last shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StdChara;
using GameLib;

namespace ScoutResultWorld {
public class ScoutResultWorldManager : CommonManager
{
    /// <summary>
    /// Every asset load in this scene uses this key, so the load-done checks and the release in
    /// DestoryScene cover them together.
    /// </summary>
    private const string ASSET_LOAD_KEY = "ScoutResultManager";

    [SerializeField]
    private ScoutResultCandidateList _compList;
    [SerializeField]
    private ScoutResultCandidateDetail _compDetail;

    // おまけウィンドウ
    [SerializeField]
    private GameObject _omakeWindow;

    // 各種説明ウィンドウ
    [SerializeField]
    private ConfirmBase _awakeHelpWindow;

    // 结果
    [SerializeField]
    private GameObject _showResultObj;


    /// <summary>
    /// Position of the decided candidate in the candidate list; it stays -1 until DecideChara runs.
    /// </summary>
    private int _selectIndex = -1;
    private ScoutResultData _scountResultData;

    private System.Collections.Generic.List<ScoutResultData.ScoutCharaData> _candidateCharaList;
    /// <summary>
    /// Built in the same order as the candidate list, so index i in each list refers to the same
    /// candidate.
    /// </summary>
    private System.Collections.Generic.List<StdChara.CharaDataEx> _haveCharaList;

    private System.Collections.Generic.List<StdChara.CharaBaseData> _charaDataBaseList;

    private
        bool _isLoadEnd = false;

    /// <summary>
    /// Set by the first decide; no shown code clears it, so later decide presses in this scene are
    /// ignored.
    /// </summary>
    private
        bool _isSelectWait;

    private
        bool _isEndDecide;

    private
        bool _isResultShow;
    private
        System.DateTime _showResultDate;


    private void ExeScout()
    {
        // The coroutine is started by its name as a string, so renaming the method breaks this
        // call.
        base.StartCoroutine("sceneInitCoroutine");
    }

    private IEnumerator sceneInitCoroutine()
    {
        GameMgr game_mgr = GameMgr.GetInstance();
        GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();

        this._scountResultData = game_mgr.ScoutResultData;
        this._candidateCharaList = game_mgr.ScoutResultData._candidateList;
        // The reference is kept here and the game manager's slot is cleared, so the result data is
        // picked up only once.
        game_mgr.ScoutResultData = null;

        for (int i = 0; i < this._candidateCharaList.Count; i++) {
            // Two loads per candidate, the full character and its icon, both for the candidate's
            // own pose and costume.
            asset_mgr.StartLoadAsset_Chara(this, this._candidateCharaList[i].CharaId, this._candidateCharaList[i].Pose, this._candidateCharaList[i].Costume, ASSET_LOAD_KEY);
            asset_mgr.StartLoadAsset_CharaIcon(this, this._candidateCharaList[i].CharaId, this._candidateCharaList[i].Pose, this._candidateCharaList[i].Costume, ASSET_LOAD_KEY);
        }
        yield return 0;

        // 所持キャラデータの取得
        this._haveCharaList = new System.Collections.Generic.List<StdChara.CharaDataEx>();
        // Waits one frame after each lookup, so three candidates take three extra frames; the
        // entry added is whatever the game manager returns for that id.
        for (int i = 0; i < this._candidateCharaList.Count; i++) {
            StdChara.CharaDataEx charaEx = game_mgr.GetCharaData_fromCharaId(this._candidateCharaList[i].CharaId);
            this._haveCharaList.Add(charaEx);
            yield return 0;
        }

        this.LoadBGAsset(ASSET_LOAD_KEY);
        yield return 0;

        this._charaDataBaseList = this._scountResultData._charaDataBaseList;

        // Set last, so IsStartSceneOK also waits for the base-data list assigned just above.
        this._isLoadEnd = true;
    }

    private bool IsAllResourceLoaded()
    {
        GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
        bool b = asset_mgr.IsEndLoadAsset(ASSET_LOAD_KEY);

        return b;
    }

    private IEnumerator requestDecideChara()
    {
        GameMgr game_mgr = GameMgr.GetInstance();
        HttpLoader _http_loader = new HttpLoader();
        game_mgr.ScoutPlayData = null; // スカウトプレイデータはこの段階でいらなくなる
        // 通信データ設定
        Dictionary<string, object> query1 = new Dictionary<string, object>();
        // 通信文字列作成
        query1["select_index"] = this._selectIndex;

        // 通信処理開始
        _http_loader.Startup(); // 通信管理クラス初期化
        // Tag "php1" is the key the response is read back with below; the final true asks for a
        // retry on each access.
        _http_loader.AddRequest(
            "php1"
        ,	Common.GetWebServerURL("web/scout/exe_decide_chara.php")
        ,	query1
        ,   HttpRequest2.SIMPLE_MODE.NONE
        ,   true     // アクセスのたびに ReTryをリクエスト
        );

        _http_loader.StartRequest(); // 通信開始

        // 通信完了待ち
        while (_http_loader.IsCmpAll() == false) {
            // Waits one frame at a time until every queued request has completed.
            yield return 0;
        }

        // 通信完了
        Dictionary<string, object> ret_data;
        ret_data = _http_loader.GetResponceData("php1");

        // The response must have an int "man_id" and a dictionary "chara_data"; the direct casts
        // throw otherwise.
        int manId = (int)ret_data["man_id"];
        IDictionary chara_data = (IDictionary)ret_data["chara_data"];

        // The returned data must be stored before GetCharaData can find the new character by its
        // id.
        game_mgr.SetCharaData(chara_data, true);

        StdChara.CharaDataEx charaData = game_mgr.GetCharaData(manId);

        GameLib.ScoutResultData.ScoutCharaData scoutCharaData = this._candidateCharaList[this._selectIndex];


        // Calling this again resets the shown time, so the three-second wait in Update counts from
        // the server reply, not from the press.
        this.ShowResult(charaData, scoutCharaData);


        yield return 0;

        // Update changes scene only after this flag is set, so the scene never changes before the
        // reply is handled.
        this._isEndDecide = true;
    }

    // リストに戻る
    public void ShowList()
    {
        this._compList.gameObject.SetActive(true);
        this._compDetail.gameObject.SetActive(false);
    }

    // 詳細を見る
    public void ShowDetail(int index)
    {
        // The index comes from the navigation character's position, which matches both lists
        // because they share an order.
        StdChara.CharaDataEx charaData = this._haveCharaList[index];
        GameLib.ScoutResultData.ScoutCharaData scoutCharaData = this._candidateCharaList[index];
        _compDetail.SetCharaData(charaData, scoutCharaData);
        this._compList.gameObject.SetActive(false);
        this._compDetail.gameObject.SetActive(true);
    }

    /// おまけウィンドウを表示
    public void ShowOmakeWindow()
    {
        this._omakeWindow.SetActive(true);
    }

    /// おまけウィンドウを非表示
    public void HideOmakeWindow()
    {
        this._omakeWindow.SetActive(false);
    }

    /// 再生限界突破ヘルプウィンドウ
    public void ShowAwakeHelpWidnow()
    {
        this._awakeHelpWindow.On();
    }

    // 決定
    public void DecideChara(GameLib.ScoutResultData.ScoutCharaData scoutCharaData)
    {
        if (this._isSelectWait == false) {
            int selectIndex = -1;
            // Entries are compared with ==; if none matches, the index stays -1.
            for (int i = 0; i < this._candidateCharaList.Count; i++) {
                if (this._candidateCharaList[i] == scoutCharaData) {
                    selectIndex = i;
                    break;
                }
            }
            this._isEndDecide = false;

            this._isSelectWait = true;
            this._selectIndex = selectIndex;
            base.StartCoroutine("requestDecideChara");
            // The result object appears right away, before the reply, and its timer starts; the
            // arguments are not read by ShowResult.
            this.ShowResult(null, null);
        }
    }

    public void ShowResult(StdChara.CharaDataEx charaData, GameLib.ScoutResultData.ScoutCharaData scoutCharaData)
    {
        this._showResultObj.SetActive(true);

        this._isResultShow = true;
        // Update compares this time with the current time to hold the result object on screen for
        // at least three seconds.
        this._showResultDate = TimeManager.GetNowDateTime();
    }

    // 次のシーンへ遷移
    public void gotoNextScene() 
    {
        SingletonMonoBehaviour2<FadeManager>.GetInstance().LoadLevel("scout", 0.2f, -0.2f);
    }

    // 日本スカウト？   2014/04/16  グローバル版であればfalse
    public bool isJapanScout()
    {
        // Always returns true.
        return true;
    }

    // リザルトデータの取得
    public ScoutResultData getResultData()
    {
        return this._scountResultData;
    }

    // 候補リストの取得
    public System.Collections.Generic.List<GameLib.ScoutResultData.ScoutCharaData> getCandidateList()
    {
        return this._candidateCharaList;
    }

    public StdChara.CharaBaseData GetCharaBaseData(int charaId)
    {
        // Linear search by character id; returns null when no entry matches.
        foreach (StdChara.CharaBaseData charaBaseData in this._charaDataBaseList) {
            if (charaBaseData._chara_id == charaId) {
                return charaBaseData;
            }
        }
        return null;
    }

    #region CommonScene overrrides

    /// <summary>
    /// Both panels are initialised before the coroutine starts, and the list is shown first with
    /// the detail hidden.
    /// </summary>
    public override void InitScene()
    {
        this._compList.gameObject.SetActive(true);
        this._compDetail.gameObject.SetActive(false);
        this._compList.Init(this);
        this._compDetail.Init(this);

        this.ExeScout();
    }

    public override bool IsStartSceneOK()
    {
        GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
        bool b = asset_mgr.IsEndLoadAsset(ASSET_LOAD_KEY);
        // Requires the assets under this scene's key to be loaded and the init coroutine to have
        // finished; IsAllResourceLoaded repeats the same asset check.
        if (b && this._isLoadEnd && this.IsAllResourceLoaded()) {
            return true;
        }
        return false;
    }

    public override void StartScene()
    {
        this.SetupBG();

        // Runs after loading because the candidate list it reads is filled by the init coroutine.
        this._compList.setup(this);
    }

    /// 最終的なScene読み込み前のアセットロード
    public override void Preparation()
    {
    }

    /// 最終的なSceneの読み込み開始
    public override void PreparationLast()
    {
    }

    /// Scene開始前の処理
    public override void StartBefore()
    {
    }

    /// Sceneの終わり処理
    public override void DestoryScene()
    {
        GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
        // Releases every asset loaded under this scene's key.
        asset_mgr.ReleaseAsset(ASSET_LOAD_KEY ,false );
    }

    #endregion

    #region MonoBehaviour methods

    private void Update()
    {
        base.Update();

        if (this._isResultShow) {
            System.DateTime date = TimeManager.GetNowDateTime();
            // Both conditions must hold: if the result is shown again on a reply at 1 s, the scene
            // changes at about 4 s. The flag is cleared first so LoadLevel is called only once.
            if ((date - this._showResultDate).TotalSeconds >= 3f && this._isEndDecide) {
                this._isEndDecide = false;
                SingletonMonoBehaviour2<FadeManager>.GetInstance().LoadLevel("scout", 0.2f, -0.2f);
            }
        }
    }

    #endregion

    }
}
