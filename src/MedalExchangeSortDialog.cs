/*
 * Runs a sort and filter dialog for the medal exchange list; the caller's FilterFunc receives the
 * chosen sort and filter only when the submit button is pressed. Init must be called before Open,
 * because it finds the buttons and binds their handlers. Each filter button is a single-choice
 * toggle that falls back to ALL when pressed again, and each sort button covers two SORT_BTN
 * values that it flips between on repeated presses. Uncommitted choices live in _select_filter and
 * _select_sort, the last submitted ones in _before_filter and _before_sort, and Off copies the
 * latter back over the former.
 */
using System.Collections.Generic;
using UnityEngine;

public class MedalExchangeSortDialog : ConfirmBase
{
    /// <summary>
    /// Each pair of values is served by one sort button: NEW and OLD by the new button, PRICE_HIGH
    /// and PRICE_LOW by the price button.
    /// </summary>
    public enum SORT_BTN
    {
        NEW,
        OLD,
        PRICE_LOW,
        PRICE_HIGH,
    }

    /// <summary>
    /// ALL has no button of its own; it is the state in which no filter button is shown selected.
    /// </summary>
    public enum FILTER_BTN
    {
        ALL,
        FW,
        MF,
        DF,
        GK,
        RARITY_SV,
        RARITY_V,
        RARITY_L,
        RARITY_F,
        RARITY_G,
        RARITY_E,
        RARITY_R,
        COSTUME,
        NO_COSTUME,
    }

    /// <summary>
    /// Pairs a filter button with its normal and selected child visuals, found by name under the
    /// button.
    /// </summary>
    private class FilterBtnData
    {
        public ButtonAction _btn;
        public GameObject _normal_obj;
        public GameObject _selected_obj;
        public FilterBtnData( ButtonAction btn )
        {
            _btn = btn;
            GameObject normal = Common.GetFindGameObj_formPath(btn.gameObject, "_case_normal");
            GameObject selected = Common.GetFindGameObj_formPath(btn.gameObject, "_case_selected");
            _normal_obj = normal;
            _selected_obj = selected;
        }

        /// <summary>
        /// Exactly one of the two visuals is active at a time.
        /// </summary>
        public void Select(bool is_select)
        {
            _normal_obj.SetActive(! is_select);
            _selected_obj.SetActive( is_select );
        }

    }
    
    /// <summary>
    /// One sort button standing for two sort values. It remembers which of the two is current
    /// through _is_asc, and whether it is the selected button through _is_select.
    /// </summary>
    private class SortBtnData
    {
        public ButtonAction _btn;
        public GameObject _normal_obj;
        public GameObject _selected_obj;
        public GameObject _asc_obj;
        public GameObject _desc_obj;
        /// <summary>
        /// GetSort returns this value while _is_asc is true and _desc otherwise.
        /// </summary>
        public SORT_BTN _asc;
        public SORT_BTN _desc;
        private bool _is_select = false;
        private bool _is_asc = true;
        
        public SortBtnData( ButtonAction btn, SORT_BTN asc, SORT_BTN desc )
        {
            _btn = btn;
            GameObject normal = Common.GetFindGameObj_formPath(btn.gameObject, "_case_normal");
            GameObject selected = Common.GetFindGameObj_formPath(btn.gameObject, "_case_selected");
            GameObject desc_obj = Common.GetFindGameObj_formPath(btn.gameObject, "_case_down");
            GameObject asc_obj = Common.GetFindGameObj_formPath(btn.gameObject, "_case_up");
            _normal_obj = normal;
            _selected_obj = selected;
            _asc_obj = desc_obj;
            _desc_obj = asc_obj;
            _asc = asc;
            _desc = desc;
        }
        
        /// <summary>
        /// True when the given value is either of this button's two values; the dialog uses this to
        /// find the button that owns a sort.
        /// </summary>
        public bool ChkSort( SORT_BTN sort )
        {
            bool asc_flg = sort == _asc;
            bool desc_flg = sort == _desc;

            return asc_flg || desc_flg;
        }

        /// <summary>
        /// Pressing an already selected button flips its direction, and selecting a button that was
        /// not selected resets it to the _asc value. A false argument leaves the direction
        /// untouched and only deselects.
        /// </summary>
        public void SelectAndSwitch(bool is_select)
        {
            if( is_select )
            {
                if( _is_select )
                {
                    _is_asc = !_is_asc;    
                }
                else
                {
                    _is_asc = true;
                }
            }
            Select( is_select );
        }

