/*
 * Shows the confirmation dialog for a scout draw. Init stores the callback that performs the draw
 * and wires the shop button. Open then reads one GachaData entry, works out the ids, counts and
 * price for a single or multi draw with the first or second required item, fills the head text and
 * the before and after item counts, and shows one of three panels: expired, affordable or not
 * affordable. The buttons invoke the stored callback only in the affordable case. A null manager
 * marks the event scene, where the event-panel texts, the item icon and the normal/event panel
 * switch are skipped, and UpdateData or UpdateScoutPassTimeLimit can later expire or close an open
 * dialog.
 */
using UnityEngine;
using System;
using GameLib;

namespace Gacha
{
	public class ConfirmGacha : ConfirmBase
	{
		/// <summary>
		/// Carries everything a draw needs: which scout, how many tries and scouts, which item is
		/// spent and how much, whether the draw is free, the hina flag and the GachaData extra type
		/// cast to int.
		/// </summary>
		public delegate void DelegateFuncScout(int a_scout_id,int a_try_num,int a_scout_num,int a_need_item_id,int a_need_num,bool a_is_free,bool a_is_hina,int a_extra_type);
		/// <summary>
		/// Set by Init and called by the buy and event buttons wired in Open, so Init must run
		/// before any of those buttons is pressed.
		/// </summary>
		protected DelegateFuncScout		_action;
		
		/// <summary>
		/// Open and UpdateData keep exactly one of these three panels active: affordable, not
		/// affordable, or expired.
		/// </summary>
		[SerializeField] private GameObject			_obj_possible = null;
		[SerializeField] private GameObject			_obj_impossible = null;
		[SerializeField] private GameObject			_obj_timelimit = null;
		[SerializeField] private TextUnit			_text_head = null;
		[SerializeField] private TextUnit			_text_before = null;
		[SerializeField] private TextUnit			_text_after = null;
		[SerializeField] private TextUnit			_text_error = null;
		[SerializeField] private ButtonAction		_button_buy = null;
		[SerializeField] private ButtonAction		_button_shop = null;
		
		/// <summary>
		/// Template filled in Open: #NAME# becomes the item name, #NUM# the price with thousands
		/// separators and #UNIT# the counter from GetItemUnitStr.
		/// </summary>
		private string								_set_text_head = "#NAME#を#NUM##UNIT#使って、\nスカウトします！";
		private string								_set_text_error = "#NAME#が足りません";
		
		private GachaData							_gacha_data = null;
		[SerializeField] private SpriteRenderer		_itemIcon = null;
		
		[SerializeField] private GameObject _normalConfirmObj = null;
		[SerializeField] private GameObject _eventConfirmObj = null;
		[SerializeField] private ButtonAction _button_event_exe = null;
		[SerializeField] private TextUnit _text_event = null;
		[SerializeField] private TextUnit _text_event_before = null;
		[SerializeField] private TextUnit _text_event_after = null;
		
		/// <summary>
		/// Uses the same placeholders as the head template for the event-panel text; it has no
		/// #UNIT#, so that replacement leaves it unchanged.
		/// </summary>
		private string	_set_text_head2 = "#NAME#x#NUM#を使って、\nポイント召喚をします！";
		
		/////// スカウトパス用
		private bool _is_scout_pass = false;
		private TextUnit _text_scout_pass_time_limit;
		
		
		/// <summary>
		/// Ends with Off so the dialog stays hidden until Open calls On; the shop handler always
		/// fades to the shop level, while Open decides whether that button is visible.
		/// </summary>
		public void	Init(DelegateFuncScout a_func)
		{
			_action = a_func;
			
			_button_buy.SetDecisionState(ButtonAction.State.NONE);
			
			_button_shop.SetDecisionState(ButtonAction.State.NONE);
			_button_shop.SetActionFunction(delegate(){
				FadeManager.GetInstance().LoadLevel("shop", 0.2f, -0.2f);
			});
			
			Off();
		}
		
