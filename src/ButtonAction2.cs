/*
 * Runs the same three-state press feedback as ButtonAction, but for UI Image components. Mouse
 * handlers move between NONE, SELECT and DECISION, Update renders the current state each frame,
 * and callbacks run on click or long hold. Colours and materials go to the images in _image_list,
 * which Start fills with the object's own Image when nothing was added. Scale animations are
 * relative to _start_scale, the local scale captured in Start, rather than to one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonAction2 : MonoBehaviour
{
	public enum State
	{
		NONE,
		SELECT,
		DECISION
	}

	public delegate void DelegateFunc();

	public delegate void DelegateFunc2(ButtonAction2 btn);

	public enum ButtonActionType
	{
		BUTTON = 0,
		ICON = 1,
		TAB = 2
	}

	private static Material _actionMaterial;

	public object _user_param_obj;

	private ButtonAction2.State _state;

	private bool _state_hold_flg;

	public ButtonAction2.ButtonActionType _buttonActionType;

	public bool _invalid_flg;

	private List<Image> _image_list;

	public Color _color;

	protected float _scale_time;

	protected float _state_time;

	protected ButtonAction2.State _decision_state;

	[SerializeField]
	protected bool _selecting_active;

	protected ButtonAction2.DelegateFunc _selecting_action;

	protected bool _selecting_action_flg;

	protected ButtonAction2.DelegateFunc _change_select_action;

	protected System.Collections.Generic.List<ButtonAction2.DelegateFunc> _actionList = new System.Collections.Generic.List<ButtonAction2.DelegateFunc>();

	protected System.Collections.Generic.List<ButtonAction2.DelegateFunc2> _actionList2 = new System.Collections.Generic.List<ButtonAction2.DelegateFunc2>();

	protected bool _active = true;

	public bool _color_flg = true;

	public Color _none = Color.white;

	public Color _invalid = new Color(0.4f, 0.4f, 0.4f, 1f);

	public bool _scale_flg = true;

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

	/// <summary>
	/// Rest scale captured in Start; every scale animation and the invalid look use it as the base
	/// instead of one.
	/// </summary>
	private Vector3 _start_scale;

	private float _intervalAction = 1f;

	private static Material _normalMaterial = null;

	public static void SetupButtonAction()
	{
		if (ButtonAction2._normalMaterial == null)
		{
			ButtonAction2._normalMaterial = (Resources.GetBuiltinResource(typeof(Material), "Sprites-Default.mat") as Material);
			ButtonAction2._actionMaterial = (UnityEngine.Object.Instantiate(Resources.Load("Shader/ButtonMaterial")) as Material);
		}
	}

	public void Awake()
	{
	}

	/// <summary>
	/// Must run before the first render because it creates _image_list and captures _start_scale.
	/// An Image already added through AddImage keeps the object's own Image from being added.
	/// </summary>
	public void Start()
	{
		ButtonAction2.SetupButtonAction();
		if (this._image_list == null)
		{
			this._image_list = new List<Image>();
		}
		if (this._image_list.Count <= 0)
		{
			Image component = base.GetComponent<Image>();
			if (component != null)
			{
				this._image_list.Add(component);
			}
		}
		// Whatever local scale the object has here becomes its rest scale.
		this._start_scale = base.transform.localScale;
		this.Update();
	}

	public void Update()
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

	public void SetDecisionState(ButtonAction2.State a_state)
	{
		this._decision_state = a_state;
	}

	public ButtonAction2.State GetDecisionState()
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
	/// Same rules as ButtonAction.SetState: only a real change restamps _state_time, and entering
	/// SELECT plays the sound, restarts the animation and fires _change_select_action. With
	/// a_update true it renders at once, so a call before Start needs _image_list set up through
	/// AddImage.
	/// </summary>
	public virtual void SetState(ButtonAction2.State a_state, bool a_update = false)
	{
		if (this._state_hold_flg)
		{
			return;
		}
		if (this._state != a_state)
		{
			this._state = a_state;
			this._state_time = Time.time;
			if (this._state == ButtonAction2.State.SELECT)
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
						global::AudioManager.PlaySe(left, null, false, null);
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
		// Invalid outranks the state and forces NONE first, so the button resumes from idle once
		// the flag clears.
		if (this._invalid_flg)
		{
			this.SetState(ButtonAction2.State.NONE, false);
			this.ChangeStateInvalid();
			return;
		}
		if (this._state == ButtonAction2.State.NONE)
		{
			this.ChangeStateNone();
			return;
		}
		if (this._state == ButtonAction2.State.SELECT)
		{
			this.ChangeStateSelected();
			// With the defaults, a hold longer than 3 s can fire SelectingAction and one longer
			// than 1 s sets _isPressed.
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
		if (this._state == ButtonAction2.State.DECISION)
		{
			this.ChangeStateDecision();
			return;
		}
	}

	public virtual ButtonAction2.State GetState()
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
	/// Callbacks run after the state switch, the parameterless list first, each in insertion order.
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

	public virtual void SetActionFunction(ButtonAction2.DelegateFunc a_func)
	{
		this.ResetActionFunction();
		this.AddActionFunction(a_func);
	}

	public virtual void SetActionFunction2(ButtonAction2.DelegateFunc2 a_func)
	{
		this.ResetActionFunction();
		this.AddActionFunction2(a_func);
	}

	public virtual void AddActionFunction(ButtonAction2.DelegateFunc a_func)
	{
		// Delegate equality rejects duplicates; SetActionFunction and SetActionFunction2 clear
		// both lists first.
		if (this._actionList.Contains(a_func))
		{
			return;
		}
		this._actionList.Add(a_func);
	}

	public virtual void AddActionFunction2(ButtonAction2.DelegateFunc2 a_func)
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
		if (this._selecting_action_flg)
		{
			this._selecting_action();
		}
	}

	public virtual void SetSelectingActionFunction(ButtonAction2.DelegateFunc a_func)
	{
		this.ResetSelectingActionFunction();
		this.AddSelectingActionFunction(a_func);
	}

	/// <summary>
	/// No duplicate check: adding a method twice makes the multicast delegate call it twice.
	/// </summary>
	public virtual void AddSelectingActionFunction(ButtonAction2.DelegateFunc a_func)
	{
		this._selecting_action += a_func;
		this._selecting_action_flg = true;
	}

	public virtual void ResetSelectingActionFunction()
	{
		// An empty delegate keeps the field invocable after a reset; before any reset or add it is
		// null, which the flag in SelectingAction guards.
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
		this.SetState(ButtonAction2.State.NONE, false);
		this.ResetColor();
		this.ResetScale();
	}

	public virtual void ResetColor()
	{
		Renderer component = base.GetComponent<Renderer>();
		if (component == null)
		{
			return;
		}
		(component as SpriteRenderer).color = this._none;
	}

	public virtual void ResetScale()
	{
		// Sets exactly one rather than _start_scale; the next NONE or DECISION frame with scaling
		// enabled sets the scale relative to _start_scale again.
		base.transform.localScale = Vector3.one;
	}

	public virtual void ChangeStateInvalid()
	{
		bool flag = this.IsEnableScalingAction();
		if (this._scale_flg && flag && base.transform.localScale != this._start_scale)
		{
			base.transform.localScale = this._start_scale;
		}
		if (this._color_flg)
		{
			// ChgMaterial resets _color to _none first, so the invalid colour is re-applied to
			// every image on every frame while the flag is set.
			this.ChgMaterial(ButtonAction2._normalMaterial);
			if (this._color != this._invalid)
			{
				this._color = this._invalid;
				this.SetAllImageListColor(this._color);
			}
		}
	}

	public virtual void ChangeStateNone()
	{
		bool flag = this.IsEnableScalingAction();
		if (this._scale_flg && flag)
		{
			this.tmp_UpdateScale();
		}
		if (this._color_flg)
		{
			// ChgMaterial below leaves _color equal to _none, so this repaint happens only on the
			// first frame after the invalid look.
			if (this._color != this._none)
			{
				this._color = this._none;
				this.SetAllImageListColor(this._color);
			}
			this.ChgMaterial(ButtonAction2._normalMaterial);
		}
	}

	public virtual void ChangeStateSelected()
	{
		bool flag = this.IsEnableScalingAction();
		if (this._scale_flg && flag)
		{
			// Both ends keep z at 1. With a rest scale of 2 and level 1 the target is 2.3, and t
			// equals num for the first 1/16 s, so at num 0.5 the scale is 2.15; after that it
			// holds the last value set.
			Vector3 from = new Vector3(this._start_scale.x, this._start_scale.y, 1f);
			Vector3 to = new Vector3(this._start_scale.x * this._scale_rate[this._scale_rate_lv], this._start_scale.y * this._scale_rate[this._scale_rate_lv], 1f);
			float num = (Time.time - this._scale_time) * 16f;
			if (num <= 1f)
			{
				float t = Mathf.PingPong(num, 1f);
				base.transform.localScale = Vector3.Lerp(from, to, t);
			}
		}
		if (this._color_flg)
		{
			this.ChgMaterial(ButtonAction2._actionMaterial);
		}
	}

	public virtual void ChangeStateDecision()
	{
		bool flag = this.IsEnableScalingAction();
		if (this._scale_flg && flag)
		{
			this.tmp_UpdateScale();
		}
		if (this._color_flg)
		{
			this.ChgMaterial(ButtonAction2._normalMaterial);
		}
		// With the default 8 s, DECISION lapses to NONE on the first Update after that time.
		if (Time.time - this._state_time > this._decision_none_time)
		{
			this.SetState(ButtonAction2.State.NONE, false);
		}
	}

	public void SetChangeSelectAction(ButtonAction2.DelegateFunc a_func)
	{
		this._change_select_action = a_func;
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
		// Ignored in NONE, so a release after OnMouseExit cancelled the press does not call
		// Action.
		if (this._state == ButtonAction2.State.NONE)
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
		if (this._state == ButtonAction2.State.NONE)
		{
			this.SetState(ButtonAction2.State.SELECT, false);
		}
	}

	public virtual void OnMouseExit()
	{
		if (this._invalid_flg)
		{
			return;
		}
		if (this._state != ButtonAction2.State.NONE)
		{
			this.SetState(ButtonAction2.State.NONE, false);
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

	/// <summary>
	/// Resetting _color to _none here is what the ChangeState methods compare against before
	/// repainting; the material goes to the own SpriteRenderer and each non-null image.
	/// </summary>
	private void ChgMaterial(Material a_material)
	{
		this._color = this._none;
		if (base.GetComponent<Renderer>() != null)
		{
			(base.GetComponent<Renderer>() as SpriteRenderer).material = a_material;
		}
		if (this._image_list != null)
		{
			for (int i = 0; i < this._image_list.Count; i++)
			{
				if (this._image_list[i] != null)
				{
					this._image_list[i].material = a_material;
				}
			}
		}
	}

	private bool IsEnableScalingAction()
	{
		return this._buttonActionType != ButtonAction2.ButtonActionType.TAB;
	}

	/// <summary>
	/// An explicit name plays unless it is "-1"; with no name, the sound plays only when colour or
	/// scale feedback is on and a sprite renderer on this object or a non-null image exists.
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
			if (this._image_list != null)
			{
				foreach (Image current in this._image_list)
				{
					if (current != null)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Writes every entry, so _image_list must already exist, as Start or AddImage ensures.
	/// </summary>
	private void SetAllImageListColor(Color color)
	{
		for (int i = 0; i < this._image_list.Count; i++)
		{
			this._image_list[i].color = color;
		}
	}

	/// <summary>
	/// Creates the list on first use and appends only images not already in it.
	/// </summary>
	public void AddImage(Image a_image)
	{
		if (this._image_list == null)
		{
			this._image_list = new List<Image>
			{
				a_image
			};
			return;
		}
		bool flag = false;
		foreach (Image current in this._image_list)
		{
			if (current == a_image)
			{
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			this._image_list.Add(a_image);
		}
	}

	/// <summary>
	/// Shrink half of the press animation, shared by NONE and DECISION. num counts sixteenths of a
	/// second since SELECT was entered; between 1 and 2 t = 2 - num, so with rest scale 2 and level
	/// 1 num 1.5 gives 2.15, and outside that window the rest scale is applied.
	/// </summary>
	private void tmp_UpdateScale()
	{
		Vector3 from = new Vector3(this._start_scale.x, this._start_scale.y, 1f);
		Vector3 to = new Vector3(this._start_scale.x * this._scale_rate[this._scale_rate_lv], this._start_scale.y * this._scale_rate[this._scale_rate_lv], 1f);
		float num = (Time.time - this._scale_time) * 16f;
		if (num > 1f && num <= 2f)
		{
			float t = Mathf.PingPong(num, 1f);
			base.transform.localScale = Vector3.Lerp(from, to, t);
		}
		else
		{
			base.transform.localScale = this._start_scale;
		}
	}
}
