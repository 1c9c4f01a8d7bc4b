/*
 * Character AI as a queued state machine whose behaviours run as coroutines on the league object.
 * SetAiStatus only queues a next status. Update promotes the queued status whenever the current
 * status is NONE, picks the matching coroutine and starts it through _league. Each coroutine wraps
 * its body in a ScopeProxy whose callback, EndAiCoroutine, resets the current status to NONE, so
 * the following Update can launch whatever was queued meanwhile. Exe_Wait is the decision step
 * that queues the next behaviour from ball ownership, distance and team advantage; Stop halts the
 * running coroutine and clears both statuses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2{
	public class CharaAI_old
	{		
		/// <summary>
		/// Both references are set by Startup and are needed before Update or any coroutine runs;
		/// _league also hosts the coroutines.
		/// </summary>
		protected LeagueGame2 _league;
		protected Chara _chara;

		// 現在のステータス.
		protected CHARA_AI_STATUS _ai_status = CHARA_AI_STATUS.NONE;

		// 次のステータス.
		protected CHARA_AI_STATUS _ai_next_status = CHARA_AI_STATUS.NONE;

		// コルーチン.
		IEnumerator _corutine = null;

		public CharaAI_old()
		{
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public static CharaAI CreateCharaAI( LeagueGame2 league , Chara chara )
		{
			// Constructs a CharaAI rather than this class and starts it with the league, the
			// character and 1.0f.
			CharaAI charaai = new CharaAI();
			charaai.Startup( league , chara , 1.0f );
			return charaai;
		}
	
		/// <summary>
		/// 起動.
		/// </summary>
		public void Startup( LeagueGame2 league , Chara chara )
		{
			_chara = chara;
			_league = league;

			// Queues WAIT, so the first Update, with the current status still NONE, starts the
			// decision coroutine.
			SetAiStatus( CHARA_AI_STATUS.WAIT );
		}


		/// <summary>
		/// AIコルーチン開始.
		/// </summary>
		public void StartAiCoroutine()
		{
		}

		/// <summary>
		/// AIコルーチン終了.
		/// </summary>
		public void EndAiCoroutine()
		{
			// Freeing the current slot lets the next Update promote the queued status; each
			// behaviour calls this from its ScopeProxy.
			_ai_status = CHARA_AI_STATUS.NONE;
		}

		/// <summary>
		/// 停止.
		/// </summary>
		public void Stop()
		{
			// コルーチンが有効なら止める.
			if( null != _corutine ){
				// 振る舞いを停止する.
				_league.StopCoroutine( _corutine );
				// Clearing the reference makes a second Stop skip StopCoroutine.
				_corutine = null;
			}

			_ai_status = CHARA_AI_STATUS.NONE;
			_ai_next_status = CHARA_AI_STATUS.NONE;
		}


		/// <summary>
		/// AIステータスを設定する.
		/// </summary>
		public void SetAiStatus( CHARA_AI_STATUS ai_status )
		{
			// Only queues; the status takes effect once the current one has returned to NONE.
			_ai_next_status = ai_status;
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public virtual void Update()
		{
			// 次の状態が有効なら設定し、コルーチンを回す.
			if( _chara.IsBall() == true && _chara.IsEnemy() == false ){
				// A non-enemy character holding the ball runs no AI, and its queued status waits
				// until it loses the ball.
				return;
			}

			// AIが実行中でないとき.
			if( _ai_status == CHARA_AI_STATUS.NONE ){
				// 次のAIステータスを設定.
				_ai_status = _ai_next_status;
				// The queue is emptied so a status runs once unless a coroutine queues it again.
				_ai_next_status = CHARA_AI_STATUS.NONE;

				// 現在のAIに対応する振る舞いコルーチンを取得.
				_corutine = null;
				if( _ai_status == CHARA_AI_STATUS.WAIT ){
					_corutine = Exe_Wait();
				}
				else if( _ai_status == CHARA_AI_STATUS.NONE ){
					// An empty queue still maps to the decision coroutine, which picks a fresh
					// status.
					_corutine = Exe_Wait();
				}
				else if( _ai_status == CHARA_AI_STATUS.FORMATION_KEEP_ATK ){
					_corutine = Exe_FormationKeep_Atk();
				}
				else if( _ai_status == CHARA_AI_STATUS.FORMATION_KEEP ){
					_corutine = Exe_FormationKeep();
				}
				else if( _ai_status == CHARA_AI_STATUS.TRY_GET_BALL ){
					_corutine = Exe_TryGetBall();
				}
				else if( _ai_status == CHARA_AI_STATUS.ATK ){
					_corutine = Exe_Atk();
				}

				// 対応する振る舞いコルーチンが有効なら、コルーチンスタートさせる.
				if( null != _corutine ){
					StartAiCoroutine();
					// StartAiCoroutine does nothing; the coroutine runs on _league's
					// MonoBehaviour.
					_league.StartCoroutine( _corutine );
				}
			}
		}

		/// <summary>
		/// 待機コルーチン.
		/// </summary>
		IEnumerator Exe_Wait()
		{
			// Leaving the using block, including through yield break, disposes the proxy and calls
			// EndAiCoroutine.
			using( new ScopeProxy( delegate( object args){
				EndAiCoroutine();
			},this)){

				// 有利度.
				float adv_val = _league.GetTeamAdvantageVal( _chara );
				if( _chara.IsKeeper() == true ){
					// Keepers queue nothing, so the next Update runs the decision step again.
					yield break;
				}

				Chara ball_chara = _league.GetBallChara();
				Vector2 ball_pos = _league.GetBallPos();

				// ボールを持っていないチームなら.
				if( ball_chara == null ){
					SetAiStatus( CHARA_AI_STATUS.TRY_GET_BALL );
				}
				// ボールの位置が自分のチームなら攻撃する.
				else if( ball_chara.GetTeamId() == _chara.GetTeamId() ){					
					if( _chara.IsBall() == true ){
						SetAiStatus( CHARA_AI_STATUS.ATK );
					}
					else{
						SetAiStatus( CHARA_AI_STATUS.FORMATION_KEEP_ATK );
					}
				}
				// ボールに近い場合はボールを奪う
				else if( Common.IsHitCircle2Circle( ball_pos, 1f , _chara.GetFormationPos() , 120f ) ){
					SetAiStatus( CHARA_AI_STATUS.TRY_GET_BALL );
				}
				// フォーメーションキープ.
				else if( adv_val > 0.5f ){
					SetAiStatus( CHARA_AI_STATUS.FORMATION_KEEP );
				}
				// フォーメーションキープ攻撃参加.
				else{
					SetAiStatus( CHARA_AI_STATUS.FORMATION_KEEP_ATK );
				}
			}
			yield return null;
		}

		/// <summary>
		/// フォーメーションキープ攻撃参加 コルーチン.
		/// </summary>
		IEnumerator Exe_FormationKeep_Atk()
		{
			using( new ScopeProxy( delegate( object args){
				EndAiCoroutine();
			},this)){
				Vector2 ball_pos = _league.GetBallPos();

				Vector2 formation_base_pos = _chara.GetFormationPos();

				// 有利度.
				float adv_val = _league.GetTeamAdvantageVal( _chara );

				// 基本はフォーメーション位置.
				_chara.SetTergetPos( _chara.GetFormationPos() );


				// FW chases the ball only above 4 advantage, MF pushes forward only above 6, and
				// DF goes to the ball below 0.3; otherwise each returns to formation.
				switch( _chara.GetPositionType() ){
				case POSITION_TYPE.FW:
					if( 4f < adv_val ){
						_chara.SetTergetPos( _league.GetBallPos() );
					}
					else{
						_chara.SetTergetPos( _chara.GetFormationPos() );
					}	
					break;

				case POSITION_TYPE.MF:
					if( 6f < adv_val ){
						// The target is the current X plus GetGoalDir_X(10f), with Y unchanged.
						_chara.SetTergetPos( _chara.GetGoalDir_X( 10f ) + _chara._pos.x , _chara._pos.y );
					}else{
						_chara.SetTergetPos( _chara.GetFormationPos() );
					}
					break;

				case POSITION_TYPE.DF:
					if( adv_val < 0.3f ){
						// 有利度が低い(ディフェンスラインによせる).
						_chara.SetTergetPos( _league.GetBallPos() );
					}
					else{
						_chara.SetTergetPos( _chara.GetFormationPos() );
					}
					break;
				}


			}
			yield return null;
		}


		//================================================
		/// <summary>
		/// フォーメーションキープ コルーチン.
		/// </summary>
		IEnumerator Exe_FormationKeep()
		{
			using( new ScopeProxy( delegate( object args){
				EndAiCoroutine();
			},this)){
				Vector2 ball_pos = _league.GetBallPos();

				Vector2 formation_base_pos = _chara.GetFormationPos();

				// 有利度.
				float adv_val = _league.GetTeamAdvantageVal( _chara );

				// 基本はフォーメーション位置.
				_chara.SetTergetPos( _chara.GetFormationPos() );


				switch( _chara.GetPositionType() ){
				case POSITION_TYPE.FW:
				case POSITION_TYPE.MF:
					_chara.SetTergetPos( _chara.GetFormationPos() );
					break;

				case POSITION_TYPE.DF:

					if( adv_val < 0.3f ){
						// 有利度が低い(ディフェンスラインによせる).
						_chara.SetTergetPos( _league.GetBallPos() );
					}
					else{
						_chara._target_pos.x += 1;
					}
					break;
				}

				_chara.SetTergetPos( _chara.GetFormationPos() );
			}
			yield return null;
		}

		/// <summary>
		/// ボールを奪う コルーチン.
		/// </summary>
		IEnumerator Exe_TryGetBall()
		{
			using( new ScopeProxy( delegate( object args){
				EndAiCoroutine();
			},this)){
				// The ball position is read once; the coroutine ends right away, so Update repeats
				// the lookup.
				_chara.SetTergetPos( _league.GetBallPos() );
			}
			yield return null;
		}

		/// <summary>
		/// 攻撃 コルーチン.
		/// </summary>
		IEnumerator Exe_Atk()
		{
			using( new ScopeProxy( delegate( object args){
				EndAiCoroutine();
			},this)){
				// Heads toward the goal GetGoalPos returns for this character.
				_chara.SetTergetPos( _league.GetGoalPos( _chara ) );
			}
			yield return null;
		}
	}
}
