/*
 * Drives one draggable member card on the member change screen. Init fills in the icon, stamina
 * bar, position and state markers, the numbered name and the event and bonus point badges, then
 * records where the card rests. Update makes the icon blink and, while the parent's select_field
 * is this card, moves the card with the pointer. The mouse handlers coordinate through the
 * parent's select_field, select_field_target and select_bench: OnMouseDown claims select_field and
 * OnMouseEnter sets the target. OnMouseUp calls ExeReserve or ExeChangePosition, snaps the card
 * back and clears the selection. Init must be called before the first Update, because Update reads
 * _parent.select_field.
 */
using UnityEngine;
using System.Collections.Generic;

//==================================================================
/*
ファイル　MemberChangeUnit
説明　　　メンバー変更シーンユニットクラス
*/
//==================================================================
public class MemberChangeUnit : MonoBehaviour
{
	//----------------------------------------
	[SerializeField]
	private SpriteRenderer _sprite_chara;
	[SerializeField]
	private SpriteUtil.BarSpriteRenderer _bar_stamina;
	/// <summary>
	/// One marker per position; Init activates only the element whose index equals the position
	/// enum value.
	/// </summary>
	[SerializeField]
	private GameObject[] _obj_position;
	/// <summary>
	/// One marker per STATE value; SetState activates the element at the state's index, so NONE
	/// (-1) leaves every marker hidden.
	/// </summary>
	[SerializeField]
	private GameObject[] _obj_state;
	// GUI表示用
	[SerializeField]
	private TextUnit _text_name;
	[SerializeField]
	private TextUnit _text_stamina;
	[SerializeField]
	private GameObject _obj_rental;
	
	//----------------------------------------
	//protected
	protected LeagueGame2.MemberChange _parent;
	public enum STATE
	{
		NONE = -1,
		IN = 0,
		OUT,
	}
	/// <summary>
	/// Slot index passed to the parent's ExeReserve and ExeChangePosition; OnMouseUp subtracts 11
	/// from it when a bench card is dropped on a field card.
	/// </summary>
	protected int _index = -1;
	protected StdChara.POSITION _position = StdChara.POSITION.NONE;
	
	protected STATE _state = STATE.NONE;
	/// <summary>
	/// While set, Update turns the collider off and skips dragging, so the card cannot be picked
	/// up.
	/// </summary>
	protected bool _lock_flg;
	protected GameObject _obj_unit;
	private bool _bench_flg;
	protected BoxCollider2D _collider;

	/// <summary>
	/// Looked up once in SetSpecialParam and reused on later Init calls.
	/// </summary>
	private NumericObj _number_event;
	private GameObject _obj_number_plus;
	//----------------------------------------
	//private

	private Vector3 _screenPoint;
	/// <summary>
	/// Gap between the card and the pointer's world point at press time, so the card keeps the spot
	/// where it was grabbed.
	/// </summary>
	private Vector3 _offset;
	/// <summary>
	/// World position taken at the end of layout in Init; OnMouseUp returns the card here.
	/// </summary>
	private Vector3 _base_pos;

