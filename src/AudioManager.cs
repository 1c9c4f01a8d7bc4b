/*
 * Plays background music (BGM), sound effects (SE) and character voices through an
 * AudioManagerAndroid backend held in a static field, with static entry points that forward to the
 * singleton instance. SE and voices are tracked as AudioSourceEx records in _audio_sources, each
 * pointing at a native resource id cached by name in per-kind dictionaries, and Update drops
 * records whose sound has ended, which runs their callbacks. BGM changes go through StartLoad_Bgm
 * and a coroutine that waits for the native load, fades the current track out and the new one in,
 * using a serial number to cut off stale fades. Volume and mute settings live in static fields
 * read once from game local data, and EndSence fades voices and SE while blocking new playback.
 * Initialize must run before setupEmbeddedAudio, which creates the containers and turns on Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using GameLib;

/// <summary>
/// AudioManager
/// </summary>
public class AudioManager : SingletonMonoBehaviour2<AudioManager>
{
    //  Constants
    private static readonly int MAX_SE = 10;
    /// <summary>
    /// Cap on voice sources that GetSoundVoiceSource will create; MAX_SE plays the same role for SE
    /// in PlaySoundSe.
    /// </summary>
    private static readonly int MAX_VOICE = 5;

    //  Public Variables
    private static bool _init_volume = false;
    private static float _volume_bgm = 0.0f;
    private static float _volume_se = 0.0f;
    private static float _volume_voice = 0.0f;
    private static bool _mute_bgm = false;
    private static bool _mute_se = false;
    private static bool _mute_voice = false;
    /// <summary>
    /// True only while EndSceneCoroutine runs; PlaySe, PlayBgm and PlayVoice return without playing
    /// while it is set.
    /// </summary>
    private static bool _is_end_scene = false;

    public static bool IsEndScene { get { return _is_end_scene; } }

    /// <summary>
    /// Single record for the current BGM; its _volume is stepped by the fade coroutine and its
    /// _name is set only after a fade-in finishes.
    /// </summary>
    AudioSourceEx _bgm_source = null;
    /// <summary>
    /// Registry of live SE and voice records; entries leave through RemoveAudioSource,
    /// UnloadSePrivate or Reset.
    /// </summary>
    List<AudioSourceEx> _audio_sources = null;



    /// <summary>
    /// These three map a sound name to the native resource id returned by AddBGM, AddSE or
    /// AddVoice; voice keys are the eight-digit character and voice number string.
    /// </summary>
    Dictionary<string, int> _bgm_dict2 = null;
    Dictionary<string, int> _se_dict2 = null;
    Dictionary<string, int> _voice_dict2 = null;
    /// <summary>
    /// Set by setupEmbeddedAudio; until then Update returns at once because _audio_sources does not
    /// exist yet.
    /// </summary>
    bool _isSetuped = false;

    /// <summary>
    /// Name handed to PlaySoundBgm; cleared by StopSoundBgm, which copies it into _bgm_prev_name
    /// for RestartSoundBgm.
    /// </summary>
    string _bgm_playing_name;
    string _bgm_prev_name;
    /// <summary>
    /// Latest requested BGM name (null means stop); _bgm_play is the copy the running coroutine
    /// acts on.
    /// </summary>
    string _bgm_load_name;
    string _bgm_play;

    float _bgm_play_fade;
    bool _bgm_loop = true;

    int _bgm_ctrl_index;
    /// <summary>
    /// True from StartLoad_Bgm until the native load reports completion in sub_func_load_bgm.
    /// </summary>
    bool _loading_bgm;

    /// <summary>
    /// Name that was being loaded when a newer request arrived; non-empty means one reload is
    /// already pending.
    /// </summary>
    string _reload_prev_name = string.Empty;
    bool _reloading_bgm;
    /// <summary>
    /// Raised by every sub_func_load_bgm start; a fade-in stops early when the value no longer
    /// matches its own copy.
    /// </summary>
    int _bgm_load_serial;

    /// <summary>
    /// Bookkeeping record for one sound: kind, group, name, volume, completion callback and native
    /// resource id; playback itself stays in the native backend.
    /// </summary>
    class AudioSourceEx
    {
        public enum STATE
        {
            NONE = -1,
            PLAY,
            FADE_OUT,
        }

        public enum TYPE
        {
            NONE = -1,
            BGM,
            SE,
            VOICE,
        }

        public TYPE _type = TYPE.NONE;
        /// <summary>
        /// _state and the STATE values are not read by the methods shown here.
        /// </summary>
        public STATE _state = STATE.NONE;

        public string _group;
        public string _name;
        public float _volume = 1.0f;
        public bool _built_in;
        public System.Action _callbak;
        public int _resourceId = -1;
        /// <summary>
        /// False while a voice waits in PlayVoiceSub for loading; GetSoundVoiceSource and Update
        /// treat a record as started only once this is true.
        /// </summary>
        public bool _isPlay = false;

        private System.Object _sorce_obj;

        public AudioSourceEx(TYPE a_type)
        {
            _type = a_type;
        }


        public void SetBaseAudioSource(System.Object sorce_obj)
        {
            _sorce_obj = sorce_obj;
        }

        /// <summary>
        /// Returns the stored object; the parameter is not used.
        /// </summary>
        public System.Object GetBaseAudioSource(System.Object sorce_obj)
        {
            return _sorce_obj;
        }

        public void SetNameSe(string a_se_name)
        {
            _name = a_se_name;
        }
        public void SetNameVoice(int a_chara_id, int a_voice_no)
        {
            // Builds the same key as PlaySoundVoice: character 12, voice 3 gives "00120003".
            _name = string.Format("{0:D4}{1:D4}", a_chara_id, a_voice_no);
        }

        public void Remove()
        {
        }

        /// <summary>
        /// Asks the native backend by resource id; BGM and NONE records always answer false here.
        /// </summary>
        public bool IsPlaying()
        {
            AudioManager am = AudioManager.GetInstance();
            if (this._type == TYPE.SE)
            {
                return am.IsPlayingSE(_resourceId);
            }
            else if (this._type == TYPE.VOICE)
            {
                return am.IsPlayingVoice(_resourceId);
            }

            return false;
        }
    }

    /// <summary>
    /// Maps a screen key to a BGM resource name such as "bgm_0001"; a null value names no track for
    /// that screen.
    /// </summary>
    public static Dictionary<string, string> BGM_LIST = new Dictionary<string, string>
    {
        {"_common", null},                  //  共通BGM
	    {"adv_scenario", null},             //  アドベンチャー
        {"caution", null},                  //  注意画面
        {"challenge", "bgm_0001"},          //  チャレンジ
        {"chara", "bgm_0015"},              //  選手カード詳細
        {"chara_list", "bgm_0001"},         //  選手カード一覧
        {"condition", "bgm_0001"},          //  状態一覧
        {"downloading", null},              //  ダウンロード画面
        {"friend", "bgm_0001"},             //  フレンド
        {"game_record", "bgm_0001"},        //  試合履歴
        {"league", "bgm_0002"},             //  リーグ戦 
        {"league_exhibition", "bgm_0002"},  //  交流戦
        {"league_game2",   null           },  //! リーグ戦試合
        {"league_game_halftime", "bgm_0006"},    //  リーグ戦　試合　ハーフタイム
        {"league_result", "bgm_0006"},           //  リーグ戦　結果
        {"league_game_skip", "bgm_0006"},        //  リーグ戦　試合　スキップ

        {"manage", "bgm_0001"},             //  監督画面
        {"ownerroom", "bgm_0001"},          //  オーナールーム画面
        {"ownerroom_v5", "bgm_0001"},       //  オーナールーム画面v5以降 

        {"players_book", "bgm_0015"},       //  選手図鑑
        {"present", "bgm_0001"},            //  プレゼント
        {"ranking", "bgm_0021"},            //  ランキング
        {"ranking_chara", "bgm_0021"},            //  ランキング
        {"ranking_event", "bgm_0021"},            //  ランキング
        {"ranking_user", "bgm_0021"},            //  ランキング
        {"ranking_winpoint", "bgm_0021"},            //  ランキング
        {"scenario_select", "bgm_0001"},    //  シナリオ選択画面
        {"scout", "bgm_0001"},              //  スカウト
        {"scout_result_0505", "bgm_0001"},  //  スカウト結果-0505
        {"scout_shiratori", "bgm_0030"},    //  スカウト白鳥

        {"shop", "bgm_0003"},               //  ショップ
        {"team_edit", "bgm_0021"},          //  選手編成
        {"title", "bgm_0005"},              //  タイトル
        {"treatment", "bgm_0003"},          //  治療
        {"tutorial_chara", "bgm_0001"},
        {"valsatia", "bgm_0001"},          //  ビビットボード
        {"valsatia_list", "bgm_0001"},          //  ビビットボード
        {"vote", "bgm_0001"},               //  得票数
        {"ranking_vote", "bgm_0001"},      //  得票数ランキング

		{"league2_select", "bgm_0002"},  		//リーグ2試合選択
		{"league2_result", "bgm_0006"},			//リーグ2試合結果
	};

    //  Public Function

    public static void SuspendLoopSe()
    {
        // Takes a snapshot of every looping SE before stopping them, because StopSe reaches
        // StopSEPrivate, which removes entries from _playing_loop_se and would break an
        // enumeration over it.
        _suspend_loop_se = new List<SUSPEND_SE_DATA>();
        foreach (AudioSourceEx source in _playing_loop_se.Values)
        {
            SUSPEND_SE_DATA data = new SUSPEND_SE_DATA();
            data._name = source._name;
            data._group = source._group;
            data._callback = source._callbak;
            _suspend_loop_se.Add(data);
        }
        foreach (SUSPEND_SE_DATA s in _suspend_loop_se)
        {
            // Stops by name, which also removes the record and runs its callback through
            // RemoveAudioSource.
            StopSe(s._name);
        }
    }
    /// <summary>
    /// Replays each suspended SE as a loop with its saved group and callback; calling it with
    /// nothing suspended does nothing, and the list is dropped afterwards so a second call is also
    /// a no-op.
    /// </summary>
    public static void ResumeLoopSe()
    {
        if (_suspend_loop_se != null)
        {
            foreach (SUSPEND_SE_DATA data in _suspend_loop_se)
            {
                PlaySe(data._name, data._group, true, data._callback);
            }
            _suspend_loop_se.Clear();
            _suspend_loop_se = null;
        }
    }


    /// <summary>
    /// Returns a new list holding the matching records, so callers may remove records from
    /// _audio_sources while they walk it; a null group matches every group, and null comes back
    /// only when there is no instance.
    /// </summary>
    private static List<AudioSourceEx> GetAudioSourceList(AudioSourceEx.TYPE a_type, string a_group = null)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            List<AudioSourceEx> list = new List<AudioSourceEx>();
            foreach (AudioSourceEx s in am._audio_sources)
            {
                if (s._type != a_type)
                {
                    continue;
                }
                if (a_group != null && s._group != a_group)
                {
                    continue;
                }
                list.Add(s);
            }
            return list;
        }
        return null;
    }

    /// <summary>
    /// Unregisters a record and stops its sound; a record not in _audio_sources is ignored, so a
    /// second call for the same record does nothing.
    /// </summary>
    private static void RemoveAudioSource(AudioSourceEx a_source, bool isRelease = true)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am == null)
        {
            return;
        }

        if (!am._audio_sources.Contains(a_source))
        {
            return;
        }

        //  SEはメモリリソースをリリースしない
        if (a_source._type == AudioSourceEx.TYPE.VOICE && isRelease)
        {
            //  声のリソースのリリース
            am.ReleaseVoice(a_source);
        }
        // The record leaves the registry before its callback runs, so the callback no longer finds
        // it through GetAudioSourceList.
        am._audio_sources.Remove(a_source);

        if (a_source._callbak != null)
        {
            a_source._callbak();
        }

        // Native playback is stopped after the callback; the BGM case stops the current BGM
        // entirely.
        a_source.Remove();
        switch (a_source._type)
        {
            case AudioSourceEx.TYPE.SE:
                am.StopSEPrivate(a_source._resourceId);
                break;

            case AudioSourceEx.TYPE.VOICE:
                am.StopVoicePrivate(a_source._resourceId);
                break;

            case AudioSourceEx.TYPE.BGM:
                am.StopSoundBgm();
                break;
        }
    }

    /// <summary>
    /// Loading is keyed by name and skipped if the name is already cached; PlaySe only plays names
    /// loaded this way or by setupEmbeddedAudio.
    /// </summary>
    public static void LoadSe(string a_se_name)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            am.LoadSePrivate(a_se_name);
        }
    }

    /// <summary>
    /// Releases the native SE and drops its records without running their callbacks.
    /// </summary>
    public static void UnloadSe(string a_se_name)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            am.UnloadSePrivate(a_se_name);
        }
    }

    /// <summary>
    /// 効果音の再生
    /// </summary>
    public static void PlaySe(string a_se_name, string a_group = null, bool a_loop = false, System.Action a_callback = null)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            if (_is_end_scene)
            {
                //  次のシーンに変る時には、SEは再生しない
                return;
            }
            am.PlaySoundSe(a_se_name, a_group, a_loop, a_callback);
        }
    }
    /// <summary>
    /// 効果音の停止
    /// </summary>
    public static void StopSe(string a_se_name = null)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            am.StopSoundSe(a_se_name);
        }
    }
    /// <summary>
    /// 効果音の停止
    /// </summary>
    public static void StopSeGroup(string a_se_group = null)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            am.StopSoundSeGroup(a_se_group);
        }
    }
    /// <summary>
    /// 効果音の再生チェック
    /// </summary>
    public static bool IsPlaySe(string a_se_name = null)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            return am.IsPlaySoundSe(a_se_name);
        }
        return false;
    }

    //  BGM

    /// <summary>
    /// BGMの再生
    /// </summary>
    public static void PlayBgm(string a_bgm_name, float a_fade = 0.0f, bool a_loop = true)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            if (_is_end_scene)
            {
                //  次のシーンに変る時には、BGMは再生しない
                return;
            }
            am.StartLoad_Bgm(a_bgm_name, a_fade, a_loop);
        }
    }
    /// <summary>
    /// BGMの停止
    /// </summary>
    public static void StopBgm(float a_fade = 0.0f)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            am.StartLoad_Bgm(null, a_fade);
        }
    }
    /// <summary>
    /// 再生しているBGM名称取得
    /// </summary>
    public static string GetPlayBgm()
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            return am.GetPlaySoundBgm();
        }
        return string.Empty;
    }
    /// <summary>
    /// BGMの再生チェック
    /// </summary>
    public static bool IsPlayBgm()
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            return am.IsPlaySoundBgm();
        }
        return false;
    }

    /// <summary>
    /// True while a requested BGM file is still being loaded natively.
    /// </summary>
    public static bool IsLoadingBgm()
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            return am._loading_bgm;
        }
        return false;
    }

    //  声
    /// <summary>
    /// 声の再生
    /// </summary>
    public static bool PlayVoice(int a_chara_id,int a_voice_no, string a_group = null, bool a_overwrite = true, System.Action a_callback = null,int costume_id = 0)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            if (_is_end_scene)
            {
                //  次のシーンに変る時には、声は再生しない
                return false;
            }

            return am.PlaySoundVoice(a_chara_id,a_voice_no, a_group, a_overwrite, a_callback, costume_id);

        }
        return false;
    }
    /// <summary>
    /// 声の停止
    /// </summary>
    public static void StopVoice(int a_chara_id = -1,int a_voice_no = -1)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            am.StopSoundVoice(a_chara_id,a_voice_no);
        }
    }

    /// <summary>
    /// 再生中の声を停止
    /// </summary>
    public static void StopVoiceGroup(string a_group)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            am.StopSoundVoiceGroup(a_group);
        }
    }
    /// <summary>
    /// 声の再生チェック
    /// </summary>
    public static bool IsPlayVoice(int a_chara_id = -1,int a_voice_no = -1)
    {
        return false;
    }

    /// <summary>
    /// 声の再生チェック
    /// </summary>
    public static bool IsPlayVoiceGroup(string a_group)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            return am.IsPlaySoundVoiceGroup(a_group);
        }
        return false;
    }

    //	ここから下は最初のシーンが始まるまでに一回だけ初期化してください

    public static void InitAudioVolume()
    {
        if (_init_volume)
        {
            return;
        }
        _volume_bgm = GameMgr.GetInstance().Loacl_data._volume_bgm;
        _volume_se = GameMgr.GetInstance().Loacl_data._volume_se;
        _volume_voice = GameMgr.GetInstance().Loacl_data._volume_voice;
        _mute_bgm = GameMgr.GetInstance().Loacl_data._mute_bgm;
        _mute_se = GameMgr.GetInstance().Loacl_data._mute_se;
        _mute_voice = GameMgr.GetInstance().Loacl_data._mute_voice;

        _init_volume = true;
    }

    //	音量の取得
    public static float GetBGM_Volume()
    {
        return _volume_bgm;
    }
    public static float GetSE_Volume()
    {
        return _volume_se;
    }
    public static float GetVOICE_Volume()
    {
        return _volume_voice;
    }


    //	音量の設定
    public static void SetBGM_Volume(float a_volume_level)
    {
        if (_volume_bgm != a_volume_level)
        {
            _volume_bgm = a_volume_level;
            AudioManager am = AudioManager.GetInstance();
            if (am != null)
            {
                am.SetVolumeSoundBgm(a_volume_level);
            }
        }
    }
    public static void SetSE_Volume(float a_volume_level)
    {
        _volume_se = a_volume_level;
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            am.SetVolumeSoundSe(a_volume_level);
        }
    }
    public static void SetVOICE_Volume(float a_volume_level)
    {
        _volume_voice = a_volume_level;
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            am.SetVolumeSoundVoice(a_volume_level);
        }
    }


    //	ミュートかどうかを取得する
    public static bool GetBGM_Mute()
    {
        return _mute_bgm;
    }
    //	ミュートのON/OFFを設定する
    public static void SetBGM_Mute(bool a_mute)
    {
        if (_mute_bgm != a_mute)
        {
            _mute_bgm = a_mute;
            AudioManager am = AudioManager.GetInstance();
            if (am != null)
            {
                am.SetMuteSoudBgm(a_mute);
            }
        }
    }
    //	ミュートかどうかを取得する
    public static bool GetSE_Mute()
    {
        return _mute_se;
    }
    //	ミュートのON/OFFを設定する
    public static void SetSE_Mute(bool a_mute)
    {
        _mute_se = a_mute;
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            am.SetMuteSoudSe(a_mute);
        }
    }
    //	ミュートかどうかを取得する
    public static bool GetVOICE_Mute()
    {
        return _mute_voice;
    }
    //	ミュートのON/OFFを設定する
    public static void SetVOICE_Mute(bool a_mute)
    {
        _mute_voice = a_mute;
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            am.SetMuteSoudVoice(a_mute);
        }
    }

    //	フェードアウトしつつ、次のシーンに行かれてはこまるので
    //	ここから指定するようにします
    public static void EndSence(float a_fade_sec = 2.0f)
    {
        AudioManager am = AudioManager.GetInstance();
        if (am != null)
        {
            am.StartCoroutine(EndSceneCoroutine(a_fade_sec));
        }
    }
    /// <summary>
    /// Fades voice and SE record volumes linearly to zero over a_fade_sec, then stops and removes
    /// them, then waits while SE still plays before lifting the end-of-scene block.
    /// </summary>
    private static IEnumerator EndSceneCoroutine(float a_fade_sec = 2.0f)
    {
        _is_end_scene = true;

        float start_time = Time.time;
        float end_time = a_fade_sec;

        bool loop;
        do
        {
            // Elapsed time is capped at the fade length, so the lerp factor ends at exactly 1.
            float time = Mathf.Min(end_time, (Time.time - start_time).ToRoundUp(4));

            //  ボイスのフェード
            float volume_voice = Mathf.Lerp(_volume_voice, 0.0f, time / end_time);
            List<AudioSourceEx> voice_list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.VOICE);
            // An empty list counts as already stopped for this kind.
            bool voice_stop = (voice_list.Count <= 0);
            for (int i = 0; i < voice_list.Count; ++i)
            {
                voice_list[i]._volume = volume_voice;
                if (volume_voice <= 0.0f)
                {
                    AudioManager.instance.StopVoicePrivate(voice_list[i]._resourceId);
                    AudioManager.RemoveAudioSource(voice_list[i]);
                    voice_stop = true;
                }
            }

            //  SE
            float volume_se = Mathf.Lerp(_volume_se, 0.0f, time / end_time);
            List<AudioSourceEx> se_list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.SE);
            bool se_stop = (se_list.Count <= 0);
            for (int i = 0; i < se_list.Count; ++i)
            {
                se_list[i]._volume = volume_se;
                if (volume_se <= 0.0f)
                {
                    AudioManager.instance.StopSEPrivate(se_list[i]._resourceId);
                    AudioManager.RemoveAudioSource(se_list[i]);
                    voice_stop = true;
                }
            }
            //  BGMの不要な膨大な領域使用の対応のため、「終了」シーン中の BGMのフェードは切った
            loop = !(voice_stop && se_stop);

            yield return 0;

        } while (loop);


        //  交流戦のBGM停止待ち対策で、ボイスの停止待ち
        while (IsPlayVoice())
        {
            yield return 0;
        }
        while (IsPlaySe())
        {
            yield return 0;
        }

        // Clearing the flag lets PlaySe, PlayBgm and PlayVoice work again.
        _is_end_scene = false;
    }
    //-------------------------------------
    public static string GetAudioFileExtension()
    {
        // Every BGM and SE path built below ends with this extension.
        return ".ogg";
    }
    /// <summary>
    /// Builds the local install path, for example "bgm_0005" becomes the path for "bgm/bgm_0005"
    /// plus ".ogg".
    /// </summary>
    private static string GetBGMFilePath(string bgmName)
    {
        string dir = string.Empty;

        string extension = AudioManager.GetAudioFileExtension();

        if (bgmName == "bgm_0005") {
            dir = Common.GetLocalInstallFilePath("bgm/" + bgmName);
        } else {
            dir = Common.GetLocalInstallFilePath("bgm/" + bgmName);
        }

        return dir + extension;
    }
    //-------------------------------------
    private static string GetSEFilePath(string seName)
    {
        string dir = string.Empty;

        string extension = AudioManager.GetAudioFileExtension();

        //  Bootファイルと一緒に入っている効果音
        if (seName == "se_0001" || seName == "se_0002")
        {
            dir = Common.GetLocalInstallFilePath("se/" + seName);
        }
        // se_0001は今までRawファイルで扱っていました。しかし容量削減のためoggファイルへ変更
        else {
            dir = Common.GetLocalInstallFilePath("se/" + seName);
        }

        return dir + extension;
    }

    /// <summary>
    /// Queries the native backend by the id stored in the record; AudioSourceEx.IsPlaying calls
    /// this.
    /// </summary>
    public bool IsPlayingSE(int seId)
    {
        return _audioAndroidObj.IsSEPlaying(seId);
    }

    public bool IsPlayingVoice(int voiceId)
    {
        return _audioAndroidObj.IsVoicePlaying(voiceId);
    }

    #region androidでサンプルを使っていない音声ファイルのテストをするとき、ここにファイル名を追加すればロードされるようになります。
    /// <summary>
    /// Resets an existing instance, reads the volume settings once, then creates and sets up the
    /// native backend; setupEmbeddedAudio depends on the backend created here.
    /// </summary>
    public static void Initialize()
    {
        if(instance != null)
            instance.Reset();
        InitAudioVolume();
        _audioAndroidObj = new AudioManagerAndroid();
        _audioAndroidObj.setup( GameMgr.GetInstance().GetSystemMonobehaviour() );
    }

    /// <summary>
    /// Relative paths, without extension, of the audio files listed as shipped inside the app.
    /// </summary>
    public static List<string> GetEmbeddedAudioList()
    {
        List<string> l = new List<string>();

        l.Add("bgm/bgm_0005");    //  タイトル

        l.Add("se/se_0001");    //  不明
        l.Add("se/se_0002");    //  不明

        l.Add("voice/00000000");    //  無音

        return l;
    }

    /// <summary>
    /// Creates the record containers and dictionaries, then registers the two built-in SE files;
    /// false only when both AddSE calls return -1, in which case the containers exist but
    /// _isSetuped stays false.
    /// </summary>
    public bool setupEmbeddedAudio()
    {
        _bgm_source = new AudioSourceEx(AudioSourceEx.TYPE.BGM);
        _audio_sources = new List<AudioSourceEx>();

        _bgm_dict2 = new Dictionary<string, int>();
        _se_dict2 = new Dictionary<string, int>();
        _voice_dict2 = new Dictionary<string, int>();

        int id1, id2;

        string file1 = GetSEFilePath("se_0001");
        string file2 = GetSEFilePath("se_0002");

        id1 = _audioAndroidObj.AddSE(file1);
        id2 = _audioAndroidObj.AddSE(file2);

        if (id1 == -1 && id2 == -1)
        {
            return false;
        }
        Common.Log2("se setup End", 1);
        // An id of -1 from a single failed AddSE is still stored under its name.
        _se_dict2["se_0001"] = id1;
        _se_dict2["se_0002"] = id2;

        //	この時点で読んじゃうとタイトルで一セット聞こえてしまうんです
        //	フラグつくってドラゴン
        _isSetuped = true;

        return true;
    }
    /// <summary>
    /// Loads two more SE names into the cache after installation.
    /// </summary>
    public void setupAfterInstall()
    {
        //	セットアップ終了
        LoadSe("se_0003");
        LoadSe("se_0050");
    }

    /// <summary>
    /// True when the native backend reports that pending loads are complete.
    /// </summary>
    public bool IsLoadingEnd()
    {
        return _audioAndroidObj.isLoadCmp();
    }

    public void DebugLog()
    {
        _audioAndroidObj.DebugLog();
    }


#endregion

    #region サウンド初期化周りの処理

    /// <summary>
    /// Stops BGM and releases every cached BGM, SE and voice resource, emptying all three
    /// dictionaries and the record list.
    /// </summary>
    public void Reset()
    {
        //  BGM
        StopSoundBgm();

        Dictionary<string, int>.KeyCollection _bgm_keys = _bgm_dict2.Keys;

        foreach (string bgmName in _bgm_keys)
        {
            int id = _bgm_dict2[bgmName];
            _audioAndroidObj.ReleaseBGM(id);
        }
        _bgm_dict2.Clear();

        //  SE
        List<AudioSourceEx> se_list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.SE);

        // RemoveAudioSource runs each record's callback; for voices it also releases the resource
        // and removes the key, so the later voice dictionary loop only sees the rest.
        foreach (AudioSourceEx s in se_list)
        {
            StopSEPrivate(s._resourceId);
            RemoveAudioSource(s);
        }

        //  Voice
        List<AudioSourceEx> voice_list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.VOICE);

        foreach (AudioSourceEx s in voice_list)
        {
            StopVoicePrivate(s._resourceId);
            RemoveAudioSource(s);
        }

        //  SourceEx
        _audio_sources.Clear();


        //  SE
        Dictionary<string, int>.KeyCollection _se_keys = _se_dict2.Keys;

        foreach (string seName in _se_keys)
        {
            int id = _se_dict2[seName];
            _audioAndroidObj.ReleaseSE(id);
        }
        _se_dict2.Clear();

        //  Voice
        Dictionary<string, int>.KeyCollection _voice_keys = _voice_dict2.Keys;

        foreach (string seName in _voice_keys)
        {
            int id = _voice_dict2[seName];
            _audioAndroidObj.ReleaseVoice(id);
        }
        _voice_dict2.Clear();
    }

    public void AddSoundSe(AudioClip c)
    {
    }

    public void RevemoSoundSe_LeagueSe()
    {
    }

    #endregion

    #region SE関係

    /// <summary>
    /// A name already in the cache returns at once, so loading the same SE twice keeps the first
    /// id.
    /// </summary>
    private void LoadSePrivate(string se_name)
    {
        if (_se_dict2.ContainsKey(se_name))
        {
            return;
        }
        string file = GetSEFilePath(se_name);

        int id = _audioAndroidObj.AddSE(file);

        _se_dict2[se_name] = id;
    }

    /// <summary>
    /// Unknown names are ignored; the native SE is released before its records are dropped.
    /// </summary>
    private void UnloadSePrivate(string se_name)
    {
        if (!_se_dict2.ContainsKey(se_name))
        {
            return;
        }
        int id = _se_dict2[se_name];
        _audioAndroidObj.ReleaseSE(id);
        _se_dict2.Remove(se_name);

        // 再生中のsource を開放する
        List<AudioSourceEx> list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.SE);
        foreach (AudioSourceEx source in list)
        {
            if (source._name != se_name)
            {
                continue;
            }
            _audio_sources.Remove(source);
        }
    }

    /// <summary>
    /// Copies the keys first because UnloadSe removes entries from _se_dict2 during the loop.
    /// </summary>
    private void UnloadAllSePrivate()
    {
        List<string> list = new List<string>();
        Dictionary<string, int>.KeyCollection _se_keys = _se_dict2.Keys;
        foreach (string se_name in _se_keys)
        {
            list.Add(se_name);
        }
        foreach (string name in list)
        {
            UnloadSe(name);
        }
    }

    /// <summary>
    /// Reuses the record for this name if one exists; otherwise a new record is made unless MAX_SE
    /// (10) SE records are already registered, in which case nothing plays.
    /// </summary>
    private void PlaySoundSe(string se_name, string a_group = null, bool a_loop = false, System.Action a_callback = null)
    {
        if (!_se_dict2.ContainsKey(se_name))
        {
            // se 読み込んでいない場合は再生しない
            return;
        }

        int id = _se_dict2[se_name];

        AudioSourceEx source = null;

        List<AudioSourceEx> list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.SE);
        // If several records share the name, the last one in the list is used.
        foreach (AudioSourceEx s in list)
        {
            if (s._name != se_name)
            {
                continue;
            }
            source = s;
        }

        if (source == null)
        {
            if (list.Count >= MAX_SE)
            {
                Common.Log2("SE AudioSource is full",1);
                return;
            }
            source = new AudioSourceEx(AudioSourceEx.TYPE.SE);
            _audio_sources.Add(source);
        }
        else
        {
            //  すでに再生中
            if (a_loop)
            {
                //  再生中でループ指定の場合は何もしてはいけない。
                return;
            }

            // A non-looping replay of the same name stops and unregisters the old source, then
            // registers that object again for reuse and adds it to _playing_loop_se again if it loops.
            StopSEPrivate(source._resourceId);
            RemoveAudioSource(source);
            _audio_sources.Add(source);
        }

        source.SetNameSe(se_name);
        source._type = AudioSourceEx.TYPE.SE;
        source._group = (a_group != null) ? a_group : "system";
        source._callbak = a_callback;

        float volume = GetVolumeSoundSE();
        // The volume is the stored SE level, or 0 when SE is muted, for example 0.7 stays 0.7
        // unless muted.
        _audioAndroidObj.PlaySE(id, volume, a_loop);
        source._name = se_name;
        source._volume = volume;
        source._resourceId = id;
        source._isPlay = true;

        // Looping SE is indexed by resource id so SuspendLoopSe can find it; StopSEPrivate removes
        // the entry.
        if (a_loop)
        {
            _playing_loop_se.Add(source._resourceId, source);
        }
    }

    /// <summary>
    /// Stops the native SE and removes it from the loop index if it was there.
    /// </summary>
    private void StopSEPrivate(int seId)
    {
        _audioAndroidObj.StopSE(seId);
        if (_playing_loop_se.ContainsKey(seId))
        {
            _playing_loop_se.Remove(seId);
        }
    }

    /// <summary>
    /// With a name, a record is kept only if it is playing, has a resource id and has a different
    /// name; records that have ended or have no id are stopped regardless of name.
    /// </summary>
    public void StopSoundSe(string a_se_name = null)
    {
        List<AudioSourceEx> list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.SE);

        foreach (AudioSourceEx s in list)
        {
            if (!string.IsNullOrEmpty(a_se_name))
            {
                if (s.IsPlaying() && s._resourceId != -1 && s._name != a_se_name)
                {
                    continue;
                }
            }

            StopSEPrivate(s._resourceId);
            RemoveAudioSource(s);
        }
    }
    
    /// <summary>
    /// With a group, records are kept only if playing, with an id and a non-null group that
    /// differs; records with a null group are stopped too.
    /// </summary>
    public void StopSoundSeGroup(string a_se_group = null)
    {
        List<AudioSourceEx> list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.SE);

        foreach (AudioSourceEx s in list)
        {
            if (!string.IsNullOrEmpty(a_se_group))
            {
                if (s.IsPlaying() && s._resourceId != -1 && s._group != null && s._group != a_se_group)
                {
                    continue;
                }
            }

            StopSEPrivate(s._resourceId);
            RemoveAudioSource(s);
        }
    }

    public bool IsPlaySoundSe(string a_se_name = null)
    {
        List<AudioSourceEx> list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.SE);
        foreach (AudioSourceEx s in list)
        {
            if (!string.IsNullOrEmpty(a_se_name))
            {
                if (s._name == a_se_name && s.IsPlaying())
                {
                    return true;
                }
            }
            else
            {
                if (s.IsPlaying())
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void SetVolumeSoundSe(float a_volume_level)
    {
    }

    public void SetMuteSoudSe(bool a_mute)
    {
    }

    /// <summary>
    /// Mute wins over the stored level.
    /// </summary>
    private float GetVolumeSoundSE()
    {
        float volume = _volume_se;
        if (_mute_se)
        {
            volume = 0.0f;
        }
        return volume;

    }

    #endregion

    #region ボイス
    /// <summary>
    /// 声 (複数個読み込みセットアップしておき再生しているのを停止して再生する)
    /// </summary>
    /// <param name="a_chara_id"></param>
    /// <param name="a_overwrite">重複を上書きするかどうか</param>
    /// <param name="a_callback">コールバック</param>
    public bool PlaySoundVoice(int a_chara_id, int a_voice_no, string a_group, bool a_overwrite, System.Action a_callback, int costume_id)
    {
        // A character with no cached voice data returns false before any loading.
        if (!GameAssetMgr.IsChaceVoiceExists(a_chara_id))
        {
            return false;
        }

        int id = -1;

        // Same eight-digit key as SetNameVoice and StopSoundVoice, e.g. character 5, voice 120
        // gives "00050120".
        string key = string.Format("{0:D4}{1:D4}", a_chara_id, a_voice_no );
        if (_voice_dict2.ContainsKey(key))
        {
            id = _voice_dict2[key];
            // ボイスは登録しているもののみ存在しているとみなしているので、Containしていたならば
            // 登録を破棄する
            //  声は再生をやめるのみでリソースは解放しない
            StopSoundVoice(a_chara_id, a_voice_no, false);
        }
        else
        {
            int user_id = -1;
            // The user id is -1 unless special user data exists for the character, and it is
            // passed on to the voice file path lookup.
            SpecialUserData userData = GameMgr.GetInstance().GetSpecialUserData(a_chara_id);
            if (userData != null)
            {
                user_id = userData._user_id;
            }

            string file_path = GameAssetMgr.GetCharaVoiceFilePath(a_chara_id, a_voice_no, costume_id, user_id);


            Common.Log2("load Voice:" + file_path);

            id = _audioAndroidObj.AddVoice(file_path);
            Common.Log2("PlaySoundVoice load:"+ key + "  id:" + id);
            // A failed load leaves the dictionary unchanged, so the next call tries to load again.
            if (id == -1)
            {
                return false;
            }
            _voice_dict2[key] = id;
        }

        AudioSourceEx source = GetSoundVoiceSource(a_overwrite);

        List<AudioSourceEx> list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.VOICE);
        // An existing source for this key replaces the free one chosen above. It is unregistered
        // and registered again for reuse, so its old callback runs first.
        foreach (AudioSourceEx s in list)
        {
            if (s._name != key)
            {
                continue;
            }
            source = s;
            StopVoicePrivate(source._resourceId);
            RemoveAudioSource(source);
            _audio_sources.Add(source);
            break;
        }

        if (source == null)
        {
            //  再生できない
            return false;
        }

        // Playback is deferred to PlayVoiceSub; _isPlay stays false until the backend reports
        // loading complete.
        source.SetNameVoice(a_chara_id, a_voice_no);
        source._type = AudioSourceEx.TYPE.VOICE;
        source._group = (a_group != null) ? a_group : "system";
        source._callbak = a_callback;

        float volume = GetVolumeSoundVoice();
        source._name = key;
        source._volume = volume;
        source._resourceId = id;

        source._isPlay = false;

        StartCoroutine(PlayVoiceSub(source));
        return true;
    }

    /// <summary>
    /// Waits one frame at a time for native loading to finish, then plays only if the record is
    /// still registered; a voice stopped meanwhile is never started.
    /// </summary>
    IEnumerator PlayVoiceSub(AudioSourceEx source)
    {
        while(true)
        {
            bool loaded = _audioAndroidObj.isLoadCmp();
            if (loaded)
                break;
            yield return 0;
        }
        if (!_audio_sources.Contains(source))
        {
            yield break;
        }
        _audioAndroidObj.PlayVoice(source._resourceId, source._volume);

        source._isPlay = true;
    }

    /// <summary>
    /// 声再生に空いているオーディオソースを取得
    /// </summary>
    /// <param name="a_overwrite">鳴っている場合に上書きするかどうか</param>
    private AudioSourceEx GetSoundVoiceSource(bool a_overwrite)
    {
        List<AudioSourceEx> list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.VOICE);
        // A source that has started and is no longer playing is reused first. New ones are created only up to
        // MAX_VOICE (5); beyond that null means the voice is dropped.
        AudioSourceEx result = list.FirstOrDefault(s => s._isPlay && !s.IsPlaying());

        if (result == null)
        {
            if (list.Count >= MAX_VOICE)
            {
                return null;
            }

            result = new AudioSourceEx(AudioSourceEx.TYPE.VOICE);
            _audio_sources.Add(result);
        }
        return result;
    }

    /// <summary>
    /// With both ids set, only records with that key count; otherwise any playing voice counts.
    /// </summary>
    public bool IsPlaySoundVoice(int a_chara_id = -1,int a_voice_no = -1)
    {
        string name = ((a_chara_id != -1) && (a_voice_no != -1)) ? string.Format("{0:D4}{1:D4}", a_chara_id, a_voice_no) : null;

        List<AudioSourceEx> list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.VOICE);
        foreach (AudioSourceEx s in list)
        {
            if (!string.IsNullOrEmpty(name))
            {
                if (s._name == name && s.IsPlaying())
                {
                    return true;
                }
            }
            else
            {
                if (s.IsPlaying())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A null or empty group checks every voice record.
    /// </summary>
    public bool IsPlaySoundVoiceGroup(string a_group = null)
    {
        List<AudioSourceEx> list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.VOICE);
        foreach (AudioSourceEx s in list)
        {
            if (!string.IsNullOrEmpty(a_group))
            {
                if (s._group == a_group && s.IsPlaying())
                {
                    return true;
                }
            }
            else
            {
                if (s.IsPlaying())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 再生されているボイスを止める
    /// </summary>
    /// <param name="a_chara_id"></param>
    private void StopSoundVoice(int a_chara_id = -1, int a_voice_no = -1, bool isRelease = true)
    {
        List<AudioSourceEx> list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.VOICE);
        foreach (AudioSourceEx s in list)
        {
            // The name filter applies only when both ids are given; otherwise all voices stop.
            if ((a_chara_id != -1) && (a_voice_no != -1) && (s._name != string.Format("{0:D4}{1:D4}", a_chara_id, a_voice_no)))
            {
                continue;
            }

            StopVoicePrivate(s._resourceId);

            RemoveAudioSource(s, isRelease);
        }
    }

    public void StopSoundVoiceGroup(string a_group)
    {
        List<AudioSourceEx> list = AudioManager.GetAudioSourceList(AudioSourceEx.TYPE.VOICE);

        foreach (AudioSourceEx s in list)
        {
            // Records in another group are skipped when a group is given.
            if ((!string.IsNullOrEmpty(a_group)) && (s._group != a_group))
            {
                continue;
            }

            StopVoicePrivate(s._resourceId);
            RemoveAudioSource(s);
        }
    }

    public void SetVolumeSoundVoice(float a_volume_level)
    {
    }

    public void SetMuteSoudVoice(bool a_mute)
    {
    }

    /// <summary>
    /// Mute returns 0, otherwise the stored level, which is in the 0 to 1 range.
    /// </summary>
    private float GetVolumeSoundVoice()
    {
        //  音量は0～１
        if (_mute_voice)
        {
            return 0.0f;
        }
        return _volume_voice;
    }

    private void StopVoicePrivate(int voiceId)
    {
        _audioAndroidObj.StopVoice(voiceId);
    }

    /// <summary>
    /// Removing the key forces the next PlaySoundVoice for this voice to load the file again.
    /// </summary>
    private void ReleaseVoice(AudioSourceEx a_source)
    {
        Common.Log2("ReleaseVoice :" + a_source._name);
        _voice_dict2.Remove(a_source._name);
        _audioAndroidObj.ReleaseVoice(a_source._resourceId);
    }

    #endregion

    #region BGM
    /// <summary>
    /// Looks the name up without checking, so the BGM must already be in _bgm_dict2; the fade
    /// argument is not used.
    /// </summary>
    private void PlaySoundBgm(string bgm_name, float fade = 0.0f, bool a_loop = true)
    {
        int id = -1;
        id = _bgm_dict2[bgm_name];

        float volume = GetVolumeSoundBgm();
        _audioAndroidObj.PlayBGM(id, volume, a_loop, false);
        _bgm_source._volume = volume;
        _bgm_source._resourceId = id;
        _bgm_source._isPlay = true;
        _bgm_playing_name = bgm_name;
    }

    /* Public Methods */
    // 再生しているかどうか
    public bool IsPlaySoundBgm()
    {
        if (_bgm_source == null)
        {
            return false;
        }
        if (_bgm_source._isPlay == false)
        {
            return false;
        }
        return _audioAndroidObj.IsBGMPlaying();
    }

    public string GetPlaySoundBgm()
    {
        return _bgm_playing_name;
    }

    //  BGMを停止する
    public void StopSoundBgm(float fade = 0.0f)
    {
        if (_bgm_playing_name != null)
        {
            _audioAndroidObj.StopBGM();

            _bgm_prev_name = _bgm_playing_name;
            _bgm_playing_name = null;

            if (_bgm_source != null)
                _bgm_source._isPlay = false;
        }
    }

    /// <summary>
    /// Replays the last stopped BGM as a loop if its resource is still cached; a released one is
    /// only logged.
    /// </summary>
    public void RestartSoundBgm()
    {
        if (_bgm_prev_name != null)
        {
            string bgm_name = _bgm_prev_name;
            int id = -1;

            if (!_bgm_dict2.ContainsKey(bgm_name))
            {
                Common.Log2("PlaySoundBgm :not found " + bgm_name);
                return;
            }

            id = _bgm_dict2[bgm_name];

            float volume = GetVolumeSoundBgm();
            _audioAndroidObj.RestartBGM(id, volume, true, false);
            _bgm_source._volume = volume;
            _bgm_source._resourceId = id;
            _bgm_source._isPlay = true;
            _bgm_playing_name = bgm_name;
        }
    }
    /// <summary>
    /// While BGM is muted, volume updates, including those from the fade coroutine, are not passed
    /// on.
    /// </summary>
    public void SetVolumeSoundBgm(float a_volume_level)
    {
        //  ミュート状態で Volume をセットされても無視する。
        if (!_mute_bgm)
        {
            _audioAndroidObj.SetBGMVolume(a_volume_level);
        }
    }

    /// <summary>
    /// Pushes the effective volume at once: 0 when muted, the stored BGM level otherwise.
    /// </summary>
    public void SetMuteSoudBgm(bool a_mute)
    {
        _mute_bgm = a_mute;
        float volume = GetVolumeSoundBgm();
        _audioAndroidObj.SetBGMVolume(volume);
    }

    public float GetVolumeSoundBgm()
    {
        //  音量は0～１
        if (_mute_bgm)
        {
            return 0.0f;
        }
        return _volume_bgm;
    }
    #endregion

    #region BGMフェード再生

    /// <summary>
    /// Registers the file with the native backend and caches the id; the load may still be in
    /// progress when this returns.
    /// </summary>
    private void LoadBGM(string bgmName)
    {
        string filePath = AudioManager.GetBGMFilePath(bgmName);

        int id = _audioAndroidObj.AddBGM( filePath );

        _bgm_dict2[bgmName] = id;
    }

    /// <summary>
    /// Uses the backend's global completion flag, not a per-track one.
    /// </summary>
    private bool IsLoadBGM()
    {
        return _audioAndroidObj.isLoadCmp();
    }

    #region BGM
    protected string GetLoadCtrlKey()
    {
        // Builds a key from the control index, for example index 0 gives "BGM_0".
        return "BGM_" + _bgm_ctrl_index;
    }

    /// <summary>
    /// Requests a BGM change; the same name already playing returns at once.
    /// </summary>
    public void StartLoad_Bgm(string a_name, float a_fade = 0.0f, bool a_loop = true)
    {
        if (GetPlaySoundBgm() == a_name && IsPlaySoundBgm())
        {
            return;
        }

        // The fade is at least 0.5 seconds, so a reload with 0 still fades.
        if (a_fade < 0.5f)
        {
            a_fade = 0.5f;
        }

        // The new name, fade and loop flag are stored before the loading check, so even a rejected
        // request below changes what the pending reload will play.
        string load_prev = _bgm_load_name;
        _bgm_load_name = a_name;
        _bgm_play_fade = a_fade;
        _bgm_loop = a_loop;

        // While a load is running only one reload is recorded; a further request logs an error,
        // but its name has already replaced _bgm_load_name.
        if ( _loading_bgm )
        {
            if (!string.IsNullOrEmpty(_reload_prev_name))
            {
                //  フェードインが完了する前に、複数回 StartLoad_Bgm が行われた場合。
                //  StartLoad_Bgm が大量に呼ばれているこちが想定して処理を設計していない
                Debug.LogError("BGM load : Too many BGM load");
                return;
            }
            _reloading_bgm = true;
            _reload_prev_name = load_prev;
            return;
        }

        _reloading_bgm = false;
        _reload_prev_name = string.Empty;

        // _bgm_play fixes the target for the coroutine started below.
        _bgm_play = _bgm_load_name;

        if (_bgm_load_name != null)
        {
            if(!_bgm_dict2.ContainsKey(_bgm_load_name))
            {
                LoadBGM(_bgm_load_name);
            }
        }

        _loading_bgm = true;

        StartCoroutine(sub_func_load_bgm());
    }

    /// <summary>
    /// Waits for loading, handles a queued reload, fades out and stops the current track, then
    /// fades the target in; the fade rate is 1/_bgm_play_fade per second, so 0.8 takes 1.6 seconds
    /// with a 2 second fade.
    /// </summary>
    protected IEnumerator sub_func_load_bgm()
    {
        int serial = ++_bgm_load_serial;
        while (!IsLoadBGM())
        {
            yield return 0;
        }

        _loading_bgm = false;

        // A request arrived while loading: the previously loading track is released and the latest
        // name is loaded afresh.
        if (_reloading_bgm)
        {
            //  前のリソースは解放する
            if (_reload_prev_name != null)
            {
                Release_Bgm(_reload_prev_name);
            }

            StartLoad_Bgm(_bgm_load_name, 0.0f);
            yield break;
        }

        //
        string play_bgm = GetPlaySoundBgm();

        if (play_bgm != null)
        {
            // Runs once per frame until the volume reaches or passes 0.
            while (_bgm_source._volume > 0.0f)
            {
                _bgm_source._volume -= Time.deltaTime / _bgm_play_fade;
                SetVolumeSoundBgm(_bgm_source._volume);
                yield return 0;
            }

            StopSoundBgm();

            // The old track is released unless its recorded name equals the new target, which
            // keeps the same file cached for replay.
            if (_bgm_dict2.ContainsKey(play_bgm) && (_bgm_source._name != _bgm_play))
            {
                Release_Bgm(_bgm_source._name);
            }
        }

        //
        if (_bgm_play != null)
        {
            // Starts at zero volume and rises each frame until the stored BGM level is reached or
            // a newer load raises the serial.
            _bgm_source._volume = 0;
            PlaySoundBgm(_bgm_play, 0.0f, _bgm_loop);
            while (_bgm_source._volume < _volume_bgm && serial == _bgm_load_serial)
            {
                _bgm_source._volume += Time.deltaTime / _bgm_play_fade;
                SetVolumeSoundBgm(_bgm_source._volume);
                yield return 0;
            }

            if (serial != _bgm_load_serial)
            {
                // A newer load owns the BGM now, so this coroutine leaves volume and name alone.
                yield break;
            }

            _bgm_source._volume = _volume_bgm;
            // The record's name is set here and compared on the next change to decide whether to
            // release the old track.
            _bgm_source._name = _bgm_load_name;
            SetVolumeSoundBgm(_bgm_source._volume);
        }

        yield break;
    }

    /// <summary>
    /// Names not in the cache are ignored; otherwise the native BGM is released and the key
    /// removed.
    /// </summary>
    protected void Release_Bgm(string bgmName)
    {
        if (!_bgm_dict2.ContainsKey(bgmName))
        {
            return;
        }

        int id = _bgm_dict2[bgmName];
        _audioAndroidObj.ReleaseBGM(id);

        _bgm_dict2.Remove(bgmName);
    }

    /// <summary>
    /// Copies the keys first because Release_Bgm removes entries from the dictionary.
    /// </summary>
    protected void ReleaseAll_Bgm()
    {
        List<string> keys = new List<string>();
        Dictionary<string, int>.KeyCollection _keys = _bgm_dict2.Keys;
        foreach (string bgmName in _keys)
        {
            keys.Add(bgmName);
        }

        foreach (string bgmName in keys)
        {
            Release_Bgm(bgmName);
        }
    }
    #endregion

    #endregion

    #region Update
    // Update is called once per frame
    void Update()
    {
        // Nothing runs until setupEmbeddedAudio has succeeded.
        if (!_isSetuped)
        {
            return;
        }

        for ( int i = 0; i < _audio_sources.Count; ++i)
        {
            // The scan stops at the first record whose playback has not started, such as a voice
            // still waiting in PlayVoiceSub.
            if (!_audio_sources[i]._isPlay)
            {
                break;
            }
            if (_audio_sources[i].IsPlaying() == false)
            {
                // A finished record is removed, which runs its callback and stops the native
                // sound.
                RemoveAudioSource(_audio_sources[i]);
            }
        }
    }
    #endregion

    /// <summary>
    /// Snapshot of a looping SE saved by SuspendLoopSe and replayed by ResumeLoopSe.
    /// </summary>
    struct SUSPEND_SE_DATA
    {
        public string _name;
        public string _group;
        public System.Action _callback;
    };

    /// <summary>
    /// Looping SE records indexed by native resource id; shared by all instances because it is
    /// static.
    /// </summary>
    private static Dictionary<int, AudioSourceEx> _playing_loop_se = new Dictionary<int, AudioSourceEx>();
    /// <summary>
    /// Null when nothing is suspended; ResumeLoopSe clears it back to null.
    /// </summary>
    private static List<SUSPEND_SE_DATA> _suspend_loop_se = null;

    /// <summary>
    /// Native playback backend created by Initialize; every load, play, stop and query goes through
    /// it.
    /// </summary>
    private static AudioManagerAndroid _audioAndroidObj = null;
    
}
