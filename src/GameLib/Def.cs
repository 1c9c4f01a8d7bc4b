/*
 * Maps named game settings to string values, such as ids, enum codes, limits, rates and message
 * templates, and resolves a name to its value at run time. Apart from the three separator
 * constants and the league start id, each public string field holds exactly its own name, so it
 * works as a typo-proof key rather than as the value itself. GetConstData first asks the GameMgr
 * singleton for the key and falls back to the built-in const_data table only when that call yields
 * null. Every value comes back as a string, so callers parse numbers and codes themselves. The
 * table is static, so all callers share one set of defaults.
 */
namespace GameLib
{
	/// <summary>
	/// Holds only static members, so callers use Def.GetConstData and the key fields without
	/// creating an instance.
	/// </summary>
	public class Def
	{
		//definition const
		public static readonly int LEAGUE_SE_ID_START = 5000;
		/// <summary>
		/// Unlike the static readonly fields below, these const separators are compile-time
		/// constants, so their values are copied into any calling assembly when it is built and are
		/// not read from this class at run time.
		/// </summary>
		public const string SIGN_HYPHEN = "-";	// 区切り文字(リーグ結果の文字列)
		/// <summary>
		/// The vertical bar and comma separators below are plain one-character strings, not keys
		/// into const_data, so GetConstData never resolves them.
		/// </summary>
		public const string SIGN_VERTICAL = "|";
		public const string SIGN_COMMA = ",";

		//------
		public static readonly string OSTYPE_IOS 		= "OSTYPE_IOS";
		/// <summary>
		/// Default ids are "1" for iOS and "2" for Android; the unknown type defaults to "1000",
		/// well outside the known codes.
		/// </summary>
		public static readonly string OSTYPE_ANDROID 	= "OSTYPE_ANDROID";
		public static readonly string OSTYPE_UNKNOWN 	= "OSTYPE_UNKNOWN";
		
		//------
		public static readonly string PLATFORM_APPLE 	= "PLATFORM_APPLE";
		/// <summary>
		/// Platform ids run 1, 2, 3 in this order, with unknown at "1000". They are sequential ids,
		/// not bits: Rakuten is 3 here but 4 among the GAME_PLATFORM_FLG values.
		/// </summary>
		public static readonly string PLATFORM_GOOGLE 	= "PLATFORM_GOOGLE";
		public static readonly string PLATFORM_RAKUTEN 	= "PLATFORM_RAKUTEN";
		public static readonly string PLATFORM_UNKNOWN 	= "PLATFORM_UNKNOWN";

