using UnityEngine;

/// <summary>
/// 	文字揃え: the alignment PresetParam passes with its texts.
/// </summary>
public static class SpriteFont
{
	public enum ALIGN_OFFSET
	{
		/// <summary>左寄せ・上下中央</summary>
		L_CENTER,
	}

	/// <summary>
	/// 	テキストをセットして揃えを指定
	/// </summary>
	public static void SetText( this TextUnit a_text_unit, string a_text, ALIGN_OFFSET a_align )
	{
		a_text_unit.SetText( a_text );
		a_text_unit.GetComponent<TextMesh>().anchor = TextAnchor.MiddleLeft;
	}
}
