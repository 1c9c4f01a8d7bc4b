/*
 * Holds the data of one scroll-list entry: an index, a parameter object of any type, and two
 * callbacks. InitData and UpdateData invoke those callbacks with the item itself and an object the
 * caller supplies. Many items can share one handler, since the handler receives the item as its
 * first argument.
 */
using UnityEngine;

public class ScrollControlListObject : MonoBehaviour
{
	/// <summary>
	/// Receives the item being set up or updated, plus the object passed to InitData or UpdateData.
	/// </summary>
	public delegate void DelegateFunc( ScrollControlListObject a_self, object a_object );
	
	protected	object                  _object_param = null;

    protected	ScrollControlListObject.DelegateFunc _init_callback    = null;

    protected   ScrollControlListObject.DelegateFunc _update_callback  = null;

    protected	int						_index = 0;

    public      int                     index
    {
        get
        {
            return _index;
        }
        set
        {
            _index = value;
        }
    }
	
	//--------------------------------------------------------------------------------------------
	/// パラメータを設定
	public void SetObjectParam( object a_object_param )
	{
		_object_param = a_object_param;
	}
	
	//--------------------------------------------------------------------------------------------
	///パラメータを取得
	public object GetObjectParam()
	{
		return _object_param;
	}

	//--------------------------------------------------------------------------------------------
	///初期化用コールバックセット
	public void SetInitCallback( ScrollControlListObject.DelegateFunc a_init_callback )
	{
		_init_callback = a_init_callback;
	}

	//--------------------------------------------------------------------------------------------
	///更新用コールバックセット
	public void SetUpdateCallback( ScrollControlListObject.DelegateFunc a_update_callback )
	{
		_update_callback = a_update_callback;
	}

	//--------------------------------------------------------------------------------------------
	///初期化コールバック呼び出し
	public void InitData( object a_object )
	{
		// With no callback set, InitData and UpdateData do nothing.
		if( _init_callback != null )
		{
			_init_callback( this, a_object );
		}
	}
	
	//--------------------------------------------------------------------------------------------
	///更新コールバック呼び出し
	public void UpdateData( object a_object )
	{
		if( _update_callback != null )
		{
			_update_callback( this, a_object );
		}
	}
}
