/*
 * Gives a sprite button press feedback through three states driven by Unity mouse events.
 * OnMouseDown moves it from NONE to SELECT, OnMouseUp calls Action to switch to the decision state
 * and run the callbacks, and OnMouseExit returns it to NONE. Each frame Update sends the state
 * through UpdateState to one ChangeState method. That method animates scale from the moment SELECT
 * was entered and swaps between two shared materials on the own renderer and every sprite in
 * _renderer.
 */
using System;
using UnityEngine;

public class ButtonAction : MonoBehaviour
{
	public enum State
	{
		NONE,
		SELECT,
		DECISION
	}

	public delegate void DelegateFunc();

	public delegate void DelegateFunc2(ButtonAction btn);

	public enum ButtonActionType
	{
		BUTTON = 0,
		ICON = 1,
		TAB = 2
	}

	/// <summary>
	/// Static, so every instance shares one instantiated copy of the button material; set by
	/// SetupButtonAction.
	/// </summary>
	private static Material _actionMaterial;

	public object _user_param_obj;

	private ButtonAction.State _state;

	/// <summary>
	/// While true, SetState ignores every request, so the button stays in its current state while
	/// UpdateState keeps rendering it.
	/// </summary>
	private bool _state_hold_flg;

	public ButtonAction.ButtonActionType _buttonActionType;

	public bool _invalid_flg;

	public SpriteRenderer[] _renderer;

	/// <summary>
	/// Last colour applied; ChgMaterial resets it to _none on every call, and the ChangeState
	/// methods compare against it before repainting.
	/// </summary>
	public Color _color;

	/// <summary>
	/// Time SELECT was last entered; all scale animations are measured from it.
	/// </summary>
	protected float _scale_time;

	/// <summary>
	/// Time of the last real state change; the selecting, press-interval and decision timeouts
	/// measure from it.
	/// </summary>
	protected float _state_time;

	/// <summary>
	/// State that Action and SelectingAction switch to; it defaults to NONE, so a click returns the
	/// button to idle unless DECISION is set.
	/// </summary>
	protected ButtonAction.State _decision_state;

	[SerializeField]
	protected bool _selecting_active;

	protected ButtonAction.DelegateFunc _selecting_action;

	protected bool _selecting_action_flg;

	protected ButtonAction.DelegateFunc _change_select_action;

	protected System.Collections.Generic.List<ButtonAction.DelegateFunc> _actionList = new System.Collections.Generic.List<ButtonAction.DelegateFunc>();

	protected System.Collections.Generic.List<ButtonAction.DelegateFunc2> _actionList2 = new System.Collections.Generic.List<ButtonAction.DelegateFunc2>();

	protected bool _active = true;

	public bool _color_flg = true;

	public Color _none = Color.white;

	public Color _invalid = new Color(0.4f, 0.4f, 0.4f, 1f);

	public bool _scale_flg = true;

	/// <summary>
	/// Peak scale multipliers indexed by _scale_rate_lv; at the default level 1 the button grows to
	/// 1.15 times.
	/// </summary>
	protected float[] _scale_rate = new float[]
	{
		1.05f,
		1.15f,
		1.25f
	};

	[SerializeField]
	protected int _scale_rate_lv = 1;

	protected float _decision_none_time = 8f;

	[SerializeField]
	protected float _selecting_time = 3f;

	[SerializeField]
	protected string _play_se_name = string.Empty;

	private float _pressCnt;

	private bool _isPressed;

	private float _intervalAction = 1f;

	private static Material _normalMaterial = null;

