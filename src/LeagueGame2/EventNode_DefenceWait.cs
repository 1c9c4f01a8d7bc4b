/*
 * Resolves a dribble duel between the event owner as attacker and one or more defenders taken from
 * the event parameters, tried in order. OnExeEvent decides the duels, fills _result_ary, adjusts
 * fans and stop counts, and records who ends up with the ball. OnPlayEnd then updates the action
 * combo from the first and last holders. The demo methods replay the results and hand the ball to
 * _last_ball_chara, so OnExeEvent must run before OnPlayResultDemo, which reads the array it
 * creates.
 */
using UnityEngine;

namespace LeagueGame2{
	/// <summary>
	/// ディフェンス待
	/// </summary>
	public class EventNode_DefenceWait : EventNode{
		/// <summary>
		/// WIN is 0, so array entries that are never assigned read as WIN.
		/// </summary>
		enum BTL_RESULT : int
		{
			WIN = 0,
			BALL_OUT = 1,
			LOSE,
		}

		/// <summary>
		/// Holds one result per defender, in the order of _defence_chara_ary.
		/// </summary>
		private BTL_RESULT [] _result_ary = null;
		private Chara _offence_chara = null;
		private CmdNode _offece_node = null;
		private Chara [] _defence_chara_ary = null;
		/// <summary>
		/// Tracks who holds the ball after the duels. It starts as the holder at OnExeEvent and
		/// ends as the attacker or as the defender who stopped him.
		/// </summary>
		private Chara _last_ball_chara = null;
		private Chara _start_ball_chara = null;

		public EventNode_DefenceWait(){
		}

		public override void onStartup(){
			_offence_chara = GetEventOwnerChara();
			_offece_node = _offence_chara.GetCmdNode();
			// Defenders are copied into an array once here, so later changes to the parameter list
			// do not alter this array.
			_defence_chara_ary = GetEventParamCharaList().ToArray();
		}

		public override void onStartupEvent(){
			AddEventChara( _offence_chara );

			for( int i=0; i < _defence_chara_ary.Length; i++ ){
				AddEventChara( _defence_chara_ary[i] );
			}
		}

		public override void OnExeEvent(){
			Chara offence_chara = _offence_chara;
			CmdNode offence_node = _offece_node;

			// Entries for defenders after a loss are never written and keep the default value WIN.
			// OnPlayResultDemo stops at the first non-WIN, so those entries are never shown.
			_result_ary = new BTL_RESULT[ _defence_chara_ary.Length ];

			// ボールを持っていたチーム
			_start_ball_chara = _league.GetBallChara();
			_last_ball_chara = _start_ball_chara;

			// When the enemy held the ball at the start, combo tracking is forced onto the enemy
			// team and its count is reset before any duel.
			if( _start_ball_chara.IsEnemy() == true ){
				_league.SetActionComboTeamId_force( _start_ball_chara.GetTeamId() );
				_league.ResetActionComboCnt( true );
			}

			if( offence_node.IsCmdType( CMD_TYPE.SKILL ) ){
				// カウント
				offence_node.GetSkillData().AddUseCount(1);
			}

			for( int i=0; i < _defence_chara_ary.Length; i++ ){
				Chara defence_chara = _defence_chara_ary[i];
				CmdNode defence_node = defence_chara.GetCmdNode();

				bool b = LeagueUtil.ExeDribbleBtlCheck( _league, offence_chara, defence_chara );

				// SPスキルではない場合は、カウントしない
				if( defence_node.IsCmdType( CMD_TYPE.SKILL ) == true ){
					// カウント
					defence_node.GetSkillData().AddUseCount(1);
				}

				// In tutorial play the attacker wins every duel, and the success flags are set to
				// match.
				if( _league.IsTutorial() == true ){
					b = true;
					offence_chara.SetCmdSuccess( true );
					defence_chara.SetCmdSuccess( false );
				}

				// 攻勝
				if( b == true ){
					// On a win the ball stays with the attacker and the loop moves on, so one
					// attacker may beat several defenders in a row. Fans: the attacker gets +4 for
					// a plain command or +2 for a skill, and the defender gets +1 for plain or +2
					// for a skill.
					_result_ary[i] = BTL_RESULT.WIN;
					_last_ball_chara = offence_chara;
					defence_chara.SetStopCnt( 72 );	// 4秒

					// ファン動員UP
					if( offence_node.IsCmdType( CMD_TYPE.SKILL ) ){
						offence_chara.AddFan( 2 );
					}else{
						offence_chara.AddFan( 4 );
					}
					if( defence_node.IsCmdType( CMD_TYPE.SKILL ) ){
						defence_chara.AddFan( 2 );
					}else{
						defence_chara.AddFan( 1 );
					}

				}else{
					// 攻勝で抜かれた
					bool is_ball_out = _league.IsPercentTrue( 50 ) && _league.IsBallOutArea( offence_chara._pos );
					if( is_ball_out == true ){
						// ボールアウト
						_result_ary[i] = BTL_RESULT.BALL_OUT;
					}else{
						// 抜かれた
						_result_ary[i] = BTL_RESULT.LOSE;
					}

					// ボール持ったまま
					offence_chara.SetStopCnt( 72 );	// 4秒

					// The defender takes the ball, and the fan gains reverse the win case: the
					// attacker gets +2 for plain or +1 for a skill, and the defender gets +2 for
					// plain or +4 for a skill.
					_last_ball_chara = defence_chara;

					// ファン動員UP
					if( offence_node.IsCmdType( CMD_TYPE.SKILL ) ){
						offence_chara.AddFan( 1 );
					}else{
						offence_chara.AddFan( 2 );
					}
					if( defence_node.IsCmdType( CMD_TYPE.SKILL ) ){
						defence_chara.AddFan( 4 );
					}else{
						defence_chara.AddFan( 2 );
					}

					// ディフェンスは1人しか抜けないので、break
					break;
				}
			}

			// ターンを次へ
			SetNextTern(true);
		}

