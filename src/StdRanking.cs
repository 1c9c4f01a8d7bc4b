/*
 * Holds the ranking display limits, two static settings, and the records parsed from ranking
 * server data: ranking definitions, reward tiers, per-rank users and the player's list state. Each
 * constructor takes a key-value dictionary and copies only the keys present, so absent keys keep
 * their field defaults. The ranking, reward and user records cast values directly, while
 * RankingListData converts them through Common.ConvertObjectToType.
 */
using UnityEngine;
using System.Collections.Generic;         // Listで必要
using System.Linq;                        // OrderByで必要
using GameLib;

public class StdRanking
{
	public const int ListDispMaxNumTop 		= 10;		// 全体ランキングで表示する人数
	public const int ListDispMaxNumOther 		= 1;		// 他の報酬の人数

	public const int ListLimitTopRank 		= 10; 		// ランキング上限
	
	public static string _setting_date;			// 設定開始日
	public static int _setting_rakning_id;			// 初期表示するランキングのID
	
	//------------------------------------------
	// ランキングデータ
	//------------------------------------------
	public class RankingData
	{
		// ランキング情報
		public int _ranking_id;		// ランキングID
		public string _name;		// ランキング名
		private string _tmp_banner;		// 案内情報		
		public string _banner
		{
			get {return _tmp_banner;}
			// A value that parses as an int is treated as a banner id and resolved with
			// Resource.GetPath; for example, "12" becomes the ranking banner path for id 12. Any
			// other string is stored unchanged.
			set {int id = -1; if(int.TryParse (value, out id)){ _tmp_banner = Resource.GetPath(Resource.Type.Banner, Resource.Kind.Ranking, id); }else{  _tmp_banner = value; }}
		}
		/// <summary>
		/// Both arrays start empty, so callers can iterate them even when the key was absent.
		/// </summary>
		public string[] _ranking_navi		= new string[0];	// ランキングナビ文章
		public string[] _reward_navi 		= new string[0];	// 報酬ナビ文章
		public string _start_time;		// 有効開始日時
		public string _end_time;		// 有効終了日時
		
		public List<RankingRewardData> _ranking_reward_data;		// 報酬テーブルデータ

		//------------------
		// コンストラクタ
		//------------------
		public RankingData(){}
		public RankingData(Dictionary<string, object> a_data)
		{
			// Unboxing with (int) requires a boxed int, so a long or string value throws
			// InvalidCastException.
			if(a_data.ContainsKey("ranking_id"))	{ _ranking_id = (int)a_data["ranking_id"];	}
			if(a_data.ContainsKey("name"))			{ _name = (string)a_data["name"];			}
			if(a_data.ContainsKey("banner"))		{ _banner = (string)a_data["banner"];		}
			// Navi texts arrive as one comma-separated string; for example, "a,b" becomes two
			// entries.
			if(a_data.ContainsKey("ranking_navi"))	{ _ranking_navi = ((string)a_data["ranking_navi"]).Split(new[] {','});	}
			if(a_data.ContainsKey("reward_navi"))	{ _reward_navi = ((string)a_data["reward_navi"]).Split(new[] {','});	}
			if(a_data.ContainsKey("start_time"))	{ _start_time = (string)a_data["start_time"];	}
			if(a_data.ContainsKey("end_time"))		{ _end_time = (string)a_data["end_time"];		}
		}
	}
	
	//------------------
	// 報酬リストデータ
	//------------------
	public class RankingRewardData
	{
		public int _ranking_id;								// 対象ランキングID
		public int _reward_id;								// 報酬管理テーブルID(ランキングID生成後の連番)
		/// <summary>
		/// Stays -1 when the key is missing or its value is null, since the constructor checks
		/// both.
		/// </summary>
		public int _rank_min = -1;							// 対象登録順位(この順位以上)
		public int _rank_max = -1;							// 対象登録順位(この順位以下)
		private string _temp_item_data;
		
	    public string _item_data				            // 報酬アイテムテーブルデータ
		{
			get{ return _temp_item_data; }
			// Setting the text also decodes it into _obj_item_data, so the two stay in step, and
			// the list stays empty until the first assignment.
			set{ _temp_item_data = value; _obj_item_data = ObjectManager.DecodeObject(value); }
		}
		public List<ObjectManager.ObjectData> _obj_item_data = new List<ObjectManager.ObjectData>();
		public string _start_time;							// 有効開始日時
		public string _end_time;							// 有効終了日時

		/// <summary>
		/// The constructor leaves this null.
		/// </summary>
		public RankingData _ranking_data;					// 親ランキング情報データ
		
