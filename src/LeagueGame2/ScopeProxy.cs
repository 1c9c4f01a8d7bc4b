/*
 * Runs a stored callback with its stored argument when disposed, so a using block can trigger
 * cleanup on scope exit.
 */
using System;

namespace LeagueGame2
{
	/// <summary>
	/// スコープから抜けるときにDisposeが呼ばれる物のプロキシ
	/// </summary>
	public class ScopeProxy : IDisposable
	{
		// Actionに使う引数
		protected Action<System.Object> _despose_func;
		protected System.Object _despose_func_args;
		
		public ScopeProxy(Action<System.Object> func, System.Object args)
		{
			SetDesposeFunc(func, args);
		}
		
		public void SetDesposeFunc(Action<System.Object> func, System.Object args)
		{
			_despose_func = func;
			_despose_func_args = args;
		}
		
		public void Dispose()
		{
			Dispose(true);
		}
		
		protected virtual void Dispose(bool disposing)
		{
			if(disposing == true)
			{
				// Actionの呼び出し
				if(_despose_func != null)
				{
					_despose_func(_despose_func_args);
				}
			}
		}
		
		~ScopeProxy()
		{
			// Passes false, so the stored action never runs from the finalizer; only an explicit
			// Dispose call runs it.
			Dispose(false);
		}
	}
}
