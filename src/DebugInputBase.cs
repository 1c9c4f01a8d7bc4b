using UnityEngine;
using System;
/// <summary>
/// Base for every debug row; it holds the layout position that the page manager sets.
/// </summary>
public class DebugInputBase : MonoBehaviour {

	[Serializable]
	protected struct DebugConstParam
	{
		public string key;
		public string param;
	}

	protected int _x;
	protected int _y;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


	public void setX(int x)
	{
		_x = x;
	}

	public void setY(int y)
	{
		_y = y;
	}

	/// <summary>
	/// Default row size of 550 by 130; subclasses may override it.
	/// </summary>
	public virtual int getWidth()
	{
		return 550;
	}
	
	public virtual int getHeight()
	{
	    return 130;
	}
}