		//------
		public static readonly string REC_ACT_TIME_INTERVAL 					= "REC_ACT_TIME_INTERVAL";
		/// <summary>
		/// The default "9999999999" exceeds int.MaxValue (2147483647), so int.Parse on it throws
		/// OverflowException; it needs a 64-bit type such as long. The supporter maximum has the
		/// same value and the same rule.
		/// </summary>
		public static readonly string OBJECT_MAX_G 								= "OBJECT_MAX_G";
		public static readonly string OBJECT_MIN_G 								= "OBJECT_MIN_G";
		public static readonly string OBJECT_MAX_SUPPORTER						= "OBJECT_MAX_SUPPORTER";
		public static readonly string OBJECT_MIN_SUPPORTER 						= "OBJECT_MIN_SUPPORTER";
		/// <summary>
		/// Motivation defaults to the range 0 to 999, the special point range is 0 to 99999999, and
		/// the ball range below is 0 to 99999; all of these fit in an int.
		/// </summary>
		public static readonly string OBJECT_MAX_MOTIVATION 					= "OBJECT_MAX_MOTIVATION";
		public static readonly string OBJECT_MIN_MOTIVATION 					= "OBJECT_MIN_MOTIVATION";
		public static readonly string OBJECT_MAX_SPOINT 						= "OBJECT_MAX_SPOINT";
		public static readonly string OBJECT_MIN_SPOINT 						= "OBJECT_MIN_SPOINT";
		public static readonly string OBJECT_MAX_V_BALL 						= "OBJECT_MAX_V_BALL";
		public static readonly string OBJECT_MIN_V_BALL 						= "OBJECT_MIN_V_BALL";
		/// <summary>
		/// Defaults to "999" and, unlike the other object limits, has no matching minimum key in
		/// this class.
		/// </summary>
		public static readonly string OBJECT_MAX_CHARA_AWAKE_PT 				= "OBJECT_MAX_CHARA_AWAKE_PT";
		public static readonly string COST_ADV_RESELECT 						= "COST_ADV_RESELECT";
		/// <summary>
		/// The injury time keys default to a base of 86400 with adjustments of 75, 1000, 60 and 60;
		/// how they combine is not decided in this class, which only supplies the numbers.
		/// </summary>
		public static readonly string INJURY_TIME_CALC_BASE_TIME 				= "INJURY_TIME_CALC_BASE_TIME";
		public static readonly string INJURY_TIME_CALC_ADJUST_LV1 				= "INJURY_TIME_CALC_ADJUST_LV1";
		public static readonly string INJURY_TIME_CALC_ADJUST_LV2				= "INJURY_TIME_CALC_ADJUST_LV2";
		public static readonly string INJURY_TIME_CALC_ADJUST_CONDITION 		= "INJURY_TIME_CALC_ADJUST_CONDITION";
		public static readonly string INJURY_TIME_CALC_ADJUST_RECOVERY 			= "INJURY_TIME_CALC_ADJUST_RECOVERY";
		/// <summary>
		/// Defaults to "60", a smaller interval than the "300" of the action-time interval key
		/// above.
		/// </summary>
		public static readonly string REC_CHARA_CONDITION_INTERVAL 				= "REC_CHARA_CONDITION_INTERVAL";
		public static readonly string CHARA_PARAM_PLUS_RARITY 					= "CHARA_PARAM_PLUS_RARITY";
		public static readonly string CHARA_PARAM_PLUS_RANK 					= "CHARA_PARAM_PLUS_RANK";
		/// <summary>
		/// The seven condition borders default to strictly ascending values: 10, 35, 45, 55, 75, 90
		/// and 99. The gold border equals MAX_CHARA_CONDITION, so a maintainer who reorders or
		/// changes them should keep this ascending order.
		/// </summary>
		public static readonly string CHARA_CONDITION_BORDER_ZERO				= "CHARA_CONDITION_BORDER_ZERO";
		public static readonly string CHARA_CONDITION_BORDER_RED				= "CHARA_CONDITION_BORDER_RED";
		public static readonly string CHARA_CONDITION_BORDER_ORANGE				= "CHARA_CONDITION_BORDER_ORANGE";
		public static readonly string CHARA_CONDITION_BORDER_YELLOW				= "CHARA_CONDITION_BORDER_YELLOW";
		public static readonly string CHARA_CONDITION_BORDER_NORMAL				= "CHARA_CONDITION_BORDER_NORMAL";
		public static readonly string CHARA_CONDITION_BORDER_SILVER				= "CHARA_CONDITION_BORDER_SILVER";
		public static readonly string CHARA_CONDITION_BORDER_GOLD				= "CHARA_CONDITION_BORDER_GOLD";
		/// <summary>
		/// Defaults to "5"; MAX_CHARA_PROPER below defaults to "3".
		/// </summary>
		public static readonly string PROPER_ONE_RATE							= "PROPER_ONE_RATE";
		public static readonly string MAX_CHARA_PROPER							= "MAX_CHARA_PROPER";
		/// <summary>
		/// Rarity defaults to a maximum of 7 and a separate limit of 14, while rank defaults to a
		/// maximum of 1.
		/// </summary>
		public static readonly string MAX_CHARA_RARITY							= "MAX_CHARA_RARITY";
		public static readonly string MAX_CHARA_RANK							= "MAX_CHARA_RANK";
		public static readonly string MAX_CHARA_RARITY_LIMIT						= "MAX_CHARA_RARITY_LIMIT";
		/// <summary>
		/// Level caps default by tier in ascending order: 1 for ARBEIT, 20 for ROOKIE, 30 for
		/// ELITE, 35 for GENIUS, 40 for FANTASISTA, 45 for LEGEND, 50 for VENUS and 55 for S_VENUS.
		/// </summary>
		public static readonly string MAX_CHARA_LV_ARBEIT						= "MAX_CHARA_LV_ARBEIT";
		public static readonly string MAX_CHARA_LV_ROOKIE						= "MAX_CHARA_LV_ROOKIE";
		public static readonly string MAX_CHARA_LV_ELITE						= "MAX_CHARA_LV_ELITE";
		public static readonly string MAX_CHARA_LV_GENIUS						= "MAX_CHARA_LV_GENIUS";
		public static readonly string MAX_CHARA_LV_FANTASISTA					= "MAX_CHARA_LV_FANTASISTA";
		public static readonly string MAX_CHARA_LV_LEGEND						= "MAX_CHARA_LV_LEGEND";
		public static readonly string MAX_CHARA_LV_VENUS						= "MAX_CHARA_LV_VENUS";
		public static readonly string MAX_CHARA_LV_S_VENUS						= "MAX_CHARA_LV_S_VENUS";
		/// <summary>
		/// The default "999999999" is below int.MaxValue, so unlike the object G and supporter
		/// maximums it parses as an int.
		/// </summary>
		public static readonly string MAX_CHARA_EXP								= "MAX_CHARA_EXP";
		public static readonly string MIN_CHARA_EXP								= "MIN_CHARA_EXP";
		/// <summary>
		/// Parameters default to 0 through 9999, favor to 0 through 999999, and fans to 0 through
		/// 99999999.
		/// </summary>
		public static readonly string MAX_CHARA_PARAM							= "MAX_CHARA_PARAM";
		public static readonly string MIN_CHARA_PARAM							= "MIN_CHARA_PARAM";
		public static readonly string MAX_CHARA_FAVOR							= "MAX_CHARA_FAVOR";
		public static readonly string MIN_CHARA_FAVOR							= "MIN_CHARA_FAVOR";
		public static readonly string MAX_CHARA_FAN								= "MAX_CHARA_FAN";
		public static readonly string MIN_CHARA_FAN								= "MIN_CHARA_FAN";
		/// <summary>
		/// Injury and captain both default to the range 0 to 1, so each holds an on or off value;
		/// favorite defaults to 0 to 3.
		/// </summary>
		public static readonly string MAX_CHARA_INJURY							= "MAX_CHARA_INJURY";
		public static readonly string MIN_CHARA_INJURY							= "MIN_CHARA_INJURY";
		public static readonly string MAX_CHARA_CAPTAIN							= "MAX_CHARA_CAPTAIN";
		public static readonly string MIN_CHARA_CAPTAIN							= "MIN_CHARA_CAPTAIN";
		public static readonly string MAX_CHARA_FAVORITE						= "MAX_CHARA_FAVORITE";
		public static readonly string MIN_CHARA_FAVORITE						= "MIN_CHARA_FAVORITE";
		/// <summary>
		/// Company, stadium and clubhouse each default to the range 0 to 99.
		/// </summary>
		public static readonly string MAX_CHARA_COMPANY							= "MAX_CHARA_COMPANY";
		public static readonly string MIN_CHARA_COMPANY							= "MIN_CHARA_COMPANY";
		public static readonly string MAX_CHARA_STADIUM							= "MAX_CHARA_STADIUM";
		public static readonly string MIN_CHARA_STADIUM							= "MIN_CHARA_STADIUM";
		public static readonly string MAX_CHARA_CLUBHOUSE						= "MAX_CHARA_CLUBHOUSE";
		public static readonly string MIN_CHARA_CLUBHOUSE						= "MIN_CHARA_CLUBHOUSE";
		/// <summary>
		/// The four record counters (games, points got, points lost, assists) each default to 0
		/// through 999999999.
		/// </summary>
		public static readonly string MAX_CHARA_RECORD_GAME						= "MAX_CHARA_RECORD_GAME";
		public static readonly string MIN_CHARA_RECORD_GAME						= "MIN_CHARA_RECORD_GAME";
		public static readonly string MAX_CHARA_RECORD_GET_POINT				= "MAX_CHARA_RECORD_GET_POINT";
		public static readonly string MIN_CHARA_RECORD_GET_POINT				= "MIN_CHARA_RECORD_GET_POINT";
		public static readonly string MAX_CHARA_RECORD_LOST_POINT				= "MAX_CHARA_RECORD_LOST_POINT";
		public static readonly string MIN_CHARA_RECORD_LOST_POINT				= "MIN_CHARA_RECORD_LOST_POINT";
		public static readonly string MAX_CHARA_RECORD_ASSIST					= "MAX_CHARA_RECORD_ASSIST";
		public static readonly string MIN_CHARA_RECORD_ASSIST					= "MIN_CHARA_RECORD_ASSIST";
		/// <summary>
		/// Condition defaults to a maximum of 99, a condition-time maximum of 65 and an initial
		/// value of 62.
		/// </summary>
		public static readonly string MAX_CHARA_CONDITION						= "MAX_CHARA_CONDITION";
		public static readonly string MAX_CHARA_CONDITION_TIME					= "MAX_CHARA_CONDITION_TIME";
		public static readonly string INIT_CHARA_CONDITION						= "INIT_CHARA_CONDITION";
		/// <summary>
		/// Defaults to "300", the largest of the boost-style values in the table.
		/// </summary>
		public static readonly string MAX_CHARA_EVENT_BOOST_VALUE 				= "MAX_CHARA_EVENT_BOOST_VALUE";
		/// <summary>
		/// Awake points form a triangular table keyed by two tiers, where the second tier is never
		/// below the first. Every same-tier pair defaults to 1, and a row for a higher first tier
		/// repeats the ROOKIE row shifted along. For example ROOKIE_ELITE is 3 and ELITE_GENIUS is
		/// also 3, while the ROOKIE row climbs 1, 3, 5, 10, 25, 50, 100.
		/// </summary>
		public static readonly string AWAKE_POINT_ROOKIE_ROOKIE					= "AWAKE_POINT_ROOKIE_ROOKIE";
		public static readonly string AWAKE_POINT_ROOKIE_ELITE					= "AWAKE_POINT_ROOKIE_ELITE";
		public static readonly string AWAKE_POINT_ROOKIE_GENIUS					= "AWAKE_POINT_ROOKIE_GENIUS";
		public static readonly string AWAKE_POINT_ROOKIE_FANTASISTA				= "AWAKE_POINT_ROOKIE_FANTASISTA";
		public static readonly string AWAKE_POINT_ROOKIE_LEGEND					= "AWAKE_POINT_ROOKIE_LEGEND";
		public static readonly string AWAKE_POINT_ROOKIE_VENUS					= "AWAKE_POINT_ROOKIE_VENUS";
		public static readonly string AWAKE_POINT_ROOKIE_S_VENUS				= "AWAKE_POINT_ROOKIE_S_VENUS";
		public static readonly string AWAKE_POINT_ELITE_ELITE					= "AWAKE_POINT_ELITE_ELITE";
		public static readonly string AWAKE_POINT_ELITE_GENIUS					= "AWAKE_POINT_ELITE_GENIUS";
		public static readonly string AWAKE_POINT_ELITE_FANTASISTA				= "AWAKE_POINT_ELITE_FANTASISTA";
		public static readonly string AWAKE_POINT_ELITE_LEGEND					= "AWAKE_POINT_ELITE_LEGEND";
		public static readonly string AWAKE_POINT_ELITE_VENUS					= "AWAKE_POINT_ELITE_VENUS";
		public static readonly string AWAKE_POINT_ELITE_S_VENUS					= "AWAKE_POINT_ELITE_S_VENUS";
		/// <summary>
		/// The GENIUS row defaults to 1, 3, 5, 10 and 25 from GENIUS through S_VENUS.
		/// </summary>
		public static readonly string AWAKE_POINT_GENIUS_GENIUS					= "AWAKE_POINT_GENIUS_GENIUS";
		public static readonly string AWAKE_POINT_GENIUS_FANTASISTA				= "AWAKE_POINT_GENIUS_FANTASISTA";
		public static readonly string AWAKE_POINT_GENIUS_LEGEND					= "AWAKE_POINT_GENIUS_LEGEND";
		public static readonly string AWAKE_POINT_GENIUS_VENUS					= "AWAKE_POINT_GENIUS_VENUS";
		public static readonly string AWAKE_POINT_GENIUS_S_VENUS 				= "AWAKE_POINT_GENIUS_S_VENUS";
		public static readonly string AWAKE_POINT_FANTASISTA_FANTASISTA			= "AWAKE_POINT_FANTASISTA_FANTASISTA";
		public static readonly string AWAKE_POINT_FANTASISTA_LEGEND				= "AWAKE_POINT_FANTASISTA_LEGEND";
		public static readonly string AWAKE_POINT_FANTASISTA_VENUS				= "AWAKE_POINT_FANTASISTA_VENUS";
		public static readonly string AWAKE_POINT_FANTASISTA_S_VENUS			= "AWAKE_POINT_FANTASISTA_S_VENUS";
		/// <summary>
		/// The last rows shrink to three, two and one entries: LEGEND gives 1, 3, 5, VENUS gives 1,
		/// 3, and S_VENUS with itself gives 1.
		/// </summary>
		public static readonly string AWAKE_POINT_LEGEND_LEGEND					= "AWAKE_POINT_LEGEND_LEGEND";
		public static readonly string AWAKE_POINT_LEGEND_VENUS					= "AWAKE_POINT_LEGEND_VENUS";
		public static readonly string AWAKE_POINT_LEGEND_S_VENUS				= "AWAKE_POINT_LEGEND_S_VENUS";
		public static readonly string AWAKE_POINT_VENUS_VENUS					= "AWAKE_POINT_VENUS_VENUS";
		public static readonly string AWAKE_POINT_VENUS_S_VENUS					= "AWAKE_POINT_VENUS_S_VENUS";
		public static readonly string AWAKE_POINT_S_VENUS_S_VENUS				= "AWAKE_POINT_S_VENUS_S_VENUS";
		/// <summary>
		/// The special types default to "-1" for none and "1" for event points; there is no "0"
		/// entry in this group.
		/// </summary>
		public static readonly string CHARA_SPECIAL_TYPE_NONE 					= "CHARA_SPECIAL_TYPE_NONE";
		public static readonly string CHARA_SPECIAL_TYPE_EVENT_PT 				= "CHARA_SPECIAL_TYPE_EVENT_PT";
		/// <summary>
		/// Event point adjustments default to 200 for MVP and 50 for rental.
		/// </summary>
		public static readonly string ADJUST_VALUE_EVENT_PT_MVP 				= "ADJUST_VALUE_EVENT_PT_MVP";
		public static readonly string ADJUST_VALUE_EVENT_PT_RENTAL 				= "ADJUST_VALUE_EVENT_PT_RENTAL";
		/// <summary>
		/// Defaults to "50"; the training costs below default to 300 for avoiding failure and 20
		/// for extending the count.
		/// </summary>
		public static readonly string INIT_TRAINING_MENU						= "INIT_TRAINING_MENU";
		public static readonly string COST_TRAINING_NOT_FAILURE 				= "COST_TRAINING_NOT_FAILURE";
		public static readonly string COST_TRAINING_EXTEND_COUNT				= "COST_TRAINING_EXTEND_COUNT";
		/// <summary>
		/// Training defaults to 3 daily runs and 2 extensions.
		/// </summary>
		public static readonly string TRAINING_DAILY_COUNT						= "TRAINING_DAILY_COUNT";
		public static readonly string TRAINING_EXTEND_COUNT						= "TRAINING_EXTEND_COUNT";
		/// <summary>
		/// Training outcomes scale upward from failure through good to excellent: the parameter
		/// rate defaults to 0, 1, 2 and the added favor to 1, 2, 3, so a failure still adds favor
		/// but no parameter rate.
		/// </summary>
		public static readonly string TRAINING_FAILURE_PARAM_RATE 				= "TRAINING_FAILURE_PARAM_RATE";
		public static readonly string TRAINING_FAILURE_ADD_FAVOR 				= "TRAINING_FAILURE_ADD_FAVOR";
		public static readonly string TRAINING_GOOD_PARAM_RATE 					= "TRAINING_GOOD_PARAM_RATE";
		public static readonly string TRAINING_GOOD_ADD_FAVOR 					= "TRAINING_GOOD_ADD_FAVOR";
		public static readonly string TRAINING_EXCELLENT_PARAM_RATE 			= "TRAINING_EXCELLENT_PARAM_RATE";
		public static readonly string TRAINING_EXCELLENT_ADD_FAVOR 				= "TRAINING_EXCELLENT_ADD_FAVOR";
		/// <summary>
		/// Skill removal defaults to a cost of 20 and the cure action to 2.
		/// </summary>
		public static readonly string COST_SKILL_REMOVE							= "COST_SKILL_REMOVE";
		public static readonly string COST_ACT_CURE								= "COST_ACT_CURE";
		/// <summary>
		/// Treatment defaults to a base time of 3600 and a base power of 1800.
		/// </summary>
		public static readonly string TREATMENT_TOKEN_BASE_TIME					= "TREATMENT_TOKEN_BASE_TIME";
		public static readonly string TREATMENT_TOKEN_BASE_POWER				= "TREATMENT_TOKEN_BASE_POWER";
		/// <summary>
		/// Symbol types default to "0" for league and "1" for exhibition.
		/// </summary>
		public static readonly string SYMBOL_TYPE_LEAGUE						= "SYMBOL_TYPE_LEAGUE";
		public static readonly string SYMBOL_TYPE_EXHIBITION					= "SYMBOL_TYPE_EXHIBITION";
		/// <summary>
		/// Defaults to "4001"; this id is returned as a string like every other value, so callers
		/// must parse it to compare with numeric ids.
		/// </summary>
		public static readonly string PVP_EXHIBITION_ID							= "PVP_EXHIBITION_ID";
		/// <summary>
		/// Defaults to "5", the same as SCORE_ATTACK_ONE_CYCLE_GAME_NUM.
		/// </summary>
		public static readonly string PVP_ONE_CYCLE_GAME_NUM					= "PVP_ONE_CYCLE_GAME_NUM";
		/// <summary>
		/// PVP points default to 0 for a loss, 1 for a win by penalty kick and 3 for a regular win.
		/// </summary>
		public static readonly string PVP_POINT_LOSE							= "PVP_POINT_LOSE";
		public static readonly string PVP_POINT_WIN_PENALTY_KICK				= "PVP_POINT_WIN_PENALTY_KICK";
		public static readonly string PVP_POINT_WIN								= "PVP_POINT_WIN";

