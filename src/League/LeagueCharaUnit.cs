/*
 * Drives one character icon on the league team-selection screen as a ButtonAction. An owned
 * character is identified by _man_id and looked up through GameMgr when parameters are drawn, a
 * rental character is held directly, and the owned ID wins when both are set. SetIcon must be
 * called before SetParam or UpdateData, since both draw through the stored ObjectIcon. Press
 * handling spans three callbacks: OnMouseDown clears the detail flag, Update sets it and consumes
 * the pressed state, and OnMouseUp stops early while it is set.
 */
using UnityEngine;

using GameLib;
using static StdChara;



namespace League {
    // ----------------------------------------
    // ヘッダー

    // リーグチーム選択で表示するユニット
    public class LeagueCharaUnit : ButtonAction {

        [SerializeField] private GameObject[] _position;            // 配置用オブジェクト
        [SerializeField] private GameObject[] _rate;                // 可変テキストオブジェクト
        [SerializeField] private GameObject _iconCursor;            // アイコンカーソル
        [SerializeField] private GameObject _iconCursorRental;      // カーソル
        private GameObject[] _icon_position;                          // アイコン配置用オブジェクト

        private ObjectIcon _icon = null;            // アイコン情報

        private StdChara.CharaDataEx _charaData;		// キャラ情報
        private StdChara.CharaDataEx _rental_chara_data;    // レンタルキャラの情報

        /// <summary>
        /// -1 means no owned character; Action then ignores presses unless rental data is set.
        /// </summary>
        private int _man_id = -1;               // キャラID

        private bool _isBench;                  // ベンチ
        private bool _isEnemy;                  // 敵か

        // パラメータ変更系
        private int _memberIndex = -1;           // メンバーのインデックス
        private int _affiliation_position_index = -1;       // ポジション情報のインデックス

        /// <summary>
        /// Set in Update on a press and cleared in OnMouseDown; OnMouseUp returns early while it is
        /// true.
        /// </summary>
        private bool _isActiveCharaDetail;      // キャラ詳細表示フラグ


        // ----------------------------------------
        // ゲット系

        // アイコン情報を取得
        public ObjectIcon GetIcon() {
            return _icon;
        }


        // ----------------------------------------
        // 変更系

        // キャラマスター情報を変更
        public void SetManId(int a_man_id) {
            _man_id = a_man_id;
        }


        // レンタルキャラの情報を取得
        public StdChara.CharaDataEx GetRentalCharaData() {
            return _rental_chara_data;
        }


        // そのキャラデータを変更
        public void SetRentalCharaData(StdChara.CharaDataEx a_rental_chara_data) {
            _rental_chara_data = a_rental_chara_data;
        }


        // カーソルをセット
        public void SetCursor( bool flg ) {
            _iconCursor.SetActive( flg);
        }


        // アイコン情報を変更
        public void SetIcon(ObjectIcon a_icon) {
            _icon = a_icon;
        }


        // パラメータを表示
        public void SetParam(ObjectIcon.DECK_PARAM a_param, bool a_is_enable_condition = true) {
            // NONE hides the parameter display. Otherwise the owned character takes precedence
            // over rental data, and with neither the icon's parameter display is left as it was.
            if(a_param == ObjectIcon.DECK_PARAM.NONE) {
                _icon.SetDeckParamActive(false);
            } else {
                if(_man_id >= 0) {
                    // The stats come from the held character of _man_id.
                    var chara_data = GameMgr.GetInstance().GetCharaData(_man_id);

                    // RARITY shows condition and rarity, any other parameter hides both; a rarity
                    // of 1 is passed on as -1, e.g. rarity 1 gives -1 and rarity 3 gives 3.
                    if(a_param == ObjectIcon.DECK_PARAM.RARITY) {			// レアリティ表示する場合
                        if(a_is_enable_condition == true) {
                            _icon.SetCondition(chara_data);
                        }
                        int rarity = -1;
                        if(chara_data._rarity != 1) {
                            rarity = chara_data._rarity;
                        }
                        _icon.SetRarity(rarity, chara_data._rank);
                    } else {
                        _icon.HideCondition();
                        _icon.HideRarity();
                    }
                    _icon.SetDeckParamActive(true);
                    _icon.SetDeckParam(a_param, chara_data);
                } else if(_rental_chara_data != null) {
                    if(a_param == ObjectIcon.DECK_PARAM.RARITY) {			// レアリティ表示する場合
                        if(a_is_enable_condition == true) {
                            _icon.SetCondition(_rental_chara_data);
                        }
                        int rarity = -1;
                        if(_rental_chara_data._rarity != 1) {
                            rarity = _rental_chara_data._rarity;
                        }
                        _icon.SetRarity(rarity, _rental_chara_data._rank);
                    } else {
                        _icon.HideCondition();
                        _icon.HideRarity();
                    }
                    _icon.SetDeckParamActive(true);
                    _icon.SetDeckParam(a_param, _rental_chara_data);
                }

                // Runs even when no character was found, so a condition shown by an earlier call
                // is hidden whenever conditions are disabled.
                if(a_param == ObjectIcon.DECK_PARAM.RARITY) {			// レアリティ表示する場合
                    if(a_is_enable_condition == false) {
                        _icon.HideCondition();
                    }
                }
            }
        }

