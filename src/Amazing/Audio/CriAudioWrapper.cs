/*
 * Implements IAudioWrapper on top of CRI ADX2 (CriAtomEx). A CriPlayersTypeList owns the cue
 * sheets and one player per cue, while this class remembers, per sound type and cue name, the
 * playback handle returned by the most recent Play. Status queries, pause, resume and the
 * playback-level volume and pitch updates all read that remembered handle, and Stop, StopAll and
 * the destroy calls drop it. Entering a file only swaps its extension before passing it on, and
 * volume and pitch are clamped before they reach CRI. The acf must be entered before any acb or
 * awb, or their cues never become playable.
 */
using Amazing.GameEvent;
using Amazing.Utilities.Singleton;
using System;
using System.Collections;
using System.Collections.Generic;
using Cute.ShareFramework.Scripts.Utilities;
using UnityEngine;

namespace Amazing.Audio
{
    public class CriAudioWrapper : IAudioWrapper
    {
        #region const Fields
        /// <summary>
        /// Bounds for cue and category volume: −0.5 becomes 0.0 and 2.5 becomes 2.0.
        /// </summary>
        private const float _minVolume = 0.0f;
        private const float _maxVolume = 2.0f;

        /// <summary>
        /// Bounds for ControlPitch: 1500 becomes 1200 and −2000 becomes −1200.
        /// </summary>
        private const float _minPitch = -1200.0f;
        private const float _maxPitch = 1200.0f;
        #endregion

        private CriPlayersTypeList _playersTypeList;

        /// <summary>
        /// Maps type, then cue name, to the latest playback. Only Play adds or overwrites entries,
        /// so replaying a cue forgets the earlier handle; Stop, StopAll, DestroyEntryType and
        /// DestroyEntryAll remove entries.
        /// </summary>
        private Dictionary<AudioTypeEnum, Dictionary<string, CriAtomExPlayback>> _playingDictionary;

        public CriAudioWrapper()
        {
            _playersTypeList = new CriPlayersTypeList();

            Type _enumType = typeof(AudioTypeEnum);
            Array _enumValues = Enum.GetValues(_enumType);         
            _playingDictionary = new Dictionary<AudioTypeEnum, Dictionary<string, CriAtomExPlayback>>(_enumValues.Length);
            
            // One inner dictionary is created per enum value up front, so every method can index
            // _playingDictionary[type] without a presence check.
            for (int i = 0; i < _enumValues.Length; i++)
            {
                AudioTypeEnum value = (AudioTypeEnum)_enumValues.GetValue(i);
                _playingDictionary.Add(value, new Dictionary<string, CriAtomExPlayback>());
            }
        }

        public void SetDirectoryPath(string directoryPath)
        {
            _playersTypeList.SetDirectoryPath(directoryPath);
        }

        #region Entry
        /// <summary>
        /// acfのエントリー
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool EntryAcf(string fileName)
        {
            // Must run before Entry or EntryStreaming, because CriPlayersTypeList refuses to build
            // players for a sheet while no acf is registered.
            bool result = EntryFile(fileName, "acf");
            return result;
        }

        /// <summary>
        /// エントリー
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool Entry(string fileName)
        {
            bool result = EntryFile(fileName, "acb");
            return result;
        }

        /// <summary>
        /// ストリーミングエントリー
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool EntryStreaming(string fileName)
        {
            bool result = EntryFile(fileName, "awb");
            return result;
        }

        /// <summary>
        /// エントリー破棄
        /// </summary>
        /// <param name="fileName"></param>
        public void DestroyEntry(string fileName)
        {
            _playersTypeList.DestroyCriAudioPlayer(fileName);
        }

        /// <summary>
        /// エントリータイプ毎の破棄
        /// </summary>
        /// <param name="type"></param>
        public void DestroyEntryType(AudioTypeEnum type)
        {
            // Clearing first also ends any PlayingCallback waiting on a cue of this type, since
            // its loop exits once the cue is untracked. The players of the affected sheets are
            // then stopped and removed.
            _playingDictionary[type].Clear();

            _playersTypeList.DestroyFromAudioType(type);
        }

        /// <summary>
        /// エントリーの全破棄
        /// </summary>
        public void DestroyEntryAll()
        {
            _playersTypeList.DestroyAll();

            var keys = _playingDictionary.Keys;

            // Clearing the inner dictionaries while iterating Keys is allowed, because only the
            // contents of the values change, not the outer dictionary.
            foreach (var key in keys)
            {
                _playingDictionary[key].Clear();
            }
        }

        /// <summary>
        /// エントリー済みか判定する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool IsEntry(AudioTypeEnum type, string cueName)
        {
            return _playersTypeList.IsCueEntry(type, cueName);
        }
        #endregion

