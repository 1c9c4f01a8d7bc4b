/*
 * Runs a result-screen window where the player picks one of several point choices whose values
 * stay hidden, sends that pick to the server, shows the returned totals, and then waits for an OK
 * tap before hiding itself. Startup must run first so that _root is set. StartWnd_Coroutine drives
 * the whole flow: it calls setup_obj to wire the choice buttons into _select_obj_list, and the
 * button callbacks write _select_index, which the coroutine polls every frame.
 * SetActiveSelectResultObj_All swaps each choice's prompt text for its result text. A separate
 * pair, StartMiraLeagueWnd and its coroutine, fills the "Event_MiraLeague" panel from user data
 * and an event special node, then waits on that panel's own OK button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace League2Result
{
    public class Item_Event_Type5_Effect : MonoBehaviour
    {
        // ------------------------------
        // 定数定義.
        // ------------------------------
        private const int SELECT_NUM = 4;  //選択肢数

        // ------------------------------
        // メンバ変数.
        // ------------------------------
        private Main_League2Result _root;
        /// <summary>
        /// Filled by setup_obj in point-list order, so entry i is the object "select_i" and i is
        /// also the index sent to the server. Missing objects are stored as null to keep the
        /// indices aligned.
        /// </summary>
        List<GameObject> _select_obj_list = new List<GameObject>();    //各付与ポイント達のゲームオブジェクトリスト

        /// <summary>
        /// Set true only after StartWnd_Coroutine has hidden the window.
        /// </summary>
        private bool _is_end = false;
        /// <summary>
        /// A value of -1 means no choice yet, and StartWnd_Coroutine waits while it is negative.
        /// After the server answers, it is overwritten with the selection index the server
        /// returned.
        /// </summary>
        private int _select_index = -1;

        // ------------------------------
        // public関数(GetterSetter).
        // ------------------------------
        public void Startup(Main_League2Result root)
        {
            // Every window method reads its data through _root, so this must run before any of
            // them.
            _root = root;
        }

        // オブジェクト設定.
        private void setup_obj()
        {
            League2DivisionDataM division_data = _root.GetDivisionDataM();
            ScoreAttackUserDataI user_data = _root.GetScoreAttackUserDataICls().GetScoreAttackUserDataI(division_data._division_id);

            League2ResultDataI league_result_data = _root.GetLeagueResultData();
            League2ResultEtcData result_etc_data = league_result_data.GetResultEtcData();
            League2ResultEtcDataEventType5Data event_type5_data = result_etc_data.GetEventType5Data();

            // イベント情報の取得.
            GameLib.EventDataMgr event_mgr = GameLib.EventDataMgr.GetInstance();
            GameLib.EventDataMgr.OneEventData event_data = event_mgr.GetActiveEventDataOne_formEventTypeScoreAttack();

            // 各選択オブジェクトに付与対象ポイントを設定する.
            List<int> point_list = event_type5_data.GetValueList();
            // For example, a list value of 3 at index 1 writes "×3" into select_1's result_text,
            // which is then hidden until the server result arrives.
            for (int i = 0; i < point_list.Count; i++)
            {
                GameObject point_obj = Common.GetFindGameObj_formPath(gameObject, "select_btn/select_" + i);
                _select_obj_list.Add(point_obj);
                // The null is still added so that list positions keep matching point_list indices;
                // the show/hide helpers skip null entries.
                if (point_obj == null)
                {
                    continue;
                }
                Common.SetFindTextVal2(point_obj, "result_text", "×" + point_list[i], 0);
                Common.GetFindGameObj_formPath(point_obj, "result_text").SetActive(false);    //付与ポイントを非表示.
                ButtonAction btn_act = point_obj.GetComponent<ButtonAction>();
                // The choice index is stored on the button so the shared callback can tell which
                // choice was pressed.
                btn_act.SetUserParamObj(i);
                btn_act.SetActionFunction(() =>
                {
                    int user_in = (int)btn_act.GetUserParamObj();   //コールバックでの扱いで何が入っているか見れるようにわざと変数に吐き出し.
                    // Any non-negative value ends the wait loop in StartWnd_Coroutine.
                    this._select_index = user_in;
                });
            }
        }

        // ウィンドウ表示.
        public IEnumerator StartWnd_Coroutine()
        {
            // Resets the state so a selection left over from an earlier run cannot skip the wait.
            _select_index = -1;
            _is_end = false;

            League2DivisionDataM division_data = _root.GetDivisionDataM();
            ScoreAttackUserDataI user_data = _root.GetScoreAttackUserDataICls().GetScoreAttackUserDataI(division_data._division_id);

            League2ResultDataI league_result_data = _root.GetLeagueResultData();
            League2ResultEtcData result_etc_data = league_result_data.GetResultEtcData();
            League2ResultEtcDataEventType5Data event_type5_data = result_etc_data.GetEventType5Data();

            //初期化処理.
            GameObject ok_obj = Common.GetFindGameObj_formPath(gameObject, "ok_btn");
            // The OK button stays hidden until the server result is shown, so the window cannot be
            // closed before a choice is made.
            ok_obj.SetActive(false);    //OKボタンを無効に.

            // This runs before setup_obj, so it only affects objects already held in
            // _select_obj_list; on a first run the list is empty.
            SetActiveSelectResultObj_All(false);    //ポイント予想の結果表示オブジェクトを非表示

            //ルートゲームオブジェクトを有効に.
            gameObject.SetActive(true);

            //表示オブジェクトの設定.
            setup_obj();

            //表示にポイントを埋め込む.
            string before_point_str = Common.GetValueCommaStr(event_type5_data.GetBeforePoint());
            // Shows the total before the choice, formatted with commas.
            Common.SetFindTextVal2(gameObject, "now_point/_now_point", before_point_str, 0);

            //何かポイントが選択されるまで待つ.
            while (_select_index < 0)
            {
                // Yields one frame at a time until a button callback sets an index.
                yield return null;
            }

            //ポイントが選択された場合、付与処理を投げて結果を待つ.
            HttpLoader http_loader = new HttpLoader();
            http_loader.Startup();

            //通信パラメータ設定.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("league_man_id", league_result_data.GetLeagueManId());
            // Sends the list position of the pressed button, which is the same as its position in
            // the point list.
            param.Add("select_index", _select_index);
            http_loader.AddRequest("exe_result_event_type5_select", Common.GetWebServerURL("web/league2/exe_result_event_type5_select.php"),
            param, HttpRequest2.SIMPLE_MODE.NONE);
            http_loader.StartRequest();

            // Polls once per frame until the request has completed.
            while (!http_loader.IsCmpAll())
            {
                yield return null;
            }

            GameLib.GameMgr.GetInstance().SetLeagueState(7);    //リザルトの情報をリフレッシュさせる.

            //戻りの情報を埋めて展開する.
            // ***＊戻り値は　result_data_i　な点に注意***.
            Dictionary<string, object> res_data = http_loader.GetResponceData("exe_result_event_type5_select");

            // Local result data is replaced only when the response carries result_data_i;
            // otherwise the re-read below returns the old event data.
            if (res_data.ContainsKey("result_data_i"))
            {
                league_result_data.SetData_fromMetaObj(res_data["result_data_i"] as Dictionary<string, object>);
            }

            // 結果データを再取得.
            result_etc_data = league_result_data.GetResultEtcData();
            event_type5_data = result_etc_data.GetEventType5Data();
            // The server's recorded selection replaces the local one.
            _select_index = event_type5_data.GetSelectIndex();

            //表示を更新する.
            string after_point_str = Common.GetValueCommaStr(event_type5_data.GetAfterPoint());
            Common.SetFindTextVal2(gameObject, "now_point/_now_point", after_point_str, 0);
            // Reveals the values of all choices, not just the picked one, and hides every prompt
            // text.
            SetActiveSelectResultObj_All(true); //選択結果表示

            // Local flag captured by the OK button's callback, which clears it.
            bool is_loop = true;
            // ↓ボタン有効に.
            ButtonAction btn_act = ok_obj.GetComponent<ButtonAction>();
            btn_act.SetActionFunction(() =>
            {
                is_loop = false;    //イベント終了
            });
            // The button is shown only after its callback is set, so a tap always ends the loop
            // below.
            ok_obj.SetActive(true);

            while (is_loop)
            {
                yield return null;
            }

            // 非表示にして終わり.
            gameObject.SetActive(false);
            // Setting this flag is the last step of the window flow.
            _is_end = true;
        }

        //ポイント予想の結果を表示(一つだけを自由に)
        private void SetActiveSelectResultObj(int index, bool enable)
        {
            // An index past the end of the list is ignored.
            if (index >= _select_obj_list.Count)
            {
                return;
            }

            GameObject point_obj = _select_obj_list[index];
            if (point_obj == null)
            {
                return;
            }

            GameObject result_obj = Common.GetFindGameObj_formPath(point_obj, "result_text");
            result_obj.SetActive(enable);
        }

        //ポイント予想の結果を表示
        private void SetActiveSelectResultObj_All(bool enable)
        {
            // For each non-null choice, result_text takes the given state and "text" takes the
            // opposite state, so exactly one of the two shows.
            for (int i = 0; i < _select_obj_list.Count; ++i)
            {
                GameObject point_obj = _select_obj_list[i];
                if (point_obj == null)
                {
                    continue;
                }
                GameObject result_obj = Common.GetFindGameObj_formPath(point_obj, "result_text");  //リザルトのテキスト
                result_obj.SetActive(enable);

                GameObject text_obj = Common.GetFindGameObj_formPath(point_obj, "text");          //何かを選ぶ時の　テキスト
                text_obj.SetActive(!enable); //もう一方を逆の表示にする.
            }
        }

        // ウィンドウ表示(手動PUSHボタン対応).
        public GameObject StartMiraLeagueWnd(ButtonAction.DelegateFunc ok_call_back)
        {
            League2DivisionDataM division_data = _root.GetDivisionDataM();
            ScoreAttackUserDataI user_data = _root.GetScoreAttackUserDataICls().GetScoreAttackUserDataI(division_data._division_id);

            League2ResultDataI league_result_data = _root.GetLeagueResultData();

            // イベント情報の取得.
            GameLib.EventDataMgr event_mgr = GameLib.EventDataMgr.GetInstance();
            GameLib.EventDataMgr.OneEventData event_data = event_mgr.GetActiveEventDataOne_formEventTypeScoreAttack();

            // リザルト特殊情報の取得.
            EventSpecialNode event_special_node = null;
            // This panel is returned on every path, including when nothing is filled in.
            GameObject lag_up_obj = Common.GetFindGameObj_formPath(gameObject, "Event_MiraLeague");

            if (event_data._eventType == 4)
            {
                event_special_node = league_result_data.GetEventSpecialNode_fromEventId(EVENT_SPECIAL_TYPE.TYPE_AC_POINT, event_data._eventId, 0);

            }
            else
            {
                event_special_node = league_result_data.GetEventSpecialNode_fromEventId(EVENT_SPECIAL_TYPE.TYPE_AC_POINT, event_data._eventId, 0);
            }

            // When the active event has no TYPE_AC_POINT special node, the panel is returned
            // unfilled and its active state is left unchanged.
            if (event_special_node == null)
            {
                return lag_up_obj;
            }

            // オブジェクトを展開する.
            string before_point_str = Common.GetValueCommaStr(user_data.GetTotalPoint());
            // The max point goes into the "nowpoint" and main event-point texts, while the total
            // point goes into "amount".
            string after_point_srt = Common.GetValueCommaStr(user_data.GetMaxPoint());
            Common.SetFindTextVal2(lag_up_obj, "animation_base/total_result/nowpoint/_dytext_point", after_point_srt);
            Common.SetFindTextVal2(lag_up_obj, "animation_base/total_result/amount/_dytext_point", before_point_str);
            Common.SetFindTextVal2(lag_up_obj, "animation_base/_dytext_event_point", after_point_srt);//こっち実表示.

            GameObject case_not_lose_obj = Common.GetFindGameObj_formPath(lag_up_obj, "animation_base/_case_not_lose");
            // The special node's event point is shown as the added amount in the "_case_not_lose"
            // block.
            string add_pt_str = Common.GetValueCommaStr(event_special_node._event_point);
            Common.SetFindTextVal2(case_not_lose_obj, "_dytext_event_point", add_pt_str);

            case_not_lose_obj.SetActive(true);  //加算ポイント表示.
            lag_up_obj.SetActive(true);

            return lag_up_obj;
        }

        // ウィンドウ表示(自動停止ボタン対応).
        public IEnumerator StartMiraLeagueWnd_Coroutine()
        {
            GameLib.EventDataMgr event_mgr = GameLib.EventDataMgr.GetInstance();
            GameLib.EventDataMgr.OneEventData event_data = event_mgr.GetActiveEventDataOne_formEventTypeScoreAttack();
            League2ResultDataI league_result_data = _root.GetLeagueResultData();
            bool is_end = false;
            // Fills and shows the panel first; the wait below is ended by the panel's btn_ok
            // callback.
            StartMiraLeagueWnd(() => { is_end = true; });

            GameObject event_obj = Common.GetFindGameObj_formPath(gameObject, "Event_MiraLeague");	// イベント取得用オブジェクト.


            // タップ待ち.
            Common.GetFindGameObj_formPath(event_obj, "animation_base/btn_ok").GetComponent<ButtonAction>().SetActionFunction(() =>
            {
                is_end = true;
            });

            while (!is_end)
            {
                yield return null;
            }

            // For event type 3, the panel is hidden as soon as the tap arrives.
            if (event_data._eventType == 3)
            {
                event_obj.SetActive(false);
                yield break;
            }

            EventSpecialNode event_special_node = null;
            event_special_node = league_result_data.GetEventSpecialNode_fromEventId(EVENT_SPECIAL_TYPE.TYPE_AC_POINT, event_data._eventId, 0);

            // The panel is hidden when no special node exists; otherwise it stays visible and the
            // coroutine ends after one more frame.
            if (event_special_node == null)
            {
                event_obj.SetActive(false);
                yield break;
            }
            yield return null;
        }

    } // Item_Event_Type5_Effect.
} // League2Result.
