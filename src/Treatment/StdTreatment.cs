/*
 * Holds the treatment screen's state in static fields, along with the data types that state is
 * built from. setTreatmentDBData unpacks a server result dictionary into several parts: own-team
 * and friend injury lists, treatment count limits, log entries and log users, and whether the last
 * treatment ran and what reward it gave. Button classes set the dialog, run and exception flags
 * and the picked character through the setters, and other code reads everything back through the
 * getters. initTreatmentAppData and initTreatmentDBData reset the state, and the shown buttons
 * call ClearTreatmentData before loading another scene. The injury lists must exist, through
 * initTreatmentDBData, before ClearTreatmentData or setTreatmentDBData is called.
 */
using UnityEngine; 
using System.Collections.Generic;
using GameLib;

namespace Treatment
{
	public class StdTreatment
	{
		//治療タブ
		public enum Tab
		{
			MYSELF,
			FRIEND
		}

		//治療リストUnitのボタンアクションタイプ
		public enum BtnActionType
		{
			/// <summary>
			/// Values after NONE count up from 0, so LIST_CURE is 0 and EXCE_DIALOG_BACK is 6.
			/// TreatmentButtonAction casts its stored int to this enum, so the ints passed to
			/// setBtnType must follow this numbering.
			/// </summary>
			NONE        = -1,

			LIST_CURE,
			DIALOG_CURE,
			DIALOG_BACK,
			DIALOG_STORE,
			DIALOG_YARUKI,
			ADD_ITEM,
			EXCE_DIALOG_BACK,
		}
		//フッターのボタンアクションタイプ
		public enum FooterButtonType
		{
			NONE		= -1,

			/// <summary>
			/// BACK is 0 and MENU is 1. TreatmentFooterButton treats every value other than BACK,
			/// NONE included, as the menu.
			/// </summary>
			BACK,
			MENU,
		}
	
		//治療リストUnitのタイプ(dialog以外)
		public enum TabType
		{
			NONE        = -1,

			/// <summary>
			/// SELF_TEAM (0) and FOLLOW_TEAM (1) are stored as ints in InjuryData._type and choose
			/// which constant getUseTokenNum divides by.
			/// </summary>
			SELF_TEAM,
			FOLLOW_TEAM,
			LOG,
		}

		//治療を受け持ち
		public struct UserTreatmentData
		{
			/// <summary>
			/// getUserTreatmentData fills this from the treatment_count, treatment_max and
			/// treatment_time values stored by setTreatmentDBData.
			/// </summary>
			public int	_cure_num; //治療回数
			public int	_cure_max_num; //治療回数Max
			public string _last_fellow_cure_time; //治療履歴
		}

		//治療乙キャラ・フレンドキャラデータ
		public class InjuryData
		{
			/// <summary>
			/// Holds a TabType value as int: SELF_TEAM for own characters and FOLLOW_TEAM for
			/// friend ones, as set in setTreatmentDBData.
			/// </summary>
			public int _type;
			public int _man_id;
			public int _chara_id; //チャラID
			public int _pose; //ポーズ
			public int _costume; //コスチューム
			public string _chara_name; //名前
			public string _chara_furigana;//ふりがな
			public int _lv; //レベル
			public int _max_lv; //レベルMax
			public int _exp; //経験値
			public int _rarity; //レアリティ(StdChara.RARITY)
			public int _rank; //ランク

			public int _injury; //治療状態(NONE = -1,OK,NG)
			public string _injury_time; //治療終了時間
			public string _view_injury_time; //タイマー表示部
			/// <summary>
			/// UpdateInjuryTime overwrites the server value with a cost recomputed from the
			/// remaining seconds, but only while _work_obj is set.
			/// </summary>
			public int _use_account_num; //治療使用可能アカウントアイテム数
			public int _rank_exp; //累積経験値
			public int _rank_exp_start; //ランク最小経験値

			//以下、フレンドデータのみ
			public int _pos_user_id; //未所有ユーザID
			/// <summary>
			/// For own characters setTreatmentDBData puts the current user's id in _pos_user_id and
			/// owner_name here; for friends both come from user_id and user_name.
			/// </summary>
			public string _pos_user_name; //未所有ユーザ名

			/// <summary>
			/// UpdateInjuryTime casts this to GameObject and looks up the children named
			/// _dytext_allcure and Btn under it.
			/// </summary>
			public object _work_obj; //UI格納場所(コールバックにオブジェクトしか渡せないので一時的に使用)

