using System;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace Manage
{
/// <summary>
/// The lists stay null until initManageAppData and initManageDBData have run, and most loaders and
/// getters read them without a null check, so both initializers must come first.
/// </summary>
public class StdManage
{
	public const int SELECT_UPDATE_COUNT = 180; //アップデートフレームカウント値.

	public const int MANAGE_LIST_NOW_TYPE = 0; //マネージメントリスト作成タイプ(現在リスト).
	public const int MANAGE_LIST_NEXT_TYPE = 1; //マネージメントリスト作成タイプ(次レベルリスト).

	public const int MANAGE_STAFF_REMOVE_ID = 999; //スタッフ解除用id.

	public const int MANAGE_LIST_VIEW_TYPE_NORMAL = 0; //管理チーム用リストフラグ(リスト表示):ノーマル.
	public const int MANAGE_LIST_VIEW_TYPE_TEAM = 1; //管理チーム用リストフラグ(リスト表示):現在のチームに所属.
	public const int MANAGE_LIST_VIEW_TYPE_INJURY = 2; //管理チーム用リストフラグ(リスト表示):故障中.

	public const int MANAGE_LIST_CREATE_NUM = 6; // 表示リストの生成数.
	public const float MANAGE_LIST_NODE_HEIGHT = 1.3f; // 管理リストの生成時の高さ.

	public const int MANAGE_LOG_SET_ID = -1; //管理ログ:スタッフセット用.
	public const int MANAGE_LOG_REMOVE_ID = -10; //管理ログ:スタッフ除外用.

	static bool _app_dialog_view_flg = false; // ダイアログ表示フラグ.

	static int _app_scene_type = 0; //シーンのタイプ格納.

	static int _app_manage_type = 0; //management画面内の分岐タイプ格納.

	static bool _app_manage_extend_flg = false; //マネージメント拡張に必要なDBアップデート制御用.

	/// <summary>
	/// The field initializer is 1, but initManageAppData and ClearManageData both reset it to 0.
	/// </summary>
	static int _change_deck_man_id = 1; //デッキ要員型格納.

	static int _app_dialog_type = 0; //ダイアログの分岐タイプ格納.

	/// <summary>
	/// Master rows, one per facility type and level; getManageBuildMaxLvData counts the rows of a
	/// type to get that type's max level.
	/// </summary>
	static List<ManageBaseBuildData> _manage_base_build_list; //施設マスタデータリスト.
	/// <summary>
	/// Both level lists are filled and returned by reference from getManageBuildDataList, which
	/// clears the matching one at the start of each call.
	/// </summary>
	static List<ManageBaseBuildData> _manage_build_list; //現在レベルの施設データリスト.
	static List<ManageBaseBuildData> _manage_next_build_list; //次レベルの施設データリスト.
	/// <summary>
	/// One row per facility; getManageBuildDataList reads rows 0 to 2 by position as types 0 to 2.
	/// </summary>
	static List<ManageBuildUserData> _manage_build_user_list; //ユーザー施設データリスト.
	/// <summary>
	/// One row per staff slot, identified by (_type, _man_id); a _chara_id of -1 marks an empty
	/// slot, as written by UpdateStaffDeckData.
	/// </summary>
	static List<ManageDeckUserData> _manage_build_user_deck_list; //管理用デッキデータリスト.
	/// <summary>
	/// Character entries for filled slots, rebuilt by the loaders and by UpdateStaffDeckCharaData;
	/// getManageDeckUserData matches them to slots by _man_id.
	/// </summary>
	static List<ManageDeckCharaData> _manage_build_deck_chara_list; //管理用デッキ配置キャラリスト.
	/// <summary>
	/// Full staff roster; getUserCharaData and UpdateStaffDeckCharaData rewrite _equip_deck_type
	/// and _view_list_flg on its entries in place.
	/// </summary>
	static List<ManageDeckCharaData> _user_chara_list; //ユーザーキャラリスト.
	/// <summary>
	/// Holds the struct default, all zeros, until setChangeStaffReferenceData is called;
	/// UpdateStaffDeckCharaData reads _deck_chara_man_id from it as the slot's previous holder.
	/// </summary>
	static ManageChangeStaffReferenceData _deck_reference_data; //変更参照用データ.
	/// <summary>
	/// Master activity text rows; fncCharaActLogDataCreate matches them by type, staff id and an
	/// inclusive exp range.
	/// </summary>
	static List<ManageActLogBaseData> _act_log_base_data_list; //行動ログ基本データリスト.
	/// <summary>
	/// Raw log records loaded by cheakManageDBData; fncCharaActLogDataCreate formats them into the
	/// three per-facility lists below.
	/// </summary>
	static List<ManageCharaActLogBaseData> _staff_chara_act_log_base_data_list; //ユーザーログデータリスト.
	/// <summary>
	/// Each per-facility list is replaced as a whole, not appended to, when
	/// fncCharaActLogDataCreate runs for its type.
	/// </summary>
	static List<ManageCharaActLogData> _staff_chara_com_act_log_list; //社長室ログリスト.
	static List<ManageCharaActLogData> _staff_chara_sta_act_log_list; //練習場ログリスト.
	static List<ManageCharaActLogData> _staff_chara_club_act_log_list; //クラブハウスログリスト.
	static bool _manage_tab_change_flg; //管理チームタブ切り替えフラグ.
	static bool _manage_change_staff_list_create_flg; //要員リストデータ作成フラグ.
	static bool _manage_data_update_flg; //管理要員データ更新フラグ.
	static UpdateType _manage_data_update_type; //アップデートの分岐タイプ.
	static bool _manage_staff_tab_change_flg; //スタッフタブ切り替えフラグ.
	/// <summary>
	/// Holds whatever list reference setManageStaffSortData was given, so later changes the caller
	/// makes to that list show here too.
	/// </summary>
	static List<ManageDeckCharaData> _sort_save_user_chara_list; //人事のソート用データリスト.
	static StdChara.SORT _manage_staff_sort; //人事のソートタイプ.

    public enum SceneType
	{
		NONE = -1, //初期化されていないシーン.
		SCENE_SELECT = 0, //select画面.
		SCENE_MAIN = 1, //main画面.
		SCENE_STAFF = 2, //staff画面.
    } 

	public enum TabType
	{
		NONE = -1, //未初期化タブ.
		MANAGE_BUILD = 0, //management_company.
		MANAGE_STAFF = 1, //management_staff.
    } 

	/// <summary>
	/// The values are explicit and are not in declaration order (MAIN_SHORT is 8, DIALOG_EXTEND is
	/// 3), so any stored int must match the number, not the position.
	/// </summary>
	public enum BtnActionType
	{
		NONE = -1, //未初期化ボタン.
		SELECT = 0, //人事管理ボタン.
		BACK = 1, //戻る.
		MAIN_EXTEND = 2, //拡張ボタン.
		MAIN_SHORT = 8, //短縮ボタン．（最短時間で建設）
		DIALOG_EXTEND = 3, //拡張ボタン(ダイアログ).
		DIALOG_SHORT = 9, //短縮ボタン(ダイアログ)．（最短時間で建設）
		DIALOG_BACK = 4, //戻るボタン(ダイアログ).
		STAFF_SELECT = 5, //要員変更ボタン.
		STAFF_VIEW_SELECT = 6, //要員表示ボタン.
		BUILD_VIEW_SELECT = 7, //施設表示ボタン.
		DIALOG_SHOP = 10, //ショップボタン(ダイアログ).
    } 

	/// <summary>
	/// Set together with its flag by setManageUpdateDataFlg; initManageAppData and ClearManageData
	/// both reset it to NONE.
	/// </summary>
	public enum UpdateType
	{
		NONE = -1, //'未初期化(アップデート不要,全更新)'.
		MANAGE_BUILD = 0, //'management_build_user_data のみ変更'.
		MANAGE_STAFF = 1, //'management_staff_user_data のデータのみ変更'.
    } 

	/// <summary>
	/// The values 0 to 2 match the _type codes in the structs below and are the cases that
	/// ViewBuildType and setUserInfoData switch on; both ignore any other code.
	/// </summary>
	public enum Type
	{
		NONE = -1, //未初期化.
		COMPANY = 0, //社長室.
		STADIUM = 1, //練習場.
		CLUBHOUSE = 2, //クラブハウス.
    } 

	public enum DialogType
	{
		NONE = -1, //'未初期化'.
		EXTEND_TYPE = 0, //拡張タイプ.
		SHORT_TYPE = 1, //最短建設タイプ.
    } 

	public enum JOB
	{
		PLAYER=0,
		DIRECTOR=1
	}
	/// <summary>
	/// ViewBuildType always passes SPRITE to setSymbolData.
	/// </summary>
	public enum SymbolType
	{
		NONE = -1, //未初期化(id:管理シンボルスプライトからの生成).
		OBJECT = 0, //3dシンボルオブジェクト.
		SPRITE = 1, //2dシンボルスプライト.
	} 


	//------------------
	//management_build_user_data 構造体.
	//------------------
	public struct ManageBuildUserData
	{
		public int _type; //社長室(0)、練習場(1)、クラブハウス(2).
		public int _lv; //現在レベル.
		public int _staff_num; //配置人数.
		public int _release_lv; //スタッフ配置開放レベル.
		/// <summary>
		/// The time fields keep the server's strings. _build_end_time is not read from the server;
		/// the loaders compute it with TimeManager.AddTimeSec from _rest_time.
		/// </summary>
		public string _build_start_time; //建設開始時間.
		public string _build_update_time; //建設最終更新時間.
		public string _build_end_time; //建設完了時間.
		/// <summary>
		/// setUserInfoData also copies this value into UserInfo as text.
		/// </summary>
		public int _rest_time; //残り時間(更新ごとに更新).
	}


	//------------------
	//management_build_base_data(次レベルの基本情報)
	//------------------
	public struct ManageBaseBuildData
	{
		public int _type; //社長室(0)、練習場(1)、クラブハウス(2).
		public int _lv; //現在レベル.
		public int _need_gold; //必要資金.
		public string _img; //建物画像.
		public int _base_val; //収融補給に影響するパラメータ.
		/// <summary>
		/// getManageBuildStaffExtendLvData compares this with SET_EXTEND_FLG.UP to pick rows.
		/// </summary>
		public int _extend_flg; //lv拡張フラグ.
		public int _build_time; //建設時間.
		public int _speed_use_num; //建設短縮に必要な数.
	}

	//------------------
	//management_deck_data(1人の管理要員に対して)
	//------------------
	public struct ManageDeckUserData
	{
		public int _type; //社長室(0)、練習場(1)、クラブハウス(2).
		public int _man_id; //管理要員id（施設ごとの配置番号、1から）.
		/// <summary>
		/// Loaded from the chara_man_id key and compared with character _man_id values;
		/// getManageDeckUserData treats any value below 0 as an empty slot.
		/// </summary>
		public int _chara_id; //装備選手id.
	}

	//------------------
	//user_chara_data
	//------------------
	public struct ManageDeckCharaData
	{
		public int _man_id; //チームの並びに使用するid.
		/// <summary>
		/// Only this id is stored; the _chara_data property below is a view over it.
		/// </summary>
		public int _chara_man_id; //キャラデータ参照用id.
		/// <summary>
		/// Setting stores only the character's _man_id, or -1 for null. Getting looks the character
		/// up in GameMgr on every read, so each read returns GameMgr's current data.
		/// </summary>
		public StdChara.CharaDataEx _chara_data { //キャラデータ.
			set { if (value == null) { _chara_man_id = -1; } else { _chara_man_id = value._man_id; } }
			get { return GameMgr.GetInstance().GetCharaData(_chara_man_id); }
		}
		/// <summary>
		/// Set to -1 when loaded; getUserCharaData and UpdateStaffDeckCharaData later set it to the
		/// type of the slot holding the character.
		/// </summary>
		public int _equip_deck_type; //現在配置しているチーム分類.
		public int _next_exp; //次のレベルに必要な経験値.
		public int _view_list_flg; //チームリストへの表示フラグ(0:表示する、1:管理チームに所属のため非表示、2:故障中のため非表示).
	}

	//------------------
	//チーム変更の為の参照用データ
	//------------------
	public struct ManageChangeStaffReferenceData
	{
		public int _deck_man_id; //変更先の要員id.
		/// <summary>
		/// The slot's occupant before the change, copied from the slot row's _chara_id.
		/// </summary>
		public int _deck_chara_man_id; //変更元の要員id.
		public int _list_chara_man_id; //変更選手id.
	}

	//------------------
	//log_act_base_data
	//------------------
	public struct ManageActLogBaseData
	{
		public int _man_id; //管理要員id.
		public int _type; //社長室(0)、練習場(1)、クラブハウス(2).
		public int _lv; //現在レベル.
		/// <summary>
		/// fncCharaActLogDataCreate treats both _min_exp and _max_exp as inclusive bounds.
		/// </summary>
		public int _min_exp; //経験値範囲の最小値.
		public int _max_exp; //経験値範囲の最大値.
		public string _chara_action; //キャラセリフ.
	}

	//------------------
	//log_user_data
	//------------------
	public struct ManageCharaActLogBaseData
	{
		public int _type; //社長室(0)、練習場(1)、クラブハウス(2).
		/// <summary>
		/// Non-negative values are matched against master activity rows; negative values make
		/// placement or removal entries, with -10 meaning removal.
		/// </summary>
		public int _act_man_id; //管理要員id.
		public int _chara_id; //キャラid.
		public int _get_exp; //獲得した経験値.
		public string _create_time; //ログ生成時間.
	}

	//------------------
	//管理キャラログリスト構造体
	//------------------
	public struct ManageCharaActLogData
	{
		/// <summary>
		/// Set to the type passed to fncCharaActLogDataCreate.
		/// </summary>
		public int _type; //ログタイプ.
		public int _man_id; //管理要員id.
		public int _chara_id; //キャラid.
		public int _act_type; //アクションログタイプ(0:固定、1:ランダムログ).
		public string _act_day; //ログ生成日.
		public string _act_time; //ログ生成時間.
		public string _act_message_01; //キャラ名メッセージ.
		public string _act_message_02; //行動ログメッセージ.
		public string _act_message_03; //獲得経験値ログメッセージ.
		/// <summary>
		/// True when this entry's date text differs from the date of the entry built before it,
		/// and, within one record, on later entries once set.
		/// </summary>
		public bool _act_day_view_flg; //日付表示フラグ.
		/// <summary>
		/// The log builder here never sets this, so it stays null in the entries it makes.
		/// </summary>
		public object _work_obj; //各ログのオブジェクト格納クラス.
	}



	//マネージメント各データワーク関係を初期化.
	public static void initManageAppData()
    {
		//ログイン時に参照するか否かでデータの処理を分けるための初期化処理.
		_app_scene_type = 0; //管理者ボタンタイプ格納動的変数(シーン遷移時に破棄).
		// Resets only screen state and the two level lists; initManageDBData creates the
		// server-data lists separately.
		_app_manage_type = 0; //管理者ボタンタイプ格納動的変数(シーン保持).
		_change_deck_man_id = 0; //マネージメントデッキに表示させているstaffの種類(初期化後に動的フラグにより書き換え).
		_app_dialog_type = 0; //マネージメントタイプ用の格納変数(タイプにより分類).
		_app_manage_extend_flg = false; //マネージメント新規発生時のdb更新制御フラグ(更新後に動的フラグにより書き換え).
		_manage_tab_change_flg = false; //管理チームタブ切り替え用のデータ生成制御フラグ(動的フラグにより書き換え).
		_manage_change_staff_list_create_flg = false; //管理者要員一覧リストデータ生成制御用フラグ(初期化後に動的フラグにより書き換え).
		_manage_data_update_flg = false; //管理要員データの更新のタイミングフラグ(更新後に動的フラグにより書き換え).
		_manage_data_update_type = UpdateType.NONE; //アップデートの分岐タイプ格納（STAFF_SCENEで更新後ｻｰﾊﾞより動的フラグにて書き換え）.

		_app_dialog_view_flg = false; // ダイアログ表示フラグ.

		// Clearing before replacing also empties the old list object for any caller still holding
		// it, such as a list returned earlier by getManageBuildDataList.
		if (_manage_build_list != null)
        {
			_manage_build_list.Clear();
        }
		_manage_build_list = new List<ManageBaseBuildData>();

		if (_manage_next_build_list != null)
        {
			_manage_next_build_list.Clear();
        }
		_manage_next_build_list = new List<ManageBaseBuildData>();

		//人事のソート用データリスト
		//使用用途：デフォルト時(取得時)，ソフト（昇順）時，ソフト（降順）時
		//いじられた際はすべてこのデータを変更
		_sort_save_user_chara_list = new List<ManageDeckCharaData>();
		//人事のソートタイプ状態保存
		_manage_staff_sort = StdChara.SORT.GET_TIME_DESC;

		Common.Log2("manage Appdata init finish!!", Common.LOG_TYPE.KENSAKU);
    }


	// マネージメントDBデータワーク関係を初期化.
	public static void initManageDBData()
	{
		// Each old list is emptied first, which also empties it for anyone holding a reference
		// from getManageUserDataList or getAllStaffDeckData; fresh lists then replace all ten.
		if (_manage_build_user_list != null)
        {
			_manage_build_user_list.Clear();
        }

		if (_manage_build_user_deck_list != null)
        {
			_manage_build_user_deck_list.Clear();
        }

		if (_manage_base_build_list != null)
        {
			_manage_base_build_list.Clear();
        }

		if (_manage_build_deck_chara_list != null)
        {
			_manage_build_deck_chara_list.Clear();
        }

		if (_user_chara_list != null)
        {
			_user_chara_list.Clear();
        }

		if (_act_log_base_data_list != null)
        {
			_act_log_base_data_list.Clear();
        }

		if (_staff_chara_com_act_log_list != null)
		{
			_staff_chara_com_act_log_list.Clear();
		}
		if (_staff_chara_sta_act_log_list != null)
		{
			_staff_chara_sta_act_log_list.Clear();
        }
		if (_staff_chara_club_act_log_list != null)
		{
			_staff_chara_club_act_log_list.Clear();
        }

		if (_staff_chara_act_log_base_data_list != null)
        {
			_staff_chara_act_log_base_data_list.Clear();
        }

		_manage_build_user_list = new List<ManageBuildUserData>();
		_manage_build_user_deck_list = new List<ManageDeckUserData>();
		_manage_base_build_list = new List<ManageBaseBuildData>();
		_manage_build_deck_chara_list = new List<ManageDeckCharaData>();
		_user_chara_list = new List<ManageDeckCharaData>();
		_act_log_base_data_list = new List<ManageActLogBaseData>();
		_staff_chara_com_act_log_list = new List<ManageCharaActLogData>();
		_staff_chara_sta_act_log_list = new List<ManageCharaActLogData>();
		_staff_chara_club_act_log_list = new List<ManageCharaActLogData>();
		_staff_chara_act_log_base_data_list = new List<ManageCharaActLogBaseData>();

		Common.Log2("manage DBdata init finish!!", Common.LOG_TYPE.KENSAKU);
	}


	/// <summary>
	/// マネジメントデータ初期化
	/// </summary>
	public static void ClearManageData(){
		// Scene and manage types go to -1 here, whereas initManageAppData sets them to 0.
		_app_scene_type = -1;
		_app_manage_type = -1;
		_change_deck_man_id = 0;
		_app_dialog_view_flg = false;
		_app_manage_extend_flg = false;
		_manage_tab_change_flg = false;
		_manage_change_staff_list_create_flg = false;
		_manage_data_update_flg = false;
		_manage_data_update_type = UpdateType.NONE;

		// The lists are cleared in place without null checks, so both initializers must have run
		// first or a NullReferenceException is thrown. _manage_next_build_list,
		// _deck_reference_data and the sort type are left as they are.
		_manage_build_user_list.Clear();
		_manage_build_user_deck_list.Clear();
		_manage_base_build_list.Clear();
		_manage_build_list.Clear();
		_manage_build_deck_chara_list.Clear();
		_user_chara_list.Clear();
		_act_log_base_data_list.Clear();
		_staff_chara_com_act_log_list.Clear();
		_staff_chara_sta_act_log_list.Clear();
		_staff_chara_club_act_log_list.Clear();
		_staff_chara_act_log_base_data_list.Clear();
		_sort_save_user_chara_list.Clear();

		Common.Log2("Clear ManageData!!", Common.LOG_TYPE.KENSAKU);
	}

	// マネージメントDBデータ格納.
	public static void setManageDBData(Dictionary<string,object> a_result_data)
	{
		//社長室、練習場、クラブハウスのデータ.
		Dictionary<string,object> tmp_manage_build_user_data = (Dictionary<string,object>)a_result_data["manage_build_user_data"];

		//管理用ﾃﾞｯｷデータ.
		Dictionary<string,object> tmp_manage_deck_data = (Dictionary<string,object>)a_result_data["manage_deck_data"];

		//建設コマンド込み施設データ.
		List<ManageBuildDataM> tmp_list_manage_build_data = ManageBuildDataM.LoadGetManageBuildDataMList_fromFile();

		//ユーザー配置キャラデータ.
		Dictionary<string,object> tmp_user_chara_data_list = (Dictionary<string,object>)a_result_data["user_chara_data"];

		//ユーザー施設のデータを格納.
		if(tmp_manage_build_user_data.Count > 0)
		{
			// Server sections are dictionaries keyed by the strings "0", "1", ..., so each row is
			// read by converting the loop index. Keys must run without gaps from "0" to Count-1,
			// or the lookup throws KeyNotFoundException. Each (int) cast unboxes, so a value boxed
			// as another numeric type throws InvalidCastException.
			for(int i = 0; i < tmp_manage_build_user_data.Count; i++)
			{
				string index = System.Convert.ToString(i);
				Dictionary<string,object> data = (Dictionary<string,object>)tmp_manage_build_user_data[ index ];
				ManageBuildUserData m_manage_build_user_data = new ManageBuildUserData();
				m_manage_build_user_data._type =  (int)data[ "type" ];
				m_manage_build_user_data._lv =  (int)data[ "lv" ];
				m_manage_build_user_data._staff_num =  (int)data[ "staff_num" ];
				m_manage_build_user_data._release_lv = (int)data ["release_lv"];
				m_manage_build_user_data._build_start_time =  (string)data[ "build_start_time" ];
				m_manage_build_user_data._build_update_time =  (string)data[ "update_time" ];
				m_manage_build_user_data._rest_time =  (int)data[ "rest_time" ];

				//建設終了日時は建設完了時刻から更新時までの経過時間を引いたものを更新時刻に足しこむ.
				m_manage_build_user_data._build_end_time = TimeManager.AddTimeSec(m_manage_build_user_data._rest_time);

				// Rows are appended, not replaced, so this loader relies on the empty lists from
				// initManageDBData; calling it twice without that doubles every row. Indexing by i
				// below also assumes the list was empty on entry.
				_manage_build_user_list.Add(m_manage_build_user_data);

				Common.Log2("manage_build_user_list@_build_start_time:" + _manage_build_user_list[ i ]._build_start_time
							+ "@_build_update_time:" + _manage_build_user_list[ i ]._build_update_time
							+ "@_rest_time:" + _manage_build_user_list[ i ]._rest_time
							+ "@_build_end_time:" + _manage_build_user_list[ i ]._build_end_time
							, Common.LOG_TYPE.KENSAKU);

				// マネージメント設備データをIdinfoに格納.
				setUserInfoData(_manage_build_user_list[ i ]);
				
			}
		}else{
			Common.Log2("manage data call back check01 failed", Common.LOG_TYPE.KENSAKU);
		}
		Common.Log2("manage data call back check01", Common.LOG_TYPE.KENSAKU);

		// 管理用ﾃﾞｯｷのデータを格納(社長室、練習場、クラブハウスで3人分のキャラ登録).
		if(tmp_manage_deck_data.Count > 0)
		{
			// Each slot row also adds a deck-character entry, in the same order. An id with no
			// character leaves that entry's _man_id at -1 and _next_exp at 0.
			for(int i = 0; i < tmp_manage_deck_data.Count; i++)
			{
				string index = System.Convert.ToString(i);
				Dictionary<string,object> data = (Dictionary<string,object>)tmp_manage_deck_data[ index ];

				ManageDeckUserData m_manage_deck_user_data = new ManageDeckUserData();
				m_manage_deck_user_data._type = (int)data[ "type" ];
				m_manage_deck_user_data._man_id = (int)data[ "man_id" ];
				m_manage_deck_user_data._chara_id = (int)data[ "chara_man_id" ];
				_manage_build_user_deck_list.Add(m_manage_deck_user_data);
				
				Common.Log2( "manage_deck_user_list._chara_id:" + m_manage_deck_user_data._chara_id, Common.LOG_TYPE.KENSAKU);

				// 社長室、練習場、クラブハウスで選択されているキャラのデータを格納.
				ManageDeckCharaData m_manage_deck_chara_list = new ManageDeckCharaData();
				// Assigning through the property stores the character's _man_id, or -1 when
				// GetCharaData returns null; the null check below then reads the character back
				// through GameMgr.
				m_manage_deck_chara_list._chara_data = GameMgr.GetInstance().GetCharaData(m_manage_deck_user_data._chara_id);
				m_manage_deck_chara_list._equip_deck_type = -1;
				m_manage_deck_chara_list._view_list_flg = (int)STAFF_LIST_FLG.VIEW_ENABLE;
				m_manage_deck_chara_list._man_id = -1;
				if( m_manage_deck_chara_list._chara_data != null )
				{
					m_manage_deck_chara_list._man_id = m_manage_deck_chara_list._chara_data._man_id;
					m_manage_deck_chara_list._next_exp = StdChara.GetNextExp( m_manage_deck_chara_list._chara_data._exp, m_manage_deck_chara_list._chara_data._lv, m_manage_deck_chara_list._chara_data._max_lv );
					Debug.Log("@@@!!![manage_deck_chara_list]::chara_name:" + m_manage_deck_chara_list._chara_data._name
						+",_affiliation:" + m_manage_deck_chara_list._chara_data._affiliation);
				}

				_manage_build_deck_chara_list.Add(m_manage_deck_chara_list);

			}
		}else{
			Common.Log2("manage data call back check02 failed", Common.LOG_TYPE.KENSAKU);
		}
		Common.Log2("manage data call back check02", Common.LOG_TYPE.KENSAKU);

		//建物Master
		if(tmp_list_manage_build_data.Count > 0)
		{
			// Master building rows come from the local file when it has any; the server's
			// manage_build_base_data section is read only when the file list is empty.
			for(int i = 0; i < tmp_list_manage_build_data.Count; i++)
			{
				var element = tmp_list_manage_build_data[i];
				ManageBaseBuildData m_manage_base_build_data = new ManageBaseBuildData();
				m_manage_base_build_data._type = element._type;
				m_manage_base_build_data._lv = element._lv;
				m_manage_base_build_data._need_gold =  element._need_gold;
				m_manage_base_build_data._img =  element._img;
				m_manage_base_build_data._base_val =  element._base_val;
				m_manage_base_build_data._extend_flg =  element._extend_flg;
				m_manage_base_build_data._build_time =  element._build_time;
				m_manage_base_build_data._speed_use_num =  element._speed_use_num;
				_manage_base_build_list.Add(m_manage_base_build_data);
			}
		}else if(a_result_data.ContainsKey("manage_build_base_data")){
			Dictionary<string,object> build_base_data = (Dictionary<string,object>)a_result_data["manage_build_base_data"];
			if(build_base_data.Count > 0)
			{
				for(int i = 0; i < build_base_data.Count; i++)
				{
					string index = System.Convert.ToString(i);
					Dictionary<string,object> data = (Dictionary<string,object>)build_base_data[ index ];
					ManageBaseBuildData m_manage_base_build_data = new ManageBaseBuildData();
					m_manage_base_build_data._type = (int)data[ "type" ];
					m_manage_base_build_data._lv = (int)data[ "lv" ];
					m_manage_base_build_data._need_gold =  (int)data[ "need_gold" ];
					m_manage_base_build_data._img =  (string)data[ "img" ];
					m_manage_base_build_data._base_val =  (int)data[ "base_val" ];
					m_manage_base_build_data._extend_flg =  (int)data[ "extend_flg" ];
					m_manage_base_build_data._build_time =  (int)data[ "build_time" ];
					m_manage_base_build_data._speed_use_num =  (int)data[ "speed_use_num" ];
					_manage_base_build_list.Add(m_manage_base_build_data);
				}
			}else{
				Common.Log2("manage data call back check03 failed", Common.LOG_TYPE.KENSAKU);
			}
		}else{
			Common.Log2("manage data call back check03 failed", Common.LOG_TYPE.KENSAKU);
		}
		Common.Log2("manage data call back check03", Common.LOG_TYPE.KENSAKU);

		//スタッフリスト.
		if(tmp_user_chara_data_list.Count > 0)
		{
			// Roster entries start with _equip_deck_type -1 and VIEW_ENABLE; getUserCharaData
			// later fills in the real slot type and visibility.
			for(int i = 0; i < tmp_user_chara_data_list.Count; i++)
			{
				string index = System.Convert.ToString(i);
				Dictionary<string,object> data = (Dictionary<string,object>)tmp_user_chara_data_list[ index ];
				ManageDeckCharaData m_manage_user_list = new ManageDeckCharaData();
				m_manage_user_list._man_id = (int)data[ "man_id" ];
				// The character is looked up by the man_id just read, so _chara_man_id equals
				// _man_id for roster entries.
				m_manage_user_list._chara_data = GameMgr.GetInstance().GetCharaData(m_manage_user_list._man_id);
				m_manage_user_list._equip_deck_type = -1;
				m_manage_user_list._next_exp = StdChara.GetNextExp( m_manage_user_list._chara_data._exp, m_manage_user_list._chara_data._lv, m_manage_user_list._chara_data._max_lv );
				m_manage_user_list._view_list_flg = (int)STAFF_LIST_FLG.VIEW_ENABLE;
				_user_chara_list.Add(m_manage_user_list);

			}
		}else{
			Common.Log2("manage data call back check05 failed", Common.LOG_TYPE.KENSAKU);
		}

		// Activity text masters follow the same rule: the local file is used when it is non-empty,
		// otherwise the server's log_act_base_data section. If both are empty or absent, the list
		// stays empty and fncCharaActLogDataCreate can produce only placement and removal entries.
		List<ManageBuildLogTypeDataM> tmp_list_manage_build_log_data = ManageBuildLogTypeDataM.LoadGetManageBuildLogTypeDataMList_fromFile();
		if (tmp_list_manage_build_log_data != null && tmp_list_manage_build_log_data.Count > 0)
        {
			foreach(ManageBuildLogTypeDataM element in tmp_list_manage_build_log_data)
            {
				ManageActLogBaseData m_act_log_base_data_list = new ManageActLogBaseData();
				m_act_log_base_data_list._man_id = element._man_id;
				m_act_log_base_data_list._type = element._type;
				m_act_log_base_data_list._lv = element._lv;
				m_act_log_base_data_list._min_exp = element._min_exp;
				m_act_log_base_data_list._max_exp = element._max_exp;
				m_act_log_base_data_list._chara_action = element._chara_action;
				_act_log_base_data_list.Add(m_act_log_base_data_list);
            }
        }
		else if(a_result_data.ContainsKey("log_act_base_data"))
        {
			Dictionary<string, object> log_act_base_data = (Dictionary<string, object>)a_result_data["log_act_base_data"];
			if(log_act_base_data.Count > 0)
            {
				for(int i = 0; i < log_act_base_data.Count; i++)
                {
					string index = System.Convert.ToString(i);
					Dictionary<string, object> data = (Dictionary<string, object>)log_act_base_data[index];

					ManageActLogBaseData m_act_log_base_data_list = new ManageActLogBaseData();
					m_act_log_base_data_list._man_id = (int)data["man_id"];
					m_act_log_base_data_list._type = (int)data["type"];
					m_act_log_base_data_list._lv = (int)data["lv"];
					m_act_log_base_data_list._min_exp = (int)data["min_exp"];
					m_act_log_base_data_list._max_exp = (int)data["max_exp"];
					m_act_log_base_data_list._chara_action = (string)data["chara_action"];
					_act_log_base_data_list.Add(m_act_log_base_data_list);
				}
			}
		}
        else
        {
			Common.Log2("manage data call back check06 failed", Common.LOG_TYPE.KENSAKU);
		}
		Common.Log2("manage data call back finish!!", Common.LOG_TYPE.KENSAKU);
	}


	// マネージメント拡張DBデータ格納.
	public static void setManageExtendDBData(Dictionary<string,object> a_result_data)
	{
		//社長室、練習場、クラブハウスのデータ.
		Dictionary<string,object> tmp_manage_build_user_data = (Dictionary<string,object>)a_result_data["manage_build_user_data"];

		//管理用ﾃﾞｯｷデータ.
		Dictionary<string,object> tmp_manage_deck_data = (Dictionary<string,object>)a_result_data["manage_deck_data"];

		//以下resultdataから管理施設ユーザ必要データを取得.
		_manage_build_user_list.Clear();

		//ユーザー施設のデータを格納.
		if(tmp_manage_build_user_data.Count > 0)
		{
			// Unlike setManageDBData, this replaces the facility rows (cleared just above) and
			// reloads both slot lists; master data and the roster are left untouched.
			for(int i = 0; i < tmp_manage_build_user_data.Count; i++)
			{
				string index = System.Convert.ToString(i);
				Dictionary<string,object> data = (Dictionary<string,object>)tmp_manage_build_user_data[ index ];
				ManageBuildUserData m_manage_build_user_data = new ManageBuildUserData();
				m_manage_build_user_data._type =  (int)data[ "type" ];
				m_manage_build_user_data._lv =  (int)data[ "lv" ];
				m_manage_build_user_data._staff_num =  (int)data[ "staff_num" ];
				m_manage_build_user_data._release_lv = (int)data ["release_lv"];
				m_manage_build_user_data._build_start_time =  (string)data[ "build_start_time" ];
				m_manage_build_user_data._build_update_time =  (string)data[ "update_time" ];
				m_manage_build_user_data._rest_time =  (int)data[ "rest_time" ];

				//建設終了日時は建設完了時刻から更新時までの経過時間を引いたものを更新時刻に足しこむ.
				m_manage_build_user_data._build_end_time = TimeManager.AddTimeSec(m_manage_build_user_data._rest_time);

				_manage_build_user_list.Add(m_manage_build_user_data);

				//Idinfoに格納.
				setUserInfoData(_manage_build_user_list[ i ]);
			}
		}else{
			// An empty facility section opens the error panel with NODATA but does not return, so
			// the deck section below is still processed.
			Singleton<GameLib.ErrorPanelCtrl>.GetInstance().StartErrorPanel_gotoTop((int)ERROR_TYPE.NODATA);
		}

		//以下resultdataから管理用デッキの必要データを取得.
		_manage_build_user_deck_list.Clear();
		// Both slot lists are cleared together so they are rebuilt in step, one deck-character
		// entry per slot row.
		_manage_build_deck_chara_list.Clear();

		// 管理用ﾃﾞｯｷのデータを格納(社長室、練習場、クラブハウスで3人分のキャラ登録).
		for(int i = 0; i < tmp_manage_deck_data.Count; i++)
		{
			string index = System.Convert.ToString(i);
			Dictionary<string,object> data = (Dictionary<string,object>)tmp_manage_deck_data[ index ];

			ManageDeckUserData m_manage_deck_user_data = new ManageDeckUserData();
			m_manage_deck_user_data._type = (int)data[ "type" ];
			m_manage_deck_user_data._man_id = (int)data[ "man_id" ];
			m_manage_deck_user_data._chara_id = (int)data[ "chara_man_id" ];
			_manage_build_user_deck_list.Add(m_manage_deck_user_data);
			
			Common.Log2("manage_deck_user_list._chara_id:" + m_manage_deck_user_data._chara_id, Common.LOG_TYPE.KENSAKU);

			// 社長室、練習場、クラブハウスで選択されているキャラのデータを格納.
			ManageDeckCharaData m_manage_deck_chara_list = new ManageDeckCharaData();
			m_manage_deck_chara_list._chara_data = GameMgr.GetInstance().GetCharaData(m_manage_deck_user_data._chara_id);
			m_manage_deck_chara_list._equip_deck_type = -1;
			m_manage_deck_chara_list._view_list_flg = (int)STAFF_LIST_FLG.VIEW_ENABLE;
			m_manage_deck_chara_list._man_id = -1;
			if( m_manage_deck_chara_list._chara_data != null )
			{
				m_manage_deck_chara_list._man_id = m_manage_deck_chara_list._chara_data._man_id;
				m_manage_deck_chara_list._next_exp = StdChara.GetNextExp( m_manage_deck_chara_list._chara_data._exp, m_manage_deck_chara_list._chara_data._lv, m_manage_deck_chara_list._chara_data._max_lv );
			}

			_manage_build_deck_chara_list.Add(m_manage_deck_chara_list);

		}

	}


	// マネージメントスタッフリストDBデータ格納.
	public static void setManageStaffDBData(Dictionary<string,object> a_result_data)
	{
		//管理用ﾃﾞｯｷデータ.
		Dictionary<string, object> tmp_manage_deck_data = (Dictionary<string, object>)a_result_data["manage_deck_data"];

		//ユーザー配置キャラデータ.
		Dictionary<string, object> tmp_user_chara_data_list = (Dictionary<string, object>)a_result_data["user_chara_data"];

		//以下resultdataから管理施設ユーザ必要データを取得.
		_manage_build_user_deck_list.Clear();
		// The slot lists and the roster are replaced together, while facility rows and master data
		// are kept. An empty section just leaves its list empty; no error panel is shown.
		_manage_build_deck_chara_list.Clear();
		_user_chara_list.Clear();

		if(tmp_manage_deck_data.Count > 0)
		{
			for(int i = 0; i < tmp_manage_deck_data.Count; i++)
			{
				string index = System.Convert.ToString(i);
				Dictionary<string,object> data = (Dictionary<string,object>)tmp_manage_deck_data[ index ];

				ManageDeckUserData m_manage_deck_user_data = new ManageDeckUserData();				
				m_manage_deck_user_data._type = (int)data[ "type" ];
				m_manage_deck_user_data._man_id = (int)data[ "man_id" ];
				m_manage_deck_user_data._chara_id = (int)data[ "chara_man_id" ];
				_manage_build_user_deck_list.Add(m_manage_deck_user_data);
				
				Common.Log2("manage_deck_user_list._chara_id:" + m_manage_deck_user_data._chara_id, Common.LOG_TYPE.KENSAKU);

				// 社長室、練習場、クラブハウスで選択されているキャラのデータを格納.
				ManageDeckCharaData m_manage_deck_chara_list = new ManageDeckCharaData();
				m_manage_deck_chara_list._chara_data = GameMgr.GetInstance().GetCharaData(m_manage_deck_user_data._chara_id);
				m_manage_deck_chara_list._equip_deck_type = -1;
				m_manage_deck_chara_list._view_list_flg = (int)STAFF_LIST_FLG.VIEW_ENABLE;
				m_manage_deck_chara_list._man_id = -1;
				if( m_manage_deck_chara_list._chara_data != null )
				{
					m_manage_deck_chara_list._man_id = m_manage_deck_chara_list._chara_data._man_id;
					m_manage_deck_chara_list._next_exp = StdChara.GetNextExp( m_manage_deck_chara_list._chara_data._exp, m_manage_deck_chara_list._chara_data._lv, m_manage_deck_chara_list._chara_data._max_lv );
				}

				_manage_build_deck_chara_list.Add(m_manage_deck_chara_list);
			}
		}

		if(tmp_user_chara_data_list.Count > 0)
		{
			for(int i = 0; i < tmp_user_chara_data_list.Count; i++)
			{
				string index = System.Convert.ToString(i);
				Dictionary<string,object> data = (Dictionary<string,object>)tmp_user_chara_data_list[ index ];
				ManageDeckCharaData m_manage_user_list = new ManageDeckCharaData();
				m_manage_user_list._man_id = (int)data[ "man_id" ];
				m_manage_user_list._chara_data = GameMgr.GetInstance().GetCharaData(m_manage_user_list._man_id);
				m_manage_user_list._equip_deck_type = -1;
				m_manage_user_list._next_exp = StdChara.GetNextExp( m_manage_user_list._chara_data._exp, m_manage_user_list._chara_data._lv, m_manage_user_list._chara_data._max_lv );
				m_manage_user_list._view_list_flg = (int)STAFF_LIST_FLG.VIEW_ENABLE;
				_user_chara_list.Add(m_manage_user_list);

			}
		}

		Common.Log2("manage staff data call back finish!!", Common.LOG_TYPE.KENSAKU);
	}


	//データの整合をチェックして返還の場合は処理を分けるための処理（最新状態のデータを格納し直す）
	public static void cheakManageDBData(Dictionary<string,object> a_result_data)
	{
		//社長室、練習場、クラブハウスのデータ.
		Dictionary<string,object> tmp_manage_build_user_data = (Dictionary<string,object>)a_result_data["manage_build_user_data"];

		//ユーザーログデータ.
		Dictionary<string,object> tmp_log_id_list = (Dictionary<string,object>)a_result_data["log_user_data"];

		//ユーザー施設のデータを格納.
		_manage_build_user_list.Clear();

		// Parses facility rows the same way as setManageDBData, but the list was cleared first, so
		// this replaces the rows instead of appending and re-syncs UserInfo for each one.
		if(tmp_manage_build_user_data.Count > 0)
		{
			for(int i = 0; i < tmp_manage_build_user_data.Count; i++)
			{
				string index = System.Convert.ToString(i);
				Dictionary<string,object> data = (Dictionary<string,object>)tmp_manage_build_user_data[ index ];
				ManageBuildUserData m_manage_build_user_data = new ManageBuildUserData();
				m_manage_build_user_data._type =  (int)data[ "type" ];
				m_manage_build_user_data._lv =  (int)data[ "lv" ];
				m_manage_build_user_data._staff_num =  (int)data[ "staff_num" ];
				// release_lv is read here as in the other loaders.
				m_manage_build_user_data._release_lv = (int)data ["release_lv"];
				m_manage_build_user_data._build_start_time =  (string)data[ "build_start_time" ];
				m_manage_build_user_data._build_update_time =  (string)data[ "update_time" ];
				m_manage_build_user_data._rest_time =  (int)data[ "rest_time" ];

				//建設終了日時は建設完了時刻から更新時までの経過時間を引いたものを更新時刻に足しこむ.
				m_manage_build_user_data._build_end_time = TimeManager.AddTimeSec(m_manage_build_user_data._rest_time);

				_manage_build_user_list.Add(m_manage_build_user_data);

				//Idinfoに格納.
				setUserInfoData(_manage_build_user_list[ i ]);
			}
		}else{
			Common.Log2("manage data call back check01 failed", Common.LOG_TYPE.KENSAKU);
		}
		Common.Log2("manage data call back check01", Common.LOG_TYPE.KENSAKU);

		//ユーザーログデータを格納.
		_staff_chara_act_log_base_data_list.Clear();

		// Raw log records are stored unformatted; getCharaActLogDataList formats them per facility
		// when asked.
		if(tmp_log_id_list.Count > 0)
		{
			for(int i = 0; i < tmp_log_id_list.Count; i++)
			{
				string index = System.Convert.ToString(i);
				Dictionary<string,object> data = (Dictionary<string,object>)tmp_log_id_list[ index ];

    			ManageCharaActLogBaseData m_log_id_list = new ManageCharaActLogBaseData();
				m_log_id_list._type = (int)data[ "type" ];
				m_log_id_list._act_man_id = (int)data[ "act_man_id" ];
				m_log_id_list._chara_id = (int)data[ "chara_id" ];
				m_log_id_list._get_exp = (int)data[ "get_exp" ];
				m_log_id_list._create_time = (string)data[ "create_time" ];
				_staff_chara_act_log_base_data_list.Add(m_log_id_list);
			}
		}else{
			Common.Log2("manage data call back check03 failed", Common.LOG_TYPE.KENSAKU);
		}
		Common.Log2("chk manage data call back finish!!", Common.LOG_TYPE.KENSAKU);
	}

	//マネージメントレベル別設定情報取得.
	public static ManageBuildUserData getManageUserData(int a_type)
	{
		// Starts from a default struct, so an unknown type returns zeros and null strings instead
		// of failing; if several rows share the type, the last one wins.
		ManageBuildUserData m_manage_build_user_data = new ManageBuildUserData();
		
		for(int i = 0; i < _manage_build_user_list.Count; i++)
		{
			ManageBuildUserData element = _manage_build_user_list[i];
			if(element._type == a_type)
            {
				m_manage_build_user_data = element;
            }
		}

		return m_manage_build_user_data;
	}

	//マネージメントレベル別設定情報取得.
	public static List<ManageBuildUserData> getManageUserDataList()
	{
		// Returns the live list, which the loaders clear and refill in place.
		return _manage_build_user_list;
	}


	//マネージメントレベル別設定情報取得.
	public static ManageBaseBuildData getManageBuildData(int a_type, int a_lv)
	{
		ManageBaseBuildData m_manage_build_data = new ManageBaseBuildData();
		// The requested level is capped at the type's row count. With five rows of type 1, a
		// request for level 7 searches for _lv 5. A miss returns a default struct whose _img is
		// null.
		int max_lv = getManageBuildMaxLvData(a_type);
		if(max_lv < a_lv){
			a_lv = max_lv;
		}
		for(int i = 0; i < _manage_base_build_list.Count; i++)
		{
			ManageBaseBuildData element = _manage_base_build_list[i];
			if(element._type == a_type && element._lv == a_lv)
			{
				m_manage_build_data = element;
			}
		}

		return m_manage_build_data;
	}

	//マネージメントレベル別設定情報取得.
	public static List<ManageBaseBuildData> getManageBuildMasterDataList(int a_manage_type)
	{
		// Returns a new list of the type's master rows in master order; since the rows are
		// structs, callers can change the entries without touching the store.
		List<ManageBaseBuildData> m_manage_build_data_list = new List<ManageBaseBuildData>();

		for(int i = 0; i < _manage_base_build_list.Count; i++)
		{
			ManageBaseBuildData element = _manage_base_build_list[i];
			if(element._type == a_manage_type)
			{
				m_manage_build_data_list.Add(element);
			}
		}

		return m_manage_build_data_list;
	}

	//マネージメントレベル別設定情報取得.
	public static List<ManageBaseBuildData> getManageBuildDataList(int a_type)
	{
		List<ManageBaseBuildData> m_manage_build_data_list;
		// 初期化.
		if(a_type == (int)BUILD_DATA_LIST_TYPE.BUILD_NOW_DATA)
		{
			// The returned list is the shared field itself, so the next call of the same mode
			// clears what an earlier caller received.
			_manage_build_list.Clear();
			m_manage_build_data_list = _manage_build_list;
		}else{
			_manage_next_build_list.Clear();
			m_manage_build_data_list = _manage_next_build_list;
		}


		// Loops over types 0 to 2 and reads _manage_build_user_list[j] by position, so that list
		// must hold at least three rows, with row j describing type j. Fewer rows throw
		// ArgumentOutOfRangeException.
		for(int j = 0; j < 3; j++)
		{
			int start_lv = _manage_build_user_list[j]._lv;
			if(a_type == (int)BUILD_DATA_LIST_TYPE.BUILD_NEXT_DATA)
            {
				// Next-level mode looks one level ahead and then caps the result. A facility at lv
				// 2 with five master rows gives lv 3. One at lv 5 gives 6, which is capped back to
				// 5, the same row as its current level.
				start_lv += 1;
            }

			int max_lv = getManageBuildMaxLvData(j);

			if(max_lv < start_lv){
				start_lv = max_lv;
			}

			for(int i = 0; i < _manage_base_build_list.Count; i++)
			{
				ManageBaseBuildData element = _manage_base_build_list[i];
				if(element._type == j && element._lv == start_lv)
				{

					m_manage_build_data_list.Add(element);
				}
			}
			// For level 0, a zeroed placeholder row is added after the search so the type still
			// gets an entry. This happens at current level 0 and, when the type has no master
			// rows, in both modes; any master row with _lv 0 is added as well.
			if(start_lv == 0)
            {
				ManageBaseBuildData tmp_data = new ManageBaseBuildData();
				tmp_data._type = j;
				tmp_data._lv = 0;
				tmp_data._base_val = 0;
				tmp_data._need_gold = 0;
				tmp_data._speed_use_num = 0;
				tmp_data._extend_flg = 0;
				tmp_data._build_time = 0;
				tmp_data._img = string.Empty;

				m_manage_build_data_list.Add(tmp_data);

			}
		}

		return m_manage_build_data_list;
	}

	/// <summary>
	/// Counts the master rows of the type instead of reading _lv, so the result equals the highest
	/// level only when the rows run 1 to n without gaps or repeats. No rows gives 0.
	/// </summary>
	public static int getManageBuildMaxLvData(int a_type)
	{
		int return_max_lv = 0;
		
		for(int i = 0; i < _manage_base_build_list.Count; i++)
		{
			if(_manage_base_build_list[i]._type == a_type)
            {
				return_max_lv += 1;
            }
		}
		return return_max_lv;
	}

	//マネージメントレベル別スタッフ配置拡張対象人事情報取得.
	public static List<ManageBaseBuildData> getManageBuildStaffExtendLvData(int a_type)
	{
		// Returns a new list of the type's master rows whose _extend_flg equals SET_EXTEND_FLG.UP,
		// in master order, and logs each level found.
		List<ManageBaseBuildData> m_manage_build_staff_extend_data_list = new List<ManageBaseBuildData>();

		for(int i = 0; i < _manage_base_build_list.Count; i++)
		{
			ManageBaseBuildData element = _manage_base_build_list[i];
			if(element._type == a_type && element._extend_flg == (int)SET_EXTEND_FLG.UP )
			{
				m_manage_build_staff_extend_data_list.Add(element);			
				Common.Log2("manage type:"+ a_type +",extend lv:"+element._lv, Common.LOG_TYPE.KENSAKU);
			}
		}

		return m_manage_build_staff_extend_data_list;
	}

	//マネージメントで参照するアクティブシーンタイプを設定.
	public static void setAppSceneType( int a_set_type )
	{
		// Any int is stored without a range check; initManageAppData resets this to 0 and
		// ClearManageData to -1.
		_app_scene_type = a_set_type;
	}

	//参照中のシーンタイプを返却.
	public static int getAppSceneType( )
	{
		return _app_scene_type;
	}

	//マネージメントで参照するアクティブ事業タイプを設定.
	public static void setAppManageType( int a_set_type )
	{
		// Plain int with no range check; reset to 0 by initManageAppData and to -1 by
		// ClearManageData.
		_app_manage_type = a_set_type;
	}

	//参照中の事業タイプを返却.
	public static int getAppManageType( )
	{
		return _app_manage_type;
	}

	//マネージメントで事業拡張時のアップデートDB記述フラグを設定.
	public static void setAppManageExtendFlg( bool a_set_flg )
	{
		// Reset to false by both initManageAppData and ClearManageData.
		_app_manage_extend_flg = a_set_flg;
	}

	//参照中の拡張フラグを返却.
	public static bool getAppManageExtendFlg()
	{
		return _app_manage_extend_flg;
	}


	// ダイアログ表示フラグ.
	public static void setAppDialogViewFlg( bool a_set_flg )
	{
		_app_dialog_view_flg = a_set_flg;
	}


	// ダイアログ表示フラグを取得.
	public static bool getAppDialogViewFlg()
	{
		return _app_dialog_view_flg;
	}


	

	//マネージメント変更要員リスト用データ作成フラグ.
	public static void setManageStaffListCreateFlg( bool a_set_flg )
	{
		_manage_change_staff_list_create_flg = a_set_flg;
	}

	//参照中の要員リストデータ作成フラグを返却.
	public static bool getManageStaffListCreateFlg()
	{
		return _manage_change_staff_list_create_flg;
	}
	// 変更対象のチーム管理者IDを設定.
	public static void setManageDeckChangeManId(int a_set_man_id)
	{
		// Both initManageAppData and ClearManageData reset this slot id to 0.
		_change_deck_man_id = a_set_man_id;
	}
	// 参照中の変更対象のチーム管理者IDを返却.
	public static int getManageDeckChangeManId()
	{
		return _change_deck_man_id;
	}

	//所属中の選手キャラリストIDを返却.
	public static List<ManageDeckUserData> getAllStaffDeckData()
	{
		// This returns the live deck list itself, not a copy.
		return _manage_build_user_deck_list;
	}

	//所属中の選手キャラリストIDを返却.
	public static ManageDeckUserData getChangeStaffDeckData(int a_manage_type, int a_deck_man_id)
	{
		// Looks up a slot by (type, slot id). The last match wins, and a miss returns a default
		// struct whose fields are all 0.
		ManageDeckUserData m_manage_user_list = new ManageDeckUserData();
		
		for(int i = 0; i < _manage_build_user_deck_list.Count; i++)
		{
			ManageDeckUserData element = _manage_build_user_deck_list[i];
			if(element._type == a_manage_type && element._man_id == a_deck_man_id)
			{
				m_manage_user_list = element;
			}
		}

		return m_manage_user_list;
	}

	//staff一括更新.
	public static void UpdateStaffDeckData(int a_manage_type, int a_deck_man_id, int a_list_chara_man_id)
	{
		Common.Log2("a_manage_type:" + a_manage_type + 
		"a_deck_man_id:" + a_deck_man_id +
		"a_list_chara_man_id:" + a_list_chara_man_id
		, Common.LOG_TYPE.KENSAKU);	

		// Works in two passes over a new list. The first pass writes the new character into the
		// target slot and remembers the old occupant. The second gives that old occupant to every
		// other slot that held the new character.
		List<ManageDeckUserData> tmp_list = new List<ManageDeckUserData>();
		int save_change_man_id = -1;

		for(int i = 0; i < _manage_build_user_deck_list.Count; i++)
        {
			ManageDeckUserData tmp_manage_user_list = new ManageDeckUserData();

			if(_manage_build_user_deck_list[i]._type == a_manage_type )
			{
				if(_manage_build_user_deck_list[i]._man_id == a_deck_man_id )
				{


					// Example: company slots 1 and 2 hold characters 10 and 20. Calling (0, 1, 20)
					// sets slot 1 to 20 and saves 10; the second pass finds 20 in slot 2 and
					// writes 10 there, so the two are swapped.
					save_change_man_id = _manage_build_user_deck_list[i]._chara_id;
					tmp_manage_user_list._type = a_manage_type;
					tmp_manage_user_list._man_id = a_deck_man_id;
					tmp_manage_user_list._chara_id = a_list_chara_man_id;

					// Choosing the character already in the slot empties it. Calling (0, 1, 10)
					// above writes -1 and saves 10, and the second pass finds no other slot
					// holding 10, so nothing else changes.
					if(_manage_build_user_deck_list[i]._chara_id == a_list_chara_man_id)
					{
						tmp_manage_user_list._chara_id = -1;
					}

				}else{
					tmp_manage_user_list = _manage_build_user_deck_list[i];
				}

			}else{
				tmp_manage_user_list = _manage_build_user_deck_list[i];
			}

			tmp_list.Add(tmp_manage_user_list);

		}

        // Other slots of any facility type that hold the new character receive the saved old
        // occupant. If no slot matched the target, the saved id stays -1 and those slots are
        // emptied instead.
        for (int i = 0; i < tmp_list.Count; i++)
        {
			if(tmp_list[i]._chara_id == a_list_chara_man_id)
			{
				if(tmp_list[i]._type == a_manage_type )
				{
					if(tmp_list[i]._man_id == a_deck_man_id )
					{
						// Skips the target slot itself, which now holds the new character.
						continue;
					}
				}
				ManageDeckUserData tmp_manage_user_list = new ManageDeckUserData();
				tmp_manage_user_list._type = tmp_list[i]._type;
				tmp_manage_user_list._man_id = tmp_list[i]._man_id;

				tmp_manage_user_list._chara_id = save_change_man_id;
				tmp_list[i] = tmp_manage_user_list;
				Common.Log2("exe save_change_man_id:" + save_change_man_id, Common.LOG_TYPE.KENSAKU);	

			}
		}


		// The old list is cleared in place before the field is repointed, so a reference obtained
		// from getAllStaffDeckData now sees an empty list, not the old slots.
		_manage_build_user_deck_list.Clear();
		_manage_build_user_deck_list = tmp_list;

	}

	//staff_talk更新.
	public static void UpdateStaffDeckCharaData()
	{
		Common.Log2("insert chara update data:_deck_chara_man_id:" + _deck_reference_data._deck_chara_man_id +
		"_list_chara_man_id:" + _deck_reference_data._list_chara_man_id, 
		Common.LOG_TYPE.KENSAKU);	

		// Rebuilds the deck-character list from the slot list and the roster, so
		// UpdateStaffDeckData and setChangeStaffReferenceData must run first; the slots themselves
		// are not changed.
		_manage_build_deck_chara_list.Clear();
		


		for(int i = 0; i < _manage_build_user_deck_list.Count; i++){

			// Empty slots (-1) add nothing to the rebuilt list, unlike the placeholders
			// getManageDeckUserData returns for them.
			if(_manage_build_user_deck_list[i]._chara_id > -1 )
			{
			
				for(int j = 0; j < _user_chara_list.Count; j++)
				{
					ManageDeckCharaData m_manage_user_data = new ManageDeckCharaData();
					// A roster match gets the slot's type as _equip_deck_type, replaces its roster
					// entry and is added to the deck-character list.
					if(_user_chara_list[j]._man_id == _manage_build_user_deck_list[i]._chara_id )
					{
						//設定対象配属要員.
						m_manage_user_data._man_id = _user_chara_list[j]._man_id;
						m_manage_user_data._chara_data = _user_chara_list[j]._chara_data;
						m_manage_user_data._next_exp = _user_chara_list[j]._next_exp;
						m_manage_user_data._equip_deck_type = _manage_build_user_deck_list[i]._type;
						m_manage_user_data._view_list_flg = (int)STAFF_LIST_FLG.VIEW_ENABLE;
						_user_chara_list[j] = m_manage_user_data;
						_manage_build_deck_chara_list.Add(m_manage_user_data);

						// _chara_data reads the character from GameMgr; setting _affiliation on it
						// and calling UpdateCharaData pushes the placement back to the game's
						// character store.
						StdChara.CharaDataEx tmp_chara_ex_data = m_manage_user_data._chara_data;

						// Maps the slot type to an affiliation; a type that matches none of the
						// three STAFF_TYPE cases gets BISINESS.
						switch(m_manage_user_data._equip_deck_type)
						{
							case (int)STAFF_TYPE.STAFF_COMPANY:
								tmp_chara_ex_data._affiliation = (int)CharaConst.AFFILIATION.MANAGE_COMPANY;
								break;
							case (int)STAFF_TYPE.STAFF_STADIUM:
								tmp_chara_ex_data._affiliation = (int)CharaConst.AFFILIATION.MANAGE_STADIUM;
								break;
							case (int)STAFF_TYPE.STAFF_CLUBHOUSE:
								tmp_chara_ex_data._affiliation = (int)CharaConst.AFFILIATION.MANAGE_CLUBHOUSE;
								break;
							default:
								tmp_chara_ex_data._affiliation = (int)CharaConst.AFFILIATION.BISINESS;
								break;
						}
						GameMgr.GetInstance().UpdateCharaData(tmp_chara_ex_data);
					}

					// This check runs once for every filled slot, so the previous holder is
					// rewritten several times with the same result. A previous holder who still
					// fills a slot keeps its placement.
					if(_user_chara_list[j]._man_id == _deck_reference_data._deck_chara_man_id && !IsInManage(_user_chara_list[j]._man_id))
					{
						//前回管理者置く場所.
						ManageDeckCharaData m_prev_manage_user_data = new ManageDeckCharaData();
						m_prev_manage_user_data._man_id = _user_chara_list[j]._man_id;
						m_prev_manage_user_data._chara_data = _user_chara_list[j]._chara_data;
						m_prev_manage_user_data._next_exp = _user_chara_list[j]._next_exp;
						// The previous holder is marked with STAFF_TYPE.NONE, and the switch below
						// sets its affiliation from that value.
						m_prev_manage_user_data._equip_deck_type = (int)STAFF_TYPE.NONE;
						m_prev_manage_user_data._view_list_flg = (int)STAFF_LIST_FLG.VIEW_ENABLE;
						_user_chara_list[j] = m_prev_manage_user_data;

						StdChara.CharaDataEx tmp_chara_ex_data = m_prev_manage_user_data._chara_data;

						switch(m_prev_manage_user_data._equip_deck_type)
						{
							case (int)STAFF_TYPE.STAFF_COMPANY:
								tmp_chara_ex_data._affiliation = (int)CharaConst.AFFILIATION.MANAGE_COMPANY;
								break;
							case (int)STAFF_TYPE.STAFF_STADIUM:
								tmp_chara_ex_data._affiliation = (int)CharaConst.AFFILIATION.MANAGE_STADIUM;
								break;
							case (int)STAFF_TYPE.STAFF_CLUBHOUSE:
								tmp_chara_ex_data._affiliation = (int)CharaConst.AFFILIATION.MANAGE_CLUBHOUSE;
								break;
							default:
								tmp_chara_ex_data._affiliation = (int)CharaConst.AFFILIATION.BISINESS;
								break;
						}
						GameMgr.GetInstance().UpdateCharaData(tmp_chara_ex_data);
					}

				}
			}
        }

		
	}


	//画面構成エリアごとのデータを返却.
	public static List<ManageDeckCharaData> getManageDeckUserData(int a_type)
	{
		// Builds one screen row per slot of the type, in slot-list order. A filled slot adds every
		// deck-character entry with that _man_id; an empty slot adds a placeholder from
		// fncResetCharaData. A filled slot with no matching entry adds nothing, so the result can
		// be shorter than the slot count.
		List<ManageDeckCharaData> m_return_data_list = new List<ManageDeckCharaData>();
		
		for(int i = 0; i < _manage_build_user_deck_list.Count; i++)
		{
			ManageDeckUserData element = _manage_build_user_deck_list[i];
			if(element._type == a_type)
			{
				if(element._chara_id > -1 )
				{
					for(int j = 0; j < _manage_build_deck_chara_list.Count; j++)
					{
						ManageDeckCharaData m_manage_build_deck_chara_list = _manage_build_deck_chara_list[j];
						if(element._chara_id == m_manage_build_deck_chara_list._man_id)
						{

							m_return_data_list.Add(m_manage_build_deck_chara_list);
							Common.Log2("manage type:"+ a_type +",get chara id:" + m_manage_build_deck_chara_list._chara_data._chara_id + ",get chara name:" + m_manage_build_deck_chara_list._chara_data._name, Common.LOG_TYPE.KENSAKU);

						}
					}
				}else{
					ManageDeckCharaData m_manage_user_list = new ManageDeckCharaData();
					m_manage_user_list = fncResetCharaData(m_manage_user_list);
					m_return_data_list.Add(m_manage_user_list);
				}

			}
		}

		return m_return_data_list;
	}


	//入れ替え対象のuser_chara_dataのデータ.
	public static ManageDeckCharaData getChangeStaffData(int a_chara_man_id)
	{
		// Defaults to the placeholder from fncResetCharaData. A roster entry with a matching
		// _man_id replaces it unless that id equals STAFF_TYPE.NONE; with duplicates, the last
		// match wins.
		ManageDeckCharaData m_manage_user_list = new ManageDeckCharaData();
		m_manage_user_list = fncResetCharaData(m_manage_user_list);

		for(int i = 0; i < _user_chara_list.Count; i++)
		{
			ManageDeckCharaData element = _user_chara_list[i];
			if(element._man_id == a_chara_man_id)
			{
				//会社 & 初期化以外選択除外.
				if(element._man_id != (int)STAFF_TYPE.NONE)
                {
					m_manage_user_list = element;
                }
			}
		}

		return m_manage_user_list;
	}

	//現在のマネージメントメンバーをリセットした上で管理者のデータを返却.
	public static List<ManageDeckCharaData> getUserCharaData()
	{
		// Refreshes every roster entry in place and returns a new list of struct copies of the
		// refreshed entries, in roster order.
		List<ManageDeckCharaData> m_return_data_list = new List<ManageDeckCharaData>();
		
		for(int i = 0; i <_user_chara_list.Count; i++ )
		{
			int set_type = (int)STAFF_TYPE.NONE;

			// A character's equip type is the type of the last slot holding it, or STAFF_TYPE.NONE
			// when no slot holds it.
			for(int j = 0; j < _manage_build_user_deck_list.Count; j++)
			{
				if(_manage_build_user_deck_list[j]._chara_id == _user_chara_list[i]._man_id )
				{
					set_type = _manage_build_user_deck_list[j]._type;
				}
			}

			ManageDeckCharaData m_manage_user_list = new ManageDeckCharaData();
			m_manage_user_list._man_id = _user_chara_list[i]._man_id;
			m_manage_user_list._chara_data = _user_chara_list[i]._chara_data;
			m_manage_user_list._next_exp = _user_chara_list[i]._next_exp;
			m_manage_user_list._equip_deck_type = set_type;
			m_manage_user_list._view_list_flg = (int)STAFF_LIST_FLG.VIEW_ENABLE;
			_user_chara_list[i] = m_manage_user_list;
			// Visibility: a character in the main deck (IsInDeck) gets VIEW_NOT, an injured
			// character outside it gets VIEW_INJURY, and any other keeps VIEW_ENABLE.
			if(!GameMgr.GetInstance().IsInDeck(_user_chara_list[i]._man_id) )
			{
				StdChara.CharaDataEx tmp_chara_ex = _user_chara_list[i]._chara_data;
				if(tmp_chara_ex.GetInjury() == (int)CharaConst.INJURY_TYPE.TRUE )
				{
					ManageDeckCharaData m_manage_deck_chara_list = new ManageDeckCharaData();
					m_manage_deck_chara_list._man_id = _user_chara_list[i]._man_id;
					m_manage_deck_chara_list._chara_data = _user_chara_list[i]._chara_data;
					m_manage_deck_chara_list._next_exp = _user_chara_list[i]._next_exp;
					m_manage_deck_chara_list._equip_deck_type = _user_chara_list[i]._equip_deck_type;
					m_manage_deck_chara_list._view_list_flg = (int)STAFF_LIST_FLG.VIEW_INJURY;
					_user_chara_list[i] = m_manage_deck_chara_list;
				}
			}else{

				ManageDeckCharaData m_manage_deck_chara_list = new ManageDeckCharaData();
				m_manage_deck_chara_list._man_id = _user_chara_list[i]._man_id;
				m_manage_deck_chara_list._chara_data = _user_chara_list[i]._chara_data;
				m_manage_deck_chara_list._next_exp = _user_chara_list[i]._next_exp;
				m_manage_deck_chara_list._equip_deck_type = _user_chara_list[i]._equip_deck_type;
				m_manage_deck_chara_list._view_list_flg = (int)STAFF_LIST_FLG.VIEW_NOT;
				_user_chara_list[i] = m_manage_deck_chara_list;
			}


			m_return_data_list.Add(_user_chara_list[i]);

		}

		return m_return_data_list;
	}

	//ソート用リストデータ挿入.
	//第２引数:ソート用タイプ(社長室、練習場、クラブハウスの値の降順)
	public static List<ManageDeckCharaData> getSortUserCharaData(List<ManageDeckCharaData> a_list_data,int a_type)
	{
		//リストエリアに作成したキャラのデータ.
		List<ManageDeckCharaData> m_return_data_list = new List<ManageDeckCharaData>();

		// Sorts by the chosen facility's stat in descending order. The stats are collected, sorted
		// ascending and reversed; then, for each value, the input is scanned in order and entries
		// with that value are appended, once per _chara_id.
		List<int> a_list_chara_index = new List<int>();
		List<int> a_list_chara_id_index = new List<int>();
		for(int i = 0; i < a_list_data.Count; i++)
		{
			// An a_type that matches none of the three cases collects no values, so an empty list
			// is returned.
			switch(a_type)
			{
				case (int)SORT_STAFF_LIST.SORT_COMPANY:
					a_list_chara_index.Add(a_list_data[i]._chara_data._company);
					break;
				case (int)SORT_STAFF_LIST.SORT_PRACTICE:
					a_list_chara_index.Add(a_list_data[i]._chara_data._stadium);
					break;
				case (int)SORT_STAFF_LIST.SORT_CLUBHOUSE:
					a_list_chara_index.Add(a_list_data[i]._chara_data._clubhouse);
					break;
				default:
					break;
			}
		}
		
		a_list_chara_index.Sort();
		a_list_chara_index.Reverse();
		
		// Example: stats 3, 7, 3 for characters A, B, C give the values 7, 3, 3, so the result is
		// B, A, C. Ties keep input order, and the repeated 3 adds nothing because A and C are
		// already present.
		for(int i = 0; i < a_list_chara_index.Count;i++)
		{
			for(int j = 0; j < a_list_data.Count;j++)
			{
				switch(a_type)
				{
					case (int)SORT_STAFF_LIST.SORT_COMPANY:
			 			if(a_list_chara_index[i] == a_list_data[j]._chara_data._company)
						{
							// Entries that share a _chara_id appear once, as the first such entry
							// in input order.
							if(!a_list_chara_id_index.Contains(a_list_data[j]._chara_data._chara_id))
							{
								a_list_chara_id_index.Add(a_list_data[j]._chara_data._chara_id);
			 					m_return_data_list.Add(a_list_data[j]);
							}
						}
						break;
					case (int)SORT_STAFF_LIST.SORT_PRACTICE:
			 			if(a_list_chara_index[i] == a_list_data[j]._chara_data._stadium)
						{
							if(!a_list_chara_id_index.Contains(a_list_data[j]._chara_data._chara_id))
							{
								a_list_chara_id_index.Add(a_list_data[j]._chara_data._chara_id);
			 					m_return_data_list.Add(a_list_data[j]);
							}
						}
						break;
					case (int)SORT_STAFF_LIST.SORT_CLUBHOUSE:
			 			if(a_list_chara_index[i] == a_list_data[j]._chara_data._clubhouse)
						{
							if(!a_list_chara_id_index.Contains(a_list_data[j]._chara_data._chara_id))
							{
								a_list_chara_id_index.Add(a_list_data[j]._chara_data._chara_id);
			 					m_return_data_list.Add(a_list_data[j]);
							}
						}
						break;
					default:
						break;
				}
			}
		}
		
		return m_return_data_list;
	}

	//変更参照用データを保存
	public static void setChangeStaffReferenceData(ManageDeckUserData a_deck_data,int a_list_chara_man_id)
	{
		// Records the slot being changed, its current occupant and the chosen replacement;
		// UpdateStaffDeckCharaData later uses the occupant to reset the character leaving the
		// slot.
		_deck_reference_data._deck_man_id = a_deck_data._man_id;
		_deck_reference_data._deck_chara_man_id = a_deck_data._chara_id;
		_deck_reference_data._list_chara_man_id = a_list_chara_man_id;

		Common.Log2("setChangeStaffCharaManId@deck_man_id:"+ _deck_reference_data._deck_man_id 
		+ "@deck_chara_man_id:" + _deck_reference_data._deck_chara_man_id
		+ "@list_chara_man_id:" + _deck_reference_data._list_chara_man_id, Common.LOG_TYPE.KENSAKU);
	}

	//参照用データを取得
	public static ManageChangeStaffReferenceData getChangeStaffDeckReferenceData()
	{
		return _deck_reference_data;
	}






	/// <summary>マネージメント切り替えタブ情報をセット.</summary>
	public static void setManageTabChangeFlg(bool a_set_flg)
	{
		_manage_tab_change_flg = a_set_flg;
	}

	/// <summary>マネージメント切り替えタブ情報取得.</summary>
	public static bool getManageTabChangeFlg()
	{
		return _manage_tab_change_flg;
	}
	//--------------------------
	// アップデートDB情報を保持.
	//--------------------------

	//骨子となるアップデートタイミングを変更.
	public static void setManageUpdateDataFlg( bool a_set_flg ,UpdateType a_set_type )
	{
		// The flag and the type are set together here, as in both reset methods, so the two
		// getters below return a matching pair.
		_manage_data_update_flg = a_set_flg;
		_manage_data_update_type = a_set_type ;
		Common.Log2("setManageUpdateDataFlg:" + _manage_data_update_flg +
		"setManageUpdateDataType:" + _manage_data_update_type, Common.LOG_TYPE.KENSAKU);	

	}

	//アップデートDBのフラグ参照情報を取得.
	public static bool getManageUpdateDataFlg()
	{
		return _manage_data_update_flg;
	}

	//アップデートDBのタイプへの参照情報を返却.
	public static UpdateType getManageUpdateDataType()
	{
		return _manage_data_update_type;
	}



	//ダイアログマネージャーの処理分岐用のmanageTypeを設定,取得.
	public static void setDialogManageType( int a_set_type )
	{
		_app_dialog_type = a_set_type;
	}

	public static int getDialogManageType()
	{
		return _app_dialog_type;
	}
	//-------------------
	// スタッフ画面.
	//-------------------

	//ユーザーログデータリストを取得.
	public static List<ManageCharaActLogBaseData> getLogUserBaseData()
	{
		//log_user_dataより取得したデータ.
		return _staff_chara_act_log_base_data_list;
	}

	//logbase再生成.
	public static void fncCharaActLogDataCreate( bool a_check ,int a_type)
	{
		// Does nothing when a_check is false; the per-facility lists then keep their last
		// contents.
		if(a_check)
		{
			// create_day persists across all records, so each entry's date is compared with the
			// entry built just before it, whichever record produced that one.
			string create_day = string.Empty;
			string create_time = string.Empty;
			string chara_name_index = string.Empty;
			string act_index = string.Empty;
			string exp_index = string.Empty;


			List<ManageCharaActLogData> list_index = new List<ManageCharaActLogData>();
			list_index.Clear();

			List<ManageCharaActLogBaseData> tmp_log_base_list = getLogUserBaseData();
			for(int i = 0; i < tmp_log_base_list.Count; i++)
			{
				// Reset for each record; once set, it stays true for that record's later entries,
				// including a placement entry made from the same record.
				bool set_day_view_flg = false;
				//baseの値をのせ変え.
				for(int j = 0; j < _act_log_base_data_list.Count; j++)
				{
					// Only the master row's type is compared with a_type here, not the record's
					// own _type. Every matching master row adds its own entry, so overlapping exp
					// ranges give several entries for one record.
					if(_act_log_base_data_list[j]._type == a_type)
					{
						// Activity entries are matched on facility type, action-staff id and the
						// level row whose exp range holds the exp the record gained.
						if(_act_log_base_data_list[j]._man_id == tmp_log_base_list[i]._act_man_id
						&& _act_log_base_data_list[j]._min_exp <= tmp_log_base_list[i]._get_exp && tmp_log_base_list[i]._get_exp <= _act_log_base_data_list[j]._max_exp)
						{
							// Example: a record with act_man_id 2 and get_exp 15 matches a type-1
							// master row with man_id 2 and range 10 to 20. The entry gets the name
							// followed by "が", that row's action text, and "exp +15".
							CharaMasterData tmp_chara_master = GameMgr.GetInstance().GetCharaMasterData( tmp_log_base_list[ i ]._chara_id );
							DateTime tmp_time = TimeManager.String2DateTime(tmp_log_base_list[ i ]._create_time);
							// The first entry built always gets the day flag, since create_day
							// starts empty.
							if(create_day != tmp_time.ToString( "MM月dd日" ))
							{
								set_day_view_flg = true;
							}
							create_day = tmp_time.ToString( "MM月dd日" );
							create_time = tmp_time.ToString( "HH時mm分" );
							chara_name_index = tmp_chara_master._name + "が";
							act_index = _act_log_base_data_list[j]._chara_action;
							exp_index = "exp +" + tmp_log_base_list[i]._get_exp;

							ManageCharaActLogData m_list_index = new ManageCharaActLogData();
							

							m_list_index._type = a_type;
							m_list_index._man_id = tmp_log_base_list[ i ]._act_man_id;
							m_list_index._chara_id = tmp_log_base_list[ i ]._chara_id;
							m_list_index._act_type = (int)LOG_ACT_TYPE.LOG_ACT_TYPE_FIXED;
							m_list_index._act_day = create_day  + "―――――――――――――――";
							m_list_index._act_time = create_time;
							m_list_index._act_message_01 = chara_name_index;
							m_list_index._act_message_02 = act_index;
							m_list_index._act_message_03 = exp_index;
							m_list_index._act_day_view_flg = set_day_view_flg;

							list_index.Add(m_list_index);

						}			
					}

				}

				//スタッフの配置・解除ログ.
				if(tmp_log_base_list[i]._type == a_type)
				{
					// A negative staff id makes a placement log entry. MANAGE_LOG_REMOVE_ID (-10)
					// gives the removal message, any other negative value gives the placement
					// message, and the exp message is left empty.
					if(tmp_log_base_list[i]._act_man_id < 0)
					{
						CharaMasterData tmp_chara_master = GameMgr.GetInstance().GetCharaMasterData( tmp_log_base_list[ i ]._chara_id );
						DateTime tmp_time = TimeManager.String2DateTime(tmp_log_base_list[ i ]._create_time);
						if(create_day != tmp_time.ToString( "MM月dd日" ))
						{
							set_day_view_flg = true;
						}
						create_day = tmp_time.ToString( "MM月dd日" );
						create_time = tmp_time.ToString( "HH時mm分" );
						chara_name_index = tmp_chara_master._name + "が";
						act_index = "配置されました。";
						exp_index = string.Empty;

						if(tmp_log_base_list[i]._act_man_id == MANAGE_LOG_REMOVE_ID)
						{
							act_index = "はずされました。";
						}

						ManageCharaActLogData m_list_index = new ManageCharaActLogData();

						m_list_index._type = a_type;
						m_list_index._man_id = tmp_log_base_list[ i ]._act_man_id;
						m_list_index._chara_id = tmp_log_base_list[ i ]._chara_id;
						m_list_index._act_type = (int)LOG_ACT_TYPE.LOG_ACT_TYPE_FIXED;
						m_list_index._act_day = create_day  + "―――――――――――――――";
						m_list_index._act_time = create_time;
						m_list_index._act_message_01 = chara_name_index;
						m_list_index._act_message_02 = act_index;
						m_list_index._act_message_03 = exp_index;
						m_list_index._act_day_view_flg = set_day_view_flg;

						list_index.Add(m_list_index);
					}						
				}
				
			}

			// The built list replaces the stored one for a_type; for an unknown type it is
			// discarded.
			switch(a_type)
			{
				case (int)CHARA_LOG_LIST_TYPE.CHARA_LOG_LIST_COMPANY:
					_staff_chara_com_act_log_list = list_index;
					break;
				case (int)CHARA_LOG_LIST_TYPE.CHARA_LOG_LIST_STADIUM:
					_staff_chara_sta_act_log_list = list_index;
					break;
				case (int)CHARA_LOG_LIST_TYPE.CHARA_LOG_LIST_CLUBHOUSE:
					_staff_chara_club_act_log_list = list_index;
					break;
				default:
					break;
			}

		}

	
	}

	//ログリストを生成して返却.
	public static List<ManageCharaActLogData> getCharaActLogDataList(int a_type)
	{
		// Regenerates the facility's log list on every call before returning it, so the result
		// reflects the current raw records. The returned list is the stored field itself; an
		// unknown type gives a new empty list.
		List<ManageCharaActLogData> m_return_data_list = new List<ManageCharaActLogData>();
		
		fncCharaActLogDataCreate(true , a_type);

		switch(a_type)
		{
			case (int)CHARA_LOG_LIST_TYPE.CHARA_LOG_LIST_COMPANY:
				m_return_data_list = _staff_chara_com_act_log_list;
				break;
			case (int)CHARA_LOG_LIST_TYPE.CHARA_LOG_LIST_STADIUM:
				m_return_data_list = _staff_chara_sta_act_log_list;
				break;
			case (int)CHARA_LOG_LIST_TYPE.CHARA_LOG_LIST_CLUBHOUSE:
				m_return_data_list = _staff_chara_club_act_log_list;
				break;
			default:
				break;
		}

		return m_return_data_list;
	}

	//staffのソートステータスとデータを保存する
	public static void setManageStaffSortData(StdChara.SORT a_sort,List<ManageDeckCharaData> a_list_data)
	{
		_manage_staff_sort = a_sort;
		_sort_save_user_chara_list = a_list_data;
		Debug.Log("_user_chara_listにソートデータ移行");
	}

	public static List<ManageDeckCharaData> getManageStaffSortCharaDatalist()
	{
		return _sort_save_user_chara_list;
	}
	
	public static void SetManageStaffSortCharaType(StdChara.SORT a_sort_type)
	{
		_manage_staff_sort = a_sort_type;
	}

	public static StdChara.SORT getManageStaffSortCharaType()
	{
		Debug.Log("chk staff_sort type:" + _manage_staff_sort.ToString());
		return _manage_staff_sort;
	}

	//初期化.
	private static ManageDeckCharaData fncResetCharaData(ManageDeckCharaData a_chara_data)
	{
		// Builds the placeholder used for empty slots and failed lookups: ids and equip type set
		// to STAFF_TYPE.NONE, no exp, and visible. The character is whatever GameMgr returns for
		// id -1, stored as that character's _man_id, or -1 if it is null.
		a_chara_data._man_id = (int)STAFF_TYPE.NONE;
		a_chara_data._chara_data = GameMgr.GetInstance().GetCharaData( -1 );
		a_chara_data._next_exp = 0;
		a_chara_data._equip_deck_type = (int)STAFF_TYPE.NONE;
		a_chara_data._view_list_flg = (int)STAFF_LIST_FLG.VIEW_ENABLE;

		return a_chara_data;
	}


	/// <summary>
	/// All three objects are hidden first, so exactly one is shown for a known type and none for
	/// any other value.
	/// </summary>
	public static void ViewBuildType( int a_type, int a_lv, GameObject a_company_obj, GameObject a_stadium_obj, GameObject a_clubhouse_obj) 
	{
		a_company_obj.SetActive (false);
		a_stadium_obj.SetActive (false);
		a_clubhouse_obj.SetActive (false);

		switch (a_type) 
		{
			case (int)Type.COMPANY:
				a_company_obj.SetActive (true);
				// The ManageSymbolControl on the shown object gets the level and SPRITE mode; if
				// the object has no such component, a NullReferenceException is thrown.
				ManageSymbolControl tmp_manage_symbol_company = a_company_obj.gameObject.GetComponent<ManageSymbolControl> ();
				tmp_manage_symbol_company.setSymbolLv ( a_lv );
				tmp_manage_symbol_company.setSymbolData ((int)SymbolType.SPRITE);
				break;
			case (int)Type.STADIUM:
				a_stadium_obj.SetActive (true);
				ManageSymbolControl tmp_manage_symbol_stadium = a_stadium_obj.gameObject.GetComponent<ManageSymbolControl> ();
				tmp_manage_symbol_stadium.setSymbolLv ( a_lv );
				tmp_manage_symbol_stadium.setSymbolData ((int)SymbolType.SPRITE);
				break;
			case (int)Type.CLUBHOUSE:
				a_clubhouse_obj.SetActive (true);
				ManageSymbolControl tmp_manage_symbol_clubhouse = a_clubhouse_obj.gameObject.GetComponent<ManageSymbolControl> ();
				tmp_manage_symbol_clubhouse.setSymbolLv ( a_lv );
				tmp_manage_symbol_clubhouse.setSymbolData ((int)SymbolType.SPRITE);
				break;
		}
	}

	/// <summary>
	/// 管理者用DBが保持してるデータIdinfoをアップデートするかどうかを判定
	/// </summary>
	/// @param a_manage_data DBから取得してきた管理者のデータ
	/// @return 更新するかどうか.
	public static bool IsUpdateManageData(List<ManageBuildUserData> a_manage_data){

		return true;

	}

	/// <summary>
	/// Copies the level, start time and rest time (as text) into the UserInfo singleton fields for
	/// the row's type and ignores other types. Each loader calls this for every facility row, so
	/// UserInfo follows the most recent load.
	/// </summary>
	public static void setUserInfoData(ManageBuildUserData tmp_m_user_data){

		UserInfo tmp_infoseed = Singleton<UserInfo>.GetInstance();
		switch (tmp_m_user_data._type) {
		case (int)Type.COMPANY:
			tmp_infoseed.ManageCompanyLv = tmp_m_user_data._lv;
			tmp_infoseed.ManageCompanyStartTime = tmp_m_user_data._build_start_time;
			tmp_infoseed.ManageCompanyRestTime = tmp_m_user_data._rest_time.ToString ();
			break;
		case (int)Type.STADIUM:
			tmp_infoseed.ManageStadiumLv = tmp_m_user_data._lv;
			tmp_infoseed.ManageStadiumStartTime = tmp_m_user_data._build_start_time;
			tmp_infoseed.ManageStadiumRestTime = tmp_m_user_data._rest_time.ToString ();
			break;
		case (int)Type.CLUBHOUSE:
			tmp_infoseed.ManageClubhouseLv = tmp_m_user_data._lv;
			tmp_infoseed.ManageClubhouseStartTime = tmp_m_user_data._build_start_time;
			tmp_infoseed.ManageClubhouseRestTime = tmp_m_user_data._rest_time.ToString ();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Searches the slots of every facility type; passing -1 returns true whenever any slot is
	/// empty.
	/// </summary>
	public static bool IsInManage(int man_id){
		for (int i = 0; i < _manage_build_user_deck_list.Count; i++) {
			if (_manage_build_user_deck_list [i]._chara_id == man_id) {
				return true;
			}
		}
		return false;
	}
}
}
