/*
 * Fetches the player's match records from the game server and keeps them in memory for menus to
 * read. LoadRecordData queues one request and starts a coroutine on the given MonoBehaviour. That
 * coroutine waits for the loader, fills the user summary, a nested record table and the item and
 * skill lists, then calls the success callback. Until then, GetUserRecordData returns a fresh
 * default object, GetRecordData returns empty records, and the lists are empty. The response is
 * read without checks, so each expected key must be present with the expected type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// The class extends MonoBehaviour, but LoadRecordData runs its coroutine on the caller's
    /// MonoBehaviour, not on this one.
    /// </summary>
    public class StdRecord : MonoBehaviour
    {

        //1league(CPU戦)
        public const int TYPE_LEAGUE = 0;
        //2対人戦（エキジビジョン)
        public const int TYPE_EXHIBITION = 1;

        // 戦歴データ
        private UserRecordData _user_record_data;

        // 戦歴データ
        private Dictionary<int, Dictionary<int, Dictionary<int, RecordData>>> _record_data = new Dictionary<int, Dictionary<int, Dictionary<int, RecordData>>>();

        // アイテムデータ.
        private List<RecordItemData> _user_record_item_data = new List<RecordItemData>(); 
        // スキルデータ.
        private List<RecordSkillData> _user_record_skill_data = new List<RecordSkillData>();

        /// <summary>
        /// ユーザ戦歴データを取得
        /// </summary>
        /// <returns></returns>
        public UserRecordData GetUserRecordData()
        {
            // Until a load has set _user_record_data, every call returns a new default object with
            // -1 counts and a null begin time, so changes made to that object are not kept.
            return (_user_record_data == null) ? new UserRecordData() : _user_record_data;
        }

        /// <summary>
        /// 戦歴データを取得(見つからなかった場合は、新規データ作成)
        /// </summary>
        /// <param name="a_user_id"></param>
        /// <param name="a_type"></param>
        /// <param name="a_date"></param>
        /// <returns></returns>
        public RecordData GetRecordData(int a_user_id, int a_type, int a_date)
        {
            // Each level of the user, type and date nesting is checked before it is indexed, so a
            // missing key never throws.
            if (_record_data.ContainsKey(a_user_id) && _record_data[a_user_id].ContainsKey(a_type) && _record_data[a_user_id][a_type].ContainsKey(a_date))
            {
                return _record_data[a_user_id][a_type][a_date];
            }
            // The empty record is not stored, so two calls for the same missing key return
            // different objects, each with zero counts and averages.
            return new RecordData(a_user_id, a_type, a_date);
        }

        /// <summary>
        /// ユーザスキル戦歴データを取得
        /// </summary>
        /// <returns></returns>
        public List<RecordSkillData> GetSkillRecordData()
        {
            // Returns the live list; a second load clears it and fills it again.
            return _user_record_skill_data;
        }

        /// <summary>
        /// ユーザアイテム戦歴データを取得
        /// </summary>
        /// <returns></returns>
        public List<RecordItemData> GetItemRecordData()
        {
            return _user_record_item_data;
        }

        /// <summary>
        /// データ取得を行う.
        /// </summary>
        /// <param name="a_mono_behaviour"></param>
        /// <param name="a_http_loader"></param>
        /// <param name="a_success_method">成功時に呼ぶメソッド</param>
        public void LoadRecordData(MonoBehaviour a_mono_behaviour, HttpLoader a_http_loader, Action a_success_method)
        {
            // The path is relative; Common.GetWebServerURL turns it into the full URL when the
            // request is added.
            string url = "web/gamerecord/get_data.php";
            // This map stays empty, so the request carries no parameters.
            Dictionary<string, object> req_save_param_map = new Dictionary<string, object>();

            // メニューのテンポラリデータ取得
            GameLib.GameMgr.GetInstance().RequestMenuResponse();

            // Startup, AddRequest and StartRequest run in that order. The coroutine later fetches
            // the response by the same "get_data" key, so the two strings must match.
            a_http_loader.Startup();
            a_http_loader.AddRequest("get_data", Common.GetWebServerURL(url), req_save_param_map, HttpRequest2.SIMPLE_MODE.NONE, true);
            a_http_loader.StartRequest();

            // The coroutine runs on a_mono_behaviour, so Unity stops it if that object's
            // GameObject is destroyed or deactivated before the response arrives.
            a_mono_behaviour.StartCoroutine(LoadRecordDataCoroutine(a_http_loader, a_success_method));
        }
        private System.Collections.IEnumerator LoadRecordDataCoroutine(HttpLoader a_http_loader, Action a_success_method)
        {
            // Polls once per frame until every request on the loader has completed. There is no
            // timeout, so the loop waits as long as the loader reports pending work.
            while (!a_http_loader.IsCmpAll())
            {
                yield return 0; // 待つ
            }

            // The menu and common footer are set up after the response arrives but before the data
            // is parsed.
            GameLib.GameMgr.GetInstance().InitStartMenu();
            GameLib.GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);

            // 結果を取得する.なおエラー処理は行わない
            Dictionary<string, object> ret_data = a_http_loader.GetResponceData("get_data");

            // ユーザ戦歴のセット
            _user_record_data = new UserRecordData((Dictionary<string, object>)ret_data["user_record_data"]);


            // 戦歴データの作成.
            foreach (Dictionary<string, object> data in ((Dictionary<string, object>)ret_data["record_data"]).Values)
            {
                RecordData tmp_data = new RecordData(data);
                // Builds the nested table keyed by user ID, then type, then date, creating each
                // inner dictionary the first time its key appears.
                if (!_record_data.ContainsKey(tmp_data._user_id))
                {
                    _record_data.Add(tmp_data._user_id, new Dictionary<int, Dictionary<int, RecordData>>());
                }
                if (!_record_data[tmp_data._user_id].ContainsKey(tmp_data._type))
                {
                    _record_data[tmp_data._user_id].Add(tmp_data._type, new Dictionary<int, RecordData>());
                }
                // The indexer is used, not Add, so a duplicate user, type and date replaces the
                // earlier record. The table is never cleared, so keys missing from this response
                // keep their records from an earlier load.
                _record_data[tmp_data._user_id][tmp_data._type][tmp_data._date] = tmp_data;
            }

            // アイテム戦歴データの作成.
            _user_record_item_data.Clear();
            // Only the dictionary values are used. The keys of pos_item_data and pos_skill_data
            // are ignored, and the entries keep the dictionary's enumeration order.
            foreach (Dictionary<string, object> data in ((Dictionary<string, object>)ret_data["pos_item_data"]).Values)
            {
                RecordItemData item_data = new RecordItemData(data);
                // The item and skill lists are cleared first, so each load replaces their entries.
                _user_record_item_data.Add(item_data);
            }

            // スキル戦歴データの作成.
            _user_record_skill_data.Clear();
            foreach (Dictionary<string, object> data in ((Dictionary<string, object>)ret_data["pos_skill_data"]).Values)
            {
                RecordSkillData tmp_skill_data = new RecordSkillData(data);
                _user_record_skill_data.Add(tmp_skill_data);
            }

            Common.Log2("data end",1);
            yield return 0; // 待つ(なぜかこれがないとエラー表示が一個多くでる)

            // The callback is optional; with null the load simply finishes.
            if (a_success_method != null)
            {
                a_success_method();
            }
            yield return 0; // 待つ(なぜかこれがないとエラー表示が一個多くでる)
        }

        /// <summary>
        /// ユーザー対戦静的データ
        /// </summary>
        public class UserRecordData
        {
            public string _begin_time;          // ゲームID発行日時
            public int _now_friend = -1;        // 現在のフレンド数
            public int _next_exp = -1;          // 次のレベルまでのEXP値

            /// <summary>
            /// データ作成
            /// </summary>
            /// <param name="a_data">データ</param>
            public UserRecordData(){}
            /// <summary>
            /// Each value is cast directly, so begin_time must be a string or null and the two
            /// counts must be boxed ints; a long or a string there throws InvalidCastException.
            /// </summary>
            public UserRecordData(Dictionary<string, object> a_data)
            {
                _begin_time = (string)a_data["begin_time"];
                _now_friend = (int)a_data["now_friend"];
                _next_exp = (int)a_data["next_exp"];
            }
        }

        /// <summary>
        /// 対戦静的データ
        /// </summary>
        public class RecordData
        {
            public int _user_id;                // ユーザID
            public int _type;                   // 対戦タイプ
            public int _date;                   // 日時
            public long _game;                  // 試合数
            public long _win;                   // 勝ち数
            public long _lose;                  // 負け数
            public long _draw;                  // 引き分け数
            public long _point;                 // 獲得点数
            public long _lost;                  // 失点数
            public float _winning_ave;          // 勝率
            public float _point_ave;            // 平均点数
            public float _lost_ave;             // 平均失点数

            /// <summary>
            /// データ作成
            /// </summary>
            /// <param name="a_data">データ</param>
            public RecordData(Dictionary<string, object> a_data)
            {
                // The IDs are cast directly and must be boxed ints. The counts go through ToString
                // and long.Parse, so they accept any numeric type or a numeric string.
                _user_id = (int)a_data["user_id"];
                _type = (int)a_data["type"];
                _date = (int)a_data["date"];
                _game = long.Parse(a_data["game"].ToString());
                _win = long.Parse(a_data["win"].ToString());
                _lose = long.Parse(a_data["lose"].ToString());
                _draw = long.Parse(a_data["draw"].ToString());
                _point = long.Parse(a_data["point"].ToString());
                _lost = long.Parse(a_data["lost"].ToString());
                // Common.Average computes all three from the totals over _game; only the win value
                // is multiplied by 100, and the point and lost values are left as returned.
                _winning_ave = Common.Average(_win, _game, 2) * 100;
                _point_ave = Common.Average(_point, _game, 2);
                _lost_ave = Common.Average(_lost, _game, 2);
            }

            // 空データ作成.
            public RecordData(int a_user_id, int a_type, int a_date)
            {
                // Counts and averages stay at zero; GetRecordData returns this form for a key that
                // has no data.
                _user_id = a_user_id;
                _type = a_type;
                _date = a_date;
            }
        }

        /// <summary>
        /// アイテム対戦静的データ
        /// </summary>
        public class RecordItemData
        {
            public int _item_id;                // アイテムID
            public int _item_category;          // アイテムカテゴリ情報
            public string _item_name;           // アイテム名
            public string _item_text;           // 説明文
            public int _max_num;                // 最大所持数
            public int _sort_no;                // 並び順
            public string _image_id;            // 画像ID
            public string _start_time;          // 登録開始日時
            public string _end_time;            // 登録終了日時
            public int _item_num;               // ユーザアイテム数

            /// <summary>
            /// データ作成
            /// </summary>
            /// <param name="a_data">データ</param>
            public RecordItemData(Dictionary<string, object> a_data)
            {
                _item_id = (int)a_data["item_id"];
                _item_category = (int)a_data["item_category"];
                _item_name = a_data["item_name"].ToString();
                _item_text = a_data["item_text"].ToString();
                _max_num = (int)a_data["max_num"];
                _sort_no = (int)a_data["sort_no"];
                _image_id = a_data["image_id"].ToString();
                // Start and end times stay null when the value is null. The key itself must still
                // exist, or the indexer throws KeyNotFoundException.
                _start_time = null;
                if (a_data["start_time"] != null) _start_time = a_data["start_time"].ToString();
                _end_time = null;
                if (a_data["end_time"] != null) _end_time = a_data["end_time"].ToString();
                _item_num = (int)a_data["item_num"];
            }
        }

        /// <summary>
        /// ユーザスキル対戦データ
        /// </summary>
        public class RecordSkillData
        {
            public SkillData _skill_data;       // スキルデータ
            public int _skill_use_flg;          // 使用回数

            /// <summary>
            /// データ作成
            /// </summary>
            /// <param name="a_data">データ</param>
            public RecordSkillData(Dictionary<string, object> a_data)
            {
                // Stores the SkillData object the game manager returns for the ID, not the ID
                // itself.
                _skill_data = GameLib.GameMgr.GetInstance().GetSkillData((int)a_data["skill_id"]);
                _skill_use_flg = (int)a_data["use_flg"];
            }
        }
    }
}
