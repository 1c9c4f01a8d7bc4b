/*----------------------------------
* Item
* 各Itemクラス
*----------------------------------
*/

using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using GameLib;


// ITEMデータクラス
public class ItemManager {


	// カテゴリ
	public enum CATEGORY {
		/// <summary>
		/// NONE is the default category of a new ItemData. The constructor casts the raw integer
		/// onto this enum, and in C# that cast never fails, so values not listed here pass through
		/// unchanged.
		/// </summary>
		NONE				= -1,	// none

		POINT_PAYMENT		= 0,	// ベヌスの欠片　課金版
		POINT_SCOUT			= 1,	// ベヌスの欠片　無料版
		POINT_EXCHANGE		= 2,	// GP(アイテム交換)
		POINT_MONEY			= 3,	// GP(資金)

		RARITY_FRAGMENT		= 4,	// レアリティの欠片
		CURE_MOTIVATION		= 5,	// モチベ回復
		REDUCE_TOUR		    = 6,	// 巡回時間軽減割
		CHARA_COSTUME		= 7,	// コスチューム
		CHARA_FAVOR			= 8,	// キャラの好感度
		CHARA_RANK			= 9,	// キャラのランク上げ
		CHARA_TYPE			= 10,	// スカウト、特性上げ
		SCENARIO_PRESENT	= 11,	// シナリオpresent
		COSTUME				= 12,	// 全キャラコスチューム

		CHARA_EXP			= 13,	// キャラの経験値
		CHARA_SKILL			= 14,	// スキル
		TRAINING			= 15,	// 特訓

		EVENT_POINT			= 16,	// イベント用
		DUMMY1				= 17,	// dummy
		DUMMY2				= 18,	// dummy
		DUMMY3				= 19,	// dummy

		SCOUT_TICKET		= 20,	// 無料10連スカウト
		DUMMY5				= 21,	// dummy

		CHARA_SV_RANK_UP	= 22,	// サーバントランク上げ
		SCOUT_TICKET_EVENT	= 23,	// 無料イベントスカウト

		EXCHANGE_MEDAL	    = 24,	// 指定書アイテムと交換できるアイテム、交換用メダル

		FREE_SCOUT_RIGHT    = 25,	// 無料スカウト券
	};

	// ITEM_ID
	public enum ITEM_ID {
		/// <summary>
		/// These ids are sparse and are compared with ItemData._item_id after a cast to int.
		/// S_VENUS_FRAGMENT gets special handling in the constructor, and VENUS_BALL is the
		/// fallback of TrainingMenuId2ItemId.
		/// </summary>
		VENUS_BALL			= 	1,		// ベヌスの欠片（課金）
		VENES_BALL_PAY		= 	2,		// ベヌスの欠片專用ガチャ（課金）
		VENES_BALL_FREE		= 	3,		// ベヌスの欠片専用ガチャ(無料)
		GP					= 	4,		// ゴールドポインツ(GP)
		GAME_SKIP_ITEM		= 	6,		// ゲームスキップアイテム
		
		TIME_WATER			= 	301,	// タイムウォーター
		SILVER_KEY			= 	302,	// シルバーカギ
		HOUSE				= 	12,		// 家
		RENTAL_POINT		= 	13,		// 賃料ポイント
		S_VENUS_FRAGMENT	= 	14,		// 選択型ステップアップ用レア欠片
		POSITION_RESET      =   619,    // ポジションリセット券
		
		GACHA_TICKET		=	20002,	// 1回無料ガチャチケット
		GACHA_TICKET_4STAR	=	20003,  // 4回無料ガチャチケット
		SCOUT_PASS			=	20007,	// 短時間スカウト券
	}
		
	// カテゴリ名
	public static	int	IMAGE_ID_NONE		= 99999999;
	/// <summary>
	/// Only these two categories have a heading; GetCategoryHeadName returns "" for every other
	/// category. The strings carry rich-text color tags.
	/// </summary>
	static Dictionary<CATEGORY, string>	CATEGORY_NAME	= new Dictionary<CATEGORY, string>() { 
		{ CATEGORY.CHARA_SKILL,		"<color=yellow>[スキル]</color>" },
		{ CATEGORY.TRAINING,		"<color=#3FFF3F>[特訓]</color>" },
	};

