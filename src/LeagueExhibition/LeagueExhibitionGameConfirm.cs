/*
 * Runs the pre-match confirmation panel for an exhibition game. SetGameData fills in the player's
 * info, the team-cheer button, the selected opponent and the starting line-up, and tapping one of
 * the player's own line-up slots moves the captaincy through ChangeCaptainChara. Each captain
 * choice is written both to League.StdLeague's boost chara flag and to the
 * LeagueExhibitionManager. Each slot's animation depends on the team boost flag read from
 * League.StdLeague. Buying the team cheer goes through SetBoostLeagueGameParam, which posts to the
 * server in a coroutine and then plays the players' effect animation. ExpandStartingCharaList
 * builds the SSP animation units that Update later resumes or restarts per slot, and Destroy
 * releases them and stops Update.
 */
using UnityEngine;
using System.Collections;
using GameLib;

namespace LeagueExhibition {
	public class LeagueExhibitionGameConfirm : MonoBehaviour {

		[SerializeField] private GameObject _my_info_set;
		[SerializeField] private GameObject _captain_select_set;
		[SerializeField] private GameObject _team_cheer_set;
		[SerializeField] private GameObject _team_cheer_message;
		[SerializeField] private GameObject _game_start_set;
		[SerializeField] private GameObject   _starting_chara_parent;
		[SerializeField] private GameObject[] _starting_chara_list;
		[SerializeField] private GameObject _game_stating;
		[SerializeField] private GameObject _captain_select;
		[SerializeField] private GameObject _exhibition_set;
		[SerializeField] private ButtonAction _back_button;
		[SerializeField] private GameObject _button_front_mask;
		[SerializeField] private LeagueExhibitionCheerVenusHeartConfirm _cheer_venus_heart_confirm;
		
		/// <summary>
		/// Slot index of the captain in the line-up, or -1 while none has been found;
		/// SetStartingCharaList uses -1 to decide whether to fall back to a random captain.
		/// </summary>
		private int _captain_idx = -1;
		/// <summary>
		/// Indexed as [slot, (int)ANIMATION_TYPE] and allocated as 11 by 3 in
		/// ExpandStartingCharaList, so the line-up must stay within 11 slots and the animation enum
		/// values below 3.
		/// </summary>
		private SSPUnit[, ]        _starting_sd_chara;
		private GameObject[, ]     _starting_sd_chara_view;
		private Texture2D[]         _starting_face;
		private Texture2D[]         _starting_body;
		private ObjectIcon _target_captain_icon;

		/// <summary>
		/// Set by Destroy; once true, Update returns at once and no longer touches the released
		/// units.
		/// </summary>
		private bool _destroy_flg;
	
		public void SetGameData( ExhibitionMatchingData a_league_matching_data, int a_captain_idx = -1 ){

			// Lowers the input mask that the game-start button raises, so a rebuilt panel accepts
			// taps again.
			_button_front_mask.SetActive( false );

			SetMyInfo();
			
			SetCaptainSelect();
			
			SetTeamCheer();

			SetGameStart();
			
			// Reset before the line-up pass so the random-captain fallback runs only when no slot
			// is marked captain in this pass.
			_captain_idx = -1;
			SetStartingCharaList( a_captain_idx, true );

			_back_button.SetActive (false);

		}

		public void SetMyInfo(){

			Common.GetFindGameObj(_my_info_set, "_dytext_owner_name").GetComponent<TextUnit>().SetText( UserData.GetOwnerName() );
			Common.GetFindGameObj(_my_info_set, "_dytext_team_name").GetComponent<TextUnit>().SetText( UserData.GetTeamName() );
			Common.GetFindGameObj(_my_info_set, "_dytext_ownerlv").GetComponent<TextUnit>().SetText( UserData.GetOwnerLv().ToString() );
		}
		
		public void SetCaptainSelect(){

			_captain_select_set.SetActive( false );
			
		}

