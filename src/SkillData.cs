/*
 * Base record for a skill, built from a string-keyed dictionary. CreateSkillData chooses the
 * subclass from the "skill_category" value. If that key is absent and local data is allowed, it
 * uses the category of the master skill with the same id from GameMgr. SetSkillData then fills the
 * fields: in local mode the descriptive fields are copied from that master entry, otherwise each
 * is parsed from its dictionary key. The Is... properties test _skill_category, and the matching
 * ...Data properties cast this object to the subclass.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

public class SkillData  {

	/// <summary>
	/// 武器種類, スキル種類で使用
	/// </summary>
	public enum CATEGORY
	{
		NONE = -1,
		ACTIVE = 0,
		PASSIVE = 1,
		SUB_PASSIVE = 2,
	};

	/// <summary>
	/// 習得条件
	/// </summary>
	public enum LERN
	{
		NONE = -1,
		EQUIP	= 0,	// 装備
		RARITY_ROOKIE = 2,	// レアリティ、ルーキー
		RARITY_ELITE = 3,	// エリート
		RARITY_GENIUS = 4,	// ジーニアス
		RARITY_FANTASISTA = 5,	// 天才
		RARITY_LEGEND = 6,	//	レジェンド
		RARITY_VENUS = 7,	//	VENUS(ダーク)
		RARITY_S_VENUS = 14,	//	S_VENUS(ダーク2)
	};

	/// <summary>
	/// Maps a character rarity to the learning condition that requires it. Reading a rarity missing
	/// from the map through the indexer throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<StdChara.RARITY, LERN> LERN_RARITY = new Dictionary<StdChara.RARITY, LERN>()
	{
		{ StdChara.RARITY.ROOKIE, LERN.RARITY_ROOKIE },
		{ StdChara.RARITY.ELITE, LERN.RARITY_ELITE },
		{ StdChara.RARITY.GENIUS, LERN.RARITY_GENIUS },
		{ StdChara.RARITY.FANTASISTA, LERN.RARITY_FANTASISTA },
		{ StdChara.RARITY.LEGEND, LERN.RARITY_LEGEND },
		{ StdChara.RARITY.VENUS, LERN.RARITY_VENUS },
		{ StdChara.RARITY.S_VENUS, LERN.RARITY_S_VENUS },
	};

	/// <summary>
	/// 対象
	/// </summary>
	public enum TARGET
	{
		MYSELF = 0,			// 自分
		MYTEAM,				// 自分チーム
		OTHERTEAM,			// 相手チーム
	};

	/// <summary>
	/// 計算方法
	/// </summary>
	public enum CALC
	{
		VALUE_PLUS = 0,		// 数値加算
		VALUE_MINUS,		// 数値減算
		RATE_PLUS,			// 割合加算
		RATE_MINUS,			// 割合減算
	};

	/// <summary>
	/// 使用条件型
	/// </summary>
	public enum FRAME
	{
		NONE = -1,
		FREE = 0,	// 固定しない　割り込みOK　例：ドリブル,ロングパス
		CONST = 1,	// 固定枠　　　割り込みNG 例：シュート,アシスト
	};
	public static Dictionary<CATEGORY, string> CATEGORY_NAME = new Dictionary<CATEGORY, string>()
	{
		{ CATEGORY.NONE, "なし" },
		{ CATEGORY.ACTIVE, "アクティブ" },
		{ CATEGORY.PASSIVE, "パッシブ" },
		{ CATEGORY.SUB_PASSIVE, "サブパッシブ" },
	};

	/// <summary>
	/// Attached with SetCharaData. Of the shown members, only IsUse reads it.
	/// </summary>
	public StdChara.CharaDataEx _chara_data;		// キャラ情報を一時的に設定したりするための領域
	/// <summary>
	/// The -1 values mean unset. A skill built from a dictionary without "skill_id" keeps all of
	/// these defaults.
	/// </summary>
	public int _skill_id = -1;		// スキルID
	public int _skill_group = -1;	// スキルグループ
	public int _skill_rarity = -1;	// レアリティ
	public CATEGORY _skill_category = CATEGORY.NONE;	// スキル種別
	public string _skill_name = "なし";				// スキル名
	public string _skill_text = string.Empty;		// スキル説明
	public int _skill_icon = ItemManager.IMAGE_ID_NONE;			// スキルのアイコン画像ID
	public int _item_id = -1;			// 対応するアイテムID

	public int _man_id = -1;	// キャラID
	public int _frame = -1;		// 枠・割込条件
	public int _lern = -1;		// 取得条件
	public int _lern_rarity = -1;	// 習得必要レアリティ

	// 不足ボーナスのレート値
	public static readonly int LACK_PARAM_ONE_RATE = 1; // 1％あたり
	public static readonly int LACK_PARAM_RATE_MAX = 30;// 不足分の数値の最大値

	public static SkillData CreateSkillData(Dictionary<string, object> a_data, bool a_local_data_flg = true)
	{
		// A null dictionary yields a plain SkillData with every field at its default.
		if (a_data == null)
		{
			return new SkillData();
		}
		SkillData rt_skill_data = null;
		CATEGORY skill_category = CATEGORY.NONE;
		// スキルの種別を取得
		if (a_data.ContainsKey("skill_category"))
		{
			// An explicit category wins over the master lookup. int.Parse throws FormatException
			// if the value is not an integer string.
			skill_category = (CATEGORY)int.Parse(a_data["skill_category"].ToString());
		}
		else
		if (a_data.ContainsKey("skill_id") && a_local_data_flg)
		{
			// This lookup runs only in local mode. Without it, and with no "skill_category" key,
			// the switch falls to default and a plain SkillData is built.
			SkillData src = GameLib.GameMgr.GetInstance().GetSkillData(int.Parse(a_data["skill_id"].ToString()));
			if (src != null)
			{
				skill_category = src._skill_category;
			}
		}
		switch (skill_category)
		{
			case CATEGORY.ACTIVE:	// アクティブスキル
				rt_skill_data = new SkillDataActive();
				rt_skill_data.SetSkillData(a_data, a_local_data_flg);
				break;
			case CATEGORY.PASSIVE:	// パッシブスキル
				rt_skill_data = new SkillDataPassive();
				rt_skill_data.SetSkillData(a_data, a_local_data_flg);
				break;
			case CATEGORY.SUB_PASSIVE:	// サブパッシブパッシブスキル
				rt_skill_data = new SkillDataSubPassive();
				rt_skill_data.SetSkillData(a_data, a_local_data_flg);
				break;
			// NONE, or any value outside the enum, produces a plain SkillData, so casting it with
			// ActiveData or the other ...Data properties throws InvalidCastException.
			default:				// それ以外
				rt_skill_data = new SkillData();
				rt_skill_data.SetSkillData(a_data, a_local_data_flg);
				break;
		}
		return rt_skill_data;
	}
		
	/// <summary>
	/// 親クラスのSkillDataの項目を設定する
	/// </summary>
	/// <param name="a_data"></param>
	/// <param name="a_local_data_flg"></param>
	protected virtual void SetSkillData(Dictionary<string, object> a_data, bool a_local_data_flg = true)
	{
		if (a_data == null || !a_data.ContainsKey("skill_id"))
		{
			// With no "skill_id" key nothing is assigned, leaving every field at its default.
			return;
		}
		_skill_id = int.Parse(a_data["skill_id"].ToString());
		if (a_local_data_flg)
		{
			// In local mode the descriptive fields come only from the master entry, and dictionary
			// keys such as "skill_name" are ignored. If the master entry is missing, these fields
			// keep their defaults.
			SkillData src = GameLib.GameMgr.GetInstance().GetSkillData(_skill_id);
			if (src != null)
			{
				_skill_group = src._skill_group;
				_skill_rarity = src._skill_rarity;
				_skill_category = src._skill_category;
				_skill_name = src._skill_name;
				_skill_text = src._skill_text;
				_skill_icon = src._skill_icon;
				_item_id = src._item_id;
			}
		}
		else
		{
			if (a_data.ContainsKey("skill_group"))
			{
				_skill_group = int.Parse(a_data["skill_group"].ToString());
			}
			else
			{
				// Without an explicit group, the skill forms its own group; for example, skill_id
				// 1234 gives _skill_group 1234.
				_skill_group = _skill_id;
			}
			if (a_data.ContainsKey("skill_rarity"))
			{
				_skill_rarity = int.Parse(a_data["skill_rarity"].ToString());
			}
			if (a_data.ContainsKey("skill_category"))
			{
				_skill_category = (CATEGORY)int.Parse(a_data["skill_category"].ToString());
			}
			if (a_data.ContainsKey("skill_name"))
			{
				_skill_name = a_data["skill_name"].ToString();
			}
			if (a_data.ContainsKey("skill_text"))
			{
				_skill_text = a_data["skill_text"].ToString();
			}
			if (a_data.ContainsKey("skill_icon"))
			{
				_skill_icon = int.Parse(a_data["skill_icon"].ToString());
			}
			if (a_data.ContainsKey("skill_item_id"))
			{
				// The item id is read from the key "skill_item_id", not "item_id".
				_item_id = int.Parse(a_data["skill_item_id"].ToString());
			}
		}
		// These four fields are read from the dictionary in both modes, after the mode-specific
		// fields.
		if (a_data.ContainsKey("man_id"))
		{
			_man_id = int.Parse(a_data["man_id"].ToString());
		}
		if (a_data.ContainsKey("frame"))
		{
			_frame = int.Parse(a_data["frame"].ToString());
		}
		if (a_data.ContainsKey("lern"))
		{
			_lern = int.Parse(a_data["lern"].ToString());
		}
		if (a_data.ContainsKey("lern_rarity"))
		{
			_lern_rarity = int.Parse(a_data["lern_rarity"].ToString());
		}
	}
	/// <summary>
	/// 選手がもつスキル情報を設定する
	/// </summary>
	/// <param name="a_chara_data"></param>
	public void SetCharaData(StdChara.CharaDataEx a_chara_data)
	{
		_chara_data = a_chara_data;
	}

	/// <summary>
	/// スキルがアクティブか
	/// </summary>
	public bool IsActive
	{
		get
		{
			if (_skill_category == CATEGORY.ACTIVE)
			{
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// SkillDataActiveを取得
	/// </summary>
	public SkillDataActive ActiveData
	{
		get {
			// This is a direct cast, so it throws InvalidCastException unless the runtime type is
			// SkillDataActive. IsActive checks _skill_category, not the runtime type.
			return (SkillDataActive)this;
		}
	}
	/// <summary>
	/// スキルがパッシブか
	/// </summary>
	public bool IsPassive
	{
		get
		{
			if (_skill_category == CATEGORY.PASSIVE)
			{
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// SkillDataPassiveを取得
	/// </summary>
	public SkillDataPassive PassiveData
	{
		get {
			return (SkillDataPassive)this;
		}
	}
	/// <summary>
	/// スキルがサブパッシブか
	/// </summary>
	public bool IsSubPassive
	{
		get
		{
			if (_skill_category == CATEGORY.SUB_PASSIVE)
			{
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// SkillDataSubPassiveを取得
	/// </summary>
	public SkillDataSubPassive SubPassiveData
	{
		get {
			return (SkillDataSubPassive)this;
		}
	}

	/// <summary>
	/// 見た目スキルかどうか
	/// </summary>
	/// <value><c>true</c> if is appearance skill; otherwise, <c>false</c>.</value>
	public bool IsAppearanceSkill{
		get{
			// The test is strictly greater than: 30000001 counts as an appearance skill, 30000000
			// does not.
			return (_skill_id > 30000000);
		}
	}

	/// <summary>
	/// 使用条件を満たすかどうか
	/// </summary>
	/// <value><c>true</c> if is use; otherwise, <c>false</c>.</value>
	public bool IsUse {
		get{
			// Non-appearance skills are always usable. An appearance skill needs chara data
			// attached through SetCharaData, with _rarity of at least 3; for example, id 30000005
			// with _rarity 2 gives false.
			if(!IsAppearanceSkill)
			{
				return true;
			}
			if(_chara_data == null)
			{
				return false;
			}
			return (_chara_data._rarity) >= 3;
		}
	}

	public void Debug()
	{
	}
}
