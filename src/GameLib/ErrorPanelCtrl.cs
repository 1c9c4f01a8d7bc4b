/*
 * Shows one modal error panel at a time and routes its buttons to caller callbacks. Each Start
 * method destroys any panel it still tracks and loads a prefab from Resources/Prefabs/Common
 * through GameMgr.CreateSysObj. All but the update panel then hand their ErrorPanel component
 * delegates for the buttons. Retry and cancel actions are kept in two lists that only
 * EndErrorPanel clears, so actions from earlier Start calls whose panels were replaced before any
 * press still run with the later panel's button. Cancel paths end by resetting GameMgr and
 * FadeManager and loading the "_common" scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameLib
{
    internal class ErrorPanelCtrl : Singleton<ErrorPanelCtrl>
    {
        /// <summary>
        /// The one tracked panel instance; null means no panel is shown, which is what IsErrorPanel
        /// reports.
        /// </summary>
        private GameObject _error_panel = null;
        /// <summary>
        /// Retry actions queued by StartErrorPanel; null entries are kept here and skipped when
        /// run.
        /// </summary>
        private List<Action> _retryFuncList = new List<Action>();
        /// <summary>
        /// Cancel actions from StartErrorPanel and the _gotoTop, custom and maintenance variants;
        /// the update and ban panels add nothing here.
        /// </summary>
        private List<Action> _cancelFuncList = new List<Action>();

        /// <summary>
        /// タイトル通信エラーパネル表示
        /// </summary>
        public void StartErrorPanel( Action retry_proc, Action cancel_proc= null )
        {
            // gm is captured by the cancel delegate below and used when the button is pressed, not
            // now.
            GameMgr gm = GameMgr.GetInstance();

            // The current call stack is logged so each request for this panel can be traced back
            // to its caller.
            string str = Environment.StackTrace;
            Common.Log2("     +*+*+*+*+*+*+*+*+*+*+*+*       " + Environment.NewLine + str , 1);

            if ( _error_panel != null )
            {
                GameObject.Destroy( _error_panel );
                _error_panel = null;
            }

            // The lists are not cleared when an old panel is replaced, so two calls before any
            // press leave two entries each, and pressing retry then runs both retry actions in
            // order.
            _retryFuncList.Add( retry_proc );
            _cancelFuncList.Add( cancel_proc );
            _error_panel = tmp_CreateErrorPanel();

            
            ErrorPanel ep = _error_panel.GetComponent<ErrorPanel>();

            // Both delegates run the callbacks first and call EndErrorPanel second, because
            // EndErrorPanel clears the lists that exeCallback reads.
            ep.Setup(
                isRetry: true,
                retry_proc: delegate()
                {
                    exeCallback(_retryFuncList);
                    EndErrorPanel();
                },
                cancel_proc: delegate()
                {
                    exeCallback(_cancelFuncList);
                    EndErrorPanel();

                    // After the cancel callbacks and panel teardown, game state and fade are reset
                    // and the "_common" scene is loaded, leaving the current scene.
                    gm.ResetSystem();
                    FadeManager.GetInstance().Reset();
                    Application.LoadLevel("_common");
                }
            );
            ep.StartErrorPanel();
        }
        /// <summary>
        /// TOPに戻るを押したら遷移する感じのやつ
        /// </summary>
        public void StartErrorPanel_gotoTop(int errorId,Action cancel_proc = null)
        {
            // Like StartErrorPanel, but the retry button is hidden and the panel shows errorId
            // through SetErrorCode; only the cancel list grows, and its button leads to the
            // "_common" scene.
            GameMgr gm = GameMgr.GetInstance();
            
            string str = Environment.StackTrace;
            Common.Log2("     +*+*+*+*+*+*+A*+*+*+*+*+*       " + Environment.NewLine + str, 1);

            if (_error_panel != null)
            {
                GameObject.Destroy( _error_panel );
                _error_panel = null;
            }

            _cancelFuncList.Add( cancel_proc );
            _error_panel = tmp_CreateErrorPanel();

            ErrorPanel ep = _error_panel.GetComponent<ErrorPanel>();
            ep.SetErrorCode(errorId);
            ep.Setup(
                isRetry: false,//リトライボタンを非表示にして,,
                retry_proc: null,
                cancel_proc: delegate()
                {
                    exeCallback( _cancelFuncList );
                    EndErrorPanel();

                    gm.ResetSystem();
                    FadeManager.GetInstance().Reset();
                    Application.LoadLevel("_common");
                }//TOPに行く
            );
            ep.StartErrorPanel();
        }

        /// <summary>
        /// TOPに戻るを押したら遷移する感じのやつ
        /// </summary>
        public void StartCustomErrorPanel_gotoTop(int errorId, Action cancel_proc = null, string a_message="")
        {
            GameMgr gm = GameMgr.GetInstance();
            
            string str = Environment.StackTrace;
            Common.Log2("     +*+*+*+*+*+*+A*+*+*+*+*+*       " + Environment.NewLine + str, 1);

            if (_error_panel != null)
            {
                GameObject.Destroy( _error_panel );
                _error_panel = null;
            }

            _cancelFuncList.Add( cancel_proc );
            // Uses the ErrorPanelCustom prefab; the message is set only after the panel has been
            // started.
            _error_panel = tmp_CreateCustomErrorPanel();
            ErrorPanel ep = _error_panel.GetComponent<ErrorPanel>();
            ep.Setup(
                isRetry: false,//リトライボタンを非表示にして,,
                retry_proc: null,
                cancel_proc: delegate()
                {
                    exeCallback( _cancelFuncList );
                    EndErrorPanel();

                    gm.ResetSystem();
                    FadeManager.GetInstance().Reset();
                    Application.LoadLevel("_common");
                }//TOPに行く
            );
            ep.StartErrorPanel();

            ep.SetMsg(a_message);
        }
        
        /// <summary>
        /// TOPに戻るを押したら遷移する感じのやつ
        /// </summary>
        public void StartErrorPanel_Mainte(Action cancel_proc, string msg)
        {
            // Maintenance panel with no stack-trace log; msg is set before Setup, and the only
            // button runs the cancel list and returns to "_common".
            GameMgr gm = GameMgr.GetInstance();

            if (_error_panel != null)
            {
                GameObject.Destroy( _error_panel );
                _error_panel = null;
            }

            _cancelFuncList.Add( cancel_proc );

            _error_panel = gm.CreateSysObj(Resources.Load<GameObject>("Prefabs/Common/ErrorPanelMainte"));
            ErrorPanel ep = _error_panel.GetComponent<ErrorPanel>();
            ep.SetMsg(msg);
            ep.Setup(
                isRetry: false,//リトライボタンを非表示にして,,
                retry_proc: null,
                cancel_proc: delegate()
                {
                    exeCallback( _cancelFuncList );
                    EndErrorPanel();

                    gm.ResetSystem();
                    FadeManager.GetInstance().Reset();
                    Application.LoadLevel("_common");
                }//TOPに行く
            );
            ep.StartErrorPanel();
        }

        /// <summary>
        /// The update panel uses an ErrorPanelUpdate component and gets no button delegates here,
        /// so it stays until EndErrorPanel or another Start call removes it; the callback lists are
        /// not touched.
        /// </summary>
        public void StartErrorPanel_Update(string msg)
        {
            GameMgr gm = GameMgr.GetInstance();

            if (_error_panel != null)
            {
                GameObject.Destroy( _error_panel );
                _error_panel = null;
            }

            _error_panel = gm.CreateSysObj(Resources.Load<GameObject>("Prefabs/Common/ErrorPanelUpdate"));
            ErrorPanelUpdate ep = _error_panel.GetComponent<ErrorPanelUpdate>();
            ep.SetMsg(msg);
            ep.StartErrorPanel();
        }
        /// <summary>
        /// The ban panel queues no callback, yet its button still calls EndErrorPanel, so any
        /// actions queued by earlier Start calls are dropped without running.
        /// </summary>
        public void StartErrorPanel_Ban(string a_message)
        {
            GameMgr gm = GameMgr.GetInstance();

            if (_error_panel != null)
            {
                GameObject.Destroy( _error_panel );
                _error_panel = null;
            }

            _error_panel = gm.CreateSysObj(Resources.Load<GameObject>("Prefabs/Common/ErrorPanelBan"));
            ErrorPanel ep = _error_panel.GetComponent<ErrorPanel>();
            ep.Setup(
                isRetry: false,//リトライボタンを非表示にして,,
                retry_proc: null,
                cancel_proc: delegate()
                {
                    EndErrorPanel();

                    gm.ResetSystem();
                    FadeManager.GetInstance().Reset();
                    Application.LoadLevel("_common");
                }//TOPに行く
            );
            ep.StartErrorPanel();

            ep.SetMsg(a_message);
        }

        /// <summary>
        /// Destroys the tracked panel and empties both callback lists; Object.Destroy takes effect
        /// later in the frame, but the field is cleared at once so IsErrorPanel reports false
        /// immediately.
        /// </summary>
        public void EndErrorPanel()
        {
            if ( _error_panel != null )
            {
                GameObject.Destroy( _error_panel );
                _error_panel = null;
            }

            _retryFuncList.Clear();
            _cancelFuncList.Clear();
        }

        public bool IsErrorPanel()
        {
            bool ret=false;

            if( _error_panel == null )
            {
                ret = false;
            }
            else
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Each helper loads its prefab by Resources path on every call and returns the object
        /// GameMgr.CreateSysObj makes from it.
        /// </summary>
        protected GameObject tmp_CreateErrorPanel()
        {
            GameMgr gm = GameMgr.GetInstance();
            
            return gm.CreateSysObj( Resources.Load<GameObject>("Prefabs/Common/ErrorPanel" ) );
        }

        protected GameObject tmp_CreateCustomErrorPanel()
        {
            GameMgr gm = GameMgr.GetInstance();
            
            return gm.CreateSysObj( Resources.Load<GameObject>("Prefabs/Common/ErrorPanelCustom" ) );
        }

        /// <summary>
        /// Runs actions in the order they were queued; null entries, such as a defaulted
        /// cancel_proc, are skipped.
        /// </summary>
        private void exeCallback(List<Action> callbackList)
        {
            for(int i = 0; i < callbackList.Count; ++i)
            {
                Action callback = callbackList[i];
                if(callback != null)callback();
            }
        }
    }
}
