/*
 * Builds a submenu window. FindObj looks up its buttons under the prefab's "window" child, and
 * Init then binds each button to a scene load, a sibling window or a help page. Scene buttons fade
 * to another level through FadeManager. Setting, Capture and Title open a sibling window under the
 * same parent, hide this one, and register a close callback that shows it again. Two notification
 * badges come from user data: the contest badge when today's vote count is below the daily
 * maximum, and the skill-mixer badge when free uses remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuWindowOther : MenuWindowBase
{
	/// <summary>
	/// Resources path of this window's prefab, in the same form as MenuWindowSetting.resourcesPath
	/// and MenuWindowTitle.resourcesPath, which CreateOpenWindow receives below.
	/// </summary>
	public const string resourcesPath = "Prefabs/MenuVer5/MenuWindow/MenuWindowOther";

	private ButtonAction2 _btnStatus;
	private ButtonAction2 _btnDirectory;
	private ButtonAction2 _btnRanking;
	private ButtonAction2 _btnContest;
	/// <summary>
	/// Badge on the contest button, assembled in FindObj from the button's own
	/// unread_bg/notificationIcon child rather than from the window.
	/// </summary>
	private NotificationIcon _iconContest;
	private help.HelpButtonAction2 _btnHelp;
	private help.HelpButtonAction2 _btnTermsOfService;
	private ButtonAction2 _btnSetting;
	private ButtonAction2 _btnCapture;
	private ButtonAction2 _btnSkillmixer;
	/// <summary>
	/// Badge on the skill-mixer button, built the same way as the contest badge.
	/// </summary>
	private NotificationIcon _iconSkillmixer;
	private ButtonAction2 _btnExchange;
	private ButtonAction2 _btnTitle;
	private ButtonAction2 _btnReturn;
	
	
	/// <summary>
	/// Resolves every button by child name. All of them except return are searched under the
	/// "window" child; return is searched from this object's root. The names must match the prefab
	/// hierarchy, because each lookup is followed straight away by GetComponent with no check in
	/// between.
	/// </summary>
	private void FindObj()
	{
		GameObject window = Common.GetFindGameObj_formPath(gameObject, "window");
		_btnStatus		= Common.GetFindGameObj(window, "button_status").GetComponent<ButtonAction2>();
		_btnDirectory	= Common.GetFindGameObj(window, "button_directory").GetComponent<ButtonAction2>();
		_btnRanking		= Common.GetFindGameObj(window, "button_ranking").GetComponent<ButtonAction2>();
		_btnContest		= Common.GetFindGameObj(window, "button_contest").GetComponent<ButtonAction2>();
		// Each badge needs three parts under its button: the icon container, its unread-count Text
		// and the exclamation image. NotificationIcon receives them in that order.
		GameObject notificationIcon = Common.GetFindGameObj_formPath(_btnContest.gameObject, "unread_bg/notificationIcon");
		Text iconText = Common.GetFindGameObj_formPath(notificationIcon, "Text_unread").GetComponent<Text>();
		GameObject iconImage = Common.GetFindGameObj_formPath(notificationIcon, "exclamation");
		_iconContest = new NotificationIcon(notificationIcon, iconText, iconImage);
		_btnHelp				=	Common.GetFindGameObj( window, "button_help" ).GetComponent<help.HelpButtonAction2>();
		_btnTermsOfService		=	Common.GetFindGameObj( window, "button_terms" ).GetComponent<help.HelpButtonAction2>();
		_btnSetting				= Common.GetFindGameObj(window, "button_setting").GetComponent<ButtonAction2>();
		_btnCapture				= Common.GetFindGameObj(window, "button_capture").GetComponent<ButtonAction2>();
		_btnSkillmixer			= Common.GetFindGameObj(window, "button_skillmixer").GetComponent<ButtonAction2>();
		GameObject notificationIcon2 = Common.GetFindGameObj_formPath(_btnSkillmixer.gameObject, "unread_bg/notificationIcon");
		Text iconText2 = Common.GetFindGameObj_formPath(notificationIcon2, "Text_unread").GetComponent<Text>();
		GameObject iconImage2 = Common.GetFindGameObj_formPath(notificationIcon2, "exclamation");
		_iconSkillmixer = new NotificationIcon(notificationIcon2, iconText2, iconImage2);
		_btnExchange			= Common.GetFindGameObj(window, "button_exchange").GetComponent<ButtonAction2>();
		_btnTitle				= Common.GetFindGameObj(window, "button_title").GetComponent<ButtonAction2>();
		_btnReturn				= Common.GetFindGameObj(gameObject, "return").GetComponent<ButtonAction2>();
	}
	/// <summary>
	/// Activates the window, fills the fields through FindObj, then wires the buttons. Every
	/// binding below dereferences a field that FindObj sets, so FindObj must stay ahead of them.
	/// </summary>
	protected override void Init ()
	{
		gameObject.SetActive(true);
		FindObj ();
		
		InitBtnChildrenImage(_btnStatus);
		_btnStatus.SetActionFunction ( 
    		delegate() 
    		{
    			FadeManager.Instance.LoadLevel( "game_record", 0.2f, -0.2f );
   		    }
    	);

		InitBtnChildrenImage(_btnDirectory);
		_btnDirectory.SetActionFunction ( 
    		delegate() 
    		{
    			FadeManager.Instance.LoadLevel( "players_book", 0.2f, -0.2f );
   		    }
    	);

		InitBtnChildrenImage(_btnRanking);
		_btnRanking.SetActionFunction ( 
    		delegate() 
    		{
    			FadeManager.Instance.LoadLevel( "ranking", 0.2f, -0.2f );
   		    }
    	);


		InitBtnChildrenImage(_btnContest);
		_btnContest.SetActionFunction ( 
    		delegate() 
    		{
    			FadeManager.Instance.LoadLevel( "vote", 0.2f, -0.2f );
   		    }
    	);
		// The badge starts hidden. It stays hidden when the menu has no ranking vote data, because
		// the check below only runs when that data exists.
		_iconContest.SetActive(false);

		RankingVoteDataM rankingVoteData = _menu.GetMenuDataManager().GetRankingVoteDataM();
		if(rankingVoteData != null)
		{
			// Example: with 1 vote cast today and a daily maximum of 3, 1 < 3, so the badge shows
			// with its exclamation. At 3 of 3, or when the user has no vote data, it is hidden.
			if(Singleton<GameLib.UserDataManager>.GetInstance()._voteData != null && Singleton<GameLib.UserDataManager>.GetInstance()._voteData._today_vote_num < rankingVoteData._date_vote_max)
			{
				_iconContest.SetActive(true);
				_iconContest.EnableExclamation();
			}
			else
			{
				_iconContest.SetActive(false);
			}
		}
		
		InitBtnChildrenImage(_btnHelp);
		_btnHelp.Init();
		// The help page depends on the menu and the current scene, so UpdateUrl picks it rather
		// than setting it inline.
		UpdateUrl();
		
		InitBtnChildrenImage(_btnTermsOfService);
		_btnTermsOfService.Init();
		// The terms button is given one fixed relative page, whatever the scene.
		_btnTermsOfService.SetHelpUrl("web/html/terms/terms_of_use.html");
		
		
		InitBtnChildrenImage(_btnSetting);
		_btnSetting.SetActionFunction ( 
    		delegate ()
    		{
				// Opens the settings window as a sibling under this window's parent, then hides
				// this one. MenuWindowSetting attaches the callback to its return button, so
				// leaving settings that way shows this window again.
				MenuWindowBase nextWindow = CreateOpenWindow(_menu, transform.parent.gameObject, MenuWindowSetting.resourcesPath);
				nextWindow.AddCloseBtnFunc(
		 			delegate() 
					{
						gameObject.SetActive(true);
		 			}
				);
				gameObject.SetActive(false);
			}
		);

		InitBtnChildrenImage(_btnCapture);
		_btnCapture.SetActionFunction ( 
    		delegate ()
    		{
				// Same sibling-window pattern as Setting, but the capture prefab is loaded from a
				// literal path.
				MenuWindowBase nextWindow = CreateOpenWindow(_menu, transform.parent.gameObject, "Prefabs/MenuVer5/MenuWindow/MenuWindowCapture");
				nextWindow.AddCloseBtnFunc(
		 			delegate() 
					{
						gameObject.SetActive(true);
		 			}
				);
				gameObject.SetActive(false);
			}
		);
		
		InitBtnChildrenImage(_btnSkillmixer);
		_btnSkillmixer.SetActionFunction ( 
    		delegate() 
    		{
    			FadeManager.Instance.LoadLevel( "skill_mixer", 0.2f, -0.2f );
				}
    	);
		// The button is shown only when UserInfo reports the skill mixer as open. The badge logic
		// below runs either way.
		_btnSkillmixer.gameObject.SetActive(UserInfo.GetInstance().OpenSkillMixerFlg);
		// Example: a _free_num of 2 shows the badge with its exclamation. A value of 0 or below,
		// or no skill-mixer data, hides it.
		if(Singleton<GameLib.UserDataManager>.GetInstance()._skillMixerData != null && Singleton<GameLib.UserDataManager>.GetInstance()._skillMixerData._free_num > 0)
		{
			_iconSkillmixer.SetActive(true);
			_iconSkillmixer.EnableExclamation();
		}
		else
		{
			_iconSkillmixer.SetActive(false);
		}
		
		InitBtnChildrenImage(_btnExchange);
		_btnExchange.AddActionFunction(
    		delegate() 
    		{
    			FadeManager.Instance.LoadLevel( "exchange_medal", 0.2f, -0.2f );
				}
    	);
		
		InitBtnChildrenImage(_btnTitle);
		_btnTitle.AddActionFunction(
    		delegate ()
    		{
				// MenuWindowTitle attaches this close callback to both its No and return buttons,
				// so either one shows this window again.
				MenuWindowBase nextWindow = CreateOpenWindow(_menu, transform.parent.gameObject, MenuWindowTitle.resourcesPath);
				nextWindow.AddCloseBtnFunc(
		 			delegate() 
					{
						gameObject.SetActive(true);
		 			}
				);
				gameObject.SetActive(false);
			}
		);
		
		_btnReturn.AddActionFunction ( 
    		delegate() 
    		{
    			Close();
   		    }
    	);
	}
	
	/// <summary>
	/// Close callbacks from the opener are attached to the return button, next to the Close handler
	/// that Init adds.
	/// </summary>
	public override void AddCloseBtnFunc( ButtonAction2.DelegateFunc func )
	{
		_btnReturn.AddActionFunction( func );
	}
	
	/// <summary>
	/// A non-empty URL from the menu takes precedence and ends the method. Otherwise the current
	/// scene name selects a page, and any scene not listed keeps help_menu.html.
	/// </summary>
	private void UpdateUrl()
	{
    	string url = _menu.GetHelpUrl();
		if (!string.IsNullOrEmpty(url))
		{
			_btnHelp.SetHelpUrl(url);
			return;
		}
		
		url = "web/html/help/help_menu.html";
		// Example: in scene "chara_list" with no menu URL, the switch gives help_chara.html.
		// Several scenes share one page, such as chara, chara_list and condition, or the ranking
		// scenes that use help_league.html.
		switch (Application.loadedLevelName)
		{
		case "ownerroom":			url = "web/html/help/help_ownerroom.html";			break;
		case "ownerroom_v5":		url = "web/html/help/help_ownerroom.html";			break;
		case "bingo":				url = "web/html/help/help_bingo.html";				break;
		case "challenge":			url = "web/html/help/help_challenge.html";			break;
		case "chara":				url = "web/html/help/help_chara.html";				break;
		case "chara_list":			url = "web/html/help/help_chara.html";				break;
		case "collaboration":		url = "web/html/help/help_collabo.html";			break;
		case "condition":			url = "web/html/help/help_chara.html";				break;
		case "exchange_medal":		url = "web/html/help/help_medal_exchange.html";		break;
		case "expedition":			url = "web/html/help/help_expedition.html";			break;
		case "friend":				url = "web/html/help/help_friend.html";				break;
		case "game_record":			url = "web/html/help/help_record.html";				break;
		case "league2_result":		url = "web/html/help/help_menu.html";				break;
		case "league2_select":		url = "web/html/help/help_league.html";				break;
		case "manage":				url = "web/html/help/help_manage.html";				break;
		case "namechange":			url = "web/html/help/help_league.html";				break;
		case "players_book":		url = "web/html/help/help_players_book.html";		break;
		case "present":				url = "web/html/help/help_present.html";			break;
		case "ranking":				url = "web/html/help/help_ranking.html";			break;
		case "ranking_event":		url = "web/html/help/help_league.html";			break;
		case "ranking_team_btl":	url = "web/html/help/help_league.html";				break;
		case "ranking_vote":		url = "web/html/help/help_league.html";				break;
		case "ranking_winpoint":	url = "web/html/help/help_league.html";				break;
		// The "#2" fragment is kept as part of the relative URL passed to SetHelpUrl.
		case "scenario_select":		url = "web/html/help/help_scenario.html#2";			break;
		case "scout":				url = "web/html/help/help_scout.html";				break;
		case "scout_result_0505":	url = "web/html/help/help_scout.html";				break;
		case "setting":				url = "web/html/help/help_menu.html";				break;
		case "shop":				url = "web/html/help/help_shop.html";				break;
		case "skill_mixer":			url = "web/html/help/help_skill_mixer.html";		break;
		case "team_edit":			url = "web/html/help/help_team_edit.html";			break;
		case "treatment":			url = "web/html/help/help_treatment.html";			break;
		case "valsatia":			url = "web/html/help/help_valsatia.html";			break;
		case "valsatia_list":		url = "web/html/help/help_valsatia.html";			break;
		case "vote":				url = "web/html/help/help_vote.html";				break;
		}
		_btnHelp.SetHelpUrl(url);
	}
}