		//------
		public static readonly string GAME_PLATFORM_FLG_APPLE 							= "GAME_PLATFORM_FLG_APPLE";
		/// <summary>
		/// The flags default to 1, 2 and 4, each a distinct bit, so combining them with a bitwise
		/// OR gives a unique value, for example Apple with Google is 3 and all three are 7.
		/// </summary>
		public static readonly string GAME_PLATFORM_FLG_GOOGLE 							= "GAME_PLATFORM_FLG_GOOGLE";
		public static readonly string GAME_PLATFORM_FLG_RAKUTEN 						= "GAME_PLATFORM_FLG_RAKUTEN";
		/// <summary>
		/// Setup types default to the sequential codes 0 through 12. The per-platform bonus keys
		/// come in Apple, Google, Rakuten order, 5, 6, 7 for manual play and 8, 9, 10 for the first
		/// win.
		/// </summary>
		public static readonly string GAME_SETUP_TYPE_BOOST_CONDITION_LEAGUE 			= "GAME_SETUP_TYPE_BOOST_CONDITION_LEAGUE";
		public static readonly string GAME_SETUP_TYPE_BOOST_CONDITION_EXHIBITION 		= "GAME_SETUP_TYPE_BOOST_CONDITION_EXHIBITION";
		public static readonly string GAME_SETUP_TYPE_BOOST_PARAMETER_LEAGUE 			= "GAME_SETUP_TYPE_BOOST_PARAMETER_LEAGUE";
		public static readonly string GAME_SETUP_TYPE_BOOST_PARAMETER_EXHIBITION 		= "GAME_SETUP_TYPE_BOOST_PARAMETER_EXHIBITION";
		public static readonly string GAME_SETUP_TYPE_CONDITION_GAME_PLAY_MODE_MANUAL 	= "GAME_SETUP_TYPE_CONDITION_GAME_PLAY_MODE_MANUAL";
		public static readonly string GAME_SETUP_TYPE_BONUS_GAME_PLAY_MODE_MANUAL_APPLE = "GAME_SETUP_TYPE_BONUS_GAME_PLAY_MODE_MANUAL_APPLE";
		public static readonly string GAME_SETUP_TYPE_BONUS_GAME_PLAY_MODE_MANUAL_GOOGLE= "GAME_SETUP_TYPE_BONUS_GAME_PLAY_MODE_MANUAL_GOOGLE";
		public static readonly string GAME_SETUP_TYPE_BONUS_GAME_PLAY_MODE_MANUAL_RAKUTEN= "GAME_SETUP_TYPE_BONUS_GAME_PLAY_MODE_MANUAL_RAKUTEN";
		public static readonly string GAME_SETUP_TYPE_BONUS_GAME_FIRST_WIN_APPLE 		= "GAME_SETUP_TYPE_BONUS_GAME_FIRST_WIN_APPLE";
		public static readonly string GAME_SETUP_TYPE_BONUS_GAME_FIRST_WIN_GOOGLE 		= "GAME_SETUP_TYPE_BONUS_GAME_FIRST_WIN_GOOGLE";
		public static readonly string GAME_SETUP_TYPE_BONUS_GAME_FIRST_WIN_RAKUTEN 		= "GAME_SETUP_TYPE_BONUS_GAME_FIRST_WIN_RAKUTEN";
		/// <summary>
		/// The two prologue ADV id setup types default to 11 for the tutorial and 12 for the event.
		/// </summary>
		public static readonly string GAME_SETUP_TYPE_ADV_ID_TUTORIAL_PROLOGUE_LEAGUE 	= "GAME_SETUP_TYPE_ADV_ID_TUTORIAL_PROLOGUE_LEAGUE";
		public static readonly string GAME_SETUP_TYPE_ADV_ID_EVENT_PROLOGUE_LEAGUE 		= "GAME_SETUP_TYPE_ADV_ID_EVENT_PROLOGUE_LEAGUE";
		/// <summary>
		/// User setup types default to -1 for none, 0 for play mode and 1 for first-win time.
		/// </summary>
		public static readonly string GAME_SETUP_USER_TYPE_NONE 						= "GAME_SETUP_USER_TYPE_NONE";
		public static readonly string GAME_SETUP_USER_TYPE_GAME_PLAY_MODE 				= "GAME_SETUP_USER_TYPE_GAME_PLAY_MODE";
		public static readonly string GAME_SETUP_USER_TYPE_GAME_FIRST_WIN_TIME 			= "GAME_SETUP_USER_TYPE_GAME_FIRST_WIN_TIME";

