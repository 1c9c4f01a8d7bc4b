using UnityEngine;


namespace LeagueGame2
{
	/// <summary>
	/// スキル発動のゲージ
	/// これが貯まりきると、スキル発動ボタンを押せるようになる
	/// </summary>
	public class SkillGauge : MonoBehaviour
	{
		protected LeagueGame2 _league;
		
		protected GameObject _skill_ball_obj;
		
		// ボールごとのバースプライト
		protected SpriteUtil.BarSpriteRenderer[] _bar_sprite_ary;
		
		// ボールごとの満タン表示
		protected GameObject[] _max_ball_ary;
		
		// 設定したゲージの値
		protected int _target_val;
		
		// 現在のゲージの進捗
		protected int _now_val;
		
		// スピードの倍率設定
		protected float _speed_rate = 0.1f;
		
		protected bool _is_startup;
		
		/// <param name='league2'>
		/// League2.
		/// </param>
		public void Startup(LeagueGame2 league)
		{
			int BALL_MAX = 7;
			
			_bar_sprite_ary = new SpriteUtil.BarSpriteRenderer[BALL_MAX];
			_max_ball_ary = new GameObject[BALL_MAX];
			
			_league = league;
			
			GameObject skill_ball_obj = Common.GetFindGameObj(gameObject, "skillBall");
			
			
			GameObject parent_obj = gameObject;
			// The template is cloned seven times, 0.4 apart on x. All clones start hidden until
			// UpdateGauge shows them.
			for(int idx = 0; idx < BALL_MAX; idx++)
			{
				// 複製する
				GameObject new_game_obj = Instantiate(skill_ball_obj);
				
				// 子の要素取得
				GameObject gage_game_obj		= Common.GetFindGameObj_formPath(new_game_obj, "gage");
				GameObject gage_max_game_obj	= Common.GetFindGameObj_formPath(new_game_obj, "gage_MAX");
				
				// 親を設定
				new_game_obj.transform.SetParent(parent_obj.transform);
				
				// バースプライトをアタッチして設定
				SpriteUtil.BarSpriteRenderer bar_sprite = gage_game_obj.AddComponent<SpriteUtil.BarSpriteRenderer>();
				bar_sprite.SetParam(0, 100, SpriteUtil.BarSpriteRenderer.DIR.VERTICAL);
				
				// 座標をずらす
				new_game_obj.transform.localPosition = new Vector2(idx * 0.4f, 0);
				
				new_game_obj.SetActive(false);
				
				// 保持しておく
				_bar_sprite_ary[idx] = bar_sprite;
				_max_ball_ary[idx] = gage_max_game_obj;
			}
			
			_is_startup = true;
			
			UpdateGauge();
		}
		
		public void SetVal(int val)
		{
			_target_val = val;
		}
		
		public void SetVal_force(int val)
		{
			_target_val = val;
			_now_val = val;
		}
		
		public void SetActive(bool value)
		{
			gameObject.SetActive(value);
		}
		
		/// <summary>
		/// ゲージの更新
		/// </summary>
		public void UpdateGauge()
		{
			int val = _now_val;
			// Each ball holds 100 points. For example, 250 gives two full balls and a third ball
			// at 50.
			int full_num = val / 100;
			int remain_val = val % 100;
			
			// 満タン表示を一旦消す
			for(int idx = 0; idx < _max_ball_ary.Length; idx++)
			{
				_max_ball_ary[idx].SetActive(false);
			}
			
			for(int idx = 0; idx < _bar_sprite_ary.Length; idx++)
			{
				// Full balls swap the bar for the glowing MAX object. Balls past the filling one
				// are only zeroed; a ball is shown from the first time the gauge reaches it.
				if(idx < full_num)
				{
					// 満タン
					_bar_sprite_ary[idx].Val = 100f;
					_bar_sprite_ary[idx].gameObject.SetActive(false);
					_max_ball_ary[idx].SetActive(true);
					_bar_sprite_ary[idx].transform.parent.gameObject.SetActive(true);
				}
				else if(full_num == idx)
				{
					// 貯め中
					_bar_sprite_ary[idx].Val = remain_val;
					_bar_sprite_ary[idx].gameObject.SetActive(true);
					_bar_sprite_ary[idx].transform.parent.gameObject.SetActive(true);
				}
				else
				{
					// 空
					_bar_sprite_ary[idx].Val = 0f;
				}
			}
		}
		
		/// <summary>
		/// 演出の速度などを変えるやつ
		/// 低速　≦　0.1　＜　中速　＜　0.9　≦　高速　という感じで
		/// </summary>
		/// <param name='rate'>
		/// 0.1：低速
		/// 1.0：一瞬
		/// それ以降：何度か更新講師して終わる
		/// </param>
		public void SetSpeedRate(float rate)
		{
			_speed_rate = rate;
		}
		
		public void Update()
		{
			// Until Startup has built the ball arrays, there is nothing to animate.
			if(_is_startup == false)
			{
				return;
			}
			
			// 値が変更されていたら何かする
			if(_now_val != _target_val)
			{
				int old_val = _now_val;
				// 差のループ
				if(_now_val < _target_val)
				{
					// 通常増
					_now_val += (int)(100 * _speed_rate);
					// Clamping makes the gauge stop exactly on the target instead of oscillating
					// around it.
					if(_now_val > _target_val)
					{
						_now_val = _target_val;
					}
				}
				else
				{
					// 減る場合は・・
					_now_val -= (int)(100 * _speed_rate);
					if(_now_val < _target_val)
					{
						_now_val = _target_val;
					}
				}
				
				// ゲージの更新表示
				UpdateGauge();
				
				// スキル名表示の切り替えチェック
				if((old_val / 100) != (_now_val / 100))
				{
					_league.UpdateSkillPanel();
				}
			}
		}

	}
	
}
