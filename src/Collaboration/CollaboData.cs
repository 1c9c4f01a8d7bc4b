/*
 * Turns decoded server responses, given as string-keyed dictionaries, into plain data objects for
 * the collaboration screens. OpenResponseData reads status flags and a nested colabo_info block.
 * RewardResponseData builds one RewardData per entry of trigger_info. Each field is read only when
 * its key is present, so absent keys leave false, zero or null. RewardData also turns the packed
 * reward string into an ObjectData and exposes status checks and an icon sprite for it.
 */
using System;
using System.Collections.Generic;
using GameLib;

namespace Collaboration
{
    /// <summary>
    /// open応答電文
    /// </summary>
    public class OpenResponseData
    {
        /// <summary>
        /// ステータス
        /// </summary>
        public bool _status;

        /// <summary>
        /// 登録済みか
        /// </summary>
        public bool _isRegist;

        /// <summary>
        /// アクション開催中か
        /// </summary>
        public bool _is_colabo_period;

        /// <summary>
        /// アクション開始可能時間
        /// </summary>
        public string _start_date;

        /// <summary>
        /// アクション終了可能時間
        /// </summary>
        public string _end_date;

        /// <summary>
        /// トバナーURL
        /// </summary>
        public string _top_banner;

        /// <summary>
        /// ダウンロードバナーURL
        /// </summary>
        public string _download_banner;

        /// <summary>
        /// アプリリンク用URL
        /// </summary>
        public string _app_url;

        /// <summary>
        /// 案件ID
        /// </summary>
        public string _appId;

        /// <summary>
        /// CPNコード
        /// </summary>
        public string _cpn;

        public OpenResponseData(Dictionary<string, object> data)
        {
            if (data.ContainsKey("colabo_ok"))
            {
                // Parsing goes through ToString, so both boolean values and strings such as "true"
                // or "False" parse. Any other text throws FormatException.
                _status = Boolean.Parse(data["colabo_ok"].ToString());
            }
            if (data.ContainsKey("is_cropro_regist"))
            {
                _isRegist = Boolean.Parse(data["is_cropro_regist"].ToString());
            }
            if (data.ContainsKey("is_colabo_period"))
            {
                _is_colabo_period = Boolean.Parse(data["is_colabo_period"].ToString());
            }
            if (data.ContainsKey("colabo_info"))
            {
                // colabo_info must itself be a string-keyed dictionary, or the cast throws
                // InvalidCastException.
                Dictionary<string, object> info = (Dictionary<string, object>)data["colabo_info"];
                if (info.ContainsKey("start_date"))
                {
                    _start_date = info["start_date"].ToString();
                }
                if (info.ContainsKey("end_date"))
                {
                    _end_date = info["end_date"].ToString();
                }
                // Banner and link keys may be present with a null value. In that case the field
                // stays null instead of holding text.
                if (info.ContainsKey("top_banner") && info["top_banner"] != null)
                {
                    _top_banner = info["top_banner"].ToString();
                }
                if (info.ContainsKey("download_banner") && info["download_banner"] != null)
                {
                    _download_banner = info["download_banner"].ToString();
                }
                if (info.ContainsKey("app_url") && info["app_url"] != null)
                {
                    _app_url = info["app_url"].ToString();
                }
                if (info.ContainsKey("app_id"))
                {
                    _appId = info["app_id"].ToString();
                }
                if (info.ContainsKey("cpn"))
                {
                    _cpn = info["cpn"].ToString();
                }
            }
        }
    }

    /// <summary>
    /// 報酬一覧応答電文
    /// </summary>
    public class RewardResponseData
    {
        /// <summary>
        /// 報酬データ
        /// </summary>
        public List<RewardData> _reward_data_list = new List<RewardData>();

        public RewardResponseData(Dictionary<string, object> data)
        {
            if (data.ContainsKey("trigger_info"))
            {
                // The keys of trigger_info are dropped. Only each value, which must be a
                // dictionary, becomes a RewardData.
                foreach (var act1 in (Dictionary<string, object>)data["trigger_info"])
                {
                    RewardData rewardData = new RewardData((Dictionary<string, object>)act1.Value);
                    _reward_data_list.Add(rewardData);
                }
            }
        }
    }

    /// <summary>
    /// 報酬データ
    /// </summary>
    public class RewardData
    {
        /// <summary>
        /// 必要メッセージ
        /// </summary>
        public string _message;

        /// <summary>
        /// オブジェクトデータ
        /// </summary>
        public ObjectData _obj_data;

        /// <summary>
        /// ステータス
        /// </summary>
        public int _status;

        public RewardData(Dictionary<string, object> data)
        {
            if (data.ContainsKey("text"))
            {
                _message = data["text"].ToString();
            }
            if (data.ContainsKey("reward"))
            {
                // The reward string may decode to several objects, but only the first one is used.
                List<ObjectManager.ObjectData> reward = ObjectManager.DecodeObject(data["reward"].ToString());
                var rew_data = reward[0];
                if (rew_data._type == ((int)ObjectManager.OBJ_TYPE.CHARA))
                {
                    // A character reward packs id, costume and pose into one number. CharaFormat
                    // splits it into the three parts stored here.
                    Dictionary<string, int> chara_data = StdChara.CharaFormat((int)rew_data._id);
                    _obj_data = new ObjectData(rew_data._type, chara_data["chara_id"], null);
                    _obj_data._chara_costume = chara_data["costume"];
                    _obj_data._chara_pose = chara_data["pose"];
                }
                else if (rew_data._type == ((int)ObjectManager.OBJ_TYPE.ITEM))
                {
                    _obj_data = new ObjectData(rew_data._type, (int)rew_data._id, null);
                }
                else if (rew_data._type == (int)ObjectManager.OBJ_TYPE.G)
                {
                    // A G reward ignores the decoded id and stores the fixed id 4.
                    _obj_data = new ObjectData(rew_data._type, 4, null);
                }
                // The count is copied for every kind handled above.
                _obj_data._num = rew_data._num;
            }
            if (data.ContainsKey("status"))
            {
                // Int32.Parse throws FormatException for non-numeric status text.
                _status = Int32.Parse(data["status"].ToString());
            }
        }

        /// <summary>
        /// NEWが添付されるステータスであるか
        /// </summary>
        /// <returns></returns>
        public bool IsNew()
        {
            // Status 1 alone marks a reward as new. Together with IsComplete, status 0 is neither
            // new nor complete, 1 is both, and 2 or more is complete but not new.
            return _status == 1;
        }

        /// <summary>
        /// 達成済みであるか
        /// </summary>
        /// <returns></returns>
        public bool IsComplete()
        {
            return _status >= 1;
        }

        /// <summary>
        /// アイコンスプライト取得
        /// </summary>
        /// <returns></returns>
        public UnityEngine.Sprite GetIconSprite()
        {
            if (_obj_data._type == ((int)ObjectManager.OBJ_TYPE.CHARA))
            {
                return SpriteManager.SetSprite_CharaIcon(_obj_data._id, _obj_data._chara_pose, _obj_data._chara_costume);
            }
            // Non-character rewards cast the object type straight to Resource.Type, so the two
            // enumerations must share numeric values for the icon path to match.
            return SpriteManager.SetSprite(Resource.GetPath((Resource.Type)_obj_data._type, Resource.Kind.Icon, _obj_data._id));
        }
    }
}
