/*
 * Holds one character's ranking figures, filled from a parsed response object whose keys match the
 * field names without the leading underscore.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameLib
{
    /// <summary>
    /// キャラのランキングデータ
    /// </summary>
    public class CharaRankingData
    {
        //chara_idらしい
        public int _chara_id;
        //今月のファン
        public int _this_month_fan;
        //先月のファン
        public int _last_month_fan;
        //今月の順位
        public String _this_chara_rank;
        //先月の順位
        public String _last_chara_rank;
        //支援絵に選ばれた回数順位
        public String _contribute_rank;
        //データが作られた日付。個別のものなので、キャラのキャッシュデータではない
        public DateTime _get_time;

        public CharaRankingData()
        {
        }        

        public CharaRankingData(System.Object a_data)
        {
            InitMetaData(a_data);
        }

        public void InitMetaData(System.Object meta_obj)
        {
            // Anything that is not a string-to-object dictionary leaves every field at its
            // default, and a missing key leaves its field unchanged.
            var meta_dic = meta_obj as Dictionary<string, System.Object>;
            if(meta_dic == null)
            {
                return;
            }
            if(meta_dic.ContainsKey("chara_id"))
            {
                // The unboxing cast needs a boxed int; a value boxed as another numeric type, such
                // as long, throws InvalidCastException.
                _chara_id = (int)meta_dic["chara_id"];
            }
            if(meta_dic.ContainsKey("this_month_fan"))
            {
                _this_month_fan = (int)meta_dic["this_month_fan"];
            }
            if(meta_dic.ContainsKey("last_month_fan"))
            {
                _last_month_fan = (int)meta_dic["last_month_fan"];
            }
            if(meta_dic.ContainsKey("this_chara_rank"))
            {
                // Ranks are kept as the text from ToString, so a numeric rank arrives as its
                // digits.
                _this_chara_rank = meta_dic["this_chara_rank"].ToString();
            }
            if(meta_dic.ContainsKey("last_chara_rank"))
            {
                _last_chara_rank = meta_dic["last_chara_rank"].ToString();
            }
            if (meta_dic.ContainsKey("contribute_rank"))
            {
                _contribute_rank = meta_dic["contribute_rank"].ToString();
            }
            if(meta_dic.ContainsKey("get_time"))
            {
                _get_time = TimeManager.String2DateTime(meta_dic["get_time"].ToString());
            }
        }
    }

}
