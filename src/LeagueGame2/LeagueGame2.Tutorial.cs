/*
 * Runs a scripted tutorial match as coroutines. Update_GameProc_tutorial places the players, plays
 * demos and sprite animations, and shows tutorial panels that pause play until a click. It then
 * pushes fixed events (input, encounter, dribble battle, shoot, goal), runs them through
 * tutorial_EventProc_Coroutine, and loads "league_result". While that runs,
 * Update_GameProc_tutorial2 moves characters each frame, but only while _tutorial_is_chara_move is
 * set. tutorial_SetCharaMove and tutorial_SetPause toggle that flag, so any open panel freezes the
 * field. These routines share _tutorial_base_obj, _now_tutorial_obj, _joint_demo and
 * _prev_event_que; the rest of the file holds uniform lookups and enums.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace LeagueGame2
{
	public partial class LeagueGame2 : CommonManager
	{
		/// <summary>
		/// Pairs a reference count with the _se_id string.
		/// </summary>
		private class SE_DATA
		{
			public int		_ref_cnt;
			public string	_se_id;
		}

		/// <summary>
		/// Wraps a LeagueDemoPlayer with a counter.
		/// </summary>
		private class DEMO_DEL_DATA
		{
			public int					cnt;
			public LeagueDemoPlayer		demo;

			/// <summary>
			/// The count starts at 1, so a newly wrapped demo counts as one reference.
			/// </summary>
			public DEMO_DEL_DATA( LeagueDemoPlayer a_demo )
			{
				demo	= a_demo;
				cnt		= 1;
			}
		}

		//  チュートリアル
		private IEnumerator						Update_GameProc_tutorial()
		{
			//  起動後初めてのフレームで読み込んだのでメモリ解放
			Resources.UnloadUnusedAssets();

            // Locks the game-speed control before any demo or animation starts.
            _game_speed_obj.SetEnableChanging(false);
			// GameObject.Find only returns active objects, so "tutorial_2" must be active in the
			// scene here or the next line throws.
			_tutorial_base_obj	= GameObject.Find( "tutorial_2" );
			_tutorial_base_obj.SetActive( true );

            
            //  まずはオブジェクトを非表示化
            Common.SetActive_OneChild( _tutorial_base_obj , false );
	
            // The kick-off pair goes to (525,340) and (525,390), and the first of them is given
            // the ball.
            ResetTeamPos( false );
			Chara[] start_chara_ary		= GetKickOffCharaAry( false );
			Vector2 center_pos			= new Vector2( 525, 340 );
			start_chara_ary[ 0 ].SetPos( center_pos );
			start_chara_ary[ 1 ].SetPos( center_pos.x , center_pos.y + 50 );
			SetBallChara( start_chara_ary[ 0 ] );
			
            //  まずはメンバー交代を禁止しないと苦しい
            _is_enable_member_change	= false;
            
            //  ディフェンスラインが下がるよう、前線に適当に目標座標設定
            int										i;
            // Each outfield player's target x is shifted by GetGoalDir_X(200); goalkeepers are
            // skipped and keep their target.
            for (	i = 0 ; i < _player_ary.Length ; i ++ )
            {
                Chara	tmp_chara	= _player_ary[ i ];
	
                if ( tmp_chara.GetPositionCategory() == POSITION_CATEGORY.GK )
                {
                    continue;
                }
	
                tmp_chara._target_pos.x	+= tmp_chara.GetGoalDir_X( 200 );
            }
	
            LeagueDemoPlayer		start_demo	= new LeagueDemoPlayer();
            start_demo.Startup( this , _debug_panel_obj );
            start_demo.Setup( "begin_kick_off" , ! _is_atk_right , "middle" , 20 , this.gameObject.layer );
            // Indexes 10 and 9 are used directly, so _player_ary must hold at least 11 players.
            start_demo.SetDemo_1P( new Chara[]{ _player_ary[ 10 ] , _player_ary[ 9 ] } );
            PlayDemo( start_demo );


            //  開始演出(call00)
            Chara		ball_chara	= GetBallChara();
            GameObject	tmp_start_obj	= GetSSP_Obj( "call00" );
            SSPUnit		start_ssp_unit	= new SSPUnit();
            start_ssp_unit.SeGroup	= SE_GROUP;
            start_ssp_unit.LoadFile_fromResourceObj( tmp_start_obj , false );
            start_ssp_unit._obj.transform.position	= Vector3.zero;

            start_ssp_unit.SetTextureAll( _demo_core_tex_ary );
            start_ssp_unit.SetPos_Z( -2 );
            start_ssp_unit.SetTextureAll( _demo_core_tex_ary );
            // The wait below is scaled by the same rate, e.g. a rate of 2 gives 1.8 / 2 = 0.9 s.
            start_ssp_unit.AnimationPlay( 0 , 1 , -1 , GetGameSpeedRate() );
            yield return new WaitForSeconds( 1.8f / GetGameSpeedRate() );

            //  テキスト表示
            tmp_StartTutorialObj( "t05-1" );
            yield return StartCoroutine( tmp_WaitKey_Coroutine() );
            tmp_EndTutorialObj();

            tmp_StartTutorialObj( "t05-2" );
            yield return StartCoroutine( tmp_WaitKey_Coroutine() );
            tmp_EndTutorialObj();
            
            //  起動演出
            start_demo	= new LeagueDemoPlayer();
			start_demo.Startup( this , _debug_panel_obj );
            start_demo.Setup( "kick_off" , IsDemoRev( _player_ary[ 10 ] ) , "middle" , 20 , this.gameObject.layer );
            start_demo.SetDemo_1P( new Chara[]{ _player_ary[ 10 ] , _player_ary[ 9 ] } );
            PlayDemo( start_demo );
            // Polls one frame at a time until the kick-off demo reports it has ended.
            while ( ! start_demo.IsEnd() )
            {
                yield return null;
            }

            //  ドリブルデモプレイヤー
            tutorial_SetCharaMove( true );
			// Starts the looping dribble demo for the current ball holder, which is kept in
			// _joint_demo until ClenupJointDemo removes it.
			tmp_PlayDribbleJointDemo();
			AddTurnCnt( 3 );

            // Unlike the 1.8 s wait above, this wait is not scaled by the game speed rate.
            yield return new WaitForSeconds( 0.5f );
            start_ssp_unit.Delete();
            tutorial_SetCharaMove( false );
            
            
			ClenupJointDemo();
			// The ball holder is read again because play ran with movement on since the earlier
			// read.
			ball_chara	= GetBallChara();
            
            
            //  沸いたところでポーズ
			tutorial_SetCharaMove( false );


            //  ボール相手のスタート位置まで移動したのでInputイベントを起動
            PushEvent( new EventNode_Input_tutorial() , 0 , ball_chara , new Chara[ 0 ] );
            // Pops and runs one queued event, then clears the rest of the queue.
            yield return StartCoroutine( tutorial_EventProc_Coroutine( 1 ) );
            
            
            //  ドリブルデモプレイヤー
            tutorial_SetCharaMove( true );
			tmp_PlayDribbleJointDemo();
			AddTurnCnt( 3 );

            yield return new WaitForSeconds( 0.5f );
            tutorial_SetCharaMove( false );

            
            //  沸いたところでポーズ
			PushEvent( new EventNode_Encount_tutorial() , 0 , ball_chara , new Chara[ 1 ]{ _enemy_ary[ 9 ] } );
            yield return StartCoroutine( tutorial_EventProc_Coroutine( 1 ) );

            // Both commands are set after the encounter and before the battle event, so the battle
            // runs with these fixed choices.
            ball_chara.SetCmdNode( new CmdNode_Dribble( "dribble_btl" , "ドリブル突破" , -1 ) );
            _enemy_ary[ 9 ].SetCmdNode( new CmdNode_Sliding( "sliding" , "スライディング" , -1 ) );

            //  EventNode_DlibbleBtlが、まだ接敵中だと見なされてしまうので、ここでは必ず1Fスキップ
			PushEvent( new EventNode_DlibbleBtl() , 0 , ball_chara , new Chara[ 1 ]{ _enemy_ary[ 9 ] } );
			yield return StartCoroutine( tutorial_EventProc_Coroutine( 1 ) );
			
			
			tutorial_SetCharaMove( true );
			
			
	        //  ドリブルデモプレイヤー
            tmp_PlayDribbleJointDemo();
			AddTurnCnt( 3 );
            yield return new WaitForSeconds( 0.5f );

            tutorial_SetCharaMove( false );
			// Places the ball holder at 80% of its shoot range back from x 1050, e.g. a range of
			// 300 gives x = 810.
			ball_chara.SetPos( 1050 - ball_chara.GetShootRange() * 0.8f , 340 );

            //  シュート位置に移動したのでInputイベントを起動
            EventNode_Input_tutorial2    input_node    = new EventNode_Input_tutorial2();
            PushEvent( input_node , 0 , ball_chara , new Chara[ 0 ] );
            // Not yielded on, so panels t05-7 to t05-12 below play while this event is still in
            // progress.
            StartCoroutine( tutorial_EventProc_Coroutine( 1 ) );

			yield return StartCoroutine( StartTutorialObj_AndWait( "t05-7" ) );

			//  メンバー交代の説明
			_is_enable_member_change	= true;
			ButtonAction		btn_act		= Common.GetFindGameObj_formPath( _main_ui , "Footer/FieldMap/touchArea_left" ).GetComponent< ButtonAction >();
			// After the panel is dismissed, ClickAction_tutorial runs on the left touch area's
			// button.
			yield return StartCoroutine( StartTutorialObj_AndWait( "t05-8" , btn_act ) );
			yield return StartCoroutine( StartTutorialObj_AndWait( "t05-9" ) );
			// Waits a fixed 1.0 s before the panel starts accepting a dismissing click.
			yield return StartCoroutine( StartTutorialObj_AndWait( "t05-10" , null , 1.0f ) );
			yield return StartCoroutine( StartTutorialObj_AndWait( "t05-11" ) );

			GameObject			member_change_close_obj	= Common.GetFindGameObj( _member_change.gameObject , "Close" );
			ButtonAction		member_change_close_btn	= member_change_close_obj.GetComponent< ButtonAction >();
			yield return StartCoroutine( StartTutorialObj_AndWait( "t05-12" , member_change_close_btn ) );
			_is_enable_member_change	= false;

			//  シュートコマンド入力
			input_node.StartTutorial();
			// Waits a frame at a time until IsEvent() reports true before pushing the shoot event.
			while ( ! IsEvent() )
			{
				yield return null;
			}

	        //  ボールが飛んでくる
	        PushEvent( new EventNode_Shoot() , 0 , ball_chara , new Chara[ 0 ] );
	        // Runs up to three queued events, stopping early if the queue empties.
	        yield return StartCoroutine( tutorial_EventProc_Coroutine( 3 ) );

			// The turn count is forced to 14 and shown before the goal scene.
			SetTurnCnt( 14 );
			Update_ScoreBoard();

	        //  ゴールを決めたので得点シーンが走る
	        PushEvent( new EventNode_Goal() , 0 , ball_chara , new Chara[ 0 ] );
	        yield return StartCoroutine( tutorial_EventProc_Coroutine( 1 ) );
			
			
			//  終了画面起動
			LeagueDemoPlayer		end_demo	= new LeagueDemoPlayer();
			end_demo.Startup( this , _debug_panel_obj );
			end_demo.Setup( "game_end" , false , "middle" , 20 , this.gameObject.layer );
            PlayDemo( end_demo );

            GameObject	src_obj2	= GetSSP_Obj( "display_kmfbk" );
            SSPUnit		ssp_unit2	= new SSPUnit();
			ssp_unit2.SeGroup	= SE_GROUP;
			ssp_unit2.LoadFile_fromResourceObj( src_obj2 , false );
			ssp_unit2._obj.transform.position	= Vector3.zero;

			ssp_unit2.SetTextureAll( _demo_core_tex_ary );
			ssp_unit2.SetPos_Z( -2 );
			// Plays with the second argument 0, while call01 below uses 1.
			ssp_unit2.AnimationPlay( 0 , 0 , -1 , GetGameSpeedRate() );

			GameObject	src_obj3	= GetSSP_Obj( "call01" );
			SSPUnit		ssp_unit3	= new SSPUnit();
			ssp_unit3.SeGroup	= SE_GROUP;
			ssp_unit3.LoadFile_fromResourceObj( src_obj3 , false );
			ssp_unit3._obj.transform.position	= Vector3.zero;

			ssp_unit3.SetTextureAll( _demo_core_tex_ary );
			// Set at -2.1 so call01 sits at a different depth from the display unit at -2.
			ssp_unit3.SetPos_Z( -2.1f );
			ssp_unit3.AnimationPlay( 0 , 1 , -1 , GetGameSpeedRate() );
			
			SetScore( true );
			// A fixed 5 s hold, not scaled by the game speed rate.
			yield return new WaitForSeconds( 5.0f );
			
			// Demos and both sprite units are removed before the scene change.
			ClearNowDemo();
			
			ssp_unit2.Delete();
			ssp_unit3.Delete();
			
			//  チュートリアル終了なのでクイックスタートを抜ける
			Singleton< OpeningTutorial >.GetInstance().SetStartOpeningStep( OpeningTutorial.OpeningTutorialStep.InGame );
			FadeManager.Instance.LoadLevel( "league_result" , 0.2f , -0.2f );
		}

		//  チュートリアル(旧)
		private IEnumerator						Update_GameProc_tutorial_old()
		{
			// Unlike the newer routine, this one does not activate the root or hide its children.
			_tutorial_base_obj	= GameObject.Find( "tutorial_1" );
			
			ResetTeamPos( false );
			// Yields one frame after resetting positions before the first demo.
			yield return null;
			
            LeagueDemoPlayer		start_demo	= new LeagueDemoPlayer();
            start_demo.Startup( this , _debug_panel_obj );
            start_demo.Setup( "begin_kick_off" , ! _is_atk_right , "middle" , 20 , this.gameObject.layer );
            start_demo.SetDemo_1P( new Chara[]{ _player_ary[ 10 ] , _player_ary[ 9 ] } );
            PlayDemo( start_demo );

            //  開始演出(call00)
            GameObject	tmp_start_obj	= GetSSP_Obj( "call00" );
            SSPUnit		start_ssp_unit	= new SSPUnit();
            start_ssp_unit.SeGroup	= SE_GROUP;
            start_ssp_unit.LoadFile_fromResourceObj( tmp_start_obj , false );
            start_ssp_unit._obj.transform.position	= Vector3.zero;
            
			start_ssp_unit.SetTextureAll( _demo_core_tex_ary );
            start_ssp_unit.SetPos_Z( -2 );
			start_ssp_unit.SetTextureAll( _demo_core_tex_ary );
			start_ssp_unit.AnimationPlay( 0 , 1 , -1 , GetGameSpeedRate() );

            //  起動後待機
            for ( int i = 0 ; i < 54 ; i ++ )
            {
                yield return null;
            }
            
            
            //  起動演出
            start_demo	= new LeagueDemoPlayer();
			start_demo.Startup( this , _debug_panel_obj );
            start_demo.Setup( "kick_off" , IsDemoRev( _player_ary[ 10 ] ) , "middle" , 20 , this.gameObject.layer );
            start_demo.SetDemo_1P( new Chara[]{ _player_ary[ 10 ] , _player_ary[ 9 ] } );
            PlayDemo( start_demo );
            while ( ! start_demo.IsEnd() )
            {
                yield return null;
            }

            //  ドリブルデモプレイヤー
            tutorial_SetCharaMove( true );
			tmp_PlayDribbleJointDemo();
			yield return new WaitForSeconds( 2.0f );
			
			// This read is replaced after ClenupJointDemo below.
			Chara ball_chara	= GetBallChara();
            start_ssp_unit.Delete();
            tmp_StartTutorialObj( "t05-1" );
            yield return StartCoroutine( tmp_WaitKey_Coroutine() );
            tmp_EndTutorialObj();
            
			ClenupJointDemo();
			ball_chara	= GetBallChara();


            //  沸いたところでポーズ
			tutorial_SetCharaMove( false );
			PushEvent( new EventNode_Encount() , 0 , ball_chara , new Chara[ 1 ]{ _enemy_ary[ 9 ] } );
            yield return StartCoroutine( tutorial_EventProc_Coroutine( 1 ) );

            ball_chara.SetCmdNode( new CmdNode_Dribble( "dribble_btl" , "ドリブル突破" , -1 ) );
            _enemy_ary[ 9 ].SetCmdNode( new CmdNode_Sliding( "sliding" , "スライディング" , -1 ) );

            //  EventNode_DlibbleBtlが、まだ接敵中だと見なされてしまうので、ここでは必ず1Fスキップ
			PushEvent( new EventNode_DlibbleBtl() , 0 , ball_chara , new Chara[ 1 ]{ _enemy_ary[ 9 ] } );
			yield return StartCoroutine( tutorial_EventProc_Coroutine( 1 ) );
			
			
	        //  ドリブルデモプレイヤー
            tmp_PlayDribbleJointDemo();
			yield return new WaitForSeconds( 1.0f );


            tmp_StartTutorialObj( "t05-2" );
            yield return StartCoroutine( tmp_WaitKey_Coroutine() );
            tmp_EndTutorialObj();
            
            tmp_StartTutorialObj( "t05-3" );
            yield return StartCoroutine( tmp_WaitKey_Coroutine() );
            tmp_EndTutorialObj();

            tmp_StartTutorialObj( "t05-4" );
            yield return StartCoroutine( tmp_WaitKey_Coroutine() );
            tmp_EndTutorialObj();
            
            tmp_StartTutorialObj( "t05-5" );
            yield return StartCoroutine( tmp_WaitKey_Coroutine() );
            tmp_EndTutorialObj();

            
            //  シュートコマンド入力
			AddSPPoint( false , 700 );
			ApplyForceSPGauge();
			SetEnableSPAction( true );
			yield return new WaitForSeconds( 1.0f );
			
	        //  飛んできたところでポーズ
	        ball_chara				= GetBallChara();
	        tutorial_SetCharaMove( false );

			// The shoot command wraps the holder's SP shoot skill, with an empty id and the label
			// "dummy".
			SkillDataActive			skill		= ball_chara.GetSkill_SP_Shoot( false , true );
			CmdNode_Skill			shoot_node	= new CmdNode_Skill( string.Empty , "dummy" , -1 , ball_chara , skill );
	        ball_chara.SetCmdNode( shoot_node );

			SetEnableSPAction( true );

			// The joint demo is removed before the shoot event is pushed.
			ClenupJointDemo();

	        //  ボールが飛んでくる
	        PushEvent( new EventNode_Shoot() , 0 , ball_chara , new Chara[ 0 ] );
	        yield return StartCoroutine( tutorial_EventProc_Coroutine( 3 ) );

	        //  ゴールを決めたので得点シーンが走る
	        PushEvent( new EventNode_Goal() , 0 , ball_chara , new Chara[ 0 ] );
	        yield return StartCoroutine( tutorial_EventProc_Coroutine( 1 ) );


			//  終了画面起動
			LeagueDemoPlayer		end_demo	= new LeagueDemoPlayer();
			end_demo.Startup( this , _debug_panel_obj );
			end_demo.Setup( "game_end" , false , "middle" , 20 , this.gameObject.layer );
            PlayDemo( end_demo );

            GameObject	src_obj2	= GetSSP_Obj( "display_kmfbk" );
            SSPUnit		ssp_unit2	= new SSPUnit();
			ssp_unit2.SeGroup	= SE_GROUP;
			ssp_unit2.LoadFile_fromResourceObj( src_obj2 , false );
			ssp_unit2._obj.transform.position	= Vector3.zero;

			ssp_unit2.SetTextureAll( _demo_core_tex_ary );
			ssp_unit2.SetPos_Z( -2 );
			ssp_unit2.AnimationPlay( 0 , 0 , -1 , GetGameSpeedRate() );

			GameObject	src_obj3	= GetSSP_Obj( "call01" );
			SSPUnit		ssp_unit3	= new SSPUnit();
			ssp_unit3.SeGroup	= SE_GROUP;
			ssp_unit3.LoadFile_fromResourceObj( src_obj3 , false );
			ssp_unit3._obj.transform.position	= Vector3.zero;

			ssp_unit3.SetTextureAll( _demo_core_tex_ary );
			ssp_unit3.SetPos_Z( -2.1f );
			ssp_unit3.AnimationPlay( 0 , 1 , -1 , GetGameSpeedRate() );
			
			SetScore( true );
			yield return new WaitForSeconds( 5.0f );
			
			ClearNowDemo();
			
			ssp_unit2.Delete();
			ssp_unit3.Delete();
			
			//  チュートリアル終了なのでクイックスタートを抜ける
			Singleton< OpeningTutorial >.GetInstance().SetStartOpeningStep( OpeningTutorial.OpeningTutorialStep.InGame );
			FadeManager.Instance.LoadLevel( "league_result" , 0.2f , -0.2f );
		}

		//  ゲーム進行処理(チュートリアル2)
        private IEnumerator Update_GameProc_tutorial2()
		{
			// Never ends on its own. Each frame it refreshes the scoreboard, and it moves
			// characters only while _tutorial_is_chara_move is true.
			while ( true )
			{
	            Update_ScoreBoard();
	
	            if ( _tutorial_is_chara_move )
	            {
	    			{
	    				//  味方と敵キャラの位置修正
	    				for ( int i = 0 ; i < _chara_list.Count ; i ++ )
	    				{
	    					// All characters take their pre-move step before either team AI
	    					// updates, so the AIs see the corrected positions.
	    					_chara_list[ i ].Update_PreMove();
	    				}
	    			}

	    			// Assumes _team_ai_ary holds one entry per team, two in all.
	    			for ( int i = 0 ; i < 2 ; i ++ )
					{
						_team_ai_ary[ i ].Update();
	                }
	    
	    			{
	    				//  味方と敵キャラの移動計算
	    				for ( int i = 0 ; i < _chara_list.Count ; i ++ )
	    				{
	    					// Movement is applied only after both AIs have updated.
	    					_chara_list[ i ].Update_Move( false );
	    				}
	    			}
		
		            // Cleared after the first moving frame; tutorial_SetCharaMove sets it true
		            // again on every toggle.
		            _is_first_move  = false;
	            }
	
				yield return null;
			}
		}
		
		/// <summary>
		/// Builds a looping "dribble_joint" demo for the current ball holder, flipped by IsDemoRev
		/// and textured with _demo_core_tex_ary. It plays the demo, adds one fan to the holder, and
		/// keeps it in _joint_demo so ClenupJointDemo can remove it.
		/// </summary>
		private void			tmp_PlayDribbleJointDemo()
		{
			Chara		chara;
			
			chara	= GetBallChara();
		
			LeagueDemoPlayer		demo;
			demo	= new LeagueDemoPlayer();
			demo.Startup( this , _debug_panel_obj );
			demo.Setup( "dribble_joint" , IsDemoRev( chara ) , "middle" , 20 , this.gameObject.layer );
			demo.SetMainLoop( true );
			demo.SetDemo_1P( new Chara[]{ chara } );
			demo.SetCoreTexture( _demo_core_tex_ary );
			
			PlayDemo( demo );
			
			chara.AddFan( 1 );
			
			_joint_demo	= demo;
		}

		//  ユニフォーム変換(自->敵)
		public int		GetCnvEnemyUniformId( int player_uniform_id )
		{
			for ( int i = 0 ; i < _enemy_uniform_map_data_m_list.Count ; i ++ )
			{
				EnemyUniformMapDataM	data	= _enemy_uniform_map_data_m_list[ i ];
				if ( data.GetUniformId() == player_uniform_id )
				{
					return					data.GetEnemyUniformId();
				}
			}
			
			return 3;
		}
		
		public UNIFORM_COLOR_TYPE			GetUniformColorType_Player()
		{
			return _player_uniform_color_type;
		}
		
		public UNIFORM_COLOR_TYPE			GetUniformColorType_Enemy()
		{
			return _enemy_uniform_color_type;
		}
		
		/// <summary>
		/// Picks the enemy or player colour type by the character's IsEnemy flag.
		/// </summary>
		public UNIFORM_COLOR_TYPE			GetUniformColorType( Chara chara )
		{
			if ( chara.IsEnemy() )
			{
				return GetUniformColorType_Enemy();
			}
			return GetUniformColorType_Player();
		}

        /// <summary>
        /// Gives the character its own team's colour type when building its uniform id string.
        /// </summary>
        public string						GetUniformId3_fromChara(Chara chara)
		{
			if ( chara.IsEnemy() )
			{
				return chara.GetUniformId3( _enemy_uniform_color_type );
			}
			return chara.GetUniformId3( _player_uniform_color_type );
		}
		
		/// <summary>
		/// Builds the default id from the player colour type with the fixed arguments false, 0 and
		/// 1.
		/// </summary>
		public string						GetDefUniformId3_Player()
		{
			return CharaUtil.CreateUniformId3( GetUniformColorType_Player() , false , 0 , 1 );
		}
		
		public string						GetDefUniformId3_Enemy()
		{
			return CharaUtil.CreateUniformId3( GetUniformColorType_Enemy() , false , 0 , 1 );
		}
		
		/// <summary>
		/// Picks the default id for the character's side and returns that uniform's textures from
		/// _chara_uniform3_mgr.
		/// </summary>
		public List< UnityEngine.Texture2D >		GetDefUniformTexList( Chara chara )
		{
			string				tmp_key;
			
			if ( chara.IsEnemy() )
			{
				tmp_key			= GetDefUniformId3_Enemy();
			}
			else
			{
				tmp_key			= GetDefUniformId3_Player();
			}
			CharaUniform3		tmp_uniform		= _chara_uniform3_mgr.GetCharaUniform( tmp_key );
			return tmp_uniform.GetTexList();
		}
	
		public enum COMMENTARY
		{
			IDX_1 ,
			IDX_2 ,
			/// <summary>
			/// Being last, NUM equals the count of entries before it, 2.
			/// </summary>
			NUM ,
		}
	
		public enum DEMO_PLAYER_MODE
	    {
	        NONE ,
	        DEMO_PLAYER ,
	        FATE_PLAYER ,
	    }
	
	    public enum LEAGUE_PLAY_MODE
	    {
	        MANUAL ,
	        SEMI_AUTO ,
	        TUTORIAL ,
	    }

	    // チーム（0:プレイヤー 1:敵）.
	    public enum TEAM_ID
	    {
	        TEAM_1P ,
	        TEAM_2P ,
	    }
	
        public enum UNIFORM_CORE_INDEX
        {
            PLAYER ,
            PLAYER_GK ,
            ENEMY ,
            ENEMY_GK ,
            /// <summary>
            /// Being last, NUM equals the count of entries before it, 4.
            /// </summary>
            NUM ,
        }

        /// <summary>
        /// Setting _is_first_move on every call means the next moving frame in
        /// Update_GameProc_tutorial2 sees it true.
        /// </summary>
        private void					tutorial_SetCharaMove( bool is_move )
		{
			_tutorial_is_chara_move	= is_move;
			_is_first_move			= true;
		}

		/// <summary>
		/// Finds the panel by path under _tutorial_base_obj, shows it, pauses the field and demo,
		/// and keeps it for tmp_EndTutorialObj.
		/// </summary>
		private void					tmp_StartTutorialObj( string obj_name )
		{
			GameObject			obj;
			
			obj		= Common.GetFindGameObj_formPath( _tutorial_base_obj , obj_name );
			obj.SetActive( true );
			tutorial_SetPause( true );
			_now_tutorial_obj	= obj;
		}
		
		/// <summary>
		/// Needs a panel started by tmp_StartTutorialObj or StartTutorialObj_AndWait, since it
		/// dereferences _now_tutorial_obj.
		/// </summary>
		private void					tmp_EndTutorialObj()
		{
			_now_tutorial_obj.SetActive( false );
			_now_tutorial_obj	= null;
			tutorial_SetPause( false );
		}
		
		/// <summary>
		/// Shows a panel and waits for dismissal. If the panel has a "mask/click" child, only that
		/// button ends the wait through the captured is_end flag; otherwise any left mouse release
		/// does. After dismissal it optionally runs act_btn, waits one more frame, then hides the
		/// panel and resumes play.
		/// </summary>
		public IEnumerator				StartTutorialObj_AndWait( string obj_name , ButtonAction act_btn = null , float fix_wait_sec = 0.0f )
		{
			GameObject			obj;
			
			bool				is_end	= false;
			
			obj		= Common.GetFindGameObj_formPath( _tutorial_base_obj , obj_name );
			
			GameObject			click_obj;
			
			click_obj		= Common.GetFindGameObj_formPath( obj , "mask/click" );
			if ( click_obj != null )
			{
				ButtonAction		btn = Common.Add_OR_GetComponent< ButtonAction >( click_obj );
				btn.SetActionFunction( () =>
				{
					is_end	= true;
				} );
			}
			
			obj.SetActive( true );
			tutorial_SetPause( true );
			_now_tutorial_obj	= obj;
			
			// Also true for the default 0, so the routine always yields at least once before
			// checking for clicks.
			if ( 0.0f <= fix_wait_sec )
			{
				yield return new WaitForSeconds( fix_wait_sec );
			}
			
			while ( true )
			{
				if ( click_obj == null )
				{
					if ( Input.GetMouseButtonUp( 0 ) )
					{
						break;
					}
				}
				else if ( is_end )
				{
					break;
				}
				
				yield return null;
			}
			
			if ( act_btn != null )
			{
				yield return StartCoroutine( ClickAction_tutorial( act_btn ) );
			}
			
			// The extra frame comes before the panel is hidden and movement resumes.
			yield return null;
			tmp_EndTutorialObj();
		}
		
		/// <summary>
		/// Pausing stops characters and the demo; unpausing always turns movement on, even if it
		/// was off before the pause.
		/// </summary>
		private void					tutorial_SetPause( bool enable )
		{
			if ( enable )
			{
				tutorial_SetCharaMove( false );
				PauseDemo( true );
			}
			else
			{
				tutorial_SetCharaMove( true );
				PauseDemo( false );
			}
		}

		/// <summary>
		/// Pops and runs up to exe_event_num events, clearing the joint demo before each one.
		/// _prev_event_que keeps the two most recent events: for events A, B and C it holds [A],
		/// then [A,B], then unloads A's start-demo resources and holds [B,C].
		/// </summary>
		private IEnumerator			tutorial_EventProc_Coroutine( int exe_event_num = 1 )
		{
			Chara		ball_chara	= GetBallChara();

			for ( int i = 0 ; i < exe_event_num ; i ++ )
			{
				EventNode	event_node	= PopEvent();
				// Stopping here with yield break also skips the ClearEvent call at the end.
				if ( event_node == null )
				{
					//  処理が無いので何もしないで終了する
					yield break;
				}
				
				//  各種ジョイントデモを削除
				ClenupJointDemo();
	
				//  イベント実行処理
				yield return StartCoroutine( tmp_Update_GameProc_Event( event_node ) );
	
				//  前々のイベントが走っていたら、ここでリソース解放をする
				if ( _prev_event_que.Count >= 2 )
				{
					EventNode	tmp_prev_event	= _prev_event_que.Dequeue();
					if ( tmp_prev_event != null )
					{
						tmp_prev_event.UnloadStartDemoResource();
					}
				}
				_prev_event_que.Enqueue( event_node );
			}

			ClearEvent();
		}
	}
}