		public void SetTeamCheer(){

			// The heart cost is stored as a string constant and parsed; a non-numeric value makes
			// int.Parse throw FormatException here.
			int team_cheer_heart = int.Parse( Def.GetConstData( Def.USE_TOKEN_BOOST_TYPE_TEAM ) );
			
			Common.GetFindGameObj(_team_cheer_set, "_dytext_need_hearts").GetComponent<TextUnit>().SetText( Common.GetValueCommaStr( team_cheer_heart ) );

			//チーム応援済みだったら、チーム応援は表示しない
			if( int.Parse( League.StdLeague.GetBoostTeamFlg() ) >= 1 ){
				//チーム応援ポップアップは非表示
				_team_cheer_set.SetActive( false );
				//チーム応援済みメッセージを表示する
				_team_cheer_message.SetActive( true );
				//チーム応援ボタンを隠す
				((LeagueExhibitionManager)CommonManager.Instance).GetTokenButton().SetActive( false );
			}
			else{
				//購入金額が足りていなかったらグレースケール
				if( GameMgr.GetInstance().GetVirtualCurrancySum() < team_cheer_heart ){

					// When the player's currency is below the cost, the button is disabled and its
					// label greyed, and no tap action is assigned in this branch.
					_team_cheer_set.GetComponent<ButtonAction>()._invalid_flg = true;
						
					TextUnit dytext = Common.GetFindGameObj(_team_cheer_set, "_dytext_cheer1").GetComponent<TextUnit>();
					dytext.SetColor( new Color( 0.4f, 0.4f, 0.4f, 1.0f ) );
						
					_team_cheer_message.SetActive( false );
				}
				else {
					//チュートリアル中は無効にする
					bool have_tutorial = SceneTutorialManager.GetInstance().IsSceneHaveTutorial;
					// During a scene tutorial the button is disabled the same way even if the
					// player can afford it.
					if (have_tutorial) {
						_team_cheer_set.GetComponent<ButtonAction> ()._invalid_flg = true;
						
						TextUnit dytext = Common.GetFindGameObj (_team_cheer_set, "_dytext_cheer1").GetComponent<TextUnit> ();
						dytext.SetColor (new Color (0.4f, 0.4f, 0.4f, 1.0f));
					} else {//通常

						// A tap only opens the heart-spend confirmation; no currency is spent
						// here.
						_team_cheer_set.GetComponent<ButtonAction>().SetActionFunction( delegate(){
							Common.Log ("team cheer touched !!!!!!!");

							_cheer_venus_heart_confirm.SetCheerVenusHeartConfirmData();
							_cheer_venus_heart_confirm.On();
							
						});

					}
					//チーム応援済みメッセージは非表示にする
					_team_cheer_message.SetActive( false );
				}
			}

		}
		
