/*
 * Shows one character's monthly user ranking as a scrolling list, plus a summary of the character,
 * the player and the reward. Init reads the character and month choice from RankingSaveData and
 * sends one request, whose completion goes to the callback it was given. CreateRanking runs once
 * that data is in: it builds one row per ranked user and then fills the summary through InitUI.
 * Each frame, Update hides rows whose viewport height lies beyond the screen margin and shows the
 * rest.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace Ranking
{
public class RankingMonthlyUser : SingletonMonoBehaviour<RankingMonthlyUser>
{
	[SerializeField]
	private ScrollControlList _scroll_list;	
	[SerializeField]
	private GameObject _parent;

	[SerializeField]
	private GameObject _chara_image;	
	[SerializeField]
	private GameObject _chara_name;	
	[SerializeField]
	private GameObject _chara_fan_point;	
	[SerializeField]
	private GameObject _chara_ranking_no;	
	[SerializeField]
	private GameObject _chara_ranking_no_yesterday;	
	[SerializeField]
	private GameObject _user_name;	
	[SerializeField]
	private GameObject _user_fan_point;	
	[SerializeField]
	private GameObject _user_ranking_no;	
	[SerializeField]
	private GameObject _this_month;	
	[SerializeField]
	private GameObject _reward_interface;	
	[SerializeField]
	private GameObject _reward_name;	
	[SerializeField]
	private GameObject _get_reward_no;	
    [SerializeField]
    private GameObject _return_btn;
	[SerializeField]
	private ScrollControlListBar _bar;	
	[SerializeField]
	private Marquee _navi;

	/// <summary>
	/// Completion callback supplied by Init and handed to the loader in LoadPHP.
	/// </summary>
	private System.Action<HttpLoader> _success;
	private List<GameObject> _scroll_obj = new List<GameObject>();
	private HttpLoader _http_loader = new HttpLoader();

	private int _chara_id;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{	
		// Runs every frame over all rows, so rows scrolled back into view are switched on again.
		for(int i=0; i<_scroll_obj.Count; i++){
			if(isOutScreen(_scroll_obj[i].transform.position)){
				_scroll_obj[i].SetActive(false);
			}
			else{
				_scroll_obj[i].SetActive(true);
			}
		}
	}
	
	//! 画面外かどうか判定
	public bool isOutScreen(Vector3 position)
		{
		// world座標をカメラでスクリーン座標に変換		
		Vector3 ret = _scroll_list.GetCamera().GetComponent<Camera>().WorldToViewportPoint(position);
		// A margin of 0.2 viewport heights: y = 1.1 still counts as on screen, while y = 1.25 or
		// -0.3 does not. Only y is checked, so a row's x position never hides it.
		float offset = 0.2f;
		if(ret.y <= 0-offset || ret.y >= 1+offset ) {
			return true;
		}
		return false;
	}
	

	public void Init(System.Action<HttpLoader> Success)
	{				
		_success = Success;
		_chara_id = SingletonMonoBehaviour<RankingSaveData>.Instance._chara_id;
		
		bool this_month_flg = SingletonMonoBehaviour<RankingSaveData>.Instance._this_month_flg;

		LoadPHP (_chara_id,this_month_flg);
		_scroll_list.SetNum(0);
	}
	
	public void Reset()
	{				
	}
	
	private void LoadPHP(int chara_id, bool this_month_flg = true)
	{
		
		string url = string.Empty;
		
		// The this-month flag chooses the endpoint, and the character id goes into the form data
		// as a string.
		if(this_month_flg){
			url = Common.GetWebServerURL ("web/ranking/get_user_ranking.php");
		}
		else{
			url = Common.GetWebServerURL ("web/ranking/get_user_ranking_prev.php");
		}
		
		
		Dictionary<string,object> dic = new Dictionary<string, object>();
		dic.Add ("chara_id", chara_id.ToString ());
		
		// The loader is started up, given its single request keyed get_user_ranking, and given the
		// completion callback, all before StartRequest.
		_http_loader.Startup ();
		
		_http_loader.AddRequest ("get_user_ranking", url, dic, HttpRequest2.SIMPLE_MODE.NONE, true);

		_http_loader.SetCmpCallback (_success);				
		
		_http_loader.StartRequest ();		
	}
	
	public void CreateRanking()
	{
		// Reads the response stored under the same key that AddRequest used.
		Dictionary<string,object> data = _http_loader.GetResponceData("get_user_ranking");

		Dictionary<string,object> ranking_data = (Dictionary<string,object>)data["user_ranking_data"];
		
		//ランキングデータ
		if(ranking_data != null){
			
			for(int i=0;i<ranking_data.Count;i++){
				// Rows are keyed by their index as a string, "0" to Count-1, and added in that
				// order, so list position follows key order.
				Dictionary<string,object> row_data = (Dictionary<string,object>)ranking_data[i.ToString()];
				InitList(row_data);
			}
		}

		// InitUI and the bar scale run after all rows exist, and they run even when no ranking
		// data came back.
		InitUI();
		_bar.SetScale();
	}
	
	


	
	public void LoadSprite()
	{
		//アセットの読み込み
		GameAssetMgr assetMgr = Singleton<GameAssetMgr>.GetInstance ();
		// Starts loading the character's assets under the group name that UserRankingSceneManager
		// polls with IsEndLoadAsset.
		assetMgr.StartLoadAsset_Chara (this, _chara_id, 0, 0, "UserRankingSceneManager");
	}

	
	
	public void InitUI()
	{
		Dictionary<string,object> data = _http_loader.GetResponceData("get_user_ranking");
		Dictionary<string,object> chara_data = (Dictionary<string,object>)data["chara_data"];

		//キャラアイコン
		_chara_image.GetComponent<CharaBase>().Init (_chara_id , StdChara.FACE.BASIC);
		
		//キャラの貢献ポイント
		string fan_point = Common.GetValueCommaStr (long.Parse(chara_data["fan_point"].ToString()));
		_chara_fan_point.GetComponent<TextUnit> ().SetText (fan_point);

		//キャラの順位
		string ranking_no = "";
		int rank_value = 0;
		// A missing or zero rank is shown as "-". Otherwise the text is parsed both as an int for
		// rank_value and as a long for display.
		if(chara_data["ranking_no"] == null || chara_data["ranking_no"].ToString() == "0"){
			ranking_no = "-";
		}
		else{
			ranking_no = chara_data["ranking_no"].ToString();
			rank_value = int.Parse(ranking_no);
			ranking_no = Common.GetValueCommaStr (long.Parse(ranking_no));
		}
		// The rank is passed as the integer read before comma grouping, with 0 when unranked.
		_chara_ranking_no.GetComponent<RankingCharaRank>().SetRank (rank_value);
		
		//キャラの昨日の順位
		string ranking_no_yesterday = "";
		// Yesterday's rank follows the same rule but is kept only as text.
		if(chara_data["ranking_no_yesterday"] == null || chara_data["ranking_no_yesterday"].ToString() == "0"){
			ranking_no_yesterday = "-";
		}
		else{
			ranking_no_yesterday = chara_data["ranking_no_yesterday"].ToString();
			ranking_no_yesterday = Common.GetValueCommaStr (long.Parse(ranking_no_yesterday));
		}
		_chara_ranking_no_yesterday.GetComponent<TextUnit> ().SetText (ranking_no_yesterday);
		
		//キャラ名
		_chara_name.GetComponent<TextUnit> ().SetText (chara_data["name"].ToString());
		
		//ユーザーデータ
		Dictionary<string,object> user_data = (Dictionary<string,object>)data["my_data"];
		
		//ユーザー名
		_user_name.GetComponent<TextUnit> ().SetText (user_data["owner_name"].ToString());
		
		//ユーザーの貢献ポイント
		string user_fan_point = Common.GetValueCommaStr (long.Parse(user_data["fan_point"].ToString()));
		_user_fan_point.GetComponent<TextUnit> ().SetText (user_fan_point);
		
		// The player's rank is shown as the raw string without comma grouping, and "0" becomes
		// "-".
		string user_ranking_no = user_data["ranking_no"].ToString();
		if(user_ranking_no == "0"){
			user_ranking_no = "-";
		}
		_user_ranking_no.GetComponent<TextUnit> ().SetText (user_ranking_no);

		int month = SingletonMonoBehaviour<RankingSaveData>.Instance._month;
		// For the previous month the stored month is lowered by one (January becomes December), and the month image index is
		// zero-based, so month 3 selects index 2.
		if(!SingletonMonoBehaviour<RankingSaveData>.Instance._this_month_flg){
			month -= 1;
			if(month < 1){
				month = 12;
			}
		}
		_this_month.GetComponent<RankingPrefabChange>().Change(month-1);

		_return_btn.GetComponent<ButtonReturn>().SetReturnScene("ranking_chara");
		
		//報酬
		Dictionary<string,object> reward_data = (Dictionary<string,object>)data["reward_data"];
		if(reward_data != null){
			bool get_reward = false;
			// Each reward row covers a range from fan_rank_top to fan_rank_bottom, and the
			// character's rank_value picks the row; for example, rank 5 matches top 1 and bottom
			// 10. If several rows match, the last one's text remains. With no match, the reward
			// panel is hidden.
			for(int i=0;i<reward_data.Count;i++){
				Dictionary<string,object> row_data = (Dictionary<string,object>)reward_data[i.ToString()];

				if(int.Parse(row_data["fan_rank_top"].ToString()) <= rank_value &&
				   int.Parse(row_data["fan_rank_bottom"].ToString()) >= rank_value){
					// The shown count comes from contribute_rank_bottom, and the name comes from
					// the nested item_data.
					_get_reward_no.GetComponent<TextUnit> ().SetText (row_data["contribute_rank_bottom"].ToString());
					Dictionary<string,object> item_data = (Dictionary<string,object>)row_data["item_data"];
					_reward_name.GetComponent<TextUnit> ().SetText (item_data["name"].ToString());
					get_reward = true;	
				}
			}
			if(!get_reward){
				_reward_interface.SetActive (false);
			}
		}else{
			_reward_interface.SetActive (false);
		}
		
		//ナビの設定	
		Dictionary<string,object> date_data = (Dictionary<string,object>)data["date"];
		string navi_str = string.Empty;
		// With a non-empty date block, the text opens with the start and end as month and day,
		// such as 3月1日から3月31日までの. Otherwise it starts directly with the character name.
		if(date_data != null && date_data.Count != 0){
			
			
			System.DateTime start = System.DateTime.Parse(date_data["start_time"].ToString());
			System.DateTime end = System.DateTime.Parse(date_data["end_time"].ToString());
			
			navi_str = start.Month.ToString() + "月";
			navi_str += start.Day.ToString() + "日";
			navi_str += "から";
			navi_str += end.Month.ToString() + "月";
			navi_str += end.Day.ToString() + "日";
			navi_str += "までの"; 
			
		}
		
		navi_str += chara_data["name"].ToString() ;
		navi_str += "に貢献したユーザーランキングです。";
		// update_time is inserted as the hour at which the ranking refreshes each day.
		navi_str += "  ランキングは毎日" + data["update_time"].ToString() + "時に反映されます。";		
		
		_navi.SetText(navi_str,true);
		
	}
	
	
	public void InitList(Dictionary<string, object> row_data)
	{
		GameObject ranking_row = Instantiate(Resources.Load ("Prefabs/Ranking/UserRankingRow")) as GameObject;
		_scroll_list.SetObjectParam (ref ranking_row, _scroll_list.GetNum());
		// The prefab's local scale is copied before AddNum and reparenting and restored
		// afterwards. Assigning transform.parent keeps the world scale, which would otherwise
		// change the local scale.
		Vector3 wk_pre_scale = new Vector3(ranking_row.transform.localScale.x,ranking_row.transform.localScale.y,ranking_row.transform.localScale.z);
		_scroll_list.AddNum(ranking_row, -1,-1);
		ranking_row.transform.parent = _parent.transform;
		ranking_row.transform.localScale = wk_pre_scale;
		ranking_row.GetComponent<UserRankingRow>().SetData(row_data);
		_scroll_obj.Add(ranking_row);
	}
	
	
	
	
	
	
}
}
