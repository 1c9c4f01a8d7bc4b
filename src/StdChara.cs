/*
 * Holds the character-list state shared between screens in static fields, and the helpers that
 * turn server and master data into character objects, ids and lists. CharaDataEx parses a
 * character from one of two inputs: a compressed comma-separated record under "_", or keyed
 * values. It then fills in the type, appearance, affiliation, aptitude and skill data that the
 * other members read. SortCharaData tests the bits that PrecomputeFilter sets on each character,
 * so that method must run first for position, rarity and TOKKOU filters to match anything; the
 * sort ends with the sort id as tie-break and returns man ids. The master-data overloads filter
 * and sort master records directly and return chara ids. Appearance keys are four-digit
 * pose/costume strings from CharaFormat, such as "0102", and ChangeAppearance rebuilds _param from
 * base, training, board, appearance and passive skill values.
 */
using Chara;
using GameLib;
using LeagueGame2;
using Def = GameLib.Def;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラ標準定義クラス.
/// </summary>
public class StdChara
{
	/// <summary>キャラ画面の初回シナリオID.</summary>
	private static readonly string SCENARIO_CHARA = "90010004";

	/// <summary>関連のプレイヤーキャラID(選手ブック(自分)).</summary>
	public static int _man_id = 1;

	/// <summary>現在選択されているリスト種別.</summary>
	public static Chara.CharaManager.TYPE _select_type = Chara.CharaManager.TYPE.DEFAULT;

	/// <summary>現在選択されているリスト種別.</summary>
	public static Chara.CharaMenu.MENU _select_menu = Chara.CharaMenu.MENU.STATUS;

	/// <summary>現在選択されている並び順.</summary>
	public static ItemManager.CATEGORY _present_category = ItemManager.CATEGORY.NONE;

	/// <summary>現在選択されている並び順.</summary>
	public static StdChara.SORT _list_sort = StdChara.SORT.AFFILIATION_DESC;

	/// <summary>現在選択されている種別フィルター.</summary>
	public static StdChara.FILTER _list_filter = StdChara.FILTER.ALL;

	/// <summary>フッター操作で戻ったかフラグ.</summary>
	public static bool _footer_return = false;

	/// <summary>選手ブック用：指定のキャラクターにフォーカスを合わせるために利用.</summary>
	public static int _playersbook_chara_id = -1;

	/// <summary>
	/// デッキ編成でセットされたキャラ取得用ダイアログを表示する際に指定のデッキにフォーカスを合わせるために利用.
	/// </summary>
	public static int _priority_deck_id = -1;

	/// <summary>レアリティ名.</summary>
	public static Dictionary<StdChara.RARITY, string> RARITY_NAME = new Dictionary<StdChara.RARITY, string>()
	{
		{ StdChara.RARITY.NONE				, string.Empty }
		,{ StdChara.RARITY.ARBEIT			, "アルバイト"					}
		,{ StdChara.RARITY.ROOKIE			, "ルーキー"					}
		,{ StdChara.RARITY.ELITE			, "エリート"					}
		,{ StdChara.RARITY.GENIUS			, "ジーニアス"					}
		,{ StdChara.RARITY.FANTASISTA		, "ファンタジスタ"				}
		,{ StdChara.RARITY.LEGEND			, "レジェンド"					}
		,{ StdChara.RARITY.VENUS			, "ビーナス"					}
		,{ StdChara.RARITY.VENUS_1			, "ビーナス+1"					}
		,{ StdChara.RARITY.VENUS_2			, "ビーナス+2"					}
		,{ StdChara.RARITY.VENUS_3			, "ビーナス+3"					}
		,{ StdChara.RARITY.VENUS_4			, "ビーナス+4"					}
		,{ StdChara.RARITY.VENUS_5			, "ビーナス+5"					}
		,{ StdChara.RARITY.VENUS_6			, "ビーナス+6"					}
		,{ StdChara.RARITY.S_VENUS			, "Sビーナス"					}
	};

	/// <summary>一覧ソート名.</summary>
	public static Dictionary<StdChara.SORT, string> SORT_NAME = new Dictionary<StdChara.SORT, string>()
	{
		{ StdChara.SORT.NONE				, "なし"						}
		,{ StdChara.SORT.GET_TIME_ASC		, "入手順[古い]"				}
		,{ StdChara.SORT.GET_TIME_DESC		, "入手順[新しい]"				}
		,{ StdChara.SORT.CHARA_ID_ASC		, "登録順[▲]"					}
		,{ StdChara.SORT.CHARA_ID_DESC		, "登録順[▼]"					}
		,{ StdChara.SORT.LV_ASC				, "レベル[▲]"					}
		,{ StdChara.SORT.LV_DESC			, "レベル[▼]"					}
		,{ StdChara.SORT.RARITY_ASC			, "レアリティ[▲]"				}
		,{ StdChara.SORT.RARITY_DESC		, "レアリティ[▼]"				}
		,{ StdChara.SORT.FAVOR_ASC			, "好感度[▲]"					}
		,{ StdChara.SORT.FAVOR_DESC			, "好感度[▼]"					}
		,{ StdChara.SORT.SHOOT_ASC			, "シュート[▲]"					}
		,{ StdChara.SORT.SHOOT_DESC			, "シュート[▼]"					}
		,{ StdChara.SORT.DRIBBLE_ASC		, "ドリブル[▲]"					}
		,{ StdChara.SORT.DRIBBLE_DESC		, "ドリブル[▼]"					}
		,{ StdChara.SORT.PASS_ASC			, "パス[▲]"						}
		,{ StdChara.SORT.PASS_DESC			, "パス[▼]"						}
		,{ StdChara.SORT.TECHNIC_ASC		, "ディフェンス[▲]"				}
		,{ StdChara.SORT.TECHNIC_DESC		, "ディフェンス[▼]"				}
		,{ StdChara.SORT.STAMINA_ASC		, "スタミナ[▲]"					}
		,{ StdChara.SORT.STAMINA_DESC		, "スタミナ[▼]"					}
		,{ StdChara.SORT.RECOVERY_ASC		, "リカバリー[▲]"				}
		,{ StdChara.SORT.RECOVERY_DESC		, "リカバリー[▼]"				}
		,{ StdChara.SORT.COMPANY_ASC		, "会社[▲]"						}
		,{ StdChara.SORT.COMPANY_DESC		, "会社[▼]"						}
		,{ StdChara.SORT.STADIUM_ASC		, "スタジアム[▲]"				}
		,{ StdChara.SORT.STADIUM_DESC		, "スタジアム[▼]"				}
		,{ StdChara.SORT.CLUBHOUSE_ASC		, "クラブハウス[▲]"				}
		,{ StdChara.SORT.CLUBHOUSE_DESC		, "クラブハウス[▼]"				}
		,{ StdChara.SORT.CONDITION_ASC		, "コンディション[▲]"			}
		,{ StdChara.SORT.CONDITION_DESC		, "コンディション[▼]"			}
		,{ StdChara.SORT.NAME_ASC			, "名前[昇順]"					}
		,{ StdChara.SORT.NAME_DESC			, "名前[降順]"					}
		,{ StdChara.SORT.FAVORITE_ASC		, "お気に入り[▲]"				}
		,{ StdChara.SORT.FAVORITE_DESC		, "お気に入り[▼]"				}
		,{ StdChara.SORT.AFFILIATION_ASC	, "所属[▲]"						}
		,{ StdChara.SORT.AFFILIATION_DESC	, "所属[▼]"						}
		,{ StdChara.SORT.COSTUME_ASC		, "衣装[▲]"						}
		,{ StdChara.SORT.COSTUME_DESC		, "衣装[▼]"						}
	};

	/// <summary>一覧フィルター名.</summary>
	public static Dictionary<StdChara.FILTER, string> FILTER_NAME = new Dictionary<StdChara.FILTER, string>()
	{
		{ StdChara.FILTER.NONE					, string.Empty }
		,{ StdChara.FILTER.ALL					, "ALL" }
		,{ StdChara.FILTER.FW					, "FW" }
		,{ StdChara.FILTER.MF					, "MF" }
		,{ StdChara.FILTER.DF					, "DF" }
		,{ StdChara.FILTER.GK					, "GK" }
		,{ StdChara.FILTER.RARITY_SV			, "Sビーナス" }
		,{ StdChara.FILTER.RARITY_V				, "ビーナス" }
		,{ StdChara.FILTER.RARITY_L				, "レジェンド" }
		,{ StdChara.FILTER.RARITY_F				, "ファンタジスタ" }
		,{ StdChara.FILTER.RARITY_G				, "ジーニアス" }
		,{ StdChara.FILTER.RARITY_E				, "エリート" }
		,{ StdChara.FILTER.RARITY_R				, "ルーキー" }
	};

	//////////////////////////////////////////////////////////////
	/// PK内でのみ利用する関数
	//////////////////////////////////////////////////////////////

	/// <summary>レアリティを int から変換する.</summary>
	/// <param name="a_rarity">指定値.</param>
	/// <returns>対応した enum.</returns>
	public static StdChara.RARITY ChangeRarityForInt(int a_rarity)
	{
		// Scans every declared RARITY value and returns the one whose number equals a_rarity. A
		// number with no matching member, such as 0 or 15, yields NONE.
		foreach (StdChara.RARITY rarity in Enum.GetValues(typeof(StdChara.RARITY)))
		{
			if ((int)rarity == a_rarity)
			{
				return rarity;
			}
		}

		return StdChara.RARITY.NONE;
	}

	/// <summary>ポジションを int から変換する.</summary>
	/// <param name="a_position">指定値.</param>
	/// <returns>対応した enum.</returns>
	public static StdChara.POSITION ChangePositionForInt(int a_position)
	{
		// Same scan for POSITION: 0 to 3 map to FW, MF, DF and GK. Any other number gives NONE;
		// for -1 that is the matching member itself.
		foreach (StdChara.POSITION position in Enum.GetValues(typeof(StdChara.POSITION)))
		{
			if ((int)position == a_position)
			{
				return position;
			}
		}

		return StdChara.POSITION.NONE;
	}

	/// <summary>表情を int から変換する.</summary>
	/// <param name="a_face">指定値.</param>
	/// <returns>対応した enum.</returns>
	public static StdChara.FACE ChangeFaceForInt(int a_face)
	{
		// Unlike the other two converters, an unknown number falls back to BASIC rather than NONE.
		// -1 still matches FACE.NONE directly, so only numbers outside -1 and 1 to 11 become
		// BASIC.
		foreach (StdChara.FACE face in Enum.GetValues(typeof(StdChara.FACE)))
		{
			if ((int)face == a_face)
			{
				return face;
			}
		}

		return StdChara.FACE.BASIC;
	}

	//////////////////////////////////////////////////////////////
	/// PK内以外でも利用する関数
	//////////////////////////////////////////////////////////////

	/// <summary>キャラ情報の作成し、文字列で返す.</summary>
	/// <param name="a_chara_id">キャラID.</param>
	/// <param name="a_pose">姿勢.</param>
	/// <param name="a_costume">衣装.</param>
	/// <returns>整形された文字列.</returns>
	public static string CharaFormat(int a_chara_id, int a_pose, int a_costume)
	{
		// Builds the eight-digit appearance code with zero padding: chara 3001, pose 1, costume 2
		// gives "30010102". D-format padding never truncates, so a pose of 123 yields a
		// nine-character string that CharaFormat(int) cannot split back correctly.
		return string.Format(
			"{0:D4}{1:D2}{2:D2}",
			a_chara_id,
			a_pose,
			a_costume);
	}

	/// <summary>キャラ情報の作成し、文字列で返す.</summary>
	/// <param name="a_pose">姿勢.</param>
	/// <param name="a_costume">衣装.</param>
	/// <returns>整形された文字列.</returns>
	public static string CharaFormat(int a_pose, int a_costume)
	{
		// The four-digit pose/costume string is the key used by _appearance_data and by
		// AppearanceData.Appearance. Pose 0 and costume 0 give "0000", the base appearance that
		// the favor property and the costume sorts read.
		return string.Format(
			"{0:D2}{1:D2}",
			a_pose,
			a_costume);
	}

	/// <summary>キャラ情報の作成し、辞書で返す.</summary>
	/// <param name="a_data">変換するデータ.</param>
	/// <returns>キャラ情報.</returns>
	public static Dictionary<string, int> CharaFormat(int a_data)
	{
		// A value under 10000 is taken as a bare chara id and shifted left four digits, so 3001
		// becomes 30010000 and decodes to pose 0, costume 0.
		if (a_data < 10000)
		{
			a_data = a_data * 10000;
		}

		// Splits the eight-digit code with integer division and remainders: 30010102 gives
		// chara_id 3001, pose 1, costume 2. Digits above the eighth are dropped by the % 10000 on
		// chara_id.
		return new Dictionary<string, int>
		{
			{ "chara_id", Mathf.FloorToInt(a_data / 10000) % 10000 },
			{ "pose", Mathf.FloorToInt(a_data / 100) % 100 },
			{ "costume", a_data % 100 }
		};
	}

	/// <summary>キャラ外見の作成し、辞書で返す.</summary>
	/// <param name="a_appearance">変換するデータ(文字列).</param>
	/// <returns>キャラ外見の情報.</returns>
	public static Dictionary<string, int> CharaAppearance(string a_appearance)
	{
		// int.Parse throws FormatException on non-numeric text and ArgumentNullException on null,
		// so callers must pass the numeric pose/costume text, such as "0102".
		return CharaAppearance(int.Parse(a_appearance));
	}

	/// <summary>キャラ外見の作成し、辞書で返す.</summary>
	/// <param name="a_appearance">変換するデータ(整数).</param>
	/// <returns>キャラ外見の情報.</returns>
	public static Dictionary<string, int> CharaAppearance(int a_appearance)
	{
		// Reads the last two digits as costume and the rest as pose: 102 gives pose 1, costume 2.
		// No chara id part is expected here, so an eight-digit code such as 30010102 would leave
		// 300101 in pose.
		Dictionary<string, int> data = new Dictionary<string, int>();

		data["pose"] = Mathf.FloorToInt(a_appearance / 100);
		data["costume"] = a_appearance % 100;

		return data;
	}

	/// <summary>キャラのIDレンジを取得.</summary>
	/// <param name="a_type">種類.</param>
	/// <returns>IDレンジ.</returns>
	public static int[] GetCharaBorderId(StdChara.CHARA_TYPE a_type)
	{
		// Returns an inclusive [start, end] pair. NPC covers 1 to 100 and PLAYER covers 3001 up to
		// int.MaxValue. Every other type, including NONE and ARBEIT, gets the zero-filled array
		// [0, 0].
		int[] data = new int[2];

		switch (a_type)
		{
			case StdChara.CHARA_TYPE.NPC:
				data[0] = (int)StdChara.CHARA_ID_BORDER.NPC_ID_START;
				data[1] = (int)StdChara.CHARA_ID_BORDER.NPC_ID_END;
				break;
			case StdChara.CHARA_TYPE.PLAYER:
				data[0] = (int)StdChara.CHARA_ID_BORDER.PLAYER_ID_START;
				data[1] = int.MaxValue;
				break;
			default:
				break;
		}

		return data;
	}

	/// <summary>種類を取得.</summary>
	/// <param name="a_chara_id">キャラID.</param>
	/// <returns>種類.</returns>
	public static StdChara.CHARA_TYPE GetCharaType(int a_chara_id)
	{
		// Tests each type's inclusive range from GetCharaBorderId and returns the first match.
		// With the shown borders, ids 1 to 100 are NPC and ids from 3001 up are PLAYER. Ids from
		// 101 to 3000 and negative ids match no range and give NONE. This scan runs on every
		// CharaType read, including inside sort comparators and the CharaId2SortId tie-break.
		foreach (StdChara.CHARA_TYPE type in Enum.GetValues(typeof(StdChara.CHARA_TYPE)))
		{
			int[] range = StdChara.GetCharaBorderId(type);
			if (range[0] <= a_chara_id && a_chara_id <= range[1])
			{
				return type;
			}
		}

		return StdChara.CHARA_TYPE.NONE;
	}

	/// <summary>コンディションの上限値を元に現在のレベルを取得.</summary>
	/// <param name="a_condition">コンディション値.</param>
	/// <returns>コンディションレベル.</returns>
	public static StdChara.CONDITION GetCondition(int a_condition)
	{
		// The six borders are read from constant data and parsed on every call. int.Parse throws
		// if a constant is not numeric, and two equal borders make the collection initializer
		// throw ArgumentException for a duplicate key.
		Dictionary<int, StdChara.CONDITION> border = new Dictionary<int, StdChara.CONDITION>()
		{
			{ int.Parse(Def.GetConstData(Def.CHARA_CONDITION_BORDER_RED)), CONDITION.RED },
			{ int.Parse(Def.GetConstData(Def.CHARA_CONDITION_BORDER_ORANGE)), CONDITION.ORANGE },
			{ int.Parse(Def.GetConstData(Def.CHARA_CONDITION_BORDER_YELLOW)), CONDITION.YELLOW },
			{ int.Parse(Def.GetConstData(Def.CHARA_CONDITION_BORDER_NORMAL)), CONDITION.NORMAL },
			{ int.Parse(Def.GetConstData(Def.CHARA_CONDITION_BORDER_SILVER)), CONDITION.SILVER },
			{ int.Parse(Def.GetConstData(Def.CHARA_CONDITION_BORDER_GOLD)), CONDITION.GOLD }
		};

		// Returns the level of the first border met during enumeration whose value is at least the
		// condition. With ascending borders, each one acts as an inclusive upper limit. For
		// example, with borders 20, 40, 60, 80, 90 and 100, a condition of 35 gives ORANGE and 20
		// gives RED.
		foreach (int rarity in border.Keys)
		{
			if (rarity >= a_condition)
			{
				return border[rarity];
			}
		}

		// A condition above every border falls through to GOLD.
		return StdChara.CONDITION.GOLD;
	}

	/// <summary>怪我の症状のために必要な時間(秒)を取得.</summary>
	/// <param name="a_rarity">レアリティ.</param>
	/// <param name="a_rank">ランク.</param>
	/// <param name="a_lv">Lv.</param>
	/// <returns>時間(秒).</returns>
	public static int GetInjuryTimeSec(StdChara.RARITY a_rarity, int a_rank, int a_lv)
	{
		return 3600;
	}

	/// <summary>次のLV到達に必要な経験値を取得.</summary>
	/// <param name="chara">対象のキャラ.</param>
	/// <returns>取得したEXP.</returns>
	public static int GetNextLvExpBase(StdChara.CharaDataEx chara)
	{
		// Reads the growth-table threshold of the level after chara._lv. Thresholds are in
		// total-exp terms, the same units GetLvExp and GetNextExp compare _exp against.
		return GameLib.GameMgr.GetInstance().GetCharaGrowData(chara._lv + 1)._exp;
	}
	/// <summary>現在のLV到達に必要な経験値を取得.</summary>
	/// <param name="chara">対象のキャラ.</param>
	/// <returns>取得したEXP.</returns>
	public static int GetNowLvExpBase(StdChara.CharaDataEx chara)
	{
		// Same lookup for the current level, giving the total exp at which chara._lv was reached.
		// Together with GetNextLvExpBase it bounds the current level.
		return GameLib.GameMgr.GetInstance().GetCharaGrowData(chara._lv)._exp;
	}
	/// <summary>現在のLV到達に必要な経験値を取得.</summary>
	/// <param name="lv">対象のキャラのLV.</param>
	/// <returns>取得したEXP.</returns>
	public static int GetvExpBase(int lv)
	{
		// Level-only form of the same lookup, for callers that hold no CharaDataEx.
		return GameLib.GameMgr.GetInstance().GetCharaGrowData(lv)._exp;
	}
	/// <summary>次のレベル到達に必要な経験値を計算.</summary>
	/// <param name="chara">対象のキャラ.</param>
	/// <returns>取得したEXP.</returns>
	public static int GetNextExp(StdChara.CharaDataEx chara)
	{
		// Delegates with the character's stored exp, level and cap, so the result is -1 once _lv
		// reaches _max_lv.
		return GetNextExp(chara._exp, chara._lv, chara._max_lv);
	}

