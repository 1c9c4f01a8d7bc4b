/*
 * Holds one active skill's data and turns it into demo assets, sound effects and match values.
 * SetSkillData fills the fields either by copying the master entry with the same skill_id or by
 * reading a server dictionary. The demo methods share an asset key built from _skill_type and
 * _effect_id: LoadStartDemoResource starts loading under it, IsCmpLoadDemoResource asks whether it
 * has finished, and UnloadDemoResource releases it. SetupDemoResource fills _demo_ssp_obj_list,
 * which GetDemoSSPObj and GetDemoSSPObj_forSSP_Id search and UnloadDemoResource empties.
 * Requirement values are checked against _chara_data's stats, and an unmet requirement cuts the
 * effect value that GetLeagueSkillVal returns.
 */
using GameLib;
using UnityEngine;
using System.Collections.Generic;

// スキル情報を保持する
public class SkillDataActive : SkillData
{
	// スキル情報
	public int					_skill_type;
	public int					_val;
	public int					_cost;
	public int					_effect_id;

	/// <summary>
	/// Stays 0 when server data has no "stamina_cost"; GetCostStr shows "なし" for any value of 0 or
	/// less.
	/// </summary>
	protected int				_stamina_cost = 0;			// スタミナ消費
	/// <summary>
	/// Maps a GameLogicData.PARAM value to the minimum that stat must reach; only stats present in
	/// the source data get a key.
	/// </summary>
	protected Dictionary<int, int> _requirement_param;

	//使用回数
	protected int				_use_count = 0;

	public SkillDataActive()
	{
	}


	protected override void	SetSkillData(Dictionary<string, object> a_data, bool a_local_data_flg = true)
	{
		// The base call runs before the skill_id check, so base fields are set even when this
		// method returns early.
		base.SetSkillData(a_data, a_local_data_flg);

		// Null data or a missing skill_id leaves every field of this class unchanged.
		if(a_data == null
		|| a_data.ContainsKey("skill_id") == false)
		{
			return;
		}

		_skill_id = int.Parse(a_data["skill_id"].ToString());
		
		//キャラクター習得データならマスターからコピー
		if(a_local_data_flg)
		{
			//名前の変更についてはマスターデータからそのままとする
			
			SkillData skill_data = GameMgr.GetInstance().GetSkillData(_skill_id);
			// If the master has no entry for this id, the fields keep the values they had before.
			if(skill_data != null)
			{
				SkillDataActive s		= skill_data.ActiveData;
				_skill_type				= s._skill_type;
				_val					= s._val;
				_cost					= s._cost;
				_effect_id				= s._effect_id;
				_stamina_cost			= s._stamina_cost;
				// A new dictionary copies the master's requirements, so adding or removing keys
				// here leaves the master entry unchanged.
				_requirement_param = new Dictionary<int, int>(s._requirement_param);
			}
			
		}
		//サーバデータから保存
		else
		{
			// On the server path skill_type, val and cost must be present; a missing key throws
			// instead of defaulting.
			_skill_type				= int.Parse(a_data["skill_type"].ToString());
			_val					= int.Parse(a_data["val"].ToString());
			_cost					= int.Parse(a_data["cost"].ToString());
			if(a_data.ContainsKey("effect_id"))		{_effect_id				= int.Parse(a_data["effect_id"].ToString());}
			if(a_data.ContainsKey("stamina_cost"))	{_stamina_cost			= int.Parse(a_data["stamina_cost"].ToString());}
			_requirement_param = new Dictionary<int, int>();
			// Each requirement is added only when its key exists with a non-null value, so absent
			// stats read as 0 through GetRequirementParam.
			if(a_data.ContainsKey("requirement_shoot") && a_data["requirement_shoot"] != null)		{ _requirement_param[(int)GameLogicData.PARAM.SHOOT] = int.Parse(a_data["requirement_shoot"].ToString()); }
			if(a_data.ContainsKey("requirement_dribble") && a_data["requirement_dribble"] != null)	{ _requirement_param[(int)GameLogicData.PARAM.DRIBBLE] = int.Parse(a_data["requirement_dribble"].ToString()); }
			if(a_data.ContainsKey("requirement_pass") && a_data["requirement_pass"] != null)		{ _requirement_param[(int)GameLogicData.PARAM.PASS] = int.Parse(a_data["requirement_pass"].ToString()); }
			if(a_data.ContainsKey("requirement_technic") && a_data["requirement_technic"] != null)	{ _requirement_param[(int)GameLogicData.PARAM.TECHNIC] = int.Parse(a_data["requirement_technic"].ToString()); }
		}
	}
	/// <summary>
	/// Stored _skill_type ints are these positions, e.g. SHOOT is 2 and PASS_AND_GO is 9, so
	/// reordering members changes which stored skills match.
	/// </summary>
	public enum SKILL_TYPE
	{
		PASS,			// パス(ロブパス)
		PASS_CUT,		// パスカット
		SHOOT,			// シュート
		DIRECT_SHOOT,	// ダイレクトシュート
		SLIDING,		// スライディングタックル
		TACKLE,			// タックル
		DRIBBLE,		// ドリブル持ち運び効率UP
		KEEPER_CATCH,	// キーパーキャッチカット
		KEEPER_PUNCHING,	// PUNCHING
		PASS_AND_GO,	// パスアンドゴー
		NUM,
		UNIQUE,			// 旧版のユニークスキル（この版にはない）.
	}

