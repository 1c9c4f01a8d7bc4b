/*
 * Builds the team submenu. Each button fades to one scene through FadeManager, and return closes
 * the window and runs any callbacks the opener attached with AddCloseBtnFunc. Init activates the
 * window and calls FindObj before any binding, because every binding uses the fields FindObj
 * fills.
 */
using UnityEngine;

public class MenuWindowTeam : MenuWindowBase
{
	public const string resourcesPath = "Prefabs/MenuVer5/MenuWindow/MenuWindowTeam";

	private ButtonAction2 _btnTraining;
	private ButtonAction2 _btnEdit;
	private ButtonAction2 _btnBoard;
	private ButtonAction2 _btnExpedition;
	private ButtonAction2 _btnManagement;
	private ButtonAction2 _btnCondition;
	private ButtonAction2 _btnReturn;

	private void FindObj()
	{
		GameObject window = Common.GetFindGameObj_formPath(gameObject, "window");
		_btnTraining		= Common.GetFindGameObj(window, "button_training").GetComponent<ButtonAction2>();
		_btnEdit			= Common.GetFindGameObj(window, "button_edit").GetComponent<ButtonAction2>();
		_btnBoard			= Common.GetFindGameObj(window, "button_board").GetComponent<ButtonAction2>();
		_btnExpedition		= Common.GetFindGameObj(window, "button_expedition").GetComponent<ButtonAction2>();
		_btnManagement		= Common.GetFindGameObj(window, "button_management").GetComponent<ButtonAction2>();
		// Unlike the other scene buttons, condition is searched from this object's root rather
		// than under "window", as return is.
		_btnCondition		= Common.GetFindGameObj(gameObject, "button_condition").GetComponent<ButtonAction2>();
		_btnReturn			= Common.GetFindGameObj(gameObject, "return").GetComponent<ButtonAction2>();
	}
	protected override void Init ()
	{
		gameObject.SetActive(true);
		FindObj ();
		
		InitBtnChildrenImage(_btnTraining);
		_btnTraining.SetActionFunction ( 
    		delegate() 
    		{
    			FadeManager.Instance.LoadLevel( "chara_list", 0.2f, -0.2f );
   		    }
    	);
		
		InitBtnChildrenImage(_btnEdit);
		_btnEdit.SetActionFunction ( 
    		delegate() 
    		{
    			FadeManager.Instance.LoadLevel( "team_edit", 0.2f, -0.2f );
		    }
    	);
		
		InitBtnChildrenImage(_btnBoard);
		_btnBoard.SetActionFunction ( 
    		delegate()
    		{
    			FadeManager.Instance.LoadLevel( "valsatia_list", 0.2f, -0.2f );
				}
    	);
		
		InitBtnChildrenImage(_btnExpedition);
		_btnExpedition.SetActionFunction ( 
    		delegate()
    		{
    			FadeManager.Instance.LoadLevel( "expedition", 0.2f, -0.2f );
		    }
    	);

		InitBtnChildrenImage(_btnManagement);
		_btnManagement.SetActionFunction ( 
    		delegate()
    		{
    			FadeManager.Instance.LoadLevel( "manage", 0.2f, -0.2f );
		    }
    	);
		
		InitBtnChildrenImage(_btnCondition);
		_btnCondition.SetActionFunction ( 
    		delegate()
    		{
    			FadeManager.Instance.LoadLevel( "condition", 0.2f, -0.2f );
		    }
    	);

		// Close is added to the return button here, and AddCloseBtnFunc adds the opener's
		// callbacks to the same button.
		_btnReturn.AddActionFunction ( 
    		delegate() 
    		{
    			Close();
   		    }
    	);
	}
	
	public override void AddCloseBtnFunc( ButtonAction2.DelegateFunc func )
	{
		_btnReturn.AddActionFunction( func );
	}
}
