/*
 * Keeps the player's data in one static dictionary that is loaded from the encrypted local file
 * and then merged with the server's user data key by key. Typed getters read any stored value
 * through its string form and fall back to a default. Most setters write the whole dictionary back
 * to the file at once, but the minigame and tips setters change only memory until the next save.
 * Login bonus and league settings live in separate fields that are never saved. Motivation
 * recovery is worked out when it is read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's account and local flags. The server's user data (a JSON string in the replies'
/// "user_data" / "user_data2") is merged in, and everything is kept in the local user DB, an
/// encrypted JSON file beside user_data.dat. GetUserId is -1 until an account exists.
/// </summary>
public static class UserData
{
	/// <summary>
	/// Resolved to a full path by GetFilePath through Common.GetLocalFilePath.
	/// </summary>
	public const string USER_DB_FILE = "user_db.dat";
	private const string USER_DB_KEY = "YOUR_CRYPTO_KEY";

	// サーバーのユーザーデータのキー.
	public const string KEY_USER_ID = "user_id";
	public const string KEY_UUID = "uuid";
	public const string KEY_SV = "sv";
	public const string KEY_IV = "iv";
	public const string KEY_TAKE_OVER_KEY = "take_over_key";
	public const string KEY_OWNER_NAME = "owner_name";
	public const string KEY_TEAM_NAME = "team_name";
	public const string KEY_OWNER_LV = "owner_lv";
	public const string KEY_EXP = "exp";
	public const string KEY_GOLD = "gold";
	public const string KEY_MOTIVATION = "motivation";
	public const string KEY_MOTIVATION_MAX = "motivation_max";
	public const string KEY_MOTIVATION_TIME = "motivation_time";
	public const string KEY_FAN_POINT = "fan_point";
	public const string KEY_VVV_PT = "vvv_pt";
	public const string KEY_OPENING_STEP = "opening_step";

	// 端末だけのフラグのキー.
	private const string KEY_READ_CONSTITUTION = "read_constitution";
	private const string KEY_NOTIFICATION = "notification";
	private const string KEY_TIPS_LIST = "tips_list";
	private const string KEY_VIEW_INFO_DATETIME = "view_info_datetime";
	private const string KEY_BOOT_TIME = "boot_time";
	private const string KEY_MINIGAME_VHEART = "minigame_vheart";
	private const string KEY_MINIGAME_SCORE = "minigame_score";
	private const string KEY_MINIGAME_REWARD = "minigame_reward";
	private const string KEY_ASSINGED_ID = "assinged_id";

	/// <summary>
	/// Server keys and device-only keys share this one dictionary. Values can be ints, longs,
	/// strings or nested dictionaries, depending on whether they came from JSON or from a setter.
	/// </summary>
	private static Dictionary<string, object> _data = new Dictionary<string, object>();

	// 起動毎の値(保存しない).
	private static bool _login_bonus_flg = false;
	private static DateTime _next_login_bonus_date = DateTime.MinValue;
	private static LeagueUserSettingDataI _league_user_setting_data_i = new LeagueUserSettingDataI();

	/// 起動ステップをサーバーへ送るか.
	public static bool IsOpeningStepUpdate = false;

	//==============================================================
	// ローカルDB.
	//==============================================================
	private static string GetFilePath()
	{
		return Common.GetLocalFilePath(USER_DB_FILE);
	}

	/// <summary>
	/// Loads the local user DB. With no file or a file that does not decrypt, nothing is set, so
	/// GetUserId stays -1.
	/// </summary>
	public static bool LoadUserData_fromLoacalDB()
	{
		// Reset before any check, so a missing or unreadable file also drops whatever was held
		// before, and every getter returns its default.
		_data = new Dictionary<string, object>();
		string path = GetFilePath();
		if( !File.Exists(path) ) {
			return false;
		}
		int errcode;
		string json = TextUtil.LoadTextFile_Cryptography(path, USER_DB_KEY, out errcode);
		// Any nonzero error code counts as a failed read; the file is left as it is.
		if( errcode != 0 ) {
			return false;
		}
		_data = Common.JsonData2DictionaryEx(LitJson.JsonMapper.ToObject(json));
		return true;
	}

	/// ローカルDBに保存.
	public static void UpdateUserData()
	{
		// The whole dictionary is rewritten each time, so values set without saving, such as the
		// minigame and tips values, reach the file with the next save of any key.
		TextUtil.SaveTextFile_Cryptography(GetFilePath(), Common.ConvertObjectToJsonStr(_data), USER_DB_KEY);
	}

	/// ローカルDBを消す(アカウントなしに戻る).
	public static void DeleteUserData()
	{
		// Memory is cleared as well as the file, so getters return their defaults at once.
		_data = new Dictionary<string, object>();
		if( File.Exists(GetFilePath()) ) {
			File.Delete(GetFilePath());
		}
	}

	//==============================================================
	// サーバーからの更新.
	//==============================================================

	/// サーバーのユーザーデータ(JSON文字列)で更新して保存.
	public static void SetUserData_fromResponseStr(string a_str)
	{
		UpdSetUserData(Common.JsonData2DictionaryEx(LitJson.JsonMapper.ToObject(a_str)));
	}

	/// ユーザーデータ(JSON文字列か辞書)で更新して保存.
	public static void SetUserData_fromMetaData(object a_meta)
	{
		// A string is parsed as JSON. Any other value is cast to IDictionary, so a type that is
		// not a dictionary throws, and a null value throws in the loop below.
		if( a_meta is string ) {
			SetUserData_fromResponseStr((string)a_meta);
			return;
		}
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// Keys are turned into strings so they match the string keys this class looks up.
		foreach( DictionaryEntry entry in (IDictionary)a_meta ) {
			dict[entry.Key.ToString()] = entry.Value;
		}
		UpdSetUserData(dict);
	}

	/// 差分(user_data2)で更新して保存.
	public static void UpdateUserDataFromServerRes(string a_str)
	{
		// Goes through the same merge as the full data, so a diff that holds only the changed keys
		// leaves every other key as it was.
		SetUserData_fromResponseStr(a_str);
	}

	/// 指定のキーだけ書き換えて保存.
	public static void UpdSetUserData(Dictionary<string, object> a_data)
	{
		foreach( KeyValuePair<string, object> pair in a_data ) {
			// Keys sent by the server overwrite local ones; a key sent as null is stored as null
			// and then reads back as its default.
			_data[pair.Key] = pair.Value;
		}
		UpdateUserData();
	}

	//==============================================================
	// 値の取得.
	//==============================================================
	private static string GetStr(string a_key, string a_default)
	{
		// A missing key and a key holding null both give the default.
		if( !_data.ContainsKey(a_key) || _data[a_key] == null ) {
			return a_default;
		}
		return _data[a_key].ToString();
	}

	private static long GetLong(string a_key, long a_default)
	{
		string str = GetStr(a_key, null);
		long val;
		// Values that don't parse as a number give the default: a stored "12" reads as 12, while
		// "abc" reads as a_default.
		if( str == null || !long.TryParse(str, out val) ) {
			return a_default;
		}
		return val;
	}

	private static int GetInt(string a_key, int a_default)
	{
		// Reads through the long parse, so a number stored as a string or as a long both work; the
		// result is then narrowed to int.
		return (int)GetLong(a_key, a_default);
	}

	private static bool GetBool(string a_key)
	{
		// Any nonzero number is true; a missing key is false.
		return GetInt(a_key, 0) != 0;
	}

	private static void SetVal(string a_key, object a_val)
	{
		_data[a_key] = a_val;
	}

	/// ユーザーID(アカウントが無ければ-1).
	public static int GetUserId()
	{
		// -1 means no account has been made yet.
		return GetInt(KEY_USER_ID, -1);
	}

	public static string GetUUId()
	{
		return GetStr(KEY_UUID, string.Empty);
	}

	public static string GetSv()
	{
		return GetStr(KEY_SV, string.Empty);
	}

	public static string GetIv()
	{
		return GetStr(KEY_IV, string.Empty);
	}

	public static string GetTakeOverKey()
	{
		return GetStr(KEY_TAKE_OVER_KEY, string.Empty);
	}

	public static string GetOwnerName()
	{
		return GetStr(KEY_OWNER_NAME, string.Empty);
	}

	public static void SetOwnerName(string a_name)
	{
		SetVal(KEY_OWNER_NAME, a_name);
		UpdateUserData();
	}

	public static string GetTeamName()
	{
		return GetStr(KEY_TEAM_NAME, string.Empty);
	}

	public static void SetTeamName(string a_name)
	{
		SetVal(KEY_TEAM_NAME, a_name);
		UpdateUserData();
	}

	public static int GetOwnerLv()
	{
		// The level defaults to 1, while the other counters default to 0.
		return GetInt(KEY_OWNER_LV, 1);
	}

	public static int GetUserExp()
	{
		return GetInt(KEY_EXP, 0);
	}

	/// a_is_update is kept for the callers' form; gold does not recover.
	public static long GetGold(bool a_is_update = true)
	{
		return GetLong(KEY_GOLD, 0);
	}

	public static string GetFanPointStr()
	{
		// Kept as a string, with "0" when it is unset.
		return GetStr(KEY_FAN_POINT, "0");
	}

	public static int GetVvvPt()
	{
		return GetInt(KEY_VVV_PT, 0);
	}

	//==============================================================
	// 行動力.
	//==============================================================

	/// <summary>
	/// Motivation recovers one point every REC_ACT_TIME_INTERVAL seconds from motivation_time (the
	/// next point's time) up to the max. a_is_save: keep the result in the local DB.
	/// </summary>
	public static void UpdateMotivation(bool a_is_save = true)
	{
		int now = GetInt(KEY_MOTIVATION, 0);
		int max = GetInt(KEY_MOTIVATION_MAX, 0);
		string time = GetStr(KEY_MOTIVATION_TIME, null);
		// The interval comes from the game's constant data and must parse as an int, or this call
		// throws.
		int interval = int.Parse(GameLib.Def.GetConstData(GameLib.Def.REC_ACT_TIME_INTERVAL));
		// Common.updateCure may raise now and move time forward by whole intervals. Only when it
		// reports a change are the values written back.
		if( Common.updateCure(ref now, max, ref time, interval) ) {
			SetVal(KEY_MOTIVATION, now);
			// At or above the max no next-point time is kept, which is why GetMotivationTime
			// returns null when motivation is full.
			SetVal(KEY_MOTIVATION_TIME, now >= max ? null : time);
			if( a_is_save ) {
				UpdateUserData();
			}
		}
	}

	public static int GetMotivationNow(bool a_is_update = true)
	{
		// With the default argument, each read can also save to the file when a point has
		// recovered.
		if( a_is_update ) {
			UpdateMotivation();
		}
		return GetInt(KEY_MOTIVATION, 0);
	}

	public static int GetMotivationMax(bool a_is_update = true)
	{
		// Unlike the current value, the max never recovers, so the flag is not used.
		return GetInt(KEY_MOTIVATION_MAX, 0);
	}

	/// 次の1回復の時間(満タンならnull).
	public static string GetMotivationTime(bool a_is_update = true)
	{
		if( a_is_update ) {
			UpdateMotivation();
		}
		return GetStr(KEY_MOTIVATION_TIME, null);
	}

	//==============================================================
	// 起動ステップ.
	//==============================================================
	public static int GetOpeningStep()
	{
		return GetInt(KEY_OPENING_STEP, 0);
	}

	/// 次の通信でサーバーへ送る.
	public static void SetOpeningStep(int a_step)
	{
		SetVal(KEY_OPENING_STEP, a_step);
		// The flag is a plain static field outside _data, so it is not saved and starts false on
		// each launch.
		IsOpeningStepUpdate = true;
		UpdateUserData();
	}

	//==============================================================
	// 端末のフラグ.
	//==============================================================

	/// 利用規約を読んだか.
	public static bool GetReadConstitutionFlag()
	{
		return GetBool(KEY_READ_CONSTITUTION);
	}

	public static void SetReadConstitutionFlag(bool a_flg)
	{
		// Stored as 1 or 0 so that GetBool's numeric parse reads it back.
		SetVal(KEY_READ_CONSTITUTION, a_flg ? 1 : 0);
		UpdateUserData();
	}

	public static bool GetNotificationSetting()
	{
		// Notifications count as on until the player turns them off.
		return GetInt(KEY_NOTIFICATION, 1) != 0;
	}

	public static void SetNotificationSetting(bool a_flg)
	{
		SetVal(KEY_NOTIFICATION, a_flg ? 1 : 0);
		UpdateUserData();
	}

	public static bool GetLoginBonusFlag()
	{
		// This and the next three values are per-launch fields outside _data and are never written
		// to the file.
		return _login_bonus_flg;
	}

	public static void SetLoginBonusFlag(bool a_flg)
	{
		_login_bonus_flg = a_flg;
	}

	public static DateTime GetNextLoginBonusDate()
	{
		return _next_login_bonus_date;
	}

	public static void SetNextLoginBonusDate(DateTime a_date)
	{
		_next_login_bonus_date = a_date;
	}

	public static LeagueUserSettingDataI GetLeagueUserSettingDataI()
	{
		return _league_user_setting_data_i;
	}

	public static void SetLeagueUserSettingDataI(LeagueUserSettingDataI a_data)
	{
		_league_user_setting_data_i = a_data;
	}

	public static UNIFORM_COLOR_TYPE GetLeagueSelectUnifromColorType()
	{
		return _league_user_setting_data_i.GetSelectUniformColorType();
	}

	/// お知らせを最後に見た時間.
	public static DateTime getViewInfoDatetime()
	{
		string str = GetStr(KEY_VIEW_INFO_DATETIME, null);
		if( str == null ) {
			// With no stored time, MinValue makes every notice count as newer than the last
			// viewing.
			return DateTime.MinValue;
		}
		// Uses an exact parse in yyyyMMddHHmmss, the same form setViewInfoDatetime writes, so a
		// value in any other form throws.
		return TimeManager.String2DateTime2(str);
	}

	public static void setViewInfoDatetime(DateTime a_time)
	{
		SetVal(KEY_VIEW_INFO_DATETIME, TimeManager.DateTime2String(a_time, TimeManager.FORMAT_NUMBER));
		UpdateUserData();
	}

	/// 最後に起動した日("yyyyMMdd").
	public static string getBootTime()
	{
		return GetStr(KEY_BOOT_TIME, string.Empty);
	}

	public static void setBootTime(string a_date)
	{
		SetVal(KEY_BOOT_TIME, a_date);
		UpdateUserData();
	}

	//==============================================================
	// ダウンロード中のミニゲーム.
	//==============================================================
	public static int getMinigameVHeart()
	{
		return GetInt(KEY_MINIGAME_VHEART, 0);
	}

	public static void setMinigameVHeart(int a_num)
	{
		// Memory only; it reaches the file with the next UpdateUserData call.
		SetVal(KEY_MINIGAME_VHEART, a_num);
	}

	public static void setMinigameScore(int a_score)
	{
		// Memory only, like the heart count.
		SetVal(KEY_MINIGAME_SCORE, a_score);
	}

	/// ミニゲームの報酬を得たか.
	public static bool GetMinigameFlag()
	{
		return GetBool(KEY_MINIGAME_REWARD);
	}

	public static void SetGetMinigameRewardFlag(bool a_flg)
	{
		SetVal(KEY_MINIGAME_REWARD, a_flg ? 1 : 0);
	}

	//==============================================================
	// TIPS(id -> 文字).
	//==============================================================
	public static Dictionary<string, object> getTipsList()
	{
		// A missing entry, or one that is not a string-keyed dictionary, is replaced by an empty
		// dictionary, so any value stored there before is dropped.
		if( !_data.ContainsKey(KEY_TIPS_LIST) || !(_data[KEY_TIPS_LIST] is Dictionary<string, object>) ) {
			_data[KEY_TIPS_LIST] = new Dictionary<string, object>();
		}
		return (Dictionary<string, object>)_data[KEY_TIPS_LIST];
	}

	public static void initTipsList()
	{
		// Replaces the list in memory only; the file changes at the next save.
		_data[KEY_TIPS_LIST] = new Dictionary<string, object>();
	}

	public static void setTipsList(int a_id, string a_text)
	{
		// Keys are ids written as strings, so id 3 is stored under "3"; this is not saved here.
		getTipsList()[a_id.ToString()] = a_text;
	}

	//==============================================================
	// デバッグ.
	//==============================================================

	/// デバッグで割り当てたユーザーID(無ければnull).
	public static string DebugGetAssingedId()
	{
		// Null when no id has been assigned.
		return GetStr(KEY_ASSINGED_ID, null);
	}
}
