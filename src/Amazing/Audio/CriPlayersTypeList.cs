/*
 * Loads CRI cue sheets from one data directory and keeps three lookups in step: cue names per
 * sound type, one fader-equipped CriAtomExPlayer per cue name, and the sheet each cue came from.
 * The constructor makes sure the CRIWARE initializer, the error handler and the CriAtom component
 * exist, and the CriAtom's acfFile field records which acf is registered. An acf must be entered
 * before any acb or awb sheet, because players are built only while one is registered. Destroying
 * works per sheet, per type or for everything, with the acf released last. Cue names are the keys
 * throughout, so they must be unique across all sheets.
 */
using Amazing.Audio;
using Cute.ShareFramework.Scripts.Debug;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;

namespace Amazing.Audio
{
    /// <summary>
    /// CriAudioPlayerのリスト
    /// </summary>
    class CriPlayersTypeList
    {
        #region Fields
        /// <summary>
        /// データパス
        /// </summary>
        private string _dataDirectoryPath = string.Empty;

        /// <summary>
        /// ライブラリに登録されているサウンド
        /// </summary>
        private Dictionary<AudioTypeEnum, List<string>> _cueNameDictionary;

        /// <summary>
        /// 再生プレイヤー
        /// </summary>
        private Dictionary<string, CriAtomExPlayer> _playSoundDictionary;
        #endregion

		/// <summary>
		/// Maps cue name to cue sheet name. It is how DestroyFromAudioType finds a cue's sheet, and
		/// a sheet name appearing among its values is what marks that sheet as already loaded
		/// during entry.
		/// </summary>
		private Dictionary<String, String> _cueSheetNameDictionary;

        private Type _enumType;
        /// <summary>
        /// Cached enum values, read by GetEnumValueForTypeName.
        /// </summary>
        private AudioTypeEnum[] _enumValues;

        private GameObject _criWare;

        /// <summary>
        /// Its acfFile doubles as this class's record of the registered acf: empty means none,
        /// otherwise it holds the name as entered, such as "master.acf".
        /// </summary>
        private CriAtom _criAtom;
        
        public CriPlayersTypeList()
        {            
            // Runs first so that _criAtom is set before any entry or destroy call reads acfFile.
            bool isResult = CheckCriWare();

            _enumType = typeof(AudioTypeEnum);
            Array _enumValuesArray = Enum.GetValues(_enumType);
            _enumValues = new AudioTypeEnum[_enumValuesArray.Length];
            _cueNameDictionary = new Dictionary<AudioTypeEnum, List<string>>(_enumValuesArray.Length);

            for (int i = 0; i < _enumValuesArray.Length; i++)
            {
                AudioTypeEnum type = (AudioTypeEnum)_enumValuesArray.GetValue(i);
                _enumValues.SetValue(type, i);
                _cueNameDictionary.Add(type, new List<string>());               
            }

            _playSoundDictionary = new Dictionary<string, CriAtomExPlayer>();

            _cueSheetNameDictionary = new Dictionary<string, string>();
        }

        public void SetDirectoryPath(string directoryPath)
        {
            // All trailing slashes are trimmed because paths are later built as directory + "/" +
            // file; "Sound/" and "Sound//" both become "Sound".
            directoryPath = directoryPath.TrimEnd('/');
            _dataDirectoryPath = directoryPath;
        }

