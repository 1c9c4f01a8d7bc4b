/*
 * Plays the training result sequence for one character: an optional staff-support intro, a start
 * caption animation, one or more training motions, then a result panel with before and after
 * parameters and a reaction line. Init wires the buttons, creates the shared ssp view object and
 * starts the asset loads. Open fills every panel from the result data and enters the task chain
 * through ChangeTask. ChangeTask runs each task's work once on entry and often chains straight
 * into the next task, while animation end callbacks, the skip button and the OK buttons trigger
 * the remaining moves. The END task tears everything down, calls the end callback and restores the
 * BGM that was playing at START.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;


namespace Chara
{
	public class ConfirmCharaTrainingResult : ConfirmBase
	{
		//----------------------------------------------------------------
		// 定数、列挙定義
		//----------------------------------------------------------------
		public enum TASK
		{
			NONE	    = -1,
			START		= 0,	// 開始
			STAFF_START,		// スタッフサポート開始
			STAFF_END,			// スタッフサポート終了
			/// <summary>
			/// The skip button compares _task against TRAINING_START and TRAINING_PRODUCTION with
			/// &gt;= and &lt;=, so a task inserted between these two would also become skippable.
			/// </summary>
			TRAINING_START,		// 訓練開始
			TRAINING_PRODUCTION,// 訓練演出
			TRAINING_END,		// 訓練終了
			FINISH,				// 終了
			END,				// 終了
		};



		//----------------------------------------------------------------
		// MonoBehaviourInspector連携
		//----------------------------------------------------------------
		[SerializeField] 								private GameObject      _obj_bg;
		[SerializeField] 								private GameObject      _obj_ssp_parent;
		[SerializeField, HeaderAttribute("■スタッフ")] 	private GameObject      _obj_staff_support;
		[SerializeField] 								private NaviChara		_navi_chara_staff;
		[SerializeField] 								private TextUnit       	_text_staff_name;
		[SerializeField] 								private GameObject      _obj_staff_rarity;
		[SerializeField, HeaderAttribute("■ひなサポート")] 	private GameObject      _obj_hina_support;
		[SerializeField, HeaderAttribute("■結果(スタッフなし)")] 	private GameObject      _obj_result_alone;
		[SerializeField] 								private AnimationCallback _animation_result_alone;
		[SerializeField] 								private NaviChara		_navi_chara_result_alone;
		/// <summary>
		/// Open activates only the element whose index equals _resultData._result, and the plural
		/// array is used the same way.
		/// </summary>
		[SerializeField] 								private GameObject[]	_obj_result_alone_type;
		/// <summary>
		/// These parameter arrays are read at indexes 0 to 3, one per training parameter, so each
		/// needs at least four elements.
		/// </summary>
		[SerializeField] 								private TextUnit[]		_text_result_alone_param_after;
		[SerializeField] 								private TextUnit[]		_text_result_alone_param_max;
		[SerializeField] 								private GameObject[]	_obj_result_alone_pram_max;
		[SerializeField] 								private ButtonAction    _button_result_alone_ok;
		[SerializeField, HeaderAttribute("■結果(スタッフあり)")] 	private GameObject      _obj_result_plural;
		[SerializeField] 								private NaviChara		_navi_chara_result_plural;
		[SerializeField] 								private NaviChara		_navi_chara_result_plural_staff;
		[SerializeField] 								private GameObject[]	_obj_result_plural_type;
		[SerializeField] 								private TextUnit[]		_text_result_plural_param_after;
		[SerializeField] 								private TextUnit[]		_text_result_plural_param_max;
		[SerializeField] 								private GameObject[]	_obj_result_plural_pram_max;
		[SerializeField] 								private ButtonAction    _button_result_plural_ok;
		[SerializeField] 								private ButtonAction    _button_skip;
		/// <summary>
		/// _bg_id picks the background both for the load started in Init and for the sprite set in
		/// Open.
		/// </summary>
		[SerializeField]								private int				_bg_id			= 1;



		//----------------------------------------------------------------
		// privateメンバ変数
		//----------------------------------------------------------------
		private GameObject							_ssp_view_obj		= null;
		/// <summary>
		/// _ssp_training plays the training motions and _ssp_hina the start caption; each loaded
		/// unit attaches to _ssp_view_obj, and all three are deleted at END.
		/// </summary>
		private SSPUnit 							_ssp_training		= new SSPUnit();
		private SSPUnit 							_ssp_window			= new SSPUnit();
		private SSPUnit								_ssp_hina			= new SSPUnit();
		private GameLib.TrainingData.TrainingResult	_resultData			= null; 	// 訓練結果データ
		private StdChara.CharaDataEx				_chara_data			= null;		// キャラのデータ
		private TASK        						_task				= TASK.NONE;// 現在のタスク
		private bool								_staff_support_flg;						// 訓練をサポートしてくれるキャラがいる？
		private bool								_hina_support_flg;						// ヒナサポートが入っている？
		private System.Action						_end_callback		= null; 	// 終了時に呼ばれるよ
		/// <summary>
		/// Open stores the caller's list as is, without copying it.
		/// </summary>
		private List<string>						_menu_ssp_name		= new List<string>();// 再生するsspのファイル名（sspファイル名に_x修飾子はつかない）
		private int									_exe_menu_index		= 0;		// 再生している訓練nモーションのindex値
		/// <summary>
		/// Saved at START and replayed at END, so the screen hands back the BGM that was playing
		/// before it opened.
		/// </summary>
		private string								_play_bgm			= "";		// 訓練開始前に再生していたBGM


		/// <summary>
		/// Must run before Open: it creates _ssp_view_obj, which every ssp load in ChangeTask
		/// attaches to, wires the buttons, and starts the background, ssp and voice loads under
		/// a_ctrl_key.
		/// </summary>
		public void Init(MonoBehaviour a_mono_behaviour, string a_ctrl_key, System.Action a_end_callback = null)
		{
			_end_callback = a_end_callback;


			// OKボタンの設定
			_button_result_alone_ok.SetDecisionState( ButtonAction.State.NONE ); 	// スタイルNONEにして決まり音が鳴らないようにする
			_button_result_alone_ok.SetActionFunction( delegate()
			{
				// Either OK button jumps straight to END, which tears the screen down and fires
				// the end callback.
				ChangeTask( TASK.END );
			} );

			// OKボタンの設定
			_button_result_plural_ok.SetDecisionState( ButtonAction.State.NONE ); 	// スタイルNONEにして決まり音が鳴らないようにする
			_button_result_plural_ok.SetActionFunction( delegate()
			{
				ChangeTask( TASK.END );
			} );

			// スキップボタンの設定
			if( _button_skip != null )
			{
				_button_skip.SetDecisionState( ButtonAction.State.NONE ); 	// スタイルNONEにして決まり音が鳴らないようにする
				_button_skip.SetActionFunction( delegate()
				{
					// Skipping is refused during the opening tutorial and outside the start
					// animation and the training motions, so it cannot cut into the staff intro or
					// the result panel.
					if( Singleton<OpeningTutorial>.GetInstance().IsNowOpening() == false	// チュートリアル中じゃないなら
					&&  _task>=TASK.TRAINING_START && _task<=TASK.TRAINING_PRODUCTION												// 訓練中なら
					)
					{
						ChangeTask( TASK.TRAINING_END );
					}
				} );

				// The skip button stays hidden until the start animation finishes:
				// AnimationAlready_TrainingStart shows it and TRAINING_END hides it again.
				_button_skip.gameObject.SetActive( false );
			}

			// 非表示化
			_obj_staff_support.SetActive( false );
			_obj_hina_support.SetActive( false );
			_obj_result_alone.SetActive( false );
			_obj_result_plural.SetActive( false );

			// 背景のロード
			Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Bg( a_mono_behaviour, _bg_id, a_ctrl_key );

			// sspのロード
			Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Ssp( a_mono_behaviour, "ssp_obretia1406_tokkun_anim01", a_ctrl_key );

			// ボイスのロード
			Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_CharaVoice( a_mono_behaviour, 6, -1, a_ctrl_key );	// ひなの声


			// The view object is created once per instance and reused on later Init calls; it is
			// parented under _obj_ssp_parent and placed at the world origin.
			if( _ssp_view_obj == null )
			{
				// sspの表示オブジェクト生成して中央に設定
				_ssp_view_obj = SSPUnit.CreateSSPViewObj( _obj_ssp_parent );
				_ssp_view_obj.transform.parent		= _obj_ssp_parent.transform;
				_ssp_view_obj.transform.position	= Vector3.zero;
			}

			// Off
			Off();
		}


		/// <summary>
		/// 訓練結果データを設定して開始（スタッフキャラはIDから取得）
		/// </summary>
		public void Open( GameLib.TrainingData.TrainingResult resultData
						, StdChara.CharaDataEx a_chara_data
						, List<string> a_menu_ssp_name )
		{
			StdChara.CharaDataEx staff_chara_data = null;

			// A staff id of -1 means no staff support and leaves staff_chara_data null; the main
			// overload reads the staff data only when the id is not -1.
			if( resultData._staff_chara_id != -1 )
			{
				staff_chara_data = GameMgr.GetInstance().GetCharaData_fromCharaId( resultData._staff_chara_id );
			}

			Open( resultData, a_chara_data, staff_chara_data, a_menu_ssp_name );
		}

		
		/// <summary>
		/// 汎用訓練データを設定して開始
		/// </summary>
		public void Open( GameLib.TrainingData.TrainingResult resultData
						, StdChara.CharaDataEx a_chara_data
						, StdChara.CharaDataEx a_staff_chara_data
						, string a_menu_ssp_name )
		{
			List<string> ssp_name_list = new List<string>();
			// The single motion name is wrapped in a one-entry list, so exactly one
			// TRAINING_PRODUCTION pass runs before TRAINING_END.
			ssp_name_list.Add( a_menu_ssp_name );

			Open( resultData, a_chara_data, a_staff_chara_data, ssp_name_list );
		}


		/// <summary>
		/// 汎用訓練データを設定して開始
		/// </summary>
		public void Open( GameLib.TrainingData.TrainingResult resultData
						, StdChara.CharaDataEx a_chara_data
						, StdChara.CharaDataEx a_staff_chara_data
						, List<string> a_menu_ssp_name )
		{
			_chara_data			= a_chara_data;
			_resultData			= resultData;
			_menu_ssp_name		= a_menu_ssp_name;
			// Reset so that the motion sequence starts from the first name on every Open.
			_exe_menu_index		= 0;

			// These are keys for the four parameters: slot i of _exe_chara_param and of each
			// result text array maps to key i.
			int[] param = { 0, 1, 2, 3 };

			// 訓練前後のパラメータ取得
			Dictionary<int, int> befor_param = new Dictionary<int, int>();
			for( int i=0; i<param.Length; i++ )
			{
				befor_param[param[i]] = _resultData._exe_chara_param[i];
			}

			Dictionary<int, int> after_param = new Dictionary<int, int>();
			for( int i=0; i<param.Length; i++ )
			{
				// The after value is the before value plus the gain. For example, 120 with a
				// _param_up of 5 gives 125; nothing clamps it to the maximum here.
				after_param[param[i]] = befor_param[param[i]] + _resultData._param_up[param[i]];
			}



			// 背景設定
			(_obj_bg.GetComponent<Renderer>() as SpriteRenderer).sprite = SpriteManager.SetSprite( Resource.GetPath( Resource.Type.Bg, _bg_id ), 0 );



			// スタッフサポートの設定
			if( _resultData._staff_chara_id != -1 )
			{
				_navi_chara_staff.SetChara( a_staff_chara_data, StdChara.FACE.FUN, false );
				_navi_chara_staff._msg.SetMessage( string.Empty, true );									// コメントは空白
				_text_staff_name.SetText( a_staff_chara_data._name );										// 名前
				(_obj_staff_rarity.GetComponent<Renderer>() as SpriteRenderer).sprite = SpriteManager.SetSprite( Resource.GetRarity( (StdChara.RARITY)a_staff_chara_data._rarity, a_staff_chara_data._rank, "icondata" ) );	// レアリティ

				// _staff_support_flg chooses the staff path in START and decides which result
				// panel FINISH shows.
				_staff_support_flg = true;
			}
			else
			{
				_staff_support_flg = false;
			}

			// ひなサポートの設定
			_hina_support_flg = (_resultData._token_flg == 0 ) ? false : true;





			// 結果の設定

			// スタッフサポートが無い場合
			if( _staff_support_flg == false )
			{
				_navi_chara_result_alone.SetChara( _chara_data, StdChara.FACE.BASIC, false );
				_navi_chara_result_alone._msg.SetMessage( string.Empty, true );				// コメントは空白

				// 結果タイプのオブジェクト表示切り替え
				for( int i=0; i<_obj_result_alone_type.Length; i++ )
				{
					// Only the element at index _result is shown; a result outside the array
					// leaves all of them hidden.
					_obj_result_alone_type[i].SetActive( (i==_resultData._result) ? true : false );
				}

				// 訓練前と訓練後のパラメータ
				for( int i=0; i<param.Length; i++ )
				{
					_text_result_alone_param_after[i].SetText( after_param[i].ToString() );
					// Unchanged values are drawn white and raised ones yellow. For example, 120 to
					// 120 is white, and 120 to 125 is yellow.
					if( befor_param[i] == after_param[i] )
					{
						_text_result_alone_param_after[i].SetColor( ColorManager.GetColor("#FFFFFF") ); // 白
					}
					else
					{
						_text_result_alone_param_after[i].SetColor( ColorManager.GetColor("#FFDD00") ); // 黄
					}

					// パラメータの最大値
					_text_result_alone_param_max[i].SetText( "/" + _chara_data.GetParamMax( param[i] ).ToString() );

					// パラメータの最大値orレベル上限値の判定
					_obj_result_alone_pram_max[i].SetActive( _chara_data.IsBaseParamLimit( param[i] ) );
				}
			}
			// スタッフサポートが有る場合
			else
			{
				// ナビキャラの初期設定
				_navi_chara_result_alone.SetChara( _chara_data, StdChara.FACE.BASIC, false );
				_navi_chara_result_alone._msg.SetMessage( string.Empty, true );					// コメントは空白
				_navi_chara_result_plural_staff.SetChara( a_staff_chara_data, StdChara.FACE.BASIC, false );
				_navi_chara_result_plural_staff._msg.SetMessage( string.Empty, true );				// コメントは空白

				// 上記ナビキャラの初期設定後にコールバック設定しないと初期設定の時にコールバック呼ばれてしまう
				_animation_result_alone.SetCallbackAnimationFinish( delegate()
				{
					// In the staff path, the end of this animation moves STAFF_START on to
					// STAFF_END and then into training; STAFF_START itself only shows the staff
					// panel.
					ChangeTask( TASK.STAFF_END, false );
				} );

				// 結果タイプのオブジェクト表示切り替え
				for( int i=0; i<_obj_result_plural_type.Length; i++ )
				{
					_obj_result_plural_type[i].SetActive( (i==_resultData._result) ? true : false );
				}

				// 訓練前と訓練後のパラメータ
				for( int i=0; i<param.Length; i++ )
				{
					_text_result_plural_param_after[i].SetText( after_param[i].ToString() );
					if( befor_param[i] == after_param[i] )
					{
						_text_result_plural_param_after[i].SetColor( ColorManager.GetColor("#FFFFFF") ); // 白
					}
					else
					{
						_text_result_plural_param_after[i].SetColor( ColorManager.GetColor("#FFDD00") ); // 黄
					}

					// パラメータの最大値
					_text_result_plural_param_max[i].SetText( "/" + _chara_data.GetParamMax( param[i] ).ToString() );

					// パラメータの最大値orレベル上限値の判定
					_obj_result_plural_pram_max[i].SetActive( _chara_data.IsBaseParamLimit( param[i] ) );
				}
			}



			// 訓練開始
			ChangeTask( TASK.START, false );
		}


		/// <summary>
		/// Waits one frame, then raises the tutorial stop flag; FINISH lowers it again during the
		/// opening tutorial.
		/// </summary>
		private IEnumerator TutorialStopCoroutine()
		{
			yield return 0;
			Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop	= true;
		}


		/// <summary>
		/// A task's entry work runs only when the task changes, unless a_update forces it. Several
		/// cases call ChangeTask again, so one call can pass through several tasks; for example,
		/// with no staff, START reaches TRAINING_START in a single call.
		/// </summary>
		public void ChangeTask( TASK a_task, bool a_update = false )
		{
			if( _task != a_task || a_update )
			{
				_task = a_task;

					switch( _task )
					{
						case TASK.START:					// 開始
							// The current BGM is saved before switching so that END can restore
							// it.
							_play_bgm = AudioManager.GetPlayBgm();
							AudioManager.PlayBgm( "bgm_0012", 0.5f, true );

							// 非表示化
							_obj_staff_support.SetActive( false );
							_obj_hina_support.SetActive( false );
							_obj_result_alone.SetActive( false );
							_obj_result_plural.SetActive( false );

							// 表示
							On();

							// スタッフサポートがいるなら
							if( _staff_support_flg )
							{
								ChangeTask( TASK.STAFF_START );
							}
							// いないなら
							else
							{
								ChangeTask( TASK.TRAINING_START );
							}


							// This check runs after the nested ChangeTask above has already moved
							// _task past START.
							if( Singleton<OpeningTutorial>.GetInstance().IsNowOpening() == true )
							{
								StartCoroutine( TutorialStopCoroutine() );
							}
							break;

						case TASK.STAFF_START:				// スタッフサポート開始
							_obj_staff_support.SetActive( true );
							break;

						case TASK.STAFF_END:				// スタッフサポート終了
							ChangeTask( TASK.TRAINING_START );
							break;

						case TASK.TRAINING_START:			// 訓練開始
							{
								// ひなの文字表示
								_ssp_hina.LoadFile_fromResourceObj( Singleton<GameAssetMgr>.GetInstance().Load2_ssp<GameObject>( "ssp_obretia1406_tokkun_anim01", "obretia1406_tokkun_in_ont" ), false, _ssp_view_obj );
								_ssp_hina.SetLayer( _obj_ssp_parent );
								_ssp_hina.AnimationPlay( "tokkun_in_hina_moji", 1, -1, 0.0f );
								// When the caption animation ends, AnimationAlready_TrainingStart
								// advances to the training motions.
								_ssp_hina._ssspr.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd( AnimationAlready_TrainingStart );

								// 本来存在しないはずのnullが出た問題の為の対処２
								StartCoroutine( SspErrorCoroutine( _ssp_view_obj ) );
							}
							break;

						case TASK.TRAINING_PRODUCTION:		// 訓練の演出
							{
								// ヒナサポートならオブジェクト表示
								_obj_hina_support.SetActive( _hina_support_flg );

								// 訓練モーションの再生
								_ssp_training.LoadFile_fromResourceObj( Singleton<GameAssetMgr>.GetInstance().Load2_ssp<GameObject>( "ssp_obretia1406_tokkun_anim01", _menu_ssp_name[_exe_menu_index] ), false, _ssp_view_obj );
								_ssp_training.SetLayer( _obj_ssp_parent );
								_ssp_training.AnimationPlay( 0, 1, -1, 0.0f );
								// The play-end callback advances the index and then either replays
								// this task or ends training.
								_ssp_training._ssspr.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd( AnimationAlready_TrainingComp );
							}
							break;

						case TASK.TRAINING_END:				// 訓練の終了
							{
								_obj_hina_support.SetActive( false );
								// This task is reached either after the last motion or from the
								// skip button, so a motion that is still playing is deleted here.
								_ssp_training.Delete();
								_ssp_window.Delete();

								if( _button_skip != null )
								{
									_button_skip.gameObject.SetActive( false );
								}

								ChangeTask( TASK.FINISH );
							}
							break;

						case TASK.FINISH:					// 終了
							StdChara.CharaDataEx			result_chara_data	= _chara_data;						// リザルト表示キャラ
							// A result code of 1 picks the success reaction, and any other value
							// picks the plain one.
							NaviChara.PLACE_ID				serif_id			= (_resultData._result==1)					// 成功したかどうか
																				? NaviChara.PLACE_ID.RESULT_TRAINING_GOOD 								// 成功
																				: NaviChara.PLACE_ID.RESULT_TRAINING; 								// 失敗

							// 結果の表示状態切り替え
							_obj_result_alone.SetActive( !_staff_support_flg );
							_obj_result_plural.SetActive( _staff_support_flg	);

							// スタッフサポートが無い場合
							if( _staff_support_flg == false )
							{
								// 反応セリフ取得
								SerifData[]		serif_data_ary		= GameMgr.GetInstance().GetSerifData( result_chara_data._chara_id, (int)serif_id, true );

								// セリフの設定と設定っつかキャラクターの設定
								_navi_chara_result_alone.SetCommentReaction( serif_data_ary[0] );
								// Only the first reaction line returned is used; the character is
								// set again by id, pose and costume after the comment is assigned.
								_navi_chara_result_alone.SetChara( result_chara_data._chara_id, result_chara_data._pose, result_chara_data._costume, StdChara.FACE.BASIC, false, false );
							}
							// スタッフサポートがある場合
							else
							{
								// スタッフ
								StdChara.CharaDataEx		staff_chara_data	= GameMgr.GetInstance().GetCharaData_fromCharaId( _resultData._staff_chara_id );		// 結果画面で表示するキャラクター

								// 反応セリフ取得
								SerifData[]		serif_data_ary		= GameMgr.GetInstance().GetSerifData( result_chara_data._chara_id, (int)serif_id, true );

								// セリフの設定と設定っつかキャラクターの設定
								_navi_chara_result_plural.SetCommentReaction( serif_data_ary[0] );
								_navi_chara_result_plural.SetChara( result_chara_data._chara_id, result_chara_data._pose, result_chara_data._costume, StdChara.FACE.BASIC, false, false );
								// The staff data is looked up again by id here instead of reusing
								// the object passed to Open.
								_navi_chara_result_plural_staff.SetChara( staff_chara_data._chara_id, staff_chara_data._pose, staff_chara_data._costume, StdChara.FACE.BASIC, false, false );
							}

							// オープニングチュートリアル中なら
							if( Singleton<OpeningTutorial>.GetInstance().IsNowOpening() )
							{
								// Releases the stop flag that was raised one frame after START.
								Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = false;
							}

							break;

						case TASK.END:						// 終了
							// Voices on both result characters are stopped, whichever panel was
							// shown.
							_navi_chara_result_alone.StopNaviVoice();
							_navi_chara_result_plural.StopNaviVoice();

							_ssp_training.Delete();
							_ssp_window.Delete();
							_ssp_hina.Delete();
							Off();

							// 終了コールバック
							if( _end_callback != null )
							{
								// The callback runs before the saved BGM is restored, so any BGM
								// started inside it is replaced.
								_end_callback();
							}

							AudioManager.PlayBgm( _play_bgm, 0.5f, true );
							break;
					}
			}
		}


		/// <summary>
		/// 訓練開始アニメ終了
		/// </summary>
		public bool AnimationAlready_TrainingStart( GameObject ObjectControl )
		{
			// Acts only while still in TRAINING_START, so a callback arriving after a skip does
			// nothing.
			if( _task == TASK.TRAINING_START )
			{
				// ボタンの表示
				if( _button_skip != null )
				{
					_button_skip.gameObject.SetActive( true );
				}

				// 訓練のアニメが再生
				ChangeTask( TASK.TRAINING_PRODUCTION );
			}

			return true;
		}


		/// <summary>
		/// 訓練演出アニメ終了
		/// </summary>
		public bool AnimationAlready_TrainingComp( GameObject ObjectControl )
		{
			// 次の訓練がある場合
			_exe_menu_index++;
			// With three names, passes run at indexes 0, 1 and 2; the third end raises the index
			// to 3, which is not below 3, so training ends.
			if( _exe_menu_index < _menu_ssp_name.Count )
			{
				// a_update is needed because _task is already TRAINING_PRODUCTION, and the guard
				// in ChangeTask would skip a plain call.
				ChangeTask( TASK.TRAINING_PRODUCTION, true );
			}
			// 無いなら終了
			else
			{
				 ChangeTask( TASK.TRAINING_END );
			}

			return false;
		}


		/// <summary>
		/// Awake, Start and Update only forward to ConfirmBase.
		/// </summary>
		private void Awake()
		{
			base.Awake();
		}
		void Start()
		{
			base.Start();
		}


		private void Update()
		{
			base.Update();
		}

		// 本来存在しないはずのnullが出た問題の為の対処
		private IEnumerator SspErrorCoroutine( GameObject a_obj )
		{
			// The view object is switched off for one frame and then back on; the training voice
			// plays only after it is active again.
			a_obj.SetActive( false );
			yield return 0;
			a_obj.SetActive( true );

			AudioManager.PlayVoice( 6, 1001, "training", true );
		}
	}
}
