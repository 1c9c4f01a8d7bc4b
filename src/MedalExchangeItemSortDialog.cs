/*
 * Filter dialog with one toggle button per non-ALL category. It keeps a pending choice and a
 * committed choice. Toggle buttons change only the pending one, while submit sends it to the Init
 * callback and commits it. Closing without submit reverts the pending choice. Call SetFilter to
 * sync both with a saved value, Init to wire the buttons, then Open to show the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class MedalExchangeItemSortDialog : ConfirmBase {
	
	// ボタン
	private ButtonAction _btn_submit;

	// フィルター定義
	public enum FILTER_BTN{
		ALL = 0,

		CATEGORY_RARIY_UP,
		CATEGORY_FAN_UP,
	}
	/// <summary>
	/// _select_filter is the pending choice, changed by the toggles; _before_filter is the
	/// committed one, restored by Off.
	/// </summary>
	private FILTER_BTN _select_filter;
	private FILTER_BTN _before_filter;
	
	private Dictionary<FILTER_BTN, FilterBtnData> _btn_filter_dic = new Dictionary<FILTER_BTN, FilterBtnData>();

	// フィルタ用
	public delegate void FilterFunc(FILTER_BTN a_filter);

	public MedalExchangeItemSortDialog() {
	}

	/// <summary>
	/// オブジェクト情報設定
	/// </summary>
	private void FindObj()
	{
		// ボタン
		if( _btn_submit == null )
		{
			_btn_submit = Common.GetFindGameObj_formPath( gameObject, "SortFilter/btn_submit" ).GetComponent<ButtonAction>();
		}

		// フィルターボタン
		if( !_btn_filter_dic.ContainsKey( FILTER_BTN.CATEGORY_RARIY_UP ) )
		{
			GameObject btn_obj = Common.GetFindGameObj_formPath( gameObject, "SortFilter/filter/btn_rarity_up" );
			// A button missing from the hierarchy is left out of the map, so it gets no handler
			// and no on/off display.
			if( btn_obj != null )
			{
				ButtonAction btn = btn_obj.GetComponent<ButtonAction>();
				FilterBtnData btn_filter_data = new FilterBtnData(btn);
				_btn_filter_dic.Add( FILTER_BTN.CATEGORY_RARIY_UP, btn_filter_data );
			}
		}
		if( !_btn_filter_dic.ContainsKey( FILTER_BTN.CATEGORY_FAN_UP ) )
		{
			GameObject btn_obj = Common.GetFindGameObj_formPath( gameObject, "SortFilter/filter/btn_fun_up" );
			if( btn_obj != null )
			{
				ButtonAction btn = btn_obj.GetComponent<ButtonAction>();
				FilterBtnData btn_filter_data = new FilterBtnData(btn);
				_btn_filter_dic.Add( FILTER_BTN.CATEGORY_FAN_UP, btn_filter_data );
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( FilterFunc func ) {

		FindObj();

		// フィルターボタン
		foreach(KeyValuePair<FILTER_BTN, FilterBtnData> value in _btn_filter_dic)
		{
			FILTER_BTN ft = value.Key;
			
			// 登録
			value.Value._btn.SetActionFunction( 
				()=>{
					// Pressing the selected button again clears the choice to ALL. ALL has no
					// button of its own, so every button then shows as unselected.
					if(_select_filter == ft)
					{
						// すでに押されていたら解除
						_select_filter = FILTER_BTN.ALL;
					}
					else
					{
						_select_filter = ft;
					}

					// ボタンのオンオフ
					BtnOn(_select_filter);

					return;
				} );
		}


		// 決定ボタン
		_btn_submit.SetActionFunction( () => {

			// 選択されているフィルタを通知
			func( _select_filter );

			// 前回値を更新
			_before_filter = _select_filter;

			// クローズ
			Off();

		});
	}

	public	void	Open()
	{
		// 表示
		BtnOn( _select_filter );
		On();
	}

	/// <summary>
	/// Runs on submit as well as on a plain close. Submit commits first, so this copy-back keeps
	/// the new value, while a plain close discards pending changes.
	/// </summary>
	public override void Off()
	{
		base.Off();
		
		// 選択値を戻す
		_select_filter = _before_filter;
	}

	/// <summary>
	/// Pairs a filter button with its normal and selected child objects; Select shows exactly one
	/// of the two.
	/// </summary>
	private class FilterBtnData {

		public	ButtonAction	_btn;

		public GameObject _normal_obj;
		public GameObject _selected_obj;

		public FilterBtnData( ButtonAction btn ){

			_btn = btn;

			GameObject normal = Common.GetFindGameObj_formPath( _btn.gameObject, "_case_normal" );
			GameObject selected = Common.GetFindGameObj_formPath( _btn.gameObject, "_case_selected" );

			_normal_obj = normal;
			_selected_obj = selected;

		}

		public	void	Select(bool is_select)
		{
			_normal_obj.SetActive( !is_select );
			_selected_obj.SetActive( is_select );
		}
	}

	/// <summary>
	/// ボタンのオンオフ設定
	/// </summary>
	/// <param name="target">On</param>
	private void BtnOn(FILTER_BTN target)
	{
		foreach(KeyValuePair<FILTER_BTN, FilterBtnData> value in _btn_filter_dic)
		{
			value.Value.Select( (value.Key == target) );
		}


	}

	/// <summary>
	/// 内部変数の設定(外部から)
	/// </summary>
	public	void	SetFilter(FILTER_BTN filter)
	{
		// Setting both values means a later close without submit returns to this value.
		_before_filter = filter;
		_select_filter = filter;
	}
}
