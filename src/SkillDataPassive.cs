/*
 * Holds a passive skill's stat bonuses keyed by GameLogicData.PARAM, plus its level and type.
 * SetSkillData either copies these from the master entry with the same _skill_id or reads them
 * from server data, and GetParamSum and GetParamMax then total or compare only the four stat
 * bonuses.
 */
using System.Collections.Generic;

/**
 * スキル情報を保持する。
 */
public class SkillDataPassive : SkillData
{
	public Dictionary<int, int> _param;

	public int _skill_lv;
	public int _skill_type;

	public SkillDataPassive()
	{
	}

	protected override void SetSkillData(Dictionary<string, object> a_data, bool a_local_data_flg = true)
	{
		// Unlike the active version there is no skill_id check here; _skill_id comes from the base
		// call.
		base.SetSkillData(a_data, a_local_data_flg);

		if(a_local_data_flg)
		{
			SkillData skillData = GameLib.GameMgr.GetInstance().GetSkillData(_skill_id);

			if(skillData != null)
			{
				SkillDataPassive s		= skillData.PassiveData;
				// A copy, so changes here leave the master entry's dictionary unchanged.
				_param					= new Dictionary<int, int> (s._param);
				_skill_lv				= s._skill_lv;
				_skill_type				= s._skill_type;
			}
		}
		else
		{
			_param = new Dictionary<int, int>();
			// All four stat keys plus skill_lv and skill_type must be in the server data; a
			// missing key throws.
			_param[(int)GameLogicData.PARAM.SHOOT]		= int.Parse(a_data["param_shoot"].ToString());
			_param[(int)GameLogicData.PARAM.DRIBBLE]	= int.Parse(a_data["param_dribble"].ToString());
			_param[(int)GameLogicData.PARAM.PASS]		= int.Parse(a_data["param_pass"].ToString());
			_param[(int)GameLogicData.PARAM.TECHNIC]	= int.Parse(a_data["param_technic"].ToString());
			// Keys 100 and 101 sit beside the four stats; GetParamSum and GetParamMax skip
			// them (default -1 and 0).
			_param[Param.EVENT_ID]	= a_data.ContainsKey("param_event_id")	? int.Parse(a_data["param_event_id"].ToString())	: -1;
			_param[Param.EVENT_PARAM]	= a_data.ContainsKey("param_event")	? int.Parse(a_data["param_event"].ToString())		: 0;
			_skill_lv	= int.Parse(a_data["skill_lv"].ToString());
			_skill_type	= int.Parse(a_data["skill_type"].ToString());
		}
	}

	/// <summary>
	/// パラメータの合計値を計算
	/// </summary>
	/// <returns></returns>
	public int GetParamSum()
	{
		int param_sum = 0;
		// For example shoot 10, pass 5 and the other stats 0 give 15.
		foreach (KeyValuePair<int, int> kv in _param)
		{
			if(kv.Key == Param.EVENT_ID || kv.Key == Param.EVENT_PARAM) continue;
			param_sum += kv.Value;
		}
		return param_sum;
	}

	/// <summary>
	/// パラメータ値から最大値を取得
	/// </summary>
	/// <returns></returns>
	public int GetParamMax()
	{
		// Starting at 0 means a dictionary with only negative stat values returns 0; for example
		// {10, 5, 10, 0} returns 10.
		int param_max = 0;
		foreach (KeyValuePair<int, int> kv in _param)
		{
			if(kv.Key == Param.EVENT_ID || kv.Key == Param.EVENT_PARAM) continue;
			int p = kv.Value;
			if(p >= param_max)
			{
				param_max = p;
			}
		}
		return param_max;
	}
}
