/*
 * Wraps Unity's GUI.TextField overloads so that any exception thrown while drawing the field is
 * swallowed.
 */
using System;
using UnityEngine;
using LitJson;


internal class ObretiaGUIText
{

	/// <summary>
	/// If GUI.TextField throws, the caller gets String.Empty rather than the text passed in.
	/// </summary>
	public static String TextField( Rect position, string text, int max_length, GUIStyle style )
	{
		String ret = String.Empty;
		try {
			ret = GUI.TextField ( position, text, max_length, style );
		} catch ( Exception ex ) {
		}
		return ret;
	}

	public static String TextField( Rect position, string text, GUIStyle style )
	{
		String ret = String.Empty;
		try {
			ret = GUI.TextField ( position, text, style );
		} catch ( Exception ex ) {
		}
		return ret;
	}

	public static String TextField( Rect position, string text )
	{
		String ret = String.Empty;
		try {
			ret = GUI.TextField ( position, text );
		} catch ( Exception ex ) {
		}
		return ret;
	}
}
