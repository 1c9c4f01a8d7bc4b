/*
 * Loads and shows the list of opponents for the selected exhibition, with one row per user.
 * InitWnd stores the exhibition master data and clears the ready flag. StartupWnd then runs a
 * coroutine on the root: it reads opponent data from the root's cache or from the server, rebuilds
 * the user list and the per-user division map, and waits for every captain icon to load under
 * ASSET_CTRL_KEY. IsOKStartWnd reports the ready flag, and StartWnd builds the scroll rows from
 * the loaded users. DestoryWnd releases the icons loaded under the same key.
 */
using UnityEngine;
using System.Collections;
using Util = LeagueGame2.LeagueUtil;
using System.Collections.Generic;
using GameLib;

namespace League2Select
{
	//----------------------------------------------------------------------------
	public class SubWnd_ExhibitionTop : SubWnd {
		//------------------------------------------------------------------------
		private const string								ASSET_CTRL_KEY						= "SubWnd_ExhibitionTop";

		//------------------------------------------------------------------------
		Main_League2Select									_root;
		/// <summary>
		/// Set by InitWnd. StartWnd reads its _comment, so InitWnd must be called before StartWnd.
		/// </summary>
		Exhibition2DataM									_exhibition_data_m;
		ScrollControlList									_target_sclist;
		List<StdChara.CharaDataEx>							_rental_chara_data_list;
		/// <summary>
		/// False from InitWnd until the loading coroutine finishes. IsOKStartWnd returns this
		/// value.
		/// </summary>
		bool												_is_setup;

		//------------------------------------------------------------------------
		// Server data
		//------------------------------------------------------------------------
		private List<League2UserInfoData>					_target_user_data_list					= new List<League2UserInfoData>();
		/// <summary>
		/// Maps a user id to a division string made of two integers joined by ':'.
		/// GetTargetUserDeepestDivisionM reads it.
		/// </summary>
		private Dictionary<int, string>						_target_user_id_deepest_division_id_map = new Dictionary<int, string>();

		//------------------------------------------------------------------------
		public Exhibition2DataM GetExhibitionData() {
			return( _exhibition_data_m ); 
		}

		//------------------------------------------------------------------------
		public void Startup( Main_League2Select root ) {
			_root = root;
		}

		//------------------------------------------------------------------------
		public void InitWnd( Exhibition2DataM exhibition_data_m ) {
			_is_setup = false;
			_exhibition_data_m = exhibition_data_m;
		}

