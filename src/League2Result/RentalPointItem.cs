/*
 * Animates the rental point gauge on the league result screen and plays the reward popups it
 * earns. Startup walks the reward chain to build per-stage maxima, hands them to a PointGauge, and
 * draws either the before-reward or the after-reward layout; StartAnim and SkipGauge need Startup
 * to have run first. UpdateAnim then advances the gauge one step per frame. Each time PointGauge
 * reports a stage crossing, it swaps the reward icons and the bar maximum. When the gauge
 * finishes, it plays one popup, or one per crossed stage, and then calls the owner's
 * AfterAnimFunc. PointGauge itself only interpolates integer points from a start to an end over a
 * fixed step count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

namespace League2Result
{
	public class RentalPointItem : MonoBehaviour
	{
        /// <summary>
        /// Owning screen; source of the rental point data and of reward master lookups by id.
        /// </summary>
        private Main_League2Result	_root		   			= null;

		private PointGauge			_point_gauge			= null;
		/// <summary>
		/// Cached only by DrawBeforeGetReward. UpdateAnim relies on it, which holds because that
		/// coroutine runs only when the reward was not yet taken, the same case that calls
		/// DrawBeforeGetReward.
		/// </summary>
		private TextUnit			_rental_point_text		= null;

		/// <summary>
		/// Per-stage gauge maxima in reward-chain order, starting at the last reward id; UpdateAnim
		/// reads index N as the maximum of the stage reached after N crossings.
		/// </summary>
		private List<int>			_max_point_list			= new List<int>();

		/// <summary>
		/// Reward shown as current; UpdateRewardAnim puts it in the single-reward popup, so
		/// ChangeReward must have set it before that runs.
		/// </summary>
		private ObjectData			_reward_data			= null;
		private ObjectData			_next_reward_data		= null;
		
		/// <summary>
		/// True bypasses the gauge animation entirely, and StartAnim then calls the callback
		/// straight away.
		/// </summary>
		private bool				_reward_get_flg			= true;

		/// <summary>
		/// Called when the point animation is over, or immediately from StartAnim when the reward
		/// was already taken.
		/// </summary>
		public AfterAnimFunc		_after_anim_func		= null;

		// コンストラクタ風
		public void	Startup( Main_League2Result root, int start_point, int end_point, bool reward_get_flg, bool multi_get_flg, AfterAnimFunc after_anim_func )
		{
			// Fills the stage list, sets the current and next reward icons from the last reward
			// id, writes the owned point total, sizes the bar to the first stage maximum and picks
			// the layout from reward_get_flg.
			_root				= root;
			_after_anim_func	= after_anim_func;

			// 報酬データ取得
			RentalPointData rental_point_data = root.GetRentalPointData();
			int	rental_point 		= rental_point_data.GetRentalPoint();
			int	reward_last_id 		= rental_point_data.GetRewardLastId();
			
			// ゲージの最大数値を取得
			_max_point_list			= new List<int>();
			int		reward_id		= reward_last_id;
			int 	total_max		= 0;
			// Collects stage maxima along the reward chain until their running sum passes
			// end_point. Example: maxima 100, 150, 200 with end 180 give sums 100 then 250, so the
			// list holds 100 and 150.
			while( true )
			{
				RentalRewardDataM reward_data = _root.GetRentalRewardData( reward_id );
				reward_id 		= reward_data.GetRewardNextId();
				total_max		+= reward_data.GetMaxRentalPoint();

				_max_point_list.Add( reward_data.GetMaxRentalPoint() );

				// Strict comparison: an end of exactly 100 with those maxima still adds 150, so
				// the stage after an exact crossing has a maximum to index.
				if( total_max > end_point )
				{
					break;
				}
			}
			
			// ポイントゲージを作成
			_point_gauge			= new PointGauge( start_point, end_point, _max_point_list, 20, multi_get_flg );
			
			// 現在の計算中のゲージの最大数値を取得
			int		gauge_max		= _max_point_list[ 0 ];
			
			// レンタルポイント描画
			ChangeReward( reward_last_id );
			// Shows the user's held rental point item count, comma formatted, independent of the
			// start and end values passed in.
			Common.SetFindTextVal2( gameObject, "animation_root/rentalPointNum/_dytext_own_rentalPoint", Common.GetValueCommaStr( Singleton<UserItemHolder>.GetInstance().GetItemNum( ((int)ItemManager.ITEM_ID.RENTAL_POINT).ToString() ) ) );

			// ゲージ長さ描画
			SpriteUtil.BarSpriteRenderer	bar_sp	= Common.GetFindGameObj_formPath( gameObject, "animation_root/_case_itemNotGotten/rentalP_gage/gage_rentalp" ).GetComponent<SpriteUtil.BarSpriteRenderer>();
			bar_sp.MaxVal		= gauge_max;
			// Starts at the gauge's point, which PointGauge has already reduced by any stages the
			// start point had passed.
			bar_sp.Val			= _point_gauge.GetPoint();
			bar_sp.UpdateSprite();

			// 報酬受け取りflg格納
			_reward_get_flg		= reward_get_flg;
			
			// 初期化
			if( reward_get_flg == true )
			{
				// 報酬受け取り済みの場合
				DrawAfterGetReward();
			}
			else
			{
				// 報酬をまだ受け取ってない場合
				DrawBeforeGetReward( _point_gauge.GetPoint(), _point_gauge.GetEndPoint(), gauge_max );
			}
		}

		// 全て終わった後のアニメ
		public void	StartAnim()
		{
			if( _reward_get_flg == false )
			{
				StartCoroutine( UpdateAnim() ); // アニメスタート
			}
			else
			{
				_after_anim_func();
			}
		}

		public void	SkipGauge()
		{
			// Moves the step count forward by the end point in one call; the step count clamps at
			// the gauge's maximum, and the running UpdateAnim picks up the new count on its next
			// frame.
			_point_gauge.AddPointByCnt( _point_gauge.GetEndPoint() );
			
			// 音停止
			AudioManager.StopSe( "se_0080" );
		}


		private IEnumerator UpdateAnim()
		{
			SpriteUtil.BarSpriteRenderer 	rental_point_bar = Common.GetFindGameObj_formPath( gameObject, "animation_root/_case_itemNotGotten/rentalP_gage/gage_rentalp" ).GetComponent<SpriteUtil.BarSpriteRenderer>();
			RentalPointData	rental_point_data	= _root.GetRentalPointData();
			// Replays the reward chain from the last reward id, so next_reward_id tracks the
			// reward after the one currently shown.
			int				reward_id			= rental_point_data.GetRewardLastId();
			// Crossings already handled; comparing this with the gauge's count changes rewards
			// once per new crossing rather than on every frame the flag is up.
			int				over_max_cnt		= 0;
			
			RentalRewardDataM	reward_data		= _root.GetRentalRewardData( reward_id );
			int				next_reward_id		= reward_data.GetRewardNextId();
			
			// One of the gauge's 20 steps per frame, so a run takes about 20 frames, plus one
			// repeated step per stage crossing in loop mode.
			int				add_point_cnt		= 1;
			
			// 音再生
			AudioManager.PlaySe( "se_0080" );
			
			while( true )
			{
				// ポイントを超えていたら、報酬の変更
				if( _point_gauge.IsOverMax() == true )
				{
					// 報酬の変更
					if( over_max_cnt != _point_gauge.GetOverMaxCnt() )
					{
						// The over-max flag is only ever set in loop mode, so with multi_get_flg
						// false the icons and maximum never change during the run.
						over_max_cnt 		= _point_gauge.GetOverMaxCnt();
						
						// Shows the reward for the newly entered stage and returns the id after
						// it, keeping the next-reward icon one stage ahead.
						next_reward_id = ChangeReward( next_reward_id );
						
						Common.SetFindTextVal2( gameObject, "animation_root/_case_itemNotGotten/_dytext_rentalP_Max", _max_point_list[ over_max_cnt ].ToString() );
						// The bar's scale follows the stage now being filled, matching the point
						// that PointGauge has reset to the remainder within it.
						rental_point_bar.MaxVal = _max_point_list[ over_max_cnt ];
					}
				}
				
				// レンタルポイント描画
				_point_gauge.AddPointByCnt( add_point_cnt );
				
				// レンタルポイント表示
				int		point		= _point_gauge.GetPoint();
				_rental_point_text.SetText( point.ToString(), 0 );
				
				// バー長さ
				rental_point_bar.Val = point;
				rental_point_bar.UpdateSprite();

				// ポイントが取得ポイントを超えたらアニメ完了
				if( _point_gauge.IsFinish() == true )
				{
					break;
				}
				
				yield return null;
			}

			// 音停止
			AudioManager.StopSe( "se_0080" );
			
			// 報酬獲得時演出
			StartRewardAnim();

			yield return null;
		}

		// この中でreward_nextがいじられる
		// 戻り値 : 次の報酬ID
		private	int			ChangeReward( int reward_id )
		{
			// Returns 0 when the id has no reward data. Only the first converted object of a
			// reward list is shown, and _reward_data changes only when that list is non-empty, so
			// an empty reward leaves the previous popup target.
			int	reward_next_id	= 0;

			// 報酬現在整形
			RentalRewardDataM	reward_data		= _root.GetRentalRewardData( reward_id );
			if( reward_data != null )
			{
				// Icon
				List<GameLib.ObjectData>	chg_reward_icon		= GameMgr.GetInstance().ConvertObjectDataList( reward_data.GetRewardList(), true );
				if( chg_reward_icon.Count > 0 )
				{
					_reward_data	= chg_reward_icon[ 0 ];
					ObjectIcon      icon = Common.GetFindGameObj_formPath( gameObject, "animation_root/_case_itemNotGotten/Icon" ).GetComponent<ObjectIcon>();
					SetIcon( icon, _reward_data );
				}

				reward_next_id	= reward_data.GetRewardNextId();
				
				
				// 次の報酬整形
				RentalRewardDataM	next_reward_data		= _root.GetRentalRewardData( reward_next_id );
				// When the next id has no data, the next-reward icon keeps whatever it showed
				// before.
				if( next_reward_data != null )
				{
					// Icon
					List<GameLib.ObjectData>	next_reward_icon		= GameMgr.GetInstance().ConvertObjectDataList( next_reward_data.GetRewardList(), true );
					if( next_reward_icon.Count > 0 )
					{
						_next_reward_data		= next_reward_icon[ 0 ];
						ObjectIcon      next_icon = Common.GetFindGameObj_formPath( gameObject, "animation_root/next_item/Icon" ).GetComponent<ObjectIcon>();
						SetIcon( next_icon, _next_reward_data );
					}
				}
			}
			
			return reward_next_id;
		}

		/// <summary>
		/// Shows the not-yet-gotten group, writes the start value and stage maximum, and caches the
		/// count text for UpdateAnim; the start value is the gauge point after PointGauge's stage
		/// reduction.
		/// </summary>
		private void	DrawBeforeGetReward( int start_point, int end_point, int max_point )
		{
			// 報酬受け取り前の描画
			GameObject	point_before_after_root		= Common.GetFindGameObj_formPath( gameObject, "animation_root/_case_itemNotGotten" );
			point_before_after_root.SetActive( true );
			GameObject	point_complete_root		= Common.GetFindGameObj_formPath( gameObject, "animation_root/_case_itemGotten" );
			point_complete_root.SetActive( false );

			Common.SetFindTextVal2( point_before_after_root, "_dytext_rentalP_before", start_point.ToString() );
			Common.SetFindTextVal2( point_before_after_root, "_dytext_rentalP_Max", max_point.ToString() );
			_rental_point_text	= Common.GetFindGameObj_formPath( point_before_after_root, "_dytext_rentalP_after" ).GetComponent<TextUnit>();
			_rental_point_text.SetText( _point_gauge.GetPoint().ToString(), 0 );
		}

		/// <summary>
		/// Switches to the gotten group; called on load when the reward was already taken, and
		/// after the single-reward popup.
		/// </summary>
		private void			DrawAfterGetReward()
		{
			// 報酬受け取り後の描画
			GameObject	point_before_after_root		= Common.GetFindGameObj_formPath( gameObject, "animation_root/_case_itemNotGotten" );
			point_before_after_root.SetActive( false );
			GameObject	point_complete_root		= Common.GetFindGameObj_formPath( gameObject, "animation_root/_case_itemGotten" );
			point_complete_root.SetActive( true );
		}

		private	void		SetIcon( ObjectIcon icon, ObjectData objct_data )
		{
			ObjectIcon.TYPE icon_type;
			ObjectIcon.SIZE	icon_size	= ObjectIcon.SIZE.SIZE_96;
			int				icon_id		= objct_data._id;
			int				pose		= 0;
			int				costume		= 0;
		
			// Characters use the 96 icon with pose and costume; items and the G type use 76; any
			// other type falls back to a character icon at 96 with pose and costume left at 0.
			switch( objct_data._type )
			{
			case (int)GameDefine.OBJECT_TYPE.CHARA:
				icon_type	= ObjectIcon.TYPE.CHARA;
				icon_size	= ObjectIcon.SIZE.SIZE_96;
				pose		= objct_data._chara_pose;
				costume		= objct_data._chara_costume;
				break;
			case (int)GameDefine.OBJECT_TYPE.ITEM:
				icon_type	= ObjectIcon.TYPE.ITEM;
				icon_size	= ObjectIcon.SIZE.SIZE_76;
				break;
			case (int)GameDefine.OBJECT_TYPE.G:
				icon_type	= ObjectIcon.TYPE.G;
				icon_size	= ObjectIcon.SIZE.SIZE_76;
				break;
			default:
				icon_type	= ObjectIcon.TYPE.CHARA;
				icon_size	= ObjectIcon.SIZE.SIZE_96;
				break;
			}

			icon.SetIcon(
						icon_type,
						icon_size,
						icon_id,
						pose,
						costume,
						ObjectIcon.FRAME.NOT_TOUCH );
		}
		
		private void StartRewardAnim()
		{
			// Zero crossings means no reward was earned, so no popup plays and the layout is left
			// as it is.
			int			over_max_cnt	= _point_gauge.GetOverMaxCnt();
			
			// 報酬獲得演出
			if( over_max_cnt > 0 )
			{
				if( _point_gauge.IsLoop() == true )
				{
					StartCoroutine( UpdateRewardAnimMulti( over_max_cnt ) );
				}
				else
				{
					StartCoroutine( UpdateRewardAnim() );
				}
			}
			
			// When a popup plays, this runs as soon as that coroutine reaches its first yield, not
			// when it ends, so the owner's follow-up appears while the popup is still on screen.
			_after_anim_func();
		}
		
		/// <summary>
		/// Shows the reward last set by ChangeReward in the popup object under the parent, waits
		/// for its animator to pass one full cycle, then hides the popup and switches to the gotten
		/// layout.
		/// </summary>
		private IEnumerator UpdateRewardAnim()
		{
			// レンタルポイント獲得音再生
			AudioManager.PlaySe( "se_0107" );

			GameObject	rental_reward_root_obj			= Common.GetFindGameObj_formPath( base.transform.parent.gameObject, "rental_reward(レンタルポイントで報酬ゲット)" );
			ObjectIcon	icon_obj						= Common.GetFindGameObj_formPath( rental_reward_root_obj, "animation_base/Icon" ).GetComponent<ObjectIcon>();
			SetIcon( icon_obj, _reward_data );
			Common.SetFindTextVal2( rental_reward_root_obj, "animation_base/_dytext_name", _reward_data._object_name + "×" + _reward_data._num );
			
			rental_reward_root_obj.SetActive( true );
			Animator	reward_anim 		= Common.GetFindGameObj_formPath( rental_reward_root_obj, "animation_base" ).GetComponent<Animator>();
			
			while( true )
			{
				AnimatorStateInfo	animInfo = reward_anim.GetCurrentAnimatorStateInfo(0);

				// normalizedTime counts cycles of the current state, so a value above 1.0 means
				// its first playthrough has ended.
				if( animInfo.normalizedTime > 1.0f )
				{
					break;
				}
				
				yield return null;
			}
			
			rental_reward_root_obj.SetActive( false );
			
			DrawAfterGetReward();

			yield return null;
		}
		
		/// <summary>
		/// Shows num rewards one after another, walking the chain from the last reward id, reusing
		/// the same popup object and waiting one animator cycle for each; unlike the single version
		/// it leaves the layout unchanged.
		/// </summary>
		private IEnumerator UpdateRewardAnimMulti( int num )
		{
			// レンタルポイント獲得音再生
			AudioManager.PlaySe( "se_0107" );

			RentalPointData	rental_point_data	= _root.GetRentalPointData();
			int				reward_id			= rental_point_data.GetRewardLastId();

			GameObject	rental_reward_root_obj			= Common.GetFindGameObj_formPath( base.transform.parent.gameObject, "rental_reward(レンタルポイントで報酬ゲット)" );
			ObjectIcon	icon_obj						= Common.GetFindGameObj_formPath( rental_reward_root_obj, "animation_base/Icon" ).GetComponent<ObjectIcon>();

			for( int i=0; i<num; i++ )
			{
				RentalRewardDataM	reward_data		= _root.GetRentalRewardData( reward_id );
				reward_id		= reward_data.GetRewardNextId();

				List<GameLib.ObjectData>	reward_icon_data		= GameMgr.GetInstance().ConvertObjectDataList( reward_data.GetRewardList(), true );

				// Uses the first converted object of each reward for the icon and the
				// name-times-count text.
				SetIcon( icon_obj, reward_icon_data[ 0 ] );
				Common.SetFindTextVal2( rental_reward_root_obj, "animation_base/_dytext_name", reward_icon_data[ 0 ]._object_name + "×" + reward_icon_data[ 0 ]._num );

				rental_reward_root_obj.SetActive( true );
				Animator	reward_anim 		= Common.GetFindGameObj_formPath( rental_reward_root_obj, "animation_base" ).GetComponent<Animator>();
				
				while( true )
				{
					AnimatorStateInfo	animInfo = reward_anim.GetCurrentAnimatorStateInfo(0);
	
					if( animInfo.normalizedTime > 1.0f )
					{
						break;
					}
					
					yield return null;
				}
				
				rental_reward_root_obj.SetActive( false );
			}

			yield return null;
		}

		public delegate void AfterAnimFunc();
	}

	/// <summary>
	/// Integer point counter that moves from a start value to an end value in a fixed number of
	/// steps and tracks how many stage maxima it has passed; in loop mode the displayed point
	/// restarts inside each new stage.
	/// </summary>
	public class PointGauge
	{
		/// <summary>
		/// Value shown: the cumulative total in non-loop mode, or the remainder within the current
		/// stage in loop mode.
		/// </summary>
		private int					_point						= 0;
		private int					_point_total				= 0;

		private int					_start_point				= 0;
		private int					_end_point					= 0;

		private List<int>			_point_max_list				= null;

		private int					_cnt						= 0;
		private int					_cnt_max					= 0;

		private int					_start_over_max_cnt			= 0;

		/// <summary>
		/// Stages passed; indexes _point_max_list for the current stage maximum. Non-loop mode sets
		/// it to 1 whenever the point has reached the current maximum.
		/// </summary>
		private int					_over_max_cnt				= 0;
		/// <summary>
		/// Set on the step that first reaches a stage maximum in loop mode and cleared on the
		/// following step, so a caller polling between steps sees it once.
		/// </summary>
		private bool				_is_over_max				= false;

		private bool				_is_loop					= false;

		public PointGauge( int start_point, int end_point, List<int> point_max_list, int cnt_max, bool is_loop )
		{
			_point					= start_point;
			_start_point			= start_point;
			
			_end_point = end_point;
			
			_point_max_list			= point_max_list;
			
			// 上限前から上限をオーバーしていたら、初期位置を変更する
			// 初期化時に上限チェックを行う
			_start_over_max_cnt = 0;
			// Subtracts from start_point, end_point and the current point each stage maximum in turn
			// that the remaining start point exceeds. Example: start 120, end 180, maxima 100,150 gives start 20, end
			// 80.
			for( int i=0; i<_point_max_list.Count; i++ )
			{
				// Strict comparison: a start equal to a maximum stays in that stage, shown as
				// full.
				int		max_point 		= _point_max_list[ i ];
				
				if( _start_point > max_point )
				{
					_start_over_max_cnt++;
					_start_point		-= max_point;
					_point 				= _start_point;
					_end_point 			-= max_point;
				}
				else
				{
					break;
				}
			}
			
			_cnt 					= 0;
			_cnt_max				= cnt_max;
			_is_loop				= is_loop;
			
			// 上限に達した時点での上限値を描画
			// ループする時のみ有効
			_over_max_cnt 			= 0;
			// 上限を超えたか
			// ループする時のみ有効
			_is_over_max			= false;
		}
		
		// レンタルポイントを加算
		public void AddPointByCnt( int add_cnt )
		{
			_cnt += add_cnt;

			// 最大値を超えておくことで、しっかり終わるようにしておく
			if( _cnt > _cnt_max )
			{
				// Clamping also recounts stages against the end point, so the final step lands in
				// the stage the end value falls in.
				_cnt = _cnt_max;

				// ここでvercountを調べて、ポイントをループするかどうか調べる
				CulcOverMaxCnt( _end_point );
			}

			// Linear integer interpolation, truncated. Example: start 20, end 180, 20 steps, count
			// 5 gives 160 * 5 / 20 = 40, a total of 60.
			_point_total = ( ( _end_point - _start_point ) * _cnt ) / _cnt_max;
			_point_total += _start_point;

			if( _is_loop == true )
			{
				CulcOverMaxPoint( _point_total );
			}
			else
			{
				_point = _point_total;
			}

			// Loop example with maxima 100 and 150, start 20, end 180: at count 10 the total is
			// 100, which reaches the first maximum. The count steps back to 9, the point is held
			// at 100, the flag is set and the stage count becomes 1. The next call returns to
			// count 10, subtracts 100 to show 0, and clears the flag.
			if( _point >= _point_max_list[ _over_max_cnt ] || _is_over_max == true )
			{
				if( _is_loop == true )
				{
					if( _is_over_max == true )
					{
						// 今回の分は受け取らないようにする
						_is_over_max = false;
					}
					else
					{
						// ポイント表示をループ後に切り替え
						_cnt -= add_cnt;

						_is_over_max = true;
						
						_point = _point_max_list[ _over_max_cnt ];

						CulcOverMaxCnt( _point_total );
					}
				}
				else
				{
					// 一回終わったものを表示するので1固定
					_over_max_cnt = 1;
				}
			}
		}
		
		// ポイントの最大を超えた回数を調べる
		private void CulcOverMaxCnt( int point )
		{
			// Counts how many leading maxima fit wholly within point. Example: 250 against 100 and
			// 150 leaves 150 and then 0, both non-negative, giving 2; 240 gives 1.
			_over_max_cnt = 0;
			for( int i=0; i<_point_max_list.Count; i++ )
			{
				point -= _point_max_list[ i ];
				
				if( point >= 0 )
				{
					_over_max_cnt++;
				}
				else
				{
					break;
				}
			}
		}
		
		/// <summary>
		/// Turns a cumulative total into the remainder inside the current stage by subtracting each
		/// passed maximum, so _over_max_cnt must already be up to date.
		/// </summary>
		private void CulcOverMaxPoint( int point )
		{
			for( int i=0; i<_over_max_cnt; i++ )
			{
				point -= _point_max_list[ i ];
			}
			
			_point = point;
		}
		
		public bool IsFinish()
		{
			// True once the step count reaches its maximum; a step repeated at a stage crossing
			// delays this by one call.
			return _cnt >= _cnt_max;
		}
		
		public bool IsOverMax()
		{
			return _is_over_max;
		}
		
		public bool IsLoop()
		{
			return _is_loop;
		}
		
		public int GetPoint()
		{
			return _point;
		}
		
		public int GetEndPoint()
		{
			return _end_point;
		}
		
		public int GetCntMax()
		{
			return _cnt_max;
		}
		
		public int GetOverMaxCnt()
		{
			return _over_max_cnt;
		}
	}
}
