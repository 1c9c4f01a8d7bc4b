/*
 * Draws a solid colored rectangle by placing a child object with a 1x1 white sprite under this
 * component. Awake creates the child and pushes the serialized layer, size and color through the
 * public setters. Each setter stores its value and applies it to the child, so none of them can be
 * called before Awake runs.
 */
using UnityEngine;

namespace LeagueGame2
{
	public class ColorFill : MonoBehaviour
	{
		// 実行中データ
		private GameObject	_obj;
		[SerializeField]
		private string		_sorting_layer_name;
		[SerializeField]
		private int			_sorting_order;
		private SpriteRenderer	_sprite_render;


	//スプライトの表示色
		[SerializeField]
		private	Color		_color;

	// 表示スプライトのサイズ
		[SerializeField]
		private	Vector2		_size;

		// 初期化
		public void Awake()
		{
			_obj			= new GameObject("ColorFill_work");
			_sprite_render   	= Common.Add_OR_GetComponent<SpriteRenderer>(_obj);
			// The 1-pixel sprite at 100 pixels per unit is 0.01 units wide, and its pivot (0,1) is
			// the top-left corner; a size of (200,100) therefore gives a 2 by 1 rectangle growing
			// right and down.
			_sprite_render.sprite	= Sprite.Create( Texture2D.whiteTexture, new Rect(0,0,1,1), new Vector2(0,1), 100 );
			_obj.transform.SetParent( this.gameObject.transform, false );

			SetLayerOrder( _sorting_layer_name, _sorting_order );
			SetFillSize( _size );
			SetFillColor( _color );
		}


		// 表示スプライトのサイズ変更
		public void SetFillSize( Vector2 size )
		{
			_size = size;
			_obj.transform.localScale = new Vector3( _size.x, _size.y, 1.0f );
			// Passing false keeps the local scale just set instead of converting it to world
			// space.
			_obj.transform.SetParent( this.gameObject.transform, false );
		}


		// 表示スプライトの色設定
		public void SetFillColor( Color col )
		{
			_color = col;
			_sprite_render.color = _color;
		}


		// レイヤ順を上書き
		public void SetLayerOrder( string layer_name, int layer_order )
		{
			_sorting_layer_name	= layer_name;
			_sorting_order		= layer_order;
			_sprite_render.sortingLayerName	= _sorting_layer_name;
			_sprite_render.sortingOrder		= _sorting_order;
		}


		// アクティブ切り替え
		public void SetActive( bool enable )
		{
			// Only the child is toggled; this component's own object stays active.
			_obj.SetActive( enable );
		}
	}
}
