/*
 * Serializable pair of an int _deg and a callback name, set in the Inspector.
 */
using UnityEngine;

/// <summary>
/// 挙動にあわせて送るコールバック検知
/// </summary>
[System.Serializable]
public class FlickCallBackRule
{
	public int		_deg;
	public string	_callback_name;
}
