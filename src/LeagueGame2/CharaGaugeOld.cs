/*
 * A plain, non-component name and stamina label for one character, driven by its owner. Startup
 * either adopts the GameObject it is given or instantiates a copy of the "League/PlayerName"
 * resource. It then wires the text, the stamina bar and four position icons. Update refreshes only
 * the bar value. Cleanup destroys the object only when Startup created it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2
{
    public class CharaGaugeOld
    {
        protected LeagueGame2                   _league;
        protected TextUnit                      _text;
        protected Chara                         _chara;
        protected SpriteUtil.BarSpriteRenderer  _bar_sprite;
        protected GameObject                    _gauge_obj;
        /// <summary>
        /// True only when Startup made the object itself. Cleanup uses it so that an object
        /// supplied by a caller is left to that caller.
        /// </summary>
        private bool                            _is_gauge_obj_clone;
        protected Dictionary<POSITION_TYPE, GameObject> _pos_obj_map;
        public CharaGaugeOld()
        {

        }

        public void Startup(LeagueGame2 league, Chara chara, GameObject gauge_obj )
        {
            if ( gauge_obj == null )
            {
                GameObject org_obj = Resources.Load("League/PlayerName") as GameObject;
                gauge_obj = GameObject.Instantiate( org_obj );
                this._gauge_obj = gauge_obj;
                this._is_gauge_obj_clone = true;
            }
            // Reassigned here so the field is set in both branches, whether the object was
            // supplied or instantiated.
            this._gauge_obj = gauge_obj;

            this._league = league;
            this._chara = chara;

            this._text = Common.GetFindGameObj_formPath(gauge_obj, "text").GetComponent<TextUnit>();
            this._bar_sprite = Common.GetFindGameObj_formPath(gauge_obj, "Staminagauge").GetComponent<SpriteUtil.BarSpriteRenderer>();
            // Max is set before the value, then UpdateSprite draws the initial fill.
            this._bar_sprite.MaxVal   = _chara.GetStaminaMax();
            this._bar_sprite.Val      = _chara.GetStamina();
            this._bar_sprite.UpdateSprite();

            this._pos_obj_map = new Dictionary<POSITION_TYPE,GameObject>();
            this._pos_obj_map.Add( POSITION_TYPE.FW, Common.GetFindGameObj_formPath( gauge_obj, "posi_fw" ) );
            this._pos_obj_map.Add( POSITION_TYPE.MF, Common.GetFindGameObj_formPath( gauge_obj, "posi_mf" ) );
            this._pos_obj_map.Add( POSITION_TYPE.DF, Common.GetFindGameObj_formPath( gauge_obj, "posi_df" ) );
            this._pos_obj_map.Add( POSITION_TYPE.GK, Common.GetFindGameObj_formPath( gauge_obj, "posi_gk" ) );
            
            // All four icons are hidden, then SetPosition turns on only the one for the
            // character's position type.
            foreach( KeyValuePair<POSITION_TYPE, GameObject> pair in this._pos_obj_map )
            {
                pair.Value.SetActive(false);
            }
            this.SetPosition( this._chara.GetPositionType() );

            this._text.SetText(_chara.GetName(), 0, false);
        }
        public Transform GetTrans()
        {
            return this._gauge_obj.transform;
        }

        public GameObject GetGameObj()
        {
            return this._gauge_obj;
        }
        public void Update()
        {
            // Only the current stamina is pushed. The max value and the name stay as Startup set
            // them.
            this._bar_sprite.Val      = _chara.GetStamina();
        }
        /// <summary>
        /// A position type with no map entry, or a null entry, leaves every icon hidden.
        /// </summary>
        protected void SetPosition( POSITION_TYPE position_type )
        {
            GameObject obj = null;
            if ( this._pos_obj_map.ContainsKey( position_type ) )
            {
                obj = this._pos_obj_map[ position_type ];
            }
            if ( obj != null )
            {
                obj.SetActive(true);
            }
        }

        public void SetActive(bool enable)
        {
            this._gauge_obj.SetActive( enable );
        }
        public void Cleanup()
        {
            // After destruction the reference is cleared, so GetGameObj and GetTrans then return
            // null or throw.
            if ( this._is_gauge_obj_clone ) {
                UnityEngine.GameObject.DestroyObject( this._gauge_obj );
                this._gauge_obj = null;
            }
        }
    }
}
