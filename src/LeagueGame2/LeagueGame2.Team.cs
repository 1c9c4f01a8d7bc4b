/*
 * Adds team-level match state and its display to the league match manager: character dialogue
 * cut-ins, the scoreboard clock and score, the player's special-action gauge, team strategy with
 * its map icons, the team list panel, and the event queue. Events are queued with PushEvent or
 * UnshiftEvent and taken from the front by tmp_EventProc_Coroutine. That coroutine runs each event
 * through tmp_Update_GameProc_Event, which loads resources, plays demos, saves and takes user
 * input in a fixed order, and then advances the turn and redraws the scoreboard. Scores,
 * special-action points and the strategy live in shared fields that the display methods read back
 * when they redraw.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using League;

namespace LeagueGame2
{
	public partial class LeagueGame2 : CommonManager{
		public LeagueDemoPlayer.DATA GetDemoData_fromDemoId( string demo_id ) {
			return _demo_data_mgr.GetDemoData_formDemoId( demo_id );
		}

		public LeagueDemoPlayer.DATA GetDemoData( string demo_name ) {
			return _demo_data_mgr.GetDemoData ( demo_name );
		}

		/**
		 * 指定のDemoデータの存在チェック
		 */
		public bool IsExistDemoData( string demo_name ) {
			// A demo counts as present when the demo data manager returns a non-null entry for the
			// name.
			LeagueDemoPlayer.DATA data = _demo_data_mgr.GetDemoData( demo_name );
			if( data == null ) {
				return false;
			}

			return true;
		}

		//
		// 自チーム名返却
		//
		public string GetMyTeamName() {
			// The team name comes from the league start response; an empty string is returned when
			// that response has no "team_name" key.
			if( _exe_start_league_res.ContainsKey( "team_name" ) ) {
				return _exe_start_league_res["team_name"].ToString();
			}

			return string.Empty;
		}

		//
		// 相手チーム名の返却
		//
		public string GetTargetTeamName() {
			// Null and empty stored names both come back as string.Empty, so callers never get
			// null.
			if( !string.IsNullOrEmpty(_league_game_data._target_team_name) ) {
				return _league_game_data._target_team_name;
			}

			return string.Empty;
		}

		//
		// キャラコメント関連
		//
		public void SetCharaCommentData( Dictionary<string, object> a_comment_data ) {
			// Slots are filled from index 0 upward in the order the dictionary yields its keys, so
			// each key's entry position depends on that order.
			int cnt = 0;
			foreach( string key in a_comment_data.Keys ) {
				Dictionary<string, object> data = a_comment_data[key] as Dictionary<string,object>;

				LeagueCommentData comment_data = new LeagueCommentData();
				comment_data.SetCommentData( data );

				_comment_data_ary[cnt] = comment_data;
				cnt++;
			}
		}

		/// <summary>
		/// Searches in two passes and returns null when neither pass finds a full set. The first
		/// pass wants an entry owned by chara that names target_chara exactly. The second falls
		/// back to generic entries (target id -1). Example: my id 3, target id 7. A (type, 3, 7)
		/// entry wins at once. Otherwise the generic entries (3,-1) and (7,-1) are combined, taking
		/// my_comment from the first and target_comment from the second.
		/// </summary>
		public Dictionary<string, string> GetCharaCommentData( int type_id, Chara chara, Chara target_chara ) {
			if( chara == null || target_chara == null ) {
				return null;
			}

			int my_chara_id = chara.GetCharaId();
			int target_chara_id = target_chara.GetCharaId();

			int _type_id;
			int _chara_id;
			int _target_chara_id;

			Dictionary<string, string> rtn_comment_data = new Dictionary<string, string>();
			List<LeagueCommentData> cmp_data = new List<LeagueCommentData>();
			// Narrows the candidates to entries of the requested type whose owner is either of the
			// two characters.
			for( int i = 0; i < _comment_data_ary.Count; i++ ) {
				_type_id = _comment_data_ary[i]._type_id;
				_chara_id = _comment_data_ary[i]._chara_id;

				if( type_id != _type_id ) {
					continue;
				}

				if( my_chara_id == _chara_id || target_chara_id == _chara_id ) {
					cmp_data.Add( _comment_data_ary[i] );
				}
			}

			foreach( LeagueCommentData comment_data in cmp_data ) {
				_target_chara_id = comment_data._target_chara_id;

				// An exact pairing needs chara as the owner and a specific target; generic owner
				// entries are skipped here so they are only used as a fallback.
				if( my_chara_id == comment_data._chara_id ) {
					if( _target_chara_id == -1 ) {
						continue;
					} else if( target_chara_id == _target_chara_id ) {
						rtn_comment_data["my_comment"] = comment_data._my_comment;
						rtn_comment_data["target_comment"] = comment_data._target_comment;
						rtn_comment_data["demo_id"] = comment_data._demo_id;
						return rtn_comment_data;
					}
				}
			}

			foreach( LeagueCommentData comment_data in cmp_data ) {
				if( comment_data._target_chara_id == -1 ) {
					// When a character faces itself, the first generic entry supplies both lines
					// at once.
					if( my_chara_id == target_chara_id ) {
						rtn_comment_data["my_comment"] = comment_data._my_comment;
						rtn_comment_data["target_comment"] = comment_data._target_comment;
						rtn_comment_data["demo_id"] = comment_data._demo_id;
						return rtn_comment_data;
					} else {
						// The owner and target halves can come from different entries. demo_id is
						// overwritten by whichever matching entry comes later, so the returned
						// demo id belongs to the last contributor.
						if( my_chara_id == comment_data._chara_id ) {
							rtn_comment_data["my_comment"] = comment_data._my_comment;
							rtn_comment_data["demo_id"] = comment_data._demo_id;
						}

						if( target_chara_id == comment_data._chara_id ) {
							rtn_comment_data["target_comment"] = comment_data._target_comment;
							rtn_comment_data["demo_id"] = comment_data._demo_id;
						}

						// A result is returned only once both comments and a demo id have been
						// collected; partial matches fall through and end in null.
						if( rtn_comment_data.ContainsKey( "my_comment" ) && 
							rtn_comment_data.ContainsKey( "target_comment" ) && 
							rtn_comment_data.ContainsKey( "demo_id" ) ) {
							return rtn_comment_data;
						}
					}
				}
			}

			return null;
		}

		public void PlayCharaComment(
			Chara chara,
			Chara target_chara,
			string my_msg,
			string target_msg,
			int time = 0
		) {
			// The cut-in object stays inactive while its sprites, textures and texts are replaced,
			// and it is shown again only at the end.
			_spTalkObj.SetActive( false );

			GameObject cntr = Common.GetFindGameObj_formPath( _spTalkObj, "Main Camera_SpTalk/ssp_view/AnimationCntr" );
			// The cut-in animation follows the current game speed rate, so it speeds up along with
			// the rest of the match.
			cntr.GetComponent<Animator>().speed = GetGameSpeedRate();

			GameObject chara1_obj = Common.GetFindGameObj_formPath( _spTalkObj, "Main Camera_SpTalk/ssp_view/AnimationCntr/1P_chara/1P_chara_motion/img" );
			GameObject chara2_obj = Common.GetFindGameObj_formPath( _spTalkObj, "Main Camera_SpTalk/ssp_view/AnimationCntr/2P_chara/2P_chara_motion/img" );

			SpriteRenderer chara1_sr	= chara1_obj.GetComponent<SpriteRenderer>();
			chara1_sr.sprite			= chara.GetCutInSprite();
			Texture2D chara1_tex2d		= chara1_sr.sprite.texture;
			// The first character's cut-in is cropped to a band that starts at y 280, spans the
			// full width and is half the texture height. For a 512×1024 texture that is the rect
			// (0, 280, 512, 512), with its pivot at 26% of the height. The second character's
			// sprite is used uncropped.
			Rect rect = new Rect( 
				0,
				280,
				chara1_tex2d.width,
				chara1_tex2d.height
			);
			Vector2 rate = new Vector2( 0.5f, 0.26f );

			rect.height *= 0.5f;
			Sprite chara1_sp = Sprite.Create(
				chara1_tex2d,
				rect,
				rate
			);
			chara1_sr.sprite = chara1_sp;

			SpriteRenderer chara2_sr = chara2_obj.GetComponent<SpriteRenderer>();
			chara2_sr.sprite = target_chara.GetCutInSprite();

			Texture effect_tex;
			string win_name = "effect_sptalk_pink";

			// ssp_view
			for( int i = 0; i < 2; i++ ) {
				GameObject win_obj;
				Chara tmp_chara;
				if( i == 0 ) {
					win_obj = Common.GetFindGameObj_formPath( _spTalkObj, "Main Camera_SpTalk/ssp_view/AnimationCntr/1P_chara/ssp_resize/effect_sptalk" );
					tmp_chara = chara;
				} else {
					win_obj = Common.GetFindGameObj_formPath( _spTalkObj, "Main Camera_SpTalk/ssp_view/AnimationCntr/2P_chara/ssp_resize/effect_sptalk" );
					tmp_chara = target_chara;
				}

				if( tmp_chara.IsEnemy() ) {
					effect_tex = GetEffectSpTalk( true );
				} else {
					effect_tex = GetEffectSpTalk( false );
				}

				SSPUnit.SetTexture( win_obj, win_name, effect_tex );
			}

			SetCharaCommentText( 0, my_msg );
			SetCharaCommentText( 1, target_msg );

			_spTalkObj.SetActive( true );
		}

		public bool IsActiveCharaComment() {
			return _spTalkObj.activeSelf;
		}

		public void HideCharaComment() {
			_spTalkObj.SetActive( false );
		}

		public void SetCharaCommentText( int no, string msg ) {
			string target_path = String.Empty;
			// Slot 0 writes the first character's message; any other number writes the second's. A
			// missing text object is ignored silently.
			if( no == 0 ) {
				target_path = "Main Camera_SpTalk/ssp_view/AnimationCntr/1P_chara/1P_message/motion_base/text_comment";
			} else {
				target_path = "Main Camera_SpTalk/ssp_view/AnimationCntr/2P_chara/2P_message/motion_base/text_comment";
			}

			GameObject text_obj = Common.GetFindGameObj_formPath( _spTalkObj, target_path );
			if( text_obj != null ) {
				TextUnit tu = text_obj.GetComponent<TextUnit>();
				tu.SetText2( msg, 0, false );
			}
		}

		public GameObject GetSpTalkObject() {
			return _spTalkObj;
		}
		//
		// キャラコメント関連　終
		//

		/*
		 * 指定キャラクター視点でのゴール中央地点の取得
		 */
		public Vector2 GetGoalCenterPos( Chara chara, int randam_pt_val = 0 ) {
			Vector2 goal_pos = GetGoalPos( chara );
			// Moves the goal point 50 units back along the character's goal direction; a positive
			// randam_pt_val then scatters the point randomly around it.
			goal_pos.x -= chara.GetGoalDir_X( 50 );

			if( randam_pt_val > 0 ) {
				goal_pos = GetRandamPoint( goal_pos, randam_pt_val );
			}

			return goal_pos;
		}

		/*
		 * デモデータをリストからランダムで取得
		 */
		public LeagueDemoPlayer.DATA GetDemoData_rand( string demo_name ) {
			List<LeagueDemoPlayer.DATA> demo_data_list = _demo_data_mgr.GetDemoDataList( demo_name );

			// An empty list gives null instead of an index into nothing.
			if( demo_data_list.Count <= 0 ) {
				return null;
			}

			int rnd = GetRandVal( 0, demo_data_list.Count );
			return demo_data_list[ rnd ];
		}

		/*
		 * 得点加算
		 */
		public void AddScore( bool is_enemy, int val, bool is_scoreboard_update = true ) {
			// Enemy points go to the 2P score and everyone else's to 1P. Passing false for
			// is_scoreboard_update lets several changes be shown by a single later redraw.
			if( is_enemy ) {
				SetScore2P( _score_2p + val );
			} else {
				SetScore1P( _score_1p + val );
			}

			if( is_scoreboard_update ) {
				Update_ScoreBoard();
			}
		}

		/*
		 * スコアボードの表示を更新する
		 */
		public void Update_ScoreBoard() {
			// 前半後半
			TextUnit	time_span	= Common.GetFindGameObj_formPath( _scorborad_time_obj, "text_beforeOrAfterHalf" ).GetComponent<TextUnit>();
			TextUnit	time		= Common.GetFindGameObj_formPath( _scorborad_time_obj, "text_time" ).GetComponent<TextUnit>();

			// The tutorial always shows the second-half label, whatever the actual half.
			if( _is_second_half || IsTutorial() ) {
				time_span.SetText( "後半", 0, false );
			} else {
				time_span.SetText( "前半", 0, false );
			}

			// 時刻
			int min = 192;
			// Each turn stands for 192 seconds of match time. Turn 5 gives 960 s, shown as
			// "16:00", and turn 13 gives 2496 s, shown as "41:36". From turn 14 on the clock is
			// fixed at "45:00" instead of the computed 44:48.
			int times = min * _turn_cnt;
			string time_str = string.Empty;
			if( _turn_cnt >= 14 ) {
				time_str = string.Format( "45:00\n" );
			} else {
				time_str = string.Format( "{0:D2}:{1:D2}\n", times / 60, times % 60 ); 
			}

			time.SetText( time_str, 0, false ); 

			// スコア
			TextUnit panelL_Name = Common.GetFindGameObj_formPath( _scorborad_L_obj, "text_score" ).GetComponent<TextUnit>();
			TextUnit panelR_Name = Common.GetFindGameObj_formPath( _scorborad_R_obj, "text_score" ).GetComponent<TextUnit>();

			TextUnit teamName_L = Common.GetFindGameObj_formPath( _scorborad_L_obj, "text_teamName" ).GetComponent<TextUnit>();
			TextUnit teamName_R = Common.GetFindGameObj_formPath( _scorborad_R_obj, "text_teamName" ).GetComponent<TextUnit>();

			string team_name_l;
			string team_name_r;
			// In the second half the panels swap sides, so the opponent's name and 2P score sit on
			// the left, matching the change of ends.
			if( _is_second_half ) {
				team_name_l = GetTargetTeamName();
				team_name_r = GetMyTeamName();

				panelL_Name.SetText( _score_2p.ToString(), 0, false );
				panelR_Name.SetText( _score_1p.ToString(), 0, false );
			} else {
				team_name_l = GetMyTeamName();
				team_name_r = GetTargetTeamName();

				panelL_Name.SetText( _score_1p.ToString(), 0, false );
				panelR_Name.SetText( _score_2p.ToString(), 0, false );
			}

			// Team names longer than three characters are cut to their first three for the narrow
			// scoreboard panels.
			if( team_name_l.Length > 3 ) {
				team_name_l = team_name_l.Substring( 0, 3 );
			}

			if( team_name_r.Length > 3 ) {
				team_name_r = team_name_r.Substring( 0, 3 );
			}

			teamName_R.SetText( team_name_r, 0, false );
			teamName_L.SetText( team_name_l, 0, false );
		}

		/*
		 * 得点取得
		 */
		public int GetScore( bool is_enemy ) {
			if( is_enemy ) {
				return _score_2p;
			}

			return _score_1p;
		}
		//
		// スコアボード関連　終
		//

		/*
		 * 右攻めか？ 
		 */
		public bool IsAtkRight() {
			return _is_atk_right;
		}

		/*
		 * 自チームの攻撃方向か？
		 */
		public bool IsDemoRev( Chara owner_chara ) {
			// Returns true when the owner's team is not on the right-attacking side. For enemy
			// owners this is the stored flag itself, and for player owners it is the flag
			// inverted.
			if( owner_chara.IsEnemy() ) {
				return _is_atk_right;
			} else {
				return !_is_atk_right;
			}
		}

		/*
		 * SPToKのエフェクトのテクスチャを取得する
		 */
		public Texture2D GetEffectSpTalk( bool is_enemy ) {
			if( is_enemy ) {
				return _spTalkEffectBlue;
			} else {
				return _spTalkEffectPink;
			}
		}

		//
		// イベント関連
		//
		public void PushEvent( EventNode node, int val_param1, Chara owner_chara, params Chara[] param_ary ) {
			// Startup runs before the fields are filled, and onStartup only after the node is in
			// the queue, so onStartup can rely on both the parameters and its queue position.
			node.Startup( this );

			node._owner_chara = owner_chara;
			node._val_param = val_param1;

			for( int i = 0; i < param_ary.Length; i++ ) {
				node._event_param_chara_list.Add( param_ary[i] );
			}

			_event_list.Add( node );

			node.onStartup();
		}

		/// <summary>
		/// Puts the node at the head of the queue so it is popped next. Unlike PushEvent it does
		/// not call onStartup.
		/// </summary>
		public void UnshiftEvent( EventNode node, int val_param1, Chara owner_chara, params Chara[] param_ary ) {
			node.Startup( this );

			node._owner_chara = owner_chara;
			node._val_param = val_param1;

			for( int i = 0; i < param_ary.Length; i++ ) {
				node._event_param_chara_list.Add( param_ary[i] );
			}

			_event_list.Insert( 0, node );
		}

		public void RemoveEvent( Type node_class_type ) {
			int i = 0;
			// Matches the exact runtime type, so subclasses are kept. The index only moves forward
			// when nothing is removed, which catches adjacent matches.
			while( i < _event_list.Count ) {
				EventNode node = _event_list[i];

				if( node.GetType() == node_class_type ) {
					_event_list.RemoveAt(i);
				} else {
					i++;
				}
			}
		}

		public void ClearEvent() {
			_event_list.Clear();
		}

		public EventNode PopEvent() {
			// Returns null on an empty queue; otherwise removes and returns the oldest front
			// entry.
			if( _event_list.Count <= 0 ) {
				return null;
			}

			EventNode node = _event_list[0];
			_event_list.RemoveAt (0);

			return node;
		}

		public bool IsEvent() {
			if( _event_list.Count > 0 ) {
				return true;
			}

			return false;
		}

		public bool IsEventPerformer( Chara chara ) {
			foreach( EventNode node in _event_list ) {
				if( node.IsTarget( chara ) ) {
					return true;
				}
			}

			return false;
		}
		// イベント関連　終

		//
		// sp投　
		//
		public void AddSPPoint( bool is_enemy, int val ) {
			// Only the player's points are tracked. They are kept between 0 and 700 and handed to
			// the gauge, while enemy additions are ignored.
			if( !is_enemy ) {
				_sp_point += val;
				Common.Clamp( ref _sp_point, 0, 700 );

				_sp_gauge.SetVal( _sp_point );
			}
		}

		public void AddSPPoint( Chara chara, int val ) {
			AddSPPoint( chara.IsEnemy(), val );
		}

		public void ApplyForceSPGauge() {
			// Sets the gauge to the stored points straight away and redraws it, instead of going
			// through the regular SetVal call.
			_sp_gauge.SetVal_force( _sp_point );
			_sp_gauge.UpdateGauge();
		}

		// 指定キャラにSPポイントをセットする
		public void SetSPPoint( Chara chara, int val ) {
			_sp_point = val;
		}

		// 互換性のためにこっちにSPポイント取ってくる関数だけ
		public int GetSPPoint( bool is_enemy ) {
			if( !is_enemy ) {
				return _sp_point;
			}

			// The enemy side is always reported as holding the 700 maximum.
			return 700;
		}

		public bool IsEnableSPAction2() {
			return _is_enable_sp_action;
		}

		public bool IsEnableSPAction( bool is_enemy = false ) {
			if( !is_enemy ) {
				return _is_enable_sp_action;
			}

			// The enemy's permission is decided by IsPercentTrue(10) on every call, so two calls
			// in a row can disagree.
			return IsPercentTrue( 10 );
		}

		public void SetEnableSPAction( bool enable ) {
			_is_enable_sp_action = enable;

			GameObject target = Common.GetFindGameObj_formPath( _sp_action_btn, "Skill On" );
			GameObject target2 = Common.GetFindGameObj_formPath( _sp_action_btn, "Skill Off" );

			// Only one of the "Skill On" and "Skill Off" button states is visible, and it follows
			// the new flag.
			if( _is_enable_sp_action ) {
				target.SetActive( true );
				target2.SetActive( false );
			} else {
				target.SetActive( false );
				target2.SetActive( true );
			}
		}
		// sp投　終

		//
		// 戦略
		//
		public TEAM_STRATEGY GetTeamStrategyNext( TEAM_STRATEGY a_strategy ) {
			// Steps the strategy up by one while its numeric value is below 2 and wraps back to
			// CENTRAL_BREAK_THROUGH from 2 upward.
			return ( (int)a_strategy >= 2 ) ? TEAM_STRATEGY.CENTRAL_BREAK_THROUGH : a_strategy + 1;
		}

		protected void SetMapStrategyIcon( TEAM_STRATEGY strategy ) {
			// Without both map bases the icons are left unchanged.
			if( _field_map_strategy_base_L == null ) {
				return;
			}

			if( _field_map_strategy_base_R == null ) {
				return;
			}

			// Every icon on both sides is hidden first, so at most one stays visible, on the side
			// the team attacks. A strategy outside the three handled cases leaves all of them
			// hidden.
			_field_map_strategy_front_L.SetActive( false );
			_field_map_strategy_side_L_lower.SetActive( false );
			_field_map_strategy_side_L_upper.SetActive( false );
			_field_map_strategy_front_R.SetActive( false );
			_field_map_strategy_side_R_lower.SetActive( false );
			_field_map_strategy_side_R_upper.SetActive( false );

			GameObject front;
			GameObject lower;
			GameObject upper;
			if( _is_atk_right ) {
				front = _field_map_strategy_front_R;
				lower = _field_map_strategy_side_R_lower;
				upper = _field_map_strategy_side_R_upper;
			} else {
				front = _field_map_strategy_front_L;
				lower = _field_map_strategy_side_L_lower;
				upper = _field_map_strategy_side_L_upper;
			}

			switch( strategy ) {
			case TEAM_STRATEGY.CENTRAL_BREAK_THROUGH:
				front.SetActive( true );
				break;

			case TEAM_STRATEGY.SIDE_ATTACK_UPPER:
				upper.SetActive( true );
				break;

			case TEAM_STRATEGY.SIDE_ATTACK_LOWER:
				lower.SetActive( true );
				break;
			}
		}

		public void SetTeamStrategy( TEAM_STRATEGY a_strategy, int team_id, bool a_force = false ) {
			// 敵は判定しない
			if( team_id != (int)TEAM_ID.TEAM_1P ) {
				_team_strategy_enemy = a_strategy;
				return;
			}

			// Re-selecting the current strategy does nothing unless forced; forcing redraws the
			// icon and button even when nothing changed.
			if( !a_force && _team_strategy == a_strategy ) {
				return;
			}

			SetMapStrategyIcon( a_strategy );

			// A forced call jumps straight to the strategy's still pose. Otherwise a transition
			// clip is chosen from the new strategy alone, and it assumes the cycle Front →
			// Sideupper → Sideunder → Front, the same order GetTeamStrategyNext steps through.
			switch( a_strategy ) {
			case TEAM_STRATEGY.CENTRAL_BREAK_THROUGH:
				if( a_force ) {
					Common.PlayAnim( _team_strategy_btn, "ToggleBtn_right--Front", false, 1.0f );
				} else {
					Common.PlayAnim( _team_strategy_btn, "ToggleBtn_right--SideunderToFront", false, 1.0f );
				}
				break;

			case TEAM_STRATEGY.SIDE_ATTACK_UPPER:
				if( a_force ) {
					Common.PlayAnim( _team_strategy_btn, "ToggleBtn_right--Sideupper", false, 1.0f );
				} else {
					Common.PlayAnim( _team_strategy_btn, "ToggleBtn_right--FrontToSideupper", false, 1.0f );
				}
				break;

			case TEAM_STRATEGY.SIDE_ATTACK_LOWER:
				if( a_force ) {
					Common.PlayAnim( _team_strategy_btn, "ToggleBtn_right--Sideunder", false, 1.0f );
				} else {
					Common.PlayAnim( _team_strategy_btn, "ToggleBtn_right--SideupperToSideunder", false, 1.0f );
				}
				break;
			}

			_team_strategy = a_strategy;
		}

		/*
		 * 現状のチーム戦略の取得
		 */
		public bool IsSideAttack() {
			// Outside semi-auto play mode the player team never counts as side-attacking, whatever
			// strategy is stored.
			if( !IsPlayMode_SemiAuto() ) {
				return false;
			}

			return IsSideAttack_fromStrategy( _team_strategy );
		}

		public TEAM_STRATEGY GetTeamStrategy( int team_id ) {
			if( team_id == (int)TEAM_ID.TEAM_1P ) {
				return _team_strategy;
			}
			return _team_strategy_enemy;
		}

		public static bool IsSideAttack_fromStrategy( TEAM_STRATEGY a_strategy ) {
			if( a_strategy == TEAM_STRATEGY.SIDE_ATTACK_UPPER || a_strategy == TEAM_STRATEGY.SIDE_ATTACK_LOWER ) {
				return true;
			}

			return false;
		}

		/*
		 * tmp
		 */
		protected void tmp_CreateCharaStrategy_SideAttack( TEAM_STRATEGY a_strategy ) {
			// Nothing is assigned in the tutorial, or when the ball holder is on the enemy team.
			if( IsTutorial() ) {
				return;
			}

			Chara chara = GetBallChara();

			if( chara.IsEnemy() ) {
				return;
			}

			bool is_upper = false;
			if( a_strategy == TEAM_STRATEGY.SIDE_ATTACK_UPPER ) {
				is_upper = true;
			}

			// The ball holder gets the side-attack node for the chosen flank; its teammates become
			// shooters below.
			chara.GetCharaAI().SetStrategy( new CharaAINode_SideAttack( is_upper ) );

			// 味方全体を操作していきたく無いのでこういう処理に
			Chara[] chara_ary = GetMyTeamAry( chara );
			int shooter_cnt = 0;
			for( int i = 0; i < chara_ary.Length; i++ ) {
				Chara target_chara = chara_ary[i];

				if( chara == target_chara ) {
					continue;
				}

				// Every forward other than the ball holder becomes a shooter.
				if( target_chara.GetPositionCategory() == POSITION_CATEGORY.FW ) {
					target_chara.GetCharaAI().SetStrategy( new CharaAINode_SideAttake_Shooter() );
					shooter_cnt++;
				}
			}

			// Midfielders are used only when no forward was assigned. The loop stops once the
			// count passes 2, so at most three midfielders are picked.
			if( shooter_cnt <= 0 ) {
				for( int i = 0; i < chara_ary.Length; i++ ) {
					Chara target_chara = chara_ary[i];

					if( chara == target_chara ) {
						continue;
					}

					if( target_chara.GetPositionCategory() == POSITION_CATEGORY.MF ) {
						target_chara.GetCharaAI().SetStrategy( new CharaAINode_SideAttake_Shooter() );
						shooter_cnt++;
						if( shooter_cnt > 2 ) {
							break;
						}
					}
				}
			}
		}

		protected void ClearCharaStrategy() {
			// Strategy nodes are cleared for both teams, not just the side that set them.
			Chara[] my_team = GetPlayerAry();
			foreach( Chara chara in my_team ) {
				chara.GetCharaAI().ClearStrategy();
			}

			Chara[] enemy_team = GetEnemyAry();
			foreach( Chara chara in enemy_team ) {
				chara.GetCharaAI().ClearStrategy();
			}
		}

		public Chara GetTargetTeamKeeper( Chara chara ) {
			Chara[] team = GetTargetTeamAry( chara );
			// Returns the first keeper in the opposing team's array, or null if it has none.
			for( int i = 0; i < team.Length; i++ ) {
				if( team[i].IsKeeper() ) {
					return team[i];
				}
			}

			return null;
		}

		public Chara GetMyTeamKeeper( Chara chara ) {
			Chara[] team = GetMyTeamAry( chara );
			for( int i = 0; i < team.Length; i++ ) {
				if( team[i].IsKeeper() ) {
					return team[i];
				}
			}

			return null;
		}

		public FormationData[] GetFormationPosAry_Test( bool is_right, bool is_enemy ) {
			Dictionary<string,object> team_data;
			if( is_enemy ) {
				team_data = _exe_start_league_res["target_formation_data"] as Dictionary<string,object>;
			} else {
				team_data = _exe_start_league_res["my_formation_data"] as Dictionary<string,object>;
			}

			// formation_id stays 0 when the formation data has no "formation_id" key.
			int formation_id = 0;
			if( team_data.ContainsKey( "formation_id" ) ) {
				formation_id = int.Parse( team_data["formation_id"].ToString() );
			}

			FormationData[] rtn = new FormationData[11];
			for( int i = 0; i < rtn.Length; i++ ) {
				// The order is reversed: "lpos1" fills index 10 and "lpos11" fills index 0.
				int idx = 11 - i - 1;
				string key = "lpos" + ( i + 1 );

				FormationData formation_data = new FormationData();
				formation_data.Set( team_data[key] as Dictionary<string,object> );
				formation_data.SetFormationId( formation_id );
				formation_data.StartupSetPos( is_right );

				rtn[idx] = formation_data;
			}

			return rtn;
		}

		// UIオブジェクト
		public GameObject GetMainUIObj() {
			return _main_ui;
		}

		public void SetActive_MainUI( bool value ) {
			_main_ui.SetActive( value );
			// Showing the main UI forces the current strategy to be applied again, so the toggle
			// button and map icon show its still state after being hidden.
			if( value ) {
				SetTeamStrategy( _team_strategy, (int)TEAM_ID.TEAM_1P, true );
			}
		}

		public GameObject GetBattleUIObj() {
			return _battle_ui;
		}

		public BattleUI GetBattleUIClass() {
			return _battle_ui.GetComponent<BattleUI>();
		}

		public GameObject GetSkillUIObj() {
			return _skill_ui;
		}

		public SkillUI GetSkillUIClass() {
			return _skill_ui.GetComponent<SkillUI>();
		}

		public void StartupTeamListPanel( GameObject base_list_ui, bool is_enemy, bool is_right_atk ) {
			GameObject my_team = Common.GetFindGameObj_formPath( base_list_ui, "_case_MyTeam" );
			GameObject enemy_team = Common.GetFindGameObj_formPath( base_list_ui, "_case_EnemyTeam" );
			GameObject base_pos = Common.GetFindGameObj_formPath( base_list_ui, "chara_list/base_pos" );
			GameObject close_obj = Common.GetFindGameObj_formPath( base_list_ui, "Close" );

			// Gauges from an earlier opening are removed first, so reopening the panel does not
			// add duplicates.
			Common.DeleteChildAll( base_pos );

			Chara[] chara_ary;
			if( is_enemy ) {
				my_team.SetActive( false );
				enemy_team.SetActive( true );
				chara_ary = GetEnemyAry();
			} else {
				my_team.SetActive( true );
				enemy_team.SetActive( false );
				chara_ary = GetPlayerAry();
			}

			for( int i = 0; i < chara_ary.Length; i++ ) {
				Chara chara = chara_ary[i];
			
				GameObject obj = CharaGauge.CreateCharaGaugeObj( this, chara, chara.GetIconSprite() );
				CharaGauge gague = obj.GetComponent<CharaGauge>();

				Vector2 pos = chara.GetFormationListPos();
				// When the team does not attack right, both coordinates are negated, turning the
				// layout 180 degrees to match the pitch.
				if( !is_right_atk ) {
					pos.x *= -1;
					pos.y *= -1;
				}

				obj.transform.SetParent( base_pos.transform );
				obj.transform.localPosition = pos;

				// Raises the sorting order of every renderer in the gauge by 600 so it draws above
				// the other UI.
				Common.SetOffsetOrder_All( obj, 600 );
				// Linking the gauge to its character lets ApplyTeamListChara refresh it later.
				chara.SetCharaGauge( gague );
			}

			close_obj.GetComponent<ButtonAction>().SetActionFunction( () => {
				base_list_ui.SetActive(false);
			} );
		}

		public void ApplyTeamListChara( bool is_enemy ) {
			Chara[] chara_ary;
			if( is_enemy ) {
				chara_ary = GetEnemyAry();
			} else {
				chara_ary = GetPlayerAry();
			}

			for( int i = 0; i < chara_ary.Length; i++ ) {
				Chara chara = chara_ary[i];

				CharaGauge gague = chara.GetCharaGauge();
				// Characters whose gauge was never created by StartupTeamListPanel are skipped.
				if( gague == null ) {
					continue;
				}

				gague.SetGaugeVal_fromChara( chara );
			}
		}

		/*
		 * 毎ターン毎の処理
		 */
		IEnumerator tmp_Update_GameProc_Event( EventNode event_node ) {
			Common.Log( "EventType:" + event_node.ToString() );

			AudioManager an = SingletonMonoBehaviour2<AudioManager>.GetInstance();
			an.DebugLog();

			Chara owner_chara = event_node.GetEventOwnerChara();
			List<Chara> chara2_ary = event_node.GetEventParamCharaList();

			// Command panels and UI are reset before each event, so choices from the previous
			// event do not carry over.
			_cmd_panel_mgr.Reset();
			_cmd_ui_mgr.Reset();

			event_node.StartupEvent();

			// Load Resource ( デモ開始前　)
			event_node.LoadStartDemoResource();

			// The loader is waited on only if the start-demo resources are not ready yet.
			if( !event_node.IsStartEvent() ) {
				yield return StartCoroutine( event_node.WaitLoadDemoResource() );
			}

			event_node.SetupDemoResource();

			// オート・早戻しとかはキャンセルになるので
			if( !event_node.IsCancel() ) {
				// デモ開始前のデモ再生
				yield return StartCoroutine( event_node.PlayEncountDemo() );
			}

			// セーブ
			if( !event_node.IsLoadStart() && event_node.IsTrySave() ) {
				// The save metadata records the turn, phase, half, and whether a non-enemy
				// character holds the ball, along with the event node itself.
				Chara ball_chara = GetBallChara();

				// セーブリトライ
				IDictionary meta_obj = CreateDictionary( _turn_cnt, _turn_phase_no, _is_second_half, ball_chara != null && !ball_chara.IsEnemy(), false, event_node );
				SendSaveData_forMetaObj( meta_obj, GetLeagueManId() );
			}

			// An event that overrides user input always runs its own input routine. Otherwise
			// input runs only when StartupUserInput left something on the command panel.
			if( event_node.IsUserInputCustomOverRide() ) {
				yield return StartCoroutine( event_node.ExeUserInput() );
				_cmd_ui_mgr.PrintSelectNode_Debug();

			} else {
				event_node.StartupUserInput();
				if( !_cmd_ui_mgr.IsPanelEmpty() ) {
					yield return StartCoroutine( event_node.ExeUserInput() );
				}

				_cmd_ui_mgr.PrintSelectNode_Debug();
			}

			// The event's outcome is resolved after input, and skill-demo resources are then
			// loaded and waited on in the same way as the start resources.
			event_node.ExeEvent();
			event_node.onStartupResultDemo();

			// Load Resource ( デモ開始前　)
			event_node.LoadStartDemoResource_skill();

			if( !event_node.IsStartResultDemo() ) {
				yield return StartCoroutine( event_node.WaitLoadDemoResource_skill() );
			}

			event_node.SetupDemoResource_skill();

			// 結果デモの再生
			if( !event_node.IsCancel() ) {
				yield return StartCoroutine( event_node.PlayResultDemo() );
			}

			// The event can ask for command nodes to be reset, with one character excluded, before
			// the commands and UI are cleared for the next event.
			if( event_node.IsReqCmdNodeClear() ) {
				ResetCmdNode( event_node.GetReqCmdNodeClear_ExclusionChara() );
			}

			_league_cmd.Clear();
			_cmd_ui_mgr.Clear();
		}

		void ClenupJointDemo() {
			// Ends any running joint demo command and drops the reference, so a second call does
			// nothing.
			if( _joint_demo != null ) {
				_joint_demo.EndDemoCmd();
				_joint_demo = null;
			}
		}

		/// <summary>
		/// Drains the event queue one event at a time. It stops when the queue is empty, a debug
		/// forced end is requested, or an end-check event finds the turn count at 14 or more, in
		/// which case the remaining events are discarded.
		/// </summary>
		IEnumerator tmp_EventProc_Coroutine() {
			// 複数ボールの所持者のチェックをやめる
			Chara ball_chara = GetBallChara();

			while( true ) {
				Update_GameSpeedRate();

				Chara tmp_ball_chara = GetBallChara();
				// The current holder's ball count goes up on every pass, including the last one
				// that finds the queue empty.
				if( tmp_ball_chara != null ) {
					tmp_ball_chara.AddBallGetCnt( 1 );
				}

				EventNode event_node = PopEvent();
				if( event_node == null ) {
					break;
				}

				// デバック　強制終了
				if( IsDebugForceEnd() ) {
					break;
				}

				// While the member change screen is open, the "ssp_view" group stays paused and
				// the loop waits one frame at a time; it resumes when the screen closes.
				while( _member_change.IsOpen() ) {
					if( !Pauser.IsPause( "ssp_view" ) ) {
						Pauser.Pause( "ssp_view", false, false );
					}

					yield return 0;
				}

				if( Pauser.IsPause( "ssp_view" ) ) {
					Pauser.Resume( "ssp_view" );
				}

				ClenupJointDemo();

				yield return StartCoroutine( tmp_Update_GameProc_Event( event_node ) );

				// メモリ占有が多いデモを削除
				if( _prev_event_que.Count >= 2 ) {
					EventNode tmp_prev_event = _prev_event_que.Dequeue();
					if( tmp_prev_event != null ) {
						tmp_prev_event.UnloadStartDemoResource();
					}
				}
				_prev_event_que.Enqueue( event_node );

				// ターンをすすめる
				if( event_node.IsReqNextTurn() ) {
					AddTurnCnt( 1 );
					Update_ScoreBoard();
				}

				if( event_node.IsReqEndCheck() ) {
					if( _turn_cnt >= 14 ) {
						SetForceEndFromEvent(true);
						ClearEvent();
						break;
					}
				}
			} // while

			if( _old_ball_chara != ball_chara ) {
				OnChangeBallChara( ball_chara );
				_old_ball_chara = ball_chara;
			}
		}

		IEnumerator tmp_InputGameSpeedSelect() {
			GameObject game_speed_select_obj = _game_speed_select;
			game_speed_select_obj.SetActive( true );

			// Both buttons set the game speed and end the wait; the selector stays on screen until
			// one is pressed.
			bool is_end = false;
			GameObject hi_speed_obj     = Common.GetFindGameObj_formPath( game_speed_select_obj, "speed_hi" );
			ButtonAction hi_speed_btn   = LeagueUtil.CreateButtonAction( hi_speed_obj, "se_0001" );

			GameObject noramal_speed_obj = Common.GetFindGameObj_formPath( game_speed_select_obj, "speed_normal" );
			ButtonAction noramal_speed_btn = LeagueUtil.CreateButtonAction( noramal_speed_obj, "se_0001" );

			hi_speed_btn.SetActionFunction( () => {
				is_end = true;
				SetGameSpeedRate( Def.GAME_SPEED_HI );
			} );

			noramal_speed_btn.SetActionFunction( () => {
				is_end = true;
				SetGameSpeedRate( Def.GAME_SPEED );
			} );

			while( !is_end ) {
				yield return null;
			}

			game_speed_select_obj.SetActive( false );
			// Waits one more frame after hiding the selector before the coroutine finishes.
			yield return null;
		}

		IEnumerator StartDemo_TimeHarryup() {
			LeagueDemoPlayer demo = new LeagueDemoPlayer();
			demo.Startup( this, _debug_panel_obj );
			demo.Setup( "harryup", false, "middle", 20, gameObject.layer );
			demo.PlayDemo();

			// The new demo replaces any current one, and the coroutine waits frame by frame until
			// it reports that it has ended.
			ClearNowDemo(false);
			SetNowDemo(demo);

			while( !demo.IsEnd() ) {
				yield return null;
			}
		}
	}
}
