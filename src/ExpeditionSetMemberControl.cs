/*
 * Component that stores a serialized member object number and an assigned character id. An id of
 * -1 means no character is set.
 */
using UnityEngine;

public class ExpeditionSetMemberControl : MonoBehaviour
{
	[SerializeField]
	private int _member_obj_no = 0;

	private int _set_chara_man_id = -1;

	/// <summary>
	/// Puts both fields back to their starting values, including the -1 unset marker.
	/// </summary>
	public void UseStaffDataReset()
	{
		_member_obj_no	= 0;
		_set_chara_man_id = -1;
	}

	public void setMemberObjNo(int a_no)
	{
		_member_obj_no = a_no;
	}

	public int getMemberObjNo()
	{
		return _member_obj_no;
	}

	public void setCharaManId(int a_man_id)
	{
		_set_chara_man_id = a_man_id;
	}

	public int getCharaManId()
	{
		return _set_chara_man_id;
	}
}
