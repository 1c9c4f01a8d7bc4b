/*
 * Shared static state and lookup tables for the scenario player, plus helpers that turn those
 * tables into positions, commands and text. Static fields keep the current ADV id and the next
 * scene across scene loads; LoadLevel writes them and then asks FadeManager to load the
 * adv_scenario scene. Script command strings map to SCRIPT_COMMAND through SCRIPT_COMMAND_STRING.
 * GetPosition turns a POS into a world x, either from the fixed POS_ABSCISSA table or from the
 * camera and the sprite bounds. ScenarioInfo and ScenarioUserInfo copy optional keys from a
 * string-keyed dictionary into typed fields, and ScenarioInfo builds a ConditionData list that
 * GetConditionText renders as Japanese unlock text.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 共通で使用するデータのスクリプト
*/
namespace Adv
{
	/** 共通データ */
	public static class StdAdv
	{
		/** デバッグ */
		public static int _isDebug						= 0;

		/** ADVのID */
		public static string _adv_id					= "00200001";

		/** 強制的にセットされたADVのID */
		public static int _adv_force_id					= -1;

		/** 次に遷移するシーン */
		public static string _next_scene				= null;

		/** シナリオタブ */
		public static int _scenario_tab					= 0;

		/** ベストシナリオ */
		public static string _best_scenario_id			= "-1";

//--メンバ変数--メンバ変数--メンバ変数--メンバ変数--メンバ変数--メンバ変数--メンバ変数--メンバ変数--メンバ変数--メンバ変数--メンバ変数--

    /** 吹き出しタイプ */
    public enum BALLOON_TYPE {
		/// <summary>
		/// SAME and NONE are the only non-positive styles. FACE_BALLOON maps every listed face to
		/// NORMAL, JAGGY or FLUFFY, so that table never yields AUTO or MIND.
		/// </summary>
		SAME		= -1,	/**< 前と同じ */
		NONE		=  0,	/**< 吹き出し無し */
		AUTO		=  1,	/**< 自動 */
		NORMAL		=  2,	/**< 通常 */
		JAGGY		=  3,	/**< ギザ */
		FLUFFY		=  4,	/**< フワフワ */
		MIND		=  5,	/**< 考えている */
	};

	/** 表情と吹き出しのマップ */
	public static Dictionary<StdChara.FACE, BALLOON_TYPE> FACE_BALLOON = new Dictionary<StdChara.FACE, BALLOON_TYPE>()
	{
		{ StdChara.FACE.NONE,		BALLOON_TYPE.NORMAL },
		{ StdChara.FACE.BASIC,		BALLOON_TYPE.NORMAL },
		{ StdChara.FACE.JOY,		BALLOON_TYPE.FLUFFY },
		{ StdChara.FACE.ANGRY,		BALLOON_TYPE.JAGGY },
		{ StdChara.FACE.SORROW,		BALLOON_TYPE.NORMAL },
		{ StdChara.FACE.FUN,		BALLOON_TYPE.FLUFFY },
		{ StdChara.FACE.SURPRISE,	BALLOON_TYPE.JAGGY },
		{ StdChara.FACE.THINK,		BALLOON_TYPE.FLUFFY },
		{ StdChara.FACE.EX_1,		BALLOON_TYPE.NORMAL },
		{ StdChara.FACE.EX_2,		BALLOON_TYPE.NORMAL },
		{ StdChara.FACE.EX_3,		BALLOON_TYPE.NORMAL },
		{ StdChara.FACE.EX_4,		BALLOON_TYPE.NORMAL },
	};

    /** 位置 */
    public enum POS {
		/// <summary>
		/// LEFT_OUT and RIGHT_OUT have no POS_ABSCISSA entry because GetPosition derives them from
		/// the camera edge and the sprite's width. NONE is in neither place and gets x = 0. OUT
		/// uses the fixed abscissa -100.
		/// </summary>
		NONE		= -1,	/**< 無し */
		LEFT		=  0,	/**< 左 */
		CENTER		=  1,	/**< 中央 */
		RIGHT		=  2,	/**< 右 */
		LEFT_OUT	=  3,	/**< 左外 */
		RIGHT_OUT	=  4,	/**< 右外 */
		LEFT_LEFT	=  5,	/**< さらに左へ */
		RIGHT_RIGHT	=  6,	/**< さらに右へ */
		OUT			=  7,	/**< 右外（奥側） */
	};

	/** 位置辞書 */
	private static Dictionary<POS, float> POS_ABSCISSA = new Dictionary<POS, float>()
	{
		{ POS.LEFT,			-2.36f },
		{ POS.CENTER,		0.0f },
		{ POS.RIGHT,		2.36f },
		{ POS.LEFT_LEFT,	-2.96f },
		{ POS.RIGHT_RIGHT,	2.96f },
		{ POS.OUT,			-100.0f },
	};

