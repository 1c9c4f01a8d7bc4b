/*
 * Toggles which of two renderers is visible: setOn enables _on's renderer and disables _off's, or
 * the reverse, and skips either one if it is unassigned. Start sets the off state only if setOn
 * has not run yet, so a state set before Start is kept.
 */
using UnityEngine;

/// <summary>
/// 2枚の画像を表示/非表示で切り替えて表示する
/// </summary> 
public class OnOffBehaviour : MonoBehaviour
{
	[SerializeField]protected GameObject _on;
	[SerializeField]protected GameObject _off;
	private bool _isOn;
	private bool _isFirstSet;

	void Start ()
	{

		if(!_isFirstSet)
		{
			this.setOn(false);
		}
		
	}
	
	/// <summary>
	/// 表示切替
	/// </summary> 
	public void setOn(bool isOn)
	{
		_isOn = isOn;
		this.setImage(isOn);
	}

	/// <summary>
	/// 表示切替
	/// </summary> 
	public bool IsOn
	{
		get{ return (_isOn); }
	}	
	
	/// <summary>
	/// 表示切替
	/// </summary> 
	private void setImage(bool isOn)
	{
		if(_on)
		{
			_on.GetComponent<Renderer>().enabled = isOn;
		}
		if(_off)
		{
			_off.GetComponent<Renderer>().enabled = !isOn;
		}
		
		_isFirstSet = true;
	}
	
	
}
