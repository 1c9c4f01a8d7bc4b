/*
 * Static lookup tables for displaying challenges. Each challenge id maps to a goal text, a unit
 * word and a cleared text. A separate id set maps one more challenge kind to a goal text and a
 * unit only. All tables are keyed by the int value of the enum, so callers must cast ids to int
 * before a lookup.
 */
using LitJson;
using System.Collections.Generic;

/// <summary>
/// チャレンジ　ヘルパー
/// </summary>
public class StdChallenge
{
	/// <summary>
	/// チャレンジID
	/// </summary>
	public enum CHALLENGE_ID : int
	{
		/// <summary>
		/// Numbering starts at 1 and each following member adds 1, so GET_ITEM is 18. These int
		/// values are the table keys below.
		/// </summary>
		LEAGUE_PLAY = 1,
		LEAGUE_WIN,
		EXHIBITION_PLAY,
		EXHIBITION_WIN,
		SCOUT_JP,
		SCOUT_WORLD,
		SCOUT_ELEVEN,
		TRAINING,
		CURE,
		REQUEST_STD,
		REQUEST_SP,
		EXCHANGE,
		SEIRA_CUP,
		TOURNAMENT,
		AWAY,
		EVENT,
		GET_PLAYER,
		GET_ITEM,
	}

	/// <summary>
	/// The ○ marks are placeholder characters inside the text; nothing in this class replaces them.
	/// </summary>
	public static Dictionary<int, string> CHALLENGE_TEXT = new Dictionary<int, string>
	{
		{(int)CHALLENGE_ID.LEAGUE_PLAY, "リーグ戦を○試合する"},
		{(int)CHALLENGE_ID.LEAGUE_WIN, "リーグ戦を○勝する"},
		{(int)CHALLENGE_ID.EXHIBITION_PLAY, "エキシビションを○試合する"},
		{(int)CHALLENGE_ID.EXHIBITION_WIN, "エキシビションを○勝する"},
		{(int)CHALLENGE_ID.SCOUT_JP, "日本でスカウトを○回する"},
		{(int)CHALLENGE_ID.SCOUT_WORLD, "世界でスカウトを○回する"},
		{(int)CHALLENGE_ID.SCOUT_ELEVEN, "イレブンスカウトを○回する"},
		{(int)CHALLENGE_ID.TRAINING, "特訓を○回する"},
		{(int)CHALLENGE_ID.CURE, "ケガを○人治す"},
		{(int)CHALLENGE_ID.REQUEST_STD, "通常依頼を○回行う"},
		{(int)CHALLENGE_ID.REQUEST_SP, "特別依頼を○回行う"},
		{(int)CHALLENGE_ID.EXCHANGE, "交換を○回行う"},
		{(int)CHALLENGE_ID.SEIRA_CUP, "せいら杯を○回行う"},
		{(int)CHALLENGE_ID.TOURNAMENT, "トーナメントに○回参加する"},
		{(int)CHALLENGE_ID.AWAY, "遠征を○回行う"},
		{(int)CHALLENGE_ID.EVENT, "イベントに○回参加する"},
		{(int)CHALLENGE_ID.GET_PLAYER, "選手○○を獲得する"},
		{(int)CHALLENGE_ID.GET_ITEM, "アイテム○○を獲得する"},
	};

