/*
 * Fills one character panel on the expedition screen. SetCharaDetail fetches the character by id
 * from the game manager, pushes its data into the icon, name, position and parameter widgets, and
 * wires the detail button to the manager. SetStaminaGauge is called separately to fill the stamina
 * text and bar.
 */
using UnityEngine;
using static StdChara;
using SpriteUtil;

namespace Expedition
{
    public class ExpeditionCharaDetail : MonoBehaviour
    {
        [SerializeField]
        private ObjectIcon _icon;
        [SerializeField]
        private GameObject _preset_name;

        [SerializeField]
        private GameObject _obj_favor_base;        //!< なつき度の表示オブジェクト1
        
        [SerializeField]
        private GameObject _obj_favor_extra;       //!< なつき度の表示オブジェクト2
        
        [SerializeField]
        private TextUnit _text_favor;      //!< なつき度の数値表示
        
        [SerializeField]
        private BarSpriteRenderer _bar_favor;      //!< なつき度のゲージ表示
        
        [SerializeField]
        private PositionPanel _position_panel;

        [SerializeField]
        private TextUnit _text_stamina;     //!< スタミナのテキスト値


        [SerializeField]
        private BarSpriteRenderer _bar_stamina;     //!< スタミナのゲージ

        [SerializeField]
        private TextUnit[] _text_param_total;

        [SerializeField]
        private PresetParam _presetParam;

        [SerializeField]
        private ButtonAction _btnDetail;               //!< 選手詳細ボタン

        [SerializeField]
        private GameObject _charaDetailWindow;         //!< 選手詳細ウインドウ

        private CharaDataEx _charaData;

        private ExpeditionManager _manager;
        //---------------------------------------------------------
        
        //! ステータスセット
        public void SetCharaDetail(
            ExpeditionManager manager,
            int a_chara_id,
            int affiliation_position = -1,
            bool favor = false,
            bool isharftime = false)
        {
            // A null result leaves every widget as it was, so a panel reused for an unknown id
            // keeps showing the previous character.
            CharaDataEx data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(a_chara_id);
            _manager = manager;
            if (data != null)
            {
                _charaData = data;
                
                _presetParam.SetParam(data, false, favor , -1);

                // Writes the passed position onto the fetched data object; with the default of -1,
                // that field is also set to -1.
                data._affiliation_position = affiliation_position;

                // ステータスをセットして見えなくされていた可能性があるので明示的に表示
                _icon.gameObject.SetActive(true);

                _icon.SetIcon(data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH);
                _icon.SetBackActive(false);
                _icon.SetRarity(data._rarity, data._rank);
                _icon.SetCondition(data);
                
                _preset_name.GetComponent<PresetName>().SetParam(data);
                // -1 means no position was given, so the name plate keeps whatever SetParam put
                // there.
                if( affiliation_position != -1 ){
                    _preset_name.GetComponent<PresetName>().SetPosition( affiliation_position );
                }
                
                _position_panel.SetProper(data, true);

                // The detail button is optional in the layout. The delegate reads _charaData when
                // pressed, so it opens the character most recently set on this panel.
                if (_btnDetail != null)
                {
                    _btnDetail.SetActionFunction(delegate()
                    {
                        _manager.ShowCharaDetailWindow(_charaData);
                    }
                    );
                }
            }
        }

        /// スタミナをセット
        public void SetStaminaGauge(int a_now, int a_max)
        {
            // Both widgets are optional. The text reads as now over max; for example, 30 and 100
            // give "30/100".
            if (_text_stamina != null)
            {
                _text_stamina.SetText(a_now.ToString() + "/" + a_max.ToString());
            }
            
            // ゲージ
            if (_bar_stamina != null)
            {
                // The value, maximum and direction are all set before UpdateSprite, so the bar is
                // drawn from the new numbers.
                _bar_stamina.Val = a_now;
                _bar_stamina.MaxVal = a_max;
                _bar_stamina.Dir = BarSpriteRenderer.DIR.HORIZONTAL;
                _bar_stamina.UpdateSprite();
            }
        }


        private void Start()
        {

        }

        void Update()
        {
        }
    }
}
