/*
 * Runs a single-draw scout scene. The scene steps load the background and sound assets, and
 * ParamInit wires the retry, quit and confirm dialogs. ExeScoutStart then plays the opening
 * animation and chains into ExeScout, which consumes the play data left in GameMgr and sends its
 * scout id to the server. On success ExeScout stores the returned result and character data and
 * hands off to ExeResult, which loads the character and fills the result panel; otherwise it opens
 * the error dialog. A retry builds new play data from the confirm dialog and restarts the same
 * coroutine chain with an extra exit animation, and _loaded and _error carry state between these
 * phases.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gacha
{
    public class ScoutShiratoriManager : CommonManager
    {
        #region exe_scout_shiratori.phpによる結果
        /// <summary>
        /// Values of the server's "result" field. RESULT_NONE is also the starting value of _result
        /// and _error, and the fallback when a response has no "error" key.
        /// </summary>
        private const int RESULT_NONE = -1;
        private const int RESULT_NEW = 0;
        private const int RESULT_RPT_UP = 1;
        private const int RESULT_RARITY_UP = 2;
        #endregion

        #region リソース設定
        // アセットキー
        private const string ASSET_KEY = "ScoutShiratoriManager";

        public const string EXE_SCOUT_URL = "web/scout/exe_scout_shiratori.php";

        /// <summary>
        /// InitScene_Step2 loads these sounds and DestoryScene unloads them by name, so both loops
        /// must read the same list.
        /// </summary>
        readonly string[] _load_se = new string[]{
            "se_0113", // ギャシャコン音
            "se_0115", // カプセル爆発音 + ゲットファンファーレ                
        };

        #region HeaderAttributeForWindowGroup_Omake(おまけ)
        [HeaderAttribute("■おまけ")][SerializeField]
        private ScoutShiratoriOmakeUnit _omake;
        #endregion

        #region HeaderAttributeForWindowGroup_Start(開始)

        [HeaderAttribute("■開始")][SerializeField]
        private GameObject _obj_start; // 開始用オブジェクト

        [SerializeField]
        private Animator _anim_start;

        [SerializeField]
        private AnimationCallback _anim_callback_start; // アニメーションのコールバック
        #endregion

        #region HeaderAttributeForWindowGroup_Result(結果)

        [HeaderAttribute("■結果")][SerializeField]
        private GameObject _obj_result; // 結果表示用オブジェクト

        [SerializeField]
        private RarityEmblem _rarity_emblem; // キャラメダルレアリティ表示用

        [SerializeField]
        private ButtonAction _button_retry; // もう一回ボタン

        [SerializeField]
        private ButtonAction _button_end; // やめるボタン

        [SerializeField]
        private NumericObj _num_price; // 金額表示

        [SerializeField]
        private NumericObj _num_left_count; // ガシャ制限回数表示の残りの回数

        [SerializeField]
        private NaviChara _navi_chara;

        [SerializeField] private TextUnit _text_name; // キャラ名
        [SerializeField] private TextUnit _text_cv; // 声優名

        [SerializeField] private TextUnit _text_appearance_name; // キャラの外見名
        [SerializeField] private TextUnit[] _text_appearance_param; // キャラのパラメータ上昇率 0:HP 1:SP 2:力 3:技
        [SerializeField] private TextUnit _text_skill_name; // スキル名
        [SerializeField] private TextUnit _text_skill_cost; // スキルのコスト

        [SerializeField] private SkillRarityEmblem _skill_rarity_emblem; // スキルのレアリティ

        
        [SerializeField]
        private ConfirmGacha _confirm_gacha; // 確認ダイアログ

        [SerializeField]
        private ConfirmBase _confirm_error; // エラー用ダイアログ
        private bool _init_confirm_error = false; // 一回でも初期化したか
        #endregion
        #endregion

        #region コールバックエリア
        [SerializeField]
        private Animator _anim_result; // もう一回、選択、ゲット後、ジャケット表示演出用

        [SerializeField]
        private AnimationCallback _anim_callback_result;

        [SerializeField]
        private AnimationCallback _anim_callback_note;
        #endregion

        #region 更新管理
        /// <summary>
        /// _loaded gates both start checks. InitScene sets it, ExeScoutRetry clears it while a
        /// retry request runs, and ExeScout sets it again at the end on both the success and error
        /// paths.
        /// </summary>
        bool _loaded = false;
        int _result = RESULT_NONE;
        /// <summary>
        /// Last server error code. 0 means success; anything else, including the -1 left when the
        /// key is absent, goes to the error dialog.
        /// </summary>
        int _error = RESULT_NONE;
        
        /// <summary>
        /// One loader is reused for the first draw and every retry; ExeScout calls Startup on it
        /// before each request.
        /// </summary>
        HttpLoader _http_loader = new HttpLoader();
        #endregion

        #region パラメータ初期化

        /// <summary>
        /// Called from StartScene_Step2 after the background is set up. The confirm dialog's
        /// callback forwards all eight draw values unchanged to ExeScoutRetry.
        /// </summary>
        public void ParamInit()
        {
            // 確認ダイアログに引継ぐ情報を渡す
            _confirm_gacha.Init((scout_id,tryNum,scoutNum,needItemId,needNum,isFree,isHina,extraType) =>
                {
                    ExeScoutRetry(scout_id,tryNum,scoutNum,needItemId,needNum,isFree,isHina,extraType);
                });
            
            // もう一回ボタンに登録
            _button_retry.SetDecisionState(ButtonAction.State.NONE);
            _button_retry.SetActionFunction(() =>
                {
                    // Opens the confirm dialog with the shared scout data from SceneManager;
                    // confirming there reaches ExeScoutRetry through the callback registered
                    // above.
                    _confirm_gacha.Open(null, SceneManager.GetInstance()._shiratori_scout_data, true, false);
                });
           // やめるボタンに登録
            _button_end.SetDecisionState(ButtonAction.State.NONE);
            _button_end.SetActionFunction(() =>
                {
                    FadeManager.GetInstance().LoadLevel(@"scout", 0.2f, -0.2f);
                });

            // 金額を設定
            _num_price.SetNum(SceneManager.GetInstance()._shiratori_scout_data._single_price);

            // _error starts at -1 and only ExeScout changes it, so on the first pass this branch
            // is skipped. The exit animation plays only if a successful draw has already set
            // _error to 0.
            if (_error == 0)
            {
                _anim_start.Play("start_seira_out");
            }
        }
        #endregion
        
        #region シーン初期化

        public override void InitScene()
        {
            // Nothing is fetched in the first step, so the first start check passes at once.
            _loaded = true; 

            // 確認エラーダイアログを初期化
            _confirm_error.Off();
            // Closing the error dialog leaves for the scout scene instead of retrying.
            _confirm_error.SetFunctionCloseButton(() =>
                {
                    FadeManager.GetInstance().LoadLevel(@"scout", 0.2f, -0.2f);
                });

            // 結果画面OFF
            _obj_result.SetActive(false);
        }
        public override bool IsStartSceneOK()
        {
            if (_loaded) return true;
            return false;
        }
        
        public override void StartScene(){}

        public override void InitScene_Step2()
        {
            LoadBGAsset(ASSET_KEY);
            foreach (var se in _load_se)
            {
                AudioManager.LoadSe(se);
            }
        }        
        /// <summary>
        /// Ready only when _loaded is set, all queued sound effects have finished loading and the
        /// asset group under ASSET_KEY is loaded.
        /// </summary>
        public override bool IsStartSceneOK_Step2()
        {
            if (!_loaded) return false;
            if (!AudioManager.GetInstance().IsLoadingEnd()) return false;
            return GameLib.GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_KEY);
        }
        
        /// <summary>
        /// The background and dialogs are set up before the draw coroutine starts. That coroutine
        /// runs on GameMgr's system MonoBehaviour rather than on this component.
        /// </summary>
        public override void StartScene_Step2()
        {
            // 背景表示開始
            SetupBG();

            // パラメータ初期化
            ParamInit();

            // 実行
            GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(ExeScoutStart());
        }
        #endregion

        #region シーン破棄

        public override void DestoryScene()
        {
            foreach (var se in _load_se)
            {
                AudioManager.UnloadSe(se);
            }

            // キャラ破棄
            GameLib.GameMgr.GetInstance().ReleaseChara();

            // セリフ破棄
            NaviChara.ReleaseAssetSerifData();

            // シーンのリソース破棄
            GameLib.GameAssetMgr.GetInstance().ReleaseAsset(ASSET_KEY);
        }
        #endregion

        #region スカウト開始
        // a_production:もう一回が押されたときは演出込みで、通常は演出抜きで
        private System.Collections.IEnumerator ExeScoutStart(bool a_production = false)
        {
            // Both animation waits share one flag. It is cleared after the one-frame yield so that
            // the start animation's finish callback is what ends the first loop.
            bool anim_finish = false;

            // ノートの位置を繰り返しに合わせて調整
            _anim_callback_note.gameObject.transform.localPosition = new Vector3(4.49f, 1.26f, -0.5f);


            _obj_result.SetActive(false);
            _anim_start.Play("start_seira");
            _obj_start.SetActive(true);
            yield return 0;
            anim_finish = false;

            _anim_callback_start.SetCallbackAnimationFinish(() => { anim_finish = true; });

            while (!anim_finish) { yield return 0; }


            if (a_production)
            {
                _anim_result.Play("seira_result_out");
                _anim_callback_result.SetCallbackAnimationFinish(() => { anim_finish = true; });
                while (!anim_finish) { yield return 0; }
            }

            _anim_result.Play("seira_result");

           
           
            // Waiting on the nested coroutine keeps this enumerator alive until the request and
            // result display have finished.
            yield return GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(ExeScout());
        }

        private System.Collections.IEnumerator ExeScout()
        {
            // If a loading panel is already showing, this coroutine neither starts nor stops the
            // indicator, so it only ends what it began.
            bool set_indicator = (GameLib.GameMgr.GetInstance().IsLoadingPanel() == false);
            
            if (set_indicator)
            {
                // ローディング開始
                GameLib.GameMgr.GetInstance().StartIndicatorPanel();
            }

            
            // The play data is read and cleared in one step, so each ScoutPlayData set beforehand
            // drives one request. Only its _scout_id is sent, as set_id.
            var playData = GameLib.GameMgr.GetInstance().ScoutPlayData;
            GameLib.GameMgr.GetInstance().ScoutPlayData = null;
            
            Dictionary<string, object> query1 = new Dictionary<string, object>();
            query1["set_id"] = playData._scout_id;

             _http_loader.Startup();
            _http_loader.AddRequest("exe", Common.GetWebServerURL(EXE_SCOUT_URL), query1, HttpRequest2.SIMPLE_MODE.NONE, true);
            _http_loader.StartRequest();

            while (!_http_loader.IsCmpAll()) { yield return 0; }
            yield return 0; // 最低一ループ回す

            var ret_data = _http_loader.GetResponceData("exe");
            // Example: a response without "error" leaves _error at -1. That takes the error branch
            // below, with the response's error_message or an empty string.
            this._error = ret_data.ContainsKey("error") ? int.Parse(ret_data["error"].ToString()) : RESULT_NONE;

            
            if (this._error == 0) // 成功
            {
                // スカウト用データにして結果に適用
                GameLib.ScoutResultData scout_result_data = new GameLib.ScoutResultData();
                scout_result_data.InitMetaData(ret_data["scout_result_data"]);
                GameLib.GameMgr.GetInstance().ScoutResultData = scout_result_data;

                // キャラデータ
                IDictionary chara_data = (IDictionary)ret_data["chara_data"];
                // Character data is replaced before the result is shown. The count written just
                // below is what ExeResult compares with _single_limit_count.
                GameLib.GameMgr.GetInstance().SetCharaData(chara_data, true);

                // 回数
                SceneManager.GetInstance()._shiratori_scout_data._single_count = int.Parse(ret_data["count"].ToString());

                // 結果文
                _result = int.Parse(ret_data["result"].ToString());
                string serif = ret_data["serif"].ToString();
                
                // 取得キャラリスト
                var get_chara_list = Common.SplitText(ret_data["get_chara_list"].ToString(),"|");
                
                // ExeResult reads ScoutResultData back from GameMgr, so it can only run after the
                // response has been stored above.
                yield return GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(ExeResult(serif,get_chara_list));

				// ハッピー度表示	
				GameObject obj_heart = Common.GetFindGameObj_formPath(_anim_callback_note.gameObject, "heart");	
				// Refreshes the heart counter under the note object once the result is shown; a
				// missing object or component is skipped.
				if(obj_heart != null)	
				{	
					NumberDisp num_heart = obj_heart.GetComponent<NumberDisp>();	
					if(num_heart != null)	
					{	
						num_heart.updateDisp();	
					}	
				}	


                _anim_start.Play("start_seira_out");
            }
            else
            {
                // エラー
                String error_message = ret_data.ContainsKey("error_message") ? ret_data["error_message"].ToString() : string.Empty;
                OpenError(error_message);
            }

            if (set_indicator)
            {
                // ローディング停止
                GameLib.GameMgr.GetInstance().EndIndicatorPanel();
            }
            _loaded = true; 
        }
        

        #region ガシャリトライ
        /// <summary>
        /// Builds the play data that ExeScout will consume and clears _loaded. It then restarts the
        /// draw with the exit animation and closes the confirm dialog.
        /// </summary>
        public void ExeScoutRetry(int scout_id, int tryNum, int scoutNum, int needItemId, int needNum, bool isFree, bool isHina, int extraType)
        {
            // 通常ガシャ
            GameLib.ScoutPlayData scout_data = new GameLib.ScoutPlayData();
            scout_data._isFree = isFree;
            scout_data._tryNum = tryNum;
            scout_data._scoutNum = scoutNum;
            scout_data._scout_id = scout_id;
            scout_data._useItemId = needItemId;

            var game_mgr = GameLib.GameMgr.GetInstance();
            game_mgr.ScoutPlayData = scout_data;

            _loaded = false;
            GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(ExeScoutStart(true));
            _confirm_gacha.Off();


        }
        #endregion

        #region 実行結果の表示
        private System.Collections.IEnumerator ExeResult(String a_serif, List<String> a_get_chara_list)
        {
            var result_data = GameLib.GameMgr.GetInstance().ScoutResultData;
            // Only the first entry of the get list is displayed, so the list must not be empty.
            int chara_id = result_data._getList[0].CharaId;
            int pose = result_data._getList[0].Pose;
            int costume = result_data._getList[0].Costume;

            // The profile request is not waited on here; the loop below polls GetCharaProfData
            // until it returns non-null.
            GameLib.GameMgr.GetInstance().ReadCharaProfDataRequest(chara_id);
            var chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(chara_id);
            var master_data = GameLib.GameMgr.GetInstance().GetCharaMasterData(chara_id);
            var appearance_data = GameLib.GameMgr.GetInstance().GetAppearanceData(chara_id, pose, costume);

            while (GameLib.GameMgr.GetInstance().GetCharaProfData(chara_id) == null) { yield return 0; }
            var prof_data = GameLib.GameMgr.GetInstance().GetCharaProfData(chara_id);

            GameLib.GameMgr.GetInstance().StartLoad_Chara(ScoutShiratoriManager.ASSET_KEY, chara_id, pose, costume);
            while (GameLib.GameMgr.GetInstance().IsLoading_Chara()) { yield return 0;}

            // Each entry parses to an integer that StdChara.CharaFormat turns into chara_id, pose
            // and costume. The icons load under ASSET_KEY, and the next loop waits for the whole
            // group.
            foreach(string chara_str in a_get_chara_list )
            {
                Dictionary<string, int> chara = StdChara.CharaFormat(Int32.Parse(chara_str));                
                GameLib.GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon(this,chara["chara_id"],chara["pose"],chara["costume"], ASSET_KEY);
            }

            while(!GameLib.GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_KEY)) { yield return 0; }

            _navi_chara.SetChara(chara_id, pose, costume, StdChara.FACE.BASIC);
            _navi_chara.SetComment(master_data._name, a_serif, true, chara_id, StdChara.FACE.JOY, false);
            _navi_chara.StopEffectAll(true);

            _text_name.SetText(master_data._name);
            _text_cv.SetText(prof_data._voice_actor);

            _text_appearance_name.SetText(appearance_data._name);

            // Each of these four indices selects both the appearance value and the text unit.
            // Example: a value of 3 shows "+3", while 0 or less hides the text's parent row.
            var param_list = new int[] { Param.SHOOT, Param.DRIBBLE, Param.PASS, Param.TECHNIC };
            foreach(int param in param_list)
            {
                if (appearance_data._param[param] > 0)
                {
                    _text_appearance_param[param].gameObject.transform.parent.gameObject.SetActive(true);
                    _text_appearance_param[param].SetText("+" + appearance_data._param[param]);
                }else
                {
                    _text_appearance_param[param].gameObject.transform.parent.gameObject.SetActive(false);
                }
            }

            var appearance_skill_data = GameLib.GameMgr.GetInstance().GetSkillData(appearance_data._skill_id);
            _skill_rarity_emblem.SetType(appearance_skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL);
            _text_skill_name.SetText(appearance_skill_data._skill_name);
            // Skills that are not active get an empty cost text.
            if(appearance_skill_data.IsActive)
            {
                _text_skill_cost.SetText(appearance_skill_data.ActiveData.GetCostStr());
            }else
            {
                _text_skill_cost.SetText(string.Empty);
            }

            // 実行結果にあわせて見た目を変えるパーツ
            yield return 0; // 一フレーム置かないと値が更新されない

            // 実行結果
            if (result_data._getList[0].PrevCharaData == null || result_data._getList[0].PrevCharaData._rank_exp == chara_data._rank_exp)
            {
                // With no previous data or an unchanged rank exp, the final rarity shows at once
                // and any note callback left from an earlier draw is cleared.
                _rarity_emblem.SetRarity(chara_data);
                _anim_callback_note.SetCallbackAnimationFinish(null);
            }else
            {
                // Otherwise the emblem starts at the previous rarity and switches to the new one
                // when the note animation ends. The rarity-up effect is added only when the server
                // result was RESULT_RARITY_UP.
                _rarity_emblem.SetRarity_fromExp(result_data._getList[0].PrevCharaData._rank_exp);
                _anim_callback_note.SetCallbackAnimationFinish(()=>{
                    _rarity_emblem.SetRarity(chara_data);
                    if(_result == RESULT_RARITY_UP)
                    {
                        _navi_chara.SetEffect(NaviChara.EFFECT.RARITY_UP, true);
                    }
                });
            }


            // Only the first bonus entry is shown. Its type, id and num are encoded to load the
            // object asset under ASSET_KEY before the icon is set.
            if (GameLib.GameMgr.GetInstance().ScoutResultData._omakeAry.Count > 0)
            {
                // おまけ有り
                string object_str = ObjectManager.EncodeObject(GameLib.GameMgr.GetInstance().ScoutResultData._omakeAry[0]["type"], GameLib.GameMgr.GetInstance().ScoutResultData._omakeAry[0]["id"], GameLib.GameMgr.GetInstance().ScoutResultData._omakeAry[0]["num"]);
                ObjectManager.StartLoadAsset(object_str, GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), ScoutShiratoriManager.ASSET_KEY);
                while (!GameLib.GameAssetMgr.GetInstance().IsEndLoadAsset(ScoutShiratoriManager.ASSET_KEY)) { yield return 0; }
                _omake.gameObject.SetActive(true);
                _omake.SetIcon(GameLib.GameMgr.GetInstance().ScoutResultData._omakeAry[0]["type"], GameLib.GameMgr.GetInstance().ScoutResultData._omakeAry[0]["id"], GameLib.GameMgr.GetInstance().ScoutResultData._omakeAry[0]["num"]);
            }else
            {
                // おまけ無し
                _omake.gameObject.SetActive(false);
            }
            

            // もう一回ボタン
            var gacha_data = SceneManager.GetInstance()._shiratori_scout_data;
            // Example: a limit of 5 with _single_count 3 shows retry with 2 left. At 5 of 5 the
            // button is hidden and the left count is not updated.
            var left_count = gacha_data._single_limit_count - gacha_data._single_count;
            if (left_count > 0)
            {
                // 回数OK
                _button_retry.gameObject.SetActive(true);

                // 残り回数表示
                _num_left_count.SetNum(left_count);
            }else
            {
                // 回数超えてる
                _button_retry.gameObject.SetActive(false);
            }
        }
        #endregion

        #region エラー表示
        /// <summary>
        /// The message is set with SetText2 on the text unit at Dialog/text_error_message. If the
        /// object or component is missing, the dialog still opens without a message.
        /// </summary>
        private void OpenError(String a_error_message)
        {
            _confirm_error.On();
        
            // メッセージ
            var obj = Common.GetFindGameObj_formPath(_confirm_error.gameObject,"Dialog/text_error_message");
            if (obj != null)
            {
                var unit = obj.GetComponent<TextUnit>();
                if (unit != null)
                {
                    unit.SetText2(a_error_message);
                }
            }
        }
        #endregion
        #endregion
    }
}
