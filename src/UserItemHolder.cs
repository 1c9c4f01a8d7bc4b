using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's item counts: itemId → valid-until time → count. A count whose valid-until time has
/// passed counts as none; "0" (set from an empty time) never expires.
/// </summary>
public class UserItemHolder : Singleton<UserItemHolder>
{
	// _holdDict[itemId][validDate] = num
	private Dictionary<string, Dictionary<string, int>> _holdDict = new Dictionary<string, Dictionary<string, int>>();

	public UserItemHolder()
	{
	}

	/// <summary>
	/// アイテムの所持数を設定する. a_valid_date は有効期限("yyyy-MM-dd HH:mm:ss"、空なら期限なし).
	/// 同じ期限の数は上書きになる.
	/// </summary>
	public void SetItemNum(string a_item_id, int a_num, string a_valid_date)
	{
		if( !_holdDict.ContainsKey(a_item_id) ) {
			_holdDict[a_item_id] = new Dictionary<string, int>();
		}
		_holdDict[a_item_id][dateToDictKey(a_valid_date)] = a_num;
	}

	/// <summary>
	/// 有効期限内の所持数の合計. 無ければ0.
	/// </summary>
	public int GetItemNum(string a_item_id)
	{
		if( !_holdDict.ContainsKey(a_item_id) ) {
			return 0;
		}
		int num = 0;
		foreach( KeyValuePair<string, int> pair in _holdDict[a_item_id] ) {
			if( IsValid(pair.Key) ) {
				num += pair.Value;
			}
		}
		return num;
	}

	/// <summary>
	/// 有効期限内で一番遅い期限のキー. 何も無ければnull、期限なしだけなら"0".
	/// </summary>
	public string GetItemLastAddTime(string a_item_id)
	{
		if( !_holdDict.ContainsKey(a_item_id) ) {
			return null;
		}
		string last = null;
		foreach( KeyValuePair<string, int> pair in _holdDict[a_item_id] ) {
			if( pair.Value <= 0 || !IsValid(pair.Key) ) {
				continue;
			}
			if( last == null || last == "0" || (pair.Key != "0" && TimeManager.DiffTime(last, pair.Key).TotalSeconds > 0) ) {
				last = pair.Key;
			}
		}
		return last;
	}

	private bool IsValid(string a_key)
	{
		if( a_key == "0" ) {
			return true;
		}
		return TimeManager.GetNowDateTime() < TimeManager.String2DateTime(a_key);
	}

	private string dateToDictKey(string a_time)
	{
		if( string.IsNullOrEmpty(a_time) ) {
			return "0";
		}
		return a_time;
	}
}
