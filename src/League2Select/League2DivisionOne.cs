/*
 * Drives one division row in the league select list. Startup caches the owning screen objects and
 * the division master data, finds the row's child objects, wires both the challenge and retry
 * buttons to OnOkAction, and then calls UpdateParam. UpdateParam picks a BTN_MODE from the
 * division's per-user data. SetBtnMode turns that mode into one visible bottom-right case, a
 * grade-panel alpha and an optional unlock hint from SetLockInfo. UpdateParam also rebuilds the
 * grade label by parsing the division name. Startup must run before any other member, because
 * every method reads fields it fills.
 */
using System;
using UnityEngine;
using GameLib;


namespace League2Select
{
    public class League2DivisionOne : MonoBehaviour
    {
        /// <summary>
        /// Each mode maps to one of the three case objects that SetBtnMode turns on.
        /// </summary>
        private enum BTN_MODE
        {
            CHALLENGE,
            RETRY,
            LOCK,
        }

        private Main_League2Select  _root;
        private SubWnd_LeagueSelect _sub_wnd;
        private League2SymbolOne    _parent_obj;
        /// <summary>
        /// Master data for this row; it also supplies the per-user instance data through
        /// GetDivisionDataI.
        /// </summary>
        private League2DivisionDataM _division_data_m;

        private GameObject  _grade_info;
        private GameObject  _case_challenge;
        private GameObject  _case_retry;
        private GameObject  _case_cannot_challenge;
        private NumericObj  _grade_num;
        private NumericObj  _plus_grade_num;

        /// <summary>
        /// League2SymbolOne calls this once per row, right after adding this component to a cloned
        /// template node.
        /// </summary>
        public void Startup(Main_League2Select root, SubWnd_LeagueSelect sub_wnd, League2SymbolOne parent_obj, League2DivisionDataM division_data_m)
        {
            _root           = root;
            _sub_wnd        = sub_wnd;
            _parent_obj     = parent_obj;
            _division_data_m    = division_data_m;


            _grade_info             = Common.GetFindGameObj_formPath( this.gameObject, "grade_info" );
            _case_challenge         = Common.GetFindGameObj_formPath( this.gameObject, "_case_challenge" );
            _case_retry             = Common.GetFindGameObj_formPath( this.gameObject, "_case_retry" );
            _case_cannot_challenge  = Common.GetFindGameObj_formPath( this.gameObject, "_case_cannot_challenge" );

            GameObject  grade_num_obj = Common.GetFindGameObj_formPath( _grade_info, "grade_num" );
            _grade_num  = Common.Add_OR_GetComponent<NumericObj>(grade_num_obj);

            GameObject  plus_grade_num_obj = Common.GetFindGameObj_formPath( _grade_info, "plus_grade_num" );
            _plus_grade_num  = Common.Add_OR_GetComponent<NumericObj>(plus_grade_num_obj);
            // Only the plus-grade number is set to left packing; the plain grade number keeps its
            // default.
            _plus_grade_num.SetLeftPacking( true );


            GameObject  btn_challenge   = Common.GetFindGameObj_formPath( _case_challenge, "btn_challenge" );
            ButtonAction challenge_act = btn_challenge.GetComponent<ButtonAction>();
            // Both buttons share one handler, so challenge and retry behave the same when pressed;
            // they differ only in which case object is shown.
            challenge_act.AddActionFunction( OnOkAction );

            GameObject  btn_retry       = Common.GetFindGameObj_formPath( _case_retry, "btn_retry" );
            ButtonAction retry_act = btn_retry.GetComponent<ButtonAction>();
            retry_act.AddActionFunction( OnOkAction );
            

            UpdateParam();
        }