        /// <summary>
        /// Records the selection state. A selected button shows the selected visual with the arrow
        /// chosen by _is_asc; a deselected one shows the normal visual with both arrows hidden.
        /// </summary>
        public void Select(bool is_select)
        {
            _is_select = is_select;
            if( _is_select )
            {
                _asc_obj.SetActive(_is_asc);
                _desc_obj.SetActive(! _is_asc);
                _normal_obj.SetActive(false);
                _selected_obj.SetActive( true );
            }
            else
            {
                _asc_obj.SetActive(false);
                _desc_obj.SetActive(false);
                _normal_obj.SetActive(true);;
                _selected_obj.SetActive( false );
            }
            
        }

        public SORT_BTN GetSort()
        {
            if( _is_asc )
            {
                return _asc;
            }
            return _desc;
        }
    }
    

    /// <summary>
    /// Receives the committed sort and filter on submit.
    /// </summary>
    public delegate void FilterFunc(SORT_BTN a_sort, FILTER_BTN a_filter );

    private ButtonAction _btn_submit;

    /// <summary>
    /// Current, uncommitted choices edited by the buttons.
    /// </summary>
    private FILTER_BTN _select_filter = FILTER_BTN.ALL;
    /// <summary>
    /// Last submitted values, restored into the current choices by Off.
    /// </summary>
    private FILTER_BTN _before_filter = FILTER_BTN.ALL;
    private SORT_BTN _select_sort = SORT_BTN.NEW;

    private SORT_BTN _before_sort = SORT_BTN.NEW;

    /// <summary>
    /// Holds only the filter buttons whose objects were found; a missing button simply has no key
    /// and gets no handler.
    /// </summary>
    private Dictionary<FILTER_BTN, FilterBtnData> _btn_filter_dic = new Dictionary<FILTER_BTN, FilterBtnData>();

    private List<SortBtnData> _btn_sort_list = new List<SortBtnData>();


