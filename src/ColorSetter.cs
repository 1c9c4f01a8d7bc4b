/*
 * Converts "#RRGGBB" strings and a fixed set of color names into Unity colors, and drives the
 * alpha of every SpriteRenderer and TextUnit under a GameObject from one stored color. ColorSetter
 * makes that color fully transparent on its first qualifying Init, then each frame copies its
 * alpha onto the children while they keep their own RGB. SetColor only stores the color, so the
 * change shows on the next Update.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ColorManager {

	public const string	COLOR_ADD_POINT				= "#41D9FF";
	public const string	COLOR_PARAM_ADD_POINT		= "#41D9FF";
	public const string	COLOR_LESS_POINT			= "#FF9999";
	public const string	COLOR_PARAM_LESS_POINT		= "#FF9999";
	public const string	COLOR_WARNING				= "#dd0000";

	public const string	COLOR_SHOP					= "#AAFF77";
	public const string	COLOR_ATTENTION_RED			= "#C02020";

	public const string	COLOR_WHITE					= "#FFFFFF";
	public const string	COLOR_BLACK					= "#000000";
	public const string	COLOR_RED					= "#FF0000";
	public const string	COLOR_GREEN					= "#00FF00";
	public const string	COLOR_BLUE					= "#0000FF";
	public const string	COLOR_PINK					= "#FF9999";
	public const string	COLOR_YELLOW				= "#FFDD00";
	public const string	COLOR_GRAY					= "#808080";
	public const string	COLOR_DARKGRAY				= "#BFBFBF";
		public const string	COLOR_LIGHTGRAY				= "#3F3F3F";

	public const string	COLOR_FW					= "#E41C5E";
	public const string	COLOR_MF					= "#BC8900";
	public const string	COLOR_DF					= "#00A8FF";
	public const string	COLOR_GK					= "#1A9613";
	public const string	COLOR_BENCH					= "#0556A9";

	static Dictionary<string, int> aix;

	/************//// public ////////////////////////////////////////
	public static Color GetColor( string a_color ) {

		// Anything other than exactly seven characters with a leading '#' yields Color.clear; a
		// null string throws on Length, and non-hex digits make int.Parse throw.
		if ( a_color.Length != 7 || a_color.Substring(0, 1) != "#" ) {
			return Color.clear;
		}
		int    rr = int.Parse(  a_color.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier );
		int    gg = int.Parse(  a_color.Substring(3, 2), System.Globalization.NumberStyles.AllowHexSpecifier );
		int    bb = int.Parse(  a_color.Substring(5, 2), System.Globalization.NumberStyles.AllowHexSpecifier );

		// Each byte is scaled to 0–1 and alpha is left at 1; e.g. "#41D9FF" gives 65/255≈0.25,
		// 217/255≈0.85 and 1.
		return new Color( rr / 255f, gg / 255f, bb / 255f );
	}

	public static Color GetNormalColor( string a_color_text ) {

		string color = ColorManager.COLOR_WHITE;

		// Matching is case-sensitive and covers only the listed spellings, so "rEd" falls through
		// to the default white.
		switch( a_color_text ) {

		case "white"		:
		case "White"		:
		case "WHITE"		:	color = ColorManager.COLOR_WHITE;		break;	//#FFFFFF
		case "black"		:
		case "Black"		:
		case "BLACK"		:	color = ColorManager.COLOR_BLACK;		break;	//#000000
		case "red"			:
		case "Red"			:
		case "RED"			:	color = ColorManager.COLOR_RED;		break;	//#FF0000
		case "green"		:
		case "Green"		:
		case "GREEN"		:	color = ColorManager.COLOR_GREEN;		break;	//#00FF00
		case "blue"			:
		case "Blue"			:
		case "BLUE"			:	color = ColorManager.COLOR_BLUE;		break;	//#0000FF
		case "pink"			:
		case "Pink"			:
		case "PINK"			:	color = ColorManager.COLOR_PINK;		break;	//#FF9999
		case "yellow"		:
		case "Yellow"		:
		case "YELLOW"		:	color = ColorManager.COLOR_YELLOW;		break;	//#FFDD00
		case "gray"			:
		case "Gray"			:
		case "GRAY"			:	color = ColorManager.COLOR_GRAY;		break;	//808080
		case "darkgray"		:
		case "Darkgray"		:
		case "DarkGray"		:
		case "DARKGRAY"		:	color = ColorManager.COLOR_DARKGRAY;	break;	//BFBFBF
		case "lightgray"	:
		case "Lightgray"	:
		case "LightGray"	:
		case "LIGHTGRAY"	:	color = ColorManager.COLOR_LIGHTGRAY;	break;	//3F3F3F
		default				:	color = ColorManager.COLOR_WHITE;		break;	//初期色を白


		}

		return( GetColor( color ));

	}
}


public class ColorSetter : MonoBehaviour {

	//---------------------------// インスペクタ設定項目 //---------------------------//

	[SerializeField][Header("■反映する色(アルファ値のみ使用)")]
	private Color			_color = Color.white;
	/// <summary>
	/// Makes the automatic clear happen once; only a forced Init repeats it.
	/// </summary>
	private bool			_init = false;
	private bool			_init_clear = true;

	/// <summary>
	/// Setting this to false before Init's conditions are met keeps the inspector alpha instead of
	/// clearing it.
	/// </summary>
	public bool init_clear {
		set {
			_init_clear = value;
		}
	}

	void OnValidate() {
		SetAlpha();
	}

	public void Init( bool a_update = true, bool a_foece = false ) {

		if( !enabled ){
			return;
		}

		// Without force, the clear needs an object that is not yet initialized and is itself
		// active, with _init_clear set; several lifecycle callbacks call Init, so whichever first
		// meets these conditions performs the clear.
		if( a_foece
		||	( !_init && _init_clear && gameObject.activeSelf ))
		{
			_color = Color.clear;
			_init = true;

			if( a_update ) {
				SetAlpha();
			}
		}
	}

	private void OnEnable() {
		Init();
	}

	void Awake() {
		Init();
	}

	void Start() {
		Init();
	}

	void Update() {
		// Passes false because SetAlpha runs on the next line anyway.
		Init( false );
		SetAlpha();
	}

	protected void SetAlpha() {

		// GetComponentsInChildren also returns components on this object itself; only alpha is
		// replaced, so each renderer keeps its own RGB.
		SpriteRenderer[] color_texts = gameObject.transform.GetComponentsInChildren<SpriteRenderer>();
		foreach( SpriteRenderer text in color_texts ) {

			//Spriteの場合なら、色のアルファを変更
			text.color = new Color( text.color.r, text.color.g, text.color.b, _color.a );
		}

		TextUnit[] unit_texts = gameObject.transform.GetComponentsInChildren<TextUnit>();
		foreach( TextUnit text in unit_texts ) {
			text.SetColor( new Color( text.GetColor().r, text.GetColor().g, text.GetColor().b, _color.a ));
		}
	}


	/************//// public ////////////////////////////////////////
	public void SetColor( Color a_color ) {
		// Nothing is applied here; the next Update's SetAlpha pushes the new alpha to the
		// children.
		_color = a_color;

	}
}
