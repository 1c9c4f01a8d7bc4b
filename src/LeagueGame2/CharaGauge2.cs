/*
 * A Unity component that shows one character's HUD panel: four numeric stats with optional level
 * marks, a position icon, a team-coloured background, the name, stamina text and a stamina bar.
 * Startup resolves child objects by path once and must run first, because SetChara and the update
 * methods use those fields. SetChara binds a character, clears the mark levels and redraws
 * everything. SetParamMarkLv stores one stat's mark level and redraws the stats. Update refreshes
 * the name and stamina and, as a MonoBehaviour message, is also called by Unity each frame.
 */
using UnityEngine;

namespace LeagueGame2 {
    public class CharaGauge2 : MonoBehaviour
    {
        private Chara                           _chara;
        private GameObject                      _status;
        private GameObject                      _unit;
        /// <summary>
        /// The three parallel arrays share slot order: 0 shoot, 1 dribble, 2 pass, 3 tec, as
        /// written by UpdateStatus.
        /// </summary>
        private NumericObj[]                    _status_num_obj_ary = new NumericObj[4];
        private GameObject[]                    _status_mark_obj_ary = new GameObject[4];
        /// <summary>
        /// A level of 0 or below hides that stat's mark. A positive level selects the child named
        /// "lv" plus the number.
        /// </summary>
        private int[]                           _status_mark_lv_ary = new int[4];
        private GameObject                      _back_color;
        /// <summary>
        /// Fetched again and refilled on every Update, not only at Startup.
        /// </summary>
        private SpriteUtil.BarSpriteRenderer    _stamina_bar;
        public CharaGauge2() { }

        public void Startup(Chara chara)
        {
            this._status = Common.GetFindGameObj_formPath(this.gameObject, "Status");
            this._unit = Common.GetFindGameObj_formPath(this.gameObject, "PlayerStatusUnit/Unit");
            this._back_color = Common.GetFindGameObj_formPath(this.gameObject, "back_color");

            for ( int i = 0; i < this._status_num_obj_ary.Length; ++ i ) {
                GameObject num_obj = Common.GetFindGameObj_formPath( this._status, string.Format("status_{0}", i ) );
                GameObject mark_3d_obj = Common.GetFindGameObj_formPath( this._status, string.Format("use_status_{0}", i ) );
                GameObject mark_2d_obj = Common.GetFindGameObj_formPath( this._status, string.Format("status_{0}_use", i ) );

                // The 2D mark object is stored even when the lookup finds nothing.
                this._status_mark_obj_ary[ i ] = mark_2d_obj;

                // A numeric display is attached only when its "status_i" child exists. A missing
                // child leaves that slot null.
                if ( num_obj != null ) {
                    this._status_num_obj_ary[ i ] = Common.Add_OR_GetComponent<NumericObj>( num_obj );
                    this._status_num_obj_ary[ i ].Startup();
                }
            }
            // Runs last because SetChara reads the fields resolved above.
            this.SetChara( chara );
        }
        /// <summary>
        /// Writes the four stats with their stored mark levels, then switches the position icon to
        /// match the character's category.
        /// </summary>
        private void UpdateStatus()
        {
            if ( this._status != null) {
                this.tmp_SetStatusVal(0, this._chara.GetShoot(), this._status_mark_lv_ary[ 0 ] );
                this.tmp_SetStatusVal(1, this._chara.GetDribble(), this._status_mark_lv_ary[ 1 ] );
                this.tmp_SetStatusVal(2, this._chara.GetPass(), this._status_mark_lv_ary[ 2 ] );
                this.tmp_SetStatusVal(3, this._chara.GetTec(), this._status_mark_lv_ary[ 3 ]);
            }
            
            if (this._unit != null) {
                    GameObject pos_root_obj = Common.GetFindGameObj_formPath(this._unit, "position");
                    if ( pos_root_obj != null )
                    {
                        pos_root_obj.SetActive(true);
                        // All position icons are hidden first, so exactly one shows after the
                        // switch. A category outside the four cases leaves all of them hidden.
                        Common.SetActive_OneChild(pos_root_obj, false);

                        switch( this._chara.GetPositionCategory() ) {
                        case POSITION_CATEGORY.FW:
                            Common.GetFindGameObj_formPath(pos_root_obj, "posi_fw").SetActive(true);
                            break;
                        case POSITION_CATEGORY.MF:
                            Common.GetFindGameObj_formPath(pos_root_obj, "posi_mf").SetActive(true);
                            break;
                        case POSITION_CATEGORY.DF:
                            Common.GetFindGameObj_formPath(pos_root_obj, "posi_df").SetActive(true);
                            break;
                        case POSITION_CATEGORY.GK:
                            Common.GetFindGameObj_formPath(pos_root_obj, "posi_gk").SetActive(true);
                            break;
                        }
                    }
            }
        }
        /// <summary>
        /// Binding a new character discards the previous character's mark levels and debug text
        /// before anything is drawn.
        /// </summary>
        public void SetChara( Chara chara )
        {
            this._chara = chara;
            // The status root is activated even when the character is null.
            this._status.SetActive(true);

            for ( int i = 0; i < 4; ++ i )
            {
                this._status_mark_lv_ary[ i ] = 0;
            }

            this.SetDebugText( string.Empty );
        
            // A null character, or a missing background root, stops here, so no stats, names or
            // stamina are drawn.
            if ( this._chara == null ) return;

            if ( this._back_color == null ) return;

            // Hides every background child, then turns on the icon and either the enemy or the
            // player background, picked by IsEnemy.
            Common.SetActive_OneChild( this._back_color, false );
            {
                GameObject icon_obj = Common.GetFindGameObj_formPath( this._back_color, "icon" );
                if ( icon_obj != null )
                {
                    icon_obj.SetActive(true);
                }
            }
            if ( this._chara.IsEnemy() ) {
                GameObject enemy_obj = Common.GetFindGameObj_formPath( this._back_color, "enemy" );
                if ( enemy_obj!= null ) {
                    enemy_obj.SetActive( true );
                }
            } else {
                GameObject player_obj = Common.GetFindGameObj_formPath( this._back_color, "player" );
                if ( player_obj != null ) {
                    player_obj.SetActive( true );
                }
            }
                       
            // UpdateStatus draws the stats and position. Update then draws the name and stamina.
            this.UpdateStatus();
            this.Update();
        }
        /// <summary>
        /// Sets the number for one stat slot and shows its mark. For example, status_no 1 with
        /// mark_lv 2 writes the dribble value and shows only child "lv2" of the second mark object.
        /// </summary>
        private void tmp_SetStatusVal(int status_no, int val, int mark_lv)
        {
            if ( this._status == null) return;

            this._status_num_obj_ary[ status_no ].SetNum( val, null );
            
            GameObject obj = this._status_mark_obj_ary[ status_no ];
            if ( mark_lv > 0 ) {
                obj.SetActive(true);
                Common.SetActive_OneChild( obj, false );
                Common.GetFindGameObj_formPath(obj , string.Format( "lv{0}", mark_lv) ).SetActive(true);
            } else 
            {
                obj.SetActive(false);
            }

        }
        public Chara GetChara()
        {
            return this._chara;
        }

