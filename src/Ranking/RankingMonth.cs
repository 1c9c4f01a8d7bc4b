/*
 * Shows the monthly fan-count character ranking. InitStart queues one "get_ranking" HTTP request
 * and two texture loads. Preparation, CreateRanking, LoadSprite and ScrollChangeRecord all read
 * the stored response, so they work only after the request has completed. ChangeRanking picks one
 * of four response sections from the RankingSaveData flags, and CreateRanking fills a pool of
 * RankingCharaRow objects with up to 30 records from it. Every frame Update checks whether the
 * list has reached an edge; if so, the same pooled rows are rebound to a shifted window of records
 * and the scroll position is set again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace Ranking
{
	public class RankingMonth : SingletonMonoBehaviour<RankingMonth>
	{
		/// <summary>
		/// LoadSprite skips any reward item whose id is at or above this value, so no icon is
		/// loaded for it.
		/// </summary>
		public const long _costume_min_id = 10000000;
		/// <summary>
		/// This is the window size. CreateRanking creates rows only up to this count, and
		/// ScrollChangeRecord rebinds those same rows to records from top to top + 30.
		/// </summary>
		private const int _record_num = 30; // １度に読み込むレコード数

		[SerializeField]
		private ScrollControlList _scroll_list; // 参照

		[SerializeField]
		private GameObject _parent;

		[SerializeField]
		private GameObject _rule_item_name;

		[SerializeField]
		private GameObject _rule_item_image;

		[SerializeField]
		private RankingMonthButton _this_month_btn;

		[SerializeField]
		private RankingMonthButton _prev_month_btn;

		[SerializeField]
		private RankingPrefabChange _title_month;

		[SerializeField]
		private ScrollControlListBar _bar;

		[SerializeField]
		private Marquee _navi;

		[SerializeField]
		private GameObject _no_data_obj;

		[SerializeField]
		private RankingWorldBtn _ranking_button_all_user;

		[SerializeField]
		private RankingWorldBtn _ranking_button_personal;

		/// <summary>
		/// This one loader holds the "get_ranking" response that every section lookup in this class
		/// reads.
		/// </summary>
		private HttpLoader _http_loader = new HttpLoader ();

		/// <summary>
		/// Holds the pooled row objects. Index i shows record _scrol_top_id + i of the current
		/// window, not rank i.
		/// </summary>
		private List<GameObject> _scroll_obj = new List<GameObject> ();
		/// <summary>
		/// Filled by onEndLoadImg under the key "img"; Preparation builds the reward sprite from
		/// it.
		/// </summary>
		private Dictionary<string,object> _costume_data = new Dictionary<string, object>();

        public Dictionary<string, object> _costume_icon_data = new Dictionary<string, object>();

		/// <summary>
		/// Key of the section inside get_ranking that is currently shown. CreateRanking sets it,
		/// and ScrollChangeRecord reads the same section.
		/// </summary>
		private string _responce_name;

		private int _total_record_num; // 合計
		/// <summary>
		/// First record index of the loaded window.
		/// </summary>
		private int _scrol_top_id; // 上
		/// <summary>
		/// Record index just past the window, so the window covers top to bottom - 1.
		/// </summary>
		private int _scrol_bottom_id; // 下
		private bool _scrol_flg = false; // 上 下どちらにスクロールしたか

		/// <summary>
		/// Measured with the list at rate 0 after each refresh. isScrollSide treats row 0 moving
		/// below this y as reaching the top.
		/// </summary>
		private float _first_record_pos_y = 0; // 最初のレコードのy位置。画面外判定用
		/// <summary>
		/// Preparation replaces this with two rows' worth. This many records overlap between the
		/// old window and the new one when the window shifts.
		/// </summary>
		private int _load_record_margin = 6; // ロードするレコードの余白

		/// <summary>
		/// The scroll rate applied after a window shift, so the view lands near the rows the user
		/// was looking at.
		/// </summary>
		private float _scroll_rate; // スクロール率

		/// <summary>
		/// Cleared once the window reaches the last record, which stops further downward loads
		/// until CreateRanking or an upward shift sets it again.
		/// </summary>
		private bool _able_scroll_down = true; // 下にスクロールできるか

		//-------------------------------------------------------

		//! Start
		void Start ()
		{
		}

		//! Update
		void Update ()
		{
			// Polled every frame; it returns at once unless the list is at a loadable edge.
			ScrollChangeRecord ();
		}

        /// <summary>
        /// Converts a world position to the viewport of the scroll list's camera and checks only y.
        /// For example, y = 1.25 or y = -0.3 counts as off screen, while y = 1.1 does not.
        /// </summary>
        public bool isOutScreen(Vector3 position)
        {
            Vector3 view_position = _scroll_list.GetCamera().GetComponent<Camera>().WorldToViewportPoint(position);

            const float threshold = 0.2f;

            // とりあえず縦のサイズだけで判定してみる
            if(view_position.y <= -threshold || view_position.y >= 1.0f + threshold)
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Queues the ranking request and the two texture loads, then starts the request; Success
		/// runs when the HTTP requests finish, while the texture callbacks fill their dictionaries
		/// separately (the scene starts once both have loaded).
		/// </summary>
		public void InitStart (System.Action<HttpLoader> Success)
		{
			// HTTP通信
			string url = Common.GetWebServerURL("web/ranking/get_ranking_data.php");

			// The ranking request is sent with no parameters.
			Dictionary<string,object> param = new Dictionary<string, object> ();
			
			// Requests are queued after Startup and are sent only by StartRequest, once the
			// completion callback has been set.
			_http_loader.Startup();
			_http_loader.AddRequest ("get_ranking", url, param, HttpRequest2.SIMPLE_MODE.NONE, true);


			//　台座テクスチャ取得
			string costume_name = "costume/0001.png";
			url = Common.GetDataServerURL (costume_name, "cmn/");
			// onEndLoadImg writes the loaded texture into this dictionary under "img"; nothing is
			// written if the load fails.
			DataLoaderMgr.GetInstance().requestLoad(1, url, _costume_data, onEndLoadImg);

            // アイコンテクスチャ取得
            costume_name = "costume/icon_0001.png";
            url = Common.GetDataServerURL("costume/icon_0001.png", "cmn/");
            DataLoaderMgr.GetInstance().requestLoad(1, url, _costume_icon_data, onEndLoadImg);

			// 今月の全ユーザー & 個人
			SingletonMonoBehaviour<RankingSaveData>.Instance._this_month_flg = true;
			// The screen always opens on this month and all users; both tab buttons are updated
			// after these flags are set.
			SingletonMonoBehaviour<RankingSaveData>.Instance._world_flg = true;

			_ranking_button_all_user.Change ();
			_ranking_button_personal.Change ();
			
			// The callback must be set before StartRequest so that completion reaches the caller.
			_http_loader.SetCmpCallback (Success);
			_http_loader.StartRequest();
		}
		
		public void Preparation ()
		{
			// Builds the list for whichever flags RankingSaveData holds, then fills the reward
			// panel and month buttons.
			ChangeRanking ();
			
			Dictionary<string,object> ret_json = _http_loader.GetResponceData("get_ranking");

			Dictionary<string,object> get_ranking = (Dictionary<string,object>)ret_json["get_ranking"];
			Dictionary<string,object> get_chara_ranking = (Dictionary<string,object>)get_ranking["get_chara_ranking"];
			
			// With no current ranking the reward panel is left untouched; the month buttons and
			// saved month are still set.
			Dictionary<string,object> reward_data_ary = (get_chara_ranking == null || get_chara_ranking.Count == 0) ? null : (Dictionary<string,object>)get_chara_ranking["reward_data"];
			
			// Only the reward entry under the key "0" is shown, using its item name and the
			// pedestal texture.
			if(reward_data_ary != null && reward_data_ary.Count != 0) {
				
				Dictionary<string,object> top_reward_data = (Dictionary<string,object>)reward_data_ary["0"];
				Dictionary<string,object> item_data = (Dictionary<string,object>)top_reward_data["item_data"];

				_rule_item_name.GetComponent<TextUnit>().SetText(item_data["name"].ToString());

				// Reads the image stored by onEndLoadImg; the scene starts only after the pedestal
				// texture has loaded.
				Texture2D tex = _costume_data["img"] as Texture2D;
				// The sprite covers the whole texture with a centred pivot.
				Rect rect = new Rect(0, 0, tex.width, tex.height); 
				Sprite sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));
				_rule_item_image.GetComponent<SpriteRenderer>().sprite = sprite;
			}
			
			// 仮 スクロールは行数2行分ロードしておく
			_load_record_margin = _scroll_list.GetRows() * 2;
			
			// The month comes from the server response, not the device clock. Change takes month -
			// 1 here, as all month images in this code do, so April (4) becomes 3.
			int month = int.Parse(ret_json["this_month"].ToString());
			
			_this_month_btn.Init(month);
			_prev_month_btn.Init(month);
			_title_month.Change(month - 1);

			SingletonMonoBehaviour<RankingSaveData>.Instance._month = month;
		}

        // 記事リストを生成する
        public void CreateRanking(string responce_name)
        {
            // The section key is kept for ScrollChangeRecord, and the window and scroll position
            // start again at record 0.
            _responce_name = responce_name;

            _scrol_top_id = 0;
            _able_scroll_down = true;
            // The scroll list's count and object list are emptied, but the pooled rows are only
            // hidden, not destroyed, so they can be reused below.
            _scroll_list.SetNum(0);
            _scroll_list.ClearObjectList();
            _scroll_list.SetPosY_fromRate(0);

            // 描いてるキャラランキング全て消しこむ
            for (int i = 0; i < _scroll_obj.Count; i++)
            {
                _scroll_obj[i].SetActive(false);
            }

            _total_record_num = 0;

            // HTTP 取得
            Dictionary<string, object> ret_json = _http_loader.GetResponceData("get_ranking");
            Dictionary<string, object> get_ranking = (Dictionary<string, object>)ret_json["get_ranking"];
            Dictionary<string, object> get_chara_ranking = (Dictionary<string, object>)get_ranking[_responce_name];

            // With no ranking of this month or tab no rows are left and the no-data object shows.
            if (get_chara_ranking == null || get_chara_ranking.Count == 0)
            {
                // The bar is rescaled for the now empty list before returning.
                _no_data_obj.SetActive(true);
                _bar.SetScale();
                return;
            }

            // While this is true, no rows are built and the no-data object stays visible. It stays
            // true only for this month's rankings when the last update day is 1. With an update
            // day of 2 or more, or with the previous month, the rows are shown.
            bool hide = true;

            Dictionary<string, object> date = (Dictionary<string, object>)get_chara_ranking["date"];
            string date_text = string.Empty;

            if (date != null && date.Count != 0)
            {
                // For example, a start of 4/1 and an end of 4/30 gives "4月1日から4月30日までの", and the
                // title image switches to the start month.
                System.DateTime start_time = System.DateTime.Parse(date["start_time"].ToString());
                System.DateTime end_time = System.DateTime.Parse(date["end_time"].ToString());

                date_text = start_time.Month.ToString() + "月";
                date_text += start_time.Day.ToString() + "日";
                date_text += "から";
                date_text += end_time.Month.ToString() + "月";
                date_text += end_time.Day.ToString() + "日";
                date_text += "までの";

                _title_month.Change(int.Parse(start_time.Month.ToString()) - 1);
            }

            if (SingletonMonoBehaviour<RankingSaveData>.Instance._world_flg)
            {
                date_text += "全ユーザーのファン数キャラランキングです。";
            }
            else
            {
                date_text += "あなた個人のファン数キャラランキングです。";
            }

            Dictionary<string, object> last_update_date = (Dictionary<string, object>)ret_json["last_update_date"];

            int month = int.Parse(last_update_date["month"].ToString());
            int day = int.Parse(last_update_date["day"].ToString());

            // The note giving the update time is appended only for this month. Its date comes from
            // last_update_date and its hour from update_time.
            if (SingletonMonoBehaviour<RankingSaveData>.Instance._this_month_flg)
            {
                date_text = date_text + "  " + month.ToString() + "月" + day.ToString() + "日" + ret_json["update_time"].ToString() + "時に反映されたものを表示してます。";
            }
            else
            {
                hide = false;
            }

            if (day > 1)
            { // 月初はどのランキング表示させない
                hide = false;
            }

            _navi.SetText(date_text);

            if (responce_name == "get_chara_ranking_prev" || responce_name == "get_my_chara_ranking_prev")
            {
                // 先月
                hide = false;
            }

            Dictionary<string, object> chara_ranking_data_ary = (Dictionary<string, object>)get_chara_ranking["chara_ranking_data"];
            Dictionary<string, object> reward_data_ary = (Dictionary<string, object>)get_chara_ranking["reward_data"];


            if (chara_ranking_data_ary != null && hide == false)
            {
                _total_record_num = chara_ranking_data_ary.Count;

                // The window's end is capped at the record count. For example, 12 records give a
                // bottom of 12, and 80 records give a bottom of 30.
                _scrol_bottom_id = _record_num;

                if (_scrol_bottom_id > chara_ranking_data_ary.Count)
                {
                    _scrol_bottom_id = chara_ranking_data_ary.Count;
                }

                // Rows are instantiated only the first time; later calls rebind the existing
                // objects and create the rows still missing.
                if (_scroll_obj.Count == 0)
                { // もし表示物が１つも無かったらプレハブの呼び出しからはじめる

                    for (int i = 0; i < _scrol_bottom_id; i++)
                    {
                        Dictionary<string, object> row_data = (Dictionary<string, object>)chara_ranking_data_ary[i.ToString()];
                        
                        InitList(row_data, reward_data_ary);
                    }
                }
                else
                {
                    // Rows past those already created are created, as for the first list.
                    for (int i = 0; i < _scrol_bottom_id; i++)
                    {
                        if (i >= _scroll_obj.Count)
                        {
                            InitList((Dictionary<string, object>)chara_ranking_data_ary[i.ToString()], reward_data_ary);
                            continue;
                        }

                        _scroll_obj[i].SetActive(true);
                        
                        Dictionary<string, object> row_data = (Dictionary<string, object>)chara_ranking_data_ary[i.ToString()];
                        
                        _scroll_obj[i].GetComponent<RankingCharaRow>().SetData(row_data);
                        
                        GameObject obj = _scroll_obj[i];
                        // Row i is placed and registered with the scroll list again, since that
                        // list was cleared at the top of this method.
                        _scroll_list.SetObjectParam(ref obj, i);
                        _scroll_list.AddNum(obj);
                    }
                }

                if (_scroll_obj.Count > 0)
                {
                    // Sets the baseline that isScrollSide compares row 0 against.
                    _first_record_pos_y = _scroll_obj[0].transform.position.y;
                }
            }

            // The no-data object is visible exactly when the rows were suppressed.
            _no_data_obj.SetActive(hide);

            // 棒の大きさをセットする
            _bar.SetScale();
            _bar.SetPos_fromRate(0);
		}

		//　ロード画像取得
		public void LoadSprite()
		{
			// Collects character ids from the all-user rankings of both months, plus the character
			// and item ids among this month's rewards. It then starts one asset load per collected
			// id.
			List<string> chara_id_ary = new List<string>();
			List<string> item_id_ary = new List<string>();
			
			Dictionary<string,object> ret_json = _http_loader.GetResponceData("get_ranking");
			Dictionary<string,object> get_ranking = (Dictionary<string,object>)ret_json["get_ranking"];

			
			Dictionary<string,object> chara_ranking = (Dictionary<string,object>)get_ranking["get_chara_ranking"];
			
			if(chara_ranking != null && chara_ranking.Count != 0) {
				Dictionary<string,object> chara_ranking_data_ary = (Dictionary<string,object>)chara_ranking["chara_ranking_data"];
				
				// Rows are read by the string keys "0" to Count - 1.
				for(int i = 0; i < chara_ranking_data_ary.Count; i++) {
					Dictionary<string,object> row_data = (Dictionary<string,object>)chara_ranking_data_ary[i.ToString()];
					string id = row_data["chara_id"].ToString();
					chara_id_ary.Add(id);
				}
			}
			
			
			Dictionary<string,object> chara_ranking_prev = (Dictionary<string,object>)get_ranking["get_chara_ranking_prev"];
			
			if(chara_ranking_prev != null && chara_ranking_prev.Count != 0) {
				Dictionary<string,object> chara_ranking_data_ary = (Dictionary<string,object>)chara_ranking_prev["chara_ranking_data"];
				
				for(int i = 0; i < chara_ranking_data_ary.Count; i++) {
					Dictionary<string,object> row_data = (Dictionary<string,object>)chara_ranking_data_ary[i.ToString()];
					string id = row_data["chara_id"].ToString();
					chara_id_ary.Add(id);
				}
			}


			// Reward items are collected from the current month, when its ranking exists.
			if(chara_ranking != null && chara_ranking.Count != 0) {
				Dictionary<string,object> reward_data_ary = (Dictionary<string,object>)chara_ranking["reward_data"];

				if(reward_data_ary != null) {
					for(int i = 0; i < reward_data_ary.Count; i++) {
						Dictionary<string,object> row_data = (Dictionary<string,object>)reward_data_ary[i.ToString()];
						Dictionary<string,object> item_data = (Dictionary<string,object>)row_data["item_data"];
						string id = item_data["id"].ToString();

						// For example, an id of 10000001 is skipped and an id of 500 is kept.
						if(long.Parse(id) >= RankingMonth._costume_min_id) {
							continue; // 台座はとり消す
						}

						// Reward types other than CHARA and ITEM are ignored.
						ObjectIcon.TYPE type = (ObjectIcon.TYPE)(int.Parse(item_data["type"].ToString()));

						if(type == ObjectIcon.TYPE.CHARA) {
							chara_id_ary.Add(id);
						} else if(type == ObjectIcon.TYPE.ITEM) {
							item_id_ary.Add(id);
						}
					}
				}
			}
			
			// チャラ
			for(int i = 0; i < chara_id_ary.Count; i++) {
				GameAssetMgr gameAssetMgr = GameAssetMgr.GetInstance();
				gameAssetMgr.StartLoadAsset_CharaIcon(this, int.Parse(chara_id_ary[i]), 0, 0, "RankingSceneManager");
			}

			// アイテム
			for(int i = 0; i < item_id_ary.Count; i++) {
				GameAssetMgr gameAssetMgr = GameAssetMgr.GetInstance();
				gameAssetMgr.StartLoadAsset_Item(this, int.Parse(item_id_ary[i]), "RankingSceneManager");
			}
		}
		
		private void onEndLoadImg(bool isSuccess, int type, string url, object loadingData, object cbParam){
			// On failure nothing is stored, so the target dictionary has no "img" entry.
			if (isSuccess){
				IDictionary msg = cbParam as IDictionary;
				Texture tex = loadingData as Texture;
				msg["img"] = tex;
			}
		}

		// 月切り替え
		public void ChangeRanking ()
		{
			// The two flags select one of four sections: this month or the previous month, each
			// for all users or for the player alone.
			if (SingletonMonoBehaviour<RankingSaveData>.Instance._this_month_flg)
			{
				if (SingletonMonoBehaviour<RankingSaveData>.Instance._world_flg)
				{
					CreateRanking ("get_chara_ranking");
				}
				else
				{
					CreateRanking ("get_my_chara_ranking");
				}
			}
			else
			{
				if (SingletonMonoBehaviour<RankingSaveData>.Instance._world_flg)
				{
					CreateRanking ("get_chara_ranking_prev");
				}
				else
				{
					CreateRanking ("get_my_chara_ranking_prev");
				}
			}
		}

		//	リスト項目を一つ書き込む
		public void InitList (Dictionary<string,object> row_data, Dictionary<string,object>reward_data_ary)
		{
			// A new prefab is created on each call, placed at the scroll list's next index and
			// parented under _parent.
			GameObject obj = GameObject.Instantiate (Resources.Load ("Prefabs/Ranking/RankingCharaRow")) as GameObject;

			_scroll_list.SetObjectParam (ref obj, _scroll_list.GetNum ());
			_scroll_list.AddNum (obj);
			obj.transform.parent = _parent.transform;
			obj.GetComponent<RankingCharaRow> ().SetData (row_data);
			
			_scroll_obj.Add (obj);
		}
		
		//! 既存のオブジェクトを破棄
		private void Reset ()
		{
			// Destroys every object the scroll list holds and empties both that list and the pool.
			List<GameObject> obj_ary = _scroll_list.GetObjectList ();
			for (int i = 0; i < obj_ary.Count; i++) {
				GameObject.Destroy (obj_ary [i]);
			}
			_scroll_list.ClearObjectList ();
			_scroll_obj.Clear ();
		}

		private bool isScrollSide ()
		{
			// Before any rows exist, or once row 0 is gone, no edge is reported.
			if (_scroll_obj.Count == 0 || _scroll_obj [0] == null) {
				return false;
			}
		
			// Row 0 sitting below its baseline means the user has pulled the list down past its
			// top.
			bool top_side = (_scroll_obj [0].transform.position.y < _first_record_pos_y);
		
			bool bottom_side = (_scroll_list.GetRate ().y == 1.0f);
		
			// An edge counts only when there is something to load: records before the window at
			// the top, or at the bottom records after it, with downward loading still allowed.
			if ((true == top_side && _scrol_top_id > 0) ||
		    (true == bottom_side && _scrol_bottom_id < _total_record_num && _able_scroll_down == true)) {
				return true;
			}

			return false;
		}
		
		private void ScrollChangeRecord ()
		{
			if (false == isScrollSide ()) {
				return;
			}

			// HTTP 取得
			Dictionary<string,object> ret_json = _http_loader.GetResponceData("get_ranking");
			
			Dictionary<string,object> get_ranking = (Dictionary<string,object>)ret_json["get_ranking"];
			// Reads the same section that CreateRanking last showed.
			Dictionary<string,object> get_prev_ranking = (Dictionary<string,object>)get_ranking[_responce_name];
			
			Dictionary<string,object> chara_ranking_data_ary = (Dictionary<string,object>)get_prev_ranking["chara_ranking_data"];
			Dictionary<string,object> reward_data_ary = (Dictionary<string,object>)get_prev_ranking["reward_data"];
			
			// The old bottom is kept to place the view when the window hits the end.
			int tmp_bottom_id = _scrol_bottom_id;

			// A rate of 0 means the top edge, so the window moves back; otherwise it moves
			// forward. Example with 5 rows and a margin of 10: moving back from top 20 gives 0–30
			// and a rate of 1 - 5.7/30 ≈ 0.81. Moving forward from 0 gives 20–50 and a rate of
			// 5.7/30 ≈ 0.19.
			if (_scroll_list.GetRate ().y == 0) {
				_scrol_top_id -= _record_num - _load_record_margin;
				_scrol_bottom_id = _scrol_top_id + _record_num;

				_scroll_rate = 0.70000005f;
				_scroll_rate = _scroll_list.GetRows () + _scroll_rate; // 合計を計算
				_scroll_rate = 1 - (_scroll_rate / _record_num); // トータルの数で計算
			} else {
				_scrol_top_id += _record_num - _load_record_margin;
				_scrol_bottom_id = _scrol_top_id + _record_num;

				_scroll_rate = 0.70000005f;
				_scroll_rate = _scroll_list.GetRows () + _scroll_rate; // 合計を計算
				_scroll_rate = _scroll_rate / _record_num; // トータルの数で計算
			}

			_able_scroll_down = true;
			// A negative top is clamped to 0, and the window then ends at the number of rows the
			// scroll list holds.
			if (_scrol_top_id < 0) {
				_scrol_top_id = 0;
				_scrol_bottom_id = _scroll_list.GetNum ();
			}
			
			// At the end, the window is pinned to the last 30 records. Example: 45 records, an old
			// bottom of 30 and 5 rows give the window 15–45 and a rate of ((30 - 5) + 1 - 15 +
			// 0.7) / 30 = 11.7 / 30 = 0.39.
			if (_scrol_bottom_id >= _total_record_num) {
				_able_scroll_down = false;
				_scrol_bottom_id = _total_record_num;
				_scrol_top_id = _scrol_bottom_id - _record_num;
				if (_scrol_top_id < 0) {
					_scrol_top_id = 0;
				}

				_scroll_rate = 0.70000005f;
				_scroll_rate = ((tmp_bottom_id - _scroll_list.GetRows ()) + 1) - _scrol_top_id + _scroll_rate; // 合計を計算
				_scroll_rate = _scroll_rate / _record_num; // トータルの数で計算
			}
			
			// The list is moved to rate 0 before rebinding, so the new baseline below is measured
			// at the top. The computed rate is applied afterwards.
			_scroll_list.SetPosY_fromRate (0);
			
			for (int i = _scrol_top_id; i < _scrol_bottom_id; i++) {
				Dictionary<string,object> row_data = (Dictionary<string,object>)chara_ranking_data_ary[i.ToString()];
				// Record i goes into pooled row i - top; the pool already holds a row for every
				// slot of a 30-record window.
				_scroll_obj [i - _scrol_top_id].GetComponent<RankingCharaRow> ().SetData (row_data);
			}

			if (_scroll_obj.Count > 0) {
				_first_record_pos_y = _scroll_obj [0].transform.position.y;
			}

			_scroll_list.SetPosY_fromRate (_scroll_rate);
			_bar.SetPos_fromRate(_scroll_rate);
		}
	}
}
