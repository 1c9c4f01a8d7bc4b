/*
 * Shows the day's friend-match history on two tabs, one for attack results and one for defense
 * results, each filling up to three fixed slots. On the first open, the load coroutine fetches
 * both logs and the related user data, caches the users on the root and loads their captain icons.
 * Later opens only reload icons that DestoryWnd released. Every open then waits for the navi
 * dialogue data and selects the attack tab before IsOKStartWnd reports that setup is done. The
 * nested FriendMatchResult decides a win or a loss from score strings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace League2Select
{
    public class SubWnd_FriendMatchResult : SubWnd
    {
        /// <summary>
        /// Holds one match record filled from a server meta object, with a win/loss check built on
        /// its score strings.
        /// </summary>
        public class FriendMatchResult
        {
            private int _user_id = 0;
            private int _target_id = 0;
            private string _match_date = null;
            private string _score = null;
            private string _pk_score = null;
            private string _match_time = null;
            private int _target_lv = 0;
            public void SetData_fromMetaObj( IDictionary<string, object> meta_obj )
            {
                // Common.SetMemberValue_fromMetaObj fills this record's fields from the server
                // data.
                Common.SetMemberValue_fromMetaObj( this, meta_obj );
            }
            
            public int GetUserId()
            {
                return _user_id;
            }
            
            public int GetTargetId()
            {
                return _target_id;
            }
            
            public string GetScore()
            {
                return _score;
            }
            
            public string GetPKScore()
            {
                return _pk_score;
            }
            
            // 0:win, 1:lose
            public int GetResult()
            {
                // The score is split on "-", with the first number compared against the second:
                // "2-1" gives 0 (win) and "1-3" gives 1 (lose).
                List<string> result_str = Common.SplitText( _score, "-" );
                if( int.Parse(result_str[0]) > int.Parse(result_str[1]) ) {
                    return 0;
                }else
                if( int.Parse(result_str[0]) < int.Parse(result_str[1]) ) {
                    return 1;
                }else{
                    
                    // 同点なら PK戦で判定.
                    List<string> pk_result_str = Common.SplitText( _pk_score, "-" );
                    if( int.Parse(pk_result_str[0]) > int.Parse(pk_result_str[1]) ) {
                        return 0;
                    }else{
                        return 1;
                    }
                }
            }
        }
        
        const string ASSET_CTRL_KEY = "SubWnd_FriendMatchResult";
        
        Main_League2Select _root = null;
        
        Exhibition2DataM _exhibition_data_m = null;
        
        bool _is_setup = false;
        
        /// <summary>
        /// Both logs stay null until the first load; the load coroutine fetches only while both are
        /// still null.
        /// </summary>
        List<FriendMatchResultData> _attack_log = null;
        List<FriendMatchResultData> _defense_log = null;
        
        /// <summary>
        /// Kept after loading so the icons can be requested again after DestoryWnd releases them.
        /// </summary>
        List<League2UserInfoData> _user_info_list = new List<League2UserInfoData>();
        /// <summary>
        /// Set by DestoryWnd so the next open reloads the released icons.
        /// </summary>
        bool _icon_released = false;
        
        TabUnit _tab1 = null;
        TabUnit _tab2 = null;
        /// <summary>
        /// The three history slots, filled in order by SetTab.
        /// </summary>
        List<FriendMatchResultOne> _result_list = new List<FriendMatchResultOne>();
        
        //----------------------------
        // [ 初期化処理 - オブジェクト関係 ] //
        //----------------------------
        
        // 初期化（起動時に行う）
        public void Startup( Main_League2Select root )
        {
            _root = root;
            
            // Tab切り替え
            GameObject tab_root1 = Common.GetFindGameObj_formPath( gameObject, "SceneTab2/TabList/Tab1" );
            if( tab_root1 != null )
            {
                _tab1 = tab_root1.GetComponent<TabUnit>();
                GameObject tab1 = Common.GetFindGameObj_formPath( tab_root1, "Off" );
                if( tab1 != null )
                {
                    ButtonAction tab1_action = tab1.GetComponent<ButtonAction>();
                    if( tab1_action != null )
                    {
                        tab1_action.SetDecisionState( ButtonAction.State.NONE );
                        tab1_action.SetActionFunction( ()=>{
                            SetTab( 0 );
                        });
                    }
                }
            }
            
            GameObject tab_root2 = Common.GetFindGameObj_formPath( gameObject, "SceneTab2/TabList/Tab2" );
            if( tab_root2 != null )
            {
                _tab2 = tab_root2.GetComponent<TabUnit>();
                GameObject tab = Common.GetFindGameObj_formPath( tab_root2, "Off" );
                if( tab != null )
                {
                    ButtonAction tab_button = tab.GetComponent<ButtonAction>();
                    if( tab_button != null )
                    {
                        tab_button.SetDecisionState( ButtonAction.State.NONE );
                        tab_button.SetActionFunction( ()=>{
                            SetTab( 1 );
                        });
                    }
                }
            }
            
            // Finds history1 to history3 and makes sure each has a FriendMatchResultOne,
            // initialised with the root and this window.
            for( int i = 0;i < 3; ++i ){
                GameObject res = Common.GetFindGameObj_formPath( gameObject, "SceneTab2/history" + (i+1) );
                FriendMatchResultOne one = Common.Add_OR_GetComponent<FriendMatchResultOne>( res );
                one.Init( _root, this );
                _result_list.Add( one );
            }
        }
        
        public void InitWnd(  Exhibition2DataM exhibitionData  ){
            _exhibition_data_m = exhibitionData;
        }
        
        public override void StartupWnd()
        {
            // Runs on the root because this window may still be inactive, and Unity cannot start a
            // coroutine on an inactive object.
            _root.StartCoroutine( tmp_startup_loading() );
        }
        
        /// <summary>
        /// Data is fetched once, on the first open; later opens reload the icons released on close,
        /// wait for icons and reload the dialogue.
        /// </summary>
        IEnumerator tmp_startup_loading()
        {
            if( _attack_log == null && _defense_log == null )
            {
                _attack_log = new List<FriendMatchResultData>();
                _defense_log = new List<FriendMatchResultData>();
                
                // 送ったIDを送る
                string update_id = Common.JoinTextEx( _root.friendmatch_regist_list, "|" );
                // Clears the queue right after joining it, so the same changes are not sent twice.
                _root.friendmatch_regist_list.Clear();
                    
                HttpLoader http_loader = new HttpLoader();
                http_loader.Startup();
                http_loader.AddRequest( "get_data", Common.GetWebServerURL( "web/league2/get_friendmatch_result_data.php" ),
                    new Dictionary<string, object>(){
                        {"update_id", update_id}, 
                }, HttpRequest2.SIMPLE_MODE.NONE, true );
                http_loader.StartRequest();
                
                // Polls once per frame until the request finishes.
                while( !http_loader.IsCmpAll() )
                {
                    yield return 0;
                }
                
                
                Dictionary<string, object> ret_data = http_loader.GetResponceData( "get_data" );
                
                // 自分の攻撃ログ
                if( ret_data.ContainsKey( "attack_result_data" ) )
                {
                    IDictionary<string,object> work_ary = (ret_data[ "attack_result_data" ] as IDictionary<string,object>);
                    
                    foreach( KeyValuePair<string, object> node in work_ary )
                    {
                        FriendMatchResultData data = new FriendMatchResultData();
                        data.SetData_fromMetaObj( ( node.Value as IDictionary<string, object> ) );
                        _attack_log.Add(data);
                    }
                }
                
                // 自分の防衛ログ
                if( ret_data.ContainsKey( "defense_result_data" ) )
                {
                    IDictionary<string,object> work_ary = (ret_data[ "defense_result_data" ] as IDictionary<string,object>);
                    
                    foreach( KeyValuePair<string, object> node in work_ary )
                    {
                        FriendMatchResultData data = new FriendMatchResultData();
                        data.SetData_fromMetaObj( ( node.Value as IDictionary<string, object> ) );
                        _defense_log.Add(data);
                    }
                }
                
                // ユーザー情報
                if( ret_data.ContainsKey( "user_info_data" ) )
                {
                    IDictionary<string,object> work_ary = (ret_data[ "user_info_data" ] as IDictionary<string,object>);
                    
                    foreach( KeyValuePair<string, object> node in work_ary )
                    {
                        League2UserInfoData user_info_data = new League2UserInfoData();
                        user_info_data.SetData_fromMetaObj( ( node.Value as IDictionary<string, object> ) );

                        // Each user is cached on the root for other windows and kept locally for
                        // icon reloads, and their captain icon starts loading at once.
                        _root.SetUserDataCache( user_info_data );
                        _user_info_list.Add( user_info_data );
                        
                        GameLib.GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon( GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), user_info_data.GetCaptainCharaId(), user_info_data.GetCaptainCharaPose(), user_info_data.GetCaptainCharaCostume(), ASSET_CTRL_KEY );
                    }
                }
            }
            
            // After a DestoryWnd, icons are requested again from the kept user list, because the
            // data itself is not fetched again.
            if( _icon_released )
            {
                _icon_released = false;
                foreach( League2UserInfoData user_info_data in _user_info_list )
                {
                    GameLib.GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon( GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), user_info_data.GetCaptainCharaId(), user_info_data.GetCaptainCharaPose(), user_info_data.GetCaptainCharaCostume(), ASSET_CTRL_KEY );
                }
            }
            
            // Waits for every icon under this window's key, whether it came from the first load or
            // from a reload.
            while(!GameLib.GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY)){
                yield return null;
            }
            
            
            GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
            MonoBehaviour mono_behavi = game_mgr.GetSystemMonobehaviour();
            
            List<int> serif_id_ary = new List<int>();
            serif_id_ary.Add(-1);
            NaviChara.LoadSerifData( mono_behavi, serif_id_ary, 109 );
            
            // Waits until the dialogue data is ready, because StartWnd sets the navi character's
            // lines from it.
            while( NaviChara.IsLoadingSerifData() )
            {
                yield return null;
            }
            
            // The attack tab is selected on every open, whichever tab was showing last time.
            SetTab( 0 );
            
            yield return null;
            
            // IsOKStartWnd returns this flag to signal that StartWnd may be called.
            _is_setup = true;
        }
        
        // 起動コルーチンが終了したかを返す.
        public override bool IsOKStartWnd()
        {
            return _is_setup;
        }
        
        // 初期化完了したら呼ばれる
        public override void StartWnd()
        {
            NaviChara chara = Common.GetFindGameObj_formPath(gameObject, "NaviCharaSerif").GetComponent<NaviChara>();
            chara.SetSerifForList( NaviChara.PLACE_ID.LEAGUE_SELECT_FRIENDMATCH, -1  );
            chara.UpdateComment(-1);
        
            gameObject.SetActive( true );
        }
        
        public override void DestoryWnd()
        {
            base.DestoryWnd();
            
            // Releases the icons and the dialogue data, but keeps both logs and the user list for
            // the next open.
            GameLib.GameAssetMgr.GetInstance().ReleaseAsset( ASSET_CTRL_KEY );
            _icon_released = true;
            NaviChara.ReleaseAssetSerifData();
        }
        
        public override void MoveNextWnd( int param_val = 0, params object[] param_obj_ary )
        {
            // Both forward and back moves lead to the friend window with the same exhibition data;
            // forward uses SetMoveWnd and back uses the quick move.
            SubWnd_FriendMatchFriend wnd = _root.GetSubWndClass<SubWnd_FriendMatchFriend>();
            wnd.InitWnd( _exhibition_data_m );
            _root.SetMoveWnd( wnd );
        }
        
        
        // hack? データを初期化する
        public override void MovePrevWnd( int param_val = 0, params object[] param_obj_ary )
        {
            SubWnd_FriendMatchFriend wnd = _root.GetSubWndClass<SubWnd_FriendMatchFriend>();
            wnd.InitWnd( _exhibition_data_m );
            _root.SetMoveWnd_Quick( wnd );
        }
        
        // このサブウインドウ専用のフッターメニュー
        public override void StartupMenu()
        {
            _root.SetCustomFooterMenu(
            ()=>{
                MovePrevWnd();
            },
            "本日のフレンド対戦履歴です" );
        }
        
        void SetTab( int a_tab )
        {
            // Slot i is shown only if the chosen log has more than i entries. With two attack
            // entries, slots 0 and 1 show them with type 0 and slot 2 is hidden, and entries past
            // the third are never shown. The defense tab passes type 1.
            if( a_tab == 0 ){
                _tab1.TabOn();
                _tab2.TabOff();

                for( int i = 0;i < _result_list.Count; ++i ){
                    if( _attack_log.Count > i ){
                        _result_list[i].gameObject.SetActive(true);
                        _result_list[i].SetData( _attack_log[i], 0 );
                    }else{
                        _result_list[i].gameObject.SetActive(false);
                    }
                }
            }else{
                _tab1.TabOff();
                _tab2.TabOn();

                for( int i = 0;i < _result_list.Count; ++i ){
                    if( _defense_log.Count > i ){
                        _result_list[i].gameObject.SetActive(true);
                        _result_list[i].SetData( _defense_log[i], 1 );
                    }else{
                        _result_list[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
