/*
 * Runs the medal exchange screen. A startup coroutine loads the background and sound effects,
 * fetches the exchange data from the server and picks the first period that has an item list. It
 * then preloads that period's icons, binds the scene objects and fills the scroll list, and only
 * after that does IsStartSceneOK report ready. _medal_data_index names the current period, and
 * every display method re-reads that period from _medal_exchange_data_manager. The rows shown come
 * from _disp_medal_exchange_item_data_m_list, rebuilt by SortCharaList or SortItemList. Dialogs
 * share _dialog_base_obj, whose active state also blocks opening a second dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace MedalExchange
{
    /// <summary>
    /// メダル交換所管理クラス
    /// </summary>
    public class MedalExchangeManager : CommonManager 
    {
		/// <summary>
		/// Key that groups this scene's background and icon assets; Coroutine_LoadSprite and
		/// Coroutine_OpenDetail wait on GameAssetMgr.IsEndLoadAsset for this key, so anything still
		/// loading under it delays those waits.
		/// </summary>
		private const string ASSET_KEY = "MedalExchange";
		/// <summary>
		/// DelaySprite file requested once at startup; UpdateDispItemData takes the currency icon
		/// from it, using the item's image id as the sprite name.
		/// </summary>
		private const string ICON_IMAGE_FILE_NAME = "scout/scout_icon_Delay.png";

		/// <summary>
		/// Set only at the very end of GetOpenResponseDataCoroutine; IsStartSceneOK returns it once
		/// the menu is also ready.
		/// </summary>
		private bool _is_startup_cmp;

		/// <summary>
		/// Shared parent of every dialog; the exchange and detail coroutines check its active state
		/// and refuse to open while any dialog is showing.
		/// </summary>
		private GameObject _dialog_base_obj;
		private MedalExchangeSortDialog _dialog_sort;
		private MedalExchangeItemSortDialog _dialog_item_sort;
		private ButtonAction _btn_sort;
		private TextUnit _text_sort;

		private MedalExchangeDialog _dialog_exchange;
		private ScrollControlList _scroll_list;
		private TextUnit _text_serif;
		private TextUnit _text_item_num;

		private SpriteRenderer _item_icon_sprite;
		private SpriteRenderer _item_icon_sprite_2;

		private Animator _anim_exe_buy;

		private	ButtonAction _btn_result_ok;

		private ButtonAction _btn_next;
		private ButtonAction _btn_prev;

		private MedalExchangeDetail _chara_detail;

		private bool _is_buy_coroutine;

		private	bool	_is_change_period_coroutine;

		/// <summary>
		/// Holds all exchange periods; it is initialised during startup and always read through
		/// _medal_data_index.
		/// </summary>
		private MedalExchangeDataManager _medal_exchange_data_manager = new MedalExchangeDataManager();
		/// <summary>
		/// Rows currently handed to the scroll list, cleared and rebuilt from the current period on
		/// every filter or sort.
		/// </summary>
		protected List<MedalExchangeItemDataM> _disp_medal_exchange_item_data_m_list = new List<MedalExchangeItemDataM>();

		/// <summary>
		/// Index of the period on screen; only GetMedalExchangeData_ProccessToFind moves it, and
		/// the page buttons pass a candidate index through ChangePeriod.
		/// </summary>
		private int	_medal_data_index;

		/// <summary>
		/// Startup server response; its _chara_list is passed to every row and grows after each
		/// exchange.
		/// </summary>
		protected StartResponseData	_response_data;

		/// <summary>
		/// Effects loaded in the startup coroutine and unloaded in DestoryScene; se_0107 is played
		/// when an exchange result is shown.
		/// </summary>
		private readonly string[] _load_se = new string[]
		{
			"se_0107"
		};


		public MedalExchangeManager()
		{
		}

		public override void InitScene()
		{
			// Startup runs as a coroutine on the shared system MonoBehaviour; its completion is
			// reported through IsStartSceneOK.
			GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(GetOpenResponseDataCoroutine());
		}
	
		public override bool IsStartSceneOK()
		{
			// Both the global menu initialisation and this scene's own startup must have finished
			// before the scene may start.
			if (GameLib.GameMgr.GetInstance().IsFinishInitMenu() == false)
			{
				return false;
			}

			return _is_startup_cmp;
		}

		public override void StartScene()
		{
		}

		public override void DestoryScene()
		{
			// Releases the same effects that startup loaded.
			foreach (var se in this._load_se)
			{
				AudioManager.UnloadSe(se);
			}
		}

		/// <summary>
		/// Startup sequence. The footer is initialised only after the server call completes. The
		/// screen objects are looked up and filled only once the period data, icon assets and sound
		/// effects are ready, because InitDisp reads each of them.
		/// </summary>
		private IEnumerator GetOpenResponseDataCoroutine()
		{
			LoadBGAsset(ASSET_KEY);

			foreach (var se in this._load_se)
			{
				AudioManager.LoadSe(se);
			}

			//------------------------------------------------
			//フッター設定
			GameLib.GameMgr.GetInstance().RequestMenuResponse();

			//------------------------------------------------
			// 開始前通信
			HttpLoader http_loader = new HttpLoader();
			http_loader.Startup();

			string request = "get_medal_exchange";
			var query = new Dictionary<string, object>();

			http_loader.AddRequest(request, 
								   Common.GetWebServerURL("web/medal_exchange/get_medal_exchange_data.php"),
								   query,
								   HttpRequest2.SIMPLE_MODE.NONE,
								   true	// 認証を通すかどうか
			                      );

			http_loader.StartRequest();
			// Yields one frame at a time until every queued request reports complete.
			while(http_loader.IsCmpAll() == false){yield return null;}

			//------------------------------------------------
			// フッターの追加
			GameLib.GameMgr.GetInstance().InitStartMenu();
			GameLib.GameMgr.GetInstance().InitFooterManager(  MenuHiddenFooterManager.FooterType.Common);

			var res_data = http_loader.GetResponceData(request);

			// Wraps the raw response; its _chara_list is later shared with every row.
			_response_data = new StartResponseData (res_data);

			DelaySprite.RequestLoadImg( ICON_IMAGE_FILE_NAME );
			
			// The data manager receives the current time from TimeManager before any period is
			// read.
			_medal_exchange_data_manager.Init(TimeManager.GetNowDateTime(false));
		
			_medal_data_index = 0;

			_medal_exchange_data_manager.GetMedalExchangeData( _medal_data_index );

			// Searches forward from period 0, so the first period with a non-null item list
			// becomes current and _medal_data_index is set to it.
			MedalExchangeData medal_exchange_data = GetMedalExchangeData_ProccessToFind( 0, true );

			// Icons for that period must be in memory before the rows are created.
			yield return StartCoroutine(  Coroutine_LoadSprite( medal_exchange_data ) );


			// The LoadSe calls made earlier may still be pending; the screen is not built until
			// they finish.
			while ( SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd() == false )
			{
				yield return null;
			}

			SetupBG();

			findObj();
			InitDisp();

			_is_startup_cmp = true;
		}

		/// <summary>
		/// Queues the currency item image and one icon per exchange entry under ASSET_KEY, then
		/// waits until the whole key has loaded. Character entries load a character icon with pose
		/// and costume, item entries load their item image, and OBJECT_TYPE_G entries load fixed
		/// item image 4; other types queue nothing. With null data the method only waits for assets
		/// already pending.
		/// </summary>
		private IEnumerator Coroutine_LoadSprite(MedalExchangeData medal_exchange_data)
		{
			GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();

			if ( medal_exchange_data != null )
			{
				//使用アイテムのサムネ
				MedalExchangeDataM medal_exchange_data_m = medal_exchange_data.GetMedalExchangeDataM();
				ItemManager.ItemData item_data = ItemManager.GetItemData( medal_exchange_data_m._use_item_id);
				asset_mgr.StartLoadAsset_Item(this, item_data._image_id, ASSET_KEY );
			
				var medal_exchange_item_data_m_list = medal_exchange_data.GetMedalExchangeItemDataMList();
			
				foreach( var medal_exchange_item_data_m in medal_exchange_item_data_m_list )
				{
					if ( medal_exchange_item_data_m._item_obj_data._type == ObjectManager.OBJECT_TYPE_CHARA )
					{
						asset_mgr.StartLoadAsset_CharaIcon(this, medal_exchange_item_data_m._item_obj_data._id,  medal_exchange_item_data_m._item_obj_data._chara_pose,  medal_exchange_item_data_m._item_obj_data._chara_costume, ASSET_KEY);
					}
					else
					if ( medal_exchange_item_data_m._item_obj_data._type == ObjectManager.OBJECT_TYPE_ITEM )
					{
						//アイテム系のサムネ
						ItemManager.ItemData temp_item_data = ItemManager.GetItemData( medal_exchange_item_data_m._item_obj_data._id );
						asset_mgr.StartLoadAsset_Item(this, temp_item_data._image_id, ASSET_KEY );
		
					}
			
					else
					if ( medal_exchange_item_data_m._item_obj_data._type == ObjectManager.OBJECT_TYPE_G )
					{
						//スカウトアイテムのサムネ
						asset_mgr.StartLoadAsset_Item(this, 4, ASSET_KEY );
		
					}
			
							
				}	
			}

			while(asset_mgr.IsEndLoadAsset(ASSET_KEY) == false)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Finds the nearest period with a non-null item list, starting at start_index and stepping
		/// by +1 or -1 with wrap-around. Example with 4 periods, start 3, forward, and only period
		/// 1 qualifying: 3 fails, 0 fails, 1 passes, so the index becomes 1. If none qualify, the
		/// loop stops after one full lap with the index back at start_index.
		/// </summary>
		private MedalExchangeData GetMedalExchangeData_ProccessToFind(int start_index, bool is_next )
		{
			int max_count = _medal_exchange_data_manager.GetMedalExchangeDataCount();

			int proccess_index = start_index;

			int add = 1;
			if (is_next == false)
			{
				add = -1;
			}

			MedalExchangeData medal_exchange_data = null;

			while(true)
			{

				medal_exchange_data = _medal_exchange_data_manager.GetMedalExchangeData( proccess_index );

				if ( medal_exchange_data != null )
				{
					if ( medal_exchange_data.GetMedalExchangeItemDataMList() != null )
					{
						break;
					}
				}

				
				proccess_index += add;
				// Wraps at both ends; with a count of 0 a forward step goes from 0 to 1, wraps to
				// 0 and ends the lap at once.
				if (proccess_index >= max_count)
				{
					proccess_index = 0;
				}else
				if (proccess_index < 0)
				{
					proccess_index = max_count - 1;
				}

				if ( proccess_index == start_index )
				{
					//一周した
					break;
				}
			}

			_medal_data_index = proccess_index;
	
			return medal_exchange_data;

		}

		/// <summary>
		/// Binds scene objects by path. Each lookup is skipped when its field is already set, so a
		/// second call does not register button actions twice. _dialog_base_obj is found first
		/// because the dialogs are looked up beneath it.
		/// </summary>
		private void findObj()
		{
			if (_dialog_base_obj == null)
			{
				_dialog_base_obj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog");
			}
			if ( _dialog_sort == null )
			{
				_dialog_sort = Common.GetFindGameObj_formPath(_dialog_base_obj, "MedalExchangeSortDialog").GetComponent<MedalExchangeSortDialog>();
				// SortCharaList and SortItemList are the dialogs' apply callbacks, and each of
				// them hides _dialog_base_obj when it finishes.
				_dialog_sort.Init(SortCharaList);
				_dialog_sort.SetFunctionCloseButton(()=>{_dialog_base_obj.SetActive(false);});
			}

			if ( _dialog_item_sort == null )
			{
				_dialog_item_sort = Common.GetFindGameObj_formPath(_dialog_base_obj, "MedalExchangeItemSortDialog").GetComponent<MedalExchangeItemSortDialog>();
				_dialog_item_sort.Init(SortItemList);
				_dialog_item_sort.SetFunctionCloseButton(()=>{_dialog_base_obj.SetActive(false);});
			}


			if ( _text_sort == null )
			{
				_text_sort = Common.GetFindGameObj_formPath(this.gameObject, "Sort/_dytext_sort_type").GetComponent<TextUnit>();
			}

			if (_btn_sort == null)
			{
				_btn_sort = Common.GetFindGameObj_formPath(this.gameObject, "Sort/captain_4").GetComponent<ButtonAction>();
				// Opens the item filter dialog for item-only periods and the character sort dialog
				// otherwise, each preset with the filter stored on the current period.
				_btn_sort.SetActionFunction(()=>{
					_dialog_base_obj.SetActive(true);

					var medal_exchange_data = _medal_exchange_data_manager.GetMedalExchangeData( _medal_data_index );

					if ( medal_exchange_data.IsOnlyItem() )
					{
						var filter = medal_exchange_data.GetFilterItem();
						_dialog_item_sort.SetFilter(filter);
						_dialog_item_sort.Open();
					}
					else
					{
						var filter = medal_exchange_data.GetFilter();
						_dialog_sort.SetFilter( filter );
						_dialog_sort.Open();
					}
				});
			}

			if ( _dialog_exchange== null )
			{
				_dialog_exchange = Common.GetFindGameObj_formPath(_dialog_base_obj, "MedalExchangeDialog").GetComponent<MedalExchangeDialog>();
			}

			if (_scroll_list == null)
			{
				_scroll_list = Common.GetFindGameObj_formPath(this.gameObject, "Scroll/ScrollList/Tab1/Window/List/List").GetComponent<ScrollControlList>();
			}
			if ( _text_item_num == null )
			{
				_text_item_num =Common.GetFindGameObj_formPath(this.gameObject, "remain_medal/_dytext_status").GetComponent<TextUnit>();
			}
			if ( _text_serif == null )
			{
				_text_serif = Common.GetFindGameObj_formPath(this.gameObject, "talking_yoshino/text_serihu1").GetComponent<TextUnit>();
			}

			if (_item_icon_sprite == null)
			{
				_item_icon_sprite = Common.GetFindGameObj_formPath(this.gameObject, "remain_medal/use_item_icon").GetComponent<SpriteRenderer>(); 
			}

			if (_item_icon_sprite_2 == null)
			{
				_item_icon_sprite_2 = Common.GetFindGameObj_formPath(this.gameObject, "talking_yoshino/use_item_icon").GetComponent<SpriteRenderer>(); 
			}
		
			if (_anim_exe_buy == null)
			{
				_anim_exe_buy = Common.GetFindGameObj_formPath(this.gameObject, "result/reward").GetComponent<Animator>(); 
			}

			if (_btn_result_ok == null )
			{
				_btn_result_ok = Common.GetFindGameObj_formPath(this.gameObject, "result/reward/animation_base/btn_ok").GetComponent<ButtonAction>();
				_btn_result_ok.SetActionFunction(()=>{
					_anim_exe_buy.gameObject.SetActive(false);
				});
			}

			if ( _btn_next == null )
			{
				_btn_next = Common.GetFindGameObj_formPath(this.gameObject, "btn_next_page").GetComponent<ButtonAction>();
				_btn_next.SetActionFunction(()=>
				{
					// Steps one period forward with wrap-around, e.g. from the last of 3 periods
					// back to 0; ChangePeriod then keeps searching forward past periods without
					// items.
					int now_index = this._medal_data_index;
				
					now_index++;
					if (now_index >= _medal_exchange_data_manager.GetMedalExchangeDataCount())
					{
						now_index = 0;
					}

					ChangePeriod(now_index, true);
				});

				// With fewer than two periods there is nothing to page to, so both page buttons
				// are hidden.
				if ( _medal_exchange_data_manager.GetMedalExchangeDataCount() < 2 )
				{
					_btn_next.gameObject.SetActive(false);
				}
				
			}
			if ( _btn_prev == null  )
			{
				_btn_prev = Common.GetFindGameObj_formPath(this.gameObject, "btn_prev_page").GetComponent<ButtonAction>();
				_btn_prev.SetActionFunction(()=>
				{
					// Steps one period back with wrap-around, e.g. from 0 to count minus one;
					// ChangePeriod then searches backward.
					int now_index = this._medal_data_index;

					now_index--;
					if (now_index < 0 )
					{
						now_index = _medal_exchange_data_manager.GetMedalExchangeDataCount()- 1;
					}

					ChangePeriod(now_index, false);
				});
				if ( _medal_exchange_data_manager.GetMedalExchangeDataCount() < 2 )
				{
					_btn_prev.gameObject.SetActive(false);
				}
			}

			if (_chara_detail == null)
			{
				_chara_detail = Common.GetFindGameObj_formPath(_dialog_base_obj, "MedalExchangeDetail").GetComponent<MedalExchangeDetail>();
			}

		}

		/// <summary>
		/// Builds the scroll rows from the MedalExchangeRow prefab, fills them with the current
		/// period's entries through its stored filter and sort, then enables the list camera and
		/// its input components. Returns without touching the list when the current period or its
		/// item list is null.
		/// </summary>
		protected void InitScrol()
		{
			var medal_exchange_data = _medal_exchange_data_manager.GetMedalExchangeData(_medal_data_index);
			if ( medal_exchange_data == null)
			{
				return ;
			}

			var medal_exchange_item_data_m_list = medal_exchange_data.GetMedalExchangeItemDataMList();
			if (medal_exchange_item_data_m_list == null)
			{
				return ;
			}
		
			_scroll_list.SetNum(0);
			_scroll_list.SetUseBaseObject(true);
			_scroll_list.SetReverseOffset(1);

			GameObject template_obj = Resources.Load("Prefabs/MedalExchange/MedalExchangeRow") as GameObject;
			_scroll_list.CreateBaseObject(template_obj, 9 ,
			                              
					                      (a_self, a_temp) =>
					                      {
											// Both row callbacks re-read the current period each
											// time they run, so rows refreshed after a period
											// change bind to the new period's master data, not the
											// period current when the list was built.
											MedalExchangeData t_medal_exchange_data = _medal_exchange_data_manager.GetMedalExchangeData(_medal_data_index);
											MedalExchangeDataM t_m = t_medal_exchange_data.GetMedalExchangeDataM();

					                      	var row = a_self.GetComponent<MedalExchangeRow>();
					                      	row.Init(t_m, (MedalExchangeItemDataM)a_temp , _response_data._chara_list, OpenDialogExchange, OpenDetail );
					                      },
					                      (a_self, a_temp) => 
					                      {
											MedalExchangeData t_medal_exchange_data = _medal_exchange_data_manager.GetMedalExchangeData(_medal_data_index);
											MedalExchangeDataM t_m = t_medal_exchange_data.GetMedalExchangeDataM();

											var row = a_self.GetComponent<MedalExchangeRow>();
											row.Init(t_m, (MedalExchangeItemDataM)a_temp, _response_data._chara_list , OpenDialogExchange, OpenDetail);
					                      }
						                  );

			
			// Item-only periods use the category filter; other periods use the stored character
			// sort and filter.
			if (medal_exchange_data.IsOnlyItem())
			{
				SortItemList(medal_exchange_data.GetFilterItem());
			}
			else
			{
				SortCharaList( medal_exchange_data.GetSort(), medal_exchange_data.GetFilter() );
			}

			var camera_obj = Common.GetFindGameObj_formPath(this.gameObject, "Scroll/ScrollList/Tab1/List Camera");

			camera_obj.GetComponent<Camera>().enabled = true;
			camera_obj.GetComponent<CameraUtility>().enabled = true;
			camera_obj.GetComponent<ScrollControlListCamera>().enabled = true;
			camera_obj.GetComponent<BoxCollider2D>().enabled = true;
		}


		/// <summary>
		/// InitScrol runs first so the list is filled before the dialogs are hidden and the header
		/// text and icons are set.
		/// </summary>
		protected void InitDisp()
		{
			InitScrol();
			
			_dialog_base_obj.SetActive(false);

			_dialog_exchange.gameObject.SetActive(false);
			_dialog_sort.gameObject.SetActive(false);

			_chara_detail.gameObject.SetActive(false);
			
			UpdateDispItemData();
			
			_anim_exe_buy.gameObject.SetActive(false);
			
		}

		/// <summary>
		/// Refreshes the held-currency count, the speech text and both currency icons from the
		/// current period; does nothing when there is no current period.
		/// </summary>
		protected void UpdateDispItemData()
		{
			//アイテム

			var medal_exchange_data = _medal_exchange_data_manager.GetMedalExchangeData(_medal_data_index);
			if ( medal_exchange_data != null )
			{
				MedalExchangeDataM medal_exchange_data_m = medal_exchange_data.GetMedalExchangeDataM();

				int item_id = medal_exchange_data_m._use_item_id;

				ItemManager.ItemData item_data = ItemManager.GetItemData( item_id );
				int item_num = UserItemHolder.GetInstance().GetItemNum(item_id.ToString() );
				this._text_item_num.SetText(Common.GetValueCommaStr(item_num));

				//終了日付	
				DateTime dt = TimeManager.String2DateTime2( medal_exchange_data_m._end_date );
				// DayOfWeek formatted with "d" gives its number with Sunday as 0, which indexes
				// the seven-character weekday string; e.g. Wednesday gives 3 and picks 水.
				String dayOfWeek = ("日月火水木金土".Substring(int.Parse(dt.DayOfWeek.ToString("d")), 1));
				// Hour and minute are joined without zero padding, so 9:05 appears as 9時5分.
				String end_time_str = dt.Year+"年"+dt.Month+"月"+dt.Day+"日"
					+"("+dayOfWeek+")"+"＠"+dt.Hour+"時"+dt.Minute+"分";

				String message = medal_exchange_data_m._talk_message;
				// The talk message is a template whose item_name and end_date tokens are replaced
				// with the currency name and the formatted end time.
				message = message.Replace("item_name", item_data._item_name);
				message = message.Replace("end_date", end_time_str);
				this._text_serif.SetText2( message );	

				Sprite s = DelaySprite.GetSprite(ICON_IMAGE_FILE_NAME, item_data._image_id.ToString() );

				_item_icon_sprite.sprite = s; 
				_item_icon_sprite_2.sprite = s; 
			} 
		}

		/// <summary>
		/// Passed to the exchange dialog as its confirm callback.
		/// </summary>
		private void ExeBuy(MedalExchangeItemDataM medal_exchange_item_data_m)
		{
			StartCoroutine( Coroutine_ExeBuy(medal_exchange_item_data_m) );

		}

		/// <summary>
		/// Sends one exchange to the server and plays the reward result. The flag drops repeat
		/// calls while an exchange is in progress. It is cleared only after the player closes the
		/// result animation. The request carries the entry's period id and exchange item id.
		/// </summary>
		private IEnumerator Coroutine_ExeBuy(MedalExchangeItemDataM medal_exchange_item_data_m)
		{
			if (_is_buy_coroutine)
			{
				yield break;
			}

			_is_buy_coroutine = true;

			
			HttpLoader http_loader = new HttpLoader();
			http_loader.Startup();

			string request = "exe_medal_exchange";
			var query = new Dictionary<string, object>();
			query.Add("period_id", medal_exchange_item_data_m._period_id);
			query.Add("exchange_item_id", medal_exchange_item_data_m._exchange_item_id);

			http_loader.AddRequest(request, 
			                       Common.GetWebServerURL("web/medal_exchange/exe_medal_exchange_data.php"),
			                       query,
			                       HttpRequest2.SIMPLE_MODE.NONE,
			                       true	// 認証を通すかどうか
			                       );
			
			http_loader.StartRequest();
			while(http_loader.IsCmpAll() == false){yield return null;}
			
			var res_data = http_loader.GetResponceData(request);


			// Records the exchanged object's id, pose and costume in _chara_list, the list handed
			// to every row, then refreshes the visible rows so they are re-initialised with it.
			string chara_id_pose_costume = StdChara.CharaFormat(  medal_exchange_item_data_m._item_obj_data._id,
					                          medal_exchange_item_data_m._item_obj_data._chara_pose,
					                          medal_exchange_item_data_m._item_obj_data._chara_costume );

			_response_data._chara_list.Add(chara_id_pose_costume);

			_scroll_list.UpdateBaseObject(true, true);

			var medal_exchange_data = _medal_exchange_data_manager.GetMedalExchangeData( _medal_data_index );
			var medal_exchange_data_m = medal_exchange_data.GetMedalExchangeDataM();

			// The held count is read again from UserItemHolder after the request.
			int item_num = UserItemHolder.GetInstance().GetItemNum(medal_exchange_data_m._use_item_id	.ToString() );
			this._text_item_num.SetText(	Common.GetValueCommaStr(item_num));

			// Rebinds the exchange dialog to the same entry and the same callback.
			_dialog_exchange.SetData( medal_exchange_data_m, medal_exchange_item_data_m, ExeBuy);

			//アニメーション開始
			_anim_exe_buy.gameObject.SetActive(true);

			AudioManager.PlaySe("se_0107");

			// The result OK button deactivates the reward object, which ends this wait.
			while(_anim_exe_buy.gameObject.activeSelf)
			{
				yield return null;
			}

			// Coroutine_OpenDialogExchange waits for the exchange dialog's object to become
			// inactive before it hides the dialog base.
			_dialog_exchange.Off();

			_is_buy_coroutine = false;
		}
		
		private void OpenDialogExchange(MedalExchangeItemDataM medal_exchange_data_m)
		{
			StartCoroutine( Coroutine_OpenDialogExchange(medal_exchange_data_m) );
		}
		
		/// <summary>
		/// Shows the exchange dialog for one entry and keeps the dialog base active until the
		/// dialog's object goes inactive; ignored when any dialog is already open.
		/// </summary>
		private IEnumerator Coroutine_OpenDialogExchange(MedalExchangeItemDataM medal_exchange_item_data_m)
		{						
			if ( _dialog_base_obj.activeSelf )
			{
				yield break;
			}

			var medal_exchange_data = _medal_exchange_data_manager.GetMedalExchangeData( _medal_data_index );
			var medal_exchange_data_m = medal_exchange_data.GetMedalExchangeDataM();
			_dialog_exchange.SetData( medal_exchange_data_m, medal_exchange_item_data_m , ExeBuy);

			_dialog_base_obj.SetActive(true);
			_dialog_exchange.Open();

			while(_dialog_exchange.gameObject.activeSelf == true)
			{
				yield return null;
			}

			_dialog_base_obj.SetActive(false);
		}

		private void OpenDialogSort()
		{
			_dialog_base_obj.SetActive(false);
		}

		private void OpenDetail(MedalExchangeItemDataM medal_exchange_data_m)
		{
			StartCoroutine(Coroutine_OpenDetail(medal_exchange_data_m) );
		}
		
		
		/// <summary>
		/// Shows an indicator while loading the entry's character and waits until both the
		/// ASSET_KEY assets and the character load are done. It then opens the detail view and
		/// keeps the dialog base active until that view closes. Ignored while another dialog is
		/// open.
		/// </summary>
		private IEnumerator Coroutine_OpenDetail(MedalExchangeItemDataM medal_exchange_data_m)
		{						
			if ( _dialog_base_obj.activeSelf )
			{
				yield break;
			}

			GameMgr.GetInstance().StartIndicatorPanel(0.5f);
			GameMgr.GetInstance().StartLoad_Chara(ASSET_KEY, medal_exchange_data_m._item_obj_data._id,
			                                     medal_exchange_data_m._item_obj_data._chara_pose,
			                                     medal_exchange_data_m._item_obj_data._chara_costume		);
			
			while ((GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_KEY) == false) || (GameMgr.GetInstance().IsLoading_Chara() == true))
			{
				yield return 0;
			}

			
			GameMgr.GetInstance().EndIndicatorPanel();


			_dialog_base_obj.SetActive(true);
			_chara_detail.Open(medal_exchange_data_m);


			while(_chara_detail.gameObject.activeSelf == true)
			{
				yield return null;
			}

			
			_dialog_base_obj.SetActive(false);

			
		}

		protected void ChangePeriod(int start_index, bool is_next)
		{
			StartCoroutine( Coroutine_ChangePeriod( start_index, is_next) );
		}

		/// <summary>
		/// Switches to the nearest period with items in the given direction, loads its icons, then
		/// refreshes the header and list using that period's stored filter and sort. A call
		/// arriving while the flag is set is dropped.
		/// </summary>
		protected IEnumerator Coroutine_ChangePeriod(int start_index, bool is_next)
		{
			if (_is_change_period_coroutine)
			{
				yield break;
			}
			
			var	a_gameobject = GameMgr.GetInstance();
			a_gameobject.StartIndicatorPanel(0.5f);		// 処理待ち演出の開始
			yield return null;		// 開始演出が描画されるタイミングを待つ
			
			_is_change_period_coroutine = true;

			MedalExchangeData medal_exchange_data = GetMedalExchangeData_ProccessToFind( start_index, is_next );

			yield return StartCoroutine( Coroutine_LoadSprite( medal_exchange_data ) );

			UpdateDispItemData();

			// The period's own stored settings are reapplied, so each period keeps the filter last
			// chosen on it.
			if ( medal_exchange_data.IsOnlyItem() )
			{
				SortItemList(medal_exchange_data.GetFilterItem());
			}
			else
			{
				SortCharaList( medal_exchange_data.GetSort(), medal_exchange_data.GetFilter());
			}
			_is_change_period_coroutine = false;

			GameMgr.GetInstance().EndIndicatorPanel();
		}
	


		/// <summary>
		/// 現在の所持アイテム一覧でスクロールリストを更新する
		/// </summary>
		public void SortCharaList(MedalExchangeSortDialog.SORT_BTN a_sort, MedalExchangeSortDialog.FILTER_BTN a_filter)
		{
			// Stores the chosen filter on the current period, then rebuilds the display list. The
			// list holds entries of characters that pass the position or rarity filter. The
			// costume buttons keep only costume values that are non-zero or zero. SortChara then
			// orders the list. This method stores only the filter; the sort passed in is applied
			// here.
			var medal_exchange_data = _medal_exchange_data_manager.GetMedalExchangeData(_medal_data_index);
			if ( medal_exchange_data == null)
			{
				return ;
			}
			
			medal_exchange_data.SetFilter(a_filter);


			//現在アイテム一覧につかう予定の一時リストの初期化
			this._disp_medal_exchange_item_data_m_list.Clear();
			
			//通常のアイテムリスト
			var medal_exchange_item_data_m_list = medal_exchange_data.GetMedalExchangeItemDataMList();

			var chara_list = medal_exchange_data.GetMedalExchangeCharaDataList();
			
			// Without character master data, the whole item list is shown unfiltered and unsorted,
			// and the sort label keeps its previous text.
			var chara_master_data_dic = chara_list.GetCharaMasterDataDic();
			if (chara_master_data_dic == null)
			{
				foreach (var medal_exchange_item_data_m in medal_exchange_item_data_m_list)
				{
					_disp_medal_exchange_item_data_m_list.Add(medal_exchange_item_data_m);
				}
				
				UpdateScrollList();
				
				//ダイアログのフリップも戻す
				this._dialog_base_obj.SetActive(false);
				
				return;
			}
			

			// The costume buttons have no mapping and become FILTER.ALL, so every character passes
			// and only the costume check below narrows them.
			StdChara.FILTER star_filter = ConvFilterBtnToFilter(a_filter);

			//テキスト
			if (a_filter == MedalExchangeSortDialog.FILTER_BTN.COSTUME)
			{
				_text_sort.SetText("衣装あり");
			}else
			if (a_filter == MedalExchangeSortDialog.FILTER_BTN.NO_COSTUME)
			{
				_text_sort.SetText("衣装なし");
			}
			else
			{
				_text_sort.SetText(StdChara.FILTER_NAME[star_filter]);
			}
		
			// Character ids that pass the filter; for each, the period's entries for that
			// character are collected, and ids with no entries are skipped.
			int[] filter_data = StdChara.FilterCharaData( star_filter , chara_master_data_dic);

			foreach (int chara_id in filter_data)
			{
				var chara_to_medal_exchange_data_m = chara_list.GetMedalExchangeDataMDicByCharaId(chara_id);
				if (chara_to_medal_exchange_data_m == null)
				{
					continue;
				}

				foreach(var medal_exchange in chara_to_medal_exchange_data_m)
				{
					//衣装フィルター
					if (a_filter == MedalExchangeSortDialog.FILTER_BTN.COSTUME)
					{
						//衣装があるもの
						if (medal_exchange.Value._item_obj_data._chara_costume == 0)
						{
							continue;
						}
					}
					else
					if (a_filter == MedalExchangeSortDialog.FILTER_BTN.NO_COSTUME)
					{
						//衣装なしのもの
						if (medal_exchange.Value._item_obj_data._chara_costume != 0)
						{
							continue;
						}
					}


					_disp_medal_exchange_item_data_m_list.Add(medal_exchange.Value);
				}
			}
			

			//フイルターの並び替え
			SortChara(a_sort);

			
			//並び替えられたリストをスクロールリストに上書き
			UpdateScrollList();

			//ダイアログのフリップも戻す
			this._dialog_base_obj.SetActive(false);
		}
		
		/// <summary>
		/// 現在のキャラ並び替え
		/// </summary>
		/// <param name="a_sort">並び方</param>
		private void SortChara(MedalExchangeSortDialog.SORT_BTN a_sort)
		{
			// Each order breaks ties by the character's ruby reading through String.Compare, which
			// follows the current culture. Start dates are parsed from _start_date on every
			// comparison. A sort value not listed here leaves the list in collection order.
			switch (a_sort)
			{
				//順番が古い順
			case MedalExchangeSortDialog.SORT_BTN.OLD:
				_disp_medal_exchange_item_data_m_list.Sort(
					(MedalExchangeItemDataM a, MedalExchangeItemDataM b) =>
					{
						DateTime a_period = TimeManager.String2DateTime2(a._start_date);
						DateTime b_period = TimeManager.String2DateTime2(b._start_date);

						var cmp = a_period.CompareTo(b_period);
						if (cmp != 0)
						{
							return cmp;
						}

						return String.Compare(a._item_obj_data._chara_data._ruby, b._item_obj_data._chara_data._ruby);
					});
				break;
			
				//順番が新しい順
			case MedalExchangeSortDialog.SORT_BTN.NEW:
				_disp_medal_exchange_item_data_m_list.Sort(
					(MedalExchangeItemDataM a, MedalExchangeItemDataM b) =>
					{
						DateTime a_period = TimeManager.String2DateTime2(a._start_date);
						DateTime b_period = TimeManager.String2DateTime2(b._start_date);

						// Operands are swapped so the newest start date comes first.
						var cmp = b_period.CompareTo(a_period);
						if (cmp != 0)
						{
							return cmp;
						}

						return String.Compare(a._item_obj_data._chara_data._ruby, b._item_obj_data._chara_data._ruby);
					});
				break;
			
				//価格が高い順
			case MedalExchangeSortDialog.SORT_BTN.PRICE_HIGH:
				_disp_medal_exchange_item_data_m_list.Sort(
					(MedalExchangeItemDataM a, MedalExchangeItemDataM b) =>
					{
						// Descending by cost: with a at 100 and b at 300 the result is 200, so the
						// 300 entry comes first.
						var cmp = b._use_item_num - (a._use_item_num);

						if (cmp != 0)
						{
							return cmp;
						}

						return String.Compare(a._item_obj_data._chara_data._ruby, b._item_obj_data._chara_data._ruby);
					});
				break;
			
				//価格が低い順
			case MedalExchangeSortDialog.SORT_BTN.PRICE_LOW:
				_disp_medal_exchange_item_data_m_list.Sort(
					(MedalExchangeItemDataM a, MedalExchangeItemDataM b) =>
					{
						// Ascending by cost, the mirror of the case above.
						var cmp = a._use_item_num - (b._use_item_num);

						if (cmp != 0)
						{
							return cmp;
						}

						return String.Compare(a._item_obj_data._chara_data._ruby, b._item_obj_data._chara_data._ruby);
					});
				break;
			}
		}

	
		//フィルターのものを変換する
		public StdChara.FILTER ConvFilterBtnToFilter(MedalExchangeSortDialog.FILTER_BTN filter)
		{
			// Maps the dialog's position and rarity buttons one to one onto StdChara filters; any
			// other button, including the two costume buttons, falls back to ALL.
			switch(filter)
			{
			case MedalExchangeSortDialog.FILTER_BTN.ALL:
				return StdChara.FILTER.ALL;
				
			case MedalExchangeSortDialog.FILTER_BTN.DF:
				return StdChara.FILTER.DF;
				
			case MedalExchangeSortDialog.FILTER_BTN.FW:
				return StdChara.FILTER.FW;
				
			case MedalExchangeSortDialog.FILTER_BTN.GK:
				return StdChara.FILTER.GK;
				
			case MedalExchangeSortDialog.FILTER_BTN.MF:
				return StdChara.FILTER.MF;
				
			case MedalExchangeSortDialog.FILTER_BTN.RARITY_SV:
				return StdChara.FILTER.RARITY_SV;
				
			case MedalExchangeSortDialog.FILTER_BTN.RARITY_V:
				return StdChara.FILTER.RARITY_V;
				
			case MedalExchangeSortDialog.FILTER_BTN.RARITY_L:
				return StdChara.FILTER.RARITY_L;
				
			case MedalExchangeSortDialog.FILTER_BTN.RARITY_F:
				return StdChara.FILTER.RARITY_F;
				
			case MedalExchangeSortDialog.FILTER_BTN.RARITY_G:
				return StdChara.FILTER.RARITY_G;
			case MedalExchangeSortDialog.FILTER_BTN.RARITY_E:
				return StdChara.FILTER.RARITY_E;
			case MedalExchangeSortDialog.FILTER_BTN.RARITY_R:
				return StdChara.FILTER.RARITY_R;
			}
			return StdChara.FILTER.ALL;
		}
		
		/// <summary>
		/// 現在のスクロールリスト更新
		/// </summary>
		public void UpdateScrollList()
		{
			//キャラアイテムのスクロールリスト
			_scroll_list.SetNum(0);
			// The scroll list takes a list of object, so entries are copied in display order;
			// SetNum(0) above clears it before the new list, position and rows are applied.
			List<object> t_object_list = new List<object>();
			foreach(var medal_exchange_item_data_m in _disp_medal_exchange_item_data_m_list)
			{
				t_object_list.Add(medal_exchange_item_data_m);
			}
			_scroll_list.SetBaseObjectList(t_object_list);
			_scroll_list.UpdatePos();
			_scroll_list.UpdateBaseObject(true, true);
		}

		/// <summary>
		/// アイテム並び替え
		/// </summary>
		public void SortItemList(MedalExchangeItemSortDialog.FILTER_BTN a_filter)
		{
			// Stores the category filter on the current period and shows its matching item-only
			// entries. ALL passes every entry, and the two category buttons pass CHARA_FAVOR or
			// CHARA_RANK items. No sort is applied, so entries keep the order of the period's
			// item-only list.
			var medal_exchange_data = _medal_exchange_data_manager.GetMedalExchangeData(_medal_data_index);
			if ( medal_exchange_data == null)
			{
				return ;
			}
			
			medal_exchange_data.SetFilterItem(a_filter);
			
			
			this._disp_medal_exchange_item_data_m_list.Clear();
			
			//通常のアイテムリスト
			List<MedalExchangeItemDataM> medal_exchange_item_data_m_list = medal_exchange_data.GetMedalExchangeItemDataMListOnlyItem();


			foreach (var medal_exchange_item_data_m in medal_exchange_item_data_m_list)
			{
				bool is_append = false;

				// Conditions are OR-ed together, so one matching condition is enough to keep the
				// entry.
				is_append |= (a_filter == MedalExchangeItemSortDialog.FILTER_BTN.ALL);
				is_append |= (a_filter == MedalExchangeItemSortDialog.FILTER_BTN.CATEGORY_FAN_UP && 
				   medal_exchange_item_data_m._item_obj_data._item_data._item_category ==  ItemManager.CATEGORY.CHARA_FAVOR);
				is_append |= ( a_filter == MedalExchangeItemSortDialog.FILTER_BTN.CATEGORY_RARIY_UP && 
					medal_exchange_item_data_m._item_obj_data._item_data._item_category ==  ItemManager.CATEGORY.CHARA_RANK); 

				if ( !is_append  )
				{
					continue;
				}
				
				_disp_medal_exchange_item_data_m_list.Add(medal_exchange_item_data_m);
			}
			
			
			//並び替えられたリストをスクロールリストに上書き
			UpdateScrollList();


			string filter_name = GetItemFilterText(a_filter);
			//テキスト
			
			_text_sort.SetText(filter_name);
		
			//ダイアログのフリップも戻す
			this._dialog_base_obj.SetActive(false);
			

			
		}		
		
		
		/// <summary>
		/// Label for the sort header; a button not listed here gives an empty label.
		/// </summary>
		private string GetItemFilterText( MedalExchangeItemSortDialog.FILTER_BTN a_filter )
		{
			switch (a_filter)
			{
				case MedalExchangeItemSortDialog.FILTER_BTN.ALL:
					return "ALL";
				case MedalExchangeItemSortDialog.FILTER_BTN.CATEGORY_FAN_UP:
					return "好感度";
				case MedalExchangeItemSortDialog.FILTER_BTN.CATEGORY_RARIY_UP:
					return "レアリティ";
			}
			return string.Empty;
		}
    }
}
