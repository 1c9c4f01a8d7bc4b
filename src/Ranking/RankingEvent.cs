/*
 * Shows a paged ranking list for one event at a time and lets the player move through it. The
 * first request stores the server response in _ranking_data and queues a character-icon load for
 * each record under the "RankingEvent" asset key. Once those icons finish, it builds the rows, the
 * player's own row, the title, the footer text, the banner and the rank-jump buttons. Reaching
 * either edge of the loaded window, pressing a jump button or switching event sends a new request,
 * and its response replaces _ranking_data. The flags _is_success, _is_scroll and _is_scroll_load
 * are checked from Update, so a scroll-triggered reload waits for the previous one to finish.
 */
namespace Ranking {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using GameLib;

	public class RankingEvent : MonoBehaviour {

		#region Define

		public const Int64	_costume_min_id			= 10000000;
		#endregion

		#region Inspector

		[SerializeField] ScrollControlList	_scroll_list;
		[SerializeField] GameObject			_parent;
		[SerializeField] ScrollControlListBar	_bar;
		[SerializeField] GameObject			_my_data;
		[SerializeField] GameObject			_no_my_data_text;
		[SerializeField] TextUnit			_ranking_name;
		[SerializeField] GameObject			_no_data_obj;


		[SerializeField] ButtonAction		_btn_next_event;
		[SerializeField] ButtonAction		_btn_prev_event;
		[SerializeField] ButtonAction		_btn_jump_top;
		[SerializeField] ButtonAction		_btn_jump_own;
		[SerializeField] GameObject			_no_jump_own;
		[SerializeField] ButtonAction[]		_btn_jump_rank;
		[SerializeField] help.HelpButtonAction	_btn_html;

		[SerializeField] GameObject[] _event_logo_ary;

		#endregion

		#region Member

		/// <summary>
		/// When this is above -1, InitStart sends it as event_id and then resets it to -1, so it
		/// affects only the next opening of the screen.
		/// </summary>
		public static int _get_init_event_id = -1;

		/// <summary>
		/// Receives the banner texture under the key "img" from onEndLoadLogoImg.
		/// </summary>
		Dictionary<string, object> _event_logo_data = new Dictionary<string, object>();

		GameObject	_my_record				= null;

		/// <summary>
		/// Row objects built by CreateRanking. They are destroyed and rebuilt on every
		/// CreateRanking call.
		/// </summary>
		List<GameObject>	_scroll_obj						= new List<GameObject>();
		/// <summary>
		/// Holds the latest server response and is replaced wholesale by each load callback. Every
		/// builder reads from it, using keys such as record_datas, my_data, date and jump_data.
		/// </summary>
		Dictionary<string, object> _ranking_data			= null;

		/// <summary>
		/// False while a request is in flight. isCompleteLoadSprite returns false until this is
		/// set, which holds back ScrollLoad and SuccessScrollLoadSprite.
		/// </summary>
		bool		_is_success		 					= false;
		/// <summary>
		/// Set by SuccessScrollLoad so that Update rebuilds the rows once the queued icons are
		/// loaded. Cleared after ScrollCreate runs.
		/// </summary>
		bool		_is_scroll_load						= false;
		/// <summary>
		/// Enables edge detection in ScrollLoad. It is cleared when a scroll load starts and set
		/// again by ScrollCreate, so one edge hit produces one request.
		/// </summary>
		bool		_is_scroll						 	= false;

		/// <summary>
		/// Default costume textures land here under "img" through onEndLoadImg.
		/// </summary>
		Dictionary<string, object> _costume_data		= new Dictionary<string, object>();
		public Dictionary<string, object> _costume_icon_data	= new Dictionary<string, object>();

		/// <summary>
		/// Number of records in one loaded window. InitLoad overwrites it with the server's
		/// record_num.
		/// </summary>
		public int		_load_record_num					= 20;

		List<int>		_event_ids							= new List<int>();
		private int		_now_event_ids_no					= 0;
		/// <summary>
		/// Overwritten in InitStart with twice the visible row count. It is the number of records
		/// shared by two consecutive windows when scrolling.
		/// </summary>
		int				_load_record_margin					= 6;
		/// <summary>
		/// Set to 1 by the jump-to-own button so that InitCreate aligns the window with the
		/// player's rank. InitCreate resets it to 0.
		/// </summary>
		int				_is_own								= 0;
		Int64			_total_record_num					= 0;

		/// <summary>
		/// Zero-based offset of the first loaded record; row i shows rank _scrol_top_id + i + 1.
		/// _scrol_bottom_id is the exclusive end of the window.
		/// </summary>
		Int64			_scrol_top_id						= 0;
		Int64			_scrol_bottom_id					= 0;
		/// <summary>
		/// Scroll position from 0 to 1 that ScrollCreate applies after rebuilding the rows.
		/// </summary>
		float			_scroll_rate						= 0f;
		/// <summary>
		/// World y of the first row right after it is built. isScrollSide compares the current y
		/// against it.
		/// </summary>
		float			_first_record_pos_y					= 0f;
		float			_before_scroll_rate					= 0f;
		#endregion

