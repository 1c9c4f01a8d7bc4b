/*
 * Holds one string per flag type, keyed by the FlagType integer, plus a snapshot taken at load.
 * GetFlag and SetFlag read and write the strings through the Flag helper. IsDusty reports any
 * difference from the snapshot, and GetFlagStr serializes the current values.
 */
using System.Collections.Generic;
public static class LocalFlags {
	//key:FlagType、value:Flagstr("0000"etc...)

	public enum FlagType{
		OWNERROOM_INFO_SCENARIO_RELEASE = 0,//拠点情報シナリオ開放フラグ

	}
	
	private static Dictionary<int,string> _prevDic = new Dictionary<int,string>();//チェック用
	private static Dictionary<int,string> _flagDic = new Dictionary<int,string>();
	public static void SetFlags(Dictionary<int,string> flagDic)
	{
		// Both maps are cleared and refilled together, so right after loading IsDusty returns
		// false.
		_flagDic.Clear();
		_prevDic.Clear();
		foreach( int i in flagDic.Keys )
		{
			_flagDic[i] = flagDic[i].ToString();
			_prevDic[i] = _flagDic[i];//チェック用
			
		}
		
		
	}
	//Get
	public static bool GetFlag(FlagType flagType)
	{
		return Flag.GetFlag(_flagDic, (int)flagType);
	}

	//Set
	public static void SetFlag(FlagType flagType,bool isOn)
	{
		Flag.SetFlag(_flagDic,(int)flagType,isOn);

	}
	
	/// <summary>
	/// Reports true if the entry count differs, a key is missing from the snapshot, or any value
	/// string differs.
	/// </summary>
	public static bool IsDusty()
	{
		int count1 = _flagDic.Count;
		int count2 = _prevDic.Count;
		if( count1 != count2 )
		{
			//念のため
			return true;
		}
		foreach( int i in _flagDic.Keys )
		{
			
			if( !_prevDic.ContainsKey(i))
			{
				return true;
			}
			
			if( _prevDic[i] != _flagDic[i] )
			{
				return true;
			}
		}
		return false;
		
	}
	public static string GetFlagStr()
	{
		string flags = string.Empty;
		foreach( int type in _flagDic.Keys )
		{
			// Each entry is wrapped in its own bars; key 0 with value "0101" yields "|0,0101|",
			// and two entries produce "|0,a||1,b|".
			flags += "|"+type.ToString()+","+_flagDic[type]+"|";
		}
		return flags;
	}
	
	
	
}
