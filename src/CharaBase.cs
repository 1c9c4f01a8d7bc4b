/*
 * Builds a layered character sprite: a base body plus dere, eye and mouth layers, each face layer
 * driven by its own AdvCharaAnime. Awake makes sure a TransUnit2D exists and wires the animators
 * to the layer renderers. InitBase sets the body sprite from a character, pose and costume code,
 * InitFace points the three animators at that code's face folder and re-applies the stored eye,
 * mouth and dere flags. Each Update copies the TransUnit2D position, scale, rotation and colours
 * onto the object and its layers, then ticks the animators.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharaBase : MonoBehaviour
{
	public enum TYPE
	{
		NAVI_CHARA,		// ナビ中キャラクタ。見下ろし。
		SCENARIO,		// シナリオキャラクタ。正面。
	}
	/// <summary>
	/// Passed to every animator and written into sprite names as a two-digit number.
	/// </summary>
	[SerializeField]private TYPE _type;

	/// <summary>
	/// -1 marks that no character is shown; pose and costume are reset to 0 in that case.
	/// </summary>
	private int _chara = -1;
	private int _pose = -1;
	private int _costume = -1;
	private StdChara.FACE _face = StdChara.FACE.NONE;

	public TransUnit2D _trans;
	[SerializeField]private Vector2 _rate = new Vector2( 0.8f, 0.8f );
	[SerializeField]private bool _trans_active = true;

	[SerializeField]protected GameObject _obj_base;
	[SerializeField]protected GameObject _obj_dere;		// 下からはみ出る目
	[SerializeField]protected GameObject _obj_eye;
	[SerializeField]protected GameObject _obj_mouth;

	protected AdvCharaAnime _anim_dere = new AdvCharaAnime();
	protected AdvCharaAnime _anim_eye = new AdvCharaAnime();
	protected AdvCharaAnime _anim_mouth = new AdvCharaAnime();

	protected bool _animation_dere = false;
	/// <summary>
	/// Desired animation states; they are kept even before the animators have a folder, and
	/// InitFace applies them once it sets one.
	/// </summary>
	protected bool _animation_eye = true;
	protected bool _animation_mouth = false;

	/// <summary>
	/// The *_init flags are cleared on every InitParam call, so the next Set* call re-applies its
	/// animation even if the flag did not change.
	/// </summary>
	protected bool _init = false;
	protected bool _animation_dere_init = false;
	protected bool _animation_eye_init = false;
	protected bool _animation_mouth_init = false;

	private Dictionary<string, Sprite> _sprite_cache = new Dictionary<string, Sprite>();
	private string _face_folder = null;

	void OnValidate()
	{
	}

	/// <summary>
	/// The dere, eye and mouth objects must carry SpriteRenderers. On the first run the animators
	/// have no folder yet, so the Set* calls here only record the flags.
	/// </summary>
	private void InitParam()
	{
		if( _init == false )
		{
			_anim_dere.SetRenderer( _obj_dere.GetComponent<SpriteRenderer>() );
			_anim_eye.SetRenderer( _obj_eye.GetComponent<SpriteRenderer>() );
			_anim_mouth.SetRenderer( _obj_mouth.GetComponent<SpriteRenderer>() );

			_anim_dere.SetType( _type );
			_anim_eye.SetType( _type );
			_anim_mouth.SetType( _type );

			SetEyeAnim(true);
			SetMouthAnim(false);
			SetDere(false);

			// Keeps the eye layer drawn just above the mouth layer.
			_anim_eye.GetRenderer().sortingOrder = _anim_mouth.GetRenderer().sortingOrder + 1;

			_init = true;
		}

		_animation_dere_init = false;
		_animation_eye_init = false;
		_animation_mouth_init = false;
	}

	// NGUIコンポーネントAWake内で使用していたため
	// 先回りしてAwake内で行いたい

	public void Awake()
	{
		// When no TransUnit2D is assigned, one is added and seeded from the current position,
		// _rate scale, zero rotation and white colour.
		if( _trans == null )
		{
			gameObject.AddComponent < TransUnit2D >();
			_trans = gameObject.GetComponent < TransUnit2D >();
			_trans.SetPos( gameObject.transform.position.x, gameObject.transform.position.y );
			_trans.SetScale( _rate );
			_trans.SetRotate( Vector3.zero );
			_trans.SetColor( Color.white );
		}
		InitParam();
	}

	// Use this for initialization
	public void Start()
	{
	}

	// Update is called once per frame
	public void Update()
	{
		// With _trans_active off, the transform and colours are left alone but the face animators
		// still tick.
		if( _trans != null && _trans_active == true )
		{
			gameObject.transform.position = _trans.GetPos( gameObject );
			gameObject.transform.localScale = _trans.GetScale( gameObject );
			gameObject.transform.eulerAngles = _trans.GetRotate( gameObject );
			
			_obj_base.GetComponent<SpriteRenderer>().color = _trans.GetColor( _obj_base );
			_obj_dere.GetComponent<SpriteRenderer>().color = _trans.GetColor( _obj_dere );
			_obj_eye.GetComponent<SpriteRenderer>().color = _trans.GetColor( _obj_eye );
			_obj_mouth.GetComponent<SpriteRenderer>().color = _trans.GetColor( _obj_mouth );
		}

		_anim_dere.Update();
		_anim_eye.Update();
		_anim_mouth.Update();
	}

	// getter系

	public int GetChara()
	{
		return _chara;
	}
	public int GetCostume()
	{
		return _costume;
	}
	public int GetPose()
	{
		return _pose;
	}
	public int GetFace()
	{
		return (int)_face;
	}

	// setter系
	// InitBase - OK
	public virtual void Init( int a_chara, StdChara.FACE a_face = StdChara.FACE.BASIC )
	{
		// -1 hides the whole character and clears the face.
		if( a_chara == -1 )
		{
			InitBase("-1");
			InitFace( StdChara.FACE.NONE );
		}
		else
		{
			// StdChara.CharaFormat splits the single number into the chara_id, pose and costume
			// entries read here.
			System.Collections.Generic.Dictionary< string, int > chara_format = StdChara.CharaFormat( a_chara );
			Init( chara_format["chara_id"], chara_format["pose"], chara_format["costume"], a_face );
		}
	}
	// InitBase - OK
	public virtual void Init( int a_chara_id, int a_pose, int a_costume, StdChara.FACE a_face = StdChara.FACE.BASIC )
	{
		InitBase( a_chara_id, a_pose, a_costume );
		InitFace( a_face );
	}

	// InitBase - OK
	public void InitBase( int chara_id, int pose, int costume, bool a_update = false )
	{
		// Example: chara 12, pose 3, costume 1 gives "00120301".
		string format = string.Format( "{0:D4}{1:D2}{2:D2}", chara_id, pose, costume );
		InitBase( format, a_update );
	}

	// InitBase - OK
	public void InitBase( string chara, bool a_update = false )
	{
		InitParam();

		// Code of the state already shown; a request equal to it is skipped unless a_update is
		// set.
		string format = string.Format( "{0:D4}{1:D2}{2:D2}", _chara, _pose, _costume );

		// "-1" hides every layer, marks no character and stops all TransUnit2D shake, move,
		// rotate, fade and scale motion.
		if( chara == "-1" )
		{
			_chara = -1;
			_costume = 0;
			_pose = 0;

			_obj_base.SetActive( false );
			_obj_dere.SetActive( false );
			_obj_eye.SetActive( false );
			_obj_mouth.SetActive( false );

			if( _trans != null )
			{
				_trans.ShakeStop();
				_trans.MoveStop( gameObject, true );
				_trans.RotateStop( gameObject, true );
				_trans.FadeStop( gameObject );
				_trans.ScaleStop( gameObject );
			}
		}
		else if( a_update == true || format != chara )
		{
			_obj_base.SetActive( true );
			// The dere layer is shown only if its stored flag is on.
			_obj_dere.SetActive( _animation_dere );
			_obj_eye.SetActive( true );
			_obj_mouth.SetActive( true );

			SetSprite( chara, a_update );
		}
	}

	// InitFace - OK
	public void InitFace( StdChara.FACE face )
	{
		InitFace( ((int)face).ToString() );
	}

	// InitFace - OK
	public void InitFace( StdChara.FACE face, bool update )
	{
		InitFace( ((int)face).ToString(), update );
	}

	// InitFace - OK
	public void InitFace( string face )
	{
		InitFace( face, false );
	}

	// InitFace - OK
	public void InitFace( string face, bool update )
	{
		InitParam();

		// int.Parse needs a numeric string; face -1 only records the face and leaves the layers as
		// they are.
		if( int.Parse( face ) == -1 )
		{
			_face = (StdChara.FACE)int.Parse( face );
			return;
		}
		
		// Without a forced update, a face is applied only while a character is loaded.
		if( update == true || ( _chara != -1 && face != string.Empty && face != null && face != "-1" ) )
		{
			StdChara.FACE now_face = (StdChara.FACE)int.Parse( face );
			string folder = Resource.GetPath( Resource.Type.CharaExtra, Resource.Kind.AdvFace, _chara, _pose, _costume );
			// Rebuilds only when forced or when the face or its folder changed, so repeated calls
			// with the same face cost nothing.
			if( update == true || _face != now_face || _face_folder != folder )
			{
				_face = now_face;
				_face_folder = folder;

				_anim_dere.Init( folder );
				_anim_eye.Init( folder );
				_anim_mouth.Init( folder );
				
				// Re-applies each flag with its own value; this takes effect because InitParam
				// cleared the *_init flags above.
				SetEyeAnim( GetEyeAnim() );
				SetMouthAnim( GetMouthAnim() );
				SetDere( GetDere() );
			}
		}
	}
	
	public void SetEyeAnim( bool anim_flg )
	{
		if( _animation_eye == anim_flg && _animation_eye_init == true )
		{
			return;
		}

		_animation_eye = anim_flg;
		// The flag is already stored, so a later InitFace applies it once the animator has a
		// folder.
		if( _anim_eye.IsInit() == false )
		{
			return;
		}

		if( anim_flg == true )
		{
			// Blinking sequence for the current face, stepped by Update.
			_anim_eye.SetAnimetionEye( _face );
			_anim_eye.SetActive( true );
		}
		else
		{
			// A single closed-eye frame; deactivating stops Update from stepping it.
			_anim_eye.SetAnimetionEyeClose( _face );
			_anim_eye.SetActive( false );
		}

		_animation_eye_init = true;
	}
	public bool GetEyeAnim()
	{
		return _animation_eye;
	}
	
	public void SetMouthAnim( bool anim_flg )
	{
		if( _animation_mouth == anim_flg && _animation_mouth_init == true )
		{
			return;
		}

		_animation_mouth = anim_flg;
		if( _anim_mouth.IsInit() == false )
		{
			return;
		}

		if( anim_flg == true )
		{
			_anim_mouth.SetAnimetionMouth( _face );
			_anim_mouth.SetActive( true );
		}
		else
		{
			// A single closed-mouth frame, held still by deactivating the animator.
			_anim_mouth.SetAnimetionMouthClose( _face );
			_anim_mouth.SetActive( false );
		}

		_animation_mouth_init = true;
	}
	public bool GetMouthAnim()
	{
		return _animation_mouth;
	}
	
	public void SetDere( bool anim_flg )
	{
		if( _animation_dere == anim_flg && _animation_dere_init == true )
		{
			return;
		}

		_animation_dere = anim_flg;
		if( _anim_dere.IsInit() == false )
		{
			return;
		}

		if( anim_flg == true )
		{
			_anim_dere.SetAnimetionDere( _face );
			_obj_dere.SetActive( true );
		}
		else
		{
			// Turning dere off only hides its object; the animator keeps its last sprite.
			_obj_dere.SetActive( false );
		}

		_animation_dere_init = true;
	}
	public bool GetDere()
	{
		return _animation_dere;
	}

	public void SetType(TYPE a_type, bool a_update = false)
	{
		if (_type == a_type)
			return;

		_type = a_type;
		_anim_dere.SetType(_type);
		_anim_eye.SetType(_type);
		_anim_mouth.SetType(_type);

		// a_update rebuilds the base and face sprites so their names pick up the new type number.
		if (a_update)
		{
			UpdateSprite();
			_anim_dere.UpdateSprite();
			_anim_eye.UpdateSprite();
			_anim_mouth.UpdateSprite();
		}
	}

	/// <summary>
	/// Forces InitBase and InitFace with the current codes, bypassing their no-change checks; does
	/// nothing while no character is loaded.
	/// </summary>
	public void UpdateSprite()
	{
		if( GetChara() == -1 )
		{
			return;
		}
		InitBase(GetChara(), GetPose(), GetCostume(), true);
		InitFace((StdChara.FACE)GetFace(), true);
	}

	public void SetSprite( string chara, bool a_update = false )
	{
		string now_format = StdChara.CharaFormat( _chara, _pose, _costume );
		if( chara == null || chara == string.Empty || ( a_update == false && chara == now_format ) )
		{
			return;
		}

		// The code is read as fixed-width fields: four digits character, two pose, two costume, so
		// it needs at least eight characters.
		_chara = int.Parse( chara.Substring( 0, 4 ) );
		_pose = int.Parse( chara.Substring( 4, 2 ) );
		_costume = int.Parse( chara.Substring( 6, 2 ) );

		string folder = Resource.GetPath( Resource.Type.CharaExtra, Resource.Kind.AdvBase, _chara, _pose, _costume );
		if( chara != "-1" )
		{
			// Name is "base", the two-digit type, "_", StdChara's pose-costume code and "_00",
			// cached by folder and name so a repeated body is not reloaded.
			string sprite_name = "base" + string.Format("{0:D2}", (int)_type) + "_" + StdChara.CharaFormat( _pose, _costume ) + "_00";
			if( !_sprite_cache.ContainsKey( folder + "=>" + sprite_name ) )
			{
				_sprite_cache.Add( folder + "=>" + sprite_name, SpriteManager.SetSprite( folder, sprite_name ) );
			}
			_obj_base.GetComponent<SpriteRenderer>().sprite = _sprite_cache[folder + "=>" + sprite_name];
		}
	}

	/// <summary>
	/// Renderers keep their current sprites; only later loads go back to SpriteManager.
	/// </summary>
	public void ClearSpriteCache()
	{
		_sprite_cache.Clear();
		if (_anim_dere != null) 
		{
			_anim_dere.ClearSpriteCache();
		}
		if (_anim_eye != null) 
		{
			_anim_eye.ClearSpriteCache();
		}
		if (_anim_mouth != null) 
		{
			_anim_mouth.ClearSpriteCache();
		}
	}

	// その他

	public GameObject GetBase()
	{
		return _obj_base;
	}
	
	public float GetScaleRate( float a_x, float a_y )
	{
		return SpriteManager.GetScaleRate( _obj_base, a_x, a_y );
	}

	public Vector2 GetPivotOffset()
	{
		return SpriteManager.GetPivotOffset( _obj_base );
	}
	/// <summary>
	/// Moves the object up by a_pow over a_time and back through iTween ping-pong easing, repeated
	/// a_num times.
	/// </summary>
	public void Jump( float a_pow = 0.5f, float a_time = 0.05f, int a_num = 1 )
	{
		Vector2 jump_offset = Vector2.zero;
		jump_offset.y += a_pow;
		if( _trans != null )
		{
			_trans.MoveOffsetTo(gameObject, jump_offset, a_time, iTween.EaseType.easeOutSine, iTween.LoopType.pingPong, a_num);
		}
	}
	
	public void JumpComp()
	{
		if( _trans != null )
		{
			// Stops the offset move started by Jump.
			_trans.MoveOffsetStop( gameObject, true );
		}
	}
	
	public void Shake( float a_pow = 3.0f )
	{
		if( _trans != null )
		{
			_trans.Shake( a_pow );
		}
	}
	
	public void ShakeComp()
	{
		if( _trans != null )
		{
			_trans.ShakeStop();
		}
	}
}
