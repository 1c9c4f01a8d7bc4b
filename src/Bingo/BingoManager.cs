using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;
using Bingo;

namespace Bingo{
    /// <summary>
    /// Overrides the CommonManager scene hooks; IsStartSceneOK stays false until
    /// GetOpenResponseDataCoroutine has finished building the screen.
    /// </summary>
    public class BingoManager : CommonManager
    {
        /// <summary>
        /// Group key for this screen's asset loads; IsEndLoadAsset(ASSET_KEY) waits on the whole
        /// group, so a slide's wait also covers anything still loading under this key from earlier.
        /// </summary>
        private const string ASSET_KEY = "Bingo";

        /// <summary>
        /// Its integer value is multiplied by _slide_range, so RIGHT pushes the current board to
        /// +12 on x and brings the next one in from -12; LEFT does the opposite.
        /// </summary>
        public enum DIR {
            RIGHT = 1,
            LEFT = -1
        };
        public const int PANEL_MAX = 9;

        /// <summary>
        /// Used both for the to-memory load and for SetChara on the navi character, so the two
        /// calls stay in step.
        /// </summary>
        private const int NAVI_CHARA_ID = 9;

        /// <summary>
        /// Set true only as the last step of GetOpenResponseDataCoroutine.
        /// </summary>
        private bool _is_startup_cmp = false;

        /// <summary>
        /// Parsed server response: _bingo_data_list is the flat list indexed by
        /// _now_bingo_data_index, and _bingo_period_data_dic maps a period id to its data,
        /// including the first index of that period's bingos in the flat list.
        /// </summary>
        private OpenResponseData _open_response_data;

        private BingoRewardListDialog _reward_dialog;
        private BingoDetailDialog _detail_dialog;
        private BingoRewardReceiveDialog _reward_receive_dialog;

        private TextUnit _text_period_day;
        private TextUnit _text_period_time;

        private NaviChara _navi_chara;

        /// <summary>
        /// One thumbnail per period, keyed by period id; SlideChange selects the entry for the
        /// current board's period.
        /// </summary>
        private Dictionary<int, BingoThumbnail> _thumbnail_dic = new Dictionary<int, BingoThumbnail>();

        /// <summary>
        /// Keyed by icon path; each value is a dictionary that onEndLoadImg fills with the loaded
        /// texture under "img", so paths shared by several periods are loaded once.
        /// </summary>
        protected Dictionary<string, object> _img_data_list = new Dictionary<string, object>();
        /// <summary>
        /// Same scheme as _img_data_list, for the selected-state icon.
        /// </summary>
        protected Dictionary<string, object> _select_img_data_list = new Dictionary<string, object>();

        private ButtonAction _btn_right;
        private ButtonAction _btn_left;

        private bool _debugStatusEnable = false;

        /// <summary>
        /// Index into _open_response_data._bingo_data_list of the board on screen; the slide
        /// coroutines change it only after the tween has finished.
        /// </summary>
        private int _now_bingo_data_index;

        /// <summary>
        /// The board on screen; after each slide it swaps with _bingo_prefab_next, which stays
        /// hidden between slides.
        /// </summary>
        private BingoOne _bingo_prefab_now;
        private BingoOne _bingo_prefab_next;

        /// <summary>
        /// Loaded at the start of GetOpenResponseDataCoroutine and unloaded again in DestoryScene.
        /// </summary>
        private readonly string [] _load_se = new string [] {
            "se_0107",
            "se_0065",
            "se_0067",
            "se_0115",
        };

        /// <summary>
        /// Title strips, double-buffered like the boards; they move only in SlideChangePeriod,
        /// while SlideChangeBingo rewrites the text of the current one in place.
        /// </summary>
        private GameObject _period_slide_obj_now;
        private GameObject _period_slide_obj_next;

        private GameObject _reward_detail;

        /// <summary>
        /// Set by the skip button in RewardAnimation; while true, the rest of the current phase's
        /// stamp or line coroutines and its one-second pause are skipped. It is cleared again
        /// before the next phase.
        /// </summary>
        private bool _is_skip_anim = false;
        /// <summary>
        /// Shared by every tween in both slide coroutines: 0.6 seconds, sine ease, 12 units of x
        /// travel.
        /// </summary>
        private iTween.EaseType _slide_ease_type = iTween.EaseType.easeInOutSine;
        private float _slide_time = 0.6f;
        private int _slide_range = 12;

        /// <summary>
        /// Set for the length of a slide; a second slide started meanwhile returns at once.
        /// </summary>
        private bool _is_slide = false;

        public override void InitScene()
        {
            // The loader coroutine runs on the system MonoBehaviour, not on this component.
            GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(GetOpenResponseDataCoroutine());
        }

        public override bool IsStartSceneOK()
        {
            if (!GameMgr.GetInstance().IsFinishInitMenu())
            {
                return false;
            }
			return _is_startup_cmp;
        }

        public override void StartScene()
        {
            // Started on this component; the reward sequence begins only after the scene reports
            // ready.
            StartCoroutine(RewardAnimation());
        }

        public override void DestoryScene()
        {
            // Unloads this class's own sound effects and those that _open_response_data loaded
            // from the response.
            foreach( string se in _load_se ) {
                AudioManager.UnloadSe(se);
            }
            _open_response_data.UnloadSe();
        }