	//====================================================
	#region プロパティ
	public int index { get { return _index; } }
	public StdChara.POSITION position { get { return _position; } }
	public bool bench_flg
	{
		get { return _bench_flg; }
		set { _bench_flg = value; }
	}
	#endregion
	//====================================================
	/*
   概　要　初期化
   引　数	int				a_index		インデックス
			LeagueGame2.Chara		a_chara		キャラ
			LeagueGame2.FormationData	a_pos_data	配置データ
			LeagueGame2.MemberChange	a_parent	親オブジェクト
   戻り値　無し
*/
	//====================================================
	public void Init( int a_index, LeagueGame2.Chara a_chara, LeagueGame2.FormationData a_pos_data, LeagueGame2.MemberChange a_parent )
	{
		_index = a_index;
		_parent = a_parent;
		// Position comes from the formation data here, and the card is also moved to the data's
		// list position further down.
		_position = a_pos_data.ToStdCharaPosition();
		
		Sprite sp = SpriteManager.SetSprite( Resource.GetPath( Resource.Type.CharaExtra,Resource.Kind.Icon, a_chara.GetCharaId(), a_chara.GetPose(), a_chara.GetCostume() ),"icon_" + StdChara.CharaFormat(a_chara.GetPose(), a_chara.GetCostume()) );
		_sprite_chara.sprite = sp;
		_bar_stamina.SetParam( a_chara.GetStamina(), a_chara.GetStaminaMax(), SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL );
		
		for ( int i = 0; i < _obj_position.Length; ++i )
		{
			_obj_position[i].SetActive( i == (int)_position );
		}
		
		// GUI表示
		int num = _index < 11 ? 11 - _index - 1 : _index;
		// Slots below 11 count down, so index 0 gives num 10 and "⑪", and index 10 gives num 0 and
		// "①". Index 11 or above keeps its own value and falls to the blank default of
		// GetStringValue.
		_text_name.SetText(GetStringValue(num) + a_chara.GetName(), 0, false);
		_text_stamina.SetText(a_chara.GetStamina() + "/" + a_chara.GetStaminaMax(), 0, false);
		
		// The Unit child and the collider are looked up only on the first Init; repeated Init
		// calls reuse them.
		if (  _obj_unit == null )
		{
			_obj_unit = Common.GetFindGameObj( gameObject,"Unit" );
		}
		
		if (  _collider == null )
		{
			_collider = gameObject.GetComponent<BoxCollider2D>();
		}

		
		// The card must be moved before _base_pos is captured, or OnMouseUp would snap it back to
		// its old place.
		gameObject.transform.localPosition = new Vector3( a_pos_data.GetListPos().x, a_pos_data.GetListPos().y, 0 );
		
		_base_pos = gameObject.transform.position;
		
		//スタミナ危険度演出
		{
			// The pinch indicator is optional; when the child is missing, this step is skipped.
			GameObject obj_temp = Common.GetFindGameObj_formPath( gameObject, "Unit/Staminagauge_pinch" );
			if( obj_temp != null )
			{
				obj_temp.SetActive(  a_chara.IsStaminaPinch() );
			}	
		}
		
		// レンタル
		if (_obj_rental != null) _obj_rental.SetActive(a_chara.GetCharaData().IsRental);
		
		// An event id of -1 hides the event badge.
		SetSpecialParam( a_chara.GetCharaData(),_parent.GetEventId() );
		
		//ボーナスポイント上昇
		SetBounsParam(a_chara.GetCharaData(), _parent.GetLeagueGame().GetLeagueId() );
		
		// Reapplies the current state so the state markers match it after a re-init.
		SetState( _state );
	}
	
	/// <summary>
	/// Same setup as the other overload, but the position is given directly. It neither moves the
	/// card nor touches the stamina pinch indicator, so _base_pos is wherever the card already
	/// sits.
	/// </summary>
	public void Init( int a_index, LeagueGame2.Chara a_chara, StdChara.POSITION a_position, LeagueGame2.MemberChange a_parent )
	{
		_index = a_index;
		_parent = a_parent;
		_position = a_position;
		
		Sprite sp = SpriteManager.SetSprite( Resource.GetPath( Resource.Type.CharaExtra,Resource.Kind.Icon, a_chara.GetCharaId(), a_chara.GetPose(), a_chara.GetCostume() ),"icon_" + StdChara.CharaFormat(a_chara.GetPose(), a_chara.GetCostume()) );
		_sprite_chara.sprite = sp;
		_bar_stamina.SetParam( a_chara.GetStamina(), a_chara.GetStaminaMax(), SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL );
		
		for ( int i = 0; i < _obj_position.Length; ++i )
		{
			_obj_position[i].SetActive( i == (int)_position );
		}
		
		// GUI表示
		int num = _index < 11 ? 11 - _index - 1 : _index;
		_text_name.SetText(GetStringValue(num) + a_chara.GetName(), 0, false);
		_text_stamina.SetText(a_chara.GetStamina() + "/" + a_chara.GetStaminaMax(), 0, false);
		
		if (  _obj_unit == null )
		{
			_obj_unit = Common.GetFindGameObj( gameObject,"Unit" );
		}
		
		if (  _collider == null )
		{
			_collider = gameObject.GetComponent<BoxCollider2D>();
		}

		_base_pos = gameObject.transform.position;
		
		// レンタル
		if (_obj_rental != null) _obj_rental.SetActive(a_chara.GetCharaData().IsRental);
		
		SetSpecialParam( a_chara.GetCharaData(),_parent.GetEventId() );
		
		//ボーナスポイント上昇
		SetBounsParam(a_chara.GetCharaData(), _parent.GetLeagueGame().GetLeagueId() );
		
		SetState( _state );
	}

	

	/// <summary>
	/// Read every frame by Update, which blinks a locked card that has a state and disables its
	/// collider.
	/// </summary>
	public void SetLock( bool a_lock )
	{
		_lock_flg = a_lock;
	}
	
	public void SetState( STATE a_state )
	{
		_state = a_state;
		for ( int i = 0; i < _obj_state.Length; ++i )
		{
			_obj_state[i].SetActive( i == (int)_state );
		}
	}
	
	
	private string GetStringValue(int a_value)
	{
		switch (a_value)
		{
		case 0:
			return "①";
		case 1:
			return "②";
		case 2:
			return "③";
		case 3:
			return "④";
		case 4:
			return "⑤";
		case 5:
			return "⑥";
		case 6:
			return "⑦";
		case 7:
			return "⑧";
		case 8:
			return "⑨";
		case 9:
			return "⑩";
		case 10:
			return "⑪";
		
		default:
			//nullだと表示がおかしくなる為、全角空白を入れています。
			return "　";
		}
	}
	
