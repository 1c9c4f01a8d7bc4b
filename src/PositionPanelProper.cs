/*
 * Shows one level indicator out of a row of objects, and stacks their draw order.
 */
using UnityEngine;
using System.Collections.Generic;		// List<T>使用


// ポジションパネルの適正
public class PositionPanelProper : MonoBehaviour
{
	[SerializeField]
	private GameObject[]				_obj_proper;			


	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// ソートオーダー
	public void SetSortingOrder( string a_sorting_layer, int a_sorting_order )
	{
		for( int i=0; i<_obj_proper.Length; i++ )
		{
			SpriteManager.SetSortingLayer( _obj_proper[ i ], a_sorting_layer );
			// Each child draws one order above the previous one.
			SpriteManager.SetSortingOrder( _obj_proper[ i ], a_sorting_order + i );
		}
	}



	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// 適正
	public void SetProper( int a_proper )
	{
		for( int i=0; i<_obj_proper.Length; i++ ){
			// Level n shows child n-1, so 2 shows the second object. Zero, negative values and
			// levels past the array hide every child.
			if( i + 1 == a_proper ) {
				_obj_proper[ i ].SetActive( true );
			} else {
				_obj_proper[ i ].SetActive( false );
			}
		}
	}
}