        /// <summary>
        /// Loads everything the screen needs, waits on each loader in turn, then wires up the UI;
        /// the UI steps depend on the waits because thumbnails read textures out of the image
        /// dictionaries.
        /// </summary>
        private IEnumerator GetOpenResponseDataCoroutine(){
            GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
            GameMgr game_mgr = GameMgr.GetInstance();

            LoadBGAsset(ASSET_KEY);
            foreach (string se in _load_se) {
                AudioManager.LoadSe(se);
            }

            GameMgr.GetInstance().RequestMenuResponse();

            HttpLoader http_loader = new HttpLoader();
            http_loader.Startup();

            // This key is both the request name and the handle used to read the response back; the
            // query has no parameters.
            string request = "exe_corabo_user";
            Dictionary<string, object> query = new Dictionary<string, object>()
            {
            };
            http_loader.AddRequest(request, Common.GetWebServerURL("web/bingo/get_bingo_data.php"), query );
            http_loader.StartRequest();
            // Polls once per frame until every queued HTTP request has completed.
            while( !http_loader.IsCmpAll() ){
                yield return null;
            }
            Dictionary<string, object> res_data = http_loader.GetResponceData(request);

            // ビンゴの数をリセットする
            UserInfo.GetInstance().BingoNum = 0;

            _open_response_data = new OpenResponseData(res_data);

            _open_response_data.LoadSe();

            // Reward icons are preloaded only for the first bingo here; other bingos get theirs
            // just before a slide to them.
            if( _open_response_data._bingo_period_data_dic.Count > 0 ) {

                _now_bingo_data_index = 0;
                List<ObjectData> obj_data_list = _open_response_data.GetRewardObjDataList(_now_bingo_data_index);
                foreach (ObjectData obj_data in obj_data_list)
                {
                    if (obj_data._type == ObjectManager.OBJECT_TYPE_CHARA)
                    {
                        asset_mgr.StartLoadAsset_CharaIcon(this, obj_data._id, obj_data._chara_pose, obj_data._chara_costume, ASSET_KEY);
                    }
                    else if( obj_data._type == ObjectManager.OBJECT_TYPE_ITEM)
                    {
                        asset_mgr.StartLoadAsset_Item(this, obj_data._id, ASSET_KEY);
                    }
                    else if (obj_data._type == ObjectManager.OBJECT_TYPE_G)
                    {
                        // The G reward type loads the item icon with the fixed id 4 rather than an
                        // id from the data.
                        asset_mgr.StartLoadAsset_Item(this, 4, ASSET_KEY);
                    }
                }
            }

            // 画像の読み込み
            foreach( KeyValuePair<int, BingoPeriodData> period_data in _open_response_data._bingo_period_data_dic ) {
                // 画像読み込み
                if( ! _img_data_list.ContainsKey(period_data.Value._icon_img_path) ) {
                    // The empty dictionary goes to the loader as callback parameter, and
                    // onEndLoadImg later writes the texture into it; the ContainsKey check keeps
                    // Dictionary.Add from throwing when two periods share a path.
                    Dictionary<string, object> temp_img_data = new Dictionary<string, object>();
                    DataLoaderMgr.GetInstance().requestLoad(1, Common.GetDataServerURL(period_data.Value._icon_img_path, "cmn/"), temp_img_data, onEndLoadImg);
                    _img_data_list.Add(period_data.Value._icon_img_path, temp_img_data);
                }
                if( ! _select_img_data_list.ContainsKey(period_data.Value._icon_select_img_path) ) {
                    Dictionary<string, object> temp_select_img_data = new Dictionary<string, object>();
                    DataLoaderMgr.GetInstance().requestLoad(1, Common.GetDataServerURL(period_data.Value._icon_select_img_path, "cmn/"), temp_select_img_data, onEndLoadImg);
                    _select_img_data_list.Add(period_data.Value._icon_select_img_path, temp_select_img_data);
                }
            }
            // ナビキャラ情報を更新
            asset_mgr.StartLoadAsset_Chara_ToMemory(this, NAVI_CHARA_ID, 0, 0 , ASSET_KEY);
            // Dialogue loading starts here and is waited on below through IsLoadingSerifData.
            NaviChara.LoadSerifData(this, new List<int>{-1}, 110, false);


            // Waits on asset bundles, then image downloads, then audio, then navi dialogue, in
            // that order.
            while (!asset_mgr.IsEndLoadAsset(ASSET_KEY)) {
                yield return null;
            }

            while( !DataLoaderMgr.GetInstance().isLoadingEnd() ) {
                yield return null;
            }

            while( !AudioManager.GetInstance().IsLoadingEnd() ){
                yield return null;
            }

            while(NaviChara.IsLoadingSerifData())
            {
                yield return 0;
            }

            // Runs after the waits, so the character and its dialogue list are already in memory.
            _navi_chara = Common.GetFindGameObj_formPath(gameObject, "main/NaviChara").GetComponent<NaviChara>();
            _navi_chara.SetChara(NAVI_CHARA_ID, 0, 0, StdChara.FACE.BASIC);
            _navi_chara.SetSerifForList(NaviChara.PLACE_ID.BINGO, -1);
            _navi_chara.UpdateComment(-1);

            // 表彰報酬リストダイアログ
            _reward_dialog = Common.GetFindGameObj_formPath(gameObject, "dialog_reward_list").GetComponent<BingoRewardListDialog>();
            // Dialogs start hidden; the buttons and RewardAnimation open them later.
            _reward_dialog.gameObject.SetActive(false);

            // ビンゴタイル詳細ダイアログ
            _detail_dialog = Common.GetFindGameObj_formPath(gameObject, "dialog_charenge_detail").GetComponent<BingoDetailDialog>();
            _detail_dialog.gameObject.SetActive(false);

            // ビンゴ報酬獲得ダイアログ
            _reward_receive_dialog = Common.GetFindGameObj_formPath(gameObject, "dialog_reward_confirm").GetComponent<BingoRewardReceiveDialog>();
            _reward_receive_dialog.gameObject.SetActive(false);

            // Collects the reward of every unit on the first bingo for the receive dialog's
            // initial Init; RewardAnimation calls Init again with its own lists before opening it.
            List<RewardData> reward_data_list = new List<RewardData>();
            foreach( BingoUnitData unit_data in _open_response_data._bingo_data_list[_now_bingo_data_index]._unit_data_list ) {
                reward_data_list.Add(unit_data._reward_data_cls);
            }

            _reward_receive_dialog.Init(reward_data_list, BingoRewardReceiveDialog.REWARD_TYPE.PANEL);

            // ビンゴPrefabを生成
            CreateBingoPrefab();

            // 全報酬リストのボタン
            var btn_reward = Common.GetFindGameObj_formPath(gameObject, "main/btn_comfirm_reward").GetComponent<ButtonAction>();
            // The index is read at click time, so the list shown belongs to whichever board is
            // current.
            btn_reward.SetActionFunction( ()=>
            {
                _reward_dialog.Init(_open_response_data._bingo_data_list[_now_bingo_data_index]);
                _reward_dialog.Open();
            });


            // Lays out one thumbnail per period in dictionary order, 1.45 units apart: the third
            // one sits at x = 2.9.
            GameObject thumb_parent = Common.GetFindGameObj_formPath(gameObject, "main/Thumb");
            GameObject period_btn_base = (UnityEngine.GameObject)Resources.Load("Prefabs/Bingo/BingoThumbnail");
            int cnt = 0;
            foreach ( KeyValuePair<int, BingoPeriodData> bingo_period_data in _open_response_data._bingo_period_data_dic ) {
                var period_btn_copy = GameObject.Instantiate(period_btn_base );

                // Builds a whole-texture sprite with a centred pivot from the texture that
                // onEndLoadImg stored under "img".
                Texture2D temp_no_select_tex = (Texture2D)(((IDictionary)_img_data_list[bingo_period_data.Value._icon_img_path])["img"]);
                Sprite no_select_sprite = Sprite.Create( temp_no_select_tex, new Rect(0, 0, temp_no_select_tex.width, temp_no_select_tex.height), new Vector2(0.5f,0.5f));

                Texture2D temp_select_tex = (Texture2D)(((IDictionary)_select_img_data_list[bingo_period_data.Value._icon_select_img_path])["img"]);
                Sprite select_sprite = Sprite.Create( temp_select_tex, new Rect(0, 0, temp_select_tex.width, temp_select_tex.height), new Vector2(0.5f,0.5f));

                var thumbnail = period_btn_copy.GetComponent<BingoThumbnail>();
                // The thumbnail holds its period's first bingo index and passes it to
                // SelectThumbnail when clicked.
                int bingo_index = bingo_period_data.Value._bingo_data_index;
                thumbnail.Init(select_sprite, no_select_sprite, bingo_index, SelectThumbnail);
                _thumbnail_dic.Add(bingo_period_data.Value._period_id, thumbnail);

                period_btn_copy.transform.parent = thumb_parent.transform;
                period_btn_copy.transform.localPosition = new Vector3( 1.45f * cnt, 0f, 0f);
                cnt++;
            }

            // Gives every thumbnail a list of all the others, leaving out itself by comparing
            // period keys.
            foreach (KeyValuePair<int, BingoThumbnail> thumbnail in _thumbnail_dic) {
                List<BingoThumbnail> other_list = new List<BingoThumbnail>();
                foreach (KeyValuePair<int, BingoThumbnail> thumbnail2 in _thumbnail_dic) {
                    if( thumbnail.Key == thumbnail2.Key ){
                        continue;
                    }
                    other_list.Add(thumbnail2.Value);
                }
                thumbnail.Value.SetOtherThumbnail(other_list);
            }
            // Selects the thumbnail of the first bingo's period as the starting state.
            _thumbnail_dic[_open_response_data._bingo_data_list[_now_bingo_data_index]._period_id].Select(true);

            // Steps back through the current period's bingos, wrapping to the end: for a period
            // starting at index 3 with 4 bingos, last_data is 6, so going back from 3 lands on 6;
            // it then slides with DIR.RIGHT.
            _btn_right = Common.GetFindGameObj_formPath(gameObject, "main/Csr/Csr_L/arrow").GetComponent<ButtonAction>();
            _btn_right.SetActionFunction( ()=>
            {
                int now_period = _open_response_data._bingo_data_list[_now_bingo_data_index]._period_id;
                BingoPeriodData temp_data = _open_response_data._bingo_period_data_dic[now_period];
                int last_data = temp_data._bingo_data_index + temp_data._bingo_data_list.Count - 1;    // ビンゴインデックスの最後の値
                int next_index = _now_bingo_data_index - 1;
                if( next_index < temp_data._bingo_data_index ) {
                    next_index = last_data;
                }
                StartCoroutine(SlideChange( next_index, DIR.RIGHT, true));
            });

            // Steps forward through the same range, wrapping to the start: with the same period,
            // going forward from 6 gives 7, which is past last_data, so it lands on 3; it slides
            // with DIR.LEFT.
            _btn_left = Common.GetFindGameObj_formPath(gameObject, "main/Csr/Csr_R/arrow").GetComponent<ButtonAction>();
            _btn_left.SetActionFunction( ()=>
            {
                int now_period = _open_response_data._bingo_data_list[_now_bingo_data_index]._period_id;
                BingoPeriodData temp_data = _open_response_data._bingo_period_data_dic[now_period];
                int last_data = temp_data._bingo_data_index + temp_data._bingo_data_list.Count - 1;    // ビンゴインデックスの最後の値
                int next_index = _now_bingo_data_index + 1;
                if( next_index > last_data ) {
                    next_index = temp_data._bingo_data_index;
                }
                StartCoroutine(SlideChange( next_index, DIR.LEFT, true));
            });
            // Runs after both button references are set, because UpdateArrowActive toggles both.
            UpdateArrowActive();

            _text_period_day = Common.GetFindGameObj_formPath(gameObject, "main/duration/dytext_day").GetComponent<TextUnit>();
            _text_period_time = Common.GetFindGameObj_formPath(gameObject, "main/duration/dytext_time").GetComponent<TextUnit>();
            // DateTime.Parse uses the current culture; minutes are not zero-padded, so an end of
            // 12/31 23:05 gives "12月31日" and "23：5まで".
            System.DateTime end_time = System.DateTime.Parse(_open_response_data._bingo_data_list[_now_bingo_data_index]._parent_period_data._end_date);
            string day_str = string.Empty;
            string time_str = string.Empty;
            day_str = end_time.Month.ToString() + "月";
            day_str = day_str + end_time.Day.ToString() + "日";
            time_str = time_str + end_time.Hour.ToString() + "：";
            time_str = time_str + end_time.Minute.ToString() + "まで";
            _text_period_day.SetText(day_str);
            _text_period_time.SetText(time_str);

            SetupBG();

            GameMgr.GetInstance().InitStartMenu();
            GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);

