/*
 * Drives one character icon on the half-time edit screen, acting as a starting-lineup slot or a
 * bench slot depending on Init's isBench argument. Init must run before the other members: it
 * stores the HarfTimeEditManager root and fills the icon, stamina gauge, event bonus badge and
 * rental back. It also works out the formation group and sets layers and sorting. Many methods
 * reach the active scene manager through GameMgr and act only when its type is exactly
 * HarfTimeEditManager. Touch input from ButtonAction ends in OnMouseUp, which selects a lineup
 * slot or requests a bench swap; a long press seen in Update opens the detail window instead and
 * makes the next release only play a sound.
 */
using System;
using UnityEngine;
using GameLib;

namespace Team
{
    public class HarfTimeCharaUnit : ButtonAction
    {
        private const int BENCH_RENTAL_NUM = 3;
        
        [SerializeField, Header("■アイコン")]
        ObjectIcon _icon = null;
        [SerializeField, Header("■アイコン選択時")]
        GameObject _icon_cursor = null;
        [SerializeField, Header("■ポジション")]
        GameObject[] _icon_position = null;
        [SerializeField, Header("■ポジション適正値")]
        GameObject _icon_rate = null;
        [SerializeField, Header("■デッキ内交代する場合に表示")]
        GameObject _swap_circle = null;
        [SerializeField, Header("■スタミナゲージオブジェクト")]
        GameObject _stamina_obj = null;
        [SerializeField, Header("■スタミナ")]
        TextUnit _text_stamina = null;
        [SerializeField, Header("■スタミナ最大値")]
        TextUnit _text_stamina_max = null;
        [SerializeField, Header("■スタミナゲージ")]
        SpriteUtil.BarSpriteRenderer _bar_stamina = null;
        [SerializeField, Header("■スタミナ点滅")]
        GameObject _staminaPinch = null;
        [SerializeField, Header("■イベント特攻")]
        NumericObj _specialPointUpObj = null;

        private HarfTimeEditManager _root;
        /// <summary>
        /// Set from the character record. While it stays -1, Action ignores taps.
        /// </summary>
        private int _man_id = -1;
        /// <summary>
        /// Slot index within the lineup or bench. While it is -1, SetPosition does nothing and
        /// GetPosition returns -1.
        /// </summary>
        private int _deck_num = -1;
        private Animator anim;
        private Vector3 _screenPoint;
        private Vector3 _offset;
        private Vector3 _base_pos;
        private HarfTimeEditManager.SELECT_DECK_TYPE _deck_type;
        private bool _isBench;
        /// <summary>
        /// Formation group 0-3 chosen by SetPosition or given by SetAffiliationPosition, -1 before
        /// either; it is passed to ShowRightCharaDetail.
        /// </summary>
        private int _affiliation_position = -1;
        private float _formation_top = 1.8f;
        private float _formation_bottom = -2.5f;
        private float _formation_left = -5.4f;
        private float _formation_right = -0.7f;
        /// <summary>
        /// Record shown by this unit. UpdateIcon replaces it; the rental and position setters write
        /// into it.
        /// </summary>
        private StdChara.CharaDataEx _charaData;
        private LeagueGame2.Chara _chara;

        /// <summary>
        /// True once a long press has opened the detail window during the current touch, so
        /// OnMouseUp skips selection and swapping.
        /// </summary>
        private bool _isActiveCharaDetail = false;
        /// <summary>
        /// Event bonus last computed by SetEventPointData; it is 0 when events are off, there is no
        /// character, or there is no bonus.
        /// </summary>
        private int _specialTotalParam = 0;