			public InjuryData()
			{
			}

			/// <summary>
			/// Refreshes this character's timer. It starts from nLeft 0 of nMax 1 and the stored
			/// end time, lets Common.updateCure adjust them, and formats the remaining time with
			/// Common.GetTimeLeft. Only _view_injury_time keeps the result; _injury_time itself is
			/// not rewritten, because the adjusted time is a local copy.
			/// </summary>
			public bool UpdateInjuryTime()
			{
				int	nLeft = 0;
				int	nMax  = 1;
				string st_time_new	= _injury_time;
				// During the opening tutorial the stored end time is ignored, and a time 3600
				// seconds from now is used on every call.
				if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
				{
					st_time_new = TimeManager.AddTimeSec(3600);
				}
				Common.updateCure(ref nLeft, nMax, ref st_time_new, 0);
				_view_injury_time = Common.GetTimeLeft(nLeft, nMax, st_time_new);
				if ((GameObject)_work_obj != null)
				{
					Common.SetFindTextVal((GameObject)_work_obj,"_dytext_allcure", _view_injury_time);
					
					// Seconds between now and the end time as TimeManager.DiffTime reports them,
					// floored so that 90.7 becomes 90, then turned into an item cost by
					// getUseTokenNum.
					int nSec =  Mathf.FloorToInt((float)TimeManager.DiffTime(st_time_new).TotalSeconds);
					_use_account_num = StdTreatment.getUseTokenNum(_type, nSec);
					
					GameObject btn_obj = Common.GetFindGameObj((GameObject)_work_obj,"Btn");
					if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
					{
						// The tutorial shows a cost of 0 whatever was computed.
						Common.SetFindTextVal(btn_obj, "text_need_hearts", "0");
					}
					else
					{
						// A cost of 0 shows an empty label instead of "0".
						Common.SetFindTextVal(btn_obj, "text_need_hearts", _use_account_num > 0 ? "" + _use_account_num : ""); 
					}
					// The button is hidden when nLeft equals nMax and shown otherwise.
					btn_obj.SetActive(!(nLeft == nMax));
				}
				// Returns true once updateCure reports nLeft reaching nMax, that is when the timer
				// has finished.
				return (nLeft >= nMax);
			}
		}

		//治療履歴データ
		public class InjuryLogData
		{
			public int _user_id;
			public int _log_id;
			public int _treatment_user_id;
			public int _treatment_chara_id;
			public int _treatment_state; //治療状態(NONE = -1,OK,NG)
			public string _treatment_time; //治療使用時間
		
			public InjuryLogData()
			{
			}

			/// <summary>
			/// Copies a server dictionary into the fields through
			/// Common.SetMemberValue_fromMetaObj; setTreatmentDBData calls it once per entry of
			/// treatment_log_data.
			/// </summary>
			public void SetData_fromMetaObj (IDictionary<string, object> meta_obj)
			{
				Common.SetMemberValue_fromMetaObj (this, meta_obj);
			}
		}

		//治療ログテーブル上のユーザーデータクラス
		public class InjuryUserData
		{
			public int _user_id; //ユーザID
			public string _owner_name; //ユーザ名登録
			public string _owner_lv; //ユーザレベル
			public string _team_name; //チーム名
			public int _rental_chara_id;//編成部貸し出しキャラ
			public int _rental_chara_pose;//編成部貸し出しキャラ
			public int _rental_chara_costume;//編成部貸し出しキャラ
			public int _friend_state;//フレンド状態
			/// <summary>
			/// Read as two ids separated by ':', league first and then division;
			/// SetData_fromMetaObj turns it into _deepest_division_name.
			/// </summary>
			public string _deepest_division_id_map;
			public string _last_login;
			public string _deepest_division_name;
		
			public InjuryUserData()
			{
			}

