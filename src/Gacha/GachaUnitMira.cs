/*
 * Drives one gacha panel: it looks up its child objects, fills the buy buttons and price labels
 * from GachaData, and switches between a step-up button and a reset button. Init must run FindObj
 * before InitDisp, because InitDisp and the methods it calls use the fields FindObj fills.
 * UpdateAfterBoxReset swaps in new data and reruns InitDisp on the objects already found. Button
 * presses are forwarded to the GachaManager parent, which runs ExeBuy or opens the step-up or
 * reset dialog.
 */
using UnityEngine;

namespace Gacha{
    public class GachaUnitMira : GachaUnit {
        NumericObj _multi_num;

        ButtonAction _btn_box_step_up;
        TextUnit _text_reset_num;
        GameObject _reset_btn_over_ray;
        GameObject _button_parent_obj;
        GameObject _disable;
        string _reset_num_text_base = string.Empty;
        
        public override void Init(GachaData a_gacha_data, GachaManager a_parent){
            _gacha_data = a_gacha_data;
            _parent = a_parent;
            _img_data_list = new System.Collections.Generic.Dictionary<string, object>();
            _is_reserved = false;//大昔予約機能があった名残。これがtrueだと購入ボタンを押しても次のボタンを活性化しない
            FindObj();
            InitDisp();
        }

        public override void UpdateAfterBoxReset(GachaData gachaData) {
            _gacha_data = gachaData;
            InitDisp();
        }

        void InitDisp() {
            InitBtn();

            // The buy buttons stay visible only while the single count is below the single limit.
            // With a limit of 5 and a count of 5, they hide and the disable object shows.
            bool enable = _gacha_data._single_limit_count > _gacha_data._single_count;
            _button_parent_obj.gameObject.SetActive(enable);
            _disable.SetActive(!enable);


            // A non-empty display text takes priority over the end-time text.
            if (_text_limit != null && _gacha_data._disp_text != string.Empty) {
                _text_limit.SetSize(_gacha_data._disp_font_size);
                _text_limit.SetText2(_gacha_data._disp_text, 0, false);
            }
            else if (_text_limit != null) {
                string termLimitStr = TimeManager.DateTime2String(_gacha_data._end_time, "M月d日 HH:mmまで");
                _text_limit.SetText(termLimitStr, 0, false);
            }
        }

        void FindObj(){
            GameObject obj_right = Common.GetFindGameObj_formPath(gameObject, "right/offset");
            
            //ベース切り替え
            if (_gacha_data._multi_num > 1) {
                _button_parent_obj = Common.GetFindGameObj_formPath(obj_right, "button_type2");
                Common.GetFindGameObj_formPath(obj_right, "button_type1").gameObject.SetActive(false);
                _button_parent_obj.gameObject.SetActive(true);
            }else {
                _button_parent_obj = Common.GetFindGameObj_formPath(obj_right, "button_type1");
                Common.GetFindGameObj_formPath(obj_right, "button_type2").gameObject.SetActive(false);
            }

            GameObject btn_single = Common.GetFindGameObj_formPath(_button_parent_obj, "btn_1");
            _button_single = btn_single.GetComponent<ButtonAction>();
            _price_single = Common.GetFindGameObj_formPath(btn_single, "nums").GetComponent<NumericObj>();
            _item_img_single = Common.GetFindGameObj_formPath(btn_single, "icon").GetComponent<SpriteRenderer>();


            GameObject btn_multi = Common.GetFindGameObj_formPath(_button_parent_obj, "btn_10");
            if (btn_multi != null) {
                _button_multi = btn_multi.GetComponent<ButtonAction>();
                _price_multi = Common.GetFindGameObj_formPath(btn_multi, "nums").GetComponent<NumericObj>();
                _item_img_multi = Common.GetFindGameObj_formPath(btn_multi, "icon").GetComponent<SpriteRenderer>();
                _multi_num = Common.GetFindGameObj_formPath(btn_multi, "times").GetComponent<NumericObj>();
            }

            _disable = Common.GetFindGameObj_formPath(obj_right, "disable");
            GameObject offset_btn = Common.GetFindGameObj_formPath(obj_right, "bottom_buttons");

            //受け皿
            _btn_box_step_up = Common.GetFindGameObj_formPath(offset_btn, "btn_update").GetComponent<ButtonAction>();
            _btn_box_reset = Common.GetFindGameObj_formPath(offset_btn, "btn_reset").GetComponent<ButtonAction>();
            _text_reset_num = Common.GetFindGameObj_formPath(obj_right, "_dytext_resetRemain").GetComponent<TextUnit>();
            // The label's starting text is kept as a template, so every InitResetBtn call,
            // including after a box reset, replaces "999" in the original text rather than in an
            // already replaced one.
            _reset_num_text_base = _text_reset_num._text;
            _reset_btn_over_ray = Common.GetFindGameObj_formPath(offset_btn, "btn_overlay");

            //共通パーツ
            _button_detail = Common.GetFindGameObj_formPath(offset_btn, "btn_detail").GetComponent<help.HelpButtonAction>();
            _text_limit = Common.GetFindGameObj_formPath(obj_right, "_dytext_limit").GetComponent<TextUnit>();
        }