        // ※ DeckManagerのデッキ位置スタミナゲージ等参照
        public void Init(HarfTimeEditManager root, StdChara.CharaDataEx chara_data, string a_layer_name = "", string a_sorting_name = "", int a_sorting_order = -1, int deck_num = -1, bool isBench = false)
        {
            _root = root;
            // Sets ButtonAction's press interval to 0.6; Update's long-press branch relies on
            // GetIsPressed from the same base class.
            SetPressInterval(0.6f);
            CommonManager prevSceneMgr = GameMgr.GetInstance().GetActiveCommonMgr();

            _deck_num = deck_num;
            _isBench = isBench;
            // Records the current world position before anything else in Init runs.
            SetBasePosition();

            // デッキ内
            if (!isBench)
            {
                _deck_type = HarfTimeEditManager.SELECT_DECK_TYPE.STAMEN;
            }
            // ベンチ
            else
            {
                _deck_type = HarfTimeEditManager.SELECT_DECK_TYPE.BENCH;
            }

            // A null record stands for the rental slot. When the active manager is
            // HarfTimeEditManager, its rental character is used instead; otherwise chara_data
            // stays null and the empty-icon branch below runs.
            if (chara_data == null && typeof (HarfTimeEditManager) == prevSceneMgr.GetType()) // レンタル
            {
                StdChara.CharaDataEx rental_data = ((HarfTimeEditManager)prevSceneMgr).GetRentalCharaData();
                chara_data = rental_data;
            }

            _charaData = chara_data;

            // This runs before the null check, so it can receive null. In that case it leaves
            // _specialTotalParam at 0 and hides the badge.
            SetEventPointData(chara_data);
            
            // データ無しの場合
            if (chara_data == null)
            {
                // In the empty branch _man_id is left as it was, so a fresh unit keeps -1 and
                // Action ignores taps on it.
                _invalid_flg = true;
                _icon.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_76, -1, 0, 0, ObjectIcon.FRAME.NONE);
                _icon.SetCondition(chara_data);
                _icon.SetBack(false);
            }
            else
            {
                // A game-side Chara is built from the record only when one exists.
                _chara = new LeagueGame2.Chara();
                _chara.SetData(_charaData);

                _man_id = chara_data._man_id;
                _invalid_flg = false;
                _icon.gameObject.SetActive(true);
                _icon.SetIcon(chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.TOUCH);
                _icon.SetCondition(chara_data);
                _icon.SetBackActive(false);

                int stamina = chara_data._stamina;
                // Max stamina comes from the manager and depends on bench versus lineup. The gauge
                // is drawn only under HarfTimeEditManager.
                if (typeof(HarfTimeEditManager) == prevSceneMgr.GetType())
                {
                    int stamina_max = ((HarfTimeEditManager)CommonManager.Instance).GetMaxStamina(chara_data.GetGlobalManId(), _isBench);
                    SetStaminaGauge(stamina, stamina_max, _man_id);
                }

                // SetPosition returns at once for bench units or a deck_num of -1, so only lineup
                // units get a formation marker here.
                SetPosition();
            }

            // カーソル初期化
            if (_deck_num == 0 && !_isBench)
            {
                // Only lineup slot 0 starts selected. It shows its cursor, makes the manager
                // select slot 0 and shows its details, using the _affiliation_position that
                // SetPosition just set.
                _icon_cursor.SetActive(true);
                ((HarfTimeEditManager)CommonManager.Instance).SetSelectDeckNum(_deck_num);
                ((HarfTimeEditManager)CommonManager.Instance).ShowRightCharaDetail(chara_data, _affiliation_position);
            }
            else
            {
                _icon_cursor.SetActive(false);
            }

            // Characters the root reports as rental get _rental set to 1 and the rental back
            // shown. Non-rental ones are not reset here; only UpdateData does that.
            bool rentalFlg = _root.CheckRentalCharaData(_charaData);
            if (rentalFlg)
            {
                _charaData._rental = 1;
                _icon.SetBackActive(true);
                _icon.SetBack(ObjectIcon.BACK.RENTAL);
            }

            // The swap circle and aptitude rate icon start hidden on every unit; SetCircle turns
            // the circle on later.
            _swap_circle.SetActive(false);
            _icon_rate.SetActive(false);


            // The formation marker and selection cursor children are found by name and given the
            // caller's layer, sorting layer and order. The icon receives the same values as its
            // base before InitLayer applies them.
            Common.SetLayer(this.transform.FindChild("team_fw(スタメンの場合該当場所表示)").gameObject, a_layer_name);
            SpriteManager.SetSortingLayer(this.transform.FindChild("team_fw(スタメンの場合該当場所表示)").gameObject, a_sorting_name);
            SpriteManager.SetSortingOrder(this.transform.FindChild("team_fw(スタメンの場合該当場所表示)").gameObject, a_sorting_order);

