/*
 * Master record for a per-character bonus in an event league, narrowed by event, league type,
 * league, division and, optionally, pose and costume. Loading from a meta dictionary fills the
 * fields by reflection, then parses the effect value string into a rarity-to-bonus map that
 * GetBonusVal reads. IsCalcUserGet checks whether the current user has the character and, when one
 * is given, that pose and costume.
 */
using System;
using System.Collections.Generic;

/*
イベント経由のリーグに記載される、キャラ毎の効果アップデータ
*/
public class Event2LeagueCharaSpDataM  : CharaSpDataM_IF {

	private int _data_id;						//データID
	private int _event_id;						//StdEvent.Eventに紐づく
	private LEAGUE_TYPE _league_type;			//リーグタイプ
	private int _league_id;							//リーグ大会ID
	private int _division_id;						//ディビジョンID
	private int _chara_id;							//キャラID
	private string _pose_costume_id;		//ポーズID、コスチュームIDの組み合わせ。-1ならば、どのコスチュームでも
	private CHARA_SP_EFFECT_ID  _effect_id;				//摘みエフェクトID
	private string _effect_val1;				//エフェクト値
	private System.Collections.Generic.Dictionary<int,int> _effect_val1_map;//元となる未加工のポジション毎に重みづけが入った文字列データから作成されるポジション・キー、値・ボーナスデータ
	private int _sort_val;						//ソート値、
	private string _effect_val2;				//現在の所、使われていない


	public Event2LeagueCharaSpDataM() { }

	public int GetEventId() {
		return _event_id;
	}
	public int GetLeagueId() {
		return _league_id;
	}
	public CHARA_SP_EFFECT_ID GetEffectId() {
		return _effect_id;
	}
	public LEAGUE_TYPE GetLeagueType() {
		return _league_type;
	}
	public int GetDivisionId() {
		return _division_id;
	}
	public int GetCharaId() {
		return _chara_id;
	}

	public bool IsGeneralPoseCostumeId() {
		if (_pose_costume_id == "-1") {
			return true;
		}
		return false;
	}

	public string GetPoseCostumeId() {
		return _pose_costume_id;
	}

	public int GetPoseId() {
		if (IsGeneralPoseCostumeId()) {
			return 0;
		}
		// _pose_costume_id holds two-digit pose and costume parts. For example, "0312" gives pose
		// 3 here and costume 12 in GetCostumeId, and "-1" gives 0 for both.
		return System.Int32.Parse(_pose_costume_id.Substring(0, 2));
	}

	public int GetCostumeId() {
		if (IsGeneralPoseCostumeId()) {
			return 0;
		}
		return System.Int32.Parse(_pose_costume_id.Substring(2, 2));
	}

	public int GetSortVal() {
		return _sort_val;
	}

	
	/**
	ユーザーがデータ受け取り可能かどうか
	*/
	public bool IsCalcUserGet() {
		GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
		int chara_id = GetCharaId();
		int pose_id = GetPoseId();
		int costume_id = GetCostumeId();

		StdChara.CharaDataEx chara_data_ex = game_mgr.GetCharaData_fromCharaId(_chara_id);
		if (chara_data_ex == null) {
			return false;
		}

		// ポーズコスチュームが記載されていない、どのポーズコスチュームでもデータ受け取り可能.
		if (IsGeneralPoseCostumeId()) {
			return true;
		}

		//受取対象のポーズコスチュームがユーザーが所持しているかのチェック
		if (chara_data_ex.GetAppearanceData(pose_id, costume_id) != null) {
			return true;
		}

		return false;
	}

	/**
	表示報酬用,外見重複なし
	*/
	public int GetBonusVal(int rarity, float rate = 1f) {

		int map_max_num = this._effect_val1_map.Count;

		for (int i = 0; i < map_max_num; i++) {
			// Falls back to lower rarities until a key is found, trying at most as many rarities
			// as the map has entries. With {1:10, 3:30}, rarity 4 and rate 1.5, rarity 4 misses
			// and rarity 3 hits, giving (int)45. Rarity 5 tries 5 and 4 only, then returns 0.
			if (_effect_val1_map.ContainsKey(rarity)) {
				return (int)(this._effect_val1_map[rarity] * rate);
			}
			rarity--;
		}
		return 0;
	}



	private void pause() {

		this._effect_val1_map = new Dictionary<int, int>();

		// _effect_val1 is a '|'-separated list of "rarity,value" pairs. For example, "1,10|3,30|"
		// becomes {1:10, 3:30}; empty segments such as the trailing one are skipped, and a
		// repeated rarity makes Add throw.
		String[] effect_val_serial_str = _effect_val1.Split(new char[] { '|' });
		foreach (string effect_val_str in effect_val_serial_str) {
			if (string.IsNullOrEmpty(effect_val_str)) {
				continue;
			}
			string[] effect_str_sime = effect_val_str.Split(new char[] { ',' });
			string rarity_str = effect_str_sime[0];
			string val_str = effect_str_sime[1];
			this._effect_val1_map.Add(int.Parse(rarity_str), int.Parse(val_str));
		}
	}




	public void  SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj);

		// This must run after the reflective fill, since it reads _effect_val1 and replaces
		// _effect_val1_map.
		pause();
	}




}
