/*
 * Asks for confirmation before returning to the title scene: yes loads "title", while no and
 * return both close the window.
 */
using UnityEngine;

public class MenuWindowTitle : MenuWindowBase
{
	public const string resourcesPath = "Prefabs/MenuVer5/MenuWindow/MenuWindowTitle";

	private ButtonAction2 _btnYes;
	private ButtonAction2 _btnNo;
	private ButtonAction2 _btnReturn;
	
	private void FindObj()
	{
		GameObject window = Common.GetFindGameObj_formPath(gameObject, "window");
		_btnYes			= Common.GetFindGameObj(window, "button_yes").GetComponent<ButtonAction2>();
		_btnNo			= Common.GetFindGameObj(window, "button_no").GetComponent<ButtonAction2>();
		_btnReturn		= Common.GetFindGameObj(gameObject, "return").GetComponent<ButtonAction2>();
	}
	protected override void Init ()
	{
		gameObject.SetActive(true);
		FindObj ();
		
		_btnYes.SetActionFunction ( 
    		delegate() 
    		{
    			FadeManager.Instance.LoadLevel( "title", 0.2f, -0.2f );
		    }
    	);
    	
		_btnNo.SetActionFunction ( 
    		delegate() 
    		{
   				Close();
		    }
    	);

		_btnReturn.SetActionFunction ( 
    		delegate() 
    		{
   				Close();
		    }
    	);
	}
	
	/// <summary>
	/// Opener callbacks go on both No and return, so the parent window reappears whichever way the
	/// prompt is dismissed.
	/// </summary>
	public override void AddCloseBtnFunc( ButtonAction2.DelegateFunc func )
	{
		_btnNo.AddActionFunction( func );
		_btnReturn.AddActionFunction( func );
	}
}
