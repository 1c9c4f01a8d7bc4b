/*
 * Builds resource path strings for textures and sprites from a Type and a Kind. GetPath(Type,
 * Kind) picks the folder prefix, and GetFileName builds the file name from an id and a two-slot
 * parameter array; most overloads just join the two. The string[] overloads return a pair. Element
 * 0 is that folder-plus-file path. Element 1 is a name chosen from a position, rarity,
 * affiliation, job or number, and stays empty when no branch matches. A Type and Kind pairing that
 * matches no branch yields empty strings rather than an error, so a wrong pairing only shows up as
 * a short or empty path.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Resource
{
	/// <summary>
	/// Selects the branch in both GetPath(Type, Kind) and GetFileName. CharaExtra shares the chara/
	/// folder with Chara but has its own file-name formats.
	/// </summary>
	public enum Type
	{
		Chara,		// キャラ.
		Item,		// アイテム.
		Skill,		// スキル.
		Bg,			// 背景.
		Manage,		// ページ関連.
		Banner,		// バナー.
		Goods,		// グッズ.
		League,		// リーグ戦.
		LeagueResult,	//	リーグ戦結果
		Parts,		// パーツ.
		CharaRarity,	// レアリティ.
		CharaPosition,	// ポジション.
		CharaType,		// タイプ.
		CharaJob,		// ジョブ.
		Game,			// ゲーム.
		Scenario,		// シナリオ.
		team,			//	全国大会.
		Icon,			//	アイコン
		CharaExtra,		// 追加キャラ.
	}

	/// <summary>
	/// Interpreted per Type: GetPath and GetFileName only test the kinds each Type branch lists.
	/// Aliases share values, so a test against Small also matches Size_76, and Medium matches
	/// Size_96. None (-1) matches no size branch.
	/// </summary>
	public enum Kind
	{
		None = -1,

		// キャラ.
		Small = 0,		// 小：76x76(プリロード高速化のため、実質使ってないかも).
		Size_76 = 0,	// 小として定義
		Medium = 1,		// 中：96x96.
		Size_96 = 1,	// 中として定義
		Middle = 2,		// 中(スターター選択、性格支流用)
		Size_120 = 2,	// 中として定義
		Large = 3,		// 大：160x160.
		Size_160 = 3,	// 大として定義
		AdvBase = 4,	// AdvBase(Body)
		AdvFace = 5,	// AdvFace(Face)
		Dictionary = 6,	// 図鑑用
		Company = 7,	// 会社
		Stadium = 8,	// スタジアム
		Clubhouse = 9,	// 部室
		Event = 10,		// イベント
		Scout = 11,		// スカウト
		Medal = 12,		// メダル
		Exchange = 13,	// 交換
		Symbol = 14,	// シンボル(リーグ戦用)
		Bg = 15,		// 背景　(チーム名用)
		Type = 16,		// リーグタイプ用
		Title = 17,		// タイトル用
		SdChara = 18,	// SDキャラ用
		Rank = 19,		// ランク用
		Icon = 20,		//	集計：アイコン
		Ranking = 21,	//	集計：順位
		Header_Number = 22,	//	集計：見出し
		Start_Number= 23,	//	集計：点数
		Status = 24,		//	ステータス
		AffiliationType = 25,	//	施設
		StatusType = 26,		//ステータス
		Head = 27,				//	顔
		Body = 28,				//	体
		Effect = 29,			//	エフェクト
		Cutin = 30,				//	カットイン
	}

	//=====================================================
	/// <summary>
	/// パスの取得.
	/// ポジション等なら、二つ目の要素に異なるパスを格納するので、Listでわたすようにする.
	/// </summary>
	/// <param name="aType">Type.</param>
	/// <param name="aKind">Kind.</param>
	/// <param name="aPosition">Position.</param>
	//=====================================================
	static public string[] GetPath( Type aType, Kind aKind, StdChara.POSITION aPosition )
	{
		string[] rst = new string[]{ string.Empty, string.Empty };
		// Element 0 is folder plus file name. For example, Type.CharaPosition with Kind.Small
		// gives "Texture/Parts/" + "icondata", and that branch never reads the empty parameter
		// array passed here.
		rst[ 0 ]	= GetPath( aType, aKind ) + GetFileName( aType, aKind, -1, new int[0] );
		
		// Any position other than FW, MF, DF or GK leaves element 1 empty.
		if( aPosition == StdChara.POSITION.FW )
		{
			rst[ 1 ]	= "posi_fw";
		}
		else if( aPosition == StdChara.POSITION.MF )
		{
			rst[ 1 ]	= "posi_mf";
		}
		else if( aPosition == StdChara.POSITION.DF )
		{
			rst[ 1 ]	= "posi_df";
		}
		else if( aPosition == StdChara.POSITION.GK )
		{
			rst[ 1 ]	= "posi_gk";
		}

		return rst;
	}
	//=====================================================
	/// <summary>
	/// パスの取得.
	/// ポジション等なら、二つ目の要素に異なるパスを格納するので、Listでわたすようにする.
	/// </summary>
	/// <param name="aType">Type.</param>
	/// <param name="aKind">Kind.</param>
	/// <param name="aRarity">Rarity.</param>
	/// <param name="aRank">Rank.</param>
	//=====================================================
	static public string[] GetPath( Type aType, Kind aKind, StdChara.RARITY aRarity, int aRank = 1 )
	{
		string[] rst = new string[]{ string.Empty, string.Empty };
		rst[ 0 ]	= GetPath( aType, aKind ) + GetFileName( aType, aKind, -1, new int[0] );

		// Every rarity except ARBEIT gets the rank appended with no padding, so ROOKIE with the
		// default rank 1 gives "rarity_r1". These prefixes differ from GetRarity's (GENIUS gives
		// "rarity_se" here but "rarity_g" there), so the two methods are not interchangeable.
		if( aRarity == StdChara.RARITY.ARBEIT )
		{
			rst[ 1 ]	= "rarity_a";
		}
		else if( aRarity == StdChara.RARITY.ROOKIE )
		{
			rst[ 1 ]	= "rarity_r" + aRank.ToString();
		}
		else if( aRarity == StdChara.RARITY.ELITE )
		{
			rst[ 1 ]	= "rarity_e" + aRank.ToString();
		}
		else if( aRarity == StdChara.RARITY.GENIUS )
		{
			rst[ 1 ]	= "rarity_se" + aRank.ToString();
		}
		else if( aRarity == StdChara.RARITY.FANTASISTA )
		{
			rst[ 1 ]	= "rarity_l" + aRank.ToString();
		}
		else if( aRarity == StdChara.RARITY.LEGEND )
		{
			rst[ 1 ]	= "rarity_sl" + aRank.ToString();
		}
		else if( aRarity == StdChara.RARITY.VENUS )
		{
			rst[ 1 ]	= "rarity_vr" + aRank.ToString();
		}
		else if( aRarity == StdChara.RARITY.S_VENUS )
		{
			rst[ 1 ]	= "rarity_svr" + aRank.ToString();
		}
		return rst;
	}
	//=====================================================
	/// <summary>
	/// パスの取得
	/// </summary>
	/// <param name="aType"></param>
	/// <param name="aKind"></param>
	/// <param name="aCharaType"></param>
	/// <returns></returns>
	static public string[] GetPathCharaType( Type aType, Kind aKind, int aCharaType )
	{
		string[] rst = new string[]{ string.Empty, string.Empty };
		rst[ 0 ]	= GetPath( aType, aKind ) + GetFileName( aType, aKind, -1, new int[0] );
		// D3 pads to three digits: type 5 gives "type_p005" and 12 gives "type_p012". Values of
		// 1000 or more just print wider.
		rst[ 1 ]	= string.Format( "type_p{0:D3}", aCharaType );

		return rst;
	}
	//=====================================================
	/// <summary>
	/// スキル画像の取得
	/// </summary>
	/// <param name="a_name">キャラタイプ名</param>
	/// <returns></returns>
	static public string[] GetPathSkillType(string a_name)
	{
		string[] rst = new string[] { string.Empty, string.Empty };
		// The path is fixed at "Texture/Icon/rarity_materials", and the caller's name is passed
		// through unchanged as element 1.
		rst[0] = GetPath(Type.Icon, Kind.None) + "rarity_materials";
		rst[1] = a_name;
		return rst;
	}
	//=====================================================
	/// <summary>
	/// パスの取得
	/// </summary>
	/// <param name="aType"></param>
	/// <param name="aKind"></param>
	/// <param name="aJob"></param>
	/// <returns></returns>
	static public string[] GetPath( Type aType, Kind aKind, Manage.StdManage.JOB aJob )
	{
		string[] rst = new string[]{ string.Empty, string.Empty };
		// With Type.CharaJob and Kind.Status this is "Texture/Parts/status_rarity_type"; any other
		// kind gives an empty element 0.
		rst[ 0 ]	= GetPath( aType, aKind ) + GetFileName( aType, aKind, -1, new int[0] );
		// The job number plus one is padded to three digits: PLAYER (0) gives "type_s001",
		// DIRECTOR (1) "type_s002".
		rst[ 1 ]	= string.Format( "type_s{0:D3}", (int)aJob + 1 );

		return rst;
	}

	//=====================================================
	/// <summary>
	/// パスの取得.
	/// ポジション等なら、二つ目の要素に異なるパスを格納するので、Listでわたすようにする.
	/// </summary>
	/// <param name="a_kind">Kind.</param>
	/// <param name="a_num">Number.</param>
	//=====================================================
	static public string[] GetLeagueResultNumber( Kind a_kind, int a_num)
	{
		string[] rst = new string[] { string.Empty, string.Empty };
		// For both number kinds this is "Texture/league_result/reafue_result_numbers". a_num is
		// passed to GetFileName, but the LeagueResult branch does not read it.
		rst[0] = GetPath(Type.LeagueResult , a_kind) + GetFileName(Type.LeagueResult, a_kind, a_num, new int[0]);
		if (a_kind == Kind.Header_Number)
		{
			// {0:D} adds no padding: a_num 3 gives "header_num_3" and 12 gives "header_num_12".
			rst[1] = string.Format("header_num_{0:D}", a_num);
		}
		else if (a_kind == Kind.Start_Number)
		{
			rst[1] = string.Format("start_num_{0:D}", a_num);
		}
		return rst;
	}

	//=====================================================
	/// <summary>
	/// パスの取得.
	/// ポジション等なら、二つ目の要素に異なるパスを格納するので、Listでわたすようにする.
	/// </summary>
	/// <param name="aAffiliation">Affiliation.</param>
	/// <param name="a_path">Path.</param>
	//=====================================================
	static public string[] GetPath( StdChara.AFFILIATION aAffiliation,string a_path = "icondata")
	{
		string[] rst = new string[] { string.Empty, string.Empty };
		// Only "icondata" and "status" are recognised; any other a_path returns both elements
		// empty.
		if (a_path == "icondata")
		{
			rst[0] = GetPath(Type.Parts, Kind.None) + "icondata";
			// The same affiliation maps to different names in each branch: COMPANY gives
			// "aff_company" here but "category5" under status.
			if (aAffiliation == StdChara.AFFILIATION.NONE)
			{
				rst[1] = "aff_1stteam";
			}
			else if (aAffiliation == StdChara.AFFILIATION.COMPANY)
			{
				rst[1] = "aff_company";
			}
			else if (aAffiliation == StdChara.AFFILIATION.STADIUM)
			{
				rst[1] = "aff_stadium";
			}
			else if (aAffiliation == StdChara.AFFILIATION.CLUBHOUSE)
			{
				rst[1] = "aff_clubhouse";
			}
			else if (aAffiliation == StdChara.AFFILIATION.OTHER)
			{
				rst[1] = "aff_other";
			}
		}
		else if (a_path == "status")
		{
			rst[0] = GetPath(Type.Parts, Kind.None) + "status";
			if (aAffiliation == StdChara.AFFILIATION.NONE)
			{
				rst[1] = "category1";
			}
			else if (aAffiliation == StdChara.AFFILIATION.COMPANY)
			{
				rst[1] = "category5";
			}
			else if (aAffiliation == StdChara.AFFILIATION.STADIUM)
			{
				rst[1] = "category6";
			}
			else if (aAffiliation == StdChara.AFFILIATION.CLUBHOUSE)
			{
				rst[1] = "category7";
			}
			else if (aAffiliation == StdChara.AFFILIATION.OTHER)
			{
				rst[1] = "category2";
			}
		}
		return rst;
	}
	//=====================================================
	/// <summary>
	/// パスの取得.
	/// ポジション等なら、二つ目の要素に異なるパスを格納するので、Listでわたすようにする.
	/// </summary>
	/// <param name="a_position">Position.</param>
	//=====================================================
	static public string[] GetPosition(StdChara.POSITION a_position)
	{
		string[] rst = new string[] { string.Empty, string.Empty };
		// Uses the same position names as the position overload of GetPath, but the path is fixed
		// to "Texture/Icon/icondata" instead of being derived from a Type and Kind.
		rst[0] = GetPath(Type.Icon, Kind.None) + "icondata";

		if (a_position == StdChara.POSITION.FW)
		{
			rst[1] = "posi_fw";
		}
		else if (a_position == StdChara.POSITION.MF)
		{
			rst[1] = "posi_mf";
		}
		else if (a_position == StdChara.POSITION.DF)
		{
			rst[1] = "posi_df";
		}
		else if (a_position == StdChara.POSITION.GK)
		{
			rst[1] = "posi_gk";
		}
		return rst;
	}
	//=====================================================
	/// <summary>
	/// パスの取得.
	/// ポジション等なら、二つ目の要素に異なるパスを格納するので、Listでわたすようにする.
	/// </summary>
	/// <param name="a_rarity">Rarity.</param>
	/// <param name="a_rank">Rank.</param>
	/// <param name="a_path">Path.</param>
	//=====================================================
	static public string[] GetRarity(StdChara.RARITY a_rarity, int a_rank,string a_path = "icondata")
	{
		string[] rst = new string[] { string.Empty, string.Empty };
		// a_rank is read only in the status_rarity_type branch. Under icondata, VENUS and VENUS_1
		// to VENUS_6 each get their own numbered name, and any other a_path leaves both elements
		// empty.
		if (a_path == "icondata")
		{
			rst[0] = GetPath(Type.Icon, Kind.None) + "icondata";

			if (a_rarity == StdChara.RARITY.ARBEIT)
			{
				rst[1] = "rarity_a";
			}
			else if (a_rarity == StdChara.RARITY.ROOKIE)
			{
				rst[1] = "rarity_r";
			}
			else if (a_rarity == StdChara.RARITY.ELITE)
			{
				rst[1] = "rarity_e";
			}
			else if (a_rarity == StdChara.RARITY.GENIUS)
			{
				rst[1] = "rarity_g";
			}
			else if (a_rarity == StdChara.RARITY.FANTASISTA)
			{
				rst[1] = "rarity_f";
			}
			else if (a_rarity == StdChara.RARITY.LEGEND)
			{
				rst[1] = "rarity_lr";
			}
			else if (a_rarity == StdChara.RARITY.VENUS)
			{
				rst[1] = "rarity_vr_0";
			}
			else if( a_rarity == StdChara.RARITY.VENUS_1 )
			{
				rst[1]	= "rarity_vr_1";
			}
			else if( a_rarity == StdChara.RARITY.VENUS_2 )
			{
				rst[1]	= "rarity_vr_2";
			}
			else if( a_rarity == StdChara.RARITY.VENUS_3 )
			{
				rst[1]	= "rarity_vr_3";
			}
			else if( a_rarity == StdChara.RARITY.VENUS_4 )
			{
				rst[1]	= "rarity_vr_4";
			}
			else if( a_rarity == StdChara.RARITY.VENUS_5 )
			{
				rst[1]	= "rarity_vr_5";
			}
			else if( a_rarity == StdChara.RARITY.VENUS_6 )
			{
				rst[1]	= "rarity_vr_6";
			}
			else if( a_rarity == StdChara.RARITY.S_VENUS )
			{
				rst[1]	= "rarity_svr";
			}
		}
		else if (a_path == "status_rarity_type")
		{
			rst[0] = GetPath(Type.Icon, Kind.None) + "status_rarity_type";

			if (a_rarity == StdChara.RARITY.ARBEIT)
			{
				rst[1] = "rarity_a";
			}
			else if (a_rarity == StdChara.RARITY.ROOKIE)
			{
				// The rank is appended without padding, so ROOKIE at rank 2 gives "rarity_r2".
				rst[1] = "rarity_r" + a_rank.ToString();
			}
			else if (a_rarity == StdChara.RARITY.ELITE)
			{
				rst[1] = "rarity_e" + a_rank.ToString();
			}
			else if (a_rarity == StdChara.RARITY.GENIUS)
			{
				rst[1] = "rarity_g" + a_rank.ToString();
			}
			else if (a_rarity == StdChara.RARITY.FANTASISTA)
			{
				rst[1] = "rarity_f" + a_rank.ToString();
			}
			else if (a_rarity == StdChara.RARITY.LEGEND)
			{
                rst[1] = "rarity_lr" + a_rank.ToString();
			}
			else if (a_rarity == StdChara.RARITY.VENUS)
			{
				rst[1] = "rarity_vr" + a_rank.ToString();
			}
			else if( a_rarity == StdChara.RARITY.S_VENUS )
			{
				rst[1]	= "rarity_vr" + a_rank.ToString();
			}
		}
		return rst;
	}
	//=====================================================
	/// <summary>
	/// パスの取得.
	/// </summary>
	/// <param name="a_item_id">Item id.</param>
	//=====================================================
	static public string[] GetScenarioItem( int a_item_id )
	{
		string[] rst = new string[] { string.Empty, string.Empty };
		// Item with Kind.Large maps to "scenario_item/" + "scenario_item", so element 0 is the
		// same for every id. Only element 1 varies, padded to eight digits: 123 gives "00000123".
		rst[ 0 ] = GetPath( Type.Item, Kind.Large ) + GetFileName( Type.Item, Kind.Large, a_item_id, new int[0] );
		rst[ 1 ] = string.Format("{0:D8}", a_item_id);
		return rst;
	}

	//=====================================================
	/// <summary>
	/// パスの取得.
	/// </summary>
	/// <param name="aType">Type.</param>
	/// <param name="aId">Id.</param>
	//=====================================================
	static public string GetPath( Type aType, int aId )
	{
		// Kind.None with an empty parameter array suits types whose file name depends only on the
		// id, e.g. Type.Bg with 7 gives "bg/bg_0007". Item with Kind.None matches no folder
		// branch, so only the item_ file name comes back. Chara with Kind.None gives an empty
		// string.
		return GetPath( aType, Kind.None ) + GetFileName( aType, Kind.None, aId, new int[0] );
	}
	//=====================================================
	/// <summary>
	/// パスの取得.
	/// </summary>
	/// <param name="aType">Type.</param>
	/// <param name="aKind">Kind.</param>
	//=====================================================
	static public string GetPath( Type aType, Kind aKind, int aId )
	{
		// Both params are zero: Type.Chara, Kind.Medium and id 12 give "chara/chara_0012/0000".
		return GetPath( aType, aKind ) + GetFileName( aType, aKind, aId, new int[2] );
	}
	//=====================================================
	/// <summary>
	/// パスの取得.
	/// </summary>
	/// <param name="aType">Type.</param>
	/// <param name="aKind">Kind.</param>
	//=====================================================
	static public string GetPath( Type aType, Kind aKind, int aId, int param0 )
	{
		// param0 fills the first two-digit slot and the second slot is zero, e.g. Chara, Medium,
		// id 12 and param0 3 give "chara/chara_0012/0300".
		return GetPath( aType, aKind ) + GetFileName( aType, aKind, aId, new int[]{ param0, 0 } );
	}
	//=====================================================
	/// <summary>
	/// パスの取得.
	/// </summary>
	/// <param name="aType">Type.</param>
	/// <param name="aKind">Kind.</param>
	//=====================================================
	static public string GetPath( Type aType, Kind aKind, int aId, int param0, int param1 )
	{
		// CharaExtra with Kind.Icon, id 5 and params 1 and 2 gives "chara/" +
		// "0005/chara_0005_icon_0102".
		return GetPath( aType, aKind ) + GetFileName( aType, aKind, aId, new int[]{ param0, param1 } );
	}
	//=====================================================
	/// <summary>
	/// パスの取得.
	/// </summary>
	/// <param name="aFolderType">Folder type.</param>
	/// <param name="aFolderKind">Folder kind.</param>
	//=====================================================
	static public string GetPath( Type aFolderType, Kind aFolderKind, Type aFileType, Kind aFileKind, int aId, int param0, int param1 )
	{
		// Folder and file name come from separate Type/Kind pairs, so a file name built for one
		// type can be placed under another type's folder.
		return GetPath( aFolderType, aFolderKind ) + GetFileName( aFileType, aFileKind, aId, new int[]{ param0, param1 } );
	}
	//=====================================================
	/// <summary>
	/// パスの取得.
	/// </summary>
	/// <param name="aType">Type.</param>
	/// <param name="aKind">Kind.</param>
	//=====================================================
	static public string GetPath( Type aType, Kind aKind = Kind.None )
	{
		// Returns only the folder prefix, with a trailing slash, or an empty string when the Type
		// or Kind matches no branch.
		string rst = string.Empty;
		switch( aType ){
		// キャラ名修正箇所
			case Type.Chara:
			case Type.CharaExtra:
				// Every listed chara kind shares "chara/"; Large and Body are not listed, so they
				// give an empty folder.
				if( aKind == Kind.Small )
				{
					rst = string.Format( "chara/" );
				}
				else if( aKind == Kind.Middle )
				{
					rst = string.Format( "chara/" );
				}
				else if( aKind == Kind.Medium )
				{
					rst = string.Format( "chara/" );
				}
				else if( ( aKind == Kind.AdvBase )
					||	 ( aKind == Kind.AdvFace ) )
				{
					rst	= string.Format( "chara/" );
				}
				else if (aKind == Kind.Dictionary)
				{
					rst = string.Format("chara/");
				}
				else if (aKind == Kind.Icon)
				{
					rst = string.Format("chara/");
				}
				else if( aKind == Kind.Cutin )
				{
					rst	= string.Format( "chara/" );
				}
				else if( aKind == Kind.Head )
				{
					rst	= string.Format( "chara/" );
				}
				break;
			case Type.CharaRarity:
				// CharaRarity and CharaPosition accept only Small, Middle and Status; Medium and
				// Large give an empty folder.
				if( (aKind == Kind.Small) || (aKind == Kind.Middle) )
				{
					rst = string.Format( "Texture/Parts/" );
				}
				else if( aKind == Kind.Status )
				{
					rst = string.Format( "Texture/Parts/" );
				}
				break;
			case Type.CharaPosition:
				if( (aKind == Kind.Small) || (aKind == Kind.Middle) )
				{
					rst = string.Format( "Texture/Parts/" );
				}
				else if( aKind == Kind.Status )
				{
					rst = string.Format( "Texture/Parts/" );
				}
				break;
			case Type.CharaType:
			case Type.CharaJob:
				if (aKind == Kind.Status)
				{
					rst = string.Format("Texture/Parts/");
				}
				break;
			case Type.Item:
				if( aKind == Kind.Small )
				{
					rst = string.Format( "item/" );
				}
				else if( aKind == Kind.Middle )
				{
					rst = string.Format( "item/" );
				}
				else if( aKind == Kind.Large )
				{
					// Large is the only item kind with a folder of its own; Medium and None give
					// an empty folder.
					rst = string.Format( "scenario_item/" );
				}
				else if (aKind == Kind.Icon)
				{
					rst = string.Format("item/");
				}
				
				break;
			case Type.Bg:
				rst = string.Format( "bg/" );
				break;
			case Type.Manage:
				if( aKind == Kind.Company )
				{
					rst = string.Format( "manage/manage_00/" );
				}
				else if( aKind == Kind.Stadium )
				{
					rst = string.Format( "manage/manage_01/" );
				}
				else if( aKind == Kind.Clubhouse )
				{
					rst = string.Format( "manage/manage_02/" );
				}
				else if (aKind == Kind.AffiliationType)
				{
					rst = string.Format("Texture/Parts/");
				}
				else if (aKind == Kind.StatusType)
				{
					rst = string.Format("Texture/Parts/");
				}
				else
				{
					// Any Manage kind not listed above, including None, falls back to this folder.
					rst = string.Format( "Texture/Manage/" );
				}
				break;
			case Type.Banner:
				// Ranking has a folder here, but GetFileName's Banner branch has no Ranking case,
				// so a full Ranking path is just this folder.
				if( aKind == Kind.Event )
				{
					rst = string.Format( "Texture/Banner/00/" );
				}
				else if( aKind == Kind.Scout )
				{
					rst = string.Format( "Texture/Banner/01/" );
				}
				else if( aKind == Kind.Medal )
				{
					rst = string.Format( "Texture/Banner/02/" );
				}
				else if( aKind == Kind.Exchange )
				{
					rst = string.Format( "Texture/Banner/03/" );
				}
				else if( aKind == Kind.Ranking )
				{
					rst = string.Format( "Texture/Banner/04/" );
				}
				break;
			case Type.Goods:
				rst = string.Format( "Texture/Goods/" );
				break;
			case Type.League:
				if( aKind == Kind.Symbol )
				{
					rst = string.Format( "Texture/League_symbol/" );
				}
				else if( aKind == Kind.Bg )
				{
					rst = string.Format( "Texture/League_bg/" );
				}
				break;
			case Type.LeagueResult:
				{
					rst = string.Format("Texture/league_result/");
					break;
				}
			case Type.Parts:
				rst = string.Format( "Texture/Parts/" );
				break;
			case Type.Game:
				rst = string.Format( "Texture/Game/" );
				break;
			case Type.Scenario:
				rst = string.Format( "Texture/Scenario/" );
				break;
			case Type.team:
				rst = string.Format( "Texture/team/" );
                break;
			case Type.Icon:
				rst = string.Format("Texture/Icon/");
				break;
		}
		return rst;
	}

	//=====================================================
	/// <summary>
	/// パスの取得.
	/// </summary>
	/// <param name="aType">Type.</param>
	/// <param name="aKind">Kind.</param>
	//=====================================================
	static public string GetFileName( Type aType, Kind aKind, int aId, int[] aParam )
	{
		// Returns only the file-name part, with ids zero-padded by D formats. The Chara branch and
		// the CharaExtra Icon, AdvBase, AdvFace and Cutin branches read aParam[0] and aParam[1],
		// so callers must pass at least two elements for those.
		string rst = string.Empty;
		switch( aType ){
		// キャラ名修正箇所
			case Type.Chara:
				if( ( aKind == Kind.Small )
					|| ( aKind == Kind.Medium )
					|| ( aKind == Kind.Middle )
					|| ( aKind == Kind.Dictionary ) )
				{
					// Example: id 12 with params 3 and 1 gives "chara_0012/0301". A param of 100
					// or more prints three digits and lengthens the name.
					rst = string.Format( "chara_{0:D4}/{1:D2}{2:D2}", aId, aParam[ 0 ], aParam[ 1 ] );
				}
				else if( aKind == Kind.AdvBase )
				{
					// AdvBase and AdvFace build the same base name and differ only by the _00 or
					// _01 suffix.
					rst = string.Format( "chara_{0:D4}/{1:D2}{2:D2}_00", aId, aParam[ 0 ], aParam[ 1 ] );
				}
				else if( aKind == Kind.AdvFace )
				{
					rst = string.Format( "chara_{0:D4}/{1:D2}{2:D2}_01", aId, aParam[ 0 ], aParam[ 1 ] );
				}
				else if( aKind == Kind.Icon )
				{
					rst = string.Format("chara_{0:D4}/{1:D2}{2:D2}", aId, aParam[0], aParam[1]);
				}
				break;
			// キャラ名追加
			case Type.CharaExtra:
				if( aKind == Kind.Icon )
				{
					// Index 0 is used twice, so the id appears both as the folder and inside the
					// name: id 5 with params 1 and 2 gives "0005/chara_0005_icon_0102".
					rst = string.Format( "{0:D4}/chara_{0:D4}_icon_{1:D2}{2:D2}", aId, aParam[ 0 ], aParam[ 1 ] );
				}
				else if( aKind == Kind.AdvBase ||
						 aKind == Kind.AdvFace )
				{
					// Unlike the Chara branch, AdvBase and AdvFace produce identical names here.
					rst = string.Format( "{0:D4}/chara_{0:D4}_{1:D2}{2:D2}", aId, aParam[ 0 ], aParam[ 1 ] );
				}
				else if( aKind == Kind.Head )
				{
					// The flag is read from the game manager's local data on every call, so the
					// same id maps to a different file once that flag changes.
					bool	flg	= GameLib.GameMgr.GetInstance().Loacl_data._league_light_draw_mode;
					if( flg == false )
					{
						rst = string.Format( "{0:D4}/chara_{0:D4}_league", aId );
					}
					else
					{
						rst = string.Format( "{0:D4}/chara_{0:D4}_league_mini", aId );
					}
				}
				else if( aKind == Kind.Cutin )
				{
					rst = string.Format( "{0:D4}/chara_{0:D4}_cutin_{1:D2}{2:D2}", aId, aParam[ 0 ], aParam[ 1 ] );
				}
				break;
			case Type.CharaRarity:
				if( aKind == Kind.Small || aKind == Kind.Middle )
				{
					// These branches return fixed names and ignore the id and params.
					rst = string.Format("icondata" );
				}
				else if( aKind == Kind.Status )
				{
					rst = string.Format("status_rarity_type" );
				}
				break;
			case Type.CharaPosition:
				if (aKind == Kind.Small || aKind == Kind.Middle)
				{
					rst = string.Format("icondata");
				}
				else if (aKind == Kind.Status)
				{
					rst = string.Format("status");
				}
				break;
			case Type.CharaType:
			case Type.CharaJob:
				if (aKind == Kind.Status)
				{
					rst = string.Format("status_rarity_type");
				}
				break;			
			case Type.Item:
				if( aKind == Kind.Large )
				{
					rst = string.Format( "scenario_item" );
				}
				else
				{
					//	aIdからイメージIDを取得し、ファイル名作成.
					rst = string.Format( "item_{0:D8}", ItemManager.GetImageId_fromItemId( aId ) );
				}
				break;
			case Type.Bg:
				rst = string.Format( "bg_{0:D4}", aId );
				break;
			case Type.Manage:
				if( aKind == Kind.Company
					|| aKind == Kind.Stadium
					|| aKind == Kind.Clubhouse )
				{
					// The name is just the padded id: 3 with Company gives "0003", which GetPath
					// places under "manage/manage_00/".
					rst = string.Format( "{0:D4}", aId );
				}
				else if (aKind == Kind.AffiliationType)
				{
					rst = string.Format("member");
				}
				else if (aKind == Kind.StatusType)
				{
					rst = string.Format("member");
				}				
				break;
			case Type.Banner:
				if( aKind == Kind.Event
					|| aKind == Kind.Scout
					|| aKind == Kind.Medal
					|| aKind == Kind.Exchange )
				{
					rst = string.Format( "{0:D4}", aId );
				}
				break;
			case Type.Goods:
				rst = string.Format( "{0:D4}", aId );
				break;
			case Type.League:
				// Symbol and Bg use the padded id, so 3 with Symbol gives
				// "Texture/League_symbol/0003". Type, Rank and SdChara get fixed names, but
				// GetPath has no League folder for them, so their full path is the bare name.
				if( aKind == Kind.Symbol
					|| aKind == Kind.Bg )
				{
					 	switch( aId )
						{
							case 1: rst = string.Format( "{0:D4}", 1 );
									break;
							default: rst = string.Format( "{0:D4}", aId );
									break;
						}
				}
				else if( aKind == Kind.Type )
				{
					rst = string.Format( "leaguelist" );
				}
				else if( aKind == Kind.Rank )
				{
					rst = string.Format( "leaguetop" );
				}
				else if( aKind == Kind.SdChara )
				{
					rst = string.Format( "sdchara" );
				}
				break;
			case Type.LeagueResult:
				{
					if (aKind == Kind.Header_Number)
					{
						rst = string.Format("reafue_result_numbers");
					}
					else if (aKind == Kind.Start_Number)
					{
						rst = string.Format("reafue_result_numbers");
					}
					break;
				}
			case Type.Game:
				if( aKind == Kind.Head )
				{
					// Head and Body differ only by the 0_ or 1_ prefix: id 3 gives "0_0003" or
					// "1_0003" under "Texture/Game/".
					rst = string.Format( "0_{0:D4}", aId );
				}
				else if( aKind == Kind.Body )
				{
					rst = string.Format( "1_{0:D4}", aId );
				}
				else if( aKind == Kind.Effect )
				{
					rst = "effect";
				}
				break;
			case Type.Scenario:
				rst = string.Format( "{0:D4}", aId );
				break;
		}
		// Types with no case here, such as Parts, Icon and team, get an empty name; the string[]
		// methods above append their own name to those folders instead.
		return rst;
	}

	public enum Icon
	{
		LEAGUE_RESULT = 0,
		LEAGUE_SCORE  = 1,
	};
}