		public void SetGameStart(){
			
			
			// The opponent is looked up by StdLeagueExhibition._select_exhibition_match_target; an
			// index outside the list makes the indexer throw.
			System.Collections.Generic.List<ExhibitionMatchingData> league_matching_data_list = StdLeagueExhibition.GetExhibitionMatchingDataList ();
			
			Common.GetFindGameObj( _game_start_set, "_dytext_owner_name" ).GetComponent<TextUnit>().SetText( league_matching_data_list[ StdLeagueExhibition._select_exhibition_match_target ]._target_name );
			
			Common.GetFindGameObj( _game_start_set, "_dytext_team_name" ).GetComponent<TextUnit>().SetText( league_matching_data_list[ StdLeagueExhibition._select_exhibition_match_target ]._target_team_name );

			
			// A level below 1 is shown as "??", e.g. _target_lv 0 shows ?? while 12 shows 12.
			Common.GetFindGameObj( _game_start_set, "_dytext_owner_lv" ).GetComponent<TextUnit>().SetText( league_matching_data_list[ StdLeagueExhibition._select_exhibition_match_target ]._target_lv >= 1 ? league_matching_data_list[ StdLeagueExhibition._select_exhibition_match_target ]._target_lv.ToString() : "??" );

			
			// The icon is instantiated only on the first call and reused afterwards; later calls
			// only refresh its contents through SetIcon.
			if( _target_captain_icon == null ){
				GameObject icon 	= Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
				_target_captain_icon	= icon.GetComponent<ObjectIcon>();
				_target_captain_icon.gameObject.transform.parent = _game_start_set.transform;
				_target_captain_icon.gameObject.transform.localPosition = new Vector3( 1.28f, 0.676f, 0.0f );
				_target_captain_icon.SetLayer("TopMenu", "middle", 301 );
			}
			
			_target_captain_icon.SetIcon(
				ObjectIcon.TYPE.CHARA,
				ObjectIcon.SIZE.SIZE_96,
				league_matching_data_list[ StdLeagueExhibition._select_exhibition_match_target ]._target_captain_id,
				league_matching_data_list[ StdLeagueExhibition._select_exhibition_match_target ]._target_captain_pose,
				league_matching_data_list[ StdLeagueExhibition._select_exhibition_match_target ]._target_captain_costume,
				ObjectIcon.FRAME.NOT_TOUCH
			);

			// Starting the game only raises the mask and moves the scene state to CAPTAIN_EFFECT;
			// no server request is made from this handler.
			Common.GetFindGameObj(_game_start_set, "btn_gamestart").GetComponent<ButtonAction>().SetActionFunction( delegate(){

				Common.Log ("game start touched !!!!!!!");

				//スタート演出中重複クリック防止
				_button_front_mask.SetActive( true );

				StdLeagueExhibition.SetLeagueSceneState( StdLeagueExhibition.SCENE_STATE.CAPTAIN_EFFECT );
				StdLeagueExhibition.SetLeagueSceneState2( StdLeagueExhibition.SCENE_STATE2.NONE );
				
			});
			
		}

