/*
 * Fills one opponent row in the exhibition list. Startup stores the root, the parent window and
 * the player data, then calls UpdateParam, which rereads the exhibition master from the parent
 * window on every call. UpdateParam shows the owner level and captain icon, chooses between the
 * event and normal info panels, and shows either the challenge button or the lack-of-points button
 * by comparing the action cost with the current motivation. It then wires the challenge button to
 * hand the selected player to the root and advance the parent window.
 */
using UnityEngine;
using GameLib;
namespace League2Select
{
    /// <summary>
    /// 一人分のクエスト情報
    /// </summary>
    public class Exhibition2One : MonoBehaviour
    {
		/// <summary>
		/// These three fields are set only by Startup and read by UpdateParam, so Startup must run
		/// first.
		/// </summary>
		private Main_League2Select _root;
		private League2UserInfoData _user_info_data;
		private SubWnd_ExhibitionTop _parent_wnd;

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="user_info_data">対象のプレイヤーの情報</param>
		public void Startup(Main_League2Select root, SubWnd_ExhibitionTop parent_wnd, League2UserInfoData user_info_data)
		{
			_root = root;
			_user_info_data = user_info_data;
			_parent_wnd = parent_wnd;
			UpdateParam();
			
        }

        /// <summary>
        /// 表示を更新
        /// </summary>
		public void UpdateParam()
        {
			// Fetched on each refresh, so a changed exhibition on the parent window shows up when
			// UpdateParam is called again.
			Exhibition2DataM exhibition_m = _parent_wnd.GetExhibitionData();

			//自分自身のやつを取得.
			GameObject target_icon = Common.GetFindGameObj_formPath( this.gameObject , "Icon" );
			GameObject target_info = Common.GetFindGameObj_formPath( this.gameObject , "owner_info" );

			GameObject target_event_info = Common.GetFindGameObj_formPath( this.gameObject , "owner_info_event" );

			GameObject submit_button = Common.GetFindGameObj_formPath( this.gameObject , "btn_exivision_submit" );
			GameObject missing_button = Common.GetFindGameObj_formPath( this.gameObject , "btn_lack_actionP" );

			//--共通処理

			Common.SetFindTextVal2( this.gameObject , "flag_owner_level/_dytext_owner_lv" , _user_info_data.GetOwnerLvStr() );

			ObjectIcon target_object_icon =  target_icon.GetComponent< ObjectIcon >();
			target_object_icon.SetIcon( ObjectIcon.TYPE.CHARA_ICON , ObjectIcon.SIZE.SIZE_96 , _user_info_data.GetCaptainCharaId() , _user_info_data.GetCaptainCharaPose() , _user_info_data.GetCaptainCharaCostume() , ObjectIcon.FRAME.NOT_TOUCH );

			//--イベントクエストであれば表示を切り替え.
			if( exhibition_m.IsEvent() )
			{
				// The point shown is the player's point for this exhibition's event id, written
				// without comma formatting.
				int target_user_point = _user_info_data.GetEventPoint( exhibition_m._event_id );
				Common.SetFindTextVal2( target_event_info , "_dytext_owner_lv" , _user_info_data.GetOwnerName() );
				Common.SetFindTextVal2( target_event_info , "_dytext_owner_point" , target_user_point.ToString() );
				

				// Both panels look up the deepest division for the player by owner user id.
				League2DivisionDataM target_dieision_data_m = _parent_wnd.GetTargetUserDeepestDivisionM( _user_info_data.GetOwnerUserId() );
				string target_league_name = string.Empty;
				if( target_dieision_data_m != null )
				{
					// The league master name and the division name are joined with no separator.
					target_league_name = GameMgr.GetInstance().GetLeagueDataM( target_dieision_data_m._league_id )._name + target_dieision_data_m._name;

					Common.SetFindTextVal2( target_event_info , "_dytext_owner_league" , target_league_name );

				}
				else
				{
					// With no division found, both the league label and its value are cleared, so
					// the row shows no league at all.
					Common.SetFindTextVal2( target_event_info , "text_owner_league" , string.Empty );
					Common.SetFindTextVal2( target_event_info , "_dytext_owner_league" , string.Empty );
				}
				
				
				// Exactly one of the two info panels stays visible after each refresh.
				target_event_info.SetActive( true );
				target_info.SetActive( false );
			}
			else
			{
				Common.SetFindTextVal2( target_info , "_dytext_owner_name" , _user_info_data.GetOwnerName() );


				League2DivisionDataM target_dieision_data_m = _parent_wnd.GetTargetUserDeepestDivisionM( _user_info_data.GetOwnerUserId() );
				string target_league_name = string.Empty;
				if( target_dieision_data_m != null )
				{
					target_league_name = GameMgr.GetInstance().GetLeagueDataM( target_dieision_data_m._league_id )._name+ target_dieision_data_m._name;

					Common.SetFindTextVal2( target_info , "_dytext_owner_league" , target_league_name );

				}
				else
				{
					Common.SetFindTextVal2( target_info , "text_owner_league" , string.Empty );
					Common.SetFindTextVal2( target_info , "_dytext_owner_league" , string.Empty );
				}

				target_event_info.SetActive( false );
				target_info.SetActive( true );
			}


			//--アクションポイントで使い分け.
			int now_action_point = UserData.GetMotivationNow();
			
			// A cost equal to the current points still allows the challenge, e.g. a cost of 5 with
			// 5 points shows the submit button.
			if( exhibition_m._use_act <= now_action_point )
			{
				//挑戦できる.
				submit_button.SetActive( true );
				// The cost is written onto whichever button is visible.
				Common.SetFindTextVal2( submit_button , "_dytext_actopnP" , exhibition_m._use_act.ToString() );
				missing_button.SetActive( false );
			}
			else
			{
				//挑戦できない.
				submit_button.SetActive( false );
				Common.SetFindTextVal2( missing_button , "_dytext_actopnP" , exhibition_m._use_act.ToString() );
				missing_button.SetActive( true );
			}

			//ボタンアクションの登録.
			submit_button.GetComponent< ButtonAction >().SetActionFunction(
				delegate()
				{
					// The handler is registered even when the submit button is hidden. When
					// pressed, the selected player is passed to the root first, then the parent
					// window moves on with argument 0.
					_root.SetSelectExhibitionUserData( _user_info_data );
					_parent_wnd.MoveNextWnd( 0 );
				}
			);

        }
    }
}
