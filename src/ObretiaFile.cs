/*
 * Decrypts a local table, from a file or from encrypted text already in memory, and returns it as
 * a dictionary or as text. The decrypt helpers set error_id, and a format check on the decrypted
 * text chooses between the column conversion and plain JSON parsing.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;


/// <summary>
/// Loads encrypted local tables. Text that starts with "OBRETIA_J" is converted from column form into
/// rows keyed "0", "1" and so on. Any other text is parsed as plain JSON.
/// </summary>
internal class ObretiaFile
{
	public static Dictionary<string, object> LoadLocalDBFile_toDicionary( string file_path, string password, out int error_id )
	{
		Dictionary<string, object> dic = null;
		string json_str = TextUtil.LoadTextFile_Cryptography( file_path, password, out error_id );

		if ( ObretiaJson.IsObretiaJsonFormat( json_str ) == true ) {
			// The conversion builds a Dictionary behind its IDictionary return type, so this cast
			// yields that dictionary.
			dic = ObretiaJson.Convert_ObretiaJson2KeyValAry( json_str ) as Dictionary<string, object>;
		} else {
			dic = Common.JsonData2DictionaryEx(JsonMapper.ToObject(json_str));
		}

		return dic;
	}
	/// <summary>
	/// Same as the file version, except the encrypted text comes from the caller.
	/// </summary>
	public static Dictionary<string, object> LoadLocalDBFile_toDicionary_fromMemory( string str, string password, out int error_id )
	{
		Dictionary<string, object> dic = null;
		string json_str = TextUtil.DecryptText ( str, password, out error_id );
		
		if ( ObretiaJson.IsObretiaJsonFormat( json_str ) == true ) {
			dic = ObretiaJson.Convert_ObretiaJson2KeyValAry( json_str ) as Dictionary<string, object>;
		} else {
			dic = Common.JsonData2DictionaryEx(JsonMapper.ToObject(json_str));
		}
		
		return dic;
	}

	public static string LoadLocalDBFile_toJsonStr( string file_path, string password, out int error_id )
	{
		string json_str_org= TextUtil.LoadTextFile_Cryptography( file_path, password, out error_id );

		if ( ObretiaJson.IsObretiaJsonFormat( json_str_org ) == true ) {
			IDictionary<string, object> val_dic = null;
			val_dic = (ObretiaJson.Convert_ObretiaJson2KeyValAry ( json_str_org ) );
			string json_str = JsonMapper.ToJson( val_dic );
		}

		return json_str_org;
	}

}
