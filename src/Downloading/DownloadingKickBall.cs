/*
 * Handles kicking a ball toward one of four x positions. init creates the animation view and wires
 * the kick button. Each accepted kick hides the waiting ball, tweens hit_obj along a path chosen
 * by ball_position and set_ball_type, and loads the matching kick animation. When the tween
 * completes, setBallSymbol reports a missed gold ball through allHit, removes the animation, draws
 * the next type from n_ballMark and puts hit_obj back at its start, which re-enables kicking.
 * _kick_flg blocks a second kick until that reset, and a panel sets IsHit when the ball lands on
 * it.
 */
using UnityEngine;

namespace Downloading
{
	/// <summary>
	/// ダウンローディング：キックボール
	/// </summary>
	public class DownloadingKickBall : MonoBehaviour {
	
		/// <summary>
		/// 通常ボール
		/// </summary>
		[SerializeField] private GameObject normal_ball;
	
		/// <summary>
		/// ピンクボール
		/// </summary>
		[SerializeField] private GameObject pink_ball;
	
		/// <summary>
		/// ゴールドボール
		/// </summary>
		[SerializeField] private GameObject gold_ball;
	
		/// <summary>
		/// けるときに使うボタン
		/// </summary>
		[SerializeField] private ButtonAction _kick;

		/// <summary>
		/// 次のボールを表示しているオブジェクト
		/// </summary>
		[SerializeField] private DownLoadingNextBallMark n_ballMark;
		
		/// <summary>
		/// タマからヒットやり直しまでの通過点に使っているオブジェクト
		/// </summary>
		[SerializeField] private GameObject hit_obj;
		
		/// <summary>
		/// ボールの種類
		/// </summary>
		[SerializeField] private DownLoadingHitObject hit_obj_type;
		
		/// <summary>
		/// ボールの影オブジェクト
		/// </summary>
		[SerializeField] private GameObject shadow_obj;
		
		/// <summary>
		/// ボールを出現させるポジション
		/// </summary>
		[SerializeField] private  int ball_position;

		/// <summary>
		/// Created in init. setBallSymbol deletes its loaded content on every reset, so init must
		/// run before the first kick or setBallSymbol call.
		/// </summary>
		private SSPUnit _ball_ssp_unit_g;
		private GameObject _ball_ssp_view;
	
		/// <summary>
		/// 次に出現するボールの種類
		/// </summary>
		public int set_ball_type;
	
		/// <summary>
		/// タマからヒットやり直しまでの通過点に使っているオブジェクト(初期位置)
		/// </summary>
		private Vector3 base_hitobj_position;
	
		/// <summary>
		/// Set by a panel when this ball hits it and cleared on each reset. It is read only for the
		/// gold-miss check in setBallSymbol.
		/// </summary>
		private bool _is_hit = false;
		public bool IsHit
		{
			get{ return _is_hit; }
			set{ _is_hit = value; }
		}
	
		/// <summary>
		/// True while a kick may start. symbolHide clears it and only setBallSymbol sets it again,
		/// so returnHitSymbol alone does not re-enable kicking.
		/// </summary>
		private bool _kick_flg = true;

