/*
 * Keeps the result scene's reward lists and the reward selection in static fields shared by every
 * caller. LeagueResultRewardDataInit must run first: it creates the empty lists and resets the
 * selection. setLeagueResultRewardBaseData then parses one string per reward kind into those lists
 * and works out the reward count. getRewardData lays the lists out by display slot and records
 * each shown reward in reward_item_data_list. getSelectItemData later searches that list with the
 * type and id stored by setSelectItemTypeAndId. SetIcon maps one reward to an icon type and size.
 */
using System.Collections.Generic;
using UnityEngine;

namespace League{
	public class LeagueResultSetReward{

		/// <summary>
		/// Type codes 0 to 8 select a list in getRewardBaseData; any other code gives a new empty
		/// list.
		/// </summary>
		public const int LEAGUE_RESULT_REWARD_JOIN_TYPE 			= 0;	// リーグ戦参加報酬
		public const int LEAGUE_RESULT_REWARD_WIN_TYPE 				= 1;	// リーグ戦勝利報酬
		public const int LEAGUE_RESULT_REWARD_CHAMPION_TYPE 		= 2;	// リーグ戦＋チャンピオンシップ報酬
		public const int LEAGUE_RESULT_REWARD_EVENT_JOIN_TYPE 		= 3;	// イベント参加報酬
		public const int LEAGUE_RESULT_REWARD_EVENT_WIN_TYPE 		= 4;	// イベント勝利報酬
		public const int LEAGUE_RESULT_REWARD_EVENT_CHAMPIONSHIP_TYPE = 5;	// イベント＋チャンピオンシップ報酬
		public const int LEAGUE_RESULT_REWARD_EVENT_SPECIAL_TYPE 	= 6;	// キャンペーン特別報酬
		public const int LEAGUE_RESULT_REWARD_PLAY_MODE_TYPE 		= 7;	// ミニゲーム報酬
		public const int LEAGUE_RESULT_REWARD_VIP_TYPE 				= 8;	// VIP報酬
		/// <summary>
		/// Cap applied to sum_reward_num: a total of 7 rewards is reported as 6.
		/// </summary>
		public const int LEAGUE_RESULT_REWARD_VIEW_MAX 				= 6;	// 最大報酬表示数

		/// <summary>
		/// Id held when nothing is selected, and the id in getSelectItemData's default result.
		/// </summary>
		public const int LEAGUE_RESULT_NON_SELECT_ID 				= -1;

		public const int LEAGUE_RESULT_BTN_VIEW_TYPE 				= 0;	// 選択ボタン  表示
		public const int LEAGUE_RESULT_BTN_VIEW_NOT_TYPE 			= 1;	// 選択ボタン 非表示

		/// <summary>
		/// Counts only join, win, championship, play mode and VIP rewards; the event lists are left
		/// out.
		/// </summary>
		static int sum_reward_num;											// １リザルトシーンで表示する報酬数（キャラクター以外は計算に入れない[報酬６つ上限])
		/// <summary>
		/// Set and read only through SetSelectItemObjectData and GetSelectItemObjectData; init
		/// clears it to null.
		/// </summary>
		static GameLib.ObjectData _select_reward_data;						// キャラクター詳細画面に取り回す選択された報酬アイテムの情報

		private static int _select_item_type = 0;								// 選択された報酬アイテムのタイプ
		private static int _select_item_id;										// 選択された報酬アイテムのID

		private static bool _conform_flg = false;								// キャラクター選択視認フラグ

		/// <summary>
		/// These lists stay null until LeagueResultRewardDataInit runs, so the setter and getters
		/// below depend on that call coming first.
		/// </summary>
		private static List<GameLib.ObjectData> reward_join;
		private static List<GameLib.ObjectData> reward_win;
		private static List<GameLib.ObjectData> reward_championship;
		private static List<GameLib.ObjectData> reward_event_join;
		private static List<GameLib.ObjectData> reward_event_win;
		private static List<GameLib.ObjectData> reward_event_championship;
		private static List<GameLib.ObjectData> reward_event_special;
		private static int[] reward_event_special_extra;
		private static List<GameLib.ObjectData> reward_play_mode;
		private static List<GameLib.ObjectData> reward_vip;

		/// <summary>
		/// Filled by getRewardData and searched by getSelectItemData.
		/// </summary>
		private static List<RewardItemData> reward_item_data_list;

