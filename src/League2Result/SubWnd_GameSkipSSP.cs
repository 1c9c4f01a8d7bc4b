/*
 * Plays the game skip pass effect as two SpriteStudio animations in sequence, then hands over to
 * an ADV scene or to the game skip window. StartWnd creates the view object once and starts the
 * first animation. Its end callback deletes it, then loads and plays the second from the same
 * resource. That animation's end callback asks the root to start ADV and activates SubWnd_GameSkip
 * when it does not.
 */
using GameLib;
using UnityEngine;

namespace League2Result
{
    public class SubWnd_GameSkipSSP : SubWnd
    {
		private Coroutine _anim_coroutine = null;
		private RentalPointItem _rental_point_item = null;

		private GameObject			_league_game_skip_ssp_view_obj	= null;
		private SSPUnit				_league_game_skip_ssp			= new SSPUnit();

	    public override void StartWnd()
		{
			// The null check makes later StartWnd calls do nothing once the view object exists.
			if( _league_game_skip_ssp_view_obj == null )
			{
			
				// SSパス用
				GameObject		ssp_parent		= Common.GetFindGameObj_formPath( gameObject, "SspParent" );
				_league_game_skip_ssp_view_obj	= SSPUnit.CreateSSPViewObj( ssp_parent );
				_league_game_skip_ssp_view_obj.transform.parent		= ssp_parent.transform;
				// Sets the world position to the origin after parenting.
				_league_game_skip_ssp_view_obj.transform.position	= Vector3.zero;

				UpdateLeagueGameSkip();
			}
		}

		// パス獲得処理
		private void	UpdateLeagueGameSkip()
		{
			string    ssp_path = "obretia1406_tokkun_pass";
			GameObject		ssp_parent		= Common.GetFindGameObj_formPath( gameObject, "SspParent" );

			_league_game_skip_ssp.LoadFile_fromResourceObj( Singleton<GameAssetMgr>.GetInstance().Load2_ssp<GameObject>( "ssp_obretia1406_tokkun_anim01", ssp_path ), false, _league_game_skip_ssp_view_obj );
			_league_game_skip_ssp.SetLayer( ssp_parent );

			GameObject		tokkun_name_bese_obj		= Common.GetFindGameObj( ssp_parent, "tokkun_name_bese" );
			tokkun_name_bese_obj.SetActive( false );

			// 演出開始
			_league_game_skip_ssp.AnimationPlay( 0, 1, -1, 0f );
			
			// 演出終了コールバック設定
			// 終了後の演出開始
			_league_game_skip_ssp._ssspr.FunctionPlayEnd							= new Library_SpriteStudio.FunctionCallBackPlayEnd( AnimationAlready_LeagueGameSkipPassComp );
		}

		/// <summary>
		/// Replaces the finished first animation on the same SSPUnit and view object; both end
		/// callbacks return false.
		/// </summary>
		public bool    AnimationAlready_LeagueGameSkipPassComp( GameObject ObjectControl )
		{
			// 消去
			_league_game_skip_ssp.Delete();


			string    ssp_path = "obretia1406_tokkun_shoot";
			GameObject		ssp_parent		= Common.GetFindGameObj_formPath( gameObject, "SspParent" );

			// SSPファイルの読み込みと登録　静的モーションは２回ロードする必要あり。。
			_league_game_skip_ssp.LoadFile_fromResourceObj( Singleton<GameAssetMgr>.GetInstance().Load2_ssp<GameObject>( "ssp_obretia1406_tokkun_anim01", ssp_path ), false, _league_game_skip_ssp_view_obj );
			_league_game_skip_ssp.SetLayer( ssp_parent );

			// 演出開始
			_league_game_skip_ssp.AnimationPlay( 0, 1, -1, 0f );
			
			// 演出終了コールバック設定
			// 終了後の演出開始
			_league_game_skip_ssp._ssspr.FunctionPlayEnd              = (ObjectControl2)=>
			{
				bool startADV = _root.StartADV();
				if(!startADV) {
					_root.SetActiveSubWnd(_root.GetSubWnd<SubWnd_GameSkip>());
				}

				return false;
			};

			return false;
		}
    }
}
