/*
 * Draws a rate from 0 to 99 with digit sprites, then centers the pieces in use around x = 0.
 */
using UnityEngine;
using System.Collections.Generic;		// List<T>使用


// ポジションパネルの適正レート
public class PositionPanelProperRate : MonoBehaviour
{
	[SerializeField]
	private GameObject[]				_obj_digit;	
	[SerializeField]
	private float						_interval = 0.17f;
	[SerializeField]
	private string						_sprite_base = "team_fw";


	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// ソートオーダー
	public void SetSortingOrder( string a_sorting_layer, int a_sorting_order )
	{
		for( int i=0; i<_obj_digit.Length; i++ )
		{
			SpriteManager.SetSortingLayer( _obj_digit[ i ], a_sorting_layer );
			// Unlike PositionPanelProper, every digit object gets the same sorting order.
			SpriteManager.SetSortingOrder( _obj_digit[ i ], a_sorting_order );
		}
	}



	//--------------------------------------------------------------
	//--------------------------------------------------------------
	public void SetProperRate( int a_rate )
	{
		List<GameObject> list = new List<GameObject>();

		// 0-9%
		if( 0 <= a_rate && a_rate < 10 )
		{
			// For one digit, the pieces are laid out in the order 0, 2, 1, and piece 2 shows the
			// digit sprite. Pieces 0 and 1 are never toggled here.
			list.Add( _obj_digit[ 0 ] );
			list.Add( _obj_digit[ 2 ] );
			list.Add( _obj_digit[ 1 ] );
		
			_obj_digit[ 3 ].SetActive( false );
			_obj_digit[ 2 ].SetActive( true );
			(_obj_digit[ 2 ].GetComponent<Renderer>() as SpriteRenderer).sprite = SpriteManager.SetSprite( Resource.GetPath( Resource.Type.team ) + "formation_numbers", _sprite_base + a_rate );
		}
		// 10-99%
		else
		if( 10 <= a_rate && a_rate < 100 )
		{
			list.Add( _obj_digit[ 0 ] );
			list.Add( _obj_digit[ 3 ] );
			list.Add( _obj_digit[ 2 ] );
			list.Add( _obj_digit[ 1 ] );
		
			_obj_digit[ 3 ].SetActive( true );
			_obj_digit[ 2 ].SetActive( true );
			(_obj_digit[ 3 ].GetComponent<Renderer>() as SpriteRenderer).sprite = SpriteManager.SetSprite( Resource.GetPath( Resource.Type.team ) + "formation_numbers", _sprite_base + Mathf.CeilToInt( a_rate / 10 ) );
			(_obj_digit[ 2 ].GetComponent<Renderer>() as SpriteRenderer).sprite = SpriteManager.SetSprite( Resource.GetPath( Resource.Type.team ) + "formation_numbers", _sprite_base + ( a_rate % 10 ) );
		}
		// その他
		else
		{
			// Out-of-range values hide both digit pieces and leave the list empty, so no positions
			// change.
			_obj_digit[ 3 ].SetActive( false );
			_obj_digit[ 2 ].SetActive( false );
		}

		// X軸アライメント
		float pos_x = -( ( list.Count-1 ) * 0.5f ) * _interval;
		for( int i=0; i<list.Count; i++ )
		{
			list[ i ].transform.localPosition = new Vector3( pos_x + ( _interval * i ), list[ i ].transform.localPosition.y, list[ i ].transform.localPosition.z );
		}
	}
}
