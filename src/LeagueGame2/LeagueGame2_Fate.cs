/*
 * A debug viewer that fetches two characters from a web endpoint, loads their assets, then plays
 * every demo entry whose id starts with "sp_" one after another, with keyboard controls to step
 * through them. Startup stores the league object and starts the Update_Main coroutine by name, and
 * the OnGUI Load button restarts it through RestartDemo. Update_Main, CleanupDemo and OnGUI share
 * the two characters, the current demo player, the request ids and the mirror flag. Every asset
 * load is queued under ASSET_CTRL_KEY, so a single IsEndLoadAsset wait covers them all and
 * ReleaseAsset frees them together.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


//--------------------------------------------
namespace LeagueGame2
{
//--------------------------------------------
	public class FateDemoPlayerWork : UnityEngine.MonoBehaviour
	{
		public	static	string			ASSET_CTRL_KEY					= "demo_fate";		//!< assetの管理用キー

		/// <summary>
		/// Edited in the OnGUI text field, joined into the request's chara_id_ary field, and used
		/// as the key into the returned chara_data_ary table.
		/// </summary>
		private			string			_load_req_chara1_id				= "3001";			//!< 読み込むキャラID
		private			string			_load_req_chara2_id				= "3002";			//!< 読み込むキャラID
		/// <summary>
		/// Makes CreateChara build an Enemy instead of a Player.
		/// </summary>
		private			bool				_load_req_chara1_is_enemy		= false;			//!< 敵か
		private			bool				_load_req_chara2_is_enemy		= false;			//!< 敵か

		private			LeagueGame2			_league							= null;				//!< 本体
		/// <summary>
		/// Passed to the demo Setup on each play and flipped by the Up or Down arrow.
		/// </summary>
		private			bool				_rev							= false;			//!< 演出反転
		private			Chara				_chara1							= null;				//!< キャラ(自分)
		private			Chara				_chara2							= null;				//!< キャラ(敵)
		/// <summary>
		/// Keeps the playback loop in Update_Main running while true.
		/// </summary>
		private			bool				_is_demo_active					= false;			//!< デモが動いているか
		private			HttpRequest2		_http_req						= null;				//!< デモデータ取得用HTTPリクエスト

		private			LeagueDemoPlayer.DATA	_demo_data					= null;				//!< 現在のデモデータ

		private			LeagueDemoPlayer		_demo						= new LeagueDemoPlayer();

		public	void	Startup( LeagueGame2 league )
		{
			_league		= league;
			// Started by its string name so that tmp_RestartDemo can stop it with StopCoroutine
			// using the same name.
			StartCoroutine( "Update_Main" );
		}

		//!< 演出の再読込
		private void RestartDemo()
		{
			StartCoroutine( tmp_RestartDemo() );
		}
		private IEnumerator tmp_RestartDemo()
		{
			// The running loop is stopped and its demo cleared before a fresh Update_Main starts,
			// so two loops never drive the same fields.
			StopCoroutine( "Update_Main" );
			CleanupDemo();
			StartCoroutine( "Update_Main" );

			yield return null;
		}

		//!< キャラ情報の作成
		private Chara CreateChara( Dictionary<string, object> chara_meta, bool is_enemy )
		{
			Chara chara		= null;
			if( is_enemy == true ){
				chara		= new Enemy();
			}else{
				chara		= new Player();
			}
			// Init and Startup run before the meta data is applied, and Startup gets an empty
			// FormationData.
			chara.Init( _league );
			chara.Startup( _league, new FormationData() );
			chara.SetData_fromDebugToolMetaObj( chara_meta );

			return chara;
		}

		//!< キャラ情報のロード開始
		private void StartLoadReqChara( GameLib.GameAssetMgr asset_mgr, Chara chara, string ctrl_key )
		{
			int	chara_id		= chara.GetCharaId();
			int	pose			= chara.GetPose();
			int cutin			= chara.GetCostumeCutin();
			int costume			= chara.GetCostume();

			// All four loads are queued under ctrl_key, so the caller waits on that key once
			// instead of on each load.
			asset_mgr.StartLoadAsset_CharaLeague( _league, chara_id, ctrl_key );
			asset_mgr.StartLoadAsset_CharaCutin_ToDisk( chara_id, pose, cutin, ctrl_key );
			asset_mgr.StartLoadAsset_CharaVoice( _league, chara_id, 2, ctrl_key );
			asset_mgr.StartLoadAsset_CharaVoice3( _league, chara_id, costume, ctrl_key );
		}

		//!< キャラのSetupをする
		private void StartupChara( GameLib.GameAssetMgr asset_mgr, Chara chara )
		{
			// Called only after the wait on ASSET_CTRL_KEY has finished, so the character's icon
			// and face assets have been loaded.
			Sprite chara_icon		= asset_mgr.Load2_chara_icon<Sprite>( chara.GetCharaId(), chara.GetPose(), chara.GetCostume() );
			Sprite face_sp			= asset_mgr.Load2_chara_league_face<Sprite>( chara.GetCharaId(), "sd_face_00" );
			chara.SetHeadSprite( face_sp );
			chara.SetIconSprite( chara_icon );
		}

		//!< 本対応
		private IEnumerator Update_Main()
		{
			CleanupDemo();

			_is_demo_active = true;

			_chara1						= null;
			_chara2						= null;
			int		index				= 0;

			var	asset_mgr				= GameLib.GameAssetMgr.GetInstance();
			Texture2D[] league_tex_ary	= asset_mgr.LoadAll_league_ssp_texutre();
			StdChara.CharaDataEx chara1_dummy	= new StdChara.CharaDataEx();

			{
				//	読み込みリクエスト送る
				bool is_cmp					= false;
				bool is_error				= false;
				// The first callback marks both completion and error, the second only completion,
				// and the loop below yields one frame at a time until either one fires.
				_http_req					= new HttpRequest2();
				_http_req.Startup();
				_http_req.Url				= Common.GetWebServerURL( "web/test/debug_get_league_fate_data.php" );
				_http_req.ChkTokenFlg		= true;
				_http_req.Field["chara_id_ary"]	= string.Format( "{0},{1}", _load_req_chara1_id, _load_req_chara2_id );
				_http_req.SetCallBack(
					( HttpRequest2 HttpRequest2 ) => { is_cmp = true; is_error = true; return; },
					( HttpRequest2 HttpRequest2 ) => { is_cmp = true; }
				);
				_http_req.ConnectionWithRequest();
				while( is_cmp == false ){
					yield return null;
				}

				// On a failed request the coroutine ends without creating characters or loading
				// assets.
				if( is_error == true ){
					yield break;
				}

				Dictionary<string, object> res_data = _http_req.GetReturnData();

				//	フレーバーテロップの設定
				_league.SetCharaCommentData( (Dictionary<string, object>)res_data["game_comment_data"] );

				//	キャラ情報の作成
				Dictionary<string, object> chara_meta_data_ary	= (Dictionary<string, object>)res_data["chara_data_ary"];
				// An id missing from the response leaves that character null, and the check below
				// then ends the coroutine.
				if( chara_meta_data_ary.ContainsKey( _load_req_chara1_id ) == true ){
					_chara1		= CreateChara( (Dictionary<string, object>)chara_meta_data_ary[_load_req_chara1_id], _load_req_chara1_is_enemy );
				}
				if( chara_meta_data_ary.ContainsKey( _load_req_chara2_id ) == true ){
					_chara2		= CreateChara( (Dictionary<string, object>)chara_meta_data_ary[_load_req_chara2_id], _load_req_chara2_is_enemy );
				}

				if( _chara1 == null || _chara2 == null ){
					yield break;
				}

				//	読み込みリクエスト送る
				StartLoadReqChara( asset_mgr, _chara1, ASSET_CTRL_KEY );
				StartLoadReqChara( asset_mgr, _chara2, ASSET_CTRL_KEY );
			}

			while( asset_mgr.IsEndLoadAsset( ASSET_CTRL_KEY ) == false ){
				yield return null;
			}

			// Both characters start their demo resource loads before either one is waited on, so
			// the two loads overlap.
			_chara1.LoadStartDemoResource();
			_chara2.LoadStartDemoResource();
			while( _chara1.IsCmpLoadDemoResource() == false ) yield return null;
			while( _chara2.IsCmpLoadDemoResource() == false ) yield return null;
			_chara1.SetupDemoResource();
			_chara2.SetupDemoResource();

			List<LeagueDemoPlayer.DATA> tmp_data_list	= _league.GetDemoDataMgr().GetAllDemoDataList();
			List<LeagueDemoPlayer.DATA> data_list		= new List<LeagueDemoPlayer.DATA>();

			//	データの制作
			{
				StartupChara( asset_mgr, _chara1 );
				StartupChara( asset_mgr, _chara2 );
			}

			while( _is_demo_active == true ){
				//	条件でデータを間引く
				{
					foreach( LeagueDemoPlayer.DATA data in tmp_data_list ){
						//	fateコンテンツで利用するデータなので
						if( data.demo_id.IndexOf( "sp_" ) != 0 ){ continue; }
						data_list.Add( data );
						string[] name_parts	= data.demo_id.Split( '_' );
						asset_mgr.StartLoadAsset_LeagueSkillSSP( this, name_parts[1], int.Parse(name_parts[2]), ASSET_CTRL_KEY );
					}
				}
				while( asset_mgr.IsEndLoadAsset( ASSET_CTRL_KEY ) == false ){
					yield return null;
				}

				int		add_index		= 0;
				_demo					= new LeagueDemoPlayer();
				// index selects the entry to play, and it is updated after each play by the arrow
				// keys.
				_demo_data				= data_list[index];

				//	テスト用にスタミナを全開にして、自分の大技でデモを起動する
				_chara1.AddStamina( _chara1.GetStaminaMax() );
				_chara2.AddStamina( _chara2.GetStaminaMax() );
				List<SkillDataActive>	_chara1_skill	= _chara1.GetActiveTypeSkillList();

				_demo.Startup( _league, _league._debug_panel_obj );
				_demo.Setup( _demo_data.name, _rev, "middle", 20, gameObject.layer );
				_demo.SetCoreTexture( league_tex_ary );

				int		num_1p		= _demo.GetCharaTextureNum_1P();
				int		num_2p		= _demo.GetCharaTextureNum_2P();

				// 演出情報の表示
				string	debug_str	= string.Empty;
				debug_str		+= "No." + index + " " + _demo_data.name + "\n";
				debug_str		+= _demo_data.main_id + "\n";
				debug_str		+= _demo_data.bg_id + "\n";
				debug_str		+= _demo_data.text_id + "\n";
				debug_str		+= _demo_data.effect1_id + "\n";
				debug_str		+= _demo_data.effect2_id + "\n";
				debug_str		+= "PlayerNum " + num_1p + ":" + num_2p + "\n";
				debug_str		+= _demo_data.effect2_id + "\n";
				_demo.SetDebugStr( debug_str );

				_demo.SetDemo_1P( new Chara[]{ _chara1 } );
				_demo.SetDemo_2P( new Chara[]{ _chara1 } );
				if( _chara1_skill.Count > 0 ){
					_demo.SetSkill( _chara1, null, _league.GetSPPoint( _chara1.IsEnemy() ) );
				}
				_chara1.AddStamina( -100 );
				_chara2.AddStamina( -100 );

				_demo.SetFateChara( new Chara[]{ _chara1, _chara2 } );

				_demo.PlayDemo();
				_demo.SetMainLoop( false );

				bool	is_next		= false;
				int		val			= 0;

				do{
					yield return null;

					// Holding either Ctrl key makes an arrow key step 10 entries instead of 1.
					int		add_index_val		= 1;
					if( Input.GetKey( KeyCode.LeftControl ) == true || Input.GetKey( KeyCode.RightControl ) == true ){
						add_index_val		= 10;
					}

					if( Input.GetKeyUp( KeyCode.UpArrow ) || Input.GetKeyUp( KeyCode.DownArrow ) ){
						// Up or Down only mirrors the effect: add_index stays 0, so the same entry
						// replays reversed.
						_rev		= !_rev;
						is_next		= true;
					}
					if( Input.GetKeyUp( KeyCode.RightArrow ) ){
						add_index	= add_index_val;
						is_next		= true;
					}
					if( Input.GetKeyUp( KeyCode.LeftArrow ) ){
						add_index	= -add_index_val;
						is_next		= true;
					}

					// A demo that ends by itself sets is_next while add_index is still 0, so the
					// same entry plays again.
					if( _demo == null ){ break; }
					if( _demo.IsEnd() == true ){
						is_next		= true;
					}
					val ++;
				}while( is_next == false );

				index	+= add_index;
				// The index wraps to the other end instead of using a modulo. With 5 entries,
				// index 3 plus 10 gives 13 and becomes 0, and index 0 minus 1 gives -1 and becomes
				// 4.
				if( index >= data_list.Count ){	index	= 0; }
				if( index < 0 ){ index = data_list.Count-1; }

				CleanupDemo();
			}

			// Reached only after the loop exits, at which point every asset under the key is
			// released.
			asset_mgr.ReleaseAsset( ASSET_CTRL_KEY, false );
			_is_demo_active		= false;
			yield return null;
		}

		//!< 演出の終了
		private void CleanupDemo()
		{
			// Clears the demo player, stops the sound effect group and hides the character
			// comment. It runs before each play, between plays and on restart.
			if( _demo != null ){
				_demo.Clear();
			}
			_demo	= null;
			AudioManager.GetInstance().StopSoundSeGroup();
			_league.HideCharaComment();
		}

		//!< OnGUI
		void OnGUI()
		{
			// The labels, text fields and toggles are stacked in rows placed at y = 200 + h × n.
			int w		= 100;
			int h		= 32;
			GUI.Box(	  new Rect( 500, 200 + ( h * 1 ), w, h ), "chara_id_1" );
			GUI.Box(	  new Rect( 500, 200 + ( h * 2 ), w, h ), "chara_id_2" );

			w			= 64;
			h			= 32;
			_load_req_chara1_id	= ObretiaGUIText.TextField(  new Rect( 600, 200 + ( h * 1 ), w, h ), _load_req_chara1_id );
			_load_req_chara2_id	= ObretiaGUIText.TextField(  new Rect( 600, 200 + ( h * 2 ), w, h ), _load_req_chara2_id );

			_load_req_chara1_is_enemy	= GUI.Toggle( new Rect( 700, 200 + ( h * 1 ), w, h ), _load_req_chara1_is_enemy, "enemy" );
			_load_req_chara2_is_enemy	= GUI.Toggle( new Rect( 700, 200 + ( h * 2 ), w, h ), _load_req_chara2_is_enemy, "enemy" );

			// Pressing Load applies the edited ids and toggles by restarting Update_Main.
			if( GUI.Button( new Rect( 500, 300, 100, 50 ), "Load" ) == true ){
				RestartDemo();
			}
		}

	}

//--------------------------------------------
	//!< スキルのSSPデータを保持するためのデータ
	public class SkillEffectResource
	{
		public			int						_ref_cnt			= 0;															//!< 参照カウント
		public			List< GameObject >		_demo_ssp_obj_list	= new List< GameObject >();										//!< インスタンス
	};
//--------------------------------------------
}