	/*
	 * アイテム使用上限取得
	 */
	public static int GetUseNum( ItemManager.ItemData a_item_data, object a_data, int a_item_num = -1 ) {


		// Counts how many of the item can usefully be used on a character; 0 means none. Each
		// handled category casts a_data to StdChara.CharaDataEx, so a_data must be that type, or
		// the cast throws InvalidCastException. Categories not handled below leave the count at 0.
		int useNum = 0;

		switch( a_item_data._item_category ) {

		case CATEGORY.CHARA_FAVOR:

			// キャラ好感度
			StdChara.CharaDataEx	charaDataFavor	= (StdChara.CharaDataEx)a_data;

			// With a maximum favor of 100, current favor 70 and effect 20, the gap is 30 and the
			// count is ceil(1.5) = 2. If favor is already at or above the maximum, the count stays
			// 0.
			int					favorMaxValue	= int.Parse( Def.GetConstData( Def.MAX_CHARA_FAVOR ) );

			if( charaDataFavor.favor < favorMaxValue ) {

				// 上限までの残り値
				int favorDiffNum	= favorMaxValue - charaDataFavor.favor;
				useNum	= Mathf.CeilToInt(favorDiffNum / (float)a_item_data._effect );

			}
			break;

		case CATEGORY.CHARA_RANK:

			// キャラレアリティアップ
			StdChara.CharaDataEx	charaDataRank		= (StdChara.CharaDataEx)a_data;

			
			// IsRankUp checks a single step; a result of NONE means the character cannot rank up,
			// and the count stays 0.
			StdChara.AWAKE_RESULT	awakeResultRarity	= StdChara.IsRankUp( (StdChara.RARITY)charaDataRank._rarity, charaDataRank._rank, 1 );

			if( awakeResultRarity != StdChara.AWAKE_RESULT.NONE ) {

				// ランクアップ可能な場合
				RarityData			rarityData			= GameMgr.GetInstance().GetGrowRarityData( int.Parse(Def.GetConstData( Def.MAX_CHARA_RARITY)), int.Parse(Def.GetConstData(Def.MAX_CHARA_RANK)) );

				// ランクアップに必要な経験値
				int				rankUpNeedExp		= rarityData._exp - charaDataRank._rank_exp;
				useNum	= Mathf.CeilToInt(rankUpNeedExp / (float)a_item_data._effect );

			}
			break;

		case CATEGORY.CHARA_TYPE:

			// キャラタイプ変更
			StdChara.CharaDataEx	charaDataType	= (StdChara.CharaDataEx)a_data;

			// Here _effect holds a target type, and -1 means return to the type in the character
			// master data. The count is 1 only when that actually changes the type, otherwise it
			// is 0.
			if( a_item_data._effect != charaDataType._type ) {

					if( a_item_data._effect == -1 ) {
						// いままでの特性に戻す
						CharaMasterData			charaMstData		= GameMgr.GetInstance().GetCharaMasterData( charaDataType._chara_id );
						if( charaMstData._type != charaDataType._type ) {
							useNum	= 1;
						}
					} else {
						// 通常アイテム（常規変更）
						useNum	= 1;
					}

			}
			break;

		case CATEGORY.CHARA_EXP:

			// キャラ経験値
			StdChara.CharaDataEx	charaDataExp		= (StdChara.CharaDataEx)a_data;

			
			// There is no at-maximum check here; a negative gap gives a negative count, which the
			// clamp below turns into 0. With a max-level exp of 1000, exp 400 and effect 250, the
			// count is ceil(2.4) = 3.
			StdChara.GrowData		growLvMax			= GameMgr.GetInstance().GetCharaGrowData( charaDataExp._max_lv );

			// レベルマックスに必要な経験値
			int				expLvMaxNeedExp		= growLvMax._exp - charaDataExp._exp;
			useNum	= Mathf.CeilToInt(expLvMaxNeedExp / (float)a_item_data._effect );
			break;

		case CATEGORY.RARITY_FRAGMENT:

			// キャラレアリティ欠片
			StdChara.CharaDataEx	charaDataFragment		= (StdChara.CharaDataEx)a_data;

			
			StdChara.AWAKE_RESULT	awakeResultRarityFragment	= StdChara.IsRankUp( (StdChara.RARITY)charaDataFragment._rarity, charaDataFragment._rank, 1 );

				// The count is the constant gap between the two limits and does not depend on the
				// character's rarity; limits of 7 and 5 give 2. It applies only below the limit
				// and only when IsRankUp reports NONE.
				if( charaDataFragment._rarity < int.Parse( Def.GetConstData( Def.MAX_CHARA_RARITY_LIMIT ) ) && awakeResultRarityFragment == StdChara.AWAKE_RESULT.NONE ) {
					useNum	= int.Parse( Def.GetConstData( Def.MAX_CHARA_RARITY_LIMIT ) ) - int.Parse( Def.GetConstData( Def.MAX_CHARA_RARITY ) );
				}

			break;







		case CATEGORY.CHARA_SV_RANK_UP:

			// キャラレアリティ欠片（サーバントランクアップ）
			StdChara.CharaDataEx	charaDataFragmentSvRankUp		= (StdChara.CharaDataEx)a_data;

			
			StdChara.AWAKE_RESULT	awakeResultRaritySvRankUp	= StdChara.IsRankUp( (StdChara.RARITY)charaDataFragmentSvRankUp._rarity, charaDataFragmentSvRankUp._rank, 1 );

				// Unlike the case above, the gap is measured from the character's own rarity; with
				// a limit of 7 and rarity 5 the count is 2.
				if( charaDataFragmentSvRankUp._rarity < int.Parse( Def.GetConstData( Def.MAX_CHARA_RARITY_LIMIT ) ) && awakeResultRaritySvRankUp == StdChara.AWAKE_RESULT.NONE ) {
					useNum	= int.Parse( Def.GetConstData( Def.MAX_CHARA_RARITY_LIMIT ) ) - charaDataFragmentSvRankUp._rarity;
				}

			break;






		}

		// The default of -1 means the amount held is read from UserItemHolder, using the item id
		// as a string.
		if( a_item_num == -1 ) {
			a_item_num	= Singleton<UserItemHolder>.GetInstance().GetItemNum( a_item_data._item_id.ToString() );
		}

		// The count is capped at the amount held and floored at 0. A count of 3 with 1 held gives
		// 1; a count of -2 gives 0.
		useNum	= Mathf.Max( 0, Mathf.Min( useNum, a_item_num ) );

		return useNum;

	}