		//------------------------------------------------------------------------
		public override void StartupWnd() {
			_root.StartCoroutine( tmp_startup_loading() );
		}
		//------------------------------------------------------------------------
		private IEnumerator tmp_startup_loading() {
			int exhibition_id = _root.GetSelectExhibitionId();
			// The cache key is built from the exhibition id with the last two arguments at zero,
			// so each exhibition gets its own cached opponent data.
			string league_man_id = Util.CreateLeagueManId( LEAGUE_TYPE.EXHIBTION, exhibition_id, 0, 0 );

			// データロード
			object response = _root.GetCacheData( league_man_id );
			// The server is asked only when the cache has no entry for this key; a cache hit skips
			// the request.
			if( response == null ) {
				HttpLoader http_loader = new HttpLoader();
				http_loader.Startup();

				Dictionary< string, object > query = new Dictionary<string, object>();
				query[ "exhibition_id" ] = exhibition_id;

				http_loader.AddRequest( "exe_matching_exhibition_game", Common.GetWebServerURL( "web/league2/exe_matching_exhibition_game.php" ), query, HttpRequest2.SIMPLE_MODE.NONE, true );

				http_loader.StartRequest();
				// Waits one frame at a time until the request completes.
				while( http_loader.IsCmpAll() == false ) {
					yield return null;
				}

				// A missing response is treated as an empty dictionary. Both lists then come out
				// empty and nothing is cached.
				Dictionary< string, object > res_data = http_loader.GetResponceData( "exe_matching_exhibition_game" ) ?? new Dictionary<string, object>();

				Dictionary< string, object > response_data = new Dictionary<string, object>();

				// Only these two keys are kept in the cache. A response missing either key is
				// not cached, and the missing part is read as empty.
				if( res_data.ContainsKey( "target_user_data_ary" ) ) {
					response_data[ "target_user_data_ary" ] = res_data[ "target_user_data_ary" ];
				}
				if( res_data.ContainsKey( "target_user_id_deepest_division_id_map" ) ) {
					response_data[ "target_user_id_deepest_division_id_map" ] = res_data[ "target_user_id_deepest_division_id_map" ];
				}

				response = response_data;

				if( response_data.Count == 2 ) {
					_root.SetCacheData( league_man_id, response );
				}
			}

			// Both collections are cleared first, so running the coroutine again replaces the data
			// instead of appending to it.
			_target_user_data_list.Clear();
			IDictionary< string, object > work_ary = GetResponseAry( response, "target_user_data_ary" );
			foreach( KeyValuePair<string, object> node in work_ary ) {
				League2UserInfoData user_data = new League2UserInfoData();
				user_data.SetData_fromMetaObj( node.Value as IDictionary< string, object > );
				_target_user_data_list.Add( user_data );
			}

			_target_user_id_deepest_division_id_map.Clear();
			IDictionary< string, object > work_ary2 = GetResponseAry( response, "target_user_id_deepest_division_id_map" );
			foreach( KeyValuePair<string, object> node in work_ary2 ) {
				// The map's keys arrive as strings and must parse as integers; int.Parse throws on
				// any other value.
				int tmp_user_id = int.Parse( node.Key );
				_target_user_id_deepest_division_id_map.Add( tmp_user_id, node.Value.ToString() );
			}

			GameAssetMgr asset_mgr = Singleton< GameAssetMgr >.GetInstance();
			for( int num=0; num<_target_user_data_list.Count; num++ ) {
				League2UserInfoData user_data = _target_user_data_list[ num ];
				// Starts one icon load per opponent captain, all grouped under ASSET_CTRL_KEY.
				// This lets the wait below and DestoryWnd handle them together.
				asset_mgr.StartLoadAsset_CharaIcon( _root, user_data.GetCaptainCharaId(), user_data.GetCaptainCharaPose(), user_data.GetCaptainCharaCostume(), ASSET_CTRL_KEY );
			}
			while( asset_mgr.IsEndLoadAsset( ASSET_CTRL_KEY ) == false ) {
				yield return null;
			}

			// One more frame passes after the icons finish loading before the window reports that
			// it is ready.
			yield return null;

			_is_setup = true;
		}

		//------------------------------------------------------------------------
		private static IDictionary< string, object > GetResponseAry( object response, string key ) {
			// Returns an empty dictionary when the response is not a Dictionary, lacks the key, or
			// holds a value that is not a dictionary. Callers can therefore iterate the result
			// without null checks.
			Dictionary< string, object > dict = response as Dictionary< string, object >;
			object val;
			if( dict == null || dict.TryGetValue( key, out val ) == false ) {
				return new Dictionary< string, object >();
			}
			return ( val as IDictionary< string, object > ) ?? new Dictionary< string, object >();
		}

		//------------------------------------------------------------------------
		public override bool IsOKStartWnd() {
			return( _is_setup );
		}

		//------------------------------------------------------------------------
		public override void StartWnd() {
			GameObject navi_chara_obj = Common.GetFindGameObj_formPath( gameObject, "left/hina/NaviChara" );
			NaviChara hina_navi = navi_chara_obj.GetComponent< NaviChara >();
			hina_navi.SetChara( 6, 0, 0, StdChara.FACE.BASIC, false, false );

			string message = "エキシビションは＠入手できるアイテムが＠日によって変わるのじゃ！";
			// A non-empty _comment on the exhibition data replaces the default navigator line.
			if( string.IsNullOrEmpty( _exhibition_data_m._comment ) == false ) {
				message = _exhibition_data_m._comment;
			}
			hina_navi._msg.SetMessage( message, true );
			hina_navi.SetActive( true );

			// リストに乗っけて表示
			// リスト設定
			ScrollControlListCamera sclist_cam;
			GameObject list_cam_obj = Common.GetFindGameObj_formPath( gameObject, "right/OwnerList/List Camera" );
			sclist_cam = Common.Add_OR_GetComponent< ScrollControlListCamera >( list_cam_obj );
			GameObject owner_list_obj = Common.GetFindGameObj_formPath( gameObject, "right/OwnerList/Owner/List/List" );
			// Old rows are deleted and the count is reset before cloning, so reopening the window
			// does not stack duplicate rows.
			Common.DeleteChildAll( owner_list_obj );
			_target_sclist = Common.Add_OR_GetComponent< ScrollControlList >( owner_list_obj );
			// リスト更新を行う準備
			sclist_cam.SetTarget( _target_sclist );
			_target_sclist.SetCamera( sclist_cam );
			// リスト更新
			_target_sclist.SetNum( 0 );
			GameObject src_exhibition_obj = _root.GetSrcExhibitionOne();
			for( int num=0; num<_target_user_data_list.Count; num++ ) {
				GameObject clone_exhibition_obj = GameObject.Instantiate( src_exhibition_obj );
				clone_exhibition_obj.SetActive( true );

				// 位置合わせ
				_target_sclist.SetObjectParam( ref clone_exhibition_obj, _target_sclist.GetNum() );
				_target_sclist.AddNum( clone_exhibition_obj );

				Exhibition2One exhibition_scrpt = Common.Add_OR_GetComponent< Exhibition2One >( clone_exhibition_obj );
				// Each row receives the root, this window and its own user data. Rows follow the
				// order of _target_user_data_list.
				exhibition_scrpt.Startup( _root, this, _target_user_data_list[ num ] );
			}

			// リスト下部の余白調整
			ScrollControlListBar sclist_bar = _target_sclist.GetBar();
			if (sclist_bar != null) {
				// The bar is rescaled only after all rows have been added.
				sclist_bar.SetScale();
			}

			gameObject.SetActive( true );

			// モチベーションを表示する
			_root.SetActiveMenu_Token( true );
		}