			/// <summary>
			/// The field copy runs first, so _deepest_division_id_map is already filled when it is
			/// parsed below.
			/// </summary>
			public void SetData_fromMetaObj (IDictionary<string, object> meta_obj)
			{
				Common.SetMemberValue_fromMetaObj (this, meta_obj);

				League2DataM l_DataM = null;
				List<string> division_id_map = Common.SplitText( _deepest_division_id_map, ":" );
				League2DivisionDataM dD_DataM = null;
				// Only an exact pair such as "3:2" is looked up, as league 3 and division 2 of
				// that league. int.Parse throws if either part is not an integer, and any other
				// number of parts leaves both lookups null.
				if (division_id_map.Count == 2) {
					int l_dataID = int.Parse( division_id_map[0] );
					int d_dataID = int.Parse( division_id_map[1] );

					dD_DataM = GameMgr.GetInstance().GetLeagueDivisionDataM(l_dataID, d_dataID);
					l_DataM = GameMgr.GetInstance().GetLeagueDataM( l_dataID );
				}

				// The name is the league name followed directly by the division name; if either
				// lookup returned null, a fixed placeholder is stored instead.
				if( l_DataM != null && dD_DataM != null ) {
					_deepest_division_name = l_DataM._name + dD_DataM._name;
				} else {
					_deepest_division_name = "？？？？";
				}
			}
		}

		//リストUnit表示情報
		public class InjuryInfo
		{
			public int          _man_id;        //管理ID
			public int          _chara_id;      //キャラ情報
			public int          _pose;          //ポーズ
			public int          _costume;       //コスチューム
			public StdChara.POSITION       _position;      //ポジション
			public StdChara.RARITY         _rarity;        //レアリティ
			public int			_rank;			//ランク
			public string		_name;			//名前
			public string		_skill_name;		//スキル名
			public int			_lv_before;		//レベル変化前
			public int			_lv_after;		//レベル変化後
			public Dictionary<string, int>  _param_after;       //パラメータ
			public Dictionary<string, int>    _param_diff;  //パラメータヘンカ
			public bool         _result;        //データ取得の成功・失敗

			/// <summary>
			/// Defaults are -1, NONE, empty strings, new dictionaries and _result false, so an
			/// entry that was never filled can be told by _result.
			/// </summary>
			public InjuryInfo()
			{
				_man_id = -1;
				_chara_id = -1;
				_pose = -1;
				_costume = -1;
				_position = StdChara.POSITION.NONE;
				_rarity = StdChara.RARITY.NONE;
				_rank = -1;
				_name = string.Empty;
				_skill_name = string.Empty;
				_lv_before = -1;
				_lv_after = -1;
				_param_after = new Dictionary<string, int>();
				_param_diff = new Dictionary<string, int>();
				_result = false;
			}

			/// <summary>
			/// Restores the constructor's defaults with new dictionaries rather than clearing the
			/// old ones, so dictionaries handed out earlier keep their contents.
			/// </summary>
			public void InitInjuryInfo()
			{
				_man_id = -1;
				_chara_id = -1;
				_pose = -1;
				_costume = -1;
				_position = StdChara.POSITION.NONE;
				_rarity = StdChara.RARITY.NONE;
				_rank = -1;
				_name = string.Empty;
				_skill_name = string.Empty;
				_lv_before = -1;
				_lv_after = -1;
				_param_after = new Dictionary<string, int>();
				_param_diff = new Dictionary<string, int>();
				_result = false;
			}

			/// <summary>
			/// Stores one character's before and after data and marks _result true. The caller's
			/// dictionaries are kept by reference, not copied, so later changes to them show up
			/// here.
			/// </summary>
			public void SetInjuryInfo(int a_man_id, int a_chara_id, StdChara.POSITION a_position, StdChara.RARITY a_rarity, int a_rank, string a_name, int a_lv_before, int a_lv_after, Dictionary<string, int> a_param_after, Dictionary<string, int> a_param_diff)
			{
				_man_id = a_man_id;			//管理ID
				_chara_id = a_chara_id;
				//キャラ情報
				var data = StdChara.CharaFormat(int.Parse(a_chara_id.ToString()));
				_chara_id = data["chara_id"];
				_pose = data["pose"];
				_costume = data["costume"];
				_position = a_position;			//ポジション
				_rarity = a_rarity;				//レアリティ
				_rank = a_rank;					//ランク
				_name = a_name;					//名前
				// The skill name is reset to empty on every call, even if it was set before.
				_skill_name = string.Empty;		//スキル名
				_lv_before = a_lv_before;		//レベル変化前
				_lv_after = a_lv_after;			//レベル変化後
				_param_after = a_param_after;	//パラメータ（HP/Coe/Mental/Intel/Techue/UnderA/UnderP）
				_param_diff = a_param_diff;		//パラメータ差異			
				_result = true;					//成功・失敗
			}
		};
		//----------------------------------------------
		// 公開変数
		//読み込み用データ
		public static Dictionary<int, Dictionary<int, InjuryData>> _injury_list_myself = new Dictionary<int, Dictionary<int, InjuryData>>(); 
		public static Dictionary<int, Dictionary<int, InjuryData>> _injury_list_friend = new Dictionary<int, Dictionary<int, InjuryData>>(); 
		public static Dictionary<int, Dictionary<string, object>> _injury_chara_list = new Dictionary<int, Dictionary<string, object>>();// 傷キャラ一覧(クライアント保持用)
		public static Dictionary<string, object> _treatment_data = new Dictionary<string, object>();// 治療データ(クライアント保持用)
		public static Dictionary<string, object> [] _treatment_log = new Dictionary<string, object>[0];// 治療ログ(クライアント保持用)
		public static bool _treatment_log_confirm_flg = false;// ログボタン押下確認フラグ