		#region Event

		/// <summary>
		/// Entry point, called by RankingEventManager.InitScene. It wires the buttons and starts
		/// the first request, which completes through InitLoad, then InitRequestHttp, then
		/// InitCreate.
		/// </summary>
		public void InitStart() {

			_is_success	= false;

			// メニューレスポンス
			GameMgr.GetInstance().RequestMenuResponse();

			HttpLoader mloader = new HttpLoader();
			string uri = Common.GetWebServerURL("web/ranking_event/get_ranking_event_init.php");
			Dictionary<string, object> post_data = new Dictionary<string, object>();
			post_data.Add("record_num", _load_record_num);
			post_data.Add("is_own", 0);
			// Without a preset id the request carries no event_id.
			if(RankingEvent._get_init_event_id > -1) {
				post_data.Add("event_id", RankingEvent._get_init_event_id);
			}
			post_data.Add("is_init", 1);
			RankingEvent._get_init_event_id = -1;
			mloader.Startup();
			mloader.AddRequest("RankingEvent", uri, post_data, HttpRequest2.SIMPLE_MODE.NONE);

			//デフォルトボール取得
			string url = "costume/0001.png";
			uri = Common.GetDataServerURL(url, "cmn/");
			// Both default costume images are stored by onEndLoadImg under "img" in their
			// dictionaries.
			Singleton<DataLoaderMgr>.GetInstance().requestLoad( 1, uri, _costume_data, new DataLoaderMgr.onEndCb(this.onEndLoadImg));

			url = "costume/icon_0001.png";
			uri = Common.GetDataServerURL(url, "cmn/");
			Singleton<DataLoaderMgr>.GetInstance().requestLoad( 1, uri, _costume_icon_data, new DataLoaderMgr.onEndCb(this.onEndLoadImg));

			// 初期読み込み
			mloader.SetCmpCallback(InitLoad);
			mloader.StartRequest();


			// For example, 5 visible rows give a margin of 10.
			_load_record_margin	= _scroll_list.GetRows() * 2;

			// Edge loading stays blocked anyway until _is_success and the icon assets are ready.
			_is_scroll						= true;

			//マイデータ作成
			_my_record = Instantiate( Resources.Load( "Prefabs/Ranking/RankingEvent/EventRow" ) ) as GameObject;
			_my_record.transform.parent = _my_data.transform;
			_my_record.transform.localPosition = new Vector3(0, 0, 0);


			_btn_next_event.SetActionFunction(() =>
			{
				this.ChangeNextEvent();
			});

			_btn_prev_event.SetActionFunction(() =>
			{
				this.ChangePrevEvent();
			});

			_btn_jump_top.SetActionFunction(() =>
			{
				// If the window already starts at rank 1 it only scrolls to the top; otherwise it
				// reloads from offset 0.
				if(_scrol_top_id == 0) {
					_scroll_list.SetPosY_fromRate(0f, true, true);
				}else {
					LoadRecordData_Change(0);
				}
			});

			_btn_jump_own.SetActionFunction(() =>
			{
				// Reloads only when the last response had my_data entries. is_own goes both to the
				// server and to _is_own, which InitCreate uses to shift the window.
				Dictionary<string, object> f_own_data = (Dictionary<string, object>)_ranking_data["my_data"];
				if( f_own_data != null && f_own_data.Count > 0) {
					_is_own = 1;
					LoadRecordData_Change(1);
				}
			});
		}

		void Update() {
			ScrollLoad();
			SuccessScrollLoadSprite();
		}

		/// <summary>
		/// Completion callback of the first request. Marking _is_success lets isCompleteLoadSprite
		/// succeed once the icon assets are done.
		/// </summary>
		public void InitLoad( HttpLoader http_loader) {

			_is_success = true;
			_ranking_data = http_loader.GetResponceData("RankingEvent");
			_load_record_num = int.Parse(_ranking_data["record_num"].ToString());

			StartCoroutine("InitRequestHttp");
		}

		/// <summary>
		/// Queues the icons, then polls every frame until all "RankingEvent" assets are loaded
		/// before setting up the menu and footer and building the screen. The footer back button
		/// loads the "ranking" scene.
		/// </summary>
		IEnumerator InitRequestHttp() {

			this.LoadSprite();

			GameAssetMgr GAMgr = GameAssetMgr.GetInstance();

			while( ! GAMgr.IsEndLoadAsset("RankingEvent") ) {
				yield return 0;
			}
			GameMgr.GetInstance().InitStartMenu();
			GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);
			GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetReturnActionFunction(() =>
			{
				FadeManager.GetInstance().LoadLevel("ranking", 0.2f, -0.2f);
			});
			GameMgr.GetInstance().GetFooterManager().GetNowFooter().EnableBtnBack();