		/// <summary>
		/// manager is null in the event scene; is_item1 selects the first or second required item,
		/// and a_multi selects the multi-draw ids and prices over the single ones.
		/// </summary>
		public void	Open(GachaManager manager, GachaData a_data, bool is_item1, bool a_multi)
		{
			bool is_event_scene = false;
			if(manager == null)
			{
				is_event_scene = true;
			}
			
			_gacha_data = a_data;
			
			int scout_id = ! a_multi ? _gacha_data._single_scout_id : _gacha_data._multi_scout_id;
			// A scout id of 999 forces the hina flag on; any other id takes the flag from the
			// data.
			bool is_hina = (scout_id == 999) ? true : a_data._is_hina;
			
			int try_num = 1;
			int scout_num = 1;
			
			// For MIRA both counts take the draw size, while other types make one try that yields
			// that many scouts; with a multi size of 10, MIRA gives try 10 and scout 10, others
			// give try 1 and scout 10.
			if(a_data._extra_type == GachaData.EXTRA_TYPE.MIRA)
			{
				try_num = ! a_multi ? _gacha_data._single_num : _gacha_data._multi_num;
				scout_num = ! a_multi ? _gacha_data._single_num : _gacha_data._multi_num;
			}else{
				try_num = 1;
				scout_num = ! a_multi ? _gacha_data._single_num : _gacha_data._multi_num;
			}
			
			
			// Scout pass applies only to a single draw paid with the first item on data marked
			// free for single.
			_is_scout_pass = (! a_multi && _gacha_data._is_free_single && is_item1);			// スカウトパス中で単発の10の追加アイテムを使う時だけ
			
			int item_id = 0;
			int price = 0;
			
			if(is_item1)
			{
				item_id = _gacha_data._need_item_id;
				price = ! a_multi ? _gacha_data._single_price : _gacha_data._multi_price;
			}
			else
			{
				item_id = _gacha_data._need_item2_id;
				price = ! a_multi ? _gacha_data._single_price2 : _gacha_data._multi_price2;
			}
			
			
			// スカウトパス中は0
			if(_is_scout_pass)
			{
				// A free draw costs nothing, so the after count equals the held count and the
				// affordability check passes whenever the held count is not negative.
				price = 0;
			}
			
			ItemManager.ItemData item_data = ItemManager.GetItemData(item_id);
			int now_num = Singleton<UserItemHolder>.GetInstance().GetItemNum(item_data._item_id.ToString());
			
			string unit_str = GetItemUnitStr(item_id);
			
			string msg = _set_text_head;
			msg = msg.Replace("#NAME#", item_data._item_name);
			msg = msg.Replace("#UNIT#", unit_str);
			// The #,0 format groups thousands: a price of 12345 shows as 12,345.
			msg = msg.Replace("#NUM#", price.ToString("#,0"));
			
			
			// スカウトパススイッチ
			GameObject heart_normal_obj = Common.GetFindGameObj_formPath(gameObject, "Dialog/heart_confirm");
			if(heart_normal_obj != null)
			{
				heart_normal_obj.SetActive(!_is_scout_pass);
			}
			
			GameObject scout_pass_obj = Common.GetFindGameObj_formPath(gameObject, "Dialog/scoutPass_confirm");
			if(scout_pass_obj != null)
			{
				scout_pass_obj.SetActive(_is_scout_pass);
			}
			
			// Under scout pass the head text is replaced entirely by item 20007's name and a fixed
			// sentence, dropping the price template.
			if(_is_scout_pass)
			{
				GameObject dialog_scout_pass_obj = Common.GetFindGameObj_formPath(scout_pass_obj, "Dialog/scoutPass_confirm");
				
				ItemManager.ItemData scout_pass_item_data = ItemManager.GetItemData(20007);
				msg = scout_pass_item_data._item_name + "で、スカウトします！";
			}
			
			_text_head.SetText(msg,0,false);
			_text_before.SetText(now_num.ToString("#,0"),0,false);
			// Shows the balance after paying, e.g. 30 held at price 10 gives 20; when the item is
			// short this value is negative.
			_text_after.SetText((now_num - price).ToString("#,0"),0,false);


			if(! is_event_scene)
			{
				string msg2 = _set_text_head2;
				msg2 = msg2.Replace("#NAME#", item_data._item_name);
				msg2 = msg2.Replace("#UNIT#", unit_str);
				msg2 = msg2.Replace("#NUM#", price.ToString("#,0"));
				
				_text_event.SetText(msg2,0,false);
				_text_event_before.SetText(now_num.ToString("#,0"),0,false);
				_text_event_after.SetText((now_num - price).ToString("#,0"),0,false);
			}
			
			// Expiry is checked first, so an expired scout shows the time-limit panel even when
			// the item is affordable.
			if(! _gacha_data.IsEffective)
			{
				_obj_possible.SetActive(false);
				_obj_impossible.SetActive(false);
				_obj_timelimit.SetActive(true);
			}else if(now_num >= price)
			{
				_obj_possible.SetActive(true);
				_obj_impossible.SetActive(false);
				_obj_timelimit.SetActive(false);
				
				// The closure reads _is_scout_pass and _gacha_data at click time, not at Open
				// time, while the ids, counts and price are fixed by this call.
				_button_buy.SetActionFunction(delegate(){
					
					_action(scout_id, try_num, scout_num, item_id, price, _is_scout_pass, is_hina, (int)_gacha_data._extra_type);
					
				});
				
				if(! is_event_scene)
				{
					_button_event_exe.gameObject.SetActive(true);
					
					// The event button always passes false as the free flag, even under scout
					// pass.
					_button_event_exe.SetActionFunction(delegate(){
						
						_action(scout_id, try_num, scout_num, item_id, price,false, is_hina, (int)_gacha_data._extra_type);
						
					});
				}
				
			}else{
				_obj_possible.SetActive(false);
				_obj_impossible.SetActive(true);
				_obj_timelimit.SetActive(false);
				
				string error_msg = _set_text_error;
				error_msg = error_msg.Replace("#NAME#", item_data._item_name);
				
				_text_error.SetText(error_msg,0,false);
				
				// An empty handler replaces any handler set by an earlier Open, so pressing buy
				// here starts no draw.
				_button_buy.SetActionFunction(delegate(){
				});
				
				// The shop link appears only when the short item has id 1; the affordable branch
				// leaves its visibility unchanged.
				_button_shop.gameObject.SetActive((item_id == 1));
				if(! is_event_scene)
				{
					_button_event_exe.gameObject.SetActive(true);
					
					_button_event_exe.SetActionFunction(delegate(){
					});
					
					_text_event.SetText(error_msg,0,false);
					_button_event_exe.gameObject.SetActive(false);
				}
				
			}
			
			if(! is_event_scene)
			{
				// The icon lookup and the panel choice need the manager, so they run only outside
				// the event scene; an item in the event scout ticket category shows the event
				// panel instead of the normal one.
				Sprite sp = manager.GetNeedItemSp(item_id);
				_itemIcon.sprite = sp;
				
				if(item_data._item_category == ItemManager.CATEGORY.SCOUT_TICKET_EVENT){
					_eventConfirmObj.SetActive(true);
					_normalConfirmObj.SetActive(false);
				}else{
					_eventConfirmObj.SetActive(false);
					_normalConfirmObj.SetActive(true);
				}
			}
			
			On();
		}
		
