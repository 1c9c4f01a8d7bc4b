/*
 * Holds the team formation master table. SetData turns each row of a dictionary into a NODE, and
 * lookups find a node by formation id. Each NODE has eleven slots, each with a position id, a
 * screen coordinate and a field position, parsed from the posN, posN_x/posN_y and lposN keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;

namespace GameLib
{
	/// <summary>
	/// チームフォーメーションのマスタ.
	/// </summary>
	public class FormationMasterData  
	{
		//11人固定人数
		const int FORMATION_MEMBER_NUM = 11 ;

		public const int FORMATION_ID_4_4_2_B	 = 10 ;
		public const int FORMATION_ID_3_2_5		 	= 11 ;
		public const int FORMATION_ID_2_6_2		 	= 12 ;
		public const int FORMATION_ID_4_2_4			= 13 ;

		/// <summary>
		/// テーブルに指定されている一行のデータ.
		/// </summary>
		public class NODE
		{
			public readonly int _formation_id  ;

			public readonly int _offence;

			public readonly int _defence  ;

			public readonly string _type  ;

			public readonly int _initial_flg  ;

			public readonly int _img_idx ;

			public readonly string _img_name ;

			public readonly string _text_info ;

			/// <summary>
			/// Indexes 0 to 10 hold slots 1 to 11. A slot with no key keeps null, a zero vector or
			/// the enum default.
			/// </summary>
			public readonly string[] _postion_id_ary = new string[FORMATION_MEMBER_NUM] ;

			public readonly Vector2[] _pos_ary = new Vector2[FORMATION_MEMBER_NUM];

			StdChara.POSITION[] _position_list = new StdChara.POSITION[FORMATION_MEMBER_NUM] ;

			public NODE( IDictionary<string,object> dic_data  )
			{

				if( dic_data.ContainsKey( "formation_id" ) )
				{
					_formation_id =  int.Parse( dic_data[ "formation_id" ].ToString() );
				}

				if( dic_data.ContainsKey( "type" ) )
				{
					_type = dic_data[ "type" ].ToString() ;
				}
				if( dic_data.ContainsKey( "text_info" ) )
				{
					_text_info = dic_data[ "text_info" ].ToString() ;
				}
				if( dic_data.ContainsKey( "offense" ) )
				{
					// Unlike the string fields, these are unboxing casts, so the stored value must
					// be a boxed int; a boxed long or a string throws InvalidCastException.
					_offence = (int)dic_data[ "offense" ];
				}

				if( dic_data.ContainsKey( "defense" ) )
				{
					_defence =(int) dic_data[ "defense"] ;
				}

				if( dic_data.ContainsKey( "initial_flg" ) )
				{
					_initial_flg = (int)dic_data[ "initial_flg" ];
				}

				if( dic_data.ContainsKey( "img_idx" ) )
				{
					_img_idx = (int)dic_data[ "img_idx" ];
				}

				if( dic_data.ContainsKey( "img_name" ) )
				{
					_img_name = (string)dic_data[ "img_name" ];
				}

				for( int i = 0 ; i < FORMATION_MEMBER_NUM ; i ++ )
				{
					string key ;
					key = "pos" + (i+1) ;
					if( dic_data.ContainsKey( key ) )
					{
						_postion_id_ary[i] = dic_data[key].ToString();
					}
				}

				for( int i = 0 ; i < FORMATION_MEMBER_NUM ; i ++ )
				{
					Vector2 pos ;
					pos = new Vector2();
					string key ;
					key = "pos" + (i+1) + "_x";
					if( dic_data.ContainsKey( key ) )
					{
						pos.x = float.Parse( dic_data[ key ].ToString() );
					}

					key = "pos" + (i+1) + "_y";
					if( dic_data.ContainsKey( key ) )
					{
						pos.y = float.Parse( dic_data[ key ].ToString() );
					}
					_pos_ary[i] = pos ;
				}


				//ポジション
				for( int i = 0 ; i < FORMATION_MEMBER_NUM ; i ++ )
				{
					string key ;
					key = "lpos" + (i+1) ;
					if( dic_data.ContainsKey( key ) )
					{
						string itemdata = dic_data[key].ToString();
						// Only the first comma-separated entry counts, and only its first two
						// characters, so "MF,FW" yields MF. An entry shorter than two characters
						// makes Substring throw, and an unknown prefix leaves the slot unchanged.
						List<string> position_list = Common.SplitText(itemdata,",");
						string text = position_list[0].Substring(0,2);
						switch( text )
						{
						case "FW":
							_position_list[i] = StdChara.POSITION.FW;
							break;
						case "MF":
							_position_list[i] = StdChara.POSITION.MF;
							break;
						case "DF":
							_position_list[i] = StdChara.POSITION.DF;
							break;
						case "GK":
							_position_list[i] = StdChara.POSITION.GK;
							break;
						}
					}

				}
			}

			public int GetFormationId( )
			{
				return _formation_id ;
			}

			/// <summary>
			/// Takes a 1-based slot number: 1 reads index 0 and 11 reads index 10, while 0 or 12
			/// return an empty string.
			/// </summary>
			public string GetPositionId_fromPositionIndex( int pos_index )
			{
				if( pos_index <= 0 || pos_index > FORMATION_MEMBER_NUM )
				{
					return string.Empty ;
				}

				return _postion_id_ary[pos_index-1] ;
			}

			/// <summary>
			/// Follows the same 1-based rule and returns NONE outside 1 to 11.
			/// </summary>
			public StdChara.POSITION GetPosition_fromPositionIndex( int pos_index )
			{
				if( pos_index <= 0 || pos_index > FORMATION_MEMBER_NUM )
				{
					return StdChara.POSITION.NONE ;
				}
				return _position_list[pos_index-1] ;
			}



			public string GetTextInfo()
			{
				return _text_info ;
			}

			public string  GetFormationTypeStr()
			{
				return _type ;
			}
		}

		List<NODE> _node_list = new List<NODE>();

		public FormationMasterData ()
		{
		}

		/// <summary>
		/// Appends without clearing, so calling it twice keeps both sets of nodes. The argument
		/// must be a Dictionary&lt;string, object&gt; whose values are row dictionaries.
		/// </summary>
		public void SetData( IDictionary dic_data )
		{
			Dictionary<string,object> step1 = dic_data as Dictionary<string, object> ;
			foreach( string node_id in step1.Keys )
			{
				NODE node = new NODE(step1[node_id] as IDictionary<string, object> );
				_node_list.Add( node );
			}
		}

		/// <summary>
		/// Returns the first node with that id, or null.
		/// </summary>
		public NODE GetFormationDataNode( int formation_id )
		{
			for( int i = 0 ; i < _node_list.Count ; i ++ )
			{
				if( _node_list[i].GetFormationId() == formation_id )
				{
					return _node_list[i] ;
				}
			}
			return null ;
		}

		/// <summary>
		/// Builds a new map on each call. When ids repeat, the later node wins, unlike the
		/// first-match lookup above.
		/// </summary>
		public Dictionary<int,NODE> GetFormationDataNode()
		{
			Dictionary<int,NODE> node_list = new Dictionary<int, NODE>() ;
			for( int i = 0 ; i < _node_list.Count ; i ++ )
			{
				node_list[ _node_list[i]._formation_id ] = _node_list[i] ;
			}
			return node_list ;
		}
	}


}
