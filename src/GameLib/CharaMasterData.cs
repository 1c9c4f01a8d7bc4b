/*
 * Holds one character's master record and profile, each copied field by field from a string-keyed
 * dictionary into public fields. It also adds up an event bonus value for display. CharaMasterData
 * puts its stats into numbered slots of _param and _max_param. Its special-param methods combine
 * EventCharaDataMgr records for this _chara_id with event periods from EventDataMgr, and
 * GetSpecialTotalParam calls GetSpecialParam, so the filters given to it narrow both.
 * CharaProfData is filled on its own by a switch over whatever keys its source holds.
 */
using System.Collections.Generic;
using System;

using GameLib;

namespace GameLib
{
    public class CharaMasterData
    {

        public int _chara_id;
        public string _name;
        public string _furigana;
        public string _ruby;
        public int _rarity;
        public int _rank;
        public int _type;
        public string _good_item;
        public string _hate_item;
        public int _job_id;
        public string _release_date;
        public int _venus_skill_id;
        /// <summary>
        /// Base stats by slot, as filled by the dictionary constructor: 0 shoot, 1 dribble, 2 pass,
        /// 3 technic, 4 stamina, 5 recovery, 6 company, 7 stadium, 8 clubhouse.
        /// </summary>
        public Dictionary<int, int> _param = new Dictionary<int, int>();
        /// <summary>
        /// Upper stats in slots 0 to 3, matching shoot, dribble, pass and technic in _param; no
        /// other slot is filled here.
        /// </summary>
        public Dictionary<int, int> _max_param = new Dictionary<int, int>();
        public int _rotate_flg = 1;

        /// <summary>
        /// Empty record with _chara_id -1 and blank strings, unlike the dictionary constructor,
        /// which leaves a missing id at 0 and missing strings null.
        /// </summary>
        public CharaMasterData()
        {
            _chara_id = -1;
            _name = string.Empty;
            _furigana = string.Empty;
            _ruby = string.Empty;
        }

        public CharaMasterData(object a_src)
        {
            // a_src must be a Dictionary<string, object>; for any other type or null, as yields
            // null and the first ContainsKey throws NullReferenceException.
            Dictionary<string, object> wDic = a_src as Dictionary<string, object>;
            if (wDic.ContainsKey("chara_id"))
            {
                // The (int) cast unboxes, so the stored value must be a boxed int exactly; a boxed
                // long or a numeric string throws InvalidCastException.
                _chara_id = (int)wDic["chara_id"];
            }
            if (wDic.ContainsKey("name"))
            {
                _name = wDic["name"].ToString();
            }
            if (wDic.ContainsKey("furigana"))
            {
                _furigana = wDic["furigana"].ToString();
            }
            if (wDic.ContainsKey("ruby"))
            {
                _ruby = wDic["ruby"].ToString();
            }
            if (wDic.ContainsKey("rarity"))
            {
                _rarity = (int)wDic["rarity"];
            }
            if (wDic.ContainsKey("rank"))
            {
                _rank = (int)wDic["rank"];
            }
            if (wDic.ContainsKey("type"))
            {
                _type = (int)wDic["type"];
            }
            if (wDic.ContainsKey("shoot"))
            {
                // An absent stat key leaves its slot out of _param rather than storing 0.
                _param[0] = (int)wDic["shoot"];
            }
            if (wDic.ContainsKey("dribble"))
            {
                _param[1] = (int)wDic["dribble"];
            }
            if (wDic.ContainsKey("pass"))
            {
                _param[2] = (int)wDic["pass"];
            }
            if (wDic.ContainsKey("technic"))
            {
                _param[3] = (int)wDic["technic"];
            }
            if (wDic.ContainsKey("stamina"))
            {
                _param[4] = (int)wDic["stamina"];
            }
            if (wDic.ContainsKey("recovery"))
            {
                _param[5] = (int)wDic["recovery"];
            }
            if (wDic.ContainsKey("company"))
            {
                _param[6] = (int)wDic["company"];
            }
            if (wDic.ContainsKey("stadium"))
            {
                _param[7] = (int)wDic["stadium"];
            }
            if (wDic.ContainsKey("clubhouse"))
            {
                _param[8] = (int)wDic["clubhouse"];
            }
            if (wDic.ContainsKey("max_shoot"))
            {
                _max_param[0] = (int)wDic["max_shoot"];
            }
            if (wDic.ContainsKey("max_dribble"))
            {
                _max_param[1] = (int)wDic["max_dribble"];
            }
            if (wDic.ContainsKey("max_pass"))
            {
                _max_param[2] = (int)wDic["max_pass"];
            }
            if (wDic.ContainsKey("max_technic"))
            {
                _max_param[3] = (int)wDic["max_technic"];
            }
            if (wDic.ContainsKey("good_item"))
            {
                _good_item = wDic["good_item"].ToString();
            }
            if (wDic.ContainsKey("hate_item"))
            {
                _hate_item = wDic["hate_item"].ToString();
            }
            if (wDic.ContainsKey("job_id"))
            {
                _job_id = (int)wDic["job_id"];
            }
            if (wDic.ContainsKey("release_date"))
            {
                _release_date = wDic["release_date"].ToString();
            }
            if (wDic.ContainsKey("venus_skill_id"))
            {
                // Unlike the int fields above, these two go through ToString and int.Parse, so a
                // boxed int, a long or the string "12" all work; text that is not an integer
                // throws FormatException.
                _venus_skill_id = int.Parse(wDic["venus_skill_id"].ToString());
            }
            if (wDic.ContainsKey("rotate_flg"))
            {
                // Without this key _rotate_flg keeps its initializer value of 1.
                _rotate_flg = int.Parse(wDic["rotate_flg"].ToString());
            }
        }

