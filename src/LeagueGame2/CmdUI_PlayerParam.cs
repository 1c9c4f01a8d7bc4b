/*
 * Fills one player's status panel. Startup finds the "Status" and "PlayerStatusUnit/Unit" children
 * by path, shows the position icon for the character's category and then calls Update. Update
 * writes shoot, dribble, pass and technique into slots status_0 to status_3. It also sets the name
 * and stamina text, toggles the stamina-pinch marker and refreshes the stamina bar, so it can be
 * called repeatedly to track changing values.
 */
using UnityEngine;

namespace LeagueGame2{
	/// <summary>
	/// 選手ステータスUIコンポーネント
	/// </summary>
	public class CmdUI_PlayerParam : MonoBehaviour 
	{
		/// <summary>
		/// All references are filled by Startup; Update depends on _chara being set first.
		/// </summary>
		Chara _chara;

		GameObject _status;
		GameObject _unit;
		SpriteUtil.BarSpriteRenderer _stamina_bar;

		public CmdUI_PlayerParam()
		{
		}

		/// <summary>
		/// 起動
		/// </summary>
		public void Startup( Chara chara )
		{
			_chara = chara;

			_status = Common.GetFindGameObj_formPath( this.gameObject , "Status" );
			_status.SetActive( true );

			SetDebugText( string.Empty );

			_unit = Common.GetFindGameObj_formPath( this.gameObject , "PlayerStatusUnit/Unit" );
			if( _unit != null ){
				// ポジション設定.
				GameObject posi_obj = Common.GetFindGameObj_formPath( _unit , "position" );
				if( posi_obj != null ){
					posi_obj.SetActive( true );
					// After the children are reset through SetActive_OneChild, the icon for the
					// category is activated; a category other than the four shown activates none.
					Common.SetActive_OneChild( posi_obj , false );

					switch( _chara.GetPositionCategory() )
					{
                    case POSITION_CATEGORY.FW:
						Common.GetFindGameObj_formPath( posi_obj , "posi_fw" ).SetActive(true);                        
						break;

                    case POSITION_CATEGORY.MF:
						Common.GetFindGameObj_formPath( posi_obj , "posi_mf" ).SetActive(true);                        
						break;

                    case POSITION_CATEGORY.DF:
						Common.GetFindGameObj_formPath( posi_obj , "posi_df" ).SetActive(true);                        
						break;

                    case POSITION_CATEGORY.GK:
						Common.GetFindGameObj_formPath( posi_obj , "posi_gk" ).SetActive(true);                        
						break;
					}
				}
			}
			// Filling values at once means the panel is correct before any later Update call.
			Update();
		}

		void tmp_SetStatusVal( int status_no , int val )
		{
			if( null != _status ){				
				// Example: status_no 2 looks up "status_2"; NumericObj is added on first use and
				// restarted on every call before the number is set.
				GameObject param_obj = Common.GetFindGameObj_formPath( _status , "status_" + status_no );
				NumericObj text_num_obj =  Common.Add_OR_GetComponent<NumericObj>( param_obj );
				text_num_obj.Startup();
				text_num_obj.SetNum( val ,null );
			}
		}

		/// <summary>
		/// キャラクター情報を取得
		/// </summary>
		public Chara GetChara()
		{
			return _chara;
		}

		/// <summary>
		/// DebugText"debug_text"を更新する.
		/// </summary>
		public void SetDebugText( string text )
		{
			Common.SetFindTextVal( this.gameObject , "debug_text" , text ,0);
		}
		
		/// <summary>
		/// 更新.
		/// </summary>
		public void Update()
		{
			if( _status != null ){		
				// Slot order is fixed: 0 shoot, 1 dribble, 2 pass, 3 technique.
				tmp_SetStatusVal( 0 , _chara.GetShoot() );
				tmp_SetStatusVal( 1 , _chara.GetDribble() );
				tmp_SetStatusVal( 2 , _chara.GetPass() );
				tmp_SetStatusVal( 3 , _chara.GetTec() );
			}

			if( _unit != null ){
				Common.SetFindTextVal( _unit , "text_name"  , _chara.GetName() ,0 );
				// Example: stamina 30 of a maximum of 100 shows "30/100".
				Common.SetFindTextVal( _unit , "text_stamina"  , _chara.GetStamina() + "/" + _chara.GetStaminaMax() , 0 );

				GameObject stamina_pinch_obj = Common.GetFindGameObj_formPath( _unit , "Staminagauge_pinch" );
				if( stamina_pinch_obj != null ){
					// The marker is visible exactly while IsStaminaPinch is true and hidden
					// otherwise.
					if( true == _chara.IsStaminaPinch() ){
						stamina_pinch_obj.SetActive(true);
					}
					else{
						stamina_pinch_obj.SetActive(false);
					}
				}
			}

			GameObject stamina_obj = Common.GetFindGameObj_formPath( _unit , "Staminagauge" );
			if( stamina_obj != null ){				
				// The bar component is added the first time and fetched again each update; the
				// maximum is set before the value, and then UpdateSprite redraws the bar.
				_stamina_bar = Common.Add_OR_GetComponent<SpriteUtil.BarSpriteRenderer>( stamina_obj );
				_stamina_bar.MaxVal = _chara.GetStaminaMax();
				_stamina_bar.Val = _chara.GetStamina();
				_stamina_bar.UpdateSprite();
			}
		}	
	}
}