	/// <summary>
	/// The event badge lookup is done lazily on the first call; later calls only update the number.
	/// </summary>
	protected void SetSpecialParam( StdChara.CharaDataEx a_chara_data ,int a_event_id = -1)
	{
		if( _number_event == null )
		{
			GameObject obj = Common.GetFindGameObj_formPath( gameObject, "Unit/event_pointUp" );
			
			_number_event = Common.Add_OR_GetComponent<NumericObj>( obj );
			
			_obj_number_plus = Common.GetFindGameObj_formPath( obj, "+(3ケタの時のみ使用)" );
		}
		
		if( a_event_id == -1 )
		{
			_number_event.gameObject.SetActive( false );
		}
		else
		{
			// Sums the character's special bonus for this one event id and the one special type
			// read from constant data. int.Parse throws if that constant is not an integer.
			int add_num = a_chara_data.GetSpecialTotalParam(
			                 new List<int>(){ a_event_id },
			                 new List<int>() { int.Parse( GameLib.Def.GetConstData( GameLib.Def.CHARA_SPECIAL_TYPE_EVENT_PT ) ) },
			                 true );
			
			_number_event.SetNum( add_num , _obj_number_plus );
			// Zero or negative bonuses hide the badge.
			_number_event.gameObject.SetActive( ( add_num > 0 ) );
		}
	}
	
	protected void SetBounsParam( StdChara.CharaDataEx a_chara_data ,int exhibition_id )
	{
		GameObject bouns_obj = Common.GetFindGameObj_formPath( gameObject, "Unit/bouns_pointUp" );
	
		// Hidden first, so every early return below leaves no bonus shown.
		bouns_obj.SetActive( false );
		
		GameLib.GameMgr mgr = GameLib.GameMgr.GetInstance();
		
		//ボーナスポイントで増加するポイントを取得
		if( !League2Util.IsTeamBtlId(exhibition_id)){ return; }
		
		LeagueGame2.LeagueGame2 game = _parent.GetLeagueGame();
		TeamBtlDataI team_data = game.GetTeamBtlDataI();
		TeamBtlDataW team_w = game.GetTeamBtlDataW();
		if( team_data == null ){ return; }
		if( team_w == null ){ return; }
				
		// Bonus master data is chosen by league id, the selected team and the character; null
		// means this character gets no bonus.
		TeamBtlCharaSpDataM master_chara_bouns = mgr.GetTeamBtlCharaSpDataM( exhibition_id, team_data.GetSelectTeamId(), a_chara_data );
		
		if( master_chara_bouns == null ){ return; }
		
		float team_rate = team_w.GetTeamPointRate( team_data.GetSelectTeamId() );
		
		NumericObj numObj = Common.Add_OR_GetComponent<NumericObj>( bouns_obj );
		// The shown value depends on the character's rarity and the selected team's point rate.
		numObj.SetNum( master_chara_bouns.GetBonusVal( a_chara_data._rarity, team_rate ), null );
		
		bouns_obj.SetActive( true );
	}
	
	
	//====================================================
	/*
	概　要　ライフサイクル　初期化
	引　数　無し
	戻り値　無し
	*/
	//====================================================
	void Awake()
	{
		
	}

	//====================================================
	/*
	概　要　ライフサイクル　初期化
	引　数　無し
	戻り値　無し
	*/
	//====================================================
	void Start()
	{
	}

