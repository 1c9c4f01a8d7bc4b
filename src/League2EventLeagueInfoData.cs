/*
 * Parses a JSON object of event league reward entries into Node objects. Each node holds an effect
 * id, an encoded item string and one character's id, pose and costume. Item strings are decoded
 * into ObjectData lists, either per node or across all nodes, and the characters are gathered into
 * one list without duplicates. Nodes accumulate across load calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GameLib;

/// <summary>
/// お楽しみイベントリーグの報酬データ
/// </summary>
public class League2EventLeagueInfoData
{
	public enum EFFECT_ID
	{
		NONE = 0,
		GOLD,
		ITEM,
	}

	public class CharaNode
	{
		public int _chara_id;
		public int _chara_pose;
		public int _chara_costume;
	}

	public class Node
	{
		private EFFECT_ID _effect_id;
		private string _item_data_str;	// ALLオブジェクト形式

		// real
		private int _chara_id;
		private int _chara_pose;
		private int _chara_costume;

		// func
		public void SetData_fromMetaObj( IDictionary<string, object> meta_obj )
		{
			Common.SetMemberValue_fromMetaObj( this , meta_obj );
		}

		public CharaNode CreateCharaNode()
		{
			return new CharaNode(){ _chara_id = _chara_id , _chara_pose = _chara_pose , _chara_costume = _chara_costume };
		}

		public EFFECT_ID GetEffectId()
		{
			return _effect_id;
		}

		public int GetCharaId()
		{
			return _chara_id;
		}

		public int GetCharaPose()
		{
			return _chara_pose;
		}

		public int GetCharaCostume()
		{
			return _chara_costume;
		}

		public string GetItemDataStr()
		{
			return _item_data_str;
		}

		public List<ObjectData> CreateItemDataList()
		{
			List<ObjectData> item_data_list = new List<ObjectData>();

			// Decodes the stored string through ObjectManager, then copies the type, the id
			// (narrowed to int) and the count into new ObjectData entries.
			List<ObjectManager.ObjectData> object_manager_list =  ObjectManager.DecodeObject( _item_data_str );
			for ( int i = 0 ; i < object_manager_list.Count ; i++ )
			{
				ObjectManager.ObjectData src_data = object_manager_list[ i ];
				ObjectData data = new ObjectData( src_data._type , (int)src_data._id , null );
				data._num = src_data._num;
				item_data_list.Add( data );
			}
			return item_data_list;
		}
	}

	private List<Node> _node_list = new List<Node>();

	public void SetData_fromJsonStr( string json_str )
	{
		// Null or empty input leaves the node list unchanged.
		if ( string.IsNullOrEmpty( json_str ) ){ return; }
		LitJson.JsonData json = LitJson.JsonMapper.ToObject( json_str );
		Dictionary<string,object> dict = Common.JsonData2DictionaryEx( json ); // 自分変えるといろいろ動かなくなるかもなので _ex にした
		SetData_fromMetaObj( dict );
	}

	public void SetData_fromMetaObj( IDictionary<string, object> meta_obj )
	{
		if ( meta_obj == null ){ return; }
		// Keys are ignored, and each value must be a dictionary or the cast throws. Nodes are
		// appended, so a second load adds to the first.
		foreach ( KeyValuePair<string,object> kvp in meta_obj ){
			Node node = new Node();
			node.SetData_fromMetaObj( (IDictionary<string,object>)kvp.Value );
			_node_list.Add( node );
		}
	}

	public List<Node> GetNodeList()
	{
		return _node_list;
	}

	public List<ObjectData> CreateAllObjectDataList()
	{
		List<ObjectData> item_data_list = new List<ObjectData>();

		for ( int i = 0 ; i < _node_list.Count ; i++ )
		{
			Node node = _node_list[ i ];
			// Items follow node order, and within each node they keep their decoded order.
			item_data_list.AddRange( node.CreateItemDataList() );
		}

		return item_data_list;
	}

	// Nodeからキャラを作成し、重複を排除して返す
	public List<CharaNode> CreateCharaNodeList()
	{
		Dictionary<string,CharaNode> hash = new Dictionary<string, CharaNode>();
		for ( int i = 0 ; i < _node_list.Count ; i++ )
		{
			Node node = _node_list[ i ];
			string key = CharaUtil.CreateCharaPoseCosId( node.GetCharaId() , node.GetCharaPose() , node.GetCharaCostume() );
			// The first node for each id, pose and costume key is kept and later matches are
			// skipped, so two nodes with the same character give one entry.
			if ( !hash.ContainsKey( key ) )
			{
				CharaNode chara_node = node.CreateCharaNode();
				hash.Add( key , chara_node );
			}
		}

		return new List<CharaNode>( hash.Values );
	}
}
