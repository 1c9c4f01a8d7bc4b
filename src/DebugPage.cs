/*
 * Arranges a page's debug inputs in two columns during Awake and shows or hides them all together.
 */
using UnityEngine;

public class DebugPage : DebugInputButton {

	[SerializeField]
	private DebugInputBase []	_debugInputAry;


	[SerializeField]
	private int	_offset_x = 0;
	
	[SerializeField]
	private int	_offset_y = 0;

	/// <summary>
	/// Even indices start a row and push x right by their own width. Odd indices sit to their
	/// right, then x returns to 0 and y grows by the odd item's height. For example, items 0 and 1
	/// go at y 10, and item 2 goes at y 10 plus item 1's height.
	/// </summary>
	void Awake()
	{
		int y = 10;
		int x = 0;
		for(int i=0; i<_debugInputAry.Length; ++i )
		{
			DebugInputBase input = _debugInputAry[i];
			input.setX( x+_offset_x );
			input.setY( y+_offset_y );

			int mods = i%2;
			if( mods == 0 ) // 右側に配置
			{
				x += ( input.getWidth() );
			}
			else // 下に配置
			{
				x = 0;
				y += ( input.getHeight() );
			}
		}
	}
	
	public void Init()
	{
	}

	public void SetPageActive(bool act)
	{
		for(int i=0; i<_debugInputAry.Length; ++i )
		{
			_debugInputAry[i].gameObject.SetActive( act );
		}
	}
}