	/// <summary>
	/// Unit word for each id, with one entry per enum member, just like the goal text table.
	/// </summary>
	public static Dictionary<int, string> CHALLENGE_UNIT = new Dictionary<int, string>
	{
		{(int)CHALLENGE_ID.LEAGUE_PLAY, "試合"},
		{(int)CHALLENGE_ID.LEAGUE_WIN, "勝"},
		{(int)CHALLENGE_ID.EXHIBITION_PLAY, "試合"},
		{(int)CHALLENGE_ID.EXHIBITION_WIN, "勝"},
		{(int)CHALLENGE_ID.SCOUT_JP, "回"},
		{(int)CHALLENGE_ID.SCOUT_WORLD, "回"},
		{(int)CHALLENGE_ID.SCOUT_ELEVEN, "回"},
		{(int)CHALLENGE_ID.TRAINING, "回"},
		{(int)CHALLENGE_ID.CURE, "人"},
		{(int)CHALLENGE_ID.REQUEST_STD, "回"},
		{(int)CHALLENGE_ID.REQUEST_SP, "回"},
		{(int)CHALLENGE_ID.EXCHANGE, "回"},
		{(int)CHALLENGE_ID.SEIRA_CUP, "回"},
		{(int)CHALLENGE_ID.TOURNAMENT, "回"},
		{(int)CHALLENGE_ID.AWAY, "回"},
		{(int)CHALLENGE_ID.EVENT, "回"},
		{(int)CHALLENGE_ID.GET_PLAYER, "人"},
		{(int)CHALLENGE_ID.GET_ITEM, "個"},
	};

	/// <summary>
	/// Uses the same keys as the goal table, with texts phrased as achieved. A new enum member
	/// needs an entry in all three tables, or an indexer lookup for it throws.
	/// </summary>
	public static Dictionary<int, string> CHALLENGE_CLEARED_TEXT = new Dictionary<int, string>
	{
		{(int)CHALLENGE_ID.LEAGUE_PLAY, "リーグ戦を○試合達成"},
		{(int)CHALLENGE_ID.LEAGUE_WIN, "リーグ戦を○勝達成"},
		{(int)CHALLENGE_ID.EXHIBITION_PLAY, "エキシビションを○試合達成"},
		{(int)CHALLENGE_ID.EXHIBITION_WIN, "エキシビションを○勝達成"},
		{(int)CHALLENGE_ID.SCOUT_JP, "日本でスカウトを○回達成"},
		{(int)CHALLENGE_ID.SCOUT_WORLD, "世界でスカウトを○回達成"},
		{(int)CHALLENGE_ID.SCOUT_ELEVEN, "イレブンスカウトを○回達成"},
		{(int)CHALLENGE_ID.TRAINING, "特訓を○回達成"},
		{(int)CHALLENGE_ID.CURE, "ケガを○人治療達成"},
		{(int)CHALLENGE_ID.REQUEST_STD, "通常依頼を○回達成"},
		{(int)CHALLENGE_ID.REQUEST_SP, "特別依頼を○回達成"},
		{(int)CHALLENGE_ID.EXCHANGE, "交換を○回達成"},
		{(int)CHALLENGE_ID.SEIRA_CUP, "せいら杯を○回達成"},
		{(int)CHALLENGE_ID.TOURNAMENT, "トーナメントに○回参加達成"},
		{(int)CHALLENGE_ID.AWAY, "遠征を○回達成"},
		{(int)CHALLENGE_ID.EVENT, "イベントに○回参加達成"},
		{(int)CHALLENGE_ID.GET_PLAYER, "選手○○を獲得達成"},
		{(int)CHALLENGE_ID.GET_ITEM, "アイテム○○を獲得達成"},
	};

	/// <summary>
	/// ビーナスチャレンジID
	/// </summary>
	public enum VENUS_CHALLENGE : int
	{
		/// <summary>
		/// A separate enum whose value 1 also appears in CHALLENGE_ID, so its ids must stay in
		/// their own tables.
		/// </summary>
		VENUS_BALL = 1,
	}

	public static Dictionary<int, string> VENUS_CHALLENGE_TEXT = new Dictionary<int, string>
	{
		{(int)VENUS_CHALLENGE.VENUS_BALL, "ビーナスボールを○個使う"},
	};

	public static Dictionary<int, string> VENUS_CHALLENGE_UNIT = new Dictionary<int, string>
	{
		{(int)VENUS_CHALLENGE.VENUS_BALL, "個"},
	};
}