        #region Entry
        /// <summary>
        /// プレイヤーのエントリー
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool EntryCriAudioPlayer(string fileName)
        {
            string[] result = fileName.Split('.');
            // Exactly one dot is required: "se.acb" passes, while "se.v2.acb" and "se" return
            // false.
            if (result.Length != 2)
            {
                return false;
            }

            if(!Directory.Exists(_dataDirectoryPath))
            {
                return false;
            }

            string filePath = string.Format("{0}/{1}", _dataDirectoryPath, fileName);
            if (!File.Exists(filePath))
            {
                return false;
            }

            string fileOnlyName = result[0];
            string extensionOnlyName = result[1];
            switch (extensionOnlyName)
            {
                case "acf":              
                    // Only one acf is registered at a time; entering another while one is set
                    // changes nothing and still returns true.
                    if (_criAtom.acfFile != string.Empty)
                    {
                        break;
                    }

                    // The full path is registered, but only the file name is stored, and
                    // DestroyCriAudioPlayer later compares against that name.
                    CriAtomEx.RegisterAcf(null, filePath);
                    _criAtom.acfFile = fileName;
                    break;

                case "acb":                    
                    // A sheet is treated as loaded when its cues are registered under its name.
                    if (_cueSheetNameDictionary.ContainsValue(fileOnlyName))
                    {
                        break;
                    }

                    CriAtom.AddCueSheet(fileOnlyName, filePath, null);
                    // Without a registered acf no players are made: the sheet is removed again and
                    // the entry fails.
                    if (!AddSoundPlayer(fileOnlyName, filePath))
                    {
                        CriAtom.RemoveCueSheet(fileOnlyName);
                        return false;
                    }
                    break;

                case "awb":                   
                    if (_cueSheetNameDictionary.ContainsValue(fileOnlyName))
                    {
                        break;
                    }

                    // A stream needs an acb of the same base name beside it; the sheet is loaded
                    // from that acb with this awb attached.
                    string acbFileName = string.Format("{0}/{1}.acb", _dataDirectoryPath, fileOnlyName);
                    if(File.Exists(acbFileName) == false)
                    {
                        // When that acb is absent, the switch is left without entering anything,
                        // and the method still returns true.
                        break;
                    }

                    CriAtom.AddCueSheet(fileOnlyName, acbFileName, filePath);
                    if (!AddSoundPlayer(fileOnlyName, acbFileName, filePath))
                    {
                        CriAtom.RemoveCueSheet(fileOnlyName);
                        return false;
                    }
                    break;

                default:
                    // Any other extension is rejected.
                    return false;
            }

            return true;
        }
        #endregion
        #region Destroy
        /// <summary>
        /// プレイヤーのエントリー破棄
        /// </summary>
        /// <param name="fileName"></param>
        public void DestroyCriAudioPlayer(string fileName)
        {
            // Names containing a slash are ignored, so only bare file names are accepted; the part
            // before the first dot is taken as the sheet or acf base name.
            string[] result = fileName.Split('.');
            if (result.Length <= 0 ||
                fileName.Contains("/"))
            {
                return;
            }

            string acfFileName = string.Format("{0}.acf", result[0]);
            // The acf is released only when the given name matches the registered acf and no
            // players remain, which means after every sheet is destroyed. For example,
            // "master.acb" while "master.acf" is registered and players exist falls through to
            // destroying sheet "master".
            if (_criAtom.acfFile.Equals(acfFileName) &&
                _playSoundDictionary.Count <= 0)
            {
                CriAtomEx.UnregisterAcf();
                _criAtom.acfFile = string.Empty;
            }
            else
            {
                DestroyPlayer(result[0]);
            }
        }

        public void DestroyFromAudioType(AudioTypeEnum type)
        {
            // Sheet names are gathered first because DestroyPlayer removes names from the very
            // list being enumerated, which would make the foreach throw InvalidOperationException.
            List<string> removeCueSheetNameList = new List<string>();

            var list = _cueNameDictionary[type];
            foreach (var cueName in list)
            {
                removeCueSheetNameList.Add(_cueSheetNameDictionary[cueName]);
            }

            for (int i = 0; i < removeCueSheetNameList.Count; i++)
            {
                // Each sheet is removed whole, so cues of other types in the same sheet are
                // destroyed too.
                DestroyPlayer(removeCueSheetNameList[i]);
            }
        }