	/*
	 * アイテムIDからアイコン画像IDに変換
	 */ 
	public static int GetImageId_fromItemId( int a_item_id ) {

		ItemData itemData	= GetItemData( a_item_id );
		// An id that is not registered gives IMAGE_ID_NONE instead of null.
		return ( itemData == null ? IMAGE_ID_NONE : itemData._image_id );

	}

	/*
	 * アイテムIDからアイコン画像IDに変換
	 */ 
	public static int[] GetImageId_fromItemId( int[] a_item_id_list ) {

		// 画像一覧
		List<int>	imageIdList		= new List<int>();

		// Duplicate image ids are dropped and the first-seen order is kept, so items with images
		// 5, 5 and 7 give [5, 7], which can be shorter than the input.
		foreach( int itemId in a_item_id_list ) {

			ItemData itemData	= GetItemData( itemId );

			if( imageIdList.Contains( itemData._image_id ) == false ) {
				imageIdList.Add( itemData._image_id );
			}

		}

		return imageIdList.ToArray();

	}







	/// <summary>
	/// Registry of item master data keyed by item id, shared by every static lookup here.
	/// SetItemData fills it, and a second item with the same id replaces the first.
	/// </summary>
	private static	Dictionary<int, ItemData>	_itemData	= new Dictionary<int, ItemData>();

	// Item情報セット
	public static void SetItemData( ItemManager.ItemData itemData ) {

		// 設定
		_itemData[ itemData._item_id ]	= itemData;

	}

	// Item情報取得
	public static ItemManager.ItemData GetItemData( int item_id ) {

		// 存在するかチェック
		if( _itemData.ContainsKey( item_id ) ) {
			return _itemData[item_id];
		}

		return null;

	}

	// Item情報の配列を取得
	public static Dictionary<int, ItemManager.ItemData> GetItemDataArray() {

		// Returns the registry dictionary itself, so changes a caller makes to it change what
		// every lookup sees.
		return _itemData;

	}

	/*
	 * 特訓メニューIDからアイテムIDを取得
	 */
	public static int TrainingMenuId2ItemId( int a_training_menu_id ) {

		// For TRAINING items, _effect holds the training menu id. The list is sorted by ascending
		// sort_no, so the match with the lowest sort number wins, and VENUS_BALL is returned when
		// none matches.
		List<ItemData>	itemList	= ItemManager.GetItemData_fromCategory( new ItemManager.CATEGORY[]{
			CATEGORY.TRAINING,
		} );

		foreach( ItemData item in itemList ) {

			if( item._effect == a_training_menu_id ) {
				return item._item_id;
			}

		}

		// ない場合はベヌスの欠片を返す
		return (int)ITEM_ID.VENUS_BALL;

	}

