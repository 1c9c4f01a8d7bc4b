using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// The game clock: the server time set at the last sync, advanced by the real time since then,
/// plus the server's debug offset. Also the conversions between time strings, DateTime and unix
/// time that the game's data use ("yyyy-MM-dd HH:mm:ss" and "yyyyMMddHHmmss").
/// </summary>
public static class TimeManager
{
	public const string FORMAT_DEFAULT = "yyyy-MM-dd HH:mm:ss";
	public const string FORMAT_NUMBER = "yyyyMMddHHmmss";

	/// 時間帯.
	public enum TIME_ZONE
	{
		MORNING = 1,	// 5:00～10:59
		NOON,			// 11:00～16:59
		EVENING,		// 17:00～19:59
		NIGHT,			// 20:00～4:59
	}

	/// 季節.
	public enum SEASON
	{
		SPRING = 1,		// 3～5月
		SUMMER,			// 6～8月
		AUTUMN,			// 9～11月
		WINTER,			// 12～2月
	}

	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// サーバー時間(同期した時点)と、その時の経過時間.
	private static bool _is_set_base = false;
	private static DateTime _base_time;
	private static float _base_realtime;

	// デバッグ用の時間オフセット.
	private static float _time_offs = 0.0f;
	private static int _time_base = 0;
	private static float _time_scale = 1.0f;

	/// サーバー時間で同期.
	public static void SetBaseTime(DateTime a_time)
	{
		_base_time = a_time;
		_base_realtime = Time.realtimeSinceStartup;
		_is_set_base = true;
	}

	/// 基準時間をずらす(秒).
	public static void AddBaseTime(float a_sec)
	{
		if( !_is_set_base ) {
			SetBaseTime(DateTime.Now);
		}
		_base_time = _base_time.AddSeconds(a_sec);
	}

	/// <summary>
	/// Debug clock from the server: from a_base (unix time) on, time runs a_scale times as fast,
	/// and a_offs seconds are added.
	/// </summary>
	public static void SetTimeOffset(float a_offs, int a_base, float a_scale)
	{
		_time_offs = a_offs;
		_time_base = a_base;
		_time_scale = a_scale;
	}

	/// 同期したサーバー時間(デバッグオフセットなし).
	public static DateTime GetNowDateTimeNoTimeOffs()
	{
		if( !_is_set_base ) {
			return DateTime.Now;
		}
		return _base_time.AddSeconds(Time.realtimeSinceStartup - _base_realtime);
	}

	/// <summary>
	/// The game's now. a_is_update is kept for the callers' form; every call reads the clock.
	/// </summary>
	public static DateTime GetNowDateTime(bool a_is_update = true)
	{
		DateTime now = GetNowDateTimeNoTimeOffs();
		if( _time_base != 0 ) {
			DateTime base_time = convUnixTimeToDateTime(_time_base);
			now = base_time.AddSeconds((now - base_time).TotalSeconds * _time_scale);
		}
		return now.AddSeconds(_time_offs);
	}

	public static string GetNowTime(string a_format)
	{
		return DateTime2String(GetNowDateTime(), a_format);
	}

	/// 次の秒までの時間.
	public static float GetNextSec()
	{
		return 1.0f - GetNowDateTime().Millisecond / 1000.0f;
	}

	/// 今から a_sec 秒後 ("yyyy-MM-dd HH:mm:ss").
	public static string AddTimeSec(int a_sec, string a_format = null)
	{
		return DateTime2String(GetNowDateTime().AddSeconds(a_sec), a_format ?? FORMAT_DEFAULT);
	}

	//==============================================================
	// 変換.
	//==============================================================
	public static string DateTime2String(DateTime a_time, string a_format)
	{
		return a_time.ToString(a_format, CultureInfo.InvariantCulture);
	}

	/// "yyyy-MM-dd HH:mm:ss" (日付の区切りは/も可).
	public static DateTime String2DateTime(string a_str)
	{
		return DateTime.Parse(a_str, CultureInfo.InvariantCulture);
	}

