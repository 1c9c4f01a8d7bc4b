/*
 * Creates one instance per derived type on the first GetInstance call and registers it with
 * SingletonDestroyer. SingletonDestroyer can later call Free on every registered instance through
 * reflection, so each type builds a fresh instance on its next access.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class Singleton<T> where T : Singleton<T>, new()
{
	//-------------------------------------------
	/// インスタンス
	protected static T _instance = null;
	
	//-------------------------------------------
	/// static renew
	static Singleton () {}

	// フィールドはpublicにしてはいけない。あくまで動的に取得する事。

	//-------------------------------------------
	/// インスタンス取得
	public static T GetInstance ()
	{
		if ( _instance == null )
		{
			_instance = new T();
			// An entry is added each time a new instance is created, including after a Free.
			SingletonDestroyer._list.Add(_instance);	// SingletonDestroyerに登録
		}
		return _instance;
	}

	//-------------------------------------------
	/// 解放
	public void Free()
	{
		FreeInstance();
	 
	}

	//-------------------------------------------
	/// インスタンス解放
	private static void FreeInstance()
	{
		// Clears only the static reference; the next GetInstance builds a new object.
		_instance = null;
	}

}

//-------------------------------------------
/// シングルトンで管理されている奴を削除
public static class SingletonDestroyer
{
	public static List<object> _list = new List<object>();		// SingletonDestroyerに登録

	public static void RemoveAllInheritancedClass( ) {

		for ( int i = 0; i < _list.Count; i++ ) {

			System.Type t = _list[i].GetType();
			MethodInfo freeMethod = t.GetMethod("Free");
			// Free is looked up by name on the runtime type, which finds the public
			// Singleton<T>.Free.
			freeMethod.Invoke( _list[i] , null );
		}

		_list.Clear();
	}
}