		/// <summary>
		/// For each filled slot, loads the face texture and builds one SSP unit per animation type
		/// other than NONE, replacing any unit already in that cell, and leaves each unit paused so
		/// Update can release it after the slot's wait frames. Slots beyond the deck size are
		/// hidden.
		/// </summary>
		public void ExpandStartingCharaList(){
			
			// The three SSP sources are loaded once and shared by every slot.
			GameObject ssp_obj_run			= GameAssetMgr.GetInstance().Load2_ssp<GameObject>( "ssp_player_run1", "player_run1" );
			GameObject ssp_obj_jump1		= GameAssetMgr.GetInstance().Load2_ssp<GameObject>( "ssp_player_jump1", "player_jump1" );
			GameObject ssp_obj_jump2		= GameAssetMgr.GetInstance().Load2_ssp<GameObject>( "ssp_player_jump2", "player_jump2" );
			
			Deck2.DeckData deck_data = ((LeagueExhibitionManager)CommonManager.Instance).GetDeckData();
			
			StdChara.CharaDataEx[] chara_data_list = new StdChara.CharaDataEx[ deck_data._member_list.Count ];
			for( int i = 0; i < chara_data_list.Length; i ++ ){
			
				chara_data_list[i] = GameMgr.GetInstance().GetCharaData( deck_data._member_list[i] );
			}
			
			
			for( int i = 0; i < _starting_chara_list.Length; i ++ ){
				// i > Length - 1 means i >= deck size; with 9 members, slots 9 and 10 are hidden.
				if( i > chara_data_list.Length - 1 ){
					_starting_chara_list[i].SetActive( false );
					continue;
				}
				
				StdChara.CharaDataEx chara_data = chara_data_list[i];

				League.LeagueCharaSd csd 	= _starting_chara_list[i].GetComponent<League.LeagueCharaSd>();
				
				// The arrays are created on the first filled slot and kept across calls, so units
				// from an earlier call can still be found and deleted.
				if( _starting_sd_chara == null ){
					_starting_sd_chara				= new SSPUnit[ 11, 3 ];	
				}
				if(_starting_sd_chara_view == null ){
					_starting_sd_chara_view			= new GameObject[ 11, 3 ];
				}
				if( _starting_face == null ){
					_starting_face					= new Texture2D[ 11 ];
				}
				if( _starting_body == null ){
					_starting_body					= new Texture2D[ 11 ];
				}

				_starting_face[i] = GameAssetMgr.GetInstance().Load2_chara_league<Texture2D>( chara_data._chara_id, "sd_face_00" );
				
				foreach( League.LeagueCharaSd.ANIMATION_TYPE anim_type in System.Enum.GetValues( typeof( League.LeagueCharaSd.ANIMATION_TYPE ) ) ){
					
					if( anim_type == League.LeagueCharaSd.ANIMATION_TYPE.NONE ){
						continue;
					}
					
					// An occupied cell has its old view object destroyed and its unit deleted
					// first, so repeated calls do not stack sprites.
					if( _starting_sd_chara[i,(int)anim_type] != null ){
						Destroy( _starting_sd_chara_view[i,(int)anim_type] );
						_starting_sd_chara[i,(int)anim_type].Delete();
					}

					_starting_sd_chara_view[i,(int)anim_type]	= SSPUnit.CreateSSPViewObj( csd.GetCharaParent( anim_type ) );
					_starting_sd_chara[i,(int)anim_type] 		= new SSPUnit();
					
					switch( anim_type ){
					case League.LeagueCharaSd.ANIMATION_TYPE.RUN:
						// Slot 10, the last of the 11, gets the player_uf_gk body texture and
						// every other slot gets player_uf; each case assigns the same texture.
						_starting_body[i] = i == 10 ? Resources.Load<Texture2D>("League/player_uf_gk") : Resources.Load<Texture2D>("League/player_uf");
						_starting_sd_chara[i,(int)anim_type].LoadFile_fromResourceObj( ssp_obj_run, false, _starting_sd_chara_view[i,(int)anim_type] );
						break;
					case League.LeagueCharaSd.ANIMATION_TYPE.JUMP1:
						_starting_body[i] = i == 10 ? Resources.Load<Texture2D>("League/player_uf_gk") : Resources.Load<Texture2D>("League/player_uf");
						_starting_sd_chara[i,(int)anim_type].LoadFile_fromResourceObj( ssp_obj_jump1, false, _starting_sd_chara_view[i,(int)anim_type] );
						break;
					case League.LeagueCharaSd.ANIMATION_TYPE.JUMP2:
						_starting_body[i] = i == 10 ? Resources.Load<Texture2D>("League/player_uf_gk") : Resources.Load<Texture2D>("League/player_uf");
						_starting_sd_chara[i,(int)anim_type].LoadFile_fromResourceObj( ssp_obj_jump2, false, _starting_sd_chara_view[i,(int)anim_type] );
						break;
					}

					csd.SetSdChara( 	_starting_sd_chara[i,(int)anim_type],
									_starting_face[i],
									_starting_body[i],
									new Vector3( 0.0f, 0.0f, 0.0f ),
									new Vector3( -1.0f, 1.0f, 1.0f ),
									_starting_sd_chara_view[i,(int)anim_type],
									anim_type
					               );
					
					// Playing and then pausing at once leaves the unit stopped until Update
					// unpauses it.
					csd.PlaySdChara( anim_type );
					
					csd.PauseSdChara( true, anim_type );
					
				}
				
			}
			
		}
		
