/*
 * Fills a character card for the league exchange confirmation with text units for name, awakening
 * skill, level and parameters, and with an array of sprite renderers that each hold one layer of
 * the icon. Each setter owns one slot: 0 is the portrait, 1 the position background, 2 the rarity
 * background, 3 the injury mark, 4 the captain mark and 5 the team logo. A separate array holds
 * the aptitude icons. Reset clears the texts and sprites so one instance can be refilled for
 * another character.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static StdChara;
using GameLib;

namespace League
{
    public class LeagueExchangeConfirm : MonoBehaviour
    {
        // キャラ名称
        public TextUnit _text_name;
        // 覚醒スキル名称
        public TextUnit _text_skill_name;
        // パラメータ
        public TextUnit[] _text_param;
        // パラメータ差分
        public TextUnit[] _text_param_diff;
        // LV
        public TextUnit _text_lv;

        // スプライト
        public SpriteRenderer[] _icon_renderer;

        /// <summary>
        /// Image-based level display, used by SetLv only when _text_lv is not assigned; Reset hides
        /// it.
        /// </summary>
        public CharaLv _img_lv;

        /// <summary>
        /// Last values given to SetPosition and SetRarity, from which the background sprite paths
        /// are built.
        /// </summary>
        public StdChara.POSITION _position;
        public StdChara.RARITY _rarity;
        public int _rank;

        // 適正（チーム編成専用）
        public SpriteRenderer[] _icon_proper;

        void Awake()
        {
        }

        void Start()
        {
          
        }

        void Update()
        {

        }

        public void SetSprite(string path)
        {
            Sprite sprite = SpriteManager.SetSprite(path, 0);
            _icon_renderer[0].sprite = sprite;
        }

        public void SetPosition(StdChara.POSITION position)
        {	
            _position = position;

            // Posi背景
            _icon_renderer[1].sprite = SpriteManager.SetSprite(Resource.GetPath(Resource.Type.CharaRarity, Resource.Kind.Middle, _position));
        }

        public void SetRarity(StdChara.RARITY rarity, int rank)
        {
            _rarity = rarity;
            _rank = rank;

            // イナズマレア背景
            _icon_renderer[2].sprite = SpriteManager.SetSprite(Resource.GetPath(Resource.Type.CharaRarity, Resource.Kind.Middle, _rarity, _rank));

        }

        public void SetLv(int lv)
        {
            // A text level wins over the image: with _text_lv set, level 12 shows as "Lv12" and
            // _img_lv is left as it is; without it the image is set and shown, and with neither
            // nothing happens.
            if (_text_lv == null)
            {
                if (_img_lv != null)
                {
                    _img_lv.SetLv(lv);
                    _img_lv.gameObject.SetActive(true);
                }

            }
            else
            {
                _text_lv._text = "Lv" + lv;
            }
        }

        public void SetCaptain(bool a_captain)
        {
            // The captain and injury marks are toggled by activating their objects; Reset nulls
            // their sprites but leaves their active state as it was.
            _icon_renderer[4].gameObject.SetActive(a_captain);
        }

        public void SetInjury(bool a_injury)
        {
            _icon_renderer[3].gameObject.SetActive(a_injury);
        }

        // 所属チームロゴを設定
        public void SetAffiliation(StdChara.AFFILIATION affiliation)
        {
            // NONE hides the logo object; any other affiliation gets a two-element path from
            // Resource.GetPath whose first and second elements are passed to
            // SpriteManager.SetSprite.
            if (affiliation == StdChara.AFFILIATION.NONE)
            {
                _icon_renderer[5].gameObject.SetActive(false);
            }
            else
            {
                string[] path = Resource.GetPath(affiliation, "icondata");
                Sprite sprite = SpriteManager.SetSprite(path[0], path[1]);
                _icon_renderer[5].sprite = sprite;
                _icon_renderer[5].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 適正設定
        /// </summary>
        public void SetProper(Dictionary<string,int> a_proper)
        {
            // Icons are filled in the dictionary's enumeration order, one slot per entry, so
            // a_proper must not hold more entries than _icon_proper has slots; the keys themselves
            // are not read.
            int idx = 0;
            foreach(KeyValuePair<string, int> pair in a_proper)
            {
                if(pair.Value == 0)
                {
                    _icon_proper[idx].sprite = null;
                }
                else
                {
                    // A value of 2, for example, loads "team_registration_posi2" from the
                    // team_registration sprites under the parts path, while 0 leaves the slot
                    // empty.
                    _icon_proper[idx].sprite = SpriteManager.SetSprite(Resource.GetPath(Resource.Type.Parts, Resource.Kind.None) + "team_registration", "team_registration_posi" + pair.Value);
                }

                idx++;
            }
        }
        
        // 初期状態にもどす
        public void Reset()
        {
            if (_text_name != null)
            {
                _text_name.SetText(string.Empty);
            }

            if (_text_skill_name != null)
            {
                _text_skill_name.SetText(string.Empty);
            }

            if (_text_lv != null)
            {			
                _text_lv.SetText(string.Empty);
            }

            if (_img_lv != null)
            {
                _img_lv.gameObject.SetActive(false);
            }

            // Null entries in each array are skipped, so unassigned slots are allowed.
            foreach (TextUnit _param in _text_param)
            {
                if (_param == null) continue;
                _param.SetText(string.Empty);
            }

            foreach (TextUnit _param_diff in _text_param_diff)
            {
                if (_param_diff == null) continue;
                _param_diff.SetText(string.Empty);
            }

            foreach (SpriteRenderer _renderer in _icon_renderer)
            {
                if (_renderer == null) continue;
                _renderer.sprite = null;
            }

            // 適正削除
            foreach(SpriteRenderer _icon in _icon_proper)
            {
                if (_icon == null) continue;
                _icon.sprite = null;
            }

        }




    }
}