			GameMgr.GetInstance().GetMenu().SetReturnScene("ranking");

			Dictionary<string, object> event_ids = (Dictionary<string, object>)_ranking_data["event_ids"];
			_now_event_ids_no =	int.Parse(_ranking_data["now_event_ids_no"].ToString());
			int _e = 0;
			// event_ids is keyed by the strings "0", "1" and so on, and is read in order.
			while(_e < event_ids.Count) {
				int tmp_event_id = int.Parse(event_ids[_e.ToString()].ToString());
				_event_ids.Add(tmp_event_id);
				_e++;
			}

			// Must run after _event_ids is filled, because the button state depends on its count.
			ChangeButtonState();

			this.InitCreate();
			yield return 0;
		}

		/// <summary>
		/// Starts a character-icon load for every record that has a nonzero rental_chara_id
		/// together with a costume and a pose, and for the player's own record. Every load uses the
		/// "RankingEvent" key, so IsEndLoadAsset("RankingEvent") waits for all of them.
		/// </summary>
		public void LoadSprite() {

			GameAssetMgr GAMgr = GameAssetMgr.GetInstance();

			/**
			 * ランキングデータのレンダー
			 */
			Dictionary<string, object> record_datas = (Dictionary<string, object>)_ranking_data["record_datas"];
			for(int i = 0;i < record_datas.Count;++i) {
				Dictionary<string, object> tmp_rec = (Dictionary<string, object>)record_datas[i.ToString()];

				if( tmp_rec["rental_chara_id"] == null
				 || int.Parse(tmp_rec["rental_chara_id"].ToString()) == 0
				 || tmp_rec["rental_chara_costume"] == null
				 || tmp_rec["rental_chara_pose"] == null
				) {
					continue;
				}

				string tmp_id = tmp_rec["rental_chara_id"].ToString();
				string tmp_ball = tmp_rec["rental_chara_costume"].ToString();
				string tmp_f = tmp_rec["rental_chara_pose"].ToString();

				// The arguments go in the order id, pose, costume.
				GAMgr.StartLoadAsset_CharaIcon(this, int.Parse(tmp_id),int.Parse(tmp_f), int.Parse(tmp_ball), "RankingEvent");
			}


			/**
			 * 自分のデータ
			 */
			Dictionary<string, object> my_data = (Dictionary<string, object>)_ranking_data["my_data"];
			if( my_data != null && my_data.Count > 0 &&
				my_data["rental_chara_id"] != null
				&& int.Parse(my_data["rental_chara_id"].ToString()) != 0
				&& my_data["rental_chara_pose"] != null
				&& my_data["rental_chara_costume"] != null
			) {
				string tmp_id = my_data["rental_chara_id"].ToString();
				string tmp_f = my_data["rental_chara_pose"].ToString();
				string tmp_ball = my_data["rental_chara_costume"].ToString();
				GAMgr.StartLoadAsset_CharaIcon(this, int.Parse(tmp_id), int.Parse(tmp_f), int.Parse(tmp_ball) , "RankingEvent");
			}
		}

