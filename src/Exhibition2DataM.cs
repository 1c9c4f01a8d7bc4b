/*
 * Holds one exhibition match's master record, filled from a server dictionary through
 * SetData_fromMetaObj. Callers attach a symbol texture and a reward record with the setters
 * afterwards, and both stay null until set. IsTeamBtl classifies the record by id range, and
 * GetTeamBtlDataM fetches the matching team battle master from the GameMgr singleton using the
 * same id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

public class Exhibition2DataM
{
		public int _exhibition_id;
		public string _name;
		public string _comment;
		public string _image;
		public string _banner_teaser;
		public string _banner_open;
		public string _banner_result;
		public int _use_act;
		public int _use_condition;
		public int _point_win;
		public int _point_draw;
		public int _point_lose;
		public int _adjustment_rate;
		public int _reward_g_base;
		public int _reward_fan_base;
		public int _reward_owner_exp_base;
		public int _reward_chara_exp_base;
		public int _reward_favor_base;
		public int _event_flg;
		public int _event_id;
		public int _platform_flg;
		public string _interval_week;
		public string _interval_date;
		public string _start_teaser_time;	//これはサーバー上のレコードにはない。
		public string _start_time;
		public string _end_time;
		public string _end_result_time;
		public int _guerrilla_flg;
		public int _cmt_left_chara_id;
		public int _cmt_right_chara_id;
		public int _cmt_type;
		public int _league_ai_lv;
		public int _league_ai_skill_use_per;
		public float _stamina_rate_1p;
		public float _stamina_rate_2p;
		public int _bg_id;
		
		public int GetExhibitionId ()
		{
				return this._exhibition_id;
		}

		public string GetName ()
		{
				return this._name;
		}

		//外部からシンボルを入れる時用。
		Texture _symbol_tex = null;
		public void SetSymbolTexture (Texture tex)
		{
				this._symbol_tex = tex;
		}

		public Texture GetSymbolTexture ()
		{
				return this._symbol_tex;
		}

		/// <summary>
		/// Hands all field loading to Common.SetMemberValue_fromMetaObj; it is virtual so a
		/// subclass can add steps around that load.
		/// </summary>
		public virtual void SetData_fromMetaObj (IDictionary<string, object> meta_obj)
		{
				Common.SetMemberValue_fromMetaObj (this, meta_obj);
		}
		
		Exhibition2RewardDataM _exhibition_reward_data_m = null;
		public void SetRewardData (Exhibition2RewardDataM data)
		{
				this._exhibition_reward_data_m = data;
		}

		public Exhibition2RewardDataM GetRewardData ()
		{
				return _exhibition_reward_data_m;
		}

		//--------------------------:

		public bool IsEvent ()
		{
				// Any positive flag marks an event; zero or a negative value does not.
				if (_event_flg > 0) {
						return true;
				}

				return false;
		}

		public bool IsTeamBtl ()
		{
				// Inclusive range check with the same bounds as League2Util.IsTeamBtlId: ids 6001
				// and 6999 count as team battles, and 7000 does not.
				if (League2Util.EXHIBITION_ID_TEAM_BTL <= _exhibition_id && _exhibition_id <= League2Util.EXHIBITION_ID_TEAM_BTL_END) {
						return true;
				}
				return false;
		}

		public TeamBtlDataM GetTeamBtlDataM ()
		{
				return GameLib.GameMgr.GetInstance ().GetTeamBtlDataM (this._exhibition_id);
		}
}
