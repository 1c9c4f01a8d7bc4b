using System;
using UnityEngine;

namespace Amazing.Audio
{
    /// <summary>
    /// オーディオ音声の種類.
    /// </summary>
    public enum AudioTypeEnum
    {
        /// <summary>
        /// BGM is pinned at 0; SE and VOICE follow as 1 and 2.
        /// </summary>
        BGM = 0,
        SE,
        VOICE,
    }

    /// <summary>
    /// オーディオインターフェース.
    /// </summary>
    public interface IAudioWrapper
    {
        /// <summary>
        /// 音声のディレクトリパスを設定する.
        /// </summary>
        void SetDirectoryPath(string directoryPath);

        /// <summary>
        /// 対象の音声情報を保存.
        /// </summary>
        bool Entry(string fileName);

        /// <summary>
        /// 対象の音声情報をストリーミングとして保存する(BGM専用).
        /// </summary>
        bool EntryStreaming(string fileName);

        /// <summary>
        /// 対象ファイルを登録解除する.
        /// </summary>
        /// <param name="fileName">ファイル名称.</param>
        void DestroyEntry(string fileName);

        /// <summary>
        /// 種別のデータ全てを登録解除する.
        /// </summary>
        /// <param name="type">音声の種類入力.</param>
        void DestroyEntryType(AudioTypeEnum type);

        /// <summary>
        /// 全てのデータを登録解除する.
        /// </summary>
        void DestroyEntryAll();

        /// <summary>
        /// エントリ確認をする.
        /// </summary>
        /// <param name="type">音声の種類入力.</param>
        /// <param name="cueName">キュー名称を入れる(SESheetの該当シートのSEセルになります).</param>
        bool IsEntry(AudioTypeEnum type, string cueName);

        /// <summary>
        /// 再生中かどうかを確認する.
        /// </summary>
        /// <param name="type">音声の種類入力.</param>
        /// <param name="cueName">キュー名称を入れる(SESheetの該当シートのSEセルになります).</param>
        bool IsPlaying(AudioTypeEnum type, string cueName);

        /// <summary>
        /// 該当の種類のSEが、再生中かどうかを確認する.
        /// </summary>
        /// <param name="type">音声の種類入力.</param>
        bool IsPlayingAll(AudioTypeEnum type);

        /// <summary>
        /// 音を再生する.
        /// </summary>
        void Play(AudioTypeEnum type, string cueName);

        /// <summary>
        /// 音を再生する.
        /// </summary>
        void Play(AudioTypeEnum type, string cueName, MonoBehaviour belong, Action callback);

        /// <summary>
        /// 音を停止する.
        /// </summary>
        /// <param name="type">音声の種類入力.</param>
        /// <param name="cueName">null ならば全てのキューを停止する.</param>
        void Stop(AudioTypeEnum type, string cueName);

        /// <summary>
        /// 音を停止する.
        /// </summary>
        /// <param name="type">音声の種類入力.</param>
        void StopAll(AudioTypeEnum type);

        /// <summary>
        /// 一時停止する.
        /// </summary>
        void Pause(AudioTypeEnum type, string cueName);

        /// <summary>
        /// 一時停止から再生する.
        /// </summary>
        void Resume(AudioTypeEnum type, string cueName);

        /// <summary>
        /// 音量を調整する.
        /// </summary>
        void ControlVolume(AudioTypeEnum type, string cueName, float volume);

        /// <summary>
        /// 再生速度を含めてピッチコントロールする.
        /// </summary>
        /// <param name="type">音声の種類入力.</param>
        /// <param name="cueName">null ならばすべてのキューが対象です.</param>
        /// <param name="pitch">再生ピッチを入れる.</param>
        void ControlPitch(AudioTypeEnum type, string cueName, float pitch);

        /// <summary>
        /// カテゴリの音量を調整する.
        /// </summary>
        void ControlCategoryVolume(AudioTypeEnum category, float volume);

        /// <summary>
        /// フェードインをセットする.
        /// </summary>
        void SetFadeIn(AudioTypeEnum fadeType, string fadeCueName, int fadeTime);

        /// <summary>
        /// フェードアウトをセットする.
        /// </summary>
        void SetFadeOut(AudioTypeEnum fadeType, string fadeCueName, int fadeTime);

        /// <summary>
        /// 指定した音声がフェードに当たるかどうかを判定する.
        /// </summary>
        bool IsFading(AudioTypeEnum type, string cueName);
    }
}
