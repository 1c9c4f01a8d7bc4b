using UnityEngine;

/// <summary>
/// A button that also tells a swipe. On release, a move longer than the minimum distance along one
/// of the rules' angles sends that rule's callback name (FlickRight, FlickLeft, FlickUp, FlickDown)
/// to this object.
/// </summary>
public class Flick : ButtonAction
{
	[SerializeField]
	private float _validity_flick_min_distance = 50;

	[SerializeField]
	private int _validity_flick_deg_range = 45;

	/// <summary>
	/// Angles as getDeg gives them: straight up is 0 and straight right is 90.
	/// </summary>
	[SerializeField]
	private FlickCallBackRule[] _rules = new FlickCallBackRule[]
	{
		new FlickCallBackRule { _deg = 0,   _callback_name = "FlickUp" },
		new FlickCallBackRule { _deg = 90,  _callback_name = "FlickRight" },
		new FlickCallBackRule { _deg = 180, _callback_name = "FlickDown" },
		new FlickCallBackRule { _deg = 270, _callback_name = "FlickLeft" },
	};

	private bool _is_touch = false;
	private bool _is_flick = false;
	private Vector3 _touch_position = new Vector3();

	public override void OnMouseDown()
	{
		base.OnMouseDown();

		_touch_position = Input.mousePosition;
		_is_touch = true;
		_is_flick = false;
	}

	/// <summary>
	/// The swipe is judged before the button's own release, so IsFlick is already set when a
	/// subclass reads it after base.OnMouseUp.
	/// </summary>
	public override void OnMouseUp()
	{
		if (_is_touch)
		{
			_is_touch = false;

			Vector3 current_mouse_position = Input.mousePosition;
			if (_validity_flick_min_distance < Vector3.Distance(_touch_position, current_mouse_position))
			{
				int deg = getDeg(_touch_position, current_mouse_position);
				foreach (FlickCallBackRule rule in _rules)
				{
					if (ValidateFlickDeg(rule._deg, deg))
					{
						_is_flick = true;
						SendMessage(rule._callback_name, SendMessageOptions.DontRequireReceiver);
						break;
					}
				}
			}
		}

		base.OnMouseUp();
	}

	//フリックできたか
	public bool IsFlick()
	{
		return _is_flick;
	}

	private bool ValidateFlickDeg(int ruleDeg, int deg)
	{
		// The angle between the two, across 0/360: a rule at 0 also matches 350.
		return Mathf.Abs((deg - ruleDeg + 540) % 360 - 180) < _validity_flick_deg_range;
	}

	private int getDeg(Vector3 pos1, Vector3 pos2)
	{
		// 180 is added so the result is 0..360. Straight up gives 0 and straight right gives 90.
		return Mathf.RoundToInt(180 + Mathf.Atan2(pos1.x - pos2.x, pos1.y - pos2.y) * Mathf.Rad2Deg);
	}
}
