/*
 * The panel shows a level for each position and a marker on the selected position. It also shows a
 * rate badge for that position's group (indices 0-2, 3-5, 6-8 or 9) equal to the level times five.
 * SetLayer and Init put the whole panel on one layer and sorting layer, with fixed order offsets
 * above a base. Every SetProper overload converts its input to an int array and ends in
 * SetProper(int[], int).
 */
using UnityEngine;
using System.Collections.Generic;		// List<T>使用

using static StdChara;

// ポジションパネル
public class PositionPanel : MonoBehaviour
{
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	[SerializeField]
	private GameObject					_obj_back;
	[SerializeField]
	private PositionPanelProper[]		_proper;
	[SerializeField]
	private GameObject[]				_obj_position;			
	[SerializeField]
	private PositionPanelProperRate[]	_proper_rate;
	[SerializeField]
	private string						_init_layer = "Default";
	[SerializeField]
	private string						_init_sortiong_layer = "middle";
	[SerializeField]
	private int							_init_base_sorting_order = 30;

	[SerializeField]
	private bool						_proper_rate_flg = true;

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// レイヤー
	[Button( "SetLayer", "レイヤー設定" )]
	public int							_layer_button;

	public void SetLayer()
	{
		// レイヤー
		if( LayerMask.NameToLayer( _init_layer ) == -1 ){ return; }

		// ソート
		if( _init_sortiong_layer != "Default" && _init_sortiong_layer != "front" && _init_sortiong_layer != "middle" && _init_sortiong_layer != "background" ){ return; }

		// レイヤーの設定
		Common.SetLayer( gameObject, _init_layer );

		// 背景
		SpriteManager.SetSortingLayer( _obj_back, _init_sortiong_layer );
		SpriteManager.SetSortingOrder( _obj_back, _init_base_sorting_order );

		// 適正
		for( int i=0; i<_proper.Length; i++ )
		{
			// Each PositionPanelProper adds its own child index on top, so its children get
			// base+1, base+2 and so on.
			_proper[ i ].SetSortingOrder( _init_sortiong_layer, _init_base_sorting_order+1 );
		}

		// ポジション
		for( int i=0; i<_obj_position.Length; i++ )
		{
			SpriteManager.SetSortingLayer( _obj_position[ i ], _init_sortiong_layer );
			// i/3 is integer division, so indices 0-2 get base+5, 3-5 get base+6, 6-8 get base+7
			// and 9 gets base+8.
			SpriteManager.SetSortingOrder( _obj_position[ i ], _init_base_sorting_order + Mathf.FloorToInt( i/3 ) + 5 );
		}

		// 適正レート
		for( int i=0; i<_proper_rate.Length; i++ )
		{
			_proper_rate[ i ].SetSortingOrder( _init_sortiong_layer, _init_base_sorting_order + 10 );
		}
	}

	// 変更レイヤー初期化
	public void Init( string a_layer, string a_sortiong_layer, int a_base_sorting_order )
	{
		_init_layer = a_layer;
		_init_sortiong_layer = a_sortiong_layer;
		_init_base_sorting_order = a_base_sorting_order;
		SetLayer();
	}



	//--------------------------------------------------------------
	// 適正設定
	//--------------------------------------------------------------
	public void SetProper( CharaDataEx a_chara_data, bool a_position = true )
	{
		// Passing false uses -1, which matches no index, so no marker and no rate badge are shown.
		SetProper( a_chara_data._proper, a_position ? a_chara_data._affiliation_position_index : -1 );
	}
	public void SetProper( CharaDataEx a_chara_data, int a_position = -1 )
	{
		SetProper( a_chara_data._proper, a_position );
	}
	public void SetProper( Dictionary<string, int> a_proper, int a_position = -1 )
	{
		int[] proper = new int[ a_proper.Count ];
		for( int i=0; i<proper.Length; i++ )
		{
			// Keys must run from position1 up to the dictionary's count. A missing key throws
			// KeyNotFoundException.
			proper[ i ] = a_proper[ "position" + ( i+1 ) ];
		}
		SetProper( proper, a_position );
	}
	public void SetProper( int[] a_proper, int a_position = -1 )
	{
		int position_proper = 0;
		// a_proper needs at least as many entries as _proper. position_proper stays 0 when
		// a_position is -1 or out of range, and that skips the rate badge below.
		for( int i=0; i<_proper.Length; i++ )
		{
			_proper[ i ].SetProper( a_proper[ i ] );
			if( i == a_position ){
				position_proper = a_proper[ i ];
			}
		}

		// ポジション表示
		for( int i=0; i<_obj_position.Length; i++ ){
			if( i == a_position ) {
				_obj_position[ i ].SetActive( true );
			} else {
				_obj_position[ i ].SetActive( false );
			}
		}

		// レート表示
		_proper_rate[ 0 ].gameObject.SetActive( false );
		_proper_rate[ 1 ].gameObject.SetActive( false );
		_proper_rate[ 2 ].gameObject.SetActive( false );
		_proper_rate[ 3 ].gameObject.SetActive( false );

		// 0かマイナスなら解析しない
		if( position_proper <= 0 )
		{
			return ;
		}

		// 適正レートがONのときしか演算しない
		if( _proper_rate_flg == true )
		{
			// ポジションの代表を持って、レート表示更新
			switch( a_position )
			{
				// Fw
				case 0: case 1: case 2:
					_proper_rate[ 0 ].gameObject.SetActive( true );
					// Example: level 3 at index 4 shows 15 on the second badge.
					_proper_rate[ 0 ].SetProperRate( position_proper * 5 );
					break;

				// Mf
				case 3: case 4: case 5:
					_proper_rate[ 1 ].gameObject.SetActive( true );
					_proper_rate[ 1 ].SetProperRate( position_proper * 5 );
					break;

				// Df
				case 6: case 7: case 8:
					_proper_rate[ 2 ].gameObject.SetActive( true );
					_proper_rate[ 2 ].SetProperRate( position_proper * 5 );
					break;

				// Gk
				case 9:
					_proper_rate[ 3 ].gameObject.SetActive( true );
					_proper_rate[ 3 ].SetProperRate( position_proper * 5 );
					 break;
			} 
		}
	}
	public void SetProper( Dictionary<string, int> a_proper, Dictionary<string, int> a_proper_plus, int a_position = -1 )
	{
		int[] proper = new int[ a_proper.Count ];
		int[] proper_plus = new int[ a_proper_plus.Count ];
		for( int i=0; i<proper.Length; i++ )
		{
			proper[ i ] = a_proper[ "position" + ( i+1 ) ];
			// The loop runs over a_proper's count, so a_proper_plus must hold at least as many
			// position keys.
			proper_plus[ i ] = a_proper_plus[ "position" + ( i+1 ) ];
		}
		SetProper( proper, proper_plus, a_position );
	}
	public void SetProper( int[] a_proper, int[] a_proper_plus, int a_position = -1 )
	{
		int[] proper = new int[ a_proper.Length ];
		for( int i=0; i<proper.Length; i++ )
		{
			// Base plus bonus is capped at 3, so 2 + 2 shows 3.
			proper[ i ] = Mathf.Min( 3, a_proper[ i ] + a_proper_plus[ i ] );
		}
		SetProper( proper, a_position );
	}


	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// Use this for initialization
	void Awake(){}
	
	// Use this for initialization
	void Start(){}
	
	// Update is called once per frame
	void Update(){}
}