		//------------------------------------------------------------------------
		public override void StartWnd_Quick() {
			// The quick path does not rebuild the list here; after the base handling it only turns
			// the token menu back on.
			base.StartWnd_Quick();

			// モチベーションを表示する
			_root.SetActiveMenu_Token( true );
		}

		//------------------------------------------------------------------------
		public override void DestoryWnd() {
			base.DestoryWnd();

			// Releases the captain icons that the loading coroutine requested under this window's
			// key.
			Singleton< GameAssetMgr >.GetInstance().ReleaseAsset( ASSET_CTRL_KEY );
		}

		//------------------------------------------------------------------------
		public League2DivisionDataM GetTargetUserDeepestDivisionM( int user_id ) {
			// Returns null for a user who has no entry in the map.
			if( _target_user_id_deepest_division_id_map.ContainsKey( user_id ) == false ) {
				return null;
			}
			string val = _target_user_id_deepest_division_id_map[ user_id ];
			// The value must be two integers joined by ':', and int.Parse throws otherwise. For
			// example, 3:2 gives division_type 3 and pill_lv 2.
			string[] data = val.Split( new char[]{ ':' } );
			int division_type = int.Parse( data[ 0 ] );
			int pill_lv = int.Parse( data[ 1 ] );
			GameMgr gm = GameMgr.GetInstance();
			League2DivisionDataM div_m = gm.GetLeagueDivisionDataM( division_type, pill_lv );
			if( div_m != null ) {
				// Returns a Clone of the found data with ClearILink applied, rather than the
				// object GameMgr returned.
				div_m = div_m.Clone();
				div_m.ClearILink();
				return div_m;
			}
			return null;
		}

		//------------------------------------------------------------------------
		private League2UserInfoData GetTargetUserData( int target_user_id ) {
			return null;
		}

		//------------------------------------------------------------------------
		public override void StartupMenu() {
			// ヘルプボタン
			GameMgr tmp_gm = GameMgr.GetInstance();
			tmp_gm.GetMenu().SetHelpUrl( "web/html/help/help_league_exhibition.html" );

			// フッタメニューの入れ替え
			_root.SetCustomFooterMenu(
					() => {
						// The footer's back action returns to the exhibition select window.
						MovePrevWnd();
					},
					"対戦相手を選択してください"
					);
		}

		//------------------------------------------------------------------------
		public override void MoveNextWnd( int param_val=0, params object[] param_obj_ary ) {
			// Choosing an opponent opens team edit with InitWnd(false). The parameters of this
			// method are not used.
			SubWnd_TeamEdit subwnd = _root.GetSubWndClass< SubWnd_TeamEdit >();
			subwnd.InitWnd( false );
			_root.SetMoveWnd( subwnd );
		}

		//------------------------------------------------------------------------
		public override void MovePrevWnd( int param_val=0, params object[] param_obj_ary ) {
			SubWnd_ExhibitionSelect subwnd = _root.GetSubWndClass< SubWnd_ExhibitionSelect >();
			subwnd.InitWnd();
			// Going back calls InitWnd on the select window first and then uses the quick move.
			_root.SetMoveWnd_Quick( subwnd );
		}

		//------------------------------------------------------------------------
		public override bool IsShowMotivation() {
			return true;			
		}
	}
}
