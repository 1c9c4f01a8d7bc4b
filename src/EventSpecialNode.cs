/*
 * Parses one comma-separated event special bonus record into typed fields, and rejects records
 * whose leading version number is below 3.
 */
using UnityEngine;

public class EventSpecialNode
{
	public int _ver;
	public int _event_id;
	public int _event_type;
	public int _param_type;
	public EVENT_SPECIAL_TYPE _event_special_type;
	public int _plain_event_point;
	public int _base_event_point;
	public int _event_point;
	public int _rate_per_val;

	// カンマ区切りの文字列から読み込む、古いバージョンは読み込まない
	public bool SetData_fromStr( string str )
	{
		string[] val_ary = str.Split( new char[]{','} );
		int idx = 0;

		_ver = int.Parse( val_ary[ idx++ ] );
		// An older record returns false with only _ver set, so callers drop it.
		if ( _ver < 3 )
		{
			return false;
		}

		_event_id = int.Parse( val_ary[ idx++ ] );
		_event_type = int.Parse( val_ary[ idx++ ] );
		// This field is not read from the string and is always 0 here.
		_param_type = 0;
		_event_special_type = (EVENT_SPECIAL_TYPE)int.Parse( val_ary[ idx++ ] );
		_plain_event_point = int.Parse( val_ary[ idx++ ] );
		_base_event_point = int.Parse( val_ary[ idx++ ] );
		_event_point = int.Parse( val_ary[ idx++ ] );
		_rate_per_val = int.Parse( val_ary[ idx++ ] );
		return true;
	}
}