		/// <summary>
		/// One shown reward: its object type, id and name, plus the item text for item and G
		/// rewards.
		/// </summary>
		public struct RewardItemData{
			public int _item_type;
			public int _item_id;
			public string _item_name;
			public string _item_text;															// LeagueResultItemDataから取得
		}

		// ------------------------------------------------------------
		/**
		 * キャラクター詳細画面に取り回す選択された報酬アイテムの情報をセットする
		 * @param	GameLib.ObjectData	a_select_reward_data選択された報酬アイテム情報
		 * @return  void
		 */
		public static void SetSelectItemObjectData(GameLib.ObjectData a_select_reward_data){
			LeagueResultSetReward._select_reward_data = a_select_reward_data;
		}

		/**
		 * キャラクター詳細画面に取り回す選択された報酬アイテムの情報を取得する
		 * @return  GameLib.ObjectData 選択された報酬アイテム情報
		 */
		public static GameLib.ObjectData GetSelectItemObjectData(){
			return LeagueResultSetReward._select_reward_data;
		}

		// ------------------------------------------------------------	
		/**
		 * レザルトシーンの報酬情報を初期化
		 * ゲームエンドジェネラルで呼ばれる
		 */
		public static void LeagueResultRewardDataInit(){
			// Resets the selection to type 0 and id -1, and replaces every list with a new empty
			// one; reward_event_special_extra becomes four zeros.
			LeagueResultSetReward.sum_reward_num = 0;
			LeagueResultSetReward._select_reward_data = null;
			LeagueResultSetReward._select_item_type = 0;
			LeagueResultSetReward._select_item_id = LeagueResultSetReward.LEAGUE_RESULT_NON_SELECT_ID;
			LeagueResultSetReward._conform_flg = false;

			reward_join = new List<GameLib.ObjectData>();
			reward_win = new List<GameLib.ObjectData>();
			reward_championship = new List<GameLib.ObjectData>();
			reward_event_join = new List<GameLib.ObjectData>();
			reward_event_win = new List<GameLib.ObjectData>();
			reward_event_championship = new List<GameLib.ObjectData>();
			reward_event_special = new List<GameLib.ObjectData>();
			reward_event_special_extra = new int[4];

			reward_play_mode = new List<GameLib.ObjectData>();
			reward_vip = new List<GameLib.ObjectData>();

			reward_item_data_list = new List<LeagueResultSetReward.RewardItemData>();
		}

		/**
		 * レザルトシーンの報酬情報を設定
		 * ゲームエンドジェネラルで呼ばれる
		 */
		public static void setLeagueResultRewardBaseData(string a_reward_join, string a_reward_win, string a_reward_championship, string a_reward_event_join, string a_reward_event_win, string a_reward_event_championship, string a_reward_event_special, string a_reward_play_mode, string a_reward_vip){

			// An empty string keeps the current list, which is empty after init; a null argument
			// throws, because Equals is called on it.
			if( !a_reward_join.Equals(string.Empty) ){
				reward_join = GameLib.GameMgr.GetInstance().ConvertObjectDataList(a_reward_join);
			}
			if( !a_reward_win.Equals(string.Empty) ){
				reward_win = GameLib.GameMgr.GetInstance().ConvertObjectDataList(a_reward_win);
			}
			if( !a_reward_championship.Equals(string.Empty) ){
				reward_championship = GameLib.GameMgr.GetInstance().ConvertObjectDataList(a_reward_championship);
			}
			if( !a_reward_event_join.Equals(string.Empty) ){
				reward_event_join = GameLib.GameMgr.GetInstance().ConvertObjectDataList(a_reward_event_join);
			}
			if( !a_reward_event_win.Equals(string.Empty) ){
				reward_event_win = GameLib.GameMgr.GetInstance().ConvertObjectDataList(a_reward_event_win);
			}
			if( !a_reward_event_championship.Equals(string.Empty) ){
				reward_event_championship = GameLib.GameMgr.GetInstance().ConvertObjectDataList(a_reward_event_championship);
			}
			if( !a_reward_event_special.Equals(string.Empty) ) {

				// Only the first |-separated entry of the special event string is used, and only
				// if there is at least one.
				List<string> __reward_event_special_before = Common.SplitText(a_reward_event_special, "|"); 
				List<string> __reward_event_special_split = null;

				if(__reward_event_special_before.Count >= 1) {
					__reward_event_special_split = Common.SplitText(__reward_event_special_before[0], ",");
					if(__reward_event_special_split.Count >= 4) {
						// A fourth comma field with an underscore gives up to four extra numbers:
						// 5_10 becomes 5, 10, 0, 0. int.Parse throws on a non-number. Without such
						// a field, the extras keep their current values.
						if(__reward_event_special_split[3].IndexOf("_") >= 0) {
							List<string> __reward_event_extra = Common.SplitText(__reward_event_special_split[3], "_");
							for(int k = 0; k < 4 ; k++) {
								reward_event_special_extra[k] = (__reward_event_extra.Count >= (k+1)) ? int.Parse(__reward_event_extra[k]) : 0;
							}
						}
					}
					// The list is rebuilt from the first three comma fields alone, so the extra
					// field never reaches ConvertObjectDataList; fewer than three fields makes
					// this indexing throw.
					a_reward_event_special = "|"+__reward_event_special_split[0]+","+__reward_event_special_split[1]+","+__reward_event_special_split[2]+"|";
					reward_event_special = GameLib.GameMgr.GetInstance().ConvertObjectDataList(a_reward_event_special);
				}
			}
			if( !a_reward_play_mode.Equals(string.Empty) ){
				reward_play_mode = GameLib.GameMgr.GetInstance().ConvertObjectDataList(a_reward_play_mode);
			}
			if( !a_reward_vip.Equals(string.Empty) ){
				reward_vip = GameLib.GameMgr.GetInstance().ConvertObjectDataList(a_reward_vip);
			}

			// Example: 1 championship, 2 win, 2 join, 1 play mode and 1 VIP give 7, which is
			// capped to 6 below.
			LeagueResultSetReward.sum_reward_num = reward_join.Count + reward_win.Count + reward_championship.Count + reward_play_mode.Count + reward_vip.Count;

			if( LeagueResultSetReward.LEAGUE_RESULT_REWARD_VIEW_MAX < LeagueResultSetReward.sum_reward_num ){
				LeagueResultSetReward.sum_reward_num = LeagueResultSetReward.LEAGUE_RESULT_REWARD_VIEW_MAX;
			}
		}

