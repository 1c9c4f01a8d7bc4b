/*
 * Footer button that clears the friend data and fades to a scene: "ownerroom" for type 0 and
 * "menu" for any other type.
 */
using UnityEngine;

public class FriendFooterButton : ButtonAction
{
	[SerializeField]
	private float		_move_speed = 0.0f;
	/// <summary>
	/// This field is not serialized, so it stays 0 unless SetButtonType runs.
	/// </summary>
	private int			_button_type = 0;

	public override void Action()
	{
		base.Action();

		string level = "ownerroom";
		if (_button_type != 0) {
			level = "menu";
		}

		Friend.StdFriend.ClearFriendData ();
		FadeManager.Instance.LoadLevel(level, 0.2f, -0.2f);

		OnMouseExit();
	}

	public void SetMoveSpeed(float a_speed)
	{
		_move_speed = a_speed;
	}
	
	public float GetMoveSpeed()
	{
		return _move_speed;
	}

	public void SetButtonType(int a_type)
	{
		_button_type = a_type;
	}

	public int GetButtonType()
	{
		return _button_type;
	}
}
