/*
 * Manages a friend-match opponent list that the user fills by typing numeric IDs, up to a
 * server-supplied cap, and empties by confirming removals. Startup wires the buttons, the two
 * dialogs and the scroll list once. StartupWnd then runs a coroutine that fetches the registered
 * users on the first open and waits for their captain icons, and StartWnd shows the list once
 * IsOKStartWnd reports that the coroutine has finished. An ID lookup goes through the root's user
 * cache or the server and then OpenConfirm, whose yes button starts CoroutineRegist or
 * CoroutineRemove. Each change is queued on the root's friendmatch_regist_list, which both server
 * requests here join, send and clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace League2Select
{
    public class SubWnd_FriendMatchRegist : SubWnd
    {
        /// <summary>
        /// Groups every captain-icon load made by this window, so IsEndLoadAsset can wait on all of
        /// them at once and DestoryWnd can release them together.
        /// </summary>
        const string ASSET_CTRL_KEY = "SubWnd_FriendMatchRegist";
        
        /// <summary>
        /// Set in Startup; almost every other method dereferences it, so Startup must run before
        /// the window is opened.
        /// </summary>
        Main_League2Select _root = null;
        
        /// <summary>
        /// Set through InitWnd by whichever window moves here; StartWnd reads its _comment, so it
        /// must be non-null by then.
        /// </summary>
        Exhibition2DataM _exhibition_data_m = null;
        
        bool _is_setup = false;
        
        // 一番下のが直近
        List<League2UserInfoData> _target_list = null;
        /// <summary>
        /// Scroll list whose rows mirror _target_list; every add and remove below updates both so
        /// they stay in step.
        /// </summary>
        ScrollControlList _list = null;
        ScrollControlListCamera _list_camera = null;
        /// <summary>
        /// Add/remove confirmation dialog, looked up under the root rather than under this window.
        /// </summary>
        GameObject _obj_confirm = null;
        /// <summary>
        /// Error dialog, used both for the cap message and for messages returned by the server.
        /// </summary>
        GameObject _obj_confirm_max = null;
        
        InputTextField _input = null;
        
        /// <summary>
        /// Holds 16 only until the first load finishes, which replaces it with the server's
        /// regist_max, or with 5 when that key is absent.
        /// </summary>
        int _regist_max = 16;
        
        //----------------------------
        // [ 初期化処理 - オブジェクト関係 ] //
        //----------------------------
        
        // 初期化（起動時に行う）
        public void Startup( Main_League2Select root )
        {
            _root = root;
            
            // フレンド側への画面切り替えボタン
            GameObject come_to_friend_obj = Common.GetFindGameObj_formPath( gameObject, "left/btn_to_friend" );
            ButtonAction come_to_friend = come_to_friend_obj.GetComponent<ButtonAction>();
            if( come_to_friend != null )
            {
                come_to_friend.SetDecisionState( ButtonAction.State.NONE );
                come_to_friend.SetActionFunction( ()=>{
                    // With the default argument of 0, MoveNextWnd goes to the friend window rather
                    // than to team edit.
                    MoveNextWnd();
                });
            }
            
            GameObject input_obj = Common.GetFindGameObj_formPath( gameObject, "right/input_ID/btn_input" );
            ButtonAction input = input_obj.GetComponent<ButtonAction>();
            if( input != null )
            {
                input.SetDecisionState( ButtonAction.State.NONE );
                input.SetActionFunction( ()=>{
                    
                    // Text that is empty, non-numeric or too large for an int fails TryParse, so
                    // the press does nothing; for example, "12a" is ignored while "123" starts the
                    // lookup.
                    int user_id = 0;
                    if(int.TryParse(_input.GetText(), out user_id)){
                        StartCoroutine( CoroutineGetInputUserData(user_id) );
                    }
                });
            }
            
            // The error dialog is made active while its close button is wired and is hidden again
            // afterwards.
            _obj_confirm_max = Common.GetFindGameObj_formPath( _root.gameObject, "Dialog_disable_Add_IDpartner" );
            _obj_confirm_max.SetActive( true );
            GameObject close_obj_max = Common.GetFindGameObj_formPath( _obj_confirm_max, "Dialog/ButtonClose" );
            ButtonAction close_max = close_obj_max.GetComponent<ButtonAction>();
            close_max.SetDecisionState( ButtonAction.State.NONE );
            // Closing undoes OpenErrorConfirm: it hides the dialog and shows this window again.
            close_max.SetActionFunction( ()=>{
                   _obj_confirm_max.SetActive( false );
                   gameObject.SetActive( true );
            });
            _obj_confirm_max.SetActive( false );
            
            
            GameObject inputarea = Common.GetFindGameObj_formPath( gameObject, "right/input_ID/input_ID_area" );
            // Add_OR_GetComponent makes sure the input component exists even if the area object
            // lacks one.
            _input = Common.Add_OR_GetComponent<InputTextField>(inputarea);
            _input.SetText(string.Empty);
            
            _obj_confirm = Common.GetFindGameObj_formPath( _root.gameObject, "Dialog_Add_IDpartner" );
            _obj_confirm.SetActive( true );
            GameObject close_obj = Common.GetFindGameObj_formPath( _obj_confirm, "Dialog/able_Add/btn_no" );
            ButtonAction close = close_obj.GetComponent<ButtonAction>();
            close.SetDecisionState( ButtonAction.State.NONE );
            // The "no" button only closes the dialog; the "yes" button is wired later, in
            // OpenConfirm, for each user shown.
            close.SetActionFunction( ()=>{
                   _obj_confirm.SetActive( false );
                   gameObject.SetActive( true );
            });
            _obj_confirm.SetActive( false );
            
            
            _list = Common.GetFindGameObj_formPath( gameObject, "right/OwnerList/Owner/List/List" ).GetComponent<ScrollControlList>();
            _list_camera = Common.GetFindGameObj_formPath( gameObject, "right/OwnerList/List Camera" ).GetComponent<ScrollControlListCamera>();
            // The list starts empty; rows are added only by the load coroutine and by
            // CoroutineRegist.
            _list.SetNum( 0 );
            _list_camera.SetTarget( _list );
            
            GameObject src_obj = _root.GetSrcExhibitionFriendMatchRegistOne();
            // Makes sure the row template carries a FriendMatchRegistOne, because both callbacks
            // below cast each row's object param to that type.
            Common.Add_OR_GetComponent<FriendMatchRegistOne>( src_obj );
            _list.SetUseBaseObject( true );
            _list.SetReverseOffset( 1 );
            // Creates five copies of the template. The first callback initialises a row with the
            // root and this window; the second binds one League2UserInfoData to a row. Each
            // callback caches the component in the object param if none is stored yet, so
            // whichever runs first sets it.
            _list.CreateBaseObject( src_obj, 5,
            (a_self, a_temp)=>{
                if( a_self.GetObjectParam() == null ){
                    a_self.SetObjectParam( a_self.gameObject.GetComponent<FriendMatchRegistOne>() );
                }
                FriendMatchRegistOne param = (FriendMatchRegistOne)a_self.GetObjectParam();
                param.Init( _root, this );
            },
            (a_self, a_temp)=>{
                
                if( a_self.GetObjectParam() == null ){
                    a_self.SetObjectParam( a_self.gameObject.GetComponent<FriendMatchRegistOne>() );
                }
                FriendMatchRegistOne param = (FriendMatchRegistOne)a_self.GetObjectParam();
                League2UserInfoData temp = (League2UserInfoData)a_temp;
                param.SetData(temp);
                
             
            } );
        }
        
        /// <summary>
        /// Must be called before the root moves to this window, since StartWnd and MoveNextWnd pass
        /// this data on.
        /// </summary>
        public void InitWnd(  Exhibition2DataM exhibitionData  ){
            _exhibition_data_m = exhibitionData;
        }
        
        public override void StartupWnd()
        {
            // Unity cannot start a coroutine on an inactive GameObject, so running it on the root
            // lets loading proceed while this window is still hidden.
            _root.StartCoroutine( tmp_startup_loading() );
        }
        
        IEnumerator tmp_startup_loading()
        {
            
            // Only the first open fetches data; later opens keep the existing list and go straight
            // to waiting for icons.
            if( _target_list == null )
            {
                _target_list = new List<League2UserInfoData>();
                
                // 送ったIDを送る
                string update_id = Common.JoinTextEx( _root.friendmatch_regist_list, "|" );
                // Cleared right after joining so the same queued changes are not sent twice; for
                // example, entries A, B and C go out as "A|B|C".
                _root.friendmatch_regist_list.Clear();
                    
                HttpLoader http_loader = new HttpLoader();
                http_loader.Startup();
                // The request is keyed "get_data", and the response is read back below under the
                // same key.
                http_loader.AddRequest( "get_data", Common.GetWebServerURL( "web/league2/get_friendmatch_regist_data.php" ),
                    new Dictionary<string, object>(){
                        {"update_id", update_id}, 
                }, HttpRequest2.SIMPLE_MODE.NONE, true );
                http_loader.StartRequest();
                
                // Polls once per frame until every queued request has finished.
                while( !http_loader.IsCmpAll() )
                {
                    yield return 0;
                }
                
                
                Dictionary<string, object> ret_data = http_loader.GetResponceData( "get_data" );
                
                // 自分のフレンドリスト
                if( ret_data.ContainsKey( "friendmatch_user_data" ) )
                {
                    // Each value is one user's meta object. Each user is cached on the root, so a
                    // later ID lookup can skip the server, and is appended to both _target_list
                    // and the scroll list.
                    IDictionary<string,object> work_ary = (ret_data[ "friendmatch_user_data" ] as IDictionary<string,object>);
                    
                    foreach( KeyValuePair<string, object> node in work_ary )
                    {
                        League2UserInfoData user_info_data = new League2UserInfoData();
                        user_info_data.SetData_fromMetaObj( ( node.Value as IDictionary<string, object> ) );
                        
                        _root.SetUserDataCache( user_info_data );
                        
                        _target_list.Add( user_info_data );
                        _list.AddNumObject( user_info_data );
                    }
                }
                
                if( ret_data.ContainsKey( "regist_max" ) )
                {
                    // The value is parsed from its string form, so both a number and a numeric
                    // string work.
                    _regist_max = int.Parse(ret_data[ "regist_max" ].ToString());
                }
                    
                else
                {
                    _regist_max = 5;
                }
                
                foreach( League2UserInfoData data in _target_list )
                {
                    // Starts a captain-icon load for every registered user under this window's
                    // key.
                    GameLib.GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon( GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), data.GetCaptainCharaId(), data.GetCaptainCharaPose(), data.GetCaptainCharaCostume(), ASSET_CTRL_KEY );
                }
            }
            
            // Runs on every open, so StartWnd never shows rows whose icons are still loading.
            while(!GameLib.GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY)){
                yield return null;
            }
            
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
            NaviChara chara = Common.GetFindGameObj_formPath(gameObject, "left/hina/NaviChara").GetComponent<NaviChara>();
            chara.SetChara( 6, 0, 0 );
            string base_text = "対戦したいIDを入力して＠最大{0}名までリストに＠追加できるのじゃ！";
            // The cap is filled into the placeholder; with _regist_max at 5 the message names 5. A
            // non-empty comment from the exhibition data replaces the whole text.
            string message = string.Format( base_text, _regist_max );
            if( string.IsNullOrEmpty( _exhibition_data_m._comment ) == false ){
                message = _exhibition_data_m._comment;
            }
            
            chara._msg.SetMessage( message, true );
            chara.SetActive( true );
            
            // Scrolls back to the start and refreshes the visible rows so they show the loaded
            // data.
            _list.SetPosY_fromRate( 0.0f, true, true );
            _list.UpdateBaseObject( true, true );
            
            ScrollControlListBar bar = _list.GetBar();
            if( bar != null )
            {
                bar.SetScale();
            }
            
            // Registers this window on the root as the current friend-match selector.
            _root.friendmatch_select_mode = this;
            gameObject.SetActive( true );
        }
        
        public override void DestoryWnd()
        {
            base.DestoryWnd();
            
            // Releases the icons loaded under this window's key. _target_list is kept, so the next
            // open skips the fetch.
            GameLib.GameAssetMgr.GetInstance().ReleaseAsset( ASSET_CTRL_KEY );
        }
        
        public override void MoveNextWnd( int param_val = 0, params object[] param_obj_ary )
        {
            // 0 goes to the friend window and carries the exhibition data; any other value goes to
            // team edit.
            if( param_val == 0 )
            {
                SubWnd_FriendMatchFriend wnd = _root.GetSubWndClass<SubWnd_FriendMatchFriend>();
                wnd.InitWnd( _exhibition_data_m );
                _root.SetMoveWnd( wnd );
            }else{
                SubWnd_TeamEdit edit_wnd = _root.GetSubWndClass<SubWnd_TeamEdit>();
                edit_wnd.InitWnd( false );
                _root.SetMoveWnd( edit_wnd );
            }
        }
        
        
        // hack? データを初期化する
        public override void MovePrevWnd( int param_val = 0, params object[] param_obj_ary )
        {

            // Goes back to exhibition selection with a fresh InitWnd, using the quick move rather
            // than SetMoveWnd.
            SubWnd_ExhibitionSelect wnd = _root.GetSubWndClass<SubWnd_ExhibitionSelect>();
            wnd.InitWnd();
            _root.SetMoveWnd_Quick( wnd );
        }
        
        // このサブウインドウ専用のフッターメニュー
        public override void StartupMenu()
        {
            // The footer's back action runs MovePrevWnd.
            _root.SetCustomFooterMenu(
            ()=>{
                MovePrevWnd();
            },
            "対戦相手を選択してください" );
        }
        
        // モチベーション表示.
        public override bool IsShowMotivation()
        {
            return true;
        }
        
        public Exhibition2DataM GetExhibitionData()
        {
            return _exhibition_data_m;
        }
        
        public void OpenErrorConfirm(string a_msg = null)
        {
            // With no message, the dialog shows the cap text, including _regist_max; with a
            // message, the ＠ markers become line breaks and the notice line is blanked.
            if(a_msg == null){
                Common.SetFindTextVal2(_obj_confirm_max, "Dialog/Disable_Add/text_confirm_disable_Add", "IDで追加できる枠が上限に\n達しています。");
                Common.SetFindTextVal2(_obj_confirm_max, "Dialog/Disable_Add/text_confirm_disable_applicate_notice", "＊IDでのリストへの追加は最大" + _regist_max + "名までです。");
            }else{
                a_msg = a_msg.Replace("＠","\n");
                Common.SetFindTextVal2(_obj_confirm_max, "Dialog/Disable_Add/text_confirm_disable_Add", a_msg);
                Common.SetFindTextVal2(_obj_confirm_max, "Dialog/Disable_Add/text_confirm_disable_applicate_notice",string.Empty);
            }
            _obj_confirm_max.SetActive( true );
            // This window stays hidden until the dialog's close button shows it again.
            gameObject.SetActive( false );
        }
        
        public void OpenConfirm( int a_type, League2UserInfoData a_user_info_data )
        {
            int owner_user_id = a_user_info_data.GetOwnerUserId();
            string owner_owner_lv = a_user_info_data.GetOwnerLvStr();
            string owner_owner_name = a_user_info_data.GetOwnerName();
            int owner_chara_id = a_user_info_data.GetCaptainCharaId();
            int owner_chara_pose = a_user_info_data.GetCaptainCharaPose();
            int owner_chara_costume = a_user_info_data.GetCaptainCharaCostume();
            
            
            
            // The yes action is replaced on every call, so it always acts on the user passed in
            // this time.
            ButtonAction add_yes = Common.GetFindGameObj_formPath( _obj_confirm, "Dialog/able_Add/btn_yes" ).GetComponent<ButtonAction>();
            add_yes.SetDecisionState(  ButtonAction.State.NONE );
            
            // a_type 0 offers to add the user; any other value offers to remove them.
            if( a_type == 0 )
            {
                add_yes.SetActionFunction(()=>{
                
                       // Started on the system MonoBehaviour because this window is deactivated
                       // below, and deactivating a GameObject stops the coroutines running on it.
                       GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine( CoroutineRegist( a_user_info_data ) );
                    });
                    
                Common.SetFindTextVal2(_obj_confirm, "Dialog/able_Add/text_confirm_add_owner", "リストに加えますか？");
            }
            else
            {
                add_yes.SetActionFunction(()=>{
                
                    GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine( CoroutineRemove( a_user_info_data ) );
                });
                
                Common.SetFindTextVal2(_obj_confirm, "Dialog/able_Add/text_confirm_add_owner", "リストから削除しますか？");
            }
            
            
            Common.SetFindTextVal2(_obj_confirm, "Dialog/able_Add/_dytext_ID", owner_user_id.ToString());
            Common.SetFindTextVal2(_obj_confirm, "Dialog/able_Add/flag_owner_level/_dytext_owner_lv", owner_owner_lv);
            string temp_msg = "#NAME#さんを";
            // The owner name is substituted into the template; for example, a name X yields
            // "Xさんを".
            temp_msg = temp_msg.Replace("#NAME#",owner_owner_name);
            Common.SetFindTextVal2(_obj_confirm, "Dialog/able_Add/_dytext_message", temp_msg);
            
            SpriteRenderer captain = Common.GetFindGameObj_formPath(_obj_confirm, "Dialog/able_Add/Chara_icon/Icon").GetComponent<SpriteRenderer>();
            // Uses the same captain id, pose and costume whose icon was loaded under this window's
            // key.
            captain.sprite = SpriteManager.SetSprite_CharaIcon(owner_chara_id,owner_chara_pose,owner_chara_costume);
            
            _obj_confirm.SetActive( true );
            gameObject.SetActive( false );
        }
        
        /// <summary>
        /// The cap is checked first; with 5 users listed and _regist_max at 5, the error dialog
        /// opens and nothing is fetched.
        /// </summary>
        IEnumerator CoroutineGetInputUserData( int a_target_id )
        {
            if( _target_list.Count >= _regist_max ){
                OpenErrorConfirm();
                yield break;
            }

            // 既に取得済みならキャッシュから取得する
            League2UserInfoData user_info_data = _root.GetUserDataCache( a_target_id );
            if( user_info_data == null ){
                // 送ったIDを送る
                string update_id = Common.JoinTextEx( _root.friendmatch_regist_list, "|" );
                _root.friendmatch_regist_list.Clear();
                
                HttpLoader http_loader = new HttpLoader();
                http_loader.Startup();
                http_loader.AddRequest( "get_data", Common.GetWebServerURL( "web/league2/get_friendmatch_data.php" ),
                    new Dictionary<string, object>(){
                        {"id", a_target_id},
                        {"update_id", update_id},
                }, HttpRequest2.SIMPLE_MODE.NONE, true );
                http_loader.StartRequest();
               
                while( !http_loader.IsCmpAll() )
                {
                    yield return 0;
                }
                
                Dictionary<string, object> ret_data = http_loader.GetResponceData( "get_data" );
                
                // A missing result key leaves 0, which is treated as success.
                int result = 0;
                if( ret_data.ContainsKey( "result" ) )
                {
                    result = int.Parse(ret_data[ "result" ].ToString());
                }
                    
                string msg = string.Empty;
                if( ret_data.ContainsKey( "msg" ) )
                {
                    msg = ret_data[ "msg" ].ToString();
                }
                
                // Any non-zero result shows the server's message, or an empty one, and stops
                // before confirmation.
                if( result != 0 )
                {
                    OpenErrorConfirm(msg);
                    yield break;
                }

                if( ret_data.ContainsKey( "add_user_data" ) )
                {
                    IDictionary<string,object> work_ary = (ret_data[ "add_user_data" ] as IDictionary<string,object>);
                    
                    foreach( KeyValuePair<string, object> node in work_ary )
                    {
                        // If several entries come back, the last one is the user that gets
                        // confirmed.
                        user_info_data = new League2UserInfoData();
                        user_info_data.SetData_fromMetaObj( ( node.Value as IDictionary<string, object> ) );

                        _root.SetUserDataCache( user_info_data );

                        GameLib.GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon( 
                        GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(),
                        user_info_data.GetCaptainCharaId(),
                        user_info_data.GetCaptainCharaPose(),
                        user_info_data.GetCaptainCharaCostume(),
                        ASSET_CTRL_KEY );
                    }
                    
                    // Waits so the confirm dialog can show the new user's captain icon.
                    while(!GameLib.GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY)){
                        yield return null;
                    }
                }
            
            }else{
                
                // 一応重複チェック
                if( _target_list.IndexOf( user_info_data ) != -1 ){
                    // The duplicate check runs only on this cache-hit path.
                    OpenErrorConfirm("既に登録されています。");
                    yield break;
                }
            }
            
            // Both paths reach here with the user to offer for adding.
            OpenConfirm(0,user_info_data);
            yield return 0;
        }
        
        IEnumerator CoroutineRegist( League2UserInfoData a_user_info_data )
        {
            // The cap is not checked again here; that happens only at lookup time.
            _target_list.Add( a_user_info_data );
            
            // Queues an "add" change on the root; it reaches the server with the next request that
            // joins the list.
            _root.AddFriendMatchRegist("add", a_user_info_data.GetOwnerUserId());
            
            _list.AddNumObject( a_user_info_data );
            
            // Resets the scroll position and refreshes the rows, as StartWnd does, so the new
            // entry appears.
            _list.SetPosY_fromRate( 0.0f, true, true );
            _list.UpdateBaseObject( true, true );
            
            ScrollControlListBar bar = _list.GetBar();
            if( bar != null )
            {
                bar.SetScale();
            }
            
            yield return 0;
            
            // After one frame, the dialog is closed and this window shown again.
            _obj_confirm.SetActive( false );
            gameObject.SetActive( true );
        }
        
        IEnumerator CoroutineRemove( League2UserInfoData a_user_info_data )
        {
            // Removes the entry locally, queues a "del" change on the root for the next request,
            // and removes the matching row.
            _target_list.Remove( a_user_info_data );

            _root.AddFriendMatchRegist("del", a_user_info_data.GetOwnerUserId());
            
            _list.RemoveBaseObject( a_user_info_data );
            
            _list.SetPosY_fromRate( 0.0f, true, true );
            _list.UpdateBaseObject( true, true );
            
            ScrollControlListBar bar = _list.GetBar();
            if( bar != null )
            {
                bar.SetScale();
            }
            
            yield return 0;

            // Closes the dialog and shows this window again, as CoroutineRegist does.
            _obj_confirm.SetActive( false );
            gameObject.SetActive( true );
        }
    }
}
