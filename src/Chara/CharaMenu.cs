/*
 * Footer bar for character screens; what its buttons do depends on the CharaStatus.TYPE given to
 * Init. SCOUT hides the menu and tab buttons. CHARA switches tabs inside CharaManager, OWNERROOM
 * loads a level for the character found by id, and the players-book button loads "players_book"
 * for every visible type. The menu button instantiates a menu prefab, and the close callback
 * destroys it.
 */
using UnityEngine;

namespace Chara
{
	public class CharaMenu : FooterBar
	{
		// メニュー.
		public enum MENU
		{
			/// <summary>
			/// STATUS is -1, so the rest start at 0. These values index _menu_button and are also
			/// stored as each button's user parameter.
			/// </summary>
			STATUS = -1,
			APPEARANCE,
			SKILL,
			PRESENT,
			SCENARIO,
			TRAINING,
			PLAYERS_BOOK,
		}

		[SerializeField] private ButtonAction[] _menu_button = null;	// メニューボタン.
		[SerializeField] private ButtonAction _list_button = null;		// リスト画面ボタン.
		[SerializeField] private TabCheck _scneario_num = null;			// シナリオ未読数.

		/// <summary>
		/// Holds the instance created by onMenuBtnDown until onMenuClose destroys it.
		/// </summary>
		private GameObject _menuWindowObj = null;

		public void Init(CharaStatus.TYPE a_menu_type, int a_chara_id = -1)
		{
			_button_return.gameObject.SetActive(false);

			// メニューボタン.
			if(a_menu_type == CharaStatus.TYPE.SCOUT)
			{
				_button_menu.gameObject.SetActive(false);
			}
			else
			{
				_button_menu.gameObject.SetActive(true);
				_button_menu.SetActionFunction(onMenuBtnDown);
			}

			// i runs from 0 (APPEARANCE) to 5 (PLAYERS_BOOK), so _menu_button needs at least six
			// entries.
			for(int i = (int)CharaMenu.MENU.APPEARANCE; i <= (int)CharaMenu.MENU.PLAYERS_BOOK; ++i)
			{
				// メニューボタン.
				if(a_menu_type == CharaStatus.TYPE.SCOUT)
				{
					_menu_button[i].gameObject.SetActive(false);
				}
				else
				{
					_menu_button[i].gameObject.SetActive(true);
					_menu_button[i]._invalid_flg = false;
					_menu_button[i].SetDecisionState(ButtonAction.State.NONE);
					// Each button stores its own menu value, so the one shared handler shape can
					// tell which button was tapped.
					_menu_button[i].SetUserParamObj((CharaMenu.MENU)i);
					// The closure captures a_menu_type and a_chara_id from this Init call; types
					// other than CHARA and OWNERROOM react only to PLAYERS_BOOK.
					_menu_button[i].SetActionFunction2(delegate(ButtonAction a_self){
						CharaMenu.MENU menu = (CharaMenu.MENU)a_self.GetUserParamObj();

						if(menu == CharaMenu.MENU.PLAYERS_BOOK)								// 選手図鑑選択時の処理.
						{
							StdChara._playersbook_chara_id = a_chara_id;
							FadeManager.GetInstance().LoadLevel("players_book", 0.2f, -0.2f);
						}
						else if(a_menu_type == CharaStatus.TYPE.CHARA)					// キャラ育成選択時の処理.
						{
							(CommonManager.Instance as CharaManager).ChangeTab((CharaMenu.MENU)a_self._user_param_obj);
						}
						else if(a_menu_type == CharaStatus.TYPE.OWNERROOM)					// オーナー部屋選択時の処理.
						{
							StdChara.CharaDataEx temp_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(a_chara_id);
							// If no character matches a_chara_id, the tap does nothing.
							if(temp_data != null)
							{
								StdChara.LoadLevel(temp_data._man_id, menu, 0.5f, -1.0f);
							}
						}
					});
				}
			}

			// 選手リスト.
			if(_list_button != null)
			{
				// The list button appears only in the CHARA context; the null check allows prefabs
				// without one.
				_list_button.gameObject.SetActive(a_menu_type == CharaStatus.TYPE.CHARA);
				_list_button.SetDecisionState(ButtonAction.State.NONE);
				_list_button.SetActionFunction(delegate(){
					FadeManager.Instance.LoadLevel("chara_list", 0.2f, -0.2f);
				});
			}
		}

		public void SetNewScearioNum(int a_num)
		{
			// A count of zero is sent on as -1; every other value, negatives included, passes
			// unchanged.
			if(a_num == 0) a_num = -1;
			_scneario_num.SetNum(a_num);
		}

		public void SetReturnButtonAction(ButtonAction.DelegateFunc a_func)
		{
			_button_return.SetActionFunction(a_func);
		}
		public void SetReturnButtonAction2(ButtonAction.DelegateFunc2 a_func)
		{
			_button_return.SetActionFunction2(a_func);
		}

		private void onMenuBtnDown()
		{
			_menuWindowObj = Instantiate(Resources.Load("Prefabs/Menu/MenuPrefab")) as GameObject;
			Menu.MenuInfoData comp = _menuWindowObj.GetComponent<Menu.MenuInfoData>();
			comp.InitUI(onMenuClose);
			_menuWindowObj.SetActive (true);
		}

		private void onMenuClose()
		{
			// The null check makes a repeated close harmless once the window has already been
			// destroyed.
			if(_menuWindowObj != null) {
				Destroy(_menuWindowObj);
				_menuWindowObj = null;
			}
		}
	}
}
