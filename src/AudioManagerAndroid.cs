/*
 * Keeps three id-keyed tables of clip records, one each for BGM, SE and voice. All three take ids
 * from one shared counter. Add checks that the file exists and hands out the next id, after which
 * Play, Stop and IsPlaying only set and read flags on that record. BGM also tracks one current id,
 * which PlayBGM replaces after stopping the previous track. The ending of a non-looping clip runs
 * as a coroutine on the MonoBehaviour given to setup.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The sound player under AudioManager: clips are loaded by file path into ids, then played,
/// stopped, looped and given volumes by id. There is no sound output here; the player keeps what
/// is loaded and what plays, and answers from that. A clip that does not loop counts as playing
/// until the next frame.
/// </summary>
public class AudioManagerAndroid
{
	/// <summary>
	/// Per-id record; _is_play is the flag every IsPlaying query reports.
	/// </summary>
	private class Clip
	{
		public string _path;
		public bool _is_play;
		public bool _loop;
		public float _volume;
	}

	private MonoBehaviour _mono_behaviour = null;

	private Dictionary<int, Clip> _bgm = new Dictionary<int, Clip>();
	private Dictionary<int, Clip> _se = new Dictionary<int, Clip>();
	private Dictionary<int, Clip> _voice = new Dictionary<int, Clip>();

	/// <summary>
	/// Shared by all three tables and only ever incremented, so ids never collide across them; for
	/// example AddBGM, AddSE, AddBGM return 0, 1, 2.
	/// </summary>
	private int _next_id = 0;

	//!< 再生中のBGM(-1で無し)
	private int _bgm_id = -1;

	public void setup(MonoBehaviour mono_behaviour)
	{
		_mono_behaviour = mono_behaviour;
	}

	//-------------------------------------
	// 読み込み(失敗は-1)
	//-------------------------------------
	public int AddBGM(string path)
	{
		return Add(_bgm, path);
	}

	public int AddSE(string path)
	{
		return Add(_se, path);
	}

	public int AddVoice(string path)
	{
		return Add(_voice, path);
	}

	/// <summary>
	/// Loading ends within the Add call, so the load is always complete.
	/// </summary>
	public bool isLoadCmp()
	{
		return true;
	}

	public void ReleaseBGM(int id)
	{
		// Clears the current BGM first so StopBGM and IsBGMPlaying stop looking up the released
		// id.
		if (id == _bgm_id)
		{
			_bgm_id = -1;
		}
		_bgm.Remove(id);
	}

	public void ReleaseSE(int id)
	{
		_se.Remove(id);
	}

	public void ReleaseVoice(int id)
	{
		_voice.Remove(id);
	}

	//-------------------------------------
	// BGM(一度に一曲)
	//-------------------------------------
	public void PlayBGM(int id, float volume, bool loop, bool flg)
	{
		// Stops the old track first; if id is unknown, Play returns false and no BGM stays
		// current.
		StopBGM();
		if (Play(_bgm, id, volume, loop))
		{
			_bgm_id = id;
		}
	}

	public void RestartBGM(int id, float volume, bool loop, bool flg)
	{
		PlayBGM(id, volume, loop, flg);
	}

	public void StopBGM()
	{
		if (_bgm_id != -1)
		{
			Stop(_bgm, _bgm_id);
			_bgm_id = -1;
		}
	}

	public bool IsBGMPlaying()
	{
		return _bgm_id != -1 && IsPlaying(_bgm, _bgm_id);
	}

	public void SetBGMVolume(float volume)
	{
		// With no current BGM the volume is dropped, not kept for the next PlayBGM.
		if (_bgm_id != -1 && _bgm.ContainsKey(_bgm_id))
		{
			_bgm[_bgm_id]._volume = volume;
		}
	}

	//-------------------------------------
	// SE
	//-------------------------------------
	public void PlaySE(int id, float volume, bool loop)
	{
		Play(_se, id, volume, loop);
	}

	public void StopSE(int id)
	{
		Stop(_se, id);
	}

	public bool IsSEPlaying(int id)
	{
		return IsPlaying(_se, id);
	}

	//-------------------------------------
	// ボイス
	//-------------------------------------
	public void PlayVoice(int id, float volume)
	{
		Play(_voice, id, volume, false);
	}

	public void StopVoice(int id)
	{
		Stop(_voice, id);
	}

	public bool IsVoicePlaying(int id)
	{
		return IsPlaying(_voice, id);
	}

	public void DebugLog()
	{
		Common.Log2("AudioManagerAndroid bgm:" + _bgm.Count + " se:" + _se.Count + " voice:" + _voice.Count + " playing bgm id:" + _bgm_id);
	}

	//-------------------------------------
	private int Add(Dictionary<int, Clip> clips, string path)
	{
		// A null, empty or nonexistent path returns -1 and uses up no id.
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
		{
			return -1;
		}
		Clip clip = new Clip();
		clip._path = path;
		int id = _next_id++;
		clips[id] = clip;
		return id;
	}

	private bool Play(Dictionary<int, Clip> clips, int id, float volume, bool loop)
	{
		Clip clip;
		if (!clips.TryGetValue(id, out clip))
		{
			return false;
		}
		clip._is_play = true;
		clip._loop = loop;
		clip._volume = volume;
		// Before setup is called, a non-looping clip stays playing until stopped.
		if (!loop && _mono_behaviour != null)
		{
			_mono_behaviour.StartCoroutine(PlayEnd(clip));
		}
		return true;
	}

	private IEnumerator PlayEnd(Clip clip)
	{
		// Waits one frame; if the clip was replayed with looping in that time, the _loop check
		// keeps it playing.
		yield return null;
		if (!clip._loop)
		{
			clip._is_play = false;
		}
	}

	private void Stop(Dictionary<int, Clip> clips, int id)
	{
		Clip clip;
		if (clips.TryGetValue(id, out clip))
		{
			clip._is_play = false;
		}
	}

	/// <summary>
	/// Unknown or released ids report false.
	/// </summary>
	private bool IsPlaying(Dictionary<int, Clip> clips, int id)
	{
		Clip clip;
		return clips.TryGetValue(id, out clip) && clip._is_play;
	}
}
