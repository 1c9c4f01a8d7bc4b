/*
 * Base component for modal confirmation windows that shows and hides its own GameObject. Awake
 * attaches a TransUnit2D to the window object for scale animation and wires the close button to
 * Off followed by the close callback. On shows the window, optionally pausing the scroll interface
 * and scroll list and playing a scale-in. Off hides it and resumes them. Each of these runs an
 * optional callback registered through the SetFunction methods, and Update copies the animated
 * scale onto the window every frame.
 */
using UnityEngine;

public class ConfirmBase : MonoBehaviour
{
	/// <summary>
	/// 閉じるボタン
	/// </summary>
	[SerializeField] protected ButtonAction _button_close = null;
	/// <summary>
	/// マスクオブジェクト
	/// </summary>
	[SerializeField] protected GameObject _obj_mask = null;
	/// <summary>
	/// 確認画面
	/// オブジェクト
	/// </summary>
	[SerializeField] protected GameObject _obj_confirm = null;
	/// <summary>
	/// 拡縮フラグ
	/// </summary>
	[SerializeField] protected bool _scale_flg = false;
	/// <summary>
	/// スクロールリスト
	/// </summary>
	[SerializeField] protected ScrollControlList _scroll_list = null;
	/// <summary>
	/// マスクカラー
	/// </summary>
	[SerializeField] protected Color _color_mask = new Color(0.0f, 0.0f, 0.0f, 0.5f);

	/// <summary>
	/// 呼び出し＆解除時のデリゲート
	/// </summary>
	public delegate void DelegateFunc();
	protected DelegateFunc _on;
	protected DelegateFunc _off;

	/// <summary>
	/// 画面を閉じた時
	/// </summary>
	protected DelegateFunc _close;

	/// <summary>
	/// 拡大率のデリゲート
	/// </summary>
	protected TransUnit2D.DelegateFunc _scale;

	/// <summary>
	/// トランスユニット
	/// </summary>
	protected TransUnit2D _trans;

	/// <summary>
	/// ポーズフラグ
	/// </summary>
	protected bool _is_pause = true;

	/// <summary>
	/// Runs when values change in the editor. The mask's Renderer must be a SpriteRenderer for the
	/// colour to apply.
	/// </summary>
	void OnValidate()
	{
		// マスクカラー
		if (_obj_mask != null) (_obj_mask.GetComponent<Renderer>() as SpriteRenderer).color = _color_mask;
	}

	public virtual void Awake()
	{
		// オブジェクト作成
		if(_obj_confirm != null)
		{
			// The animator starts at scale 1, so a window shown without the scale effect appears
			// at full size.
			_obj_confirm.AddComponent<TransUnit2D>();
			_trans = _obj_confirm.GetComponent<TransUnit2D>();
			_trans.SetScale(Vector2.one);
			_trans.SetSelf(false);
		}

		// ボタンを初期化
		if(_button_close != null)
		{
			_button_close.SetPlaySe("se_0002");
			_button_close._color_flg = true;
			_button_close._scale_flg = false;
			_button_close.SetDecisionState(ButtonAction.State.NONE);
			// Closing through the button hides the window first, then runs _close if one was set.
			_button_close.SetActionFunction(() => { Off(); if (_close != null) _close.Invoke(); });
		}

		// スクロールリストを初期化.消えた時に座標が初期位置に戻る
		if(_scroll_list != null)
		{
			_scroll_list.ResetDefaultPos();
		}
	}

	public virtual void Start()
	{
		
	}

	public virtual void Update()
	{
		if(_obj_confirm != null)
		{
			// The window's localScale is overwritten from the animator every frame, so setting
			// localScale elsewhere has no lasting effect while _obj_confirm is set.
			_obj_confirm.transform.localScale = _trans.GetScale(_obj_confirm);
		}
	}
	/// <summary>
	/// 表示
	/// </summary>
	public virtual void On()
	{
		// Showing an already active window does nothing, which keeps each Pause paired with
		// exactly one Resume in Off.
		if(IsActive() == true)
		{
			return;
		}
		if(_on != null) _on.Invoke();
		if(_is_pause)
		{
			Pauser.Pause("ScrollInterface", false, true);
			Pauser.Pause("ScrollList", false, true);
		}

		// オブジェクトにスクリプトがアタッチされている前提だったので、
		// MonoBehaviourのSetActiveにしています。
		base.gameObject.SetActive(true);

		// 演出
		if(_scale_flg == true) { Scale(); }
	}

	public virtual void On( TransUnit2D.DelegateFunc a_func )
	{
		if (IsActive() == true)
		{
			return;
		}
		if (_on != null) _on.Invoke();
		if (_is_pause)
		{
			Pauser.Pause("ScrollInterface", false, true);
			Pauser.Pause("ScrollList", false, true);
		}

		// オブジェクトにスクリプトがアタッチされている前提だったので、
		// MonoBehaviourのSetActiveにしています。
		base.gameObject.SetActive(true);

		// This overload stores a_func as the scale-complete callback before animating. It stays
		// set for later On calls too.
		SetFunctionScale(a_func);

		// 演出
		if (_scale_flg == true) { Scale(); }
	}

	/// <summary>
	/// 非表示
	/// </summary>
	public virtual void Off()
	{
		// Hiding an inactive window does nothing, so Resume runs only after a matching On.
		if(IsActive() == false)
		{
			return;
		}
		if( _off != null) _off.Invoke();
		if (_is_pause)
		{
			Pauser.Resume("ScrollInterface");
			Pauser.Resume("ScrollList");
		}

		// オブジェクトにスクリプトがアタッチされている前提だったので、
		// MonoBehaviourのSetActiveにしています。
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// 拡縮
	/// </summary>
	/// <param name="a_time">拡縮時間</param>
	/// <param name="a_from">初期拡縮率</param>
	public void Scale(float a_time = 0.3f, float a_from = 0.25f)
	{
		if(_obj_confirm != null && _trans != null)
		{
			// With the defaults, the window jumps to 0.25 scale and eases out to 1 over 0.3
			// seconds. Nothing happens without _obj_confirm or the animator.
			_trans.SetScale( new Vector2(a_from, a_from) ) ;
			_trans.ScaleTo( _obj_confirm , Vector2.one, a_time, iTween.EaseType.easeOutBack, iTween.LoopType.none );
			if(_scale != null) _trans.AddScaleOnCompleteFunction(_scale);
		}
	}

	/// <summary>
	/// 呼び出し時の関数を指定する
	/// </summary>
	/// <param name="a_func"></param>
	public void SetFunctionEnable(DelegateFunc a_func) { _on = a_func; }
	public void SetFunctionDisable(DelegateFunc a_func) { _off = a_func; }
	public void SetFunctionCloseButton(DelegateFunc a_func) { _close = a_func; }
	public void SetFunctionScale(TransUnit2D.DelegateFunc a_func) { _scale = a_func; }

	/// <summary>
	/// 表示されているか
	/// </summary>
	public bool IsActive() { return this.gameObject.activeSelf; }

	/// <summary>
	/// 確認ウィンドウロック
	/// </summary>
	public void LockWindow()
	{
		// _button_close must be assigned before calling this. Subclasses add their own locking in
		// LockWindowSub.
		_button_close._invalid_flg = true;
		LockWindowSub();
	}
	protected virtual void LockWindowSub() {}

	/// <summary>
	/// 確認ウィンドウロック解除
	/// </summary>
	public void UnlockWindow()
	{
		_button_close._invalid_flg = false;
		UnlockWindowSub();
	}

	protected virtual void UnlockWindowSub() { }
}
