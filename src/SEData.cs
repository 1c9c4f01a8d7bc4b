using System.Collections.Generic;

/// <summary>
/// SEデータ.
/// </summary>
public class SEData
{
	/// <summary>
	/// SE再生フレームデータ.
	/// </summary>
	public class SEFrameData
	{
		public int	 _frame;			// フレーム.
		public bool  _loop;				// ループフラグ.
		public string	 _name;			// 再生名.
		public string	 _group;		// グループ名.
		public bool  _sound_flg;		// すでに再生したかフラグ.

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="frame">Frame.</param>
		/// <param name="name">Name.</param>
		/// <param name="group">Group.</param>
		/// <param name="loop">If set to <c>true</c> loop.</param>
		public void Init( int frame, string name, string group, bool loop )
		{
			_frame		= frame;
			_name		= name;
			_group		= group;
			_loop		= loop;
			_sound_flg	= false;
		}

		/// <summary>
		/// サウンドを再生.
		/// </summary>
		/// <param name="frame">Frame.</param>
		public bool Sound( int frame )
		{
			// The flag is true only on the exact frame, so a frame that is skipped never plays and
			// a loop sound starts once.
			_sound_flg = ( _frame == frame );

			if( _sound_flg == true )
			{
				AudioManager.PlaySe( _name, _group, _loop, null );
			}
			return _sound_flg;
		}

		public void Stop()
		{
			AudioManager.StopSe( _name );
		}

		public void Reset()
		{
			_sound_flg = false;
			Stop();
		}
	}
	
	/// <summary>
	/// 現在のフレーム.
	/// </summary>
	public int _now_frame;
	
	// リスト.
	Dictionary<string, SEFrameData> _se_data_list	= new Dictionary<string, SEFrameData>();
	
	/// <summary>
	/// 更新.
	/// </summary>
	public void Update()
	{
		// リスト内キーのサウンドを再生.
		foreach( KeyValuePair<string, SEFrameData> pair in _se_data_list )
		{
			pair.Value.Sound( _now_frame );
		}
		
		// The frame counter advances after the sounds are checked, so a sound at frame 0 plays on
		// the first Update.
		_now_frame ++;
	}
	
	/// <summary>
	/// 追加.
	/// </summary>
	/// <param name="frame">Frame.</param>
	/// <param name="name">Name.</param>
	public void Add( int frame, string name, string group, bool loop )
	{
		SEFrameData data = new SEFrameData();
		data.Init( frame, name, group, loop );
		// Dictionary.Add throws if the group is already present; call Clear before adding the same
		// group again.
		_se_data_list.Add( group, data );
	}

	public void Stop( string group )
	{
		// Throws KeyNotFoundException for a group that was never added.
		_se_data_list[ group ].Stop();
	}

	public void Reset( string group )
	{
		_se_data_list[ group ].Reset();
	}

	public void ResetFrame()
	{
		// Only the counter is reset; sounds already playing keep on until Reset or Stop is called.
		_now_frame = 0;
		
	}

	/// <summary>
	/// クリア.
	/// </summary>
	public void Clear()
	{
		_now_frame = 0;
		_se_data_list.Clear();
	}
}
