/*
 * Converts typed object entries (type, id, count, optional extra) to and from a pipe-delimited
 * text form, merges duplicate entries and starts asset loads for them. Each entry is written as
 * |type,id,num| or |type,id,num,extra|. DecodeObject splits that text back into ObjectData, and
 * CombineObject decodes, sums the counts of matching entries and re-encodes. StartLoadAsset
 * combines first and then sends each entry to a loader chosen by type. The constants give the
 * numeric type codes, display names, units and value limits used with these entries.
 */
using UnityEngine;
using System.Collections.Generic;


public class ObjectManager : MonoBehaviour {
	/// <summary>
	/// Enum values line up one for one with the OBJECT_TYPE_* int constants, NONE = 0 through
	/// VALSATIA = 11, so casting between the two keeps the same type.
	/// </summary>
	public enum OBJ_TYPE
	{
		NONE = 0,
		CHARA,
		ITEM,
		G,
		TRAINING,
		VC,
		ADV,
		CHARA_ITEM,
		CHARA_BOARD_PARAM,
		CHARA_APPEARANCE,
		RENTAL_POINT,
        VALSATIA,
	}
	
	public const  int OBJECT_TYPE_NONE               = 0;
	public const  int OBJECT_TYPE_CHARA              = 1;
	public const  int OBJECT_TYPE_ITEM               = 2;
	public const  int OBJECT_TYPE_G                  = 3;
	public const  int OBJECT_TYPE_TRAINING           = 4;
	public const  int OBJECT_TYPE_VC                 = 5;
	public const  int OBJECT_TYPE_ADV                = 6;
	public const  int OBJECT_TYPE_CHARA_ITEM         = 7;
	public const  int OBJECT_TYPE_CHARA_BOARD_PARAM  = 8;
	public const  int OBJECT_TYPE_CHARA_APPEARANCE   = 9;
	public const  int OBJECT_TYPE_RENTAL_POINT       = 10;
	public const  int OBJECT_TYPE_VALSATIA         = 11;

	public const  string OBJECT_NAME_CHARA              = "キャラクタ"   ;
	public const  string OBJECT_UNIT_CHARA              = "人"           ;
	public const  string OBJECT_NAME_ITEM               = ""             ;
	public const  string OBJECT_UNIT_ITEM               = "個"           ;
	public const  string OBJECT_NAME_G                  = "G"            ;
	public const  string OBJECT_UNIT_G                  = "G"            ;
	public const  string OBJECT_NAME_TRAINING           = "特訓メニュー" ;
	public const  string OBJECT_UNIT_TRAINING           = "個"           ;
	public const  string OBJECT_NAME_VC                 = "ビーナスハート" ;
	public const  string OBJECT_UNIT_VC                 = "個"             ;
	public const  string OBJECT_NAME_ADV                = "シナリオ"     ;
	public const  string OBJECT_UNIT_ADV                = ""             ;
	public const  string OBJECT_NAME_CHARA_ITEM         = "アイテム"       ;
	public const  string OBJECT_UNIT_CHARA_ITEM         = "個"         ;
	public const  string OBJECT_NAME_CHARA_PARAM        = "キャラクタ"       ;
	public const  string OBJECT_UNIT_CHARA_PARAM        = "Pt"         ;
	public const  string OBJECT_NAME_CHARA_APPEARANCE   = "衣装"       ;
	public const  string OBJECT_UNIT_CHARA_APPEARANCE   = ""         ;
	public const  string OBJECT_NAME_RENTAL_POINT       = "レンタルポイント" ;
	public const  string OBJECT_UNIT_RENTAL_POINT       = "Pt"              ;
	public const  string OBJECT_NAME_VALSATIA         = "びびっどボード"       ;
	public const  string OBJECT_UNIT_VALSATIA         = ""         ;
	/// <summary>
	/// The G limits have 14 digits and the supporter limit has 12, both beyond the int range, so
	/// these limits are long.
	/// </summary>
	public const  long OBJECT_MAX_G                  = 99999999999999 ;
	public const  long OBJECT_MIN_G                  = -99999999999999;
	public const  long OBJECT_MAX_SUPPORTER          = 999999999999   ;
	public const  long OBJECT_MIN_SUPPORTER          = 0              ;
	public const  int OBJECT_MAX_MOTIVATION          = 999            ;
	public const  int OBJECT_MIN_MOTIVATION          = 0              ;
	public const  int OBJECT_MAX_SPOINT              = 99999999       ;
	public const  int OBJECT_MIN_SPOINT              = 0              ;
	public const  int OBJECT_MAX_CHARA_AWAKE_PT      = 999            ;


	
	public enum ADD_RESULT
	{
		NONE, 
		ADD_ROUND,
		ADD_PRESENT,
		NOT_ADD_ROUND,
		NOT_ADD_PRESENT		
	}

