/*
 * Parses a match result's per-character info. The outer fromValueString reads a JSON object whose
 * "n" entry maps keys to comma-separated strings, and each string becomes a Node. Lookups scan the
 * node list in the order the entries were enumerated: by id, for the first MVP, or to count
 * injured and non-rental characters. The counts skip entries with character id 0.
 */
using System.Collections.Generic;
using LitJson;

public class League2ResultCharaInfoData
{
	public class Node
	{	
		private string _global_man_id;//順位解析用IDの文字列
		private int _chara_id = 0;//キャラID
		private int _pose = 0;//ポーズ
		private int _costume = 0;//コスチューム
		private int _max_lv;//最大レベル
		private bool _is_mvp = false;//mvp取った
		private bool _is_injury = false;//怪我したか
		private bool _is_rental = false;	//レンタルキャラか
		private int _befor_exp = 0;//リザルト実行前の経験値
		private int _after_exp = 0;//リザルト実行後の経験値
		private int _score_num = 0;//ポイント（int）
		private bool _is_special_mvp = false;	//特別MVPかどうか

		public string GetGlobalManId ()
		{
				return _global_man_id;
		}

		public int GetCharaId ()
		{
				return _chara_id;
		}

		public int GetPose ()
		{
				return _pose;
		}

		public int GetCostume ()
		{
				return _costume;
		}

		public int GetMaxLv ()
		{
				return _max_lv;
		}

		public bool IsMvp ()
		{
				return _is_mvp;
		}

		public bool IsInjury ()
		{
				return _is_injury;
		}
	
		public int GetBeforExp ()
		{
				return _befor_exp;
		}

		public int GetAfterExp ()
		{
				return _after_exp;
		}

		public int GetScoreNum ()
		{
				return _score_num;
		}
		
		//レンタルであるかの判定を返してくる。
		public bool IsRental ()
		{
				return _is_rental;
		}

		//空を取った場合は true 
		public bool IsEmpty ()
		{
				if (_chara_id <= 0) {
						return true;
				}

				return false;
		}
 
		//特別MVPかどうかの分析
		public bool IsSpecialMvp ()
		{
				return _is_special_mvp;
		}

		/// <summary>
		/// Fields are positional: global id, chara id, pose, costume, max level, rental, MVP,
		/// injury, exp before, exp after, score, then an optional special MVP flag. Eleven values
		/// are required, and a flag is true for any nonzero integer. For example,
		/// "a,12,1,0,50,0,1,0,100,180,7" is a non-rental MVP with special MVP left false.
		/// </summary>
		public void fromValueString (string val_str)
		{
				string[] param = val_str.Split (',');

				int param_idx = 0;
				//順位解析用IDの文字列
				_global_man_id = param [param_idx++];

				//キャラID
				_chara_id = int.Parse (param [param_idx++]);

				//ポーズ
				_pose = int.Parse (param [param_idx++]);

				//コスチューム
				_costume = int.Parse (param [param_idx++]);

				//最大レベル
				_max_lv = int.Parse (param [param_idx++]);
			
				// The rental flag comes before the MVP flag in the string, even though the fields
				// are declared in a different order.
				_is_rental = int.Parse (param [param_idx++]) == 0 ? false : true;
		
				//mvp取った
				_is_mvp = int.Parse (param [param_idx++]) == 0 ? false : true;

				//怪我したか
				_is_injury = int.Parse (param [param_idx++]) == 0 ? false : true;

				//リザルト実行前の経験値
				_befor_exp = int.Parse (param [param_idx++]);
		
				//リザルト実行後の経験値
				_after_exp = int.Parse (param [param_idx++]);

				//ポイント（int）
				_score_num = int.Parse (param [param_idx++]);

				//特別な人のmvp
				if (param.Length > param_idx) {
						// Only a twelfth value sets this flag; with eleven values it keeps its
						// default of false.
						_is_special_mvp = int.Parse (param [param_idx++]) == 0 ? false : true;
				}
		}
	}
	
	private List<Node> _node_list = new List<Node> ();
	
	/// <summary>
	/// -1 means not counted yet; GetInjuryCharaNum fills it on the first call and returns the
	/// cached value after that.
	/// </summary>
	private int _injury_num = -1;

	public void fromValueString (string val_str)
	{
		if (string.IsNullOrEmpty (val_str)) {
			return;
		}
		
		JsonData json_data = JsonMapper.ToObject (val_str);
		Dictionary<string, object> meta_obj = Common.JsonData2DictionaryEx (json_data);

		// Entries are appended, not replaced, so a second call adds to the nodes already loaded.
		Dictionary<string , object > n = (Dictionary<string , object>)meta_obj["n"];
		foreach (KeyValuePair<string, object> val in n)
		{
			Node newNode =new Node();
			
			newNode.fromValueString( val.Value.ToString() );

			_node_list.Add( newNode );
		}
	}

	public Node GetCharaInfoNode (string global_man_id)
	{
		for (int i=0; i<_node_list.Count; i++) {
			if (_node_list [i].GetGlobalManId () == global_man_id) {
				return _node_list [i];
			}
		}
		return null;
	}

	public List<Node> GetCharaInfoNodeList ()
	{
		return _node_list;
	}

	public string GetMvpCharaGlobalManId ()
	{
		for (int i=0; i<_node_list.Count; i++) {
			if (_node_list [i].IsMvp ()) {
				return _node_list [i].GetGlobalManId ();
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// 怪我したキャラ数
	/// </summary>
	/// <returns></returns>
	public int GetInjuryCharaNum ()
	{
		// The count is cached on the first call, so call this only after fromValueString; nodes
		// loaded later are not counted.
		if (_injury_num == -1) {
			_injury_num = 0;
			for (int i=0; i<_node_list.Count; i++) {
				if (_node_list [i].GetCharaId () == 0) {
					continue;
				}
				
				if (_node_list [i].IsInjury ()) {
					_injury_num ++;
				}
			}
		}
		return _injury_num;
	}
	
	/// <summary>
	/// 主人のキャラ数
	/// </summary>
	/// <returns>レンタルキャラ除く</returns>
	public int GetMyCharaNum ()
	{
		int result = 0;
		for (int i=0; i<_node_list.Count; i++) {
			if (_node_list [i].GetCharaId () == 0) {
				continue;
			}
			if (_node_list [i].IsRental () == false) {
				result ++;
			}
		}
		return result;
	}
}