		/// <summary>
		/// Rebuilds the whole screen from _ranking_data. It runs after the first load and after
		/// every event change or jump to top or own rank.
		/// </summary>
		public void InitCreate() {

			_total_record_num = Int64.Parse(_ranking_data["total_record_num"].ToString());
			_scrol_top_id = 0;

			if( _is_own != 0 ) {
				Dictionary<string, object> f_own_data = (Dictionary<string, object>)_ranking_data["my_data"];
				if(f_own_data != null && f_own_data.Count > 0) {

					// mm becomes the player's 1-based position in the returned records. For
					// example, ranking_no 57 with the player at index 6 gives mm 7 and a top of
					// 50, so row 6 shows 50 + 6 + 1 = 57. If the player is not found, mm stays 0.
					int mm = 0;
					Dictionary<string, object> f_record_data = (Dictionary<string, object>)_ranking_data["record_datas"];
					if( f_record_data != null && f_record_data.Count > 0) {
						for(int i = 0; i < f_record_data.Count; i++) {
							Dictionary<string, object> tmp_rec = (Dictionary<string, object>)f_record_data[i.ToString()];

							if(UserData.GetUserId() == int.Parse(tmp_rec["user_id"].ToString())) {
								mm = i + 1;
								break;
							}
						}
					}

					_scrol_top_id = int.Parse(f_own_data["ranking_no"].ToString()) - mm;
				}
			}
			_scrol_bottom_id = _scroll_list.GetNum();


			//イベント名の設定
			this.CreateEventName();

			//ランキングの作成
			this.CreateRanking();

			//自分のデータ作成
			this.CreateMyData();

			//ナビ情報
			this.CreateNavi();

			_bar.SetScale();
			_bar.SetPos_fromRate( 0f );

			this.DrawNoDataObj();

			Dictionary<string, object> f_event_banner_data = (Dictionary<string, object> )_ranking_data["event_banner_data"];
			Dictionary<string, object> f_open = (Dictionary<string, object> )f_event_banner_data["open"];
			Dictionary<string, object> f_result = (Dictionary<string, object> )f_event_banner_data["result"];
			Dictionary<string, object> f_teaser = (Dictionary<string, object> )f_event_banner_data["teaser"];

			// Later assignments win, so a result banner takes priority over an open banner, which
			// takes priority over a teaser.
			string f_img_name = string.Empty;
			if(f_teaser.Count > 0){
				f_img_name = f_teaser["banner_img"].ToString();
			}
			if(f_open.Count > 0) {
				f_img_name = f_open["banner_img"].ToString();
			}
			if( f_result.Count > 0) {
				f_img_name = f_result["banner_img"].ToString();
			}

			// No banner load is made when none of the three has entries.
			if( f_img_name != string.Empty) {
				string url = "banner/ranking/event/"+f_img_name;
				string uri = Common.GetDataServerURL(url, "cmn/");
				Singleton<DataLoaderMgr>.GetInstance().requestLoad( 1, uri,  _event_logo_data, new DataLoaderMgr.onEndCb( this.onEndLoadLogoImg));

			}

			Dictionary<string, object> f_event_data = (Dictionary<string, object>)_ranking_data["date"];
			string f_start_time = f_event_data["start_time"].ToString();

			// The help page is tied to the currently selected event.
			string param = "?event_id=" + _event_ids[_now_event_ids_no].ToString() ;
			_btn_html.SetHelpUrl("web/html/ranking_detail_event.php" + param);

			// All jump buttons are hidden first; only the ranks listed in jump_data are shown
			// again.
			for(int i = 0; i < _btn_jump_rank.Length; i++) {
				_btn_jump_rank[i].gameObject.SetActive(false);
			}

			Dictionary<string, object> tmp_jump_rank_data = (Dictionary<string, object>)_ranking_data["jump_data"];

			// jump_data holds rank numbers keyed "0" to "n-1", and each entry uses the button at
			// the same index, so its count must not exceed _btn_jump_rank.Length.
			for(int i = 0; i < tmp_jump_rank_data.Count; i++) {

				int rank_no = int.Parse(tmp_jump_rank_data[i.ToString()].ToString());
				SetJumpBtn(_btn_jump_rank[i], rank_no);
			}

			_is_own = 0;
			_before_scroll_rate = 0f;
		}

		/// <summary>
		/// Hides the button when the rank exceeds the total. Otherwise it loads from the zero-based
		/// offset rank_no - 1; for example, rank 100 loads from offset 99, so the first row shows
		/// 100.
		/// </summary>
		void SetJumpBtn(ButtonAction btn, int rank_no) {
			if(rank_no > _total_record_num) {
				btn.gameObject.SetActive(false);
			}else {
				btn.gameObject.SetActive(true);
				btn.transform.FindChild("_dytext_ranking").gameObject.GetComponent<TextUnit>().SetText(rank_no + "位から表示");

				btn.SetActionFunction(() =>
				{
					LoadRecordDataToTarget(rank_no - 1);
				});
			}
		}

		/// <summary>
		/// Rebuilds the rows from the newly loaded window, restores the position computed in
		/// _scroll_rate, and re-enables edge detection.
		/// </summary>
		void ScrollCreate() {

			//ランキングの作成
			this.CreateRanking();

			_scroll_list.GetBar().SetScale();
			_scroll_list.SetPosY_fromRate( _scroll_rate, true, true );
			_is_scroll = true;
		}

		void DrawNoDataObj() {

			bool is_draw = false;
			if(_scroll_obj.Count == 0) {
				is_draw = true;
			}

			_no_data_obj.SetActive(is_draw);
		}