	/// <summary>
	/// One decoded entry. The parameterless constructor sets type, id and num to -1 but leaves
	/// _extra at 0, and the three-argument constructor also leaves _extra at 0.
	/// </summary>
	public class ObjectData
	{
		public int _type;
		public long _id;
		public long _num;
		public int _extra;

		public ObjectData()
		{
			_type = -1;
			_id = -1;
			_num = -1;
		}

		public ObjectData( int a_type, long a_id, long a_num )
		{
			_type = a_type;
			_id = a_id;
			_num = a_num;
		}
	}


	/// <summary>
	/// Builds a single entry in the same |type,id,num| layout that the list overload writes by
	/// hand, with the values joined through Common.JoinText.
	/// </summary>
	public static string EncodeObject( int a_type, long a_id, long a_num )
	{
		string ret_str = "|";
		List<long> data_list = new List<long>();

		data_list.Add( a_type );
		data_list.Add( a_id );
		data_list.Add( a_num );

		ret_str += Common.JoinText<long>( data_list, "," );
		ret_str += "|";

		return ret_str;
	}
	/// <summary>
	/// Overload resolution picks this one when all three arguments are int; the layout of the text
	/// matches the long version.
	/// </summary>
	public static string EncodeObject( int a_type, int a_id, int a_num )
	{
		string ret_str = "|";
		List<int> data_list = new List<int>();
		
		data_list.Add( a_type );
		data_list.Add( a_id );
		data_list.Add( a_num );
		
		ret_str += Common.JoinText<int>( data_list, "," );
		ret_str += "|";
		
		return ret_str;
	}
	/// <summary>
	/// Appends one |type,id,num| block per entry, so neighbouring entries meet pipe to pipe. For
	/// example, two entries give |1,100,1||2,5,3|, and an empty list gives an empty string. _extra
	/// is not written, so entries re-encoded here, as CombineObject does, carry no extra value.
	/// </summary>
	public static string EncodeObject( List<ObjectData> a_object )
	{
		string ret_str = string.Empty;

		for( int i=0; i<a_object.Count; i++ )
		{
			ret_str += "|";
			ret_str += a_object[ i ]._type;
			ret_str += ",";
			ret_str += a_object[ i ]._id;
			ret_str += ",";
			ret_str += a_object[ i ]._num;
			ret_str += "|";
		}

		return ret_str;
	}
	/// <summary>
	/// Four-field form; DecodeObject reads the fourth field into _extra only when it is present.
	/// </summary>
	public static string EncodeObjectExtra( int a_type, int a_id, int a_num, int a_extra )
	{
		string ret_str = "|";
		List<int> data_list = new List<int>();
		
		data_list.Add( a_type );
		data_list.Add( a_id );
		data_list.Add( a_num );
		data_list.Add( a_extra );
		
		ret_str += Common.JoinText<int>( data_list, "," );
		ret_str += "|";
		
		return ret_str;
	}
	public static string EncodeObjectExtra( int a_type, long a_id, long a_num, int a_extra )
	{
		string ret_str = "|";
		List<long> data_list = new List<long>();
		
		data_list.Add( a_type );
		data_list.Add( a_id );
		data_list.Add( a_num );
		data_list.Add( a_extra );
		
		ret_str += Common.JoinText<long>( data_list, "," );
		ret_str += "|";
		
		return ret_str;
	}



