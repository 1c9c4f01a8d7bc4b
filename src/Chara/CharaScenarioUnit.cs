/*
 * Builds one scenario row. It creates one child part per stage, or per board scenario id, under
 * _obj_parts_parent, stacks the parts downward and returns the row's height for the list layout.
 * The height is computed once in Init. Both UpdateData overloads refresh the texts, the bar and
 * the parts, then return that cached height, so a re-layout keeps the same spacing. Parts are
 * keyed by scenario id.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Chara
{
	/// <summary>
	/// シナリオ選択ボタン用の外装.
	/// </summary>
	public class CharaScenarioUnit : MonoBehaviour {

		///--------------------------------------------------------------
		///　その他、定数
		///--------------------------------------------------------------
		#region const

		/// <summary>要素間の余白.先頭要素は下のやつ</summary>
		public static float _height_head	= 0.86f;
		/// <summary>
		/// Every part except the last is spaced by the middle height, the last part uses the tail
		/// height, and the head height is added once per row.
		/// </summary>
		public static float _height_middle	= 0.85f;
		public static float _height_tail	= 0.87f;
		/// <summary>
		/// Not included in the returned height; CharaScenario adds it between rows.
		/// </summary>
		public static float _height_margin	= 0.08f;

        #endregion

        ///--------------------------------------------------------------
        ///　SerializeField
        ///--------------------------------------------------------------
        #region SerializeField

		/// <summary>引数文字列</summary>
		[ SerializeField ]
		private TextUnit _text_appearance_name;

		/// <summary>親密度テキスト</summary>
		[ SerializeField ]
		private TextUnit _text_favor;

		/// <summary>親密度バー</summary>
		[ SerializeField ]
		private SpriteUtil.BarSpriteRenderer _bar_favor;

		/// <summary>パーツが見える親要素</summary>
		[ SerializeField ]
		private GameObject _obj_parts_parent;

		#endregion

		///--------------------------------------------------------------
		///　Member
		///--------------------------------------------------------------
		#region member

		/// <summary>ボタンの高さ</summary>
		private float	_height;

		/// <summary>パーツのリスト</summary>
		private Dictionary<string, CharaScenarioUnitParts>	_parts_list;

		/// <summary>ビビッドボード用. シナリオグループ名.</summary>
		private string	_board_name = string.Empty;

		#endregion

		///--------------------------------------------------------------
		///　初期化.
		///--------------------------------------------------------------
		#region 初期化

		/// <summary>
		/// 初期化.
		/// </summary>
		public float Init( StdChara.AppearanceData a_appearance_data )
		{
			// テキスト設定
			_text_appearance_name.SetText( a_appearance_data._name );

			//親密度Text
			_text_favor.gameObject.SetActive(true);
			// The text caps favor at the maximum while the bar gets the raw value; favor 120 of
			// 100 shows "100/100" with Val set to 120.
			_text_favor.SetText( Mathf.Min( a_appearance_data._max_favor, a_appearance_data._favor ) + "/" + a_appearance_data._max_favor );
			//親密度Bar
			_bar_favor.transform.parent.gameObject.SetActive(true);
			_bar_favor.Val		= a_appearance_data._favor;
			_bar_favor.MaxVal	= a_appearance_data._max_favor;
			_bar_favor.Dir		= SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL;
			_bar_favor.UpdateSprite();

			// シナリオパーツ
			float height = 0.0f;
			_parts_list		= new Dictionary<string, CharaScenarioUnitParts>();

			for( int i = 0; i < a_appearance_data._stage_data.Count; ++i )
			{
				bool is_last = ( i == a_appearance_data._stage_data.Count - 1 );

				//シナリオタブ
				{
					GameObject obj = Instantiate( Resources.Load("Prefabs/Chara/CharaScenarioUnitParts") ) as GameObject;
					obj.transform.parent		= _obj_parts_parent.transform;
					// Local position is set after parenting, so each offset is relative to the
					// parts parent.
					obj.transform.localPosition	= new Vector3( 0.0f, -height, 0.0f );

					CharaScenarioUnitParts content	= obj.GetComponent<CharaScenarioUnitParts>();
					content.Init( a_appearance_data._stage_data[ i ], is_last,i );

					// Add throws if two stages share a scenario id.
					_parts_list.Add( a_appearance_data._stage_data[ i ]._adv_id, content );
				}

				height += is_last ? _height_tail : _height_middle;
			}

			// Three stages give 0.85 + 0.85 + 0.87 = 2.57, so the row is 0.86 + 2.57 = 3.43 high;
			// with no stages the row is 0.86 high.
			_height = _height_head + height;

			return _height;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public float Init( List<string> a_adv_list, StdChara.CharaDataEx _chara_data, string a_board_name )
		{
			// Stored so that the board UpdateData overload can rebuild the title.
			_board_name		= a_board_name;

			// テキスト設定
			_text_appearance_name.SetText( "びびっどボードシナリオ\n" + _board_name );

			//親密度Text
			_text_favor.gameObject.SetActive(false);
			//親密度Bar
			_bar_favor.transform.parent.gameObject.SetActive(false);

			// シナリオパーツ
			float height	= 0.0f;
			_parts_list		= new Dictionary<string, CharaScenarioUnitParts>();

			for( int i = 0; i < a_adv_list.Count; ++i )
			{
				bool is_last = ( i == a_adv_list.Count - 1 );

				// シナリオタブ
				{
					GameObject obj = Instantiate( Resources.Load("Prefabs/Chara/CharaScenarioUnitParts") ) as GameObject;
					obj.transform.parent		= _obj_parts_parent.transform;
					obj.transform.localPosition	= new Vector3( 0.0f, -height, 0.0f );

					CharaScenarioUnitParts content	= obj.GetComponent<CharaScenarioUnitParts>();
					// Board parts get a fixed label instead of stage data.
					content.Init( a_adv_list[ i ], "びびっどボードで開放", is_last, i);

					_parts_list.Add( a_adv_list[ i ], content );
				}

				height += is_last ? _height_tail : _height_middle;
			}

			_height = _height_head + height;

			return _height;
		}

		/// <summary>
		/// 指定AIデータでデータ更新.
		/// </summary>
		public float UpdateData( StdChara.AppearanceData a_appearance_data )
		{
			//親密度Text
			_text_favor.SetText( Mathf.Min( a_appearance_data._max_favor, a_appearance_data._favor ) + "/" + a_appearance_data._max_favor );
			//親密度Bar
			_bar_favor.Val		= a_appearance_data._favor;
			_bar_favor.MaxVal	= a_appearance_data._max_favor;
			_bar_favor.Dir		= SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL;
			_bar_favor.UpdateSprite();

			// シナリオパーツ
			for( int i = 0; i < a_appearance_data._stage_data.Count; ++i )
			{
				// Every stage id must have been a key at Init; an id added since then makes the
				// lookup throw KeyNotFoundException.
				string key = a_appearance_data._stage_data[ i ]._adv_id;

				// ステップ
				_parts_list[ key ].UpdateData();
			}

			return _height;
		}

		/// <summary>
		/// 指定ビビッドデータで作成.
		/// </summary>
		public float UpdateData( StdChara.CharaDataEx a_chara_data )
		{
			//---
			// ボード名設定.
			//---
			_text_appearance_name.SetText( "びびっどボードシナリオ\n" + _board_name );

			//親密度Text
			_text_favor.SetText( a_chara_data.favor.ToString());
			//親密度Bar
			_bar_favor.Val		= 1;
			// The bar is drawn full with Val and MaxVal both set to 1, while the text shows the
			// character's raw favor.
			_bar_favor.MaxVal	= 1;
			_bar_favor.Dir		= SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL;
			_bar_favor.UpdateSprite();

			// Refreshes every part built at Init; the board list is not filtered again here.
			foreach( var key in _parts_list.Keys )
			{
				// ステップ
				_parts_list[ key ].UpdateData();
			}

			return _height;
		}
		#endregion

	}
}