	//====================================================
	/*
	概　要　ライフサイクル　更新
	引　数　無し
	戻り値　無し
	*/
	//====================================================
	void Update()
	{
		// Bench cards never change colour. Otherwise the hovered drop target pulses fast:
		// PingPong(t*12) gives a cycle of about 0.17 s between opaque and 30% alpha. A locked card
		// with a state pulses at t*4, a 0.5 s cycle.
		if ( !_bench_flg )
		{
			if(  _parent != null 
			  && _parent.select_field_target == this )
			{
				_sprite_chara.color = Color.Lerp( Color.white, new Color(1,1,1,0.3f),Mathf.PingPong( Time.time * 12f, 1f ) );
			}
			else if ( _lock_flg && _state != STATE.NONE )
			{
				_sprite_chara.color = Color.Lerp( Color.white, new Color(1,1,1,0.3f),Mathf.PingPong( Time.time * 4f, 1f ) );
			}
			else
			{
				_sprite_chara.color = Color.white;
			}
		}
		
		if ( _lock_flg )
		{
			if (  _collider != null )
			{
				_collider.enabled = false;
			}
			return;
		}
		
		// While this card is dragged, its collider is off so that OnMouseEnter can fire on the
		// card under the pointer rather than on the dragged one.
		if ( _parent.select_field == this )
		{
			if (  _collider != null )
			{
				_collider.enabled = false;
			}
			// Reuses the depth measured in OnMouseDown, offset by 0.1, and adds the grab offset so
			// the card follows the pointer.
			Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z + 0.1f );
			Vector3 curPosition = _parent.GetCameara.ScreenToWorldPoint(curScreenPoint) + _offset;
			transform.position = curPosition;
			
			if ( _obj_unit != null )
			{
				// Pulls the visual child forward while dragging; OnMouseUp resets it to zero.
				_obj_unit.transform.localPosition = new Vector3(0, 0, -0.1f);
			}
		}
		else 
		{
			if (  _collider != null )
			{
				_collider.enabled = true;
			}
		}
	}
	
	//====================================================
	/*
	概　要　マウスフォーカス解除処理
	引　数　無し
	戻り値　無し
	*/
	//====================================================
	public void OnMouseUp()
	{
		if ( _parent == null )
		{
			return;
		}
		
		// Only the card that started the drag handles the release.
		if ( _parent.select_field != this )
		{
			return;
		}
		
		// A pending bench selection takes priority and reserves that bench slot into this card's
		// index.
		if ( _parent.select_bench != null )
		{
			_parent.ExeReserve( _parent.select_bench.index, _index );
			_parent.select_bench = null;
		}
		else if ( _parent.select_field_target != null )
		{
			// A bench card dropped on a field card reserves index - 11 into the target, for
			// example index 13 gives bench slot 2. Other drops swap the two positions.
			if ( bench_flg && !_parent.select_field_target.bench_flg )
			{
				_parent.ExeReserve( index - 11, _parent.select_field_target.index );
			}
			else
			{
				_parent.ExeChangePosition( _parent.select_field_target.index, _index );
			}
			_parent.select_field_target = null;
		}
		
		// The card always returns to its rest position; any reordering happens through the parent
		// calls above.
		transform.position = _base_pos;
		
		if ( _obj_unit != null )
		{
			_obj_unit.transform.localPosition = new Vector3(0, 0, 0);
		}
		
		_parent.select_field = null;
		// Undoes the front sorting layer set in OnMouseDown.
		SpriteManager.SetSortingLayer( gameObject, "middle" );
		TextUnit.SetSortingLayer( gameObject, "middle" );
	}
	
	//====================================================
	/*
	概　要　マウスフォーカス時処理
	引　数　無し
	戻り値　無し
	*/
	//====================================================
	public void OnMouseDown()
	{
		if ( _parent == null )
		{
			return;
		}
		// Only one card can be dragged at a time; a press on another card is ignored until the
		// release.
		if ( _parent.select_field != null )
		{
			return;
		}
		
		SpriteManager.SetSortingLayer( gameObject, "front" );
		TextUnit.SetSortingLayer( gameObject, "front" );
		
		_screenPoint = _parent.GetCameara.WorldToScreenPoint(transform.position);
		// The offset is measured at the card's own screen depth so that Update can rebuild the
		// same world point.
		_offset = transform.position - _parent.GetCameara.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z));
		
		_parent.select_field = this;
	}
	
	//====================================================
	/*
	概　要　マウスフォーカス時処理
	引　数　無し
	戻り値　無し
	*/
	//====================================================
	public void OnMouseExit()
	{
		if ( _parent == null )
		{
			return;
		}
		
		if ( _parent.select_field == this )
		{
			return;
		}
		
		if ( _parent.select_field_target != this )
		{
			return;
		}
		
		// Mirrors the test in OnMouseEnter: only a field card that a bench card was dragged over
		// clears the target.
		if ( !( _parent.select_field.bench_flg && !bench_flg ) )
			{ return; }
			
		_parent.select_field_target = null;
	}
	
	//====================================================
	/*
	概　要　マウスフォーカス時処理
	引　数　無し
	戻り値　無し
	*/
	//====================================================
	public virtual void OnMouseEnter()
	{
		if ( _parent == null )
		{
			return;
		}
		
		if ( _parent.select_field == null )
		{
			return;
		}
		
		if ( _parent.select_field == this )
		{
			return;
		}
		
		// Only a bench card dragged over a non-bench card makes this card the drop target.
		if ( !( _parent.select_field.bench_flg && !bench_flg ) )
			{ return; }

		_parent.select_field_target = this;
	}
	
	//====================================================
	/*
	概　要　マウスフォーカス時処理
	引　数　無し
	戻り値　無し
	*/
	//====================================================
	public virtual void OnMouseOver()
	{
	
	}
	
	//====================================================
	/*
	概　要　マウスドラッグ処理
	引　数　無し
	戻り値　無し
	*/
	//====================================================
	public virtual void OnMouseDrag()
	{
	}
}
