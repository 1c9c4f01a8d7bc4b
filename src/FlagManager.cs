/*
 * Keeps flag strings in static dictionaries indexed by type and then block, with bits read and
 * written through Flag. Values given with a_init are also stored in _flag_data_prev as a baseline.
 * GetUpdateData_toRequest lists each block whose string is missing from that baseline or differs
 * from it.
 */
using System.Collections.Generic;

//フラグを集中管理
public class FlagManager {
	public FlagManager () {
	}

	// フラグの分類 (a_type)
	public static class FLAG_TYPE {
		public const int SCOUT = 1;	// スカウトの既読 (NEWの表示, フラグ番号はセットID)
	}
	
	//二段階にする
	private static Dictionary<int, Dictionary<int, string>> _flag_data = new Dictionary<int, Dictionary<int, string> >();
	private static Dictionary<int, Dictionary<int, string>> _flag_data_prev = new Dictionary<int, Dictionary<int, string> >();
	
	//フラグにデータをセットする
	public static void SetFlagData(int a_type, int a_index, bool a_init = false, string a_val = "00000000000000000000000000000000")
	{
		if(!_flag_data.ContainsKey(a_type))
		{
			_flag_data[a_type] = new Dictionary<int, string>();
			
			if(a_init)
			{
				_flag_data_prev[a_type] = new Dictionary<int, string>();
			}
		}
		
		// Without a_init only the current value changes, so GetUpdateData_toRequest reports the
		// block.
		_flag_data[a_type][a_index] = a_val;

		if(a_init)
		{
			if(!_flag_data_prev.ContainsKey(a_type))
			{
				_flag_data_prev[a_type] = new Dictionary<int, string>();
			}
			_flag_data_prev[a_type][a_index] = _flag_data[a_type][a_index];
		}
	}
	
	
	//二段階Dic
	public static string GetUpdateData_toRequest()
	{
		if( _flag_data == _flag_data_prev ){
			return null;
		}
		

		string	_ret_str	 = null;
		foreach(int i in _flag_data.Keys)
		{
			foreach(int j in _flag_data[i].Keys)
			{
				bool	is_diff	 = false;
				if(!_flag_data_prev.ContainsKey(i))
				{
					is_diff	 = true;
				}
				else if(!_flag_data_prev[i].ContainsKey(j))
				{
					is_diff	 = true;
				}
				else if( _flag_data[i][j] != _flag_data_prev[i][j] )
				{
					is_diff	 = true;
				}
				
				if( is_diff )
				{
					// The result stays null when nothing differs; one change looks like "|1,0,<32
					// hex digits>|".
					if( _ret_str == null )
					{
						_ret_str	 = string.Empty;
					}
					// "|[0],[1],[fd,0～7もデータ有],|"
					_ret_str	 += "|" + i + "," + j + "," + _flag_data[i][j] + "|";
				}
			}
		}
		
		return _ret_str;
	}
	
	/// <summary>
	/// 引数指定 分類 と フラグ位置
	/// </summary>
	/// <param name="a_type">Type of the flag.</param>
	/// <param name="a_no">Flag number.</param>
	public static bool GetFlag(int a_type, int a_no){
		
		if(!_flag_data.ContainsKey(a_type))
		{
			return	false;
		}
		
		return	Flag.GetFlag(_flag_data[a_type], a_no);
	}

	public static void SetFlag(int a_type, int a_no, bool a_flag){
		if(!_flag_data.ContainsKey(a_type))
		{
			// Seeds the block holding a_no as both current value and baseline, e.g. a_no 300 is
			// block 2. A missing block of an existing type is created by Flag.SetFlag without a
			// baseline, so it is reported.
			int			idx	 = a_no / 4;
			int				no	 = idx / Flag.FLAG_VAL_LEN;
			SetFlagData(a_type, no, true);
		}
		
		Flag.SetFlag(_flag_data[a_type], a_no, a_flag);
	}
}
