/*
 * Keeps item counts per character and item, each count stored under a time string. SetItemNum
 * writes one time slot, GetItemNum returns the count in the slot that TimeManager.DiffTime ranks
 * last, and GetItemLastAddTime returns that slot's key. GetItemId lists the items whose count in
 * that slot is positive.
 */
using UnityEngine;
using System.Collections.Generic;

// 指定時間が厳密に存在する可用性は低いので、DictにはDateを文字列にしてつかうことにする。
using HoldType = System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string,System.Collections.Generic.Dictionary<string,int>>>;

public class CharaItemHolder : Singleton<CharaItemHolder>{


    // _holdDict[charaId][itemId][getTimeString] = num
    // itemId, get_time は string にしておかないと変な変換が入る
    private HoldType _holdDict = new HoldType();
    
	public CharaItemHolder(){
		
	}


	public void InitMetaData( object meta_obj ){

	}

	/// <summary>
	/// アイテムの所持数を設定する。itemIdは指定したアイテムの種類。指定は文字列型になります。
	/// </summary>
	public void SetItemNum(int charaId, string itemId, int num, string timeStr="") {
		// The nested dictionaries are created on first use, so setting an item needs no earlier
		// registration.
		if(!_holdDict.ContainsKey(charaId)) {
            _holdDict[charaId] = new Dictionary<string,Dictionary<string,int>>();
		}
		if(!_holdDict[charaId].ContainsKey(itemId)) {
			_holdDict[charaId][itemId] = new Dictionary<string, int>();
		}

        var dict = _holdDict[charaId][itemId];
        // Null or empty times all map to the key "0", so untimed sets share one slot and overwrite
        // each other.
        string dictKey = dateToDictKey(timeStr);
        
        // timeStrがすでに指定されている場合は上書きになるので、追加にしたい場合は先に呼び出し側でGetItemNumしてからセットする。
        dict[dictKey] = num;

    }


	/// <summary>
	/// アイテム所持数を取得する。itemIdは指定したアイテムの種類、 charaIdは加算対象のキャラID。
    /// charaId=0は加算対象エリアのアイテムです。
	/// 取得失敗には0を返す。
	/// </summary>
	public int GetItemNum( int charaId, string itemId ){
		if(!_holdDict.ContainsKey(charaId)) {
			return 0;
		}
		if(!_holdDict[charaId].ContainsKey(itemId)) {
			return 0;
		}

        // Scans every time key once; with one key it is returned directly, and on a zero
        // difference the key met first stays.
        string nearestTime = null;
        var dict = _holdDict[charaId][itemId];
        foreach(var time in dict.Keys) {
            if(nearestTime == null) {
                nearestTime = time;
            } else {
                // The "0" key from untimed sets is compared with DiffTime like any other key.
                if( TimeManager.DiffTime(nearestTime, time).TotalSeconds > 0 ) { // 現在時間の方が進んでいたら置き換え
                    nearestTime = time;
                }
            }
        }

        if(nearestTime == null) {
            return 0;
        }

        if(!dict.ContainsKey(nearestTime)) {
            return 0;
        }

        return dict[nearestTime];
	}

    /// <summary>
    /// Same scan as GetItemNum, returning the chosen time key, or null when the character or item
    /// was never set.
    /// </summary>
    public string GetItemLastAddTime(int a_chara_id, string a_item_id)
    {
        if(!_holdDict.ContainsKey(a_chara_id)) {
			return null;
		}
		if(!_holdDict[a_chara_id].ContainsKey(a_item_id)) {
			return null;
		}

        string nearestTime = null;
        var dict = _holdDict[a_chara_id][a_item_id];
        foreach(var time in dict.Keys) {
            if(nearestTime == null) {
                nearestTime = time;
            } else {
                if( TimeManager.DiffTime(nearestTime, time).TotalSeconds > 0 ) { // 現在時間の方が進んでいたら置き換え
                    nearestTime = time;
                }
            }
        }

        return nearestTime;
    }

    private string dateToDictKey(string timeStr) {
        if(string.IsNullOrEmpty(timeStr)) {
            return "0";
        }
        // 過剰なフォーマットに展開しなおす必要はない
        return timeStr;
    }

    /// <summary>
    /// Item ids are parsed with int.Parse, so they must be numeric. Items whose chosen count is
    /// zero or less are left out, and the order follows dictionary enumeration.
    /// </summary>
    public int[] GetItemId( int a_chara_id)
    {
        List<int> item_id_list = new List<int>();
        if(_holdDict.ContainsKey(a_chara_id))
        {
            foreach(var item_id in _holdDict[a_chara_id].Keys) 
            {
                var num = GetItemNum( a_chara_id, item_id );
                if(num > 0) {
                    item_id_list.Add(int.Parse(item_id));
                }
            }
        }
        return item_id_list.ToArray();
    }
}
