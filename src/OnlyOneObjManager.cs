/*
 * Keeps at most one live, reference-counted instance per key of a registered original.
 * AddOriginalObject registers the original once per key. CreateObj instantiates it on the first
 * request, keeps it across scene loads and counts every request. Releasing by key or by instance
 * lowers the count and destroys the instance at zero, while the force variant destroys it at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnlyOneObjManager
{
	protected class DATA
	{
		public GameObject original;
		public GameObject instance;
		public int cnt;
	}

	private Dictionary<string, DATA> _data_map = new Dictionary<string, DATA>();

/*----------------------------------------------------------------------------------------------*/
	public void AddOriginalObject( string key, GameObject original_obj )
	{
		// A second registration with the same key is ignored, so the first original stays.
		if( _data_map.ContainsKey(key) )
		{
			return;
		}

		DATA data = new DATA();
		data.original = original_obj;
		data.instance = null;
		_data_map[key] = data;
	}

	public GameObject CreateObj( string key )
	{
		DATA data = GetData(key);
		if( data == null )
		{
			return null;
		}

		// Later requests return the existing instance and only raise the count, so each CreateObj
		// needs a matching release before the instance is destroyed.
		if( data.instance == null )
		{
			// 作成
			data.instance = Object.Instantiate( data.original );
			Object.DontDestroyOnLoad( data.instance );
		}

		// カウンターを増やす
		data.cnt++;

		return data.instance;
	}


	public GameObject GetInstanceObject( string key )
	{
		DATA data = GetData(key);
		if( data != null )
		{
			return data.instance;
		}

		return null;
	}


	public void ReleaseObj( GameObject obj )
	{
		DATA find_data = GetFindData_formInstance( obj );

		tmp_ReleaseObj( find_data );

	}
	public void ReleaseObj_fromKey( string key )
	{
		DATA data = GetData(key);

		tmp_ReleaseObj( data );
	}
	public void ReleaseObj_fromKeyForce( string key )
	{
		DATA data = GetData(key);

		tmp_ReleaseObj( data , true );
	}

	
/*----------------------------------------------------------------------------------------------*/
	protected DATA GetData(string key)
	{
		if( _data_map.ContainsKey(key) )
		{
			return _data_map[key];
		}

		return null;
	}

	protected DATA GetFindData_formInstance( GameObject instace )
	{
		foreach(string tmp_key in _data_map.Keys)
		{
			if( _data_map[tmp_key].instance == instace )
			{
				return _data_map[tmp_key];
			}
		}

		return null;
	}

	private void tmp_ReleaseObj( DATA data, bool force=false )
	{

		// An unknown key, an unmatched object or an instance already destroyed returns here, so
		// extra releases leave the count at 0 rather than below it.
		if( data == null || data.instance == null )
		{
			return;
		}
		
		// カウンターを減らす
		data.cnt--;

		if( force )
		{
			data.cnt = 0;
		}
		
		if( data.cnt <= 0 )
		{
			// 廃棄
			Object.Destroy( data.instance );
			data.instance = null;
			data.cnt = 0;
		}

	}
}
