/*
 * Fixed integer codes for parameter kinds, with two lookup tables between lower-case names and the
 * nine codes 0 to 8. The event codes (100, 101) and gain codes (200 to 202) have no table entries.
 */
using UnityEngine;
using System.Collections.Generic;


public static class Param
{
	public const int SHOOT     = 0;	// 射撃
	public const int DRIBBLE   = 1;	// ドリブル
	public const int PASS      = 2;	// パス
	public const int TECHNIC   = 3;	// テクニック
	public const int STAMINA   = 4;	// スタミナ
	public const int RECOVERY  = 5;	// 走力
	public const int COMPANY   = 6;	// 協調性
	public const int STADIUM   = 7;	// スタジアム
	public const int CLUBHOUSE = 8;	// クラブハウス

	public const int EVENT_ID	 = 100;	// イベントID
	public const int EVENT_PARAM = 101;	// イベントパラメータ

	public const int GET_EXP	 = 200;	// 獲得経験値
	public const int GET_GP 	 = 201;	// 獲得MH
	public const int GET_FAN	 = 202;	// 獲得応援

	/// <summary>
	/// Indexing either table with a name or code that is not listed throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<string, int> STR_INT = new Dictionary<string, int>(){
		{"shoot"	 , SHOOT	 },
		{"dribble"	 , DRIBBLE	 },
		{"pass"		 , PASS		 },
		{"technic"	 , TECHNIC	 },
		{"stamina"	 , STAMINA	 },
		{"recovery"	 , RECOVERY	 },
		{"company"	 , COMPANY	 },
		{"stadium"   , STADIUM	 },
		{"clubhouse" , CLUBHOUSE }
	};

	/// <summary>
	/// This table must stay the exact inverse of STR_INT, so a new code has to be added to both.
	/// </summary>
	public static Dictionary<int, string> INT_STR = new Dictionary<int, string>(){
		{SHOOT	 , "shoot"	   },
		{DRIBBLE , "dribble"   },
		{PASS	 , "pass"	   },
		{TECHNIC , "technic"   },
		{STAMINA , "stamina"   },
		{RECOVERY, "recovery"  },
		{COMPANY , "company"   },
		{STADIUM , "stadium"   },
		{CLUBHOUSE, "clubhouse"   }
	};
}