	/// <summary>
	/// Splits the text into entries on '|' and each entry into fields on ','. For |1,100,1||2,5,3|
	/// to decode as two entries, SplitText must leave out the empty pieces around the pipes,
	/// because int.Parse throws on an empty field. A piece with fewer than three fields throws when
	/// data[1] or data[2] is read.
	/// </summary>
	public static List<ObjectData> DecodeObject( string a_object )
	{
		List<ObjectData> ret = new List<ObjectData>();

		List<string> objects = Common.SplitText( a_object, "|" );
		for( int i=0; i<objects.Count; i++ )
		{
			List<string> data = Common.SplitText( objects[ i ], "," );
			ObjectData item = new ObjectData();
			item._type = int.Parse(   data[ 0 ] );
			item._id =   long.Parse( data[ 1 ] );
			item._num =  long.Parse( data[ 2 ] );
			// Entries with three fields keep _extra at 0, the value the parameterless constructor
			// leaves.
			if( data.Count >= 4 )
			{
				item._extra =  int.Parse( data[ 3 ] );
			}
			ret.Add( item );
		}

		return ret;
	}

	// スタックできるものは重複をとりまとめる
	public static string CombineObject( string a_object, bool a_chara_id_flag = true )
	{
		List<ObjectManager.ObjectData> object_data = DecodeObject( a_object );
		List<ObjectManager.ObjectData> reobject_data = new List<ObjectManager.ObjectData>();

		foreach( ObjectManager.ObjectData data in  object_data )
		{
			int same_index = -1;
			for( int k=0; k<reobject_data.Count; k++ )
			{
				if( data._type == reobject_data[ k ]._type )
				{
					// When a_chara_id_flag is set, characters match on the chara_id that
					// StdChara.CharaFormat extracts from the id, so different ids with the same
					// chara_id merge under the first one's id. Otherwise, and for every other
					// type, the ids must be equal.
					if( data._type == OBJECT_TYPE_CHARA )
					{
						// キャラクタ
						if( a_chara_id_flag )
						{
							// キャラクタIDで判定
							Dictionary<string, int> main_chara_data = StdChara.CharaFormat( (int)data._id );
							Dictionary<string, int> sub_chara_data = StdChara.CharaFormat( (int)reobject_data[ k ]._id );
							if( main_chara_data[ "chara_id" ] == sub_chara_data[ "chara_id" ] )
							{
								same_index = k;
								break;
							}
						}
						else
						{
							if( data._id == reobject_data[ k ]._id )
							{
								same_index = k;
								break;
							}
						}
					}
					else
					{
						if( data._id == reobject_data[ k ]._id )
						{
							same_index = k;
							break;
						}
					}
				}
			}

			if( same_index == -1 )
			{
				reobject_data.Add( data );
			}
			else
			{
				// The sum is written into the first decoded ObjectData itself; for example,
				// |2,5,3||2,5,4| becomes |2,5,7|.
				reobject_data[ same_index ]._num = reobject_data[ same_index ]._num + data._num;
			}
		}

		return EncodeObject( reobject_data );
	}



	public static void StartLoadAsset( string a_object, MonoBehaviour a_mono_behaviour, string a_ctrl_key )
	{
		// Combining with exact-id matching leaves each id once per type, so each id per type
		// starts at most one load.
		List<ObjectManager.ObjectData> object_data = DecodeObject( CombineObject( a_object, false ) );
		foreach( ObjectManager.ObjectData data in  object_data )
		{
			// タイプごとにロード開始
			switch( data._type )
			{
			// Types without a case here (NONE, TRAINING, ADV, CHARA_BOARD_PARAM, VALSATIA) start
			// no load.
			case OBJECT_TYPE_CHARA:
			case OBJECT_TYPE_CHARA_APPEARANCE:
				Dictionary<string, int> chara_data = StdChara.CharaFormat( (int)data._id );
				// Character and appearance entries load an icon from the chara_id, pose and
				// costume fields that CharaFormat unpacks from the id.
				GameLib.GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon( a_mono_behaviour, chara_data[ "chara_id" ], chara_data[ "pose" ], chara_data[ "costume" ], a_ctrl_key );
				break;
			case OBJECT_TYPE_ITEM:
			case OBJECT_TYPE_CHARA_ITEM:
				GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Item( a_mono_behaviour, (int)data._id, a_ctrl_key );
				break;
			// G, VC and rental point entries pass fixed item ids 4, 1 and 13 instead of the
			// entry's own id.
			case OBJECT_TYPE_G:
				GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Item( a_mono_behaviour, 4 , a_ctrl_key );
				break;
			case OBJECT_TYPE_VC:
				GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Item( a_mono_behaviour, 1 , a_ctrl_key );
				break;

			case OBJECT_TYPE_RENTAL_POINT:
				GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Item( a_mono_behaviour, 13 , a_ctrl_key );
				break;
			}
		}
	}
}
