/*
 * Holds the master data for a two-team battle event loaded from meta data, and derives its phase
 * and display times from a start time plus day counts. Setup must run after SetData_fromMetaObj:
 * it parses the comma-separated per-rank act list into _use_act_ary and caches the phase. IsPhase
 * and IsViewBounsPtPhase recompute that cached phase from the current time unless told not to.
 * Phase boundaries count from the exact start time, while the displayed end, entry and
 * battle-start times count from midnight of the start day.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class TeamBtlDataM
{
    //================================================================
    // メンバ変数.
    //================================================================
    private int     _exhibition_id;         // 展示№.
    private string  _name;                  // 展示名.
    private string  _comment;               // 展示説明文.
    private string  _team1_name;            // チーム１名称.
    private string  _team2_name;            // チーム２名称.
    private string  _start_time;            // 開始時間.
    private string  _score_open_time;       // スコア途中経過公開開始時間.
    private int     _entry_day;             // エントリー期間（日数）.
    private int     _btl_day;               // 対戦期間（日数）.
    private int     _reward_day;            // 報酬受取期間（日数）.
    private string  _image;                 // チーム選択ボタン上の説明画像.
    private string  _use_act_list_str;      // 各順位に有効なアクト一覧文字列.
    /// <summary>
    /// Cached by Setup and GetCalcPhase_Update; IsPhase and IsViewBounsPtPhase read it unchanged
    /// when passed false.
    /// </summary>
    private TEAM_BTL_PHASE  _phase;         // 現在の論理上のフェーズ.

    /// <summary>
    /// One slot per TEAM_BTL_RANK value, rebuilt by Setup from _use_act_list_str.
    /// </summary>
    private int[]       _use_act_ary = new int[(int)TEAM_BTL_RANK.NUM];
    private Texture2D   _team_select_image_tex;     // チーム選択ボタン上の説明画像テクスチャ.

    /// <summary>
    /// Hours added to the battle end to get the reward start shown by GetRewardStartTimeStr.
    /// </summary>
    private int     _result_start_offset_hour = 12; // 常設情報として持つべきだが、簡易対応でDBに入れない定義で対応.

    //================================================================
    // public関数(GetterSetter).
    //================================================================
    // 展示会№取得.
    public int GetExhibitionId()
    {
        return _exhibition_id;
    }

    // 展示会名取得.
    public string GetName()
    {
        return _name;
    }

    //  画像URL取得.
    public string  GetImageUrl()
    {
        return _image;
    }

    //================================================================
    // public関数(データアクセス).
    //================================================================
    // DBMETAデータから生成.
    public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
    {
        // Setup must be called afterwards to rebuild _use_act_ary and _phase from the new fields.
        Common.SetMemberValue_fromMetaObj(this, meta_obj);
    }

    // 展示文章取得.
    public string  GetComment()
    {
        return _comment;
    }

    // 選択チーム情報エリアの説明画像パス取得.
    public string  GetTeamSelectImageStr()
    {
        // For example, exhibition id 7 gives "team_btl/0007_team_select.png"; the id is padded to
        // at least four digits.
        return string.Format("team_btl/{0:D4}_team_select.png", _exhibition_id);
    }

    // DL画像設定.
    public void    SetTeamSelectImage(Texture2D tex)
    {
        _team_select_image_tex  = tex;
    }

    // DL画像取得.
    public Texture2D    GetTeamSelectImage()
    {
        return _team_select_image_tex;
    }

    //================================================================
    // public関数(メソッド).
    //================================================================
    // データ読み込み後の情報生成.
    public void    Setup(DateTime now_time)
    {
        // アクト効果情報生成.
        for (int i = 0; i < _use_act_ary.Length; i++)
        {
            // Clears every slot so that ranks missing from the string read as 0.
            _use_act_ary[i]    = 0;
        }

        // For example, "101,102" with three ranks gives [101,102,0], and entries beyond the rank
        // count are dropped. An empty or non-numeric entry makes int.Parse throw.
        string[]    act_ary_list    = _use_act_list_str.Split(new char[]{','});
        for (int i = 0; i < act_ary_list.Length; i++)
        {
            // 指定順位数を飛びだしたら終了.
            if (i >= _use_act_ary.Length)
            {
                break;
            }

            _use_act_ary[i] = int.Parse(act_ary_list[i]);
        }

        _phase  = GetCalcPhase(now_time);
    }

    // 現在指定の時間から算出した展示会フェーズ取得.
    public TEAM_BTL_PHASE   GetCalcPhase(DateTime now_time)
    {
        // 開始前チェック.
        DateTime    tmp_start_time  = TimeManager.String2DateTime2(_start_time);
        // Every end check below uses >=, so a moment exactly at a boundary still counts as the
        // earlier phase.
        if (now_time < tmp_start_time)      // 開始日時以前.
        {
            return TEAM_BTL_PHASE.NONE;     // 準備中.
        }

        // エントリー期間チェック.
        DateTime    tmp_entry_end_time  = tmp_start_time;
        // For example, with a start at 10:00 on day D, 2 entry days, 3 battle days and 1 reward
        // day: ENTRY lasts until D+2 10:00, BTL until D+5 10:00, REWARD until D+6 10:00, and NONE
        // applies after that.
        tmp_entry_end_time  = tmp_entry_end_time.AddDays(_entry_day);
        if (tmp_entry_end_time >= now_time) // エントリー終了日.
        {
            return TEAM_BTL_PHASE.ENTRY;    // エントリー中.
        }

        // 対戦期間チェック.
        DateTime    tmp_btl_end_time    = tmp_entry_end_time;
        tmp_btl_end_time    = tmp_btl_end_time.AddDays(_btl_day);
        if (tmp_btl_end_time >= now_time)   // 対戦期間終了日.
        {
            return TEAM_BTL_PHASE.BTL;      // 対戦中.
        }

        // 報酬受取期間チェック.
        DateTime    tmp_reward_end_time = tmp_btl_end_time;
        tmp_reward_end_time = tmp_reward_end_time.AddDays(_reward_day);
        if (tmp_reward_end_time >= now_time) // 報酬受取期間終了日.
        {
            return TEAM_BTL_PHASE.REWARD;    // 結果待ち中.
        }

        // NONE is returned both before the start and after the reward period, so the phase alone
        // cannot tell these two apart.
        return TEAM_BTL_PHASE.NONE;     // 終了後.
    }

    // 現在の時間から算出した展示会フェーズ取得＆ベースフェーズ更新.
    public TEAM_BTL_PHASE   GetCalcPhase_Update()
    {
        _phase  = GetCalcPhase(TimeManager.GetNowDateTime());
        return _phase;
    }

    // 順位指定の使用可能アクトID取得.
    public int  GetUseAct(TEAM_BTL_RANK rank)
    {
        int index   = (int)rank;
        // An out-of-range rank is clamped, so it returns the first or last slot instead of
        // throwing.
        Common.Clamp(ref index, 0, _use_act_ary.Length - 1);

        return _use_act_ary[index];
    }

    // フェーズ取得.
    public TEAM_BTL_PHASE   GetPhase()
    {
        return _phase;
    }

    // フェーズ判定.
    public bool IsPhase(TEAM_BTL_PHASE phase, bool is_cals_pahse = true)
    {
        // 現在時間でフェーズ情報更新.
        if (is_cals_pahse)
        {
            // By default the cached phase is refreshed from the current time before the
            // comparison.
            GetCalcPhase_Update();
        }

        return _phase == phase;
    }

    // 「自チームへの獲得ＰＴ数表示」を出力するフェーズか判定.
    public bool IsViewBounsPtPhase(bool is_cals_pahse = true)
    {
        // 現在時間でフェーズ情報更新.
        if (is_cals_pahse)
        {
            GetCalcPhase_Update();
        }

        // Only ENTRY and BTL show the team's earned points.
        switch (_phase)
        {
        case TEAM_BTL_PHASE.ENTRY:
        case TEAM_BTL_PHASE.BTL:
            return true;
        default:
            break;
        }

        return false;
    }

    // チーム名称.
    public string   GetTeamName(TEAM_BTL_TEAM_ID team_id)
    {
        switch (team_id)
        {
        case    TEAM_BTL_TEAM_ID.TEAM1:     return _team1_name;
        case    TEAM_BTL_TEAM_ID.TEAM2:     return _team2_name;
        default:
            break;
        }

        // Any other team id gives an empty name.
        return string.Empty;
    }

    //================================================================
    // 日時関連.
    //================================================================

    // 展示会実施日時開始判定用.
    public string GetStartTime()
    {
        return _start_time;
    }

    // 開始日の日時(時間は0時0分0秒）情報.
    private string  tmp_GetStartDayTime()
    {
        string  tmp_start_time  = _start_time;                      // 展示会開始日時.
        // Requires _start_time to have at least eight characters; the rebuilt string goes through
        // the same String2DateTime2 parser as the raw value.
        tmp_start_time  = tmp_start_time.Substring(0, 8) + "000000"; // 時分秒を切り捨て.

        return tmp_start_time;
    }

    // 終了日日時取得.
    private DateTime GetEndTime(bool is_reward_day)
    {
        // セットアップ.
        string  tmp_start_time  = tmp_GetStartDayTime();            // 展示会開始日時.
        // Starts from midnight of the start day, unlike GetCalcPhase, which uses the exact start
        // time.
        DateTime    end_time    = TimeManager.String2DateTime2(tmp_start_time);

        // 各日付を加算.
        end_time    = end_time.AddDays(_entry_day);
        end_time    = end_time.AddDays(_btl_day);

        // 報酬受取期間終了日時か.
        if (is_reward_day)
        {
            end_time    = end_time.AddDays(_reward_day);
        }

        return end_time;
    }

    // 終了日日時文字取得.
    public string GetEndTimeStr(bool is_reward_day)
    {
        // 終了日取得.
        DateTime    tmp_end_time    = GetEndTime(is_reward_day);

        // 終了時刻の1秒前を表示.
        tmp_end_time    = tmp_end_time.AddSeconds(-1.0);
        
        // テキスト生成.
        return (tmp_end_time).ToString("MM/dd HH:mm");
    }

    // 開始日日時文字取得.
    public string   GetStartTimeStr(string format)
    {
        return TimeManager.String2DateTime2(_start_time).ToString(format);
    }

    // エントリー終了日時文字取得.
    public string   GetEntryEndTimeStr(string format)
    {
        // セットアップ.
        string  tmp_start_time  = tmp_GetStartDayTime();            // 展示会開始日時.
        DateTime    end_time    = TimeManager.String2DateTime2(tmp_start_time);

        // 各日付を加算.
        end_time    = end_time.AddDays(_entry_day);

        // One second back, as in GetEndTimeStr, so the last moment of entry is shown rather than
        // the next day's midnight.
        end_time    = end_time.AddSeconds(-1.0);
        
        // テキスト生成.
        return (end_time).ToString(format);
    }

    // 対戦開始日時文字取得.
    public string   GetBtlStartTimeStr(string format)
    {
        // セットアップ.
        string  tmp_start_time  = tmp_GetStartDayTime();            // 展示会開始日時.
        DateTime    btl_start_time  = TimeManager.String2DateTime2(tmp_start_time);

        // 各日付を加算.
        btl_start_time  = btl_start_time.AddDays(_entry_day);
        
        // テキスト生成.
        return (btl_start_time).ToString(format);
    }

    // 結果反映開始日日時文字取得.
    public string   GetRewardStartTimeStr(string format)
    {
        // 終了日取得.
        DateTime    tmp_end_time    = GetEndTime(false);

        // For example, a battle end at D+5 00:00 with the default offset gives D+5 12:00.
        tmp_end_time    = tmp_end_time.AddHours(_result_start_offset_hour);

        return (tmp_end_time).ToString(format);
    }

    // スコア公開日時文字取得.
    public string   GetScoreOpenTimeStr(string format)
    {
        return TimeManager.String2DateTime2(_score_open_time).ToString(format);
    }

    //--------------------
    // スコア公開チェック.
    //--------------------
    public bool IsScoreOpen()
    {
        // Without a configured open time, scores are treated as always open.
        if (string.IsNullOrEmpty(_score_open_time))
        {
            return true;
        }

        DateTime    open_time   = TimeManager.String2DateTime2(_score_open_time);
        DateTime    now_time    = TimeManager.GetNowDateTime();

        if (now_time >= open_time)
        {
            return true;
        }

        return false;
    }
}
