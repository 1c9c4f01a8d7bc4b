using UnityEngine;

/// <summary>
/// 解放条件
/// </summary>
public enum DIVISION_UNLOCK_TYPE
{
    /// <summary>
    /// NONE is given 0, so an unset or default value reads as having no unlock condition.
    /// </summary>
    NONE          = 0, // なし
    ALWAYS_OPEN   = 1, // 常時解放
    EVENT_POINT   = 2, // イベントポイント表彰
    DIVISION_CLEAR= 3, // 指定の区画に挑む事で解禁
}
