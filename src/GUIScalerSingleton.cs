// GUIScaler. Not in GUIScaler.cs: that name differs from GuiScaler.cs only by case, and the build
// (like case-blind file systems) takes the two as one file.
using UnityEngine;

/// <summary>
/// GuiScaler as a scene object, for the screens that reach it through
/// SingletonMonoBehaviour&lt;GUIScaler&gt;.Instance (Title/TitleManager).
/// </summary>
public class GUIScaler : SingletonMonoBehaviour<GUIScaler>
{
	private GuiScaler _scaler;

	public void Init(float a_fix_width, float a_fix_height, bool a_is_portrait)
	{
		_scaler = new GuiScaler((int)a_fix_width, (int)a_fix_height, a_is_portrait);
	}

	public Rect GetRect(float a_x, float a_y, float a_width, float a_height)
	{
		return _scaler.GetRect(a_x, a_y, a_width, a_height);
	}

	public float GetScaleRate()
	{
		return _scaler.GetScaleRate();
	}

	public string SetNoLineBreakString(string a_str)
	{
		return _scaler.SetNoLineBreakString(a_str);
	}
}
