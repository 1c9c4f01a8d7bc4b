/*
 * Holds a player's league standing and past results parsed from server dictionaries.
 * DragonLeague2Data is filled by SetDragonLeagueData, which copies scalar fields, flattens the now
 * and max score maps into fixed five-slot arrays and, when a result map is present, builds a
 * nested DragonLeague2PrevResultData through that class's own setter. Getters then turn the stored
 * values into display numbers, such as a percentile from rank and join count or a month-day-hour
 * string from the next change time. DragonLeague2ResultData parses a single play result the same
 * way into variable-length lists and splits the latest score into a base part and an increment
 * using game constants. Fields start at -1 or empty, and keys missing from a payload leave them at
 * those values.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragonLeague2Data {
	const int DRAGON_LEAGUE_START_ID = 4001;
	const int DRAGON_LEAGUE_END_ID = 4999;

	int _now_stage;						// 現在のステージ
	string _now_stage_name;				// ステージ名
	int _now_point;						// 現在のポイント
	int _max_point;						// 最高ポイント
	int _rank;                          // 順位
    int _is_sanka;						// 参加したかどうか
	int _join_num;						// 総参加人数
	int[] _now_data_ary;				// 今期データ
	int[] _max_data_ary;				// 最高データ
	int _up_per;						// 昇格%
	int _down_per;						// 降格%
	string _next_rank_change_time;		// 次の更新日時
	DragonLeague2PrevResultData _result;
	static Dictionary<string, int> score_base;
	static Dictionary<string, int> score_up_count;

	/// <summary>
	/// Slot count of both score arrays built in SetDragonLeagueData; slots with no data hold -1.
	/// </summary>
	public const int SCORE_COUNT_GAME_NUM = 5;

	// コンストラクタ
	public DragonLeague2Data() {
		// Every field starts at -1, empty or null; GetNowPoint and GetMaxPoint report -1 as 0, and
		// the arrays stay null until a payload carries their keys.
		_now_stage = -1;
		_now_stage_name = string.Empty;
		_now_point = -1;
		_max_point = -1;
		_rank = -1;
        _is_sanka = -1;
		_join_num = -1;
		_now_data_ary = null;
		_max_data_ary = null;
		_up_per = -1;
		_down_per = -1;
		_next_rank_change_time = string.Empty;
		_result = null;
	}

	/// <summary>
	/// Both bounds are inclusive: 4000 gives false, while 4001 and 4999 give true.
	/// </summary>
	public static bool IsDragonLeagueId(int exhibition_id) {
		return (exhibition_id >= DRAGON_LEAGUE_START_ID && exhibition_id <= DRAGON_LEAGUE_END_ID);
	}

	public int GetNowStage() {
		return _now_stage;
	}
	public string GetNowStageName() {
		return _now_stage_name;
	}
	public int GetNowPoint() {
		int point = _now_point;
		// -1 means no point was received and is shown as 0.
		point = (point == -1) ? 0 : point;
		return point;
	}
	/// <summary>
	/// Computed lazily, because SetDragonLeagueData never writes _max_point: the first call sums
	/// the non-negative slots of _max_data_ary and caches the total, e.g. {300, 250, -1, -1, -1}
	/// gives 550. Later calls return the cached value without re-reading the array, so the array
	/// must be set before the first call.
	/// </summary>
	public int GetMaxPoint() {
		int point = _max_point;
		if(point == -1) {
			_max_point = 0;
			for(int i=0; i<_max_data_ary.Length; ++i) {
				// Negative slots are the -1 padding and are skipped.
				if(_max_data_ary[i] >= 0) {
					_max_point += _max_data_ary[i];
				}
			}
			point = _max_point;
		}
		point = (point == -1) ? 0 : point;
		return point;
	}
	public int GetRank() {
		return _rank;
	}
    public bool IsSanka() {
        // Only the value 1 counts as joined; 0 and the -1 default both give false.
        return (_is_sanka == 1) ? true : false;
    }
    public int[] GetNowDataAry() {
		return _now_data_ary;
	}
	public int[] GetMaxDataAry() {
		return _max_data_ary;
	}
	public int GetJoinNum() {
		return _join_num;
	}
	/// <summary>
	/// Turns rank into a top-percent figure: place is the fraction of players ahead, e.g. rank 51
	/// of 200 gives 50/200 = 0.25 and 100 - 25 = 75, while rank 1 gives 100. Ranks below 1,
	/// including the -1 default, return 0.
	/// </summary>
	public int GetMyPer() {
		int per = 0;
		if(_rank >= 1) {		// ランキングに参加している時だけ位置を割る
			float place = (_rank - 1) / (float)_join_num;
			per = 100 - Mathf.FloorToInt(place * 100);
			// Clamps at 0 when rank lies beyond join_num, which makes place exceed 1.
			per = (per < 0) ? 0 : per;
		}
		return per;
	}
	public int GetUpPer() {
		return _up_per;
	}
	public int GetDownPer() {
		return _down_per;
	}
	/// <summary>
	/// Formats the stored date-time as month, day and hour text. The value must split on a space
	/// into exactly two parts, the date part into three '-' fields and the time part into four ':'
	/// fields; otherwise the fixed 未定 text is returned. The second and third date fields and the
	/// first time field go through int.Parse, which drops leading zeros and throws on non-numeric
	/// text.
	/// </summary>
	public string GetNextRankChangeTime() {
		string time = "未定";
		if(string.IsNullOrEmpty(_next_rank_change_time) == false) {
			List<string> split_list = Common.SplitText(_next_rank_change_time, " ");		// 日付と時刻を分ける
			if(split_list.Count == 2) {
				List<string> date_list = Common.SplitText(split_list[0], "-");				// 日付を月日に分ける
				List<string> time_list = Common.SplitText(split_list[1], ":");				// 時刻を時、分、秒に分ける
				if(date_list.Count == 3 && time_list.Count == 4) {
					time = string.Format("{0:D}月{1:D}日{2:D}時", int.Parse(date_list[1]), int.Parse(date_list[2]), int.Parse(time_list[0]));
				}
			}
		}
		return time;
	}
	public DragonLeague2PrevResultData GetResult() {
		return _result;
	}
    /// <summary>
    /// Merges a payload into this object: scalar keys are copied only when present and non-null, so
    /// absent keys keep their earlier values, and the (int) casts need boxed int values. The two
    /// array keys work differently: their mere presence, even with a null value, reallocates the
    /// array, and a null value fills all five slots with -1.
    /// </summary>
    public void SetDragonLeagueData(Dictionary<string, object> a_dragon_league_data) {
        // 現在のラダー段位データ
        int score_count_max = SCORE_COUNT_GAME_NUM;
        if(a_dragon_league_data.ContainsKeyAndNotNullValue("now_stage")) {
            _now_stage = (int)a_dragon_league_data["now_stage"];
        }
        if(a_dragon_league_data.ContainsKeyAndNotNullValue("now_stage_name")) {
            _now_stage_name = a_dragon_league_data["now_stage_name"].ToString();
        }
        if (a_dragon_league_data.ContainsKeyAndNotNullValue("now_point")) {
            _now_point = (int)a_dragon_league_data["now_point"];
        }
        if (a_dragon_league_data.ContainsKeyAndNotNullValue("rank")) {
            _rank = (int)a_dragon_league_data["rank"];
        }
        if (a_dragon_league_data.ContainsKeyAndNotNullValue("is_sanka")) {
            _is_sanka = (int)a_dragon_league_data["is_sanka"];
        }
        if (a_dragon_league_data.ContainsKeyAndNotNullValue("join_num")) {
            _join_num = (int)a_dragon_league_data["join_num"];
        }
        if(a_dragon_league_data.ContainsKey("now_data_ary")) {
            _now_data_ary = new int[score_count_max];
            if(a_dragon_league_data["now_data_ary"] != null) {
                Dictionary<string, object> ary_dict_data = a_dragon_league_data["now_data_ary"] as Dictionary<string, object>;
                int ary_count = 0;
                // Walks entry keys from Count-1 down to 0, so the highest-numbered entry lands in
                // slot 0; entries '0':{'0':120} and '1':{'0':80} give {80, 120, -1, -1, -1}. Keys
                // at or above Count are never visited, and the source must hold at most five
                // entries.
                for(int i=ary_dict_data.Count-1; i>=0; --i) {
                    if(ary_dict_data.ContainsKey(i.ToString())) {
                        Dictionary<string, object> ary_data = ary_dict_data[i.ToString()] as Dictionary<string, object>;
                        foreach(string key in ary_data.Keys) {
                            switch(key) {
                                case "0":	// キーは0か1だが1は個人戦スコアデータがないので捨てる
                                    _now_data_ary[ary_count] = int.Parse(ary_data[key].ToString());
                                    ary_count++;
                                    break;
                            }
                        }
                    }
                }
                // Pads the unfilled tail with -1, which GetMaxPoint skips.
                for(int i=ary_count; i<score_count_max; ++i) {
                    _now_data_ary[i] = -1;
                }
            } else {
                for(int i=0; i<score_count_max; ++i) {
                    _now_data_ary[i] = -1;
                }
            }
        }
        // Same layout as now_data_ary: reversed key order, only inner key '0' kept, -1 padding.
        if(a_dragon_league_data.ContainsKey("max_data_ary")) {
            _max_data_ary = new int[score_count_max];
            if(a_dragon_league_data["max_data_ary"] != null) {
                Dictionary<string, object> ary_dict_data = a_dragon_league_data["max_data_ary"] as Dictionary<string, object>;
                int ary_count = 0;
                for(int i=ary_dict_data.Count-1; i>=0; --i) {
                    if(ary_dict_data.ContainsKey(i.ToString())) {
                        Dictionary<string, object> ary_data = ary_dict_data[i.ToString()] as Dictionary<string, object>;
                        foreach(string key in ary_data.Keys) {
                            switch(key) {
                                case "0":	// キーは0か1だが1は個人戦スコアデータがないので捨てる
                                    _max_data_ary[ary_count] = int.Parse(ary_data[key].ToString());
                                    ary_count++;
                                    break;
                            }
                        }
                    }
                }
                for(int i=ary_count; i<score_count_max; ++i) {
                    _max_data_ary[i] = -1;
                }
            } else {
                for(int i=0; i<score_count_max; ++i) {
                    _max_data_ary[i] = -1;
                }
            }
        }
        if(a_dragon_league_data.ContainsKeyAndNotNullValue("up_per")) {
            _up_per = (int)a_dragon_league_data["up_per"];
        }
        if(a_dragon_league_data.ContainsKeyAndNotNullValue("down_per")) {
            _down_per = (int)a_dragon_league_data["down_per"];
        }
        if(a_dragon_league_data.ContainsKeyAndNotNullValue("next_rank_change_time")) {
            _next_rank_change_time = a_dragon_league_data["next_rank_change_time"].ToString();
        }
        // 前回のドラゴンリーグの結果
        if(a_dragon_league_data.ContainsKeyAndNotNullValue("result")) {
            // Each payload with a result replaces the previous result object, so its _show_flg
            // starts again as false.
            Dictionary<string, object> result = a_dragon_league_data["result"] as Dictionary<string, object>;
            _result = new DragonLeague2PrevResultData();
            _result.SetDragonLeaguePrevResultData(result);
        }
    }

	/// <summary>
	/// Outcome of the previous league period, built here only through SetDragonLeagueData; it
	/// follows the same -1 defaults and present-and-non-null key rule as the outer class.
	/// </summary>
	public class DragonLeague2PrevResultData {
		int _rank;							// 順位
		int _point;							// 獲得ポイント
		int _next_stage;					// 昇格したステージ、降格したステージ
		string _next_stage_name;			// ステージ名
		int _up_border;						// 一つ上のステージで何ポイントが必要だったか
		int _down_border;					// 一つ下のステージで何point下回れば降格か
		int _is_stage_up;					// ステージアップしたかどうか
		int _is_stage_down;					// ステージダウンしたかどうか
        /// <summary>
        /// Not written by the parser; it keeps whatever a caller sets, starting from false.
        /// </summary>
        public bool _show_flg { get; set; } // 表示済みかどうか
		List<RewardNode> _ladderReward;		// ラッダーレース報酬
		List<RewardNode> _stageReward;		// 順位報酬

		// コンストラクタ
		public DragonLeague2PrevResultData() {
			_rank = -1;
			_point = -1;
			_next_stage = -1;
			_next_stage_name = string.Empty;
			_up_border = -1;
			_down_border = -1;
			_is_stage_up = -1;
			_is_stage_down = -1;
            _show_flg = false;
			// Empty lists rather than null, so the reward getters return a usable list even when
			// no reward key arrives.
			_ladderReward = new List<RewardNode>();
			_stageReward = new List<RewardNode>();
		}

		public int GetRank() {
			return _rank;
		}
		public int GetPoint() {
			return _point;
		}
		public int GetNextStage() {
			return _next_stage;
		}
		public string GetNextStageName() {
			return _next_stage_name;
		}
		public int GetUpBorder() {
			return _up_border;
		}
		public int GetDownBorder() {
			return _down_border;
		}
		public bool IsStageUp() {
			return (_is_stage_up == 1) ? true : false;
		}
		public bool IsStageDown() {
			return (_is_stage_down == 1) ? true : false;
		}
		public GameLib.ObjectData GetRewardOne(int a_idx1, int a_idx2) {
			return null;
		}
		public List<RewardNode> GetStageLadderReward() {
			return _ladderReward;
		}
		public List<RewardNode> GetRankReward() {
			return _stageReward;
		}

        /// <summary>
        /// Copies each present non-null scalar; values must be boxed ints for the casts to succeed.
        /// </summary>
        public void SetDragonLeaguePrevResultData(Dictionary<string, object> a_dragon_league_prev_result_data) {
            if(a_dragon_league_prev_result_data.ContainsKeyAndNotNullValue("rank")) {
				_rank = (int)a_dragon_league_prev_result_data["rank"];
			}
            if(a_dragon_league_prev_result_data.ContainsKeyAndNotNullValue("point")) {
				_point = (int)a_dragon_league_prev_result_data["point"];
			}
            if(a_dragon_league_prev_result_data.ContainsKeyAndNotNullValue("next_stage")) {
				_next_stage = (int)a_dragon_league_prev_result_data["next_stage"];
			}
            if(a_dragon_league_prev_result_data.ContainsKeyAndNotNullValue("next_stage_name")) {
				_next_stage_name = a_dragon_league_prev_result_data["next_stage_name"].ToString();
			}
            if(a_dragon_league_prev_result_data.ContainsKeyAndNotNullValue("up_border")) {
				_up_border = (int)a_dragon_league_prev_result_data["up_border"];
			}
            if(a_dragon_league_prev_result_data.ContainsKeyAndNotNullValue("down_border")) {
				_down_border = (int)a_dragon_league_prev_result_data["down_border"];
			}
            if(a_dragon_league_prev_result_data.ContainsKeyAndNotNullValue("is_stage_up")) {
				_is_stage_up = (int)a_dragon_league_prev_result_data["is_stage_up"];
			}
            if(a_dragon_league_prev_result_data.ContainsKeyAndNotNullValue("is_stage_down")) {
				_is_stage_down = (int)a_dragon_league_prev_result_data["is_stage_down"];
			}
            if(a_dragon_league_prev_result_data.ContainsKeyAndNotNullValue("reward")) {
				// rewardはcomData._tump=0=>ラダー、1=>自身、2=>全国
				Dictionary<string, object> reward = a_dragon_league_prev_result_data["reward"] as Dictionary<string, object>;
				// Slot '0' feeds GetStageLadderReward and slot '1' feeds GetRankReward; both keys
				// must exist in the reward map, since the dictionary indexer throws
				// KeyNotFoundException otherwise.
				_ladderReward = RewardNode.CreateRewardNodeList_fromStr(reward["0"].ToString());
				_stageReward = RewardNode.CreateRewardNodeList_fromStr(reward["1"].ToString());
			}
		}
	}
}

/// <summary>
/// Result of a single play: period, stage, best and current score lists, and a best-record flag.
/// </summary>
public class DragonLeague2ResultData {
	int _period;				//	リーグ番号
	int _stage;					//	プレイしたステージ
	List<int> _max;				//	自己べスコア
	List<int> _now;				//	前回プレイ時のスコア
	int _is_best_record;		//	自己べスコア更新か
	static Dictionary<string, int> score_base;
	static Dictionary<string, int> score_up_count;
	// コンストラクタ
	public DragonLeague2ResultData() {
		_period = -1;
		_stage = -1;
		_max = null;
		_now = null;
		_is_best_record = -1;
	}

	public int GetPeriod() {
		return _period;
	}
	public int GetStage() {
		return _stage;
	}
	public List<int> GetMax() {
		return _max;
	}
	/// <summary>
	/// Sums every entry of _max, negatives included, unlike GetMaxPoint; a null or empty list gives
	/// 0.
	/// </summary>
	public int GetMaxTotalPoint() {
		int total_max = 0;
		if(_max != null && _max.Count >= 1) {
			foreach(int point in _max) {
				total_max += point;
			}
		}
		return total_max;
	}
	public List<int> GetNow() {
		return _now;
	}
	/// <summary>
	/// Same summing as GetMaxTotalPoint, applied to _now.
	/// </summary>
	public int GetNowTotalPoint() {
		int total_now = 0;
		if(_now != null && _now.Count >= 1) {
			foreach(int point in _now) {
				total_now += point;
			}
		}
		return total_now;
	}
	/// <summary>
	/// Returns _now[0], which SetData_fromMetaObj fills from the highest-numbered source key; 0
	/// when the list is null or empty.
	/// </summary>
	public int GetLatestPoint() {
		int latest_point = 0;
		if(_now != null && _now.Count >= 1) {
			latest_point = _now[0];
		}
		return latest_point;
	}
	/// <summary>
	/// Picks the tier the latest score falls into, using three game constants read as strings and
	/// parsed on every call: at or above PVP_POINT_WIN gives that constant, else at or above
	/// PVP_POINT_WIN_PENALTY_KICK gives that one, else PVP_POINT_LOSE.
	/// </summary>
	public int GetLatestPointBase() {
		int latest_point = GetLatestPoint();
		int latest_point_base = int.Parse(GameLib.Def.GetConstData(GameLib.Def.PVP_POINT_LOSE));
		if(latest_point >= int.Parse(GameLib.Def.GetConstData(GameLib.Def.PVP_POINT_WIN))) {
			latest_point_base = int.Parse(GameLib.Def.GetConstData(GameLib.Def.PVP_POINT_WIN));
		} else if(latest_point >= int.Parse(GameLib.Def.GetConstData(GameLib.Def.PVP_POINT_WIN_PENALTY_KICK))) {
			latest_point_base = int.Parse(GameLib.Def.GetConstData(GameLib.Def.PVP_POINT_WIN_PENALTY_KICK));
		}
		return latest_point_base;
	}
	/// <summary>
	/// Excess above the win threshold, 0 below it; with a threshold of 30, a latest point of 42
	/// splits into base 30 and up 12, so base plus up equals the latest point at or above the
	/// threshold.
	/// </summary>
	public int GetLatestPointUp() {
		int latest_point = GetLatestPoint();
		int latest_point_up = 0;
		if(latest_point >= int.Parse(GameLib.Def.GetConstData(GameLib.Def.PVP_POINT_WIN))) {
			latest_point_up = (latest_point - int.Parse(GameLib.Def.GetConstData(GameLib.Def.PVP_POINT_WIN)));
		}
		return latest_point_up;
	}
	public bool IsBestRecord() {
		return (_is_best_record == 1) ? true : false;
	}
	public bool IsValid() {
		// Valid only once both period and stage have been received.
		return (_period != -1 && _stage != -1) ? true : false;
	}
	/// <summary>
	/// Merges a payload: scalars are copied when present and non-null, and max and now each become
	/// a fresh list when present.
	/// </summary>
	public void SetData_fromMetaObj(Dictionary<string, object> a_dragon_league_result_data) {
		if(a_dragon_league_result_data.ContainsKeyAndNotNullValue("period")) {
			_period = (int)a_dragon_league_result_data["period"];
		}
		if(a_dragon_league_result_data.ContainsKeyAndNotNullValue("stage")) {
			_stage = (int)a_dragon_league_result_data["stage"];
		}
		if(a_dragon_league_result_data.ContainsKeyAndNotNullValue("max")) {
			Dictionary<string, object> max_dict = a_dragon_league_result_data["max"] as Dictionary<string, object>;
			_max = new List<int>();
			// Reverse key walk as in SetDragonLeagueData, but into a list, so there is no
			// five-entry limit or -1 padding; keys '0' and '1' holding 120 and 80 yield [80, 120].
			for(int i=max_dict.Count-1; i>=0; --i) {
				if(max_dict.ContainsKey(i.ToString())) {
					Dictionary<string, object> max_data = max_dict[i.ToString()] as Dictionary<string, object>;
					foreach(string key in max_data.Keys) {
						switch(key) {
							case "0":	// キーは0か1だが1は個人戦スコアデータがないので捨てる
								_max.Add(int.Parse(max_data[key].ToString()));
								break;
						}
					}
				}
			}
		}
		if(a_dragon_league_result_data.ContainsKeyAndNotNullValue("now")) {
			Dictionary<string, object> now_dict = a_dragon_league_result_data["now"] as Dictionary<string, object>;
			_now = new List<int>();
			for(int i=now_dict.Count-1; i>=0; --i) {
				if(now_dict.ContainsKey(i.ToString())) {
					Dictionary<string, object> now_data = now_dict[i.ToString()] as Dictionary<string, object>;
					foreach(string key in now_data.Keys) {
						switch(key) {
							case "0":	// キーは0か1だが1は個人戦スコアデータがないので捨てる
								_now.Add(int.Parse(now_data[key].ToString()));
								break;
						}
					}
				}
			}
		}
		if(a_dragon_league_result_data.ContainsKeyAndNotNullValue("is_best_record")) {
			_is_best_record = (int)a_dragon_league_result_data["is_best_record"];
		}
	}
}