	/** シナリオコマンド */
	public enum SCRIPT_COMMAND {
		/// <summary>
		/// Codes are grouped by hundreds: below 100 for scene flow, choices, sound and renaming,
		/// the 100s for placing a character, the 200s for moving one, the 300s for acting on one,
		/// and the 400s for camera and fade effects. NONE (-1) is what GetCommand_fromString
		/// returns for text that has no entry.
		/// </summary>
		NONE						=  -1,		/**< 無し */
		SCENE						=   0,		/**< シーン */
		SCENARIO					=   1,		/**< シナリオ */
		SELECT						=   2,		/**< 選択肢 */
		SELECT_ITEM					=   3,		/**< 報酬選択肢 */
		PLAY_BGM					=   4,		/**< BGM再生 */
		STOP_BGM					=   5,		/**< BGM停止 */
		PLAY_SE						=   6,		/**< SE再生 */
		PLAY_VOICE					=   7,		/**< ボイス再生 */

		NAME_CHANGE					=   8,		/**< 名前変更 */

		SET_LEFT					= 100,		/**< 左登場 */
		SET_CENTER					= 101,		/**< 中央登場 */
		SET_RIGHT					= 102,		/**< 右登場 */
		SET_LEFT_OUT				= 103,		/**< 左外登場 */
		SET_RIGHT_OUT				= 104,		/**< 右外登場 */

		/// <summary>
		/// MOVE_ codes with one position name only the place given in their comment. Codes with two
		/// give the start and then the destination, e.g. MOVE_RIGHT_OUT_CENTER (222) runs from
		/// outside right to the center.
		/// </summary>
		MOVE_LEFT					= 200,		/**< 左から */
		MOVE_CENTER					= 201,		/**< 中央から */
		MOVE_RIGHT					= 202,		/**< 右から */
		MOVE_LEFT_OUT				= 203,		/**< 左外から */
		MOVE_RIGHT_OUT				= 204,		/**< 右外から */
		MOVE_LEFT_CENTER			= 205,		/**< 左から中央 */
		MOVE_LEFT_RIGHT				= 206,		/**< 左から右 */
		MOVE_LEFT_LEFT_OUT			= 207,		/**< 左から左外 */
		MOVE_LEFT_RIGHT_OUT			= 208,		/**< 左から右外 */
		MOVE_CENTER_LEFT			= 209,		/**< 中央から左 */
		MOVE_CENTER_RIGHT			= 210,		/**< 中央から右 */
		MOVE_CENTER_LEFT_OUT		= 211,		/**< 中央から左外 */
		MOVE_CENTER_RIGHT_OUT		= 212,		/**< 中央から右外 */
		MOVE_RIGHT_LEFT				= 213,		/**< 右から左 */
		MOVE_RIGHT_CENTER			= 214,		/**< 右から中央 */
		MOVE_RIGHT_LEFT_OUT			= 215,		/**< 右から左外 */
		MOVE_RIGHT_RIGHT_OUT		= 216,		/**< 右から右外 */
		MOVE_LEFT_OUT_LEFT			= 217,		/**< 左外から左 */
		MOVE_LEFT_OUT_CENTER		= 218,		/**< 左外から中央 */
		MOVE_LEFT_OUT_RIGHT			= 219,		/**< 左外から右 */
		MOVE_LEFT_OUT_RIGHT_OUT		= 220,		/**< 左外から右外 */
		MOVE_RIGHT_OUT_LEFT			= 221,		/**< 右外から左 */
		MOVE_RIGHT_OUT_CENTER		= 222,		/**< 右外から中央 */
		MOVE_RIGHT_OUT_RIGHT		= 223,		/**< 右外から右 */
		MOVE_RIGHT_OUT_LEFT_OUT		= 224,		/**< 右外から左外 */
		MOVE_POS					= 225,		/**< 指定位置移動 */

		CHARA_DELETE				= 300,		/**< キャラクターを消去 */
		CHARA_SHAKE					= 301,		/**< キャラクターを震わせる */
		CHARA_JUMP					= 302,		/**< キャラクターを跳ねさせる */

		SHAKE						= 400,		/**< カメラを震わせる */
		FADE_BLACK					= 401,		/**< フェード黒 */
		FADE_WHITE					= 402,		/**< フェード白 */

		FADE_IN						= 403,		/**< フェード戻し */
	};