	/// <summary>次のレベル到達に必要な経験値を計算.</summary>
	/// <param name="a_now_exp">現在の経験値.</param>
	/// <param name="a_now_lv">現在のレベル.</param>
	/// <param name="a_max_lv">最大レベル.</param>
	/// <returns>次のレベル到達に必要な経験値</returns>
	public static int GetNextExp(int a_now_exp, int a_now_lv, int a_max_lv)
	{
		// Below the cap, the remaining amount is the next level's threshold minus the current exp:
		// a threshold of 500 and exp of 320 give 180. If exp already exceeds the threshold, the
		// difference goes negative and is returned as is.
		if (a_now_lv < a_max_lv)
		{
			int max_exp = GameLib.GameMgr.GetInstance().GetCharaGrowData(a_now_lv + 1)._exp;
			return max_exp - a_now_exp;
		}
		else
		{
			// -1 marks a character at or above its level cap. Callers must check for it before
			// showing a remaining amount.
			return -1;
		}
	}

	/// <summary>次のレベル到達に必要な経験値を計算.</summary>
	/// <param name="a_now_lv">現在のレベル.</param>
	/// <param name="a_max_lv">最大レベル.</param>
	/// <returns>次のレベル到達に必要な経験値</returns>
	public static int GetNextExpBase(int a_now_lv, int a_max_lv)
	{
		// Returns the raw threshold of the next level rather than the remaining amount, with the
		// same -1 at the cap.
		if (a_now_lv < a_max_lv)
		{
			int max_exp = GameLib.GameMgr.GetInstance().GetCharaGrowData(a_now_lv + 1)._exp;
			return max_exp;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>現在の経験値を元にLvを計算.</summary>
	/// <param name="a_exp">キャラExp.</param>
	/// <param name="a_max_lv">最大レベル.</param>
	/// <returns>計算したLv.</returns>
	public static int GetLvExp(int a_exp, int a_max_lv)
	{
		// Table is keyed by level; a level between 1 and a_max_lv missing from it throws
		// KeyNotFoundException.
		Dictionary<int, StdChara.GrowData> growdata = GameLib.GameMgr.GetInstance().GetCharaGrowData();

		// lv is both the loop counter and the result, so it is declared outside the for statement
		// and read after the loop ends.
		int lv = 1;

		// Stops at the first level whose cumulative threshold exceeds the exp. The answer is one
		// less than that level. If exp never falls short, the loop ends at a_max_lv+1 and yields
		// a_max_lv.
		for (; lv <= a_max_lv; lv++)
		{
			// Example: thresholds 0, 100 and 250 for levels 1 to 3, max 3, exp 180. Levels 1 and 2
			// pass, level 3 fails because 180 < 250, and the method returns 2.
			if (a_exp < growdata[lv]._exp)
			{
				break;
			}
		}

		// With exp below the level-1 threshold the result is 0. a_max_lv of 0 or less also returns
		// 0.
		return lv - 1;
	}

	/// <summary>キャラ情報の一覧ソートを実行する.</summary>
	/// <param name="a_sort">指定されたソート.</param>
	/// <param name="a_filter">指定されたフィルター.</param>
	/// <param name="a_chara_data">対象とするキャラ情報リスト.</param>
	/// <returns>ソート済みのリスト.</returns>
	public static int[] SortCharaData(StdChara.SORT a_sort = StdChara.SORT.NONE, StdChara.FILTER a_filter = StdChara.FILTER.NONE, Dictionary<int, StdChara.CharaDataEx> a_chara_data = null)
	{
		// Passes -1 as the lounge number, which turns off the _house_id check in the full
		// overload.
		return StdChara.SortCharaData(a_sort, a_filter, -1, a_chara_data);
	}

	/// <summary>キャラ情報の一覧ソートを実行する.</summary>
	/// <param name="a_sort">指定されたソート.</param>
	/// <param name="a_filter">指定されたフィルター.</param>
	/// <param name="a_house">指定されたラウンジ番号.</param>
	/// <param name="a_chara_data">対象とするキャラ情報リスト.</param>
	/// <returns>ソート済みのリスト.</returns>
	public static int[] SortCharaData(
		StdChara.SORT a_sort = StdChara.SORT.NONE,
		StdChara.FILTER a_filter = StdChara.FILTER.NONE,
		Int32 a_house = -1,
		Dictionary<int, StdChara.CharaDataEx> a_chara_data = null)
	{
		// With no dictionary given, the owned-character table from GameMgr is used. The dictionary
		// itself is only enumerated, never changed.
		if (a_chara_data == null)
		{
			a_chara_data = GameLib.GameMgr.GetInstance().GetCharaDataArray();
		}

		// Collects the characters that pass the filter and lounge tests. Sorting happens on this
		// list, so the source dictionary keeps its order.
		List<StdChara.CharaDataEx> chara_data_list = new List<StdChara.CharaDataEx>();
		// ALL and NONE skip the bit test because PrecomputeFilter never sets bit 0, so testing it
		// would drop everyone.
		if (a_filter == StdChara.FILTER.ALL || a_filter == StdChara.FILTER.NONE)
		{
			foreach (StdChara.CharaDataEx chara_data in a_chara_data.Values)
			{
				// A lounge number of -1 means any lounge. Otherwise only characters whose
				// _house_id equals it are kept, and characters with the default _house_id of -1
				// are dropped.
				if (a_house != -1 && chara_data._house_id != a_house)
				{
					continue;
				}
				chara_data_list.Add(chara_data);
			}
		}
		else
		{
			foreach (StdChara.CharaDataEx chara_data in a_chara_data.Values)
			{
				// Depends on PrecomputeFilter having filled _filter. A character never precomputed
				// has _filter 0 and is excluded from every filter other than ALL and NONE.
				long chara_filter = chara_data._filter & (1 << (int)a_filter);
				if (chara_filter == 0)
				{
					continue;
				}
				// Same lounge test as in the unfiltered branch, applied only after the filter bit
				// matched.
				if (a_house != -1 && chara_data._house_id != a_house)
				{
					continue;
				}
				chara_data_list.Add(chara_data);
			}
		}

		// An empty result skips sorting and falls through to the zero-length array at the end.
		if (chara_data_list.Count > 0)
		{
			// ソート
			switch (a_sort)
			{
				// Every comparator ends with the sort id difference as tie-break, so characters
				// with equal keys still come out in a fixed order. CharaId2SortId adds 100000 to
				// player ids and 400000 to all others, so ascending ids list every player before
				// any NPC.
				case StdChara.SORT.CHARA_ID_ASC:	// キャラIDの昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				// Swapped operands give descending sort ids, which puts NPC and unclassified ids
				// ahead of players.
				case StdChara.SORT.CHARA_ID_DESC:	// キャラIDの降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						return StdChara.CharaId2SortId(b._chara_id) -
						       StdChara.CharaId2SortId(a._chara_id);
					});
					break;

				case StdChara.SORT.GET_TIME_ASC:	// 追加順の昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Acquisition times are converted with TimeManager.String2Long and
						// compared by sign rather than returned as the difference. That keeps a
						// long gap from being cut to an int result.
						long get_time_diff = TimeManager.String2Long(a._get_time) -
						                     TimeManager.String2Long(b._get_time);

						if (get_time_diff > 0)
						{
							return 1;
						}
						else if (get_time_diff < 0)
						{
							return -1;
						}

						// Equal acquisition times fall back to ascending sort id, in both time
						// directions.
						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.GET_TIME_DESC:	// 追加順の降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Same key as GET_TIME_ASC with the returned signs swapped, newest first.
						// Ties still ascend by sort id.
						long get_time_diff = TimeManager.String2Long(a._get_time) -
						                     TimeManager.String2Long(b._get_time);

						if (get_time_diff > 0)
						{
							return -1;
						}
						else if (get_time_diff < 0)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.NAME_ASC:	// 名前の五十音昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// String.Compare on _ruby is culture-sensitive. Null or empty readings
						// sort before any non-empty reading.
						int str = String.Compare(a._ruby, b._ruby);

						if (str != 0)
						{
							return str;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.NAME_DESC:	// 名前の五十音降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Descending name order swaps the compare operands but keeps the sort id
						// tie-break ascending.
						int str = String.Compare(b._ruby, a._ruby);

						if (str != 0)
						{
							return str;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.LV_ASC:	// キャラLVの昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Level order compares _exp rather than _lv, so characters at the same
						// level are also ordered by their experience.
						if (a._exp > b._exp)
						{
							return 1;
						}
						else if (a._exp < b._exp)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.LV_DESC:	// キャラLVの降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Same experience key, highest first.
						if (a._exp > b._exp)
						{
							return -1;
						}
						else if (a._exp < b._exp)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.RARITY_ASC:	// キャラランクの昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Rarity first, then rank within the same rarity, then sort id. For
						// example, rarity 5 rank 3 comes before rarity 5 rank 4, and both come
						// before rarity 6 rank 1.
						if (a._rarity > b._rarity)
						{
							return 1;
						}
						else if (a._rarity < b._rarity)
						{
							return -1;
						}

						if (a._rank > b._rank)
						{
							return 1;
						}
						else if (a._rank < b._rank)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.RARITY_DESC:	// キャラランクの降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Descending on both rarity and rank; ties on both still ascend by sort
						// id.
						if (a._rarity > b._rarity)
						{
							return -1;
						}
						else if (a._rarity < b._rarity)
						{
							return 1;
						}

						if (a._rank > b._rank)
						{
							return -1;
						}
						else if (a._rank < b._rank)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.FAVOR_ASC:	// 好感度の昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Favor is taken from the current appearance, not the base "0000" one.
						// Every character in the list therefore needs _now_appearance_data set, or
						// this comparison throws NullReferenceException.
						int fav_a = a._now_appearance_data._favor;
						int fav_b = b._now_appearance_data._favor;

						if (fav_a > fav_b)
						{
							return 1;
						}
						else if (fav_a < fav_b)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;
				case StdChara.SORT.FAVOR_DESC:	// 好感度の降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Highest current-appearance favor first.
						int fav_a = a._now_appearance_data._favor;
						int fav_b = b._now_appearance_data._favor;

						if (fav_a > fav_b)
						{
							return -1;
						}
						else if (fav_a < fav_b)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.SHOOT_ASC:	// シュートの昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Stat sorts read the _param-backed properties, so they compare the values
						// currently in _param. After ChangeAppearance these include the board,
						// appearance and passive skill additions.
						if (a._shoot > b._shoot)
						{
							return 1;
						}
						else if (a._shoot < b._shoot)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.SHOOT_DESC:	// シュートの降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Each stat pair uses the same comparison with the returned signs swapped;
						// only the stat index differs between pairs.
						if (a._shoot > b._shoot)
						{
							return -1;
						}
						else if (a._shoot < b._shoot)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.DRIBBLE_ASC:	// ドリブルの昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Dribble is _param index 1.
						if (a._dribble > b._dribble)
						{
							return 1;
						}
						else if (a._dribble < b._dribble)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.DRIBBLE_DESC:	// ドリブルの降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						if (a._dribble > b._dribble)
						{
							return -1;
						}
						else if (a._dribble < b._dribble)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.PASS_ASC:	// パスの昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Pass is _param index 2.
						if (a._pass > b._pass)
						{
							return 1;
						}
						else if (a._pass < b._pass)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.PASS_DESC:	// パスの降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						if (a._pass > b._pass)
						{
							return -1;
						}
						else if (a._pass < b._pass)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.TECHNIC_ASC:	// テクニックの昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Index 3 is stored as technic but labelled ディフェンス in SORT_NAME, so the
						// user sees this as the defense order.
						if (a._technic > b._technic)
						{
							return 1;
						}
						else if (a._technic < b._technic)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.TECHNIC_DESC:	// テクニックの降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						if (a._technic > b._technic)
						{
							return -1;
						}
						else if (a._technic < b._technic)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.STAMINA_ASC:	// 体力の昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Stamina, index 4, has the shared MAX_CHARA_PARAM cap rather than a
						// per-rarity one.
						if (a._stamina > b._stamina)
						{
							return 1;
						}
						else if (a._stamina < b._stamina)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.STAMINA_DESC:	// 体力の降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						if (a._stamina > b._stamina)
						{
							return -1;
						}
						else if (a._stamina < b._stamina)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.RECOVERY_ASC:	// 回復の昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Recovery is index 5.
						if (a._recovery > b._recovery)
						{
							return 1;
						}
						else if (a._recovery < b._recovery)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.RECOVERY_DESC:	// 回復の降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						if (a._recovery > b._recovery)
						{
							return -1;
						}
						else if (a._recovery < b._recovery)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.COMPANY_ASC:	// 会社の昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Company, stadium and clubhouse are _param indexes 6 to 8 and sort like
						// the other stats.
						if (a._company > b._company)
						{
							return 1;
						}
						else if (a._company < b._company)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.COMPANY_DESC:	// 会社の降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						if (a._company > b._company)
						{
							return -1;
						}
						else if (a._company < b._company)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.STADIUM_ASC:	// 競技場の昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						if (a._stadium > b._stadium)
						{
							return 1;
						}
						else if (a._stadium < b._stadium)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.STADIUM_DESC:	// 競技場の降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						if (a._stadium > b._stadium)
						{
							return -1;
						}
						else if (a._stadium < b._stadium)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.CLUBHOUSE_ASC:	// クラブハウスの昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						if (a._clubhouse > b._clubhouse)
						{
							return 1;
						}
						else if (a._clubhouse < b._clubhouse)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.CLUBHOUSE_DESC:	// クラブハウスの降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						if (a._clubhouse > b._clubhouse)
						{
							return -1;
						}
						else if (a._clubhouse < b._clubhouse)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.CONDITION_ASC:	// コンディションの昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// The three condition keys apply only when both characters are players.
						// Any pair with a non-player goes straight to the sort id tie-break.
						if (a.CharaType == CHARA_TYPE.PLAYER && b.CharaType == CHARA_TYPE.PLAYER)
						{
							// 怪我
							string update_injury_a = a.GetInjuryTime();
							// Each GetInjuryTime call runs UpdateInjury first, so sorting can
							// change the stored injury value and time of the characters being
							// compared.
							string update_injury_b = b.GetInjuryTime();

							// A missing injury time counts as 0, so in ascending order characters
							// without one come before any that has one.
							long injury_time_a = (update_injury_a == null) ? 0L : TimeManager.String2Long(update_injury_a);
							long injury_time_b = (update_injury_b == null) ? 0L : TimeManager.String2Long(update_injury_b);

							long diff_injury = injury_time_a - injury_time_b;

							if (diff_injury > 0)
							{
								return 1;
							}
							else if (diff_injury < 0)
							{
								return -1;
							}

							// コンディション
							int diff_cond = a.GetCondition() - b.GetCondition();
							// GetCondition likewise refreshes the condition before returning it. A
							// non-zero difference decides the order before condition times are
							// read.
							if (diff_cond > 0)
							{
								return 1;
							}
							else if (diff_cond < 0)
							{
								return -1;
							}

							// コンディション更新(回復時間が長い順)
							string update_a = a.GetConditionTime();
							string update_b = b.GetConditionTime();

							// Null condition times count as 0 as well. The compressed constructor
							// form already turned empty time strings into null, so both input
							// forms read the same here.
							long cond_time_a = (update_a == null) ? 0L : TimeManager.String2Long(update_a);
							long cond_time_b = (update_b == null) ? 0L : TimeManager.String2Long(update_b);

							long diff_cond_time = cond_time_a - cond_time_b;

							if (diff_cond_time > 0)
							{
								return 1;
							}
							else if (diff_cond_time < 0)
							{
								return -1;
							}
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.CONDITION_DESC:	// コンディションの降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Reverse of CONDITION_ASC at each of the three keys: later injury time,
						// higher condition and later condition time come first. Ties still ascend
						// by sort id.
						if (a.CharaType == CHARA_TYPE.PLAYER && b.CharaType == CHARA_TYPE.PLAYER)
						{
							// 怪我
							string update_injury_a = a.GetInjuryTime();
							string update_injury_b = b.GetInjuryTime();

							long injury_time_a = (update_injury_a == null) ? 0L : TimeManager.String2Long(update_injury_a);
							long injury_time_b = (update_injury_b == null) ? 0L : TimeManager.String2Long(update_injury_b);

							long diff_injury = injury_time_a - injury_time_b;

							if (diff_injury > 0)
							{
								return -1;
							}
							else if (diff_injury < 0)
							{
								return 1;
							}

							// コンディション
							int diff_cond = a.GetCondition() - b.GetCondition();
							if (diff_cond > 0)
							{
								return -1;
							}
							else if (diff_cond < 0)
							{
								return 1;
							}

							// コンディション更新時間(回復時間が短い順)
							string update_a = a.GetConditionTime();
							string update_b = b.GetConditionTime();

							long cond_time_a = (update_a == null) ? 0L : TimeManager.String2Long(update_a);
							long cond_time_b = (update_b == null) ? 0L : TimeManager.String2Long(update_b);

							long diff_cond_time = cond_time_a - cond_time_b;

							if (diff_cond_time > 0)
							{
								return -1;
							}
							else if (diff_cond_time < 0)
							{
								return 1;
							}
						}
						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.FAVORITE_ASC:	// お気に入りフラグの昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// _favorite is compared as a plain number, lower values first.
						if (a._favorite > b._favorite)
						{
							return 1;
						}
						else if (a._favorite < b._favorite)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.FAVORITE_DESC:	// お気に入りフラグの降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Higher _favorite values first.
						if (a._favorite > b._favorite)
						{
							return -1;
						}
						else if (a._favorite < b._favorite)
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.AFFILIATION_ASC:	// 所属フラグの昇順
				{
					// Keys are built once per sort into a map keyed by _man_id, so the comparator
					// does not fetch deck lists on each comparison. Characters sharing a man id
					// would share one key.
					Dictionary<int, int> affiliation_data = new Dictionary<int, int>();
					SetSortAffiliationData(ref affiliation_data, chara_data_list);

					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// SetSortAffiliationData writes a key for every element of the same list,
						// so each lookup here finds an entry.
						int aff_a = affiliation_data[a._man_id];
						int aff_b = affiliation_data[b._man_id];

						// ASC reverses the key order: larger keys come first, so affiliation -1
						// (key 999) leads and the priority deck (key 0) ends up last.
						if (aff_a < aff_b)
						{
							return 1;
						}
						else if (aff_a > aff_b)
						{
							return -1;
						}

						// 所属が同じのとき、ポジション番号を比較
						int pos_a = a._affiliation_position_no == -1 ? 99 : a._affiliation_position_no;
						int pos_b = b._affiliation_position_no == -1 ? 99 : b._affiliation_position_no;

						// Position number -1, the constructor default when position_no is absent,
						// becomes 99, so it ranks with the largest numbers. Here larger numbers
						// come first.
						if (pos_a < pos_b)
						{
							return 1;
						}
						else if (pos_a > pos_b)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
							StdChara.CharaId2SortId(b._chara_id);
					});
				}
				break;

				case StdChara.SORT.AFFILIATION_DESC:	// 所属フラグの降順
				{
					Dictionary<int, int> affiliation_data = new Dictionary<int, int>();
					SetSortAffiliationData(ref affiliation_data, chara_data_list);

					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						int aff_a = affiliation_data[a._man_id];
						int aff_b = affiliation_data[b._man_id];

						// DESC is the list default (_list_sort starts as AFFILIATION_DESC) and
						// orders keys ascending. The priority deck comes first, then other deck
						// members by lowest deck id, then affiliated characters, then affiliation
						// -1. For example, deck 3 (key 103) precedes affiliation 2 (key 202).
						if (aff_a > aff_b)
						{
							return 1;
						}
						else if (aff_a < aff_b)
						{
							return -1;
						}

						// 所属が同じのとき、ポジション番号を比較
						int pos_a = a._affiliation_position_no == -1 ? 99 : a._affiliation_position_no;
						int pos_b = b._affiliation_position_no == -1 ? 99 : b._affiliation_position_no;

						// Within one key, lower position numbers come first, and the 99 substitute
						// puts characters without a position number last.
						if (pos_a > pos_b)
						{
							return 1;
						}
						else if (pos_a < pos_b)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
							StdChara.CharaId2SortId(b._chara_id);
					});
				}
				break;

				case StdChara.SORT.COSTUME_ASC:	// 衣装所持数の昇順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Costume order compares how many appearances each character owns, fewest
						// first here.
						if (a._appearance_data.Count > b._appearance_data.Count)
						{
							return 1;
						}
						else if (a._appearance_data.Count < b._appearance_data.Count)
						{
							return -1;
						}

						// 衣装数が同じとき、基本外見の好感度を比較
						int fav_a = a._appearance_data["0000"]._favor;
						// A tie on count falls to the base appearance's favor, in the opposite
						// direction (higher favor first). "0000" must exist in every
						// _appearance_data, or the indexer throws KeyNotFoundException.
						int fav_b = b._appearance_data["0000"]._favor;

						if (fav_a < fav_b)
						{
							return 1;
						}
						else if (fav_a > fav_b)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.COSTUME_DESC:	// 衣装所持数の降順
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						// Most appearances first; the favor tie-break here puts lower base favor
						// first.
						if (a._appearance_data.Count < b._appearance_data.Count)
						{
							return 1;
						}
						else if (a._appearance_data.Count > b._appearance_data.Count)
						{
							return -1;
						}

						// 衣装数が同じとき、基本外見の好感度を比較
						int fav_a = a._appearance_data["0000"]._favor;
						// Same "0000" requirement as in COSTUME_ASC.
						int fav_b = b._appearance_data["0000"]._favor;

						if (fav_a > fav_b)
						{
							return 1;
						}
						else if (fav_a < fav_b)
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.NONE:			// 並び順無し(同じ読み方がないように調整しておく)
					// NONE still sorts, by sort id only, so the output does not depend on
					// dictionary order.
					chara_data_list.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
					{
						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;
			}

			// The result carries _man_id values, the owned-character ids, not chara ids; the
			// master-data overload returns chara ids instead.
			int[] result = new int[chara_data_list.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = chara_data_list[i]._man_id;
			}

			return result;
		}

		return new int[0];
	}

