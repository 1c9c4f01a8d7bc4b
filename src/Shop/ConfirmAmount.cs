//----------------------------------------------------------
// <summary>
// 確認：支払金額関連
// </summary>
//----------------------------------------------------------
using UnityEngine;
using System.Collections.Generic;

namespace Shop {
	/// <summary>
	/// Multi-step purchase confirmation dialog for one store item: the player picks an age band,
	/// spending so far this month is checked against the band's limit, and then a buy or scout-pass
	/// panel is shown, or a panel blocking the purchase.
	/// </summary>
	public class ConfirmAmount : ConfirmBase
	{
		
		/// <summary>
		/// private variables
		/// </summary>
		[SerializeField] private GameObject _obj_confirm_age;				
		/// <summary>
		/// Age buttons; each records its band and advances from CONFIRM_AGE through SetStageNext.
		/// </summary>
		[SerializeField] private ButtonAction _button_age_under_16;
		[SerializeField] private ButtonAction _button_age_16_19;
		[SerializeField] private ButtonAction _button_age_over_20;

		[SerializeField] private GameObject _obj_confirm_parent;			
		[SerializeField] private ButtonAction _button_parent_ok;			
		[SerializeField] private ButtonAction _button_parent_ng;			
		[SerializeField] private TextUnit _text_parent_limit;				
		[SerializeField] private TextUnit _text_parent_price;				
		[SerializeField] private TextUnit _text_parent_amount_left;			

		[SerializeField] private GameObject _obj_confirm_limit;				
		[SerializeField] private ButtonAction _button_limit_ok;				
		[SerializeField] private ButtonAction _button_limit_ng;				
		[SerializeField] private TextUnit _text_limit_limit;				
		[SerializeField] private TextUnit _text_limit_price;				
		[SerializeField] private TextUnit _text_limit_amount_left;

		[SerializeField] private GameObject _obj_limit_over_child;			
		[SerializeField] private ButtonAction _button_over_child_ok;		
		[SerializeField] private TextUnit _text_over_child_limit;			
		[SerializeField] private TextUnit _text_over_child_price;			
		[SerializeField] private TextUnit _text_over_child_amount_left;		

		[SerializeField] private GameObject _obj_limit_over_young;			
		[SerializeField] private ButtonAction _button_over_young_ok;		
		[SerializeField] private TextUnit _text_over_young_limit;			
		[SerializeField] private TextUnit _text_over_young_price;			
		[SerializeField] private TextUnit _text_over_young_amount_left;		

		[SerializeField] private GameObject _obj_confirm_buy;				
		[SerializeField] private ButtonAction _button_buy_ok;				
		[SerializeField] private ButtonAction _button_buy_ng;				
		[SerializeField] private TextUnit _text_buy_num;					
		[SerializeField] private TextUnit _text_buy_price;

		[SerializeField] private GameObject _obj_confirm_scout_pass;		
		[SerializeField] private ButtonAction _button_buy_scout_pass;		
		[SerializeField] private ButtonAction _button_buy_scout_pass_ng;	
		[SerializeField] private TextUnit _text_scout_pass_name;			
		[SerializeField] private TextUnit _text_scout_pass_explain;			
		[SerializeField] private TextUnit _text_scout_pass_buy_price;		
		[SerializeField] private TextUnit _text_scout_pass_notice;			
		[SerializeField] private TextUnit _text_scout_pass_outOfService;	


		/// <summary>
		/// public enums
		/// </summary>
		public enum AGE
		{
			/// <summary>
			/// NONE marks that no age has been chosen since Init; IsLimitOver then uses a limit of
			/// 0.
			/// </summary>
			NONE = -1,
			UNDER_16,
			ZONE_16_19,
			OVER_20,
		}

