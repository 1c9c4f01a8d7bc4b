/*
 * Builds one league's panel on the league select screen. Startup clones the root's division row
 * template once per division, then attaches and starts a League2DivisionOne on each clone. It
 * scrolls the list to bring the division to play into view and sets the league symbol sprite from
 * the league texture. For event leagues it fills the event header with the end date, the help,
 * scout and board buttons, and a point or ranking readout chosen by event type. UpdateParam and
 * SetPrePlaying work on the stored row list, so both depend on Startup having run.
 */
using UnityEngine;
using GameLib;
using System.Collections.Generic;

namespace League2Select
{
    public class League2SymbolOne : MonoBehaviour
    {
        private League2DataM            _league_data_m;
        private Main_League2Select      _root;
        private SubWnd_LeagueSelect     _sub_wnd;
        private ScrollControlList       _division_sclist;
        /// <summary>
        /// Rows in the same order as the league's division list, filled by Startup.
        /// </summary>
        private List<League2DivisionOne>    _division_list;
        /// <summary>
        /// Template node supplied by the root; each division row is an Instantiate copy of it.
        /// </summary>
        private GameObject              _src_list_node;
        private GameObject              _case_mira_obj;
        private GameObject              _case_normal_obj;

        public League2DataM     GetLeagueDataM()
        {
            return( _league_data_m );
        }

        public int  GetLeagueId()
        {
            return( _league_data_m._league_id );
        }

