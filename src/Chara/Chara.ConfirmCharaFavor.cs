/*
 * Drives a confirm panel for raising one character's favor on one costume, stepping through five
 * views: moving favor across, picking an item, choosing an item count, a result animation and a
 * scenario-unlock animation. Init wires every button and animation callback once, and Open then
 * starts each session at the favor-to-favor view. The convert buttons post to the server through
 * the shared HttpLoader, and the reply's result field sets _is_open_scenario before the panel
 * switches to RESULT. When the result animation ends, that flag picks SCENARIO or closes the
 * panel. ChangeCoroutine holds all per-view setup and finishes by showing only the active view's
 * root object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using static StdChara;
using GameLib;

namespace Chara
{
	// ==========================================================================
	public class ConfirmCharaFavor : ConfirmBase
	{
		[SerializeField] private GameObject _obj_base;

		[Header("■好感度⇒好感度")]
		[SerializeField] private GameObject _obj_favor_to_favor;
		[SerializeField] private TextUnit _text_favor_appearance;
		[SerializeField] private ButtonAction _button_favor_convert;
		[SerializeField] private GameObject _obj_favor_convert;
		[SerializeField] private ButtonAction _button_favor_to_item_select;
		[SerializeField] private CharaFavorPlusMinus _favor_plus_minus;

		[Header("■アイテム選択")]
		[SerializeField] private GameObject _obj_select_item;
		[SerializeField] private ButtonAction _button_select_to_favor;
		[SerializeField] private ScrollControlListCamera _scroll_list_camera;
		/// <summary>
		/// Built on the first SELECT_ITEM visit and reused on later ones, keyed by item id.
		/// </summary>
		private Dictionary<int, CharaFavorItemUnit> _select_item_unit;

		[Header("■アイテム使用数選択")]
		[SerializeField] private GameObject _obj_use_item;
		[SerializeField] private GameObject _obj_use_icon;
		private ObjectIcon _use_icon;
		[SerializeField] private TextUnit _text_use_appearance;
		[SerializeField] private TextUnit _text_use_item_name;
		[SerializeField] private TextUnit _text_use_item_convert;
		[SerializeField] private TextUnit _text_use_convert;
		[SerializeField] private TextUnit _text_use_favor_before;
		[SerializeField] private TextUnit _text_use_favor_after;
		[SerializeField] private ButtonAction _button_use_convert;
		[SerializeField] private GameObject _obj_use_convert;
		[SerializeField] private ButtonAction _button_use_up;
		[SerializeField] private GameObject _obj_use_up;
		[SerializeField] private ButtonAction _button_use_down;
		[SerializeField] private GameObject _obj_use_down;
		[SerializeField] private ButtonAction _button_use_to_item_select;
		[SerializeField] private ButtonAction _button_use_to_favor;
		/// <summary>
		/// Quantity state for USE_ITEM: the count owned, the chosen count, the count needed to fill
		/// the costume, and the costume's favor and cap when the view opened.
		/// </summary>
		private int _use_hold;
		private int _use_num;
		private int _use_max;
		private int _use_favor_base;
		private int _use_favor_base_max;

		[Header("■好感度アップリザルト演出")]
		[SerializeField] private GameObject _obj_result;
		[SerializeField] private TextUnit _text_result_appearance;
		[SerializeField] private TextUnit _text_result_favor;
		[SerializeField] private AnimationCallback _callback_result;

		[Header("■シナリオ解放演出")]
		[SerializeField] private GameObject _obj_scenario;
		[SerializeField] private TextUnit _text_scenario;
		[SerializeField] private AnimationCallback _callback_scenario;

		/// <summary>
		/// Cleared in FAVOR_TO_FAVOR when the target costume is already at its cap, which marks the
		/// item-select button invalid.
		/// </summary>
		private bool _is_favor_item_use = true;

		public enum STATE
		{
			FAVOR_TO_FAVOR,
			SELECT_ITEM,
			USE_ITEM,
			RESULT,
			SCENARIO,
		}

		private int _use_item_id = -1;
		/// <summary>
		/// Write-only; Init hands this panel to each item unit, and the USE_ITEM view reads the id
		/// set here.
		/// </summary>
		public int use_item_id
		{
			set { _use_item_id = value; }
		}

		private int _man_id = -1;
		private string _to_appearance;
		/// <summary>
		/// Set from the server reply; read when the result animation finishes.
		/// </summary>
		private bool _is_open_scenario;
		private HttpLoader _http_loader = new HttpLoader();

		private void ExeTransfer(int a_transfer)
		{
			StartCoroutine(ExeTransferCoroutine(a_transfer));
		}

		/// <summary>
		/// Posts the favor-transfer amount for the current character and costume, waits for every
		/// request to finish plus one more frame, then shows the result.
		/// </summary>
		private IEnumerator ExeTransferCoroutine(int a_transfer)
		{
			//===========================
			// サーバから取得(通常受付け)
			//===========================
			_http_loader.Startup();
			_http_loader.AddRequest(
				"exe"
				,Common.GetWebServerURL("web/chara/exe_chara_favor.php")
				,new Dictionary<string, object> {
					{ "man_id",_man_id }
					,{ "appearance",_to_appearance }
					,{ "transfer",a_transfer }
				}
				,HttpRequest2.SIMPLE_MODE.NONE
				,true
				);
			_http_loader.StartRequest();
			
			while(!_http_loader.IsCmpAll()) { yield return 0; }

			yield return 0;

			Dictionary<string, object> res_data = _http_loader.GetResponceData("exe");

			if(res_data.ContainsKey("result"))
			{
				// A positive result opens the scenario view after the result animation; if the key
				// is missing, the value set by Open stays.
				_is_open_scenario = ((int)res_data["result"] > 0) ? true : false;
			}

			Change(STATE.RESULT);

			yield return 0;
		}

		private void ExeUseItem(int a_item_id,int a_num)
		{
			StartCoroutine(ExeUseItemCoroutine(a_item_id,a_num));
		}

		/// <summary>
		/// Same endpoint and flow as the transfer call, but sends an item id and count instead of a
		/// transfer amount.
		/// </summary>
		private IEnumerator ExeUseItemCoroutine(int a_item_id,int a_num)
		{
			//===========================
			// サーバから取得(通常受付け)
			//===========================
			_http_loader.Startup();
			_http_loader.AddRequest(
				"exe"
				,Common.GetWebServerURL("web/chara/exe_chara_favor.php")
				,new Dictionary<string, object> {
					{ "man_id",_man_id }
					,{ "appearance",_to_appearance }
					,{ "item_id",a_item_id }
					,{ "num",a_num }
				}
				,HttpRequest2.SIMPLE_MODE.NONE
				,true
				);
			_http_loader.StartRequest();
			
			while(!_http_loader.IsCmpAll()) { yield return 0; }

			yield return 0;

			Dictionary<string, object> res_data = _http_loader.GetResponceData("exe");

			if(res_data.ContainsKey("result"))
			{
				_is_open_scenario = ((int)res_data["result"] > 0) ? true : false;
			}

			Change(STATE.RESULT);

			yield return 0;
		}

		// ==========================================================================
		public void Init(int a_man_id,DelegateFunc a_callback)
		{
			// Buttons and animation callbacks are set once here, so Init must run before Open.
			_man_id = a_man_id;

			_button_favor_convert.SetDecisionState(ButtonAction.State.NONE);
			_button_favor_convert.SetActionFunction(() =>
				{
					ExeTransfer(_favor_plus_minus.GetConvert);
				});

			_button_favor_to_item_select.SetDecisionState(ButtonAction.State.NONE);
			_button_favor_to_item_select.SetActionFunction(() =>
				{
					Change(STATE.SELECT_ITEM);
				});

			_button_select_to_favor.SetDecisionState(ButtonAction.State.NONE);
			_button_select_to_favor.SetActionFunction(() =>
				{
					Change(STATE.FAVOR_TO_FAVOR);
				});

			_button_use_up.SetDecisionState(ButtonAction.State.NONE);
			_button_use_up.SetActionFunction(() =>
				{
					UpdateUseItem(_use_num + 1);
				});

			_button_use_down.SetDecisionState(ButtonAction.State.NONE);
			_button_use_down.SetActionFunction(() =>
				{
					UpdateUseItem(_use_num - 1);
				});

			_button_use_convert.SetDecisionState(ButtonAction.State.NONE);
			_button_use_convert.SetActionFunction(() =>
				{
					ExeUseItem(_use_item_id,_use_num);
				});

			_button_use_to_favor.SetDecisionState(ButtonAction.State.NONE);
			_button_use_to_favor.SetActionFunction(() =>
				{
					Change(STATE.FAVOR_TO_FAVOR);
				});

			_button_use_to_item_select.SetDecisionState(ButtonAction.State.NONE);
			_button_use_to_item_select.SetActionFunction(() =>
				{
					Change(STATE.SELECT_ITEM);
				});

			_obj_result.SetActive(false);
			// Reaching this callback ends the RESULT view, either moving on to the scenario view
			// or closing the panel.
			_callback_result.SetCallbackAnimationFinish(() =>
				{
					if(_is_open_scenario)
					{
						Change(STATE.SCENARIO);
					}
					else
					{
						Off();
					}
				});

			_obj_scenario.SetActive(false);
			_callback_scenario.SetCallbackAnimationFinish(() =>
				{
					Off();
				});

			// The panel starts hidden until Open is called.
			Off();

			SetFunctionDisable(a_callback);
		}

		public void Open(string a_appearance)
		{
			// Clears the scenario flag and the convert amount so a new session does not carry
			// values over from the last one.
			_to_appearance = a_appearance;
			_is_open_scenario = false;
			_favor_plus_minus.SetConvert(0);
			Change(STATE.FAVOR_TO_FAVOR);
			On();
		}

		public void Change(STATE a_state)
		{
			// The coroutine runs on the GameMgr system behaviour, so it belongs to that behaviour
			// rather than to this panel's object.
			GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(ChangeCoroutine(a_state));
		}

		private IEnumerator ChangeCoroutine(STATE a_state)
		{
			CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);


			if(a_state == STATE.FAVOR_TO_FAVOR)
			{
				AppearanceData appearance_data = GameMgr.GetInstance().GetAppearanceData(chara_data._chara_id,_to_appearance);
				_text_favor_appearance.SetText("衣装："+appearance_data._name,0,false);

				int favor_from_base = chara_data.favor;
				// The "0000" entry's _max_favor is the floor the character's favor cannot be moved
				// below.
				int favor_from_base_min = chara_data._appearance_data["0000"]._max_favor;
				int favor_to_base = chara_data._appearance_data[_to_appearance]._favor;
				int favor_to_base_max = chara_data._appearance_data[_to_appearance]._max_favor;

				_is_favor_item_use = favor_to_base < favor_to_base_max;

				// Limits the transfer to the smaller of the costume's headroom and the favor above
				// the floor; for example favor 500, floor 200, costume 100 of 250 gives min(150,
				// 300) = 150, and favor at or below the floor gives 0.
				int max = (favor_from_base <= favor_from_base_min) ? 0 : Mathf.Min((favor_to_base_max - favor_to_base),(favor_from_base - favor_from_base_min));
				_favor_plus_minus.Init(favor_from_base,favor_to_base,0,max,() =>
				{
					UpdateFavorToFavor();
				});
				UpdateFavorToFavor();

				_obj_base.SetActive(true);
			}
			else if(a_state == STATE.SELECT_ITEM)
			{
				// Resets the list count so units added below are placed from the start of the list
				// again.
				_scroll_list.SetNum(0);

				if(_select_item_unit == null)
				{
					GameMgr.GetInstance().StartIndicatorPanel(0.0f);

					_select_item_unit = new Dictionary<int,CharaFavorItemUnit>();

					// アイテムリスト取得用データ
					var temp_item_data = ItemManager.GetData_fromCategory(ItemManager.CATEGORY.CHARA_FAVOR,-1,true);

					foreach(var item_id in temp_item_data.Keys)
					{
						int item_num = Singleton<UserItemHolder>.GetInstance().GetItemNum(item_id.ToString());
						// Items with no stock get no unit.
						if(item_num <= 0) { continue; }

						// アイテム
						GameObject obj = Instantiate(Resources.Load("Prefabs/Chara/CharaFavorItemUnit")) as GameObject;
						_scroll_list.SetObjectParam(ref obj,_scroll_list.GetNum());
						CharaFavorItemUnit content = obj.GetComponent<CharaFavorItemUnit>();

						// All item assets load under the "CharaManager" group, and the wait below
						// holds until that whole group is done.
						Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Item(GameMgr.GetInstance().GetSystemMonobehaviour(),item_id,"CharaManager");
						_scroll_list.AddNum(content.gameObject,-1f,-1f);

						_select_item_unit.Add(item_id,content);
					}

					while(!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset("CharaManager")) { yield return 0; }

					foreach(var item_id in _select_item_unit.Keys)
					{
						// Units are initialised only after their assets have loaded.
						_select_item_unit[item_id].Init(item_id,this);
					}

					GameMgr.GetInstance().EndIndicatorPanel();
				}
				else
				{
					// Later visits show only units whose item is still held, repositioning each
					// and adding it back to the reset list.
					foreach(var item_id in _select_item_unit.Keys)
					{
						int item_num = Singleton<UserItemHolder>.GetInstance().GetItemNum(item_id.ToString());
						if(item_num > 0)
						{
							_select_item_unit[item_id].gameObject.SetActive(true);
							_select_item_unit[item_id].gameObject.transform.localPosition = _scroll_list.GetListPos(-1);
							_select_item_unit[item_id].UpdateData();
							_scroll_list.AddNum(_select_item_unit[item_id].gameObject,-1f,-1f);
						}
						else
						{
							_select_item_unit[item_id].gameObject.SetActive(false);
						}
					}
				}

				ScrollControlListBar bar = _scroll_list.GetBar();
				if(bar != null)
				{
					bar.SetScale();
				}

				_obj_base.SetActive(true);
			}
			else if(a_state == STATE.USE_ITEM)
			{
				AppearanceData appearance_data = GameMgr.GetInstance().GetAppearanceData(chara_data._chara_id,_to_appearance);
				_text_use_appearance.SetText("衣装："+appearance_data._name,0,false);

				ItemManager.ItemData item_data = ItemManager.GetItemData(_use_item_id);

				// The icon object is created once and then reused for each item shown.
				if(_use_icon == null)
				{
					GameObject obj_icon = Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
					obj_icon.transform.parent = _obj_use_icon.transform;
					obj_icon.transform.localPosition = Vector3.zero;
					obj_icon.transform.localScale = Vector3.one;
					_use_icon = obj_icon.GetComponent<ObjectIcon>();
					_use_icon.SetLayer("Confirm","front",50);
				}

				_use_icon.SetIcon(item_data,ObjectIcon.SIZE.SIZE_120,ObjectIcon.FRAME.NOT_TOUCH);

				_text_use_item_name.SetText(item_data._item_name+"(<color=#FFFF00>衣装P+"+item_data._effect+"</color>)",0,false);

				_use_hold = Singleton<UserItemHolder>.GetInstance().GetItemNum(_use_item_id.ToString());
				_use_num = 0;
				int deferment = chara_data._appearance_data[_to_appearance]._max_favor - chara_data._appearance_data[_to_appearance]._favor;
				// Item count needed to fill the costume, rounded up; headroom 250 with effect 100
				// gives ceil(2.5) = 3.
				_use_max = Mathf.CeilToInt(deferment / (float)item_data._effect);

				_use_favor_base = chara_data._appearance_data[_to_appearance]._favor;
				_use_favor_base_max = chara_data._appearance_data[_to_appearance]._max_favor;

				UpdateUseItem(_use_num);

				_obj_base.SetActive(true);
			}
			else if(a_state == STATE.RESULT)
			{
				AppearanceData appearance_data = GameMgr.GetInstance().GetAppearanceData(chara_data._chara_id,_to_appearance);
				_text_result_appearance.SetText(appearance_data._name + "の衣装ポイントが",0,false);
				_text_result_favor.SetText(chara_data._appearance_data[_to_appearance]._favor.ToString(),0,true);

				_obj_base.SetActive(false);
			}
			else if(a_state == STATE.SCENARIO)
			{
				_text_scenario.SetText("シナリオが開放されました！",0,false);

				_obj_base.SetActive(false);
			}

			// Only the root for the current state stays active.
			_obj_favor_to_favor.SetActive(a_state == STATE.FAVOR_TO_FAVOR);
			_obj_select_item.SetActive(a_state == STATE.SELECT_ITEM);
			_obj_use_item.SetActive(a_state == STATE.USE_ITEM);
			_obj_result.SetActive(a_state == STATE.RESULT);
			_obj_scenario.SetActive(a_state == STATE.SCENARIO);

			yield return 0;
		}

		private void UpdateFavorToFavor()
		{
			_button_favor_convert.gameObject.SetActive(_favor_plus_minus.IsConvert);
			_obj_favor_convert.SetActive(!_favor_plus_minus.IsConvert);

			_button_favor_to_item_select._invalid_flg = !_is_favor_item_use;
		}

		/// <summary>
		/// Clamps the requested count, toggles the up, down and convert controls, and updates the
		/// remaining-stock and favor preview texts.
		/// </summary>
		private void UpdateUseItem(int a_use_num)
		{
			ItemManager.ItemData item_data = ItemManager.GetItemData(_use_item_id);

			_use_num = a_use_num;

			bool is_max_over = false;
			bool is_min_over = false;

			// The fill limit is checked before stock, so with _use_max 3 and 5 held a request for
			// 4 becomes 3; with 2 held a request for 2 stays 2 and disables up.
			if(_use_num >= _use_max)
			{
				_use_num = _use_max;
				is_max_over = true;
			}
			else if(_use_num >= _use_hold)
			{
				_use_num = _use_hold;
				is_max_over = true;
			}
			else if(_use_num <= 0)
			{
				// A count of zero disables down and convert.
				_use_num = 0;
				is_min_over = true;
			}

			_button_use_up.gameObject.SetActive(!is_max_over);
			_obj_use_up.SetActive(is_max_over);
			_button_use_down.gameObject.SetActive(!is_min_over);
			_obj_use_down.SetActive(is_min_over);
			_button_use_convert.gameObject.SetActive(!is_min_over);
			_obj_use_convert.SetActive(is_min_over);

			_text_use_item_convert.SetText("(残り："+_use_hold+"→<color=#FFFF00>"+(_use_hold-_use_num)+"</color>)",0,false);
			_text_use_convert.SetText(_use_num.ToString(),0,true);

			// The preview stops at the cap; favor 100, cap 350, three items of effect 100 shows
			// min(350, 400) = 350.
			int convert = Mathf.Min(_use_favor_base_max,_use_favor_base + (_use_num * item_data._effect));
			_text_use_favor_before.SetText(_use_favor_base.ToString(),0,true);
			_text_use_favor_after.SetText(convert.ToString(),0,true);
		}
	}
}
