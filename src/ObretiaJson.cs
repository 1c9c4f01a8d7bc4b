using System.Collections.Generic;
using UnityEngine;
using LitJson;


internal class ObretiaJson
{
	private const string MAGIC_NUMBER = "OBRETIA_J";
	private const string UNSET_VALUE = "obretia_null";

	/// <summary>
	/// Text shorter than the marker returns false. Otherwise it returns true only when the text
	/// begins with "OBRETIA_J".
	/// </summary>
	public static bool IsObretiaJsonFormat(string obretia_json_str)
	{
		if ( obretia_json_str != null && obretia_json_str.Length < MAGIC_NUMBER.Length ) {
			return false;
		}
		string header = obretia_json_str.Substring( 0, MAGIC_NUMBER.Length );
		if ( header == MAGIC_NUMBER ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Expects value_name_ary to hold the column names and values_ary to hold rows keyed by column
	/// index. For example, names {a,b} with row {"0":1,"1":"obretia_null"} become {"0":{a:1}}.
	/// "obretia_null" entries are dropped. If either section is missing, the result is empty.
	/// </summary>
	public static IDictionary<string, object> Convert_ObretiaJson2KeyValAry(string obretia_json_str)
	{
		string json_str = obretia_json_str.Substring( MAGIC_NUMBER.Length );
		IDictionary<string, object> val = Common.JsonData2DictionaryEx2(JsonMapper.ToObject(json_str));
		IDictionary<string, object> key_vals_list = new Dictionary<string, object>();

		if ( val.ContainsKey("value_name_ary") == false ){
			return key_vals_list;
		}
		if ( val.ContainsKey("values_ary") == false ){
			return key_vals_list;
		}
		IDictionary<string, object> values_dic = val["values_ary"] as IDictionary<string, object>;
		IDictionary<string, object> key_names_dic = val["value_name_ary"] as IDictionary<string, object>;
		List<object> key_names_list = new List<object>(key_names_dic.Values);

		int key_count = 0;
		foreach ( KeyValuePair<string, object> values_kvp in values_dic ) {
			IDictionary<string, object> key_value_data = new Dictionary<string, object>();
			for ( int values_index = 0; values_index < key_names_list.Count; values_index++ ) {
				string key_name = key_names_list[values_index].ToString();
				object key_value = ( values_kvp.Value as IDictionary<string, object> )[values_index.ToString()];
				if ( key_value != null && key_value.ToString() == UNSET_VALUE ) continue;
				key_value_data.Add ( key_name, key_value );
			}

			key_vals_list.Add ( key_count.ToString(), key_value_data );
			key_count++;
		}
			
		return key_vals_list;
	}
}