		/// <summary>
		/// In every path the combo team becomes the last holder's team, and the combo count is
		/// reset only when the ball ends with the enemy. For example, if the enemy starts with the
		/// ball and an ally defender wins it, the team is set to the ally's and the count is kept.
		/// </summary>
		public override void OnPlayEnd(){
			// 味方に戻ってくるときに相手がボールを取ってたら増やさない

			_league.SetActionComboTeamId_force( _last_ball_chara.GetTeamId() );

			// アクションコンボが成立したか(味方のアクションが連続したかで判定)
			if( _start_ball_chara.IsEnemy() == true && _last_ball_chara.IsEnemy() == false ){
				_league.SetActionComboTeamId_force( _last_ball_chara.GetTeamId() );
			}else{
				// 相手に渡った時点でカウント初期化（味方に戻る時は初期化しない)
				// フリーキックとか、コーナーキックで初期化は出来ないので、ディフェンスだけだとおかしいかも
				// しかし、そうなるとコーナーキックなどをした場合に、繋がやすくはなるけど（確率アタック確定）
				if( _last_ball_chara.IsEnemy() == true ){
					_league.ResetActionComboCnt( false );
				}
				_league.SetActionComboTeamId_force( _last_ball_chara.GetTeamId() );
			}
		}

		/// <summary>
		/// Registers skill titles for the attacker and for every defender using a skill, including
		/// defenders after a loss whose duel is not replayed.
		/// </summary>
		public override void onStartupResultDemo(){
			Chara offence_chara = _offence_chara;
			CmdNode offence_node = _offece_node;

			if( offence_node.IsCmdType( CMD_TYPE.SKILL ) ){
				// タイトル
				SkillDataActive skill_data = offence_node.GetSkillData();
				AddEventSkill( skill_data );
			}

			for( int i=0; i < _defence_chara_ary.Length; i++ ){
				Chara defence_chara = _defence_chara_ary[i];
				CmdNode defence_node = defence_chara.GetCmdNode();

				if( defence_node.IsCmdType( CMD_TYPE.SKILL ) ){
					// タイトル
					SkillDataActive skill_data = defence_node.GetSkillData();
					AddEventSkill( skill_data );
				}					
			}
		}

