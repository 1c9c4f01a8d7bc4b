/*
 * Collects notices in insertion order as dictionaries with notice_type and notice_data keys;
 * NoticeUserInfo.NoticeInit builds a fresh NoticeDataInfo on each call.
 */
using GameLib;
using System.Collections.Generic;
using UnityEngine;


public class NoticeDataInfo
{
    private List<Dictionary<string, object>> _notice_data = new List<Dictionary<string, object>>();

    public void setNoticeData(int a_type, string a_data)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["notice_type"] = a_type;
        dic["notice_data"] = a_data;
        _notice_data.Add(dic);
    }

    public List<Dictionary<string, object>> getNoticeData()
    {
        // Returns the stored list itself, so changes made by a caller, and any later
        // resetNoticeData, show up in the list that caller holds.
        return _notice_data;
    }

    public void resetNoticeData()
    {
        _notice_data.Clear();
    }
}


public class NoticeUserInfo : MonoBehaviour
{
    public List<Dictionary<string, object>> NoticeInit()
    {
        NoticeDataInfo noticeData = new NoticeDataInfo();
        // Nothing is added before returning, so each call yields a new empty list.
        return noticeData.getNoticeData();
    }
}
