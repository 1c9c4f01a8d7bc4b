/*
 * Sub-passive skill whose effects are a list of Node objects. Each node holds a condition,
 * sub-condition, target, value type, target parameter and value read from one data row. AddNode is
 * the single path into the list, and it points each node back to its owning skill. Setup rebuilds
 * the list from GameMgr's node data for _skill_id. SetSkillData in local mode instead appends
 * copies of the master skill's nodes. GetCalcAddValue turns a node's value into an amount based on
 * a base value.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillDataSubPassive : SkillData {

	/// <summary>
	/// スキルの適応条件
	/// </summary>
	public enum CONDITION_TYPE
	{
		NONE = 0,
		LEAGUE,				// リーグ戦全てで効果がある
		LEAGUE_FIRST_HALF,	// リーグ戦前半に効果がある
		LEAGUE_SECOND_HALF,	// リーグ戦後半に効果がある
	}

	public enum SUB_CONDITION_TYPE
	{
		NONE = 0,
		POSTION_PROPER,		// その選手の適正ポジションで出場した場合に効果がある
	}

	/// <summary>
	/// サブアクション化するターゲット
	/// </summary>
	public enum TARGET_TYPE
	{
		NONE = 0,
		MY_TEAM_ALL,			// 自分チーム全員
		MY_TEAM_CATEGORY_FW,	// 自分チーム+FW
		MY_TEAM_CATEGORY_MF,	// 自分チーム+MF
		MY_TEAM_CATEGORY_DF,	// 自分チーム+DF
		MY_TEAM_CATEGORY_GK,	// 自分チーム+GK
		MY_ONLY,				// 自分のみ

		MY_TEAM_CATEGORY_FW_CF,	// 自分チーム+CF
		MY_TEAM_CATEGORY_FW_WG,	// 自分チーム+WG
		MY_TEAM_CATEGORY_MF_OMF,// 自分チーム+OMF
		MY_TEAM_CATEGORY_MF_DMF,// 自分チーム+DMF
		MY_TEAM_CATEGORY_MF_SMF,// 自分チーム+SMF
		MY_TEAM_CATEGORY_DF_CB, // 自分チーム+CB
		MY_TEAM_CATEGORY_DF_SB, // 自分チーム+SB

		/// <summary>
		/// Opponent targets start at 101. MY_ONLY (6) has no opponent counterpart, so own and
		/// opponent values differ by 100 only up to GK (5 and 105). From CF on they differ by 99
		/// (CF is 7, its opponent value 106).
		/// </summary>
		TARGET_TEAM_ALL = 101,			// 相手チーム全員
		TARGET_TEAM_CATEGORY_FW = 102,	// 相手チーム+FW
		TARGET_TEAM_CATEGORY_MF = 103,	// 相手チーム+MF
		TARGET_TEAM_CATEGORY_DF = 104,	// 相手チーム+DF
		TARGET_TEAM_CATEGORY_GK = 105,	// 相手チーム+GK

		TARGET_TEAM_CATEGORY_FW_CF = 106,
		TARGET_TEAM_CATEGORY_FW_WG = 107,
		TARGET_TEAM_CATEGORY_MF_OMF = 108,
		TARGET_TEAM_CATEGORY_MF_DMF = 109,
		TARGET_TEAM_CATEGORY_MF_SMF = 110,
		TARGET_TEAM_CATEGORY_DF_CB = 111,
		TARGET_TEAM_CATEGORY_DF_SB = 112,
	};

	/// <summary>
	/// 上昇値のタイプ
	/// </summary>
	public enum VAL_TYPE
	{
		NONE = 0,
		PER,			// パーセント指定
		VAL,			// 数値指定

	};

	/// <summary>
	/// ターゲットパラメータの指定
	/// </summary>
	public enum TARGET_PARAM_TYPE
	{
		NONE = 0,
		SHOOT,			// シュート
		DRIBBLE,		// ドリブル
		PASS,			// パス
		TECHNIC,		// テクニック
		STAMINA_USE,	// スタミナ消費値
		SKILL_STAMINA_USE,	// スキル使用スタミナ消費値
		RECOVERY,			// 回復力
	};

	/// <summary>
	/// Owned by this skill and filled only through AddNode.
	/// </summary>
	private List<Node> _node_list = new List<Node>();

	/// <summary>
	/// ターゲットが自分チーム側か
	/// </summary>
	/// <param name="target_type"></param>
	/// <returns></returns>
	public static bool TARGET_TYPE_IsMyTeam(TARGET_TYPE target_type)
	{
		switch (target_type)
		{
			case TARGET_TYPE.MY_TEAM_ALL:
			case TARGET_TYPE.MY_TEAM_CATEGORY_FW:
			case TARGET_TYPE.MY_TEAM_CATEGORY_MF:
			case TARGET_TYPE.MY_TEAM_CATEGORY_DF:
			case TARGET_TYPE.MY_TEAM_CATEGORY_GK:
			case TARGET_TYPE.MY_ONLY:
			case TARGET_TYPE.MY_TEAM_CATEGORY_FW_CF:
			case TARGET_TYPE.MY_TEAM_CATEGORY_FW_WG:
			case TARGET_TYPE.MY_TEAM_CATEGORY_MF_OMF:
			case TARGET_TYPE.MY_TEAM_CATEGORY_MF_DMF:
			case TARGET_TYPE.MY_TEAM_CATEGORY_MF_SMF:
			case TARGET_TYPE.MY_TEAM_CATEGORY_DF_CB:
			case TARGET_TYPE.MY_TEAM_CATEGORY_DF_SB:
				return true;
			case TARGET_TYPE.TARGET_TEAM_ALL:
			case TARGET_TYPE.TARGET_TEAM_CATEGORY_FW:
			case TARGET_TYPE.TARGET_TEAM_CATEGORY_MF:
			case TARGET_TYPE.TARGET_TEAM_CATEGORY_DF:
			case TARGET_TYPE.TARGET_TEAM_CATEGORY_GK:
			case TARGET_TYPE.TARGET_TEAM_CATEGORY_FW_CF:
			case TARGET_TYPE.TARGET_TEAM_CATEGORY_FW_WG:
			case TARGET_TYPE.TARGET_TEAM_CATEGORY_MF_OMF:
			case TARGET_TYPE.TARGET_TEAM_CATEGORY_MF_DMF:
			case TARGET_TYPE.TARGET_TEAM_CATEGORY_MF_SMF:
			case TARGET_TYPE.TARGET_TEAM_CATEGORY_DF_CB:
			case TARGET_TYPE.TARGET_TEAM_CATEGORY_DF_SB:
				return false;
			// NONE and any undefined value land here and count as the own team.
			default:
				return true;
		}
	}

	/// <summary>
	/// ノードクラス
	/// 詳しくはサブパッシブのCSVの各行どれか1行をこのクラス一つが対応する感じの構造
	/// </summary>
	public class Node
	{
		private int _skill_id;
		private int _node_id;
		private SkillDataSubPassive _skill_data;
		private CONDITION_TYPE _condition_type;
		private SUB_CONDITION_TYPE _sub_condition_type;
		private TARGET_TYPE _target_tyep;
		private VAL_TYPE _val_type;
		private TARGET_PARAM_TYPE _target_param_type;

		private int _val;


		public Node()
		{
		}

		/// <summary>
		/// Every field is copied, including the owner reference. AddNode later repoints that
		/// reference to the skill receiving the copy.
		/// </summary>
		public Node(Node src)
		{
			_skill_data = src._skill_data;
			_skill_id = src._skill_id;
			_node_id = src._node_id;
			_condition_type = src._condition_type;
			_sub_condition_type = src._sub_condition_type;
			_target_tyep = src._target_tyep;
			_val_type = src._val_type;
			_target_param_type = src._target_param_type;
			_val = src._val;
		}
		/// <summary>
		/// CSVから得られるノード情報を入れるA_MetaSkillDataに対応
		/// </summary>
		/// <param name="a_data"></param>
		public void SetData_fromMetaObj(Dictionary<string, object> a_data)
		{

			// Only the skill id and node id fall back to -1 when absent. The other keys are read
			// directly, so a missing one throws KeyNotFoundException.
			_skill_id = a_data.ContainsKey("skill_id") ? int.Parse(a_data["skill_id"].ToString()) : -1;
			_node_id = a_data.ContainsKey("sub_passive_node_id") ? int.Parse(a_data["sub_passive_node_id"].ToString()) : -1;

			_condition_type = (CONDITION_TYPE)int.Parse(a_data["condition_type"].ToString());
			_sub_condition_type = (SUB_CONDITION_TYPE)int.Parse(a_data["sub_condition_type"].ToString());
			_target_tyep = (TARGET_TYPE)int.Parse(a_data["target_type"].ToString());
			_val_type = (VAL_TYPE)int.Parse(a_data["val_type"].ToString());
			_target_param_type = (TARGET_PARAM_TYPE)int.Parse(a_data["target_param_type"].ToString());

			_val = int.Parse(a_data["val"].ToString());


		}

		/// <summary>
		/// 計算した結果を返す
		/// </summary>
		/// <param name="src_val"></param>
		/// <returns></returns>
		public int GetCalcAddValue(int src_val)
		{
			// The float result is cast back to int, which truncates toward zero: PER with _val 15
			// and src_val 10 gives 1.5, which becomes 1.
			return (int)GetCalcAddValue((float)src_val);
		}
		/// <summary>
		/// _val_typeがパーセントか
		/// </summary>
		/// <returns></returns>
		public bool IsValTypePercent()
		{
			if (_val_type == VAL_TYPE.PER)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// 計算した結果を返す
		/// </summary>
		/// <param name="src_val"></param>
		/// <returns></returns>
		public float GetCalcAddValue(float src_val)
		{
			switch (_val_type)
			{
				case VAL_TYPE.PER:	// 入力値が100%基準の場合
					// This returns only the added amount, not the new total: _val 20 and src_val
					// 250 give 50.
					return (float)(src_val) * _val * 0.01f;
				case VAL_TYPE.VAL:  // 付加されたポイント分加算（_valの値　マイナスはマイナス値として加算）
					return _val;
				default:
					// With NONE or an undefined type the input comes back unchanged, unlike PER
					// and VAL, which return only the addition.
					return src_val;
			}
		}

		public void SetSkillData(SkillDataSubPassive skill_data)
		{
			_skill_data = skill_data;
		}
		public SkillDataSubPassive GetSkillData()
		{
			return _skill_data;
		}
		public int GetSkillId()
		{
			return _skill_id;
		}
		public int GetNodeId()
		{
			return _node_id;
		}

		public TARGET_TYPE GetTargetType()
		{
			return _target_tyep;
		}

		public VAL_TYPE GetValType()
		{
			return _val_type;
		}

		public CONDITION_TYPE GetConditionType()
		{
			return _condition_type;
		}
		public SUB_CONDITION_TYPE GetSubConditionType()
		{
			return _sub_condition_type;
		}
		public int GetVal()
		{
			return _val;
		}
		public TARGET_PARAM_TYPE GetTargetParamType()
		{
			return _target_param_type;
		}

	}

	protected void Copy(SkillDataSubPassive src)
	{
		// Copies are appended to any nodes already present; the list is not cleared first.
		for (int n = 0; n < src._node_list.Count; ++n)
		{
			Node n_2 = new Node(src._node_list[n]);
			AddNode(n_2);
		}
	}

	/// <summary>
	/// 親クラスのSkillDataの項目を設定する
	/// </summary>
	/// <param name="a_data"></param>
	/// <param name="a_local_data_flg"></param>
	protected override void SetSkillData(Dictionary<string, object> a_data, bool a_local_data_flg = true)
	{
		base.SetSkillData(a_data, a_local_data_flg);
		if (a_local_data_flg)
		{
			SkillData src = GameLib.GameMgr.GetInstance().GetSkillData(_skill_id);
			if (src != null)
			{
				// The cast throws InvalidCastException if the master entry is not a
				// SkillDataSubPassive. Copying gives this skill its own Node objects, so changes
				// to them do not reach the master's nodes.
				Copy(src.SubPassiveData);
			}
		}
	}

	/// <summary>
	/// セットアップする
	/// </summary>
	public void Setup()
	{
		GameLib.GameMgr gauge_mgr = GameLib.GameMgr.GetInstance();
		{
			// 一旦全部消して付け直す
			_node_list.Clear();
			// Clearing first means repeated Setup calls do not duplicate nodes. Any nodes copied
			// in SetSkillData are dropped here.
			var node_data_list = gauge_mgr.GetSubPassiveNodeData(_skill_id);
			for (int i = 0; i < node_data_list.Count; ++i)
			{
				// The nodes from GameMgr are passed to AddNode directly, without copying here, so
				// their owner reference is redirected to this skill.
				AddNode(node_data_list[i]);
			}


		}
	}
	/// <summary>
	/// Nodeのリストを返す
	/// </summary>
	/// <returns></returns>
	public List<Node> GetNodeList()
	{
		// This is the live list, so a caller that edits it changes this skill's nodes.
		return _node_list;
	}


	/// <summary>
	/// nodeを追加
	/// </summary>
	/// <param name="a_node"></param>
	public void AddNode(Node a_node)
	{
		// The owner is set before the node is stored, so every listed node refers back to this
		// skill.
		a_node.SetSkillData(this);
		_node_list.Add(a_node);
	}
}