		//------
		public static readonly string GAME_PLAY_MODE_NONE 				= "GAME_PLAY_MODE_NONE";
		/// <summary>
		/// Play modes default to -1 for none, then 0 for manual, 1 for semi-auto and 2 for auto.
		/// </summary>
		public static readonly string GAME_PLAY_MODE_MANUAL 			= "GAME_PLAY_MODE_MANUAL";
		public static readonly string GAME_PLAY_MODE_SEMI_AUTO 			= "GAME_PLAY_MODE_SEMI_AUTO";
		public static readonly string GAME_PLAY_MODE_AUTO 				= "GAME_PLAY_MODE_AUTO";
		/// <summary>
		/// Defaults to "5", matching the PVP cycle length.
		/// </summary>
		public static readonly string SCORE_ATTACK_ONE_CYCLE_GAME_NUM 	= "SCORE_ATTACK_ONE_CYCLE_GAME_NUM";

		//------
		public static readonly string GAME_TYPE_NORMAL 			= "GAME_TYPE_NORMAL";
		/// <summary>
		/// Game types default to 0 for normal, 1 for championship and 2 for demotion.
		/// </summary>
		public static readonly string GAME_TYPE_CHAMPIONSHIP 	= "GAME_TYPE_CHAMPIONSHIP";
		public static readonly string GAME_TYPE_DEMOTION		= "GAME_TYPE_DEMOTION";

		//------
		public static readonly string GAME_SIDE_HOME = "GAME_SIDE_HOME";
		/// <summary>
		/// Sides default to "0" for home and "1" for away.
		/// </summary>
		public static readonly string GAME_SIDE_AWAY = "GAME_SIDE_AWAY";

		//------
		public static readonly string GAME_STATE_NONE 			= "GAME_STATE_NONE";
		/// <summary>
		/// States default to a sequence from -1 for none, through 0 for matching and 1 for start up
		/// to 7 for end. Cancel is 6, so a numeric comparison such as state &lt; 7 also counts a
		/// cancelled game as not ended.
		/// </summary>
		public static readonly string GAME_STATE_MATCHING 		= "GAME_STATE_MATCHING";
		public static readonly string GAME_STATE_START 			= "GAME_STATE_START";
		public static readonly string GAME_STATE_HALF_TIME 		= "GAME_STATE_HALF_TIME";
		public static readonly string GAME_STATE_SECOND_HALF 	= "GAME_STATE_SECOND_HALF";
		public static readonly string GAME_STATE_PENALTY_KICK 	= "GAME_STATE_PENALTY_KICK";
		public static readonly string GAME_STATE_RESULT 		= "GAME_STATE_RESULT";
		public static readonly string GAME_STATE_CANCEL 		= "GAME_STATE_CANCEL";
		public static readonly string GAME_STATE_END 			= "GAME_STATE_END";

		//------
		public static readonly string GAME_RESULT_NONE 	= "GAME_RESULT_NONE";
		/// <summary>
		/// Results default to -1 for none, 0 for lose, 1 for win and 2 for draw, so draw does not
		/// sit numerically between lose and win.
		/// </summary>
		public static readonly string GAME_RESULT_LOSE	= "GAME_RESULT_LOSE";
		public static readonly string GAME_RESULT_WIN 	= "GAME_RESULT_WIN";
		public static readonly string GAME_RESULT_DRAW 	= "GAME_RESULT_DRAW";

