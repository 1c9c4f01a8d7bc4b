/*
 * Holds the player's local settings (volumes, mutes, league play options, selected deck, league
 * and exhibition) and keeps them in an encrypted JSON file at the path given to the constructor.
 * Save turns the fields into a string-keyed dictionary through CreateDictionary, serialises it
 * with LitJson and writes it encrypted. Load decrypts and parses the file, then hands the
 * dictionary to InitMetaData, which overwrites only the fields whose keys are present. Both
 * directions also carry the TwitterMgr singleton's meta data under one nested key, so loading or
 * saving this object also reads or changes that shared state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GameLib;


namespace GameLib
{
public class LocalData {

	/// <summary>
	/// Target of Save and Load; only the constructor sets it.
	/// </summary>
	protected string		_file_path;


	// ここからデータ
	public int _data_ver;
	/// <summary>
	/// These initial values stay in place when a key is missing from a loaded file, or when no file
	/// has been loaded at all.
	/// </summary>
	public float _volume_bgm = 0.5f;
	public float _volume_se = 0.5f;
	public float _volume_voice = 0.5f;
	public bool _mute_bgm = false;
	public bool _mute_se = false;
	public bool _mute_voice = false;
	public bool _league_hi_speed_mode = false;
	public LeagueGame2.TEAM_STRATEGY _league_team_strategy = LeagueGame2.TEAM_STRATEGY.CENTRAL_BREAK_THROUGH;
	public bool _league_enable_sp_action = true;
	public int _select_deck_id = 1;           /** < 選択したチームの編成ID */
    public bool _league_light_draw_mode = false;

    public bool _league_light_sound_mode = false;

    public int _select_league_id;
    public int _select_exhibition_id;
    public bool _league_is_half_time_wnd = true;
    public int _league_half_time_wnd_time = 5;
    public bool _league_is_double_try = false;

    // ここまでデータ


    public LocalData(string file_path) {
		this._file_path = file_path;
	}

	/// <summary>
	/// Expects a Dictionary&lt;string, object&gt;; any other object leaves dic null, and the first
	/// indexer call throws. Values are read through ToString, so both the strings CreateDictionary
	/// writes and raw numbers or booleans parse.
	/// </summary>
	public void InitMetaData(object meta_obj) {
		Dictionary<string, object>		dic=meta_obj as Dictionary<string, object>;


		// data_ver is the only required key: without it the indexer throws KeyNotFoundException
		// before any other field is set.
		this._data_ver = int.Parse(dic["data_ver"].ToString());
        if (dic.ContainsKey("volume_bgm"))
        {
            // Commas become dots and parsing uses the invariant culture, so "0,5" and "0.5" both
            // give 0.5 whatever the device locale.
            this._volume_bgm = float.Parse(dic["volume_bgm"].ToString().Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
        }
        if (dic.ContainsKey("volume_se"))
        {
            this._volume_se = float.Parse(dic["volume_se"].ToString().Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
        }
        if (dic.ContainsKey("volume_voice"))
        {
            this._volume_voice = float.Parse(dic["volume_voice"].ToString().Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
        }
        if (dic.ContainsKey("mute_bgm"))
        {
            // bool.Parse ignores case, so the "True"/"False" text written by bool.ToString reads
            // back; any other text throws.
            this._mute_bgm = bool.Parse(dic["mute_bgm"].ToString());
        }
        if (dic.ContainsKey("mute_se"))
        {
            this._mute_se = bool.Parse(dic["mute_se"].ToString());
        }
        if (dic.ContainsKey("mute_voice"))
        {
            this._mute_voice = bool.Parse(dic["mute_voice"].ToString());
        }
        if (dic.ContainsKey("league_hi_speed_mode"))
        {
            this._league_hi_speed_mode = bool.Parse(dic["league_hi_speed_mode"].ToString());
        }
        if (dic.ContainsKey("league_team_strategy"))
        {
            // Stored as the enum's integer value; an integer with no matching member still casts
            // without error.
            this._league_team_strategy = (LeagueGame2.TEAM_STRATEGY)int.Parse(dic["league_team_strategy"].ToString());
        }
        if (dic.ContainsKey("league_enable_sp_action"))
        {
            this._league_enable_sp_action = bool.Parse(dic["league_enable_sp_action"].ToString());
        }
        if (dic.ContainsKey("select_deck_id"))
        {
            this._select_deck_id = int.Parse(dic["select_deck_id"].ToString());
        }
        if (dic.ContainsKey("league_light_draw_mode"))
        {
            this._league_light_draw_mode = bool.Parse(dic["league_light_draw_mode"].ToString());
        }
        if (dic.ContainsKey("league_light_sound_mode"))
        {
            this._league_light_sound_mode = bool.Parse(dic["league_light_sound_mode"].ToString());
        }
        if (dic.ContainsKey("select_league_id"))
        {
            this._select_league_id = int.Parse(dic["select_league_id"].ToString());
        }
        if (dic.ContainsKey("select_exhibition_id"))
        {
            this._select_exhibition_id = int.Parse(dic["select_exhibition_id"].ToString());
        }
        if (dic.ContainsKey("twitter_meta_data2"))
        {
            TwitterMgr tw = TwitterMgr.GetInstance();
            // Passes the nested dictionary to the shared TwitterMgr instead of storing it in a
            // field of this class.
            tw.SetMetaData((Dictionary<string, object>)dic["twitter_meta_data2"]);
        }
        if (dic.ContainsKey("league_is_half_time_wnd"))
        {
            this._league_is_half_time_wnd = (bool.Parse(dic["league_is_half_time_wnd"].ToString()));

        }
        if (dic.ContainsKey("league_half_time_wnd_time"))
        {
            // TryParse keeps the previous value when the text is not an integer, unlike the other
            // keys, which throw.
            int out_num=5;
            if (int.TryParse(dic["league_half_time_wnd_time"].ToString(), out out_num)){
                this._league_half_time_wnd_time = out_num;
            }
        }
        // Reset before the lookup, so a file without is_league_double_try always yields false,
        // even if this instance held true; CreateDictionary writes under that same key.
        this._league_is_double_try = false;
        if (dic.ContainsKey("is_league_double_try")) {
            this._league_is_double_try = (bool.Parse(dic["is_league_double_try"].ToString()));
        }
    }


	/// <summary>
	/// Builds the persisted form, mostly as strings; floats use the invariant culture, so the
	/// separator is always a dot. The last three entries are stored as raw bool or int values, and
	/// InitMetaData reads both forms via ToString.
	/// </summary>
	public IDictionary CreateDictionary() {
		Dictionary<string, object>	dic=new Dictionary<string, object>();
		dic.Add("data_ver", this._data_ver.ToString());
		dic.Add("volume_bgm", this._volume_bgm.ToString(System.Globalization.CultureInfo.InvariantCulture));
		dic.Add("volume_se", this._volume_se.ToString(System.Globalization.CultureInfo.InvariantCulture));
		dic.Add("volume_voice", this._volume_voice.ToString(System.Globalization.CultureInfo.InvariantCulture));
		dic.Add("mute_bgm", this._mute_bgm.ToString());
		dic.Add("mute_se", this._mute_se.ToString());
		dic.Add("mute_voice", this._mute_voice.ToString());
		dic.Add("league_hi_speed_mode", this._league_hi_speed_mode.ToString());
		dic.Add("select_deck_id", this._select_deck_id.ToString());
        dic.Add("league_light_draw_mode", this._league_light_draw_mode.ToString());
        dic.Add("league_light_sound_mode", this._league_light_sound_mode.ToString());
        dic.Add("league_team_strategy", ((int)this._league_team_strategy).ToString());
		dic.Add("league_enable_sp_action", this._league_enable_sp_action.ToString());
        dic.Add("select_league_id", this._select_league_id.ToString());
        dic.Add("select_exhibition_id", this._select_exhibition_id.ToString());
        TwitterMgr tw = TwitterMgr.GetInstance();
        // Embeds TwitterMgr's current dictionary so that it round-trips together with these
        // settings.
        dic.Add("twitter_meta_data2", tw.CreateDictionary());
        dic.Add("league_is_half_time_wnd", _league_is_half_time_wnd);
        dic.Add("league_half_time_wnd_time", _league_half_time_wnd_time);
        dic.Add("is_league_double_try", _league_is_double_try);

        return dic;
	}


	/// <summary>
	/// Serialises CreateDictionary's result to JSON and writes it encrypted to _file_path.
	/// </summary>
	public void Save() {
		Dictionary<string, object>	dic=(Dictionary<string, object>)(CreateDictionary());

		string json=LitJson.JsonMapper.ToJson(dic);

		TextUtil.SaveTextFile_Cryptography(this._file_path, json, "YOUR_CRYPTO_KEY");
	}


	public bool Load() {
		// A missing file returns false and leaves every field at its current value; a nonzero
		// decryption error code below does the same.
		if(File.Exists(this._file_path)==false) {
			return false;
		}
		int				errcode;
		string			json=TextUtil.LoadTextFile_Cryptography(this._file_path, "YOUR_CRYPTO_KEY", out errcode);
		if(errcode!=0) {
			return false;
		}


		// Converts LitJson's JsonData tree into nested Dictionary<string, object> values, the type
		// that InitMetaData and its cast at the twitter key require.
		Dictionary<string, object>	dic=Common.JsonData2DictionaryEx(LitJson.JsonMapper.ToObject(json), null);

		// ディクショナリから変数に値を突っ込む
		this.InitMetaData(dic);

		return true;
	}
}
}
