/*
 * Holds the result of a friend request. It is filled from a meta dictionary through
 * Common.SetMemberValue_fromMetaObj and read through plain getters.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using GameLib;


/// <summary>
/// フレンド申請時結果受け取り
/// </summary>
[System.Serializable]
public class ResultFrindData
{

    /// <summary>
    /// サーバーから受け取るデータ
    /// </summary>
    private int _friend_num	;			// (必須)フレンド人数
    private int _friend_max	;			// (必須)フレンド最大値
    private int _is_friend	;			// (必須)相手がフレンドにいる場合に1 それ以外は0
    
    public ResultFrindData()
    {
    }
    
    public void	SetData_fromMetaObj(IDictionary<string, object> meta_obj)
    {
        Common.SetMemberValue_fromMetaObj( this, meta_obj, new string[0] );
	}

	public int GetFriendNum() { return _friend_num; }
	public int GetFriendMax() { return _friend_max; }

	/// <summary>
	/// Any non-zero _is_friend counts as true.
	/// </summary>
	public bool GetIsFriend() { return !(_is_friend == 0); }
}
