/*
 * Sub window with four match buttons, one in each corner. Init reads the match data list and the
 * init time from the menu's data manager. It places each entry by its position id and hands each
 * corner's entry, or null, to a MatchBtn. A MatchBtn shows the entry's image and texts and wires a
 * scene transition, which is gated by owner level for event matches. With no usable entry it shows
 * a disabled placeholder instead.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLib;
using System.Collections.Generic;
public class MenuWindowMatch : MenuWindowBase 
{
	public const string resourcesPath = "Prefabs/MenuVer5/MenuWindow/MenuWindowMatch";


	/// <summary>
	/// Image and texts shown in a slot that has no usable match data.
	/// </summary>
	class UnOpenData {
		public Texture2D _texture;
		public string _strTitle;
		public string _strDetail;

		public UnOpenData(Texture2D texture , string strTitle , string strDetail ) {
			_texture 	= texture;
			_strTitle 	= strTitle;
			_strDetail  = strDetail;

		}
	}

	/// <summary>
	/// Wraps one corner button. The constructor finds its lock, title and detail texts and its
	/// exclamation badge, and Init fills them from match data or from placeholder data.
	/// </summary>
	class MatchBtn {

		MenuMatchData _menuMatchData;
		string _transition;
		GameObject _obj;
		ButtonAction2 _btn;
		Text _textLock;
		Text _textDetail;
		Text _textTitle;
		GameObject _exclamationObj;

		public MatchBtn(GameObject obj) {
			_obj = obj;
			_btn = _obj.GetComponent<ButtonAction2>();
			_textLock 	= Common.GetFindGameObj(obj , "LockText").GetComponent<Text>();
			GameMgr.GetInstance().AddCanvasText(_textLock);
			_textTitle 	= Common.GetFindGameObj(obj , "Text_title").GetComponent<Text>();
			GameMgr.GetInstance().AddCanvasText(_textTitle);
			_textDetail 	= Common.GetFindGameObj(obj , "Text").GetComponent<Text>();
			GameMgr.GetInstance().AddCanvasText(_textDetail);
			_exclamationObj = Common.GetFindGameObj( obj , "exclamation_bg");
		}



		public void Init(MenuMatchData menuMatchData , UnOpenData unOpenData , System.DateTime nowTime) {
			_menuMatchData = menuMatchData;
			_obj.SetActive(true);
			// An entry is usable only if it has event data or a non-empty transition. A null
			// entry, or one with neither, falls through to the placeholder.
			if( (menuMatchData != null) && (menuMatchData._eventDataM != null || !string.IsNullOrEmpty( menuMatchData._transition ))) {

				_transition = menuMatchData._transition;
				Texture2D tex = (Texture2D)_menuMatchData._menuMatchImg;
				// The sprite covers the whole texture and has a centred pivot.
				Sprite spr= Sprite.Create (tex , new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				_obj.GetComponent<Image>().sprite = spr;

				_textTitle.text = _menuMatchData._menuMatchDataM._text_title;
				_textDetail.text = _menuMatchData._menuMatchDataM._text_detail;
				if( menuMatchData._eventDataM == null ) {
					InitNormalMatch();
				}
				else {
					InitEventMatch(nowTime);
				}

			}
			else {
				// Needs the placeholder texture to have loaded; a null texture throws at
				// tex.width.
				Texture2D tex = unOpenData._texture;
				Sprite spr= Sprite.Create (tex , new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				_obj.GetComponent<Image>().sprite = spr;
				
				_textLock.gameObject.SetActive(false);
				
				_btn.enabled = false;
				_exclamationObj.SetActive(false);

				_textTitle.text = unOpenData._strTitle;
				_textDetail.text = unOpenData._strDetail;
			}
		}

		/// <summary>
		/// Without event data the button opens the transition scene with no level check.
		/// </summary>
		void InitNormalMatch() {

			_exclamationObj.SetActive(false);
			_textLock.gameObject.SetActive(false);
			_btn.SetActionFunction(()=>{
				FadeManager.Instance.LoadLevel(_transition , 0.2f , -0.2f);
			});
		}

		/// <summary>
		/// The badge shows while the event is open at nowTime. The level gate comes next: reaching
		/// the required level unlocks the button, and an empty transition then leaves it disabled.
		/// </summary>
		void InitEventMatch(System.DateTime nowTime) {
			if( _menuMatchData._eventDataM.IsOpen(nowTime)) {
				_exclamationObj.SetActive(true);
			}
			else {
				_exclamationObj.SetActive(false);
			}

			if( UserData.GetOwnerLv() >= _menuMatchData._eventDataM._banner_open_user_lv) {
				_textLock.gameObject.SetActive(false);
				if( string.IsNullOrEmpty( _transition ) ) {

					_btn.enabled = false;
				}
				else {
					_btn.SetActionFunction(()=>{
						string transUrl = _transition.Replace("scene://" , "");
						GameMgr.GetInstance().SetEventBannerFlg(true);
						GameMgr.GetInstance().SetEventBannerId(_menuMatchData._eventDataM._event_id);
						FadeManager.Instance.LoadLevel(transUrl , 0.2f , -0.2f);
					});
				}
			}
			else {
				_textLock.gameObject.SetActive(true);
				// Writes the level into the lock text; with a required level of 10, the #LEVEL#
				// placeholder becomes 10.
				_textLock.text = 	 _textLock.text.Replace("#LEVEL#" , _menuMatchData._eventDataM._banner_open_user_lv.ToString());
				_btn._invalid_flg = true;
			}

		}
	}


	MatchBtn _btnLocalLeague;
	MatchBtn _btnEventLeague;
	MatchBtn _btnExhibition;
	MatchBtn _btnTeamBtl;
	
	ButtonAction2 _btnReturn;
	
	void FindObj()

	{
		GameObject _buttons 		= Common.GetFindGameObj(this.gameObject , "buttons");
		GameObject _buttonLU 	= Common.GetFindGameObj(_buttons , "buttonLU");
		_btnLocalLeague = new MatchBtn(_buttonLU);
		
		GameObject _buttonRU 	= Common.GetFindGameObj(_buttons , "buttonRU");
		_btnEventLeague = new MatchBtn(_buttonRU);
		
		GameObject _buttonLD 	= Common.GetFindGameObj(_buttons , "buttonLD");
		_btnExhibition = new MatchBtn(_buttonLD);
		
		GameObject _buttonRD 	= Common.GetFindGameObj(_buttons , "buttonRD");
		_btnTeamBtl = new MatchBtn(_buttonRD);


		_btnReturn 		= Common.GetFindGameObj(this.gameObject , "return").GetComponent<ButtonAction2>();

	}




	override protected void Init()

	{
		this.gameObject.SetActive(true);
		FindObj();

		System.DateTime nowTime = _menu.GetMenuDataManager().GetInitDateTime();


		List<MenuMatchData> menuMatchList = _menu.GetMenuDataManager().GetMenuMatchDataList();
		
		
		// All four corners start empty. The indexer overwrites, so a later entry for the same
		// position replaces an earlier one, and an unknown position id adds a key that no button
		// reads.
		Dictionary<int , MenuMatchData> _dictPositionMatch = new Dictionary<int , MenuMatchData>();
		
		_dictPositionMatch.Add(MenuMatchDataM.Position_TopLeft , null);
		_dictPositionMatch.Add(MenuMatchDataM.Position_TopRight , null);
		_dictPositionMatch.Add(MenuMatchDataM.Position_BottomLeft , null);
		_dictPositionMatch.Add(MenuMatchDataM.Position_BottomRight , null);
		foreach(MenuMatchData wk_menudata in menuMatchList) {
			MenuMatchDataM wk_dataM = 	wk_menudata._menuMatchDataM;
			
			EventDataM wk_eventDataM = wk_menudata._eventDataM;
			
			_dictPositionMatch[ wk_dataM._position_id ] = wk_menudata;

		}

		Texture2D EventLeagueTex = Resources.Load<Texture2D>("Texture/menu/no_match");
		
		Texture2D TermTex = Resources.Load<Texture2D>("Texture/menu/no_match_RD");
		
		
		
		
		// Every slot except the bottom right one shares this event placeholder. The bottom right
		// slot gets the term texture with blank texts.
		UnOpenData unOpenEvent 	= new UnOpenData(EventLeagueTex 			, "イベントリーグ" , "現在開催されていません");
		
		UnOpenData unOpenTerm 	= new UnOpenData(TermTex 			, "", "");
		
		
		_btnLocalLeague.Init(_dictPositionMatch[MenuMatchDataM.Position_TopLeft] , unOpenEvent , _menu.GetMenuDataManager().GetInitDateTime() );
		_btnExhibition.Init(_dictPositionMatch[MenuMatchDataM.Position_BottomLeft] , unOpenEvent , _menu.GetMenuDataManager().GetInitDateTime() );
		_btnEventLeague.Init(_dictPositionMatch[MenuMatchDataM.Position_TopRight] , unOpenEvent , _menu.GetMenuDataManager().GetInitDateTime()  );
		_btnTeamBtl.Init(_dictPositionMatch[MenuMatchDataM.Position_BottomRight] , unOpenTerm , _menu.GetMenuDataManager().GetInitDateTime() );


		
		_btnReturn.AddActionFunction(()=>{
			Close();
		});

	}

	public override void AddCloseBtnFunc( ButtonAction2.DelegateFunc func ) {
		_btnReturn.AddActionFunction(func);
	}



}
