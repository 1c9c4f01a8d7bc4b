/*
 * Runs the first-time scout (gacha) sequence. InitScene starts a coroutine that takes the pending
 * ScoutPlayData from GameMgr, fetches the candidate character list and position data from
 * get_first_scout, and begins loading eight SpriteStudio animations; once IsStartSceneOK sees both
 * finished, StartScene wires up the animations and buttons. Pressing Start or Retry plays a shake
 * animation that keeps looping until ChangeScoutTarget has picked a random candidate, loaded its
 * cut-in and filled the detail panel. Pressing OK sends the shown candidate to exe_first_scout,
 * stores the result and the gained character in GameMgr and plays the final animations, and a tap
 * then fades out to the result scene.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;


namespace Scout
{
	/**
	 * 初回ガチャ演出
	 */
	public class ScoutFirstProduction : CommonManager
	{
		#region memberMethod
		#region public
		// コンストラクタ
		public ScoutFirstProduction()
		{
		}
		#endregion // public

		#region private
		/**
		 * ガチャ実行
		 */
		private void ExeScout()
		{
			// The request and the SSP loads run in sceneInitCoroutine, so InitScene returns at
			// once and IsStartSceneOK reports when they are done.
			this.StartCoroutine( "sceneInitCoroutine" );
		}

		/**
		 * シーンの初期化
		 */
		private IEnumerator sceneInitCoroutine()
		{
			HttpLoader _http_loader = new HttpLoader();

			GameLib.GameMgr		game_mgr	= GameLib.GameMgr.GetInstance();
			GameLib.ScoutPlayData playData = game_mgr.ScoutPlayData;
			// The play data is taken over by this scene and cleared in GameMgr; Decision later
			// reads _scout_id and _useItemId from _playData.
			game_mgr.ScoutPlayData	= null;
			_playData = playData;

			// リクエスト
			Dictionary<string, System.Object>	query1 = new Dictionary<string, System.Object>();
			query1[ "scout_id" ] = playData._scout_id;

			_http_loader.Startup();
			// The request key "get_first_scout" is the same string used below to read the
			// response.
			_http_loader.AddRequest( "get_first_scout", Common.GetWebServerURL( GET_FIRST_SCOUT_URL ), query1, HttpRequest2.SIMPLE_MODE.NONE, true );
			_http_loader.StartRequest();

			// Yields one frame at a time until every queued request has completed.
			while( _http_loader.IsCmpAll() == false ){ yield return 0; }

			// レスポンス
			Dictionary<string, System.Object> ret_data = _http_loader.GetResponceData( "get_first_scout" );
			// Parsing runs in this same frame; afterwards _isLoadEnd is set, but the SSP assets
			// may still be loading.
			onGetPHPResonse(ret_data);

			yield break;
		}

		/**
		 * リクエストの返答
		 */
		private void onGetPHPResonse(Dictionary<string, System.Object> ret_data)
		{
			GameLib.GameAssetMgr	gamaMgr = Singleton< GameLib.GameAssetMgr >.GetInstance();
			{
				// The list is keyed by decimal strings "0", "1", ..., and the loop assumes the
				// keys run without gaps from 0 to Count-1. The position in this list, not the
				// chara_id, is what _scout_id later holds.
				_chara_data_list = ret_data[ "chara_data_list" ] as System.Collections.IDictionary;
				for(int chara_idx = 0; chara_idx < _chara_data_list.Count; chara_idx++){
					System.Collections.IDictionary chara_data = _chara_data_list[chara_idx.ToString()] as System.Collections.IDictionary;
					int campain_chara_id = int.Parse(chara_data["chara_id"].ToString());
					_scout_chara_ids.Add(campain_chara_id);
				}

				// Each animation gets its own GameObject and ScoutFirstSsp. All loads share
				// ASSET_LOAD_KEY, so IsStartSceneOK can wait on them as one group.
				GameObject first_obj = new GameObject();
				_ssp_1 = first_obj.AddComponent<ScoutFirstSsp>();
				GameObject second_obj = new GameObject();
				_ssp_2 = second_obj.AddComponent<ScoutFirstSsp>();
				
				_ssp_1.LoadSSP( this, SSP_1_URL, ASSET_LOAD_KEY );
				_ssp_2.LoadSSP( this, SSP_2_URL, ASSET_LOAD_KEY );
				
				GameObject obj_3_2 = new GameObject();
				_ssp_3_2 = obj_3_2.AddComponent<ScoutFirstSsp>();
				_ssp_3_2.LoadSSP( this, SSP_3_2_URL, ASSET_LOAD_KEY );

				GameObject obj_3_3 = new GameObject();
				_ssp_3_3 = obj_3_3.AddComponent<ScoutFirstSsp>();
				// _ssp_3_3, _ssp_3_4 and _ssp_3_5 load the same URL constant; the prefab name
				// passed to Init in StartScene decides which animation each one shows.
				_ssp_3_3.LoadSSP( this, SSP_3_1_URL, ASSET_LOAD_KEY );	
				
				GameObject obj_3_4 = new GameObject();
				_ssp_3_4 = obj_3_4.AddComponent<ScoutFirstSsp>();
				_ssp_3_4.LoadSSP( this, SSP_3_1_URL, ASSET_LOAD_KEY );
				
				GameObject obj_3_5 = new GameObject();
				_ssp_3_5 = obj_3_5.AddComponent<ScoutFirstSsp>();
				_ssp_3_5.LoadSSP( this, SSP_3_1_URL, ASSET_LOAD_KEY );
				
				GameObject obj_4_1 = new GameObject();
				_ssp_4_1 = obj_4_1.AddComponent<ScoutFirstSsp>();
				GameObject obj_4_2 = new GameObject();
				_ssp_4_2 = obj_4_2.AddComponent<ScoutFirstSsp>();

				_ssp_4_1.LoadSSP( this, SSP_4_1_URL, ASSET_LOAD_KEY );
				_ssp_4_2.LoadSSP( this, SSP_4_2_URL, ASSET_LOAD_KEY );

				// type_data maps each type_revision_id to ten position values. ChangeScoutTarget
				// looks these up by a character's "type", so every type used there must appear
				// here.
				Dictionary<string, System.Object> typeDataList = ret_data[ "type_data" ] as Dictionary<string, System.Object>;
				foreach ( string key in typeDataList.Keys ){
					Dictionary<string, System.Object> typedata = typeDataList[key] as Dictionary<string, System.Object>;
					string type_revision_id = typedata[ "type_revision_id" ].ToString();
					// position1..position10 go to indexes 0..9 in that order.
					int[] proper = new int[10];
					proper[0] = int.Parse ( typedata[ "position1" ].ToString() );
					proper[1] = int.Parse ( typedata[ "position2" ].ToString() );
					proper[2] = int.Parse ( typedata[ "position3" ].ToString() );
					proper[3] = int.Parse ( typedata[ "position4" ].ToString() );
					proper[4] = int.Parse ( typedata[ "position5" ].ToString() );	
					proper[5] = int.Parse ( typedata[ "position6" ].ToString() );
					proper[6] = int.Parse ( typedata[ "position7" ].ToString() );
					proper[7] = int.Parse ( typedata[ "position8" ].ToString() );
					proper[8] = int.Parse ( typedata[ "position9" ].ToString() );
					proper[9] = int.Parse ( typedata[ "position10" ].ToString() );
					_typeData.Add ( type_revision_id , proper );
				}
				
				GameLib.GameMgr.GetInstance().StartLoad_CharaIcon();

				// Together with the asset group ASSET_LOAD_KEY, this flag gates IsStartSceneOK.
				_isLoadEnd = true;
			}

			AudioManager.LoadSe ( "se_0115" );
		}

		/**
		 * シーンの初期化
		 */
		public override void InitScene()
		{
			AdvertiseTapjoy.GetInstance().TrackEvent ( "vev" , "scout_first" , 1 );
			FadeManager.Instance._is_set_current_scene_name = false;

			// The pieces of the final result view start hidden; Decision turns them on.
			_chara.gameObject.SetActive( false );
			_fade.gameObject.SetActive ( false );

			_buttonFade.gameObject.SetActive( false );
			// The fade button appears only at the end of Decision. Its tap fades to white over 0.5
			// seconds, with gotoNextScene passed as the callback.
			_buttonFade.SetActionFunction( () => {
				_buttonFade.gameObject.SetActive ( false );
				_fade.gameObject.SetActive ( true );
				_fade.FadeOut ( new Color(1, 1, 1, 1) , 0.5f , this.gotoNextScene );
			} );

			_talk_scene.SetActive ( false );

			// Five slots, matching LOG_NUM, which ChangeScoutTarget overwrites as a ring buffer.
			// Because every slot starts at 0, candidate index 0 counts as already shown while any
			// slot still holds 0.
			for ( int i = 0 ; i < 5 ; i ++ ){
				this._scout_chara_id_log.Add ( 0 );
			}

			_shake_flg = false;

			// チュートリアルシーケンスの取得と更新を停止
			Singleton< SceneTutorialManager >.GetInstance().SetUpdateFlg( false );

			// ガチャ実行
			this.ExeScout();
		}
		
		// シーンの更新終了を確認できるようになったかどうか
		public override bool IsStartSceneOK()
		{
			GameLib.GameAssetMgr gamaMgr = Singleton< GameLib.GameAssetMgr >.GetInstance();
			// Both conditions are needed: the ScoutFirstSsp objects exist only after
			// onGetPHPResonse, and their Init in StartScene reads the loaded SSP assets.
			bool result = (gamaMgr.IsEndLoadAsset( ASSET_LOAD_KEY )) && _isLoadEnd;
			if( result ){
				return true;
			}

			return false;
		}
		

		/**
		 * シーンが始まる前にしたい事
		 */
		public override void Preparation()
		{
		}
		
		/**
		 * シーンが始まる直前にしたい事
		 */
		public override void StartBefore()
		{
		}
		
		/**
		 * シーンが始まった時にしたい事
		 */
		public override void StartScene()
		{
			// Checked because _buttonSkip may be unassigned; when it is set, a tap goes straight
			// to the result scene.
			if (_buttonSkip) {
				_buttonSkip.SetActionFunction ( () => {
					this.gotoNextScene();
				});
			}
			
			_no_push_obj.SetActive ( false );
			
			// When _ssp_1 ends, CallNextSspOn hides it (flag false), starts _ssp_2 and then calls
			// CallActiveStartBtn. SetEndFunc stores that function as the chained callback because
			// SetCallNextSspOnPlayEnd has already installed CallNextSspOn as the play-end handler.
			_ssp_1.Init ( "hinascout1" , gameObject.layer );
			_ssp_1.SetLoopNum ( 1 );
			_ssp_1.SetNextSsp ( _ssp_2 );
			_ssp_1.SetCallNextSspOnPlayEnd( false );
			_ssp_1.SetEndFunc( this.CallActiveStartBtn );

			_ssp_2.Init ( "hinascout2" , gameObject.layer );

			_ssp_1.SetPosZ ( 0.1f );
			_ssp_2.SetPosZ ( 1.0f );

			// A single view object shared by _ssp_3_3, _ssp_3_4 and _ssp_3_5; DestoryScene
			// destroys it.
			_ssp_view_obj = SSPUnit.CreateSSPViewObj( _ssp_view );
			_ssp_view_obj.transform.localPosition = Vector3.zero;

			// _ssp_3_3 is the animation played by Retry; its end runs EndClose, which hands over
			// to the shake.
			_ssp_3_3.Init ( "hinascout3_3" , gameObject.layer , _ssp_view_obj );
			_ssp_3_3.SetEndFunc ( this.EndClose );

			_ssp_3_4.Init ( "hinascout3_4" , gameObject.layer , _ssp_view_obj );
			// _ssp_3_4 is the shake; EndClose, EndShake and OnlyShake swap its end function while
			// the scene runs.
			_ssp_3_4.SetEndFunc ( this.EndShake );

			_ssp_3_5.Init ( "hinascout3_5" , gameObject.layer , _ssp_view_obj );

			_ssp_3_2.Init ( "hinascout3_2" , gameObject.layer );
			// The cut-in slot starts with a null texture until ChangeScoutTarget sets the picked
			// character's face.
			_ssp_3_2.SetTexture ( "cutin_player_00" , null );

			_ssp_3_3.SetPosZ ( 0.1f );
			_ssp_3_4.SetPosZ ( 0.1f );
			_ssp_3_5.SetPosZ ( 0.1f );

			_ssp_3_3.SetLoopNum ( 1 );
			_ssp_3_4.SetLoopNum ( 2 );
			_ssp_3_5.SetLoopNum ( 1 );

			_ssp_3_2.SetPosZ ( 1.0f );
			
			_ssp_4_1.Init ( "hinascout4_1" , gameObject.layer );
			_ssp_4_2.Init ( "hinascout4_2" , gameObject.layer );

			_ssp_4_1.SetPosZ ( 0.1f );
			_ssp_4_2.SetPosZ ( 1.0f );
			
			// Puts the scene in its intro state: only _ssp_1 is shown and playing.
			StartSsp();

			_buttonOK.gameObject.SetActive ( false );
			_buttonOK.SetActionFunction ( () => {
				_buttonOK.gameObject.SetActive ( false );
				_buttonRetry.gameObject.SetActive ( false );
				// Both buttons are hidden first, so neither can be pressed again while Decision's
				// request runs.
				StartCoroutine("Decision");
			});
				
			_buttonRetry.gameObject.SetActive ( false );
			_buttonRetry.SetActionFunction ( () => {
				Retry();
			});

			_buttonStart.gameObject.SetActive ( false );
			// Shown by CallActiveStartBtn after the intro ends. It switches to the cut-in and
			// shake animations, shows OK, Retry and the position panel, and calls EndShake
			// directly to pick the first candidate.
			_buttonStart.SetActionFunction ( () => {

				_no_push_obj.SetActive ( true );
				
				_ssp_3_2.SetActive ( true );
				_ssp_3_5.SetActive ( false );
				_ssp_3_3.SetActive ( false );
				_ssp_3_4.SetActive ( true );
				_ssp_1.SetActive ( false );
				_ssp_2.SetActive ( false );

				_buttonStart.gameObject.SetActive ( false );
				_buttonOK.gameObject.SetActive ( true );
				_buttonRetry.gameObject.SetActive ( true );

				_positionPanel.gameObject.SetActive ( true );

				this.EndShake( null );
			});
			
			_positionPanel.gameObject.SetActive ( false );

			AudioManager.PlayBgm ( "bgm_0008" );
		}
		
		/**
		 * スタートボタンを表示
		 */
		private bool CallActiveStartBtn( GameObject obj ){
			// Runs as _ssp_1's end function, after _ssp_2 has been started.
			_buttonStart.gameObject.SetActive ( true );
			return true;
		}
		
		/**
		 * 画像を変更
		 */
		private void ChangeScout()
		{
			// ChangeScoutTarget ignores calls made while an earlier run is still loading.
			this.StartCoroutine( "ChangeScoutTarget" );
		}

		/**
		 * 演出開始
		 */
		private void StartSsp()
		{
			_ssp_1.SetActive ( true );
			_ssp_2.SetActive ( false );
			_ssp_1.Play();
			
			_ssp_3_3.SetActive ( false );
			_ssp_3_4.SetActive ( false );
			_ssp_3_5.SetActive ( false );
			_ssp_3_2.SetActive ( false );
			
			SetActiveCharaDetail( false );
			
			_ssp_4_1.SetActive ( false );
			_ssp_4_2.SetActive ( false );
			
			_chara.gameObject.SetActive( false );
			_fade.gameObject.SetActive ( false );

			_buttonFade.gameObject.SetActive( false );

			_talk_scene.SetActive ( false );
		}
		
		/**
		 * 当たり判定
		 */
		private IEnumerator Decision()
		{

            // Owner-room tutorial progress is raised to READY only when that scene is listed and
            // has not yet reached READY; scout and ownerroom_v5 are set along with it.
            Dictionary<string, Dictionary<string, object>> scene_list = Singleton<SceneTutorialManager>.GetInstance().GetSceneList();
            if (scene_list.ContainsKey("ownerroom"))
            {
                GameLib.GameMgr gameMgr = GameLib.GameMgr.GetInstance();
                int tutorial_num = gameMgr.GetTutorialSceneNum("ownerroom");
                // チュートリアル未開始なら
                if (tutorial_num < (int)GameLib.GameMgr.TUTORIAL.READY)
                {
                    gameMgr.SetTutorialSceneNum("scout", (int)GameLib.GameMgr.TUTORIAL.READY);
                    gameMgr.SetTutorialSceneNum("ownerroom", (int)GameLib.GameMgr.TUTORIAL.READY);
                    gameMgr.SetTutorialSceneNum("ownerroom_v5", (int)GameLib.GameMgr.TUTORIAL.READY);
                }
            }

			Common.Log2("Decision", Common.LOG_LEVEL.LOG_UTAGE_LEVEL_1);
			GameLib.GameMgr	game_mgr = GameLib.GameMgr.GetInstance();

			HttpLoader _http_loader = new HttpLoader();
			// _scout_id is the list index chosen by ChangeScoutTarget, so the request sends the
			// character currently on screen.
			System.Collections.IDictionary chara_data = _chara_data_list[_scout_id.ToString()] as System.Collections.IDictionary;

			// リクエスト
			Dictionary<string, System.Object>	query1 = new Dictionary<string, System.Object>();
			query1[ "scout_id" ] = _playData._scout_id;
			query1[ "use_item_id" ] = _playData._useItemId;
			
			query1[ "chara_id" ] = chara_data[ "chara_id" ];
			query1[ "pose" ] = chara_data[ "pose" ];
			query1[ "costume" ] = chara_data[ "costume" ];
			query1[ "atari_flg" ] = chara_data[ "atari_flg" ];
			query1[ "rarity" ] = chara_data[ "rarity" ];
			
			_http_loader.Startup();
			_http_loader.AddRequest( "exe_first_scout", Common.GetWebServerURL( EXE_FIRST_SCOUT_URL ), query1, HttpRequest2.SIMPLE_MODE.NONE, true );
			_http_loader.StartRequest();
			
			while( _http_loader.IsCmpAll() == false ){ yield return 0; }
			
			// レスポンス
			Dictionary<string, System.Object> ret_data = _http_loader.GetResponceData( "exe_first_scout" );
			
			GameLib.ScoutResultData		scout_result_data = new GameLib.ScoutResultData();
			// The parsed result is stored on GameMgr, and SetCharaData then applies the character
			// gained.
			scout_result_data.InitMetaData( ret_data[ "scout_result_data" ] );
			game_mgr.ScoutResultData	= scout_result_data;
			
			// 獲得したキャラのデータ反映
			System.Collections.IDictionary get_chara_data		= ret_data[ "chara_data" ] as System.Collections.IDictionary;
			game_mgr.SetCharaData( get_chara_data, true );
			
			
			// 結果画面で必要なキャラ画像をロードリクエスト
			GameLib.GameAssetMgr	gaMgr = Singleton< GameLib.GameAssetMgr >.GetInstance();
			int chara_id = int.Parse( chara_data[ "chara_id" ].ToString() );
			int costume = int.Parse( chara_data[ "costume" ].ToString() );
			int pose = int.Parse( chara_data[ "pose" ].ToString() );
			gaMgr.StartLoadAsset_Chara( this, chara_id, pose, costume, ASSET_LOAD_KEY2 );
			// Waits for both the asset group ASSET_LOAD_KEY2 and GameMgr's own character loading
			// before the result view is shown.
			while( gaMgr.IsEndLoadAsset( ASSET_LOAD_KEY2 ) == false ){ yield return 0; }
			while( GameLib.GameMgr.GetInstance().IsLoading_Chara() ){ yield return 0; }

			// The tap-to-continue button appears only now, after the result has been stored.
			_buttonFade.gameObject.SetActive( true );

			_buttonOK.gameObject.SetActive ( false );
			_buttonRetry.gameObject.SetActive ( false );
			
			SetActiveCharaDetail( false );
			
			_ssp_3_2.SetActive ( false );
			_ssp_3_5.SetActive ( false );
			
			_ssp_4_2.SetActive ( true );
			_ssp_4_2.Play();
			_ssp_4_1.SetActive ( true );
			_ssp_4_1.Play();

			_chara.gameObject.SetActive ( true);
			_chara.SetChara ( chara_id , pose , costume , StdChara.FACE.BASIC );

			_talk_scene.SetActive ( true );
			
			if ( game_mgr.ScoutResultData != null ) {
				Common.Log2("Decision :  game_mgr.ScoutResultData  is not null", Common.LOG_LEVEL.LOG_UTAGE_LEVEL_1);
			}

			AudioManager.PlaySe ( "se_0115" );
			Common.Log2("Decision end", Common.LOG_LEVEL.LOG_UTAGE_LEVEL_1);
			
			yield break;
		}
		
		/**
		 * 再試行
		 */
		private void Retry()
		{
			// Hides the current reveal and plays the close animation; EndClose then leads into the
			// shake and a new pick. _no_push_obj stays on until ChangeScoutTarget finishes.
			_ssp_3_5.SetActive ( false );
			
			_ssp_3_3.SetActive ( true );
			_ssp_3_3.Play();
			
			_no_push_obj.SetActive ( true );
		}
		
		/**
		 * 閉じる　終了時
		 */
		private bool EndClose( GameObject obj )
		{
			_ssp_3_3.SetActive( false );
			_ssp_3_4.SetActive ( true );
			
			// The reset must come first: SetEndFunc replaces the play-end handler only when it is
			// null, so without the reset the previous handler would keep running.
			_ssp_3_4.ResetEndFunc();
			_ssp_3_4.SetEndFunc ( this.EndShake );
			// The shake plays two loops before its end runs EndShake.
			_ssp_3_4.SetLoopNum ( 2 );
			_ssp_3_4.Play();
			return true;
		}
		
		/**
		 * シェイク
		 */
		private bool EndShake( GameObject obj )
		{
			// Switches the shake's end function to OnlyShake, which keeps replaying it while
			// _shake_flg is true, that is, until ChangeScoutTarget has the next character ready.
			_ssp_3_4.ResetEndFunc();
			_ssp_3_4.SetEndFunc ( this.OnlyShake );
			_ssp_3_4.SetLoopNum ( 1 );
			_ssp_3_4.Play();
			
			// Set before ChangeScout, because ChangeScoutTarget clears it once the new character
			// is in place.
			_shake_flg = true;
			ChangeScout();
			return true;
		}
		
		/**
		 * シェイク　終了時フラグが立って無ければ終了
		 */
		private bool OnlyShake( GameObject obj )
		{
			// Once the pick is ready and the flag is clear, the shake is hidden. Otherwise it
			// replays with 100 loops, and this same handler runs again at its end.
			if ( ! _shake_flg ) {
				_ssp_3_4.SetActive ( false );
			}else{
				_ssp_3_4.SetLoopNum ( 100 );
				_ssp_3_4.Play();
			}
			return true;
		}

		/**
		 * 画像を変更　サブメソッド
		 */
		private IEnumerator ChangeScoutTarget()
		{
			// Guards against overlapping runs; a call made while a cut-in is still loading does
			// nothing.
			if ( this._isLoadFlag ) {
				yield break;
			}
			this._isLoadFlag = true;
			
			// Collects indexes 0..Count-1 of the character list that are not in the recent-pick
			// log. Example: with eight candidates and a log of 3,5,0,0,0, the candidates are
			// 1,2,4,6,7.
			List<int> next_scout_ids = new List<int> ();
			for ( int i = 0 ; i < _scout_chara_ids.Count ; i ++ ) {
				bool scout_chk = true;
				for ( int j = 0 ; j < this._scout_chara_id_log.Count ; j ++ ) {
					if ( this._scout_chara_id_log[j] == i ) {
						scout_chk = false;
						break;
					}
				}
				if ( scout_chk ) {
					next_scout_ids.Add ( i );
				}
			}
			
			// Random.Range with int arguments excludes the upper bound, so any collected index can
			// be chosen. The pick is written at _log_id, which wraps at LOG_NUM.
			_scout_id = next_scout_ids[ Random.Range( 0 , next_scout_ids.Count ) ];
			_scout_chara_id_log[ this._log_id ] = _scout_id;
			this._log_id ++;
			this._log_id %= LOG_NUM;
			
			System.Collections.IDictionary chara_data = _chara_data_list[_scout_id.ToString()] as System.Collections.IDictionary;

			GameLib.GameAssetMgr	gaMgr = Singleton< GameLib.GameAssetMgr >.GetInstance();
			int chara_id = int.Parse( chara_data[ "chara_id" ].ToString() );
			int costume = int.Parse( chara_data[ "costume" ].ToString() );
			int pose = int.Parse( chara_data[ "pose" ].ToString() );
			gaMgr.StartLoadAsset_CharaCutin(this, chara_id, pose, costume, ASSET_LOAD_KEY3);
			while( gaMgr.IsEndLoadAsset( ASSET_LOAD_KEY3 ) == false ){ yield return 0; }

			_message.SetName( chara_data[ "name" ].ToString() );
			_message.SetMessageText( chara_data["serif"].ToString() );

			string starStr = string.Empty;
			// The star count shown is rarity minus one, while the emblem receives the original
			// rarity. Example: rarity 4 with rarity_name X shows "★3(X)" and calls SetRarity(4,
			// 1).
			int rarity_starNum = int.Parse ( chara_data[ "rarity" ].ToString() ) - 1;
			starStr = "★" + rarity_starNum.ToString();

			string dispRarityText = string.Format ("{0:s}({1:s})" , starStr , chara_data[ "rarity_name" ].ToString() );

			_chara_name_text.SetText( chara_data[ "name" ].ToString() );
			_chara_cv_text.SetText( chara_data[ "voice_actor" ].ToString() );
			_chara_rarity_text.SetText ( dispRarityText );

			_chara_status_1_text.SetText( chara_data[ "stamina" ].ToString() );
			_chara_status_2_text.SetText( chara_data[ "shoot" ].ToString() );
			_chara_status_3_text.SetText( chara_data[ "dribble" ].ToString() );
			_chara_status_4_text.SetText( chara_data[ "pass" ].ToString() );
			_chara_status_5_text.SetText( chara_data[ "technic" ].ToString() );

			this._rarity_emblem.SetRarity ( int.Parse( rarity_starNum.ToString()) + 1 , 1 ); 

			// Throws if the character's type was not among the type_data keys parsed in
			// onGetPHPResonse.
			int[] proper = _typeData[chara_data[ "type" ].ToString()];
			_positionPanel.SetProper( proper );

			SetActiveCharaDetail(true);

			// The cut-in face loaded under ASSET_LOAD_KEY3 is placed into the cut-in slot of
			// _ssp_3_2.
			Texture2D face_texture = SpriteManager.SetSprite(Resource.GetPath(Resource.Type.CharaExtra, Resource.Kind.Cutin, chara_id, pose, costume), 0).texture;
			_ssp_3_2.SetTexture ( "cutin_player_00" , face_texture );

			// Clearing the flag stops OnlyShake from replaying. The shake is also hidden here
			// directly, and the reveal animation _ssp_3_5 plays.
			this._shake_flg = false;
			_ssp_3_4.SetActive ( false );
			_ssp_3_5.SetActive ( true );
			_ssp_3_5.Play();
			
			// Hides _no_push_obj again; _isLoadFlag is released last, so a new pick can start only
			// after everything above is done.
			StartUpdateText();
			this._isLoadFlag = false;			
		}
		
		
		/// <summary>
		/// Takes an ignored GameObject so it has the shape of an end function; here it is called
		/// directly.
		/// </summary>
		private bool StartUpdateText( GameObject obj = null )
		{
			_no_push_obj.SetActive ( false );
			return true;
		}
		
		/**
		 * キャラクターの情報表示のOn/Off
		 */
		private void SetActiveCharaDetail( bool active=true )
		{
			_chara_detail.SetActive( active );
		}
		
		/**
		 * ニクストシーンへ移動
		 */
		private void gotoNextScene()
		{
			_ssp_1.Delete();
			_ssp_2.Delete();
			_ssp_3_5.Delete();
			_ssp_3_2.Delete();
			_ssp_4_1.Delete();
			_ssp_4_2.Delete();

			// The SE loaded in onGetPHPResonse is stopped and unloaded before the scene change.
			AudioManager.StopSe ("se_0115");
			AudioManager.UnloadSe ("se_0115");				
			
			// ガチャ結果シーンへ遷移
			FadeManager.Instance.LoadLevel( "scout_result_0505", 0.2f, -0.2f );
		}
		
		/**
		 * シーン終了前にやっておきたい事を書く
		 */
		public override void StartEndScene()
		{
			// Completes one frame later; until then IsEndSceneOK returns false.
			this.StartCoroutine( this.EndSceneCoroutine() );
		}
		/**
		 * シーンを終了してOKか
		 */
		public override bool IsEndSceneOK()
		{
			return _end_scene_flg;
		}
		/**
		 * 閉じるコルーチン
		 */
		private IEnumerator EndSceneCoroutine()
		{
			_end_scene_flg = false;
			// 終了完了のフラグを立てる
			yield return null;
			_end_scene_flg = true;
		}
		
		/**
		* シーンを削除する時に行われる処理
		*/
		public override void DestoryScene()
		{
			// アセットの開放
			Object.DestroyObject(  _ssp_view_obj );
			// Releases GameMgr's character data and all three asset groups of this scene: SSP
			// animations, result character and cut-ins.
			GameLib.GameMgr.GetInstance().ReleaseChara();

			GameLib.GameAssetMgr	gaMng = Singleton< GameLib.GameAssetMgr >.GetInstance();
			gaMng.ReleaseAsset( ASSET_LOAD_KEY, false );
			gaMng.ReleaseAsset( ASSET_LOAD_KEY2, false );
			gaMng.ReleaseAsset( ASSET_LOAD_KEY3, false );
		}

		#endregion
		#endregion // memberMethod

		#region memberVariable
		#region privateConst
		/// <summary>
		/// All six refer to the same SSP asset; the prefab name given to Init selects the
		/// animation.
		/// </summary>
		private const string SSP_1_URL		= "ssp_hinascout";
		private const string SSP_2_URL		= "ssp_hinascout";
		private const string SSP_3_1_URL		= "ssp_hinascout";
		private const string SSP_3_2_URL		= "ssp_hinascout";
		private const string SSP_4_1_URL		= "ssp_hinascout";
		private const string SSP_4_2_URL		= "ssp_hinascout";
		
		public const string	EXE_FIRST_SCOUT_URL 	= "web/scout/exe_first_scout.php";							//!< ガチャ実行
		public const string	GET_FIRST_SCOUT_URL 	= "web/scout/get_first_scout.php";							//!< ガチャ実行

		/// <summary>
		/// Asset groups: KEY for the SSP animations, KEY2 for the result character, KEY3 for
		/// cut-ins. Each is waited on separately and released in DestoryScene.
		/// </summary>
		private const string ASSET_LOAD_KEY			= "ScoutFirstProduction";
		private const string ASSET_LOAD_KEY2			= "ScoutFirstProduction2";
		private const string ASSET_LOAD_KEY3			= "ScoutFirstProduction3";

		private const int TEXT_SPEED = 5;

		/// <summary>
		/// Size of the recent-pick ring buffer; it must match the five entries added in InitScene.
		/// </summary>
		private const int LOG_NUM = 5;
		#endregion // privateConst
		
		#region serializeField
		[SerializeField] private GameObject _ssp_view;
		[SerializeField] private ButtonAction _buttonSkip;

		#region 演出の所
		[SerializeField] private ButtonAction	_buttonStart = null;		//!< スタート
		[SerializeField] private ButtonAction	_buttonOK;					//!< OK
		[SerializeField] private ButtonAction	_buttonRetry = null;		//!< 再試行
		#endregion
		
		#region キャラ
		[SerializeField] private ButtonAction	_buttonFade = null;
		[SerializeField] private NaviChara _chara;						//!< ナビキャラ
		[SerializeField] private Adv.AdvMessage _message;				//!< ナビのメッセージ
		[SerializeField] private Adv.AdvFade _fade;						//!< フェード
		#endregion
		#region 会話画面
		[SerializeField] private GameObject	_talk_scene = null;
		#endregion
		#region キャラ詳細
		[SerializeField] private GameObject	_chara_detail = null;
		[SerializeField] private TextUnit	_chara_name_text = null;
		[SerializeField] private TextUnit	_chara_cv_text = null;
		[SerializeField] private TextUnit	_chara_rarity_text = null;
		[SerializeField] private TextUnit	_chara_status_1_text = null;
		[SerializeField] private TextUnit	_chara_status_2_text = null;
		[SerializeField] private TextUnit	_chara_status_3_text = null;
		[SerializeField] private TextUnit	_chara_status_4_text = null;
		[SerializeField] private TextUnit	_chara_status_5_text = null;
		#endregion
		
		#region ポジション
		[SerializeField] private PositionPanel _positionPanel;
		#endregion

		#region 星
		[SerializeField] private RarityEmblem _rarity_emblem;

		#endregion

		#region 補助
		[SerializeField] private GameObject _no_push_obj = null;
		#endregion
		#endregion // serializeField

		#region privateMember
		/// <summary>
		/// Next slot to overwrite in _scout_chara_id_log, kept in 0..LOG_NUM-1.
		/// </summary>
		private int _log_id;


		private bool _isLoadEnd;
		/// <summary>
		/// Index into _chara_data_list, used as its string key, and not a chara_id.
		/// </summary>
		private int _scout_id;

		private ScoutFirstSsp		_ssp_1;
		private ScoutFirstSsp		_ssp_2;

		private ScoutFirstSsp		_ssp_3_2;
		private ScoutFirstSsp		_ssp_3_3;
		private ScoutFirstSsp		_ssp_3_4;
		private ScoutFirstSsp		_ssp_3_5;

		private ScoutFirstSsp		_ssp_4_1;
		private ScoutFirstSsp		_ssp_4_2;
		
		/// <summary>
		/// Filled from the response; ChangeScoutTarget uses only its Count.
		/// </summary>
		private List<int> _scout_chara_ids = new List<int> ();
		private List<int> _scout_chara_id_log = new List<int>();

		private List<Texture2D>		 _chara_texs = new List<Texture2D>();
		/// <summary>
		/// Shared view for _ssp_3_3, _ssp_3_4 and _ssp_3_5.
		/// </summary>
		private GameObject	_ssp_view_obj;
		
		/// <summary>
		/// Maps type_revision_id to ten position values for the position panel.
		/// </summary>
		private Dictionary<string , int[]>	_typeData = new Dictionary<string , int[]>();
		
		private GameLib.ScoutPlayData	_playData;

		private GameObject					_touch_button;

		/// <summary>
		/// Response list keyed "0", "1", ..., read by ChangeScoutTarget and Decision.
		/// </summary>
		private System.Collections.IDictionary _chara_data_list;

		/// <summary>
		/// True while the shake should keep looping; EndShake sets it and ChangeScoutTarget clears
		/// it.
		/// </summary>
		private bool _shake_flg;

		/// <summary>
		/// Keeps ChangeScoutTarget from running twice at once.
		/// </summary>
		private bool _isLoadFlag = false;
		
		/// <summary>
		/// Read by IsEndSceneOK; EndSceneCoroutine sets it one frame after StartEndScene.
		/// </summary>
		private bool _end_scene_flg;
		#endregion
		#endregion // memberVariable
	}
}