		//------
		public static readonly string ADV_TYPE_GAME_START 	= "ADV_TYPE_GAME_START";
		/// <summary>
		/// ADV types default to the sequential codes 0 through 6, start first and normal last.
		/// </summary>
		public static readonly string ADV_TYPE_GAME_WIN 	= "ADV_TYPE_GAME_WIN";
		public static readonly string ADV_TYPE_GAME_DRAW	= "ADV_TYPE_GAME_DRAW";
		public static readonly string ADV_TYPE_GAME_LOSE 	= "ADV_TYPE_GAME_LOSE";
		public static readonly string ADV_TYPE_GAME_PROMOTE = "ADV_TYPE_GAME_PROMOTE";
		public static readonly string ADV_TYPE_GAME_DEMOTE 	= "ADV_TYPE_GAME_DEMOTE";
		public static readonly string ADV_TYPE_GAME_NORMAL 	= "ADV_TYPE_GAME_NORMAL";

		//------
		public static readonly string TARGET_TYPE_USER 		= "TARGET_TYPE_USER";
		/// <summary>
		/// Target types default to 0 for users and 1 to 3 for the NPC kinds.
		/// </summary>
		public static readonly string TARGET_TYPE_NPC_RIVAL = "TARGET_TYPE_NPC_RIVAL";
		public static readonly string TARGET_TYPE_NPC_POOR 	= "TARGET_TYPE_NPC_POOR";
		public static readonly string TARGET_TYPE_NPC_ETC 	= "TARGET_TYPE_NPC_ETC";

		//------
		public static readonly string REWARD_TYPE_JOIN 			= "REWARD_TYPE_JOIN";
		/// <summary>
		/// Reward types default to 0 through 5, and each has a PRESENT_MESSAGE_REWARD key with the
		/// same suffix.
		/// </summary>
		public static readonly string REWARD_TYPE_WIN 			= "REWARD_TYPE_WIN";
		public static readonly string REWARD_TYPE_CHAMPIONSHIP 	= "REWARD_TYPE_CHAMPIONSHIP";
		public static readonly string REWARD_TYPE_EVENT 		= "REWARD_TYPE_EVENT";
		public static readonly string REWARD_TYPE_MANUAL 		= "REWARD_TYPE_MANUAL";
		public static readonly string REWARD_TYPE_SEMI_AUTO 	= "REWARD_TYPE_SEMI_AUTO";
		
		//------
		public static readonly string PRESENT_MESSAGE_REWARD_JOIN 			= "PRESENT_MESSAGE_REWARD_JOIN";
		/// <summary>
		/// The reward message defaults are Japanese templates that each contain a #GAME_NAME#
		/// token; the rental message default further down contains no such token.
		/// </summary>
		public static readonly string PRESENT_MESSAGE_REWARD_WIN			= "PRESENT_MESSAGE_REWARD_WIN";
		public static readonly string PRESENT_MESSAGE_REWARD_CHAMPIONSHIP 	= "PRESENT_MESSAGE_REWARD_CHAMPIONSHIP";
		public static readonly string PRESENT_MESSAGE_REWARD_EVENT 			= "PRESENT_MESSAGE_REWARD_EVENT";
		public static readonly string PRESENT_MESSAGE_REWARD_MANUAL 		= "PRESENT_MESSAGE_REWARD_MANUAL";
		public static readonly string PRESENT_MESSAGE_REWARD_SEMI_AUTO 		= "PRESENT_MESSAGE_REWARD_SEMI_AUTO";

		//------
		public static readonly string BOOST_TYPE_NUM 				= "BOOST_TYPE_NUM";
		/// <summary>
		/// BOOST_TYPE_NUM defaults to "3", which equals the count of the three boost type codes 0,
		/// 1 and 2 below it.
		/// </summary>
		public static readonly string BOOST_TYPE_CHARA 				= "BOOST_TYPE_CHARA";
		public static readonly string BOOST_TYPE_TEAM 				= "BOOST_TYPE_TEAM";
		public static readonly string BOOST_TYPE_STADIUM 			= "BOOST_TYPE_STADIUM";

		//------
		public static readonly string FIELD_FLG_NONE 				= "FIELD_FLG_NONE";
		/// <summary>
		/// Field flags default to 0, 1, 2 and 3, so first-and-second equals first half OR second
		/// half (1 | 2 = 3).
		/// </summary>
		public static readonly string FIELD_FLG_FIRST_HALF 			= "FIELD_FLG_FIRST_HALF";
		public static readonly string FIELD_FLG_SECOND_HALF 		= "FIELD_FLG_SECOND_HALF";
		public static readonly string FIELD_FLG_FIRST_AND_SECOND 	= "FIELD_FLG_FIRST_AND_SECOND";

		//------
		public static readonly string ADJUST_VALUE_G_MANUAL 				= "ADJUST_VALUE_G_MANUAL";
		/// <summary>
		/// The G and fan adjustments default to 200 for manual play and first win, with fan values
		/// of 150 for a first captain, 125 for a captain, 200 for a first MVP and 150 for an MVP.
		/// </summary>
		public static readonly string ADJUST_VALUE_G_WIN_FIRST 				= "ADJUST_VALUE_G_WIN_FIRST";
		public static readonly string ADJUST_VALUE_FAN_MANUAL 				= "ADJUST_VALUE_FAN_MANUAL";
		public static readonly string ADJUST_VALUE_FAN_WIN_FIRST 			= "ADJUST_VALUE_FAN_WIN_FIRST";
		public static readonly string ADJUST_VALUE_FAN_CAPTAIN_FIRST 		= "ADJUST_VALUE_FAN_CAPTAIN_FIRST";
		public static readonly string ADJUST_VALUE_FAN_CAPTAIN 				= "ADJUST_VALUE_FAN_CAPTAIN";
		public static readonly string ADJUST_VALUE_FAN_MVP_FIRST 			= "ADJUST_VALUE_FAN_MVP_FIRST";
		public static readonly string ADJUST_VALUE_FAN_MVP 					= "ADJUST_VALUE_FAN_MVP";
		/// <summary>
		/// Experience adjustments default to 200 for manual play, first win and first MVP, 120 for
		/// a win and 150 for an MVP.
		/// </summary>
		public static readonly string ADJUST_VALUE_EXP_MANUAL 				= "ADJUST_VALUE_EXP_MANUAL";
		public static readonly string ADJUST_VALUE_EXP_WIN_FIRST 			= "ADJUST_VALUE_EXP_WIN_FIRST";
		public static readonly string ADJUST_VALUE_EXP_WIN 					= "ADJUST_VALUE_EXP_WIN";
		public static readonly string ADJUST_VALUE_EXP_MVP_FIRST 			= "ADJUST_VALUE_EXP_MVP_FIRST";
		public static readonly string ADJUST_VALUE_EXP_MVP 					= "ADJUST_VALUE_EXP_MVP";
		/// <summary>
		/// Favor adjustments default to 110 for either half alone and 120 for both halves, 120 for
		/// a win and 150 for an MVP.
		/// </summary>
		public static readonly string ADJUST_VALUE_FAVOR_FIRST_HALF 		= "ADJUST_VALUE_FAVOR_FIRST_HALF";
		public static readonly string ADJUST_VALUE_FAVOR_SECOND_HALF 		= "ADJUST_VALUE_FAVOR_SECOND_HALF";
		public static readonly string ADJUST_VALUE_FAVOR_FIRST_AND_SECOND 	= "ADJUST_VALUE_FAVOR_FIRST_AND_SECOND";
		public static readonly string ADJUST_VALUE_FAVOR_WIN 				= "ADJUST_VALUE_FAVOR_WIN";
		public static readonly string ADJUST_VALUE_FAVOR_MVP 				= "ADJUST_VALUE_FAVOR_MVP";