        /// <summary>
        /// Builds event id to (special type to value for a_rarity) from EventCharaDataMgr's data
        /// for this character at the given pose and costume; a null a_event_id or a_type means no
        /// filter at that level.
        /// </summary>
        protected Dictionary<int, Dictionary<int, int>> GetSpecialParam(
            StdChara.RARITY a_rarity = StdChara.RARITY.NONE,
            List<int> a_event_id = null,
            List<int> a_type = null,
            int a_pose = 0,
            int a_costume = 0)
        {
            Dictionary<int, Dictionary<int, int>> wSpecialParam = new Dictionary<int, Dictionary<int, int>>();

            // イベント特別ステータス情報を取得
            Dictionary<int, Dictionary<int, EventCharaData>> wEventParamAry = EventCharaDataMgr.GetInstance().GetEventCharaDataAry(_chara_id, a_pose, a_costume, false);

            foreach (int wEventId in wEventParamAry.Keys)
            {
                // イベントID条件があれば指定されたIDかどうかを確認
                if (a_event_id != null && !a_event_id.Contains(wEventId))
                {
                    continue;
                }

                // The event entry is added before its types are filtered, so an event whose types
                // are all excluded still appears with an empty inner dictionary; the keys come
                // from a dictionary, so Add never meets a duplicate.
                wSpecialParam.Add(wEventId, new Dictionary<int, int>());
                foreach (int wEventType in wEventParamAry[wEventId].Keys)
                {
                    // 特別ステータス種類条件があれば指定された種類かどうかを確認
                    if (a_type != null && !a_type.Contains(wEventType))
                    {
                        continue;
                    }
                    wSpecialParam[wEventId].Add(wEventType, wEventParamAry[wEventId][wEventType].GetParam(a_rarity));
                }
            }

            return wSpecialParam;
        }

