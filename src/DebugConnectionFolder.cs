/*
 * Keeps one shared debug connection number, reset to its default by Startup, and stores it as
 * plain text in a file under the persistent data path through Load and Save; the Create methods
 * return folder paths taken from Common.
 */
using UnityEngine;
using System.IO;

public class DebugConnectionFolder
{
	const string FILE_NAME = "connect_dbg.txt";
	protected static DebugConnectionFolder	_instance = null;
	public static DebugConnectionFolder	GetInstance(){
		if( _instance == null )_instance = new DebugConnectionFolder();
		return _instance;

	}


	int _connection_no;
	int _def_connection_no;

	public void	Startup(){
		_connection_no = _def_connection_no;
	}
	
	public void	SetConnectionNo(int val){
		// Zero or negative values fall back to the default, so -3 restores it.
		if( val <= 0 ) _connection_no = _def_connection_no;
		else _connection_no = val;
	}
	public int	GetConnectionNo(){
		return _connection_no;
	}

	public void	Load(){
		string p = GetFilePath();
		string s = string.Empty;
		if( !File.Exists(p) ) return;
		// Read errors are swallowed, leaving s empty so the current number stays unchanged.
		try{
			s = TextUtil.LoadTextFile(p);
		}catch( System.Exception ){
		}
		int no;
		// Text that does not parse is ignored; a parsed 0 still restores the default.
		if( !string.IsNullOrEmpty(s) ) if( int.TryParse( s, out no ) ) 	SetConnectionNo(no);
	}
	public void	Save(){
		
		TextUtil.SaveTextFile(GetFilePath(),_connection_no.ToString(),FileMode.Create);
	}
	string	GetFilePath(){
		return Common.ApplicationPresistentDataPath + "/" + FILE_NAME;
	}


	public string	CreateInformationFolder(){
		return string.Empty;
	}
	public string	CreateWebFolder(){
		return Common.WebFolder;
	}

	public string	CreateAssetFolder(){
		return Common.AssetFolder;
	}

	public string	CreatePageFolder(){
		return Common.PageFolder;
	}
}