	public string GetSkillTypeName()
	{
		// NUM and UNIQUE have no case and yield "null", which then flows into asset and sound
		// names.
		string ret = "null";
		switch ((SKILL_TYPE)GetSkillType())
		{
		case SKILL_TYPE.PASS: ret = "pass"; break;
		case SKILL_TYPE.PASS_AND_GO: ret = "passandgo"; break;
		case SKILL_TYPE.PASS_CUT: ret = "passcut"; break;
		case SKILL_TYPE.SHOOT: ret = "shoot"; break;
		case SKILL_TYPE.DIRECT_SHOOT: ret = "shootdirect"; break;
		case SKILL_TYPE.SLIDING: ret = "sliding"; break;
		case SKILL_TYPE.TACKLE: ret = "tackle"; break;
		case SKILL_TYPE.DRIBBLE: ret = "dribble"; break;
		case SKILL_TYPE.KEEPER_CATCH: ret = "catch"; break;
		case SKILL_TYPE.KEEPER_PUNCHING: ret = "punching"; break;
		}
		return ret;
	}

	/// <summary>
	/// For example _skill_type 2 and _effect_id 5 give ASSET_KEY + "_skill_2_5".
	/// </summary>
	string tmp_GetAssetKey()
	{
		return LeagueGame2.LeagueGame2.ASSET_KEY + "_skill_" + _skill_type + "_" + _effect_id;
	}

	string tmp_GetDemoSSPObjName(int index)
	{
		// For example a SHOOT skill with effect 12 and index 3 gives "sp_shoot_0012_03".
		return string.Format("sp_{0}_{1:D4}_{2:D2}", GetSkillTypeName(), this._effect_id, index);
	}

	public void LoadStartDemoResource(LeagueGame2.LeagueGame2 league)
	{
		// アセットのロードを開始
		GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
		var asset_key = tmp_GetAssetKey();
		asset_mgr.StartLoadAsset_LeagueSkillSSP(league, GetSkillTypeName(), _effect_id, asset_key);
		// 効果音もロードスタート
		league.LoadSe_Skill(GetEffectResID());
	}
	