            // Must stay last, because IsStartSceneOK lets the scene start as soon as it is true.
            _is_startup_cmp = true;
        }

        /// <summary>
        /// Loader callback: on success it stores the texture under "img" in the dictionary passed
        /// as cbParam; on failure it leaves that dictionary without the key.
        /// </summary>
        protected void onEndLoadImg(bool isSuccess , int type, string url,object loadingData,object cbParam )
        {
            if( isSuccess )
            {
                IDictionary param = cbParam as IDictionary;
                Texture tt = loadingData as Texture;
                param["img"] = tt;
            }
        }

        public void SelectThumbnail(int bingo_idex) {
            
            // Direction comes from comparing indices: with board 5 shown, picking 2 slides RIGHT
            // and picking 7 slides LEFT; picking 5 itself is ignored by SlideChange.
            var dir = bingo_idex < _now_bingo_data_index ? DIR.RIGHT : DIR.LEFT;
            StartCoroutine(SlideChange(bingo_idex, dir, true));
        }

        /// <summary>
        /// Makes two boards and two title strips. Both boards are initialised with the current
        /// bingo, the spare board and strip start hidden, and the spare strip gets its title only
        /// when a period slide uses it.
        /// </summary>
        private void CreateBingoPrefab() {
            GameObject bingo_prefab = (UnityEngine.GameObject)Resources.Load("Prefabs/Bingo/BingoOne");
            GameObject period_slide_prefab = (UnityEngine.GameObject)Resources.Load("Prefabs/Bingo/BingoSlideObj");
            var now_prefab_obj = UnityEngine.GameObject.Instantiate(bingo_prefab );
            BingoOne now_logic = now_prefab_obj.GetComponent<BingoOne>();
            now_logic.Init(_open_response_data._bingo_data_list[_now_bingo_data_index], false);
            now_logic.SetOpenDialog(_detail_dialog);
            now_logic.SetSeAry( _open_response_data._load_se_ary);
            _bingo_prefab_now = now_logic;
            _period_slide_obj_now = UnityEngine.GameObject.Instantiate(period_slide_prefab);
            Common.SetFindTextVal2(_period_slide_obj_now, "bingo_title/dytext_bingo_title", _open_response_data._bingo_data_list[_now_bingo_data_index]._parent_period_data._name + _open_response_data._bingo_data_list[_now_bingo_data_index]._bingo_id);

            var next_prefab_obj = UnityEngine.GameObject.Instantiate(bingo_prefab );
            BingoOne next_logic = next_prefab_obj.GetComponent<BingoOne>();
            next_logic.Init(_open_response_data._bingo_data_list[_now_bingo_data_index], false);
            next_logic.SetOpenDialog(_detail_dialog);
            next_logic.SetSeAry( _open_response_data._load_se_ary);
            _bingo_prefab_next = next_logic;
            next_prefab_obj.SetActive(false);

            _period_slide_obj_next = UnityEngine.GameObject.Instantiate(period_slide_prefab);
            _period_slide_obj_next.SetActive(false);
        }

