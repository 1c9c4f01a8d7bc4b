/*
 * Drives one tile of the scout result grid, showing either a character (setData) or an item
 * (setData_Item). For a character it sets the badges and prepares a rarity gauge that runs from
 * the previous rarity and rank exp to the current ones. The gauge stays still until
 * onEndFadeInCallback sets IsAnimationStart. After that, each updateAnimation call adds 2 exp,
 * steps up rarity when the exp passes the current level's maximum, and redraws the bar.
 * updateAnimation returns true once the target is reached, at which point the drop effect can
 * play. Item tiles switch the gauge off and show a count instead.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScoutResult
{
    /// <summary>
    /// スカウト結果のアイコン.
    /// </summary>
    public class ScoutResultIcon : MonoBehaviour
    {
        [SerializeField] private TextUnit _charaName;
        [SerializeField] private GameObject _eventDisp;
        [SerializeField] private GameObject _newDisp;
        [SerializeField] private GameObject _lukkyDisp;
        [SerializeField] private GameObject _newCloth;
        [SerializeField] private GameObject _newSkill;
        [SerializeField] private RarityIcon _RarityIcon;

        [SerializeField] private GameObject _rarityUp;

        [SerializeField] private SpriteUtil.BarSpriteRenderer _barSprite;

        [SerializeField] private GameObject _skillItemDrop;

        [SerializeField] private NumericObj _numeric_object;
        /// <summary>
        /// The "number/by" child object, looked up only on the first item setup and then reused for
        /// every NumericObj.SetNum call.
        /// </summary>
        private GameObject _obj_num_sign = null;

        /// <summary>
        /// Set by onEndFadeInCallback; cleared when the gauge finishes or reaches maximum rarity,
        /// after which updateAnimation returns false.
        /// </summary>
        bool _isAnimationStart = false;
        private bool _isAnimationFirst = true;
        /// <summary>
        /// Copied from IsDrop; decides whether the skill-item drop effect plays when the gauge
        /// finishes.
        /// </summary>
        bool _isDropAnimation = false;

        private StdChara.CharaDataEx _charaData;
        private ItemManager.ItemData _item_data;
        public bool IsAnimationStart
        {
            set { _isAnimationStart = value; }
        }

        /// <summary>
        /// The current gauge position, which updateAnimation advances toward _endRarity and
        /// _endRarityExp.
        /// </summary>
        int _nowRarity = 0;
        int _nowRarityExp = 0;

        int _endRarity = 0;
        int _endRarityExp = 0;
        /// <summary>
        /// Growth data for _nowRarity. _exp is the level's starting exp and _exp_max its upper
        /// bound; they set the bar fill and trigger the level step.
        /// </summary>
        GameLib.RarityData _gaugeRarityData;
        /// <summary>
        /// False for item tiles. Every gauge method checks it and returns early, so item tiles
        /// never animate.
        /// </summary>
        bool _play_gauge_anim = true;
        
        /// <summary>
        /// キャラデータセットアップ.
        /// </summary>
        /// <param name="charaData"></param>
        public void setData(StdChara.CharaDataEx charaData,
            GameLib.ScoutResultData.ScoutCharaData scoutResultChara)
        {
            _charaData = charaData;
            StdChara.CharaDataEx prevCharaData = scoutResultChara.PrevCharaData;
            _charaName.SetText(charaData._name);
            StdChara.CharaDataEx charaDataEX = charaData;

            bool eventDisp = false;
            
            // A one-entry list holding the CHARA_SPECIAL_TYPE_EVENT_PT constant is passed to
            // IsEventPeriod together with this scout's pose and costume. Its result alone decides
            // the event badge.
            List<int> excludeConstVal = new List<int>();
            excludeConstVal.Add(int.Parse(GameLib.Def.GetConstData(GameLib.Def.CHARA_SPECIAL_TYPE_EVENT_PT)));
            eventDisp = charaDataEX.IsEventPeriod(null, excludeConstVal, scoutResultChara.Pose, scoutResultChara.Costume);

            _eventDisp.SetActive(eventDisp);
            _lukkyDisp.SetActive(scoutResultChara.IsArari);
            //スカウト結果にNEWで来るのは「対象スカウトBOXで1回も入手していないキャラ」、つまり図鑑上でのNEWキャラ
            _newDisp.SetActive(scoutResultChara.IsNew);
            // isHaveNewCloth compares the current data with the pre-scout snapshot to decide
            // whether the new-outfit badge shows.
            _newCloth.SetActive(ScoutResultManager.isHaveNewCloth(charaData, prevCharaData));
            _skillItemDrop.SetActive(false);

            //変数初期化
            _isAnimationStart = false;
            // These flags are reset on every setData call because a tile can be refilled after an
            // earlier animation or an item setup.
            _isAnimationFirst = true;
            _isDropAnimation = scoutResultChara.IsDrop;
            _rarityUp.SetActive(false);

            // This must be true before setupGaugeAnimagetion runs, because that method returns
            // immediately otherwise, which is the state a previous setData_Item call leaves
            // behind.
            _play_gauge_anim = true;

            setupGaugeAnimagetion(charaData, prevCharaData);

            // The item count display is hidden on character tiles.
            if (_numeric_object != null)
            {
                _numeric_object.SetActive(false);
            }
        }

        /// <summary>
        /// アイテムデータ設定.
        /// </summary>
        /// <param name="a_scout_result_data"></param>
        public void setData_Item(GameLib.ScoutResultData.ScoutCharaData a_scout_result_data)
        {
            // Data types 3 and 5 map to fixed item ids 4 and 1. Every other type uses CharaId as
            // the item id.
            if( a_scout_result_data.DataType == 3 ){//コイン
                _item_data = ItemManager.GetItemData(4);
            }else if( a_scout_result_data.DataType == 5 ){//花びら
                _item_data = ItemManager.GetItemData(1);
            }else{
                _item_data = ItemManager.GetItemData(a_scout_result_data.CharaId);
            }

            _charaName.SetText(string.Empty);
            _eventDisp.SetActive(false);
            _lukkyDisp.SetActive(a_scout_result_data.IsArari);
            _newDisp.SetActive(a_scout_result_data.IsNew);
            _newCloth.SetActive(false);
            _skillItemDrop.SetActive(false);

            //変数初期化
            _isAnimationStart = false;
            _isAnimationFirst = true;
            _isDropAnimation = false;
            _rarityUp.SetActive(false);
            // Turning the gauge off makes SetBarValue, SetPlusRankExp and updateAnimation all
            // return early for this tile.
            _play_gauge_anim = false;

            _barSprite.gameObject.SetActive(false);

            if (_numeric_object != null)
            {
                // The "number/by" lookup runs only once, and the result is cached in
                // _obj_num_sign.
                if (_obj_num_sign == null) {
                    //スラッシュ探す
                    _obj_num_sign = Common.GetFindGameObj_formPath(this.gameObject,
                                                        @"number/by");
                }
                _numeric_object.SetActive(true);
                _numeric_object.SetNum(a_scout_result_data.Num, _obj_num_sign);
            }
            _RarityIcon.gameObject.SetActive(false);

            // name_back and the rarity-point label are hidden for items. Both are null-checked
            // because the lookup by name may find nothing.
            GameObject name_back = Common.GetFindGameObj_formPath(this.gameObject, @"name_back");
            if(name_back != null)
            {
                name_back.SetActive(false);
            }

            GameObject obj = Common.GetFindGameObj(this.gameObject, "rarity_plus_point(レアリティポイント入手時に表示)");
            if (obj != null)
            {
                obj.SetActive(false);
            }


        }


        /// <summary>
        /// スカウト結果のガチャボタンフェードインアニメーションイベント
        /// </summary>
        public void onEndFadeInCallback()
        {
            // The animation starts only if a character or an item has been set. Item tiles still
            // keep _play_gauge_anim false, so their updateAnimation calls return false.
            if (_charaData != null)
            {
                Common.Log2("test desu:" + _charaData._name, 1);
                IsAnimationStart = true;
            }
            else if( _item_data != null ){
                Common.Log2("test desu2:" + _item_data._item_name, 1);
                IsAnimationStart = true;
            }
        }

        /// <summary>
        /// レアリティゲージアニメーション設定.
        /// </summary>
        /// <param name="charaData"></param>
        /// <param name="prevCharaData"></param>
        private void setupGaugeAnimagetion(StdChara.CharaDataEx charaData, StdChara.CharaDataEx prevCharaData)
        {
            if(_play_gauge_anim == false)
            {
                return;
            }
            
            // With no previous snapshot, the start and end values are equal. The gauge then shows
            // a static position, and the plus-points label gets a difference of 0, which hides it.
            if (prevCharaData != null)
            {
                _nowRarity  = prevCharaData._rarity;
                _nowRarityExp = prevCharaData._rank_exp;
                _endRarity = charaData._rarity;
                _endRarityExp = charaData._rank_exp;
            }
            else
            {
                _nowRarity = charaData._rarity;
                _nowRarityExp = charaData._rank_exp;
                _endRarity = charaData._rarity;
                _endRarityExp = charaData._rank_exp;
            }

            _gaugeRarityData = GetRarity(_nowRarity);

            // If the current rarity is already at or above the maximum, the bar is filled
            // completely. SetPlusRankExp() with its default of 0 hides the points label, and
            // SetBarValueMaxRarity also clears the start flag.
            if (charaData._rarity >= int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RARITY)))
            {
                _RarityIcon.SetRarity(_nowRarity);

                SetPlusRankExp();
                SetBarValueMaxRarity();
            }
            else
            {
                _RarityIcon.SetRarity(_nowRarity);
                SetBarValue();
                Debug.Log("rank_exp now :" + _nowRarityExp);
                Debug.Log("rank_exp end :" + _endRarityExp);
                // The label shows the exp gained in this scout; for example, a previous exp of 40
                // and a current exp of 55 show 15.
                SetPlusRankExp(_endRarityExp - _nowRarityExp);
            }
            
        }

        private GameLib.RarityData GetRarity(int rarity)
        {
            GameLib.GameMgr mgr = GameLib.GameMgr.GetInstance();
            // The growth data for the given rarity is fetched from GameMgr, with the second
            // argument fixed at 1.
            return mgr.GetGrowRarityData(rarity, 1);
        }

        /// <summary>
        /// アニメーション更新.
        /// </summary>
        /// <returns></returns>
        public bool updateAnimation()
        {
            if (_play_gauge_anim == false)
            {
                return false;
            }

            if (_isAnimationStart == false)
            {
                return false;
            }

            if( _isAnimationFirst )
            {
                _isAnimationFirst = false;
            }

            // The gauge advances 2 exp per call. For example, going from 40 to 55 within one
            // rarity takes 8 calls (42, 44 … 54, 56), and the last value is clamped to 55.
            const int CHARA_RARITY_INCREMENT = 2;
            _nowRarityExp += CHARA_RARITY_INCREMENT;
           
            bool ret = false;
            // The clamp stops the final step overshooting the real exp value.
            if (_nowRarity >= _endRarity && _nowRarityExp >= _endRarityExp)
            {
                _nowRarity = _endRarity;
                _nowRarityExp = _endRarityExp;

                ret = true;
            }
            else
            {
                // Exp is cumulative and is not reset on a level step. After the step, SetBarValue
                // measures progress from the new level's _exp, and the rarity-up animation
                // restarts from time 0 for each step.
                if (_nowRarityExp > _gaugeRarityData._exp_max)
                {
                    _nowRarity++;
                    _gaugeRarityData = GetRarity(_nowRarity);
                    _RarityIcon.SetRarity(_nowRarity);
                    _rarityUp.SetActive(true);
                    _rarityUp.GetComponent<Animator>().Play(0, 0, 0);
                }
                ret = false;

            }

            // Reaching the maximum rarity ends the animation even if the exp target is not reached
            // yet. From then on the bar is drawn full.
            if (_nowRarity >= int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RARITY)))
            {
                SetBarValueMaxRarity();
                ret = true;
            }
            else
            {
                SetBarValue();
            }

            // When the animation finishes, the drop effect plays once, and the start flag is
            // cleared so that later calls return false.
            if (ret == true)
            {
                if (_isDropAnimation == true)
                {
                    _skillItemDrop.SetActive(true);
                    _skillItemDrop.GetComponent<Animator>().Play(0, 0, 0);
                }

                _isAnimationStart = false;
            }

            return ret;
        }
        
        /// <summary>
        /// バー値設定.
        /// </summary>
        private void SetBarValue()
        {
            if (_play_gauge_anim == false)
            {
                return;
            }

            // The bar shows progress within the current level only. For example, with _exp 100,
            // _exp_max 200 and current exp 150, the bar reads 50 out of 100.
            int nowRarity = _nowRarityExp - _gaugeRarityData._exp;
            int multipRarity = _gaugeRarityData._exp_max - _gaugeRarityData._exp;

            _barSprite.Val = nowRarity;
            _barSprite.MaxVal = multipRarity;
            _barSprite.UpdateSprite();
        }

        /// <summary>
        /// バー値設定.
        /// </summary>
        private void SetBarValueMaxRarity()
        {
            if (_play_gauge_anim == false)
            {
                return;
            }

            // A fixed 100 out of 100 fills the bar completely. Clearing _isAnimationStart also
            // stops updateAnimation.
            _barSprite.Val = 100;
            _barSprite.MaxVal = 100;
            _barSprite.UpdateSprite();

            _isAnimationStart = false;
        }

        /// <summary>
        /// プラス獲得ランク経験値設定.
        /// </summary>
        /// <param name="a_get_rank_exp"></param>
        private void SetPlusRankExp(int a_get_rank_exp = 0)
        {
            if (_play_gauge_anim == false)
            {
                return;
            }

            // The label is found by its full object name and is hidden for any gain of zero or
            // below.
            GameObject obj = Common.GetFindGameObj(this.gameObject, "rarity_plus_point(レアリティポイント入手時に表示)");
            if (a_get_rank_exp <= 0)
            {
                obj.SetActive(false);
                return;
            }

            GameObject obj_get   = Common.GetFindGameObj(obj, "get_RPt(入手したRPt左詰め:最大3ケタ)");
            GameObject obj_int_1 = Common.GetFindGameObj(obj_get, "number1");
            GameObject obj_int_2 = Common.GetFindGameObj(obj_get, "number2");
            GameObject obj_int_3 = Common.GetFindGameObj(obj_get, "number3");

            // All three digit slots are hidden first, and then only as many as the number has
            // digits are enabled, from left to right starting at number1.
            obj_int_1.SetActive(false);
            obj_int_2.SetActive(false);
            obj_int_3.SetActive(false);

            obj.SetActive(true);

            // Each slot has children rpt_0 to rpt_9, and only the child matching the digit stays
            // active; for example, 7 enables number1/rpt_7.
            if (a_get_rank_exp < 10)
            {
                for (int i = 0; i < 10; i++)
                {
                    GameObject obj_int = Common.GetFindGameObj(obj_int_1, "rpt_" + i);
                    obj_int.SetActive(false);

                    if (a_get_rank_exp == i)
                    {
                        obj_int.SetActive(true);
                    }
                }
                obj_int_1.SetActive(true);
            }
            else if (a_get_rank_exp >= 10 && a_get_rank_exp < 100)
            {
                // Two-digit gains are split into characters; for example, 47 shows 4 in number1
                // and 7 in number2.
                string str_int = a_get_rank_exp.ToString();

                string str_1 = str_int.Substring(0, 1);
                string str_2 = str_int.Substring(1, 1);

                //number1
                for (int i = 0; i < 10; i++)
                {
                    GameObject obj_int = Common.GetFindGameObj(obj_int_1, "rpt_" + i);
                    obj_int.SetActive(false);

                    if (i == int.Parse(str_1))
                    {
                        obj_int.SetActive(true);
                    }
                }
                obj_int_1.SetActive(true);
                //number2
                for (int i = 0; i < 10; i++)
                {
                    GameObject obj_int = Common.GetFindGameObj(obj_int_2, "rpt_" + i);
                    obj_int.SetActive(false);

                    if (i == int.Parse(str_2))
                    {
                        obj_int.SetActive(true);
                    }
                }
                obj_int_2.SetActive(true);
            }
            else
            {
                // The three-digit case reads the first three characters; for example, 125 shows 1,
                // 2 and 5 in number1 to number3.
                string str_int = a_get_rank_exp.ToString();

                string str_1 = str_int.Substring(0, 1);
                string str_2 = str_int.Substring(1, 1);
                string str_3 = str_int.Substring(2, 1);

                //number1
                for (int i = 0; i < 10; i++)
                {
                    GameObject obj_int = Common.GetFindGameObj(obj_int_1, "rpt_" + i);
                    obj_int.SetActive(false);

                    if (i == int.Parse(str_1))
                    {
                        obj_int.SetActive(true);
                    }
                }
                obj_int_1.SetActive(true);
                //number2
                for (int i = 0; i < 10; i++)
                {
                    GameObject obj_int = Common.GetFindGameObj(obj_int_2, "rpt_" + i);
                    obj_int.SetActive(false);

                    if (i == int.Parse(str_2))
                    {
                        obj_int.SetActive(true);
                    }
                }
                obj_int_2.SetActive(true);
                //number3
                for (int i = 0; i < 10; i++)
                {
                    GameObject obj_int = Common.GetFindGameObj(obj_int_3, "rpt_" + i);
                    obj_int.SetActive(false);

                    if (i == int.Parse(str_3))
                    {
                        obj_int.SetActive(true);
                    }
                }
                obj_int_3.SetActive(true);
            }
        }

    }
}
