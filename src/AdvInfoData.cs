/*
 * Caches scenario info records keyed by adv id and loads missing ones from a packed local database
 * file on request. ReadScenarioInfoRequest records each id once in a request list and starts a
 * coroutine on the game manager's system MonoBehaviour for the new ids only. The coroutine parses
 * only the chunks whose name matches the first four characters of a requested id, and stores the
 * matching records. Callers either poll IsReadingScenarioInfo or pass a callback, then read
 * results through GetScenarioInfo. ReleaseScenarioInfo drops both the cached record and the
 * request mark, so the id can be loaded again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;
using Adv;

public class AdvInfoData : Singleton<AdvInfoData> {
    protected bool _reading_scenario_info = false;
    /// <summary>
    /// Ids already asked for. An id stays here after its load ends, so repeat requests skip it
    /// until ReleaseScenarioInfo removes it.
    /// </summary>
    protected List<string> _scenario_info_request = new List<string>();
    protected Dictionary<string, StdAdv.ScenarioInfo> _scenario_info_data = new Dictionary<string, StdAdv.ScenarioInfo>();

    public void SetScenarioInfo(StdAdv.ScenarioInfo a_scenario_info) {
        _scenario_info_data[a_scenario_info._adv_id] = a_scenario_info;
    }
    public StdAdv.ScenarioInfo GetScenarioInfo(string a_adv_id) {
        if (_scenario_info_data.ContainsKey(a_adv_id)) {
            return _scenario_info_data[a_adv_id];
        }
        return null;
    }
    /// <summary>
    /// Returns the class's own dictionary, so any changes the caller makes alter the cache.
    /// </summary>
    public Dictionary<string, StdAdv.ScenarioInfo> GetScenarioInfoArray() {
        return _scenario_info_data;
    }
    public List<StdAdv.ScenarioInfo> GetScenarioInfoArray_fromBoardScenario(int a_chara_id) {
        List<StdAdv.ScenarioInfo> ret = new List<StdAdv.ScenarioInfo>();
        foreach(StdAdv.ScenarioInfo info in _scenario_info_data.Values ) {
            if( info._chara_id != a_chara_id ) { continue; }
            if( info._type != StdAdv.TYPE.CHARA_BOARD ) { continue; }
            ret.Add(info);
        }
        return ret;
    }

    /// <summary>
    /// True while no record is stored for the id, whether or not a load is running.
    /// </summary>
    public bool IsReadingScenarioInfo(string a_adv_id) {
        return GetScenarioInfo(a_adv_id) == null;
    }
    public bool IsReadingScenarioInfo(string[] a_adv_list) {
        for( int i = 0; i < a_adv_list.Length; ++i ) {
            if( GetScenarioInfo(a_adv_list[i]) == null ) {
                return true;
            }
        }
        return false;
    }

    public bool IsReadingScenarioInfo() {
        return _reading_scenario_info;
    }

    public bool ReadScenarioInfoRequest(string a_adv_id, System.Action a_callback = null) {
        return ReadScenarioInfoRequest(new string[]{a_adv_id}, a_callback);
    }

    public bool ReadScenarioInfoRequest(string[] a_adv_id_list, System.Action a_callback = null) {
        List<string> now_request = new List<string>();
        foreach(string adv_id in a_adv_id_list) {
            if( !_scenario_info_request.Contains(adv_id) ) {
                _scenario_info_request.Add(adv_id);
                now_request.Add(adv_id);
            }
        }
        if( now_request.Count > 0 ) {
            _reading_scenario_info = true;
            GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(ReadScenarioInfoCoroutine(now_request.ToArray(), a_callback));
        } else {
            if( a_callback != null ) {
                a_callback();
            }
        }
        // Returns the shared flag, which can also be true from an earlier load still running when
        // every id here was already requested.
        return _reading_scenario_info;
    }

    private IEnumerator ReadScenarioInfoCoroutine(string[] a_adv_id_list, System.Action a_callback = null) {
        
        string file_path= Common.GetLocalInstallFilePath("db/adv_info_data.dat");
        file_path = "file://"+file_path;

        WWW www = new WWW(file_path);
        while(!www.isDone){
            yield return 0;
        }

        if(!string.IsNullOrEmpty(www.error)){
            Common.Log2("ERROR!!:AdvInfoData:"+www.error, 1);

            // On a read error the ids are freed so a later request can load them, and the callback still runs.
            foreach (string adv_id in a_adv_id_list) { _scenario_info_request.Remove(adv_id); }
            _reading_scenario_info = false;
            if( a_callback != null ) { a_callback(); }
            yield break;
        }
        
        byte[] data = www.bytes;
        int index = 0;

        // Header layout: an int32 chunk count, then one int32 size per chunk; the first chunk
        // holds the names of the remaining chunks. With a count of 3 and sizes 40, 100 and 80, the
        // names take 40 bytes, and the next 100 and 80 bytes belong to fileNames[0] and
        // fileNames[1].
        int fileNum = readInt32(data, index);
        index += 4;
        int[] fileSizeAry = new int[fileNum];
        for (int i = 0; i < fileNum; i++) {
            fileSizeAry[i] = readInt32(data, index);
            index += 4;
        }

        string allNameStr = System.Text.Encoding.UTF8.GetString(data, index, fileSizeAry[0]);
        index += fileSizeAry[0];
        
        byte[] byteAry = {0x20, 0x0D, 0x0A};
        string spliter = System.Text.Encoding.UTF8.GetString(byteAry);
        string[] spliters = {spliter};
        string[] fileNames = allNameStr.Split(spliters, System.StringSplitOptions.RemoveEmptyEntries);
        
        // Yields a frame between header parsing and chunk parsing to spread the work.
        yield return 0;
        

        Dictionary<string, List<string>> adv_list = new  Dictionary<string, List<string>>();
        foreach (string adv_id in a_adv_id_list) {
        	// Groups ids by their first four characters, which is how chunks are named. An id
        	// shorter than four characters makes Substring throw.
        	string id = adv_id.Substring(0, 4);
        	if( !adv_list.ContainsKey(id) ) { adv_list.Add(id, new List<string>()); }
        	adv_list[id].Add(adv_id);
        }
        for (int i = 0; i < fileNum - 1; i++) {
            if (adv_list.ContainsKey(fileNames[i])) {
				int error = 0;
				string data_str = System.Text.Encoding.UTF8.GetString(data, index, fileSizeAry[1 + i]);
				Dictionary<string, object> json_data = ObretiaFile.LoadLocalDBFile_toDicionary_fromMemory(data_str, "YOUR_JSON_DECRYPTION_KEY", out error);
				foreach(System.Collections.DictionaryEntry entry in (IDictionary)json_data) {
					string adv_id = ((Dictionary<string, object>)entry.Value)[ "adv_id"].ToString();
					// Only records whose adv_id was requested are stored; others in the same chunk
					// are skipped.
					if( adv_list[fileNames[i]].Contains(adv_id) ) {
						_scenario_info_data[adv_id] = new StdAdv.ScenarioInfo((Dictionary<string, object>)entry.Value);
                    }
                }
            }
            // The offset advances for every chunk, matched or not, so later chunks stay aligned
            // with their sizes.
            index += fileSizeAry[1 + i];
        }
        yield return 0;

        _reading_scenario_info = false;

        if( a_callback != null ) {
            a_callback();
        }
    }

    public void ReleaseScenarioInfo(string a_adv_id) {
        _scenario_info_data.Remove(a_adv_id);
        _scenario_info_request.Remove(a_adv_id);
    }

    public void ReleaseScenarioInfo(string[] a_adv_list) {
        for( int i = 0; i < a_adv_list.Length; ++i ) {
            ReleaseScenarioInfo(a_adv_list[i]);
        }
    }
    public void ReleaseScenarioInfo() {
        _scenario_info_data.Clear();
        _scenario_info_request.Clear();
    }
    
    /// <summary>
    /// Reads four bytes as a little-endian int32. On big-endian hosts the bytes are reversed in
    /// place first.
    /// </summary>
    protected static int readInt32 (byte[] byteAry, int index) {
        if (!System.BitConverter.IsLittleEndian) {
            System.Array.Reverse(byteAry, index, 4);
        }
        return System.BitConverter.ToInt32(byteAry, index);
    }
}
