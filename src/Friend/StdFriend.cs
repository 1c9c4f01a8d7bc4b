/*
 * Keeps the friend screen's client state in static fields: limits, the friend code, invite reward
 * and character data, share texts, three friend lists, rental data, one searched user and several
 * dialog flags. setFriendDBData parses a server response dictionary into these fields, and the
 * other methods are getters and setters the screen code reads and writes. initFriendDBData must
 * run before setFriendDBData or ClearFriendData, because both call Clear on the list and rental
 * fields it creates. initFriendAppData resets the scalar fields and invite dictionaries but leaves
 * the lists alone. The list and dictionary getters return the stored collections themselves, so
 * callers see later refills.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using GameLib;

/// <summary>
/// フレンド
/// </summary>
namespace Friend {

	public static class StdFriend
	{
		//-----------------------------------------
		//アプリ ダイアログの種類
		public enum DialogType {
			/// <summary>
			/// NONE is -1, so the real dialog kinds count from 0: APPLICATE is 0 and WITHDRAW is 6.
			/// </summary>
			NONE = -1,
			APPLICATE,			//申請
			APPLICATE_MAX,		//申請数超過
			REFUSE,				//拒否
			PERMIT,				//承認
			RELEASE,			//解除
			SEARCH,				//探す
			WITHDRAW,			//申請の取り消し
		}

		//-----------------------------------------
		//フレンド DB通信 メソッド
		public const int DB_TYPE_START = 0;
		/// <summary>
		/// These are the a_type values for setFriendDBData. DB_TYPE_START (0) reads the profile and
		/// invite keys. Any other value reads exe_result instead. Only DB_TYPE_SEARCH fills the
		/// searched user rather than rebuilding the three lists.
		/// </summary>
		public const int DB_TYPE_EXE = 1;
		public const int DB_TYPE_SEARCH = 2;
		

		//-----------------------------------------
		//ボタンのアクション
		public enum BtnActionType {
			/// <summary>
			/// LIST_ values run 0 to 4 and DIALOG_ values 5 to 9 in the same order, so each DIALOG_
			/// value is its LIST_ counterpart plus 5; SEARCH is 10, DIALOG_SEARCH 11 and
			/// DIALOG_BACK 12.
			/// </summary>
			NONE = -1,			//何もなし
			//一覧
			LIST_DELETE,		//解除
			LIST_REJECT,		//拒否
			LIST_APPROVAL,		//承認
			LIST_APPLICATE,		//申込（スタートから）
			LIST_WITHDRAW,		//取消 (申込一覧から)
			//ダイアログ
			DIALOG_DELETE,	//解除
			DIALOG_REJECT,	//拒否
			DIALOG_APPROVAL,//承認
			DIALOG_APPLICATE,//申込
			DIALOG_WITHDRAW,//取消
			//その他
			SEARCH,			//指定した友人を探す
			DIALOG_SEARCH,	//友人を探すダイアログ
			DIALOG_BACK,	//指定した友人を探すダイアログを閉じる
			
		}

		//-----------------------------------------
		//ID入力欄
		public const int INPUT_BOX_X			= 195;	//X軸	
		public const int INPUT_BOX_Y			= 255;	//Y軸	
		public const int INPUT_BOX_WIDTH		= 550;	//幅	
		public const int INPUT_BOX_HEIGHT		= 38;	//高さ
		
		/// <summary>
		/// The font size equals INPUT_BOX_HEIGHT, both 38.
		/// </summary>
		public const int INPUT_FONT_SIZE		= 38;		//フォントサイズ
		public const int INPUT_STRING_LIMIT	= 12;		//入力文字制限数

		//-----------------------------------------
		//フレンド一覧の種類
		public enum TabType {
			NONE = -1,
			FELLOW_LIST,	//自分のフレンドリスト
			FELLOW_APPROVAL,//フレンドリスト（承認一覧）
			FELLOW_APPLY,	//申請一覧
		}

		//-----------------------------------------
		//フレンド検索に使う相手
		public struct FriendData
		{
			/// <summary>
			/// setFriendDBData fills these fields per entry. A default instance has 0 for the ints
			/// and null for the strings, while ResetFriendData sets -1 and null, so the two empty
			/// forms differ.
			/// </summary>
			public int _user_id;
			public int _user_lv;
			public string _user_name;
			public string _league_name;
			public int _captain_man_id;
			public int _captain_chara_id;
			public int _pose;
			public int _costume;
			public string _update_time;
			public int _new_flg;
			/// <summary>
			/// setFriendDBData never writes this field; the only assignment shown is
			/// ResetFriendData setting it to null.
			/// </summary>
			public object _work_obj;
		}

		public enum FooterButtonType
		{
			NONE = -1,
			BACK,
			MENU,
		}

		//自分のフレンド上限数
		private static int _friend_max_num;
		//申請上限数
		private static int _friend_apply_max_num;
		//申請受信数
		private static int _friend_request_receive_num;
		//フレンドコード
		private static string _user_friend_code;
		//入力ボックスの友人ID
		private static string _friend_input_id;

		/// <summary>
		/// Set only from friend_invite_num in a DB_TYPE_START response. It keeps its previous value
		/// when that key is missing.
		/// </summary>
		private static int _inviteNum; // 紹介数

		// 紹介報酬
		private static Dictionary<int, Dictionary<int, string>> _inviteRewardData = new Dictionary<int, Dictionary<int, string>>();
		// 育成対象キャラの演出設定リスト
		private static Dictionary<int, Dictionary<string, string>> _rewardCharaDataList = new Dictionary<int, Dictionary<string, string>>();
		// 演出設定
		private static Dictionary<int, Dictionary<string, int>> _rewardCharaSettingList = new Dictionary<int, Dictionary<string, int>>();

		// 紹介コード関連
		private static Dictionary<string, object> _inviteCodeData = new Dictionary<string, object>();

		// -------------------------------------------

		//検索した相手のデータ
		private static StdFriend.FriendData _select_user_friend_data;
		//自分のフレンド一覧
		private static List<StdFriend.FriendData> _friend_data_list;
		//承認一覧
		private static List<StdFriend.FriendData> _friend_approval_data_list;
		//外部へのフレンドリスト
		private static List<StdFriend.FriendData> _friend_apply_data_list;
		//借り出しクエスト回数
		private static Dictionary<string, string> _friend_rental_data;

		//友だちリスト変更がおきたか
		private static bool _friend_tab_change_flg;
		
		//アプリ ダイアログの表示
		private static bool _app_dialog_view_flg;
		
		//アプリ ダイアログの実行
		private static bool _app_dialog_fnc_flg;
		
		//検索ダイアログの表示
		private static bool _search_dialog_flg;
		
		//友人枠数のオーバー/上限種別
		private static int _max_dialog_type;
		
		//アプリ ダイアログの実行のタイプ
		private static int _app_dialog_type;

		// -------------

		private static string posts_text_twitter	= string.Empty;	//twitter用 共有テキスト
		private static string posts_text_line		= string.Empty;	//line用 共有テキスト
		private static string _webPageUrl = string.Empty; // 紹介ＵＲＬ
		/// <summary>
		/// Stays -1 until a DB_TYPE_START response carries the matching key. initFriendAppData does
		/// not reset either event id, so each keeps the last value received.
		/// </summary>
		private static int _twitter_event_id = -1;
		private static int _line_event_id = -1;

		// ---- propaty

		/// <summary>
		/// TwitterイベントID
		/// </summary>
		public static int twitter_event_id { get { return _twitter_event_id; } }

		/// <summary>
		/// LINEイベントID
		/// </summary>
		public static int line_event_id { get { return _line_event_id; } }

		// ---------------------------------------------
		// フレンドApp 関連

		/// <summary>
		/// フレンドApp 画面初期化
		/// </summary>
		public static void initFriendAppData()
		{
			// Leaves untouched the friend lists, the rental data, the share texts, the event ids,
			// _app_dialog_type and _friend_input_id.
			_friend_max_num = 0;
			_friend_apply_max_num = 0;
			_friend_request_receive_num = 0;
			_user_friend_code = string.Empty;
			_friend_tab_change_flg = false;
			_app_dialog_fnc_flg = false;
			_app_dialog_view_flg = false;
			_search_dialog_flg = false;
			// -1 is the reset value. setFriendDBData writes 0, 1 or 2 here from negative
			// exe_result codes.
			_max_dialog_type = -1;
			_inviteNum = 0;
			_select_user_friend_data = new StdFriend.FriendData();
			// Fresh dictionaries are needed here because SetInviteRewardData, SetRewardCharaData
			// and SetRewardCharaSettingData merge into whatever is already stored instead of
			// clearing it.
			_inviteRewardData = new Dictionary<int, Dictionary<int, string>>();
			_rewardCharaDataList = new Dictionary<int, Dictionary<string, string>>();
			_rewardCharaSettingList = new Dictionary<int, Dictionary<string, int>>();
			_inviteCodeData = new Dictionary<string, object>();
			_webPageUrl = string.Empty;

			Common.Log2( "Friend Appdata init finish!!", 1 );
		}

		/// <summary>
		/// フレンドApp DBの情報クリア
		/// </summary>
		public static void initFriendDBData()
		{
			// Clearing before replacing empties any list that a getter handed out earlier, so a
			// screen holding an old reference shows nothing stale. The null checks cover the first
			// call, when no lists exist yet.
			if (null != _friend_data_list) {
				_friend_data_list.Clear();
			}
			if (null != _friend_approval_data_list) {
				_friend_approval_data_list.Clear();
			}
			if (null != _friend_apply_data_list) {
				_friend_apply_data_list.Clear();
			}
			if (null != _friend_rental_data) {
				_friend_rental_data.Clear();
			}

			_friend_data_list = new List<StdFriend.FriendData>();
			_friend_approval_data_list = new List<StdFriend.FriendData>();
			_friend_apply_data_list = new List<StdFriend.FriendData>();
			_friend_rental_data = new Dictionary<string, string>();

			Common.Log2( "Friend DBdata init finish!!", 1 );
		}

		/// <summary>
		/// フレンドApp データ類を削除
		/// </summary>
		public static void ClearFriendData()
		{
			// Unlike initFriendAppData, this leaves _max_dialog_type, _inviteNum and the invite
			// dictionaries as they are. It clears the collections in place, so initFriendDBData
			// must have created them or these Clear calls throw NullReferenceException.
			_friend_max_num = 0;
			_friend_apply_max_num = 0;
			_friend_request_receive_num = 0;
			_user_friend_code = string.Empty;
			_select_user_friend_data = new StdFriend.FriendData();
			_friend_tab_change_flg = false;
			_app_dialog_fnc_flg = false;
			_app_dialog_view_flg = false;
			_search_dialog_flg = false;

			_friend_data_list.Clear();
			_friend_approval_data_list.Clear();
			_friend_apply_data_list.Clear();
			_friend_rental_data.Clear();

			Common.Log2( "Friend data clear!!", 1 );
		}

		/// <summary>
		/// フレンドApp DBの情報更新
		/// </summary>
		public static void setFriendDBData(Dictionary<string, object> a_result_data, int a_type, bool isApplicate)
		{

			int ret_num  = 1;	//返ってくる成功失敗は成功(1)かそれ以下
			// friend_max, friend_code, request_receive_num and friend_apply_max are read by direct
			// cast. A missing key throws KeyNotFoundException, and a number boxed as anything but
			// the cast type throws InvalidCastException. The remaining keys are optional and keep
			// their previous values when absent.
			if (a_type == DB_TYPE_START) {
				//IDを取ってくるリクエストの場合
				setFriendMaxNum((int)a_result_data["friend_max"]);
				setUserFriendCode((string)a_result_data["friend_code"]);
				setRequestRecieveNum((int)a_result_data["request_receive_num"]);
				setFriendApplyMaxNum((int)a_result_data["friend_apply_max"]);
				if (a_result_data.ContainsKey("friend_invite_num") ) {
					SetUserInviteNum((int)a_result_data["friend_invite_num"]);
				}
				if (a_result_data.ContainsKey("friend_invite_reward_data")) {
					SetInviteRewardData(a_result_data["friend_invite_reward_data"]);
				}
				// 育成対象キャラ
				if (a_result_data.ContainsKey("reward_chara_data_list")) {
					SetRewardCharaData(a_result_data["reward_chara_data_list"]);
				}
				// 演出設定情報
				if (a_result_data.ContainsKey("reward_chara_setting_list")) {
					SetRewardCharaSettingData(a_result_data["reward_chara_setting_list"]);
				}
				if (a_result_data.ContainsKey("code_data_list") ) {
					// The received dictionary is stored as it is and replaces the previous one
					// instead of merging with it.
					_inviteCodeData = (Dictionary<string, object>)a_result_data["code_data_list"];
				}
				if (a_result_data.ContainsKey("post_text_twitter") ) {
					posts_text_twitter = a_result_data["post_text_twitter"].ToString();
				}
				if (a_result_data.ContainsKey("post_text_line") ) {
					posts_text_line = a_result_data["post_text_line"].ToString();
				}
				if (a_result_data.ContainsKey("web_page_url") ) {
					_webPageUrl = a_result_data["web_page_url"].ToString();
				}
				// Parsing the text form accepts a number boxed as any type, unlike the direct
				// (int) casts above; text that is not an integer throws FormatException.
				if (a_result_data.ContainsKey("twitter_event_id")) {
					// twitter用のイベントＩＤ
					_twitter_event_id = int.Parse(a_result_data["twitter_event_id"].ToString());
				}
				if (a_result_data.ContainsKey("line_event_id")) {
					// LINE用のイベントＩＤ
					_line_event_id = int.Parse(a_result_data["line_event_id"].ToString());
				}
				
			} else {
				// Every type other than DB_TYPE_START, DB_TYPE_SEARCH included, must carry
				// exe_result as a boxed int.
				ret_num = (int)a_result_data["exe_result"];
				
				Common.Log2("exe_result:" + ret_num, 1 );

				//申請、以下承認時のエラー入力処理
				//申請上限数、友人数、紹介コードの不正エラー等
				if (!isApplicate && ret_num == 0)
				{
					// Only a 0 result outside an application opens the error panel. An application
					// that returns 0 continues without it, and negative results go to the check
					// below.
					Common.Log2("friend data call back exe failed", 1 );
					Singleton<GameLib.ErrorPanelCtrl>.GetInstance().StartErrorPanel_gotoTop( 5001, null );
				}
				
				//申請上限数、友人数の超過
				if (ret_num < 0) {
					// Maps the code to _max_dialog_type: -1 gives 2, -10 gives 0 and -100 gives 1.
					// Any other negative value, such as -5, leaves the previous type unchanged.
					if (ret_num == -1 ) {
						_max_dialog_type = 2;
					} else if (ret_num == -10) {
						_max_dialog_type = 0;
						Common.Log2("_max_dialog_type:" + _max_dialog_type, 1 );
					} else if (ret_num == -100) {
						_max_dialog_type = 1;
						Common.Log2("_max_dialog_type:" + _max_dialog_type, 1 );
					}
				}
			}

			// Every type but DB_TYPE_SEARCH rebuilds all three lists from scratch. Clear keeps the
			// same List instances, so references taken earlier from the getters see the new
			// contents.
			if (a_type != DB_TYPE_SEARCH) {
				Dictionary<string, object> friend_list_data = (Dictionary<string, object>)a_result_data["friend_list"];
				Dictionary<string, object> friend_approval_list_data = (Dictionary<string, object>)a_result_data["friend_applicate_list"];
				Dictionary<string, object> friend_apply_list_data = (Dictionary<string, object>)a_result_data["friend_apply_list"];
				_friend_data_list.Clear();
				_friend_approval_data_list.Clear();
				_friend_apply_data_list.Clear();

				// Entries are keyed by their index as a string, and the loop reads keys "0" to
				// Count-1. Three entries must be keyed "0", "1" and "2"; keys "0", "2" would make
				// the lookup of "1" throw KeyNotFoundException.
				for (int nIndex = 0; nIndex < friend_list_data.Count; nIndex++) {
					string work_num = Convert.ToString(nIndex);
					Dictionary<string, object> work_friend_list = (Dictionary<string, object>)friend_list_data[work_num];
					FriendData work_data;
					work_data = new FriendData();
					// user_id, lv, captain_man_id, captain_chara_id, pose, costume and new_flg
					// have no fallback and must be present as boxed ints.
					work_data._user_id = (int)work_friend_list["user_id"];
					work_data._user_lv = (int)work_friend_list["lv"];
					//ユーザー名
					//- 対象者がユーザー名未設定の場合は、空文字
					//- ユーザー情報エラーの場合は、空文字
					work_data._user_name = work_friend_list.ContainsKey("user_name")? work_friend_list["user_name"].ToString() : string.Empty;
					//所属リーグ
					//- 対象者がリーグ未加入の場合は、"???"
					//- リーグデータ取得に失敗した場合は、"???"
					work_data._league_name = work_friend_list.ContainsKey("league")? work_friend_list["league"].ToString() : "???";
					work_data._captain_man_id = (int)work_friend_list["captain_man_id"];
					work_data._captain_chara_id = (int)work_friend_list["captain_chara_id"];
					//最終更新日時
					//- 最終ログイン日時が返ってこない場合は、"???"
					//- ユーザー情報取得に失敗した場合は、"???"
					work_data._update_time = work_friend_list.ContainsKey("update_time")? work_friend_list["update_time"].ToString() : "???";
					work_data._pose = (int)work_friend_list["pose"];
					work_data._costume = (int)work_friend_list["costume"];
					work_data._new_flg = (int)work_friend_list["new_flg"];
					
					_friend_data_list.Add(work_data);
				}
				
				// Uses the same per-entry mapping as the friend list loop, here for the entries
				// under friend_applicate_list.
				for (int nIndex = 0; nIndex < friend_approval_list_data.Count; nIndex++) {
					string work_num = Convert.ToString(nIndex);
					Dictionary<string, object> work_friend_approval_list = (Dictionary<string, object>)friend_approval_list_data[work_num];
					FriendData work_data;
					work_data = new FriendData();
					work_data._user_id = (int)work_friend_approval_list["user_id"];
					work_data._user_lv = (int)work_friend_approval_list["lv"];
					work_data._user_name = work_friend_approval_list.ContainsKey("user_name")? work_friend_approval_list["user_name"].ToString() : string.Empty;
					
					work_data._league_name = work_friend_approval_list.ContainsKey("league")? work_friend_approval_list["league"].ToString() : "???";
					work_data._captain_man_id = (int)work_friend_approval_list["captain_man_id"];
					work_data._captain_chara_id = (int)work_friend_approval_list["captain_chara_id"];
					work_data._update_time = work_friend_approval_list.ContainsKey("update_time")? work_friend_approval_list["update_time"].ToString() : "???";
					work_data._pose = (int)work_friend_approval_list["pose"];
					work_data._costume = (int)work_friend_approval_list["costume"];
					work_data._new_flg = (int)work_friend_approval_list["new_flg"];
					
					_friend_approval_data_list.Add(work_data);
				}
				
				// Uses the same mapping again for the entries under friend_apply_list; _work_obj
				// stays null in all three lists.
				for (int nIndex = 0; nIndex < friend_apply_list_data.Count; nIndex++) {
					string work_num = Convert.ToString(nIndex);
					Dictionary<string, object> work_friend_apply_list = (Dictionary<string, object>)friend_apply_list_data[work_num];
					
					FriendData work_data;
					work_data = new FriendData();
					work_data._user_id = (int)work_friend_apply_list["user_id"];
					work_data._user_lv = (int)work_friend_apply_list["lv"];
					work_data._user_name = work_friend_apply_list.ContainsKey("user_name")? work_friend_apply_list["user_name"].ToString() : string.Empty;
					
					work_data._league_name = work_friend_apply_list.ContainsKey("league")? work_friend_apply_list["league"].ToString() : "???";
					work_data._captain_man_id = (int)work_friend_apply_list["captain_man_id"];
					work_data._captain_chara_id = (int)work_friend_apply_list["captain_chara_id"];
					work_data._update_time = work_friend_apply_list.ContainsKey("update_time")? work_friend_apply_list["update_time"].ToString() : "???";
					work_data._pose = (int)work_friend_apply_list["pose"];
					work_data._costume = (int)work_friend_apply_list["costume"];
					work_data._new_flg = (int)work_friend_apply_list["new_flg"];
					
					_friend_apply_data_list.Add(work_data);
				}

				// friend_rental_data must be present even when empty. All nine fields are stored
				// as strings.
				Dictionary<string, object> rental_list_data = (Dictionary<string, object>)a_result_data["friend_rental_data"];
				// When the received dictionary is empty, nothing here clears _friend_rental_data,
				// so values from an earlier response remain.
				if (0 < rental_list_data.Count) {
					_friend_rental_data["rental_point"] = rental_list_data["rental_point"].ToString();
					_friend_rental_data["rental_point_max"] = rental_list_data["rental_point_max"].ToString();
					_friend_rental_data["rental_reward_get_flg"] = rental_list_data["rental_reward_get_flg"].ToString();
					_friend_rental_data["rental_reward_type"] = rental_list_data["rental_reward_type"].ToString();
					_friend_rental_data["rental_reward_item_id"] = rental_list_data["rental_reward_item_id"].ToString();
					_friend_rental_data["rental_reward_num"] = rental_list_data["rental_reward_num"].ToString();
					_friend_rental_data["rental_next_reward_type"] = rental_list_data["rental_next_reward_type"].ToString();
					_friend_rental_data["rental_next_reward_item_id"] = rental_list_data["rental_next_reward_item_id"].ToString();
					_friend_rental_data["rental_next_reward_num"] = rental_list_data["rental_next_reward_num"].ToString();
				}

			} else {
				Dictionary<string, object> search_list_data = (Dictionary<string, object>)a_result_data["seach_friend_data"];
				if( 0 < search_list_data.Count ) {
					// Every entry overwrites the same _select_user_friend_data fields, so when
					// several entries arrive the last one wins. Assigning field by field leaves
					// _work_obj as it was before.
					for (int nIndex = 0; nIndex < search_list_data.Count; nIndex++) {
						string work_num = Convert.ToString(nIndex);
						Dictionary<string, object> work_search_list = (Dictionary<string, object>)search_list_data[work_num];
						_select_user_friend_data._user_id = (int)work_search_list["user_id"];
						_select_user_friend_data._user_lv = (int)work_search_list["lv"];
						_select_user_friend_data._user_name = work_search_list.ContainsKey("user_name")? work_search_list["user_name"].ToString() : string.Empty;
						_select_user_friend_data._league_name = work_search_list.ContainsKey("league")? work_search_list["league"].ToString() : "???";
						_select_user_friend_data._captain_man_id = (int)work_search_list["captain_man_id"];
						_select_user_friend_data._captain_chara_id = (int)work_search_list["captain_chara_id"];
						_select_user_friend_data._update_time = work_search_list.ContainsKey("update_time")? work_search_list["update_time"].ToString() : "???";
						_select_user_friend_data._pose = (int)work_search_list["pose"];
						_select_user_friend_data._costume = (int)work_search_list["costume"];
						_select_user_friend_data._new_flg = (int)work_search_list["new_flg"];
					}
				} else {
					// With no hit, the searched user becomes a default instance whose user id is
					// 0.
					_select_user_friend_data = new StdFriend.FriendData();
				}
			}
			
			Common.Log2("friend data call back finish!!", 1 );
		}

		/// <summary>
		/// 自分のフレンドリストを返します
		/// </summary>
		public static List<StdFriend.FriendData> getFriendList()
		{
			// Returns the stored list, not a copy. It is null until initFriendDBData has run.
			return( _friend_data_list );
		}
		
		/// <summary>
		/// 自分への申請リストを返します
		/// </summary>
		public static List<StdFriend.FriendData> getFriendApprovalList()
		{
			return( _friend_approval_data_list );
		}
		
		/// <summary>
		/// 自分の申請リストを返します
		/// </summary>
		public static List<StdFriend.FriendData> getFriendApplyList()
		{
			return( _friend_apply_data_list );
		}

		/// <summary>
		/// フレンドリストの数を返します
		/// </summary>
		/// <returns>リストの数</returns>
		public static int getFriendNum()
		{
			// Throws if initFriendDBData has not run yet, since the list is still null.
			return( _friend_data_list.Count );
		}
		
		/// <summary>
		/// 持てるフレンドリストの数を得ます
		/// </summary>
		public static void setFriendMaxNum( int a_max_num )
		{
			_friend_max_num = a_max_num;
			Common.Log2("setFriendMaxNum:" + _friend_max_num, 1 );
		}
		
		/// <summary>
		/// 持てるフレンドリストの数を返します
		/// </summary>
		public static int getFriendMaxNum()
		{
			return( _friend_max_num );
		}		

		//------------------
		
		/// <summary>
		/// 申請リストの数を得ます
		/// </summary>
		public static int getFriendApplyNum()
		{
			return( _friend_apply_data_list.Count );
		}
		
		/// <summary>
		/// 持てる申請リストの数を得ます。申請リスト数＋フレンド数の最大値になりそうです。
		/// </summary>
		public static void setFriendApplyMaxNum( int a_max_num )
		{
			_friend_apply_max_num = a_max_num;
			Common.Log2("setFriendApplyMaxNum:" + _friend_apply_max_num, 1 );
		}
		
		/// <summary>
		/// 持てる申請リストの数を取得します
		/// </summary>
		public static int getFriendApplyMaxNum()
		{
			return( _friend_apply_max_num );
		}
		
		/// <summary>
		/// 自分のフレンドコードを得ます
		/// </summary>
		public static void setUserFriendCode( string a_code )
		{
			_user_friend_code = a_code;
			Common.Log2("setUserFriendCode:" + _user_friend_code, 1 );
		}
		
		/// <summary>
		/// 自分のフレンドコードを返します
		/// </summary>
		public static string getUserFriendCode()
		{
			return( _user_friend_code );
		}

		// ----------------------------------------------

		/// <summary>
		/// 紹介数をセット
		/// </summary>
		public static void SetUserInviteNum( int invite_num)
		{
			_inviteNum = invite_num;
		}

		/// <summary>
		/// 紹介数を取得
		/// </summary>
		public static int GetUserInviteNum()
		{
			return _inviteNum;
		}

		/// <summary>
		/// 紹介報酬情報をセット
		/// </summary>
		public static void SetInviteRewardData(object data)
		{
			// Casting null gives null, which the next check skips. A value of any other
			// non-dictionary type throws InvalidCastException.
			IDictionary data_list = (IDictionary)data;
			if (null != data_list) {
				foreach( DictionaryEntry data_info in data_list ) {
					IDictionary temp_data_list = (IDictionary)data_info.Value;
					// Outer keys must be strings that hold integers, because they are parsed into
					// the int key.
					string stage_num = (string)data_info.Key;

					// Inner keys are dropped and the values are renumbered from 0 in the order the
					// dictionary enumerates them. For example, {"a": "x", "b": "y"} under "3"
					// becomes _inviteRewardData[3] = {0: "x", 1: "y"}.
					int i = 0;
					Dictionary<int, string> work_reward_data = new Dictionary<int, string>();
					foreach( DictionaryEntry data_info2 in temp_data_list ) {
						string temp_reward_data = (string)data_info2.Value;
						work_reward_data[i] = temp_reward_data;
						++i;
					}

					// Merges into the existing dictionary: a repeated stage number replaces its
					// old entry, and other stages are kept.
					_inviteRewardData[int.Parse(stage_num)] = work_reward_data;
				}
			}
		}
		
		/// <summary>
		/// 紹介報酬情報を取得
		/// </summary>
		public static Dictionary<int, Dictionary<int, string>> GetInviteRewardData()
		{
			return _inviteRewardData;
		}

		/// <summary>
		/// 育成対象キャラ情報を登録する
		/// </summary>
		public static void SetRewardCharaData(object data)
		{
			IDictionary data_list = (IDictionary)data;
			if (null != data_list) {
				foreach( DictionaryEntry data_info in data_list ) {
					Dictionary<string, string> work_data = new Dictionary<string, string>();
					IDictionary temp_data = (IDictionary)data_info.Value;
					work_data["chara_id"]	= temp_data["chara_id"].ToString();
					work_data["name"]		= temp_data["name"].ToString();
					// The outer key is ignored and each entry is stored under its own chara_id
					// parsed as int. If two entries share a chara_id, only the later one is kept.
					_rewardCharaDataList[int.Parse(work_data["chara_id"])] = work_data;
				}
			}
		}

		/// <summary>
		/// 育成対象キャラ情報を返す
		/// </summary>
		public static Dictionary<int, Dictionary<string, string>> GetRewardCharaData()
		{
			return _rewardCharaDataList;
		}
		
		/// <summary>
		/// 演出情報セット
		/// </summary>
		public static void SetRewardCharaSettingData(object data)
		{
			IDictionary data_list = (IDictionary)data;
			
			if (null != data_list) {
				foreach( DictionaryEntry data_info in data_list ) {
					IDictionary temp_data = (IDictionary)data_info.Value;
					// Unlike SetRewardCharaData, this method keys each entry by the outer key,
					// which must be a string holding an integer.
					string chara_id = (string)data_info.Key;

					Dictionary<string, int> work_data = new Dictionary<string, int>();
					// pose and costume are optional, and a missing one is left out of the inner
					// dictionary, so readers must check for it before indexing.
					if (temp_data.Contains("pose")) {
						work_data["pose"] = int.Parse(temp_data["pose"].ToString());
					}
					if (temp_data.Contains("costume")) {
						work_data["costume"] = int.Parse(temp_data["costume"].ToString());
					}
					_rewardCharaSettingList[int.Parse(chara_id)] = work_data;
				}
			}
		}

		/// <summary>
		/// 演出情報を返す
		/// </summary>
		public static Dictionary<int, Dictionary<string, int>> GetRewardCharaSettingData()
		{
			return _rewardCharaSettingList;
		}

		/// <summary>
		/// 紹介コードを返す
		/// </summary>
		public static Dictionary<string, object> GetInviteCodeData()
		{
			return _inviteCodeData;
		}

		/// <summary>
		/// SNS共有テキスト
		/// </summary>
		public static string GetSnsPostsText(SnsDetailWindow.SNS_TYPE a_type)
		{
			// Any other SNS type returns an empty string. Both texts stay empty until a
			// DB_TYPE_START response supplies them.
			string posts_Text = string.Empty;
			switch(a_type) {
			case SnsDetailWindow.SNS_TYPE.TWITTER:
				posts_Text = posts_text_twitter;
				break;
			case SnsDetailWindow.SNS_TYPE.LINE:
				posts_Text = posts_text_line;
				break;
			}
			return posts_Text;
		}

		/// <summary>
		/// 紹介ＵＲＬを返す
		/// </summary>
		public static string GetWebPageUrl()
		{
			return _webPageUrl;
		}
		
		// ------------------------------
		
		/// <summary>
		/// フレンド申請の受信数を得ます
		/// </summary>
		public static void setRequestRecieveNum( int a_request_receive_num )
		{
			_friend_request_receive_num = a_request_receive_num;
			Common.Log2("setRequestRecieveNum:" + _friend_request_receive_num, 1 );
		}
		
		/// <summary>
		/// フレンド申請の受信数を返します
		/// </summary>
		public static int getRequestRecieveNum()
		{
			return( _friend_request_receive_num );
		}

		// ---------------------------
		
		/// <summary>
		/// 他ユーザーフレンドリストのデータをセットします
		/// </summary>
		public static void setFriendUserData( StdFriend.FriendData a_friend_data )
		{
			// Replaces the searched-user slot that setFriendDBData fills for DB_TYPE_SEARCH.
			_select_user_friend_data = a_friend_data;
			Common.Log2("setFriendUserData:" + _select_user_friend_data._user_id, 1 );
		}
		
		/// <summary>
		/// 他ユーザーフレンドリストのデータを返します
		/// </summary>
		public static StdFriend.FriendData getFriendUserData()
		{
			return( _select_user_friend_data );
		}
		
		/// <summary>
		/// フレンドリスト変更フラグをセットします
		/// </summary>
		public static void setFriendTabChangeFlg( bool a_set_flg )
		{
			_friend_tab_change_flg = a_set_flg;
			Common.Log2("setTreatmentTabChangeFlg:" + _friend_tab_change_flg, 1 );
		}
		
		/// <summary>
		/// フレンドリスト変更フラグを返します
		/// </summary>
		public static bool getFriendTabChangeFlg()
		{
			return( _friend_tab_change_flg );
		}
		
		/// <summary>
		/// アプリ ダイアログの表示フラグをセットします
		/// </summary>
		public static void setAppDialogViewFlg( bool a_set_flg )
		{
			_app_dialog_view_flg = a_set_flg;
			Common.Log2("setAppDialogViewFlg:" + _app_dialog_view_flg, 1 );
		}
		
		/// <summary>
		/// アプリ ダイアログの表示フラグを返します
		/// </summary>
		public static bool getAppDialogViewFlg()
		{
			return( _app_dialog_view_flg );
		}
		
		/// <summary>
		/// フレンド検索ダイアログのフラグをセットします
		/// </summary>
		public static void setSeachDialogFlg( bool a_set_flg )
		{
			_search_dialog_flg = a_set_flg;
			Common.Log2("setSeachDialogFlg:" + a_set_flg, 1 );
		}
		
		/// <summary>
		/// フレンド検索ダイアログのフラグを返します
		/// </summary>
		public static bool getSeachDialogFlg()
		{
			return( _search_dialog_flg );
		}
		
		/// <summary>
		/// アプリ ダイアログの実行フラグをセットします
		/// </summary>
		public static void setAppDialogFncFlg( bool a_set_flg )
		{
			_app_dialog_fnc_flg = a_set_flg;
			Common.Log2("setAppDialogFncFlg:" + _app_dialog_fnc_flg, 1 );
		}
		
		/// <summary>
		/// アプリ ダイアログの実行フラグを返します
		/// </summary>
		public static bool getAppDialogFncFlg()
		{
			return( _app_dialog_fnc_flg );
		}
		
		/// <summary>
		/// アプリ ダイアログのタイプをセットします
		/// </summary>
		public static void setAppDialogViewType( int a_set_type )
		{
			_app_dialog_type = a_set_type;
			Common.Log2("setAppDialogViewType:" + _app_dialog_type, 1 );
		}
		
		/// <summary>
		/// アプリ ダイアログのタイプを返します
		/// </summary>
		public static int getAppDialogViewType()
		{
			return( _app_dialog_type );
		}

		/// <summary>
		/// 友人枠数のオーバー/上限種別をセットします
		/// </summary>
		public static void setMaxDialogViewType( int a_set_type )
		{
			_max_dialog_type = a_set_type;
		}
		
		/// <summary>
		/// 友人枠数のオーバー/上限種別を返します
		/// </summary>
		public static int getMaxDialogViewType()
		{
			return( _max_dialog_type );
		}
		
		/// <summary>
		/// 入力ボックスの友人IDをセットします
		/// </summary>
		public static void setFriendInputId( string a_str_id )
		{
			_friend_input_id = a_str_id;
		}
		
		/// <summary>
		/// 入力ボックスの友人IDを返します
		/// </summary>
		public static string getFriendInputId()
		{
			return( _friend_input_id );
		}
		
		/// <summary>
		/// 借り出し情報を返します
		/// </summary>
		public static Dictionary<string, string> getFriendRentalData()
		{
			return( _friend_rental_data );
		}

		/// <summary>
		/// 初期化したフレンド情報を返します
		/// </summary>
		public static StdFriend.FriendData ResetFriendData()
		{
			StdFriend.FriendData work_data;
			work_data = new FriendData();
			// Sets -1 or null in every field, whereas new FriendData() gives 0 for the ints.
			work_data._user_id = -1;
			work_data._user_lv = -1;
			work_data._user_name = null;
			work_data._league_name = null;
			work_data._captain_man_id = -1;
			work_data._captain_chara_id = -1;
			work_data._pose = -1;
			work_data._costume = -1;
			work_data._update_time = null;
			work_data._new_flg = -1;
			work_data._work_obj = null;
			
			return( work_data );
		}
	}
		
}
