/*
 * Holds the parsed outcome of one league game: the result, the score, the shootout tally, reward
 * texts, the rental point log, per-character maps, the owner level-up and the play-mode and
 * first-win bonuses. The constructor gives every field a neutral value: -1 or NONE, empty text and
 * empty collections, and the play mode comes from the NONE constant. SetLeagueResultData reads a
 * string-keyed dictionary and fills only the fields whose keys are present. Many values arrive as
 * delimited text: records split by Def.SIGN_VERTICAL whose parts are split by Def.SIGN_COMMA, and
 * comma pairs whose second part is a percentage.
 */
using UnityEngine;
using GameLib;
using System.Collections.Generic;

namespace League
{
	public class LeagueResultData
	{
		/// <summary>
		/// Stays NONE unless the data carries a result.
		/// </summary>
		public StdLeagueResult.GAME_RESULT _result;
		/// <summary>
		/// Holds only the keys "myself" and "target", taken from the first two parts of the score
		/// text.
		/// </summary>
		public Dictionary<string, int> _score;
		/// <summary>
		/// Number of decided shootout rounds won by each side; a side with no wins has no key at
		/// all.
		/// </summary>
		public Dictionary<string, int> _pk_result;
		public StdLeague.GAME_TYPE _game_type;
		/// <summary>
		/// Reward values keep the text exactly as it arrives; no number parsing happens here.
		/// </summary>
		public string _reward_g;
		public string _reward_fan;
		public string _reward_exp;
		public string _reward_join;
		public string _reward_win;
		public string _reward_championship;
		public string _reward_event_join;
		public string _reward_event_win;
		public string _reward_event_championship;
		public string _reward_event_special;
		public string _reward_event_point;
		public string _reward_play_mode;
		public string _reward_vip;
		/// <summary>
		/// Stays -1 until the data carries rental_point_log_id.
		/// </summary>
		public int _rental_point_log_id;
		public Dictionary<string, System.Object> _rental_point_log_data;
		public List<ObjectData> _rental_reward_now;
		public List<ObjectData> _rental_reward_next;
		/// <summary>
		/// Per-character maps are keyed by the first comma part of each record, parsed as an int,
		/// and hold the second part as the value.
		/// </summary>
		public Dictionary<int, int> _chara_score; // <chara_id, add_score>
		public Dictionary<int, int> _chara_fan;   // <chara_id, add_fan>
		public Dictionary<int, int> _chara_base_exp; // <chara_id, add_base_exp> (スキル補正前の獲得経験値)
		public Dictionary<int, int> _chara_exp;   // <chara_id, add_exp>
		public Dictionary<int, int> _chara_mvp;
		public Dictionary<int, int> _chara_level_up; // <chara_id, level_up>
		public Dictionary<int, int> _chara_injury;
		public string _owner_level_up;
		public int _game_play_mode;				// プレイモード
		/// <summary>
		/// Set from the percentage part of game_play_mode divided by 100, so 20 becomes 0.2.
		/// </summary>
		public float _game_play_mode_bonus;		// プレイモードボーナス
		public int _game_first_win;				// 初勝利ボーナス (0:初勝利ではない、1:初勝利ボーナス付き)
		public float _game_first_win_bonus;		// 初勝利ボーナス

		public LeagueResultData()
		{
			_result = StdLeagueResult.GAME_RESULT.NONE;
			_score = new Dictionary<string, int>();
			_pk_result = new Dictionary<string, int>();
			_game_type = StdLeague.GAME_TYPE.NONE;
			_reward_g = string.Empty;
			_reward_fan = string.Empty;
			_reward_exp = string.Empty;
			_reward_join = string.Empty;
			_reward_win = string.Empty;
			_rental_point_log_id = -1;
			_rental_point_log_data = new Dictionary<string, System.Object>();
			_rental_reward_now = new List<ObjectData>();
			_rental_reward_next = new List<ObjectData>();
			_reward_championship = string.Empty;
			_reward_event_join = string.Empty;
			_reward_event_win = string.Empty;
			_reward_event_championship = string.Empty;
			_reward_event_special = string.Empty;
			_reward_event_point = string.Empty;
			_reward_play_mode = string.Empty;
			_reward_vip = string.Empty;
			_chara_score = new Dictionary<int, int>();
			_chara_fan = new Dictionary<int, int>();
			_chara_base_exp = new Dictionary<int, int>();
			_chara_exp = new Dictionary<int, int>();
			_chara_mvp = new Dictionary<int, int>();
			_chara_level_up = new Dictionary<int, int>();
			_chara_injury = new Dictionary<int, int>();
			_owner_level_up = string.Empty;
			// The default mode is the constant-table entry for NONE parsed as an int; the same
			// value is used when game_play_mode arrives as empty text.
			_game_play_mode = int.Parse(GameLib.Def.GetConstData(Def.GAME_PLAY_MODE_NONE));
			_game_play_mode_bonus = 0.0f;
			_game_first_win = -1;
			_game_first_win_bonus = 0.0f;
		}

