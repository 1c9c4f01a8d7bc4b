/*
 * Builds the main menu's bottom bar and keeps its notification badges current. InitCoroutine runs
 * Init, which wraps each child button in a helper class that locates and hides its badge, then
 * wires the buttons. Match, team and other open a window prefab under menuWindowParent and call
 * the open and close hooks, while shop, scout and owner room load scenes through FadeManager. Each
 * helper's UpdateNotification reads the UserDataManager singleton and the menu's data manager to
 * show or hide its badge or overlay, so UpdateNotification must run only after Init has created
 * the helpers.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class MenuFooter : MonoBehaviour
{
	public delegate void WindowFunc();

	private FooterMatchBtnCls _btnMatch;
	private FooterBtnCls _btnTeam;
	private FooterOtherBtnCls _btnOther;
	private FooterShopBtnCls _btnShop;
	private FooterScoutBtnCls _btnScout;
	private FooterBtnCls _btnOwnerroom;
	private ButtonAction2 _btnClose;
	
	private MenuVer5 _menu;
	private bool _isFinishInit;

	private WindowFunc _openWindow;
	private WindowFunc _closeWindow;

	private class FooterBtnCls
	{
		public ButtonAction2 _btn;
		public GameObject _exclamationObj;
		
		public FooterBtnCls( GameObject obj )
		{
			_btn = obj.GetComponent<ButtonAction2>();
			// The button object must have an "unread_bg" child, because the badge is hidden right
			// away.
			_exclamationObj = Common.GetFindGameObj( obj, "unread_bg" );

			_exclamationObj.SetActive( false );
		}
	}

	private class FooterMatchBtnCls : FooterBtnCls
	{
		public GameObject _objEntryTeamBtl;
		public Text _textEntryTeamBtl;

		public FooterMatchBtnCls( GameObject obj ) : base( obj )
		{
			_objEntryTeamBtl = Common.GetFindGameObj( obj, "Text_overlay" );
			_objEntryTeamBtl.SetActive( false );
			_textEntryTeamBtl = _objEntryTeamBtl.GetComponent<Text>();
		}

		/// <summary>
		/// Only ever turns the badge on: it is hidden at construction and nothing here hides it
		/// again. When several events match, the last one processed sets the overlay text.
		/// </summary>
		public void UpdateNotification( MenuVer5 menu )
		{
			GameLib.UserDataManager userDataManager = Singleton<GameLib.UserDataManager>.GetInstance();
			System.Collections.Generic.List<MenuMatchData> tmpTargetMatchDivDataList = menu.GetMenuDataManager().GetMenuMatchDataList();
			
			foreach( MenuMatchData menuMatchData in tmpTargetMatchDivDataList )
			{
				if( menuMatchData._eventDataM == null ) continue;

				//団体戦の場合は募集中ボタンを制御
				if( menuMatchData._eventDataM.IsTeamBtl() )
				{
					_textEntryTeamBtl.text = "団体戦受付中";
					_objEntryTeamBtl.SetActive( false );
					// During an event's teaser period the overlay shows only while the user has no
					// team chosen for that event; missing team battle data, a missing user list,
					// no entry for the event id, or a selection of NONE all count as not chosen.
					if( menuMatchData._eventDataM.IsTeaser( menu.GetMenuDataManager().GetInitDateTime() ) )
					{
						if( userDataManager._teamBattleData == null ||
							userDataManager._teamBattleData._userDataList == null ||
							!userDataManager._teamBattleData._userDataList.ContainsKey( menuMatchData._eventDataM._event_id ) ||
							userDataManager._teamBattleData._userDataList[menuMatchData._eventDataM._event_id].GetSelectTeamId() == TEAM_BTL_TEAM_ID.NONE )
						{
							_objEntryTeamBtl.SetActive( true );
						}
					}
					else if( menuMatchData._eventDataM.IsOpen( menu.GetMenuDataManager().GetInitDateTime() ) )
					{
						_objEntryTeamBtl.SetActive( true );
					}
				}
				
				// Applies to every event with master data, team battle or not; an open event
				// lights the badge and overwrites the overlay text.
				if( menuMatchData._eventDataM.IsOpen( menu.GetMenuDataManager().GetInitDateTime() ) )
				{
					_exclamationObj.SetActive( true );
					_textEntryTeamBtl.text = "団体戦開催中";
				}
			}
		}
	}
	
	private class FooterOtherBtnCls : FooterBtnCls
	{
		public FooterOtherBtnCls( GameObject obj ) : base( obj )
		{
		}
		
		public void Init( MenuVer5 menu )
		{
		}
		
		public void UpdateNotification( MenuVer5 menu )
		{
			GameLib.UserDataManager userDataManager = Singleton<GameLib.UserDataManager>.GetInstance();
			
			bool isExlamation = false;
			
			//ランキングの投票
			RankingVoteDataM tmpMasterData = menu.GetMenuDataManager().GetRankingVoteDataM();
			
			if( tmpMasterData != null && userDataManager._voteData != null )
			{
				// Example: 2 votes today against a daily maximum of 3 lights the badge; this check
				// and the free skill mixer check below are each enough on their own.
				if( userDataManager._voteData._today_vote_num < tmpMasterData._date_vote_max )
				{
					isExlamation = true;
				}
			}
			
			if( userDataManager._skillMixerData != null && 0 < userDataManager._skillMixerData._free_num )
			{
				isExlamation = true;
			}
			
			_exclamationObj.SetActive( isExlamation );
		}
	}
	
	private class FooterScoutBtnCls : FooterBtnCls
	{
		public GameObject _objScoutPass;
		
		public FooterScoutBtnCls( GameObject obj ) : base( obj )
		{
			_objScoutPass = Common.GetFindGameObj( obj, "Text_overlay" );
			_objScoutPass.SetActive( false );
		}
		
		public void UpdateNotification()
		{
			GameLib.UserDataManager userDataManager = Singleton<GameLib.UserDataManager>.GetInstance();
			
			if( Singleton<UserInfo>.GetInstance().ScoutPassInst.CanScout )
			{
				_objScoutPass.SetActive( true );
			}
			else
			{
				_objScoutPass.SetActive( false );
			}
		}
	}
	
	private class FooterShopBtnCls : FooterBtnCls
	{
		public FooterShopBtnCls( GameObject obj ) : base( obj )
		{
		}
		
		public void Init()
		{
		}
		
		public void UpdateNotification( MenuVer5 menu )
		{
			GameLib.UserDataManager userDataManager = Singleton<GameLib.UserDataManager>.GetInstance();
			// Without VIP info the badge keeps its current state.
			if( userDataManager._userVipInfo != null )
			{
				Dictionary<int, Expedition.ExpeditionDataM> dicExpedition = menu.GetMenuDataManager().GetExpeditionDataMDic();
				
				var goods_update_limit = 0;
				// Takes the update limit of the first expedition entry whose level equals the
				// user's VIP level; with no matching entry the limit stays 0 and the badge goes
				// off for any non-negative update count.
				foreach( var expeditionData in dicExpedition )
				{
					var data = expeditionData.Value;

					if( userDataManager._userVipInfo.lv != data._expedition_lv )
					{
						continue;
					}
					
					goods_update_limit = data._goods_update_limit;
					break;
				}
				
				// Example: a limit of 5 with 2 updates used shows the badge, while 5 used hides
				// it.
				if( userDataManager._userVipInfo.update_num < goods_update_limit )
				{
					_exclamationObj.SetActive( true );
				}
				else
				{
					_exclamationObj.SetActive( false );
				}
			}
		}
	}
	
	
	private void FindObj()
	{
		_btnMatch = new FooterMatchBtnCls( Common.GetFindGameObj_formPath( this.gameObject, "FooterMenu_bg/button_match" ) );
		_btnTeam = new FooterBtnCls( Common.GetFindGameObj_formPath( this.gameObject, "FooterMenu_bg/button_team" ) );
		_btnOther = new FooterOtherBtnCls( Common.GetFindGameObj_formPath( this.gameObject, "FooterMenu_bg/button_other" ) );
		_btnShop = new FooterShopBtnCls( Common.GetFindGameObj_formPath( this.gameObject, "FooterMenu_bg/button_shop" ) );
		_btnScout = new FooterScoutBtnCls( Common.GetFindGameObj_formPath( this.gameObject, "FooterMenu_bg/button_scout" ) );
		_btnOwnerroom = new FooterBtnCls( Common.GetFindGameObj_formPath( this.gameObject, "FooterMenu_bg/button_ownerroom" ) );
		_btnClose = Common.GetFindGameObj_formPath( this.gameObject, "FooterMenu_bg/button_close" ).GetComponent<ButtonAction2>();
	}

	private void Init( MenuVer5 menu, GameObject menuWindowParent, ButtonAction2.DelegateFunc closeFunc )
	{
		//オブジェクトの取得
		FindObj();
		
		_menu = menu;

		// Each window button activates the shared parent, opens its prefab there, and registers a
		// close action that deactivates the parent again and calls the close hook.
		_btnMatch._btn.SetActionFunction( () =>
		{
			menuWindowParent.SetActive(true);
			MenuWindowBase win = MenuWindowBase.CreateOpenWindow( _menu, menuWindowParent, "Prefabs/MenuVer5/MenuWindow/MenuWindowMatch" );
			OpenWindow();
			win.AddCloseBtnFunc( () =>
			{
				menuWindowParent.SetActive(false);
				CloseWindow();
			}
			);
		}
		);
		_btnTeam._btn.SetActionFunction( () =>
		{
			menuWindowParent.SetActive(true);
			MenuWindowBase win = MenuWindowBase.CreateOpenWindow( _menu, menuWindowParent, "Prefabs/MenuVer5/MenuWindow/MenuWindowTeam" );
			OpenWindow();
			win.AddCloseBtnFunc( () =>
			{
				menuWindowParent.SetActive(false);
				CloseWindow();
			}
			);
		}
		);
		
		_btnOther.Init( _menu );
		_btnOther._btn.SetActionFunction( () =>
		{
			menuWindowParent.SetActive(true);
			MenuWindowBase win = MenuWindowBase.CreateOpenWindow( _menu, menuWindowParent, "Prefabs/MenuVer5/MenuWindow/MenuWindowOther" );
			OpenWindow();
			win.AddCloseBtnFunc( () =>
			{
				menuWindowParent.SetActive(false);
				CloseWindow();
			}
			);
		}
		);
		
		_btnShop.Init();
		_btnShop._btn.SetActionFunction( () =>
		{
			FadeManager.Instance.LoadLevel( "shop", 0.2f, -0.2f );
		}
		);

		_btnScout._btn.SetActionFunction( () =>
		{
			FadeManager.Instance.LoadLevel( "scout", 0.2f, -0.2f );
		}
		);
		_btnOwnerroom._btn.SetActionFunction( () =>
		{
			FadeManager.Instance.LoadLevel( "ownerroom", 0.2f, -0.2f );
		}
		);
		
		_btnClose.gameObject.SetActive(true);
		// The caller's closeFunc becomes the close button's action, and the button is shown each
		// time Init runs.
		_btnClose.SetActionFunction(closeFunc);

		UpdateNotification();
	}

	public IEnumerator InitCoroutine( MenuVer5 menu, GameObject menuWindowParent, ButtonAction2.DelegateFunc closeFunc )
	{
		Init( menu, menuWindowParent, closeFunc );
		//ローディング表示させる為に1フレーム待つ
		yield return 0;

		// Because the yield resumes on the next frame, IsFinishInit turns true one frame after the
		// buttons are wired.
		_isFinishInit = true;
	}

	public bool IsFinishInit()
	{
		return _isFinishInit;
	}

	/// <summary>
	/// Hides the close button; ResetOwnerRoomSetting shows it again.
	/// </summary>
	public void InitOwnerRoomSetting()
	{
		_btnClose.gameObject.SetActive(false);
	}

	public void ResetOwnerRoomSetting()
	{
		_btnClose.gameObject.SetActive(true);
	}

	public void SetCloseWindowFunc( WindowFunc func )
	{
		_closeWindow = func;
	}

	public void SetOpenWindowFunc( WindowFunc func )
	{
		_openWindow = func;
	}

	private void OpenWindow()
	{
		// The hooks are read when a window opens or closes, so they can be set before or after
		// Init.
		if( _openWindow != null ) _openWindow();
	}

	private void CloseWindow()
	{
		if( _closeWindow != null ) _closeWindow();
	}

	public void UpdateNotification()
	{
		// The team and owner room buttons have no refresh, so their badges stay hidden from
		// construction.
		_btnMatch.UpdateNotification( _menu );
		_btnOther.UpdateNotification( _menu );
		_btnScout.UpdateNotification();
		_btnShop.UpdateNotification( _menu );
	}
}