		public enum STAGE
		{
			NONE = -1,				// 初期化されていない
			CONFIRM_AGE,			// 年齢確認
			CONFIRM_PARENT,			// 保護者の同意が必要
			CONFIRM_LIMIT,			// 制限値を超えなければ買い物可能
			LIMIT_OVER_CHILD,		// 子供は強制停止
			LIMIT_OVER_YOUNG,		// 若者は強制停止
			CONFIRM_BUY,			// 確認して水晶購入
			CONFIRM_SCOUT_PASS,		// 確認してスカウトパス購入
		}

		/// <summary>
		/// Monthly limits per age band, shown to the player with a 円 suffix; adults have no limit.
		/// </summary>
		public const int LIMIT_AMOUNT_CHILD = 5000;
		public const int LIMIT_AMOUNT_YOUNG = 20000;

		/// <summary>
		/// Null outside an open dialog; every stage after CONFIRM_AGE reads it, so it must be set
		/// through Open first.
		/// </summary>
		private ShopManager.StoreItemInfo _store_item;					// 扱っているのは一つのアイテムのみ
		
		private STAGE _stage = STAGE.NONE;
		private AGE _age = AGE.NONE;

		/// <summary>
		/// Keyed by the current year and month as "yyyyMM"; Init stores the caller's dictionary
		/// object itself, so AddAmount updates that same dictionary.
		/// </summary>
		private Dictionary<string, int> _amount_total = new Dictionary<string, int>();


		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(Dictionary<string, int> a_amount_total)
		{
			// Resets state and wires every button, so it must run before Open; it ends by hiding
			// the dialog.
			_stage = STAGE.NONE;
			_age = AGE.NONE;
			_store_item = null;
			_amount_total = a_amount_total;


			// 中身の関連付け
            _button_age_under_16.SetDecisionState(ButtonAction.State.NONE);
            // The age stays set while SetStageNext runs, so the limit check uses the band just
            // chosen.
            _button_age_under_16.SetActionFunction(() =>
			{
				SetAge(AGE.UNDER_16);
				SetStageNext();
			});

            _button_age_16_19.SetDecisionState(ButtonAction.State.NONE);
            _button_age_16_19.SetActionFunction(() =>
			{
				SetAge(AGE.ZONE_16_19);
				SetStageNext();
			});

            _button_age_over_20.SetDecisionState(ButtonAction.State.NONE);
            _button_age_over_20.SetActionFunction(() =>
			{
				SetAge(AGE.OVER_20);
				SetStageNext();
			});

            _button_parent_ok.SetDecisionState(ButtonAction.State.NONE);
            // From CONFIRM_PARENT this leads to CONFIRM_BUY, or to CONFIRM_SCOUT_PASS for a scout
            // pass.
            _button_parent_ok.SetActionFunction(() =>
			{
				SetStageNext();
			});

            _button_parent_ng.SetDecisionState(ButtonAction.State.NONE);
            _button_parent_ng.SetActionFunction(() =>
			{
				Close();
			});

            _button_limit_ok.SetDecisionState(ButtonAction.State.NONE);
            _button_limit_ok.SetActionFunction(() =>
			{
				SetStageNext();
			});

            _button_limit_ng.SetDecisionState(ButtonAction.State.NONE);
            _button_limit_ng.SetActionFunction(() =>
			{
				Close();
			});

            _button_over_child_ok.SetDecisionState(ButtonAction.State.NONE);
            _button_over_child_ok.SetActionFunction(() =>
			{
				Close();
			});

            _button_over_young_ok.SetDecisionState(ButtonAction.State.NONE);
            _button_over_young_ok.SetActionFunction(() =>
			{
				Close();
			});

            _button_buy_ok.SetDecisionState(ButtonAction.State.NONE);
            _button_buy_ok.SetActionFunction(() =>
			{
				// ExeBuy must run before Close, because Close sets _store_item to null.
				ShopManager manager =  CommonManager.Instance as ShopManager;
				manager.ExeBuy(_store_item);
				Close();
			});

            _button_buy_ng.SetDecisionState(ButtonAction.State.NONE);
            _button_buy_ng.SetActionFunction(() =>
			{
				Close();
			});

			{ // スカウトパス

	            _button_buy_scout_pass.SetDecisionState(ButtonAction.State.NONE);
	            // Same purchase path as the normal buy button; it can still be blocked through
	            // _invalid_flg during hour 4.
	            _button_buy_scout_pass.SetActionFunction(() =>
				{
					ShopManager manager =  CommonManager.Instance as ShopManager;
					manager.ExeBuy(_store_item);
					Close();
				});

	            _button_buy_scout_pass_ng.SetDecisionState(ButtonAction.State.NONE);
	            _button_buy_scout_pass_ng.SetActionFunction(() =>
				{
					Close();
				});
			}

			// 閉じる
			Off();
		}

