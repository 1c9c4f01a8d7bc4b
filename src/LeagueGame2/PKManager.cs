/*
 * Simulates a whole penalty shootout while the scene is set up, then keeps the stored outcome so
 * it can be shown one kick at a time. Init sets up the skip button and starts InitCoroutine on the
 * parent. InitCoroutine waits for the PK assets, fills in the team names and runs Battle, which
 * calls SelectMember for each side and then CalcAction. Only after that does it build the score
 * marks from the finished result list, so SetupResultLogSSP needs CalcAction to have run. Callers
 * should wait for init_flg before passing an index to SetKickerParam or SetResultLog, since both
 * read _result_data. Results are kept in slot order, where slot 0 is the side that kicks first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

namespace LeagueGame2
{
	public class PKManager : MonoBehaviour
	{
		/// <summary>
		/// Key the PK assets are loaded under in InitCoroutine and released under in Release, so
		/// both places must use the same key.
		/// </summary>
		private const string ASSET_KEY = "pk_asset";

		/// <summary>
		/// Blocked through _invalid_flg from Init until InitCoroutine finishes; pressing it sets
		/// _skip_flg and moves the league to the next scene.
		/// </summary>
		[SerializeField] private ButtonAction		_button_skip;
		[SerializeField] GameObject _obj_kicker;
		[SerializeField] SpriteRenderer _sprite_face;
		[SerializeField] TextUnit _text_name;
		[SerializeField] TextUnit _text_stamina;
		[SerializeField] SpriteUtil.BarSpriteRenderer _bar_stamina;
		/// <summary>
		/// One marker per standard position; SetKickerParam shows only the one whose index equals
		/// the kicker's position value.
		/// </summary>
		[SerializeField] GameObject[] _obj_position;
		[SerializeField] GameObject _obj_score_bord;

		/// <summary>
		/// Index 0 shows the team that kicks first and index 1 the other, so the order swaps with
		/// the first-player flag.
		/// </summary>
		[SerializeField] TextUnit[] _text_team_name;

		private bool							_skip_flg = false;

		/// <summary>
		/// Position of the mark for round 0, slot 0; GetScorePos steps out from here.
		/// </summary>
		readonly Vector3 _score_base_pos = new Vector3( -0.65f,   1.45f, -5.0f );
		/// <summary>
		/// Step per round along x and per slot along y, so slot 1 marks sit one row below slot 0.
		/// </summary>
		readonly Vector2 _score_interval = new Vector2(  1.15f,  -1.05f );
		/// <summary>
		/// SetResultLog picks entry 1 when a_result is true, both as the board position and as an
		/// extra shift added to each mark.
		/// </summary>
		readonly Vector2[] _score_offset = new Vector2[]
		{
			new Vector2( 0.0f,   0.0f ),  // player
			new Vector2( 0.0f, -2.5f ),  // enemy
		};

		protected bool _init_flg;
		/// <summary>
		/// One entry per kick taken, in kick order with slots alternating; filled by CalcAction,
		/// and shorter than ten entries when the shootout is decided early.
		/// </summary>
		protected List<ResultData>	_result_data;
		/// <summary>
		/// Sorted by SelectMember with the keeper at the end; CalcAction indexes it by the number
		/// of kicks this side has taken.
		/// </summary>
		protected List<Chara> _player_kicker;
		protected List<Chara> _enemy_kicker;
		protected Chara			_player_keeper;
		protected Chara			_enemy_keeper;
		protected Texture2D[] _pk_demo_core_tex_ary;

		/// <summary>
		/// -1 while undecided, otherwise 0 when the slot-0 side wins and 1 when the slot-1 side
		/// wins, so mapping it to player or enemy needs first_player.
		/// </summary>
		protected int _result = -1;
		/// <summary>
		/// True when the player's side takes slot 0 and kicks first.
		/// </summary>
		private bool _first_player = true;

		/// <summary>
		/// Two marks for the latest kick, indexed by goal flag: 0 for a miss, 1 for a goal.
		/// </summary>
		private SSPUnit[] _ssp_result_now;
		/// <summary>
		/// One mark per entry of _result_data, created with the miss or goal art already chosen.
		/// </summary>
		private SSPUnit[] _ssp_result_log;

		public bool skip_flg{ get { return _skip_flg; } }
		public bool init_flg{ get { return _init_flg; } }
		public int result{ get { return _result; } }
		public bool first_player{ get { return _first_player; } }

		LeagueGame2 _league = null;


		private HttpLoader _http_loader = new HttpLoader();
		public Texture2D[] pk_demo_core_tex_ary{ get { return _pk_demo_core_tex_ary; } }

		/// <summary>
		/// One kick: _index is the round (0 to 4) and _turn the slot within it (0 kicks first), and
		/// together they place its mark on the board.
		/// </summary>
		public class ResultData
		{
			public int _is_enemy;
			public Chara _kicker;
			public Chara _keeper;
			public int _is_goal;

			public int _index;
			public int _turn;

			public int _shoot_success_rate;
			public BALL_ORBIT _ball_orbit;
			public KEEPER_MOTION _keeper_motion;

			/// <summary>
			/// Serialises the kick as |is_enemy,kicker id,keeper id,goal|; GetResultStr joins these
			/// blocks back to back.
			/// </summary>
			public string GetData()
			{
				return "|" + _is_enemy + "," + _kicker.GetManId() + "," + _keeper.GetManId() + "," + _is_goal + "|";
			}
		}

		/// <summary>
		/// GetBallOrbit only ever returns CENTER, RIGHT or LEFT.
		/// </summary>
		public enum BALL_ORBIT
		{
			CENTER,
			RIGHT,
			LEFT,
			REFLECT,
		};

		/// <summary>
		/// CATCHING_CENTER pairs with BALL_ORBIT.CENTER and each punch with the orbit on the same
		/// side; GetBallOrbit and GetKeeperMotion rely on that pairing.
		/// </summary>
		public enum KEEPER_MOTION
		{
			CATCHING_CENTER,
			PUNCHING_RIGHT,
			PUNCHING_LEFT,
			PUNCHING_CENTER = CATCHING_CENTER,	// 旧名.
		};


		// Use this for initialization
		public void Init( LeagueGame2 a_parent, bool a_first_player = true )
		{
			// Loading and the simulation run later in InitCoroutine, so init_flg stays false until
			// that coroutine ends.
			_league = a_parent;

			_skip_flg = false;
			_button_skip.SetDecisionState( ButtonAction.State.NONE );
			// The delegate reads _league when pressed, so it uses the parent stored by the latest
			// Init.
			_button_skip.SetActionFunction( delegate { _skip_flg = true; _league.GotoNextScene(); } );
			// Keeps the button blocked until InitCoroutine clears this flag after the results
			// exist.
			_button_skip._invalid_flg = true;

			// Started on the parent's MonoBehaviour, so the coroutine follows that object's
			// lifetime rather than this one's.
			a_parent.StartCoroutine( InitCoroutine( a_parent, a_first_player ) );

		}

		public void Release()
		{
			Singleton<GameAssetMgr>.GetInstance().ReleaseAsset( ASSET_KEY );
		}

		public ResultData[] GetResultData()
		{
			// Copies the list into a new array; CalcAction must have run first.
			return _result_data.ToArray();
		}

		public string GetResultStr()
		{
			// Returns an empty string before the simulation has run.
			if( _result_data == null ){ return string.Empty; }
			string str = string.Empty;
			// Example: a goal by the enemy followed by a player miss gives two |...| blocks,
			// concatenated in kick order.
			foreach( ResultData each_result_data in _result_data ){ str += each_result_data.GetData(); }
			return str;
		}

		public static bool SkipLeague()
		{
			return false;
		}

		/// PK座組み
		private void SelectMember( bool a_is_enemy, Chara[] a_chara_list )
		{
			// Sorts a copy, so the caller's array keeps its order.
			List<Chara> chara_list = new List<Chara>( a_chara_list );
			chara_list.Sort
			(
				( Chara a, Chara b ) =>
				{
					// Keepers sort after every non-keeper. Among the rest, higher _shoot kicks
					// earlier and ties fall back to ascending member_index: shoots 70 (index 3),
					// 70 (index 1) and 90 give the order 90, index 1, index 3.
					if( a.IsKeeper() ){ return  1;}
					if( b.IsKeeper() ){ return -1;}

					float val = a.GetCharaData()._shoot - b.GetCharaData()._shoot;
					if( val > 0f ){ return -1; }
					if( val < 0f ){ return  1; }

					return a.member_index - b.member_index;
				}
			);

			// Every member, keeper included, goes into the kicker list, and the keeper field ends
			// up as the last keeper in sorted order.
			if( a_is_enemy == false )
			{
				_player_kicker = new List<Chara>();

				for( int i = 0; i < chara_list.Count; ++i )
				{
					_player_kicker.Add( chara_list[ i ] );
					if( chara_list[ i ].IsKeeper() )
					{
						_player_keeper = chara_list[ i ];
					}
				}
			} else
			{
				_enemy_kicker = new List<Chara>();

				for( int i = 0; i < chara_list.Count; ++i )
				{
					_enemy_kicker.Add( chara_list[ i ] );
					if( chara_list[ i ].IsKeeper() )
					{
						_enemy_keeper = chara_list[ i ];
					}
				}
			}
		}

		private void CalcAction()
		{
			// Rebuilds the results from scratch on each call.
			_result_data = new List<ResultData>();
			_result = -1;

			// Arrays are indexed by slot, with slot 0 the side that kicks first, so the loops
			// below never refer to player or enemy directly.
			List<Chara>[] kicker_arr = new List<Chara>[2];
			kicker_arr[0] = ( _first_player == true ) ? _player_kicker : _enemy_kicker;
			kicker_arr[1] = ( _first_player == true ) ? _enemy_kicker : _player_kicker;
			Chara[] keeper_arr = new Chara[2];
			keeper_arr[0] = ( _first_player == true ) ? _player_keeper : _enemy_keeper;
			keeper_arr[1] = ( _first_player == true ) ? _enemy_keeper : _player_keeper;

			// send_card_score holds goals per slot; card_score counts kicks taken per slot and so
			// picks that slot's next kicker.
			int[] send_card_score = new int[ 2 ]{ 0, 0 };
			int[] card_score = new int[ 2 ]{ 0, 0 };	// 送るカードと比較できるように送るカードより1つ前で止めておく

			// At most five rounds of two kicks; the kicker index reaches 4 at most, so each side's
			// list needs five members.
			for( int turn = 0; turn < 5; ++turn )
			{
				for( int i = 0; i < 2; ++i )
				{
					int is_goal = 0;
					int check_i = i;
					Chara kicker = kicker_arr[check_i][card_score[check_i]];
					// Each kicker faces the keeper of the other slot.
					Chara keeper = keeper_arr[(( i == 0 ) ? 1 : 0)];

					// シュート成功率
					int shoot_success_rate = 0;

					// 飛んできたボール軌道
					BALL_ORBIT ball_orbit = (BALL_ORBIT)_league.GetRandVal( 0, 3 );

					// キーパーのモーション
					KEEPER_MOTION keeper_motion = (KEEPER_MOTION)_league.GetRandVal( 0, 3 );

					// 引き分けの場合５回づつキッカーに回ってきて回数が同じならワンプレイヤーの勝ち
					if( turn == 4 && i == 1 )
					{
						// The last kick of round five scores only when the count is level, so the
						// second side wins; with the first side one goal ahead it misses and the
						// first side wins. The shootout never ends level.
						if( send_card_score[0] == send_card_score[1] )
						{
							is_goal = 1;
						}
						else
						{
							is_goal = 0;
						}

					// フリーズ(ハイスコア報酬)でワンプレイヤーが必ず勝つ場合
					}else if( _league.Is1PWinForce() == true )
					{
						// With the forced flag every kick before the final one scores: 4-4 after
						// round four and 5-4 after slot 0 of round five, so the final kick misses
						// and the slot-0 side wins 5-4.
						is_goal = 1;

					// シュートの成功判定
					}else if( IsSuccessShoot( kicker, keeper, ref shoot_success_rate ) == true )
					{
						is_goal = 1;
					}

					ResultData result_data = new ResultData();
					// Slot 0 is the player when first_player is true, and slot 1 when the enemy
					// shoots first.
					result_data._is_enemy = ( ( this.first_player == true ) == ( check_i == 0 ) )? 0 : 1;
					result_data._kicker = kicker;
					result_data._keeper = keeper;
					result_data._is_goal = ( is_goal > 0 )?1:0;
					// _index is the round and _turn the slot, matching the arguments of
					// GetScorePos.
					result_data._index = turn;
					result_data._turn = i;
					result_data._shoot_success_rate = shoot_success_rate;
					// The orbit shown is derived from the keeper motion and the outcome so the two
					// agree.
					result_data._ball_orbit = GetBallOrbit( keeper_motion, result_data._is_goal );
					result_data._keeper_motion = keeper_motion;
					_result_data.Add( result_data );

					send_card_score[ check_i ] += is_goal;	// スコアは結果毎に出力している為、現在のスコアを送る
					card_score[ check_i ]++;	// 結果が無いのにスコアを送らない為、結果が出るまで次のスコアを送らないように判定している

					// Checked after every kick, so the shootout stops as soon as one side can no
					// longer be caught.
					_result = CheckJudgment( turn, i, send_card_score[0],  send_card_score[1] );
					if( _result != -1 ){ break; }
				}

				// Once a result is decided, the round loop is left as well.
				if( _result != -1 ){ break; }
			}

		}

		private IEnumerator InitCoroutine( LeagueGame2 a_parent, bool a_first_player )
		{
			// Cleared here so that anything polling init_flg waits for this run.
			_init_flg = false;

			GameMgr.GetInstance().StartLoadingPanel();

			var asset_mgr = Singleton<GameAssetMgr>.GetInstance();

			asset_mgr.StartLoadAsset_LeaguePKSSPAll( this, ASSET_KEY );

			// Polls once per frame until the asset manager reports the key loaded.
			while( asset_mgr.IsEndLoadAsset( ASSET_KEY ) == false )
			{
				yield return null;
			}

			_pk_demo_core_tex_ary = asset_mgr.LoadAll_league_pk_ssp_texutre();

			_text_team_name[0].SetText( ( a_first_player == true )? a_parent.GetMyTeamName() : a_parent.GetTargetTeamName() );
			_text_team_name[1].SetText( ( a_first_player == true )? a_parent.GetTargetTeamName() : a_parent.GetMyTeamName() );

			// Both start hidden; SetKickerParam(false) takes its hide path because the index
			// defaults to -1.
			_obj_score_bord.SetActive( false );
			SetKickerParam( false );


			// The whole shootout is decided here, before anything is shown.
			Battle( a_parent.GetPlayerAry(), a_parent.GetEnemyAry(), a_first_player );

			// Must follow Battle, because it creates one mark per result entry.
			SetupResultLogSSP( a_parent );

			_init_flg = true;
			GameMgr.GetInstance().EndLoadingPanel();

			_button_skip._invalid_flg = false;
		}

		public void SetKickerParam( bool a_active, int a_index = -1 )
		{
			// Only the call (false, -1) hides the panel; any other call, even with a_active false,
			// shows the kicker of entry a_index, which must then be a valid index.
			if( a_active == false && a_index == -1 )
			{
				_obj_kicker.SetActive( false );
			}else
			{
				Chara kicker = _result_data[a_index]._kicker;

				_obj_kicker.SetActive( true );
				_sprite_face.sprite = kicker.GetIconSprite();
				_text_name.SetText( kicker.GetName() );

				_text_stamina.SetText( kicker.GetStamina() + "/" + kicker.GetStaminaMax() );
				_bar_stamina.SetParam( kicker.GetStamina(), kicker.GetStaminaMax(), SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL );

				for( int i = 0; i < _obj_position.Length; ++i )
				{
					// Only the marker for this kicker's standard position stays active.
					_obj_position[i].SetActive( i == (int)kicker._formation_data.ToStdCharaPosition() );
				}
			}
		}

		public void SetResultLog( bool a_active, bool a_result = false, int a_index = -1 )
		{
			// a_index is the number of kicks revealed: entries before a_index - 1 appear as log
			// marks and entry a_index - 1 as the animated latest mark, so a_index 3 logs kicks 0
			// and 1 and animates kick 2.
			_obj_score_bord.SetActive( a_active );
			_obj_score_bord.GetComponent<ColorSetter>().SetColor( Color.clear );

			// Assigning a Vector2 to the position sets z to 0.
			_obj_score_bord.transform.position = _score_offset[((a_result==true)?1:0)];
			var animation = _obj_score_bord.GetComponent<Animator>();
			animation.speed = _league.GetGameSpeedRate();

			// Both latest marks are hidden first, so only the one for the current kick ends up
			// shown.
			_ssp_result_now[0]._obj.SetActive( false );
			_ssp_result_now[1]._obj.SetActive( false );

			for( int i = 0; i < _ssp_result_log.Length; ++i )
			{
				// With a_active true, entries at or after a_index keep their previous state; with
				// a_active false every log mark is hidden.
				if( a_active == false || i < a_index )
				{
					if( a_active == true )
					{
						// wが０はシュート失敗
						// wが１はシュート成功
						Vector3 pos = GetScorePos( _result_data[i]._index, _result_data[i]._turn );

						// enemyの場合はコート組み込み
						if( a_result == true )
						{
							// Adds the same enemy offset the board took above, so the marks move
							// with the board.
							pos.x += _score_offset[1].x;
							pos.y += _score_offset[1].y;
						}

						if( i == (a_index-1) )
						{
							int w = ( _result_data[i]._is_goal > 0 )? 1 : 0;
							_ssp_result_now[w].SetActive( true );
							_ssp_result_now[w]._obj.transform.position = pos;
							_ssp_result_now[w].AnimationPlay( 0, 1, -1, _league.GetGameSpeedRate() );
						}else
						{
							_ssp_result_log[i].SetActive( true );
							_ssp_result_log[i]._obj.transform.position = pos;
							_ssp_result_log[i].AnimationPlay(0, 1, -1, _league.GetGameSpeedRate() );
						}
					}else
					{
						_ssp_result_log[i].SetActive( false );
					}
				}

			}
		}

		private void Battle( Chara[] a_player_ary, Chara[] a_enemy_ary, bool a_first_player = true )
		{
			/// PK座組み
			SelectMember( false, a_player_ary );
			SelectMember( true, a_enemy_ary );

			// Set before CalcAction, which reads it to order the slots.
			_first_player = a_first_player;

			/// ゲーム進行計算
			CalcAction();
		}

		private void SetupResultLogSSP( LeagueGame2 a_parent )
		{

			// Latest-kick marks: index 0 is the miss art and index 1 the goal art, matching the
			// _is_goal value SetResultLog uses to pick them.
			GameObject[] obj_ary = new GameObject[2];
			obj_ary[0] = a_parent.GetSSP_Obj( "pk_result_x_00" );
			obj_ary[1] = a_parent.GetSSP_Obj( "pk_result_o_00" );

			_ssp_result_now = new SSPUnit[obj_ary.Length];
			for( int i = 0; i < obj_ary.Length; ++i )
			{
				_ssp_result_now[i] = new SSPUnit();
				_ssp_result_now[i].LoadFile_fromResourceObj( obj_ary[i], false );
				// Parked at the origin at z -5 until SetResultLog moves one onto a grid cell.
				_ssp_result_now[i]._obj.transform.position = Vector3.zero;
				_ssp_result_now[i].SetPos_Z( -5.0f );
				_ssp_result_now[i].SetTextureAll( a_parent.GetDemoPKCoreTextureAry() );
				_ssp_result_now[i].SetActive( false );
			}


			obj_ary = new GameObject[2];
			obj_ary[0] = a_parent.GetSSP_Obj( "pk_result_x_01" );
			obj_ary[1] = a_parent.GetSSP_Obj( "pk_result_o_01" );

			// One log mark per kick, built with art chosen by _is_goal and already placed on its
			// grid cell, so SetResultLog only has to show it.
			_ssp_result_log = new SSPUnit[ _result_data.Count ];
			for( int i = 0; i < _result_data.Count; ++i )
			{

				_ssp_result_log[i] = new SSPUnit();
				_ssp_result_log[i].LoadFile_fromResourceObj( obj_ary[_result_data[i]._is_goal], false );
				_ssp_result_log[i]._obj.transform.position = GetScorePos( _result_data[i]._index, _result_data[i]._turn );
				_ssp_result_log[i].SetPos_Z( -5.0f );
				_ssp_result_log[i].SetTextureAll( a_parent.GetDemoPKCoreTextureAry() );
				_ssp_result_log[i].SetActive( false );
			}

		}

		private Vector3 GetScorePos( int a_index, int a_turn )
		{
			// Example: round 2, slot 1 gives x = -0.65 + 2 × 1.15 = 1.65 and y = 1.45 - 1.05 =
			// 0.40, with z staying -5.
			Vector3 pos = _score_base_pos;
			pos.x += _score_interval.x * a_index;
			pos.y += _score_interval.y * a_turn;

			return pos;
		}

		// キーパーのモーションから飛んでくるボール軌道を決める
		private BALL_ORBIT GetBallOrbit( KEEPER_MOTION a_keeper_motion, int a_is_goal )
		{
			// Each candidate has weight 1, so DrawLot picks evenly among them.
			Dictionary<BALL_ORBIT, int> motion_lot = new Dictionary<BALL_ORBIT, int>();

			// 成功確率から飛んできたボール軌道を抽選
			if( a_is_goal > 0 )
			{
				// On a goal the ball goes to one of the two places the keeper did not cover; a
				// right punch, for example, gives CENTER or LEFT with equal weight.
				if( a_keeper_motion == KEEPER_MOTION.CATCHING_CENTER )
				{
					motion_lot.Add( BALL_ORBIT.RIGHT, 1 );
					motion_lot.Add( BALL_ORBIT.LEFT, 1 );
				}else if( a_keeper_motion == KEEPER_MOTION.PUNCHING_RIGHT )
				{
					motion_lot.Add( BALL_ORBIT.CENTER, 1 );
					motion_lot.Add( BALL_ORBIT.LEFT, 1 );
				}else if( a_keeper_motion == KEEPER_MOTION.PUNCHING_LEFT )
				{
					motion_lot.Add( BALL_ORBIT.CENTER, 1 );
					motion_lot.Add( BALL_ORBIT.RIGHT, 1 );
				}
			}else
			{
				// On a miss the ball goes exactly where the keeper moved, leaving a single
				// candidate.
				if( a_keeper_motion == KEEPER_MOTION.CATCHING_CENTER )
				{
					motion_lot.Add( BALL_ORBIT.CENTER, 1 );
				}else if( a_keeper_motion == KEEPER_MOTION.PUNCHING_RIGHT )
				{
					motion_lot.Add( BALL_ORBIT.RIGHT, 1 );
				}else if( a_keeper_motion == KEEPER_MOTION.PUNCHING_LEFT )
				{
					motion_lot.Add( BALL_ORBIT.LEFT, 1 );
				}
			}

			return Common.DrawLot( motion_lot, _league.GetRand() );
		}

		// 飛んできたボール軌道からキーパーのモーションを決める
		private KEEPER_MOTION GetKeeperMotion( BALL_ORBIT a_ball_orbit, int a_is_goal )
		{
			// Mirror of GetBallOrbit: picks a motion that covers the orbit on a miss and one that
			// misses it on a goal.
			Dictionary<KEEPER_MOTION, int> ball_lot = new Dictionary<KEEPER_MOTION, int>();

			// 成功確率から飛んできたボール軌道を抽選
			if( a_is_goal > 0 )
			{
				if( a_ball_orbit == BALL_ORBIT.CENTER )
				{
					ball_lot.Add( KEEPER_MOTION.PUNCHING_RIGHT, 1 );
					ball_lot.Add( KEEPER_MOTION.PUNCHING_LEFT, 1 );
				}else if( a_ball_orbit == BALL_ORBIT.RIGHT )
				{
					ball_lot.Add( KEEPER_MOTION.CATCHING_CENTER, 1 );
					ball_lot.Add( KEEPER_MOTION.PUNCHING_LEFT, 1 );
				}else if( a_ball_orbit == BALL_ORBIT.LEFT )
				{
					ball_lot.Add( KEEPER_MOTION.CATCHING_CENTER, 1 );
					ball_lot.Add( KEEPER_MOTION.PUNCHING_RIGHT, 1 );
				}
			}else
			{
				if( a_ball_orbit == BALL_ORBIT.CENTER )
				{
					ball_lot.Add( KEEPER_MOTION.CATCHING_CENTER, 1 );
				} else if( a_ball_orbit == BALL_ORBIT.RIGHT )
				{
					ball_lot.Add( KEEPER_MOTION.PUNCHING_RIGHT, 1 );
				}else if( a_ball_orbit == BALL_ORBIT.LEFT )
				{
					ball_lot.Add( KEEPER_MOTION.PUNCHING_LEFT, 1 );
				}
			}

			return Common.DrawLot( ball_lot, _league.GetRand() );
		}

		// ゴール判定
		private bool IsSuccessShoot( Chara a_kicker, Chara a_keeper, ref int a_shoot_success_rate )
		{
			// With the k factors fixed at 1, the formula reduces to rp = shoot × kicker rarity and
			// rs = (technic × 0.75 + keeper shoot × 0.25) × keeper rarity.
			float k1 = 1f;

			// キッカーのシュートが対象
			float kicker_shoot = a_kicker.GetCharaData()._shoot;
			float kicker_its = 0f;

			float k3 = 1f;

			float k4 = LeagueUtil.GetCharaRareVal( a_kicker );

			float rp = ( kicker_shoot*k1 + kicker_its*k1 )*k3*k4;


			float k8 = 1f;

			float keeper_speed = a_keeper.GetCharaData()._technic;
			float keeper_its = a_keeper.GetCharaData()._shoot;

			/// 技術×0.75＋IS×0.25
			float k10 = 1f;

			float k11 = LeagueUtil.GetCharaRareVal( a_keeper );

			float rs = (keeper_speed*0.75f + keeper_its*0.25f)*k10*k11*k8;


			// Rate in thousandths. Example: shoot 80 against keeper technic 60 and shoot 20, both
			// rarity 1, gives rp 80 and rs 50, so 80 / 130 × 1000 = 615.38, truncated to 615.
			a_shoot_success_rate = (int)( rp/(rp+rs) * 1000 );

			return _league.IsPercentTrue_1000( a_shoot_success_rate );
		}

		// 判定方法を返し、勝負がついていなければ-1
		private int CheckJudgment( int a_index, int a_turn, int a_first_score, int a_second_score )
		{
			// Scores are in slot order, so a return of 0 means slot 0 wins, not necessarily the
			// player.
			int point = a_first_score - a_second_score;

			if( point > 0 )
			{
				// Kicks the slot-1 side still has. Example: round 2, slot 0 at 3-0 leaves it 3
				// kicks, so 3 > 3 fails and play goes on.
				int remain_counter = 5 - a_index - a_turn;	// 返りmが0以上の場合はシュートが残っている(振り分けは似たようなものばっか）
				// The comparison is strict, so a lead equal to the kicks left keeps the shootout
				// going.
				if( point > remain_counter )
				{
					return 0;	// first team wins
				}
			}
			else if( point < 0 )
			{
				point = Mathf.Abs( point );
				// Kicks the slot-0 side has left, the same after either slot because it already
				// kicked this round. Example: round 2, slot 1 at 0-3 gives 3 > 2, so slot 1 wins.
				int remain_counter = 5 - a_index - 1;
				if( point > remain_counter )
				{
					return 1;	// second team wins
				}
			}

			return -1;	// judgment is impossible
		}

		public void SetActiveSkipButton( bool a_active )
		{
			if( _button_skip != null ){ _button_skip.gameObject.SetActive( a_active ); }
		}





	}
}
