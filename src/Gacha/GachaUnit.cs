/*
 * Builds one gacha banner from a GachaData. Init picks a button layout from the required items,
 * the multi price and the user's stock, and wires the purchase buttons to the parent's ExeBuy. It
 * then sets the help URLs, the limit text and the remaining-draw counters. Reserve loads the left
 * and right banner images, and optionally an object asset, in a coroutine and sets _is_reserved
 * when done; ResetImage must run before reserving again. SetFreeScoutTimeLimit later updates the
 * countdown on the scout-pass marks that InitSingleBtn found, and several steps write
 * _is_free_single back into the shared GachaData.
 */
namespace Gacha
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class GachaUnit : MonoBehaviour
    {
        /// <summary>
        /// Shared by ObjectManager.StartLoadAsset and IsEndLoadAsset, so ReserveCoroutine can poll
        /// its own asset load.
        /// </summary>
        const string ASSET_KEY = "GachaUnit";
        /// <summary>
        /// Chosen by InitTypeBtn; BUTTON_ONE_ONE reuses the button_type2 container, with the
        /// special-item button placed in its second slot.
        /// </summary>
        private enum BtnLocateType
        {
            BUTTON_ONE = 0,                 // 単ボタンタイプ
            BUTTON_TWO,                     // 二つ並びタイプ
            BUTTON_ONE_ONE,                 // 単ボタンの上にあと一つ
            BUTTON_TWO_ONE,                 // 二つ並びの上にあと一つ
        }

        [SerializeField]
        protected SpriteRenderer _sprite_left = null;
        [SerializeField]
        protected SpriteRenderer _sprite_right = null;

        // 通常
        [SerializeField]
        protected ButtonAction _button_single = null;
        /// <summary>
        /// The button, price and icon fields in these groups are shadowed by locals of the same
        /// names in InitSingleBtn, InitMulitBtn and InitSingle2Btn, so the layout setup leaves
        /// these fields as assigned in the inspector.
        /// </summary>
        [SerializeField]
        protected NumericObj _price_single = null;
        [SerializeField]
        protected SpriteRenderer _item_img_single = null;

        // 複数回
        [SerializeField]
        protected ButtonAction _button_multi = null;
        [SerializeField]
        protected NumericObj _price_multi = null;
        [SerializeField]
        protected SpriteRenderer _item_img_multi = null;

        // 特殊
        [SerializeField]
        protected ButtonAction _button_single2 = null;
        [SerializeField]
        protected NumericObj _price_single2 = null;
        [SerializeField]
        protected SpriteRenderer _item_img_single2 = null;

        // 特殊２
        [SerializeField]
        protected ButtonAction _button_multi2 = null;
        [SerializeField]
        protected NumericObj _price_multi2 = null;
        [SerializeField]
        protected SpriteRenderer _item_img_multi2 = null;

        // 再生成ボタン
        [SerializeField]
        protected ButtonAction _btn_box_reset = null;

        [SerializeField]
        protected TextUnit _text_limit = null;

        /// <summary>
        /// Remaining-draw counters; each is hidden when its limit count is zero or less.
        /// </summary>
        [SerializeField]
        protected NumericObj _num_left_single = null;
        [SerializeField]
        protected NumericObj _num_left_multi = null;

        /// <summary>
        /// InitTypeBtn may replace these with the HelpButtonAction found under the active layout
        /// before Init configures them.
        /// </summary>
        [SerializeField]
        protected help.HelpButtonAction _button_detail = null;
        [SerializeField]
        protected help.HelpButtonAction _button_detail2 = null;

        [SerializeField]
        protected GameObject _obj_not_push_single = null;
        [SerializeField]
        protected GameObject _obj_not_push_multi = null;

        /// <summary>
        /// Filled in order by SetObjectIcon; entries beyond the decoded objects are hidden.
        /// </summary>
        [SerializeField]
        protected List<ObjectIcon> _icon_list = null;

        /// <summary>
        /// Found by InitSingleBtn under the layout container and read later by
        /// SetFreeScoutTimeLimit; either may stay null.
        /// </summary>
        protected GameObject _scout_pass_obj = null;
        protected GameObject _used_scout_pass_obj = null;
        protected GachaData _gacha_data = null;
        protected GachaManager _parent = null;
        /// <summary>
        /// Holds one callback dictionary per side, keyed left and right; ResetImage clears it so a
        /// later Reserve can add those keys again.
        /// </summary>
        protected Dictionary<string, object> _img_data_list = null;
        /// <summary>
        /// Set only at the end of ReserveCoroutine, and it makes Reserve return at once afterwards.
        /// </summary>
        protected bool _is_reserved = false;

        public virtual void Init(GachaData a_gacha_data, GachaManager a_parent)
        {
            this._gacha_data = a_gacha_data;
            this._parent = a_parent;
            this._img_data_list = new Dictionary<string, object>();
            this._is_reserved = false;

            // Must run before the help-button setup below, because it may swap _button_detail and
            // _button_detail2 for the ones under the chosen layout.
            this.InitTypeBtn(a_gacha_data);

            if (this._button_detail != null)
            {
                // Both URLs get set_id, and the second also carries the user id and the token. A
                // null _remain_url hides the second button while the first stays shown.
                if (this._gacha_data._extra_type == GachaData.EXTRA_TYPE.SHIRATORI)
                {
                    if(!string.IsNullOrEmpty(this._gacha_data._help_url))
                    {
                        string base_html = this._gacha_data._help_url;
                        base_html = Common.AddURLGetQuery(base_html, "set_id=" + this._gacha_data._set_id);

                        this._button_detail.gameObject.SetActive(true);
                        this._button_detail.SetHelpUrl(base_html);

                        string get_query = this._gacha_data._remain_url;
                        if (get_query != null)
                        {
                            get_query = Common.AddURLGetQuery(get_query, "set_id=" + this._gacha_data._set_id);
                            get_query = Common.AddURLGetQuery(get_query, "u_id=" + UserData.GetUserId());
                            get_query = Common.AddURLGetQuery(get_query, "butk=" + this._gacha_data._token);

                            if (this._button_detail2 != null)
                            {
                                this._button_detail2.gameObject.SetActive(true);
                                this._button_detail2.SetHelpUrl(get_query);
                            }
                        }
                        else if (this._button_detail2 != null)
                        {
                            this._button_detail2.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        this._button_detail.gameObject.SetActive(false);
                    }
                }
                else if (this._gacha_data._extra_type == GachaData.EXTRA_TYPE.VIVID_TOWN || this._gacha_data._extra_type == GachaData.EXTRA_TYPE.MIRA)
                {
                    if (!string.IsNullOrEmpty(this._gacha_data._help_url))
                    {
                        string base_html = this._gacha_data._help_url;
                        base_html = Common.AddURLGetQuery(base_html, "set_id=" + this._gacha_data._set_id);

                        this._button_detail.gameObject.SetActive(true);
                        this._button_detail.SetHelpUrl(base_html);

                        string get_query = this._gacha_data._remain_url;
                        get_query = Common.AddURLGetQuery(get_query, "set_id=" + this._gacha_data._set_id);
                        get_query = Common.AddURLGetQuery(get_query, "u_id=" + UserData.GetUserId());
                        get_query = Common.AddURLGetQuery(get_query, "butk=" + this._gacha_data._token);

                        if (this._button_detail2 != null)
                        {
                            this._button_detail2.gameObject.SetActive(true);
                            this._button_detail2.SetHelpUrl(get_query);
                        }
                    }
                    else
                    {
                        this._button_detail.gameObject.SetActive(false);
                        if (this._button_detail2 != null) this._button_detail2.gameObject.SetActive(false);
                    }

                    if (this._btn_box_reset != null)
                    {
                        // The reset button is shown either way; _isEnableReset only decides
                        // whether it is marked invalid.
                        if (this._gacha_data._isEnableReset)
                        {
                            this._btn_box_reset.gameObject.SetActive(true);
                            this._btn_box_reset._invalid_flg = false;
                        }
                        else
                        {
                            this._btn_box_reset.gameObject.SetActive(true);
                            this._btn_box_reset._invalid_flg = true;
                        }
                    }
                }
                else
                {
                    // Every other type points the detail button at this default page with set_id
                    // appended, and leaves its visibility unchanged.
                    string base_html = "web/html/scout_gacha_detail.php";
                    base_html = Common.AddURLGetQuery(base_html, "set_id=" + this._gacha_data._set_id);

                    this._button_detail.SetHelpUrl(base_html);
                }
            }

            // Reads the serialized multi button, not the one set up by InitMulitBtn.
            if (this._obj_not_push_multi != null) this._obj_not_push_multi.SetActive(!this._button_multi.gameObject.activeSelf);

            // A non-empty _disp_text wins and uses its own font size; otherwise the end time is
            // shown as month, day and time followed by まで.
            if (this._text_limit != null && this._gacha_data._disp_text != string.Empty)
            {
                this._text_limit.SetSize(this._gacha_data._disp_font_size);
                this._text_limit.SetText2(this._gacha_data._disp_text);

            }
            else if (_text_limit != null)
            {
                string limit_str = TimeManager.DateTime2String(
                    this._gacha_data._end_time,
                    "M月d日 HH:mmまで");
                this._text_limit.SetText(limit_str);
            }

            if (this._num_left_single != null)
            {
                // With a limit of 10 and 3 draws made, the counter shows 7; with 12 draws made,
                // Mathf.Max holds it at 0.
                if (this._gacha_data._single_limit_count > 0)
                {
                    int left_num = Mathf.Max(0, this._gacha_data._single_limit_count - this._gacha_data._single_count);
                    this._num_left_single.gameObject.SetActive(true);
                    this._num_left_single.SetNum(left_num);
                }
                else
                {
                    this._num_left_single.gameObject.SetActive(false);
                }
            }

            if (this._num_left_multi != null)
            {
                if (this._gacha_data._multi_limit_count > 0)
                {
                    int left_num = Mathf.Max(0, this._gacha_data._multi_limit_count - this._gacha_data._multi_count);
                    this._num_left_multi.gameObject.SetActive(true);
                    this._num_left_multi.SetNum(left_num);
                }
                else
                {
                    this._num_left_multi.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Stays BUTTON_ONE when InitTypeBtn returns early.
        /// </summary>
        private BtnLocateType _btnType = BtnLocateType.BUTTON_ONE;
        /// <summary>
        /// ボタン情報の初期化
        /// </summary>
        /// <param name="a_gacha_data">ガチャ情報</param>
        private void InitTypeBtn(GachaData a_gacha_data)
        {
            // Without a required item, no layout container is shown or wired, and the serialized
            // detail buttons are kept.
            if (a_gacha_data._need_item_id == -1)
            {
                //ボタンの設定をしない
                return;
            }

            // 配置する一覧を確認
            if (a_gacha_data._need_item2_id == -1)
            {
                // With no second item, the choice rests on the multi price; for example, a MIRA
                // gacha with multi_price 300 and multi_num 1 still gets BUTTON_ONE.
                if (a_gacha_data._multi_price > 0)
                {
                    if (a_gacha_data._extra_type == GachaData.EXTRA_TYPE.MIRA
                        && a_gacha_data._multi_num <= 1) {
                        this._btnType = BtnLocateType.BUTTON_ONE;
                    }
                    else {
                        this._btnType = BtnLocateType.BUTTON_TWO;
                    }
                }
                else
                {
                    // 10回引くがない場合
                    this._btnType = BtnLocateType.BUTTON_ONE;
                }
            }
            else
            {
                // 特殊アイテムの所持率を確認
                int itemNumChange = Singleton<UserItemHolder>.GetInstance().GetItemNum(a_gacha_data._need_item2_id.ToString());
                // The special-item button is added only when the user holds at least one of
                // _need_item2_id; otherwise the multi price decides between one and two buttons,
                // with no MIRA case.
                if (itemNumChange <= 0)
                {
                    // チケットが足りてない場合
                    if (a_gacha_data._multi_price > 0)
                    {
                        this._btnType = BtnLocateType.BUTTON_TWO;
                    }
                    else
                    {
                        // 10回引くがない場合
                        this._btnType = BtnLocateType.BUTTON_ONE;
                    }
                }
                else
                {
                    if (a_gacha_data._multi_price > 0)
                    {
                        this._btnType = BtnLocateType.BUTTON_TWO_ONE;
                    }
                    else
                    {
                        // 10回引くがない場合
                        this._btnType = BtnLocateType.BUTTON_ONE_ONE;
                    }
                }
            }

            // それぞれのボタンを表示するように変更
            GameObject targetObj = null;

            // ボタンを配置する場所の親を検索
            GameObject baseObj = Common.GetFindGameObj_formPath(this.gameObject, "right/offset");

            // All three containers are hidden first, so only the chosen one ends up active.
            GameObject obj_btn_1 = Common.GetFindGameObj_formPath(baseObj, "button_type1");
            if (obj_btn_1 != null) obj_btn_1.SetActive(false);

            GameObject obj_btn_2 = Common.GetFindGameObj_formPath(baseObj, "button_type2");
            if (obj_btn_2 != null) obj_btn_2.SetActive(false);

            GameObject obj_btn_2_1 = Common.GetFindGameObj_formPath(baseObj, "button_type2-1");
            if (obj_btn_2_1 != null) obj_btn_2_1.SetActive(false);

            // Holds the result of InitSingleBtn, which drives the disable overlay and the
            // visibility of the special-item button.
            bool is_active = true;

            // 目当てのものは決まっているのでそれを有効化する
            if (this._btnType == BtnLocateType.BUTTON_ONE)
            {
                obj_btn_1.SetActive(true);
                is_active = this.InitSingleBtn(obj_btn_1, a_gacha_data);

                targetObj = obj_btn_1;
            }
            else if (this._btnType == BtnLocateType.BUTTON_TWO)
            {
                obj_btn_2.SetActive(true);
                is_active = this.InitSingleBtn(obj_btn_2, a_gacha_data);
                this.InitMulitBtn(obj_btn_2, a_gacha_data);

                targetObj = obj_btn_2;
            }
            else if(this._btnType == BtnLocateType.BUTTON_ONE_ONE)
            {
                obj_btn_2.SetActive(true);
                is_active = this.InitSingleBtn(obj_btn_2, a_gacha_data);
                // The btn_10 slot holds the special-item button here, since this layout has no
                // multi draw.
                this.InitSingle2Btn(obj_btn_2, a_gacha_data, "btn_10", is_active);

                targetObj = obj_btn_2;
            }
            else if (this._btnType == BtnLocateType.BUTTON_TWO_ONE)
            {
                obj_btn_2_1.SetActive(true);
                is_active = this.InitSingleBtn(obj_btn_2_1, a_gacha_data);
                this.InitMulitBtn(obj_btn_2_1, a_gacha_data);
                this.InitSingle2Btn(obj_btn_2_1, a_gacha_data, "btn_1_2", is_active);
                targetObj = obj_btn_2_1;
            }

            // ボタンが使えるかどうか
            GameObject objDisable = Common.GetFindGameObj_formPath(baseObj, "disable");
            // Shows the disable overlay when the single-draw button is hidden.
            if(objDisable != null) objDisable.SetActive(!is_active);

            // Detail buttons are looked up under the active container; when one is not found, the
            // previous reference is kept.
            GameObject detail_obj = Common.GetFindGameObj_formPath(targetObj, "btn_detail");

            if (detail_obj != null) this._button_detail = detail_obj.GetComponent<help.HelpButtonAction>();

            GameObject detail_obj2 = Common.GetFindGameObj_formPath(targetObj, "btn_scoutdetail");

            if (detail_obj2 != null) this._button_detail2 = detail_obj2.GetComponent<help.HelpButtonAction>();
        }

        /// <summary>
        /// Sets up btn_1 under baseObj and returns whether it is shown; that is true only when the
        /// single limit is not reached and the price is positive.
        /// </summary>
        private bool InitSingleBtn(GameObject baseObj, GachaData a_gacha_data)
        {
            // 見つけたボタンに対して初期化処理
            GameObject _button_single_obj = Common.GetFindGameObj_formPath (baseObj, "btn_1");

            ButtonAction _button_single = _button_single_obj.GetComponent<ButtonAction> ();
            NumericObj _price_single = Common.GetFindGameObj_formPath (_button_single_obj, "nums").GetComponent<NumericObj> ();
            SpriteRenderer _item_img_single = Common.GetFindGameObj_formPath(_button_single_obj, "icon").GetComponent<SpriteRenderer>();

            // クリスタル購入のボタンの初期化

            bool is_comp_limit_single = a_gacha_data._single_limit_count < 0 || a_gacha_data._single_limit_count > a_gacha_data._single_count;

            // A negative limit means no cap; otherwise the limit must exceed the draws made, so a
            // limit of 5 with 5 draws hides the button.
            bool _set_action = (is_comp_limit_single && a_gacha_data._single_price > 0);
            
            _button_single_obj.SetActive(_set_action);
            
            // ボタンを有効化
            _button_single.SetDecisionState (ButtonAction.State.NONE);
            // Buys through the parent with (true, false); the multi and special buttons pass
            // (true, true) and (false, false).
            _button_single.SetActionFunction(
                delegate() {
                    this._parent.ExeBuy(true, false);
                }
            );

            _price_single.SetNum(a_gacha_data._single_price);
            _item_img_single.sprite = this._parent.GetNeedItemSp(a_gacha_data._need_item_id);

            // Both marks are searched under the container, not under btn_1, and are kept for
            // SetFreeScoutTimeLimit.
            this._scout_pass_obj = Common.GetFindGameObj_formPath(baseObj, "scPass30");
            this._used_scout_pass_obj = Common.GetFindGameObj_formPath(baseObj, "scPass30_used");

            // Only item id 1 shows scout-pass marks; their limit text is cleared here and filled
            // in later by SetFreeScoutTimeLimit.
            if (a_gacha_data._need_item_id == 1)
            {
                // 無料回数が含まれる場合には、スカウトパス情報を表示
                if (this._scout_pass_obj != null)
                {
                    this._scout_pass_obj.SetActive(a_gacha_data._is_free_single);
                    Common.SetFindTextVal2(this._scout_pass_obj, "_dytext_limit", string.Empty);
                }

                if(this._used_scout_pass_obj != null)
                {
                    // 有効期限内かつ、無料チケットが存在しない場合は表示。
                    System.DateTime scoutPassTime = Singleton<UserInfo>.GetInstance().ScoutPassInst.ScoutPassEndTime;
                    System.DateTime nowtime = TimeManager.GetNowDateTime();
                    bool beforeEnd = scoutPassTime > nowtime;

                    // The used mark shows while the pass end time is still ahead of now and no
                    // free single draw remains.
                    bool view_scPass30_used = beforeEnd && !a_gacha_data._is_free_single;
                    this._used_scout_pass_obj.SetActive(view_scPass30_used);
                    Common.SetFindTextVal2(this._used_scout_pass_obj, "_dytext_limit", string.Empty);
                }
            }
            else
            {
                // 非表示
                if (this._scout_pass_obj != null)
                {
                    this._scout_pass_obj.SetActive(false);
                    // Both pass objects are checked for null here.
                    if (this._used_scout_pass_obj != null) this._used_scout_pass_obj.SetActive(false);
                }

                // Other items never keep a free single draw, and this line writes that back into
                // the shared GachaData.
                a_gacha_data._is_free_single = false;
            }
            

            return _set_action;
        }

        /// <summary>
        /// Sets up btn_10 for the multi draw with the same limit rule as the single button, plus an
        /// optional times counter that shows _multi_num.
        /// </summary>
        private void InitMulitBtn(GameObject baseObj, GachaData a_gacha_data)
        {
            GameObject _button_multi_obj = Common.GetFindGameObj_formPath(baseObj, "btn_10");

            ButtonAction _button_multi = _button_multi_obj.GetComponent<ButtonAction>();
            NumericObj _price_multi = Common.GetFindGameObj_formPath(_button_multi_obj, "nums").GetComponent<NumericObj>();
            SpriteRenderer _item_img_multi = Common.GetFindGameObj_formPath(_button_multi_obj, "icon").GetComponent<SpriteRenderer>();

            bool is_comp_limit_multi = a_gacha_data._multi_limit_count < 0 || a_gacha_data._multi_limit_count > a_gacha_data._multi_count;
            _button_multi_obj.SetActive(is_comp_limit_multi && a_gacha_data._multi_price > 0);
            
            _button_multi.SetDecisionState (ButtonAction.State.NONE);
            _button_multi.SetActionFunction(
                delegate() {
                    this._parent.ExeBuy(true, true);
                }
            );

            _price_multi.SetNum(a_gacha_data._multi_price);
            _item_img_multi.sprite = this._parent.GetNeedItemSp(a_gacha_data._need_item_id);

            GameObject times = Common.GetFindGameObj_formPath(_button_multi_obj, "times");
            if (times != null)
            {
                NumericObj _num_times = times.GetComponent<NumericObj>();
                if(_num_times != null)
                {
                    _num_times.SetNum(a_gacha_data._multi_num);
                }
            }
        }

        /// <summary>
        /// Shows the button named btnObjName only when the single button is shown, priced with
        /// _single_price2 and given the icon of _need_item2_id.
        /// </summary>
        private void InitSingle2Btn(GameObject baseObj, GachaData a_gacha_data, string btnObjName, bool is_active)
        {
            // ボタン２の初期化
            GameObject _button_single2_obj = Common.GetFindGameObj_formPath(baseObj, btnObjName);

            ButtonAction _button_single2 = _button_single2_obj.GetComponent<ButtonAction>();
            NumericObj _price_single2 = Common.GetFindGameObj_formPath(_button_single2_obj, "nums").GetComponent<NumericObj>();
            SpriteRenderer _item_img_single2 = Common.GetFindGameObj_formPath(_button_single2_obj, "icon").GetComponent<SpriteRenderer>();

            // クリスタル購入のボタンの初期化
            _button_single2_obj.SetActive(is_active);
            
            // ボタンを有効化
            _button_single2.SetDecisionState (ButtonAction.State.NONE);
            _button_single2.SetActionFunction(
                delegate() {
                    this._parent.ExeBuy(false, false);
                }
            );

            _price_single2.SetNum(a_gacha_data._single_price2);
            _item_img_single2.sprite = this._parent.GetNeedItemSp(a_gacha_data._need_item2_id);
        }

        /// <summary>
        /// Call this before a repeat Reserve: it resets the guard and removes the left and right
        /// keys that ReserveCoroutine adds.
        /// </summary>
        public void ResetImage()
        {
            this._is_reserved = false;
            this._img_data_list.Clear();
        }

        /// <summary>
        /// Once loading has finished this returns at once. Otherwise it opens a loading panel, or
        /// an indicator with 0.5, and starts the coroutine on the GameMgr's system MonoBehaviour
        /// rather than on this component.
        /// </summary>
        public virtual void Reserve(bool a_loading_panel = false, string a_object_str = "")
        {
            if(this._is_reserved == true)
            {
                return;
            }

            if (a_loading_panel)
            {
                GameLib.GameMgr.GetInstance().StartLoadingPanel();
            }
            else
            {
                GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);
            }

            GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(ReserveCoroutine(a_loading_panel, a_object_str));
        }

        public virtual bool IsReserved()
        {
            return this._is_reserved;
        }

        /// <summary>
        /// Requests both images first so they load together, then waits for each in turn and builds
        /// centered sprites. It then optionally loads the object asset, sets the icons and closes
        /// the panel that Reserve opened, and only then sets _is_reserved.
        /// </summary>
        protected virtual IEnumerator ReserveCoroutine(bool a_loading_panel, string a_object_str)
        {
            // 画像読み込みリクエスト
            Dictionary<string, object> left_temp = new Dictionary<string, object>();
            Singleton<DataLoaderMgr>.GetInstance().requestLoad(
                (int)DataLoaderMgr.DataType.IMG,
                Common.GetDataServerURL(this._gacha_data._img_left_path, "cmn/"),
                left_temp,
                onEndLoadImg);
            // Dictionary.Add throws if the key already exists, which is why ResetImage must clear
            // the list before a reload.
            this._img_data_list.Add("left", left_temp);

            Dictionary<string, object> right_temp = new Dictionary<string, object>();
            Singleton<DataLoaderMgr>.GetInstance().requestLoad(
                (int)DataLoaderMgr.DataType.IMG,
                Common.GetDataServerURL(this._gacha_data._img_right_path, "cmn/"),
                right_temp,
                onEndLoadImg);
            this._img_data_list.Add("right", right_temp);

            // 画像を読み込む
            while (!(this._img_data_list["left"] as IDictionary).Contains("img"))
            {
                yield return 0;
            }
            Texture2D left_tex = ((this._img_data_list["left"] as IDictionary)["img"] as Texture2D);
            this._sprite_left.sprite = Sprite.Create(left_tex, new Rect(0.0f, 0.0f, left_tex.width, left_tex.height), new Vector2(0.5f, 0.5f));

            while (!(this._img_data_list["right"] as IDictionary).Contains("img"))
            {
                yield return 0;
            }
            Texture2D right_tex = ((this._img_data_list["right"] as IDictionary)["img"] as Texture2D);
            this._sprite_right.sprite = Sprite.Create(right_tex, new Rect(0.0f, 0.0f, right_tex.width, right_tex.height), new Vector2(0.5f, 0.5f));

            // オブジェクトを読み込む
            if(string.IsNullOrEmpty(a_object_str) == false)
            {
                ObjectManager.StartLoadAsset(a_object_str, GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), GachaUnit.ASSET_KEY);
                // Waits each frame until the asset manager reports that the load under ASSET_KEY
                // has ended.
                while (Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(GachaUnit.ASSET_KEY) == false)
                {
                    yield return 0;
                }
            }
            // Also called with an empty string; the icons shown then depend on what DecodeObject
            // returns for it.
            this.SetObjectIcon(a_object_str);

            if (a_loading_panel)
            {
                GameLib.GameMgr.GetInstance().EndLoadingPanel();
            }
            else
            {
                GameLib.GameMgr.GetInstance().EndIndicatorPanel();
            }
            this._is_reserved = true;
            yield return 0;
        }

        /// <summary>
        /// cbParam is the temp dictionary passed to requestLoad, so the texture lands in the
        /// matching left or right entry.
        /// </summary>
        protected virtual void onEndLoadImg(bool isSuccess, int type, string url, object loadingData, object cbParam)
        {
            if (isSuccess)
            {
                IDictionary data = cbParam as IDictionary;
                Texture tex = loadingData as Texture;
                data["img"] = tex;
            }
        }

        protected void SetObjectIcon(string a_object_str)
        {
            if (this._icon_list == null)
            {
                return;
            }

            List<ObjectManager.ObjectData> object_data_list = ObjectManager.DecodeObject(a_object_str);

            // With five icons and three decoded objects, the first three are shown and the last
            // two are hidden.
            for(int i=0; i<this._icon_list.Count; i++)
            {
                if (i < object_data_list.Count)
                {
                    this._icon_list[i].gameObject.SetActive(true);
                    this._icon_list[i].SetIcon(object_data_list[i], ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH);
                }
                else
                {
                    this._icon_list[i].gameObject.SetActive(false);
                }
            }
        }

        public virtual void UpdateAfterBoxReset(GachaData gachaData)
        {
            // Hides the reset button; subclasses may override this to refresh more after a reset.
            this._btn_box_reset.gameObject.SetActive(false);
        }

        public void SetFreeScoutTimeLimit(System.DateTime now_time, System.DateTime end_time)
        {
            // The countdown is skipped when neither mark exists or is active.
            bool is_noactive_view = (this._scout_pass_obj == null || !this._scout_pass_obj.activeSelf);
            bool is_noactive_used_view = (this._used_scout_pass_obj == null || !this._used_scout_pass_obj.activeSelf);

            // スカウトパス系がどちらも非表示なら
            if (is_noactive_view && is_noactive_used_view)
            {
                return;
            }

            string limit_str = string.Empty;

            if (end_time > now_time)
            {
                TimeSpan diff_time = end_time - now_time;

                // Only the largest nonzero unit is shown: 1 day and 5 hours gives 後1日, 3 hours and
                // 20 minutes gives 後3時間, and 45 minutes gives 後45分.
                if (diff_time.Days > 0)
                {
                    limit_str = "後" + diff_time.Days.ToString() + "日";
                }
                else if (diff_time.Hours > 0)
                {
                    limit_str = "後" + diff_time.Hours.ToString() + "時間";
                }
                else
                {
                    limit_str = "後" + diff_time.Minutes.ToString() + "分";
                }
            }
            else
            {
                // Expiry hides both marks and clears the free single draw in the shared data. Both
                // objects are checked for null.
                limit_str = "後0分";

                if (this._scout_pass_obj != null) this._scout_pass_obj.SetActive(false);
                if (this._used_scout_pass_obj != null) this._used_scout_pass_obj.SetActive(false);

                this._gacha_data._is_free_single = false;
            }

            // Writes the same text to both marks, including a mark that was just hidden.
            Common.SetFindTextVal2(this._scout_pass_obj, "_dytext_limit", limit_str);
            Common.SetFindTextVal2(this._used_scout_pass_obj, "_dytext_limit", limit_str);
        }
    }
}