		/**
		 * レザルトシーンの報酬配列を取得
		 * @param	int	a_type 取得したい報酬用配列のタイプ
		 * @return	List<GameLib.ObjectData>	リザルトシーンリワードデータを返します
		 */
		public static List<GameLib.ObjectData> getRewardBaseData(int a_type){
			// The returned list is the stored one itself, so a caller's changes to it show up
			// here; an unknown type gets this new empty list.
			List<GameLib.ObjectData>  _reward = new List<GameLib.ObjectData>();

			switch(a_type){
			case LeagueResultSetReward.LEAGUE_RESULT_REWARD_JOIN_TYPE:
				_reward = LeagueResultSetReward.reward_join;
				break;
			case LeagueResultSetReward.LEAGUE_RESULT_REWARD_WIN_TYPE:
				_reward = LeagueResultSetReward.reward_win;
				break;
			case LeagueResultSetReward.LEAGUE_RESULT_REWARD_CHAMPION_TYPE:
				_reward = LeagueResultSetReward.reward_championship;
				break;
			case LeagueResultSetReward.LEAGUE_RESULT_REWARD_EVENT_JOIN_TYPE:
				_reward = LeagueResultSetReward.reward_event_join;
				break;
			case LeagueResultSetReward.LEAGUE_RESULT_REWARD_EVENT_WIN_TYPE:
				_reward = LeagueResultSetReward.reward_event_win;
				break;
			case LeagueResultSetReward.LEAGUE_RESULT_REWARD_EVENT_CHAMPIONSHIP_TYPE:
				_reward = LeagueResultSetReward.reward_event_championship;
				break;
			case LEAGUE_RESULT_REWARD_EVENT_SPECIAL_TYPE:
				_reward = LeagueResultSetReward.reward_event_special;
				break;
			case LEAGUE_RESULT_REWARD_PLAY_MODE_TYPE:
				_reward = LeagueResultSetReward.reward_play_mode;
				break;
			case LEAGUE_RESULT_REWARD_VIP_TYPE:
				_reward = LeagueResultSetReward.reward_vip;
				break;
			default:
				break;
			}
			return _reward;
		}