		/// <summary>
		/// Clears the scroll list, destroys the previous rows, and creates one EventRow per record
		/// in key order from "0".
		/// </summary>
		void CreateRanking() {

			_scroll_list.SetNum(0);
			_scroll_list.ClearObjectList();
			_scroll_list.SetPosY_fromRate( 0f, false, true );

			//オブジェクトが生成されていれば消しておく
			for(int i = 0;i < _scroll_obj.Count; ++i) {
				Destroy(_scroll_obj[i]);
			}
			_scroll_obj.Clear();

			//ランキングデータのリストの作成
			Dictionary<string, object> record_datas = null;
			record_datas = (Dictionary<string, object>)_ranking_data["record_datas"];

			if(record_datas != null) {
				if(record_datas.Count > 0) {
					for(int i = 0; i < record_datas.Count; ++i) {

						Dictionary<string, object> now_rec = (Dictionary<string, object>)record_datas[i.ToString()];

						RankingEventRow.EventRowData row_data = new RankingEventRow.EventRowData();
						row_data._rank			= ( _scrol_top_id + i + 1).ToString();
						row_data._point			= now_rec["point"].ToString();
			
						// Icon fields are filled only for a nonzero character id.
						// RankingEventRow.SetData draws an icon only when all three are present.
						if(now_rec["rental_chara_id"] != null && int.Parse(now_rec["rental_chara_id"].ToString()) != 0) {
							row_data._icon_id			= now_rec["rental_chara_id"].ToString();
							if(now_rec["rental_chara_costume"] != null) {
								row_data._icon_costume		= now_rec["rental_chara_costume"].ToString();
							}
							if(now_rec["rental_chara_pose"] != null) {
								row_data._icon_pose			= now_rec["rental_chara_pose"].ToString();
							}
						}

						if(now_rec["owner_name"] != null) {
							row_data._owner_name		= now_rec["owner_name"].ToString();
						}else {
							row_data._owner_name		= "-";
						}

						if(now_rec["owner_level"] != null) {
							row_data._owner_level		= now_rec["owner_level"].ToString();
						}else {
							row_data._owner_level		= "-";
						}



						GameObject object_row = GameObject.Instantiate(Resources.Load("Prefabs/Ranking/RankingEvent/EventRow")) as GameObject;

						// The current count is used as the new row's index before AddNum increases
						// it.
						_scroll_list.SetObjectParam( ref object_row, _scroll_list.GetNum() );
						_scroll_list.AddNum( object_row, -1, -1 );
						object_row.transform.parent = _parent.transform;
						object_row.GetComponent<RankingEventRow>().SetData(row_data);

						_scroll_obj.Add( object_row );
					}

					if(_scroll_obj.Count > 0) {
						_first_record_pos_y = _scroll_obj[0].transform.position.y;
					}
				}
			}
		}

		/// <summary>
		/// Fills the player's row. Name and level come from the local UserData, and the rank and
		/// point come from my_data. An empty my_data leaves every field as "-" and hides the
		/// jump-to-own button.
		/// </summary>
		void CreateMyData() {

			Dictionary<string, object> my_data = (Dictionary<string, object>)_ranking_data["my_data"];

			RankingEventRow.EventRowData row_data = new RankingEventRow.EventRowData();
			row_data._owner_level= "-";
			row_data._owner_name = "-";
			row_data._point		= "-";
			row_data._rank		= "-";

			if(my_data != null && my_data.Count > 0) {

				row_data._rank		= my_data["ranking_no"].ToString();
				row_data._point		= my_data["point"].ToString();

				if(my_data["rental_chara_id"] != null && int.Parse(my_data["rental_chara_id"].ToString()) != 0) {
					row_data._icon_id			= my_data["rental_chara_id"].ToString();
					if(my_data["rental_chara_costume"] != null) {
						row_data._icon_costume		= my_data["rental_chara_costume"].ToString();
					}
					if(my_data["rental_chara_pose"] != null) {
						row_data._icon_pose			= my_data["rental_chara_pose"].ToString();
					}
				}

				row_data._owner_name	= UserData.GetOwnerName();
				row_data._owner_level	= UserData.GetOwnerLv().ToString();

				_no_jump_own.SetActive(false);
				_btn_jump_own.gameObject.SetActive(true);
			}else {
				_no_jump_own.SetActive(true);
				_btn_jump_own.gameObject.SetActive(false);
			}

			// A point still equal to "-" means my_data was empty, so the row is hidden and the
			// no-data text is shown.
			if(row_data._point != "-") {
				_no_my_data_text.SetActive(false);
				_my_record.SetActive(true);
				_my_record.GetComponent<RankingEventRow>().SetData( row_data );
			}else {
				_no_my_data_text.SetActive(true);
				_my_record.SetActive(false);
			}
		}

		/// <summary>
		/// Writes the event period to the footer, or an empty message when the response has no
		/// start_time.
		/// </summary>
		void CreateNavi() {

			Dictionary<string, object> event_data = (Dictionary<string, object>)_ranking_data["date"];
			string nav_txt = string.Empty;

			if(event_data != null && event_data.Count > 0) {
				if(event_data["start_time"] != null) {
					DateTime start_time = DateTime.Parse(event_data["start_time"].ToString());
					DateTime end_time	= DateTime.Parse(event_data["end_time"].ToString());

					nav_txt = start_time.Month.ToString() + "月";
					nav_txt += start_time.Day.ToString() + "日";
					nav_txt += "から";
					nav_txt += end_time.Month.ToString() + "月";
					nav_txt += end_time.Day.ToString() + "日";
					nav_txt += "までの累計ランキングです";
				}
			}

			GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText(nav_txt);
		}

