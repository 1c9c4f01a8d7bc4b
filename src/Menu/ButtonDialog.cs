using UnityEngine;

namespace Menu
{
	public class ButtonCloseDialog : ButtonAction {
		
		[SerializeField]
		GameObject _dialog;
		protected ButtonAction.DelegateFunc _close;
	
		public void Awake()
		{
			base.Awake();
			SetActionFunction(PushButton);
			SetPlaySe("se_0002");
		}
		// Use this for initialization
		public void Start () {
			base.Start();	
		}
		
		// Update is called once per frame
		public void Update () {
			base.Update();
		}
		
		/// <summary>
		/// Deactivates the dialog before running the extra callback, so the callback sees the
		/// dialog already hidden.
		/// </summary>
		public void PushButton()
		{
			ResetState();
			_dialog.SetActive(false);
			
			// 外から追加した処理があれば実行
			if( _close != null )
			{
				_close();
			}
		}
		
		/// <summary>
		/// Only one callback is kept; a later call replaces the earlier one, and null disables it.
		/// </summary>
		public void SetFunctionCloseButton( ButtonAction.DelegateFunc a_func )
		{
			_close = a_func;
		}
	}
	
	public class ButtonDialog : ButtonAction {
		
		[SerializeField]
		GameObject _dialog;
	
		public void Awake()
		{
			base.Awake();
			SetActionFunction(ActionScene);
		}
		// Use this for initialization
		public void Start () {
			base.Start();	
		}
		
		// Update is called once per frame
		public void Update () {
			base.Update();
		}
		
		public void ActionScene()
		{
			ResetState();
			_dialog.SetActive(true);
		}
	}
}