		/// <summary>
		/// Only the special event type has extra data: the int[4] filled by
		/// setLeagueResultRewardBaseData, returned as object and needing a cast back to int[].
		/// Other types give null.
		/// </summary>
		public static object getRewardExtraData(int a_type) {
			object data = null;
			switch(a_type) {
			case LeagueResultSetReward.LEAGUE_RESULT_REWARD_EVENT_SPECIAL_TYPE:
				data = LeagueResultSetReward.reward_event_special_extra;
				break;
			default:
				break;
			}
			return data;
		}

		/**
		 * レザルトシーンで表示する報酬を取得
		 * @return	Dictionary<int, GameLib.ObjectData>	表示位置ごとのリザルトシーンリワードデータを返します
		 */
		public static Dictionary<int, GameLib.ObjectData> getRewardData(int a_max_reward_championship_num = 1, int a_max_reward_win_num = 2, int a_max_reward_join_num = 2, int a_max_reward_play_mode_num = 1, int a_max_reward_vip_num = 1){

			// Slot keys follow the maxima, not the number of rewards. With the defaults,
			// championship takes 0, win 1-2, join 3-4 and play mode 5. Missing or null entries
			// leave gaps: a single win reward fills slot 1 and leaves 2 empty.
			Dictionary<int, GameLib.ObjectData>  _data = new Dictionary<int, GameLib.ObjectData>();

			if( 0 < LeagueResultSetReward.reward_championship.Count ){
				for(int i=0; i<LeagueResultSetReward.reward_championship.Count; i++){
					// Entries beyond their group's maximum are dropped.
					if(i >= a_max_reward_championship_num){
						break;
					}
					if(LeagueResultSetReward.reward_championship[i] != null){
						_data.Add(i, LeagueResultSetReward.reward_championship[i]);
					}
				}
			}

			if( 0 < LeagueResultSetReward.reward_win.Count ){
				for(int i=0; i<LeagueResultSetReward.reward_win.Count; i++){
					if(i >= a_max_reward_win_num){
						break;
					}
					if(LeagueResultSetReward.reward_win[i] != null){
						_data.Add(a_max_reward_championship_num+i, LeagueResultSetReward.reward_win[i]);
					}
				}
			}

			if( 0 < LeagueResultSetReward.reward_join.Count ){
				for(int i=0; i<LeagueResultSetReward.reward_join.Count; i++){
					if(i >= a_max_reward_join_num){
						break;
					}
					if(LeagueResultSetReward.reward_join[i] != null){
						_data.Add(a_max_reward_championship_num+a_max_reward_win_num+i, LeagueResultSetReward.reward_join[i]);
					}
				}
			}
			if( 0 < LeagueResultSetReward.reward_play_mode.Count ){
				for(int i=0; i<LeagueResultSetReward.reward_play_mode.Count; i++){
					if(i >= a_max_reward_play_mode_num){
						break;
					}
					if(LeagueResultSetReward.reward_play_mode[i] != null){
						_data.Add(a_max_reward_championship_num+a_max_reward_win_num+a_max_reward_join_num+i, LeagueResultSetReward.reward_play_mode[i]);
					}
				}
			}

			// Every call appends the shown rewards to reward_item_data_list again; only
			// LeagueResultRewardDataInit clears it.
			foreach (int key in _data.Keys) {

				string _item_text = string.Empty;
				// Item text is taken only for item and G rewards; other types get an empty string.
				if( _data[key]._type == ObjectManager.OBJECT_TYPE_ITEM || _data[key]._type == ObjectManager.OBJECT_TYPE_G ){
					_item_text = _data[key]._item_data._item_text;
				}
				RewardItemData _reward_item_data = new RewardItemData();
				_reward_item_data._item_type = _data[key]._type;
				_reward_item_data._item_id   = _data[key]._id;
				_reward_item_data._item_name = _data[key]._object_name;
				_reward_item_data._item_text = _item_text;
				LeagueResultSetReward.reward_item_data_list.Add( _reward_item_data );

				Common.Log2( "n no:[" + key + "],item_id:["+ _data[key]._id +"],item_num:["+ _data[key]._num +"],item_type:["+ _data[key]._type +"]", 1 );
				Common.Log2( "n no:[" + key + "],item_name:["+ _data[key]._object_name +"],item_data:["+ _item_text +"]", 1 );
			}
			Common.Log2( "getRewardData count:" + _data.Count, 1 );
			return _data;
		}

		/**
		 * レザルトシーンの報酬数を取得
		 * @return	int	リザルトシーンで表示する報酬数を返します
		 */
		public static int getRewardNum(){
			return LeagueResultSetReward.sum_reward_num;
		}