		/// <summary>
		/// Must run once before use. It creates the view and unit that the kick handler and
		/// setBallSymbol depend on, then records where hit_obj starts.
		/// </summary>
		public void init(){
			_is_hit = false;

			// The view is created under this object and put on the Interface layer, and each kick
			// loads its animation into it.
			_ball_ssp_view = SSPUnit.CreateSSPViewObj( gameObject );
			Common.SetLayer ( _ball_ssp_view, "Interface");
			_ball_ssp_unit_g = new SSPUnit();

			//けるボタン
			_kick.SetActionFunction( delegate {
				// Presses while a kick is in flight are ignored, because symbolHide clears the
				// flag before any tween starts.
				if(_kick_flg){
					symbolHide();
					// Types 1 and 2 pick their own tween and resource family, and any other value,
					// 0 included, is the normal ball. ball_position must be 0 to 3. For any other
					// value no tween starts, so setBallSymbol is never reached from this kick and
					// the button stays blocked.
					if(set_ball_type == 1){//pink_ball
						pink_action();
						if(ball_position == 0){
							_ball_ssp_unit_g.LoadFile_fromResourceObj (Resources.Load ("MiniGame/minigame/Prefab/slw_00"), false, _ball_ssp_view);
						}
						else if(ball_position == 1){
							_ball_ssp_unit_g.LoadFile_fromResourceObj (Resources.Load ("MiniGame/minigame/Prefab/slw_01"), false, _ball_ssp_view);
						}
						else if(ball_position == 2){
							_ball_ssp_unit_g.LoadFile_fromResourceObj (Resources.Load ("MiniGame/minigame/Prefab/slw_02"), false, _ball_ssp_view);
						}
						else if(ball_position == 3){
							_ball_ssp_unit_g.LoadFile_fromResourceObj (Resources.Load ("MiniGame/minigame/Prefab/slw_03"), false, _ball_ssp_view);
						}
						// Each of the three branches places the loaded animation at z −5.
						_ball_ssp_unit_g.SetPos_Z ( -5.0f );
					}
					else if(set_ball_type == 2){//gold_ball
						gold_action();
						if(ball_position == 0){
							_ball_ssp_unit_g.LoadFile_fromResourceObj (Resources.Load ("MiniGame/minigame/Prefab/shrp_00"), false, _ball_ssp_view);
						}
						else if(ball_position == 1){
							_ball_ssp_unit_g.LoadFile_fromResourceObj (Resources.Load ("MiniGame/minigame/Prefab/shrp_01"), false, _ball_ssp_view);
						}
						else if(ball_position == 2){
							_ball_ssp_unit_g.LoadFile_fromResourceObj (Resources.Load ("MiniGame/minigame/Prefab/shrp_02"), false, _ball_ssp_view);
						}
						else if(ball_position == 3){
							_ball_ssp_unit_g.LoadFile_fromResourceObj (Resources.Load ("MiniGame/minigame/Prefab/shrp_03"), false, _ball_ssp_view);
						}
						_ball_ssp_unit_g.SetPos_Z ( -5.0f );
					}
					else{
						normal_action();
						if(ball_position == 0){
							_ball_ssp_unit_g.LoadFile_fromResourceObj (Resources.Load ("MiniGame/minigame/Prefab/str_00"), false, _ball_ssp_view);
						}
						else if(ball_position == 1){
							_ball_ssp_unit_g.LoadFile_fromResourceObj (Resources.Load ("MiniGame/minigame/Prefab/str_01"), false, _ball_ssp_view);
						}
						else if(ball_position == 2){
							_ball_ssp_unit_g.LoadFile_fromResourceObj (Resources.Load ("MiniGame/minigame/Prefab/str_02"), false, _ball_ssp_view);
						}
						else if(ball_position == 3){
							_ball_ssp_unit_g.LoadFile_fromResourceObj (Resources.Load ("MiniGame/minigame/Prefab/str_03"), false, _ball_ssp_view);
						}
						_ball_ssp_unit_g.SetPos_Z ( -5.0f );
					}
				}
			} );
	
			// Recorded after setup and before any kick, so every later reset returns hit_obj to
			// where it was when init ran.
			base_hitobj_position = hit_obj.transform.position;
		}
	
		// Use this for initialization
		void Start () {
		}
	
		// Update is called once per frame
		void Update () {
		}
	
		void symbolHide()
		{
			// Clearing the flag here is what marks a kick as accepted.
			_kick_flg = false;
			shadow_obj.SetActive( false );
	
			normal_ball.SetActive(false);
			pink_ball.SetActive( false );
			gold_ball.SetActive( false );
	
		}
		
////ボールのアクション
		private void normal_action(){
			// Normal kick: hit_obj moves straight to y 1.5 over 0.5 s, at x −2.6, −0.91, 0.98 or
			// 2.58 for positions 0 to 3. Its oncomplete calls setBallSymbol on this object.
			if(ball_position == 0){
				iTween.MoveTo(hit_obj, iTween.Hash("x", -2.6,"y", 1.5,"time", 0.5,"easeType", iTween.EaseType.linear,
				                                   "oncomplete","setBallSymbol" ,
				                                   "oncompletetarget", this.gameObject));
			}
			else if(ball_position == 1){
				iTween.MoveTo(hit_obj, iTween.Hash("x", -0.91,"y", 1.5,"time", 0.5,"easeType", iTween.EaseType.linear,
				                                            "oncomplete","setBallSymbol" ,
				                                           "oncompletetarget", this.gameObject));
			}
			else if(ball_position == 2){
				iTween.MoveTo(hit_obj, iTween.Hash("x", 0.98,"y", 1.5,"time", 0.5,"easeType", iTween.EaseType.linear,
				                                            "oncomplete","setBallSymbol" ,
				                                           "oncompletetarget", this.gameObject));
			}
			else if(ball_position == 3){
				iTween.MoveTo(hit_obj, iTween.Hash("x", 2.58,"y", 1.5,"time", 0.5,"easeType", iTween.EaseType.linear,
				                                            "oncomplete","setBallSymbol" ,
				                                           "oncompletetarget", this.gameObject));
			}
		}