        private IEnumerator RewardAnimation() {

            // With no bingo data it returns before the skip button is shown.
            if( _open_response_data._bingo_data_list.Count == 0 ) {
                yield break;
            }

            var skip_anim_btn = Common.GetFindGameObj_formPath(gameObject, "main/skip_anim_obj").GetComponent<ButtonAction>();
            // The skip button stays visible for the whole sequence, and its action is replaced
            // phase by phase below.
            skip_anim_btn.gameObject.SetActive(true);

            // UI反映待ち
            yield return new WaitForSeconds(0.5f);

            List<RewardData> reward_obj_list = new List<RewardData>();

            // Visits bingos in list order; entries with nothing new in any of the three checks are
            // passed over.
            for( int i = 0 ; i < _open_response_data._bingo_data_list.Count ; i++ ) {

                // NEW版がない場合はスキップ
                if( ! _open_response_data._bingo_data_list[i].IsNew()
                &&  ! _open_response_data._bingo_data_list[i].IsNewClearLine()
                &&  ! _open_response_data._bingo_data_list[i].IsNewClearUnit()) {
                    continue;
                }

                // 2個目以降なら次の盤面にスライド
                if( i != 0 ) {
                    // Entry 0 is the board already shown, so only later entries slide in; false
                    // goes in as is_get_reward_after, where user navigation passes true, and
                    // SlideChange picks the bingo or period slide as needed.
                    yield return StartCoroutine(SlideChange( i, DIR.LEFT, false));
                }

                // Cleared per bingo, so a skip on one bingo does not carry over to the next.
                _is_skip_anim = false;
                var temp_data = _open_response_data._bingo_data_list[i];

                // temp_data is captured per bingo; the first press stamps all units at once and
                // then swaps in an empty action, so a second press does nothing.
                skip_anim_btn.SetActionFunction(()=> {
                    SkipUnit(temp_data._unit_data_list);
                    _is_skip_anim = true;
                    skip_anim_btn.SetActionFunction(()=> {
                    });
                });

                // ①ビンゴマスの演出
                reward_obj_list.Clear();
                // Rewards of new units are collected even after a skip, so the dialog still lists
                // every one of them.
                foreach(BingoUnitData bingo_unit_data in temp_data._unit_data_list){
                    if( ! bingo_unit_data.IsNew() )
                    {
                        continue;
                    }
                    reward_obj_list.Add(bingo_unit_data._reward_data_cls);

                    int target_id = bingo_unit_data._unit_id;
                    if(_is_skip_anim == false)
                    {
                        yield return StartCoroutine(_bingo_prefab_now.RewardAnimationCoroutine_Stamp(target_id));
                    }
                }

                skip_anim_btn.SetActionFunction(()=>{});    // 演出中はスキップできない

                // The dialog opens only if some unit was new, and the loop polls each frame until
                // the player closes it.
                if( reward_obj_list.Count > 0 ) {
                    if(_is_skip_anim == false)
                    {
                        yield return new WaitForSeconds(1f);
                    }

                    _reward_receive_dialog.Init(reward_obj_list, BingoRewardReceiveDialog.REWARD_TYPE.PANEL);
                    _reward_receive_dialog.Open();
                    while(_reward_receive_dialog.IsActive()){
                        yield return null;
                    }
                }


                // Clears the flag so the line phase runs its effects unless skipped again.
                _is_skip_anim = false;

                skip_anim_btn.SetActionFunction(()=> {
                    SkipLine();
                    _is_skip_anim = true;
                    skip_anim_btn.SetActionFunction(()=> {
                    });
                });

                // ②ラインの演出
                foreach(BingoLinePosData bingo_line_pos_data in temp_data._line_pos_data_list) {
                    // The effect uses _line_pos_data_list, with its position id and unit ids; the
                    // rewards below come from the separate _line_data_list, filtered by its own
                    // IsNew.
                    if( ! bingo_line_pos_data.IsNew() )
                    {
                        continue;
                    }

                    int target_id = bingo_line_pos_data._line_pos_id;
                    if(_is_skip_anim == false)
                    {
                        yield return StartCoroutine(_bingo_prefab_now.RewardAnimationCoroutine_Line(target_id, bingo_line_pos_data._unit_id_list));
                    }
                }

                // ②の演出でもらった報酬の表示
                reward_obj_list.Clear();
                // Line rewards are shown in a LINE-type dialog, and the one-second pause is
                // dropped if the line phase was skipped.
                foreach(BingoLineData bingo_line_data in temp_data._line_data_list){
                    if( ! bingo_line_data.IsNew() )
                    {
                        continue;
                    }
                    reward_obj_list.Add(bingo_line_data._reward_data_cls);
                }

                skip_anim_btn.SetActionFunction(()=>{});    // 演出中はスキップできない

                if( reward_obj_list.Count > 0 ) {
                    if(_is_skip_anim == false)
                    {
                        yield return new WaitForSeconds(1f);
                    }

                    _reward_receive_dialog.Init(reward_obj_list, BingoRewardReceiveDialog.REWARD_TYPE.LINE);
                    _reward_receive_dialog.Open();
                    while(_reward_receive_dialog.IsActive()){
                        yield return null;
                    }
                }


                // ③コンプの演出
                if(temp_data.IsNew()) {
                    // Here the button stays armed and leaves _is_skip_anim untouched; the
                    // completion coroutine is awaited either way and the press only calls
                    // SkipAnim_Comp on the board.
                    skip_anim_btn.SetActionFunction(()=> {
                        SkipComp();
                    });
                    yield return StartCoroutine(_bingo_prefab_now.RewardAnimationCoroutine_Comp());

                    reward_obj_list.Clear();
                    reward_obj_list.Add(temp_data._reward_data_cls);

                    _reward_receive_dialog.Init(reward_obj_list, BingoRewardReceiveDialog.REWARD_TYPE.COMP);
                    _reward_receive_dialog.Open();
                    while(_reward_receive_dialog.IsActive()){
                        yield return null;
                    }
                }


            }

            // After the last bingo the button is disarmed and hidden.
            skip_anim_btn.SetActionFunction(()=>{});    // 演出中はスキップできない

            skip_anim_btn.gameObject.SetActive(false);

        }