		/**
		 * 選択されたアイテムのデータを設定する
		 * @return	void
		 */
		public static void setSelectItemTypeAndId(int a_set_type, int a_set_id){
			LeagueResultSetReward._select_item_type = a_set_type;
			LeagueResultSetReward._select_item_id = a_set_id;
			Common.Log2("setSelectItemId:"+LeagueResultSetReward._select_item_id+",setSelectItemType:"+LeagueResultSetReward._select_item_type);
		}


		/**
		 * 選択されたアイテムのタイプを取得
		 * @return	int	選択されたアイテムのタイプ
		 */ 
		public static int getSelectItemType(){
			return LeagueResultSetReward._select_item_type;
		}
		
		/**
		 * 選択されたアイテムのIDを取得
		 * @return	int	選択されたアイテムのID
		 */ 
		public static int getSelectItemId(){
			return LeagueResultSetReward._select_item_id;
		}


		/**
		 * 選択されたアイテムの情報（ ＆ hitoxml情報な）データを取得
		 * @return	RewardItemData	選択されたアイテムの情報（ ＆ hitoxml情報な）データを返します
		 */
		public static LeagueResultSetReward.RewardItemData getSelectItemData(){
			// Default result when nothing matches: type 0, id -1, and empty name and text.
			RewardItemData _data = new RewardItemData();
			_data._item_type = LeagueResultSetReward.LEAGUE_RESULT_REWARD_JOIN_TYPE;
			_data._item_id = LeagueResultSetReward.LEAGUE_RESULT_NON_SELECT_ID;
			_data._item_name = string.Empty;
			_data._item_text = string.Empty;

			Common.Log2("getSelectItemData:start", 1);
			// Scans the whole list and keeps the last entry whose object type and id both match
			// the stored selection.
			for(int i=0; i<reward_item_data_list.Count; i++){
				if( LeagueResultSetReward.reward_item_data_list[i]._item_type == getSelectItemType() ){
					if( LeagueResultSetReward.reward_item_data_list[i]._item_id == getSelectItemId() ){
						_data = LeagueResultSetReward.reward_item_data_list[i];
					}
				}
			}
			Common.Log2("getSelectItemData:end", 1);
			return _data;
		}

		/// <summary>
		/// Character rewards use size 96 with their pose and costume. Item and G rewards use size
		/// 76 with pose and costume 0. Any other type falls back to a character icon at 96 with
		/// zeros. The icon is always drawn with NOT_TOUCH.
		/// </summary>
		public static void SetIcon(ObjectIcon a_icon, ObjectIcon.FRAME a_frame, GameLib.ObjectData a_objct_data ){

			ObjectIcon.TYPE _type = ObjectIcon.TYPE.CHARA;
			ObjectIcon.SIZE _size = ObjectIcon.SIZE.SIZE_96;
			int _id = a_objct_data._id;
			int _pos = 0;
			int _cos = 0;

			switch(a_objct_data._type){
			case ObjectManager.OBJECT_TYPE_CHARA:		// キャラ
				_type = ObjectIcon.TYPE.CHARA;
				_size = ObjectIcon.SIZE.SIZE_96;
				_pos  = a_objct_data._chara_pose;
				_cos  = a_objct_data._chara_costume;
				break;
			case ObjectManager.OBJECT_TYPE_ITEM:		// アイテム
				_type = ObjectIcon.TYPE.ITEM;
				_size = ObjectIcon.SIZE.SIZE_76;
				break;
			case ObjectManager.OBJECT_TYPE_G:		// G
				_type = ObjectIcon.TYPE.G;
				_size = ObjectIcon.SIZE.SIZE_76;
				break;
			default:
				break;
			}
			a_icon.SetIcon(_type, _size, _id, _pos, _cos, ObjectIcon.FRAME.NOT_TOUCH);
		}

		/**
		 * キャラクター選択視認フラグをセット
		 * @param	bool	視認フラグ（true:視認, false:未視認）
		 */
		public static void setConformViewFlg(bool a_set_flg){
			// LeagueResultRewardDataInit resets this to false.
			LeagueResultSetReward._conform_flg = a_set_flg;
			Common.Log2("setConformViewFlg:"+LeagueResultSetReward._conform_flg);
		}
		
		/**
		 * キャラクター選択視認フラグを取得
		 * return	bool	視認フラグ（true:視認, false:未視認）
		 */
		public static bool getConformViewFlg(){
			return LeagueResultSetReward._conform_flg;
		}
	}
}