		/// <summary>
		/// While the dialog is active, switches it to the time-limit panel once its data stops
		/// being effective; nothing switches it back until the next Open.
		/// </summary>
		public void	UpdateData()
		{
			if(IsActive())
			{
				if(! _gacha_data.IsEffective)
				{
					_obj_possible.SetActive(false);
					_obj_impossible.SetActive(false);
					_obj_timelimit.SetActive(true);
				}	
			}

		}

		/// <summary>
		/// Awake, Start and Update each forward Unity's lifecycle call to the ConfirmBase method of
		/// the same name.
		/// </summary>
		private void Awake () {
			base.Awake();

		}
		
		private void Start () {
			base.Start();
			
		}
		
		// Update is called once per frame
		private void Update () {
			base.Update();
		}
		
		/// <summary>
		/// Item 13 gets Pt, item 1 gets 個, and every other id falls back to 枚.
		/// </summary>
		private string GetItemUnitStr(int itemId) 
		{
			string unit = "枚";
			if(itemId == 13) {
				unit = "Pt";
			} else if(itemId == 1) {
				unit = "個";
			}
			return unit;
		}
		
		// [スカウトパス]満了時間判定
		public void UpdateScoutPassTimeLimit(DateTime now_time, DateTime end_time)
		{
			// Does nothing unless the last Open put the dialog in scout pass mode.
			if(! _is_scout_pass)
			{
				return ;
			}
			
			// The end moment itself counts as expired; the dialog is closed and a message naming
			// item 20007 is shown by a coroutine started on the system MonoBehaviour.
			if(end_time <= now_time)
			{
				// 期限切れ、スカウトパスではない
				_is_scout_pass = false;
				Off();
				
				ItemManager.ItemData item_data = ItemManager.GetItemData(20007);
				
				GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(ErrorPanelGeneralPurpose.StartMsgWnd_Coroutine(item_data._item_name + "の期限が切れました。"));
			}
		}
	}
}
