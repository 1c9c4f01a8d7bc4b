/*
 * Drives a team-battle ranking screen. The first request fetches a page of ranking records, the
 * list of exhibitions and the player's own record. After the character icons for that page have
 * loaded, it builds the scrolling rows, the player's row, the two-team header and the rank-jump
 * buttons. The list holds a window of records from _scrol_top_id up to _scrol_bottom_id out of
 * _total_record_num. Update watches the scroll edges, moves that window and requests a new slice.
 * Every response replaces _ranking_data, which the builders read, and _is_success stays false
 * while a request or the setup is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

namespace Ranking
{
	public class RankingTeamBtl : MonoBehaviour
	{
		/// <summary>
		/// Setting this replaces the button that InitRequestResponce wires to ChangeNextTeamBtl and
		/// that ChangeButtonState enables or disables.
		/// </summary>
		public ButtonAction Btn_next_team_btl {get{return _btn_next_team_btl;} set{_btn_next_team_btl=value;}}

	    [SerializeField] private ScrollControlList _scroll_list;
		[SerializeField] private GameObject _parent;
		[SerializeField] private ScrollControlListBar _bar;
        [SerializeField] private GameObject _my_data;
        [SerializeField] private GameObject _no_my_data_text;
        
		[SerializeField] private TextUnit _ranking_day;
		[SerializeField] private TextUnit _ranking_name;
        [SerializeField] private GameObject _no_data_obj;

		[SerializeField] private ButtonAction _btn_next_team_btl;
		[SerializeField] private ButtonAction _btn_prev_team_btl;
		[SerializeField] private ButtonAction _btn_jump_top;
		[SerializeField] private ButtonAction _btn_jump_own;
        [SerializeField] private GameObject _no_jump_own;
		/// <summary>
		/// InitCreate indexes this array by position in the response's "jump_data", so it needs at
		/// least as many entries as that map has.
		/// </summary>
		[SerializeField] private ButtonAction[] _btn_jump_rank;
        [SerializeField] private help.HelpButtonAction _btn_html;        
        [SerializeField] private GameObject[] _team_btl_logo_ary;

        public const long _costume_min_id = 10000000;

        /// <summary>
        /// Created on the first CreateMyData call and reused on each later rebuild; only its data
        /// and active state change.
        /// </summary>
        private GameObject _my_record;
        /// <summary>
        /// Latest server response. The completion of each request overwrites it, and the row,
        /// header and footer builders all read from it.
        /// </summary>
        private Dictionary<string, object> _ranking_data;
        private Dictionary<string, object> _team_btl_logo_data = new Dictionary<string, object>();
        /// <summary>
        /// False while a request or the initial setup is in flight. ScrollLoad and
        /// SuccessScrollLoadSprite read it through isCompleteLoad and do nothing until it is true.
        /// </summary>
        private bool _is_success;
        /// <summary>
        /// Set when a scroll-page response arrives and cleared once SuccessScrollLoadSprite has
        /// rebuilt the rows, so each response rebuilds the rows only once.
        /// </summary>
        private bool _is_scroll_load;
        /// <summary>
        /// Arms edge detection in ScrollLoad. It is cleared when a page request starts and set
        /// again in ScrollCreate, so at most one edge load runs at a time.
        /// </summary>
        private bool _is_scroll;
        /// <summary>
        /// The first request asks for 20 records, but InitRequestResponce then replaces this with
        /// the server's "record_num".
        /// </summary>
        public int _load_record_num = 20;
		private int _now_exhibition_ids_no = 0;
		/// <summary>
		/// Becomes 1 only between a press of the jump-to-own button and the next InitCreate, which
		/// reads it and resets it to 0.
		/// </summary>
		private int _is_own = 0;
		
		/// <summary>
		/// Filled from the first response in key order. The next and previous buttons step
		/// _now_exhibition_ids_no through it.
		/// </summary>
		private List<int> _exhibition_ids = new List<int>();
        /// <summary>
        /// Row objects of the current page. CreateRanking destroys them and rebuilds them.
        /// </summary>
        private List<GameObject> _scroll_obj = new List<GameObject>();
        /// <summary>
        /// onEndLoadImg stores the loaded texture in this map under "img"; the same applies to
        /// _costume_icon_data.
        /// </summary>
        private Dictionary<string, object> _costume_data = new Dictionary<string, object>();
        public Dictionary<string, object> _costume_icon_data = new Dictionary<string, object>();

        private GameObject _team_data_obj;

        /// <summary>
        /// Zero-based window: _scrol_top_id is the offset of the first loaded record and
        /// _scrol_bottom_id is the end. Row i shows rank _scrol_top_id + i + 1, so with top 40 the
        /// first row reads 41.
        /// </summary>
        private long _total_record_num;
        private long _scrol_top_id;
        private long _scrol_bottom_id;

        /// <summary>
        /// World y of the first row just after a rebuild. When that row drops below this value,
        /// isScrollSide treats the list as pulled past its top.
        /// </summary>
        private float _first_record_pos_y;
        /// <summary>
        /// Number of records shared by consecutive pages. InitRequestResponce replaces it with
        /// twice the visible row count.
        /// </summary>
        private int _load_record_margin = 6;
        /// <summary>
        /// Scroll position (0 is top, 1 is bottom) that ScrollCreate applies after the next
        /// rebuild, so the records the player was looking at stay in view.
        /// </summary>
        private float _scroll_rate;
        /// <summary>
        /// Last bar rate isScrollSide saw. An unchanged rate lets it skip the edge checks.
        /// </summary>
        private float _before_scroll_rate;


        /// <summary>
        /// Entry point. It clears _is_success so isCompleteLoad reports false until the setup
        /// coroutine finishes.
        /// </summary>
        public void InitStart()
        {
            _is_success = false;

            StartCoroutine(InitRequestResponce());
        }

        /// <summary>
        /// Order matters: request and wait, set up the menu and footer, read the response, wait for
        /// the icons, fill _exhibition_ids, build the view, wire the buttons, and only then set
        /// _is_success.
        /// </summary>
        private IEnumerator InitRequestResponce()
        {
            GameMgr.GetInstance().RequestMenuResponse();
            
            // リクエスト
			HttpLoader _http_loader = new HttpLoader();
            // No exhibition_id is sent here. The response supplies exhibition_ids,
            // now_exhibition_ids_no and record_num, which every later request relies on.
            string url = Common.GetWebServerURL("web/ranking_team_btl/get_ranking_team_btl.php");
            Dictionary<string, object> query1 = new Dictionary<string, object>();
            
            query1.Add("record_num", _load_record_num);
			query1.Add("is_own", 0);
            query1.Add("is_init", 1);
            
			_http_loader.Startup();

			_http_loader.AddRequest("RankingTeamBtl", url, query1, HttpRequest2.SIMPLE_MODE.NONE, true);
			
			_http_loader.StartRequest();
            
            // ロード終了待ち
			while (!_http_loader.IsCmpAll()) {
                yield return 0;
            }
         
            // レスポンス取得
			GameMgr.GetInstance().InitStartMenu(); 
			
			GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);
			
			// The footer's back action fades to the "ranking" scene.
			GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetReturnActionFunction(() => {
				FadeManager.GetInstance().LoadLevel("ranking", 0.2f, -0.2f);
			} );

			GameMgr.GetInstance().GetFooterManager().GetNowFooter().EnableBtnBack();

       		_ranking_data = _http_loader.GetResponceData("RankingTeamBtl");
			
            // The server's page size replaces the default before it is used for icon loads or
            // window maths.
            _load_record_num = int.Parse(_ranking_data["record_num"].ToString());
			// LoadSprite queues icons under the "RankingTeamBtl" tag. The wait loop below blocks
			// on that tag so the rows are built with their icons ready.
			LoadSprite();
			 // アセットのロード
			GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
			
			while (!asset_mgr.IsEndLoadAsset("RankingTeamBtl")) {
				yield return 0;
			}
			
			// The map is keyed "0", "1", …; the loop reads it by i.ToString() for each i below
			// Count, so it expects contiguous keys starting at "0".
			Dictionary<string, object> exhibition_ids = (Dictionary<string, object>)_ranking_data["exhibition_ids"];
			
			_now_exhibition_ids_no = int.Parse(_ranking_data["now_exhibition_ids_no"].ToString());
						
			for (int i = 0; i < exhibition_ids.Count; i++)
			{
				int tmp_team_btl_id = int.Parse(exhibition_ids[i.ToString()].ToString());
				_exhibition_ids.Add(tmp_team_btl_id);
			}
			
			// Needs _exhibition_ids filled, which is why it runs after the loop.
			ChangeButtonState();
			
            InitCreate();
            
            // For example, with 5 visible rows the margin is 10. With a page size of 20, each edge
            // load then moves the window by 10 records.
            _load_record_margin = _scroll_list.GetRows() * 2;
            _is_scroll = true;

            _btn_next_team_btl.SetActionFunction(() => {ChangeNextTeamBtl();});
            _btn_prev_team_btl.SetActionFunction(() => {ChangePrevTeamBtl();});
			
			// 上位ランカーを見るボタン
			_btn_jump_top.SetActionFunction(() => {
				// A top id of 0 means the first page is already loaded, so the list just scrolls
				// to the top. Otherwise LoadRecordData_Change reloads from offset 0.
				if(_scrol_top_id == 0){
					_scroll_list.SetPosY_fromRate(0.0f,true,true);
				}else{
					LoadRecordData_Change(0);
				}
			});

			// 自分のぺーじを見るボタン
			_btn_jump_own.SetActionFunction(() => {
                // my_data is empty when the player has no record. The button then does nothing,
                // and CreateMyData also hides it in that case.
                Dictionary<string,object> my_data_all = (Dictionary<string,object>)_ranking_data["my_data"];
                if (my_data_all != null && my_data_all.Count > 0)
                {
			        // InitCreate reads this after the reload and places the window so that the
			        // player's rank lines up with their row.
			        _is_own = 1;
			        LoadRecordData_Change(1);
				}
			});
            
            // 入口開始が完了するまで待つ
			while (!GameMgr.GetInstance().IsFinishInitMenu()) {
                yield return 0;
            }
			_is_success = true;
            yield return 0;
        }

        private void Update()
        {
            ScrollLoad();
            SuccessScrollLoadSprite();
        }

		// 暇な時に画像をロードしておく
        public void LoadSprite()
        {
			
            // Queues one icon for each record, and for the player's record, that has a non-zero
            // rental_chara_id and non-null pose and costume. Records without these are skipped.
            // The two costume images are then requested.
            GameAssetMgr _asset_mgr = GameAssetMgr.GetInstance();
            Dictionary<string, object> record_datas     = (Dictionary<string,object>)_ranking_data["record_datas"];
            
			for(int i = 0 ; i < record_datas.Count ; i++)
			{
				Dictionary<string,object> record_data = (Dictionary<string,object>)record_datas[i.ToString()];
				if (record_data["rental_chara_id"] == null){
                    continue;
				}
				if(int.Parse(record_data["rental_chara_id"].ToString()) == 0){
                    continue;
				}
                if (record_data["rental_chara_costume"] == null){
                    continue;
                }
                if (record_data["rental_chara_pose"] == null){
                    continue;
                }
				string rental_chara_id      = record_data["rental_chara_id"].ToString();
                string rental_chara_costume = record_data["rental_chara_costume"].ToString();
				string rental_chara_pose    = record_data["rental_chara_pose"].ToString();
				
				// The arguments go in the order id, pose, costume, all parsed from the strings
				// read above.
				_asset_mgr.StartLoadAsset_CharaIcon(this,int.Parse(rental_chara_id),int.Parse(rental_chara_pose),int.Parse(rental_chara_costume),"RankingTeamBtl");
			}

			Dictionary<string, object> my_data     = (Dictionary<string,object>)_ranking_data["my_data"];
			if (my_data != null && my_data.Count > 0)
            {
                if(my_data["rental_chara_id"] != null
                    && int.Parse(my_data["rental_chara_id"].ToString()) != 0
                    && my_data["rental_chara_pose"] != null
                    && my_data["rental_chara_costume"] != null){

                    string my_rental_chara_id      = my_data["rental_chara_id"].ToString();
                    string my_rental_chara_pose    = my_data["rental_chara_pose"].ToString();
    				string my_rental_chara_costume = my_data["rental_chara_costume"].ToString();
    					
    				_asset_mgr.StartLoadAsset_CharaIcon(this,int.Parse(my_rental_chara_id),int.Parse(my_rental_chara_pose),int.Parse(my_rental_chara_costume),"RankingTeamBtl");
				}
			}

            // コスチュームをロードする
            {
                //一枚絵
                string path = "costume/0001.png";
                // onEndLoadImg puts each texture into the map passed here under the key "img".
                string url = Common.GetDataServerURL(path, "cmn/", null);
                DataLoaderMgr.GetInstance().requestLoad(1, url, _costume_data, onEndLoadImg);

                //アイコン
                path = "costume/icon_0001.png";
                url = Common.GetDataServerURL(path, "cmn/", null);
                DataLoaderMgr.GetInstance().requestLoad(1, url, _costume_icon_data, onEndLoadImg);
            }
            
        }
        
        public void InitCreate()
        {
            // Rebuilds the whole view from _ranking_data. It runs after the first response and
            // again after each exhibition change or jump-to-own load.
            _total_record_num = long.Parse(_ranking_data["total_record_num"].ToString());
            _scrol_top_id = 0;

            // In own mode, finds the player's 1-based row in the page and sets top = my_ranking_no
            // − row. For example, rank 57 on the 7th row gives top 50, so row i shows 50 + i + 1
            // and the 7th row reads 57. If the player's row is not found, row_no stays 0.
            if (_is_own != 0)
            {
				int row_no = 0;
                Dictionary<string, object> my_data = (Dictionary<string, object>)_ranking_data["my_data"];
                if (my_data != null && my_data.Count > 0)
                {
					Dictionary<string, object> record_datas = (Dictionary<string, object>)_ranking_data["record_datas"];
					if(record_datas != null && record_datas.Count > 0){
						 for(int i = 0; i < record_datas.Count; i++){
							Dictionary<string, object> record_data = (Dictionary<string, object>)record_datas[i.ToString()];
							if(UserData.GetUserId() == int.Parse(record_data["user_id"].ToString())){
								row_no = i+1;
								break;
							}
						}
					}
					_scrol_top_id = int.Parse(_ranking_data["my_ranking_no"].ToString()) - row_no;
                }
            }
			
			// This takes the scroll list's count as it stands now, before CreateRanking clears and
			// refills the list.
			_scrol_bottom_id = _scroll_list.GetNum();
            // SetTeamData has to run before CreateRankingName, because the latter writes into
            // _team_data_obj, which is found here.
            SetTeamData();
			CreateRankingName();
			CreateRanking();
            
			CreateMyData();
			CreateNavi();
            
			_bar.SetScale();
			_bar.SetPos_fromRate(0.0f);
			
			DrawNoDataObj();
			
			// Stays −1 when the index is past the end of the list. The value goes into the help
			// page query either way.
			int tmp_team_btl_id = -1;
			if(_exhibition_ids.Count > 0 && _exhibition_ids.Count > _now_exhibition_ids_no){
				tmp_team_btl_id = _exhibition_ids[_now_exhibition_ids_no];
			}
			
			string tmp_request = "?exhibition_id="+tmp_team_btl_id;
			_btn_html.SetHelpUrl("web/html/team_btl/team_btl_help.php" + tmp_request);
			
			// All jump buttons are hidden first, so buttons beyond the entries in jump_data stay
			// hidden.
			for(int j = 0; j < _btn_jump_rank.Length; j++){
				_btn_jump_rank[j].gameObject.SetActive(false);
			}
			Dictionary<string, object> jump_datas = (Dictionary<string, object>)_ranking_data["jump_data"];
			for(int k = 0; k < jump_datas.Count; k++){		
				int jump_ranking_no = int.Parse(jump_datas[k.ToString()].ToString());
				SetJumpBtn(_btn_jump_rank[k], jump_ranking_no);
			}
            
			// Reset so that a later reload is not positioned as an own-record jump.
			_is_own = 0;
            _before_scroll_rate = 0.0f;
        }
        
        private void SetTeamData() {
			// Without "team_data" the header is left as it was, and _team_data_obj keeps any
			// earlier value.
			if(!_ranking_data.ContainsKey("team_data")){return;}

			Dictionary<string, object> team_datas = (Dictionary<string, object>)_ranking_data["team_data"];
            Dictionary<string, object> team_data_1 = (Dictionary<string, object>)team_datas["team1"];
            Dictionary<string, object> team_data_2 = (Dictionary<string, object>)team_datas["team2"];
            
            _team_data_obj = Common.GetFindGameObj_formPath(gameObject,"SceneTab/Scroll/ScrollList/Tab1/Window/Interface/_case_event_ranking/list_month_title/event_name");
            
            SetTeamName(team_data_1,team_data_2);
            SetTeamPoint(team_data_1,team_data_2);
            SetTeamIsWin(team_data_1,team_data_2);
        }
        
        private void SetTeamName(Dictionary<string, object> team_1,Dictionary<string, object> team_2){
            string name_1 = string.Empty;
            string name_2 = string.Empty;
            
            // A team without "team_name" is shown with an empty name.
            if(team_1.ContainsKey("team_name")){
                name_1 = team_1["team_name"].ToString();
            }
            if(team_2.ContainsKey("team_name")){
                name_2 = team_2["team_name"].ToString();
            }

            // チーム名
            Common.SetFindTextVal2(_team_data_obj, "_dytext_team_name_left", name_1.ToString(), 0);
            Common.SetFindTextVal2(_team_data_obj, "_dytext_team_name_right", name_2.ToString(), 0);
        }
        private void SetTeamPoint(Dictionary<string, object> team_1,Dictionary<string, object> team_2){
            
            GameObject view_pt_obj = Common.GetFindGameObj_formPath(_team_data_obj,"result_pt");
            GameObject game_time_text = Common.GetFindGameObj_formPath(_team_data_obj,"game_time");
            
            // Both teams must have "point" for the score to show. Otherwise the game-time text
            // replaces it.
            if(!team_1.ContainsKey("point") || !team_2.ContainsKey("point")){
                
                game_time_text.SetActive(true);
                view_pt_obj.SetActive(false);
                
            }else{
                int point_left  = int.Parse(team_1["point"].ToString());
                int point_right = int.Parse(team_2["point"].ToString());
                
                game_time_text.SetActive(false);
                view_pt_obj.SetActive(true);
                
                // ポイント
                
                Common.SetFindTextVal2(view_pt_obj, "left_pt",point_left.ToString(), 0);
                Common.SetFindTextVal2(view_pt_obj, "right_pt", point_right.ToString(), 0);
            }
        }
        private void SetTeamIsWin(Dictionary<string, object> team_1,Dictionary<string, object> team_2){
            // 各オブジェクト取得
            GameObject left_time        = Common.GetFindGameObj_formPath(_team_data_obj, "team_back_left/game_time");
            GameObject right_time       = Common.GetFindGameObj_formPath(_team_data_obj, "team_back_right/game_time");
            
            GameObject left_wi_condition   = Common.GetFindGameObj_formPath(_team_data_obj, "team_back_left/result_win");
            GameObject left_lo_condition   = Common.GetFindGameObj_formPath(_team_data_obj, "team_back_left/result_lose");
            GameObject right_wi_condition  = Common.GetFindGameObj_formPath(_team_data_obj, "team_back_right/result_win");
            GameObject right_lo_condition  = Common.GetFindGameObj_formPath(_team_data_obj, "team_back_right/result_lose");
           
            GameObject left_wi_ribbon   = Common.GetFindGameObj_formPath(_team_data_obj, "result_icon/text_win_left");
            GameObject left_lo_ribbon   = Common.GetFindGameObj_formPath(_team_data_obj, "result_icon/text_lose_left");
            GameObject right_wi_ribbon  = Common.GetFindGameObj_formPath(_team_data_obj, "result_icon/text_win_right");
            GameObject right_lo_ribbon  = Common.GetFindGameObj_formPath(_team_data_obj, "result_icon/text_lose_right");
            
            // If either team lacks "is_win", both time labels show and all eight win and lose
            // markers are hidden. Otherwise each side is set on its own, so both sides could show
            // a win.
            if(!team_1.ContainsKey("is_win") || !team_2.ContainsKey("is_win")){
                
                left_time   .SetActive(true);
                right_time  .SetActive(true);
                
                left_wi_condition.SetActive(false);
                left_lo_condition.SetActive(false);
                right_wi_condition.SetActive(false);
                right_lo_condition.SetActive(false);
                
                left_wi_ribbon.SetActive(false);
                left_lo_ribbon.SetActive(false);
                right_wi_ribbon.SetActive(false);
                right_lo_ribbon.SetActive(false);
                
            }else{
                
                // 時間を消す
                left_time   .SetActive(false);
                right_time  .SetActive(false);
                
                 // 勝ち負けを取る
                bool is_win_1 = false;
                bool is_win_2 = false;
                // bool.Parse accepts only "True" or "False" in any letter case, so other values
                // throw.
                is_win_1 = bool.Parse(team_1["is_win"].ToString());
                is_win_2 = bool.Parse(team_2["is_win"].ToString());

                 // 登録
                if(is_win_1){
                    left_wi_condition.SetActive(true);
                    left_wi_ribbon.SetActive(true);
                    
                    left_lo_condition.SetActive(false);
                    left_lo_ribbon.SetActive(false);
                }else{
                    left_wi_condition.SetActive(false);
                    left_wi_ribbon.SetActive(false);
                    
                    left_lo_condition.SetActive(true);
                    left_lo_ribbon.SetActive(true);
                }
                if(is_win_2){
                    right_wi_condition.SetActive(true);
                    right_wi_ribbon.SetActive(true);
                    
                    right_lo_condition.SetActive(false);
                    right_lo_ribbon.SetActive(false);
                }else{
                    right_wi_condition.SetActive(false);
                    right_wi_ribbon.SetActive(false);
                    
                    right_lo_condition.SetActive(true);
                    right_lo_ribbon.SetActive(true);
                }
            }
        }
        
        private void SetJumpBtn(ButtonAction btn,int rank_no)
        {
            // A jump target beyond the total record count hides its button.
            if(rank_no > _total_record_num){
                btn.gameObject.SetActive(false);
                return;
            }else{
                btn.gameObject.SetActive(true);
            }
            
            (btn.transform.FindChild("_dytext_ranking")).gameObject.GetComponent<TextUnit>().SetText( rank_no + "位から表示",0,false);
			// Ranks are 1-based and offsets are 0-based, so rank 100 requests offset 99, and that
			// record becomes the first row.
			btn.SetActionFunction(()=>{LoadRecordDataToTarget(rank_no - 1);});
        }
        
        private void ScrollCreate()
        {
            // Runs after a page response and its icons are ready. It rebuilds the rows, resizes
            // the bar, applies _scroll_rate from CalcScrollRate or the jump, then re-arms edge
            // detection.
            CreateRanking();
            
            // スクロールバーのサイズを設定する
            _scroll_list.GetBar().SetScale();
            
            // スクロールポジションを強制変更
            _scroll_list.SetPosY_fromRate(_scroll_rate,true,true);
            _is_scroll = true;
        }
        
        private void DrawNoDataObj()
        {
            bool is_no_data = false;
			// The no-data object shows only when the current page built no rows.
			if(_scroll_obj.Count == 0){
				is_no_data = true;
			}
			_no_data_obj     .SetActive(is_no_data);
        }
        
        private void CreateRanking()
		{
            // スクロールリストを設定
			_scroll_list.SetNum(0);
			_scroll_list.ClearObjectList();
			_scroll_list.SetPosY_fromRate(0.0f, false,true);
			
			for(int i = 0;i < _scroll_obj.Count;i++){
				Destroy(_scroll_obj[i]);
			}
			_scroll_obj.Clear();

			Dictionary<string,object> record_datas = (Dictionary<string,object>)_ranking_data["record_datas"];
            if(record_datas != null && record_datas.Count > 0)
            {
                for(int i = 0 ; i < record_datas.Count;i++)
                {
					Dictionary<string,object> record_data = (Dictionary<string,object>)record_datas[i.ToString()];
					// Rank numbers come from the window offset, not from the response. For
					// example, with top 20, i = 0 reads "21".
					string ranking_no = (_scrol_top_id + i + 1).ToString();
					RankingTeamBtlRow.TeamBtlRowData team_btl_data = CreateRecodeDataOne(record_data,ranking_no);
					
					GameObject _temp_obj = Instantiate(Resources.Load("Prefabs/Ranking/RankingTeamBtl/TeamBtlRow")) as GameObject;
					// Placed at the current count before AddNum increments it, so each row goes
					// into the next slot.
					_scroll_list.SetObjectParam(ref _temp_obj, _scroll_list.GetNum());
                    _scroll_list.AddNum(_temp_obj, -1, -1);
					_temp_obj.transform.parent = _parent.transform;
					
					if( _temp_obj.GetComponent<RankingTeamBtlRow>() != null ){
						_temp_obj.GetComponent<RankingTeamBtlRow>().SetData(team_btl_data);
					}
					
					_scroll_obj.Add(_temp_obj);
				}
				
				if (_scroll_obj.Count > 0)
				{
					// Stored only when at least one row exists. isScrollSide compares later
					// positions against it.
					_first_record_pos_y = _scroll_obj[0].transform.position.y;
				}
			}
        }
        
        private void CreateMyData(){
            Dictionary<string,object> my_data = (Dictionary<string,object>)_ranking_data["my_data"];
            
			string my_ranking_no = string.Empty;
			if(_ranking_data.ContainsKey("my_ranking_no") && _ranking_data["my_ranking_no"] != null){
				my_ranking_no = _ranking_data["my_ranking_no"].ToString();
			}
			// CreateRecodeDataOne returns empty data for a null or empty my_data. _point is then
			// unset and the own row is hidden below.
			RankingTeamBtlRow.TeamBtlRowData my_row_data = CreateRecodeDataOne(my_data,my_ranking_no);
			
            if(my_data != null && my_data.Count > 0){
                _no_jump_own.SetActive(false);
                _btn_jump_own.gameObject.SetActive(true);
            }else{
                _no_jump_own.SetActive(true);
                _btn_jump_own.gameObject.SetActive(false);
            }

            if(_my_record == null){
				_my_record = Instantiate(Resources.Load("Prefabs/Ranking/RankingTeamBtl/TeamBtlRow")) as GameObject;
				_my_record.transform.parent = _my_data.transform;
				_my_record.transform.localPosition = new Vector3();
			}

			// A non-empty point is what decides whether the own row or the "no data" text is
			// shown.
			if(my_row_data._point != null && my_row_data._point != string.Empty)
			{
				_no_my_data_text.SetActive(false);
				
                _my_record.SetActive(true);
                RankingTeamBtlRow _temp_row = _my_record.GetComponent<RankingTeamBtlRow>();
                if( _temp_row != null ){
                       _temp_row.SetData(my_row_data);
                }
			}else{
				_no_my_data_text.SetActive(true);
				_my_record.SetActive(false);
			}
        }

		private RankingTeamBtlRow.TeamBtlRowData CreateRecodeDataOne(Dictionary<string, object> record_data, string ranking_no)
		{
			RankingTeamBtlRow.TeamBtlRowData team_btl_data = new RankingTeamBtlRow.TeamBtlRowData();
			// An empty result has all its fields unset. CreateMyData relies on this to detect a
			// missing player record.
			if(record_data == null || record_data.Count == 0){return team_btl_data;}
			
			team_btl_data._ranking_no = ranking_no;
			team_btl_data._point      = record_data["point"].ToString();

            // Icon fields are filled only for a non-zero rental_chara_id. Costume and pose are
            // each copied only when present.
            if (record_data["rental_chara_id"]!= null && int.Parse(record_data["rental_chara_id"].ToString()) != 0)
            {
                team_btl_data._icon_id = record_data["rental_chara_id"].ToString();
                if(record_data["rental_chara_costume"] != null)
                {
                    team_btl_data._icon_costume = record_data["rental_chara_costume"].ToString();
                }
                if(record_data["rental_chara_pose"] != null)
                {
					team_btl_data._icon_pose    = record_data["rental_chara_pose"].ToString();
                }
            }
			if(record_data["owner_name"] != null){
				team_btl_data._owner_name = record_data["owner_name"].ToString();
			}
			
			if(record_data["rank"] != null){
				team_btl_data._rank = record_data["rank"].ToString();
			}
			if(record_data["team_name"] != null){
				team_btl_data._team_name = record_data["team_name"].ToString();
			}
            return team_btl_data;
		}
        
        private void CreateNavi(){
            // The footer message stays empty when "date" or its "start_time" is missing.
            Dictionary<string, object> data = (Dictionary<string, object>)_ranking_data["date"];
            
            string temp_mes = string.Empty;
            if(data != null && data.Count > 0 && data["start_time"] != null){
                System.DateTime start_time = System.DateTime.Parse(data["start_time"].ToString());
                
                temp_mes = start_time.Month + "月";
                temp_mes = temp_mes + start_time.Day + "日";
                temp_mes = temp_mes + "開催の累計ランキングです";
            }

			// ナビゲーション設定
			GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText(temp_mes);
        }
        
        private void CreateRankingName(){
			
            string date_mes = string.Empty;
			string time_mes = string.Empty;
			
            // Minutes are not zero-padded, and the end time is shown one minute early. For
            // example, a start of 19:00 and an end of 21:00 read "19時0分～20時59分まで".
            if(_ranking_data["date"] != null)
            {
	            Dictionary<string, object> date_data = (Dictionary<string, object>) _ranking_data["date"];
	            System.DateTime start_time = System.DateTime.Parse(date_data["start_time"].ToString());
	            System.DateTime end_time   = System.DateTime.Parse(date_data["end_time"].ToString());
	            date_mes = date_mes + start_time.Month + "月";
	            date_mes = date_mes + start_time.Day + "日";
                Common.SetFindTextVal2(_team_data_obj, "_dytext_event_day", date_mes, 0);
				
	            time_mes = time_mes + start_time.Hour + "時";
	            time_mes = time_mes + start_time.Minute + "分～";
                end_time = end_time.AddMinutes(-1);
	            time_mes = time_mes + end_time.Hour + "時";
	            time_mes = time_mes + end_time.Minute + "分まで";
                Common.SetFindTextVal2(_team_data_obj, "_dytext_event_time", time_mes, 0);
            }
        }

        public bool isCompleteLoad()
        {
            return _is_success;
        }
		
        /// <summary>
        /// A failed load leaves the callback map untouched, so "img" stays missing.
        /// </summary>
        private void onEndLoadImg(bool isSuccess, int type, string url, object loadingData, object cbParam)
        {
            if(isSuccess) {
                IDictionary data = cbParam as IDictionary;
                Texture res = loadingData as Texture;
                data["img"] = res;
            }
        }
        
        private bool isScrollSide()
        {
			if(_scroll_obj.Count == 0 || _scroll_obj[0] == null) {return false;}

			// Nothing is checked while the bar rate has not changed, unless the camera reports it
			// is at its Y limit.
			if(_before_scroll_rate == _scroll_list.GetBar().GetRate() && !_scroll_list.GetCamera().ChkThisCameraLimitY())
			{
				return false;
			}
			_before_scroll_rate = _scroll_list.GetBar().GetRate();	
			

			// The top edge counts only when records exist before the window (top > 0). The bottom
			// edge counts only when records remain after it. The bottom test compares the rate
			// with exactly 1.0.
			bool is_roll_top    = _scroll_obj[0].transform.position.y < _first_record_pos_y;
			bool is_roll_bottom = _scroll_list.GetRate().y == 1.0f;
			if((is_roll_top && _scrol_top_id > 0) || (is_roll_bottom && _scrol_bottom_id < _total_record_num))
			{
				return true;
			}
			return false;
        }

        /// <summary>
        /// Runs every frame. It loads only when armed, when nothing is loading, and when the view
        /// sits at an edge with more records beyond it.
        /// </summary>
        private void ScrollLoad(){
			
			if(!_is_scroll){return;}
			if(!isCompleteLoad()){return;}
			if(!isScrollSide()){return;}
            
			// 後ろに要素が足りなければ　新規に取得する
			bool is_up_scroll = (_scroll_list.GetRate().y == 0.0f);
            if(is_up_scroll)
			{
				// The window moves by page size minus margin. For example, with 20 and 10 a
				// downward load from top 0 gives top 10 and bottom 30, so 10 records overlap.
				_scrol_top_id = _scrol_top_id - (_load_record_num - _load_record_margin);
				_scrol_bottom_id = _scrol_top_id + _load_record_num;
			}
            else
			{
				_scrol_top_id = _scrol_top_id + (_load_record_num - _load_record_margin);
				_scrol_bottom_id = _scrol_top_id + _load_record_num;
			}

			// 取得範囲のオフセットを調整
			ChkScrollRange();
            CalcScrollRate(is_up_scroll);
            
			// Disarmed until ScrollCreate has rebuilt the rows from the response.
			_is_scroll = false;
			LoadRecordData();
        }
		
		private void ChkScrollRange()
		{
			// マイナス分が出たら０にする
	        if(_scrol_top_id < 0){
	            // A negative top is clamped to 0, and the bottom becomes the current row count.
	            _scrol_top_id = 0;
	            _scrol_bottom_id = _scroll_list.GetNum();
	        }

			// 全体個数を超えたら　全体個数にして　表示分のマイナスにする
			if(_scrol_bottom_id > _total_record_num){
				_scrol_bottom_id = _total_record_num;
				_scrol_top_id = _total_record_num - _load_record_num;
				if(_scrol_top_id < 0){
					_scrol_top_id = 0;
				}
			}
		}

		private void CalcScrollRate(bool up_scroll_flg)
		{
			if(up_scroll_flg){
				// Uses integer division. With page 20 and margin 10, (10 − 1) / 2 is 4, so an
				// upward load lands at (20 − 4) / 20 = 0.8 and a downward load at 4 / 20 = 0.2.
				_scroll_rate = (_load_record_num - ((_load_record_margin - 1) / 2)) / (float)_load_record_num;
			}else{
				_scroll_rate = ((_load_record_margin - 1) / 2) / (float)_load_record_num;
			}
		}
		
		// 特定ページ数を取得し、スクロールバー位置 とスクロール位置を特定ページの位置にしてしまう
		private void LoadRecordDataToTarget(int offset)
		{
			// Sets a new top, clears the list at rate 0 and requests from that offset.
			// SuccessScrollLoad and SuccessScrollLoadSprite then rebuild the rows through
			// ScrollCreate.
			_scrol_top_id = offset;
			_scroll_rate = 0.0f;
			_scroll_list.SetNum(0);
			_scroll_list.ClearObjectList();
			_scroll_list.SetPosY_fromRate(0.0f, false, true);
			_is_success = false;
			// ロード
			HttpLoader _http_loader = new HttpLoader();
			string url = Common.GetWebServerURL("web/ranking_team_btl/get_ranking_team_btl.php");
			Dictionary<string, object> query1 = new Dictionary<string, object>();

			query1.Add("record_offset", _scrol_top_id);
			// Indexes _exhibition_ids, so the list must hold the current index.
			query1.Add("exhibition_id", _exhibition_ids[_now_exhibition_ids_no]);
			query1.Add("is_own", 0);
            query1.Add("is_init", 0);
			
			_http_loader.Startup();
			_http_loader.AddRequest("RankingTeamBtl", url, query1, HttpRequest2.SIMPLE_MODE.NONE, true);

			_http_loader.SetCmpCallback(SuccessScrollLoad);
			
			_http_loader.StartRequest();
		}
		
		private void LoadRecordData()
		{
			// ロード
			_is_success = false;
			HttpLoader _http_loader = new HttpLoader();
			string url = Common.GetWebServerURL("web/ranking_team_btl/get_ranking_team_btl.php");
			Dictionary<string, object> query1 = new Dictionary<string, object>();
			
			// Requests exactly the window width, starting at the window top.
			query1.Add("record_num", _scrol_bottom_id - _scrol_top_id);
			query1.Add("record_offset", _scrol_top_id);
			query1.Add("exhibition_id", _exhibition_ids[_now_exhibition_ids_no]);
			query1.Add("is_own", 0);
            query1.Add("is_init", 0);
			
			_http_loader.Startup();
			_http_loader.AddRequest("RankingTeamBtl", url, query1, HttpRequest2.SIMPLE_MODE.NONE, true);
		
			_http_loader.SetCmpCallback(SuccessScrollLoad);
			
			_http_loader.StartRequest();
		}
		
		
		/// <summary>
		/// _is_success is set before the icons are queued. SuccessScrollLoadSprite waits until the
		/// icons finish loading before it rebuilds the rows.
		/// </summary>
		private void SuccessScrollLoad(HttpLoader http_loader)
		{
			_is_success = true;
		
			_is_scroll_load = true;
			
			GameAssetMgr _asset_mgr = GameAssetMgr.GetInstance();
			// Only the page data is replaced. _total_record_num and the header keep the values
			// InitCreate set.
			_ranking_data = http_loader.GetResponceData("RankingTeamBtl");
			Dictionary<string,object> record_datas = (Dictionary<string,object>)_ranking_data["record_datas"];
			
			for(int i = 0 ; i < record_datas.Count ; i++)
			{
				Dictionary<string, object> record_data = (Dictionary<string,object>)record_datas[i.ToString()];
				// Uses the same skip rules as LoadSprite, so only records with complete icon data
				// queue a load.
				if (record_data["rental_chara_id"] == null){
                    continue;
				}
				if(int.Parse(record_data["rental_chara_id"].ToString()) == 0){
                    continue;
				}
                if (record_data["rental_chara_pose"] == null){
                    continue;
                }
                if (record_data["rental_chara_costume"] == null){
                    continue;
                }
				string rental_chara_id      = record_data["rental_chara_id"].ToString();
                string rental_chara_pose    = record_data["rental_chara_pose"].ToString();
                string rental_chara_costume = record_data["rental_chara_costume"].ToString();
				
				_asset_mgr.StartLoadAsset_CharaIcon(this,int.Parse(rental_chara_id),int.Parse(rental_chara_pose),int.Parse(rental_chara_costume),"RankingTeamBtl");
			}
		}
		
		private void SuccessScrollLoadSprite()
		{
			// Polled every frame. It proceeds only after a page response when no load is running
			// and every queued icon has finished.
			if(!_is_scroll_load){return;}
			if(!isCompleteLoad()){return;}
			if(!GameAssetMgr.GetInstance().IsEndLoadAsset("RankingTeamBtl")){return;}
			
			ScrollCreate();
			_is_scroll_load = false;
		}

		/// <summary>
		/// Full reload of the current exhibition: offset 0, or the player's page when is_own is 1.
		/// SuccessChangeLoad then rebuilds everything through InitCreate.
		/// </summary>
		public void LoadRecordData_Change(int is_own)
		{
			// ロード
			_is_success = false;
			HttpLoader _http_loader = new HttpLoader();
			string url = Common.GetWebServerURL("web/ranking_team_btl/get_ranking_team_btl.php");
			Dictionary<string, object> query1 = new Dictionary<string, object>();
			
			query1.Add("record_num", _load_record_num);
			query1.Add("record_offset", 0);
			query1.Add("exhibition_id", _exhibition_ids[_now_exhibition_ids_no]);
			query1.Add("is_own", is_own);
            query1.Add("is_init", 0);
			
			_http_loader.Startup();
			_http_loader.AddRequest("RankingTeamBtl", url, query1, HttpRequest2.SIMPLE_MODE.NONE, true);
		
			_http_loader.SetCmpCallback(SuccessChangeLoad);
			
			_http_loader.StartRequest();
		}
		
		private void  SuccessChangeLoad(HttpLoader http_loader)
		{
			_ranking_data = http_loader.GetResponceData("RankingTeamBtl");
			// Continues in a coroutine because waiting for the icon loads spans several frames.
			StartCoroutine("RequestChangeTeamBtl");
		}

        private IEnumerator RequestChangeTeamBtl()
        {
			// Icons are queued and awaited before InitCreate, and _is_success turns true only
			// after the rebuild and the button update.
			LoadSprite();
			
			 // アセットのロード
			GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
			
			while (!asset_mgr.IsEndLoadAsset("RankingTeamBtl")) {
				yield return 0;
			}
			
			InitCreate();
			
			ChangeButtonState();
			
			_is_success = true;
            yield return 0;
        }
		
		private void GoToSelectRecord(long select_record)
		{
            bool is_up_scroll = false;
			// Backs the target off by margin − 2 and caps it at total − page. For example, with
			// margin 10, page 20 and total 500, record 100 gives top 92 and bottom 112. The rate
			// from CalcScrollRate is then replaced by the formula below.
			select_record = select_record - (_load_record_margin - 2);
			if(select_record > _total_record_num - _load_record_num){
				select_record = _total_record_num - _load_record_num;
			}
			_scrol_top_id = select_record;
			_scrol_bottom_id = _scrol_top_id + _load_record_num;
			
			// 取得範囲のオフセットを調整
			ChkScrollRange();
            CalcScrollRate(is_up_scroll);
            
            _scroll_rate = (1.0f / _load_record_num) * (float)(select_record - 1 + (_load_record_margin - 2) - 0.5f) ;
            
			_is_scroll = false;
			LoadRecordData();
		}

		private void ChangeNextTeamBtl()
		{
			ChangeTeamBtl(_now_exhibition_ids_no + 1);
		}

		private void ChangePrevTeamBtl()
		{
			ChangeTeamBtl(_now_exhibition_ids_no - 1);
		}

		private void ChangeTeamBtl(int team_btl_ids_no)
		{
			int max_idec = _exhibition_ids.Count;
			// Out-of-range indices are ignored, so next at the last exhibition and previous at the
			// first do nothing.
			if(team_btl_ids_no >= max_idec || team_btl_ids_no < 0){return;}
			_now_exhibition_ids_no = team_btl_ids_no;
			
			LoadRecordData_Change(0);
		}
		
		private void ChangeButtonState()
		{
			bool is_next_btn = true;
			int max_idec = _exhibition_ids.Count;
			
			// Next is disabled at the last index and previous at the first. With an empty list
			// both are disabled, since 0 ≥ −1 and 0 ≤ 0.
			if(_now_exhibition_ids_no >= max_idec - 1)
			{
				is_next_btn = false;
			}
			
			_btn_next_team_btl._invalid_flg = !is_next_btn;
			_btn_next_team_btl.ChangeStateInvalid();
			
			bool is_prev_btn = true;
			if (_now_exhibition_ids_no <= 0)
			{
				is_prev_btn = false;
			}
			_btn_prev_team_btl._invalid_flg = !is_prev_btn;
			_btn_prev_team_btl.ChangeStateInvalid();
		}

        private void onEndLoadLogoImg(bool isSuccess, int type, string url, object loadingData, object cbParam)
        {
            if(isSuccess) {
                IDictionary data = cbParam as IDictionary;
                Texture res = loadingData as Texture;
                data["img"] = res;
                
                // The sprite is built from _team_btl_logo_data rather than cbParam, so the logos
                // get the new texture only when that map was the request's callback parameter. The
                // sprite has a centre pivot and is set on every logo renderer.
                Texture2D tex = _team_btl_logo_data["img"] as Texture2D;
                Rect rect = new Rect(0, 0, tex.width, tex.height);
                Sprite sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));
                for(int i = 0; i < _team_btl_logo_ary.Length; i++)
                {
                    _team_btl_logo_ary[i].GetComponent<SpriteRenderer>().sprite = sprite;
                }
                
                
            }
        }
    }
}
