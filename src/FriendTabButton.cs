/*
 * A tab button that, each time Action runs, marks the friend tab as changed and switches the
 * TabControl on _friend_tab_list to _tab_btn_type.
 */
using UnityEngine;

public class FriendTabButton : ButtonAction
{
	//コントロール
	[SerializeField]
	private GameObject _friend_tab_list;

	[SerializeField]
	private int _move_list_index;

	[SerializeField]
	private float _move_speed;

	[SerializeField]
	private int _tab_btn_type;

	public override void Action()
	{
		base.Action();
		Friend.StdFriend.setFriendTabChangeFlg( true );
		TabControl tab_ctrl = _friend_tab_list.gameObject.GetComponent<TabControl>();
		int tab_idx = tab_ctrl.getTabIndex();
		// Switches only when a different tab is showing, and OnMouseExit runs after the switch.
		if (tab_idx != this._tab_btn_type) {
			tab_ctrl.ChangeTab( this._tab_btn_type );
			this.OnMouseExit();
		}

	}

	public void SetMoveListIndex( int a_index )
	{
		_move_list_index = a_index;
	}

	public int GetMoveListIndex()
	{
		return _move_list_index;
	}

	public void SetMoveSpeed( float a_speed )
	{
		_move_speed = a_speed;
	}

	public float GetMoveSpeed()
	{
		return _move_speed;
	}
}