            // 基礎ソート設定
            Common.SetLayer(this.transform.FindChild("icon_cursor(選択時に表示)").gameObject, a_layer_name);
            SpriteManager.SetSortingLayer(this.transform.FindChild("icon_cursor(選択時に表示)").gameObject, a_sorting_name);
            SpriteManager.SetSortingOrder(this.transform.FindChild("icon_cursor(選択時に表示)").gameObject, a_sorting_order);
            // 基礎ソート設定(子側)
            _icon.SetInitLayer(a_layer_name);
            _icon.SetInitSortingLayer(a_sorting_name);
            _icon.SetInitBaseSortingOrder(a_sorting_order);
            _icon.InitLayer();

            // The event bonus badge is moved to a fixed local x and y; its z is kept.
            Vector3 eventPiontUpPos = _specialPointUpObj.gameObject.transform.localPosition;
            eventPiontUpPos.x = 0.37f;
            eventPiontUpPos.y = 0.35f;
            _specialPointUpObj.gameObject.transform.localPosition = eventPiontUpPos;

            AddSpriteRenderer(_icon.GetIconRenderer());

            TeamSelectManager.SetIcon_TeamBtlBonus(ref _icon, (HarfTimeEditManager)CommonManager.Instance, chara_data);
            SetPlaySe("-1");
        }

        // スタミナゲージを設定
        public void SetStaminaGauge(int a_now, int a_max, int man_id)
        {
            // The text parts are optional and skipped when unset. The max gets a leading slash, so
            // 80 and 100 read "80" and "/100".
            if (_text_stamina != null)
            {
                _text_stamina.SetText(a_now.ToString(), 0);
            }

            if (_text_stamina_max != null)
            {
                _text_stamina_max.SetText("/" + a_max.ToString(), 0);
            }

            // This placeholder is replaced by the manager's play data for man_id. Under any other
            // manager, neither the pinch indicator nor the bar is updated.
            LeagueGame2.Chara chara = new LeagueGame2.Chara();
            CommonManager prevSceneMgr = GameLib.GameMgr.GetInstance().GetActiveCommonMgr();
            if (typeof(HarfTimeEditManager) == prevSceneMgr.GetType())
            {
                chara = ((HarfTimeEditManager)prevSceneMgr).GetCharaDataFromPlayData(man_id);
                
                // With no play data for man_id, the pinch indicator keeps its previous state.
                if (chara != null)
                {
                    if (chara.IsStaminaPinch())
                    {
                        _staminaPinch.SetActive(true);
                    }
                    else
                    {
                        _staminaPinch.SetActive(false);
                    }
                }

                if (_bar_stamina != null)
                {
                    // Val and MaxVal take the same numbers as the text, e.g. 80 of 100, before the
                    // horizontal bar is redrawn.
                    _bar_stamina.Val = a_now;
                    _bar_stamina.MaxVal = a_max;
                    _bar_stamina.Dir = SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL;
                    _bar_stamina.UpdateSprite();
                }
            }
        }