	/// <summary>
	/// Loads both shared materials on the first call only; _normalMaterial doubles as the loaded
	/// flag.
	/// </summary>
	public static void SetupButtonAction()
	{
		if (ButtonAction._normalMaterial == null)
		{
			ButtonAction._normalMaterial = (Resources.GetBuiltinResource(typeof(Material), "Sprites-Default.mat") as Material);
			ButtonAction._actionMaterial = (UnityEngine.Object.Instantiate(Resources.Load("Shader/ButtonMaterial")) as Material);
		}
	}

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
		ButtonAction.SetupButtonAction();
		this.Update();
	}

	public virtual void Update()
	{
		if (this._active)
		{
			this.UpdateState();
		}
	}

	public void SetUserParamObj(object obj)
	{
		this._user_param_obj = obj;
	}

	public void SetVisible(bool flg)
	{
		base.gameObject.SetActive(flg);
	}

	public object GetUserParamObj()
	{
		return this._user_param_obj;
	}

	/// <summary>
	/// -1 turns scaling off, 0 to 2 turn it on and pick a multiplier, and any other value changes
	/// nothing.
	/// </summary>
	public void SetScaleLv(int a_lv)
	{
		if (a_lv == -1)
		{
			this._scale_flg = false;
		}
		else if (a_lv >= 0 && a_lv < this._scale_rate.Length)
		{
			this._scale_flg = true;
			this._scale_rate_lv = a_lv;
		}
	}

	public void SetDecisionState(ButtonAction.State a_state)
	{
		this._decision_state = a_state;
	}

	public ButtonAction.State GetDecisionState()
	{
		return this._decision_state;
	}

	public void SetActive(bool a_active)
	{
		this._active = a_active;
	}

	public bool GetActive()
	{
		return this._active;
	}

	/// <summary>
	/// Only a real change does anything: it restamps _state_time, and entering SELECT also plays
	/// the press sound, restarts the scale animation and fires _change_select_action. With a_update
	/// the new state renders at once.
	/// </summary>
	public virtual void SetState(ButtonAction.State a_state, bool a_update = false)
	{
		if (this._state_hold_flg)
		{
			return;
		}
		if (this._state != a_state)
		{
			this._state = a_state;
			this._state_time = Time.time;
			if (this._state == ButtonAction.State.SELECT)
			{
				if (this.IsPlaySe())
				{
					string left = this._play_se_name;
					if (left == string.Empty)
					{
						left = "se_0001";
					}
					if (left != "-1")
					{
						AudioManager.PlaySe(left, null, false, null);
					}
				}
				this._scale_time = this._state_time;
				if (this._change_select_action != null)
				{
					this._change_select_action();
				}
			}
			if (a_update)
			{
				this.UpdateState();
			}
		}
	}

	public void UpdateState()
	{
		// The invalid flag outranks the current state and forces NONE first, so once it is cleared
		// the button resumes from idle.
		if (this._invalid_flg)
		{
			this.SetState(ButtonAction.State.NONE, false);
			this.ChangeStateInvalid();
			return;
		}
		if (this._state == ButtonAction.State.NONE)
		{
			this.ChangeStateNone();
			return;
		}
		if (this._state == ButtonAction.State.SELECT)
		{
			this.ChangeStateSelected();
			// Both timers run from _state_time: with the defaults SelectingAction can fire after 3
			// s of holding and _isPressed becomes true after 1 s.
			if (this._selecting_active && Time.time - this._state_time > this._selecting_time)
			{
				this.SelectingAction();
			}
			if (this._intervalAction < Time.time - this._state_time)
			{
				this.SetIsPressed(true);
			}
			return;
		}
		if (this._state == ButtonAction.State.DECISION)
		{
			this.ChangeStateDecision();
			return;
		}
	}

	public virtual ButtonAction.State GetState()
	{
		return this._state;
	}

	public void SetStateHoldFlg(bool a_flg)
	{
		this._state_hold_flg = a_flg;
	}

	public bool GetStateHoldFlg()
	{
		return this._state_hold_flg;
	}

	public virtual bool GetIsPressed()
	{
		return this._isPressed;
	}

	public virtual void SetIsPressed(bool flg)
	{
		this._isPressed = flg;
	}

	public virtual void SetPressInterval(float interval)
	{
		this._intervalAction = interval;
	}

	/// <summary>
	/// The state switches before the callbacks run, so they already see the decision state; the
	/// parameterless list runs first, each list in insertion order.
	/// </summary>
	public virtual void Action()
	{
		this.SetState(this._decision_state, false);
		for (int i = 0; i < this._actionList.Count; i++)
		{
			this._actionList[i]();
		}
		for (int j = 0; j < this._actionList2.Count; j++)
		{
			this._actionList2[j](this);
		}
	}

	public virtual void SetActionFunction(ButtonAction.DelegateFunc a_func)
	{
		// Clears both callback lists, not only the parameterless one.
		this.ResetActionFunction();
		this.AddActionFunction(a_func);
	}

	public virtual void SetActionFunction2(ButtonAction.DelegateFunc2 a_func)
	{
		this.ResetActionFunction();
		this.AddActionFunction2(a_func);
	}

	public virtual void AddActionFunction(ButtonAction.DelegateFunc a_func)
	{
		// Duplicates are rejected by delegate equality, so the same method on the same target is
		// registered once.
		if (this._actionList.Contains(a_func))
		{
			return;
		}
		this._actionList.Add(a_func);
	}

	public virtual void AddActionFunction2(ButtonAction.DelegateFunc2 a_func)
	{
		if (this._actionList2.Contains(a_func))
		{
			return;
		}
		this._actionList2.Add(a_func);
	}

	public virtual void ResetActionFunction()
	{
		this._actionList.Clear();
		this._actionList2.Clear();
	}

	public virtual bool GetActionFunctionFlg()
	{
		return this._actionList.Count > 0;
	}

	public virtual void SelectingAction()
	{
		this.SetState(this._decision_state, false);
		// The flag guards the call because _selecting_action is null until a callback is added or
		// the chain is reset.
		if (this._selecting_action_flg)
		{
			this._selecting_action();
		}
	}

	public virtual void SetSelectingActionFunction(ButtonAction.DelegateFunc a_func)
	{
		this.ResetSelectingActionFunction();
		this.AddSelectingActionFunction(a_func);
	}

	public virtual void AddSelectingActionFunction(ButtonAction.DelegateFunc a_func)
	{
		// Combines into a multicast delegate with no duplicate check, so adding a method twice
		// makes it run twice.
		this._selecting_action += a_func;
		this._selecting_action_flg = true;
	}

	public virtual void ResetSelectingActionFunction()
	{
		this._selecting_action = delegate
		{
		};
		this._selecting_action_flg = false;
	}

	public virtual bool GetSelectingActionFunctionFlg()
	{
		return this._selecting_action_flg;
	}

	public virtual void ResetState()
	{
		this.SetState(ButtonAction.State.NONE, false);
		this.ResetColor();
		this.ResetScale();
	}

	public virtual void ResetColor()
	{
		// Only the object's own renderer, treated as a SpriteRenderer, is reset; sprites in
		// _renderer keep their colour.
		Renderer component = base.GetComponent<Renderer>();
		if (component == null)
		{
			return;
		}
		(component as SpriteRenderer).color = this._none;
	}

	public virtual void ResetScale()
	{
		base.transform.localScale = Vector3.one;
	}

	public virtual void ChangeStateInvalid()
	{
		bool flag = this.IsEnableScalingAction();
		if (this._scale_flg && flag && base.transform.localScale != Vector3.one)
		{
			base.transform.localScale = Vector3.one;
		}
		if (this._color_flg)
		{
			// ChgMaterial resets _color to _none before the comparison below, so the invalid
			// colour is re-applied every frame while the flag is set.
			this.ChgMaterial(ButtonAction._normalMaterial);
			if (this._color != this._invalid)
			{
				this._color = this._invalid;
				if (base.GetComponent<Renderer>() != null)
				{
					(base.GetComponent<Renderer>() as SpriteRenderer).color = this._color;
				}
				if (this._renderer != null)
				{
					for (int i = 0; i < this._renderer.Length; i++)
					{
						if (this._renderer[i] != null)
						{
							this._renderer[i].color = this._color;
						}
					}
				}
			}
		}
	}

	public virtual void ChangeStateNone()
	{
		bool flag = this.IsEnableScalingAction();
		if (this._scale_flg && flag)
		{
			// num counts sixteenths of a second since SELECT was entered. Between 1 and 2, t = 2 -
			// num, the shrink half: at num 1.5 with level 1 the scale is 1.075. Outside that
			// window the scale is one.
			float num = (Time.time - this._scale_time) * 16f;
			if (num > 1f && num <= 2f)
			{
				float t = Mathf.PingPong(num, 1f);
				base.transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), new Vector3(this._scale_rate[this._scale_rate_lv], this._scale_rate[this._scale_rate_lv], 1f), t);
			}
			else
			{
				base.transform.localScale = Vector3.one;
			}
		}
		if (this._color_flg)
		{
			// ChgMaterial below leaves _color equal to _none, so this repaint happens only on the
			// first frame after the invalid look.
			if (this._color != this._none)
			{
				this._color = this._none;
				if (base.GetComponent<Renderer>() != null)
				{
					(base.GetComponent<Renderer>() as SpriteRenderer).color = this._color;
				}
				if (this._renderer != null)
				{
					for (int i = 0; i < this._renderer.Length; i++)
					{
						if (this._renderer[i] != null)
						{
							this._renderer[i].color = this._color;
						}
					}
				}
			}
			this.ChgMaterial(ButtonAction._normalMaterial);
		}
	}

	public virtual void ChangeStateSelected()
	{
		bool flag = this.IsEnableScalingAction();
		if (this._scale_flg && flag)
		{
			// For the first 1/16 s after entering SELECT t equals num, so the scale grows from 1
			// to the level's multiplier; afterwards it keeps the last value set until the state
			// changes.
			float num = (Time.time - this._scale_time) * 16f;
			if (num <= 1f)
			{
				float t = Mathf.PingPong(num, 1f);
				base.transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), new Vector3(this._scale_rate[this._scale_rate_lv], this._scale_rate[this._scale_rate_lv], 1f), t);
			}
		}
		if (this._color_flg)
		{
			this.ChgMaterial(ButtonAction._actionMaterial);
		}
	}

	public virtual void ChangeStateDecision()
	{
		bool flag = this.IsEnableScalingAction();
		if (this._scale_flg && flag)
		{
			float num = (Time.time - this._scale_time) * 16f;
			if (num > 1f && num <= 2f)
			{
				float t = Mathf.PingPong(num, 1f);
				base.transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), new Vector3(this._scale_rate[this._scale_rate_lv], this._scale_rate[this._scale_rate_lv], 1f), t);
			}
			else
			{
				base.transform.localScale = Vector3.one;
			}
		}
		if (this._color_flg)
		{
			this.ChgMaterial(ButtonAction._normalMaterial);
		}
		// With the default 8 s, DECISION lapses back to NONE on the first Update after that time.
		if (Time.time - this._state_time > this._decision_none_time)
		{
			this.SetState(ButtonAction.State.NONE, false);
		}
	}

	public void SetChangeSelectAction(ButtonAction.DelegateFunc a_func)
	{
		this._change_select_action = a_func;
	}

	public void AddSpriteRenderer(SpriteRenderer a_renderer)
	{
		if (this._renderer == null)
		{
			this._renderer = new SpriteRenderer[]
			{
				a_renderer
			};
			return;
		}
		bool flag = false;
		SpriteRenderer[] renderer = this._renderer;
		for (int i = 0; i < renderer.Length; i++)
		{
			SpriteRenderer spriteRenderer = renderer[i];
			if (spriteRenderer == a_renderer)
			{
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			System.Collections.Generic.List<SpriteRenderer> list = new System.Collections.Generic.List<SpriteRenderer>(this._renderer);
			list.Add(a_renderer);
			this._renderer = list.ToArray();
		}
	}

	public string GetPlaySe()
	{
		return this._play_se_name;
	}

	public void SetPlaySe(string a_se_name = "")
	{
		this._play_se_name = a_se_name;
	}

	public virtual void OnMouseUp()
	{
		// Ignored in NONE, so releasing after OnMouseExit has cancelled the press does not trigger
		// Action.
		if (this._state == ButtonAction.State.NONE)
		{
			return;
		}
		if (this._invalid_flg)
		{
			return;
		}
		this.Action();
	}

	public virtual void OnMouseDown()
	{
		if (this._invalid_flg)
		{
			return;
		}
		if (this._state == ButtonAction.State.NONE)
		{
			this.SetState(ButtonAction.State.SELECT, false);
		}
	}

	public virtual void OnMouseExit()
	{
		if (this._invalid_flg)
		{
			return;
		}
		if (this._state != ButtonAction.State.NONE)
		{
			this.SetState(ButtonAction.State.NONE, false);
		}
	}

	public virtual void OnMouseEnter()
	{
	}

	public virtual void OnMouseOver()
	{
	}

	public virtual void OnMouseDrag()
	{
	}

	private void ChgMaterial(Material a_material)
	{
		this._color = this._none;
		if (base.GetComponent<Renderer>() != null)
		{
			(base.GetComponent<Renderer>() as SpriteRenderer).material = a_material;
		}
		if (this._renderer != null)
		{
			for (int i = 0; i < this._renderer.Length; i++)
			{
				if (this._renderer[i] != null)
				{
					this._renderer[i].material = a_material;
				}
			}
		}
	}

	private bool IsEnableScalingAction()
	{
		return this._buttonActionType != ButtonAction.ButtonActionType.TAB;
	}

	/// <summary>
	/// An explicit name plays unless it is "-1". With no name the sound plays only when colour or
	/// scale feedback is on and a sprite exists on this object or in _renderer.
	/// </summary>
	private bool IsPlaySe()
	{
		if (!string.IsNullOrEmpty(this._play_se_name))
		{
			return this._play_se_name != "-1";
		}
		if (this._color_flg || this._scale_flg)
		{
			if (this.gameObject.GetComponent<SpriteRenderer>() != null)
			{
				return true;
			}
			if (this._renderer != null)
			{
				SpriteRenderer[] renderer = this._renderer;
				for (int i = 0; i < renderer.Length; i++)
				{
					SpriteRenderer spriteRenderer = renderer[i];
					if (spriteRenderer != null)
					{
						return true;
					}
				}
			}
		}
		return false;
	}
}