		//------
		public static readonly string USE_TOKEN_RETRY_DIVISION 		= "USE_TOKEN_RETRY_DIVISION";
		/// <summary>
		/// Token use defaults to 1 for a division retry and 30 for a team boost.
		/// </summary>
		public static readonly string USE_TOKEN_BOOST_TYPE_TEAM			= "USE_TOKEN_BOOST_TYPE_TEAM";
		
		//------
		public static readonly string RENTAL_SETUP_TYPE_GET_POINT_FRIEND = "RENTAL_SETUP_TYPE_GET_POINT_FRIEND";
		/// <summary>
		/// Rental point setup types default to 0 for friend, 1 for common, 2 for lend and 3 for
		/// max.
		/// </summary>
		public static readonly string RENTAL_SETUP_TYPE_GET_POINT_COMMON = "RENTAL_SETUP_TYPE_GET_POINT_COMMON";
		public static readonly string RENTAL_SETUP_TYPE_GET_POINT_LEND	 = "RENTAL_SETUP_TYPE_GET_POINT_LEND";
		public static readonly string RENTAL_SETUP_TYPE_GET_POINT_MAX	 = "RENTAL_SETUP_TYPE_GET_POINT_MAX";
		/// <summary>
		/// This default message is plain Japanese text and has no #GAME_NAME# token.
		/// </summary>
		public static readonly string PRESENT_MESSAGE_REWARD_RENTAL = "PRESENT_MESSAGE_REWARD_RENTAL";
		/// <summary>
		/// Rental type defaults to -1 for none and 0 for league.
		/// </summary>
		public static readonly string RENTAL_TYPE_NONE 		= "RENTAL_TYPE_NONE";
		public static readonly string RENTAL_TYPE_LEAGUE 	= "RENTAL_TYPE_LEAGUE";
		/// <summary>
		/// RENTAL_KIND_NUM defaults to "2", the count of the friend (0) and common (1) kinds; the
		/// none kind (-1) is not counted.
		/// </summary>
		public static readonly string RENTAL_KIND_NUM 				= "RENTAL_KIND_NUM";
		public static readonly string RENTAL_KIND_NONE 				= "RENTAL_KIND_NONE";
		public static readonly string RENTAL_KIND_LEAGUE_FRIEND 	= "RENTAL_KIND_LEAGUE_FRIEND";
		public static readonly string RENTAL_KIND_LEAGUE_COMMON 	= "RENTAL_KIND_LEAGUE_COMMON";
		/// <summary>
		/// Sort orders default to "0" for ascending login time and "1" for descending.
		/// </summary>
		public static readonly string RENTAL_SORT_LOGIN_TIME_ASC 	= "RENTAL_SORT_LOGIN_TIME_ASC";
		public static readonly string RENTAL_SORT_LOGIN_TIME_DESC 	= "RENTAL_SORT_LOGIN_TIME_DESC";
		/// <summary>
		/// Rental list sizes default to 10 friend users and 3 common users.
		/// </summary>
		public static readonly string MAX_RENTAL_LIST_FRIEND_USER_NUM 	= "MAX_RENTAL_LIST_FRIEND_USER_NUM";
		public static readonly string MAX_RENTAL_LIST_COMMON_USER_NUM 	= "MAX_RENTAL_LIST_COMMON_USER_NUM";
		/// <summary>
		/// Defaults to "10000".
		/// </summary>
		public static readonly string RENTAL_CHARA_ADD_MAN_ID = "RENTAL_CHARA_ADD_MAN_ID";
		
		//------
		public static readonly string HOUSE_MAX = "HOUSE_MAX";
		/// <summary>
		/// The daily update and daily ranking update times default to "3" and "0".
		/// </summary>
		public static readonly string DAILY_UPDATE_TIME = "DAILY_UPDATE_TIME";
		/// <summary>
		/// Defaults to "0", so the ranking update and the daily update above differ by default.
		/// </summary>
		public static readonly string DAILY_RANKING_UPDATE_TIME = "DAILY_RANKING_UPDATE_TIME";
		
		//------
		public static readonly string MINIGAME_MAX_VHEART_NUM = "MINIGAME_MAX_VHEART_NUM";

		

