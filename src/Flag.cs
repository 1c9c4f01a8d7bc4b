/*
 * Stores numbered bit flags in hexadecimal strings of FLAG_VAL_LEN characters, keyed by block
 * number in the caller's dictionary. Each character holds four flags and is counted from the right
 * end, so one string covers 128 flags. GetFlag returns false for a missing block, and SetFlag
 * creates a missing block as all '0' characters.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flag {


	public const int FLAG_VAL_LEN	= 32;
	
	public Flag(){
		
	}
	
	/**
	 * フラグを調べます。
	 */
	public static bool GetFlag(Dictionary<int,string> flagStrDic, int flag_no )
	{
		// Example: flag_no 9 gives block 0, position 29 and mask 1 << 1 = 2; flag_no 130 gives
		// block 1 and position 31.
		int     table   = flag_no / 4;
		int     idx     = flag_no % 4;
		int     flagLen = flag_no / 4 % FLAG_VAL_LEN ;
		int     index   = table / FLAG_VAL_LEN;
		
		//逆走
		flagLen         = ( FLAG_VAL_LEN - ( flagLen + 1 ) );
		if(!flagStrDic.ContainsKey(index))
		{
			return false;
		}
		string	stFlag = flagStrDic[index];
		
		var ret         = false;

		string strItem  = stFlag.Substring( flagLen, 1);

		int nItem       = int.Parse( strItem, System.Globalization.NumberStyles.HexNumber );
		
		int nCheck      = ( 1 << idx );
		if( ( nItem & nCheck ) != 0 )
		{
			ret = true;
		}
		
		return ret;
	}


	// フラグをつける
	public static void SetFlag( Dictionary<int,string> flagStrDic, int flag_no, bool isOn )
	{
		int		table	 = flag_no / 4;
		int		idx		 = flag_no % 4;
		int		flagLen	 = flag_no / 4 % FLAG_VAL_LEN ;

		int		index	 = table / FLAG_VAL_LEN;
	
		//逆走
		flagLen			 = ( FLAG_VAL_LEN - ( flagLen + 1 ) );

		string	_sApart	 = string.Empty;
		
		int		nItem	 = 0;

		//初期値
		if( !flagStrDic.ContainsKey(index) )
		{
			for( int i=0; i<FLAG_VAL_LEN; ++i )
			{
				_sApart = _sApart + "0";
			}
		}
		else
		{
			_sApart = flagStrDic[index];
			var	item = _sApart.Substring( flagLen, 1 );
			nItem = System.Int32.Parse( item, System.Globalization.NumberStyles.HexNumber );
		}
		
		int	_flag	 = ( 1 << idx );
		
		int nNew;
		if( isOn )
		{
			nNew = nItem | _flag;
		}
		else
		{
			nNew = nItem & ~(_flag) ;
		}
		
		// The nibble is 0 to 15, so one lowercase hex digit is written and the length stays 32.
		string	nValstr	 = string.Format( "{0:x1}", nNew );
		
		var _new	 = string.Empty;
		if( flagLen != 0 )
		{
			_new += _sApart.Substring( 0, flagLen );
		}
		
		_new += nValstr;
		
		if( flagLen < 31 )
		{
			_new += _sApart.Substring(flagLen + 1, (FLAG_VAL_LEN - (flagLen + 1)));
		}

		flagStrDic[index]	 = _new;
	}
}