		public void SetLeagueResultData(Dictionary<string, System.Object> a_league_result_data)
		{
			//試合結果
			if(a_league_result_data.ContainsKey("result"))
			{
				// The boxed value must be an int. It is cast to the enum without a range check, so
				// a number outside -1 to 2 stays an unnamed enum value.
				_result = (StdLeagueResult.GAME_RESULT)((int)a_league_result_data["result"]);
			}
			
			//得点
			if(a_league_result_data.ContainsKey("score"))
			{
				// Parts are split by Def.SIGN_HYPHEN. The first part goes to myself and the second
				// to target, and any further parts are skipped. Example: parts 3 and 1 give myself
				// 3 and target 1. A part that is not a number makes int.Parse throw.
				List<string> SCORE_DATA_1 = Common.SplitText(a_league_result_data["score"].ToString(), Def.SIGN_HYPHEN);
				// A fresh dictionary replaces the old one before filling, so the two keys are
				// added exactly once.
				_score = new Dictionary<string, int>();
				int i = 0;
				foreach(string _DATA_1 in SCORE_DATA_1)
				{
					switch(i)
					{
					case 0:
						_score.Add("myself", int.Parse(_DATA_1));
						break;
					case 1:
						_score.Add("target", int.Parse(_DATA_1));
						break;
					}
					i = i + 1;
				}
			}

			//押し出し勝負
			if (a_league_result_data.ContainsKey("pk_result") && a_league_result_data["pk_result"] != null && a_league_result_data["pk_result"].ToString() != string.Empty)
			{
				// Each record is a comma list. A record counts only when its fourth part is 1, and
				// its first part picks the side: 0 adds to myself, anything else adds to target.
				// Example: records 0,a,b,1 and 1,a,b,1 and 0,a,b,0 give myself 1 and target 1. A
				// record with fewer than four parts makes the index throw.
				List<string> PK_RESULT_1 = Common.SplitText(a_league_result_data["pk_result"].ToString(), Def.SIGN_VERTICAL);
				foreach(string PK_STR in PK_RESULT_1)
				{
					List<string> PK_DATA = Common.SplitText(PK_STR, Def.SIGN_COMMA);

					//決着がついてたら数える
					if (int.Parse(PK_DATA[3]) == 1)
					{
						//自分側勝ち
						if (int.Parse(PK_DATA[0]) == 0)
						{
							// A key is created on a side's first win, which is why a side that
							// never wins stays absent.
							if (this._pk_result.ContainsKey("myself") == false)
								this._pk_result.Add("myself", 0);
							this._pk_result["myself"]++;
						}
						else
						{
							if (this._pk_result.ContainsKey("target") == false)
								this._pk_result.Add("target", 0);
							this._pk_result["target"]++;
						}
					}
				}
			}
			
			//リーグの種類
			if(a_league_result_data.ContainsKey("game_type"))
			{
				_game_type = (StdLeague.GAME_TYPE)((int)a_league_result_data["game_type"]);
			}
			//獲得報酬 G
			if(a_league_result_data.ContainsKey("reward_g"))
			{
				// reward_g, reward_fan and reward_exp call ToString directly, so their values must
				// not be null; the later reward keys turn null into empty text.
				_reward_g = a_league_result_data["reward_g"].ToString();
			}
			//獲得報酬 応援団
			if(a_league_result_data.ContainsKey("reward_fan"))
			{
				_reward_fan = a_league_result_data["reward_fan"].ToString();
			}
			//獲得報酬 選手経験値
			if(a_league_result_data.ContainsKey("reward_exp"))
			{
				_reward_exp = a_league_result_data["reward_exp"].ToString();
			}
			
			// From here on, a reward key that is present with a null value resets its field to
			// empty text.
			if(a_league_result_data.ContainsKey("reward_join"))
			{
				this._reward_join = a_league_result_data["reward_join"] != null ? a_league_result_data["reward_join"].ToString() : string.Empty;
			}
			if(a_league_result_data.ContainsKey("reward_win"))
			{
				this._reward_win = a_league_result_data["reward_win"] != null ? a_league_result_data["reward_win"].ToString() : string.Empty;
			}
			if(a_league_result_data.ContainsKey("reward_championship"))
			{
				this._reward_championship = a_league_result_data["reward_championship"] != null ? a_league_result_data["reward_championship"].ToString() : string.Empty;
			}
			if(a_league_result_data.ContainsKey("reward_event_join"))
			{
				this._reward_event_join = a_league_result_data["reward_event_join"] != null ? a_league_result_data["reward_event_join"].ToString() : string.Empty;
			}
			if(a_league_result_data.ContainsKey("reward_event_win"))
			{
				this._reward_event_win = a_league_result_data["reward_event_win"] != null ? a_league_result_data["reward_event_win"].ToString() : string.Empty;
			}
			if(a_league_result_data.ContainsKey("reward_event_championship"))
			{
				this._reward_event_championship = a_league_result_data["reward_event_championship"] != null ? a_league_result_data["reward_event_championship"].ToString() : string.Empty;
			}
			if(a_league_result_data.ContainsKey("reward_event_special"))
			{
				this._reward_event_special = a_league_result_data["reward_event_special"] != null ? a_league_result_data["reward_event_special"].ToString() : string.Empty;
			}
			if(a_league_result_data.ContainsKey("reward_event_point"))
			{
				this._reward_event_point = a_league_result_data["reward_event_point"] != null ? a_league_result_data["reward_event_point"].ToString() : string.Empty;
			}
			if(a_league_result_data.ContainsKey("reward_play_mode"))
			{
				this._reward_play_mode = a_league_result_data["reward_play_mode"] != null ? a_league_result_data["reward_play_mode"].ToString() : string.Empty;
			}
			if(a_league_result_data.ContainsKey("reward_vip"))
			{
				this._reward_vip = a_league_result_data["reward_vip"] != null ? a_league_result_data["reward_vip"].ToString() : string.Empty;
			}
			
			//レンタル点ログ
			if( a_league_result_data.ContainsKey( "rental_point_log_id" ) )
				this._rental_point_log_id = (int)a_league_result_data[ "rental_point_log_id" ];
			if( a_league_result_data.ContainsKey( "rental_point_log_data" ) )
			{
				// Entries are copied one by one into the dictionary made in the constructor. The
				// value must be a string-keyed dictionary, and a key that is already present makes
				// Add throw.
				foreach( string _KEY in (a_league_result_data[ "rental_point_log_data" ] as Dictionary<string, System.Object>).Keys )
				{
					this._rental_point_log_data.Add( _KEY, (a_league_result_data[ "rental_point_log_data" ] as Dictionary<string, System.Object>)[ _KEY ] );
				}
			}

			if(a_league_result_data.ContainsKey("rental_reward_now"))
			{
				// GameMgr.ConvertObjectDataList builds the list from the text form, and the result
				// replaces the empty list made in the constructor.
				this._rental_reward_now = GameMgr.GetInstance().ConvertObjectDataList(a_league_result_data["rental_reward_now"].ToString(), true);
			}
			if(a_league_result_data.ContainsKey("rental_reward_next"))
			{
				this._rental_reward_next = GameMgr.GetInstance().ConvertObjectDataList(a_league_result_data["rental_reward_next"].ToString(), true);
			}
			
			//選手スコア
			if(a_league_result_data.ContainsKey("chara_score"))
			{
				// Example: a record 12,30 maps character id 12 to 30. A repeated id makes Add
				// throw, and so does calling this method again on the same object with the same
				// ids.
				List<string> CHARA_SCORE_DATA_1 = Common.SplitText(a_league_result_data["chara_score"].ToString(), Def.SIGN_VERTICAL);
				foreach(string _DATA_1 in CHARA_SCORE_DATA_1)
				{
					List<string> CHARA_SCORE_DATA_2 = Common.SplitText(_DATA_1, Def.SIGN_COMMA);
					_chara_score.Add(int.Parse(CHARA_SCORE_DATA_2[0]), int.Parse(CHARA_SCORE_DATA_2[1]));
				}
			}
			//選手応援団
			if(a_league_result_data.ContainsKey("chara_fan"))
			{
				List<string> CHARA_FAN_DATA_1 = Common.SplitText(a_league_result_data["chara_fan"].ToString(), Def.SIGN_VERTICAL);
				foreach(string _DATA_1 in CHARA_FAN_DATA_1)
				{
					List<string> CHARA_FAN_DATA_2 = Common.SplitText(_DATA_1, Def.SIGN_COMMA);
					_chara_fan.Add(int.Parse(CHARA_FAN_DATA_2[0]), int.Parse(CHARA_FAN_DATA_2[1]));
				}
			}
			//選手経験値
			if(a_league_result_data.ContainsKey("chara_exp"))
			{
				List<string> CHARA_EXP_DATA_1 = Common.SplitText(a_league_result_data["chara_exp"].ToString(), Def.SIGN_VERTICAL);
				foreach(string _DATA_1 in CHARA_EXP_DATA_1)
				{
					List<string> CHARA_EXP_DATA_2 = Common.SplitText(_DATA_1, Def.SIGN_COMMA);
					_chara_exp.Add(int.Parse(CHARA_EXP_DATA_2[0]), int.Parse(CHARA_EXP_DATA_2[1]));

					// 先にskill補正前の値が入っているかチェック
					if(CHARA_EXP_DATA_2.Count >= 3)
					{
						// When a third part is present, it goes to _chara_base_exp under the same
						// id. Example: 12,45,40 gives exp 45 and base exp 40; 12,45 gives no base
						// entry.
						_chara_base_exp.Add(int.Parse(CHARA_EXP_DATA_2[0]), int.Parse(CHARA_EXP_DATA_2[2]));
					}
				}
			}
			//選手活躍
			if(a_league_result_data.ContainsKey("chara_mvp"))
			{
				List<string> CHARA_MVP_DATA_1 = Common.SplitText(a_league_result_data["chara_mvp"].ToString(), Def.SIGN_VERTICAL);
				foreach(string _DATA_1 in CHARA_MVP_DATA_1)
				{
					List<string> CHARA_MVP_DATA_2 = Common.SplitText(_DATA_1, Def.SIGN_COMMA);
					_chara_mvp.Add(int.Parse(CHARA_MVP_DATA_2[0]), int.Parse(CHARA_MVP_DATA_2[1]));
				}
			}
			//経験値レベルアップ選手
			if(a_league_result_data.ContainsKey("chara_level_up"))
			{
				List<string> CHARA_LEVEL_UP_DATA_1 = Common.SplitText(a_league_result_data["chara_level_up"].ToString(), Def.SIGN_VERTICAL);
				foreach(string _DATA_1 in CHARA_LEVEL_UP_DATA_1)
				{
					List<string> CHARA_LEVEL_UP_DATA_2 = Common.SplitText(_DATA_1, Def.SIGN_COMMA);
					_chara_level_up.Add(int.Parse(CHARA_LEVEL_UP_DATA_2[0]), int.Parse(CHARA_LEVEL_UP_DATA_2[1]));
				}
			}
			//「怪我したかどうか」を送ってくる
			if(a_league_result_data.ContainsKey("chara_injury"))
			{
				// Uses the same id,value record layout as the other character maps.
				List<string> CHARA_INJURY_DATA_1 = Common.SplitText(a_league_result_data["chara_injury"].ToString(), Def.SIGN_VERTICAL);
				foreach(string _DATA_1 in CHARA_INJURY_DATA_1)
				{
					List<string> CHARA_INJURY_DATA_2 = Common.SplitText(_DATA_1, Def.SIGN_COMMA);
					_chara_injury.Add(int.Parse(CHARA_INJURY_DATA_2[0]), int.Parse(CHARA_INJURY_DATA_2[1]));
				}
			}
			//オーナーレベルアップ
			if(a_league_result_data.ContainsKey("owner_level_up"))
			{
				// The owner level-up stays as raw text; it is not parsed here.
				_owner_level_up = a_league_result_data["owner_level_up"].ToString();
			}
			
			// プレイモードを記憶させる
			if (a_league_result_data.ContainsKey("game_play_mode"))
			{
				// There are three cases. A null value sets the SEMI_AUTO constant, empty text sets
				// the NONE constant, and anything else is mode,percent: 2,20 gives mode 2 and
				// bonus 0.2. In the null and empty cases the bonus keeps its earlier value.
				if (a_league_result_data["game_play_mode"] != null) {
					if (a_league_result_data["game_play_mode"].ToString() != string.Empty)
					{
						List<string> _SAVE = Common.SplitText (a_league_result_data ["game_play_mode"].ToString (), Def.SIGN_COMMA);
						this._game_play_mode = int.Parse (_SAVE [0]);
						this._game_play_mode_bonus = float.Parse (_SAVE [1]) / 100.0f;
					}
					else
					{
						this._game_play_mode = int.Parse(GameLib.Def.GetConstData(Def.GAME_PLAY_MODE_NONE));
					}
				}
				else
				{
					this._game_play_mode = int.Parse(GameLib.Def.GetConstData(Def.GAME_PLAY_MODE_SEMI_AUTO));
				}
			}
			
			// 本日の初勝利かどうか
			if (a_league_result_data.ContainsKey("game_first_win"))
			{
				// Uses the same flag,percent layout as play mode: 1,10 gives flag 1 and bonus 0.1.
				// Null or empty text sets the flag to 0 and leaves the bonus alone, and a missing
				// key leaves the constructor's -1.
				if (a_league_result_data["game_first_win"] != null) {
					if (a_league_result_data["game_first_win"].ToString() != string.Empty)
					{
						List<string> _SAVE = Common.SplitText (a_league_result_data ["game_first_win"].ToString (), Def.SIGN_COMMA);
						this._game_first_win = int.Parse (_SAVE [0]);
						this._game_first_win_bonus = float.Parse (_SAVE [1]) / 100.0f;
					}
					else
					{
						this._game_first_win = 0;
					}
				}
				else
				{
					this._game_first_win = 0;
				}
			}
		}
	}
}
