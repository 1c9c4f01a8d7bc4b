/*
 * Text panel component whose child "rect" can be scaled to fit its text. Awake finds the "text"
 * and "rect" children and the rect's button, and when auto sizing is on, both Awake and SetText
 * resize the rect from the line count and the longest line.
 */
using UnityEngine;

namespace LeagueGame2
{
	public class PanelMono : MonoBehaviour
	{
		protected	LeagueGame2		_league;

		protected TextUnit _text;

		private GameObject _rect_obj;

		private ButtonAction _button_action;

		[SerializeField] bool _is_auto_rect_size;	// テキストからサイズを自動で設定するか
		[SerializeField] Vector2 _font_size;	// テキスト一文字のサイズ

		public	void	Awake()
		{
			// テキストオブジェクトを探す
			GameObject text_obj = Common.GetFindGameObj_formPath( gameObject, "text" );
			_text = text_obj.GetComponent<TextUnit>();

			_rect_obj = Common.GetFindGameObj_formPath( gameObject, "rect" );

			_button_action = _rect_obj.GetComponentInChildren<ButtonAction>();

			if( _is_auto_rect_size == true )
			{
				ResizeRect();
			}
		}

		/// <summary>
		/// Does not resize; the new size applies on the next SetText or ResizeRect.
		/// </summary>
		public void SetFontSize( Vector2 size )
		{
			_font_size = size;
		}

		public ButtonAction GetButtonAction()
		{
			return _button_action;
		}

		public void SetText(string text)
		{
			_text._text = text;

			if( _is_auto_rect_size == true )
			{
				ResizeRect();
			}
		}

		public void ResizeRect()
		{
			string str = _text._text;
			// Example: "abc\nde" with font size (20, 30) has two lines, the longest 3 characters,
			// giving scale (60, 60, 1).
			string[] line_split = str.Split( char.Parse("\n") );

			int line_len = line_split.Length;

			int text_len = 0;
			for( int i=0; i < line_split.Length; ++i )
			{
				if( text_len < line_split[i].Length)
				{
					text_len = line_split[i].Length;
				}
			}

			_rect_obj.transform.localScale = new Vector3( text_len * _font_size.x, line_len * _font_size.y, 1.0f );
		}

		// スクロール処理で使用
		public float GetRectHeight()
		{
			// Scales by 0.01 and adds 0.1, so a scale y of 60 gives a height of 0.7.
			return _rect_obj.transform.localScale.y * 0.01f + 0.1f;
		}
		public float GetRectWidth()
		{
			return _rect_obj.transform.localScale.x * 0.01f;
		}

		public void SetPos(Vector3 pos)
		{
			gameObject.transform.localPosition = pos;
		}
		
		public GameObject GetGameObj()
		{
			return gameObject;
		}
		
		public	void	Delete()
		{
			Object.DestroyObject( gameObject );
		}
	}
}
