/*
 * Handles a click on a friend-screen button by switching on _button_type. It writes flags, the
 * selected user and a dialog type code into Friend.StdFriend, and the dialog flow there reacts
 * afterwards. Cases 0 to 4 hand over the selected user and open a dialog, cases 5 to 8 and 11 set
 * the function flag, and cases 10 and 12 open or close the search dialog. The move index and speed
 * are only stored and returned here.
 */
using UnityEngine;

public class FriendButtonAction : ButtonAction
{
	/// <summary>
	/// Only cases 0 to 4 read this, so setSelectUserData must run before one of those buttons is
	/// clicked.
	/// </summary>
	private Friend.StdFriend.FriendData	_select_user_data;
	[SerializeField]
	private int			_move_list_index = 0;

	[SerializeField]
	private float		_move_speed = 0.0f;

	[SerializeField]
	private int			_button_type = 0;

	public override void Action()
	{
		base.Action();

		// Any value without a case, such as 9, falls to default and only logs an error.
		switch (_button_type) {
		// 友だち
		case 0:
			Friend.StdFriend.setFriendUserData(_select_user_data);
			Friend.StdFriend.setAppDialogViewFlg (true);
			Friend.StdFriend.setAppDialogViewType (4);
			break;
		// ブロック
		case 1:
			Friend.StdFriend.setFriendUserData(_select_user_data);
			Friend.StdFriend.setAppDialogViewFlg (true);
			Friend.StdFriend.setAppDialogViewType (2);
			break;
		// 削除
		case 2:
			Friend.StdFriend.setFriendUserData(_select_user_data);
			Friend.StdFriend.setAppDialogViewFlg (true);
			Friend.StdFriend.setAppDialogViewType (3);
			break;
		// ブロック解除
		case 3:
			Friend.StdFriend.setFriendUserData(_select_user_data);
			Friend.StdFriend.setAppDialogViewFlg (true);
			Friend.StdFriend.setAppDialogViewType (0);
			break;
		// 申請取消し
		case 4:
			Friend.StdFriend.setFriendUserData(_select_user_data);
			Friend.StdFriend.setAppDialogViewFlg (true);
			Friend.StdFriend.setAppDialogViewType (6);
			break;
		// 検索前
		case 10:
			Friend.StdFriend.setSeachDialogFlg (true);
			Friend.StdFriend.setAppDialogViewFlg (true);
			Friend.StdFriend.setAppDialogViewType (5);
			break;
		// 検索後
		case 11:
			// Unlike case 10, this leaves the view flag alone. It sets the function flag and keeps
			// type 5.
			Friend.StdFriend.setAppDialogFncFlg (true);
			Friend.StdFriend.setAppDialogViewType (5);
			break;
		// 友だち
		case 5:
			Friend.StdFriend.setAppDialogFncFlg (true);
			break;
		// ブロック
		case 6:
			Friend.StdFriend.setAppDialogFncFlg (true);
			break;
		// 削除
		case 7:
			Friend.StdFriend.setAppDialogFncFlg (true);
			break;
		// ブロック解除
		case 8:
			Friend.StdFriend.setAppDialogFncFlg (true);
			break;
		// 検索
		case 12:
			// The typed id is cleared before both dialogs are hidden.
			Friend.StdFriend.setFriendInputId(string.Empty);
			Friend.StdFriend.setAppDialogViewFlg (false);
			Friend.StdFriend.setSeachDialogFlg (false);
			break;
		default:
			Common.Log2("friend button action fail", Common.LOGTYPE.ERROR);
			break;
		}

		// Runs after every branch, including the error path.
		OnMouseExit ();
	}

	public void SetMoveListIndex(int a_index)
	{
		_move_list_index = a_index;
	}

	public int GetMoveListIndex()
	{
		return _move_list_index;
	}

	public void SetMoveSpeed(float a_speed)
	{
		_move_speed = a_speed;
	}
	
	public float GetMoveSpeed()
	{
		return _move_speed;
	}

	/// <summary>
	/// Any int is accepted here. A value with no case only causes an error log when the button is
	/// clicked.
	/// </summary>
	public void setBtnType(int a_type)
	{
		_button_type = a_type;
	}

	public void setSelectUserData(Friend.StdFriend.FriendData a_user_data)
	{
		_select_user_data = a_user_data;
	}


}
