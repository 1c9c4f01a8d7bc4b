/*
 * Shows one shared cursor object over a chosen icon. On creates the cursor from a prefab the first
 * time, parents it under the target, and copies the target's layer and sorting layer with an order
 * 21 above the target's base. It also saves and hides the target's back, and Off hides the cursor
 * and puts the saved back state back.
 */
using UnityEngine;

// ObjectIconへのカーソルON
public class ObjectIconCursor : MonoBehaviour
{
	GameObject	_obj_cursor = null;
	ObjectIcon	_select_icon = null;
	public ObjectIcon select_icon{ get{ return _select_icon; } }
	bool		_back_flg = false;

	bool _flg;
	public bool flg{ get{ return _flg; } }
	
	/// 初期化してカーソルON
	public void On( ObjectIcon a_target )
	{
		if( _obj_cursor == null )
		{
			// 生成
			_obj_cursor = Instantiate( Resources.Load( "Prefabs/TemplateScene/Cursor_c120" ) ) as GameObject;
		}

		// Turning the cursor off first gives the previous icon its back state again before the new
		// target's state is saved over it.
		if( _flg ) Off();
		_select_icon = a_target;

		// 継承
		_obj_cursor.SetActive(true);
		Common.SetLayer( _obj_cursor, a_target.init_layer );
		SpriteManager.SetSortingLayer( _obj_cursor, a_target.init_sortiong_layer );
		SpriteManager.SetSortingOrder( _obj_cursor, a_target.init_base_sorting_order + 21 );

		_obj_cursor.transform.parent = a_target.gameObject.transform;
		_obj_cursor.transform.localPosition = Vector3.zero;
		_obj_cursor.transform.localScale = Vector3.one;

		// BackON/OFF切り替え
		_back_flg = a_target.GetBackActive();
		a_target.SetBackActive( false );

		_flg = true;
	}
	
	/// カーソルOFF
	public void Off()
	{
		if( _obj_cursor != null )
		{
			_obj_cursor.SetActive(false);
			_select_icon.SetBackActive( _back_flg );

			_flg = false;
		}
	}
}