	/*
	 * カテゴリ名を取得
	 */
	public static string GetCategoryHeadName( CATEGORY a_category ) {

		// カテゴリ名先を取得
		if( CATEGORY_NAME.ContainsKey( a_category ) ) {
			return CATEGORY_NAME[a_category];
		}

		return "";

	}

	// ポジションチェンド（600～699）
	public static bool IsPositionChangeItem( int itemId ) {

		// The range includes 600 and excludes 700, so POSITION_RESET (619) counts as a position
		// change item.
		if( itemId >= 600 && itemId < 700 ) {
			return true;
		}
		return false;

	}




	// ITEMマスターデータ
	public class ItemData {
		/// <summary>
		/// Master record for one item; the parameterless constructor keeps the field defaults
		/// below.
		/// </summary>
		public ItemData() {}

		/// <summary>
		/// These keys are required: item_id, item_category, item_name, item_text, max_num, effect,
		/// g_ball and sort_no. The (int) casts unbox directly, so each of those values must be a
		/// boxed int. max_num is parsed from its string form, so any numeric type works for it.
		/// </summary>
		public ItemData( Dictionary<string, object> a_data ) {

			this._item_id		= (int)a_data["item_id"];									// id
			this._item_category	= (CATEGORY)(int)a_data["item_category"];					// カテゴリ
			this._item_name		= (string)a_data["item_name"];								// 名前
			if(a_data.ContainsKey("item_ruby"))
			{
				this._item_ruby		= (string)a_data["item_ruby"];								// 名前るび
			}
			this._item_text		= (string)a_data["item_text"];								// 文章
			this._max_num		= long.Parse( a_data["max_num"].ToString() );				// 最大所持数
			this._effect		= (int)a_data["effect"];									// 効果
			this._g_ball		= (int)a_data["g_ball"];									// ガチャ玉ID
			this._sort_no		= (int)a_data["sort_no"];									// ソートナンバー
			if(a_data.ContainsKey("start_time"))
				this._start_time	= (a_data["start_time"]==null)?null:a_data["start_time"].ToString();	// 販売開始日時
			if(a_data.ContainsKey("end_time"))
				this._end_time		= (a_data["end_time"]==null)?null:a_data["end_time"].ToString();		// 販売終了日時
			
			if( a_data.ContainsKey("image_id") ) {
				this._image_id		= (int)a_data["image_id"];								// アイコン
			}
			if(a_data.ContainsKey("item_num") ) {
				this._item_num		= (int)a_data["item_num"];								// アイテム数
			}

			// 特殊対応
			// レアリティの欠片
			if( this._item_id == (int)ITEM_ID.S_VENUS_FRAGMENT ) {
				this._item_category	= CATEGORY.RARITY_FRAGMENT;
				this._sort_no		= 99999999;		// どのアイテムよりも上で表示する
			}


		}

		/// <summary>
		/// image_id is not written, so building an ItemData from this dictionary leaves _image_id
		/// at IMAGE_ID_NONE. The category is stored as the enum value.
		/// </summary>
		public Dictionary<string, object> ConvDictinary() {

			Dictionary<string, object>	dic	= new Dictionary<string, object>() {
				{ "item_id",	_item_id },
				{ "item_category",	_item_category },
				{ "item_name",	_item_name },
				{ "item_ruby",	_item_ruby },
				{ "item_text",	_item_text },
				{ "max_num",	_max_num },
				{ "effect",		_effect },
				{ "g_ball",		_g_ball },
				{ "sort_no",	_sort_no },
				{ "start_time",	_start_time },
				{ "end_time",	_end_time },
				{ "item_num",	_item_num },

			};

			return dic;
		}

		/// <summary>
		/// Logs every field except _image_id.
		/// </summary>
		public void	Debug() {

			Common.Log( "■■■■ ItemData ■■■■" );
			Common.Log( " _item_id:" + this._item_id );
			Common.Log( " _item_category:" + this._item_category );
			Common.Log( " _item_name:" + this._item_name );
			Common.Log( " _item_ruby:" + this._item_ruby );
			Common.Log( " _item_text:" + this._item_text );
			Common.Log( " _max_num:" + this._max_num );
			Common.Log( " _effect:" + this._effect );
			Common.Log( " _g_ball:" + this._g_ball );
			Common.Log( " _sort_no:" + this._sort_no );
			Common.Log( " _start_time:" + this._start_time );
			Common.Log( " _end_time:" + this._end_time );

			Common.Log( " _item_num:" + this._item_num );

			Common.Log( "■■■■ ItemData ■■■■" );

		}


