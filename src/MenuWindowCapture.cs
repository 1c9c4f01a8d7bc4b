/*
 * Sub window of outside links. Init finds the link buttons and the return button in its prefab. It
 * registers each link button's child images and gives it an action that either opens an outside
 * page through Application.OpenURL or calls the community handler. The return button calls Close.
 */
using UnityEngine;
using GameLib;
using Lobi;
public class MenuWindowCapture : MenuWindowBase 
{
	public const string resourcesPath = "Prefabs/MenuVer5/MenuWindow/MenuWindowCapture";


	ButtonAction2 _btnLobi;
	ButtonAction2 _btnExpi;
	ButtonAction2 _btnOfficialHP;
	ButtonAction2 _btnYoutube;
	ButtonAction2 _btnNicodou;
	ButtonAction2 _btnReturn;


	/// <summary>
	/// The link buttons sit under the window child, while the return button sits directly under
	/// this object.
	/// </summary>
	void FindObj()
	{
		GameObject _window = Common.GetFindGameObj(this.gameObject , "window");
		_btnLobi 		= Common.GetFindGameObj(_window , "button_lobi").GetComponent<ButtonAction2>();
		_btnExpi 		= Common.GetFindGameObj(_window , "button_expi").GetComponent<ButtonAction2>();
		_btnOfficialHP 	= Common.GetFindGameObj(_window , "button_officialHP").GetComponent<ButtonAction2>();
		_btnYoutube 	= Common.GetFindGameObj(_window , "button_youtube").GetComponent<ButtonAction2>();
		_btnNicodou 	= Common.GetFindGameObj(_window , "button_nicodou").GetComponent<ButtonAction2>();
		_btnReturn 		= Common.GetFindGameObj(this.gameObject , "return").GetComponent<ButtonAction2>();

	}

	override protected void Init()
	{
		this.gameObject.SetActive(true);
		FindObj();
		InitBtnChildrenImage( _btnLobi );
		_btnLobi.SetActionFunction(()=>{
			CommunityBridge.officialCommunityHandler();
		});
		InitBtnChildrenImage( _btnExpi );
		_btnExpi.SetActionFunction(()=>{
			Application.OpenURL("https://games-portal.example/venuseleven/game?utm_source=venuseleven&utm_medium=menu&utm_campaign=app");
		});
		InitBtnChildrenImage( _btnOfficialHP );
		_btnOfficialHP.SetActionFunction(()=>{
			Application.OpenURL("http://official-site.example/");
		});
		InitBtnChildrenImage( _btnYoutube );
		_btnYoutube.SetActionFunction(()=>{
			Application.OpenURL("https://www.youtube.com/playlist?list=PLS3aN-FL2spLjqVegPzcfMKbDX-ZIlBH_");
		});
		InitBtnChildrenImage( _btnNicodou );
		_btnNicodou.SetActionFunction(()=>{
			Application.OpenURL("http://ch.nicovideo.jp/example-channel");
		});
		// The action is added rather than set, so Close and any callbacks from AddCloseBtnFunc all
		// run on one press.
		_btnReturn.AddActionFunction(()=>{
			Close();
		});
	}

	/// <summary>
	/// Lets the opener react when the window is closed with the return button.
	/// </summary>
	public override void AddCloseBtnFunc( ButtonAction2.DelegateFunc func ) {
		_btnReturn.AddActionFunction(func);
	}



}
