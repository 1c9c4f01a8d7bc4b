using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// League sound effect mapping, loaded by reflection.
/// </summary>
public class League2SeDataM
{
		private int _league_id;
		private string _league_se_id;
		private string _se_id;

		public League2SeDataM ()
		{
		}
	
		/// <summary>
		/// Leaves _league_id at 0.
		/// </summary>
		public League2SeDataM (string league_se_id, string se_id)
		{
				this._league_se_id = league_se_id;
				this._se_id = se_id;
		}

		public void SetData_fromMetaObj (IDictionary<string, object> meta_obj)
		{
				Common.SetMemberValue_fromMetaObj (this, meta_obj);	
		}

		/// <summary>
		/// 空データの判定
		/// </summary>
		/// <returns><c>true</c>, if empty was ised, <c>false</c> otherwise.</returns>
		public bool IsEmpty ()
		{
				return string.IsNullOrEmpty (_se_id);
		}

		/// <summary>
		/// Gets the league identifier.
		/// </summary>
		/// <returns>The league identifier.</returns>
		public int GetLeagueId ()
		{
				return _league_id;
		}

		/// <summary>
		/// Gets the league se identifier.
		/// </summary>
		/// <returns>The league se identifier.</returns>
		public string GetLeagueSeId ()
		{
				return _league_se_id;
		}

		/// <summary>
		/// Gets the se identifier.
		/// </summary>
		/// <returns>The se identifier.</returns>
		public string GetSeId ()
		{
				return _se_id;
		}
}
