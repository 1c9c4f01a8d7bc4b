/*
 * Fills one row of the character ranking list from a dictionary of values. It shows the name, fan
 * points, and today's, yesterday's and the user's rank as comma-grouped text, sets a character
 * icon, and passes the character id to the row button. The icon object is created once per row and
 * reused by later SetData calls.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ranking {
    public class RankingCharaRow : MonoBehaviour {

        [SerializeField]
        private GameObject _icon;           // キャラのアイコン
        [SerializeField]
        private GameObject _name;           // キャラ名
        [SerializeField]
        private GameObject _fan_point;      // ファンポイント
        [SerializeField]
        private GameObject _ranking_no;      // 順位
        [SerializeField]
        private GameObject _prev_ranking_no;      // 前日の順位
        [SerializeField]
        private GameObject _user_ranking_no;      // ユーザー順位
        [SerializeField]
        private GameObject _chara_btn;      // キャラボタン

        private GameObject _icon_obj; // 表示アイコン

	    // Use this for initialization
	    void Start () {
		
	    }
	
	    // Update is called once per frame
	    void Update () {
		
	    }

        /// <summary>
        /// リストの行を初期化
        /// </summary>
        /// <param name="row_data"></param>
        public void SetData(Dictionary<string, object> row_data) {
            // キャラID
            string  chara_id       = row_data["chara_id"].ToString();

            // Every key read in this method must be present, or the dictionary lookup throws; only
            // ranking_no_yesterday is allowed to hold null.
            string  fan_point      = row_data["fan_point"].ToString();

            string  ranking_no     = row_data["ranking_no"].ToString();
            // 名前
            string  name           = row_data["name"].ToString();

            string user_ranking_no = row_data["user_ranking_no"].ToString();

            // Fails if the text is not a whole number. After this point ranking_no holds comma
            // text, so the rank number is read again from row_data where a number is needed.
            ranking_no = Common.GetValueCommaStr(long.Parse(ranking_no));

            string ranking_no_yesterday = "";
            // A null or 0 rank is shown as -; anything else is parsed and comma-grouped, e.g.
            // 12345 becomes 12,345.
            if(row_data["ranking_no_yesterday"] == null || row_data["ranking_no_yesterday"].ToString() == "0") {
                ranking_no_yesterday = "-";
            } else {
                ranking_no_yesterday = row_data["ranking_no_yesterday"].ToString();
                ranking_no_yesterday = Common.GetValueCommaStr(long.Parse(ranking_no_yesterday));
            }

            // The user's rank follows the same rule: 0 becomes -.
            if(user_ranking_no == "0") {
                user_ranking_no = "-";
            } else {
                user_ranking_no = Common.GetValueCommaStr(long.Parse(user_ranking_no));
            }

            // ファンポイントの値を３桁区切りのカンマ付きで取得
            fan_point = Common.GetValueCommaStr(long.Parse(fan_point));
            // 表示するキャラのアイコンを変更
            if(_icon_obj == null)
            {
                // Only the first SetData call creates the icon; later calls just change what it
                // shows.
                _icon_obj = Instantiate( Resources.Load( "Prefabs/Common/Icon" ) ) as GameObject;
            }
            _icon_obj.GetComponent<ObjectIcon>().SetIcon(
                ObjectIcon.TYPE.CHARA_ICON, 
                ObjectIcon.SIZE.SIZE_96, 
                int.Parse(chara_id),
                0,
                0,
                ObjectIcon.FRAME.NONE
                );
           
            // Assigning parent keeps the world position, so the local position is reset to put the
            // icon at the holder's origin; its whole hierarchy then takes the holder's layer.
            _icon_obj.transform.parent = _icon.transform;
            _icon_obj.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
            SetLayerForObject(_icon_obj, _icon.layer);

            _name.GetComponent<TextUnit>().SetText(name);
            _user_ranking_no.GetComponent<TextUnit>().SetText(user_ranking_no);
            _fan_point.GetComponent<TextUnit>().SetText(fan_point);
            _ranking_no.GetComponent<RankingCharaRank>().SetRank(int.Parse(row_data["ranking_no"].ToString()));
            _prev_ranking_no.GetComponent<TextUnit>().SetText(ranking_no_yesterday);
            _chara_btn.GetComponent<RankingCharaBtn>().SetCharaId(int.Parse(chara_id));
        }




        /// <summary>
        /// Walks the object and all its descendants depth first, setting each one to the same
        /// layer.
        /// </summary>
        private void SetLayerForObject(GameObject obj, int layer)
        {
            obj.layer = layer;
            foreach( Transform transform in obj.transform ){
                SetLayerForObject( transform.gameObject, layer );
            }
        }
    }
}
