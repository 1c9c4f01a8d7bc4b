/*
 * Runs the scout draw scene: it sends the player's pending draw to the server, turns the reply
 * into production data and asset loads, plays a chain of productions, and then moves to the result
 * scene. InitScene starts sceneInitCoroutine, which waits for the HTTP reply and then for uniform
 * textures. IsStartSceneOK holds the scene until that coroutine has finished and the asset manager
 * reports ASSET_LOAD_KEY loaded. StartScene builds the four productions, each with a callback that
 * hands control on: Scout_0's end shows Scout_Atari_1, whose end shows Scout_1 and the Rupin
 * button; Scout_1's end shows Scout_2, and Scout_2's end shows the Next button.
 * ScoutProductionSaveData is the state these stages share; it is cleared on leaving and disposed
 * in DestoryScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;
using Library_SpriteStudio;

namespace Scout {
    public class ScoutProduction_1 : CommonManager {

        private const int CUTIN_ID_LOW = 3;

        //--------------------------------------------------------------------------------
        // スカウトリクエスト先のURLを定義
        //--------------------------------------------------------------------------------
        public const string EXE_SCOUT_URL = "web/scout/exe_scout.php";

        /// <summary>
        /// Unityオブジェクトを入れておくコレクション配列名.
        /// </summary>
        private const string ASSET_LOAD_KEY = "ScoutProduction";

        /// <summary>
        /// Optional in the inspector: StartScene only wires it when it is assigned.
        /// </summary>
        [SerializeField]
        private ButtonAction   _buttonSkip = null;
        /// <summary>
        /// Hidden until testStep1 shows it; it stays hidden after its own press.
        /// </summary>
        [SerializeField]
        private ButtonAction   _buttonRupin = null;
        /// <summary>
        /// Shown by EndScout_2, whose FinishScout result decides what a press does.
        /// </summary>
        [SerializeField]
        private ButtonAction   _buttonNext = null;

        /// <summary>
        /// Set by sceneInitCoroutine after uniforms load, or earlier by onGetPHPResonse when the
        /// server asks to skip the production; IsStartSceneOK waits on it.
        /// </summary>
        private bool        _isLoadEnd = false;

        /// <summary>
        /// Set only when the reply contains skip_production; StartScene then goes straight to the
        /// result scene without building any production.
        /// </summary>
        private bool        _is_skip = false;

        private Scout_0     _scout_0;
        private Scout_1     _scout_1;
        private Scout_2     _scout_2;
        private Scout_Atari_1   _scout_atari_1;

        /// <summary>
        /// Instantiated in StartScene; stage methods replace its action with an empty lambda so
        /// that taps during a stage do nothing.
        /// </summary>
        private GameObject      _touch_button;

        private List<StdChara.CharaDataEx>  _chara_data_list = new List<StdChara.CharaDataEx>();  // レスポンスで帰ってきたキャラデータを保管
        private LeagueGame2.CharaUniform3Mgr _chara_uniform_mgr = new LeagueGame2.CharaUniform3Mgr();

        /// <summary>
        /// Read by IsEndSceneOK; EndSceneCoroutine raises it one frame after StartEndScene.
        /// </summary>
        private bool        _end_scene_flg = false;

        //----------------------------------------
        // スカウトリクエスト
        //----------------------------------------
        private void ExeScout()
        {
            // Started by its name as a string, so renaming sceneInitCoroutine breaks this without
            // a compile error.
            StartCoroutine("sceneInitCoroutine");
        }
        
        private System.Collections.IEnumerator sceneInitCoroutine()
        {
            HttpLoader _http_loader = new HttpLoader();
            GameMgr game_mgr = GameMgr.GetInstance();
            // The pending draw is read and then removed from GameMgr at once, so GameMgr no longer
            // holds it after this point.
            ScoutPlayData playData = game_mgr.ScoutPlayData;
            game_mgr.ScoutPlayData = null;
            
            var query1 = new Dictionary<string, object>();
            query1["scout_id"]      = playData._scout_id;
            query1["try_num"]       = playData._tryNum;
            // is_free is sent as 1 or 0 rather than as a bool.
            query1["is_free"]       = playData._isFree ? 1 : 0;
            query1["use_item_id"]   = playData._useItemId;
            
            _http_loader.Startup();
            _http_loader.AddRequest( "php1", Common.GetWebServerURL(EXE_SCOUT_URL), query1, HttpRequest2.SIMPLE_MODE.NONE, true);
            _http_loader.StartRequest();
            // Polls once per frame until every queued request, here only php1, has completed.
            while( ! _http_loader.IsCmpAll())
            {
                yield return 0;
            }

            var ret_data = _http_loader.GetResponceData("php1");
            // onGetPHPResonse registers this draw's characters in ScoutProductionSaveData; only
            // after that are texture requests from the same instance queued into the uniform
            // manager.
            onGetPHPResonse(ret_data);

            ScoutProductionSaveData spsd = ScoutProductionSaveData.GetInstance();
            spsd.SetRequestLoadTexture(_chara_uniform_mgr);

            _chara_uniform_mgr.StartLoadReqCharaUniformCoroutine( this);
            while( ! _chara_uniform_mgr.IsLoadEndCharaUniform())
            {
                yield return null;
            }

            // Also reached in the skip case, where onGetPHPResonse has already raised this flag.
            _isLoadEnd = true;
        }

        // レスポンスされたときによばれる
        private void onGetPHPResonse( Dictionary<string, object> ret_data)
        {
            GameAssetMgr gam   = GameAssetMgr.GetInstance();
            GameMgr      gmgr  = GameMgr.GetInstance();
            
            ScoutResultData srd = new ScoutResultData();
            // Every key read through the indexer must be present; a missing key throws
            // KeyNotFoundException.
            var scout_result_data = ret_data["scout_result_data"];
            srd.InitMetaData( scout_result_data);
            gmgr.ScoutResultData = srd;

            // キャラ情報 
            IDictionary chara_list_data;
            // chara_data is read twice: as an IDictionary for GameMgr and the talent lookup below,
            // and as Dictionary<string, object> for the list.
            chara_list_data = (IDictionary)ret_data["chara_data"];
			gmgr.SetCharaData(chara_list_data, true);

            var chara_data = ret_data["chara_data"] as Dictionary<string, object>;
            foreach(string key in chara_data.Keys)
            {
                // Null entries are skipped here but still count toward chara_list_data.Count,
                // which is used below.
                if( chara_data[key] == null)
                {
                    continue;
                }
                
                var xc_one_data = chara_data[key] as Dictionary<string, object>;
                StdChara.CharaDataEx chara_data_ex = new StdChara.CharaDataEx( xc_one_data, true);
                _chara_data_list.Add( chara_data_ex);
            }

            // The characters are already stored above, so a skipped production still leaves them
            // in GameMgr and the result data.
            if( ret_data.ContainsKey("skip_production")){
                _is_skip = true;
                _isLoadEnd = true;
                return;
            }

            // ここで10連の計測開始

            int chara_data_ct = chara_list_data.Count;
            // A single returned character is tracked as one event; any other count, zero included,
            // is tracked as the ten-draw event.
            if( chara_data_ct == 1){
                AdvertiseTapjoy.GetInstance().TrackEvent( "vev", "scout_1", 1);
            }
            else{
                AdvertiseTapjoy.GetInstance().TrackEvent( "vev", "scout_10", 1);
            }

            //------------------------------
            // 優先度込みのスカウトキャラクター情報
            //------------------------------
            IDictionary pri_chara_data;
            pri_chara_data = (IDictionary)ret_data["draw_chara_data"];

            int pri_chara_data_ct = pri_chara_data.Count;
            var cr_chara_idx_list = new List<int>();
            var old_chara_idx_list = new List<int>();
            for (int i = 0; i < pri_chara_data.Count; ++i) {
                old_chara_idx_list.Add( i);
            }
            System.Random rnd = new System.Random();
            int old_ct = pri_chara_data_ct;
            // Draws without replacement to build a random display order. Each pass takes one
            // remaining index and removes it. For n = 3 with picks 1, 0, 0, the list goes [0,1,2]
            // → [0,2] → [2] and the order becomes [1,0,2].
            for (int i = 0; i < pri_chara_data.Count; ++i) {
                // The upper bound of Next is exclusive, so cr_idx always falls inside the
                // shrinking list.
                int cr_idx = rnd.Next( 0, old_ct );
                int old_idx = old_chara_idx_list[ cr_idx ];
                old_chara_idx_list.RemoveAt( cr_idx );
                old_ct--;
                cr_chara_idx_list.Add( old_idx );
            }

            for (int pcd_i = 0; pcd_i < pri_chara_data.Count; ++pcd_i) {
                    
                int pri_chara_data_idx = cr_chara_idx_list[ pcd_i ];
                // draw_chara_data must be keyed by the decimal strings "0" to "n-1"; the shuffled
                // index picks which entry fills this slot.
                var pd = (Dictionary<string, object>)pri_chara_data[ pri_chara_data_idx.ToString() ];
                
                int chara_id    = int.Parse( pd["chara_id"].ToString());
                int atari_flg   = int.Parse( pd["atari_flg"].ToString());
                bool get_flg    = false;
                // Only the presence of the key counts; its value is never read.
                if( pd.ContainsKey("is_get") == true){
                    get_flg = true;
                }

                const int TENSAI_ASHIKU = 11;
                bool kami = false;
                // Searches chara_data under keys "0" to "count-1". The first entry with the same
                // chara_id decides kami, which is true only when its type is 11. A character with
                // no match keeps false.
                for(int talet_i=0; talet_i<chara_data_ct; ++talet_i){
                	IDictionary talet = (IDictionary) chara_list_data[talet_i.ToString()];
                	// A null entry passes the cast above and is skipped here.
                	if( ! (talet is IDictionary) ){
                		continue;
                	}
                	int talentChara_id = int.Parse( talet["chara_id"].ToString() );
                	if( chara_id == talentChara_id ){
                                                       int talent_type  = int.Parse( talet["type"].ToString() );
                    	kami = ( talent_type == TENSAI_ASHIKU );
                    	break;
                    }
                }
                int pose = 0;
                // pose and costume default to 0 when the entry lacks them.
                if( pd.ContainsKey("pose") == true){
                    pose = int.Parse( pd["pose"].ToString() );
                }
                int costume = 0;
                if( pd.ContainsKey("costume") == true){
                    costume = int.Parse( pd["costume"].ToString() );
                }
                // Entries are added in shuffled order, so the save data's production order is the
                // random order built above.
                Singleton<ScoutProductionSaveData>.GetInstance().AddProductionCharaData( chara_id, get_flg, atari_flg, kami, pose, costume);

                // 演出関係のプレハブをロードする
                gam.StartLoadAsset_CharaLeague( this, chara_id, ASSET_LOAD_KEY);
            }

            // SEの読み込み
            AudioManager.LoadSe( "se_0081");
            // se_0081 to se_0092 are loaded here; gotoNextScene stops and unloads se_0081 through
            // se_0091.
            AudioManager.LoadSe( "se_0082");
            AudioManager.LoadSe( "se_0083");
            AudioManager.LoadSe( "se_0084");
            AudioManager.LoadSe( "se_0085");
            AudioManager.LoadSe( "se_0086");
            AudioManager.LoadSe( "se_0087");
            AudioManager.LoadSe( "se_0088");
            AudioManager.LoadSe( "se_0089");
            AudioManager.LoadSe( "se_0090");
            AudioManager.LoadSe( "se_0091");
            AudioManager.LoadSe( "se_0092");

            // 抽選演出 複数ガチャ用のロード.
            Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_ScoutSSP (this, "_scout", ASSET_LOAD_KEY);

            // GUIプレハブをロードする
            Scout_1.LoadSSP( this, ASSET_LOAD_KEY);
            Scout_2.LoadSSP( this, ASSET_LOAD_KEY);
            Scout_Atari_1.LoadSSP( this, ASSET_LOAD_KEY);

            Scout_0.LoadSSP( this, ASSET_LOAD_KEY);

            // キャラクターアイコンをロードする
            GameMgr.GetInstance().StartLoad_CharaIcon();
        }

        /// <summary>
        /// この中で一番つよーいキャラはな～～んだ！！
        ///				押したらガチャりと引く
        /// </summary>
        /// <param name="ObjectControl"></param>
        /// <returns></returns>
        bool RestartScout_1(GameObject ObjectControl = null)
        {
            // Hides the hit production, shows Scout_1 again and disarms the touch button through
            // EndScout_1.
            _scout_atari_1.ActiveFalse();
            _scout_1.SetActive(true, true);
            EndScout_1();
            return true;
        }

        /// <summary>
        /// この中で一番つよーいキャラはな～～んだ！！
        ///				そう、一番大きいやつ！
        /// </summary>
        /// <param name="ObjectControl"></param>
        /// <returns></returns>
        bool EndScout_0(GameObject ObjectControl=null)
        {
            // Runs when Scout_0's animation ends. Every other stage is hidden, the hit production
            // is shown, and its end is pointed at testStep1, the same callback StartScene gave it.
            _scout_0.SetActive(false);
            _scout_1.SetActive(false, true);
            _scout_2.SetActive(false);
            _scout_atari_1.SetActive(true);
            _scout_atari_1.SetEndFunc(testStep1);
            _touch_button.GetComponent<ButtonAction>().SetActionFunction(()=>{});
            return true;
        }

        /// <summary>
        /// 神演出終了後
        /// この中で一番つよーいキャラはな～～んだ！！
        ///				初回GET演出後、再度GETできるように
        /// </summary>
        /// <param name="ObjectControl"></param>
        /// <returns></returns>
        bool testStep1( GameObject ObjectControl=null )
        {
            // Brings Scout_1 back and shows the Rupin button; that button's press is what calls
            // Scout_1.CallTouch.
            _scout_2.SetActive( false);
            _scout_1.SetActive( true, true);
            _scout_atari_1.ActiveFalse();
            _buttonRupin.gameObject.SetActive( true);
            return true;
        }

        /// <summary>
        /// この中で一番つよーいキャラはな～～んだ！！
        /// </summary>
        /// <param name="ObjectControl"></param>
        /// <returns></returns>
        bool testStep2( GameObject ObjectControl=null )
        {
            // Hidden first so that the button cannot send another touch while Scout_2 plays.
            _buttonRupin.gameObject.SetActive( false);
            _scout_2.SetActive( true);
            _scout_1.SetActive( false, true);
            return true;
        }

        /// <summary>
        /// アンランク・ブロンズ・シルバー演出後
        /// この中で一番つよーいキャラはな～～んだ！！
        /// </summary>
        /// <param name="ObjectControl"></param>
        /// <returns></returns>
        bool EndScout_1(GameObject ObjectControl = null)
        {
            _touch_button.GetComponent<ButtonAction>().SetActionFunction( () => { } );
            return true;
        }

        // アンランク・ブロンズ・シルバー演出終了後
        bool EndFirstScout_PullOut(GameObject ObjectControl = null)
        {
            _touch_button.GetComponent<ButtonAction>().SetActionFunction( () => { });
            NextScout();
            return true;
        }

        /// <summary>
        /// ゴールド・プラチナ入りました演出終了後
        /// 			キャラ画像登場演出
        /// </summary>
        /// <param name="ObjectControl"></param>
        /// <returns></returns>
        bool EndScout_PullOut( GameObject ObjectControl = null )
        {
            _touch_button.GetComponent<ButtonAction>().SetActionFunction( () => { } );
            StartScout_2();
            return true;
        }

        /// <summary>
        /// ゴールド・プラチナ入りました演出
        ///				キャラ画像登場演出
        /// </summary>
        /// <param name="ObjectControl"></param>
        /// <returns></returns>
        bool StartScout_2(GameObject ObjectControl = null)
        {
            _scout_2.SetActive(true);
            _scout_1.SetActive( false, true);
            _scout_atari_1.ActiveFalse();
            _touch_button.GetComponent<ButtonAction>().SetActionFunction( () => { });
            return true;
        }

        /// <summary>
        /// ゴールド・プラチナ入りました演出
        ///				もう一回演出へのボタン表示
        ///				遷移用のボタン表示
        /// </summary>
        /// <param name="ObjectControl"></param>
        /// <returns></returns>
        bool EndScout_2( GameObject ObjectControl = null)
        {
            _buttonNext.gameObject.SetActive( true);
            // When FinishScout returns true, a press leads to the result scene. Otherwise a press
            // advances the save data by one draw and replays Scout_2, which ends here again,
            // looping until FinishScout returns true.
            bool end_scout = ScoutProductionSaveData.GetInstance().FinishScout();
            if ( end_scout == true) {
                // これが初回演出で次遷移であるとき登録
                _buttonNext.GetComponent<ButtonAction>().SetActionFunction( () => {
                    // 二重がけ防止
                    _buttonNext.GetComponent<ButtonAction>().SetActionFunction( () => { } );
                    _buttonNext.gameObject.SetActive( false);
                    gotoNextScene();                    // 強制で結果シーンへ遷移
                });
            }else{
                // これが2回目以降の演出であったときに登録
                _buttonNext.GetComponent<ButtonAction>().SetActionFunction( () =>{
                    _buttonNext.gameObject.SetActive( false);
                    _buttonNext.GetComponent<ButtonAction>().SetActionFunction( () => { } );
                    _scout_2.ActiveFalse();

                    //----ここで一個進めておく
                    ScoutProductionSaveData.GetInstance().NextScout();
                    
                    NextScout();
                });
            }

            return true;
        }

        private void NextScout(){
            // Only restarts Scout_2; the move to the next draw is done by the caller through
            // ScoutProductionSaveData.NextScout.
            StartScout_2();
        }

        private void AtariProduction_1(){
            _scout_1.SetActive( false, true);
            _scout_2.SetActive( false);
            _scout_atari_1.SetActive( true);
            _touch_button.GetComponent<ButtonAction>().SetActionFunction( () => { } );
        }

        /// <param name="ObjectControl"></param>
        /// <returns></returns>
        bool AtariProduction_2(GameObject ObjectControl=null)
        {
            _scout_1.SetActive(false, true);
            _scout_2.SetActive(false);
            _scout_atari_1.ActiveFalse();
            _touch_button.GetComponent<ButtonAction>().SetActionFunction(()=>{});
            return true;
        }


        public override void InitScene ()
        {
            // フェード画面への授業中のシーン名設定抑止
            FadeManager.Instance._is_set_current_scene_name = false;
            
            // Must be started before ExeScout, whose coroutine queues texture requests into this
            // manager.
            _chara_uniform_mgr.Startup();

            ExeScout();
        }

        public override bool IsStartSceneOK ()
        {
            var gam     = GameAssetMgr.GetInstance();
            // Both conditions must hold: the asset manager's loads under ASSET_LOAD_KEY and the
            // coroutine's flag.
            bool gam_is_load_end = gam.IsEndLoadAsset( ASSET_LOAD_KEY);

            if ( gam_is_load_end == true &&
                 _isLoadEnd == true )
            {
                return true;
            }

            return false;
        }

        public override void StartScene ()
        {
            // スカウトをスキップする設定の場合、即結果シーンへ遷移
            if (_is_skip==true) {
                // Uses the same scene and fade values as gotoNextScene but does no cleanup,
                // because no production has been created yet.
                FadeManager.Instance.LoadLevel("scout_result_0505", 0.2f, -0.2f);
                return;  // 強制終了
            }

            // スキップボタンを登録
            if (_buttonSkip) {
                // Can be pressed at any stage; gotoNextScene deletes all four productions, and all
                // of them are created later in this same call.
                _buttonSkip.SetActionFunction(() =>{
                    gotoNextScene();    // 強制で結果シーンへ遷移
                });
            }

            // テクスチャロード 10回目の演出はこれ  2回目以降の演出は残ったテクスチャ使うからね.
            Singleton<ScoutProductionSaveData>.GetInstance().LoadTexture();

            // プレハブロード
            var obj0 = new GameObject();
            // Each production is a new empty GameObject with the component added. Init gets this
            // scene's layer and the callback to run when that production's animation ends.
            _scout_0 = obj0.AddComponent<Scout_0>();
            _scout_0.Init( gameObject.layer, EndScout_0);

            var obj01 = new GameObject();
            _scout_1 = obj01.AddComponent<Scout_1>();
            _scout_1.Init( gameObject.layer, testStep2);
            // Scout_1, Scout_2 and the hit production start hidden; only Scout_0 is left visible.
            _scout_1.SetActive( false, false);

            var obj02 = new GameObject();
            _scout_2 = obj02.AddComponent<Scout_2>();
            _scout_2.Init( gameObject.layer, EndScout_2);
            _scout_2.SetActive( false );

            var obj03 = new GameObject();
            _scout_atari_1 = obj03.AddComponent<Scout_Atari_1>();
            _scout_atari_1.Init( gameObject.layer, testStep1);
            _scout_atari_1.SetActive( false);

            // タッチボタン
            string resource_path = "prefabs/scout/scout_button";
            var prefab  = Resources.Load( resource_path) as GameObject;

            // Resources.Load needs the prefab under a Resources folder at this path; Instantiate
            // then creates the touch button.
            _touch_button = Instantiate( prefab);

            _buttonNext.gameObject.SetActive( false);
            _buttonRupin.gameObject.SetActive( false);
            // A press forwards one touch to Scout_1, then disarms and hides the button until
            // testStep1 shows it again.
            _buttonRupin.SetActionFunction( () =>
            {
                _scout_1.CallTouch();
                _buttonRupin.GetComponent<ButtonAction>().SetActionFunction( () => { } );
                _buttonRupin.gameObject.SetActive( false);
            });

            // BGM再生
            AudioManager.PlayBgm( "bgm_0008", 0f, true);
        }

        /// <summary>
        /// Called from the skip button and from the final press of the Next button. It tears down
        /// the productions and the shared save data, stops and unloads the sounds, then fades to
        /// the result scene.
        /// </summary>
        void gotoNextScene() {
            _scout_0.Delete();
            _scout_1.Delete();
            _scout_2.Delete();
            _scout_atari_1.Delete();

            {
                var spsd = Singleton<ScoutProductionSaveData>.GetInstance();
                // Clear runs before the scene change; DestoryScene later disposes the instance
                // itself.
                spsd.Clear();
            }

            AudioManager.StopSe( "se_0081");
            AudioManager.StopSe( "se_0082");
            AudioManager.StopSe( "se_0083");
            AudioManager.StopSe( "se_0084");
            AudioManager.StopSe( "se_0085");
            AudioManager.StopSe( "se_0086");
            AudioManager.StopSe( "se_0087");
            AudioManager.StopSe( "se_0088");
            AudioManager.StopSe( "se_0089");
            AudioManager.StopSe( "se_0090");
            AudioManager.StopSe( "se_0091");

            AudioManager.UnloadSe( "se_0081");
            AudioManager.UnloadSe( "se_0082");
            AudioManager.UnloadSe( "se_0083");
            AudioManager.UnloadSe( "se_0084");
            AudioManager.UnloadSe( "se_0085");
            AudioManager.UnloadSe( "se_0086");
            AudioManager.UnloadSe( "se_0087");
            AudioManager.UnloadSe( "se_0088");
            AudioManager.UnloadSe( "se_0089");
            AudioManager.UnloadSe( "se_0090");
            AudioManager.UnloadSe( "se_0091");


            FadeManager.Instance.LoadLevel("scout_result_0505", 0.2f, -0.2f);
        }

        public override void Preparation ()
        {
        }

        public override void StartBefore ()
        {
        }

        public override void StartEndScene ()
        {
            StartCoroutine( EndSceneCoroutine());
        }
        
        public override bool IsEndSceneOK ()
        {
            return _end_scene_flg;
        }

        /// <summary>
        /// Delays completion by one frame: the flag drops, the coroutine yields once, and then
        /// IsEndSceneOK returns true.
        /// </summary>
        private System.Collections.IEnumerator EndSceneCoroutine()
        {
            _end_scene_flg = false;
            yield return null;
            _end_scene_flg = true;
        }

        public override void DestoryScene ()
        {
            var gam = GameAssetMgr.GetInstance();
            // Releases everything requested under ASSET_LOAD_KEY, including the per-character
            // assets started in onGetPHPResonse.
            gam.ReleaseAsset( ASSET_LOAD_KEY, false);

            ScoutProductionSaveData.DisposeInstance(); // ここで10連演出で使った情報を破棄
        }
    }
}