	/// "yyyyMMddHHmmss".
	public static DateTime String2DateTime2(string a_str)
	{
		return DateTime.ParseExact(a_str, FORMAT_NUMBER, CultureInfo.InvariantCulture);
	}

	public static bool IsFormat_yyyyMMddHHmmss(string a_str)
	{
		DateTime tmp;
		return DateTime.TryParseExact(a_str, FORMAT_NUMBER, CultureInfo.InvariantCulture, DateTimeStyles.None, out tmp);
	}

	/// 時間文字列を別の書式にする.
	public static string StringFormat(string a_str, string a_format)
	{
		DateTime time = IsFormat_yyyyMMddHHmmss(a_str) ? String2DateTime2(a_str) : String2DateTime(a_str);
		return DateTime2String(time, a_format);
	}

	/// "yyyy-MM-dd HH:mm:ss" を数値 yyyyMMddHHmmss にする("0"は0).
	public static long String2Long(string a_str)
	{
		if( a_str == "0" ) {
			return 0;
		}
		return long.Parse(DateTime2String(String2DateTime(a_str), FORMAT_NUMBER));
	}

	/// "yyyyMMddHHmmss" を "yyyy-MM-dd HH:mm:ss" にする.
	public static string Long2String(string a_str)
	{
		return DateTime2String(String2DateTime2(a_str), FORMAT_DEFAULT);
	}

	public static long convDateTimeToUnixTime(DateTime a_time)
	{
		return (long)(a_time.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
	}

	public static DateTime convUnixTimeToDateTime(long a_unix_time)
	{
		return UNIX_EPOCH.AddSeconds(a_unix_time).ToLocalTime();
	}

	/// サーバーの時間(unix秒)を DateTime にする.
	public static DateTime ConvToDatetimeFromEvelenSec(int a_sec)
	{
		return convUnixTimeToDateTime(a_sec);
	}

	/// unix秒を "yyyy-MM-dd HH:mm:ss" にする. 0(期限なし)は空文字.
	public static string convUnixTimeToDateString2(int a_unix_time)
	{
		if( a_unix_time == 0 ) {
			return string.Empty;
		}
		return DateTime2String(convUnixTimeToDateTime(a_unix_time), FORMAT_DEFAULT);
	}

	//==============================================================
	// 比較.
	//==============================================================

	/// a_to - a_from.
	public static TimeSpan DiffTime(DateTime a_from, DateTime a_to)
	{
		return a_to - a_from;
	}

	public static TimeSpan DiffTime(string a_from, string a_to)
	{
		return DiffTime(String2DateTime(a_from), String2DateTime(a_to));
	}

	/// 今から a_to まで.
	public static TimeSpan DiffTime(DateTime a_to)
	{
		return DiffTime(GetNowDateTime(), a_to);
	}

	public static TimeSpan DiffTime(string a_to)
	{
		return DiffTime(String2DateTime(a_to));
	}

	/// 今が a_start 以上 a_end 未満か.
	public static bool IsPeriod(DateTime a_start, DateTime a_end)
	{
		DateTime now = GetNowDateTime();
		return a_start <= now && now < a_end;
	}

	public static bool IsPeriod(string a_start, string a_end)
	{
		return IsPeriod(String2DateTime(a_start), String2DateTime(a_end));
	}

	public static TIME_ZONE GetTimeZone(string a_time)
	{
		int hour = String2DateTime(a_time).Hour;
		if( hour >= 5 && hour < 11 ) {
			return TIME_ZONE.MORNING;
		}
		if( hour >= 11 && hour < 17 ) {
			return TIME_ZONE.NOON;
		}
		if( hour >= 17 && hour < 20 ) {
			return TIME_ZONE.EVENING;
		}
		return TIME_ZONE.NIGHT;
	}

	public static SEASON GetSeason(string a_time)
	{
		int month = String2DateTime(a_time).Month;
		if( month >= 3 && month <= 5 ) {
			return SEASON.SPRING;
		}
		if( month >= 6 && month <= 8 ) {
			return SEASON.SUMMER;
		}
		if( month >= 9 && month <= 11 ) {
			return SEASON.AUTUMN;
		}
		return SEASON.WINTER;
	}
}