		/// <summary>
		/// Builds the title from the event name and the end month, day, hour and minute. The
		/// minutes are not zero-padded, so minute 5 prints as "5分".
		/// </summary>
		private void CreateEventName() {
			string event_name = string.Empty;
			if(_ranking_data["event_name"] != null) {

				Dictionary<string, object> event_data = (Dictionary<string, object>)_ranking_data["date"];

				DateTime end_time	= DateTime.Parse(event_data["end_time"].ToString());

				event_name += "(";
				event_name += _ranking_data["event_name"].ToString();
				event_name += end_time.Month.ToString() + "月";
				event_name += end_time.Day.ToString() + "日";
				event_name += end_time.TimeOfDay.Hours.ToString() + "時";
				event_name += end_time.TimeOfDay.Minutes.ToString() + "分";
				event_name += "まで";
				event_name += ")";
			}
			_ranking_name.SetText(event_name);
		}

		/// <summary>
		/// True only when the last request has completed and every "RankingEvent" asset has loaded.
		/// RankingEventManager uses it as a scene-start gate, and the Update path uses it as a
		/// reload gate.
		/// </summary>
		public bool isCompleteLoadSprite() {

			if(_is_success == false) {
				return false;
			}
			GameAssetMgr GAMgr = GameAssetMgr.GetInstance();
			return GAMgr.IsEndLoadAsset("RankingEvent");
		}

		/// <summary>
		/// On success, stores the texture under "img" in the dictionary passed as the callback
		/// parameter. On failure, that dictionary is left untouched.
		/// </summary>
		void onEndLoadImg( bool isSuccess, int type, string url, object loadingData, object cbParam)
		{
			if(isSuccess)
			{

				IDictionary Out = cbParam as IDictionary;
				Texture outTexture = loadingData as Texture;

				Out["img"] = outTexture;
			}
		}
		#endregion

		#region User Function

		/** スクロールの移動が完了しているか */
		bool isScrollSide() {

			// With no rows there is no edge to detect.
			if(_scroll_obj.Count == 0 || _scroll_obj[0] == null) {
				return false;
			}


			// If the bar rate has not changed since the last check and ChkThisCameraLimitY returns
			// false, no load is triggered, so a list that is standing still does not fire
			// requests.
			if(_before_scroll_rate == _scroll_list.GetBar().GetRate()) {
				if(! _scroll_list.GetCamera().ChkThisCameraLimitY()) {
					return false;
				}
			}
			_before_scroll_rate = _scroll_list.GetBar().GetRate();

			// An edge counts when the first row sits lower than its y at build time and earlier
			// records exist, or when the list is at rate 1 and later records exist.
			bool is_target_pos_upper = _scroll_obj[0].transform.position.y < _first_record_pos_y;
			bool is_scroll_limit_bottom = _scroll_list.GetRate().y == 1;

			return	
			( is_target_pos_upper && _scrol_top_id > 0
				||
			  is_scroll_limit_bottom && _scrol_bottom_id < _total_record_num
			);
		}

		/** スクロール時のデータの更新 */
		void ScrollLoad() {

			// The checks run in order: edge detection enabled, loading complete, then edge
			// reached.
			if(! _is_scroll) {
				return;
			}

			if(! this.isCompleteLoadSprite() ) {
				return;
			}

			if(! this.isScrollSide()) {
				return;
			}

			// A rate of 0 means the top edge, so an earlier window is loaded. With 20 records, a
			// margin of 10 and a top of 40, going up gives a window of 30 to 50 and going down
			// gives 50 to 70, so 10 records overlap.
			bool scroll_up = _scroll_list.GetRate().y == 0;

			if(scroll_up) {
				_scrol_top_id -= _load_record_num - _load_record_margin;
				_scrol_bottom_id = _scrol_top_id + _load_record_num;
			}else {
				_scrol_top_id += _load_record_num - _load_record_margin;
				_scrol_bottom_id = _scrol_top_id + _load_record_num;
			}

			this.ChkScrollRange();

			this.CalcScrollRate(scroll_up);

			//この時点でuiの操作を止める
			_is_scroll = false;

			this.LoadRecordData();
		}

		//スクロール範囲内かをチェック
		private void ChkScrollRange() {

			// A negative top is clamped to 0, and the bottom is taken from the list's current
			// count.
			if(_scrol_top_id < 0) {
				_scrol_top_id = 0;
				_scrol_bottom_id = _scroll_list.GetNum();
			}

			// For example, a total of 45, a record count of 20 and a window of 30 to 50 become 25
			// to 45.
			if(_scrol_bottom_id		> _total_record_num) {
				_scrol_bottom_id = _total_record_num;
				_scrol_top_id = _total_record_num - _load_record_num;
				if(_scrol_top_id < 0) {
					_scrol_top_id = 0;
				}
			}
		}

