/*
 * Animates one face layer of a character by swapping sprites on a SpriteRenderer each frame.
 * SetAnimetion* methods build a short list of sprite numbers with per-step frame counts, offset
 * into the block for the given face, and show the first sprite at once. Update advances that
 * sequence while the instance is active. SetSprite turns a sprite number into a sprite name from
 * the face folder path and the type, and caches each loaded sprite by folder and name. Init must
 * give a path before any sprite is set while a renderer is attached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AdvCharaAnime
{
    // スプライトの順番を固定したかったが、動的に変更出来ない
    public enum FACE_PATRS : int
    {
        DERE = 0,           // デレ
        EYE_OPEN,           // 目開け
        EYE_CLOSE,          // 目閉じ
        MOUTH_STOP,         // 口停止
        MOUTH_ANIM_1,       // 口開け
        MOUTH_ANIM_2,       // 口半開
        MOUTH_ANIM_3,       // 口開け半開

        /// <summary>
        /// Number of part slots per face; used as the stride between faces, so face f's parts start
        /// at sprite number (f - 1) * 7.
        /// </summary>
        LENGTH,				// トータル
    }
    
	private SpriteRenderer _renderer;
	private string _path;
	private int[] _animation;
	private int[] _animation_interval;
    private int _animation_index;
	private int _animation_frame;
	/// <summary>
	/// Gates only Update's stepping; SetAnimetion and UpdateSprite still place a sprite while
	/// inactive.
	/// </summary>
	private bool _active;
	private CharaBase.TYPE _type;

	/// <summary>
	/// Keyed by path + "=&gt;" + sprite name, so the same sprite name under a different face folder
	/// is cached separately.
	/// </summary>
	private Dictionary<string, Sprite> _sprite_cache = new Dictionary<string, Sprite>();

	public AdvCharaAnime(){}
	
	public AdvCharaAnime(CharaBase.TYPE a_type){
		_type = a_type;
	}

	public AdvCharaAnime(SpriteRenderer a_rendere){
		_renderer = a_rendere;
	}
	
	public AdvCharaAnime(CharaBase.TYPE a_type, SpriteRenderer a_rendere){
		_type = a_type;
		_renderer = a_rendere;
	}

	// setter

	// renderer は Init 前に入れて
	// type は Init後でも行ける。
	public void Init( string a_path )
	{
		// Only stores the folder path; sprites are resolved later in SetSprite.
		_path = a_path;
	}
	/// <summary>
	/// True once Init has given a non-null path; callers use it to hold back animation setup until
	/// a folder is known.
	/// </summary>
	public bool IsInit()
	{
		return _path != null;
	}

	/// <summary>
	/// Arrays must be non-empty and equal in length, since the first entry is shown immediately and
	/// Update reads both by the same index.
	/// </summary>
	public void SetAnimetion( int[] a_animation, int[] a_animation_interval )
	{
		_animation = a_animation;
		_animation_interval = a_animation_interval;

		_animation_index = 0;
		_animation_frame = 0;
		
		SetSprite(_animation[_animation_index]);
	}

	public void SetAnimetionEye( StdChara.FACE a_face )
	{
		SetAnimetionEye( (int)a_face );
	}

	public void SetAnimetionEye( int a_face )
	{
		int[] eye_animation = new int[]{ (int)FACE_PATRS.EYE_OPEN, (int)FACE_PATRS.EYE_CLOSE };
		int[] eye_animation_interval = new int[]{ 60, 6 };
		for( int i = 0; i < eye_animation.Length; i++ )
		{
			// Example: face 2, EYE_CLOSE (2) becomes 2 + 1 * 7 = 9, which SetSprite names with the
			// suffix "_10".
			eye_animation[i] += ( a_face - 1 ) * (int)FACE_PATRS.LENGTH;
			if( i == 0 )
			{
				// The open-eye hold is drawn once per call from 120 to 239 frames, so every blink
				// cycle of this sequence reuses the same gap until the next call.
				eye_animation_interval[i] = UnityEngine.Random.Range(120, 240);
			}
		}

		SetAnimetion( eye_animation, eye_animation_interval );
	}
	
	public void SetAnimetionEyeClose( StdChara.FACE a_face )
	{
		SetAnimetionEyeClose( (int)a_face );
    }
    
	public void SetAnimetionEyeClose( int a_face )
	{
		int[] eye_animation = new int[]{ (int)FACE_PATRS.EYE_CLOSE };
		int[] eye_animation_interval = new int[]{ 1 };
		for( int i = 0; i < eye_animation.Length; i++ )
		{
			eye_animation[i] += ( a_face - 1 ) * (int)FACE_PATRS.LENGTH;
		}

		SetAnimetion( eye_animation, eye_animation_interval );
	}

	public void SetAnimetionMouth( StdChara.FACE a_face )
	{
		SetAnimetionMouth( (int)a_face );
	}

	public void SetAnimetionMouth( int a_face )
	{
		int[] mouth_animation = new int[]{ (int)FACE_PATRS.MOUTH_ANIM_1, (int)FACE_PATRS.MOUTH_ANIM_2, (int)FACE_PATRS.MOUTH_ANIM_3 };
		int[] mouth_animation_interval = new int[]{ 3, 3, 3 };
		for( int i = 0; i < mouth_animation.Length; i++ )
		{
			mouth_animation[i] += ( a_face - 1 ) * (int)FACE_PATRS.LENGTH;
		}
		
		SetAnimetion( mouth_animation, mouth_animation_interval );
	}
	
	public void SetAnimetionMouthClose( StdChara.FACE a_face )
	{
		SetAnimetionMouthClose( (int)a_face );
	}

	public void SetAnimetionMouthClose( int a_face )
	{
		int[] mouth_animation = new int[]{ (int)FACE_PATRS.MOUTH_STOP };
		int[] mouth_animation_interval = new int[]{ 1 };
		for( int i = 0; i < mouth_animation.Length; i++ )
		{
			mouth_animation[i] += ( a_face - 1 ) * (int)FACE_PATRS.LENGTH;
		}
		
		SetAnimetion( mouth_animation, mouth_animation_interval );
	}
	
	public void SetAnimetionDere( StdChara.FACE a_face )
	{
		SetAnimetionDere( (int)a_face );
	}
	
	public void SetAnimetionDere( int a_face )
	{
		// Uses sprite number 0 with no face offset, so its sprite name always ends "_01".
		int[] eye_animation = new int[]{ (int)FACE_PATRS.DERE };
		int[] eye_animation_interval = new int[]{ 1 };
		
		SetAnimetion( eye_animation, eye_animation_interval );	
	}
	
	// Update is called once per frame
	public void Update()
	{
		if( _active == true && GetRenderer() != null )
		{
			_animation_frame++;
			// A step of interval n stays for n + 1 Update calls, because the counter must exceed
			// n; the 6-frame closed eye shows for 7 frames.
			if( _animation_frame > _animation_interval[_animation_index] )
			{
				_animation_index++;
				_animation_frame = 0;
	
				// Wrapping to the start makes every sequence loop; single-entry sequences simply
				// re-set the same sprite.
				if( _animation_index >= _animation.Length )
				{
					_animation_index = 0;
				}
				
				SetSprite(_animation[_animation_index]);
			}
		}
	}

	public void SetRenderer( SpriteRenderer a_renderer)
	{
		_renderer = a_renderer;
	}
	public SpriteRenderer GetRenderer()
	{
		return _renderer;
	}

	public void SetType(CharaBase.TYPE a_type)
	{
		_type = a_type;
	}

	/// <summary>
	/// Re-applies the current sprite, for example after the type changed; does nothing before any
	/// sequence was set.
	/// </summary>
	public void UpdateSprite()
	{
		if (_animation == null)
			return;
		SetSprite(_animation[_animation_index]);
	}

	public void SetSprite(int a_sprite_no)
	{
		SpriteRenderer renderer = GetRenderer();
		if( renderer != null )
		{
			string[] path_split = _path.Split('/');
			string[] path_split1 = path_split[2].Split('_');
			// Takes the third '/' segment of the path, then the third '_' piece of it; the path
			// must have that shape. Example: type 1, that piece P, sprite number 9 gives
			// "face01_P_01_10".
			string sprite_name = "face" + string.Format( "{0:D2}", (int)_type ) + "_" + path_split1[2].ToString() + "_01" + string.Format( "_{0:D2}", a_sprite_no + 1 );
			// Loads from SpriteManager only on the first request for a key, so later frames of a
			// loop reuse the cached sprite.
			if( !_sprite_cache.ContainsKey( _path + "=>" + sprite_name ) )
			{
				_sprite_cache.Add( _path + "=>" + sprite_name, SpriteManager.SetSprite( _path, sprite_name ) );
			}
			renderer.sprite = _sprite_cache[_path + "=>" + sprite_name];
		}
	}

    public void ClearSpriteCache()
    {
	    _sprite_cache.Clear();
    }

	// その他

	public bool GetActive()
	{
		return _active;
	}

	public void SetActive( bool a_active )
	{
		_active = a_active;
	}	
}