        void InitBtn(){
            // The single and multi buttons differ only in the second ExeBuy argument, which is
            // false here and true below.
            _button_single.SetActionFunction(() => { _parent.ExeBuy(true, false); });
            _price_single.SetNum(_gacha_data._single_price, null);
            _item_img_single.sprite = _parent.GetNeedItemSp(_gacha_data._need_item_id);

            if (_gacha_data._multi_num > 1) {
                _button_multi.SetActionFunction(() => { _parent.ExeBuy(true, true); });
                _multi_num.SetNum(_gacha_data._multi_num, null);
                _price_multi.SetNum(_gacha_data._multi_price, null);
                _item_img_multi.sprite = _parent.GetNeedItemSp(_gacha_data._need_item_id);
            }
            string help_url = _gacha_data._help_url;
            // The set id, user id and token are appended to the help URL as query parameters.
            help_url = Common.AddURLGetQuery(help_url, "set_id=" + _gacha_data._set_id);
            help_url = Common.AddURLGetQuery(help_url, "u_id=" + UserData.GetUserId());
            help_url = Common.AddURLGetQuery(help_url, "butk=" + _gacha_data._token);
            _button_detail.SetHelpUrl(help_url);

            ///////////////////////////
            //ステップアップ・リセットボタン初期化
            InitResetBtn();
            ///////////////////////////
        }

        void InitResetBtn(){
            _btn_box_step_up.SetActionFunction(() => { _parent.OpenDialogStepUpMira(this, _gacha_data); });
            _btn_box_reset.SetActionFunction(() => { _parent.OpenDialogResetMira(this, _gacha_data); });
            // Step-up shows unless the box is at its last step. The reset button and the
            // remaining-count text show exactly when step-up is hidden.
            bool isDispStepUp = !_gacha_data._box_is_last_step;
            _btn_box_step_up.gameObject.SetActive(isDispStepUp);
            int remain_reset_num = _gacha_data._box_reset_num;
            bool isDispReset = !isDispStepUp;
            _btn_box_reset.gameObject.SetActive(isDispReset);
            _text_reset_num.SetText(_reset_num_text_base.Replace("999", remain_reset_num.ToString()), 0, false);
            _text_reset_num.gameObject.SetActive(isDispReset);

            bool isDisable;
            // The overlay covers the visible button: in step-up mode when _isEnableReset is false,
            // and in reset mode when no resets remain or _isEnableReset is false. At the last step
            // with 2 resets left and resets enabled, the overlay hides; with 0 left, it shows.
            if (isDispStepUp) {
                bool is_last_box = _gacha_data._isEnableReset;
                isDisable = !is_last_box;
            }
            else {
                isDisable = remain_reset_num == 0 || !(_gacha_data._isEnableReset);
            }
            _reset_btn_over_ray.SetActive(isDisable);
        }
    }
}