		//------------------
		// コンストラクタ
		//------------------
		public RankingRewardData(){}
		public RankingRewardData(Dictionary<string, object> a_data)
		{
			if(a_data.ContainsKey("ranking_id"))	{ _ranking_id = (int)a_data["ranking_id"];		}
			if(a_data.ContainsKey("reward_id"))		{ _reward_id  = (int)a_data["reward_id"];		}
			if(a_data.ContainsKey("rank_min") && a_data["rank_min"] != null)	{ _rank_min = (int)a_data["rank_min"];		}
			if(a_data.ContainsKey("rank_max") && a_data["rank_max"] != null)	{ _rank_max = (int)a_data["rank_max"];		}
			if(a_data.ContainsKey("item_data"))		{ _item_data  = (string)a_data["item_data"];	}
			if(a_data.ContainsKey("start_time"))	{ _start_time = (string)a_data["start_time"];	}
			if(a_data.ContainsKey("end_time"))		{ _end_time   = (string)a_data["end_time"];		}
		}			
	}
	
	//------------------
	// 順位別のデータ
	//------------------
	public class RankingUserData
	{
		public int _rank = -1;
		public string _owner_name;
		public string _team_name;
		public long _point;
		/// <summary>
		/// Created with default values, so captain fields can be set without a null check.
		/// </summary>
		public StdChara.CharaDataEx _captain_data = new StdChara.CharaDataEx();
		
		//------------------
		// コンストラクタ
		//------------------
		public RankingUserData(){}
		public RankingUserData(Dictionary<string, object> a_data)
		{
			Init2(a_data);
		}
		
		void Init(Dictionary<string, object> a_data)
		{
			if(a_data.ContainsKey("rank"))		{ }
			if(a_data.ContainsKey("owner_name"))		{ _owner_name		= (string)a_data["owner_name"];		}
			if(a_data.ContainsKey("team_name"))		{ _team_name		= (string)a_data["team_name"];		}
			if(a_data.ContainsKey("point"))		{ }
			if(a_data.ContainsKey("captain")){
				Dictionary<string, object> captain_data = (Dictionary<string, object>)a_data["captain"];
				foreach(KeyValuePair<string,object> _captain in captain_data) {
				 	if(_captain.Key == "chara_id")		{ _captain_data._chara_id = Common.ConvertObjectToType<int> (_captain.Value, -1); }
				 	if(_captain.Key == "pose")			{ _captain_data._pose 	  = Common.ConvertObjectToType<int> (_captain.Value,  0); }
				 	if(_captain.Key == "costume")		{ _captain_data._costume  = Common.ConvertObjectToType<int> (_captain.Value,  0); }
				}
			}
		}

		void Init2(Dictionary<string, object> a_data) 
		{
			// rank stays -1 when absent. point is unboxed as an int and then widened to the long
			// field, so it must arrive as a boxed int.
			if(a_data.ContainsKey("rank"))		{ _rank = (int)a_data["rank"];		}
			if(a_data.ContainsKey("owner_name"))		{ _owner_name		= (string)a_data["owner_name"];		}
			if(a_data.ContainsKey("team_name"))		{ _team_name		= (string)a_data["team_name"];		}
			if(a_data.ContainsKey("point"))		{ _point 			= (int)a_data["point"];				}
			// Each captain field is optional, and missing ones keep the CharaDataEx defaults.
			if(a_data.ContainsKey("captain")){
				
				Dictionary<string, object> captain_data = (Dictionary<string, object>)a_data["captain"];
				
				if(captain_data.ContainsKey("chara_id"))	{ _captain_data._chara_id = (int)captain_data["chara_id"];			}
				if(captain_data.ContainsKey("pose"))		{ _captain_data._pose = (int)captain_data["pose"];					}
				if(captain_data.ContainsKey("costume"))		{ _captain_data._costume = (int)captain_data["costume"];			}
			}
		}

	}
	
	//------------------
	// ランキングリストデータ
	//------------------
	public class RankingListData
	{
		public int _ranking_id;							// 対象ランキングID
		public int _user_rows;							// ランキングデータ数
		public int _rank = -1;								// 自身の現在順位		
		public bool _reward_flg;						// 本ランキングにて報酬受け取ったかどうか

		//------------------
		// コンストラクタ
		//------------------
		public RankingListData(){}
		public RankingListData(Dictionary<string, object> a_data)
		{
			// Unlike the other constructors, these values go through ConvertObjectToType instead
			// of a direct cast.
			if(a_data.ContainsKey("ranking_id"))	{ _ranking_id = Common.ConvertObjectToType<int> (a_data["ranking_id"]);	}		
			if(a_data.ContainsKey("user_rows"))		{ _user_rows = Common.ConvertObjectToType<int>  (a_data["user_rows"]);	}			
			// my_rank maps to _rank, which stays -1 when absent.
			if(a_data.ContainsKey("my_rank"))		{ _rank = Common.ConvertObjectToType<int> (a_data["my_rank"]);				}			
			// Any nonzero flag means the reward was received; for example, 1 gives true and 0
			// gives false.
			if(a_data.ContainsKey("my_reward_flg"))	{ _reward_flg = (Common.ConvertObjectToType<int> (a_data["my_reward_flg"]) == 0 ? false : true); }			
		}
	}
}
