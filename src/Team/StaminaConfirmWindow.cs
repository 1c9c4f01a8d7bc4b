/*
 * Asks the player to spend hearts to restore team stamina at half time, then sends the restored
 * values to the server. Init wires the buttons and hides the window. Open reads the heart count,
 * chooses between the OK and buy buttons, and shows the window. OK starts a coroutine that gets
 * updated stamina from the half-time edit manager, posts it, applies the response and closes the
 * window. _isRecovering, cleared on completion or when the component is disabled, blocks a second
 * request while one runs.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using GameLib;

namespace Team
{
    /// <summary>
    /// スタミナ回復確認ダイアログ
    /// </summary>
    public class StaminaConfirmWindow : ConfirmBase
    {

        /// <summary>
        /// 回復に必要なハート
        /// </summary>
        const int NEED_HEART = 30;

        /// <summary>
        /// スタミナ回復時の回復ポイント割合
        /// </summary>
        const float RECOVERY_POINT_RATE = 0.25f;

        /// <summary>
        /// OKボタンのボタンアクション
        /// </summary>
        [SerializeField]
        ButtonAction _btnOk;

        /// <summary>
        /// Shown instead of OK when hearts are short; pressing it only closes the window.
        /// </summary>
        [SerializeField]
        ButtonAction _btnBuy;

        /// <summary>
        /// チーム購入ボタンGameObject
        /// </summary>
        [SerializeField]
        GameObject _btnBuyObj;

        /// <summary>
        /// ウィンドウオブジェクト
        /// </summary>
        [SerializeField]
        GameObject _window_obj;

        /// <summary>
        /// 回復前ハート数
        /// </summary>
        [SerializeField]
        TextUnit _textHeartBefore;

        /// <summary>
        /// 回復後ハート数
        /// </summary>
        [SerializeField]
        TextUnit _textHeartAfter;

        /// <summary>
        /// 説明文
        /// </summary>
        [SerializeField]
        TextUnit _textInfo;

        /// <summary>
        /// 回復に必要なハート数
        /// </summary>
        private int _needHeart = NEED_HEART;

        /// <summary>
        /// スタミナ回復時の回復ポイント割合
        /// </summary>
        private float _recoveryPointRate = RECOVERY_POINT_RATE;

        /// <summary>
        /// 回復リクエスト実行中
        /// </summary>
        private bool _isRecovering = false;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(List<StdChara.CharaDataEx> chara_list)
        {
            // Both buttons are made visible here; Open later hides one of them.
            _btnOk.SetVisible(true);
            _btnBuy.SetVisible(true);
            // With the default rate of 0.25 the text shows 25 as the percentage.
            string info = "ビーナスハートを消費して＠チームメンバーのスタミナを" + (_recoveryPointRate * 100).ToString() + "％回復します。";
            _textInfo.SetText2(info);

            if (_btnOk != null)
            {
                _btnOk.SetActionFunction(() =>
                {
                    ExeStaminaRecovery();
                });
            }

            if (_btnBuy != null)
            {
                _btnBuy.SetActionFunction(() =>
                {
                    Off();
                });
            }

            // The window starts hidden until Open is called.
            Off();
        }

        public void ExeStaminaRecovery()
        {
            // A press while a request is running is ignored.
            if (_isRecovering)
            {
                return;
            }
            _isRecovering = true;
            StartCoroutine(ExeStaminaRecoveryCoroutine());
        }

        private void OnDisable()
        {
            // Hiding the window stops the request coroutine, so the next OK may send again.
            _isRecovering = false;
        }

        private IEnumerator ExeStaminaRecoveryCoroutine()
        {
            // キャラ全てのスタミナを回復
            HttpLoader http_loader = new HttpLoader();
            Dictionary<string, object> query = new Dictionary<string, object>();
            // The edit manager is given the rate and returns match data. If that data is not a
            // string-keyed dictionary, or has no player_ary, both lists stay empty and an empty
            // list string is sent.
            System.Collections.IDictionary maching_obj = ((HarfTimeEditManager)HarfTimeEditManager.Instance).UpdateLeagueCharaStamina(_recoveryPointRate);
            IDictionary<string, object> maching_data = maching_obj as IDictionary<string, object>;

            List<string> grobal_man_id_list = new List<string>();
            List<string> stamina_list = new List<string>();

            if (maching_data != null && maching_data.ContainsKey("player_ary"))
            {
                // The two lists are filled in step, one entry per player, so index i in both
                // refers to the same player. A missing key adds an empty string rather than
                // skipping the player.
                Dictionary<string, object> player_obj_ary = (Dictionary<string, object>)maching_data["player_ary"];
                foreach (string target_data in player_obj_ary.Keys)
                {
                    Dictionary<string, object> player_obj = player_obj_ary[target_data] as System.Collections.Generic.Dictionary<string, object>;
                    string tmp_man_id = string.Empty;
                    string tmp_stamina = string.Empty;
                    if(player_obj.ContainsKey("owner_user_id") && player_obj.ContainsKey("man_id")){
                        // The global id is built from the owner user id and the man id together.
                        tmp_man_id = LeagueGame2.LeagueUtil.GetGlobalManId((int)player_obj["owner_user_id"], (int)player_obj["man_id"]);
                    }
                    if( player_obj.ContainsKey("stamina")){
                        tmp_stamina = player_obj["stamina"].ToString();
                    }
                    grobal_man_id_list.Add(tmp_man_id);
                    stamina_list.Add(tmp_stamina);
                }
            }

            string query_str = string.Empty;
            for( int i=0; i<grobal_man_id_list.Count; i++ ){
                // Each pair is wrapped in its own bars. For example, ids A and B with stamina 80
                // and 60 give "|A,80||B,60|".
                query_str += "|" + grobal_man_id_list[i] + "," + stamina_list[i] +"|";
            }
            query["man_id_stamina_list"] = query_str;

            // リクエスト開始
            http_loader.Startup();
            // The key "php1" is the name used below to fetch this request's response.
            http_loader.AddRequest("php1", Common.GetWebServerURL("web/deck/exe_harftime_stamina_recovery.php"), query, HttpRequest2.SIMPLE_MODE.NONE);
            http_loader.StartRequest();
            // リクエスト終了チェック
            while (http_loader.IsCmpAll() == false)
            {
                // Yields one frame per check until every queued request is done.
                yield return 0;
            }

            // レスポンス取得
            Dictionary<string, object> ret_data = http_loader.GetResponceData("php1");

            // スタミナアップ
            ((HarfTimeEditManager)HarfTimeEditManager.Instance).SetLeagueCharaStamina();

            // バーチャルカレンシー更新処理
            if (ret_data.ContainsKey("virtual_currancy_data"))
            {
                // The currency data is updated only when the response contains it.
                GameMgr.GetInstance().SetVitrualCurrancyData(ret_data["virtual_currancy_data"]);
            }

            // 回復の演出
            ((HarfTimeEditManager)HarfTimeEditManager.Instance).SetRecoveryEffect();
            ((HarfTimeEditManager)HarfTimeEditManager.Instance).SetDispHeart();

            // The flag is cleared before closing so the next OK press can send again.
            _isRecovering = false;
            Off();
        }

        /// <summary>
        /// ウィンドウを開く
        /// </summary>
        public void Open()
        {
            // 回復前ハート数
            UserItemHolder itemHolder = Singleton<UserItemHolder>.GetInstance();
            // The heart count is read as item id "1".
            int itemNum = itemHolder.GetItemNum(1.ToString());
            // Counts get thousands separators, so 1234 shows as "1,234".
            _textHeartBefore.SetText(String.Format("{0:#,0}", itemNum));
            // 回復後ハート数
            _textHeartAfter.SetText(String.Format("{0:#,0}", itemNum - _needHeart));
            // 購入ボタンは必要に応じて非表示にする
            if (itemNum >= _needHeart)
            {
                // Example: with 45 hearts, 45 minus 30 shows 15 and only OK is offered. With 12
                // hearts the after count shows -18 and only the buy button is offered.
                _btnOk.SetVisible(true);
                _btnBuy.SetVisible(false);
            }
            else
            {
                _btnOk.SetVisible(false);
                _btnBuy.SetVisible(true);
            }
            On();
        }

    }
}