	List<GameObject> _demo_ssp_obj_list = new List<GameObject>();
	public void SetupDemoResource(LeagueGame2.LeagueGame2 league)
	{
		GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
		var objs = asset_mgr.LoadAll2_league_skill_ssp<GameObject>(GetSkillTypeName(), _effect_id);
		var n = tmp_GetDemoSSPObjName(0);
		// Dropping the trailing "_00" leaves the name prefix shared by every index, the same
		// string GetEffectResID returns.
		n = n.Substring(0, n.Length - 3);
		for (int i = 0; i < objs.Length; i++)
		{
			// Only loaded objects whose name contains that prefix are kept for this skill.
			if (!objs[i].name.Contains(n))
				continue;
			_demo_ssp_obj_list.Add(objs[i]);
		}
		league.AddActiveDemoSkill(this);
	}
	public GameObject GetDemoSSPObj(int index)
	{
		foreach (var o in _demo_ssp_obj_list)
		{
			// The last two characters of the name are read as the index; a name not ending in two
			// digits makes int.Parse throw.
			var add_index_str = o.name.Substring(o.name.Length - 2, 2);
			if (index == int.Parse(add_index_str))
				return o;
		}
		return null;
	}
	public string GetDemoName(int index = 0)
	{
		return tmp_GetDemoSSPObjName(index);
	}
	public string GetDemoName(LeagueGame2.DEMO_STEP step)
	{
		return tmp_GetDemoSSPObjName((int)step);
	}
	public string GetEffectResID()
	{
		return string.Format("sp_{0}_{1:D4}", GetSkillTypeName(), this._effect_id);
	}
	public int GetEffectID()
	{
		return this._effect_id;
	}
	// キャラObjNameから取得
	public GameObject GetDemoSSPObj_forSSP_Id(string ssp_id)
	{
		foreach (var o in _demo_ssp_obj_list)
		{
			if (o.name == ssp_id)
				return o;
		}
		return null;
	}

	public bool IsCmpLoadDemoResource()
	{
		GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
		var asset_key = tmp_GetAssetKey();
		return asset_mgr.IsEndLoadAsset(asset_key);
	}
	
	public void UnloadDemoResource(LeagueGame2.LeagueGame2 league)
	{
		// The list is emptied before the asset is released, so GetDemoSSPObj returns null
		// afterwards.
		_demo_ssp_obj_list.Clear();

		GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
		var asset_key = tmp_GetAssetKey();
		asset_mgr.ReleaseAsset(asset_key, false);
		league.UnloadSe_Skill(GetEffectResID());
		league.RemoveActiveDemoSkill(this);
	}

	// 必殺値
	public int GetSkillVal()
	{
		return _val;
	}
	// 必殺コスト
	public int GetSkillCost()
	{
		return _cost;
	}
	// スキルスタミナコスト
	public int GetSkillStaminaCost()
	{
		return _stamina_cost;
	}
	// スキルテキスト
	public string GetSkillText()
	{
		return _skill_text;
	}
	// スキルスタミナコスト
	public void SetSkillStaminaCost(int val)
	{
		_stamina_cost = val;
	}


	// 必殺は必殺かどうか
	public bool IsSkill_Pass()
	{
		// True for the PASS and PASS_AND_GO types.
		if (IsSkill_Pass_Low()
		||	IsSkill_Pass_Hi()
		||	IsSkill_PassAndGo())
		{
			return true;
		}
		return false;
	}
	public bool IsSkill_Pass_Hi()
	{
		if(this._skill_type == (int)SKILL_TYPE.PASS)
		{
			return true;
		}
		
		return false;
	}
	public bool IsSkill_Pass_Low()
	{
		if(this._skill_type == (int)SKILL_TYPE.PASS)
		{
			return true;
		}
		
		return false;
	}
	public bool IsSkill_PassAndGo()
	{
		if(this._skill_type == (int)SKILL_TYPE.PASS_AND_GO)
		{
			return true;
		}
		return false;
	}
	public bool IsSkill_PassCut()
	{
		if(this._skill_type == (int)SKILL_TYPE.PASS_CUT)
		{
			return true;
		}
		
		return false;
	}
	public bool IsSkill_Shoot()
	{
		if(this._skill_type == (int)SKILL_TYPE.SHOOT)
		{
			return true;
		}
		
		return false;
	}
	public bool IsSkill_DirectShoot()
	{
		if(this._skill_type == (int)SKILL_TYPE.DIRECT_SHOOT)
		{
			return true;
		}
		
		return false;
	}
	public bool IsSkill_Sliding()
	{
		if(this._skill_type == (int)SKILL_TYPE.SLIDING)
		{
			return true;
		}
		
		return false;		
	}