	/** コマンド辞書 */
	public static Dictionary<string, SCRIPT_COMMAND> SCRIPT_COMMAND_STRING = new Dictionary<string, SCRIPT_COMMAND>()
	{
		{ "SCENE",				SCRIPT_COMMAND.SCENE },
		{ "SCENARIO",			SCRIPT_COMMAND.SCENARIO },
		{ "SELECT",				SCRIPT_COMMAND.SELECT },
		{ "SELECT_ITEM",		SCRIPT_COMMAND.SELECT_ITEM },
		{ "PLAY_BGM",			SCRIPT_COMMAND.PLAY_BGM },
		{ "STOP_BGM",			SCRIPT_COMMAND.STOP_BGM },
		{ "PLAY_SE",			SCRIPT_COMMAND.PLAY_SE },
		{ "PLAY_VOICE",			SCRIPT_COMMAND.PLAY_VOICE },
		{ "NAME_CHANGE",		SCRIPT_COMMAND.NAME_CHANGE },
		{ "SET_LEFT",			SCRIPT_COMMAND.SET_LEFT },
		{ "SET_CENTER",			SCRIPT_COMMAND.SET_CENTER },
		{ "SET_RIGHT",			SCRIPT_COMMAND.SET_RIGHT },
		{ "SET_LEFT_OUT",		SCRIPT_COMMAND.SET_LEFT_OUT },
		{ "SET_RIGHT_OUT",		SCRIPT_COMMAND.SET_RIGHT_OUT },
		{ "MOVE_LEFT",			SCRIPT_COMMAND.MOVE_LEFT },
		{ "MOVE_CENTER",		SCRIPT_COMMAND.MOVE_CENTER },
		{ "MOVE_RIGHT",			SCRIPT_COMMAND.MOVE_RIGHT },
		{ "MOVE_LEFT_OUT",		SCRIPT_COMMAND.MOVE_LEFT_OUT },
		{ "MOVE_RIGHT_OUT",		SCRIPT_COMMAND.MOVE_RIGHT_OUT },
		{ "MOVE_LEFT_CENTER",	SCRIPT_COMMAND.MOVE_LEFT_CENTER },
		{ "MOVE_LEFT_RIGHT",	SCRIPT_COMMAND.MOVE_LEFT_RIGHT },
		{ "MOVE_LEFT_LEFT_OUT",	SCRIPT_COMMAND.MOVE_LEFT_LEFT_OUT },
		{ "MOVE_LEFT_RIGHT_OUT",SCRIPT_COMMAND.MOVE_LEFT_RIGHT_OUT },
		{ "MOVE_CENTER_LEFT",	SCRIPT_COMMAND.MOVE_CENTER_LEFT },
		{ "MOVE_CENTER_RIGHT",	SCRIPT_COMMAND.MOVE_CENTER_RIGHT },
		{ "MOVE_CENTER_LEFT_OUT",SCRIPT_COMMAND.MOVE_CENTER_LEFT_OUT },
		{ "MOVE_CENTER_RIGHT_OUT",SCRIPT_COMMAND.MOVE_CENTER_RIGHT_OUT },
		{ "MOVE_RIGHT_LEFT",	SCRIPT_COMMAND.MOVE_RIGHT_LEFT },
		{ "MOVE_RIGHT_CENTER",	SCRIPT_COMMAND.MOVE_RIGHT_CENTER },
		{ "MOVE_RIGHT_LEFT_OUT",SCRIPT_COMMAND.MOVE_RIGHT_LEFT_OUT },
		{ "MOVE_RIGHT_RIGHT_OUT",SCRIPT_COMMAND.MOVE_RIGHT_RIGHT_OUT },
		{ "MOVE_LEFT_OUT_LEFT",	SCRIPT_COMMAND.MOVE_LEFT_OUT_LEFT },
		{ "MOVE_LEFT_OUT_CENTER",SCRIPT_COMMAND.MOVE_LEFT_OUT_CENTER },
		{ "MOVE_LEFT_OUT_RIGHT",SCRIPT_COMMAND.MOVE_LEFT_OUT_RIGHT },
		{ "MOVE_LEFT_OUT_RIGHT_OUT",SCRIPT_COMMAND.MOVE_LEFT_OUT_RIGHT_OUT },
		{ "MOVE_RIGHT_OUT_LEFT",SCRIPT_COMMAND.MOVE_RIGHT_OUT_LEFT },
		{ "MOVE_RIGHT_OUT_CENTER",SCRIPT_COMMAND.MOVE_RIGHT_OUT_CENTER },
		{ "MOVE_RIGHT_OUT_RIGHT",SCRIPT_COMMAND.MOVE_RIGHT_OUT_RIGHT },
		{ "MOVE_RIGHT_OUT_LEFT_OUT",SCRIPT_COMMAND.MOVE_RIGHT_OUT_LEFT_OUT },
		{ "MOVE_POS",			SCRIPT_COMMAND.MOVE_POS },
		{ "CHARA_DELETE",		SCRIPT_COMMAND.CHARA_DELETE },
		{ "CHARA_SHAKE",		SCRIPT_COMMAND.CHARA_SHAKE },
		{ "CHARA_JUMP",			SCRIPT_COMMAND.CHARA_JUMP },
		{ "SHAKE",				SCRIPT_COMMAND.SHAKE },
		{ "FADE_BLACK",			SCRIPT_COMMAND.FADE_BLACK },
		{ "FADE_WHITE",			SCRIPT_COMMAND.FADE_WHITE },
		{ "FADE_IN",			SCRIPT_COMMAND.FADE_IN },
	};