		//アカウント使用数(共通)
		public const int	OTHER_INJURY_NUM = 5;
		/// <summary>
		/// Account items the user holds, set from account_item_num in setTreatmentDBData.
		/// OTHER_INJURY_NUM above caps the friend list that method keeps at five entries.
		/// </summary>
		private static int _account_item_num = 0;
		/// <summary>
		/// Written only by setUseAccountItemNum and initTreatmentDBData; ClearTreatmentData and
		/// setTreatmentDBData leave it as it is.
		/// </summary>
		private static int _use_account_item_num = 0;
		//治療業務用
		private static int	_fellow_cure_num = 0;
		private static int	_fellow_cure_max_num = 0;
		private static string _last_fellow_cure_time = string.Empty;
		/// <summary>
		/// Null until initTreatmentDBData runs. ClearTreatmentData and setTreatmentDBData call
		/// Clear on it with no null check, so that method has to run first.
		/// </summary>
		private static List<InjuryData> _user_injury_data_list = null;
		//フレンド業務
		private static List<InjuryData> _fellow_injury_data_list = null;

		//ログリスト
		private static List<InjuryLogData>  _log_injury_data_list = null; 
		//ユーザリスト
		private static Dictionary<int, InjuryUserData> _log_injury_user_data = null; 

		//ダイアログ起動時専用データ
		private static InjuryData _cure_chara_data = null; //選択キャラデータ

		/// <summary>
		/// Set by the dialog's cure button and reset only by initTreatmentAppData;
		/// ClearTreatmentData does not touch it.
		/// </summary>
		private static bool _cure_run_flg = false; //治療ボタン押下実行フラグ
		private static bool _treatment_tab_change_flg = false; //アクションボタンからのタブ切替えフラグ
		private static bool _app_dialog_view_flg = false; //治療ダイアログ表示フラグ
		private static bool _app_exception_dialog_view_flg = false; //治療ダイアログ表示失敗フラグ

		/// <summary>
		/// True only after a result with exe_result 1; setTreatmentDBData writes it on every call.
		/// </summary>
		private static bool _exe_result_flg = false; //治療実行成功フラグ
		/// <summary>
		/// _reward_item_num is reset only by initTreatmentAppData, while _reward_item_data is reset
		/// by initTreatmentDBData, ClearTreatmentData and ResetRentalRewardData.
		/// </summary>
		private static int	_reward_item_num = 0;
		private static string _reward_item_data = string.Empty;

		//治療APPデータの初期化(リスト画面に入ったら)
		public static void initTreatmentAppData()
		{
			// After this, getTreatmentCharaData returns an empty object rather than null until a
			// character is picked.
			_cure_chara_data = new InjuryData();

			_cure_run_flg = false;
			_treatment_tab_change_flg = false;
			_app_dialog_view_flg = false;
			_app_exception_dialog_view_flg = false;
			_reward_item_num = 0;

			Common.Log2("treatment Appdata init finish!!");
		}

