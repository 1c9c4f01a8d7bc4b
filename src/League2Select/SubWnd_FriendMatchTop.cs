/*
 * Serves as the entry screen for friend matches, offering two buttons that lead either to
 * registering opponents by ID or to choosing from friends. Startup wires both buttons, and
 * MoveNextWnd passes the exhibition data set by InitWnd to whichever window is chosen. No data is
 * fetched here: the startup coroutine waits one frame and then sets the flag that IsOKStartWnd
 * returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace League2Select
{
    public class SubWnd_FriendMatchTop : SubWnd
    {
        const string ASSET_CTRL_KEY = "SubWnd_FriendMatchTop";
        
        Main_League2Select _root = null;
        
        Exhibition2DataM _exhibition_data_m = null;
     
        bool _is_setup = false;
        
        //----------------------------
        // [ 初期化処理 - オブジェクト関係 ] //
        //----------------------------
        
        // 初期化（起動時に行う）
        public void Startup( Main_League2Select root )
        {
            _root = root;
            // フレンド選択ボタン
            GameObject push_info_btn_obj1 = Common.GetFindGameObj( gameObject,"btn_symbol_ID" );
            GameObject push_info_btn_obj2 = Common.GetFindGameObj( gameObject,"btn_symbol_friend" );
            // The ID button passes 0 and the friend button passes 1; MoveNextWnd chooses the
            // destination window from that value.
            ButtonAction push_info_btn =push_info_btn_obj1.GetComponent<ButtonAction>();
            if( push_info_btn != null )
            {
                push_info_btn.SetDecisionState( ButtonAction.State.NONE );
                push_info_btn.SetActionFunction( ()=>{
                    MoveNextWnd(0);
                });
            }
            push_info_btn = push_info_btn_obj2.GetComponent<ButtonAction>();
            if( push_info_btn != null )
            {
                push_info_btn.SetDecisionState( ButtonAction.State.NONE );
                push_info_btn.SetActionFunction( ()=>{
                    MoveNextWnd(1);
                });
            }
        }
        
        public void InitWnd(  Exhibition2DataM exhibitionData  ){
            _exhibition_data_m = exhibitionData;
        }
        
        public override void StartupWnd()
        {
            // Runs on the root because this window may still be inactive when it is opened.
            _root.StartCoroutine( tmp_startup_loading() );
        }
        
        IEnumerator tmp_startup_loading()
        {
            // Waits one frame before IsOKStartWnd can report that the window is ready.
            yield return null;
            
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
            gameObject.SetActive( true );
        }
        
        public override void DestoryWnd()
        {
            base.DestoryWnd();
            
            GameLib.GameAssetMgr.GetInstance().ReleaseAsset( ASSET_CTRL_KEY );
        }
        
        public override void MoveNextWnd( int param_val = 0, params object[] param_obj_ary )
        {
            // 0 opens the ID registration window and any other value opens the friend window; each
            // receives the exhibition data before the move.
            if(param_val == 0)
            {
                SubWnd_FriendMatchRegist set_wnd = _root.GetSubWndClass<SubWnd_FriendMatchRegist>();
                set_wnd.InitWnd( _exhibition_data_m );
                _root.SetMoveWnd( set_wnd );
            }else{
                SubWnd_FriendMatchFriend set_wnd = _root.GetSubWndClass<SubWnd_FriendMatchFriend>();
                set_wnd.InitWnd( _exhibition_data_m );
                _root.SetMoveWnd( set_wnd );
            }
        }
        
    
        public override void MovePrevWnd( int param_val = 0, params object[] param_obj_ary )
        {
            // Goes back to exhibition selection with a fresh InitWnd, using the quick move.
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
    }
}