		//--メソッド--メソッド--メソッド--メソッド--メソッド--メソッド--メソッド--メソッド--メソッド--メソッド--メソッド--メソッド--メソッド--

    /**	位置情報を返す
		@param[in]	a_pos	位置情報
		@param[in]	a_obj	GameObject情報
	*/
    public static float GetPosition(POS a_pos, GameObject a_obj)
	{
		// Stays 0, the CENTER abscissa, for POS.NONE or any value not handled by a case below.
		float pos_x	= 0.0f;

		switch(a_pos) {
			case POS.LEFT:		// 左
			case POS.CENTER:	// 中央
			case POS.RIGHT:		// 右
			case POS.LEFT_LEFT:	// さらに左へ
			case POS.RIGHT_RIGHT:// さらに右へ
			case POS.OUT:		// 右外
				// These cases take fixed table values, e.g. RIGHT gives 2.36 and LEFT_LEFT gives
				// -2.96. a_obj is not read on this path.
				pos_x	= POS_ABSCISSA[a_pos];
				break;

			// The two outside cases read the object's Renderer bounds. move_pos.x is (bounds right
			// edge − transform x) / bounds width, the share of the sprite lying right of its
			// pivot, so a centred pivot gives 0.5 and a pivot on the left edge gives 1.
			case POS.LEFT_OUT:	// 左外
			{
				// スプライトの中心座標とスプライト座標との差分
				Vector3 sp_sb	= a_obj.GetComponent<Renderer>().bounds.center - a_obj.GetComponent<Renderer>().gameObject.transform.position;
				// 移動量
				Vector2 move_pos = new Vector2(
					(sp_sb.x + a_obj.GetComponent<Renderer>().bounds.extents.x) / a_obj.GetComponent<Renderer>().bounds.size.x,
					(sp_sb.y + a_obj.GetComponent<Renderer>().bounds.extents.y) / a_obj.GetComponent<Renderer>().bounds.size.y );
				// Places the pivot that far left of the viewport's left edge in world space, so
				// the sprite's right edge lands on the screen edge. With a left edge of -5, width
				// 2 and move_pos.x 0.5, pos_x = -5 − 1 = -6 and the right edge sits at -5.
				pos_x	= Camera.main.ViewportToWorldPoint( Vector3.zero ).x - a_obj.GetComponent<Renderer>().bounds.size.x * move_pos.x;
			}
			break;

			// Mirror of LEFT_OUT: the sprite is pushed past the right edge by the share of its
			// width lying left of the pivot, which is 1 − move_pos.x.
			case POS.RIGHT_OUT:	// 右外
			{
				// スプライトの中心座標とスプライト座標との差分
				Vector3 sp_sb	= a_obj.GetComponent<Renderer>().bounds.center - a_obj.GetComponent<Renderer>().gameObject.transform.position;
				// 移動量
				Vector2 move_pos = new Vector2(
					(sp_sb.x + a_obj.GetComponent<Renderer>().bounds.extents.x) / a_obj.GetComponent<Renderer>().bounds.size.x,
					(sp_sb.y + a_obj.GetComponent<Renderer>().bounds.extents.y) / a_obj.GetComponent<Renderer>().bounds.size.y );
				// With a right edge of 5, width 2 and move_pos.x 0.5, pos_x = 5 + 2 × 0.5 = 6, so
				// the sprite's left edge sits exactly at 5 and none of it shows.
				pos_x	= Camera.main.ViewportToWorldPoint( Vector3.one ).x + a_obj.GetComponent<Renderer>().bounds.size.x * (-move_pos.x + 1.0f);
			}
			break;
		}

		return pos_x;
	}

