/*
 * While _flg is set, each Update call steps _offset through a fixed shake pattern that repeats
 * every nine calls. ShakeEnd clears the flag and zeroes the offset.
 */
using UnityEngine;

public class Shake
{
	public bool _flg = false;
	
	public float _pow;
	
	public Vector2 _offset = Vector2.zero;
	
	private float _base_pow;
	
	//----------------------------------------------------------
	///初期化用
	public Shake( float base_pow = 0.0005f ) 
	{
		_base_pow = base_pow;
	}
	
	//----------------------------------------------------------
	//振動開始
	public void ShakeInit( int pow )
	{
		_flg = true;
		// Example: pow 10 with the default base gives 0.005.
		_pow = pow * _base_pow;
	}

	private float _frame_count = 0;
	//----------------------------------------------------------
	//更新
	public void Update()
	{
		if( _flg )
		{
			if( _frame_count == 0 )
			{
				_offset.x = 2.0f;
				_offset.y = -2.0f;
			}
			else if( _frame_count == 2 )
			{
				_offset.x = -2.0f;
				_offset.y = -1.0f;
			}
			else if( _frame_count == 4 )
			{
				_offset.x = 1f;
				_offset.y = -2.0f;
			}
			else if( _frame_count == 6 )
			{
				_offset.x = -1.0f;
				_offset.y = -1.0f;
			}
			else if( _frame_count == 8 )
			{
				_offset.x = 0f;
				_offset.y = 0f;
				// Set to -1 so that the increment below brings it back to 0 and restarts the
				// cycle; odd counts keep the previous offset.
				_frame_count = -1;
			}
			
			_frame_count++;
		}
	}
	
	//----------------------------------------------------------
	///終了検知
	public void ShakeEnd()
	{
		_frame_count = 0;
		_flg = false;
		_offset.x = 0.0f;
		_offset.y = 0.0f;
	}
}