		//治療DBデータの初期化(リスト画面コールバック受け取ったら)
		public static void initTreatmentDBData()
		{
			_account_item_num = 0;
			_use_account_item_num = 0;
			
			_fellow_cure_num = 0;
			_fellow_cure_max_num = 0;
			_last_fellow_cure_time = string.Empty;

			// The old lists are cleared before new ones are made, so any list a caller got earlier
			// from getUserInjuryData or getFollowInjuryData is emptied too.
			if (_user_injury_data_list != null)
			{
				_user_injury_data_list.Clear();
			}
			if (_fellow_injury_data_list != null)
			{
				_fellow_injury_data_list.Clear();
			}

			_user_injury_data_list = new List<InjuryData>();
			_fellow_injury_data_list = new List<InjuryData>();

			// The log list and the user map are kept and cleared if they exist, unlike the two
			// injury lists, which are replaced.
			if (_log_injury_data_list != null)
			{
				_log_injury_data_list.Clear();
			}
			else
			{
				_log_injury_data_list = new List<InjuryLogData>();
			}

			if (_log_injury_user_data != null)
			{
				_log_injury_user_data.Clear();
			}
			else
			{
				_log_injury_user_data = new Dictionary<int, InjuryUserData>();
			}

			_exe_result_flg = false;
			_reward_item_data = string.Empty;

			Common.Log2("treatment DBdata init finish!!");
		}

		//治療ゲーム画面から移動するときに必ず実行
		public static void ClearTreatmentData()
		{
			// Unlike initTreatmentDBData, this keeps _use_account_item_num, _cure_run_flg,
			// _reward_item_num and _exe_result_flg, and clears the lists in place instead of
			// replacing them.
			_treatment_tab_change_flg = false;
			_app_dialog_view_flg = false;
			_app_exception_dialog_view_flg = false;
			
			_account_item_num = 0;
			
			_fellow_cure_num = 0;
			_fellow_cure_max_num = 0;
			_last_fellow_cure_time = string.Empty;
			
			_reward_item_data = string.Empty;

			_cure_chara_data = new InjuryData();

			_user_injury_data_list.Clear();
			_fellow_injury_data_list.Clear();
			
			_log_injury_data_list.Clear();
			_log_injury_user_data.Clear();

			Common.Log2("treatment data clear!!");
		}
	
