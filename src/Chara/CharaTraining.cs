/*
 * Drives a character's training-menu screen with two tabs: using owned menus (training) and
 * selling them (buy). Init must run first: it creates the confirm dialog, wires the tab, sort,
 * training and sale buttons, and sets up the scroll list's row template. UpdateData or GetData
 * then starts a coroutine that may refresh the cached training and campaign data from the web
 * server. The coroutine builds menu containers, loads their item assets and fills the list sorted
 * by acquisition time. Rows report taps through OnSelectItemCallback into the shared
 * _selectedList, and UpdateObject then recomputes tab visuals, button enabling, the sale total and
 * every row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;
using GameLib.TrainingData;

namespace Chara
{
	public class CharaTraining : MonoBehaviour
	{
		/// <summary>
		/// Cap on selected menus in the training tab. Selection code does not check it; instead,
		/// once this many are selected, every unselected row is drawn in the MAX state so it offers
		/// no select button.
		/// </summary>
		private const int SAME_TRAINING_MENU_MAX = 5;

		[SerializeField] private NaviChara		_navi_chara;
		[SerializeField] private ScrollControlList		_list;
		[SerializeField] private ScrollControlListCamera		_list_camera;
		[SerializeField] private TextUnit				_text_menu_num;
		[SerializeField] private TextUnit				_text_menu_max;
		[SerializeField] private ButtonAction[]			_tab_training;
		[SerializeField] private ButtonAction[]			_tab_buy;
		[SerializeField] private GameObject				_training_btn_obj;
		[SerializeField] private GameObject				_training_btn_obj_campaign;
		[SerializeField] private ButtonAction			_button_sale;
		[SerializeField] private TextUnit				_text_total_sale;
		[SerializeField] private NumberDisp				_number_g;
		[SerializeField] private ConfirmCharaTrainingBuy	_confirm_buy;
		[SerializeField] private ButtonAction			_button_sort;
		[SerializeField] private ConfirmTrainingSort	_confirm_sort;
		[SerializeField] private TextUnit				_text_sort;
		[SerializeField] private GameObject				_list_empty_obj;

		private Dictionary<int, CharaTrainingMenuUnit>	_list_data;

		private ConfirmCharaTraining					_confirm_training;
		private ConfirmCharaTrainingResult				_confirm_result;
		/// <summary>
		/// Becomes true only at the very end of GetDataCoroutine, after assets are loaded and the
		/// list is filled.
		/// </summary>
		private bool									_loaded = false;
		public bool loaded
		{
			get { return _loaded; }
		}

		/// <summary>
		/// Filled from GameMgr's active campaigns in GetDataCoroutine and searched by type in
		/// GetFindCampaignDataM.
		/// </summary>
		private List<CampaignDataM>						_campaign_data_m_list = new List<CampaignDataM> ();
		private List<CampaignDataI>						_campaign_data_i_list = new List<CampaignDataI> ();

		/// <summary>
		/// Every owned menu, built from the cached user data; this list is never reordered and
		/// serves as the source for sorting.
		/// </summary>
		private List<TrainingMenuContainer>			_trainingMenuList;
		/// <summary>
		/// Sorted and filtered view actually handed to the scroll list.
		/// </summary>
		private List<TrainingMenuContainer>			_sortFilterMenuList;
		/// <summary>
		/// The "btn_sell" child of each training-button variant; UpdateExeBtn shows one variant or
		/// the other, and both open the same dialog.
		/// </summary>
		private ButtonAction							_trainingBtn;
		private ButtonAction							_trainingBtnCampaign;

		/// <summary>
		/// Kept for OpenConfirmTrainingResult, which looks the character up again when the result
		/// dialog opens.
		/// </summary>
		private int		_charaManId = -1;

		public void Init( int a_man_id )
		{
			_charaManId = a_man_id;

			GameObject obj = Instantiate( Resources.Load( "Prefabs/Confirm/DialogCharaTraining" ) ) as GameObject;
			_confirm_training = obj.GetComponent<ConfirmCharaTraining>();
			_confirm_training.Init( this, false );
			_confirm_buy.Init (this);

			_confirm_sort.Init( new ConfirmTrainingSort.DelegateFuncSort(  OnSortFilterCallback ) );
			_button_sort.SetActionFunction( () => 
			{
				_confirm_sort.SetSortFilter ( _nowSort, _nowFilter );
				_confirm_sort.On();
			});


			// Index 1 of each tab pair is the tappable tab, shown while the other tab is active
			// (see UpdateObject); index 0 is the highlighted tab.
			_tab_training[ 1 ].SetActionFunction( () =>
			{
				SetTab( TAB.TRAINING );
			});

			_tab_buy[ 1 ].SetActionFunction( () =>
			{
				SetTab( TAB.BUY );
			});
			GameObject trainingObj = Common.GetFindGameObj_formPath(_training_btn_obj,"btn_sell");
			_trainingBtn = trainingObj.GetComponent<ButtonAction> ();
			_trainingBtn.SetDecisionState (ButtonAction.State.NONE);

			_trainingBtn.SetActionFunction (() =>
			{
				// Captures Init's a_man_id rather than reading _charaManId; both hold the same
				// value.
				_confirm_training.Open(a_man_id, _selectedList);
			});

			GameObject trainingCampaignObj = Common.GetFindGameObj_formPath(_training_btn_obj_campaign,"btn_sell");
			_trainingBtnCampaign = trainingCampaignObj.GetComponent<ButtonAction> ();
			_trainingBtnCampaign.SetDecisionState (ButtonAction.State.NONE);

			_trainingBtnCampaign.SetActionFunction (() =>
			{
				_confirm_training.Open(a_man_id, _selectedList);
			});
			_button_sale.SetDecisionState(ButtonAction.State.NONE);
			_button_sale.SetActionFunction( () =>
			{
				//売却確認ダイアログを表示
				_confirm_buy.Open( _selectedList );
			});
			// The list, its bar and the empty-list placeholder all start hidden; SetListItem
			// decides which of them to show.
			_list.SetNum( 0 );
			_list_camera.SetTarget( _list );
			ScrollControlListBar bar = _list.GetBar();

			_list_empty_obj.SetActive( false );
			_list.gameObject.SetActive( false );
			bar.gameObject.SetActive( false );

			GameObject baseObj = Instantiate( Resources.Load( "Prefabs/Chara/CharaTrainingMenuUnit" ) ) as GameObject;
			_list.SetUseBaseObject( true );
			_list.SetReverseOffset(1);
			// The first callback prepares a new row object once; the second runs each time a row
			// is bound to a data item, and it sets the row's contents and its button state for the
			// current tab.
			_list.CreateBaseObject( baseObj, 6,
				( ScrollControlListObject a_self, object a_temp ) =>
				{
					TrainingMenuContainer menu_data = (TrainingMenuContainer)a_temp;
					CharaTrainingMenuUnit unit = a_self.GetComponent<CharaTrainingMenuUnit>();
					unit.Init();
				},
				( ScrollControlListObject a_self, object a_temp ) =>
				{
					CharaTrainingMenuUnit unit = a_self.GetComponent<CharaTrainingMenuUnit>();
					TrainingMenuContainer menu_data = (TrainingMenuContainer)a_temp;

					//アイテム情報のセット
					unit.SetTrainingMenu( menu_data,GetTab(),OnSelectItemCallback );

					unit.UpdateData( _tab );
					
					// Training-tab state, by priority: selected rows are ON; otherwise, at 5
					// selections the row is MAX; otherwise a row that can still raise a parameter
					// is OFF (selectable); any other row is NONE. Example: 5 selected and this row
					// unselected gives MAX even if it could train.
					if( _tab == TAB.TRAINING )
					{
						if( IsSelectedMenu(menu_data) == true )
						{
							unit.SetTraining( CharaTrainingMenuUnit.BUTTON_STATE.ON );
						}
						else if(_selectedList.Count >= SAME_TRAINING_MENU_MAX)
						{
							unit.SetTraining( CharaTrainingMenuUnit.BUTTON_STATE.MAX );
						}
						else if( unit.IsTraining() == true )
						{
							unit.SetTraining( CharaTrainingMenuUnit.BUTTON_STATE.OFF );
						}
						else
						{
							unit.SetTraining( CharaTrainingMenuUnit.BUTTON_STATE.NONE );
						}
					}
					else
					{
						// On the buy tab the toggle simply mirrors whether the menu is in the
						// selection.
						if( IsSelectedMenu(menu_data) == true )
							unit.SetBuy( true );
						else
							unit.SetBuy( false );
					}
				}
			);
			GameObject.Destroy( baseObj );
		}


		public enum TAB
		{
			TRAINING,
			BUY,
		};

		private TAB					_tab = TAB.TRAINING;

		private bool IsSelectedMenu( TrainingMenuContainer menuContainer )
		{
			return _selectedList.Contains (menuContainer);
		}


		/// <summary>
		/// isUseMode is ignored. Adding skips duplicates, and removing an absent menu does nothing.
		/// UpdateObject then redraws every row, so adding the fifth menu turns the other unselected
		/// rows to MAX.
		/// </summary>
		private void OnSelectItemCallback( TrainingMenuContainer menu,bool isUseMode,bool isSelected )
		{
			if( isSelected == true )
			{
				if( _selectedList.Contains( menu ) == false )
				{
					_selectedList.Add( menu );
				}
			}
			else
			{
				_selectedList.Remove( menu );
			}

			UpdateObject();
		}


		public enum	SORT
			{
			NONE = -1,

			GET_TIME_DESC = 0,			//取得時間順
			SHOOT_DESC,					//シュート
			DRIBBLE_DESC,				//ドリブル
			PASS_DESC,					//パス
			TECHNIC_DESC				//テクニック
			};

		/// <summary>
		/// -1 means "nothing applied yet", which forces the next ExeSortFilter call to sort.
		/// </summary>
		private SortFilter.SORT _nowSort = (SortFilter.SORT)(-1);
		private SortFilter.FILTER _nowFilter = (SortFilter.FILTER)(-1);



		/// <summary>
		/// フィルターとソートボタンを押下した時のコールバック
		/// </summary>
		/// <param name="sort">Sort.</param>
		/// <param name="filter">Filter.</param>
		private void OnSortFilterCallback(SortFilter.SORT sort,SortFilter.FILTER filter)
		{
			//リスト再構築
			ExeSortFilter (sort, filter);
		}

		/// <summary>
		/// ソートフィルターリスト作成
		/// </summary>
		/// <param name="sort">Sort.</param>
		/// <param name="filter">Filter.</param>
		private void ExeSortFilter(SortFilter.SORT sort,SortFilter.FILTER filter)
		{
			//前回とソート条件が異なる場合のみ再ソート
			if( _nowSort != sort || _nowFilter != filter)
			{
				// Only a changed sort or filter re-sorts from the full list and updates the sort
				// label; an unchanged one reuses the previous view, but the list is still rebuilt
				// below.
				_nowSort = sort;
				_nowFilter = filter;
				_sortFilterMenuList = SortFilter.ExeSort (sort, filter, _trainingMenuList);

				string sortText = SortFilter.GetSortString(_nowSort);
				_text_sort.SetText( sortText,0,false );
			}
		
			SetListItem( _sortFilterMenuList );
		}





		private List<TrainingMenuContainer> 		_selectedList = new List<TrainingMenuContainer>();			//選択された特練(売却or使用/最大5つ)

		/// <summary>
		/// Rebuilds the menu list from the cached user training data without any server request. It
		/// clears the selection and reapplies the current sort and filter, so a menu removed from
		/// the user data disappears from the rows.
		/// </summary>
		public void OnItemUseCallback()
		{
			ResetSelectItem ();
			_trainingMenuList = new List<TrainingMenuContainer> ();

			TrainingUserData trainingUserData = Singleton<UserDataManager>.GetInstance ()._training;
			foreach( TrainingUserData.TrainingMenu menuUserData in trainingUserData._menu_list.Values )
			{
				TrainingMenuParam param = Singleton<TrainingMenuParamHolder>.GetInstance ().GetData (menuUserData._menu);
				TrainingMenuContainer menuContainer = new TrainingMenuContainer (menuUserData, param);
				_trainingMenuList.Add( menuContainer );
			}

			_sortFilterMenuList =  new List<TrainingMenuContainer> (_trainingMenuList);
			// Uses the current _nowSort/_nowFilter, so the view keeps the order the user last
			// picked.
			_sortFilterMenuList = SortFilter.ExeSort (_nowSort, _nowFilter, _trainingMenuList);

			SetListItem( _sortFilterMenuList );

			UpdateExeBtn ();
			UpdateObject();
		}




		/// <summary>
		/// The default -1 skips the character portrait update and only reloads data; any other id
		/// first shows that character's chara, pose and costume.
		/// </summary>
		public void UpdateData( int a_man_id = -1 )
		{
			if( a_man_id != -1 )
			{
				StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData( a_man_id );
				_navi_chara.SetChara (chara_data._chara_id,chara_data._pose,chara_data._costume,StdChara.FACE.BASIC,false,false );
			}

			GetData();
		}

		/// <summary>
		/// Refreshes tab visibility, then button validity for the active tab. In training, both
		/// training buttons are invalid while nothing is selected. In buy, sale prices are summed
		/// as a long: selecting menus worth 100 and 250 shows 350. The sale button is invalid when
		/// the sum is 0 or less, which includes an empty selection. Finally every visible row is
		/// redrawn.
		/// </summary>
		public void UpdateObject()
		{
			bool select_training = _tab == TAB.TRAINING;
			_tab_training[ 0 ].gameObject.SetActive( select_training );
			_tab_training[ 1 ].gameObject.SetActive( !select_training );
			_tab_buy[ 0 ].gameObject.SetActive( !select_training );
			_tab_buy[ 1 ].gameObject.SetActive( select_training );
			if( select_training == true )
			{
				if (_selectedList.Count != 0) 
				{
					_trainingBtn._invalid_flg = false;
					_trainingBtnCampaign._invalid_flg = false;
				} 
				else 
				{
					_trainingBtn._invalid_flg = true;
					_trainingBtnCampaign._invalid_flg = true;
				}
			}
			else
			{
				long g = 0;
				for( int j = 0 ; j < _selectedList.Count; ++j )
				{
					g += _selectedList[j]._masterData._sale_price;
				}
				_text_total_sale.SetText(g.ToString(),0,true);
				_number_g.updateDisp();
				_button_sale._invalid_flg = g <= 0;
			}

			_list.UpdateBaseObject( false, true );
		}

		public void SetListItem( List<TrainingMenuContainer> sortFilterList )
		{
			// Clears the list before refilling, so a shorter list leaves no stale rows.
			_list.SetNum( 0 );

			ScrollControlListBar bar = _list.GetBar();
			if( sortFilterList.Count > 0 )
			{
				_list_empty_obj.SetActive( false );
				_list.gameObject.SetActive( true );
				bar.gameObject.SetActive( true );

				List<object> obj_list = new List<object>();
				foreach( TrainingMenuContainer menu_data in sortFilterList )
				{
					obj_list.Add( menu_data );
				}
				_list.SetBaseObjectList( obj_list );
				_list.UpdateBaseObject( true, true );
				_list.UpdatePos ();
				//	スクロールバーの大きさ設定
				if( bar != null )
					bar.SetScale();
			}
			else
			{
				
				// An empty view shows the placeholder and hides the list and bar.
				_list_empty_obj.SetActive( true );
				_list.gameObject.SetActive( false );
				bar.gameObject.SetActive( false );
			}

			TrainingUserData trainingUserData = Singleton<UserDataManager>.GetInstance ()._training;
			// Shows the owned count over the user's capacity, e.g. "12" and "/20".
			_text_menu_num.SetText( _list.GetNum().ToString(),0,false );
			_text_menu_max.SetText( "/" + trainingUserData._extend,0,false );
		}
			
		//データ取得
		public void GetData()
		{			
			// The result dialog is created on the first call only and reused afterwards.
			if( _confirm_result == null )
			{
				//結果ダイアログ生成
				GameObject obj2 = Instantiate( Resources.Load( "Prefabs/Confirm/DialogCharaTrainingResult" ) ) as GameObject;
				_confirm_result = obj2.GetComponent<ConfirmCharaTrainingResult>();
				_confirm_result.Init( this, "CharaTraining", null );
			}

			StartCoroutine( GetDataCoroutine() );
		}

		/// <summary>
		/// Shows a loading indicator for the whole run, reloads the menu master data and takes the
		/// active campaigns. It refetches user data only when IsNeedWebServerAccess says so, then
		/// rebuilds containers, loads item assets and fills the list before hiding the indicator.
		/// </summary>
		private IEnumerator GetDataCoroutine ()
		{
			GameMgr.GetInstance ().StartIndicatorPanel (0.5f);
			GameMgr		game_mgr = GameMgr.GetInstance();

			Singleton<TrainingMenuParamHolder>.GetInstance ().ReadData ();

			_campaign_data_m_list = GameMgr.GetInstance ().GetActiveCampaignDataMList();

			//ユーザーデータ取得 → 特練データ
			if( IsNeedWebServerAccess() )
			{
				//http通信完了待ち
				HttpLoader http_loader = new HttpLoader();
				http_loader.Startup();
				http_loader.AddRequest( "get_chara_training", Common.GetWebServerURL("web/chara/get_chara_training.php"), new Dictionary<string, object>(), HttpRequest2.SIMPLE_MODE.NONE, true );
				http_loader.StartRequest();
				// Yields one frame at a time until the HTTP request completes.
				while( http_loader.IsCmpAll() == false )
				{
					yield return 0;
				}

				//通信完了したら
				Dictionary<string,object> ret_data = http_loader.GetResponceData( "get_chara_training" );		//ユーザーデータ

				//特練データ更新
				TrainingUserData	training_data = new TrainingUserData( ret_data["training_data"] );
				// The response replaces the cached training and campaign data, so later calls skip
				// the request while that data stays valid.
				Singleton<UserDataManager>.GetInstance()._training = training_data;

				//キャンペーンユーザーデータ更新
				UserCampaignData	userCampaignData = new UserCampaignData ();
				userCampaignData.SetResponseData( ret_data["campaign_data"].ToString() );
				Singleton<UserDataManager>.GetInstance()._campaignData = userCampaignData;

			}


			// Resetting to the -1 sentinels makes the ExeSortFilter call below always re-sort,
			// even though it passes fixed values.
			_nowSort = (SortFilter.SORT)(-1);
			_nowFilter = (SortFilter.FILTER)(-1);
			_selectedList = null;
			_selectedList = new List<TrainingMenuContainer>();
			_trainingMenuList = new List<TrainingMenuContainer>();

			List<int> loaded_item_list = new List<int>();
			{
				TrainingUserData trainingUserData = Singleton<UserDataManager>.GetInstance()._training;
				foreach (TrainingUserData.TrainingMenu menu_data in trainingUserData._menu_list.Values)
				{
					TrainingMenuParam param = Singleton<TrainingMenuParamHolder>.GetInstance ().GetData (menu_data._menu);
					TrainingMenuContainer menuContainer = new TrainingMenuContainer (menu_data, param);
					_trainingMenuList.Add( menuContainer );

					// Collects distinct item ids: three menus mapping to items 7, 7 and 9 queue
					// loads for only 7 and 9.
					int itemId = ItemManager.TrainingMenuId2ItemId( menu_data._menu );
					if( !loaded_item_list.Contains( itemId ) )
					{
						loaded_item_list.Add( itemId );
					}

				}
			}

			foreach( int item_id in loaded_item_list )
			{
				Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Item( this, item_id, "CharaTraining" );
			}
			// Every load is tagged "CharaTraining", so this waits for all of them at once.
			while( Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset( "CharaTraining" ) == false ){yield return 0;}

			UpdateExeBtn ();

			ExeSortFilter ( SortFilter.SORT.GET_TIME_DESC, SortFilter.FILTER.NONE );

			GameMgr.GetInstance().EndIndicatorPanel();

			TrainingUserData trainingUserData2 = Singleton<UserDataManager>.GetInstance ()._training;
			_text_menu_num.SetText( _list.GetNum().ToString(),0,false );
			_text_menu_max.SetText( "/" + trainingUserData2._extend,0,false );

			UpdateObject();
			_loaded = true;
		}

		/// <summary>
		/// True when the cached training data or campaign data is missing, or the campaign data
		/// reports itself invalid; otherwise the cache is used.
		/// </summary>
		private bool IsNeedWebServerAccess()
		{
			TrainingUserData training_data = Singleton<UserDataManager>.GetInstance ()._training;

			if (training_data == null)
			{
				return true;
			}

			UserCampaignData userCampaignData = Singleton<UserDataManager>.GetInstance ()._campaignData;

			if (userCampaignData == null)
			{
				return true;
			}

			if (userCampaignData.IsValid() == false)
			{
				return true;
			}

			return false;
		}

		//結果ダイアログ表示メソッド
		public void OpenConfirmTrainingResult( TrainingResult resultData ,List<string> a_menu_ssp_name)
		{				
			// Uses the id stored by Init, so Init must have run before this is called.
			StdChara.CharaDataEx charaData = GameMgr.GetInstance ().GetCharaData (_charaManId);
			//特練結果ダイアログを表示
			_confirm_result.Open( resultData, charaData,a_menu_ssp_name );
		}

		public TAB  GetTab()
		{
			return _tab;
		}

		/// <summary>
		/// Switching tabs clears the selection, so _selectedList only ever holds picks from the
		/// current tab.
		/// </summary>
		public void SetTab(TAB a_tab)
		{
			_tab = a_tab;
			ResetSelectItem();
			UpdateObject();
		}

		public void ResetSelectItem()
		{
			_selectedList.Clear();
		}

		/// <summary>
		/// Returns the first active campaign of the given type in list order, or null if there is
		/// none.
		/// </summary>
		private CampaignDataM	GetFindCampaignDataM( CampaignDataM.CAMPAIGN_TYPE campaign_type )
		{
			for( int i = 0 ; i < _campaign_data_m_list.Count ; ++i )
			{
				//見つかった場合
				if( _campaign_data_m_list[ i ].GetCampaignType() == campaign_type )
				{
					return _campaign_data_m_list[ i ];
				}
			}

			return null;
		}

		/// <summary>
		/// Priority order: the first-day campaign is returned only if CanCampaign accepts the
		/// user's data for it. Otherwise the period campaign is returned whenever it is active,
		/// without that check. With neither campaign, the result is null.
		/// </summary>
		public CampaignDataM GetTargetCampaignDataM()
		{
			CampaignDataM	campaign_data_m;
			UserCampaignData userCampaignData = Singleton<UserDataManager>.GetInstance ()._campaignData;

			//キャラトレ１日目限定キャンペーン
			campaign_data_m = GetFindCampaignDataM( CampaignDataM.CAMPAIGN_TYPE.CAHRA_TRAINING_ONE_DAY_FIRST_BIG_SUCCESS);
			if( campaign_data_m != null)
			{
				CampaignDataI campaignDataI = userCampaignData.GetCampaignDataI(campaign_data_m.GetCampaignId());

				//出力できる場合キャンペーン一覧に追加
				if( campaign_data_m.CanCampaign( campaignDataI ) == true )
				{
					return campaign_data_m;
				}
			}

			//キャラトレ期間中効果UP
			campaign_data_m = GetFindCampaignDataM( CampaignDataM.CAMPAIGN_TYPE.CAHRA_TRAINING_BIG_SUCCESS_UP);
			if( campaign_data_m != null)
			{
				return campaign_data_m;
			}

			return null;
		}

		/// <summary>
		/// Shows the campaign variant of the training button, with the campaign's text, when a
		/// campaign applies; otherwise it shows the plain button.
		/// </summary>
		private void UpdateExeBtn()
		{
			CampaignDataM campaign_data_m = GetTargetCampaignDataM();

			if( campaign_data_m != null )             
			{
				_training_btn_obj.SetActive( false );
				_training_btn_obj_campaign.SetActive( true );
				Common.SetFindTextVal2( _training_btn_obj_campaign, "_dytext_campaign_text", campaign_data_m.GetCampaignText(), 0 );
			}
			else
			{
				_training_btn_obj.SetActive( true );
				_training_btn_obj_campaign.SetActive( false );
			}
		}

	}
}