        /// <summary>
        /// プレイヤーの全エントリー破棄
        /// </summary>
        public void DestroyAll()
        {
            // Players are stopped before the lookups are cleared, so nothing keeps sounding after
            // the cue names are forgotten.
            foreach(var criAtom in _playSoundDictionary)
            {
                criAtom.Value.Stop();
            }

            _playSoundDictionary.Clear();

            foreach (var data in _cueNameDictionary)
            {
                data.Value.Clear();
            }

            // Each sheet name appears once per cue in this dictionary, so the same sheet may be
            // passed to RemoveCueSheet several times.
            foreach (var data in _cueSheetNameDictionary)
            {
                CriAtom.RemoveCueSheet(data.Value);
            }

            _cueSheetNameDictionary.Clear();

            // The acf goes last, after every sheet has been removed.
            CriAtomEx.UnregisterAcf();
            _criAtom.acfFile = string.Empty;
        }
        #endregion

        public bool IsCueEntry(AudioTypeEnum type, string cueName)
        {
            var list = _cueNameDictionary[type];
            // An exact, case-sensitive match over the cue names of that type; the cost grows with
            // the number of entered cues.
            foreach (var cue in list)
            {
                if (cue.Equals(cueName))
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// 現在のサウンド状態を取得
        /// </summary>
        public CriAtomExPlayer GetCriAudioPlayer(AudioTypeEnum type, string cueName)
        {
            // The type is not used: cue names are unique keys, so the lookup is by name alone and
            // throws KeyNotFoundException for a cue that was never entered or has been destroyed.
            return _playSoundDictionary[cueName];
        }

        #region Other Method

        private bool CheckCriWare()
        {
            // An existing initializer object is reused. Otherwise the prefab from Resources is
            // instantiated, or, failing that, a new object with CriWareInitializer is built, and
            // either way the object is kept across scene loads.
            GameObject library = GameObject.Find("CriWareLibraryInitializer");
            if (library == null)
            {
                GameObject initLibrary = Resources.Load<GameObject>("Prefabs/CriWare/CriWareLibraryInitializer");
                if (initLibrary == null)
                {
                    library = new GameObject("CriWareLibraryInitializer");
                    CriWareInitializer lib = library.AddComponent<CriWareInitializer>();
                    lib.dontDestroyOnLoad = true;
                }
                else
                {
                    library = UnityEngine.Object.Instantiate(initLibrary);
                }

                UnityEngine.Object.DontDestroyOnLoad(library);
            }

            // The error handler is created the same way if none exists.
            GameObject errorHandler = GameObject.Find("CriWareErrorHandler");
            if (errorHandler == null)
            {
                errorHandler = new GameObject("CriWareErrorHandler");
                CriWareErrorHandler handler = errorHandler.AddComponent<CriWareErrorHandler>();
                handler.dontDestroyOnLoad = true;
                UnityEngine.Object.DontDestroyOnLoad(errorHandler);
            }

            // Expects an object named CRIWARE to be present by now; a CriAtom component is added
            // to it when absent.
            _criWare = GameObject.Find("CRIWARE");
            _criAtom = _criWare.GetComponent<CriAtom>();
            if(_criAtom == null)
            {
                _criAtom = _criWare.AddComponent<CriAtom>();
                _criAtom.dontDestroyOnLoad = true;
                UnityEngine.Object.DontDestroyOnLoad(_criWare);
            }
            return true;
        }

        private void DestroyPlayer(string cueSheetName)
        {
            var cueSheet = CriAtom.GetCueSheet(cueSheetName);

            // A sheet that is not loaded, such as one already destroyed, is skipped.
            if (cueSheet == null)
            {
                return;
            }

            CriAtomEx.CueInfo[] cueInfoList = GetCueInfoList(cueSheetName);
            for (int i = 0; i < cueInfoList.Length; i++)
            {
                string cueName = cueInfoList[i].name;
                // The cue's first category is cast straight to AudioTypeEnum, mirroring
                // AddSoundPlayer, so the cue is removed from the same type list it was added to.
                AudioTypeEnum type = (AudioTypeEnum)cueInfoList[i].categories[0];
                _cueSheetNameDictionary.Remove(cueName);
                _cueNameDictionary[type].Remove(cueName);
                // Every cue of the sheet must have a player here, which AddSoundPlayer provides;
                // the player is stopped before it is dropped.
                _playSoundDictionary[cueName].Stop();
                _playSoundDictionary.Remove(cueName);
            }

            CriAtom.RemoveCueSheet(cueSheetName);
        }

        private bool AddSoundPlayer(string cueSheetName, string acbFilePath, string awbFilePath = "")
        {
            // Sheets cannot be used until an acf is registered; the caller then removes the sheet
            // it added before this call.
            if (_criAtom.acfFile == string.Empty)
            {
                return false;
            }

            // The acb is looked up by sheet name, so AddCueSheet must already have run for this
            // name.
            CriAtomExAcb acb = CriAtom.GetAcb(cueSheetName);
            if(acb == null)
            {
                return false;
            }

            CriAtomEx.CueInfo[] cueInfoList = GetCueInfoList(cueSheetName);
            for (int i = 0; i < cueInfoList.Length; i++)
            {
                string cueName = cueInfoList[i].name;
                // The first category decides which type a cue is listed under: a cue whose first
                // category is 1 is listed under (AudioTypeEnum)1, so category numbering must match
                // the enum.
                AudioTypeEnum type = (AudioTypeEnum)cueInfoList[i].categories[0];
                // Dictionary.Add throws ArgumentException if a cue of the same name was already
                // entered from another sheet, leaving the cues added before it in place.
                _cueSheetNameDictionary.Add(cueName, cueSheetName);
                _cueNameDictionary[type].Add(cueName);

                CriAtomExPlayer player = new CriAtomExPlayer();
                player.SetCue(acb, cueName);
                // SetFadeInTime, SetFadeOutTime and IsFading in CriAudioWrapper work through this
                // fader.
                player.AttachFader();

                _playSoundDictionary.Add(cueName, player);
            }

            return true;
        }

        private CriAtomEx.CueInfo[] GetCueInfoList(string cueSheetName)
        {
            CriAtomExAcb acb = CriAtom.GetAcb(cueSheetName);
            // Assumes the sheet is loaded; a null result from GetAcb would make this dereference
            // throw.
            CriAtomEx.CueInfo[] returnValue = acb.GetCueInfoList();
            return returnValue;
        }

        private List<string> GetCueNameList(CriAtomEx.CueInfo[] cueInfoList, List<string> returnList)
        {
            for (int i = 0; i < cueInfoList.Length; i++)
            {
                // Appends to the caller's list and returns that same list; cues "a" and "b" added
                // to an empty list give ["a", "b"].
                returnList.Add(cueInfoList[i].name);
            }

            return returnList;
        }

        private List<string> GetCueNameList(string cueSheetName)
        {
            List<string> returnList = new List<string>();

            CriAtomEx.CueInfo[] cueInfoList = GetCueInfoList(cueSheetName);

            return GetCueNameList(cueInfoList, returnList);
        }

        private bool GetEnumValueForTypeName(string typeName, ref AudioTypeEnum value)
        {
            for (int i = 0; i < _enumValues.Length; i++)
            {
                string name = Enum.GetName(_enumType, _enumValues[i]);

                // A case-insensitive match on the enum name, so "bgm" finds BGM. When no name
                // matches, value is left unchanged and false is returned.
                if (string.Compare(name, typeName, true) == 0)
                {
                    value = _enumValues[i];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method, including the evaluation of
        /// their arguments, are compiled only when UNITY_EDITOR is defined.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        private void DebugErrorLog(string errorLog)
        {
            UnityEngine.Debug.LogError(errorLog);
        }

        #endregion
    }
}