		/// <summary>
		/// 条件に入れたアイテムで開く。
		/// </summary>
		public void Open(ShopManager.StoreItemInfo a_store_item)
		{
			// The item is stored before the first stage so that later transitions can read its
			// price and type.
			_store_item = a_store_item;

			// 確認ステージから
			SetStage(STAGE.CONFIRM_AGE);

			On();
		}

		public void Close()
		{
			_store_item = null;
			Off();
		}


		private void SetAge(AGE a_age)
		{
			_age = a_age;
		}

		private void SetStage(STAGE a_stage)
		{
			STAGE setStage = a_stage;
			// Any request for CONFIRM_BUY becomes CONFIRM_SCOUT_PASS for scout-pass items, so
			// SetStageNext never has to tell the two apart.
			if (setStage == STAGE.CONFIRM_BUY && _store_item.IsScoutPass())
			{
				setStage = STAGE.CONFIRM_SCOUT_PASS;
			}

			_stage = setStage;

			// Exactly one panel matches the current stage and the others are hidden; for NONE all
			// panels are hidden.
			_obj_confirm_age.SetActive(_stage == STAGE.CONFIRM_AGE);
			_obj_confirm_parent.SetActive(_stage == STAGE.CONFIRM_PARENT);
			_obj_confirm_limit.SetActive(_stage == STAGE.CONFIRM_LIMIT);
			_obj_limit_over_child.SetActive(_stage == STAGE.LIMIT_OVER_CHILD);
			_obj_limit_over_young.SetActive(_stage == STAGE.LIMIT_OVER_YOUNG);
			_obj_confirm_buy.SetActive(_stage == STAGE.CONFIRM_BUY);
			_obj_confirm_scout_pass.SetActive(_stage == STAGE.CONFIRM_SCOUT_PASS);

			switch (_stage)
			{
				case STAGE.CONFIRM_AGE		: SetFunctionCloseButton(null); break;
				case STAGE.CONFIRM_PARENT	: 
					SetFunctionCloseButton(null); 
					_text_parent_limit.SetText(string.Format("{0:#,0}", LIMIT_AMOUNT_CHILD) + "円", 0, false);
					_text_parent_price.SetText(string.Format("{0:#,0}", _store_item.SalePrice) + "円", 0, false);
					// Remaining allowance is clamped at zero; with a month total of 3200 it shows
					// 1,800円, and with 6000 it shows 0円 instead of a negative value.
					_text_parent_amount_left.SetText(string.Format("{0:#,0}", Mathf.Max(0, LIMIT_AMOUNT_CHILD - GetAmount())) + "円", 0, false);
					break;
				case STAGE.CONFIRM_LIMIT	: 
					SetFunctionCloseButton(null);
					_text_limit_limit.SetText(string.Format("{0:#,0}", LIMIT_AMOUNT_YOUNG) + "円", 0, false);
					_text_limit_price.SetText(string.Format("{0:#,0}", _store_item.SalePrice) + "円", 0, false);
					// Same layout as the parent panel but uses the 20000 limit; for example, a
					// month total of 15000 leaves 5,000円.
					_text_limit_amount_left.SetText(string.Format("{0:#,0}", Mathf.Max(0, LIMIT_AMOUNT_YOUNG - GetAmount())) + "円", 0, false);
				break;
				case STAGE.LIMIT_OVER_CHILD	: 
					SetFunctionCloseButton(null);
					_text_over_child_limit.SetText(string.Format("{0:#,0}", LIMIT_AMOUNT_CHILD) + "円", 0, false);
					_text_over_child_price.SetText(string.Format("{0:#,0}", _store_item.SalePrice) + "円", 0, false);
					// The over-limit panels show the same three values, so the player can see why
					// the purchase was refused.
					_text_over_child_amount_left.SetText(string.Format("{0:#,0}", Mathf.Max(0, LIMIT_AMOUNT_CHILD - GetAmount())) + "円", 0, false);
					break;

				case STAGE.LIMIT_OVER_YOUNG	: 
					SetFunctionCloseButton(null);
					_text_over_young_limit.SetText(string.Format("{0:#,0}", LIMIT_AMOUNT_YOUNG) + "円", 0, false);
					_text_over_young_price.SetText(string.Format("{0:#,0}", _store_item.SalePrice) + "円", 0, false);
					_text_over_young_amount_left.SetText(string.Format("{0:#,0}", Mathf.Max(0, LIMIT_AMOUNT_YOUNG - GetAmount())) + "円", 0, false);
					break;

				case STAGE.CONFIRM_BUY		: 
					// The buy panel does not call SetFunctionCloseButton, unlike the earlier
					// stages.
					_text_buy_num.SetText(string.Empty + _store_item.SaleNum, 0, true);
					_text_buy_price.SetText("￥" + string.Format("{0:#,0}", _store_item.SalePrice), 0, false);
					// The bonus block is found by path under the buy panel, so renaming these
					// child objects breaks the lookup.
					GameObject vh_contents = Common.GetFindGameObj_formPath(_obj_confirm_buy, "set/vh_contents");
					// Bonus items show the paid amount and the bonus amount separately; for any
					// other item the whole block is hidden.
					if(_store_item.IsOmakeVH)
					{
						TextUnit tu = null;
						GameObject got_pay = Common.GetFindGameObj_formPath(vh_contents, "_dytext_pay");
						tu = got_pay.GetComponent<TextUnit>();
						tu.SetText(string.Format("{0:#,0}", _store_item.AmountPayVH)+"個", 0, false);
						GameObject got_omake = Common.GetFindGameObj_formPath(vh_contents, "_dytext_omake");
						tu = got_omake.GetComponent<TextUnit>();
						tu.SetText(string.Format("{0:#,0}", _store_item.AmountOmakeVH)+"個", 0, false);
						
						vh_contents.SetActive(true);
					}else{	// _store_item.IsOmakeVH
						vh_contents.SetActive(false);
					}// _store_item.IsOmakeVH
					break;
				case STAGE.CONFIRM_SCOUT_PASS:
					_text_scout_pass_buy_price.SetText("￥" + string.Format("{0:#,0}", _store_item.SalePrice), 0, false);

					// 購入するパスのアイテムを取得
					int id = int.Parse(_store_item.SaleItemId);
					ItemManager.ItemData itemData = ItemManager.GetItemData(id);

					// パス名相当
					_text_scout_pass_name.SetText2(itemData._item_name, 0, false);
					// パスの説明相当
					_text_scout_pass_explain.SetText2(itemData._item_text, 0, false);

					// 購入ボタンと、サービス停止中文言の切り替え
					System.DateTime now_time = TimeManager.GetNowDateTime(false);
					// Throughout the hour starting at 4:00 the buy button is made invalid and the
					// out-of-service text replaces the normal notice; any other hour reverses
					// this.
					if (now_time.Hour == 4)
					{
						_button_buy_scout_pass._invalid_flg = true;
		                _text_scout_pass_outOfService.gameObject.SetActive(true);
		                _text_scout_pass_notice.gameObject.SetActive(false);
					}
					else
					{
						_button_buy_scout_pass._invalid_flg = false;
		                _text_scout_pass_outOfService.gameObject.SetActive(false);
		                _text_scout_pass_notice.gameObject.SetActive(true);
					}

					break;
			}
		}

