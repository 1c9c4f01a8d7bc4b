/*
 * Loads cue sheets for BGM, SE and voice through the asset manager, registers them with an
 * AudioManager, and gives callers integer ids for playback. CreateAudioManager must run first: it
 * sets the coroutine host, seeds one cue-sheet list per AudioTypeEnum value and creates the
 * AudioManager that every play and destroy call uses. AddBGM, AddSE and AddVoice map a path to an
 * id and start LoadBGM, LoadSE or LoadVOICE, all of which go through LoadSound. The play, stop and
 * release methods turn the id back into a path and derive the cue or sheet name from it. Load
 * completion is tracked two ways: _loadingCounter covers loads started by the Add methods, and
 * _downLoadedDic covers every cue sheet.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Amazing.Audio;

/// <summary>
/// Ids come from per-type counters that are only ever incremented, so the first id is 1 and a
/// released id is not reused, even after DestoryAudioAll or ClernUp. The path-to-id maps key on the
/// full path, while _downLoadedDic and the per-type lists key on the cue-sheet name, so two paths
/// can share one loaded sheet.
/// </summary>
public class CriAudioAssetManager
{
    /// AudioManager , AssetManager
    private MonoBehaviour _belong;

    /// オーディオ管理class
    private AudioManager _audioManager;

    /// アセットマネージャ
    private Amazing.Unity.AssetManager _assetManager;

    /// <summary>
    /// 全ロード数
    /// </summary>
    private int _loadingCounter;

    /// <summary>
    /// BGMリスト
    /// </summary>
    private Dictionary<string, int> _bgmList = new Dictionary<string, int>();

    /// <summary>
    /// SEリスト
    /// </summary>
    private Dictionary<string, int> _seList = new Dictionary<string, int>();

    /// <summary>
    /// ボイスリスト
    /// </summary>
    private Dictionary<string, int> _voiceList = new Dictionary<string, int>();

    /// <summary>
    /// BGM数
    /// </summary>
    private int _bgmCounter;

    /// <summary>
    /// SE数
    /// </summary>
    private int _seCounter;

    /// <summary>
    /// VOICE数
    /// </summary>
    private int _voiceCounter;

    /// <summary>
    /// ロードしたシートの管理
    /// </summary>
    private Dictionary <Amazing.Audio.AudioTypeEnum, List<string >> _cashCueSheetNameDic = new Dictionary<Amazing.Audio.AudioTypeEnum, List<string >> ();

    /// <summary>
    /// ロードが完了したサウンドの管理辞書.
    /// </summary>
    private Dictionary<string, bool> _downLoadedDic = new Dictionary<string, bool> ();
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CriAudioAssetManager () {
        Debug.Log ("CriAudioAssetManager : Create");
    }

    /// <summary>
    /// サウンドマネージャー管理のロードが全て終ったか取得.
    /// </summary>
    /// <returns><c>true</c>, if loaded was ised, <c>false</c> otherwise.</returns>
    public bool IsLoaded () {
        // Returns true when no sheet is tracked or when every tracked flag is true. For example,
        // {a: true, b: false} gives false until b's LoadSound finishes.
        if (_downLoadedDic.Count <= 0) {
            return true;
        }
        if (_downLoadedDic.ContainsValue (false) == false) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 各種状態を維持して再初期化
    /// </summary>
    public void ClernUp () {
        // DestoryAudioAll runs first because it walks the per-type lists and calls AudioManager.
        // The next line removes the type keys as well, so they must be seeded again
        // (CreateAudioManager does this) before any load, because LoadSound indexes the dictionary
        // by type.
        DestoryAudioAll ();
        _cashCueSheetNameDic.Clear ();
        // CheckLocalInstance fetches AssetManager.Instance again on the next load call;
        // _audioManager, _belong and all counters are kept.
        _assetManager = null;
    }

    /// <summary>
    /// オーディオ管理class作成
    /// </summary>
    public void CreateAudioManager (MonoBehaviour belong, string acfName, string path) {
        // アセット管理をインスタンス
        CheckLocalInstance ();
        this._belong = belong;
        // タイプリストを作成する.
        var fields = typeof (AudioTypeEnum);
        var values = System.Enum.GetValues (fields);
        for (int i = 0; i < values.Length; i++) {
            AudioTypeEnum type = (AudioTypeEnum) values.GetValue (i);
            _cashCueSheetNameDic.Add (type, new List<string> ());
        }
        CriAudioWrapper audioWrapper = new CriAudioWrapper ();
        audioWrapper.SetDirectoryPath (path);
        audioWrapper.EntryAcf (acfName);
        _audioManager = Amazing.Singleton<AudioManager>.CreateInstance ();
        _audioManager.SetAudioWrapper (audioWrapper, true);
    }

    /// <summary>
    /// 指定のAudioを削除.
    /// </summary>
    /// <param name="cueSheetName">削除したいサウンド名.</param>
    public void DestoryAudio (string cueSheetName) {
        // Removes the sheet name from whichever type list holds it, drops its completion flag and
        // unregisters it from AudioManager. The path-to-id maps are left alone; the Release
        // methods remove their own entry before calling this.
        Dictionary<AudioTypeEnum, List<string >>.KeyCollection keys = _cashCueSheetNameDic.Keys;
        foreach (AudioTypeEnum itemType in keys) {
            if (_cashCueSheetNameDic[itemType].Contains (cueSheetName)) {
                _cashCueSheetNameDic[itemType].Remove (cueSheetName);
            }
        }
        _downLoadedDic.Remove (cueSheetName);
        _audioManager.DestroyEntryFile (cueSheetName);
    }
    /// <summary>
    /// 指定のタイプのサウンドを削除.
    /// </summary>
    /// <param name="type">削除するタイプ.</param>
    public void DestoryAudioFromType (AudioTypeEnum type) {
        // Drops the completion flag of every sheet of this type, then empties that type's sheet
        // list. For BGM, SE and VOICE it also empties the path-to-id map, so ids of that type stop
        // resolving; other enum values only have their sheet list cleared.
        List<string> cashCueNames = _cashCueSheetNameDic[type];
        for (int i = 0; i < cashCueNames.Count; i++) {
            string cueName = cashCueNames[i];
            _downLoadedDic.Remove (cueName);
        }
        _cashCueSheetNameDic[type].Clear ();
        if (type == AudioTypeEnum.BGM) {
            _bgmList.Clear ();
        } else if (type == AudioTypeEnum.SE) {
            _seList.Clear ();
        } else if (type == AudioTypeEnum.VOICE) {
            _voiceList.Clear ();
        }
        _audioManager.DestroyEntryType (type);
    }
    /// <summary>
    /// 全てのサウンドを削除.
    /// </summary>
    public void DestoryAudioAll () {
        // Empties each list but keeps one key per type, so unlike ClernUp, loads can still run
        // afterwards.
        foreach (KeyValuePair<AudioTypeEnum, List<string >> item in _cashCueSheetNameDic) {
            item.Value.Clear ();
        }
        _downLoadedDic.Clear ();
        _bgmList.Clear ();
        _seList.Clear ();
        _voiceList.Clear ();
        _audioManager.DestroyEntryFileAll ();
    }

    /// <summary>
    /// BGM読み込みとフラグセット
    /// </summary>
    /// <param name="filePath">ローカルPath</param>
    /// <param name="cueSheetName">ACBファイル名.</param>
    /// <param name="cueName">サウンドキュー名.</param>
    /// <param name="url">DL Url.</param>
    /// <param name="loadedPlay">ロードされたら再生するか.</param>
    /// <param name="complateCallback">ロードが完了したらよばれるコールバック.</param>
    /// <param name="callback">サウンドの再生がおわったら呼ばれるコールバック.</param>
    public IEnumerator LoadBGM (string filePath, string cueSheetName, string cueName, string url,
        bool loadedPlay = false, System.Action complateCallback = null, System.Action callback = null) {
        // BGM is loaded as streaming (.acb and .awb). The load is awaited through the host, so
        // complateCallback runs only after LoadSound has ended.
        CheckLocalInstance ();
        // All three Load methods pass this same literal as fileHash, so NeedsLoadAsset receives an
        // identical value for every sheet.
        string hash = "20170101120000";

        yield return _belong.StartCoroutine (LoadSound (AudioTypeEnum.BGM, filePath, cueSheetName, hash, url, true));
        if (complateCallback != null) {
            complateCallback ();
        }
        if (!loadedPlay) {
            yield break;
        }
        // Playback is skipped when this cue is already playing, so a repeated load does not
        // restart it. When a callback is given, the overload taking _belong is used.
        if (_audioManager.IsPlayingBGM (cueName) == false) {
            if (callback == null) {
                _audioManager.PlayBGM (cueName);
            } else {
                _audioManager.PlayBGM (cueName, _belong, callback);
            }
        }
    }

    /// <summary>
    /// SE読み込みとフラグセット
    /// </summary>
    /// <param name="filePath">ローカルPath</param>
    /// <param name="cueSheetName">ACBファイル名.</param>
    /// <param name="cueName">サウンドキュー名.</param>
    /// <param name="url">DL Url.</param>
    /// <param name="loadedPlay">ロードされたら再生するか.</param>
    /// <param name="complateCallback">ロードが完了したらよばれるコールバック.</param>
    /// <param name="callback">サウンドの再生がおわったら呼ばれるコールバック.</param>
    public IEnumerator LoadSE (string filePath, string cueSheetName, string cueName, string url,
        bool loadedPlay = false, System.Action complateCallback = null, System.Action callback = null) {
        // SE is loaded non-streaming, so only the .acb file is fetched and registered.
        CheckLocalInstance ();
        string hash = "20170101120000";

        yield return _belong.StartCoroutine (LoadSound (AudioTypeEnum.SE, filePath, cueSheetName, hash, url, false));
        if (complateCallback != null) {
            complateCallback ();
        }
        if (!loadedPlay) {
            yield break;
        }
        // Unlike LoadBGM there is no is-playing check, so each completed load with loadedPlay set
        // calls PlaySE.
        if (callback == null) {
            _audioManager.PlaySE (cueName);
        } else {
            _audioManager.PlaySE (cueName, _belong, callback);
        }
    }

    /// <summary>
    /// VOICE読み込みとフラグセット
    /// </summary>
    /// <param name="filePath">ローカルPath</param>
    /// <param name="cueSheetName">ACBファイル名.</param>
    /// <param name="cueName">サウンドキュー名.</param>
    /// <param name="url">DL Url.</param>
    /// <param name="loadedPlay">ロードされたら再生するか.</param>
    /// <param name="complateCallback">ロードが完了したらよばれるコールバック.</param>
    /// <param name="callback">サウンドの再生がおわったら呼ばれるコールバック.</param>
    public IEnumerator LoadVOICE (string filePath, string cueSheetName, string cueName, string url,
        bool loadedPlay = false, System.Action complateCallback = null, System.Action callback = null) {
        // Voice is loaded as streaming like BGM, but it is played without an is-playing check.
        CheckLocalInstance ();
        string hash = "20170101120000";

        yield return _belong.StartCoroutine (LoadSound (AudioTypeEnum.VOICE, filePath, cueSheetName, hash, url, true));
        if (complateCallback != null) {
            complateCallback ();
        }
        if (!loadedPlay) {
            yield break;
        }
        if (callback == null) {
            _audioManager.PlayVOICE (cueName);
        } else {
            _audioManager.PlayVOICE (cueName, _belong, callback);
        }
    }
    /// <summary>
    /// サウンド読み込み
    /// </summary>
    /// <param name="type">サウンドのタイプ.</param>
    /// <param name="filePath">ローカルファイルパス.</param>
    /// <param name="cueSheetName">サウンドキューネーム.</param>
    /// <param name="fileHash">Acb書き込み時の暗号鍵.</param>
    /// <param name="url">ダウンロードUrl.</param>
    /// <param name="isStreaming">ストリーミングサウンドか否か.</param>
    private IEnumerator LoadSound (AudioTypeEnum type, string filePath, string cueSheetName, string fileHash, string url, bool isStreaming) {

        // A sheet already in _downLoadedDic returns at once, whether or not its earlier load has
        // finished; completion is visible through IsLoaded, not through this coroutine ending.
        if (_downLoadedDic.ContainsKey (cueSheetName)) {
            yield break;
        }
        // The sheet is marked unfinished and filed under its type before any download, so IsLoaded
        // reports false from here on and a destroy call can find the sheet while it is still
        // loading.
        _downLoadedDic.Add (cueSheetName, false);
        _cashCueSheetNameDic[type].Add (cueSheetName);
        CheckLocalInstance ();
        // Example: sheet chara_voice1_0012 needs chara_voice1_0012.acb and, when streaming,
        // chara_voice1_0012.awb. Both are checked in filePath and fetched with the same url.
        string acbFileName = string.Format ("{0}.acb", cueSheetName);
        string awbFileName = string.Format ("{0}.awb", cueSheetName);
        bool isLoadEndAcb = false;
        bool isLoadEndAwb = false;
        // The download runs as a separate coroutine on the host and reports back only through
        // loadEndAction, which sets the flag the loop below polls. A file that NeedsLoadAsset
        // reports as not needed counts as done at once.
        if (_assetManager.NeedsLoadAsset (filePath, acbFileName, fileHash)) {
            System.Action loadEndAction = () => {
                isLoadEndAcb = true;
            };
            _belong.StartCoroutine (_assetManager.LoadAssetAsync (filePath, acbFileName, fileHash, url, loadEndAction));
        } else {
            isLoadEndAcb = true;
        }
        // The do-while yields at least one frame even when no download was started, and it ends
        // only once the flag has been set.
        do {
            yield return null;
        } while (isLoadEndAcb == false);

        if (!isStreaming) {
            _audioManager.SetDirectoryPath (filePath);
            _audioManager.EntrySoundFile (cueSheetName);
            // Checked again because a destroy call may have removed the entry while this coroutine
            // waited; without the check, the indexer would add the entry back.
            if (_downLoadedDic.ContainsKey (cueSheetName)) {
                _downLoadedDic[cueSheetName] = true;
            }
            yield break;
        }

        // Streaming sheets also need the .awb, fetched the same way, before
        // EntryStreamingSoundFile registers the sheet.
        if (_assetManager.NeedsLoadAsset (filePath, awbFileName, fileHash)) {
            System.Action loadEndAction = () => {
                isLoadEndAwb = true;
            };
            _belong.StartCoroutine (_assetManager.LoadAssetAsync (filePath, awbFileName, fileHash, url, loadEndAction));
        } else {
            isLoadEndAwb = true;
        }

        do {
            yield return null;
        } while (isLoadEndAwb == false);
        _audioManager.SetDirectoryPath (filePath);
        _audioManager.EntryStreamingSoundFile (cueSheetName);
        if (_downLoadedDic.ContainsKey (cueSheetName)) {
            _downLoadedDic[cueSheetName] = true;
        }
    }

    /// <summary>
    /// ローカル変数の情報確認.
    /// </summary>
    private void CheckLocalInstance () {
        // Fills _assetManager only while it is null, so after ClernUp the next call fetches the
        // instance again.
        if (_assetManager == null) {
            _assetManager = Amazing.Unity.AssetManager.Instance;
        }
    }

    #region BGM

    /// idからBGMパス検索
    private string findPathByBgmId (int id) {
        // Reverse lookup by a linear scan of the path-to-id map. Each id comes from a fresh
        // counter value, so the first match is the only one; an id that was released or never
        // issued gives string.Empty.
        foreach (KeyValuePair<string, int> item in _bgmList) {
            if (id == item.Value) {
                return item.Key;
            }
        }
        return string.Empty;

    }
    /// idからSEパス検索
    private string findPathBySeId (int id) {
        foreach (KeyValuePair<string, int> item in _seList) {
            if (id == item.Value) {
                return item.Key;
            }
        }
        return string.Empty;
    }

    /// idからVoiceパス検索
    private string findPathByVoiceId (int id) {
        foreach (KeyValuePair<string, int> item in _voiceList) {
            if (id == item.Value) {
                return item.Key;
            }
        }
        return string.Empty;
    }

    /// デバックログ用
    public void DebugLog () {
        // Counters never go down, so for each type the counter minus the map count is the number
        // of ids released or cleared.
        string log = " --------- CriAudioAssetManager -------- " + System.Environment.NewLine +
            "_bgmList    :" + _bgmList.Count + System.Environment.NewLine +
            "_bgmCounter :" + _bgmCounter + System.Environment.NewLine +
            "_selist     :" + _seList.Count + System.Environment.NewLine +
            "_seCounter  :" + _seCounter + System.Environment.NewLine;
        Common.Log2 (log);
    }

    /// <summary>
    /// Add AddBGM
    /// </summary>
    /// <param name="filePath">File path.</param>
    public int AddBGM (string filePath) {
        // Example: a/b/bgm_0003.acb gives the loading directory a/b, the cue name bgm_0003 and the
        // sheet name bgm_0003. For bgm_0005 only the sheet name changes.
        string headerPath = Path.GetDirectoryName (filePath);
        string fileName = Path.GetFileNameWithoutExtension (filePath);
        // 埋め込みはファイルをコピーするのでsteamingフォルダの名前で読み込む
        string cueSheetName = fileName;
        if (fileName == "bgm_0005") {
            cueSheetName = "embed_bgm";
        }
        // Reads _assetManager directly, so CreateAudioManager or an earlier load must already have
        // set it.
        string url = _assetManager.AssetServerUrl + "/bgm";
        // A path seen before returns its existing id without a new load. Because the key is the
        // full path, the same file name in two directories gets two ids, and LoadSound skips the
        // second sheet load.
        if (_bgmList.ContainsKey (filePath)) {
            return _bgmList[filePath];
        }
        int id = ++_bgmCounter;
        _bgmList.Add (filePath, id);
        // Raised here and lowered in the completion callback, so isLoadCmp stays false until
        // LoadBGM has run this callback.
        _loadingCounter++;
        _belong.StartCoroutine (LoadBGM (headerPath, cueSheetName, fileName, url, false, () => {
            _loadingCounter--;
        }));
        return id;
    }

    /// <summary>
    /// Plaies the bgm.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="vol">Vol.</param>
    /// <param name="isloop">If set to <c>true</c> isloop.</param>
    public void PlayBGM (int id, float vol, bool isloop, bool isMute) {
        // The cue name is the file name without extension, which stays bgm_0005 even though that
        // file's sheet is embed_bgm. Volume is applied after playback starts, and isMute sends 0
        // instead of vol.
        string headerPath = findPathByBgmId (id);
        string fileName = Path.GetFileNameWithoutExtension (headerPath);
        _audioManager.PlayBGM (fileName);
        _audioManager.ControlVolumeBGM (fileName, isMute ? 0 : vol);
    }

    /// <summary>
    /// BGM再開
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="vol">Vol.</param>
    /// <param name="isloop">If set to <c>true</c> isloop.</param>
    public void RestartBGM (int id, float vol, bool isloop, bool isMute) {
        // Resumes rather than starts, then applies the same volume rule as PlayBGM.
        string headerPath = findPathByBgmId (id);
        string fileName = Path.GetFileNameWithoutExtension (headerPath);
        _audioManager.ResumeBGM (fileName);
        _audioManager.ControlVolumeBGM (fileName, isMute ? 0 : vol);
    }

    /// <summary>
    /// Stops the bgm.
    /// </summary>
    public void StopBGM () {
        _audioManager.StopAllBGM ();
    }

    /// <summary>
    /// Pauses the bgm.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void PauseBGM (int id) {
        string headerPath = findPathByBgmId (id);
        string fileName = Path.GetFileNameWithoutExtension (headerPath);
        _audioManager.PauseBGM (fileName);
    }

    /// <summary>
    /// BGMボリューム設定
    /// </summary>
    /// <param name="vol">ボリュームの値.</param>
    public void SetBGMVolume (float vol) {
        // Acts on the whole BGM category through ControlCategoryVolume rather than on one cue.
        _audioManager.ControlCategoryVolume (AudioTypeEnum.BGM, vol);
    }

    /// <summary>
    /// BGMが再生されているかを返します.
    /// </summary>
    public bool IsBGMPlaying () {
        return _audioManager.IsPlayingAllBGM ();
    }

    /// <summary>
    /// BGM開放
    /// </summary>
    /// <param name="id">開放するBGMのID.</param>
    public void ReleaseBGM (int id) {
        // Repeats AddBGM's sheet-name rule, so the two must change together or a different sheet
        // is destroyed. The sheet is destroyed without checking whether another registered path
        // shares it, unlike ReleaseVoice.
        string headerPath = findPathByBgmId (id);
        string filePath = Path.GetDirectoryName (headerPath);
        string fileName = Path.GetFileNameWithoutExtension (headerPath);
        string cueSheetName = fileName;
        if (fileName == "bgm_0005") {
            cueSheetName = "embed_bgm";
        }

        _bgmList.Remove (headerPath);
        DestoryAudio (cueSheetName);
    }

    #endregion

    #region SE

    /// ＳＥ追加処理
    public int AddSE (string filePath) {

        // se_0001 and se_0002 both map to the single sheet embed_se, so one LoadSound serves both
        // and they differ only by cue name.
        string headerPath = Path.GetDirectoryName (filePath);
        string fileName = Path.GetFileNameWithoutExtension (filePath);
        string cueSheetName = fileName;
        if (fileName == "se_0001" || fileName == "se_0002") {
            cueSheetName = "embed_se";
        }
        // Uses the same path-keyed id scheme as AddBGM with its own counter, so a BGM and an SE
        // can both have id 1.
        string url = _assetManager.AssetServerUrl + "/se";
        if (_seList.ContainsKey (filePath)) {
            return _seList[filePath];
        }
        int id = ++_seCounter;
        _seList.Add (filePath, id);
        _loadingCounter++;
        _belong.StartCoroutine (LoadSE (headerPath, cueSheetName, fileName, url, false, () => {
            _loadingCounter--;
        }));
        return id;
    }

    /// 再生
    public void PlaySE (int id, float vol, bool isloop, bool isMute) {
        string filePath = findPathBySeId (id);
        string fileName = Path.GetFileNameWithoutExtension (filePath);
        _audioManager.PlaySE (fileName);
        _audioManager.ControlVolumeSE (fileName, isMute ? 0 : vol);
    }

    /// SE停止
    public void StopSE (int id) {
        string filePath = findPathBySeId (id);
        string fileName = Path.GetFileNameWithoutExtension (filePath);
        _audioManager.StopSE (fileName);
    }
    /// SEが再生しているか取得
    public bool IsSEPlaying (int id) {
        string filePath = findPathBySeId (id);
        string fileName = Path.GetFileNameWithoutExtension (filePath);
        return _audioManager.IsPlayingSE (fileName);
    }

    /// SE破棄
    public void ReleaseSE (int id) {
        // Releasing either se_0001 or se_0002 destroys the shared embed_se sheet, even while the
        // other is still registered.
        string filePath = findPathBySeId (id);
        string headerPath = Path.GetDirectoryName (filePath);
        string fileName = Path.GetFileNameWithoutExtension (filePath);
        string cueSheetName = fileName;
        if (fileName == "se_0001" || fileName == "se_0002") {
            cueSheetName = "embed_se";
        }

        _seList.Remove (filePath);
        DestoryAudio (cueSheetName);
    }

    #endregion

    #region VOICE

    /// voice再生
    public void PlayVoice (int id, float vol, bool isMute) {
        // headerPath ends in the cue name, which contains no dot, so GetFileNameWithoutExtension
        // returns it unchanged, for example 1_0012_0034.
        string headerPath = findPathByVoiceId (id);
        string fileName = Path.GetFileNameWithoutExtension (headerPath);
        _audioManager.PlayVOICE (fileName);
        _audioManager.ControlVolumeVOICE (fileName, isMute ? 0 : vol);
    }

    /// Voice停止
    public void StopVoice (int id) {
        string headerPath = findPathByVoiceId (id);
        string fileName = Path.GetFileNameWithoutExtension (headerPath);
        _audioManager.StopVOICE (fileName);
    }

    /// VOICEが再生しているか取得
    public bool IsVoicePlaying (int id) {
        string headerPath = findPathByVoiceId (id);
        string fileName = Path.GetFileNameWithoutExtension (headerPath);
        return _audioManager.IsPlayingVOICE (fileName);
    }

    /// VOICE破棄
    public void ReleaseVoice (int id) {
        // The second-to-last segment of headerPath is the directory AddVoice built, which is the
        // sheet name LoadVOICE loaded. For example, .../chara_voice1/chara_voice1_0012/1_0012_0034
        // gives chara_voice1_0012.
        string headerPath = findPathByVoiceId (id);
        char[] splitChars = { '/', '\\' };
        string[] splitPaths = headerPath.Split (splitChars);
        string lastDir = splitPaths[splitPaths.Length - 1];
        string cueSheetName = splitPaths[splitPaths.Length - 2];

        // The sheet is kept while any other registered voice has the same second-to-last segment,
        // because several voice ids play cues from one sheet; only the last release destroys it.
        _voiceList.Remove (headerPath);
        foreach (string key in _voiceList.Keys) {
            string[] keyPaths = key.Split (splitChars);
            if (keyPaths.Length >= 2 && keyPaths[keyPaths.Length - 2] == cueSheetName) {
                return;
            }
        }
        DestoryAudio (cueSheetName);
    }

    /// <summary>
    /// ボイス追加
    /// Charaはスピーカーなどを定位するために0から始まるものとする
    /// </summary>
    public int AddVoice (int charaId, int voiceId, int costume, int userId) {
        // Builds rootPath (the directory files load from), cuePath (passed to LoadVOICE as the
        // sheet name) and cueSheetName (passed as the cue name).
        string rootPath = string.Empty;
        string cueSheetName = string.Empty;
        string cuePath = string.Empty;
        string url = _assetManager.AssetServerUrl;
        // Character 0 uses a fixed sheet and cue from the streaming folder, and the server url
        // gets no subdirectory.
        if (charaId == 0) {
            cueSheetName = "00000000";
            cuePath = "embed_voice";
            rootPath = Common.getStreamFolderFilePath ();
            rootPath += "voice";
        } else {
            // voiceId picks the naming scheme: below 6000 is scheme 1, 6000 to 6999 is scheme 3
            // with costume, 7000 to 7999 is scheme 4 with costume, and 8000 and above is scheme 5
            // with an unpadded userId. For example, charaId 12 with voiceId 34 gives cue
            // 1_0012_0034 in sheet chara_voice1_0012.
            if (voiceId < 6000) {
                cueSheetName = string.Format ("1_{0:D4}_{1:D4}", charaId, voiceId);
                cuePath = string.Format ("chara_voice1_{0:D4}", charaId);
            } else if (voiceId < 7000) {
                cueSheetName = string.Format ("3_{0:D4}_{1:D2}_{2:D4}", charaId, costume, voiceId);
                cuePath = string.Format ("chara_voice3_{0:D4}_{1:D2}", charaId, costume);
            } else if (voiceId < 8000) {
                cueSheetName = string.Format ("4_{0:D4}_{1:D2}_{2:D4}", charaId, costume, voiceId);
                if (userId != -1) {
                    cuePath = string.Format ("chara_voice4_{0:D4}_{1:D2}_{2}", charaId, costume, userId);
                }
                cuePath = string.Format ("chara_voice4_{0:D4}_{1:D2}", charaId, costume);
            } else {
                cueSheetName = string.Format ("5_{0:D4}_{1}_{2:D4}", charaId, userId, voiceId);
                cuePath = string.Format ("chara_voice5_{0:D4}_{1}", charaId, userId);
            }
            // The same voiceId bounds choose the install subdirectory and the url suffix, so both
            // chains must keep identical ranges.
            rootPath = Common.GetInstallDirPath ();
            if (voiceId < 6000) {
                rootPath += "chara_voice1";
                url += "/chara_voice1";
            } else if (voiceId < 7000) {
                rootPath += "chara_voice3";
                url += "/chara_voice3";
            } else if (voiceId < 8000) {
                rootPath += "chara_voice4";
                url += "/chara_voice4";
            } else {
                rootPath += "chara_voice5";
                url += "/chara_voice5";
            }
        }
        // Example key: rootPath/chara_voice1_0012/1_0012_0034. ReleaseVoice depends on this shape,
        // and a key seen before returns its existing id without a new load.
        string headerPath = rootPath + "/" + cuePath + "/" + cueSheetName;
        if (_voiceList.ContainsKey (headerPath)) {
            return _voiceList[headerPath];
        }

        int id = ++_voiceCounter;
        _voiceList.Add (headerPath, id);
        // Counted the same way as in AddBGM, so isLoadCmp also waits for voice loads.
        _loadingCounter++;
        _belong.StartCoroutine (LoadVOICE (rootPath, cuePath, cueSheetName, url, false, () => {
            _loadingCounter--;
        }));
        return id;
    }

    #endregion

    /// <summary>
    /// 全てのロードが終了して再生準備がととのっているかチェック
    /// </summary>
    public bool isLoadCmp () {
        // Counts only loads started by the Add methods. Direct LoadBGM, LoadSE or LoadVOICE calls
        // leave the counter unchanged, whereas IsLoaded sees every sheet.
        bool ret = false;
        if (_loadingCounter == 0) {
            ret = true;
        }
        return ret;
    }
}
