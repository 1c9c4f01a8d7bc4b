/*
 * Forwards Unity's Start and Update messages to assignable Action delegates, so behaviour can be
 * attached to a GameObject from outside; an unset delegate is skipped. StartCallBack only runs if
 * assigned before Unity calls Start.
 */
using System;
using UnityEngine;

public class CallbackMonoBehaviour : MonoBehaviour
{

	private Action _update_cb;
	public Action UpdataCallBack
	{
		get
		{
			return _update_cb;
		}
		set
		{
			_update_cb = value;
		}
	}
	private Action _start_cb;
	public Action StartCallBack
	{
		get
		{
			return _start_cb;
		}
		set
		{
			_start_cb = value;
		}
	}

	public void Start ()
	{
		if( _start_cb != null )
		{
			_start_cb();
		}
	}

	// Update is called once per frame
	public void Update ()
	{
		if( _update_cb != null )
		{
			_update_cb();
		}
	}
}