		/** スクロールのバーの割合を自身で計算 */
		private void CalcScrollRate(bool up_scroll_flg) {
			// (_load_record_margin - 1) / 2 uses integer division. With a margin of 10 this gives
			// 4, so the rate becomes 16/20 = 0.8 after moving up and 4/20 = 0.2 after moving down,
			// which keeps the previously visible rows in view.
			if(up_scroll_flg) {
				_scroll_rate = (float)(_load_record_num - (float)((_load_record_margin - 1) / 2)) / _load_record_num;
			}else {
				_scroll_rate = (float)((float)((_load_record_margin - 1) / 2)) / _load_record_num;
			}
		}

		//指定したランキング位置に遷移する
		private void LoadRecordDataToTarget(int offset) {

			_scrol_top_id = offset;
			_scroll_rate = 0;
			_scroll_list.SetNum(0);
			_scroll_list.ClearObjectList();
			_scroll_list.SetPosY_fromRate( 0f, false, true );

			//この時点でuiの操作を止める
			_is_success		= false;

			HttpLoader mloader = new HttpLoader();
			string uri = Common.GetWebServerURL("web/ranking_event/get_ranking_event_init.php");
			Dictionary<string, object> post_data = new Dictionary<string, object>();
			post_data.Add("record_offset", _scrol_top_id);
			post_data.Add("event_id", this._event_ids[_now_event_ids_no]);
			post_data.Add("is_own", 0);//自分のランキング状況を取得
			mloader.Startup();
			mloader.AddRequest("RankingEvent", uri, post_data, HttpRequest2.SIMPLE_MODE.NONE);

			// 通信
			mloader.SetCmpCallback(SuccessScrollLoad);
			mloader.StartRequest();
		}

		//ランキングデータの取得
		private void LoadRecordData() {

			//この時点でuiの操作を止める
			_is_success		= false;

			HttpLoader mloader = new HttpLoader();
			string uri = Common.GetWebServerURL("web/ranking_event/get_ranking_event_init.php");
			Dictionary<string, object> post_data = new Dictionary<string, object>();
			post_data.Add("record_num",		_scrol_bottom_id - _scrol_top_id);
			post_data.Add("record_offset",	_scrol_top_id);
			post_data.Add("event_id", this._event_ids[_now_event_ids_no]);
			post_data.Add("is_own", 0);//自分のランキング状況を取得
			mloader.Startup();
			mloader.AddRequest("RankingEvent", uri, post_data, HttpRequest2.SIMPLE_MODE.NONE);

			// 通信
			mloader.SetCmpCallback(SuccessScrollLoad);
			mloader.StartRequest();
		}

		/// <summary>
		/// Marks the request as complete, sets _is_scroll_load, and queues icon loads. The rows are
		/// rebuilt later by SuccessScrollLoadSprite, while the player's row and the title keep
		/// their earlier values.
		/// </summary>
		void SuccessScrollLoad( HttpLoader http_loader) {

			_is_success = true;
			_is_scroll_load = true;

			_ranking_data = http_loader.GetResponceData("RankingEvent");

			GameAssetMgr GAMgr = GameAssetMgr.GetInstance();
			Dictionary<string, object> record_datas = (Dictionary<string, object>)_ranking_data["record_datas"];
			for(int i = 0; i < record_datas.Count; i ++) {
				Dictionary<string, object> tmp_rec = (Dictionary<string, object>)record_datas[i.ToString()];

				if( tmp_rec["rental_chara_id"] == null
				 || int.Parse(tmp_rec["rental_chara_id"].ToString()) == 0
				 || tmp_rec["rental_chara_pose"] == null
				 || tmp_rec["rental_chara_costume"] == null
				) {
					continue;
				}

				string tmp_id = tmp_rec["rental_chara_id"].ToString();
				string tmp_f = tmp_rec["rental_chara_pose"].ToString();
				string tmp_ball = tmp_rec["rental_chara_costume"].ToString();

				GAMgr.StartLoadAsset_CharaIcon(this, int.Parse(tmp_id),int.Parse(tmp_f), int.Parse(tmp_ball) , "RankingEvent");
			}
		}

		/// <summary>
		/// Runs from Update and rebuilds only after the scroll response has arrived and its icons
		/// are loaded.
		/// </summary>
		void SuccessScrollLoadSprite() {

			//スクロール後の読み込み
			if( ! _is_scroll_load ) {
				return;
			}

			if(! this.isCompleteLoadSprite() ) {
				return;
			}

			this.ScrollCreate();

			//この時点でuiの操作を始める
			_is_scroll_load	= false;
		}

