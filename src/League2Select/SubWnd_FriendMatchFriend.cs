/*
 * Shows the friends available for a friend match in a recycled scroll list, and routes to the
 * register, team edit or result window. Startup wires the two navigation buttons and sets up the
 * list's template rows. The loading coroutine fetches friend data only once: it sends the ids
 * queued on the root, adds each user to the list, and waits for the captain icons. StartWnd
 * scrolls to the top, redraws the rows and registers this window on the root.
 */
using UnityEngine;
using System.Collections;
using Util = LeagueGame2.LeagueUtil;
using System.Collections.Generic;
using GameLib;

namespace League2Select
{
	public class SubWnd_FriendMatchFriend : SubWnd {
		//------------------------------------------------------------------------
		private const string ASSET_CTRL_KEY = "SubWnd_FriendMatchFriend";

		//------------------------------------------------------------------------
		Main_League2Select _root;
		Exhibition2DataM _exhibition_data_m;
		bool _is_setup;
		/// <summary>
		/// Null until the first load. Once filled, later loads skip the request and reuse this
		/// list.
		/// </summary>
		private List<League2UserInfoData> _target_list;
		ScrollControlList _list;
		ScrollControlListCamera _list_camera;

		//------------------------------------------------------------------------
		public void Startup( Main_League2Select root ) {
			_root = root;

			//btn_to_friend、btn_to_history取得
			GameObject nav_friend_obj = Common.GetFindGameObj_formPath(gameObject, "left/btn_to_friend");
			GameObject nav_history_obj = Common.GetFindGameObj_formPath(gameObject, "right/btn_to_history");
			//ボタンイベント設定
			ButtonAction friend_za = nav_friend_obj.GetComponent< ButtonAction >();
			if( friend_za != null ) {
				friend_za.SetDecisionState( ButtonAction.State.NONE );
				// The friend button calls MoveNextWnd with 0, which opens the register window. The
				// history button passes 2, which reaches the result window.
				friend_za.SetActionFunction( ()=>{
					MoveNextWnd();
				} );
			}

			ButtonAction history_za = nav_history_obj.GetComponent< ButtonAction >();
			if( history_za != null ) {
				history_za.SetDecisionState( ButtonAction.State.NONE );
				history_za.SetActionFunction( ()=>{
					MoveNextWnd( 2 );
				} );
			}
			
			_list = Common.GetFindGameObj_formPath( gameObject, "right/OwnerList/Owner/List/List" ).GetComponent< ScrollControlList >();
			_list_camera = Common.GetFindGameObj_formPath( gameObject, "right/OwnerList/List Camera" ).GetComponent< ScrollControlListCamera >();
			_list.SetNum( 0 );
			_list_camera.SetTarget( _list );

			GameObject exhibition_one = _root.GetSrcExhibitionFriendMatchFriendOne();
			Common.Add_OR_GetComponent< FriendMatchFriendOne >( exhibition_one );
			_list.SetUseBaseObject( true );
			_list.SetReverseOffset( 1 );
			// The list reuses six base objects built from the template. The first callback gives
			// each row its script along with the root and this window. The second binds the
			// League2UserInfoData queued by AddNumObject to whichever row currently shows it. Both
			// callbacks cache the FriendMatchFriendOne component in the row's object parameter the
			// first time it is needed.
			_list.CreateBaseObject( exhibition_one, 6, 
					(prm_self,prm_temp)=>{		// init
						if( prm_self.GetObjectParam() == null ) {
							prm_self.SetObjectParam( prm_self.gameObject.GetComponent< FriendMatchFriendOne >() );
						}
						FriendMatchFriendOne scrpt = (FriendMatchFriendOne)prm_self.GetObjectParam();
						scrpt.Init( _root, this );
					},
					(prm_self,prm_temp)=>{		// param under init
						if( prm_self.GetObjectParam() == null ) {
							prm_self.SetObjectParam( prm_self.gameObject.GetComponent< FriendMatchFriendOne >() );
						}
						FriendMatchFriendOne scrpt = (FriendMatchFriendOne)prm_self.GetObjectParam();
						League2UserInfoData user_data = (League2UserInfoData)prm_temp;
						scrpt.SetData( user_data );
					}
					);
		}
		public void InitWnd( Exhibition2DataM exhibitionData ) {
			_exhibition_data_m = exhibitionData;
		}
		public override void StartupWnd() {
			_root.StartCoroutine( tmp_startup_loading() );
		}
		private IEnumerator tmp_startup_loading() {
			GameAssetMgr asset_mgr = Singleton< GameAssetMgr >.GetInstance();
			if( _target_list == null ) {
				_target_list = new List<League2UserInfoData>();
				// Ids in the root's friendmatch_regist_list are joined with '|' and sent once. The
				// list is cleared right afterwards, so the next load does not send them again.
				string update_id = Common.JoinTextEx( _root.friendmatch_regist_list, "|" );
				_root.friendmatch_regist_list.Clear();
				HttpLoader http_loader = new HttpLoader();
				http_loader.Startup();
				Dictionary< string, object > query = new Dictionary<string, object>();
				query[ "update_id" ] = update_id;
				http_loader.AddRequest( "get_data", Common.GetWebServerURL( "web/league2/get_friendmatch_friend_data.php" ), query, HttpRequest2.SIMPLE_MODE.NONE, true );
				http_loader.StartRequest();
				while( http_loader.IsCmpAll() == false ) {
					yield return 0;
				}
				Dictionary< string, object > ret_data = http_loader.GetResponceData( "get_data" );
				if( ret_data.ContainsKey( "friendmatch_user_data" ) ) {
					IDictionary< string, object > work_ary = ret_data[ "friendmatch_user_data" ] as IDictionary< string, object >;
					foreach( KeyValuePair<string, object> node in work_ary ) {
						League2UserInfoData user_info_data = new League2UserInfoData();
						user_info_data.SetData_fromMetaObj( node.Value as IDictionary< string, object > );
						// Each user is stored in the root's user cache as well as being queued
						// into the scroll list.
						_root.SetUserDataCache( user_info_data );
						_target_list.Add( user_info_data );
						_list.AddNumObject( user_info_data );
					}
				}
				for( int num=0; num<_target_list.Count; num++ ) {
					League2UserInfoData user_data = _target_list[ num ];
					// These icons load on the system MonoBehaviour rather than on the root, but
					// the wait below still tracks them through the key.
					asset_mgr.StartLoadAsset_CharaIcon( GameMgr.GetInstance().GetSystemMonobehaviour(), user_data.GetCaptainCharaId(), user_data.GetCaptainCharaPose(), user_data.GetCaptainCharaCostume(), ASSET_CTRL_KEY );
				}
			}
			// On later runs no new icons are started, so this wait only covers loads still pending
			// under the key.
			while( asset_mgr.IsEndLoadAsset( ASSET_CTRL_KEY ) == false ) {
				yield return null;
			}
			yield return null;
			_is_setup = true;
		}
		public override bool IsOKStartWnd() {
			return( _is_setup );
		}
		public override void StartWnd() {
			GameObject navi_chara_obj = Common.GetFindGameObj_formPath( gameObject, "left/hina/NaviChara" );
			NaviChara hina_navi = navi_chara_obj.GetComponent< NaviChara >();
			hina_navi.SetChara( 6, 0, 0, StdChara.FACE.BASIC, false, false );
			string message = "対戦したいフレンドを＠選ぶのじゃ！";
			if( string.IsNullOrEmpty( _exhibition_data_m._comment ) == false ) {
				message = _exhibition_data_m._comment;
			}
			hina_navi._msg.SetMessage( message, true );
			hina_navi.SetActive( true );
			
			// Scrolls to the top and then redraws the rows from the queued data.
			_list.SetPosY_fromRate( 0.0f ); //一番上に張り付き
			_list.UpdateBaseObject( true, true );
			
			ScrollControlListBar sclist_bar = _list.GetBar();
			if( sclist_bar != null ) {
				sclist_bar.SetScale();
			}

			_root.friendmatch_select_mode = this;

			gameObject.SetActive( true );
		}
		public override void DestoryWnd() {
			base.DestoryWnd();
			Singleton< GameAssetMgr >.GetInstance().ReleaseAsset( ASSET_CTRL_KEY );
		}
		public override void MoveNextWnd( int param_val=0, params object[] param_obj_ary ) {
			// A value of 0 opens the register window, 1 opens team edit with InitWnd(false), and
			// any other value opens the result window.
			if( param_val == 0 ) {
				//friendmatch_regist
				SubWnd_FriendMatchRegist subwnd = _root.GetSubWndClass< SubWnd_FriendMatchRegist >();
				subwnd.InitWnd( _exhibition_data_m );
				_root.SetMoveWnd( subwnd );
			}
			else if( param_val == 1 ) {
				//team_edit
				SubWnd_TeamEdit subwnd = _root.GetSubWndClass< SubWnd_TeamEdit >();
				subwnd.InitWnd( false );
				_root.SetMoveWnd( subwnd );
			}
			else {
				SubWnd_FriendMatchResult subwnd = _root.GetSubWndClass< SubWnd_FriendMatchResult >();
				subwnd.InitWnd( _exhibition_data_m );
				_root.SetMoveWnd( subwnd );
			}
		}
		/// <summary>
		/// Going back makes a quick move to the exhibition select window, the same move the
		/// footer's back action uses.
		/// </summary>
		public override void MovePrevWnd( int param_val=0, params object[] param_obj_ary ) {
			SubWnd_ExhibitionSelect subwnd = _root.GetSubWndClass< SubWnd_ExhibitionSelect >();
			subwnd.InitWnd();
			_root.SetMoveWnd_Quick( subwnd );
		}
		public override void StartupMenu() {
			// フッタメニューの入れ替え
			_root.SetCustomFooterMenu(
					() => {
						MovePrevWnd();
					},
					"対戦相手を選択してください"
					);
		}
		public override bool IsShowMotivation() {
			return true;
		}
		public Exhibition2DataM GetExhibitionData() {
			return _exhibition_data_m;
		}
	}
}
