/*
 * Scrolls one or more strings through a TextUnit using the iTween moves on its transform. SetText
 * stores the list and sets _init, and the next Update enters INIT. INIT places the text just off
 * the right side and goes to IN, or to STOP if scrolling is off. NORMAL scrolls the text straight
 * across at _out_speed. HIGH_AND_LOW slides the text to the centre over _in_time, then OUT uses
 * _wait_time and scrolls it off. Each finished pass moves to the next string and sets _init again,
 * so the strings loop forever.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic; 

public class Marquee : MonoBehaviour {
	// マーキー状態
	public enum STATE {
		NONE = -1,		// なし
		INIT,			// 初期化
		IN,				// 動作（入ってくる）
		OUT,			// 動作（出ていく）
		STOP,			// 停止
	}

	// マーキー動作タイプ
	public enum TYPE {
		NONE = 0,		// なし
		NORMAL,			// 通常
		HIGH_AND_LOW,	// 高速と低速
	}
	
	// Unitのセット
	[SerializeField]
	private TextUnit		_text					= null;
	
	// 動作情報のセット
	[SerializeField]
	private float			_in_time				= 0.4f;							// 導入時間
	[SerializeField]
	private float			_wait_time				= 2.0f;							// 待機時間
	[SerializeField]
	private float			_out_speed				= 1.25f;						// 退場速度
	[SerializeField]
	private Marquee.TYPE	_type					= Marquee.TYPE.HIGH_AND_LOW;	// 動作タイプ

	// スクロール
	private bool							_marquee_flg			= true;
	private List<string>					_marquee_text_list		= new List<string>();
	private int								_marquee_text_index		= 0;
	private bool							_init					= false;
	private string							_marquee_text			= string.Empty;
	private Marquee.STATE					_marquee_state			= Marquee.STATE.NONE;
	private Vector2							_marquee_to				= Vector2.zero;

	public void ChangeState( Marquee.STATE a_state ) {
		
		// 状態を保存
		this._marquee_state	= a_state;

		// 状態ごとに処理
		switch( this._marquee_state ) {
			
			case STATE.INIT:{
				
				// テキストの表示
				this._marquee_text	= this._marquee_text_list[this._marquee_text_index];
				// The list must be non-empty, and the index must point inside it.
				this._text.SetText( this._marquee_text, 0, false );
				
				// 移動までの距離を計算
				float	distance		= 5.69f + this._text.GetComponent<Renderer>().bounds.size.x / 2;

				BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
				if(boxCollider != null)
				{
					distance = boxCollider.size.x / 2 + _text.GetComponent<Renderer>().bounds.size.x / 2 + boxCollider.offset.x;
				}
				// 停止
				this._text._trans.MoveStop( this._text._trans.gameObject, true );
				
				// 位置の調整
				this._text._trans.SetSelf( true );
				this._text._trans.SetPos( distance, 0.0f );
				this._text._trans.SetRotate( 0.0f, 0.0f, 0.0f );
				this._text._trans.SetMoveOnCompleteFunction( ()=> {} );
				
				
				// If scrolling is off, STOP leaves the text centred at x 0.
				if( this._marquee_flg ) {
					ChangeState( STATE.IN );
				}else{
					ChangeState( STATE.STOP );
				}
			}break;
			
			case STATE.IN:{
				
				if( this._type == TYPE.NORMAL ){
					
					this._text._trans.SetWaitTime( 0.0f );
					
					float	distance		= -(5.69f + this._text.GetComponent<Renderer>().bounds.size.x / 2);
					
					BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
					if(boxCollider != null)
					{
						// With the same box, the target is -(5+2-1) = -6, which puts the text's
						// right edge at -4, the box's left edge, so the text has fully left the
						// box.
						distance = -(boxCollider.size.x / 2 + _text.GetComponent<Renderer>().bounds.size.x / 2 - boxCollider.offset.x);
					}
					
					this._marquee_to.x	= distance;
					this._text._trans.MoveSpeedTo( this._text._trans.gameObject, this._marquee_to, this._out_speed, iTween.EaseType.linear, iTween.LoopType.none );
					this._text._trans.SetMoveOnCompleteFunction( ()=> {
						
						
						// テキスト順番
						this._marquee_text_index	= (this._marquee_text_index + 1 < this._marquee_text_list.Count) ? (this._marquee_text_index + 1) : (0);
						
						// Setting _init here instead of calling ChangeState means the next pass
						// starts from Update, not from inside the tween callback.
						this._init					= true;
					});
					
				}else if( this._type == TYPE.HIGH_AND_LOW ) {
					
					this._text._trans.SetWaitTime( 0.0f );
					
					this._marquee_to.x	= 0.0f;
					this._text._trans.MoveTo( this._text._trans.gameObject, this._marquee_to, this._in_time, iTween.EaseType.linear, iTween.LoopType.none );
					this._text._trans.SetMoveOnCompleteFunction( ()=> {
						
						// 退場
						ChangeState( STATE.OUT );
						
					});
					
				}else {
					
					// 中央によせる
					this._text._trans.SetPos( 0.0f, 0.0f );
				}
			}break;
			
			case STATE.OUT:{
				
				if( this._type == TYPE.HIGH_AND_LOW ) {
					
					// _wait_time is handed to the transform before the outward move, so the text
					// stays centred for that time before it leaves.
					this._text._trans.SetWaitTime( this._wait_time );
					
					float	distance		= -(5.69f + this._text.GetComponent<Renderer>().bounds.size.x / 2);
					
					BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
					if(boxCollider != null)
					{
						distance = -(boxCollider.size.x / 2 + _text.GetComponent<Renderer>().bounds.size.x / 2 - boxCollider.offset.x);
					}
					
					this._marquee_to.x	= distance;

					this._text._trans.MoveSpeedTo( this._text._trans.gameObject, this._marquee_to, this._out_speed, iTween.EaseType.linear, iTween.LoopType.none );				
					this._text._trans.SetMoveOnCompleteFunction( ()=> {
						
						// テキスト順番
						this._marquee_text_index	= (this._marquee_text_index + 1 < this._marquee_text_list.Count) ? (this._marquee_text_index + 1) : (0);
						
						this._init					= true;
						
					});		
				
				}
				
			}break;
			
			case STATE.STOP:{
				
				// 待機を切る
				this._text._trans.SetPosX( 0 );
				this._text._trans.MoveStop( this._text._trans.gameObject, true );		
			
			}break;
			
		}
	}
	
	public void SetText( string a_text, bool a_marquee = true, bool a_edge = false ){
		
		// テキストの表示
		List<string>	list	= new List<string>();
		list.Add( a_text );
		
		SetText( list, a_marquee, a_edge );
		
	}
	
	public void SetText( List<string> a_text, bool a_marquee = true, bool a_edge = false ){
		
		// エッジ
		this._text._edge_flg	= a_edge;
		
		// テキストの表示
		this._marquee_text_list			= a_text;
		this._marquee_text_index		= 0;
		
		// Any SetText call restarts from INIT on the next frame, even in the middle of a scroll.
		this._init						= true;
		
		// テキストの動作
		this._marquee_flg				= a_marquee;
		
	}
	
	public string GetText() {
		// Returns only the string shown now; it is empty until the first INIT runs.
		return this._marquee_text;
	}
	
	// Update is called once per frame
	void Update () {
		if(this._init){
			this._init	= false;
			ChangeState( STATE.INIT );
		}
	}
}