		public override void OnPlayResultDemo(){
			Chara offence_chara = _offence_chara;
			CmdNode offence_node = _offece_node;

			// A skill used by the attacker gets its own demo first, with the first defender as its
			// opponent.
			if( offence_node.IsCmdType( CMD_TYPE.SKILL ) ){
				// 「スキルタイトル」
				SkillDataActive skill_data = offence_node.GetSkillData();

				_title = skill_data._skill_name;

				LeagueDemoPlayer player = CreateAddDemo( skill_data.GetDemoName(), _league.IsDemoRev( offence_chara ) );

				player.SetSkill( offence_chara, skill_data, _league.GetSPPoint( offence_chara.IsEnemy() ) );
				player.SetDemoTitle( _title );

				// 操作側
				player.SetDemo_1P( offence_chara );
				player.SetGaugeChara_1P( offence_chara, STATUS_INDEX.DRIBBLE, STATUS_INDEX.NONE );

				player.SetGaugeChara_2P( null, STATUS_INDEX.TEC, STATUS_INDEX.DRIBBLE );

				player.SetFateChara( offence_chara, _defence_chara_ary[0] );
			}

			for( int i=0; i < _result_ary.Length; i++ ){
				tmp_PlayResultDemo( i );

				// 最初の一人に抜かれたら他のプレイヤーは相手しない
				if( _result_ary[i] != BTL_RESULT.WIN ){
					break;
				}
			}

			// After all demos are queued, the ball is handed to the final holder and
			// SetPos_BtlWarp is applied to that player.
			if( _last_ball_chara != null ){
				_league.SetBallChara( _last_ball_chara );
				_last_ball_chara.SetPos_BtlWarp();
			}
		}