        /// <summary>
        /// These helpers read _bingo_prefab_now when called, so they act on whichever board is
        /// shown after the latest slide.
        /// </summary>
        private void SkipUnit(List<BingoUnitData> unit_data_list) {
            _bingo_prefab_now.SkipAnim_Stamp(unit_data_list);
        }

        private void SkipLine() {
            _bingo_prefab_now.SkipAnim_Line();
        }

        private void SkipComp() {
            _bingo_prefab_now.SkipAnim_Comp();
        }

        /// <summary>
        /// Shared entry point for all board changes: it blocks input, refreshes the period end text
        /// if the period changes, runs the matching slide, then reselects the thumbnail of the
        /// shown board's period.
        /// </summary>
        private IEnumerator SlideChange(int next_index, DIR slide_dir, bool is_get_reward_after) {
            // 同じタイルは押されたら無視
            if( next_index == _now_bingo_data_index ) {
                yield break;
            }

            // The cover is shown and thumbnail colliders are disabled while the slide runs; the
            // cover is hidden again at the end.
            Common.GetFindGameObj_formPath(gameObject, "main/slide_cover_obj").SetActive(true);

            foreach( KeyValuePair<int, BingoThumbnail> thumbnail in _thumbnail_dic ) {
                thumbnail.Value.GetComponent<Collider2D>().enabled = false;
            }

            // PeriodIDが違う(開催期間内のビンゴが違う)場合は切り替え方法を変更
            if( _bingo_prefab_now.GetPeriodId() != _open_response_data._bingo_data_list[next_index]._period_id ) {

                System.DateTime end_time = System.DateTime.Parse(_open_response_data._bingo_data_list[next_index]._parent_period_data._end_date);
                string day_str = string.Empty;
                string time_str = string.Empty;
                day_str = end_time.Month.ToString() + "月";
                day_str = day_str + end_time.Day.ToString() + "日";
                time_str = time_str + end_time.Hour.ToString() + "：";
                time_str = time_str + end_time.Minute.ToString() + "まで";
                _text_period_day.SetText(day_str);
                _text_period_time.SetText(time_str);
                yield return StartCoroutine(SlideChangePeriod(next_index, slide_dir, is_get_reward_after));
            } else {
                yield return StartCoroutine(SlideChangeBingo(next_index, slide_dir, is_get_reward_after));
            }
            // If the inner coroutine refused the slide (index out of range or a slide running),
            // the board is unchanged and this reselects the current period's thumbnail.
            _thumbnail_dic[_bingo_prefab_now.GetPeriodId()].Select(true);

            Common.GetFindGameObj_formPath(gameObject, "main/slide_cover_obj").SetActive(false);
        }