		//治療リストDBデータセット
		public static void setTreatmentDBData(Dictionary<string, object> a_result_data)
		{
			// Values are indexed and cast directly, so every key read without ContainsKey must be
			// present with the expected type; otherwise the lookup or the cast throws.
			setAccountItemNum((int)a_result_data["account_item_num"]);

			bool	is_reward_key = false;
			// Reward count and data are read only when exe_result is 1. An empty reward_item_data
			// string leaves the previously stored data in place.
			if ((int)a_result_data["exe_result"] == 1) //実行成功したなら
			{
				is_reward_key = true;
				setRewardItemNum((int)a_result_data["reward_item_num"]);

				if (a_result_data["reward_item_data"].ToString() != string.Empty)
				{
					setRentalRewardData(a_result_data["reward_item_data"].ToString());
				}
			}
			// Written on every call, so a result without exe_result 1 clears an earlier success.
			setCureResultFlg(is_reward_key);

			var user_list_data =(Dictionary<string, object>)a_result_data["user_injury_list"];
			var follow_list_data =(Dictionary<string, object>)a_result_data["fellow_injury_list"];
			var treatment_data =(Dictionary<string, object>)a_result_data["treatment_data"];

			//ユーザ傷一覧
			_user_injury_data_list.Clear();
			//フレンド傷一覧
			_fellow_injury_data_list.Clear();

			// Entries are looked up by the keys "0", "1" and so on up to Count - 1, so the server
			// map must use consecutive string indices from zero.
			for (int i=0; i<user_list_data.Count; i++)
			{
				string idx = System.Convert.ToString(i); 
				var data = (Dictionary<string, object>)user_list_data[idx];

				InjuryData idata = new InjuryData();
				idata._type = (int)StdTreatment.TabType.SELF_TEAM;
				idata._man_id = (int)data["man_id"];
				idata._chara_id = (int)data["chara_id"];
				idata._pose = (int)data["pose"];
				idata._costume = (int)data["costume"];

				var cmdata = GameMgr.GetInstance().GetCharaMasterData(idata._chara_id);
				idata._chara_name = cmdata._name;
				idata._chara_furigana = cmdata._furigana;

				idata._lv = (int)data["lv"];
				idata._max_lv = (int)data["max_lv"];
				idata._exp = (int)data["exp"];
				idata._rarity = (int)data["rarity"];
				idata._rank = (int)data["rank"];
				idata._injury = (int)data["injury"];
				// A missing time key leaves the text "???" where a time would be.
				idata._injury_time = (data.ContainsKey("injury_time")? data["injury_time"].ToString() : "???");
				idata._view_injury_time = (data.ContainsKey("view_injury_time")? data["view_injury_time"].ToString() : "???");
				idata._use_account_num = (int)data["use_account_num"];
				idata._rank_exp = (int)data["rank_exp"];
				idata._rank_exp_start = (int)data["rank_exp_start"];
				// Own characters get the current user's id as owner.
				idata._pos_user_id = UserData.GetUserId();
				idata._pos_user_name = (data.ContainsKey("owner_name")? data["owner_name"].ToString() : string.Empty);
				
				_user_injury_data_list.Add(idata);
			}

			for (int i=0; i<follow_list_data.Count; i++)
			{
				string idx = System.Convert.ToString(i); 
				var data = (Dictionary<string, object>)follow_list_data[idx];

				InjuryData idata = new InjuryData();
				idata._type = (int)StdTreatment.TabType.FOLLOW_TEAM;
				idata._man_id = (int)data["man_id"];
				idata._chara_id = (int)data["chara_id"];
				idata._pose = (int)data["pose"];
				idata._costume = (int)data["costume"];

				var cmdata = GameMgr.GetInstance().GetCharaMasterData(idata._chara_id);
				idata._chara_name = cmdata._name;
				idata._chara_furigana = cmdata._furigana;

				idata._lv = (int)data["lv"];
				idata._max_lv = (int)data["max_lv"];
				idata._exp = (int)data["exp"];
				idata._rarity = (int)data["rarity"];
				idata._rank = (int)data["rank"];
				idata._injury = (int)data["injury"];
				idata._injury_time = (data.ContainsKey("injury_time")? data["injury_time"].ToString() : "???");
				idata._view_injury_time = (data.ContainsKey("view_injury_time")? data["view_injury_time"].ToString() : "???");
				idata._use_account_num = (int)data["use_account_num"];
				idata._rank_exp = (int)data["rank_exp"];
				idata._rank_exp_start = (int)data["rank_exp_start"];
				idata._pos_user_id = (int)data["user_id"];
				idata._pos_user_name = (data.ContainsKey("user_name")? data["user_name"].ToString() : string.Empty);

				_fellow_injury_data_list.Add(idata);
			}

			// Keeps friend entries in server order while fewer than OTHER_INJURY_NUM have been
			// kept and the entry's cost is within UserData.GetMotivationMax(false). For example,
			// with costs 2, 9 and 1 and a maximum of 5, the first and third are kept. The field is
			// then pointed at this new list.
			List<InjuryData> org_fellow_data_list = new List<InjuryData>();
			for (int i=0;i<_fellow_injury_data_list.Count;i++)
			{
				if (org_fellow_data_list.Count < OTHER_INJURY_NUM && _fellow_injury_data_list[i]._use_account_num <= UserData.GetMotivationMax(false))
				{
					org_fellow_data_list.Add(_fellow_injury_data_list[i]);
				}
			}
			_fellow_injury_data_list = org_fellow_data_list;

			//業務上限データ
			if (0 < treatment_data.Count)
			{
				_fellow_cure_num = (int)treatment_data["treatment_count"];
				_fellow_cure_max_num = (int)treatment_data["treatment_max"];
				_last_fellow_cure_time = (string)treatment_data["treatment_time"];
			}

			//ログデータリスト
			if (_log_injury_data_list == null)
			{
				_log_injury_data_list = new List<InjuryLogData>();
			}
			// Entries are appended, and this method does not clear the log list, so clearing is
			// left to initTreatmentDBData or ClearTreatmentData.
			if (a_result_data.ContainsKey("treatment_log_data"))
			{
				IDictionary<string, object> log_dict = a_result_data["treatment_log_data"] as IDictionary<string, object>;
				foreach (KeyValuePair<string, object> kpair in log_dict)
				{
					InjuryLogData idata = new InjuryLogData();
					idata.SetData_fromMetaObj (kpair.Value as IDictionary<string, object>);
					_log_injury_data_list.Add(idata);
				}
			}

			//ログデータユーザ
			if (_log_injury_user_data == null)
			{
				_log_injury_user_data = new Dictionary<int, InjuryUserData>();
			}
			if (a_result_data.ContainsKey("treatment_user_data"))
			{
				IDictionary<string, object> log_dict = a_result_data["treatment_user_data"] as IDictionary<string, object>;
				foreach (KeyValuePair<string, object> kpair in log_dict)
				{
					InjuryUserData idata = new InjuryUserData();
					idata.SetData_fromMetaObj (kpair.Value as IDictionary<string, object>);
					// Users are keyed by _user_id, so a repeated id overwrites the earlier entry.
					_log_injury_user_data[idata._user_id] = idata;
				}
			}
			Common.Log2("treatment data call back finish!!");
		}
		//アクションポイントのセット
		public static void setAccountItemNum(int a_account_num)
		{
			_account_item_num = a_account_num;
			Common.Log2("setAccountItemNum:" + _account_item_num);
		}
		//アクションポイントの取得
		public static int getAccountItemNum()
		{
			return _account_item_num;
		}
		//取得アクションポイントのセット
		public static void setUseAccountItemNum(int a_account_num)
		{
			_use_account_item_num = a_account_num;
			Common.Log2("setAccountItemNum:" + _account_item_num);
		}
		//取得アクションポイントの取得
		public static int getUseAccountItemNum()
		{
			return _use_account_item_num;
		}