        // パラメータを表示
        public void SetParam(ObjectIcon.DECK_PARAM a_param, StdChara.CharaDataEx a_chara_data, int a_value, bool a_is_enable_condition = true) {
            // Same display flow as the other overload, but it shows the caller's a_value and
            // a_chara_data instead of looking a character up; a_chara_data is read, and must be
            // non-null, only when a_param is RARITY.
            if(a_param == ObjectIcon.DECK_PARAM.NONE) {
                _icon.SetDeckParamActive(false);
            } else {
                if(a_param == ObjectIcon.DECK_PARAM.RARITY) {			// レアリティ表示する場合
                    if(a_is_enable_condition == true) {
                        _icon.SetCondition(a_chara_data);
                    }
                    int rarity = -1;
                    if(a_chara_data._rarity != 1) {
                        rarity = a_chara_data._rarity;
                    }
                    _icon.SetRarity(rarity, a_chara_data._rank);
                } else {
                    _icon.HideCondition();
                    _icon.HideRarity();
                }

                _icon.SetDeckParamActive(true);
                _icon.SetDeckParam(a_param, a_value);

                if(a_param == ObjectIcon.DECK_PARAM.RARITY) {			// レアリティ表示する場合
                    if(a_is_enable_condition == false) {
                        _icon.HideCondition();
                    }
                }
            }
        }

        // ユニットデータをセットする
        public void UpdateData(bool a_captain, int a_none = -1) {
            // Captains get the TOUCH frame, SetBack(true) and the inherited _invalid_flg set;
            // other units get NOT_TOUCH and false.
            _icon.SetFrame(a_captain == true ? ObjectIcon.FRAME.TOUCH : ObjectIcon.FRAME.NOT_TOUCH, 0, 0);
            _icon.SetBack(a_captain);
            _invalid_flg = a_captain;
        }


        // ----------------------------------------
        // アクション系

        // 押したアクション
        public override void Action() {
            Common.Log("Action() ----------------------------------------------------");

            // アイコン操作不能ならスルー
            if(_man_id == -1 && _rental_chara_data == null) {
                return;
            }

            base.Action();
        }


        // 押しだし
        public override void OnMouseDown() {
            Common.Log("OnMouseDown() ----------------------------------------------------");

            base.OnMouseDown();

            // Cleared after base.OnMouseDown, so each new press starts with the flag off.
            _isActiveCharaDetail = false;
        }


        // 押し終わり
        public override void OnMouseUp() {
            Common.Log("OnMouseUp() ----------------------------------------------------");

            base.OnMouseUp();

            // チェック
            if(_isActiveCharaDetail == true) {
                return;
            }
            if (_isEnemy == true) {
                return;
            }

            CommonManager _common_manager = GameMgr.GetInstance().GetActiveCommonMgr();
        }

        // ドラッグ
        public override void OnMouseDrag() {
            base.OnMouseDrag();
        }


        //----------------------------------------
        // unity系

        // Awake処理
        private void Awake() {
            // アクション系設定
            base.Awake();
        }


        // Start処理
        private void Start() {
            // アクション初期設定
            base.Start();
        }


        // Update処理
        private void Update () {
            // アクション更新
            base.Update();

            // Only non-enemy units react; a press sets the detail flag, and SetIsPressed(false)
            // consumes it so it is handled once.
            if(_isEnemy == false) {
                if(GetIsPressed() == true) {
                    CommonManager _common_manager = GameMgr.GetInstance().GetActiveCommonMgr();

                    _isActiveCharaDetail = true;

                    SetIsPressed(false);
                }
            }
        }
    } // LeagueCharaUnit
} // namespace League