		private void pink_action(){
			if(ball_position == 0){
				// Same path as the normal kick, but it starts after a 0.4 s delay, so it finishes
				// 0.9 s after the press.
				iTween.MoveTo(hit_obj, iTween.Hash("x", -2.6,"y", 1.5,"time", 0.5, "delay", .4f,"easeType", iTween.EaseType.linear,
				                                   "oncomplete","setBallSymbol" ,
				                                   "oncompletetarget", this.gameObject));
			}
			else if(ball_position == 1){
				iTween.MoveTo(hit_obj, iTween.Hash("x", -0.91,"y", 1.5,"time", 0.5, "delay", .4f,"easeType", iTween.EaseType.linear,
				                                   "oncomplete","setBallSymbol" ,
				                                   "oncompletetarget", this.gameObject));
			}
			else if(ball_position == 2){
				iTween.MoveTo(hit_obj, iTween.Hash("x", 0.98,"y", 1.5,"time", 0.5, "delay", .4f,"easeType", iTween.EaseType.linear,
				                                   "oncomplete","setBallSymbol" ,
				                                   "oncompletetarget", this.gameObject));
			}
			else if(ball_position == 3){
				iTween.MoveTo(hit_obj, iTween.Hash("x", 2.58,"y", 1.5,"time", 0.5, "delay", .4f,"easeType", iTween.EaseType.linear,
				                                   "oncomplete","setBallSymbol" ,
				                                   "oncompletetarget", this.gameObject));
			}
		}

		private void gold_action(){
			if(ball_position == 0){
				// The gold kick aims higher, at y 2.5. It waits 1.25 s and then moves in 0.2 s,
				// finishing 1.45 s after the press.
				iTween.MoveTo(hit_obj, iTween.Hash ("x", -2.6,"y", 2.5,"time", 0.2f, "delay", 1.25f,"easeType", iTween.EaseType.linear,
				                                   "oncomplete","setBallSymbol" ,
				                                   "oncompletetarget", this.gameObject));
			}
			else if(ball_position == 1){
				iTween.MoveTo(hit_obj, iTween.Hash("x", -0.91,"y", 2.5,"time", 0.2f, "delay", 1.25f,"easeType", iTween.EaseType.linear,
				                                   "oncomplete","setBallSymbol" ,
				                                   "oncompletetarget", this.gameObject));
			}
			else if(ball_position == 2){
				iTween.MoveTo(hit_obj, iTween.Hash("x", 0.98,"y", 2.5,"time", 0.2f, "delay", 1.25f,"easeType", iTween.EaseType.linear,
				                                   "oncomplete","setBallSymbol" ,
				                                   "oncompletetarget", this.gameObject));
			}
			else if(ball_position == 3){
				iTween.MoveTo(hit_obj, iTween.Hash("x", 2.58,"y", 2.5,"time", 0.2f, "delay", 1.25f,"easeType", iTween.EaseType.linear,
				                                    "oncomplete","setBallSymbol" ,
				                                   "oncompletetarget", this.gameObject));
			}
		}
	
		//次に出すボールを表示
		public void setBallSymbol()
		{
			// A gold ball that reached its tween end without a panel setting IsHit triggers
			// allHit. A panel hit sets IsHit before calling this method, which skips the call.
			if(!_is_hit && set_ball_type == 2){//ゴールドを当てられなかった
				DownloadingManager.Instance.allHit();
			}

			_ball_ssp_unit_g.Delete ();

			int next_ball_type = 0;
			// The next type is taken from n_ballMark and stored here for the next kick; the same
			// value is also passed to hit_obj_type through setType.
			next_ball_type = n_ballMark.getNextBalltype();
	
			set_ball_type = next_ball_type;
			hit_obj_type.setType(next_ball_type);
			shadow_obj.SetActive( true );
			// Exactly one of the three ball symbols is shown, and any type other than 1 or 2 is
			// shown as the normal ball.
			if(next_ball_type == 1){
				normal_ball.SetActive(false);
				pink_ball.SetActive(true);
				gold_ball.SetActive(false);
			}
			else if(next_ball_type == 2){
				normal_ball.SetActive(false);
				pink_ball.SetActive(false);
				gold_ball.SetActive(true);
			}
			else{
				normal_ball.SetActive(true);
				pink_ball.SetActive(false);
				gold_ball.SetActive(false);
			}
			// Position, _kick_flg and _is_hit are reset last, leaving the ball ready for the next
			// kick.
			hit_obj.transform.position = base_hitobj_position;
			_kick_flg = true;
			_is_hit = false;
		}
	
		//ヒットシンボルを戻す(とべなかったとき)
		public void returnHitSymbol(){
			// Only moves hit_obj back. The symbols, _kick_flg and any running tween are left as
			// they are.
			hit_obj.transform.position = base_hitobj_position;
		}
	}

}