        /// <summary>
        /// Slides to another bingo in the same period: it preloads the target's reward icons,
        /// positions the spare board on the opposite side, tweens both boards, then swaps them.
        /// </summary>
        private IEnumerator SlideChangeBingo(int next_index, DIR slide_dir, bool is_get_reward_after) {

            // 次のインデックスがビンゴデータのサイズを超えていたらビンゴの開催期間切り替りとみなす。
            if( next_index >= _open_response_data._bingo_data_list.Count ) {
                yield break;
            }

            // A slide already running wins; this call returns without changing the board.
            if( _is_slide ) {
                yield break;
            }
            _is_slide = true;

            GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
            // Assets are loaded before Init on the spare board so its reward icons are in memory
            // when it appears.
            List<ObjectData> obj_data_list = _open_response_data.GetRewardObjDataList(next_index);
            foreach (ObjectData obj_data in obj_data_list)
            {
                if (obj_data._type == ObjectManager.OBJECT_TYPE_CHARA)
                {
                    asset_mgr.StartLoadAsset_CharaIcon(this, obj_data._id, obj_data._chara_pose, obj_data._chara_costume, ASSET_KEY);
                }
                else if( obj_data._type == ObjectManager.OBJECT_TYPE_ITEM)
                {
                    asset_mgr.StartLoadAsset_Item(this, obj_data._id, ASSET_KEY);
                }
                else if( obj_data._type == ObjectManager.OBJECT_TYPE_G)
                {
                    asset_mgr.StartLoadAsset_Item(this, 4, ASSET_KEY);
                }
            }
            // アセットが読み込めるまで待つ。
            while (!asset_mgr.IsEndLoadAsset(ASSET_KEY)) {
                yield return null;
            }

            // With DIR.LEFT, next_range is -12: a board at x = 0 moves to -12 while the spare
            // starts at +12 and moves to 0.
            var next_range = (int)slide_dir * _slide_range;
            var base_pos_x = _bingo_prefab_now.transform.position.x;
            var after_pos_x = _bingo_prefab_now.transform.position.x + next_range;

            var before_period_id = _open_response_data._bingo_data_list[_now_bingo_data_index]._period_id;

            // 次のビンゴ情報を作成しておいて、
            _bingo_prefab_next.Init(_open_response_data._bingo_data_list[next_index], is_get_reward_after);

            // 表示前に位置を調整しておく
            _bingo_prefab_next.gameObject.transform.position = new Vector3( base_pos_x - next_range, _bingo_prefab_next.gameObject.transform.position.y, _bingo_prefab_next.gameObject.transform.position.z);

            _bingo_prefab_next.gameObject.SetActive(true);

            // Each tween removes its own unit on completion, and the loop below waits until the
            // list is empty; the separate blocks give each lambda its own trans_unit.
            var slide_obj_ary = new List<object>();
            {
                TransUnit2D trans_unit = _bingo_prefab_now.GetComponent<TransUnit2D>();
                trans_unit.SetPos(_bingo_prefab_now.transform.position);
                trans_unit.MoveTo(_bingo_prefab_now.gameObject, new Vector2(after_pos_x, _bingo_prefab_now.transform.position.y), _slide_time, _slide_ease_type, iTween.LoopType.none);
                slide_obj_ary.Add(trans_unit);
                trans_unit.SetMoveOnCompleteFunction(()=> {
                    slide_obj_ary.Remove(trans_unit);
                });
            }
            {
                TransUnit2D trans_unit = _bingo_prefab_next.GetComponent<TransUnit2D>();
                trans_unit.SetPos(_bingo_prefab_next.transform.position);
                trans_unit.MoveTo( _bingo_prefab_next.gameObject, new Vector2(base_pos_x, _bingo_prefab_next.transform.position.y), _slide_time, _slide_ease_type, iTween.LoopType.none);
                slide_obj_ary.Add(trans_unit);
                trans_unit.SetMoveOnCompleteFunction(()=> {
                    slide_obj_ary.Remove(trans_unit);
                });
            }

            while( slide_obj_ary.Count > 0 ) {
                yield return null;
            }


            // The shown board becomes the spare and is hidden; the index changes only now, so the
            // skip helpers and buttons reach the new board only after the slide.
            var bingo_prefab_temp = _bingo_prefab_now;
            _bingo_prefab_now = _bingo_prefab_next;
            _bingo_prefab_next = bingo_prefab_temp;

            _now_bingo_data_index = next_index;
            _bingo_prefab_next.gameObject.SetActive(false);
            // Within a period the title strip does not move, so only its text is rewritten.
            Common.SetFindTextVal2(_period_slide_obj_now, "bingo_title/dytext_bingo_title", _open_response_data._bingo_data_list[_now_bingo_data_index]._parent_period_data._name + _open_response_data._bingo_data_list[_now_bingo_data_index]._bingo_id);

            _is_slide = false;
        }