	/**	コマンドを返す
		@param[in]	a_command	文字列
	*/
    public static SCRIPT_COMMAND GetCommand_fromString(string a_command)
	{
		// Uses an exact, case-sensitive match against the SCRIPT_COMMAND_STRING keys, so
		// "move_left" or a name with stray spaces returns NONE instead of throwing. A null string
		// makes ContainsKey throw ArgumentNullException.
		if(SCRIPT_COMMAND_STRING.ContainsKey(a_command)) {
			return SCRIPT_COMMAND_STRING[a_command];
		}
		return SCRIPT_COMMAND.NONE;
	}

	/**	開放条件の文字列を返す
		@param[in]	a_data			条件データ
		@param[in]	a_extra_text	条件に付随する名前
	*/
	public static string GetConditionText(ConditionData a_data, string a_extra_text)
	{
		// Any condition without a case below, NONE included, returns this empty string.
		string text	= string.Empty;

		switch(a_data._condition) {
			case CONDITION.TERM:				// 期間
				// TERM is the only case that reads two parameters: _param[0] and _param[1] are
				// each formatted through TimeManager.StringFormat with the MM/dd pattern and
				// joined by a wave dash.
				text	= TimeManager.StringFormat(a_data._param[0], "MM/dd") + "～" + TimeManager.StringFormat(a_data._param[1], "MM/dd") + "にアクセス";
				break;
			case CONDITION.LOGIN_DAY:			// ログイン日数
				// Count-style cases append _param[0] as stored, without parsing, e.g. "30" gives
				// ログイン30日達成. An empty parameter leaves the number out.
				text	= "ログイン" + a_data._param[0] + "日達成";
				break;
			case CONDITION.G:					// 所持G数
				text	= "所持G" + a_data._param[0] + "達成";
				break;
			case CONDITION.TOTAL_SUPPORTER:		// 累計サポーター数
				text	= "累計サポーター数" + a_data._param[0] + "達成";
				break;
			// CHARA, CHARA_APPEARANCE, SCENARIO and LEAGUE_DOMINATION show only a_extra_text, the
			// caller-supplied name. ITEM_NUM uses both that name and _param[0].
			case CONDITION.CHARA:				// キャラ所属
				text	= "「" + a_extra_text + "」が所属";
				break;
			case CONDITION.CHARA_RARITY:		// キャラレアリティ
				// This is the only case that parses. _param[0] must be an integer; it is cast to
				// StdChara.RARITY and looked up in RARITY_NAME, e.g. "3" shows the name stored for
				// rarity 3. Non-numeric text throws FormatException.
				text	= "レアリティが" + StdChara.RARITY_NAME[(StdChara.RARITY)int.Parse(a_data._param[0])] + "以上";
				break;
			case CONDITION.CHARA_LV:			// キャラレベル
				text	= "Lvが" + a_data._param[0] + "以上";
				break;
			case CONDITION.CHARA_FAVOR:			// キャラ好感度
				text	= "好感度が" + a_data._param[0] + "以上";
				break;
			case CONDITION.CHARA_APPEARANCE:	// キャラ衣装
				text	= "衣装「" + a_extra_text + "」を解放";
				break;
			case CONDITION.SCENARIO:			// シナリオ解放
				text	= "シナリオ「" + a_extra_text + "」を解放";
				break;
			case CONDITION.COMPANY_LV:			// 会社レベル
				text	= "会社Lvが" + a_data._param[0] + "以上";
				break;
			case CONDITION.STADIUM_LV:			// スタジアムレベル
				text	= "スタジアムLvが" + a_data._param[0] + "以上";
				break;
			case CONDITION.CLUBHOUSE_LV:		// クラブハウスレベル
				text	= "クラブハウスLvが" + a_data._param[0] + "以上";
				break;
			case CONDITION.ITEM_NUM:			// アイテム所持数
				text	= "アイテム「" + a_extra_text + "」が" + a_data._param[0] + "個以上";
				break;
			case CONDITION.LEAGUE_DOMINATION:	// リーグ制覇
				text	= "リーグ「" + a_extra_text + "」を制覇";
				break;
			case CONDITION.LEAGUE_WIN:			// リーグ勝利
				text	= "リーグで勝利" + a_data._param[0] + "回以上";
				break;
			case CONDITION.LEAGUE_LOSE:			// リーグ敗北
				text	= "リーグで敗北" + a_data._param[0] + "回以上";
				break;
			case CONDITION.LEAGUE_DRAW:			// リーグ引き分け
				text	= "リーグで引分" + a_data._param[0] + "回以上";
				break;
			case CONDITION.EXHIBITION_WIN:		// エキシビション勝利
				text	= "エキシビションで勝利" + a_data._param[0] + "回以上";
				break;
			case CONDITION.EXHIBITION_LOSE:		// エキシビション敗北
				text	= "エキシビションで敗北" + a_data._param[0] + "回以上";
				break;
			case CONDITION.EXHIBITION_DRAW:		// エキシビション引き分け
				text	= "エキシビションで引分" + a_data._param[0] + "回以上";
				break;
			case CONDITION.TOUR_NUM:			// ツアー実行回数
				text	= "遠征を" + a_data._param[0] + "回以上";
				break;
			case CONDITION.PLAYER_NUM:			// 選手獲得数
				text	= "選手獲得数が" + a_data._param[0] + "人以上";
				break;
			case CONDITION.STAFF_NUM:			// スタッフ獲得数
				text	= "スタッフ獲得数が" + a_data._param[0] + "人以上";
				break;
		}

		return text;
	}

