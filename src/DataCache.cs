/*
 * Keeps up to 100 objects keyed by url with least-recently-used eviction, and clears itself when
 * the hour of TimeManager's clock changes. _dict maps each url to its object, _recentList holds
 * the same objects from least to most recently used, and _dataCount tracks how many are stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameLib;


public class DataCache : Singleton<DataCache>
{
    const int MAX_NUM = 100;

    int _dataCount = 0;

    DateTime _cacheTime = new DateTime();
    private Dictionary<string, object> _dict = new Dictionary<string, object>();
    private List<object> _recentList = new List<object>();

    public void addData(string url, object data)
    {
        // An existing url is left unchanged. At 100 entries the front of _recentList, the least
        // recently used object, is evicted before the new one is added.
        if (!_dict.ContainsKey(url))
        {
            if (_dataCount >= MAX_NUM)
            {
                // 上限を超えた場合は最も参照されていないデータを消す.
                removeLastRecentUseData();
            }

            // もしまだ未登録だったら追加する
            _dict.Add(url, data);
            _recentList.Add(data);
            _dataCount++;
        }
    }

    public object getData(string url)
    {
        // URLからデータ取れるように.
        if (_dict.ContainsKey(url))
        {
            object data = _dict[url];
            // Moving the object to the back marks it as most recently used.
            _recentList.Remove(data);
            _recentList.Add(data);
            return data;
        }
        return null;
    }

    public void setData(string url, object data)
    {
        // Only replaces an existing url; a new url is ignored.
        if (_dict.ContainsKey(url))
        {
            _recentList.Remove(_dict[url]);
            _dict[url] = data;
            _recentList.Remove(data);
            _recentList.Add(data);
        }
    }

    public void removeCache(string url)
    {

        if (_dict.ContainsKey(url))
        {
            object data = _dict[url];
            _recentList.Remove(data);
            _dict.Remove(url);
            _dataCount--;
        }
    }

    public void removeCache()
    {
        _dict.Clear();
        _recentList.Clear();
        _dataCount = 0;
    }

    void removeLastRecentUseData()
    {
        // 最も最近参照されていないデータを削除.
        if (_recentList.Count == 0) return;
        object data = _recentList[0];
        // Finds the url by reference equality with the oldest object, and breaks right after
        // removing it, before enumeration continues.
        foreach (string key in _dict.Keys)
        {
            if (data == _dict[key])
            {
                _dict.Remove(key);
                break;
            }
        }

        _recentList.RemoveAt(0);
        _dataCount--;
    }

    /// <summary>
    /// キャッシュの賞味期限の情報を更新.
    /// </summary>
    public void SetCacheTimeStamp() {
        _cacheTime = TimeManager.GetNowDateTime();
    }

    /// <summary>
    /// キャッシュの賞味期限が切れている場合にキャッシュを削除する.
    /// </summary>
    /// <returns>The expired cache.</returns>
    public bool clearExpiredCache() {
        DateTime nowTime = TimeManager.GetNowDateTime();
        // Packs year, month, day and hour in base 100. For example, month 3, day 4 and hour 5 add
        // 30405 to year × 1,000,000, so any change of hour changes the value. Until
        // SetCacheTimeStamp runs, _cacheTime holds DateTime's default, so the first call clears
        // the cache.
        long before = _cacheTime.Year * MAX_NUM * MAX_NUM * MAX_NUM + 
                            _cacheTime.Month * MAX_NUM * MAX_NUM + 
                            _cacheTime.Day * MAX_NUM + 
                            _cacheTime.Hour * 1;
        long now = nowTime.Year * MAX_NUM * MAX_NUM * MAX_NUM + 
                            nowTime.Month * MAX_NUM * MAX_NUM + 
                            nowTime.Day * MAX_NUM + 
                            nowTime.Hour * 1;

        if (before != now) {
            // サーバー時刻の「時」が切り変わっていた場合.
            removeCache();
            _cacheTime = nowTime;
            return true;
        }

        return false;

    }
}
