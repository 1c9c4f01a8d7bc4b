/*
 * Carries one release record: a master ID, the owner, league, division, company, stadium and
 * clubhouse levels recorded at creation, plus an open type and the level that opens it.
 * Constructing with an object fills it through InitMetaData; the parameterless constructor leaves
 * every field at 0.
 */
using System.Collections.Generic;
using GameLib;

namespace GameLib
{
    /// <summary>
    /// 球団開放情報データ
    /// </summary>
    public class ManageBuildReleaseData
    {
        /** @~japanese 開放情報マスタID */
        public int _man_id;
        /** @~japanese 生成時オーナーLv */
        public int _owner_lv;
        /** @~japanese 生成時リーグID */
        public int _league_id;
        /** @~japanese 生成時ディビジョンID */
        public int _division_id;
        /** @~japanese 生成時会社LV */
        public int _company_lv;
        /** @~japanese 生成時球場LV */
        public int _stadium_lv;
        /** @~japanese 生成時クラブハウスLV */
        public int _clubhouse_lv;
        /** @~japanese 開放タイプ（0=生成時開放、1=会社LV（会社LVの値）、2=選手LV（選手のID）、3=自力で開放する（0時点で対象））  */
        public int _open_type;
        /** @~japanese 開放時オーナーLv又は選手LV */
        public int _open_release_lv;

        // コンストラクタ
        public ManageBuildReleaseData(object a_data)
        {
            InitMetaData(a_data);
        }
        public ManageBuildReleaseData()
        {
        }

        /// <summary>
        /// A null or non-dictionary argument is ignored. Each present key overwrites its field, and
        /// absent keys keep the old value. Every value must be a boxed int, because unboxing a long
        /// or a string throws InvalidCastException.
        /// </summary>
        public void InitMetaData(object meta_obj)
        {
            Dictionary<string, object> dic = meta_obj as Dictionary<string, object>;
            if (dic == null) return;

            if (dic.ContainsKey("man_id")) this._man_id = (int)dic["man_id"];
            if (dic.ContainsKey("owner_lv")) this._owner_lv = (int)dic["owner_lv"];
            if (dic.ContainsKey("league_id")) this._league_id = (int)dic["league_id"];
            if (dic.ContainsKey("division_id")) this._division_id = (int)dic["division_id"];
            if (dic.ContainsKey("company_lv")) this._company_lv = (int)dic["company_lv"];
            if (dic.ContainsKey("stadium_lv")) this._stadium_lv = (int)dic["stadium_lv"];
            if (dic.ContainsKey("clubhouse_lv")) this._clubhouse_lv = (int)dic["clubhouse_lv"];
            if (dic.ContainsKey("open_type")) this._open_type = (int)dic["open_type"];
            if (dic.ContainsKey("open_release_lv")) this._open_release_lv = (int)dic["open_release_lv"];
        }
    }

}