        public void Startup(Main_League2Select root, SubWnd_LeagueSelect sub_wnd, League2DataM league_data_m)
        {
            _root           = root;
            _sub_wnd        = sub_wnd;
            _league_data_m  = league_data_m;

            _src_list_node      = root.GetSrcLeagueDivisionOne();

            GameObject  event_obj   = Common.GetFindGameObj_formPath( this.gameObject, "event" );
            _case_mira_obj          = Common.GetFindGameObj_formPath( event_obj, "_case_mira" );
            _case_normal_obj        = Common.GetFindGameObj_formPath( event_obj, "_case_normal" );
            // Both event readout cases start hidden. At most one is shown later, and only for
            // event leagues that have event data.
            _case_mira_obj.SetActive( false );
            _case_normal_obj.SetActive( false );

            _division_list = new List<League2DivisionOne>();

            ScrollControlListCamera     SCC;

            GameObject  go;
            go  = Common.GetFindGameObj_formPath( this.gameObject, "List Camera" );
            SCC = Common.Add_OR_GetComponent<ScrollControlListCamera>( go );

            go  = Common.GetFindGameObj_formPath( this.gameObject, "Division/List/List" );
            _division_sclist = Common.Add_OR_GetComponent<ScrollControlList>( go );

            // The camera and the list are linked to each other in both directions.
            SCC.SetTarget( _division_sclist );
            _division_sclist.SetCamera( SCC );

            // Resets the list count to zero before rows are added, so each row's index matches its
            // position in m_list.
            _division_sclist.SetNum( 0 );


            List<League2DivisionDataM>  m_list      = _league_data_m.GetDivisionDataMList();
            // Defaults to the last division when the searches below find no better position.
            int                         play_idx    = m_list.Count - 1;

            for( int i = 0; i < m_list.Count; i++ ){
                League2DivisionDataM    m   = m_list[ i ];
                GameObject              sn  = GameObject.Instantiate( _src_list_node );
                sn.SetActive( true );

                // The current count is used as the row index before AddNum raises it, so rows get
                // indexes 0, 1, 2 and so on.
                _division_sclist.SetObjectParam( ref sn, _division_sclist.GetNum() ); // index指定
                _division_sclist.AddNum( sn );
                League2DivisionOne      l2d     = sn.AddComponent<League2DivisionOne>();
                // The row's Startup already runs its UpdateParam, so each row is drawn as soon as
                // it is created.
                l2d.Startup( _root, _sub_wnd, this, m );

                _division_list.Add( l2d );
            }


            if( _league_data_m.IsEvent_ScoreAttack() == true ){
                // プレイ可能位置
                for( int i = 0; i < m_list.Count; i++ ){
                    League2DivisionDataM    m   = m_list[ i ];
                    League2DivisionDataI    i_m = m.GetDivisionDataI();
                    if( i_m == null ){
                        continue;
                    }
                    if( i_m.IsUnlock() == true ){
                        play_idx = i;
                        break;
                    }
                }
            }
            else {
                // プレイ中の箇所
                for( int i = 0; i < m_list.Count; i++ ){
                    League2DivisionDataM    m   = m_list[ i ];
                    if( m.IsPlaying( true ) == true ){
                        play_idx = i;
                    }
                }
            }

            SpriteRenderer  SR      = Common.GetFindGameObj( this.gameObject, "Symbol" ).GetComponent< SpriteRenderer >();
            Texture2D       tex     = ( Texture2D )league_data_m.GetSymbolTexture();
            // The sprite covers the whole texture and has a centred pivot; the texture is cast
            // from GetSymbolTexture's return value.
            Sprite          sprite  = Sprite.Create( tex, new Rect( 0, 0, tex.width, tex.height ), new Vector2( 0.5f, 0.5f ) );
            SR.sprite               = sprite;


            // Each division step scrolls 0.895 units; for example, a play_idx of 2 gives a posY of
            // 1.79.
            float               posY    = ( float )( play_idx * 0.895 );
            _division_sclist.SetPosY( posY, false, true );


            // イベント時の処理
            if(_league_data_m.IsEvent() ){

                event_obj.SetActive(true);


               
		        {
		        	// The gacha button may be missing. When present it is hidden, and shown only
		        	// for scout leagues, where it loads the league's scout URL.
		        	GameObject btn_event_gacha = Common.GetFindGameObj_formPath( event_obj, "btn_event_gacha" );  
			        if( btn_event_gacha != null )
			        {
				        btn_event_gacha.SetActive(false);
				        if (_league_data_m.IsScoutLeague() ){
					        btn_event_gacha.SetActive(true);
					        ButtonAction event_gacha_ba = btn_event_gacha.GetComponent<ButtonAction>();
					        event_gacha_ba.SetActionFunction(() => {
						        FadeManager.GetInstance().LoadLevel_FromAppLocalURL(_league_data_m.GetScoutURL());
					        });
				        }
			        }
    			
		        }




                //期間
                string limit_date   = _league_data_m._end_time;
                System.DateTime end        = TimeManager.String2DateTime(limit_date);
                // PadLeft(1) never pads, because any integer string has at least one character.
                // Month and day are therefore unpadded, while hour and minute get two digits. An
                // end of March 5 at 9:07 gives "3月5日 09:07" before the suffix.
                limit_date = end.Month.ToString().PadLeft(1,'0') + "月"
                    + end.Day.ToString().PadLeft(1,'0') + "日 "
                    + end.Hour.ToString().PadLeft(2, '0') + ":"
                    + end.Minute.ToString().PadLeft(2, '0');


                limit_date += "まで";
                GameObject limit_date_go=null;
                TextUnit limit_date_tu=null;
                limit_date_go = Common.GetFindGameObj_formPath(event_obj,"limit_date/_dytext_date");
                limit_date_tu = limit_date_go.GetComponent<TextUnit>();
                limit_date_tu.SetText2(limit_date, 0, false);




                SetEventHelpBtn();


                SetEventBoardBtn();


                // スコア計測をする場合は別の処理
                GameLib.EventDataMgr em = Singleton<GameLib.EventDataMgr>.GetInstance();

                // If there is no event data, neither readout case is shown.
                GameLib.EventDataMgr.OneEventData  event_data = em.GetEventData( _league_data_m._event_id );
                if( event_data != null ){
                    // Type 3 reads the total from the root's score-attack user data. Types 4 and 5
                    // show the event point in the same case. Other types use the normal case with
                    // point and rank.
                    if( event_data._eventType == 3 ){   // スコア計測
                        ScoreAttackUserDataICls     cls     = _root.GetScoreAttackUserDataICls();
                        string                      point   = Common.GetValueCommaStr( cls.GetTotalPoint() );
                        Common.SetFindTextVal2( _case_mira_obj, "_dytext_point", point );
                        _case_mira_obj.SetActive( true );
                    }
                    else if( event_data._eventType == 4 ||
                        event_data._eventType == 5 ){
                        string                      point   = Common.GetValueCommaStr( event_data.GetEventPoint() );
                        Common.SetFindTextVal2( _case_mira_obj, "_dytext_point", point );
                        _case_mira_obj.SetActive( true );
                    }
                    else {
                        string                      point   = Common.GetValueCommaStr( event_data.GetEventPoint() );
                        Common.SetFindTextVal2( _case_normal_obj, "_dytext_point", point );

                        string                      ranking = Common.GetValueCommaStr( event_data.GetRank() );
						// A rank below 1 is shown as a dash.
						if( event_data.GetRank() < 1 ){
							ranking = "-";
						}
                        Common.SetFindTextVal2( _case_normal_obj, "_dytext_ranking", ranking );

                        GameObject  btn_event_ranking   = Common.GetFindGameObj_formPath( _case_normal_obj, "btn_event_ranking" );
                        btn_event_ranking.GetComponent<ButtonAction>().SetActionFunction(
                            () => {
                                // The event id is stored in a static field of the ranking screen
                                // before the scene loads, so that screen can read it when it
                                // starts.
                                Ranking.RankingEvent._get_init_event_id = event_data._eventId;
                            FadeManager.GetInstance().LoadLevel("ranking_event", 0.2f, -0.2f);
                        });
                        _case_normal_obj.SetActive( true );
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes every row, for example after the per-user division data changes.
        /// </summary>
        public void UpdateParam()
        {
            for( int i = 0; i < _division_list.Count; i++ ){
                _division_list[ i ].UpdateParam();
            }
        }

        // 推奨リーグ階級を変更する
        public void SetPrePlaying( League2DivisionDataI division_i )
        {
            // Only a row whose instance data equals division_i (compared with ==) gets the
            // pre-playing flag. Every other row with data has the flag cleared, and rows without
            // instance data are skipped.
            for( int i = 0; i < _division_list.Count; i++ ){
                League2DivisionOne      one = _division_list[ i ];
                League2DivisionDataI    div = one.GetDivisionDataM().GetDivisionDataI();
                if( div == null ){
                    continue;
                }
                if( div == division_i ){
                    div.SetPrePlaying( true );
                }
                else {
                    div.SetPrePlaying( false );
                }
            }
        }

        private void SetEventHelpBtn(){
            // The detail help URL is relative and carries the event id as a query parameter; for
            // example, event id 12 gives "web/html/ranking_detail_event.php?event_id=12".
            string url_pram = "?event_id=" + _league_data_m._event_id;
            string url = string.Empty;
            url = "web/html/ranking_detail_event.php" + url_pram;
            GameObject event_detail_obj = Common.GetFindGameObj_formPath(this.gameObject, "event/btn_event_detail");
            help.HelpButtonAction event_detail_help_but = event_detail_obj.GetComponent<help.HelpButtonAction>();
            event_detail_help_but.SetHelpUrl(url);
            // The sp button gets a fixed help page and is activated here no matter what the event
            // data holds.
            url = "web/html/help/help_event_pointup.html";
		    GameObject event_limit_ticket_obj = Common.GetFindGameObj_formPath(this.gameObject, "event/btn_event_sp");
            help.HelpButtonAction event_limit_ticket_help_but = event_limit_ticket_obj.GetComponent<help.HelpButtonAction>();
            event_limit_ticket_help_but.SetHelpUrl(url);
            event_limit_ticket_obj.SetActive( true );
        }

        private void SetEventBoardBtn(){
            GameObject btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "event/btn_event_board");
            // The board button may be missing. When present it stays hidden unless the event data
            // has a character id other than -1.
            if(btn_obj != null){
                btn_obj.SetActive(false);
                GameLib.EventDataMgr em = Singleton<GameLib.EventDataMgr>.GetInstance();
                GameLib.EventDataMgr.OneEventData  event_data = em.GetEventData( _league_data_m._event_id );

                if(event_data != null && event_data._event_valsatia_chara_id != -1){
                    btn_obj.SetActive(true);
                    ButtonAction btn_event_detail = btn_obj.GetComponent<ButtonAction>();
                    btn_event_detail.SetDecisionState(ButtonAction.State.NONE);
                    btn_event_detail.SetActionFunction(() => {
                         SceneManager sm = Singleton<SceneManager>.GetInstance ();
                         // The event's character id is passed to SceneManager with a second
                         // argument of 0 before the "valsatia" scene is loaded.
                         sm.SetCharaValsaTiaId(event_data._event_valsatia_chara_id,0);
                         FadeManager.GetInstance().LoadLevel("valsatia", 0.2f, -0.2f);
                     });

                }
            }
              
        }
    }
}