	//--クラス--クラス--クラス--クラス--クラス--クラス--クラス--クラス--クラス--クラス--クラス--クラス--クラス--クラス--クラス--クラス--クラス--クラス--

    /** 開放条件データ */
    public class ConditionData {
		/** 条件 */
		public CONDITION	_condition			= CONDITION.NONE;			/**< 条件 */
		/** 条件名 */
		public string		_condition_text		= string.Empty;				/**< 条件名 */
		/** パラメータ */
		public string[]		_param;											/**< パラメータ */

		/** コンストラクタ */
		public ConditionData()
		{
			// Three empty slots let GetConditionText read _param[0] to _param[2] without bounds or
			// null checks.
			_param			= new string[]{ string.Empty, string.Empty, string.Empty };
		}

		/** コンストラクタ
			@param[in]	a_data	Stringリスト
		 */
		public ConditionData(List<string> a_data)
		{
			// The first element is the condition code and the rest fill _param in order, e.g.
			// ["6","30"] becomes CHARA_LV with _param {"30","",""}. An empty list leaves
			// _condition at NONE and _param null. More than four elements throw
			// IndexOutOfRangeException, and a non-numeric code throws FormatException. The cast
			// does not check that the code is a defined CONDITION.
			if(a_data.Count >= 1) {
				_condition		= (CONDITION)int.Parse(a_data[0]);
				_param			= new string[]{ string.Empty, string.Empty, string.Empty };
				for(int i=1; i < a_data.Count; i++) {
					_param[i-1]	= a_data[i];
				}
			}
		}
	};

	/** 条件 */
	public enum CONDITION {
		/// <summary>
		/// These codes match the integer in the first field of each condition list passed to
		/// ConditionData.
		/// </summary>
		NONE				= -1,	/**< 無し */
		TERM				= 0,	/**< 期間 */
		LOGIN_DAY			= 1,	/**< ログイン日数 */
		G					= 2,	/**< 所持G数 */
		TOTAL_SUPPORTER		= 3,	/**< 累計サポーター数 */

		CHARA				= 4,	/**< キャラ所属 */
		CHARA_RARITY		= 5,	/**< キャラレアリティ */
		CHARA_LV			= 6,	/**< キャラレベル */
		CHARA_FAVOR			= 7,	/**< キャラ好感度 */
		CHARA_APPEARANCE	= 8,	/**< キャラ衣装 */
		SCENARIO			= 9,	/**< シナリオ解放（ストーリー閲覧数） */

		COMPANY_LV			= 10,	/**< 会社レベル */
		STADIUM_LV			= 11,	/**< スタジアムレベル */
		CLUBHOUSE_LV		= 12,	/**< クラブハウスレベル */

		ITEM_NUM			= 13,	/**< アイテム所持数 */

		LEAGUE_DOMINATION	= 14,	/**< リーグ制覇 */
		LEAGUE_WIN			= 15,	/**< リーグ勝利 */
		LEAGUE_LOSE			= 16,	/**< リーグ敗北 */
		LEAGUE_DRAW			= 17,	/**< リーグ引き分け */

		EXHIBITION_WIN		= 18,	/**< エキシビション勝利 */
		EXHIBITION_LOSE		= 19,	/**< エキシビション敗北 */
		EXHIBITION_DRAW		= 20,	/**< エキシビション引き分け */

		TOUR_NUM			= 21,	/**< ツアー実行回数 */
		PLAYER_NUM			= 22,	/**< 選手獲得数 */
		STAFF_NUM			= 23,	/**< スタッフ獲得数 */
	};

	/** シナリオ情報 */
	public class ScenarioInfo {
		/** Adv_ID */
		public string		_adv_id			= string.Empty;		/**< id */
		/** タイプ */
		public TYPE			_type			= TYPE.NONE;		/**< タイプ */

