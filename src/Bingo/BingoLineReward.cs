/*
 * Fills one line-reward cell in the bingo view: icon, "name x count" label, and clear and new
 * markers taken from a BingoLineData. Child objects are found by path on first use and cached.
 */
using UnityEngine;

using GameLib;
using Bingo;

namespace Bingo
{
/// <summary>
/// ビンゴライン報酬
/// </summary>
public class BingoLineReward : MonoBehaviour 
{
	/// <summary>
	/// ビンゴライン報酬
	/// </summary>
	private GameObject		_icon_obj;
	private TextUnit		_text_message;
	private GameObject		_new_obj;
	private GameObject		_clear_obj;

	/// <summary>
	/// SetData
	/// </summary>
	public void SetData( BingoLineData bingo_line_data )
	{
		FindObj();

		_icon_obj.GetComponent<SpriteRenderer>().sprite = bingo_line_data._reward_data_cls.GetIconSprite();
		_text_message.SetText( bingo_line_data._reward_data_cls._obj_data._object_name + "x" + bingo_line_data._reward_data_cls._obj_data._num , 0, false );
		// The new marker is shown only together with clear. State 1 shows both, state 2 only
		// clear, state 0 neither.
		if ( bingo_line_data.IsClear() )
		{
			_clear_obj.SetActive( true );
			if ( bingo_line_data.IsNew() )
			{
				_new_obj.SetActive( true );
			}
			else
			{
				_new_obj.SetActive( false );
			}
		}
		else
		{
			_clear_obj.SetActive( false );
			_new_obj.SetActive( false );
		}
	}
	/// <summary>
	/// を探す
	/// </summary>
	private void FindObj()
	{
		// Each path is searched only while its field is null, so repeated SetData calls reuse the
		// cached objects.
		if ( _icon_obj == null )
		{
			_icon_obj = Common.GetFindGameObj_formPath( this.gameObject, "icon/image" );
		}
		if ( _text_message == null )
		{
			_text_message = Common.GetFindGameObj_formPath( this.gameObject, "reward_cost" ).GetComponent<TextUnit>();
		}
		if ( _new_obj == null )
		{
			_new_obj = Common.GetFindGameObj_formPath( this.gameObject, "clear/new" );
		}
		if ( _clear_obj == null )
		{
			_clear_obj = Common.GetFindGameObj_formPath( this.gameObject, "clear" );
		}
	}
}
}