        public void SetDebugText( string text )
        {
            Common.SetFindTextVal(this.gameObject, "debug_text", text, 0 );
        }
        /// <summary>
        /// The enum value is cast straight to an array index, so any value other than NONE must
        /// fall in 0 to 3.
        /// </summary>
        public void SetParamMarkLv(int mark_lv, STATUS_INDEX status_index)
        {
            if ( status_index == STATUS_INDEX.NONE ) return;

            this._status_mark_lv_ary[ (int)status_index ] = mark_lv;
            this.UpdateStatus();
        }
        /// <summary>
        /// Does nothing until a non-null character is bound.
        /// </summary>
        public void Update()
        {
            if ( this._chara == null ) return;

            if (this._unit != null) {
                Common.SetFindTextVal(this._unit, "text_name", this._chara.GetName(), 0);
                // Shows stamina as current over max, for example 35 and 100 give "35/100".
                Common.SetFindTextVal(this._unit, "text_stamina"
                                                , this._chara.GetStamina()
                                                + "/" + this._chara.GetStaminaMax() , 0);
                GameObject pinch_gauge = Common.GetFindGameObj_formPath( this._unit, "Staminagauge_pinch");
                if ( pinch_gauge != null )
                {
                    // The pinch overlay follows IsStaminaPinch every call, so it turns off again
                    // when stamina recovers.
                    if ( this._chara.IsStaminaPinch() ) {
                        pinch_gauge.SetActive(true);
                    } else {
                        pinch_gauge.SetActive(false);
                    }
                }
            }

            {
                GameObject obj = Common.GetFindGameObj_formPath(this._unit, "Staminagauge");
                if ( obj != null )
                {
                    // The bar component is added if the object lacks one. Max is set before the
                    // value, and UpdateSprite then redraws with both.
                    this._stamina_bar = Common.Add_OR_GetComponent<SpriteUtil.BarSpriteRenderer>( obj );
                    this._stamina_bar.MaxVal = this._chara.GetStaminaMax();
                    this._stamina_bar.Val = this._chara.GetStamina();
                    this._stamina_bar.UpdateSprite();        
                }
            }
        }        
    }    
}