        /// <summary>
        /// Chooses between selecting this division directly and asking the root screen to show a
        /// division-change message. Three kinds of division go straight to SetSelectDivision:
        /// score-attack event divisions, divisions whose league has no play division instance, and
        /// the division already being played. Any other division is passed to SetDivisionChangeMsg
        /// together with the currently played division's data.
        /// </summary>
        void    OnOkAction()
        {
            // イベント系は制限かけない
            if( _division_data_m.IsScoreAttackEvent() == true ){
                _sub_wnd.SetSelectDivision( _division_data_m );
                return;
            }

            League2DivisionDataI    division_data_i = _root.GetFindPlayDivisionDataI( _division_data_m._league_id );
            if( division_data_i == null ){
                _sub_wnd.SetSelectDivision( _division_data_m );
                return;
            }

            if( _division_data_m.IsPlaying( true ) == true ){
                _sub_wnd.SetSelectDivision( _division_data_m );
            }
            else {
                _root.SetDivisionChangeMsg(
                        _division_data_m,
                        division_data_i,
                        () => { } );
            }
        }

        /// <summary>
        /// Every case object and the lock hint are turned off first, so switching modes never
        /// leaves two cases visible.
        /// </summary>
        void    SetBtnMode( BTN_MODE btn_mode )
        {
            // 右下の表示
            _case_challenge.SetActive( false );
            _case_retry.SetActive( false );
            _case_cannot_challenge.SetActive( false );
            SetLockInfo( false );

            switch( btn_mode ){
            case BTN_MODE.CHALLENGE:
                _case_challenge.SetActive( true );
                SetAlpha( 1f );
                // 挑戦する
                break;
            case BTN_MODE.RETRY:
                _case_retry.SetActive( true );
                SetAlpha( 1f );
                // 再挑戦
                break;
            case BTN_MODE.LOCK:
                // LOCK shows the cannot-challenge case in both branches. A division whose unlock
                // type is not ALWAYS_OPEN keeps full opacity and gets the unlock hint. An
                // ALWAYS_OPEN one is dimmed to half alpha and gets no hint.
                if( _division_data_m.GetUnlockType() != DIVISION_UNLOCK_TYPE.ALWAYS_OPEN ){
                    _case_cannot_challenge.SetActive( true );
                    SetAlpha( 1f );
                    SetLockInfo( true );
                }
                else {
                    _case_cannot_challenge.SetActive( true );
                    SetAlpha( 0.5f );
                }
                // ロック中
                break;
            }
        }

        /// <summary>
        /// Builds the unlock hint text. A non-empty unlock start time wins over the unlock type.
        /// Otherwise DIVISION_CLEAR names the division whose id is the unlock value, and
        /// EVENT_POINT shows the unlock value as the point threshold. Any other type leaves the
        /// text empty but still shows the object.
        /// </summary>
        void    SetLockInfo( bool enable )
        {
            DIVISION_UNLOCK_TYPE    unlock_type = _division_data_m.GetUnlockType();
            GameMgr                 game_mgr    = GameMgr.GetInstance();
            // Looked up before the enable check because the disable path also needs it to hide the
            // object.
            GameObject              go      = Common.GetFindGameObj_formPath( this.gameObject, "lock_info" );
            if( enable == false ){
                go.SetActive( false );
                return;
            }

            string  lock_info_str = string.Empty;

            string  unlock_start_time_str   = _division_data_m.GetUnlockStartTimeStr();
            if( string.IsNullOrEmpty( unlock_start_time_str ) == false ){
                lock_info_str   += unlock_start_time_str;
                lock_info_str   += "以降で解放";
            }
            else {
                int                     unlock_val  = _division_data_m.GetUnlockVal();

                switch( unlock_type ){
                case DIVISION_UNLOCK_TYPE.DIVISION_CLEAR:
                    {
                        // Here unlock_val is used as a division id within this division's own
                        // league.
                        League2DivisionDataM unlock_division_data_m = game_mgr.GetLeagueDivisionDataM( _division_data_m._league_id, unlock_val );
                        lock_info_str += string.Format( "「{0}」をクリアで解放", unlock_division_data_m._name );
                    }
                    break;
                case DIVISION_UNLOCK_TYPE.EVENT_POINT:
                    lock_info_str += string.Format( "イベントPt {0}以上で解放", unlock_val );
                    break;
                }
            }
            
            Common.SetFindTextVal2( go, "_text", lock_info_str );
            go.SetActive( true );
        }

        public League2DivisionDataM  GetDivisionDataM()
        {
            return( _division_data_m );
        }