		/** カテゴリメイン */
		public int			_category_main	= -1;				/**< カテゴリメイン */
		/** カテゴリサブ */
		public int			_category_sub	= -1;				/**< カテゴリサブ */

		/** キャラクターのID */
		public int			_chara_id		= -1;				/**< キャラID */
		/** ポーズ */
		public int			_pose			= 0;			/**< ポーズ */
		/** 衣装 */
		public int			_costume		= 0;			/**< 衣装 */

		/** 上部タイトル */
		public string		_head_title		= string.Empty;		/**< 上部タイトル */
		/** タイトル */
		public string		_title			= string.Empty;		/**< タイトル */

		/** 報酬 */
		public string		_reward			= string.Empty;		/**< 報酬 */
		/** 報酬スキルの有無 */
		public int			_reward_skill	= -1;				/**< 報酬スキルの有無 */
		/** スキルアップ対象か */
		public int			_skill_up_flg	= 0;				/**< スキルアップ対象か */
		/** ボイスビーバー報酬か */
		public bool			_is_vvb_release	= false;			/**< ボイスビーバー報酬か */

		/** 条件 */
		public List<ConditionData>	_condition		= new List<ConditionData>();	/**< 条件 */

		/** 前衛ADVID */
		public string		_premise_adv_id	= string.Empty;		/**< 前衛ADVID */

		/** ベストシナリオID */
		public string		_best_adv_id	= "-1";		/**< ベストシナリオID */

		/** コンストラクタ */
		public ScenarioInfo(Dictionary<string, object> a_data)
		{
			// Every key is optional, and a missing one keeps the field's default. Numeric fields
			// go through ToString and int.Parse, so a null value there throws
			// NullReferenceException and non-numeric text throws FormatException. The text fields
			// below map null to an empty string instead.
			if(a_data.ContainsKey("adv_id")) {					// adv_id
				_adv_id			= a_data["adv_id"].ToString();
			}
			if(a_data.ContainsKey("type")) {					// シナリオのタイプ
				// The cast accepts any integer, so a code outside TYPE is stored as it is.
				_type			= (TYPE)int.Parse(a_data["type"].ToString());
			}
			if(a_data.ContainsKey("category_main")) {			// カテゴリメイン
				_category_main	= int.Parse(a_data["category_main"].ToString());
			}
			if(a_data.ContainsKey("category_sub")) {			// カテゴリsub
				_category_sub	= int.Parse(a_data["category_sub"].ToString());
			}
			if(a_data.ContainsKey("chara_id")) {				// キャラクターのID
				_chara_id		= int.Parse(a_data["chara_id"].ToString());
			}
			if(a_data.ContainsKey("pose")) {					// ポーズ
				_pose			= int.Parse(a_data["pose"].ToString());
			}
			if(a_data.ContainsKey("costume")) {					// 衣装
				_costume		= int.Parse(a_data["costume"].ToString());
			}
			if(a_data.ContainsKey("head_title")) {				// 上部タイトル
				_head_title	= (a_data["head_title"] == null) ? string.Empty : a_data["head_title"].ToString();
			}
			if(a_data.ContainsKey("title")) {					// タイトル
				_title		= (a_data["title"] == null) ? string.Empty : a_data["title"].ToString();
			}
			if(a_data.ContainsKey("reward")) {					// 報酬
				_reward		= (a_data["reward"] == null) ? string.Empty : a_data["reward"].ToString();
			}
			if(a_data.ContainsKey("reward_skill")) {			// 報酬スキルの有無
				_reward_skill	= int.Parse(a_data["reward_skill"].ToString());
			}
			// Conditions are read only when all three keys exist. Each slot, null or empty
			// included, is split and becomes one ConditionData, so three entries are added in slot
			// order.
			if(a_data.ContainsKey("condition0") && a_data.ContainsKey("condition1") && a_data.ContainsKey("condition2")) {
				// 条件
				List<string>	condition_text	= new List<string>()	{
					(a_data["condition0"] == null) ? string.Empty : a_data["condition0"].ToString(),
					(a_data["condition1"] == null) ? string.Empty : a_data["condition1"].ToString(),
					(a_data["condition2"] == null) ? string.Empty : a_data["condition2"].ToString()
				};
				// 条件をバラす
				foreach( string condition in condition_text) {
					// Common.SplitText is given the comma separator, and its list goes to
					// ConditionData, which reads the first item as the condition code.
					List<string> condition_string	= Common.SplitText(condition, ",");
					ConditionData data				= new ConditionData(condition_string);
					_condition.Add(data);
				}
			}
			// Unlike the numeric fields, these two skip null values, so _best_adv_id stays "-1"
			// and _premise_adv_id stays empty when the value is null.
			if(a_data.ContainsKey("premise_adv_id") && (a_data["premise_adv_id"] != null)) {		// 前衛ADVID
				_premise_adv_id	= a_data["premise_adv_id"].ToString();
			}
			if(a_data.ContainsKey("best_adv_id") && (a_data["best_adv_id"] != null)) {		// ベストシナリオID
				_best_adv_id	= a_data["best_adv_id"].ToString();
			}
			
			if(a_data.ContainsKey("skill_up_flg")) {			// スキルアップ対象か
				_skill_up_flg	= int.Parse(a_data["skill_up_flg"].ToString());
			}

			// オブジェクトに割り振り
			if(!string.IsNullOrEmpty(_reward)) {
				List<ObjectManager.ObjectData> obj_list	= ObjectManager.DecodeObject(_reward);
				_reward = string.Empty;
				_is_vvb_release = false;
				foreach(ObjectManager.ObjectData temp_obj in obj_list){
					if(temp_obj._type == (int)ObjectManager.OBJ_TYPE.VALSATIA){
						_is_vvb_release = true;
					}else{
						_reward			= ObjectManager.EncodeObjectExtra(temp_obj._type, temp_obj._id, temp_obj._num, temp_obj._extra);
					}
				}
			}
		}
		/**	ボイスビーバー報酬か
		*/
		public bool IsVVBRelease(){
			// Reflects only the reward decoding in the constructor, so it stays false when the
			// reward was absent or empty.
			return _is_vvb_release;
		}
	}