	public bool IsSkill_Tackle()
	{
		if(this._skill_type == (int)SKILL_TYPE.TACKLE)
		{
			return true;
		}
		
		return false;
	}
	public bool IsSkill_Dribble()
	{
		if(this._skill_type == (int)SKILL_TYPE.DRIBBLE)
		{
			return true;
		}
		
		return false;
	}
	public bool IsSkill_KeeperCatch()
	{
		if(this._skill_type == (int)SKILL_TYPE.KEEPER_CATCH)
		{
			return true;
		}
		
		return false;		
	}
	public bool	IsSkill_KeeperPunching()
	{
		if(this._skill_type == (int)SKILL_TYPE.KEEPER_PUNCHING)
		{
			return true;
		}
		
		return false;
	}
	public bool IsSkillType(SKILL_TYPE skill_type)
	{
		if(this._skill_type == (int)skill_type)
		{
			return true;
		}

		return false;
	}
	/// <summary>
	/// True as soon as any listed type matches; an empty list gives false.
	/// </summary>
	public bool IsSkillTypeOR(params SKILL_TYPE[] type_ary)
	{
		for(int i = 0; i < type_ary.Length; i++)
		{
			if (IsSkillType(type_ary[i]))
				return true;
		}
		return false;
	}

	public int GetLeagueSPCost()
	{
		// For example a cost of 3 gives 300.
		return this._cost * 100;
	}

	/// <summary>
	/// 実況上のActiveスキル効果値を返す
	/// </summary>
	/// <returns></returns>
	public float GetLeagueSkillVal()
	{
		// For example _val 800 with requirements met gives 0.8; unmet gives (800 - 400) * 0.001 =
		// 0.4.
		return (_val + GetRequirementCalcParam()) * 0.001f;
	}

	/// <summary>
	/// スキルの必要条件値を取得
	/// </summary>
	/// <returns></returns>
	public int GetRequirementParam(int a_param)
	{
		// A stat without a requirement reads as 0.
		if(_requirement_param.ContainsKey(a_param))
		{
			return _requirement_param[a_param];
		}
		return 0;
	}

	/// <summary>
	/// 条件を満たさなかった際の、スキル効果の計算結果を返す
	/// </summary>
	/// <returns></returns>
	public int GetRequirementCalcParam()
	{
		// 0 means no change; -50 halves the value.
		float percentage = 0f;//100%

		//実況有以外の場合はスキップ
		if(_chara_data == null){return 0;}

		//スキルの条件値が合っているか
		if(IsRequirement() == false)
		{
			percentage = -50f;//50%OFF
		}

		//返す値が無い場合はスキップ
		if(percentage == 0){return 0;}

		// CeilToInt rounds the negative amount toward zero, e.g. _val 801 gives ceil(-400.5) =
		// -400.
		return Mathf.CeilToInt(_val * (percentage / 100f));
	}

	/// <summary>
	/// スキル条件値を満たしているか
	/// </summary>
	/// <returns></returns>
	public bool IsRequirement()
	{
		//実況有以外の場合はスキップ
		if(_chara_data == null){return true;}

		// With no requirement dictionary every requirement counts as met.
		if (_requirement_param != null)
		{
			foreach (var k in _requirement_param.Keys)
			{
				// Every required stat must reach its value; one stat below it fails the whole
				// check.
				if (_chara_data._param[k] < _requirement_param[k])
				{
					return false;
				}
			}
		}
		return true;
	}

	public int		GetSkillType()
	{
		return _skill_type;
	}

	public string	GetSkillName()				{ return _skill_name; }
	public int		GetUseCount()				{ return _use_count; }
	public void		SetUseCount(int a_count)	{ _use_count = a_count; }
	public void		AddUseCount(int a_add = 1)	{ _use_count += a_add; }

	/// <summary>
	/// 消費スタミナ表示文字列を取得
	/// </summary>
	/// <returns></returns>
	public string GetCostStr()
	{
		int a_stamina = GetSkillStaminaCost();
		// For example a stamina cost of 15 gives "消費スタミナ 15".
		return "消費スタミナ " + (a_stamina > 0 ? a_stamina.ToString() : "なし");
	}
}