		private void SetStageNext()
		{
			// Only NONE, CONFIRM_AGE, CONFIRM_PARENT and CONFIRM_LIMIT advance; every other stage
			// ignores the call.
			switch (_stage)
			{
				case STAGE.NONE				: SetStage(STAGE.CONFIRM_AGE); break;
				case STAGE.CONFIRM_AGE		:

					// For example, an age band of 16–19 with 15000 spent this month and a price of
					// 6000 gives 21000 > 20000, so LIMIT_OVER_YOUNG is shown; adults never get
					// here because IsLimitOver returns false for OVER_20.
					if (IsLimitOver(_store_item.SalePrice)) 
					{
						if (_age == AGE.UNDER_16) 
						{
							SetStage(STAGE.LIMIT_OVER_CHILD);
						}else{
							SetStage(STAGE.LIMIT_OVER_YOUNG);
						}
					}else{
						// Within the limit, under-16 players need a guardian's consent, 16–19
						// players must acknowledge the limit, and adults go straight to the
						// purchase.
						if (_age == AGE.UNDER_16) 
						{
							SetStage(STAGE.CONFIRM_PARENT);
						}else if (_age == AGE.ZONE_16_19)
						{
							SetStage(STAGE.CONFIRM_LIMIT);
						}else{
							SetStage(STAGE.CONFIRM_BUY);
						}
					}
					
					break;

				case STAGE.CONFIRM_PARENT	: 
				case STAGE.CONFIRM_LIMIT	: 
					// Both confirmation steps lead to the purchase panel; SetStage turns it into
					// the scout-pass panel when needed.
					SetStage(STAGE.CONFIRM_BUY); 
					break;
			}
		}