		protected void tmp_PlayResultDemo( int index ){
			int val = GetValParam();

			int demo_offence_count = 0;
			int demo_defence_count = 0;

			Chara offence_chara = _offence_chara;
			CmdNode offence_node = _offece_node;

			Chara defence_chara = _defence_chara_ary[index];
			CmdNode defence_node = defence_chara.GetCmdNode();
			SkillDataActive skill_data = defence_node.GetSkillData();

			if( defence_node.IsCmdType( CMD_TYPE.SKILL ) ){
				// 「スキルタイトル」
				if( defence_chara.IsEnemy() == false ){
					_title = defence_node.GetSkillName();
				}

				// A defender's sliding skill plays its demo from the defender's side, hence the
				// inverted reverse flag. The success percent shown is the ally's: the defender's
				// when the attacker is an enemy, otherwise the attacker's.
				if( defence_node.IsCmdType( CMD_TYPE.SLIDING ) ){
					LeagueDemoPlayer player = CreateAddDemo( skill_data.GetDemoName(), !_league.IsDemoRev( defence_chara ) );
					player.SetSkill( defence_chara, defence_node.GetSkillData(), _league.GetSPPoint( defence_chara.IsEnemy() ) );

					// （取る側）
					player.SetDemo_1P( defence_chara );
					player.SetGaugeChara_1P( null, STATUS_INDEX.DRIBBLE, STATUS_INDEX.NONE );

					player.SetGaugeChara_2P( defence_chara, STATUS_INDEX.TEC, STATUS_INDEX.DRIBBLE );

					player.SetFateChara( defence_chara, offence_chara );
					// どちらのカードを表示するのかを使える方により表示
					// HITで勝利時のみ利用するのがはっきりしているので、そちらを表示
					if( offence_chara.IsEnemy() == true ){
						player.SetSuccessPer( defence_chara.GetCmdSuccessPer() );
					}else{
						player.SetSuccessPer( offence_chara.GetCmdSuccessPer() );
					}
				}
			}

			// defence_type is 0 when the attacker's command is neither DRIBBLE nor CANT_MOVE.
			// Otherwise it is 1 for a defender using SLIDING or CANT_MOVE, and 2 for any other
			// defence. Type 1 picks a sliding fail or sliding success demo by result, and type 2
			// always adds the avoid demo at the end, whatever the result.
			int defence_type = 0;
			if( offence_node.IsCmdTypeOR( CMD_TYPE.DRIBBLE, CMD_TYPE.CANT_MOVE ) ){
				if( defence_node.IsCmdTypeOR( CMD_TYPE.SLIDING, CMD_TYPE.CANT_MOVE ) ){
					defence_type = 1;
				}else{
					defence_type = 2;
				}
			}

			if( _result_ary[index] == BTL_RESULT.WIN ){
				// スライディング失敗の場合は、攻勝のみ表示
				if( defence_type == 1 ){
					// 「スライディングが失敗して」
					tmp_CreateAddDemo( "sliding_fail", !_league.IsDemoRev( defence_chara ), offence_chara, defence_chara );
				}
				
			}else if( _result_ary[index] == BTL_RESULT.BALL_OUT ){
				//==============
				{
					// 「スライディングに成功して」
					if( defence_type == 1 ){
						tmp_CreateAddDemo( "sliding_success", !_league.IsDemoRev( defence_chara ), offence_chara, defence_chara );
					}
				}

				//==============
				{
					// On ball out, a member change is queued first when member change data exists,
					// then a throw-in at the ball position for the defender.
					UnityEngine.Vector2 events_pos = _league.GetBallPos();

					// 前
					bool is_front = false;

					Vector2 near_point = Common.GetNearestPoint( events_pos, new Vector2( events_pos.x, 0 ), new Vector2( events_pos.x, 680 ) );
					if( near_point.y == 680 ){
						is_front = true;
					}else{
						is_front = false;
					}

					if( is_front == true ){
						tmp_CreateAddDemo( "ball_out_bottom", _league.IsDemoRev( offence_chara ), offence_chara, defence_chara );
					}else{
						tmp_CreateAddDemo( "ball_out_bottom", _league.IsDemoRev( offence_chara ), offence_chara, defence_chara );
					}

					// メンバーチェンジ
					if( _league.IsMemberChangeData() == true ){

						_league.PushEvent( new EventNode_MemberChange(), 0, offence_chara );
					}

					// スロー
					_league.PushEvent( new EventNode_ThrowIn( events_pos, defence_chara ), 0, offence_chara );
				}

			}else{
				if( defence_type == 1 ){
					// 「スライディングに成功して」
					tmp_CreateAddDemo( "sliding_success", !_league.IsDemoRev( defence_chara ), offence_chara, defence_chara );
				}
			}

			// マルドリブルバトルの場合、勝利を相手してしまうため
			if( defence_type == 2 ){
				tmp_CreateAddDemo( "dribble_btl_avoid", !_league.IsDemoRev( defence_chara ), offence_chara, defence_chara );
			}
		}

		/// <summary>
		/// Builds a duel demo with the attacker as 1P and the defender as 2P, and a title computed
		/// from both commands. The success percent follows the same ally-side rule as the sliding
		/// skill demo.
		/// </summary>
		private void tmp_CreateAddDemo( string demo_name, bool demo_rev, Chara offence_chara, Chara defence_chara ){

			CmdNode offence_node = offence_chara.GetCmdNode();
			CmdNode defence_node = defence_chara.GetCmdNode();

			var player = CreateAddDemo( demo_name, demo_rev );

			string title = LeagueUtil.GetCalcDemoTitle( offence_chara, offence_node, defence_chara, defence_node );
			player.SetDemoTitle( title );

			// 攻撃側(1p)
			player.SetDemo_1P( offence_chara );
			player.SetDemo_2P( defence_chara );

			player.SetGaugeChara_1P( offence_chara, STATUS_INDEX.DRIBBLE, STATUS_INDEX.NONE);
			player.SetGaugeChara_2P( defence_chara, STATUS_INDEX.TEC, STATUS_INDEX.DRIBBLE);

			// コチラのカードを表示
			player.SetFateChara( defence_chara, offence_chara );

			// どちらのカードを表示するのかを使える方により表示
			// HITで勝利時のみ利用するのがはっきりしているので、そちらを表示
			if( offence_chara.IsEnemy() == true ){
				player.SetSuccessPer( defence_chara.GetCmdSuccessPer() );
			}else{
				player.SetSuccessPer( offence_chara.GetCmdSuccessPer() );
			}

		}
	}
}
