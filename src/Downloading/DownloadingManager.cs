/*
 * Runs the small shooting game shown while files download. Other objects drive it through
 * setState: Update only spawns and moves enemies in the NOW state, and only while the hide flag is
 * off. Normal enemies spawn every second and slide left, and gold enemies spawn every 15 seconds
 * and slide right. Both kinds are kept in lists so that later calls (allHit, destroyGoldEnemy,
 * minigameHide) can reach them. The same object stores the points, hearts and hit count that other
 * objects add through its public methods, and the hit count speeds up enemies and raises the odds
 * of rare balls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Downloading;

namespace Downloading
{
	public class DownloadingManager : MonoBehaviour {
		
		private const int MAX_V_HEART = 100;
		
		protected static DownloadingManager instance;
		
		/// <summary>
		/// The first read while the field is null searches the scene with FindObjectOfType; if no
		/// manager exists, it logs a warning and returns null. The setter replaces the cached
		/// reference directly.
		/// </summary>
		public static DownloadingManager Instance
		{
			get
			{
				if( instance == null )
				{
					instance = (DownloadingManager)FindObjectOfType( typeof(DownloadingManager) );
					if( instance == null )
					{
						Debug.LogWarning( typeof( DownloadingManager ) + "is nothing" );
					}
				}
				return instance;
			}
			set
			{
				instance = value;
			}
		}
		
		private enum GAME_STATE{
			BEFORE,NOW,OVER
		}
		
		[SerializeField] GameObject _touch_to_start_object = null;
		[SerializeField] GameObject _game_over = null;
		[SerializeField] ButtonAction _tap = null;
		[SerializeField] GameObject _avert = null;
		[SerializeField] GameObject _rank0 = null;
		[SerializeField] GameObject _rank1 = null;
		[SerializeField] GameObject _rank2 = null;
		[SerializeField] GameObject _rank3 = null;
		[SerializeField] GameObject _rank4 = null;
		[SerializeField] GameObject _rank5 = null;
		[SerializeField] GameObject _rank6 = null;
		[SerializeField] GameObject _rank7 = null;
		
		public int _score = 0;
		private GameObject _player;
		private GameObject _enemy;
		private GameObject _enemy_slide;
		private int _enemy_count;
		private List<GameObject> _enemy_list = new List<GameObject>();
		private List<GameObject> _g_enemy_list = new List<GameObject>();
		/// <summary>
		/// Hit count that sets difficulty: Update lowers enemy travel time from it, and the ball
		/// draws raise their rare-ball thresholds from it.
		/// </summary>
		private int hit_num = 0;
		
		[SerializeField] DownloadingKickBall ball_01 = null;
		[SerializeField] DownloadingKickBall ball_02 = null;		
		[SerializeField] DownloadingKickBall ball_03 = null;
		[SerializeField] DownloadingKickBall ball_04 = null;	
		
		/// <summary>
		/// jackpot and g_jackpot are thresholds on a draw from 0 to 1000; reward_canon_point is the
		/// score that checkPointReward compares against.
		/// </summary>
		private int jackpot = 250;
		private int g_jackpot = 50;
		private int reward_canon_point = 100;
		
		/// <summary>
		/// Number of hearts still obtainable in this session; Awake lowers it by what user data
		/// already holds.
		/// </summary>
		private int max_v_heart = MAX_V_HEART;
		private int get_point = 0;
		private int get_heart = 0;
		
		private float normal_enemy_gap_f = 1.0f;
		private float gold_enemy_gap_f = 15f;
		/// <summary>
		/// time starts equal to normal_enemy_gap_f, so the first normal enemy appears on the first
		/// NOW frame; gold_time starts at 0, so the first gold enemy waits 15 seconds.
		/// </summary>
		private float time = 1.0f;
		private float gold_time = 0.0f;
		
		[SerializeField] TextUnit score_text_unit = null;
		[SerializeField] TextUnit score_h_text_unit = null;
		[SerializeField] TextUnit score_hit_text_unit = null;
		[SerializeField] TextUnit debug_speed = null;
		[SerializeField] DownLoadingNumUnit point_num_unit = null;
		[SerializeField] DownLoadingNumUnit vheart_num_unit = null;
		[SerializeField] DownLoadingNumUnit hit_num_unit = null;
		[SerializeField] private Marquee        _marquee;
		
		private SSPUnit		_ssp_unit;
		public GameObject	_ssp_view;
		public GameObject	_ssp_effect_view;
		private SSPUnit		_ssp_effect_unit;

		private bool minigame_hide_flg = false;

		private GAME_STATE _game_state = GAME_STATE.BEFORE;
		
		private void Awake () {
			// Example: if user data reports 30 hearts, the cap becomes 100 - 30 = 70, and the
			// marquee below shows 70 remaining.
			max_v_heart = MAX_V_HEART - UserData.getMinigameVHeart();
			
			// Keeps the device from sleeping while the download and the game run.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			_touch_to_start_object.SetActive (false);
			_tap.SetActive (false);
			_game_over.SetActive (false);
			minigame_hide_flg = false;
			
			ball_01.init();
			ball_02.init();
			ball_03.init();
			ball_04.init();
			
			ball_01.setBallSymbol();
			ball_02.setBallSymbol();
			ball_03.setBallSymbol();
			ball_04.setBallSymbol();
			point_num_unit.set_num(0);
			vheart_num_unit.set_num(0);
			hit_num_unit.set_num(0);
			
			// SSP
			_ssp_view = SSPUnit.CreateSSPViewObj( this.gameObject );
			_ssp_unit = new SSPUnit();
			// The background animation plays in a view object created as a child of this object.
			_ssp_unit.LoadFile_fromResourceObj( Resources.Load( "MiniGame/minigame/Prefab/bg" ) , false , _ssp_view);
					
			// マーキュリー
			List<string> l_str = new List<string>
			{
				"ボールタップでシュート！ビーナスハートをＧＥＴ！ 残り" + max_v_heart + "個"
			};
			_marquee.gameObject.SetActive(true);
			SetMessageText(l_str, false);
		}
		
		private void Update () {
			switch (_game_state) {
				case GAME_STATE.BEFORE:
					break;
				case GAME_STATE.NOW:
					// Once hideFlgOn or minigameHide sets the flag, spawning stops and the else
					// branch clears the enemies.
					if(!minigame_hide_flg){
						point_num_unit.set_num (get_point);
						vheart_num_unit.set_num (get_heart);
						if(get_heart >= max_v_heart){
							vheart_num_unit.set_color(Color.yellow);
						}
						hit_num_unit.set_num (hit_num);
						// Travel time across the screen: 5 - hit_num / 10 seconds, floored at 1.
						// For example, 25 hits give 2.5 s, and 40 or more hits give 1 s.
						float _t = 5.0f;
						if(hit_num>0){
							_t = _t - (hit_num/10.0f);
						}
						if(_t < 1.0f){
							_t = 1.0f;
						}
						debug_speed.SetText(_t.ToString(), 0, false);
						// The timer is checked before this frame's deltaTime is added, so a spawn
						// resets it to 0 and the next spawn comes one gap later.
						if(time>= normal_enemy_gap_f){
							time = 0;
							GameObject _object1 = Instantiate(Resources.Load("Prefabs/MiniGame/Normal_Enemy")) as GameObject;
							DownLoadingPanelEnemy _panel_enemy=_object1.GetComponent<DownLoadingPanelEnemy>();
							_panel_enemy.init ();
							_panel_enemy.setEnemyType (0);
							// Normal enemies tween left to x = -7 at the speed computed above.
							iTween.MoveTo (_object1, iTween.Hash("x", -7, "time", _t, "easeType", "linear"));
							
							// リストに入れる
							_enemy_list.Add(_object1);
						}
						time += Time.deltaTime;
						_enemy_count ++;
						// A normal enemy is destroyed once it passes x = -6, before its tween
						// reaches -7.
						for( int i = 0 ; i < _enemy_list.Count ; i++ ){
							if( _enemy_list[i].gameObject.transform.position.x < -6.0f ){
								Destroy(_enemy_list[i].gameObject);
								_enemy_list.Remove(_enemy_list[i].gameObject);
							}
						}
						gold_time += Time.deltaTime;
						if(gold_time>= gold_enemy_gap_f){
							gold_time = 0;
							GameObject _object1 = Instantiate(Resources.Load("Prefabs/MiniGame/Gold_Enemy")) as GameObject;
							DownLoadingPanelEnemy _panel_enemy=_object1.GetComponent<DownLoadingPanelEnemy>();
							_panel_enemy.init_gold ();
							_panel_enemy.setEnemyType (1);
							_panel_enemy.setGoldEnemyPoint();
							
							// ゴールドエネミー　スパークルエフェクト
							_ssp_effect_view = SSPUnit.CreateSSPViewObj( _object1 );
							_ssp_effect_unit = new SSPUnit();
							_ssp_effect_unit.LoadFile_fromResourceObj( Resources.Load( "MiniGame/minigame/Prefab/effect_kirakira" ) , false , _ssp_effect_view);
							_ssp_effect_unit.AnimationPlay(0, 0, -1, 0.0f);
							_ssp_effect_view.transform.localScale = new Vector3(0.01f, 0.01f, 1);
							_ssp_effect_view.transform.localPosition = new Vector3(0, 0.15f, 4.5f);
							
							// Gold enemies move the other way, to x = 7, with the same travel
							// time, and are culled past x = 6 below.
							iTween.MoveTo (_object1, iTween.Hash("x", 7, "time", _t, "easeType", "linear"));
							
							// リストに入れる
							_g_enemy_list.Add(_object1);
						}
						for( int i = 0 ; i < _g_enemy_list.Count ; i++ ){
							if( _g_enemy_list[i].gameObject.transform.position.x > 6.0f ){
								Destroy(_g_enemy_list[i].gameObject);
								_g_enemy_list.Remove(_g_enemy_list[i].gameObject);
							}
						}
					}else{
						
						// While the game is hidden, any tracked enemies are destroyed on each
						// frame.
						for( int i = 0 ; i < _enemy_list.Count ; i++ ){
							Destroy(_enemy_list[i].gameObject);
							_enemy_list.Remove(_enemy_list[i].gameObject);
							
						}
						for( int i = 0 ; i < _g_enemy_list.Count ; i++ ){
							Destroy(_g_enemy_list[i].gameObject);
							_g_enemy_list.Remove(_g_enemy_list[i].gameObject);
							
						}
					}
					break;
				case GAME_STATE.OVER:
					break;
			}
		}
		
		/// <summary>
		/// 0 means BEFORE, 1 means NOW and 2 means OVER; any other value falls back to BEFORE.
		/// </summary>
		public void setState(int _s = 0){
			switch (_s) {
				case 0:
					_game_state = GAME_STATE.BEFORE;
					break;
				case 1:
					_game_state = GAME_STATE.NOW;
					break;
				case 2:
					_game_state = GAME_STATE.OVER;
					break;
				default:
					_game_state = GAME_STATE.BEFORE;
					break;
			}
		}
		
		public void GameOver () {
			
		}
		
		
		public void EnemyFinish () {
		
		}
		
		public int getNextBallType()
		{
			
			// Example: with 20 hits the multiplier is 1.2, so the thresholds are 300 and 60. A
			// draw of 60 or less returns 2, a draw of 300 or less returns 1, and anything higher
			// returns 0. With no hits, the odds are about 5% for 2, 20% for 1 and 75% for 0.
			float _n = UnityEngine.Random.Range(0.0f, 1000.0f);
			float hit_j_multi = 1.0f;
			if(hit_num>0){
				hit_j_multi = 1.0f + (hit_num/100.0f);
			}
			float _g_jack = jackpot * hit_j_multi;
			float _g_g_jack = g_jackpot * hit_j_multi;
			if(_n <= (float)_g_jack){
				if(_n <= (float)_g_g_jack){
					return 2;
				}else{
					return 1;
				}
			}else{
				return 0;
			}
		}
		
		public GameObject getBallObject()
		{
			// Uses the same thresholds as getNextBallType but makes its own random draw, so the
			// type it picks can differ from an earlier getNextBallType result. It then creates the
			// Gold, Pink or Normal ball prefab.
			float _n = UnityEngine.Random.Range(0.0f, 1000.0f);
			float hit_j_multi = 1.0f;
			if(hit_num>0){
				hit_j_multi = 1.0f + (hit_num/100.0f);
			}
			float _g_jack = jackpot * hit_j_multi;
			float _g_g_jack = g_jackpot * hit_j_multi;
			if(_n <= (float)_g_jack){
				if(_n <= (float)_g_g_jack){
					// ゴールド
					return Instantiate(Resources.Load("Prefabs/MiniGame/Gold_Ball")) as GameObject;
				}else{
					// ジャックポット
					return Instantiate(Resources.Load("Prefabs/MiniGame/Pink_Ball")) as GameObject;
				}
			}else{
				return Instantiate(Resources.Load("Prefabs/MiniGame/Normal_Ball")) as GameObject;
			}
		}
		
		public void allHit()
		{
			// Calls hitAction on every enemy in both lists without removing any of them.
			for( int i = 0 ; i < _enemy_list.Count ; i++ ){
				DownLoadingPanelEnemy _panel_enemy = _enemy_list[i].GetComponent<DownLoadingPanelEnemy>();
				_panel_enemy.hitAction();
			}
			for( int i = 0 ; i < _g_enemy_list.Count ; i++ ){
				DownLoadingPanelEnemy _panel_enemy=_g_enemy_list[i].GetComponent<DownLoadingPanelEnemy>();
				_panel_enemy.hitAction();
			}
		}
		
		public void destroyGoldEnemy()
		{
			
			for( int i = 0 ; i < _g_enemy_list.Count ; i++ ){
				Destroy(_g_enemy_list[i].gameObject);
				_g_enemy_list.Remove(_g_enemy_list[i].gameObject);
			}
		}
		
		
		public void tapOn()
		{
			_tap.gameObject.SetActive (true);
		}
		
		public void addPoint(int _p = 0) 
		{
			
			get_point = get_point + _p;
			// Only the upper bound is clamped, at 99999.
			if(get_point >= 99999){
				get_point = 99999;	
			}
		}
		
		
		public int getPoint()
		{
			return get_point;
		}
		
		public bool checkPointReward()
		{
			bool r = false;
			// Returns true once the score reaches 100 points.
			if(get_point >= reward_canon_point){
				r = true;
			}else{
				r = false;
			}
			return r;
		}
		
		
		public void addHeart(int _h = 0) 
		{
			
			get_heart = get_heart + _h;
			// Hearts are capped at the remaining amount for this session.
			if(get_heart >= max_v_heart){
				get_heart = max_v_heart;	
			}
		}
		
		public int getHeartNum()
		{
			// Returns the total including hearts held before this session. Example: with a cap of
			// 70 and 5 hearts gained, it returns 5 + 100 - 70 = 35.
			return get_heart + MAX_V_HEART - max_v_heart;
		}
		
		public void setHeartNum(int num)
		{
			// Sets the session count directly, without the cap that addHeart applies.
			get_heart = num;
		}
		
		public void addHit(int _h_num = 0)
		{
			hit_num = hit_num +_h_num;
		}
		
		public void hideFlgOn()
		{
			minigame_hide_flg = true;
		}
		
		public int getMaxVHeart()
		{
			return max_v_heart;
		}
		
		public void setMaxVHeart(int max)
		{
			max_v_heart = max;
		}
		
		public void minigameHide()
		{
			// Clears both enemy lists, sets the hide flag so Update stops spawning, and hides all
			// four ball objects.
			for( int i = 0 ; i < _enemy_list.Count ; i++ ){
				Destroy(_enemy_list[i].gameObject);
				_enemy_list.Remove(_enemy_list[i].gameObject);
			}
			for( int i = 0 ; i < _g_enemy_list.Count ; i++ ){
				Destroy(_g_enemy_list[i].gameObject);
				_g_enemy_list.Remove(_g_enemy_list[i].gameObject);
			}
			minigame_hide_flg = true;
			ball_01.gameObject.SetActive(false);
			ball_02.gameObject.SetActive(false);
			ball_03.gameObject.SetActive(false);
			ball_04.gameObject.SetActive(false);
			
		}
		public void SetMessageText(List<string> a_message, bool a_edge = false)
		{
			// Does nothing when no marquee is assigned.
			if(_marquee == null)
			{
				return;
			}
			
			_marquee.SetText(a_message, true, a_edge);
		}
		
	}
}