        #region Play
        /// <summary>
        /// 再生中か判定する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool IsPlaying(AudioTypeEnum type, string cueName)
        {            
            // A cue with no tracked playback is not playing, even though its player exists.
            if(_playingDictionary[type].ContainsKey(cueName) == false)
            {
                return false;
            }

            CriAtomExPlayback playback = _playingDictionary[type][cueName];

            bool result = false;
            // Prep is counted so that a cue started this frame, still loading, already reports as
            // playing.
            if (playback.GetStatus() == CriAtomExPlayback.Status.Prep ||
                playback.GetStatus() == CriAtomExPlayback.Status.Playing)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 全再生中か判定する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsPlayingAll(AudioTypeEnum type)
        {            
            // Unlike IsPlaying, a preparing playback does not count here, and a paused one is
            // excluded. With one SE paused and another playing the result is true; with both
            // paused it is false.
            bool result = false;
            var dictionary = _playingDictionary[type];
            foreach (var data in dictionary)
            {
                if (data.Value.GetStatus() == CriAtomExPlayback.Status.Playing && 
                    data.Value.IsPaused() == false)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 再生
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cueName"></param>
        public void Play(AudioTypeEnum type, string cueName)
        {
            // BGM is exclusive: when any tracked BGM is audibly playing, all tracked BGM are
            // stopped and forgotten before the new one starts. Other types layer freely.
            if(type == AudioTypeEnum.BGM && IsPlayingAll(type) == true)
            {
                StopAll(type);
            }
           
            CriAtomExPlayer player = _playersTypeList.GetCriAudioPlayer(type, cueName);
            // Each Play starts a new playback from the cue's shared player, and only the newest
            // handle is recorded, overwriting any earlier one for the same cue.
            CriAtomExPlayback playback = player.Start();
            _playingDictionary[type][cueName] = playback;
        }

        /// <summary>
        /// 再生_コールバック付き
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cueName"></param>
        /// <param name="belong"></param>
        /// <param name="callback"></param>
        public void Play(AudioTypeEnum type, string cueName, MonoBehaviour belong, Action callback)
        {
            Play(type, cueName);
            // The coroutine runs on belong, so Unity stops it if belong is destroyed or its
            // GameObject is deactivated, and callback then never runs.
            belong.StartCoroutine(PlayingCallback(type, cueName, callback));
        }

        /// <summary>
        /// 再生_コールバック処理
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cueName"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        private IEnumerator PlayingCallback(AudioTypeEnum type, string cueName, System.Action callback)
        {
            // Polls once per frame until the playback is removed or the cue is dropped from
            // tracking.
            CriAtomExPlayback playback;
            while (_playingDictionary[type].TryGetValue(cueName, out playback) &&
                playback.GetStatus() != CriAtomExPlayback.Status.Removed)
            {
                yield return null;
            }
            // Reached when CRI removes the playback, or when Stop, StopAll or a destroy call
            // untracks the cue. If Play is called again for the same cue in the meantime, the loop
            // follows the new handle and waits for that one instead. callback is invoked without a
            // null check.
            callback();
        }
       
        #endregion

        #region Stop

        /// <summary>
        /// 停止
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cueName"></param>
        public void Stop(AudioTypeEnum type, string cueName)
        {
            // Untracked cues return before the player lookup, so stopping a cue that was never
            // played has no effect and throws nothing.
            if (_playingDictionary[type].ContainsKey(cueName) == false)
            {
                return;
            }

            CriAtomExPlayer player = _playersTypeList.GetCriAudioPlayer(type, cueName);
            // Stops through the player, which halts every playback it started, including earlier
            // untracked ones, and then forgets the tracked handle.
            player.Stop();
            _playingDictionary[type].Remove(cueName);
        }

        /// <summary>
        /// 全停止
        /// </summary>
        /// <param name="type"></param>
        public void StopAll(AudioTypeEnum type)
        {
            if (_playingDictionary[type].Count <= 0)
            {
                return;
            }

            foreach (var playback in _playingDictionary[type])
            {
                // Here each tracked playback is stopped on its own, and the players are left as
                // they are.
                playback.Value.Stop();
            }

            _playingDictionary[type].Clear();
        }
        #endregion

        #region Pause
        /// <summary>
        /// ポーズ
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cueName"></param>
        public void Pause(AudioTypeEnum type, string cueName)
        {
            if (_playingDictionary[type].ContainsKey(cueName) == false)
            {
                return;
            }

            CriAtomExPlayback playback = _playingDictionary[type][cueName];
            CriAtomExPlayback.Status status = playback.GetStatus();
            // Only a preparing or playing handle is paused; handles in any other state are
            // skipped.
            if (status == CriAtomExPlayback.Status.Playing ||
                status == CriAtomExPlayback.Status.Prep)
            {
                playback.Pause();
            }
        }
        #endregion

        #region Resume
        /// <summary>
        /// 再開
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cueName"></param>
        public void Resume(AudioTypeEnum type, string cueName)
        {
            if (_playingDictionary[type].ContainsKey(cueName) == false)
            {
                return;
            }

            CriAtomExPlayback playback = _playingDictionary[type][cueName];
            if (playback.IsPaused() && 
                playback.status != CriAtomExPlayback.Status.Removed)
            {
                playback.Resume(CriAtomEx.ResumeMode.AllPlayback);
            }
        }
        #endregion    

        #region Control

        /// <summary>
        /// ボリューム設定
        /// </summary>
        /// <param name="cueName"></param>
        /// <param name="volume"></param>
        public void ControlVolume(AudioTypeEnum type, string cueName, float volume)
        {
            // Clamping happens before the value reaches CRI; 5.0, for example, is sent as 2.0.
            volume = Mathf.Clamp(volume, _minVolume, _maxVolume);

            CriAtomExPlayer player = _playersTypeList.GetCriAudioPlayer(type, cueName);
            // The volume is stored on the cue's player, which CRI applies to playbacks started
            // later. The player lookup throws KeyNotFoundException for a cue that is not entered.
            player.SetVolume(volume);

            if (_playingDictionary[type].ContainsKey(cueName) == false)
            {
                return;
            }
        

            CriAtomExPlayback playback = _playingDictionary[type][cueName];
            // Update pushes the player's current parameters to the tracked playback that is
            // already running; without it, only the next Play would use the new volume.
            player.Update(playback);
        }

        /// <summary>
        /// ピッチ設定
        /// </summary>
        /// <param name="cueName"></param>
        /// <param name="pitch"></param>
        public void ControlPitch(AudioTypeEnum type, string cueName, float pitch)
        {
            pitch = Mathf.Clamp(pitch, _minPitch, _maxPitch);

            CriAtomExPlayer player = _playersTypeList.GetCriAudioPlayer(type, cueName);
            player.SetPitch(pitch);

            if (_playingDictionary[type].ContainsKey(cueName) == false)
            {
                return;
            }

            CriAtomExPlayback playback = _playingDictionary[type][cueName];
            // As with volume, the pitch reaches the running playback only through this Update.
            player.Update(playback);
        }

        /// <summary>
        /// カテゴリのボリューム設定
        /// </summary>
        /// <param name="category"></param>
        /// <param name="volume"></param>
        public void ControlCategoryVolume(AudioTypeEnum category, float volume)
        {
            // The enum name is used as the CRI category name, so AudioTypeEnum.BGM becomes "BGM",
            // and the acf's categories must bear those names.
            string name = Enum.GetName(typeof(AudioTypeEnum), category);
            volume = Mathf.Clamp(volume, _minVolume, _maxVolume);
            CriAtom.SetCategoryVolume(name, volume);
        }

        #endregion
        #region Fade
        public void SetFadeIn(AudioTypeEnum fadeType, string fadeCueName, int fadeTime)
        {
            var player = _playersTypeList.GetCriAudioPlayer(fadeType, fadeCueName);
            // The fade-in time is set on the cue's shared player, not on a playback. It relies on
            // the fader attached when CriPlayersTypeList creates the player.
            player.SetFadeInTime(fadeTime);
        }

        public void SetFadeOut(AudioTypeEnum fadeType, string fadeCueName, int fadeTime)
        {
            var player = _playersTypeList.GetCriAudioPlayer(fadeType, fadeCueName);
            player.SetFadeOutTime(fadeTime);
        }
        #endregion

        #region IsFading

        /// <summary>
        /// フェード中か判定する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool IsFading(AudioTypeEnum type, string cueName)
        {
            CriAtomExPlayer player = _playersTypeList.GetCriAudioPlayer(type, cueName);
            // Asks the cue's player rather than the tracked playback, so it can be called even
            // when nothing is tracked for the cue.
            return player.IsFading();
        }

        #endregion

        #region Other Method

        /// <summary>
        /// ファイルのエントリー
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="extensionName"></param>
        /// <returns></returns>
        private bool EntryFile(string fileName, string extensionName)
        {
            string[] strings = fileName.Split('.');
            if(strings.Length <= 0)
            {
                return false;
            }

            // Everything after the first dot is discarded and the given extension appended:
            // "bgm01.acb" with "awb" becomes "bgm01.awb", and "a.b.acb" with "acb" becomes
            // "a.acb".
            string file = string.Format("{0}.{1}", strings[0], extensionName);
            return _playersTypeList.EntryCriAudioPlayer(file);
        }

        #endregion
    }
}