	/// <summary>キャラ情報の一覧ソートを実行する.</summary>
	/// <param name="a_sort">指定されたソート.</param>
	/// <param name="a_filter">指定されたフィルター.</param>
	/// <param name="a_chara_data">対象とするキャラ情報リスト.</param>
	/// <returns>ソート済みのリスト.</returns>
	public static int[] SortCharaData(StdChara.SORT a_sort, StdChara.FILTER a_filter, Dictionary<int, GameLib.CharaMasterData> a_chara_data)
	{
		// This overload works on the character master table, so filters use the grow-type position
		// and master rarity instead of precomputed bits.
		if (a_chara_data == null)
		{
			a_chara_data = GameLib.GameMgr.GetInstance().GetCharaMasterDataArray();
		}

		List<GameLib.CharaMasterData> chara_data_list = new List<GameLib.CharaMasterData>();
		foreach (GameLib.CharaMasterData chara_data in a_chara_data.Values)
		{
			// GetGrowTypeData is called for every entry, even when the filter is rarity-only or
			// ALL.
			StdChara.TypeData type_data = GameLib.GameMgr.GetInstance().GetGrowTypeData(chara_data._type);
			bool flg = false;
			// Only the clause matching a_filter can be true, and it sets flg when the entry fails
			// that clause's test. ALL, NONE and TOKKOU have no clause, so they keep every entry.
			flg |= (a_filter == FILTER.FW) && !(type_data.GetPosition() == StdChara.POSITION.FW);
			flg |= (a_filter == FILTER.MF) && !(type_data.GetPosition() == StdChara.POSITION.MF);
			flg |= (a_filter == FILTER.DF) && !(type_data.GetPosition() == StdChara.POSITION.DF);
			flg |= (a_filter == FILTER.GK) && !(type_data.GetPosition() == StdChara.POSITION.GK);
			// Rarity filters match only the exact rarity, so VENUS_1 to VENUS_6 and ARBEIT entries
			// pass none of them.
			flg |= (a_filter == FILTER.RARITY_SV) && !(chara_data._rarity == (int)RARITY.S_VENUS);
			flg |= (a_filter == FILTER.RARITY_V) && !(chara_data._rarity == (int)RARITY.VENUS);
			flg |= (a_filter == FILTER.RARITY_L) && !(chara_data._rarity == (int)RARITY.LEGEND);
			flg |= (a_filter == FILTER.RARITY_F) && !(chara_data._rarity == (int)RARITY.FANTASISTA);
			flg |= (a_filter == FILTER.RARITY_G) && !(chara_data._rarity == (int)RARITY.GENIUS);
			flg |= (a_filter == FILTER.RARITY_E) && !(chara_data._rarity == (int)RARITY.ELITE);
			flg |= (a_filter == FILTER.RARITY_R) && !(chara_data._rarity == (int)RARITY.ROOKIE);
			if (flg == true)
			{
				continue;
			}
			chara_data_list.Add(chara_data);
		}

		if (chara_data_list.Count > 0)
		{
			// ソート
			switch (a_sort)
			{
				// Unlike the owned-character overload, NONE is handled together with an explicit
				// ascending-id case that uses the same comparison.
				case StdChara.SORT.NONE:
					// IDの昇順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.CHARA_ID_ASC:	// キャラIDの昇順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.CHARA_ID_DESC:	// キャラIDの降順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						return StdChara.CharaId2SortId(b._chara_id) -
						       StdChara.CharaId2SortId(a._chara_id);
					});
					break;

				case StdChara.SORT.SHOOT_ASC:	// シュートの昇順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						// The _param indexes follow the same order as CharaDataEx._param: 0 shoot,
						// 1 dribble, 2 pass, 3 technic, 4 stamina, 5 recovery, 6 company, 7
						// stadium and 8 clubhouse.
						if (a._param[0] > b._param[0])
						{
							return 1;
						}
						else if (a._param[0] < b._param[0])
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.SHOOT_DESC:	// シュートの降順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						if (a._param[0] > b._param[0])
						{
							return -1;
						}
						else if (a._param[0] < b._param[0])
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.DRIBBLE_ASC:	// ドリブルの昇順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						// Dribble, index 1, with the shared pattern: stat first, then ascending
						// sort id.
						if (a._param[1] > b._param[1])
						{
							return 1;
						}
						else if (a._param[1] < b._param[1])
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.DRIBBLE_DESC:	// ドリブルの降順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						if (a._param[1] > b._param[1])
						{
							return -1;
						}
						else if (a._param[1] < b._param[1])
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.PASS_ASC:	// パスの昇順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						// Pass, index 2.
						if (a._param[2] > b._param[2])
						{
							return 1;
						}
						else if (a._param[2] < b._param[2])
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.PASS_DESC:	// パスの降順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						if (a._param[2] > b._param[2])
						{
							return -1;
						}
						else if (a._param[2] < b._param[2])
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.TECHNIC_ASC:	// テクニックの昇順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						// Technic, index 3.
						if (a._param[3] > b._param[3])
						{
							return 1;
						}
						else if (a._param[3] < b._param[3])
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.TECHNIC_DESC:	// テクニックの降順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						if (a._param[3] > b._param[3])
						{
							return -1;
						}
						else if (a._param[3] < b._param[3])
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.STAMINA_ASC:	// 体力の昇順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						// Stamina, index 4.
						if (a._param[4] > b._param[4])
						{
							return 1;
						}
						else if (a._param[4] < b._param[4])
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.STAMINA_DESC:	// 体力の降順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						if (a._param[4] > b._param[4])
						{
							return -1;
						}
						else if (a._param[4] < b._param[4])
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.RECOVERY_ASC:	// 回復の昇順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						// Recovery, index 5.
						if (a._param[5] > b._param[5])
						{
							return 1;
						}
						else if (a._param[5] < b._param[5])
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.RECOVERY_DESC:	// 回復の降順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						if (a._param[5] > b._param[5])
						{
							return -1;
						}
						else if (a._param[5] < b._param[5])
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.COMPANY_ASC:	// 会社の昇順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						// Company, index 6.
						if (a._param[6] > b._param[6])
						{
							return 1;
						}
						else if (a._param[6] < b._param[6])
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.COMPANY_DESC:	// 会社の降順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						if (a._param[6] > b._param[6])
						{
							return -1;
						}
						else if (a._param[6] < b._param[6])
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.STADIUM_ASC:	// 競技場の昇順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						// Stadium, index 7.
						if (a._param[7] > b._param[7])
						{
							return 1;
						}
						else if (a._param[7] < b._param[7])
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.STADIUM_DESC:	// 競技場の降順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						if (a._param[7] > b._param[7])
						{
							return -1;
						}
						else if (a._param[7] < b._param[7])
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.CLUBHOUSE_ASC:	// クラブハウスの昇順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						// Clubhouse, index 8.
						if (a._param[8] > b._param[8])
						{
							return 1;
						}
						else if (a._param[8] < b._param[8])
						{
							return -1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.CLUBHOUSE_DESC:	// クラブハウスの降順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						if (a._param[8] > b._param[8])
						{
							return -1;
						}
						else if (a._param[8] < b._param[8])
						{
							return 1;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.NAME_ASC:	// 名前の五十音昇順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						// Master readings are compared the same way as owned-character names.
						int str = String.Compare(a._ruby, b._ruby);

						if (str != 0)
						{
							return str;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				case StdChara.SORT.NAME_DESC:	// 名前の五十音降順
					chara_data_list.Sort((GameLib.CharaMasterData a, GameLib.CharaMasterData b) =>
					{
						int str = String.Compare(b._ruby, a._ruby);

						if (str != 0)
						{
							return str;
						}

						return StdChara.CharaId2SortId(a._chara_id) -
						       StdChara.CharaId2SortId(b._chara_id);
					});
					break;

				// Sorts that need owned-character data (time, level, rarity, favor, condition,
				// favorite, affiliation and costume) have no case here and leave the list in
				// dictionary enumeration order.
				default:
					break;
			}

			int[] result = new int[chara_data_list.Count];
			for (int i = 0; i < result.Length; i++)
			{
				// Returns _chara_id values.
				result[i] = chara_data_list[i]._chara_id;
			}

			return result;
		}

		return new int[0];
	}

	/// <summary>キャラ情報のフィルターを実行する.</summary>
	/// <param name="a_filter">指定されたフィルター.</param>
	/// <param name="a_chara_data">対象とするキャラ情報リスト.</param>
	/// <returns>フィルターしたリスト.</returns>
	public static int[] FilterCharaData(StdChara.FILTER a_filter, Dictionary<int, GameLib.CharaMasterData> a_chara_data)
	{
		// Same null default and filter test as the master-data SortCharaData, without sorting. The
		// result follows dictionary enumeration order.
		if (a_chara_data == null)
		{
			a_chara_data = GameLib.GameMgr.GetInstance().GetCharaMasterDataArray();
		}

		List<int> chara_data_list = new List<int>();
		foreach (GameLib.CharaMasterData chara_data in a_chara_data.Values)
		{
			StdChara.TypeData type_data = GameLib.GameMgr.GetInstance().GetGrowTypeData(chara_data._type);
			bool flg = false;
			flg |= (a_filter == FILTER.FW) && !(type_data.GetPosition() == StdChara.POSITION.FW);
			flg |= (a_filter == FILTER.MF) && !(type_data.GetPosition() == StdChara.POSITION.MF);
			flg |= (a_filter == FILTER.DF) && !(type_data.GetPosition() == StdChara.POSITION.DF);
			flg |= (a_filter == FILTER.GK) && !(type_data.GetPosition() == StdChara.POSITION.GK);
			flg |= (a_filter == FILTER.RARITY_SV) && !(chara_data._rarity == (int)RARITY.S_VENUS);
			flg |= (a_filter == FILTER.RARITY_V) && !(chara_data._rarity == (int)RARITY.VENUS);
			flg |= (a_filter == FILTER.RARITY_L) && !(chara_data._rarity == (int)RARITY.LEGEND);
			flg |= (a_filter == FILTER.RARITY_F) && !(chara_data._rarity == (int)RARITY.FANTASISTA);
			flg |= (a_filter == FILTER.RARITY_G) && !(chara_data._rarity == (int)RARITY.GENIUS);
			flg |= (a_filter == FILTER.RARITY_E) && !(chara_data._rarity == (int)RARITY.ELITE);
			flg |= (a_filter == FILTER.RARITY_R) && !(chara_data._rarity == (int)RARITY.ROOKIE);
			if (flg)
			{
				continue;
			}

			chara_data_list.Add(chara_data._chara_id);
		}

		return chara_data_list.ToArray();
	}

	/// <summary>指定リストのソート用所属情報を設定する.</summary>
	/// <param name="a_affiliation_data">ソート用所属一覧.</param>
	/// <param name="a_chara_data_list">ソート対象キャラデータ一覧.</param>
	public static void SetSortAffiliationData(ref Dictionary<int, int> a_affiliation_data, List<StdChara.CharaDataEx> a_chara_data_list)
	{
		// Reads the static _priority_deck_id once for the whole list. With its default of -1, a
		// character gets key 0 only if its deck list contains -1.
		int priority_deck_id = _priority_deck_id;

		for (int i = 0; i < a_chara_data_list.Count; ++i)
		{
			// キャラ所属：なし
			if (a_chara_data_list[i]._affiliation == 0)
			{
				// This branch covers affiliation 0, whose keys come from deck membership.
				// GetSettingDeckIdList must return a non-empty list for these characters, because
				// Min() on an empty list throws InvalidOperationException.
				List<Int32> chara_deck_list = GameLib.GameMgr.GetInstance()
					.GetSettingDeckIdList(a_chara_data_list[i]._man_id);

				// 指定のデッキにフォーカスを合わせるため、フォーカスが当たったデッキを先頭に持ってくる
				if (chara_deck_list.Contains(priority_deck_id))
				{
					// Key 0 puts this character ahead of all others in AFFILIATION_DESC.
					a_affiliation_data[a_chara_data_list[i]._man_id] = 0;
				}
				else
				{
					// 100 plus the lowest deck id groups deck members by their first deck; decks
					// {4, 2} give 102.
					a_affiliation_data[a_chara_data_list[i]._man_id] = 100 + chara_deck_list.Min();
				}
			}
			// キャラ所属：レンタル会社
			else if (a_chara_data_list[i]._affiliation == -1)
			{
				// 999 is above every other key as long as affiliation values stay under 799 and
				// deck ids under 899.
				a_affiliation_data[a_chara_data_list[i]._man_id] = 999;
			}
			// キャラ所属：所属
			else
			{
				// Any other affiliation value gives 200 plus the value, so 3 gives 203. These come
				// after all deck-based keys while deck ids stay below 100.
				a_affiliation_data[a_chara_data_list[i]._man_id] = 200 + a_chara_data_list[i]._affiliation;
			}
		}
	}

	/// <summary>CharaIDをソート用のIDに変換.</summary>
	/// <param name="a_chara_id"></param>
	/// <returns></returns>
	public static int CharaId2SortId(int a_chara_id)
	{
		// Player ids get 100000 added and all other ids 400000, so every player precedes every
		// other id in ascending order. Player 3001 becomes 103001 and NPC 5 becomes 400005.
		StdChara.CHARA_TYPE type = GetCharaType(a_chara_id);
		if (type == StdChara.CHARA_TYPE.PLAYER)
		{
			return a_chara_id + 100000;
		}
		else
		{
			return a_chara_id + 400000;
		}
	}

	/// <summary>SortIDをCharaIDに変換.</summary>
	/// <param name="a_sort_id"></param>
	/// <returns></returns>
	public static int SortId2CharaId(int a_sort_id)
	{
		// The remainder removes either offset, so 103001 and 400005 give back 3001 and 5. This
		// round trip holds only while chara ids stay below 100000.
		return a_sort_id % 100000;
	}

	/// <summary>次のランクに到達するために必要な経験値を計算.</summary>
	/// <param name="a_exp">現在の経験値.</param>
	/// <returns>-1のとき上限.</returns>
	public static int GetNextRarityExp(int a_exp)
	{
		// Takes the growth row that GetGrowRarityData_fromExp returns for this exp. That row's
		// _exp_max is the exp the character must reach to move on.
		GameLib.RarityData now_rarity_growdata = GameLib.GameMgr.GetInstance().GetGrowRarityData_fromExp(a_exp);
		// At the top rarity and rank, IsRankUp returns NONE and -1 is returned instead of an
		// amount.
		if (IsRankUp((StdChara.RARITY)now_rarity_growdata._rarity, now_rarity_growdata._rank) == StdChara.AWAKE_RESULT.NONE)
		{
			return -1;
		}
		// Otherwise the remaining exp is the row maximum minus the current exp: a maximum of 1200
		// and exp of 950 give 250.
		return now_rarity_growdata._exp_max - a_exp;
	}

	/// <summary>寄宿スキルのランク上限を超えるかを確認.</summary>
	/// <param name="a_rarity">キャラレア</param>
	/// <param name="a_rank">キャラランク</param>
	/// <param name="a_add_rank">加算するランク</param>
	/// <returns>上限かフラグ</returns>
	public static StdChara.AWAKE_RESULT IsRankUp(StdChara.RARITY a_rarity, int a_rank, int a_add_rank = 1)
	{
		// The character is capped only when both rank and rarity have reached their constant
		// maxima. Each constant is parsed from text on every call.
		if (a_rank >= int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RANK)) && (int)a_rarity >= int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RARITY)))
		{
			// 現在が最大
			return StdChara.AWAKE_RESULT.NONE;
		}

		// Example with a max rank of 5 and rarity below the cap: rank 5 plus 1 gives 6 > 5, so
		// RARITY_UP, while rank 3 gives RANK_UP. At max rarity with rank below max, the result is
		// RANK_UP whatever a_add_rank is.
		if (a_add_rank > 0)
		{
			if ((int)a_rarity < int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RARITY)) && a_rank + a_add_rank > int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RANK)))
			{
				// レアリティアップ
				return StdChara.AWAKE_RESULT.RARITY_UP;
			}
			else
			{
				// ランクアップ
				return StdChara.AWAKE_RESULT.RANK_UP;
			}
		}

		// An a_add_rank of 0 or less returns NONE, meaning no change.
		return StdChara.AWAKE_RESULT.NONE;
	}

	/// <summary>寄宿ランク上昇後のレアリティ、ランク、EXP、最大EXP取得.</summary>
	/// <param name="a_rarity">キャラレア</param>
	/// <param name="a_rank">キャラランク</param>
	/// <param name="a_exp">キャラEXP</param>
	/// <param name="a_add_exp">加算するEXP</param>
	/// <returns>{"rarity" : キャラレア, "rank" : キャラランク, "exp" : 現在のランクEXP, "exp_max" : 最大EXP}</returns>
	public static Dictionary<string, int> GetRankupRarity(int a_rarity, int a_rank, int a_exp = 0, int a_add_exp = 0)
	{
		// Defaults echo the inputs, and exp_max also starts as a_exp. A capped character therefore
		// gets exp and exp_max both equal to its current exp, with a_add_exp ignored.
		Dictionary<string, int> results = new Dictionary<string, int>();
		results["rarity"] = a_rarity;
		results["rank"] = a_rank;
		results["exp"] = a_exp;
		results["exp_max"] = a_exp;

		// The cap check uses IsRankUp's default of one added rank; only NONE stops here.
		if (IsRankUp((StdChara.RARITY)a_rarity, a_rank) == StdChara.AWAKE_RESULT.NONE)
		{
			// ランクアップなしで処理を中止
			return results;
		}

		// The new rarity, rank and exp_max all come from one lookup on the summed exp, not from
		// stepping rank by rank.
		int total_exp = a_exp + a_add_exp;
		GameLib.RarityData growdata = GameLib.GameMgr.GetInstance().GetGrowRarityData_fromExp(total_exp);
		results["rarity"] = growdata._rarity;
		results["rank"] = growdata._rank;
		results["exp"] = total_exp;
		results["exp_max"] = growdata._exp_max;

		return results;
	}

	/// <summary>ランク上昇後のレアリティ、ランク、EXP、最大EXP取得.</summary>
	/// <param name="a_rarity">キャラレア</param>
	/// <param name="a_rank">キャラランク</param>
	/// <param name="a_add_rank">加算するランク</param>
	/// <returns>null:取得失敗</returns>
	public static Dictionary<string, object> GetRankupRarity(StdChara.RARITY a_rarity, int a_rank, int a_add_rank = 1)
	{
		// The object-valued dictionary stores "rarity" as a boxed RARITY and "rank" as a boxed
		// int, so callers must cast each entry to that type.
		Dictionary<string, object> results = new Dictionary<string, object>();
		results["rarity"] = a_rarity;
		results["rank"] = a_rank;

		// Same cap test as IsRankUp; when capped, the inputs are returned unchanged.
		if (a_rank >= int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RANK)) && (int)a_rarity >= int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RARITY)))
		{
			// 現在が最大
			return results;
		}

		if (a_add_rank > 0)
		{
			// A rarity-up moves to the next RARITY number and resets rank to 1, whatever
			// a_add_rank was. For example, LEGEND at max rank with one added rank becomes VENUS
			// rank 1 when LEGEND is below the rarity cap.
			if ((int)a_rarity < int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RARITY)) && a_rank + a_add_rank > int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RANK)))
			{
				// レアリティアップ
				results["rarity"] = (StdChara.RARITY)((int)a_rarity + 1);
				results["rank"] = 1;
			}
			else
			{
				// ランクアップ
				results["rank"] = a_rank + a_add_rank;
			}
		}
		// With a_add_rank of 0 or less, the dictionary still holds the inputs.
		return results;
	}

	/// <summary>ロードレベル.</summary>
	/// <param name="a_man_id">Man identifier.</param>
	/// <param name="a_menu">A menu.</param>
	/// <param name="a_interval">A interval.</param>
	/// <param name="a_interval_out">A interval out.</param>
	public static void LoadLevel(int a_man_id, CharaMenu.MENU a_menu = CharaMenu.MENU.STATUS, float a_interval = 0.5f, float a_interval_out = -1f)
	{
		// Unknown man ids return before any static is touched, so the previous selection stays in
		// place.
		if (GameMgr.GetInstance().GetCharaData(a_man_id) == null)
		{
			return;
		}

		// The chosen character and menu go into the statics before the scene load starts.
		_man_id = a_man_id;
		_select_menu = a_menu;

		// Whether this is the first visit depends on the read flag of the fixed scenario
		// SCENARIO_CHARA; a missing record counts as unread.
		Adv.StdAdv.ScenarioUserInfo info = GameMgr.GetInstance().GetScenarioUserInfoData(SCENARIO_CHARA);
		if (info == null || info._read_flg == 0)
		{
			// An unread scenario loads through the adventure loader with "chara" and the same fade
			// intervals. Otherwise the fade manager loads "chara" directly.
			Adv.StdAdv.LoadLevel(SCENARIO_CHARA, "chara", a_interval, a_interval_out);
		}
		else
		{
			FadeManager.Instance.LoadLevel("chara", a_interval, a_interval_out);
		}
	}

	#region クラス(キャラ詳細情報)
	/// <summary>キャラの詳細情報クラス.</summary>
	public class CharaDataEx
	{
		/// <summary>
		/// Results of the equip check. IsEquipSkill itself returns only POSSIBLE and
		/// IMPOSSIBLE_SAME.
		/// </summary>
		public enum EQUIP
		{
			POSSIBLE = 0,
			IMPOSSIBLE_SPACE = 1,
			IMPOSSIBLE_RARITY = 2,
			IMPOSSIBLE_SAME = 3
		}

		public int _user_id;				// ユーザーID
		public int _man_id;					// キャラDBの管理ID
		public string _global_man_id;		// キャラDBの管理ID(String型)
		/// <summary>
		/// -1 means no worker id was supplied; the constructor sets it from "work_man_id" when
		/// present.
		/// </summary>
		public int _work_man_id = -1;		// 働かせているスタッフのID
		public int _chara_id;				// キャラデータID
		public int _type;					// パラメータタイプ
		public int _rarity;					// レアリティ
		public int _rank;					// ランク
		public int _rank_exp;				// ランク到達率
		public int _rank_exp_start;			// ランク到達率(開始値)
		/// <summary>
		/// Kept protected so reads go through GetCondition and GetConditionTime, which refresh it
		/// first for players.
		/// </summary>
		protected int _condition;			// コンディション
		protected string _condition_time;	// コンディション最終回復時刻
		protected int _injury;				// 怪我回復
		/// <summary>
		/// Read through GetInjury and GetInjuryTime, which run UpdateInjury before returning it.
		/// </summary>
		protected string _injury_time;		// 怪我回復最終回復時刻
		public int _captain;				// キャプテンフラグ
		public int _rental;					// レンタルフラグ
		public int _favorite;				// お気に入りフラグ
		public int _max_lv;					// 最大レベル
		/// <summary>
		/// The per-rarity cap that the four capped stats use until IsRarityMax holds; GetParamMax
		/// also returns it for unknown indexes.
		/// </summary>
		protected int _max_param_rarity;	// レアリティ別の最大パラメーター
		/// <summary>
		/// Four entries, shoot to technic, read only when IsRarityMax is true. The keyed
		/// constructor path leaves it null for rarities below the rarity constant, where the
		/// getters do not read it.
		/// </summary>
		protected Dictionary<int, int> _max_param;					// 最大パラメーター
		public int _lv;						// レベル
		public int _exp;					// 経験値
		/// <summary>
		/// Nine entries keyed 0 to 8 in the order listed. The _shoot to _clubhouse properties, the
		/// stat sorts and the limit checks all read through it.
		/// </summary>
		public Dictionary<int, int> _param;			// シュート/ドリブル/パス/ディフェンス/スタミナ/回復/会社/競技場/クラブハウス
		/// <summary>
		/// The starting point that ChangeAppearance rebuilds _param from, together with training
		/// and board values.
		/// </summary>
		public Dictionary<int, int> _base_param;	// 基礎パラメーター
		public int _fan;					// ファン
		/// <summary>
		/// Snapshot parsed from one "|"-separated text value; see BackParam.
		/// </summary>
		public BackParam _back_param;		// バックアップ
		public int _pose;					// ポーズ
		public int _costume;				// 衣装
		public string _get_time;			// 取得日時
		public string _update_time;			// 最終更新日時

		/// <summary>
		/// -1 means no lounge; SortCharaData's lounge filter compares against this.
		/// </summary>
		public int _house_id = -1;			// ラウンジ番号(招待ポイント用)

		public int _offense = -1;			// 攻撃参加フラグ
		public int _defense = -1;			// 守備参加フラグ

		public int _init_offense = -1;		// 編成時の初期設定：攻撃参加フラグ
		public int _init_defense = -1;		// 編成時の初期設定：守備参加フラグ

		public int _league_game;			// リーグ出場時間
		public int _league_get_point;		// リーグ獲得ポイント
		public int _league_shoot;			// リーグシュート数

		public int _exhibition_game;		// 親善戦出場時間
		public int _exhibition_get_point;	// 親善戦獲得ポイント
		public int _exhibition_shoot;		// 親善戦シュート数

		public SkillData _venus_skill;			// ビーナススキル

		/// <summary>
		/// The constructor adds one entry per skill row, including null entries when
		/// SkillData.CreateSkillData returns null for a row.
		/// </summary>
		public List<SkillData> _lern_skill = new List<SkillData>();	// 編成中の寄宿スキル
		/// <summary>
		/// -1 until "ai_skill_use_per" is present in the data.
		/// </summary>
		public int _ai_skill_use_per = -1;	// 自動発動率

		/// <summary>
		/// Reachable only through GetLeagueManId and SetLeagueManId; the constructor never sets it,
		/// so it starts at 0.
		/// </summary>
		private int _league_man_id;		// リーグデータ上のID

		public StdChara.TypeData _type_data;						// タイプマスター情報@m_char.type
		public StdChara.AppearanceData _now_appearance_data;		// 現在の外見情報@m_char.pose + @m_char.costume
		/// <summary>
		/// Keys are four-digit pose/costume strings from CharaFormat, such as "0102"; "0000" is the
		/// base appearance.
		/// </summary>
		public Dictionary<string, StdChara.AppearanceData> _appearance_data;	// 取得外見リスト@m_char.man_id + @m_app_info.chara_id + @m_app_info.pose + @m_app_info.costume
		public Dictionary<int, int> _appearance_param;				// 外見パラメーター
		public Dictionary<int, int> _training_param;				// 選手育成パラメーター
		public Dictionary<int, int> _board_param;			// キック場加算値
		public Dictionary<int, int> _skill_param;					// 寄宿パラメーター
		public Dictionary<int, int> _limit_over_param;				// 限界突破パラメーター

		/// <summary>
		/// Set to true once name, readings and item lists are filled, either from local master data
		/// or from "name" in the data.
		/// </summary>
		public bool _flg_chara_data_m;	// 以下の情報を取得しているかのフラグ
		public string _name;			// キャラ名		M.person_name
		public string _furigana;		// キャラのふりがな M.kana
		public string _ruby;			// キャラのふりがな M.sort_key
		public List<int> _good_item;	// 好きな物		M.good_item[item_id]
		public List<int> _hate_item;	// 嫌いな物		M.bad_item[item_id]

		public bool _flg_chara_affiliation;			// 所属フラグ
		public int _affiliation;					// 所属状態
		public int _affiliation_position;			// ポジション
		public int _affiliation_position_index;		// ポジション番号
		/// <summary>
		/// -1 when position_no was absent. The affiliation sorts treat -1 as 99.
		/// </summary>
		public int _affiliation_position_no;		// ポジション番号を並び順に変換して取得

		public bool _flg_chara_proper;				// 適性情報フラグ
		/// <summary>
		/// Keys position1 to position10. The IsGood* getters and PrecomputeFilter read it.
		/// </summary>
		public Dictionary<string, int> _proper;		// 辞書：position1〜position10
		public Dictionary<string, int> _proper_chara;	// 辞書：position1〜position10
		public Dictionary<string, int> _proper_type;	// 辞書：position1〜position10

		public bool _flg_chara_skill;	// 寄宿スキルフラグ

		public int _new_scenario_num;	// 新規シナリオ数
		public int _expedition_join;	// 遠征参加フラグ
		public int _extra_awake_pt;		// リミット解放ストックポイント

		/// <summary>
		/// One bit per FILTER value, set by PrecomputeFilter as 1 &lt;&lt; (int)FILTER. Bit 0 (ALL)
		/// is never set, and bits are only ever OR'ed in.
		/// </summary>
		public uint _filter = 0;	// キャラソートフィルター情報

		public CharaDataEx() { }

		/// <summary>ゲームサーバのデータから作る.</summary>
		/// <param name="a_data">キャラ情報.</param>
		/// <param name="a_local_data_flg">マスター情報をローカルから取得するか.</param>
		public CharaDataEx(Dictionary<string, object> a_data, bool a_local_data_flg = true)
		{
			// パラメーター名(シュート/ドリブル/パス/ディフェンス/スタミナ/回復/会社/競技場/クラブハウス)
			string[] param_keys = new string[] {
				"shoot", "dribble", "pass", "technic", "stamina",
				"recovery", "company", "stadium", "clubhouse"
			};

			// The "_" key selects the compressed form, a single comma list read by position with
			// 98 columns (indexes 0 to 97). A shifted column misassigns every later field, and too
			// few columns throw IndexOutOfRangeException.
			if (a_data.ContainsKey("_"))
			{
				// 圧縮形式
				string[] values = a_data["_"].ToString().Split(',');
				int index = 0;
				this._user_id = int.Parse(values[index++]);
				this._man_id = int.Parse(values[index++]);
				this._chara_id = int.Parse(values[index++]);
				this._type = int.Parse(values[index++]);
				this._rarity = int.Parse(values[index++]);
				this._rank = int.Parse(values[index++]);
				this._rank_exp = int.Parse(values[index++]);
				this._rank_exp_start = int.Parse(values[index++]);
				// Column 8 is passed over without being stored.
				index++;
				this._condition = int.Parse(values[index++]);
				// Time columns are kept as raw strings; empty ones become null at the end of this
				// branch.
				this._condition_time = values[index++];
				this._injury = int.Parse(values[index++]);
				this._injury_time = values[index++];
				this._captain = int.Parse(values[index++]);
				this._rental = int.Parse(values[index++]);
				this._favorite = int.Parse(values[index++]);
				this._max_lv = int.Parse(values[index++]);
				this._max_param_rarity = int.Parse(values[index++]);
				this._lv = int.Parse(values[index++]);
				this._exp = int.Parse(values[index++]);

				this._param = new Dictionary<int, int>();
				// Columns 20 to 28 hold the nine stats in _param order.
				for (int i = 0; i < 9; i++)
				{
					this._param[i] = int.Parse(values[index++]);
				}
				this._fan = int.Parse(values[index++]);

				this._training_param = new Dictionary<int, int>();
				// Only four training columns (shoot to technic) and five board columns (shoot to
				// stamina) follow. GetTrainingParam and GetBoardParam therefore return 0 for
				// higher indexes.
				for (int i = 0; i < 4; i++)
				{
					this._training_param[i] = int.Parse(values[index++]);
				}

				this._board_param = new Dictionary<int, int>();
				for (int i = 0; i < 5; i++)
				{
					this._board_param[i] = int.Parse(values[index++]);
				}

				// BackParam gets a single column and splits it on "|" itself, so that column
				// cannot contain commas.
				this._back_param = new StdChara.BackParam(values[index++]);
				this._pose = int.Parse(values[index++]);
				this._costume = int.Parse(values[index++]);
				this._get_time = values[index++];
				this._update_time = values[index++];
				this._league_game = int.Parse(values[index++]);
				this._league_get_point = int.Parse(values[index++]);
				this._league_shoot = int.Parse(values[index++]);
				this._exhibition_game = int.Parse(values[index++]);
				this._exhibition_get_point = int.Parse(values[index++]);
				this._exhibition_shoot = int.Parse(values[index++]);
				this._house_id = int.Parse(values[index++]);
				this._new_scenario_num = int.Parse(values[index++]);
				this._expedition_join = int.Parse(values[index++]);

				this._base_param = new Dictionary<int, int>();
				// Columns 53 to 61 are the base stats; the nine after them, 62 to 70, are passed
				// over.
				for (int i = 0; i < 9; i++)
				{
					this._base_param[i] = int.Parse(values[index++]);
				}

				// 未使用の9項目を読み飛ばす
				index += 9;

				// Limit-over, appearance and skill stats fill columns 71 to 97, nine each, in that
				// order.
				this._limit_over_param = new Dictionary<int, int>();
				for (int i = 0; i < 9; i++)
				{
					this._limit_over_param[i] = int.Parse(values[index++]);
				}

				this._appearance_param = new Dictionary<int, int>();
				for (int i = 0; i < 9; i++)
				{
					this._appearance_param[i] = int.Parse(values[index++]);
				}

				this._skill_param = new Dictionary<int, int>();
				for (int i = 0; i < 9; i++)
				{
					this._skill_param[i] = int.Parse(values[index++]);
				}

				if (a_data.ContainsKey("_app_list"))
				{
					this._appearance_data = new Dictionary<string, StdChara.AppearanceData>();
					// Each "|"-separated row is chara id, pose, costume, favor, skill id, lock,
					// complete. Column 4 goes to SetSkillData, which also loads stats and stages
					// from master data.
					List<string> app_list = Common.SplitText(a_data["_app_list"].ToString(), "|");
					foreach (string app_row in app_list)
					{
						string[] cols = app_row.Split(',');
						StdChara.AppearanceData app_data = new StdChara.AppearanceData(
							int.Parse(cols[0]),
							int.Parse(cols[1]),
							int.Parse(cols[2]),
							int.Parse(cols[3]),
							int.Parse(cols[5]),
							int.Parse(cols[6]));
						app_data.SetSkillData(int.Parse(cols[4]), -1, this);
						// Rows are keyed by pose and costume only, so a later row with the same
						// pair replaces the earlier one.
						string key = StdChara.CharaFormat(int.Parse(cols[1]), int.Parse(cols[2]));
						this._appearance_data[key] = app_data;
					}
				}

				if (a_data.ContainsKey("_lern_skill"))
				{
					this._flg_chara_skill = true;
					this._lern_skill = new List<SkillData>();
					// Each row is skill id, man id, frame, lern and lern rarity, repacked into the
					// dictionary shape that CreateSkillData takes in the keyed form too.
					List<string> skill_list = Common.SplitText(a_data["_lern_skill"].ToString(), "|");
					foreach (string skill_row in skill_list)
					{
						string[] cols = skill_row.Split(',');
						Dictionary<string, object> skill_dic = new Dictionary<string, object>();
						skill_dic["skill_id"] = int.Parse(cols[0]);
						skill_dic["man_id"] = int.Parse(cols[1]);
						skill_dic["frame"] = int.Parse(cols[2]);
						skill_dic["lern"] = int.Parse(cols[3]);
						skill_dic["lern_rarity"] = int.Parse(cols[4]);
						SkillData skill_data = SkillData.CreateSkillData(skill_dic, true);
						if (skill_data != null)
						{
							skill_data.SetCharaData(this);
						}
						// The result is added even when null, so the slot count matches the row
						// count.
						this._lern_skill.Add(skill_data);
					}
				}

				this._max_param = new Dictionary<int, int>();
				// Only the four capped stats get per-stat maxima. Without "_max_param", all four
				// use the rarity cap.
				if (a_data.ContainsKey("_max_param"))
				{
					string[] cols = a_data["_max_param"].ToString().Split(',');
					for (int i = 0; i < 4; i++)
					{
						this._max_param[i] = int.Parse(cols[i]);
					}
				}
				else
				{
					for (int i = 0; i < 4; i++)
					{
						this._max_param[i] = this._max_param_rarity;
					}
				}

				if (a_data.ContainsKey("_affiliation"))
				{
					// Four columns: affiliation, position, position index and position number.
					// Without this key, _flg_chara_affiliation stays false.
					string[] cols = a_data["_affiliation"].ToString().Split(',');
					this._flg_chara_affiliation = true;
					this._affiliation = int.Parse(cols[0]);
					this._affiliation_position = int.Parse(cols[1]);
					this._affiliation_position_index = int.Parse(cols[2]);
					this._affiliation_position_no = int.Parse(cols[3]);
				}

				// Empty times become null, so GetConditionTime and GetInjuryTime return null for
				// "no time" in both input forms, and the condition sorts read that as 0.
				if (string.IsNullOrEmpty(this._condition_time))
				{
					this._condition_time = null;
				}
				if (string.IsNullOrEmpty(this._injury_time))
				{
					this._injury_time = null;
				}
			}
			else
			{
				// The keyed form expects boxed ints. Each (int) cast throws InvalidCastException
				// on any other boxed type, and a missing key throws KeyNotFoundException.
				this._user_id = (int)a_data["user_id"];
				this._man_id = (int)a_data["man_id"];
				this._chara_id = (int)a_data["chara_id"];
				this._type = (int)a_data["type"];
				this._rarity = (int)a_data["rarity"];
				this._rank = (int)a_data["rank"];
				this._rank_exp = (int)a_data["rank_exp"];
				this._rank_exp_start = (int)a_data["rank_exp_start"];
				this._condition = (int)a_data["condition"];
				// Null time values stay null rather than becoming text.
				this._condition_time = a_data["condition_time"] == null ? null : a_data["condition_time"].ToString();
				this._injury = (int)a_data["injury"];
				this._injury_time = a_data["injury_time"] == null ? null : a_data["injury_time"].ToString();
				this._captain = (int)a_data["captain"];
				this._rental = (int)a_data["rental"];
				this._favorite = (int)a_data["favorite"];
				this._max_lv = (int)a_data["max_lv"];
				this._max_param_rarity = (int)a_data["max_param"];
				// Per-stat maxima are read only above the rarity constant, and missing "max_*"
				// keys fall back to the rarity cap. At exactly that rarity, local master data
				// fills _max_param further down.
				if (this._rarity > int.Parse(Def.GetConstData(Def.MAX_CHARA_RARITY)))
				{
					this._max_param = new Dictionary<int, int>();
					for (int i = 0; i < 4; i++)
					{
						string key = "max_" + param_keys[i];
						this._max_param[i] = a_data.ContainsKey(key) ? int.Parse(a_data[key].ToString()) : this._max_param_rarity;
					}
				}
				this._lv = (int)a_data["lv"];
				this._exp = (int)a_data["exp"];

				this._param = new Dictionary<int, int>();
				for (int i = 0; i < 9; i++)
				{
					this._param[i] = (int)a_data[param_keys[i]];
				}
				this._fan = (int)a_data["fan"];

				// Training and board entries exist only when their shoot key is present. Otherwise
				// they stay null and the getters return 0.
				if (a_data.ContainsKey("training_shoot"))
				{
					this._training_param = new Dictionary<int, int>();
					for (int i = 0; i < 4; i++)
					{
						this._training_param[i] = (int)a_data["training_" + param_keys[i]];
					}
				}

				if (a_data.ContainsKey("board_shoot"))
				{
					this._board_param = new Dictionary<int, int>();
					for (int i = 0; i < 5; i++)
					{
						this._board_param[i] = (int)a_data["board_" + param_keys[i]];
					}
				}

				// The raw object is handed over. BackParam leaves all fields 0 on null, empty
				// text, or any split count other than 16.
				this._back_param = new StdChara.BackParam(a_data["back_param"]);
				this._pose = (int)a_data["pose"];
				this._costume = (int)a_data["costume"];
				// Unlike the condition and injury times, a null acquisition time becomes
				// string.Empty.
				this._get_time = a_data["get_time"] == null ? string.Empty : a_data["get_time"].ToString();
				this._update_time = a_data["update_time"] == null ? string.Empty : a_data["update_time"].ToString();
				this._league_game = (int)a_data["league_game"];
				this._league_get_point = (int)a_data["league_get_point"];
				this._league_shoot = (int)a_data["league_shoot"];
				this._exhibition_game = (int)a_data["exhibition_game"];
				this._exhibition_get_point = (int)a_data["exhibition_get_point"];
				this._exhibition_shoot = (int)a_data["exhibition_shoot"];
				// "house" is optional; without it _house_id keeps -1.
				if (a_data.ContainsKey("house"))
				{
					this._house_id = (int)a_data["house"];
				}

				this._base_param = new Dictionary<int, int>();
				for (int i = 0; i < 9; i++)
				{
					this._base_param[i] = (int)a_data["base_" + param_keys[i]];
				}
			}

			// From here on, both input forms share the optional keys.
			if (a_data.ContainsKey("work_man_id"))
			{
				this._work_man_id = (int)a_data["work_man_id"];
			}
			if (a_data.ContainsKey("global_man_id"))
			{
				this._global_man_id = a_data["global_man_id"].ToString();
			}

			// ビーナススキル
			if (this._rarity >= int.Parse(Def.GetConstData(Def.MAX_CHARA_RARITY_LIMIT)))
			{
				// Characters at or above MAX_CHARA_RARITY_LIMIT get the venus skill named in their
				// master entry. GetCharaMasterData must return an entry for _chara_id here.
				this._venus_skill = GameMgr.GetInstance().GetSkillData(GameMgr.GetInstance().GetCharaMasterData(this._chara_id)._venus_skill_id);
			}

			// タイプ情報
			if (a_data.ContainsKey("type_data"))
			{
				// "type_data" carries the type inline, and "rest_type" looks it up by _type. With
				// neither, _type_data stays null, and the rest_proper branch below needs it.
				this._type_data = new StdChara.TypeData((Dictionary<string, object>)a_data["type_data"]);
			}
			else if (a_data.ContainsKey("rest_type"))
			{
				this._type_data = GameMgr.GetInstance().GetGrowTypeData(this._type);
			}

			// 外見リスト
			if (a_data.ContainsKey("appearance_list"))
			{
				// Each entry is rebuilt with this character attached and stored under its own
				// pose/costume key; the outer keys of "appearance_list" are not kept.
				this._appearance_data = new Dictionary<string, StdChara.AppearanceData>();
				Dictionary<string, object> app_list = a_data["appearance_list"] as Dictionary<string, object>;
				foreach (string app_key in app_list.Keys)
				{
					Dictionary<string, object> app_dic = app_list[app_key] as Dictionary<string, object>;
					StdChara.AppearanceData app_data = new StdChara.AppearanceData(app_dic, this, true);
					string key = StdChara.CharaFormat(app_data._pose, app_data._costume);
					this._appearance_data[key] = app_data;
				}
			}
			else if (a_data.ContainsKey("rest_app_list"))
			{
				// The compressed form may already have filled the dictionary, so it is reused, and
				// existing entries are kept.
				if (this._appearance_data == null)
				{
					this._appearance_data = new Dictionary<string, StdChara.AppearanceData>();
				}
				if (!this._appearance_data.ContainsKey("0000"))
				{
					// The base appearance "0000" comes from master data with its favor from
					// "base_appearance_favor", or 0 when that key is absent.
					int base_favor = a_data.ContainsKey("base_appearance_favor") ? int.Parse(a_data["base_appearance_favor"].ToString()) : 0;
					this._appearance_data["0000"] = GameMgr.GetInstance().GetAppearanceData(this._chara_id, 0, 0);
					this._appearance_data["0000"]._favor = base_favor;
				}
				string now_key = StdChara.CharaFormat(this._pose, this._costume);
				// The current appearance is added from master data only when it differs from the
				// base and is not already present.
				if (now_key != "0000" && !this._appearance_data.ContainsKey(now_key))
				{
					this._appearance_data[now_key] = GameMgr.GetInstance().GetAppearanceData(this._chara_id, now_key);
				}
			}

			// 現在の外見
			if (a_data.ContainsKey("appearance_data"))
			{
				// The explicit current appearance can override its skill id with
				// "appearance_skill_id"; in that case the skill data is fetched again for the new
				// id.
				this._now_appearance_data = new StdChara.AppearanceData((Dictionary<string, object>)a_data["appearance_data"], this, true);
				if (a_data.ContainsKey("appearance_skill_id"))
				{
					int app_skill_id = int.Parse(a_data["appearance_skill_id"].ToString());
					if (app_skill_id != this._now_appearance_data._skill_id)
					{
						this._now_appearance_data._skill_id = app_skill_id;
						this._now_appearance_data._skill_data = GameMgr.GetInstance().GetSkillData(app_skill_id);
					}
				}
				if (this._appearance_data == null)
				{
					this._appearance_data = new Dictionary<string, StdChara.AppearanceData>();
				}
				// The current appearance is also written into _appearance_data under its
				// Appearance key, replacing any list entry with the same pose and costume.
				this._appearance_data[this._now_appearance_data.Appearance] = this._now_appearance_data;
			}
			else if (a_data.ContainsKey("rest_app"))
			{
				// "rest_app" copies the owned entry for the stored pose and costume. That entry
				// must already exist from one of the appearance lists, or the indexer throws
				// KeyNotFoundException.
				string now_key = StdChara.CharaFormat(this._pose, this._costume);
				StdChara.AppearanceData base_data = this._appearance_data[now_key];
				// A new AppearanceData is built from the fields of the owned entry, and
				// SetSkillData then reloads its skill, stats and stages from master data.
				this._now_appearance_data = new StdChara.AppearanceData(base_data._chara_id, base_data._pose, base_data._costume, base_data._favor, base_data._lock, base_data._complete);
				this._now_appearance_data.SetSkillData(base_data._skill_id, -1, this);
			}

			// Each of these nine-entry blocks is read only when its shoot key is present; the
			// compressed form has already filled them from columns.
			if (a_data.ContainsKey("appearance_shoot"))
			{
				this._appearance_param = new Dictionary<int, int>();
				for (int i = 0; i < 9; i++)
				{
					this._appearance_param[i] = (int)a_data["appearance_" + param_keys[i]];
				}
			}

			if (a_data.ContainsKey("skill_shoot"))
			{
				this._skill_param = new Dictionary<int, int>();
				for (int i = 0; i < 9; i++)
				{
					this._skill_param[i] = (int)a_data["skill_" + param_keys[i]];
				}
			}

			if (a_data.ContainsKey("limit_over_shoot"))
			{
				this._limit_over_param = new Dictionary<int, int>();
				for (int i = 0; i < 9; i++)
				{
					this._limit_over_param[i] = (int)a_data["limit_over_" + param_keys[i]];
				}
			}

			// キャラマスター情報
			if (a_local_data_flg)
			{
				// Local master data supplies name, readings and item lists. A null reading becomes
				// empty, which sorts first by name.
				GameLib.CharaMasterData master_data = GameMgr.GetInstance().GetCharaMasterData(this._chara_id);
				this._flg_chara_data_m = true;
				this._name = master_data._name;
				this._furigana = master_data._furigana;
				this._ruby = master_data._ruby != null ? master_data._ruby : string.Empty;
				// At exactly the rarity constant, the per-stat maxima come from master data,
				// replacing any set earlier.
				if (this._rarity == int.Parse(Def.GetConstData(Def.MAX_CHARA_RARITY)))
				{
					this._max_param = master_data._max_param;
				}
				// Item ids arrive as comma-separated text; any non-numeric part makes int.Parse
				// throw FormatException.
				this._good_item = Common.SplitText(master_data._good_item, ",").ConvertAll<int>((string x) => int.Parse(x));
				this._hate_item = Common.SplitText(master_data._hate_item, ",").ConvertAll<int>((string x) => int.Parse(x));
			}
			else if (a_data.ContainsKey("name"))
			{
				this._flg_chara_data_m = true;
				this._name = a_data["name"].ToString();
				this._furigana = a_data["furigana"].ToString();
				this._ruby = a_data.ContainsKey("ruby") ? a_data["ruby"].ToString() : string.Empty;
				// Items arrive as dictionaries whose values are item ids; their keys are ignored.
				this._good_item = new List<object>(((Dictionary<string, object>)a_data["good_item"]).Values).ConvertAll<int>((object x) => int.Parse(x.ToString()));
				this._hate_item = new List<object>(((Dictionary<string, object>)a_data["hate_item"]).Values).ConvertAll<int>((object x) => int.Parse(x.ToString()));
			}

			// 所属情報
			if (a_data.ContainsKey("affiliation"))
			{
				// The nested dictionary needs "affiliation", "position" and "position_index";
				// "position_no" is optional.
				Dictionary<string, object> affiliation = a_data["affiliation"] as Dictionary<string, object>;
				this._flg_chara_affiliation = true;
				this._affiliation = (int)affiliation["affiliation"];
				this._affiliation_position = (int)affiliation["position"];
				this._affiliation_position_index = (int)affiliation["position_index"];
				if (affiliation.ContainsKey("position_no"))
				{
					this._affiliation_position_no = (int)affiliation["position_no"];
				}
				else
				{
					this._affiliation_position_no = -1;
				}
			}

			// 適性情報
			if (a_data.ContainsKey("proper"))
			{
				this._flg_chara_proper = true;
				Dictionary<string, object> proper = a_data["proper"] as Dictionary<string, object>;
				foreach (string proper_key in proper.Keys)
				{
					// Only "total", "chara" and "type" are read; other keys under "proper" are
					// ignored.
					if (proper_key == "total")
					{
						this._proper = new Dictionary<string, int>();
						Dictionary<string, object> values = proper[proper_key] as Dictionary<string, object>;
						foreach (string position_id in values.Keys)
						{
							this._proper[position_id] = (int)values[position_id];
						}
					}
					else if (proper_key == "chara")
					{
						this._proper_chara = new Dictionary<string, int>();
						Dictionary<string, object> values = proper[proper_key] as Dictionary<string, object>;
						foreach (string position_id in values.Keys)
						{
							this._proper_chara[position_id] = (int)values[position_id];
						}
					}
					else if (proper_key == "type")
					{
						this._proper_type = new Dictionary<string, int>();
						Dictionary<string, object> values = proper[proper_key] as Dictionary<string, object>;
						foreach (string position_id in values.Keys)
						{
							this._proper_type[position_id] = (int)values[position_id];
						}
					}
				}
			}
			else if (a_data.ContainsKey("rest_proper"))
			{
				// Without server aptitude, the totals and type values copy the type master's
				// aptitude and the character part is 0. This needs _type_data from "type_data" or
				// "rest_type".
				this._flg_chara_proper = true;
				this._proper = new Dictionary<string, int>();
				this._proper_chara = new Dictionary<string, int>();
				this._proper_type = new Dictionary<string, int>();
				foreach (string position_id in this._type_data._proper.Keys)
				{
					this._proper[position_id] = this._type_data._proper[position_id];
					this._proper_chara[position_id] = 0;
					this._proper_type[position_id] = this._type_data._proper[position_id];
				}
			}

			// 寄宿スキル
			if (a_data.ContainsKey("lern_skill"))
			{
				this._flg_chara_skill = true;
				this._lern_skill = new List<SkillData>();
				// Each nested entry is passed whole to CreateSkillData; null results are kept as
				// slots, as in the compressed form.
				Dictionary<string, object> skill_list = a_data["lern_skill"] as Dictionary<string, object>;
				foreach (string skill_key in skill_list.Keys)
				{
					Dictionary<string, object> skill_dic = skill_list[skill_key] as Dictionary<string, object>;
					SkillData skill_data = SkillData.CreateSkillData(skill_dic, true);
					if (skill_data != null)
					{
						skill_data.SetCharaData(this);
					}
					this._lern_skill.Add(skill_data);
				}
			}

			if (a_data.ContainsKey("new_scenario_num"))
			{
				this._new_scenario_num = (int)a_data["new_scenario_num"];
			}
			if (a_data.ContainsKey("expedition_join"))
			{
				this._expedition_join = (int)a_data["expedition_join"];
			}
			if (a_data.ContainsKey("ai_skill_use_per"))
			{
				this._ai_skill_use_per = (int)a_data["ai_skill_use_per"];
			}
		}

		/// <summary>リーグデータ上のIDを取得.</summary>
		/// <returns>リーグデータ上のID.</returns>
		public int GetLeagueManId()
		{
			return this._league_man_id;
		}

		/// <summary>リーグデータ上のIDを設定.</summary>
		/// <param name="league_man_id">リーグデータ上のID.</param>
		public void SetLeagueManId(int league_man_id)
		{
			this._league_man_id = league_man_id;
		}

		/// <summary>基本外見の好感度.</summary>
		public int favor
		{
			// Throws KeyNotFoundException when the base appearance "0000" is not in
			// _appearance_data.
			get { return this._appearance_data[StdChara.CharaFormat(0, 0)]._favor; }
		}

		/// <summary>指定の外見情報を取得.</summary>
		/// <param name="pose">姿勢.</param>
		/// <param name="costume">衣装.</param>
		/// <returns>外見情報(未所持の場合null).</returns>
		public StdChara.AppearanceData GetAppearanceData(int pose, int costume)
		{
			// Returns null rather than throwing for an appearance the character does not own.
			string key = StdChara.CharaFormat(pose, costume);
			if (this._appearance_data.ContainsKey(key))
			{
				return this._appearance_data[key];
			}
			return null;
		}

		/// <summary>ユニフォームIDを取得.</summary>
		/// <param name="uniform_index">ユニフォーム種別.</param>
		/// <returns>ユニフォームID.</returns>
		public int GetUniformId(CHARA_UNIFORM_INDEX uniform_index = CHARA_UNIFORM_INDEX.NORMAL)
		{
			// Returns 0 when no current appearance is set.
			if (this._now_appearance_data != null)
			{
				return this._now_appearance_data.GetUniformId(uniform_index);
			}
			return 0;
		}

		/// <summary>デバッグ用にパラメーターを複製する.</summary>
		/// <param name="src">複製元.</param>
		public void CopyParamDebug(StdChara.CharaDataEx src)
		{
			// Stats are copied through the _param-backed properties, so this._param must already
			// exist. The skill list and current appearance are assigned by reference, so both
			// characters then share the same objects.
			this._name = "メカ:" + src._name;
			this._chara_id = src._chara_id;
			this._costume = src._costume;
			this._pose = src._pose;
			this._shoot = src._shoot;
			this._dribble = src._dribble;
			this._pass = src._pass;
			this._technic = src._technic;
			this._stamina = src._stamina;
			this._lern_skill = src._lern_skill;
			this._now_appearance_data = src._now_appearance_data;
		}

		#region スコープ制限対応(参照用)
		/// <summary>
		/// The nine properties map _param indexes 0 to 8 as shoot, dribble, pass, technic, stamina,
		/// recovery, company, stadium and clubhouse; reads and writes go straight to the
		/// dictionary.
		/// </summary>
		public int _shoot
		{
			get { return this._param[0]; }
			set { this._param[0] = value; }
		}
		public int _dribble
		{
			get { return this._param[1]; }
			set { this._param[1] = value; }
		}
		public int _pass
		{
			get { return this._param[2]; }
			set { this._param[2] = value; }
		}
		public int _technic
		{
			get { return this._param[3]; }
			set { this._param[3] = value; }
		}
		public int _stamina
		{
			get { return this._param[4]; }
			set { this._param[4] = value; }
		}
		public int _recovery
		{
			get { return this._param[5]; }
			set { this._param[5] = value; }
		}
		public int _company
		{
			get { return this._param[6]; }
			set { this._param[6] = value; }
		}
		public int _stadium
		{
			get { return this._param[7]; }
			set { this._param[7] = value; }
		}
		public int _clubhouse
		{
			get { return this._param[8]; }
			set { this._param[8] = value; }
		}
		// 最大値
		public int _max_shoot { get { return this.IsRarityMax() ? this._max_param[0] : this._max_param_rarity; } }
		/// <summary>
		/// The four capped stats use their own maxima only when IsRarityMax holds. The other five
		/// share MAX_CHARA_PARAM, parsed from text on each read.
		/// </summary>
		public int _max_dribble { get { return this.IsRarityMax() ? this._max_param[1] : this._max_param_rarity; } }
		public int _max_pass { get { return this.IsRarityMax() ? this._max_param[2] : this._max_param_rarity; } }
		public int _max_technic { get { return this.IsRarityMax() ? this._max_param[3] : this._max_param_rarity; } }
		public int _max_stamina { get { return Int32.Parse(Def.GetConstData(Def.MAX_CHARA_PARAM)); } }
		public int _max_recovery { get { return Int32.Parse(Def.GetConstData(Def.MAX_CHARA_PARAM)); } }
		public int _max_company { get { return Int32.Parse(Def.GetConstData(Def.MAX_CHARA_PARAM)); } }
		public int _max_stadium { get { return Int32.Parse(Def.GetConstData(Def.MAX_CHARA_PARAM)); } }
		public int _max_clubhouse { get { return Int32.Parse(Def.GetConstData(Def.MAX_CHARA_PARAM)); } }
		#endregion

		/// <summary>指定されたパラメーターの最大値を取得.</summary>
		/// <param name="a_param">パラメーター.</param>
		/// <returns>最大値.</returns>
		public int GetParamMax(int a_param)
		{
			// An index of 9 or above, or a negative one, falls back to the rarity cap.
			if (a_param == 0) { return this._max_shoot; }
			if (a_param == 1) { return this._max_dribble; }
			if (a_param == 2) { return this._max_pass; }
			if (a_param == 3) { return this._max_technic; }
			if (a_param == 4) { return this._max_stamina; }
			if (a_param == 5) { return this._max_recovery; }
			if (a_param == 6) { return this._max_company; }
			if (a_param == 7) { return this._max_stadium; }
			if (a_param == 8) { return this._max_clubhouse; }
			// 想定外
			return _max_param_rarity;
		}
		/// <summary>トレーニング補正を取得.</summary>
		/// <param name="a_param">パラメーター.</param>
		/// <returns>選手育成補正.</returns>
		public int GetTrainingParam(int a_param)
		{
			// A character without training data, or asked for an index past the four stored
			// entries, gets 0.
			if (this._training_param == null)
			{
				return 0;
			}

			if (!this._training_param.ContainsKey(a_param))
			{
				return 0;
			}

			return this._training_param[a_param];
		}

		/// <summary>ボード補正を取得.</summary>
		/// <param name="a_param">パラメーター.</param>
		/// <returns>ボード補正.</returns>
		public int GetBoardParam(int a_param)
		{
			// Board data holds indexes 0 to 4 only, so company, stadium and clubhouse always read
			// 0 here.
			if (this._board_param == null)
			{
				return 0;
			}

			if (!this._board_param.ContainsKey(a_param))
			{
				return 0;
			}

			return this._board_param[a_param];
		}

		/// <summary>指定されたパラメーターが最大値を超えているか.</summary>
		/// <param name="a_param">パラメーター.</param>
		/// <param name="a_value">判定させる値.</param>
		/// <returns>フラグ.</returns>
		public bool IsParamLimit(int a_param, int a_value = 0)
		{
			// An a_value of 0 means "use the current value", so 0 itself cannot be tested. The
			// result is already true at the cap: max 1000 with value 1000 gives true.
			return this.GetParamMax(a_param) <= (a_value == 0 ? this._param[a_param] : a_value);
		}

		/// <summary>指定されたパラメーターが基礎値の最大値を超えているか.</summary>
		/// <param name="a_param">パラメーター.</param>
		/// <param name="a_value">判定させる値.</param>
		/// <returns>フラグ.</returns>
		public bool IsBaseParamLimit(int a_param, int a_value = 0)
		{
			// Same rule, but the default value is base plus training, the part that
			// ChangeAppearance caps.
			return this.GetParamMax(a_param) <= (a_value == 0 ? this._base_param[a_param] + this.GetTrainingParam(a_param) : a_value);
		}

		/// <summary>パラメーターの基準値から上限への余裕値を取得.</summary>
		/// <param name="a_param">パラメーター.</param>
		/// <returns>余裕値.</returns>
		public int GetParamLimitGrace(int a_param)
		{
			// Floored at 0, so a stat pushed past its cap by board, appearance or skill bonuses
			// gives 0 rather than a negative margin; max 1000 with stat 1030 gives 0.
			return Mathf.Max(0, this.GetParamMax(a_param) - this._param[a_param]);
		}

		/// <summary>パラメーターの基準値から上限への余裕値を取得.</summary>
		/// <param name="a_param">パラメーター.</param>
		/// <param name="a_add">加算値.</param>
		/// <returns>余裕値.</returns>
		public int GetBaseParamLimit(int a_param, int a_add = 0)
		{
			// Example: max 1000, base 900, training 60 and add 50 give min(1000, 1010) = 1000.
			return Mathf.Min(this.GetParamMax(a_param), this._base_param[a_param] + this.GetTrainingParam(a_param) + a_add);
		}

		/// <summary>ランク最大判定.</summary>
		/// <returns>true:最大 false:以下.</returns>
		public bool IsRarityMax()
		{
			// Both the rarity and rank maxima must be reached; only then do the four capped stats
			// switch from the rarity cap to _max_param.
			return this._rarity >= int.Parse(Def.GetConstData(Def.MAX_CHARA_RARITY)) && this._rank >= int.Parse(Def.GetConstData(Def.MAX_CHARA_RANK));
		}

		/// <summary>好きなアイテムかを判定.</summary>
		/// <param name="a_item_id">アイテムID.</param>
		/// <returns>フラグ.</returns>
		public bool IsGoodItem(int a_item_id)
		{
			// Needs _good_item, which is filled only when master info was loaded.
			return (this._good_item.Contains(a_item_id));
		}

		/// <summary>嫌いなアイテムかを判定.</summary>
		/// <param name="a_item_id">アイテムID.</param>
		/// <returns>フラグ.</returns>
		public bool IsHateItem(int a_item_id)
		{
			return (this._hate_item.Contains(a_item_id));
		}

		/// <summary>コンディション取得.</summary>
		/// <returns>コンディション.</returns>
		public int GetCondition()
		{
			// Non-players always report condition 0. For players the value is refreshed first, so
			// each call can change _condition and _condition_time.
			if (CharaType != StdChara.CHARA_TYPE.PLAYER)
			{
				return 0;
			}

			this.UpdateCondition();

			return this._condition;
		}

		/// <summary>コンディション最終更新時刻を取得.</summary>
		/// <returns>コンディション最終更新時刻.</returns>
		public string GetConditionTime()
		{
			// Non-players report no time; for players the refresh runs before the time is
			// returned.
			if (CharaType != StdChara.CHARA_TYPE.PLAYER)
			{
				return null;
			}

			this.UpdateCondition();

			return this._condition_time;
		}

		/// <summary>コンディションを定期経過時間から更新する.</summary>
		/// <returns>更新フラグ(true:更新 / false:未更新 ).</returns>
		public bool UpdateCondition()
		{
			if (CharaType != StdChara.CHARA_TYPE.PLAYER)
			{
				return false;
			}

			int max_condition = Int32.Parse(Def.GetConstData(Def.MAX_CHARA_CONDITION_TIME));
			int interval = Int32.Parse(Def.GetConstData(Def.REC_CHARA_CONDITION_INTERVAL));

			// At or above the maximum nothing is refreshed and false is returned.
			if (this._condition >= max_condition)
			{
				return false;
			}

			// The condition and its time are passed by reference, so Common.updateCure can change
			// both fields directly.
			return Common.updateCure(ref this._condition, max_condition, ref this._condition_time, interval);
		}

		/// <summary>怪我しているか?.</summary>
		/// <returns>フラグ.</returns>
		public int GetInjury()
		{
			// Same pattern as GetCondition: 0 for non-players, refresh first for players.
			if (CharaType != StdChara.CHARA_TYPE.PLAYER)
			{
				return 0;
			}

			this.UpdateInjury();

			return this._injury;
		}

		/// <summary>怪我しているか.</summary>
		/// <returns>フラグ(true:怪我している / false:怪我していない).</returns>
		public bool IsInjury()
		{
			// Any non-zero injury value, read after the refresh in GetInjury, counts as injured.
			if (this.GetInjury() != 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>怪我最終更新時刻を取得.</summary>
		/// <returns>怪我最終更新時刻.</returns>
		public string GetInjuryTime()
		{
			if (CharaType != StdChara.CHARA_TYPE.PLAYER)
			{
				return null;
			}

			this.UpdateInjury();

			return this._injury_time;
		}

		/// <summary>怪我最終更新時刻を取得.</summary>
		/// <returns>怪我最終更新時刻.</returns>
		public DateTime GetInjuryDateTime()
		{
			// Goes through GetInjuryTime, so the refresh runs before the text is converted.
			return TimeManager.String2DateTime(this.GetInjuryTime());
		}

		/// <summary>怪我状態を定期経過時間から更新する.</summary>
		/// <returns>怪我状態(true:更新 / false:未更新 ).</returns>
		public bool UpdateInjury()
		{
			if (CharaType != StdChara.CHARA_TYPE.PLAYER)
			{
				return false;
			}
			// Zero means no injury, so there is nothing to refresh.
			if (_injury == 0)
			{
				return false;
			}

			// The injury value and its time are passed by reference to Common.updateCureRev with 0
			// as the target and GetInjuryTimeSec as the interval.
			return Common.updateCureRev(ref _injury, 0, ref _injury_time, StdChara.GetInjuryTimeSec((StdChara.RARITY)this._rarity, this._rank, this._lv));
		}

		/// <summary>キャラに対するスキル装着可能か.</summary>
		/// <param name="a_skill_data">装着を試みるスキル情報.</param>
		/// <returns>装着可能かを含む列挙.</returns>
		public StdChara.CharaDataEx.EQUIP IsEquipSkill(SkillData a_skill_data)
		{
			// INFO パッシブスキル対象外
			if (!a_skill_data.IsPassive)
			{
				// Passive skills skip the duplicate check. Other skills are refused when any slot
				// already holds the same skill id.
				foreach (SkillData skill_data in this._lern_skill)
				{
					// INFO 同じスキルを装着してる
					if (skill_data._skill_id == a_skill_data._skill_id)
					{
						return StdChara.CharaDataEx.EQUIP.IMPOSSIBLE_SAME;
					}
				}
			}

			return StdChara.CharaDataEx.EQUIP.POSSIBLE;
		}

		/// <summary>
		/// スキルによるイベント攻略値の強化度合(単位％)を取得.
		/// [override] 杯名(リーグ以外)に対応したイベントIDを指定して
		/// 強化度合を取得する
		/// </summary>
		/// <param name="a_event_id">イベントID.</param>
		/// <param name="a_rental">レンタルによる減少をするかどうか</param>
		/// <returns> イベント攻略値の強化度合(単位％).</returns>
		public int GetSpecialParam_fromSkill(int a_event_id, bool a_rental = false)
		{
			// 合計値格納用.
			int sum = 0;
			// 寄宿スキルスロットのループ.
			foreach (SkillData l_skill_data in this._lern_skill)
			{
				// 寄宿スキルがパッシブスキルのもの以外はスルー.
				if (!l_skill_data.IsPassive) { continue; }
				// スキルのパラメーターから条件と値を取得.
				int l_condition = (l_skill_data.PassiveData._param.ContainsKey(Param.EVENT_ID)) ? l_skill_data.PassiveData._param[Param.EVENT_ID] : -1;
				// A passive skill counts only when it names an event through EVENT_ID that equals
				// a_event_id; its EVENT_PARAM value, or 0, is added.
				int l_value = (l_skill_data.PassiveData._param.ContainsKey(Param.EVENT_PARAM)) ? l_skill_data.PassiveData._param[Param.EVENT_PARAM] : 0;
				// 指定されたイベント種別IDと違えば合計に加算しない.
				if (l_condition == -1 || l_condition != a_event_id) { continue; }
				// 合計に加算.
				sum += l_value;
			}

			// レンタルによるデバフ補正
			if (0 < sum)
			{
				// The rental branch divides by the constant read as a percentage: with a constant
				// of 50, a sum of 300 becomes 600.
				if (a_rental)
				{
					sum = Mathf.FloorToInt(sum / (float.Parse(Def.GetConstData(Def.ADJUST_VALUE_EVENT_PT_RENTAL)) / 100.0f));
				}
				// 減衰補正
				sum = Mathf.FloorToInt(sum / 100.0f);
			}

			// Before returning, a positive sum is divided by 100 and floored, so 600 becomes 6 and
			// any sum under 100 becomes 0. Sums of 0 or below skip both steps.
			return sum;
		}

		/// <summary>開催期間に有効かどうかを判定.</summary>
		/// <param name="a_event_id">対象のイベントID.</param>
		/// <param name="a_type">対象のタイプ.</param>
		/// <param name="a_pose">姿勢.</param>
		/// <param name="a_costume">衣装.</param>
		/// <returns>期間内かどうか.</returns>
		public bool IsEventPeriod(List<int> a_event_id = null, List<int> a_type = null, int a_pose = -1, int a_costume = -1)
		{
			// Returns true as soon as any event/type pair is in period. The id and type filters
			// run again here on top of those in GetEventPeriod.
			bool status = false;
			Dictionary<int, Dictionary<int, bool>> event_data = GetEventPeriod(a_event_id, a_type, a_pose, a_costume);
			foreach (int key_event_id in event_data.Keys)
			{
				if (a_event_id != null && !a_event_id.Contains(key_event_id))
				{
					continue;
				}
				foreach (int key_event_type in event_data[key_event_id].Keys)
				{
					if (a_type != null && !a_type.Contains(key_event_type))
					{
						continue;
					}
					if (event_data[key_event_id][key_event_type] == true)
					{
						status = true;
						break;
					}
				}
				if (status)
				{
					break;
				}
			}
			return status;
		}


		/// <summary>開催期間を取得.</summary>
		/// <param name="a_event_id">対象のイベントID.</param>
		/// <param name="a_type">対象のタイプ.</param>
		/// <param name="a_pose">姿勢.</param>
		/// <param name="a_costume">衣装.</param>
		/// <returns>開催期間内かどうか.</returns>
		public Dictionary<int, Dictionary<int, bool>> GetEventPeriod(List<int> a_event_id = null, List<int> a_type = null, int a_pose = -1, int a_costume = -1)
		{
			Dictionary<int, Dictionary<int, bool>> data = new Dictionary<int, Dictionary<int, bool>>();

			// 指定がなければ現在の外見を利用.
			int pose = (a_pose != -1) ? a_pose : this._pose;
			// A pose or costume of -1 means the character's current one.
			int costume = (a_costume != -1) ? a_costume : this._costume;

			// The last argument passed here is false, whereas GetSpecialParam forwards its own
			// possession flag.
			var events = EventCharaDataMgr.GetInstance().GetEventCharaDataAry(this._chara_id, pose, costume, false);
			foreach (int l_event_id in events.Keys)
			{
				if (a_event_id != null && !a_event_id.Contains(l_event_id))
				{
					continue;
				}
				// An event that passes the id filter gets an entry even when none of its types
				// pass the type filter.
				data.Add(l_event_id, new Dictionary<int, bool>());
				foreach (int type_id in events[l_event_id].Keys)
				{
					if (a_type != null && !a_type.Contains(type_id))
					{
						continue;
					}
					// 期間内かを調べる.
					DateTime now_time = TimeManager.GetNowDateTime(false);
					// Each result comes from IsPeriod on the event entry; the map is event id,
					// then type id, then whether it is in period.
					data[l_event_id].Add(type_id, events[l_event_id][type_id].IsPeriod());
				}
			}

			return data;
		}

		/// <summary>特殊地位補正値(%単位)を取得.</summary>
		/// <param name="a_event_id">対象のイベントID.</param>
		/// <param name="a_type">対象のタイプ.</param>
		/// <param name="a_possession_check_flg">
		/// 現在このキャラクターがサービスタグ装備を解除するかどうかのフラグ
		/// </param>
		/// <returns>特殊地位補正値.</returns>
		public Dictionary<int, Dictionary<int, int>> GetSpecialParam(
			List<int> a_event_id = null,
			List<int> a_type = null,
			bool a_possession_check_flg = true)
		{
			Dictionary<int, Dictionary<int, int>> data = new Dictionary<int, Dictionary<int, int>>();

			// Uses the current pose and costume, unlike GetEventPeriod, which can take others.
			var events = EventCharaDataMgr.GetInstance().GetEventCharaDataAry(this._chara_id, this._pose, this._costume, a_possession_check_flg);
			foreach (int l_event_id in events.Keys)
			{
				if (a_event_id != null && !a_event_id.Contains(l_event_id))
				{
					continue;
				}
				data.Add(l_event_id, new Dictionary<int, int>());
				foreach (int type_id in events[l_event_id].Keys)
				{
					if (a_type != null && !a_type.Contains(type_id))
					{
						continue;
					}
					// 調整値が100未満のときは対象の外見を所持している場合のみ入れる.
					if (events[l_event_id][type_id]._param_adj_value < 100)
					{
						// この育成情報に指定の姿勢と容姿(衣装IDから取得される)があるかどうか
						string key = StdChara.CharaFormat(events[l_event_id][type_id]._pose, events[l_event_id][type_id]._costume);
						// Entries with an adjustment value under 100 are kept only when the
						// character owns the event's appearance; otherwise that type is left out
						// of the inner map.
						if (this._appearance_data.ContainsKey(key))
						{
							data[l_event_id].Add(type_id, events[l_event_id][type_id].GetParam((StdChara.RARITY)this._rarity));
						}
					}
					else
					// それ以外はそのまま入れる.
					{
						// Adjustment values of 100 or more are always included, at the value
						// GetParam gives for the character's rarity.
						data[l_event_id].Add(type_id, events[l_event_id][type_id].GetParam((StdChara.RARITY)this._rarity));
					}
				}
			}

			return data;
		}


		/// <summary>地位補正値の合計値を取得.</summary>
		/// <param name="a_event_id">対象のイベントID.</param>
		/// <param name="a_type">対象のタイプ.</param>
		/// <param name="a_possession_check_flg"></param>
		/// <returns>地位補正値の合計値をOverAllメニューに適用のための調整を加えた最終値.</returns>
		public int GetSpecialTotalParam(
			List<int> a_event_id = null,
			List<int> a_type = null,
			bool a_possession_check_flg = true)
		{
			int data = 0;

			Dictionary<int, Dictionary<int, int>> result = GetSpecialParam(a_event_id, a_type, a_possession_check_flg);
			foreach (int l_event_id in result.Keys)
			{
				// Events missing from EventDataMgr or not active now are skipped.
				var eventdata = Singleton<EventDataMgr>.GetInstance().GetEventData(l_event_id);
				if (eventdata == null)
				{
					continue;
				}
				if (!eventdata.IsActiveEvent(TimeManager.GetNowDateTime(false)))
				{
					continue;
				}

				int l_type = int.Parse(Def.GetConstData(Def.CHARA_SPECIAL_TYPE_EVENT_PT));
				// Only the event-point type counts; events without it are skipped.
				if (!result[l_event_id].ContainsKey(l_type))
				{
					continue;
				}

				// 現在の値を取得.
				data += result[l_event_id][l_type];
				// 100%を超えた分のみを補正値とする.
				data = data > 100 ? (data - 100) : 0;

				// スキルによる強化値も加算.
				data += this.GetSpecialParam_fromSkill(l_event_id);

				// 最大は999%
				data = Mathf.Min(data, 999);
				// Only the first active event with an event-point entry is used. Its value above
				// 100 counts (150 gives 50, 80 gives 0), the skill bonus is added, and the total
				// is capped at 999. The break ignores later events.
				break;
			}

			return data;
		}

		/// <summary>イベント攻略値を算出するContextで使われる攻略値を取得する.</summary>
		/// <param name="event_id">対象のイベントID.</param>
		/// <param name="league_type">リーグ種別.</param>
		/// <param name="league_id">リーグID.</param>
		/// <param name="division_id">ディビジョン番号.</param>
		/// <returns></returns>
		public int GetCalcCharaSpVal(
			int event_id,
			LEAGUE_TYPE league_type = LEAGUE_TYPE.NONE,
			int league_id = -1,
			int division_id = -1)
		{
			GameMgr l_game_mgr = GameMgr.GetInstance();
			EventDataMgr l_event_data_mgr = Singleton<EventDataMgr>.GetInstance();
			// 指定された情報を基に有効なイベントデータを取得.
			EventDataMgr.OneEventData l_event_data = null;
			// Event id 0 means the event is found from the league type and id. event_id is then
			// replaced by that event's id for the lookups below.
			if (event_id == 0)
			{
				// リーグ種別用の分岐.
				l_event_data = l_event_data_mgr.GetEventData_fromLeagueId(
					league_type,
					league_id);
				if (l_event_data != null)
				{
					event_id = l_event_data._eventId;
				}
			}
			else
			{
				// 確定でとれるはずなので、リーグ種別以外はそのまま.
				l_event_data = l_event_data_mgr.GetEventData(event_id);
			}

			// イベントデータが取得できなかったときは回避.
			if (l_event_data == null)
			{
				// Without event data, the value is 0 and no league bonus is looked up.
				return 0;
			}

			// タグ一致時のキャラ側の基礎攻略値.
			int l_base_val = 0;

			// 基本攻略値を地位から取得する.
			l_base_val = this.GetSpecialTotalParam(
				new List<int> { event_id },
				new List<int> { int.Parse(Def.GetConstData(Def.CHARA_SPECIAL_TYPE_EVENT_PT)) }
			);

			// リーグタイプ指定時はさらにそこから得られる攻略値を得る.
			if (league_type != LEAGUE_TYPE.NONE)
			{
				// The league bonus applies only with a league type. GetBonusVal gets the
				// character's rarity and 1, and its result is added to the tag-based value.
				Event2LeagueCharaSpDataM l_event2_league_chara_sp_data_m = l_game_mgr.GetEventLeagueCharaSpDataM(
					event_id,
					league_type,
					league_id,
					division_id,
					this._chara_id,
					this._pose,
					this._costume);
				if (l_event2_league_chara_sp_data_m != null)
				{
					// 保有しているイベント攻略値に計算結果を加算する.
					l_base_val += l_event2_league_chara_sp_data_m.GetBonusVal(
						this._rarity,
						1
					);
				}
			}

			return l_base_val;
		}

		/// <summary>キャラ種別を取得.</summary>
		/// <returns>キャラ種別.</returns>
		public StdChara.CHARA_TYPE CharaType
		{
			get
			{
				// Recomputed from _chara_id on every read by scanning the type ranges; nothing is
				// cached.
				return StdChara.GetCharaType(this._chara_id);
			}
		}

		/// <summary>ポジションによる適性度合いを取得.</summary>
		/// <param name="position_id">ポジションID.</param>
		/// <returns>パラメーター.</returns>
		public int GetPositionProperLv(string position_id)
		{
			// Throws KeyNotFoundException for a position id that is not in _proper.
			return this._proper[position_id];
		}

		/// <summary>フィルター用の判定.</summary>
		/// <returns>判定結果.</returns>
		public bool IsGoodFW
		{
			get
			{
				// Any FW slot (position1 to position3) with aptitude above 0 is enough. MF and DF
				// below use position4 to 6 and position7 to 9 the same way.
				foreach (string position_id in this._proper.Keys)
				{
					if (position_id == "position1" || position_id == "position2" || position_id == "position3")
					{
						if (this._proper[position_id] > 0)	// B,A,S
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>フィルター用の判定.</summary>
		/// <returns>判定結果.</returns>
		public bool IsGoodMF
		{
			get
			{
				foreach (string position_id in this._proper.Keys)
				{
					if (position_id == "position4" || position_id == "position5" || position_id == "position6")
					{
						if (this._proper[position_id] > 0)	// B,A,S
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>フィルター用の判定.</summary>
		/// <returns>判定結果.</returns>
		public bool IsGoodDF
		{
			get
			{
				foreach (string position_id in this._proper.Keys)
				{
					if (position_id == "position7" || position_id == "position8" || position_id == "position9")
					{
						if (this._proper[position_id] > 0)	// B,A,S
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>フィルター用の判定.</summary>
		/// <returns>判定結果.</returns>
		public bool IsGoodGK
		{
			get
			{
				// GK reads position10 directly and throws KeyNotFoundException when _proper lacks
				// that key.
				return this._proper["position10"] > 0;	// B,A,S
			}
		}

		/// <summary>指定Man_idがレンタルキャラのものであるかどうかを判定する.</summary>
		/// <param name="man_id">Man identifier.</param>
		/// <returns>true:レンタルキャラ false:それ以外.</returns>
		public static bool IsRentalID_fromManId(int man_id)
		{
			// Rental man ids are recognized by size alone: any id at or above the constant counts.
			int chk_id = Int32.Parse(GameLib.Def.GetConstData(GameLib.Def.RENTAL_CHARA_ADD_MAN_ID));
			if (man_id >= chk_id)
			{
				return true;
			}
			return false;
		}

		/// <summary>レンタルキャラか.</summary>
		/// <returns>フラグ(true:レンタルキャラ / false:プレイヤーキャラ)</returns>
		public bool IsRental
		{
			get
			{
				// プレイヤーキャラはUIDで比較
				int user_id = UserData.GetUserId();
				// Compares against UserData.GetUserId(), so any character whose _user_id differs
				// counts as rental here, regardless of _rental.
				return !(user_id == _user_id);
			}
		}

		/// <summary>働かせているスタッフのID.</summary>
		/// <returns>働かせているスタッフのID.</returns>
		public int GetWorkManId()
		{
			return this._work_man_id;
		}

		/// <summary>マッチ用のman_idを取得.</summary>
		/// <returns>対戦データで使用するman_id.</returns>
		public string GetGlobalManId()
		{
			// Built once from user id and man id and then cached. A value from "global_man_id" in
			// the data is used as given.
			if (this._global_man_id == null)
			{
				this._global_man_id = LeagueUtil.GetGlobalManId(
					this._user_id,
					this._man_id
				);
			}
			return this._global_man_id;
		}

        /// <summary>外見を変更する.</summary>
        /// <param name="a_appearance_data">外見情報.</param>
		public void ChangeAppearance(StdChara.AppearanceData a_appearance_data)
		{
			this._pose = a_appearance_data._pose;
			this._costume = a_appearance_data._costume;
			this._now_appearance_data = a_appearance_data;

			// Covers all nine stat indexes. _limit_over_param, _base_param, _appearance_param and
			// _param must all be non-null, and the appearance's _param must hold indexes 0 to 8.
			int[] param_list = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };

			// 限界突破値の算出
            foreach (int param in param_list)
			{
				// The limit-over value is base plus training plus board: 800 + 50 + 30 = 880.
				this._limit_over_param[param] 
					= this._base_param[param] + GetTrainingParam(param) + GetBoardParam(param);
            }

			// 上限値で上書き
            foreach (int param in param_list)
			{
                // Board values are taken out before the cap and added on the next step, so they
                // count once.
                this._param[param] = Mathf.Min(GetParamMax(param), this._limit_over_param[param] - GetBoardParam(param));
			}
			// パラメーターにボード補正を反映
            foreach (int param in param_list)
            {
				// Without board data the board step is skipped.
				if (_board_param == null)
				{
					continue;
				}
                if (_board_param.ContainsKey(param))
                {
                    // Board is added back after the cap. Continuing the example with max 820:
                    // min(820, 850) = 820, then +30 gives 850, so board can push a stat past its
                    // cap.
                    this._param[param] += _board_param[param];
                }
            }
			// パラメーターに外見を反映
			foreach (int param in param_list)
			{
				// An appearance value of 20 then makes 870. _appearance_param records the value
				// that was applied.
				this._appearance_param[param] = this._now_appearance_data._param[param];
				this._param[param] += this._now_appearance_data._param[param];
			}
			// パラメーターにスキルを反映
			if (this._skill_param != null)
			{
				// _skill_param is reset before summing, so repeated calls do not accumulate. When
				// it is null, passive skills are not applied at all.
				foreach (int param in param_list)
				{
					this._skill_param[param] = 0;
				}
				foreach (SkillData skill_data in _lern_skill)
				{
					// Empty slots (skill id -1) and non-passive skills add nothing.
					if (skill_data._skill_id == -1)
					{
						continue;
					}
					if (!skill_data.IsPassive)
					{
						continue;
					}
					foreach (int key in skill_data.PassiveData._param.Keys)
					{
						// A passive key counts only if both _skill_param and _param have it, so
						// keys outside 0 to 8 are ignored.
						if (this._skill_param.ContainsKey(key) && this._param.ContainsKey(key))
						{
							this._skill_param[key] += skill_data.PassiveData._param[key];
							this._param[key] += skill_data.PassiveData._param[key];
						}
					}
				}
			}
		}

        /// <summary>容姿を変更する.</summary>
        /// <param name="a_appearance_data">容姿情報.</param>
		public void ChangeAppearanceOnly(StdChara.AppearanceData a_appearance_data)
		{
			// Only pose, costume and the current appearance change. _param and _appearance_param
			// keep the previous appearance's values until ChangeAppearance runs.
			this._pose = a_appearance_data._pose;
			this._costume = a_appearance_data._costume;
			this._now_appearance_data = a_appearance_data;
		}

		/// <summary> フィルター情報を予め作っておく.</summary>
		public void PrecomputeFilter()
		{
			// Position bits are independent, so one character can carry several of FW, MF, DF and
			// GK; _proper must be set.
			if (this.IsGoodFW)
			{
				this._filter |= 1 << ((int)FILTER.FW);
			}
			if (this.IsGoodMF)
			{
				this._filter |= 1 << ((int)FILTER.MF);
			}
			if (this.IsGoodDF)
			{
				this._filter |= 1 << ((int)FILTER.DF);
			}
			if (this.IsGoodGK)
			{
				this._filter |= 1 << ((int)FILTER.GK);
			}

			// Rarity bits are exclusive. ARBEIT and VENUS_1 to VENUS_6 get no bit, so they match
			// no rarity filter.
			if (this._rarity == (int)StdChara.RARITY.S_VENUS)
			{
				this._filter |= 1 << ((int)FILTER.RARITY_SV);
			}
			else if (this._rarity == (int)StdChara.RARITY.VENUS)
			{
				this._filter |= 1 << ((int)FILTER.RARITY_V);
			}
			else if (this._rarity == (int)StdChara.RARITY.LEGEND)
			{
				this._filter |= 1 << ((int)FILTER.RARITY_L);
			}
			else if (this._rarity == (int)StdChara.RARITY.FANTASISTA)
			{
				this._filter |= 1 << ((int)FILTER.RARITY_F);
			}
			else if (this._rarity == (int)StdChara.RARITY.GENIUS)
			{
				this._filter |= 1 << ((int)FILTER.RARITY_G);
			}
			else if (this._rarity == (int)StdChara.RARITY.ELITE)
			{
				this._filter |= 1 << ((int)FILTER.RARITY_E);
			}
			else if (this._rarity == (int)StdChara.RARITY.ROOKIE)
			{
				this._filter |= 1 << ((int)FILTER.RARITY_R);
			}

			// For TOKKOU, the character's own event bonus is checked first with default arguments:
			// all events, all types, possession check on.
			bool enable_tokkou = false;

            if (this.GetSpecialTotalParam() > 0)
			{
				enable_tokkou = true;
			}
			else
			{
				TeamBtlData team_btl_data = Singleton<UserDataManager>.GetInstance()._teamBattleData;
				// Otherwise the first team battle entry is checked. The bit is set when its data
				// reports a bonus phase and GetTeamBtlCharaSpDataM finds data for this character.
				if (team_btl_data != null && team_btl_data.IsValid())
				{
					GameMgr game_mgr = GameMgr.GetInstance();

					var team_btl_data_i = team_btl_data.GetTeamBtlDataIWithIndex(0);
					if (team_btl_data_i == null)
					{
						// A missing first entry returns early. Position and rarity bits are
						// already set; only TOKKOU is skipped.
						return;
					}
					int team_btl_exhibition_id = team_btl_data_i.GetExhibitionId();
					TEAM_BTL_TEAM_ID select_team_id
						= team_btl_data_i.GetSelectTeamId();

					var team_btl_data_m
						= game_mgr.GetTeamBtlDataM(team_btl_exhibition_id);

					bool is_bonus_pt_phase
						= team_btl_data_m.IsViewBounsPtPhase(true);

					// 有効なタグボーナスが存在しているかどうか.
					if (is_bonus_pt_phase)
					{
						TeamBtlCharaSpDataM team_btl_chara_sp_data_m
							= game_mgr.GetTeamBtlCharaSpDataM(
								  team_btl_exhibition_id,
								    select_team_id,
								  this
							);
						if (team_btl_chara_sp_data_m != null)
						{
							enable_tokkou = true;
						}
					}
				}
			}

			if (enable_tokkou)
			{
				// Bits are only OR'ed in, never cleared, so bits from an earlier call stay after a
				// change.
				this._filter |= 1 << ((int)FILTER.TOKKOU);
			}
		}
	}
	#endregion

	#region クラス(内部クラス)
	/// <summary>無料でパラメーターを回復する際に利用する情報.</summary>
	public class BackParam
	{
		/// <summary>
		/// The sixteen fields follow the order of the "|"-separated values parsed below.
		/// </summary>
		public int _lv;			// 情報
		public int _exp;		// 情報
		public int _rarity;		// 情報
		public int _rank;		// 情報
		public int _rank_exp;	// 情報
		public int _type;		// 情報
		public int _shoot;		// 情報
		public int _dribble;	// 情報
		public int _pass;		// 情報
		public int _technic;	// 情報
		public int _stamina;	// 情報
		public int _recovery;	// 情報
		public int _company;	// 情報
		public int _stadium;	// 情報
		public int _clubhouse;	// 情報
		public int _fan;		// 情報

		public BackParam() { }

		public BackParam(object a_data)
		{
			// Null, empty text, or any count other than 16 leaves every field 0. A non-numeric
			// part throws FormatException.
			if (a_data == null)
			{
				return;
			}
			if (a_data.ToString() == String.Empty)
			{
				return;
			}

			List<string> data = Common.SplitText(a_data.ToString(), "|");
			if (data.Count != 16)
			{
				return;
			}

			this._lv = Int32.Parse(data[0]);
			this._exp = Int32.Parse(data[1]);
			this._rarity = Int32.Parse(data[2]);
			this._rank = Int32.Parse(data[3]);
			this._rank_exp = Int32.Parse(data[4]);
			this._type = Int32.Parse(data[5]);
			this._shoot = Int32.Parse(data[6]);
			this._dribble = Int32.Parse(data[7]);
			this._pass = Int32.Parse(data[8]);
			this._technic = Int32.Parse(data[9]);
			this._stamina = Int32.Parse(data[10]);
			this._recovery = Int32.Parse(data[11]);
			this._company = Int32.Parse(data[12]);
			this._stadium = Int32.Parse(data[13]);
			this._clubhouse = Int32.Parse(data[14]);
			this._fan = Int32.Parse(data[15]);
		}
	}

	/// <summary>タイプ情報.</summary>
	public class TypeData
	{
		public int _type_revision_id;	// プレイヤータイプID
		public string _comment;			// コメント
		public Dictionary<string, int> _proper; // 辞書：position1〜position10

		public TypeData() { }

		public TypeData(Dictionary<string, object> a_data)
		{
			this._proper = new Dictionary<string, int>();
			// Every key other than type_revision_id and comment becomes an aptitude entry and must
			// hold a boxed int.
			foreach (string key in a_data.Keys)
			{
				if (key == "type_revision_id")
				{
					this._type_revision_id = (int)a_data[key];
				}
				else if (key == "comment")
				{
					this._comment = a_data[key].ToString();
				}
				else
				{
					this._proper[key] = (int)a_data[key];
				}
			}
		}

		/// <summary>ポジション取得.</summary>
		/// <returns>ポジション.</returns>
		public StdChara.POSITION GetPosition()
		{
			// Type ids 2 to 4 map to FW, 5 to 7 to MF, 8 to 10 to DF and 1 to GK. Any other id,
			// including the default 0, gives NONE.
			if (this._type_revision_id == 2 ||
				this._type_revision_id == 3 ||
				this._type_revision_id == 4)
			{
				return StdChara.POSITION.FW;
			}
			else if (this._type_revision_id == 5 ||
					 this._type_revision_id == 6 ||
					 this._type_revision_id == 7)
			{
				return StdChara.POSITION.MF;
			}
			else if (this._type_revision_id == 8 ||
					 this._type_revision_id == 9 ||
					 this._type_revision_id == 10)
			{
				return StdChara.POSITION.DF;
			}
			else if (this._type_revision_id == 1)
			{
				return StdChara.POSITION.GK;
			}
			else
			{
				return StdChara.POSITION.NONE;
			}
		}
	}

	/// <summary>容姿の情報.</summary>
	public class AppearanceData : CharaAppearanceDataM
	{
		public int _favor;		// 好感度
		public int _complete;	// 攻略済み回数
		public int _max_stage;	// アドベンチャーの最大段階
		public int _max_favor;	// アドベンチャーの最大好感度
		/// <summary>
		/// Defaults to 1 for every constructor that does not set it.
		/// </summary>
		public int _lock = 1;	// 選択可能かどうか

		#region クラス(アドベンチャー情報)
		public class AppearanceStageData
		{
			public int _favor;			// 好感度
			public string _adv_id = string.Empty;	// 再生シナリオ

			/// <summary>ゲームサーバのデータから作る.</summary>
			/// <param name="a_data">キャラ情報.</param>
			public AppearanceStageData(Dictionary<string, object> a_data)
			{
				// ToString then int.Parse accepts both text and boxed numbers; a missing key
				// throws KeyNotFoundException.
				this._favor = int.Parse(a_data["favor"].ToString());
				this._adv_id = a_data["adv_id"].ToString();
			}
		}
		#endregion

		public AppearanceData() { }

		public AppearanceData(int a_chara_id)
		{
			this._chara_id = a_chara_id;
		}

		/// <summary>ゲームサーバのデータから作る(他クラスからの仮).</summary>
		/// <param name="a_chara_id">キャラID.</param>
		/// <param name="a_pose">姿勢.</param>
		/// <param name="a_costume">衣装.</param>
		public AppearanceData(int a_chara_id, int a_pose, int a_costume)
		{
			this._chara_id = a_chara_id;
			this._pose = a_pose;
			this._costume = a_costume;
		}

		/// <summary>ゲームサーバのデータから作る(他クラスからの仮).</summary>
		/// <param name="a_chara_id">キャラID.</param>
		/// <param name="a_pose">姿勢.</param>
		/// <param name="a_costume">衣装.</param>
		/// <param name="a_favor">好感度.</param>
		/// <param name="a_lock">解放フラグ.</param>
		/// <param name="a_complete">攻略済み回数.</param>
		public AppearanceData(int a_chara_id, int a_pose, int a_costume, int a_favor, int a_lock, int a_complete)
		{
			this._chara_id = a_chara_id;
			this._pose = a_pose;
			this._costume = a_costume;
			this._favor = a_favor;
			this._lock = a_lock;
			this._complete = a_complete;
		}

		/// <summary>ゲームサーバのデータから作る.</summary>
		/// <param name="a_data">キャラ情報.</param>
		/// <param name="a_chara_data">キャラ情報.</param>
		/// <param name="a_local_data_flg">ローカルデータ.</param>
		public AppearanceData(Dictionary<string, object> a_data, CharaDataEx a_chara_data = null, bool a_local_data_flg = true)
		{
			// A null or empty dictionary returns with defaults only, such as _lock 1 and no skill
			// data.
			if (a_data == null) { return; }
			if (a_data.Count == 0) { return; }

			this._chara_id = (int)a_data["chara_id"];
			this._pose = (int)a_data["pose"];
			this._costume = (int)a_data["costume"];
			if (a_data.ContainsKey("favor"))
			{
				this._favor = (int)a_data["favor"];
			}
			if (a_data.ContainsKey("lock"))
			{
				this._lock = (int)a_data["lock"];
			}
			if (a_data.ContainsKey("complete"))
			{
				this._complete = (int)a_data["complete"];
			}

			// "skill_id" is required; a missing "sub_skill_id" becomes -1.
			this._skill_id = (int)a_data["skill_id"];
			this._sub_skill_id = a_data.ContainsKey("sub_skill_id") ? (int)a_data["sub_skill_id"] : -1;

			// 外見スキルを取得
			this._skill_data = GameMgr.GetInstance().GetSkillData(this._skill_id);
			// Unknown skill ids get an empty SkillData, so neither skill object is left null on
			// this path.
			if (this._skill_data == null)
			{
				this._skill_data = new SkillData();
			}
			this._skill_data.SetCharaData(a_chara_data);

			// 外見逆転スキルを取得
			this._sub_skill_data = GameMgr.GetInstance().GetSkillData(this._sub_skill_id);
			if (this._sub_skill_data == null)
			{
				this._sub_skill_data = new SkillData();
			}
			this._sub_skill_data.SetCharaData(a_chara_data);

			// Local mode copies name, text, stats, stages and uniforms from the master entry with
			// the same chara, pose and costume. If no such entry exists, these stay unset.
			if (a_local_data_flg)
			{
				StdChara.AppearanceData l_data
					= GameLib.GameMgr.GetInstance().GetAppearanceData(
						_chara_id,
						_pose,
						_costume
					);
				if (l_data != null)
				{
					_name = l_data._name;
					_about = l_data._about;
					_shoot = l_data._shoot;
					_dribble = l_data._dribble;
					_pass = l_data._pass;
					_technic = l_data._technic;
					_stamina = l_data._stamina;
					_recovery = l_data._recovery;
					_company = l_data._company;
					_stadium = l_data._stadium;
					_clubhouse = l_data._clubhouse;
					_stage_data = l_data._stage_data;
					_max_stage = l_data._max_stage;
					_max_favor = l_data._max_favor;
					_uniform_id = l_data._uniform_id;
					_gk_uniform_id = l_data._gk_uniform_id;
				}
			}
			else
			{
				// Server mode reads everything from the dictionary; a missing GK uniform id
				// defaults to 2.
				this._name = a_data["name"].ToString();
				this._about = a_data["about"].ToString();
				this._shoot = (int)a_data["shoot"];
				this._dribble = (int)a_data["dribble"];
				this._pass = (int)a_data["pass"];
				this._technic = (int)a_data["technic"];
				this._stamina = (int)a_data["stamina"];
				this._recovery = (int)a_data["recovery"];
				this._company = (int)a_data["company"];
				this._stadium = (int)a_data["stadium"];
				this._clubhouse = (int)a_data["clubhouse"];

				if (a_data.ContainsKey("uniform_id"))
				{
					this._uniform_id = (int)a_data["uniform_id"];
				}
				if (a_data.ContainsKey("gk_uniform_id"))
				{
					this._gk_uniform_id = (int)a_data["gk_uniform_id"];
				}
				else
				{
					this._gk_uniform_id = 2;
				}

				if (a_data.ContainsKey("stage_data"))
				{
					int max_favor = 0;
					// Stage data arrives either as text in the form "favor,adv_id|favor,adv_id" or
					// as a dictionary of rows. _max_stage becomes the row count and _max_favor the
					// highest favor.
					if (a_data["stage_data"] is string)
					{
						List<string> stage_data_list = Common.SplitText(a_data["stage_data"].ToString(), "|");
						foreach (string stage_data in stage_data_list)
						{
							List<string> row = Common.SplitText(stage_data, ",");
							Dictionary<string, object> data = new Dictionary<string, object>()
							{
								{ "favor", row[0] },
								{ "adv_id", row[1] }
							};
							this._stage_data.Add(new StdChara.AppearanceData.AppearanceStageData(data));
							max_favor = Mathf.Max(max_favor, this._stage_data[this._stage_data.Count - 1]._favor);
						}
					}
					else
					{
						foreach (object obj_data in ((Dictionary<string, object>)a_data["stage_data"]).Values)
						{
							this._stage_data.Add(new StdChara.AppearanceData.AppearanceStageData((Dictionary<string, object>)obj_data));
							max_favor = Mathf.Max(max_favor, this._stage_data[this._stage_data.Count - 1]._favor);
						}
					}
					this._max_stage = this._stage_data.Count;
					this._max_favor = max_favor;
				}
			}

			// A uniform id of 0 or less resets the uniforms to 1 and 2, replacing any GK id read
			// above.
			if (_uniform_id <= 0)
			{
				_uniform_id = 1;
				_gk_uniform_id = 2;
			}
		}

		public void SetData_FromCharaAppearanceDataM(CharaAppearanceDataM data)
		{
			// Copies master fields onto this object; favor, lock, complete and the skill objects
			// are left as they were.
			this._chara_id = data._chara_id;
			this._pose = data._pose;
			this._costume = data._costume;
			this._name = data._name;
			this._about = data._about;
			this._param = data._param;
			this._skill_id = data._skill_id;
			this._sub_skill_id = data._sub_skill_id;
			this._stage_data = data._stage_data;
			this._uniform_id = data._uniform_id;
			this._gk_uniform_id = data._gk_uniform_id;
		}

		#region スコープ制限対応(参照用)
		public int _shoot
		{
			get { return this._param[0]; }
			set { this._param[0] = value; }
		}
		public int _dribble
		{
			get { return this._param[1]; }
			set { this._param[1] = value; }
		}
		public int _pass
		{
			get { return this._param[2]; }
			set { this._param[2] = value; }
		}
		public int _technic
		{
			get { return this._param[3]; }
			set { this._param[3] = value; }
		}
		public int _stamina
		{
			get { return this._param[4]; }
			set { this._param[4] = value; }
		}
		public int _recovery
		{
			get { return this._param[5]; }
			set { this._param[5] = value; }
		}
		public int _company
		{
			get { return this._param[6]; }
			set { this._param[6] = value; }
		}
		public int _stadium
		{
			get { return this._param[7]; }
			set { this._param[7] = value; }
		}
		public int _clubhouse
		{
			get { return this._param[8]; }
			set { this._param[8] = value; }
		}

		public string Appearance
		{
			// Produces the same four-digit key that _appearance_data uses, such as "0102".
			get { return StdChara.CharaFormat(this._pose, this._costume); }
		}
		#endregion

		/// <summary>外見情報を作成する.今後統合していく.</summary>
		/// <param name="a_skill_id">スキルID.</param>
		/// <param name="a_sub_skill_id">副スキルID.</param>
		/// <param name="a_chara_data">キャラ情報.</param>
		public void SetSkillData(int a_skill_id, int a_sub_skill_id = -1, StdChara.CharaDataEx a_chara_data = null)
		{
			// Fetches both skill objects with the same empty-SkillData fallback as the dictionary
			// constructor.
			this._skill_id = a_skill_id;
			this._sub_skill_id = a_sub_skill_id;

			// 外見スキルを取得
			this._skill_data = GameLib.GameMgr.GetInstance().GetSkillData(this._skill_id);
			if (this._skill_data == null)
			{
				this._skill_data = new SkillData();
			}
			this._skill_data.SetCharaData(a_chara_data);

			// 外見逆転スキルを取得
			this._sub_skill_data = GameLib.GameMgr.GetInstance().GetSkillData(this._sub_skill_id);
			if (this._sub_skill_data == null)
			{
				this._sub_skill_data = new SkillData();
			}
			this._sub_skill_data.SetCharaData(a_chara_data);

			// Master stats and stages are copied whenever an entry exists. Unlike the dictionary
			// constructor, uniform ids are not copied here.
			StdChara.AppearanceData l_data
				= GameLib.GameMgr.GetInstance().GetAppearanceData(
					_chara_id,
					_pose,
					_costume
				);
			if (l_data != null)
			{
				_name = l_data._name;
				_about = l_data._about;
				_shoot = l_data._shoot;
				_dribble = l_data._dribble;
				_pass = l_data._pass;
				_technic = l_data._technic;
				_stamina = l_data._stamina;
				_recovery = l_data._recovery;
				_company = l_data._company;
				_stadium = l_data._stadium;
				_clubhouse = l_data._clubhouse;
				_stage_data = l_data._stage_data;
				_max_stage = l_data._max_stage;
				_max_favor = l_data._max_favor;
			}
		}
	}

	/// <summary>ランクアップ時の情報.</summary>
	public class GrowData
	{
		public int _lv;		// Lv
		public int _exp;	// 必要経験値
		public Dictionary<int, int> _add_param;		// 加算パラメーター

		public GrowData() { }

		public GrowData(Dictionary<string, object> a_data)
		{
			// "lv" and "exp" are required; missing add_* keys default to 0.
			this._lv = (int)a_data["lv"];
			this._exp = (int)a_data["exp"];
			this._add_param = new Dictionary<int, int>();
			this._add_shoot = a_data.ContainsKey("add_shoot") ? (int)a_data["add_shoot"] : 0;
			this._add_dribble = a_data.ContainsKey("add_dribble") ? (int)a_data["add_dribble"] : 0;
			this._add_pass = a_data.ContainsKey("add_pass") ? (int)a_data["add_pass"] : 0;
			this._add_technic = a_data.ContainsKey("add_technic") ? (int)a_data["add_technic"] : 0;
			this._add_stamina = a_data.ContainsKey("add_stamina") ? (int)a_data["add_stamina"] : 0;
			this._add_company = a_data.ContainsKey("add_company") ? (int)a_data["add_company"] : 0;
			this._add_stadium = a_data.ContainsKey("add_stadium") ? (int)a_data["add_stadium"] : 0;
			this._add_clubhouse = a_data.ContainsKey("add_clubhouse") ? (int)a_data["add_clubhouse"] : 0;
		}

		#region スコープ制限対応(参照用)
		public int _add_shoot
		{
			// The add properties share the stat indexes of CharaDataEx._param: 0 to 4 for shoot to
			// stamina and 6 to 8 for company to clubhouse.
			get { return this._add_param[0]; }
			set { this._add_param[0] = value; }
		}
		public int _add_dribble
		{
			get { return this._add_param[1]; }
			set { this._add_param[1] = value; }
		}
		public int _add_pass
		{
			get { return this._add_param[2]; }
			set { this._add_param[2] = value; }
		}
		public int _add_technic
		{
			get { return this._add_param[3]; }
			set { this._add_param[3] = value; }
		}
		public int _add_stamina
		{
			get { return this._add_param[4]; }
			set { this._add_param[4] = value; }
		}
		public int _add_company
		{
			get { return this._add_param[6]; }
			set { this._add_param[6] = value; }
		}
		public int _add_stadium
		{
			get { return this._add_param[7]; }
			set { this._add_param[7] = value; }
		}
		public int _add_clubhouse
		{
			get { return this._add_param[8]; }
			set { this._add_param[8] = value; }
		}
		#endregion
	}
	#endregion

	#region enum(IDに対する種類の判定用)
	/// <summary>キャラクターID.</summary>
	public enum CHARA_ID_BORDER
	{
		/// <summary>
		/// Inclusive borders read by GetCharaBorderId. Ids between NPC_ID_END and PLAYER_ID_START
		/// belong to no type.
		/// </summary>
		NPC_ID_START = 1,
		NPC_ID_END = 100,
		PLAYER_ID_START = 3001
	}

	/// <summary>キャラクターID.</summary>
	public enum CHARA_ID
	{
		NPC_HISHO_TSUGUMI		= 1,
		NPC_SCOUTMAN_YOSHINO	= 2,
		NPC_REPORTER_HITOMI		= 3,
		NPC_SELLER_YUKA			= 4,
		NPC_DEVELOPER_REI		= 5,
		NPC_DIRECTOR_HINA		= 6,
		NPC_RIVAL_AGEHA			= 7,
		NPC_RIVAL_YUZU			= 8,
		NPC_RIVAL_MEI			= 9,
		NPC_RIVAL_NATSUME		= 10,
		NPC_RIVAL_ARISA			= 11,
		NPC_RIVAL_SEIRA			= 12,
		NPC_RIVAL_SERI			= 13
	}

	/// <summary>外見の判別子.</summary>
	public enum FACE
	{
		/// <summary>
		/// NONE (-1) is a member, so ChangeFaceForInt(-1) returns NONE rather than BASIC.
		/// </summary>
		NONE		= -1,
		BASIC		= 1,
		JOY			= 2,
		ANGRY		= 3,
		SORROW		= 4,
		FUN			= 5,
		SURPRISE	= 6,
		THINK		= 7,
		EX_1		= 8,
		EX_2		= 9,
		EX_3		= 10,
		EX_4		= 11
	}
	#endregion

	#region enum(フィールド)
	/// <summary>キャラの種別判定子.</summary>
	public enum CHARA_TYPE
	{
		NONE = -1,
		NPC = 0,
		/// <summary>
		/// ARBEIT has no range in GetCharaBorderId, so GetCharaType never yields it for a positive
		/// id.
		/// </summary>
		ARBEIT	= 1,
		PLAYER	= 2
	}

	/// <summary>レアリティ値判定子.</summary>
	public enum RARITY
	{
		/// <summary>
		/// Numeric order is the rarity order. Sorts compare the ints, and a rarity-up in
		/// GetRankupRarity adds 1.
		/// </summary>
		NONE = -1,
		ARBEIT		= 1,
		ROOKIE		= 2,
		ELITE		= 3,
		GENIUS		= 4,
		FANTASISTA	= 5,
		LEGEND		= 6,
		VENUS		= 7,
		VENUS_1		= 8,
		VENUS_2		= 9,
		VENUS_3		= 10,
		VENUS_4		= 11,
		VENUS_5		= 12,
		VENUS_6		= 13,
		S_VENUS		= 14
	}

	/// <summary>一覧ソート判定子.</summary>
	public enum SORT
	{
		NONE = -1,
		/// <summary>
		/// From 0 the values come in ascending/descending pairs, and SORT_NAME has a label for
		/// every value.
		/// </summary>
		GET_TIME_ASC = 0,
		GET_TIME_DESC,
		CHARA_ID_ASC,
		CHARA_ID_DESC,
		LV_ASC,
		LV_DESC,
		RARITY_ASC,
		RARITY_DESC,
		FAVOR_ASC,
		FAVOR_DESC,
		SHOOT_ASC,
		SHOOT_DESC,
		DRIBBLE_ASC,
		DRIBBLE_DESC,
		PASS_ASC,
		PASS_DESC,
		TECHNIC_ASC,
		TECHNIC_DESC,
		STAMINA_ASC,
		STAMINA_DESC,
		RECOVERY_ASC,
		RECOVERY_DESC,
		COMPANY_ASC,
		COMPANY_DESC,
		STADIUM_ASC,
		STADIUM_DESC,
		CLUBHOUSE_ASC,
		CLUBHOUSE_DESC,
		CONDITION_ASC,
		CONDITION_DESC,
		NAME_ASC,
		NAME_DESC,
		FAVORITE_ASC,
		FAVORITE_DESC,
		AFFILIATION_ASC,
		AFFILIATION_DESC,
		COSTUME_ASC,
		COSTUME_DESC
	}

	/// <summary>一覧フィルター判定子.</summary>
	public enum FILTER
	{
		NONE = -1,
		/// <summary>
		/// Values 1 to 12 are bit positions in CharaDataEx._filter. ALL and NONE are not bits and
		/// bypass the bit test. FILTER_NAME holds no TOKKOU entry.
		/// </summary>
		ALL		= 0,
		FW		= 1,
		MF		= 2,
		DF		= 3,
		GK		= 4,
		RARITY_SV		= 5,
		RARITY_V		= 6,
		RARITY_L		= 7,
		RARITY_F		= 8,
		RARITY_G		= 9,
		RARITY_E		= 10,
		RARITY_R		= 11,
		TOKKOU			= 12,
	}

	/// <summary>育成ポジション値判定子.</summary>
	public enum POSITION
	{
		NONE = -1,
		/// <summary>
		/// Returned by TypeData.GetPosition and compared in the master-data filters.
		/// </summary>
		FW		= 0,
		MF		= 1,
		DF		= 2,
		GK		= 3
	}

	/// <summary>育成コンディション判定用.</summary>
	public enum CONDITION
	{
		NONE = -1,
		/// <summary>
		/// Levels returned by GetCondition, lowest first. NUM equals the number of levels and is
		/// not one itself.
		/// </summary>
		RED		= 0,
		ORANGE	= 1,
		YELLOW	= 2,
		NORMAL	= 3,
		SILVER	= 4,
		GOLD	= 5,
		NUM		= 6
	}

	/// <summary>
	/// キャラ編成取得時のダイアログ表示項目の
	/// 加入称号表示判定用ID.
	/// </summary>
	public enum AFFILIATION
	{
		NONE        = -1,
		FIRST_TEAM  = 0,
		COMPANY     = 1,
		STADIUM     = 2,
		CLUBHOUSE   = 3,
		OTHER       = 4,
	}

	/// <summary>寄宿スキル付与時の戻り判や判定用.</summary>
	public enum AWAKE_RESULT
	{
		NONE = -1,
		/// <summary>
		/// Returned by IsRankUp; NONE means nothing changes.
		/// </summary>
		RANK_UP = 0,
		RARITY_UP = 1
	}
	#endregion
}
