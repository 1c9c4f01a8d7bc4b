/*
 * Wraps a single IAudioWrapper backend behind one call per sound type, so callers use PlayBGM,
 * StopSE, IsFadingVOICE and the like instead of passing AudioTypeEnum themselves. A caller first
 * hands in the backend with SetAudioWrapper, then sets the data directory and enters sound files,
 * and only then plays, pauses, resumes, stops, fades or adjusts cues by name. Play and volume
 * calls check that the cue is entered and silently do nothing otherwise, while the other calls go
 * straight through. Most voice calls also accept a character id plus a suffix, which are joined
 * into a numeric cue name before the string overload runs.
 */
using Amazing.Unity;
using System;
using UnityEngine;

namespace Amazing.Audio
{
    /// <summary>
    /// AudioManager
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {        
        #region Fields
        /// <summary>
        /// The one backend every call forwards to. It stays null until SetAudioWrapper runs, and
        /// each forwarding method dereferences it without a check, so any call made earlier throws
        /// NullReferenceException.
        /// </summary>
        private IAudioWrapper _audioWrapper;
        #endregion        

        /// <summary>
        /// Nothing is set up here; the manager can be used only after SetAudioWrapper supplies a
        /// backend.
        /// </summary>
        public AudioManager()
        {
        
        }

        #region Method
        /// <summary>
        /// 外部からラッパーをセットする
        /// </summary>
        /// <param name="audio"></param>
        /// <param name="isDouble"></param>
        public void SetAudioWrapper(IAudioWrapper audio, bool isDouble = false)
        {
            // The first non-null wrapper sticks: later calls are ignored unless isDouble is true.
            // For example, SetAudioWrapper(a) followed by SetAudioWrapper(b) keeps a, while
            // SetAudioWrapper(b, true) switches to b. Passing null while none is set leaves the
            // field null, so a later call can still set one.
            if(_audioWrapper == null || isDouble)
            {
                _audioWrapper = audio;
            }
        }

        public void SetDirectoryPath(string directoryPath)
        {
            // Should precede any entry call. With CriAudioWrapper the directory is stored with
            // trailing slashes trimmed, and entering fails when the directory does not exist or
            // lacks the file.
            _audioWrapper.SetDirectoryPath(directoryPath);
        }

        #region Entry
        /// <summary>
        /// エントリー
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool EntrySoundFile(string fileName)
        {
            // With CriAudioWrapper only the text before the first dot matters, and the acb
            // extension is put in its place, so "title" and "title.wav" both enter title.acb. The
            // result is false when the directory or file is absent, or when the sheet is new and
            // no acf has been registered yet.
            return _audioWrapper.Entry(fileName);
        }

        /// <summary>
        /// ストリーミングエントリー
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool EntryStreamingSoundFile(string fileName)
        {
            // Streaming variant. With CriAudioWrapper the name becomes base.awb, and the matching
            // base.acb must sit in the same directory, because the sheet is loaded from that acb
            // with the awb attached.
            return _audioWrapper.EntryStreaming(fileName);
        }

        /// <summary>
        /// エントリーファイルの破棄
        /// </summary>
        /// <param name="fileName"></param>
        public void DestroyEntryFile(string fileName)
        {
            // Takes a file name rather than a cue name. With CriAudioWrapper the part before the
            // first dot names the cue sheet to remove, so "bgm01.acb" removes sheet bgm01 with all
            // its cues; names containing a slash are ignored.
            _audioWrapper.DestroyEntry(fileName);
        }

        /// <summary>
        /// エントリーファイルのタイプ毎の破棄
        /// </summary>
        /// <param name="type"></param>
        public void DestroyEntryType(AudioTypeEnum type)
        {
            // With CriAudioWrapper, each sheet holding at least one cue of this type is removed
            // whole, so cues of other types in those sheets go too. Tracked playbacks of this type
            // are forgotten.
            _audioWrapper.DestroyEntryType(type);
        }

        /// <summary>
        /// エントリーファイルの全破棄
        /// </summary>
        public void DestroyEntryFileAll()
        {
            _audioWrapper.DestroyEntryAll();
        }
        #endregion

        #region IsEntry

        /// <summary>
        /// BGMがエントリー済みか判定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool IsEntryBGM(string cueName)
        {
            // True only if a cue of exactly this name is listed under BGM. With CriAudioWrapper
            // the match is case-sensitive, and a cue is listed under the type given by its first
            // category.
            return _audioWrapper.IsEntry(AudioTypeEnum.BGM, cueName);
        }

        /// <summary>
        /// SEがエントリー済みか判定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool IsEntrySE(string cueName)
        {
            // The same lookup for SE; PlaySE and ControlVolumeSE use it as their guard.
            return _audioWrapper.IsEntry(AudioTypeEnum.SE, cueName);
        }

        /// <summary>
        /// VOICEがエントリー済みか判定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool IsEntryVOICE(string cueName)
        {
            // The guard for the VOICE play and volume calls, including the character-id overloads
            // once they have built the cue name.
            return _audioWrapper.IsEntry(AudioTypeEnum.VOICE, cueName);
        }

        #endregion

        #region IsPlaying

        /// <summary>
        /// BGMが再生中か判定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool IsPlayingBGM(string cueName)
        {
            // Looks only at the playback recorded by the latest Play of this cue. With
            // CriAudioWrapper, a cue never played or already stopped through StopBGM reports
            // false, and one still preparing already counts as playing.
            return _audioWrapper.IsPlaying(AudioTypeEnum.BGM, cueName);
        }

        /// <summary>
        /// SEが再生中か判定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool IsPlayingSE(string cueName)
        {
            return _audioWrapper.IsPlaying(AudioTypeEnum.SE, cueName);
        }

        /// <summary>
        /// VOICEが再生中か判定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool IsPlayingVOICE(string cueName)
        {
            return _audioWrapper.IsPlaying(AudioTypeEnum.VOICE, cueName);
        }

        /// <summary>
        /// VOICEが再生中か判定する
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="defineIndex"></param>
        /// <returns></returns>
        public bool IsPlayingVOICE(int charaId, string defineIndex)
        {
            // The cue name is rebuilt from the character id and suffix. For charaId 12 and
            // defineIndex "034", GetIndexVOICEFromCharaId yields 12034, which becomes cue "12034".
            int cueNumber = GetIndexVOICEFromCharaId(charaId, defineIndex);
            string cueName = cueNumber.ToString();
            return IsPlayingVOICE(cueName);
        }

        /// <summary>
        /// 全てのBGMが再生中か判定する
        /// </summary>
        /// <returns></returns>
        public bool IsPlayingAllBGM()
        {
            // With CriAudioWrapper this is true once any one tracked BGM is playing and not
            // paused, not only when all of them are. A BGM that is still preparing, or no tracked
            // BGM at all, gives false.
            return _audioWrapper.IsPlayingAll(AudioTypeEnum.BGM);
        }

        /// <summary>
        /// 全てのSEが再生中か判定する
        /// </summary>
        /// <returns></returns>
        public bool IsPlayingAllSE()
        {
            return _audioWrapper.IsPlayingAll(AudioTypeEnum.SE);
        }

        /// <summary>
        /// 全てのVOICEが再生中か判定する
        /// </summary>
        /// <returns></returns>
        public bool IsPlayingAllVOICE()
        {
            return _audioWrapper.IsPlayingAll(AudioTypeEnum.VOICE);
        }
        #endregion

        #region Play

        /// <summary>
        /// BGM再生
        /// </summary>
        /// <param name="cueName"></param>
        public void PlayBGM(string cueName)
        {
            // Cues that are not entered return here without effect; letting them reach
            // CriAudioWrapper would make its player lookup throw KeyNotFoundException.
            if(IsEntryBGM(cueName) == false)
            {
                return;
            }

            // With CriAudioWrapper, if any tracked BGM is audibly playing, all tracked BGM are
            // stopped first. A new BGM therefore replaces the current one instead of layering over
            // it.
            _audioWrapper.Play(AudioTypeEnum.BGM, cueName);
        }

        /// <summary>
        /// SE再生
        /// </summary>
        /// <param name="cueName"></param>
        public void PlaySE(string cueName)
        {
            if (IsEntrySE(cueName) == false)
            {
                return;
            }

            _audioWrapper.Play(AudioTypeEnum.SE, cueName);
        }

        /// <summary>
        /// VOICE再生
        /// </summary>
        /// <param name="cueName"></param>
        public void PlayVOICE(string cueName)
        {
            if (IsEntryVOICE(cueName) == false)
            {
                return;
            }

            _audioWrapper.Play(AudioTypeEnum.VOICE, cueName);
        }

        /// <summary>
        /// BGM再生_コールバック付き
        /// </summary>
        /// <param name="cueName"></param>
        /// <param name="belong"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public void PlayBGM(string cueName, MonoBehaviour belong, Action callback)
        {
            if (IsEntryBGM(cueName) == false)
            {
                return;
            }

            // belong hosts the coroutine that waits for the playback to end and then calls
            // callback. If the cue is not entered, the early return means callback never runs.
            // With CriAudioWrapper callback must not be null, since it is invoked directly.
            _audioWrapper.Play(AudioTypeEnum.BGM, cueName, belong, callback);
        }

        /// <summary>
        /// SE再生_コールバック付き
        /// </summary>
        /// <param name="cueName"></param>
        /// <param name="belong"></param>
        /// <param name="callback"></param>
        public void PlaySE(string cueName, MonoBehaviour belong, Action callback)
        {
            if (IsEntrySE(cueName) == false)
            {
                return;
            }

            _audioWrapper.Play(AudioTypeEnum.SE, cueName, belong, callback);
        }

        /// <summary>
        /// VOICE再生_コールバック付き
        /// </summary>
        /// <param name="cueName"></param>
        /// <param name="belong"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public void PlayVOICE(string cueName, MonoBehaviour belong, Action callback)
        {
            if (IsEntryVOICE(cueName) == false)
            {
                return;
            }

            _audioWrapper.Play(AudioTypeEnum.VOICE, cueName, belong, callback);
        }

        /// <summary>
        /// VOICE再生
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="defineIndex"></param>
        /// <param name="belong"></param>
        /// <param name="callback"></param>
        public void PlayVOICE(int charaId, string defineIndex, MonoBehaviour belong = null, Action callback = null)
        {
            // Character-id form of voice play. For example, charaId 0 with "05" joins to "005",
            // parses to 5 and plays cue "5", so leading zeros are lost.
            int cueNumber = GetIndexVOICEFromCharaId(charaId, defineIndex);
            string cueName = cueNumber.ToString();
            // The callback form is chosen only when both belong and callback are given. Supplying
            // just one falls back to plain playback, and that argument is dropped.
            if(belong != null && callback != null)
            {
                PlayVOICE(cueName, belong, callback);
            }
            else
            {
                PlayVOICE(cueName);
            }
            
        }

        #endregion

        #region Stop

        /// <summary>
        /// BGM停止
        /// </summary>
        /// <param name="cueName"></param>
        public void StopBGM(string cueName)
        {
            // No entry check is needed: with CriAudioWrapper, Stop returns at once for a cue with
            // no tracked playback, before any player lookup.
            _audioWrapper.Stop(AudioTypeEnum.BGM, cueName);
        }

        /// <summary>
        /// SE停止
        /// </summary>
        /// <param name="cueName"></param>
        public void StopSE(string cueName)
        {
            _audioWrapper.Stop(AudioTypeEnum.SE, cueName);
        }

        /// <summary>
        /// VOICE停止
        /// </summary>
        /// <param name="cueName"></param>
        public void StopVOICE(string cueName)
        {
            _audioWrapper.Stop(AudioTypeEnum.VOICE, cueName);
        }

        /// <summary>
        /// VOICE停止
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="defineIndex"></param>
        public void StopVOICE(int charaId, string defineIndex)
        {
            // Uses the same cue-name construction as the other character-id overloads; a suffix
            // with non-digits throws FormatException before anything is stopped.
            int cueNumber = GetIndexVOICEFromCharaId(charaId, defineIndex);
            string cueName = cueNumber.ToString();
            StopVOICE(cueName);
        }

        /// <summary>
        /// 全てのBGM停止
        /// </summary>
        public void StopAllBGM()
        {
            // With CriAudioWrapper this stops each tracked BGM playback and forgets it. Earlier
            // playbacks whose handles were overwritten by a later Play of the same cue are not
            // reached.
            _audioWrapper.StopAll(AudioTypeEnum.BGM);
        }

        /// <summary>
        /// 全てのSE停止
        /// </summary>
        public void StopAllSE()
        {
            _audioWrapper.StopAll(AudioTypeEnum.SE);
        }

        /// <summary>
        /// 全てのVOICE停止
        /// </summary>
        public void StopAllVOICE()
        {
            _audioWrapper.StopAll(AudioTypeEnum.VOICE);
        }
        #endregion

        #region Pause
        
        /// <summary>
        /// BGMポーズ
        /// </summary>
        /// <param name="cueName"></param>
        public void PauseBGM(string cueName)
        {
            // With CriAudioWrapper only a tracked playback that is preparing or playing is paused;
            // other states and untracked cues are ignored.
            _audioWrapper.Pause(AudioTypeEnum.BGM, cueName);
        }

        /// <summary>
        /// SEポーズ
        /// </summary>
        /// <param name="cueName"></param>
        public void PauseSE(string cueName)
        {
            _audioWrapper.Pause(AudioTypeEnum.SE, cueName);
        }

        /// <summary>
        /// VOICEポーズ
        /// </summary>
        /// <param name="cueName"></param>
        public void PauseVOICE(string cueName)
        {
            _audioWrapper.Pause(AudioTypeEnum.VOICE, cueName);
        }

        /// <summary>
        /// VOICEポーズ
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="defineIndex"></param>
        public void PauseVOICE(int charaId, string defineIndex)
        {
            int cueNumber = GetIndexVOICEFromCharaId(charaId, defineIndex);
            string cueName = cueNumber.ToString();
            PauseVOICE(cueName);
        }
        #endregion

        #region Resume

        /// <summary>
        /// BGMの再生を再開
        /// </summary>
        /// <param name="cueName"></param>
        public void ResumeBGM(string cueName)
        {
            // With CriAudioWrapper only a tracked playback that is paused and not yet removed
            // resumes; otherwise nothing happens.
            _audioWrapper.Resume(AudioTypeEnum.BGM, cueName);
        }

        /// <summary>
        /// SEの再生を再開
        /// </summary>
        /// <param name="cueName"></param>
        public void ResumeSE(string cueName)
        {
            _audioWrapper.Resume(AudioTypeEnum.SE, cueName);
        }

        /// <summary>
        /// VOICEの再生を再開
        /// </summary>
        /// <param name="cueName"></param>
        public void ResumeVOICE(string cueName)
        {
            _audioWrapper.Resume(AudioTypeEnum.VOICE, cueName);
        }

        /// <summary>
        /// VOICEの再生を再開
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="defineIndex"></param>
        public void ResumeVOICE(int charaId, string defineIndex)
        {
            int cueNumber = GetIndexVOICEFromCharaId(charaId, defineIndex);
            string cueName = cueNumber.ToString();
            ResumeVOICE(cueName);
        }
        #endregion

        #region Control
        
        /// <summary>
        /// BGMのボリュームを設定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <param name="volume"></param>
        public void ControlVolumeBGM(string cueName, float volume)
        {
            // Same guard as PlayBGM. With CriAudioWrapper the volume is clamped to 0.0–2.0 (for
            // example, 3.5 becomes 2.0), set on the cue's player and pushed to the playback
            // currently tracked for it.
            if (IsEntryBGM(cueName) == false)
            {
                return;
            }

            _audioWrapper.ControlVolume(AudioTypeEnum.BGM, cueName, volume);
        }

        /// <summary>
        /// SEのボリュームを設定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <param name="volume"></param>
        public void ControlVolumeSE(string cueName, float volume)
        {
            if (IsEntrySE(cueName) == false)
            {
                return;
            }

            _audioWrapper.ControlVolume(AudioTypeEnum.SE, cueName, volume);
        }

        /// <summary>
        /// VOICEのボリュームを設定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <param name="volume"></param>
        public void ControlVolumeVOICE(string cueName, float volume)
        {
            if (IsEntryVOICE(cueName) == false)
            {
                return;
            }

            _audioWrapper.ControlVolume(AudioTypeEnum.VOICE, cueName, volume);
        }

        /// <summary>
        /// VOICEのボリュームを設定する
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="defineIndex"></param>
        /// <param name="volume"></param>
        public void ControlVolumeVOICE(int charaId, string defineIndex, float volume)
        {
            // Builds the numeric cue name first, then passes through the same entry check as the
            // string overload.
            int cueNumber = GetIndexVOICEFromCharaId(charaId, defineIndex);
            string cueName = cueNumber.ToString();
            ControlVolumeVOICE(cueName, volume);
        }

        /// <summary>
        /// BGMのピッチを設定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <param name="pitch"></param>
        public void ControlPitchBGM(string cueName, float pitch)
        {
            // Unlike the volume calls, this has no entry check, so the cue must already be
            // entered; with CriAudioWrapper an unknown name makes the player lookup throw
            // KeyNotFoundException. Pitch is clamped there to the range −1200 to 1200.
            _audioWrapper.ControlPitch(AudioTypeEnum.BGM, cueName, pitch);
        }

        /// <summary>
        /// SEのピッチを設定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <param name="pitch"></param>
        public void ControlPitchSE(string cueName, float pitch)
        {
            _audioWrapper.ControlPitch(AudioTypeEnum.SE, cueName, pitch);
        }

        /// <summary>
        /// VOICEのピッチを設定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <param name="pitch"></param>
        public void ControlPitchVOICE(string cueName, float pitch)
        {
            _audioWrapper.ControlPitch(AudioTypeEnum.VOICE, cueName, pitch);
        }

        /// <summary>
        /// VOICEのピッチを設定する
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="defineIndex"></param>
        /// <param name="pitch"></param>
        public void ControlPitchVOICE(int charaId, string defineIndex, float pitch)
        {
            int cueNumber = GetIndexVOICEFromCharaId(charaId, defineIndex);
            string cueName = cueNumber.ToString();
            ControlPitchVOICE(cueName, pitch);
        }

        /// <summary>
        /// カテゴリのボリュームを設定する
        /// </summary>
        /// <param name="category"></param>
        /// <param name="volume"></param>
        /// <returns></returns>
        public void ControlCategoryVolume(AudioTypeEnum category, float volume)
        {
            // Affects a whole category rather than one cue. With CriAudioWrapper the enum name is
            // used as the category name, so AudioTypeEnum.SE sets category "SE", with the volume
            // clamped to 0.0–2.0.
            _audioWrapper.ControlCategoryVolume(category, volume);
        }
        
        #endregion

        #region Fade

        public void SetFadeInBGM(string cueName, int fadeTime)
        {
            // The fade time is stored on the cue's shared player, not on a running playback. There
            // is no entry check, so with CriAudioWrapper a cue that is not entered throws
            // KeyNotFoundException.
            _audioWrapper.SetFadeIn(AudioTypeEnum.BGM, cueName, fadeTime);
        }

        public void SetFadeInSE(string cueName, int fadeTime)
        {
            _audioWrapper.SetFadeIn(AudioTypeEnum.SE, cueName, fadeTime);
        }

        public void SetFadeInVOICE(string cueName, int fadeTime)
        {
            _audioWrapper.SetFadeIn(AudioTypeEnum.VOICE, cueName, fadeTime);
        }

        public void SetFadeInVOICE(int charaId, string defineIndex, int fadeTime)
        {
            int cueNumber = GetIndexVOICEFromCharaId(charaId, defineIndex);
            string cueName = cueNumber.ToString();
            SetFadeInVOICE(cueName, fadeTime);
        }

        public void SetFadeOutBGM(string cueName, int fadeTime)
        {
            // Sets the fade-out time on the cue's player; the cue must be entered, as with the
            // fade-in setters.
            _audioWrapper.SetFadeOut(AudioTypeEnum.BGM, cueName, fadeTime);
        }

        public void SetFadeOutSE(string cueName, int fadeTime)
        {
            _audioWrapper.SetFadeOut(AudioTypeEnum.SE, cueName, fadeTime);
        }

        public void SetFadeOutVOICE(string cueName, int fadeTime)
        {
            _audioWrapper.SetFadeOut(AudioTypeEnum.VOICE, cueName, fadeTime);
        }

        public void SetFadeOutVOICE(int charaId, string defineIndex, int fadeTime)
        {
            int cueNumber = GetIndexVOICEFromCharaId(charaId, defineIndex);
            string cueName = cueNumber.ToString();
            SetFadeOutVOICE(cueName, fadeTime);
        }

        #endregion

        #region IsFading

        /// <summary>
        /// BGMがフェード中か判定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool IsFadingBGM(string cueName)
        {
            // With CriAudioWrapper the answer comes from the cue's player, not from the tracked
            // playback, and the cue must be entered or the lookup throws.
            return _audioWrapper.IsFading(AudioTypeEnum.BGM, cueName);
        }

        /// <summary>
        /// SEがフェード中か判定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool IsFadingSE(string cueName)
        {
            return _audioWrapper.IsFading(AudioTypeEnum.SE, cueName);
        }

        /// <summary>
        /// VOICEがフェード中か判定する
        /// </summary>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool IsFadingVOICE(string cueName)
        {
            return _audioWrapper.IsFading(AudioTypeEnum.VOICE, cueName);
        }

        /// <summary>
        /// VOICEがフェード中か判定する
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="defineIndex"></param>
        /// <returns></returns>
        public bool IsFadingVOICE(int charaId, string defineIndex)
        {
            int cueNumber = GetIndexVOICEFromCharaId(charaId, defineIndex);
            string cueName = cueNumber.ToString();
            return IsFadingVOICE(cueName);
        }

        #endregion
        #endregion

        /// <summary>
        /// Joins the decimal digits of charaId with str as text, then parses the result; 7 and "12"
        /// give "712", which becomes 712, and an empty str yields charaId itself. int.Parse throws
        /// FormatException when str holds anything but digits, and OverflowException when the
        /// joined number exceeds int.MaxValue, as with 100000 and "00001" giving 10000000001.
        /// </summary>
        private int GetIndexVOICEFromCharaId(int charaId, string str)
        {
            string numStr = string.Format("{0}{1}", charaId, str);
            return int.Parse(numStr);
        }
    }
}