	/** シナリオユーザー情報 */
	public class ScenarioUserInfo {
		/** Adv_ID */
		public string		_adv_id			= string.Empty;		/**< id */

		/** 選択状態 */
		public int			_select_state	= 0;				/**< 選択状態 */

		/** 閲覧済みフラグ */
		public int			_read_flg		= 0;				/**< 閲覧済みフラグ */

		/** コンストラクタ */
		public ScenarioUserInfo(Dictionary<string, object> a_data)
		{
			// Follows the same optional-key pattern as ScenarioInfo: missing keys keep the empty
			// id and the zero flags, and a null numeric value throws on ToString.
			if(a_data.ContainsKey("adv_id")) {					// adv_id
				_adv_id			= a_data["adv_id"].ToString();
			}
			if(a_data.ContainsKey("select_state")) {					// select_state
				_select_state			= int.Parse(a_data["select_state"].ToString());
			}
			if(a_data.ContainsKey("read_flg")) {					// read_flg
				_read_flg			= int.Parse(a_data["read_flg"].ToString());
			}
		}
	};

	/** タイプ */
	public enum TYPE
	{
		/// <summary>
		/// The codes are not contiguous (6–11 and 14–99 are unused), and ScenarioInfo stores
		/// whatever integer arrives.
		/// </summary>
		NONE				= -1,		/**< 未設定 */
		TEAM				= 0,		/**< チームストーリー */
		EVENT				= 1,		/**< リーグ用シナリオ */
		CHARA				= 2,		/**< キャラストーリー */
		CHARA_BRANCH		= 3,		/**< キャラストーリー枝分かれ */
		EVENT_G				= 4,		/**< スタジアムイベント */
		EVENT_PERIOD		= 5,		/**< 期間イベント */
		CHARA_BOARD			= 12,		/**< キャラ絆版 */
		CHARA_BOARD_BRANCH	= 13,		/**< キャラ絆版分岐 */
		TEAM_BTL			= 100,		/**< チーム対戦 */
		HIDE				= 127,		/**< 未設定（表示しない,イベント配置用） */
	};


	//--スクリプト文--スクリプト文--スクリプト文--スクリプト文--スクリプト文--スクリプト文--スクリプト文--スクリプト文--スクリプト文--

	/**	指定シーンへ関数
		@param[in]	a_scene		シーン名
	*/
	public static void LoadLevel(string a_adv_id, string a_scene, float a_interval = 0.2f, float a_interval_out = -0.2f)
	{
		// _adv_id is always overwritten, but a null a_scene keeps the previous _next_scene instead
		// of clearing it.
		_adv_id = a_adv_id;
		// シーンが指定されているとき
		if(a_scene != null) {
			_next_scene = a_scene;
		}
		// Always loads adv_scenario, whatever a_scene is. The interval arguments pass straight
		// through, with defaults of 0.2 and -0.2.
		FadeManager.Instance.LoadLevel("adv_scenario", a_interval, a_interval_out);
	}

	/**	指定のシーンを返す
		@param[in]	scene	シーン
	 */
	public static string CheckScenario(string scene)
	{
		// Returns its argument unchanged, null included.
		return scene;
	}
}
}// Adv