    /// <summary>
    /// Looks up the submit button and every filter and sort button by path under SortFilter. Each
    /// is added only if not already stored, so a repeated call adds nothing twice. The rarity
    /// buttons map btn_rare7 to RARITY_SV through btn_rare1 to RARITY_R.
    /// </summary>
    private void FindObj()
    {
        if( _btn_submit == null )
        {
            _btn_submit = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/btn_submit").GetComponent<ButtonAction>();
        }

        if( _btn_filter_dic.ContainsKey(FILTER_BTN.RARITY_SV) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_rare7");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.RARITY_SV, data);
            }
        }
        if( _btn_filter_dic.ContainsKey(FILTER_BTN.RARITY_V) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_rare6");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.RARITY_V, data);
            }
        }
        if( _btn_filter_dic.ContainsKey(FILTER_BTN.RARITY_L) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_rare5");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.RARITY_L, data);
            }
        }
        if( _btn_filter_dic.ContainsKey(FILTER_BTN.RARITY_F) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_rare4");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.RARITY_F, data);
            }
        }
        if( _btn_filter_dic.ContainsKey(FILTER_BTN.RARITY_G) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_rare3");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.RARITY_G, data);
            }
        }
        if( _btn_filter_dic.ContainsKey(FILTER_BTN.RARITY_E) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_rare2");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.RARITY_E, data);
            }
        }
        if( _btn_filter_dic.ContainsKey(FILTER_BTN.RARITY_R) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_rare1");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.RARITY_R, data);
            }
        }

        if( _btn_filter_dic.ContainsKey(FILTER_BTN.COSTUME) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_possessColth");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.COSTUME, data);
            }
        }

        if( _btn_filter_dic.ContainsKey(FILTER_BTN.NO_COSTUME) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_possessNoColth");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.NO_COSTUME, data);
            }
        }

        if( _btn_filter_dic.ContainsKey(FILTER_BTN.FW) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_fw");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.FW, data);
            }
        }
        if( _btn_filter_dic.ContainsKey(FILTER_BTN.MF) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_mf");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.MF, data);
            }
        }
        if( _btn_filter_dic.ContainsKey(FILTER_BTN.DF) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_df");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.DF, data);
            }
        }
        if( _btn_filter_dic.ContainsKey(FILTER_BTN.GK) == false )
        {
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/filter/btn_gk");
            if( btn_obj != null )
            {
                ButtonAction button = btn_obj.GetComponent<ButtonAction>();
                FilterBtnData data = new FilterBtnData(button);
                _btn_filter_dic.Add(FILTER_BTN.GK, data);
            }
        }
        
        //--------------------------------
        if( _btn_sort_list.Count == 0 )
        {
            
            GameObject btn_new_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/sort/btn_new");
            if( btn_new_obj != null )
            {
                ButtonAction button = btn_new_obj.GetComponent<ButtonAction>();
                SortBtnData data = new SortBtnData(button, SORT_BTN.NEW,SORT_BTN.OLD);
                _btn_sort_list.Add(data);
            }
            GameObject btn_price_obj = Common.GetFindGameObj_formPath(this.gameObject, "SortFilter/sort/btn_price");
            if( btn_price_obj != null )
            {
                ButtonAction button = btn_price_obj.GetComponent<ButtonAction>();
                SortBtnData data = new SortBtnData(button, SORT_BTN.PRICE_HIGH, SORT_BTN.PRICE_LOW);
                _btn_sort_list.Add(data);
            }
        }
    }
    
    /// <summary>
    /// Binds every button's handler; func is captured by the submit handler and called only from
    /// there.
    /// </summary>
    public void Init(FilterFunc func )
    {
        FindObj();
        
        foreach( KeyValuePair<FILTER_BTN, FilterBtnData> pair in _btn_filter_dic )
        {
            // Copying the key into a local gives each closure its own filter value.
            FILTER_BTN delay = pair.Key;
            pair.Value._btn.SetActionFunction(
                delegate
                {
                    // Pressing the active filter again clears it to ALL. Any other press makes
                    // that filter the only active one, since FilterBtnOn selects just the matching
                    // key.
                    if( _select_filter == delay )
                    {
                        _select_filter = FILTER_BTN.ALL;
                    }
                    else
                    {
                        _select_filter = delay;
                    }
                    FilterBtnOn( _select_filter );
                }
            );
        }
        
        for( int i = 0, size = _btn_sort_list.Count; i < size; ++ i )
        {
            SortBtnData btn_sort = _btn_sort_list[i];
            
            btn_sort._btn.SetActionFunction(
                delegate
                {
                    // The button's value before the switch is used only to locate the button
                    // through ChkSort. The stored choice is read again after SortBtnSwitch has
                    // flipped or reset the direction. For example, if the new button is selected
                    // on NEW, a press switches it to OLD and stores OLD, and the price button is
                    // deselected.
                    SORT_BTN delay = btn_sort.GetSort();
                    SortBtnSwitch( delay );
                    _select_sort = btn_sort.GetSort();
                }
            );
        }

        _btn_submit.SetActionFunction(
            delegate
            {
                // Makes the current choices the values Off will restore, so the Off call that
                // follows keeps them.
                func.Invoke( _select_sort, _select_filter );
                _before_filter = _select_filter;
                _before_sort = _select_sort;
                this.Off();
            }
        );
    }

    /// <summary>
    /// Syncs the button visuals to the current choices before showing the dialog; SortBtnOn only
    /// selects or deselects, so each sort button keeps its stored direction.
    /// </summary>
    public void Open()
    {
        FilterBtnOn( _select_filter );
        SortBtnOn( _select_sort );
        On();
    }

    /// <summary>
    /// Any close discards uncommitted choices by restoring the last submitted ones. A sort button
    /// may still point at the other value of its pair, so the loop finds the button that owns the
    /// restored sort but reports a different value, and flips it back. Select(true) marks it
    /// selected first, so that SelectAndSwitch toggles rather than resets. For example, a restored
    /// NEW while the new button reports OLD ends with the button reporting NEW.
    /// </summary>
    public override void Off()
    {
        base.Off();
        _select_filter = _before_filter;
        _select_sort = _before_sort;
        foreach( SortBtnData data in _btn_sort_list )
        {
            if( data.ChkSort( _select_sort ) && data.GetSort() != _select_sort )
            {
                data.Select( true );
                data.SelectAndSwitch( true );
            }
        }
    }

    /// <summary>
    /// Selects the button whose key equals target and deselects the others; with ALL, every button
    /// is deselected.
    /// </summary>
    private void FilterBtnOn(FILTER_BTN target )
    {
        foreach(  KeyValuePair<FILTER_BTN, FilterBtnData> pair in _btn_filter_dic )
        {
            pair.Value.Select( pair.Key == target );
        }
    }

    /// <summary>
    /// Highlights the button that owns target without changing any direction.
    /// </summary>
    private void SortBtnOn(SORT_BTN target )
    {
        foreach( SortBtnData data in _btn_sort_list )
        {
            bool on_flg = data.ChkSort( target );
            data.Select( on_flg );
        }
    }
    /// <summary>
    /// Used on a press: the owning button flips or resets its direction, and every other button is
    /// deselected with its direction kept.
    /// </summary>
    private void SortBtnSwitch(SORT_BTN target )
    {
        foreach( SortBtnData data in _btn_sort_list )
        {
            bool on_flg = data.ChkSort( target );
            data.SelectAndSwitch( on_flg );
        }
    }

    /// <summary>
    /// Sets both the current and the committed filter, so the value survives a later Off without a
    /// submit.
    /// </summary>
    public void SetFilter(FILTER_BTN filter)
    {
        _before_filter = filter;
        _select_filter = filter;
    }

}