		public int			_item_id				= -1;			// ITEM id
		public CATEGORY		_item_category			= CATEGORY.NONE;// カテゴリー 
		public string		_item_name				= string.Empty;	// 名前
		public string		_item_ruby				= string.Empty;	// 名前るび
		public string		_item_text				= string.Empty;	// 文章
		public long			_max_num;								// 最大所持数
		/// <summary>
		/// The meaning depends on category: an amount per use for favor, rank and exp, a target
		/// type for CHARA_TYPE (-1 means the master type), or a menu id for TRAINING.
		/// </summary>
		public int			_effect;								// 効果
		public int			_g_ball					= -1;			// Gボール
		public int			_sort_no;								// ソートナンバー
		public string		_start_time;							// 販売開始日時
		public string		_end_time;								// 販売終了日時

		public int			_image_id				= IMAGE_ID_NONE;		// アイコン画像ID
		/// <summary>
		/// Stays -1 when the data has no item_num.
		/// </summary>
		public int			_item_num				= -1;			// アイテム数


	}




	/*
	 * 種別に紐づくアイテム情報を取得
	 */
	public static List<ItemData>	GetItemData_fromCharaType( StdChara.CHARA_TYPE a_chara_type ) {

		// 特性に応じて
		List<ItemData>	returnItemData	= new List<ItemData>();

		// Only PLAYER returns items; any other type gets an empty list.
		if( a_chara_type == StdChara.CHARA_TYPE.PLAYER ) {

			// キャラ関連で使うアイテム
			List<CATEGORY>	categoryList	= new List<CATEGORY>();

			categoryList.Add( CATEGORY.CHARA_FAVOR );
			categoryList.Add( CATEGORY.CHARA_RANK );
			categoryList.Add( CATEGORY.CHARA_TYPE );
			categoryList.Add( CATEGORY.CHARA_EXP );
			categoryList.Add( CATEGORY.CHARA_SV_RANK_UP );


			returnItemData	= new List<ItemData>(GetData_fromCategory( categoryList ).Values);

		}


		// Sorts by ascending sort_no; List.Sort is not stable, so items with equal sort numbers
		// may come back in any order.
		returnItemData.Sort( (a, b) => a._sort_no - b._sort_no );
		
		return returnItemData;

	}


	/*
	 * カテゴリに紐づくアイテム情報を取得
	 */
	public static List<ItemData>	GetItemData_fromCategory( CATEGORY[] a_category_list ) {

		List<ItemData>	returnItemData	= new List<ItemData>(GetData_fromCategory( new List<CATEGORY>( a_category_list ) ).Values);

		returnItemData.Sort( (a, b) => a._sort_no - b._sort_no );

		return returnItemData;

	}

	/*
	 * 指定したカテゴリのアイテムを取得
	 */
	public static Dictionary<int, ItemData> GetData_fromCategory( CATEGORY a_category, int a_user_id = -1, bool a_limit_check = true ) {
		// Wraps the single category in a list and uses the list overload.
		List<CATEGORY>	categoryList	= new List<CATEGORY>(){ a_category };

		return GetData_fromCategory( categoryList , a_user_id, a_limit_check );
	}

	/*
	 * 指定したカテゴリのアイテムを取得
	 */
	public static Dictionary<int, ItemData> GetData_fromCategory( List<CATEGORY>	a_category_list, int a_user_id = -1, bool a_limit_check = true ) {

		// Builds a new dictionary keyed by item id with every registered item whose category is in
		// the list; repeating a category in the list changes nothing.
		Dictionary<int, ItemData>	hitData	= new Dictionary<int, ItemData>();

		foreach( ItemData itemData in _itemData.Values ) {

			// カテゴリに合致するかチェック
			if( a_category_list.IndexOf( itemData._item_category ) == -1 ) {
				// カテゴリにマッチしない
				continue;
			}


				// すべて取り扱います
				hitData[ itemData._item_id ]		= itemData;

		}

		return hitData;

	}







}
