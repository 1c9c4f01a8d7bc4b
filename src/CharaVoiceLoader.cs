/*
 * Queues characters through AddLoadData, then LoadSerifData asks GameMgr which voice sets each
 * queued character needs. It starts asset loads for all of them under one control key and waits
 * for them together. The coroutine must be driven by a MonoBehaviour, which is also passed to the
 * asset loads. IsEndLoad reports false only while it runs. The queue is cleared afterwards, so the
 * loader can be reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

/// <summary>
/// キャラボイスのロード請求をまとめて行うクラス
/// 時間のかかる処理のタイミングで一斉に読み込をする際にロード遅延を防ぐ目的で使用
/// </summary>
public class CharaVoiceLoader
{
	//ロード中フラグ
	private bool	_is_loading = false;

	//キャラの設定から取得するボイス
	public class LoadCharaData
	{ 
		public int _chara_id;
		public int _costume;
		public int _pose;
		public int	_place_id;
		public LoadCharaData( int chara_id,int pose ,int costume, int place_id )
		{
			_chara_id = chara_id;
			_pose = pose;
			_costume = costume;
			_place_id = place_id;
		}
	}
	List<LoadCharaData>	_load_chara_data_list = new List<LoadCharaData>();


	//データ追加
	public void AddLoadData( int chara_id, int pose, int costume,int place_id=-1 )
	{
		LoadCharaData a_load_chara_data = new LoadCharaData( chara_id, pose, costume,place_id );
		if( _load_chara_data_list.Contains( a_load_chara_data ) == false )
		{
			_load_chara_data_list.Add( a_load_chara_data );
		}
	}

	//ロード終了フラグ返却メソッド
	public bool IsEndLoad()
	{
		return !_is_loading;
	}

	//データロードメソッド
	public IEnumerator LoadSerifData( MonoBehaviour a_mono_behaviour )
	{
		// An empty queue ends at once without ever setting the loading flag.
		if( _load_chara_data_list.Count <= 0 )
		{
			yield break;
		}

		_is_loading = true;

		// Every load shares this key, so one IsEndLoadAsset check covers them all.
		string CTRL_KEY = "CharaVoiceLoader";

		foreach( LoadCharaData a_load_chara_data in _load_chara_data_list ) 
		{
			int chara_id = a_load_chara_data._chara_id;
			int costume = a_load_chara_data._costume;
			int pose = a_load_chara_data._pose;
			int place_id = a_load_chara_data._place_id;
			Dictionary< int, List< int > > voice_list_dic =  GameMgr.GetInstance ().GetSerifDataCharaVoiceExtra ( chara_id, place_id ,true );

			foreach( KeyValuePair< int, List< int > > voice_list in voice_list_dic )
			{
				int voice_chara_id = voice_list.Key;

				foreach( int type in voice_list.Value )
				{
					// Types 5 and 4 look up a special user id for the voice character, using -1
					// when there is none. Types 4 and 3 also pass the queued costume. Any other
					// value is passed through as the voice type.
					if( type == 5)
					{
						int user = -1;
						GameLib.SpecialUserData special_data = GameLib.GameMgr.GetInstance().GetSpecialUserData( voice_chara_id );
						if( special_data != null )
						{
							user = special_data._user_id;
						}
						Singleton<GameLib.GameAssetMgr>.GetInstance ().StartLoadAsset_CharaVoice5 (a_mono_behaviour, voice_chara_id, user, CTRL_KEY);
					}
					else if( type == 4)
					{
						int user = -1;
						GameLib.SpecialUserData special_data = GameLib.GameMgr.GetInstance().GetSpecialUserData( voice_chara_id );
						if( special_data != null )
						{
							user = special_data._user_id;
						}
						Singleton<GameLib.GameAssetMgr>.GetInstance ().StartLoadAsset_CharaVoice4 (a_mono_behaviour, voice_chara_id, costume, user, CTRL_KEY);
					}
					else if( type == 3)
					{
						Singleton<GameLib.GameAssetMgr>.GetInstance ().StartLoadAsset_CharaVoice3 (a_mono_behaviour, voice_chara_id, costume, CTRL_KEY);
					}
					else
					{
						Singleton<GameLib.GameAssetMgr>.GetInstance ().StartLoadAsset_CharaVoice (a_mono_behaviour, voice_chara_id, type, CTRL_KEY);
					}
				}
			}
		}

		// Yields one frame at a time until every load tagged with the key has finished.
		while (Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(CTRL_KEY) == false){yield return 0;}

		_is_loading = false;

		// Clearing after loading means a second run loads only entries added since.
		_load_chara_data_list.Clear();
	}
}