        /// <summary>
        /// Same flow as SlideChangeBingo, but the spare title strip also gets the target's title
        /// and slides in beside the spare board, so four tweens run at once.
        /// </summary>
        private IEnumerator SlideChangePeriod(int next_bingo_index, DIR slide_dir, bool is_get_reward_after) {

            // 次のインデックスがビンゴデータのサイズを超えていたらビンゴの開催期間切り替りとみなす。
            if( next_bingo_index >= _open_response_data._bingo_data_list.Count ) {
                yield break;
            }

            if( _is_slide ) {
                yield break;
            }
            _is_slide = true;

            GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
            List<ObjectData> obj_data_list = _open_response_data.GetRewardObjDataList(next_bingo_index);
            foreach (ObjectData obj_data in obj_data_list)
            {
                if (obj_data._type == ObjectManager.OBJECT_TYPE_CHARA)
                {
                    asset_mgr.StartLoadAsset_CharaIcon(this, obj_data._id, obj_data._chara_pose, obj_data._chara_costume, ASSET_KEY);
                }
                else if( obj_data._type == ObjectManager.OBJECT_TYPE_ITEM)
                {
                    asset_mgr.StartLoadAsset_Item(this, obj_data._id, ASSET_KEY);
                }
                else if( obj_data._type == ObjectManager.OBJECT_TYPE_G)
                {
                    asset_mgr.StartLoadAsset_Item(this, 4, ASSET_KEY);
                }
            }
            // アセットが読み込めるまで待つ。
            while (!asset_mgr.IsEndLoadAsset(ASSET_KEY)) {
                yield return null;
            }

            var next_range = (int)slide_dir * _slide_range;
            var base_pos_x = _bingo_prefab_now.transform.position.x;
            var after_pos_x = _bingo_prefab_now.transform.position.x + next_range;

            var before_period_id = _open_response_data._bingo_data_list[_now_bingo_data_index]._period_id;

            // 次の期間情報を作る
            Common.SetFindTextVal2(_period_slide_obj_next, "bingo_title/dytext_bingo_title", _open_response_data._bingo_data_list[next_bingo_index]._parent_period_data._name + _open_response_data._bingo_data_list[next_bingo_index]._bingo_id);
            // 表示前に位置を調整しておく
            _period_slide_obj_next.gameObject.transform.position = new Vector3( base_pos_x - next_range, _period_slide_obj_next.gameObject.transform.position.y, _period_slide_obj_next.gameObject.transform.position.z);
            // The strip is placed at the incoming side before it is shown, so it does not flash at
            // its old position.
            _period_slide_obj_next.SetActive(true);


            // 次のビンゴ情報を作成しておいて、
            _bingo_prefab_next.Init(_open_response_data._bingo_data_list[next_bingo_index], is_get_reward_after);

            // 表示前に位置を調整しておく
            _bingo_prefab_next.gameObject.transform.position = new Vector3( base_pos_x - next_range, _bingo_prefab_next.gameObject.transform.position.y, _bingo_prefab_next.gameObject.transform.position.z);

            // Shown only after Init and repositioning, for the same reason as the strip.
            _bingo_prefab_next.gameObject.SetActive(true);



            // Waits for all four tweens: both boards and both title strips.
            var slide_obj_ary = new List<object>();
            {
                TransUnit2D trans_unit = _bingo_prefab_now.GetComponent<TransUnit2D>();
                trans_unit.SetPos(_bingo_prefab_now.transform.position);
                trans_unit.MoveTo(_bingo_prefab_now.gameObject, new Vector2(after_pos_x, _bingo_prefab_now.transform.position.y), _slide_time, _slide_ease_type, iTween.LoopType.none);
                slide_obj_ary.Add(trans_unit);
                trans_unit.SetMoveOnCompleteFunction(()=> {
                    slide_obj_ary.Remove(trans_unit);
                });
            }
            {
                TransUnit2D trans_unit = _bingo_prefab_next.GetComponent<TransUnit2D>();
                trans_unit.SetPos(_bingo_prefab_next.transform.position);
                trans_unit.MoveTo( _bingo_prefab_next.gameObject, new Vector2(base_pos_x, _bingo_prefab_next.transform.position.y), _slide_time, _slide_ease_type, iTween.LoopType.none);
                slide_obj_ary.Add(trans_unit);
                trans_unit.SetMoveOnCompleteFunction(()=> {
                    slide_obj_ary.Remove(trans_unit);
                });
            }

            {
                TransUnit2D trans_unit = _period_slide_obj_now.GetComponent<TransUnit2D>();
                trans_unit.SetPos(_period_slide_obj_now.transform.position);
                trans_unit.MoveTo(_period_slide_obj_now, new Vector2(after_pos_x, _period_slide_obj_now.transform.position.y), _slide_time, _slide_ease_type, iTween.LoopType.none);
                slide_obj_ary.Add(trans_unit);
                trans_unit.SetMoveOnCompleteFunction(()=> {
                    slide_obj_ary.Remove(trans_unit);
                });
            }
            {
                TransUnit2D trans_unit = _period_slide_obj_next.GetComponent<TransUnit2D>();
                trans_unit.SetPos(_period_slide_obj_next.transform.position);
                trans_unit.MoveTo( _period_slide_obj_next, new Vector2(base_pos_x, _period_slide_obj_next.transform.position.y), _slide_time, _slide_ease_type, iTween.LoopType.none);
                slide_obj_ary.Add(trans_unit);
                trans_unit.SetMoveOnCompleteFunction(()=> {
                    slide_obj_ary.Remove(trans_unit);
                });
            }


            while( slide_obj_ary.Count > 0 ) {
                yield return null;
            }

            // Both pairs swap, and the outgoing board and strip are hidden until the next slide
            // uses them.
            var bingo_prefab_temp = _bingo_prefab_now;
            _bingo_prefab_now = _bingo_prefab_next;
            _bingo_prefab_next = bingo_prefab_temp;
            _bingo_prefab_next.gameObject.SetActive(false);
            var period_slide_obj_temp = _period_slide_obj_now;
            _period_slide_obj_now = _period_slide_obj_next;
            _period_slide_obj_next = period_slide_obj_temp;
            _period_slide_obj_next.gameObject.SetActive(false);

            _now_bingo_data_index = next_bingo_index;


            // The period changed, so arrow visibility is worked out again from the new index.
            UpdateArrowActive();

            _is_slide = false;
        }

        /// <summary>
        /// Shows both arrows only when the next list entry exists and shares the current period,
        /// and hides both otherwise. With indices 0–2 in period A and 3 in period B, the arrows
        /// show at 0 and 1, hide at 2 because entry 3 is in B, and hide at 3 because there is no
        /// entry 4.
        /// </summary>
        private void UpdateArrowActive() {
            var isNextPeriod = true;

            // 次のビンゴデータが存在するか
            var nowPeriod = _open_response_data._bingo_data_list[_now_bingo_data_index]._period_id;
            var nextPeriod = 0;
            // Handles the last list entry, which has no successor to compare.
            if (_now_bingo_data_index + 1 < _open_response_data._bingo_data_list.Count)
            {
                nextPeriod = _open_response_data._bingo_data_list[_now_bingo_data_index + 1]._period_id;
                isNextPeriod = nowPeriod == nextPeriod;
            }
            else
            {
                isNextPeriod = false;
            }

            if (isNextPeriod)
            {
                _btn_right.gameObject.SetActive(true);
                _btn_left.gameObject.SetActive(true);
            }
            else
            {
                _btn_right.gameObject.SetActive(false);
                _btn_left.gameObject.SetActive(false);
            }
        }


    }
}