		/// <summary>
		/// For each slot, sets the captain mark, animation, tap handler, rental mark and condition
		/// icon. a_init_flg true also randomises the wait frame and installs the captain-change
		/// tap; false only resets _pass_frame, keeping the existing handlers.
		/// </summary>
		public void SetStartingCharaList( int a_captain_idx = -1, bool a_init_flg = true ){
			
			Deck2.DeckData deck_data = ((LeagueExhibitionManager)CommonManager.Instance).GetDeckData();
			
			StdChara.CharaDataEx[] deck_chara_list = new StdChara.CharaDataEx[ deck_data._member_list.Count ];
			for( int i = 0; i < deck_chara_list.Length; i ++ ){
				
				deck_chara_list[i] = GameMgr.GetInstance().GetCharaData( deck_data._member_list[i] );
			}
			
			for( int i = 0; i < _starting_chara_list.Length; i ++ ){
				
				if( i > deck_chara_list.Length - 1 ){
					_starting_chara_list[i].SetActive( false );
					continue;
				}
				
				StdChara.CharaDataEx chara_data = deck_chara_list[i];
				
				int captain = 0;
				// Only the player's own characters can be captain; rented characters always keep
				// captain 0.
				if( chara_data._user_id == UserData.GetUserId() ){

					//キャプテン変更の場合
					captain 	= chara_data._captain;
					// A non-negative a_captain_idx overrides the stored _captain field by slot,
					// e.g. 3 makes slot 3 captain and sets 0 on every other own slot.
					if( a_captain_idx >= 0 ){
						if( i == a_captain_idx ){
							captain = 1;
						}
						else{
							captain = 0;
						}
					}
				}
				
				if( captain == 1 ){
					
					// The boost chara flag is written as "<man_id>,1", e.g. man_id 57 gives
					// "57,1".
					_captain_idx = i;
					//キャプテンだったら変身させる
					League.StdLeague.SetBoostCharaFlg( chara_data._man_id.ToString() + "," + 1 );
					((LeagueExhibitionManager)CommonManager.Instance).SetCaptainIdx( i );
					((LeagueExhibitionManager)CommonManager.Instance).SetCaptainCharaData( chara_data );
					
					Common.GetFindGameObj( _starting_chara_list[i], "captain_mark" ).SetActive(true);
				}
				else{
					Common.GetFindGameObj( _starting_chara_list[i], "captain_mark" ).SetActive(false);
				}
				
				League.LeagueCharaSd chara = _starting_chara_list[i].GetComponent<League.LeagueCharaSd>();
				
				League.LeagueCharaSd.ANIMATION_TYPE anim_type = League.LeagueCharaSd.ANIMATION_TYPE.NONE;
				
				// RUN for every slot once the team cheer is bought, otherwise JUMP2 for the
				// captain and JUMP1 for everyone else.
				if( int.Parse( League.StdLeague.GetBoostTeamFlg() ) >= 1 ){
					anim_type = League.LeagueCharaSd.ANIMATION_TYPE.RUN;
				}
				else if( captain == 1 ){
					anim_type = League.LeagueCharaSd.ANIMATION_TYPE.JUMP2;
				}
				else {
					anim_type = League.LeagueCharaSd.ANIMATION_TYPE.JUMP1;
				}
				chara.ChangeAnimationType( anim_type );
				if( a_init_flg ){
					// The integer Random.Range excludes its maximum, so the wait is 0 to 9 frames,
					// which staggers when the slots start.
					chara.SetRandomWaitFrame( UnityEngine.Random.Range( 0, 10 ) );
					
					if( chara_data._user_id == UserData.GetUserId() ){
						_starting_chara_list[i].GetComponent<League.LeagueCharaSd>()._invalid_flg = false;
						// Tapping one of the player's own characters plays a sound and moves the
						// captaincy; the closure captures this call's deck_chara_list and this
						// slot's chara_data.
						_starting_chara_list[i].GetComponent<League.LeagueCharaSd>().SetActionFunction( delegate(){
							
							AudioManager.PlaySe("se_0008","captain_change_se", false, null );
							
							ChangeCaptainChara( deck_chara_list,  chara_data._man_id );
						} );
					}
					else {
						_starting_chara_list[i].GetComponent<League.LeagueCharaSd>()._invalid_flg = true;
					}
					
					chara._pass_frame = 0;
				}
				else{
					chara._pass_frame = 0;
				}
				// Lets Update start driving this slot.
				chara._is_set = true;
				
					
				// A character counts as rented when its owner id differs from the player's id.
				int rentaled = 0;
				if( chara_data._user_id != UserData.GetUserId() ){
					rentaled = 1;
				}
				
				if( rentaled == 1 ){
					Common.GetFindGameObj( _starting_chara_list[i], "rentaledMark" ).SetActive( true );
				}
				else{
					Common.GetFindGameObj( _starting_chara_list[i], "rentaledMark" ).SetActive( false );
				}

				// All six condition icons are hidden first and the switch shows one, in reverse
				// naming order, e.g. RED shows icon_condition6 and GOLD shows icon_condition1; any
				// other condition shows none.
				StdChara.CONDITION condition = StdChara.GetCondition( chara_data.GetCondition() );

				GameObject cond_obj = Common.GetFindGameObj( _starting_chara_list[i], "Condition" );
				
				GameObject cond_2 = Common.GetFindGameObj( cond_obj, "icon_condition6" );
				GameObject cond_3 = Common.GetFindGameObj( cond_obj, "icon_condition5" );
				GameObject cond_4 = Common.GetFindGameObj( cond_obj, "icon_condition4" );
				GameObject cond_1 = Common.GetFindGameObj( cond_obj, "icon_condition3" );
				GameObject cond_gold =Common.GetFindGameObj( cond_obj, "icon_condition2" );
				GameObject cond_empire = Common.GetFindGameObj( cond_obj, "icon_condition1" );
				
				cond_2.SetActive( false );
				cond_3.SetActive( false );
				cond_4.SetActive( false );
				cond_1.SetActive( false );
				cond_gold.SetActive( false );
				cond_empire.SetActive( false );

				Common.Log( "chara_idx = " + i + ", chara_id = " + chara_data._chara_id + ", chara_type = " + StdChara.GetCharaType( chara_data._chara_id ) + ", condition = " + condition );

				switch (condition) {
				case StdChara.CONDITION.RED:
					cond_2.SetActive (true);
					break;
				case StdChara.CONDITION.ORANGE:
					cond_3.SetActive (true);
					break;
				case StdChara.CONDITION.YELLOW:
					cond_4.SetActive (true);
					break;
				case StdChara.CONDITION.NORMAL:
					cond_1.SetActive (true);
					break;
				case StdChara.CONDITION.SILVER:
					cond_gold.SetActive (true);
					break;
				case StdChara.CONDITION.GOLD:
					cond_empire.SetActive (true);
					break;
				}


				// The parent Animator is disabled on every pass, so the players' effect plays only
				// after UpdateBoostLeagueGameData enables it again.
				Animator _animator = _starting_chara_parent.GetComponent<Animator>();
				_animator.enabled = false;
					
				Common.GetFindGameObj( _starting_chara_list[i], "cheer_effect" ).SetActive(false);
				
			}
			
			//万が一キャプテンキャラがいなかったらランダムにキャプテン決める
			if( _captain_idx == -1 ){
				
				// Picks a random slot among the player's own characters shown in the line-up.
				System.Collections.Generic.List<int> own_idx_list = new System.Collections.Generic.List<int>();
				for( int j = 0; j < deck_chara_list.Length && j < _starting_chara_list.Length; j ++ ){
					if( deck_chara_list[j]._user_id == UserData.GetUserId() ){
						own_idx_list.Add( j );
					}
				}
				// With no own characters, select stays -1, the loop below matches no slot and the
				// captain stays unset.
				int select = own_idx_list.Count > 0 ? own_idx_list[ UnityEngine.Random.Range( 0, own_idx_list.Count ) ] : -1;
				
				// The loop acts only on the chosen slot and registers it exactly as the main pass
				// registers a captain.
				for( int i = 0; i < _starting_chara_list.Length; i ++ ){
					
					if( i == select ){

						StdChara.CharaDataEx chara_data = deck_chara_list[select];
						_captain_idx = select;
						//キャプテンだったら変身させる
						League.StdLeague.SetBoostCharaFlg( chara_data._man_id.ToString() + "," + 1 );

						((LeagueExhibitionManager)CommonManager.Instance).SetCaptainIdx( select );
						((LeagueExhibitionManager)CommonManager.Instance).SetCaptainCharaData( chara_data );
						
						Common.GetFindGameObj( _starting_chara_list[select], "captain_mark" ).SetActive(true);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Moves the captaincy to the own character with a_man_id. Only the old and new captain
		/// slots are changed, and their animations change only while no team cheer is active; every
		/// other slot just loses its captain mark.
		/// </summary>
		public void ChangeCaptainChara( StdChara.CharaDataEx[]	a_deck_chara_list, int a_man_id ){

			// Needs a captain already registered on the manager, as SetStartingCharaList does.
			int last_captain_man_id 	= ((LeagueExhibitionManager)CommonManager.Instance).GetCaptainCharaData()._man_id;
			//同じ子を選択してたら
			if( a_man_id == last_captain_man_id ){
				// Tapping the current captain changes nothing.
				return;
			}
			
			for( int i = 0; i < _starting_chara_list.Length; i ++ ){
				
				// Slots beyond the deck size are hidden, as in SetStartingCharaList.
				if( i > a_deck_chara_list.Length - 1 ){
					_starting_chara_list[i].SetActive( false );
					continue;
				}
				
				StdChara.CharaDataEx chara_data = a_deck_chara_list[i];
				
				if( chara_data._user_id == UserData.GetUserId() ){
					if( chara_data._man_id == last_captain_man_id ||  chara_data._man_id == a_man_id ){
						//チーム応援している場合は変更しない
						if( int.Parse( League.StdLeague.GetBoostTeamFlg() ) == 0 ){
								
							// The new captain gets animation value 2 and the old captain gets
							// value 1.
							League.LeagueCharaSd.ANIMATION_TYPE anim_type = (League.LeagueCharaSd.ANIMATION_TYPE)( chara_data._man_id == a_man_id ? 2 : 1 );
							
							League.LeagueCharaSd chara = _starting_chara_list[i].GetComponent<League.LeagueCharaSd>();

							chara.ChangeAnimationType( anim_type );
						}

						if( chara_data._man_id == a_man_id ){
							//キャプテンだったら変身させる
							League.StdLeague.SetBoostCharaFlg( a_man_id.ToString() + "," + 1 );

							((LeagueExhibitionManager)CommonManager.Instance).SetCaptainIdx( i );
							((LeagueExhibitionManager)CommonManager.Instance).SetCaptainCharaData( chara_data );
							
							Common.GetFindGameObj( _starting_chara_list[i], "captain_mark" ).SetActive(true);
						}
						else{
							Common.GetFindGameObj( _starting_chara_list[i], "captain_mark" ).SetActive(false);
						}
						continue;
					}
					
				}
				
				Common.GetFindGameObj( _starting_chara_list[i], "captain_mark" ).SetActive(false);
			}
				
		}

		/// <summary>
		/// Marks the team cheer as bought. It greys out the cheer button and sets the boost team
		/// flag to "1" before the request, because the query reads that flag, then posts in a
		/// coroutine.
		/// </summary>
		public void SetBoostLeagueGameParam(){

			//イベント中グレーアウト
			_team_cheer_set.GetComponent<ButtonAction>()._invalid_flg = true;
			TextUnit dytext_cheer1 = Common.GetFindGameObj( _team_cheer_set, "_dytext_cheer1" ).GetComponent<TextUnit>();
			dytext_cheer1.SetColor( new Color( 0.4f, 0.4f, 0.4f, 1.0f ) );

			League.StdLeague.SetBoostTeamFlg( "1" );
			StartCoroutine( UpdateBoostLeagueGameData(false) );
		}

		/// <summary>
		/// When a_game_start_flg is true, moves to CAPTAIN_EFFECT after the response. When false,
		/// as passed by SetBoostLeagueGameParam, it swaps the cheer button for the cheered message
		/// and plays players_effect on the re-enabled Animator.
		/// </summary>
		private IEnumerator UpdateBoostLeagueGameData( bool a_game_start_flg ){
			
			League.GameSetupUserData game_setup_user_data = StdLeagueExhibition.GetGameSetupUserData();
			
			HttpLoader scene_loader = new HttpLoader();
			System.Collections.Generic.Dictionary<string,object> query1 = new System.Collections.Generic.Dictionary<string,object>();
			query1["boost_team_flg"] = League.StdLeague.GetBoostTeamFlg();
			query1["game_play_mode"] 	= game_setup_user_data._game_play_mode;
			
			Common.Log( "exe_boost_league_game boost_chara_flg = " + League.StdLeague.GetBoostCharaFlg() + " , boost_team_flg = " + League.StdLeague.GetBoostTeamFlg() );
			scene_loader.Startup();				
			scene_loader.AddRequest( "php1", Common.GetWebServerURL( "web/exhibition/exe_boost_exhibition_game.php" ), query1, HttpRequest2.SIMPLE_MODE.NONE, true  );
			scene_loader.StartRequest();					
			// Yields one frame at a time until every queued request has completed.
			while( scene_loader.IsCmpAll() == false ){					
				yield return 0;					
			}
			
			// The response replaces the stored matching data before any UI change.
			StdLeagueExhibition.SetLeagueExhibitionMatchingDBData( scene_loader.GetResponceData( "php1" ) );

			if( a_game_start_flg ){
				StdLeagueExhibition.SetLeagueSceneState( StdLeagueExhibition.SCENE_STATE.CAPTAIN_EFFECT );
				StdLeagueExhibition.SetLeagueSceneState2( StdLeagueExhibition.SCENE_STATE2.NONE );
			}
			else{
				_team_cheer_set.SetActive( false );
				_team_cheer_message.SetActive( true );
				//チーム応援ボタンを隠す
				((LeagueExhibitionManager)CommonManager.Instance).GetTokenButton().SetActive( false );

				Common.Log ("UpdateBoostLeagueGameData dbg1");

				Animator _animator = _starting_chara_parent.GetComponent<Animator>();
				_animator.enabled = true;
				_animator.Play ("players_effect");

			}
			
		}

		
		/// <summary>
		/// Deletes every SSP unit and destroys their view objects, and sets _destroy_flg so Update
		/// stops. Destroy(gobj) below resolves to Unity's Object.Destroy because it takes an
		/// argument, not to this parameterless method.
		/// </summary>
		public void Destroy(){

			_destroy_flg = true;
			
			if( _starting_sd_chara != null ){
				foreach( SSPUnit ssp in _starting_sd_chara ){
					if( ssp != null ){
						ssp.Delete();
					}
				}
			}

			if( _starting_sd_chara_view != null ){
				foreach( GameObject gobj in _starting_sd_chara_view ){
					Destroy( gobj );
				}
			}
			
		}
		
		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {

			if( _destroy_flg ){
				return;
			}
			
			for( int i = 0; i < _starting_chara_list.Length; i ++ ){
				
				League.LeagueCharaSd chara = _starting_chara_list[i].GetComponent<League.LeagueCharaSd>();
				
				// Slots not yet configured by SetStartingCharaList are skipped.
				if( chara._is_set == false ){
					continue;
				}
				
				foreach( League.LeagueCharaSd.ANIMATION_TYPE anim_type in System.Enum.GetValues( typeof( League.LeagueCharaSd.ANIMATION_TYPE ) ) ){
					if( anim_type == League.LeagueCharaSd.ANIMATION_TYPE.NONE ){
						continue;
					}
					
					// Only the slot's current animation type is advanced. _pass_frame counts up
					// each frame until it reaches the slot's wait, then a paused unit is resumed
					// or a stopped one restarted. With a wait of 4, it counts 0 to 3 and plays on
					// the fifth frame; because _pass_frame is not reset, a finished animation
					// restarts at once.
					if( anim_type == chara.GetAnimationType() ){
						
						if( chara.CheckPauseSdChara( anim_type ) || chara.CheckPlaySdChara( anim_type ) == false ){
						
							if( chara._pass_frame >= chara.GetRandomWaitFrame() ){
								
								if( chara.CheckPauseSdChara( anim_type ) ){
									chara.PauseSdChara( false, anim_type );
								}
								else if( chara.CheckPlaySdChara( anim_type ) == false ){
									chara.PlaySdChara( anim_type );
								}	
							}
							else {
								chara._pass_frame++;
							}
							
						}
					}	
				}
			}
		}
		
	}
}