		/// <summary>
		/// The fallback table used by GetConstData. Keys must match exactly, since the default
		/// comparer is ordinal and case-sensitive. The collection initializer calls Add for each
		/// entry, so a duplicate key throws while the type initializes and makes every member of
		/// Def fail. Being protected, derived classes can read or change these shared defaults.
		/// </summary>
		protected static System.Collections.Generic.Dictionary<string, string> const_data = new System.Collections.Generic.Dictionary<string, string>()
		{
			{"OSTYPE_IOS","1"},
			{"OSTYPE_ANDROID","2"},
			{"OSTYPE_UNKNOWN","1000"},
			{"PLATFORM_APPLE","1"},
			{"PLATFORM_GOOGLE","2"},
			{"PLATFORM_RAKUTEN","3"},
			{"PLATFORM_UNKNOWN","1000"},
			{"REC_ACT_TIME_INTERVAL","300"},
			{"OBJECT_MAX_G","9999999999"},
			{"OBJECT_MIN_G","0"},
			{"OBJECT_MAX_SUPPORTER","9999999999"},
			{"OBJECT_MIN_SUPPORTER","0"},
			{"OBJECT_MAX_MOTIVATION","999"},
			{"OBJECT_MIN_MOTIVATION","0"},
			{"OBJECT_MAX_SPOINT","99999999"},
			{"OBJECT_MIN_SPOINT","0"},
			{"OBJECT_MAX_V_BALL","99999"},
			{"OBJECT_MIN_V_BALL","0"},
			{"OBJECT_MAX_CHARA_AWAKE_PT","999"},
			{"COST_ADV_RESELECT","20"},
			{"INJURY_TIME_CALC_BASE_TIME","86400"},
			{"INJURY_TIME_CALC_ADJUST_LV1","75"},
			{"INJURY_TIME_CALC_ADJUST_LV2","1000"},
			{"INJURY_TIME_CALC_ADJUST_CONDITION","60"},
			{"INJURY_TIME_CALC_ADJUST_RECOVERY","60"},
			{"REC_CHARA_CONDITION_INTERVAL","60"},
			{"CHARA_PARAM_PLUS_RARITY","1"},
			{"CHARA_PARAM_PLUS_RANK","0"},
			{"CHARA_CONDITION_BORDER_ZERO","10"},
			{"CHARA_CONDITION_BORDER_RED","35"},
			{"CHARA_CONDITION_BORDER_ORANGE","45"},
			{"CHARA_CONDITION_BORDER_YELLOW","55"},
			{"CHARA_CONDITION_BORDER_NORMAL","75"},
			{"CHARA_CONDITION_BORDER_SILVER","90"},
			{"CHARA_CONDITION_BORDER_GOLD","99"},
			{"PROPER_ONE_RATE","5"},
			{"MAX_CHARA_PROPER","3"},
			{"MAX_CHARA_RARITY","7"},
			{"MAX_CHARA_RANK","1"},
			{"MAX_CHARA_RARITY_LIMIT","14"},
			{"MAX_CHARA_LV_ARBEIT","1"},
			{"MAX_CHARA_LV_ROOKIE","20"},
			{"MAX_CHARA_LV_ELITE","30"},
			{"MAX_CHARA_LV_GENIUS","35"},
			{"MAX_CHARA_LV_FANTASISTA","40"},
			{"MAX_CHARA_LV_LEGEND","45"},
			{"MAX_CHARA_LV_VENUS","50"},
			{"MAX_CHARA_LV_S_VENUS","55"},
			{"MAX_CHARA_EXP","999999999"},
			{"MIN_CHARA_EXP","0"},
			{"MAX_CHARA_PARAM","9999"},
			{"MIN_CHARA_PARAM","0"},
			{"MAX_CHARA_FAVOR","999999"},
			{"MIN_CHARA_FAVOR","0"},
			{"MAX_CHARA_FAN","99999999"},
			{"MIN_CHARA_FAN","0"},
			{"MAX_CHARA_INJURY","1"},
			{"MIN_CHARA_INJURY","0"},
			{"MAX_CHARA_CAPTAIN","1"},
			{"MIN_CHARA_CAPTAIN","0"},
			{"MAX_CHARA_FAVORITE","3"},
			{"MIN_CHARA_FAVORITE","0"},
			{"MAX_CHARA_COMPANY","99"},
			{"MIN_CHARA_COMPANY","0"},
			{"MAX_CHARA_STADIUM","99"},
			{"MIN_CHARA_STADIUM","0"},
			{"MAX_CHARA_CLUBHOUSE","99"},
			{"MIN_CHARA_CLUBHOUSE","0"},
			{"MAX_CHARA_RECORD_GAME","999999999"},
			{"MIN_CHARA_RECORD_GAME","0"},
			{"MAX_CHARA_RECORD_GET_POINT","999999999"},
			{"MIN_CHARA_RECORD_GET_POINT","0"},
			{"MAX_CHARA_RECORD_LOST_POINT","999999999"},
			{"MIN_CHARA_RECORD_LOST_POINT","0"},
			{"MAX_CHARA_RECORD_ASSIST","999999999"},
			{"MIN_CHARA_RECORD_ASSIST","0"},
			{"MAX_CHARA_CONDITION","99"},
			{"MAX_CHARA_CONDITION_TIME","65"},
			{"INIT_CHARA_CONDITION","62"},
			{"MAX_CHARA_EVENT_BOOST_VALUE","300"},
			{"AWAKE_POINT_ROOKIE_ROOKIE","1"},
			{"AWAKE_POINT_ROOKIE_ELITE","3"},
			{"AWAKE_POINT_ROOKIE_GENIUS","5"},
			{"AWAKE_POINT_ROOKIE_FANTASISTA","10"},
			{"AWAKE_POINT_ROOKIE_LEGEND","25"},
			{"AWAKE_POINT_ROOKIE_VENUS","50"},
			{"AWAKE_POINT_ROOKIE_S_VENUS","100"},
			{"AWAKE_POINT_ELITE_ELITE","1"},
			{"AWAKE_POINT_ELITE_GENIUS","3"},
			{"AWAKE_POINT_ELITE_FANTASISTA","5"},
			{"AWAKE_POINT_ELITE_LEGEND","10"},
			{"AWAKE_POINT_ELITE_VENUS","25"},
			{"AWAKE_POINT_ELITE_S_VENUS","50"},
			{"AWAKE_POINT_GENIUS_GENIUS","1"},
			{"AWAKE_POINT_GENIUS_FANTASISTA","3"},
			{"AWAKE_POINT_GENIUS_LEGEND","5"},
			{"AWAKE_POINT_GENIUS_VENUS","10"},
			{"AWAKE_POINT_GENIUS_S_VENUS","25"},
			{"AWAKE_POINT_FANTASISTA_FANTASISTA","1"},
			{"AWAKE_POINT_FANTASISTA_LEGEND","3"},
			{"AWAKE_POINT_FANTASISTA_VENUS","5"},
			{"AWAKE_POINT_FANTASISTA_S_VENUS","10"},
			{"AWAKE_POINT_LEGEND_LEGEND","1"},
			{"AWAKE_POINT_LEGEND_VENUS","3"},
			{"AWAKE_POINT_LEGEND_S_VENUS","5"},
			{"AWAKE_POINT_VENUS_VENUS","1"},
			{"AWAKE_POINT_VENUS_S_VENUS","3"},
			{"AWAKE_POINT_S_VENUS_S_VENUS","1"},
			{"CHARA_SPECIAL_TYPE_NONE","-1"},
			{"CHARA_SPECIAL_TYPE_EVENT_PT","1"},
			{"ADJUST_VALUE_EVENT_PT_MVP","200"},
			{"ADJUST_VALUE_EVENT_PT_RENTAL","50"},
			{"INIT_TRAINING_MENU","50"},
			{"COST_TRAINING_NOT_FAILURE","300"},
			{"COST_TRAINING_EXTEND_COUNT","20"},
			{"TRAINING_DAILY_COUNT","3"},
			{"TRAINING_EXTEND_COUNT","2"},
			{"TRAINING_FAILURE_PARAM_RATE","0"},
			{"TRAINING_FAILURE_ADD_FAVOR","1"},
			{"TRAINING_GOOD_PARAM_RATE","1"},
			{"TRAINING_GOOD_ADD_FAVOR","2"},
			{"TRAINING_EXCELLENT_PARAM_RATE","2"},
			{"TRAINING_EXCELLENT_ADD_FAVOR","3"},
			{"COST_SKILL_REMOVE","20"},
			{"COST_ACT_CURE","2"},
			{"TREATMENT_TOKEN_BASE_TIME","3600"},
			{"TREATMENT_TOKEN_BASE_POWER","1800"},
			{"SYMBOL_TYPE_LEAGUE","0"},
			{"SYMBOL_TYPE_EXHIBITION","1"},
			{"PVP_EXHIBITION_ID","4001"},
			{"PVP_ONE_CYCLE_GAME_NUM","5"},
			{"PVP_POINT_LOSE","0"},
			{"PVP_POINT_WIN_PENALTY_KICK","1"},
			{"PVP_POINT_WIN","3"},
			{"GAME_PLATFORM_FLG_APPLE","1"},
			{"GAME_PLATFORM_FLG_GOOGLE","2"},
			{"GAME_PLATFORM_FLG_RAKUTEN","4"},
			{"GAME_SETUP_TYPE_BOOST_CONDITION_LEAGUE","0"},
			{"GAME_SETUP_TYPE_BOOST_CONDITION_EXHIBITION","1"},
			{"GAME_SETUP_TYPE_BOOST_PARAMETER_LEAGUE","2"},
			{"GAME_SETUP_TYPE_BOOST_PARAMETER_EXHIBITION","3"},
			{"GAME_SETUP_TYPE_CONDITION_GAME_PLAY_MODE_MANUAL","4"},
			{"GAME_SETUP_TYPE_BONUS_GAME_PLAY_MODE_MANUAL_APPLE","5"},
			{"GAME_SETUP_TYPE_BONUS_GAME_PLAY_MODE_MANUAL_GOOGLE","6"},
			{"GAME_SETUP_TYPE_BONUS_GAME_PLAY_MODE_MANUAL_RAKUTEN","7"},
			{"GAME_SETUP_TYPE_BONUS_GAME_FIRST_WIN_APPLE","8"},
			{"GAME_SETUP_TYPE_BONUS_GAME_FIRST_WIN_GOOGLE","9"},
			{"GAME_SETUP_TYPE_BONUS_GAME_FIRST_WIN_RAKUTEN","10"},
			{"GAME_SETUP_TYPE_ADV_ID_TUTORIAL_PROLOGUE_LEAGUE","11"},
			{"GAME_SETUP_TYPE_ADV_ID_EVENT_PROLOGUE_LEAGUE","12"},
			{"GAME_SETUP_USER_TYPE_NONE","-1"},
			{"GAME_SETUP_USER_TYPE_GAME_PLAY_MODE","0"},
			{"GAME_SETUP_USER_TYPE_GAME_FIRST_WIN_TIME","1"},
			{"GAME_PLAY_MODE_NONE","-1"},
			{"GAME_PLAY_MODE_MANUAL","0"},
			{"GAME_PLAY_MODE_SEMI_AUTO","1"},
			{"GAME_PLAY_MODE_AUTO","2"},
			{"SCORE_ATTACK_ONE_CYCLE_GAME_NUM","5"},
			{"GAME_TYPE_NORMAL","0"},
			{"GAME_TYPE_CHAMPIONSHIP","1"},
			{"GAME_TYPE_DEMOTION","2"},
			{"GAME_SIDE_HOME","0"},
			{"GAME_SIDE_AWAY","1"},
			{"GAME_STATE_NONE","-1"},
			{"GAME_STATE_MATCHING","0"},
			{"GAME_STATE_START","1"},
			{"GAME_STATE_HALF_TIME","2"},
			{"GAME_STATE_SECOND_HALF","3"},
			{"GAME_STATE_PENALTY_KICK","4"},
			{"GAME_STATE_RESULT","5"},
			{"GAME_STATE_CANCEL","6"},
			{"GAME_STATE_END","7"},
			{"GAME_RESULT_NONE","-1"},
			{"GAME_RESULT_LOSE","0"},
			{"GAME_RESULT_WIN","1"},
			{"GAME_RESULT_DRAW","2"},
			{"ADV_TYPE_GAME_START","0"},
			{"ADV_TYPE_GAME_WIN","1"},
			{"ADV_TYPE_GAME_DRAW","2"},
			{"ADV_TYPE_GAME_LOSE","3"},
			{"ADV_TYPE_GAME_PROMOTE","4"},
			{"ADV_TYPE_GAME_DEMOTE","5"},
			{"ADV_TYPE_GAME_NORMAL","6"},
			{"TARGET_TYPE_USER","0"},
			{"TARGET_TYPE_NPC_RIVAL","1"},
			{"TARGET_TYPE_NPC_POOR","2"},
			{"TARGET_TYPE_NPC_ETC","3"},
			{"REWARD_TYPE_JOIN","0"},
			{"REWARD_TYPE_WIN","1"},
			{"REWARD_TYPE_CHAMPIONSHIP","2"},
			{"REWARD_TYPE_EVENT","3"},
			{"REWARD_TYPE_MANUAL","4"},
			{"REWARD_TYPE_SEMI_AUTO","5"},
			{"PRESENT_MESSAGE_REWARD_JOIN","#GAME_NAME#の参加報酬です"},
			{"PRESENT_MESSAGE_REWARD_WIN","#GAME_NAME#の勝利報酬です"},
			{"PRESENT_MESSAGE_REWARD_CHAMPIONSHIP","#GAME_NAME#の優勝報酬です"},
			{"PRESENT_MESSAGE_REWARD_EVENT","#GAME_NAME#のイベント報酬です"},
			{"PRESENT_MESSAGE_REWARD_MANUAL","#GAME_NAME#のマニュアル報酬です"},
			{"PRESENT_MESSAGE_REWARD_SEMI_AUTO","#GAME_NAME#のセミオート報酬です"},
			{"BOOST_TYPE_NUM","3"},
			{"BOOST_TYPE_CHARA","0"},
			{"BOOST_TYPE_TEAM","1"},
			{"BOOST_TYPE_STADIUM","2"},
			{"FIELD_FLG_NONE","0"},
			{"FIELD_FLG_FIRST_HALF","1"},
			{"FIELD_FLG_SECOND_HALF","2"},
			{"FIELD_FLG_FIRST_AND_SECOND","3"},
			{"ADJUST_VALUE_G_MANUAL","200"},
			{"ADJUST_VALUE_G_WIN_FIRST","200"},
			{"ADJUST_VALUE_FAN_MANUAL","200"},
			{"ADJUST_VALUE_FAN_WIN_FIRST","200"},
			{"ADJUST_VALUE_FAN_CAPTAIN_FIRST","150"},
			{"ADJUST_VALUE_FAN_CAPTAIN","125"},
			{"ADJUST_VALUE_FAN_MVP_FIRST","200"},
			{"ADJUST_VALUE_FAN_MVP","150"},
			{"ADJUST_VALUE_EXP_MANUAL","200"},
			{"ADJUST_VALUE_EXP_WIN_FIRST","200"},
			{"ADJUST_VALUE_EXP_WIN","120"},
			{"ADJUST_VALUE_EXP_MVP_FIRST","200"},
			{"ADJUST_VALUE_EXP_MVP","150"},
			{"ADJUST_VALUE_FAVOR_FIRST_HALF","110"},
			{"ADJUST_VALUE_FAVOR_SECOND_HALF","110"},
			{"ADJUST_VALUE_FAVOR_FIRST_AND_SECOND","120"},
			{"ADJUST_VALUE_FAVOR_WIN","120"},
			{"ADJUST_VALUE_FAVOR_MVP","150"},
			{"USE_TOKEN_RETRY_DIVISION","1"},
			{"USE_TOKEN_BOOST_TYPE_TEAM","30"},
			{"RENTAL_SETUP_TYPE_GET_POINT_FRIEND","0"},
			{"RENTAL_SETUP_TYPE_GET_POINT_COMMON","1"},
			{"RENTAL_SETUP_TYPE_GET_POINT_LEND","2"},
			{"RENTAL_SETUP_TYPE_GET_POINT_MAX","3"},
			{"PRESENT_MESSAGE_REWARD_RENTAL","レンタルポイントによる報酬です"},
			{"RENTAL_TYPE_NONE","-1"},
			{"RENTAL_TYPE_LEAGUE","0"},
			{"RENTAL_KIND_NUM","2"},
			{"RENTAL_KIND_NONE","-1"},
			{"RENTAL_KIND_LEAGUE_FRIEND","0"},
			{"RENTAL_KIND_LEAGUE_COMMON","1"},
			{"RENTAL_SORT_LOGIN_TIME_ASC","0"},
			{"RENTAL_SORT_LOGIN_TIME_DESC","1"},
			{"MAX_RENTAL_LIST_FRIEND_USER_NUM","10"},
			{"MAX_RENTAL_LIST_COMMON_USER_NUM","3"},
			{"RENTAL_CHARA_ADD_MAN_ID","10000"},
			{"HOUSE_MAX","18"},
			{"DAILY_UPDATE_TIME","3"},
			{"DAILY_RANKING_UPDATE_TIME","0"},
			{"MINIGAME_MAX_VHEART_NUM","100"}
		};
		
		///////////////////////////////////////////////////////////////////
		/// 
		/// 定数を取得する
		/// 
		///////////////////////////////////////////////////////////////////
		public static string GetConstData(string a_name){
			// Starts at null so that a miss in both sources reaches the caller as null.
			string ret_val = null;
			
			// GameMgr is asked first, so any non-null value it returns, even an empty string,
			// overrides the default in const_data.
			ret_val= GameLib.GameMgr.GetInstance().GetConstData(a_name);
			
			// The fallback runs only when GameMgr has no value, so const_data is never consulted
			// for keys GameMgr answers.
			if(ret_val == null){
				// Checking the key first avoids the KeyNotFoundException the indexer throws for an
				// absent key. A null a_name reaching this line throws ArgumentNullException from
				// ContainsKey.
				if(const_data.ContainsKey(a_name) == true){
					// For example, with GameMgr returning null for "PVP_POINT_WIN", this yields
					// "3".
					ret_val = const_data[a_name];
				}
			}
			
			// Returns null for names found in neither source, such as "SIGN_HYPHEN", so callers
			// must check before parsing.
			return ret_val;
		}
	}
}