		/// <summary>
		/// Reloads the current event from offset 0. This is used for event switching, jump to top
		/// and jump to own rank. Completion goes through SuccessChangeLoad to the full rebuild in
		/// RequestChangeEvent.
		/// </summary>
		public void LoadRecordData_Change( int is_own ) {

			//この時点でuiの操作を止める
			_is_success		= false;

			HttpLoader mloader = new HttpLoader();
			string uri = Common.GetWebServerURL("web/ranking_event/get_ranking_event_init.php");
			Dictionary<string, object> post_data = new Dictionary<string, object>();
			post_data.Add("record_num",		_load_record_num);
			post_data.Add("record_offset",	0);
			post_data.Add("event_id", this._event_ids[_now_event_ids_no]);
			post_data.Add("is_own", is_own);//自分のランキング状況を取得
			mloader.Startup();
			mloader.AddRequest("RankingEvent", uri, post_data, HttpRequest2.SIMPLE_MODE.NONE);

			// 通信
			mloader.SetCmpCallback(SuccessChangeLoad);
			mloader.StartRequest();
		}
		
		void SuccessChangeLoad(HttpLoader http_loader) {

			_ranking_data = http_loader.GetResponceData("RankingEvent");

			StartCoroutine("RequestChangeEvent");
		}

		/// <summary>
		/// _is_success is set only after InitCreate, so edge loading stays off while the screen is
		/// being rebuilt.
		/// </summary>
		IEnumerator RequestChangeEvent() {

			this.LoadSprite();

			GameAssetMgr GAMgr = GameAssetMgr.GetInstance();

			while( ! GAMgr.IsEndLoadAsset("RankingEvent") ) {
				yield return 0;
			}

			this.InitCreate();

			ChangeButtonState();

			_is_success = true;
			yield return 0;
		}

		//指定したランキング位置にスクロールする
		private void GoToSelectRecord(Int64 select_record) {

			bool up_scroll_flg = false;

			select_record = select_record - (_load_record_margin - 2);//指定場所より上に何スロットか表示しておく

			if( select_record > _total_record_num - _load_record_num) {
				select_record = _total_record_num - _load_record_num;
			}

			_scrol_top_id = select_record;
			_scrol_bottom_id = _scrol_top_id + _load_record_num;

			this.ChkScrollRange();

			this.CalcScrollRate(up_scroll_flg);

			//指定行へ
			_scroll_rate = 1.0f * (1f/(_load_record_num)) * (select_record - 1 + (_load_record_margin - 2) - 0.5f);

			//この時点でuiの操作を止める
			_is_scroll = false;

			this.LoadRecordData();
		}


		private void ChangeNextEvent() {
			ChangeEvent(_now_event_ids_no + 1);
		}

		private void ChangePrevEvent() {
			ChangeEvent(_now_event_ids_no - 1);
		}

		/// <summary>
		/// Out-of-range indexes are ignored, so next and previous do nothing at either end of the
		/// list.
		/// </summary>
		private void ChangeEvent(int event_ids_no) {
			int _en = _event_ids.Count;
			if(event_ids_no >= _en || event_ids_no < 0) {
				return;
			}

			_now_event_ids_no = event_ids_no;
			LoadRecordData_Change(0);
		}

		private void ChangeButtonState() {
			this.ChangeEventButtonState();
		}

		/// <summary>
		/// Next is disabled at the last index and previous at index 0. With a single event, both
		/// are disabled.
		/// </summary>
		private void ChangeEventButtonState() {
			bool is_next_enable	= true;
			bool is_prev_enable	= true;

			int _en = _event_ids.Count;

			if(_now_event_ids_no >= _en - 1) {
				is_next_enable = false;
			}

			_btn_next_event._invalid_flg = ! is_next_enable;
			_btn_next_event.ChangeStateInvalid();

			if(_now_event_ids_no <= 0) {
				is_prev_enable = false;
			}

			_btn_prev_event._invalid_flg = ! is_prev_enable;
			_btn_prev_event.ChangeStateInvalid();
		}

		/// <summary>
		/// Stores the texture, then builds a sprite with a centred pivot from it and assigns it to
		/// every logo renderer.
		/// </summary>
		void onEndLoadLogoImg( bool isSuccess, int type, string url, object loadingData, object cbParam)
		{
			if(isSuccess)
			{

				IDictionary Out = cbParam as IDictionary;
				Texture outTexture = loadingData as Texture;

				Out["img"] = outTexture;

				// Reads the texture back from _event_logo_data, which is the dictionary InitCreate
				// passes as the callback parameter.
				Texture2D tex = _event_logo_data["img"] as Texture2D;
				Rect rect = new Rect(0, 0, tex.width, tex.height);
				Sprite getSprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));

				for(int i = 0;i < _event_logo_ary.Length; i++) {
					_event_logo_ary[i].GetComponent<SpriteRenderer>().sprite = getSprite;
				}
			}
		}
		#endregion
	}

}
