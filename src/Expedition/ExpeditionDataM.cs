/*
 * Master data for expedition levels. LoadGetExpeditionDataMList_fromFile reads the local DB file
 * into a dictionary and builds one object per entry, filling its fields through
 * Common.SetMemberValue_fromMetaObj.
 */
using System.Collections.Generic;
using System;


namespace Expedition
{
    public class ExpeditionDataM
    {
        public Int32 _expedition_id;     //!< ID
        public Int32 _expedition_lv;     //!< レベル
        public Int32 _member_num;         //!< 編成人数
        public Int32 _boost_param;
        public Int32 _need_use_charge;
        public Int32 _goods_update_limit;
        public Int32 _common_update_limit;
        public Int32 _common_reset_use_num;
        public Int32 _need_time;         //!< 帰還する時間(s)　
        public Int32 _reward_exp;

        public string _reward_item;
        public string _lv_up_reward_item;

        public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
        {
            Common.SetMemberValue_fromMetaObj(this, meta_obj);
        }

        //! 冒険マスタ情報取得
        public static List<ExpeditionDataM> LoadGetExpeditionDataMList_fromFile()
        {
            // A missing file or a non-zero load status returns an empty list. An exception returns
            // whatever entries were added before it, so callers never get null.
            List<ExpeditionDataM> _expedition_data_m_list = new List<ExpeditionDataM>();
            try
            {
                int ret = 0;

                string file_path = Common.GetLocalInstallFilePath("db/expedition_data_m.dat");
                if (!System.IO.File.Exists(file_path))
                {
                    return _expedition_data_m_list;
                }

                // LoadLocalDBFile_toDicionary()の呼び出しでDBを読み込んでいる

                System.Collections.Generic.Dictionary<string, object> db_data =
                    ObretiaFile.LoadLocalDBFile_toDicionary(file_path, "YOUR_DB_FILE_KEY", out ret);

                if (ret != 0)
                {
                    return _expedition_data_m_list;
                }

                // Each top-level value is one record. Its key is not used, and the list follows
                // the dictionary's enumeration order.
                IDictionary<string, object> list_array = db_data;

                foreach (KeyValuePair<string, object> list in list_array)
                {
                    ExpeditionDataM _data_m = new ExpeditionDataM();
                    // A value that is not a dictionary is passed on as null.
                    _data_m.SetData_fromMetaObj(list.Value as IDictionary<string, object>);

                    _expedition_data_m_list.Add(_data_m);
                }

                return _expedition_data_m_list;
            }
            catch (Exception)
            {

            }
            // Exceptions are swallowed above, so this hands back the list as filled so far.
            return _expedition_data_m_list;
        }
    } ;
}