        /// <summary>
        /// Applies the team battle bonus icon, then shows the event bonus badge only when events
        /// are enabled and the character's computed bonus for the current league's event is
        /// positive.
        /// </summary>
        public void SetEventPointData(StdChara.CharaDataEx chara_data)
        {
            TeamSelectManager.SetIcon_TeamBtlBonus(ref _icon, (HarfTimeEditManager)CommonManager.Instance, chara_data);

            // With events off the badge is hidden and nothing else runs.
            if (!_root.IsEventEnable())
            {
                _specialPointUpObj.SetActive(false);
                return;
            }

            if (_specialPointUpObj != null)
            {
                LeagueManIdStruct manIdStruct = _root.GetLeagueManIdStruct();
                GameLib.EventDataMgr.OneEventData data = Singleton<EventDataMgr>.GetInstance().GetEventData_fromLeagueId(manIdStruct.leauge_type, manIdStruct.leauge_id);
                // eventID stays -1 when no event matches the current league type and id.
                int eventID = -1;
                if (data != null)
                {
                    eventID = data._eventId;
                }

                _specialTotalParam = 0;
                if (chara_data != null)
                {
                    _specialTotalParam = chara_data.GetCalcCharaSpVal(eventID, manIdStruct.leauge_type, manIdStruct.leauge_id, manIdStruct.division_id);
                }
                // Only a positive bonus shows the badge. For example, a bonus of 120 shows the
                // badge with 120 drawn by NumericObj together with the named "+" child.
                if (_specialTotalParam > 0)
                {
                    _specialPointUpObj.SetActive(true);
                    _specialPointUpObj.SetNum(_specialTotalParam, Common.GetFindGameObj_formPath(_specialPointUpObj.gameObject, "+(3ケタの時のみ使用)"));
                }
                else
                {
                    _specialPointUpObj.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Redraws the unit for a new character, as after a swap. It repeats Init's icon, stamina,
        /// rental and event steps but not its layer setup or cursor selection. chara_data must not
        /// be null, because its fields are read directly.
        /// </summary>
        public void UpdateIcon(StdChara.CharaDataEx chara_data)
        {
            _charaData = chara_data;
            // アイコンを更新する
            _icon.SetIcon(chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.TOUCH);
            _icon.SetCondition(chara_data);
            _icon.InitLayer();

            // スタミナ
            int stamina = chara_data._stamina;
            CommonManager prevSceneMgr = GameLib.GameMgr.GetInstance().GetActiveCommonMgr();
            if (typeof(HarfTimeEditManager) == prevSceneMgr.GetType())
            {
                int stamina_max = ((HarfTimeEditManager)prevSceneMgr).GetMaxStamina(chara_data.GetGlobalManId(), _isBench);
                
                SetStaminaGauge(stamina, stamina_max, chara_data._man_id);
            }

            // ※ 交代した場合に
            if (!_isBench)
            {
                // Lineup units re-read their formation group for the slot; bench units have none.
                SetPosition();
            }

            // The rental back is set here, and UpdateData below checks again, also clearing it for
            // a non-rental character.
            bool rentalFlg = _root.CheckRentalCharaData(_charaData);
            if (rentalFlg)
            {
                _charaData._rental = 1;
                _icon.SetBackActive(true);
                _icon.SetBack(ObjectIcon.BACK.RENTAL);
            }

            // The cursor's sorting order is fixed at 30 here, whatever order Init was given.
            SpriteManager.SetSortingOrder(_icon_cursor, 30);
            _man_id = chara_data._man_id;
            _swap_circle.SetActive(false);

            UpdateData();

            SetEventPointData(chara_data);
        }

        // アイコンをグレーアウトする
        public void SetTouchInvalidIcon()
        {
            _icon.SetFrame(ObjectIcon.FRAME.NOT_TOUCH);
        }

        // カーソル設定
        public void SetCursor(bool flg)
        {
            _icon_cursor.SetActive(flg);
        }

        // 次の選手を交代する時に表示するカーソル設定
        public void SetCircle(bool flg)
        {
            _swap_circle.SetActive(flg);
        }

        // ベンチメンバーフラグを返す
        public bool GetBenchFlg()
        {
            return _isBench;
        }

        // フォーメーション設定
        public void SetPosition()
        {
            // Bench units and units without a slot get no formation marker and keep their
            // _affiliation_position.
            if (_isBench)
            {
                return;
            }

            if (_deck_num == -1)
            {
                return;
            }

            GameLib.FormationMasterData.NODE formation_data;
            CommonManager prevSceneMgr = GameLib.GameMgr.GetInstance().GetActiveCommonMgr();

            if (typeof(HarfTimeEditManager) == prevSceneMgr.GetType())
            {
                formation_data = ((HarfTimeEditManager)prevSceneMgr).GetFormationData();
                // The slot's position id from the formation picks one of four groups: position1-3
                // give 0, position4-6 give 1, position7-9 give 2, position10 gives 3. For example,
                // deck_num 4 with "position5" shows _icon_position[1] and its child named "5", and
                // stores 1. Any other id hides every group and leaves _affiliation_position
                // unchanged.
                string position = formation_data._postion_id_ary[_deck_num];
                for (int i = 0; i < _icon_position.Length; i++)
                {
                    if ((position == "position1" || position == "position2" || position == "position3") && i == 0
                        || (position == "position4" || position == "position5" || position == "position6") && i == 1
                        || (position == "position7" || position == "position8" || position == "position9") && i == 2
                        || (position == "position10") && i == 3)
                    {
                        _icon_position[i].SetActive(true);
                        _affiliation_position = i;

                        // ポジション内のナンバリング
                        GameObject deckNo = Common.GetFindGameObj_formPath(_icon_position[i], (_deck_num + 1).ToString());
                        // The number child is only switched on here; it is not switched off when
                        // its group is hidden.
                        if (deckNo != null)
                        {
                            deckNo.SetActive(true);
                        }
                    }
                    else
                    {
                        _icon_position[i].SetActive(false);
                    }
                }
            }
        }

        // フォーメーション取得
        public int GetPosition(int deck_num, bool is_bench)
        {
            // Uses the same mapping as SetPosition for the deck_num argument, without touching
            // objects. The is_bench argument decides the bench case, but a -1 in this unit's own
            // _deck_num also returns -1.
            int aff_pos = -1;

            if (is_bench)
            {
                return aff_pos;
            }

            if (_deck_num == -1)
            {
                return aff_pos;
            }

            GameLib.FormationMasterData.NODE formation_data;
            CommonManager prevSceneMgr = GameLib.GameMgr.GetInstance().GetActiveCommonMgr();

            if (typeof(HarfTimeEditManager) == prevSceneMgr.GetType())
            {
                formation_data = ((HarfTimeEditManager)prevSceneMgr).GetFormationData();
                string position = formation_data._postion_id_ary[deck_num];
                // i runs from 0 to 10, but only 0-3 can match, so the result is one of -1..3.
                for (int i = 0; i < 11; i++)
                {
                    if ((position == "position1" || position == "position2" || position == "position3") && i == 0
                        || (position == "position4" || position == "position5" || position == "position6") && i == 1
                        || (position == "position7" || position == "position8" || position == "position9") && i == 2
                        || (position == "position10") && i == 3)
                    {
                        aff_pos = i;
                    }
                }
            }

            return aff_pos;
        }

        // キャラの初期位置を記録する
        public void SetBasePosition()
        {
            _base_pos = this.transform.position;
        }


        public void SetParam(ObjectIcon.DECK_PARAM a_param)
        {
            // NONE hides rarity and the deck parameter; RARITY shows rarity and rank; any other
            // value shows that parameter. The last two read _charaData, so Init or UpdateIcon must
            // have set a record.
            if (a_param == ObjectIcon.DECK_PARAM.NONE)
            {
                _icon.HideRarity();
                _icon.SetDeckParamActive(false);
            }
            else if (a_param == ObjectIcon.DECK_PARAM.RARITY)
            {
               _icon.SetRarity(_charaData._rarity, _charaData._rank);
                _icon.SetDeckParamActive(false);
            }
            else
            {
                _icon.HideRarity();
                _icon.SetDeckParamActive(true);
                _icon.SetDeckParam(a_param, _charaData);
            }
        }

        // 外部からキャラステータスの再読み込みをする時用
        public void UpdateData()
        {
            // Unlike Init and UpdateIcon, this also resets _rental to 0 and hides the back when
            // the root does not report a rental.
            bool flg = _root.CheckRentalCharaData(_charaData);
            if (flg)
            {
                _charaData._rental = 1;
                _icon.SetBackActive(true);
                _icon.SetBack(ObjectIcon.BACK.RENTAL);
            }
            else
            {
                _charaData._rental = 0;
                _icon.SetBackActive(false);
            }
        }

        // ポジションを設定する
        public void SetAffiliationPosition(int affiliation_pos, int affiliation_pos_index)
        {
            // Writes into the record object given to Init or UpdateIcon, so holders of that same
            // object see the change. The local group is updated even without a record.
            if (_charaData != null)
            {
                _charaData._affiliation_position_index = affiliation_pos_index;
                _charaData._affiliation_position = affiliation_pos;
            }
            _affiliation_position = affiliation_pos;
        }


        public override void Action()
        {
            Common.Log("Action() ----------------------------------------------------");

            // Units without a character (_man_id -1) do not pass the action on to ButtonAction.
            if (_man_id == -1)
            {
                return;
            }
            
            base.Action();
        }

        
        // マウスダウン
        public override void OnMouseDown()
        {
            Common.Log("OnMouseDown() ----------------------------------------------------");
            
            base.OnMouseDown();

            // Each new touch clears the long-press marker, so only a long press during this touch
            // can suppress the release.
            _isActiveCharaDetail = false;
        }

        
        // マウスアップ
        public override void OnMouseUp()
        {
            Common.Log("OnMouseUp() ----------------------------------------------------");

            base.OnMouseUp();

            // After a long press has opened the detail window, the release only plays a sound.
            if (_isActiveCharaDetail)
            {
                AudioManager.PlaySe("se_0008");
                return;
            }

            CommonManager prevSceneMgr = GameLib.GameMgr.GetInstance().GetActiveCommonMgr();
            
            if (typeof(HarfTimeEditManager) == prevSceneMgr.GetType())
            {
                // The previously selected slot is read first, because a lineup tap overwrites the
                // selection below.
                int selectDeckNum = ((HarfTimeEditManager)prevSceneMgr).GetSelectDeckNum();

                // Lineup tap: makes this slot and type the selection, calls SetSelectDeckCursor
                // first with -1 and then with this slot, shows its details and plays the click.
                if (!_isBench)
                {
                    ((HarfTimeEditManager)prevSceneMgr).SetSelectDeckNum(_deck_num, true);
                    ((HarfTimeEditManager)prevSceneMgr).SetSelectDeckType(_deck_type);
                    ((HarfTimeEditManager)prevSceneMgr).SetSelectDeckCursor(-1, false);
                    ((HarfTimeEditManager)prevSceneMgr).SetSelectDeckCursor(_deck_num, _isBench);
                }

                // ベンチメンバー交代
                if (_isBench)
                {
                    // Bench tap: the earlier selection (slot and bench flag) becomes the swap
                    // source and this bench slot the target. SwapDeckChara's result picks the
                    // sound, se_0009 on success and se_0008 otherwise.
                    bool benchFlg = ((HarfTimeEditManager)prevSceneMgr).GetSelectIsBench();
                    ((HarfTimeEditManager)prevSceneMgr).SetSwapDeckNum(selectDeckNum);
                    ((HarfTimeEditManager)prevSceneMgr).SetSwapBenchFlg(benchFlg);
                    bool ret = ((HarfTimeEditManager)prevSceneMgr).SwapDeckChara(_deck_num, _isBench);
                    if (ret == true)
                    {
                        AudioManager.PlaySe("se_0009");
                    }
                    else
                    {
                        AudioManager.PlaySe("se_0008"); // クリック音
                    }

                    if (!_isBench)
                    {
                        ((HarfTimeEditManager)prevSceneMgr).ShowRightCharaDetail(_charaData, _affiliation_position);
                    }
                    // Returns so the trailing click sound is not played a second time.
                    return;
                }
                else
                {
                    ((HarfTimeEditManager)prevSceneMgr).ShowRightCharaDetail(_charaData, _affiliation_position);
                }

                // クリック音
                AudioManager.PlaySe("se_0008");
            }
        }


        public override void OnMouseOver()
        {
            base.OnMouseOver();
        }


        // マウス入カ
        public override void OnMouseEnter()
        {
            Common.Log("OnMouseEnter() ----------------------------------------------------");

            base.OnMouseEnter();
        }


        // マウス退避
        public override void OnMouseExit()
        {
            Common.Log("OnMouseExit() ----------------------------------------------------");

            base.OnMouseExit();
        }

        
        // マウスドラッグ中
        public override void OnMouseDrag()
        {
            Common.Log("OnMouseDrag() ----------------------------------------------------");

            base.OnMouseDrag();

            if (_isBench)
            {
                return;
            }
        }


        void Awake()
        {
            base.Awake();
           
        }


        void Start()
        {
            base.Start();
        }

        
        void Update()
        {
            base.Update();

            // キャラ詳細
            if (GetIsPressed())
            {
                _isActiveCharaDetail = true;

                CommonManager prevSceneMgr = GameLib.GameMgr.GetInstance().GetActiveCommonMgr();
                if (typeof(HarfTimeEditManager) == prevSceneMgr.GetType())
                {
                    ((HarfTimeEditManager)prevSceneMgr).ShowCharaDetailWindow(_charaData);
                }

                SetIsPressed(false);
            }
        }
    }
}
