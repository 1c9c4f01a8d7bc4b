/*
 * Runs a two-stage cache-clear dialog. Setup shows the pre-clear view and the OK button, and OK
 * hides itself and calls the function given to SetOKFunc, which must be set first or Invoke throws
 * on null. AfterChacheDel then shows the post-clear view and the Start button, which hides itself
 * and closes the dialog through Off.
 */
using UnityEngine;
using LitJson;

namespace Title
{
	public class ConfirmEndCacheDel : ConfirmBase
	{
		[SerializeField] private ButtonAction _btnOK;
		[SerializeField] private ButtonAction _btnStart;
		[SerializeField] private GameObject _before_clear;
		[SerializeField] private GameObject _after_clear;

		private ButtonAction.DelegateFunc _func_ok;

		public void Setup()
		{
			_before_clear.SetActive( true );
			_after_clear.SetActive( false );
			_btnOK.SetActive( true );
			_btnStart.SetActive( false );

			_btnOK.SetActionFunction( () =>
				{
					_btnOK.SetActive( false );
	            	_func_ok.Invoke();
				}
			);

			_btnStart.SetActionFunction( () =>
				{
					_btnStart.SetActive( false );
					_btnStart.OnMouseExit();

					Off();
				}
			);
		}

		public void AfterChacheDel()
		{
			_before_clear.SetActive( false );
			_after_clear.SetActive( true );
			_btnStart.SetActive( true );
		}

		public void SetOKFunc( ButtonAction.DelegateFunc func )
		{
			_func_ok = func;
		}

	}//public class ConfirmEndCacheDel : ConfirmBase
}//namespace Title