        /// <summary>
        /// 特別ステータス増分取得先表示用の加算
        /// </summary>
        /// <param name="a_rarity"></param>
        /// <param name="a_event_id"></param>
        /// <param name="a_type"></param>
        /// <returns></returns>
        public int GetSpecialTotalParam(
            StdChara.RARITY a_rarity = StdChara.RARITY.NONE,
            List<int> a_event_id = null,
            List<int> a_type = null,
            int a_pose = 0,
            int a_costume = 0)
        {
            // Walks the filtered events in dictionary order, skipping unknown and currently
            // inactive ones; the first event that carries the event-point type decides the result
            // and ends the loop, so later events are never added.
            int wTotalParam = 0;

            Dictionary<int, Dictionary<int, int>> wSpecialParam = GetSpecialParam(a_rarity, a_event_id, a_type, a_pose, a_costume);
            foreach (int wEventId in wSpecialParam.Keys)
            {
                EventDataMgr.OneEventData wData = Singleton<EventDataMgr>.GetInstance().GetEventData(wEventId);
                if (wData == null)
                {
                    continue;
                }
                // 期間外のイベント
                if(!wData.IsActiveEvent(TimeManager.GetNowDateTime(false)))
                {
                    continue;
                }

                // 取得先表示用の加算
                // イベントポイント
                int wPointType = int.Parse(Def.GetConstData(Def.CHARA_SPECIAL_TYPE_EVENT_PT));
                // wTotalParam is still 0 here and the loop breaks right after, so only one event's
                // value counts: 150 gives 50, 80 or 100 gives 0, and 1200 gives 1100, capped to
                // 999.
                if (wSpecialParam[wEventId].ContainsKey(wPointType))
                {
                    wTotalParam += wSpecialParam[wEventId][wPointType];
                    // 加算しすぎたときは減算
                    wTotalParam = wTotalParam > 100 ? wTotalParam - 100 : 0;

                    // 取得先表示用の加算は上限を超えない
                    wTotalParam = UnityEngine.Mathf.Min(wTotalParam, 999);
                    break;
                }
            }
            
            // Stays 0 when no active event has the event-point type.
            return wTotalParam;
        }
    }

    /**
    * @class	キャラデータ、詳細データ
    */
    public class CharaProfData
    {
        public int _chara_id;
        public string _nickname;
        public string _age;
        public string _hight;
        public string _weight;
        public string _size;
        public string _birthday;
        public string _blood;
        public string _birthplace;
        public string _hobby;
        public string _comment;
        public string _voice_actor;

        /// <summary>
        /// Each key is matched by exact name; unknown keys are ignored, and fields without a key
        /// stay null, or 0 for _chara_id. As in CharaMasterData, a non-dictionary a_src makes wDic
        /// null and the loop throws.
        /// </summary>
        public CharaProfData(object a_src)
        {
            //リストから再生してくる場合
            Dictionary<string, object> wDic = a_src as Dictionary<string, object>;

            //キーそれぞれを取り出す
            foreach (string wKey in wDic.Keys)
            {
                switch (wKey)
                {
                    case "chara_id":
                        // Same unboxing rule as CharaMasterData: chara_id must be a boxed int.
                        _chara_id = (int)wDic["chara_id"];
                        break;
                    case "nickname":
                        // ToString on a null value throws NullReferenceException, so each string
                        // key that is present needs a non-null value.
                        _nickname = wDic["nickname"].ToString();
                        break;
                    case "age":
                        _age = wDic["age"].ToString();
                        break;
                    case "hight":
                        _hight = wDic["hight"].ToString();
                        break;
                    case "weight":
                        _weight = wDic["weight"].ToString();
                        break;
                    case "size":
                        _size = wDic["size"].ToString();
                        break;
                    case "birthday":
                        _birthday = wDic["birthday"].ToString();
                        break;
                    case "blood":
                        _blood = wDic["blood"].ToString();
                        break;
                    case "birthplace":
                        _birthplace = wDic["birthplace"].ToString();
                        break;
                    case "hobby":
                        _hobby = wDic["hobby"].ToString();
                        break;
                    case "comment":
                        _comment = wDic["comment"].ToString();
                        break;
                    case "voice_actor":
                        _voice_actor = wDic["voice_actor"].ToString();
                        break;
                }
            }
        }
    }
}