		//タブ切替え中フラグセット
		public static void setTreatmentTabChangeFlg(bool a_set_flg)
		{
			_treatment_tab_change_flg = a_set_flg;
			Common.Log2("setTreatmentTabChangeFlg:" + _treatment_tab_change_flg);
		}

		//タブ切替え中フラグ取得
		public static bool getTreatmentTabChangeFlg()
		{
			return _treatment_tab_change_flg;
		}

		//ユーザ傷キャラデータリスト取得
		public static List<InjuryData> getUserInjuryData()
		{
			// Returns the stored list itself, not a copy; the reset methods empty it.
			return _user_injury_data_list;
		}

		//フレンド傷キャラデータリスト取得
		public static List<InjuryData> getFollowInjuryData()
		{
			return _fellow_injury_data_list;
		}

		//治療人物の治療データ
		public static UserTreatmentData getUserTreatmentData()
		{
			// Builds a new struct from the current counters on each call; changing the returned
			// value does not change the stored counters.
			return (new UserTreatmentData()
				{
					_cure_num = _fellow_cure_num,
					_cure_max_num = _fellow_cure_max_num,
					_last_fellow_cure_time = _last_fellow_cure_time
				});
		}

		//治療ログリスト取得
		public static List<InjuryLogData> getLogDataList()
		{
			return _log_injury_data_list;
		}

		//治療ログキャラデータリスト取得
		public static InjuryUserData getLogUserData(int a_user_id)
		{
			// Returns null for a user id with no entry.
			return (_log_injury_user_data.ContainsKey(a_user_id)? _log_injury_user_data[a_user_id] : null);
		}

		//治療ログキャラデータリスト全取得
		public static Dictionary<int, InjuryUserData> getLogUserDataList()
		{
			return _log_injury_user_data;
		}

		public static void setLogUserData(int a_user_id, InjuryUserData a_data)
		{
			_log_injury_user_data[a_user_id] = a_data;
		}

		//治療データセット
		public static void setTreatmentCharaData(InjuryData a_chara_data)
		{
			// The log line reads _man_id, so passing null throws here.
			_cure_chara_data = a_chara_data;
			Common.Log2("setTreatmentCharaData:" + _cure_chara_data._man_id);
		}

		//治療データ取得
		public static InjuryData getTreatmentCharaData()
		{
			return _cure_chara_data;
		}

		//治療ダイアログ表示フラグセット
		public static void setAppDialogViewFlg(bool a_set_flg)
		{
			_app_dialog_view_flg = a_set_flg;
			Common.Log2("setAppDialogViewFlg:" + _app_dialog_view_flg);
		}

		//治療ダイアログ表示フラグ取得
		public static bool getAppDialogViewFlg()
		{
			return _app_dialog_view_flg;
		}

		//治療実行フラグセット
		public static void setCureRunFlg(bool a_set_flg)
		{
			_cure_run_flg = a_set_flg;
			Common.Log2("setCureRunFlg:" + _cure_run_flg);
		}

		//治療実行フラグ取得
		public static bool getCureRunFlg()
		{
			return _cure_run_flg;
		}

		//治療成功フラグセット
		public static void setCureResultFlg(bool a_set_flg)
		{
			_exe_result_flg = a_set_flg;
			Common.Log2("setCureResultFlg:" + _exe_result_flg);
		}

		//治療成功フラグ取得
		public static bool getCureResultFlg()
		{
			return _exe_result_flg;
		}