		/// <summary>
		/// 金額の加算
		/// </summary>
		public void AddAmount(int a_add)
		{
			// Adds to the current month's total, creating the entry on the first purchase; a new
			// month starts again from zero because the key changes.
			string key = TimeManager.GetNowTime("yyyyMM");
			if (_amount_total.ContainsKey(key))
			{
				_amount_total[key] += a_add;
			}else{
				_amount_total.Add(key, a_add);
			}

			// 保存はしない
		}

		private int GetAmount()
		{
			string key = TimeManager.GetNowTime("yyyyMM");
			// A month with no entry counts as 0 spent.
			return (_amount_total.ContainsKey(key)) ? _amount_total[key] : 0;
		}

		/// <summary>
		/// 購入する場合に超えるか判定
		/// </summary>
		private bool IsLimitOver(int a_price)
		{
			// 成人の場合は常に通す
			if (_age == AGE.OVER_20) { return false; }

			// Stays 0 when no age is set, so any positive price counts as over the limit.
			int limit_amount = 0;
			if (_age == AGE.UNDER_16) 
			{ 
				limit_amount = LIMIT_AMOUNT_CHILD; 
			}else if (_age == AGE.ZONE_16_19)
			{ 
				limit_amount = LIMIT_AMOUNT_YOUNG; 
			}

			int amount = GetAmount();

			// The check is strictly greater than: under 16 with 4000 spent, a price of 1000
			// reaches exactly 5000 and is allowed, while 1200 is over.
			return ((amount + a_price) > limit_amount) ? true : false;
		}
		

		/// <summary>
		/// private methods
		/// </summary>
		override public void Awake()
		{
			// These overrides only forward to ConfirmBase.
			base.Awake();
		}

		override public void Start()
		{
			base.Start();
		}

		override public void Update()
		{
			base.Update();
		}
	}
}
