/*
 * Holds one user's advertisement record built from a string-keyed dictionary. Each value is turned
 * to text and parsed, adv_id as a long and the others as int, and the three flags are true for any
 * nonzero value. A missing key or a non-numeric value throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValsaTia{
	/// <summary>
	/// ユーザーの広告データ
	/// </summary>
	class UserAdvData{
		public readonly long		_advId;			// 広告ID
		public readonly int			_selectState;	// 更新タイプ
		public readonly bool		_rewardFlg;		// 報酬受け取りフラグ
		public readonly bool		_readFlg;		// 既読フラグ
		public readonly bool		_newFlg;		// 新着フラグ

		public UserAdvData(Dictionary<string, object> data){
			this._advId			= Int64.Parse	(data["adv_id"].ToString());
			this._selectState	= Int32.Parse	(data["select_state"].ToString());
			this._rewardFlg		= Int32.Parse	(data["reward_flg"].ToString()) != 0 ? true : false;
			this._readFlg		= Int32.Parse	(data["read_flg"].ToString()) != 0 ? true : false;
			this._newFlg		= Int32.Parse	(data["new_flg"].ToString()) != 0 ? true : false;
		}
	}
}