		//報酬アイテム個数のセット
		public static void setRewardItemNum(int a_num)
		{
			_reward_item_num = a_num;
			Common.Log2("setRewardItemNum:" + _reward_item_num);
		}

		//報酬アイテム個数を取得
		public static int getRewardItemNum()
		{
			return _reward_item_num;
		}

		//rentalrewardのデータのセット
		public static void setRentalRewardData(string a_data)
		{
			_reward_item_data = a_data;
			Common.Log2("setRentalRewardData:" + _reward_item_data);
		}

		//rentalrewardのデータを取得
		public static Dictionary<string, string> getRentalRewardData()
		{
			// All three keys are always present, and they are empty when no reward data is stored.
			// Stored data has its '|' characters removed and is split on ','. For example,
			// "|1,20,3|" gives type "1", item_id "20" and num "3". Fields after the third are
			// ignored.
			Dictionary<string, string> ret = new Dictionary<string, string>();
			ret["type"] = string.Empty;
			ret["item_id"] = string.Empty;
			ret["num"] = string.Empty;
			if (_reward_item_data  != string.Empty)
			{
				string org_data = _reward_item_data.Replace("|", string.Empty);
				string[] l_data	= org_data.Split(new char[]{ ',' });
				ret["type"] = l_data[0];
				ret["item_id"] = l_data[1];
				ret["num"] = l_data[2];
				
				Common.Log2("getRentalRewardData:type:" + ret["type"] + ",item_id:" + ret["item_id"] + ",num:" + ret["num"]);
			}
			return ret;
		}

		//rentalrewardのデータを初期化
		public static void ResetRentalRewardData()
		{
			_reward_item_data = string.Empty;
			Common.Log2("ResetRentalRewardData:" + _reward_item_data);
		}

		//治療ダイアログ表示失敗フラグセット
		public static void setAppExceptionDialogViewFlg(bool a_set_flg)
		{
			_app_exception_dialog_view_flg = a_set_flg;
			Common.Log2("setAppExceptionDialogViewFlg:" + _app_exception_dialog_view_flg);
		}

		//治療ダイアログ表示失敗フラグ取得
		public static bool getAppExceptionDialogViewFlg()
		{
			return _app_exception_dialog_view_flg;
		}

		//治療に必要な治療アイテム数の取得
		public static int getUseTokenNum(int a_type, int a_rest_time_sec)
		{
			int ret = 0;

			//必要なハーツ数
			int num = 0;
			// A remaining time of zero or less costs nothing. Otherwise the seconds are divided by
			// a constant from Def and rounded up: with a divisor of 600, 601 seconds cost 2 and
			// 600 seconds cost 1. Own characters use TREATMENT_TOKEN_BASE_TIME and others use
			// TREATMENT_TOKEN_BASE_POWER.
			if (0 < a_rest_time_sec)
			{
				if (a_type == (int)StdTreatment.TabType.SELF_TEAM)
				{
					num = Mathf.CeilToInt(a_rest_time_sec / float.Parse(Def.GetConstData(Def.TREATMENT_TOKEN_BASE_TIME)));
				}
				else
				{
					num = Mathf.CeilToInt(a_rest_time_sec / float.Parse(Def.GetConstData(Def.TREATMENT_TOKEN_BASE_POWER)));
				}
			}
			
			ret = num;
			
			return ret;
		}

		//レアリティセット
		public static void SetRarityTreatment(InjuryData a_chara_data, RarityEmblem a_use_cls)
		{
			//エンブレム
			a_use_cls.SetRarity(a_chara_data._rarity,a_chara_data._rank);
			
			//プログレスバー
			if(a_chara_data._rarity < int.Parse(Def.GetConstData(Def.MAX_CHARA_RARITY)))
			{
				// The emblem is always set, but the gauge is set only below the maximum rarity
				// from Def and only when rarity data exists. The gauge shows progress inside the
				// current rank: rank_exp 150, start 100 and _exp_max 300 give 50 of 200.
				RarityData rarityData = GameMgr.GetInstance().GetGrowRarityData(a_chara_data._rarity,a_chara_data._rank);
				if (rarityData != null)
					a_use_cls.SetGauge(a_chara_data._rank_exp-a_chara_data._rank_exp_start,rarityData._exp_max-a_chara_data._rank_exp_start);
			}
		}
	}
}