        /// <summary>
        /// Tints the grade panel white with the given alpha through a ColorSetter, which is added
        /// on first use; SetBtnMode only passes 1 or 0.5.
        /// </summary>
        public void SetAlpha( float a )
        {
            ColorSetter cs = Common.Add_OR_GetComponent<ColorSetter>( _grade_info );
            cs.SetColor( new Color( 1f, 1f, 1f, a ) );
        }

        /// <summary>
        /// For score-attack event divisions, unlocked instance data gives CHALLENGE and anything
        /// else gives LOCK, so RETRY never appears there. For other divisions, missing or locked
        /// data gives LOCK, a division being played gives CHALLENGE, a cleared one gives RETRY, and
        /// an unlocked division that is neither played nor cleared gives CHALLENGE.
        /// </summary>
        public void UpdateParam()
        {
            if( _division_data_m.IsScoreAttackEvent() == true ){
                League2DivisionDataI    div_i = _division_data_m.GetDivisionDataI();
                if( div_i == null ){
                    SetBtnMode( BTN_MODE.LOCK );
                }
                else {
                    if( div_i.IsUnlock() == true ){
                        SetBtnMode( BTN_MODE.CHALLENGE );
                    }
                    else {
                        SetBtnMode( BTN_MODE.LOCK );
                    }
                }
            }
            else {
                League2DivisionDataI    div_i = _division_data_m.GetDivisionDataI();
                if( div_i != null ){
                    if( div_i.IsUnlock() == false ){
                        SetBtnMode( BTN_MODE.LOCK );
                    }
                    else {
                        // Playing is checked before cleared, so a cleared division that is being
                        // played again shows CHALLENGE, not RETRY.
                        if( div_i.IsPlaying( true ) == true ){
                            SetBtnMode( BTN_MODE.CHALLENGE );
                        }
                        else if( div_i.IsClear() == true ){
                            SetBtnMode( BTN_MODE.RETRY );
                        }
                        else {
                            SetBtnMode( BTN_MODE.CHALLENGE );
                        }
                    }
                }
                else {
                    SetBtnMode( BTN_MODE.LOCK );
                }
            }
            

            // プレイ中マーク
            {
                // The joining icon sits under the challenge case, so even when enabled it is
                // visible only while that case is active.
                GameObject  icon_joining = Common.GetFindGameObj_formPath( _case_challenge, "icon_joining" );
                icon_joining.SetActive( false );
                if( _division_data_m.IsScoreAttackEvent() == false && _division_data_m.IsPlaying( true ) == true ){
                    icon_joining.SetActive( true );
                }
            }

            // リーグ階級表示
            GameObject  text_plus       = Common.GetFindGameObj( _grade_info, "text_plus" );
            GameObject  text_bu_base    = Common.GetFindGameObj( _grade_info, "text_bu" );
            GameObject  text_other      = Common.GetFindGameObj( _grade_info, "text_other" );

            // All grade label variants are hidden first; each of the three branches below
            // re-enables only its own.
            text_plus.SetActive( false );
            text_bu_base.SetActive( false );
            text_other.SetActive( false );
            _plus_grade_num.SetActive( false );
            _grade_num.SetActive( false );

            string  division_name = _division_data_m._name;
            // Once the marker is removed, the rest of the name must be a number, or long.Parse
            // throws. For example, "3" followed by the 部 marker shows 3 next to the plain suffix
            // label. This check runs before the ＋ check.
            if( division_name.Contains( "部" ) == true ){
                division_name = division_name.Replace( "部", string.Empty );
                text_bu_base.SetActive( true );
                _grade_num.SetActive( true );
                _grade_num.SetNum( long.Parse( division_name ), null );
            }
            else if( division_name.Contains( "＋" ) == true ){
                division_name = division_name.Replace( "＋", string.Empty );
                text_plus.SetActive( true );
                _plus_grade_num.SetActive( true );
                _plus_grade_num.SetNum( long.Parse( division_name ), null );
            }
            else {
                // A name with neither marker is shown unchanged as plain text.
                text_other.SetActive( true );

                TextUnit TU_other = text_other.GetComponent<TextUnit>();
                TU_other.SetText( division_name );
            }

            // The division's _use_act value is written as text into the grade panel.
            Common.SetFindTextVal( _grade_info, "_dytext_challenge1", _division_data_m._use_act.ToString() );
        }

    }
}
