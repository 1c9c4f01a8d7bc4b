/*
 * Drives one square of a bingo card. Init looks up the child objects by path and fills the reward
 * icon, condition text and reward count from a BingoUnitData. It also decides whether the cleared
 * mark shows at once or waits for an effect to reveal it. The caller then runs the panel, line or
 * completion effect coroutines, which wait on Animator normalized time and end early when the
 * matching Skip method deactivates the effect object. The line and completion effects share one
 * effect object, so IsEndCompAnim reports the end of either.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Bingo
{
	//ビンゴパーツ1マス
    public class BingoUnit : MonoBehaviour
    {
		/// <summary>
		/// Set only by Init, and GetUnitId and the detail-dialog callback read it, so both need
		/// Init to have run first.
		/// </summary>
		private BingoUnitData	_bingo_unit_data;			//ビンゴデータ
		private GameObject		_icon_obj;					//アイコンオブジェクト
		private ButtonAction	_detail_btn;				//詳細ボタン
		private GameObject		_clear_obj;					//達成オブジェクト

		private TextUnit _text_message;						//条件表示テキスト
		private TextUnit _text_reward;						//報酬数表示テキスト

		private GameObject _panel_clear_anim_obj;			//パネル開放アニメーション用
		private GameObject _line_clear_anim_obj;			//1列揃えアニメーション、完成用

		//初期化時に親から探すための処理
		private void FindObj()
		{
			// Each lookup runs only while its field is still null, so calling Init again reuses
			// the objects found the first time.
			if ( _icon_obj == null ) {
				_icon_obj		= Common.GetFindGameObj_formPath( gameObject, "icon/image" );
			}
			if ( _detail_btn == null ) {
				// The detail button is taken from the parent object, not from this square's
				// children.
				_detail_btn		= gameObject.transform.parent.gameObject.GetComponent<ButtonAction>();
			}
			if ( _clear_obj == null ) {
				_clear_obj		= Common.GetFindGameObj_formPath( gameObject, "status_complete" );
			}
			
			if ( _text_message == null ) {
				_text_message	= Common.GetFindGameObj_formPath( gameObject, "dytext_requirement" ).GetComponent<TextUnit>();
			}
			if ( _text_reward == null ) {
				_text_reward	= Common.GetFindGameObj_formPath( gameObject, "dytext_item_volume" ).GetComponent<TextUnit>();
			}

			if ( _panel_clear_anim_obj == null ) {
				_panel_clear_anim_obj	= Common.GetFindGameObj_formPath( gameObject, "hit_animation_base/effect_panel_flash" );
			}
			if ( _line_clear_anim_obj == null ) {
				_line_clear_anim_obj	= Common.GetFindGameObj_formPath( gameObject, "bnigo_animation_base/bingo_animation" );
			}
		}
		

		//引数から内容をセットする
		public void Init( BingoUnitData bingo_unit_data, bool is_get_reward_after )
		{
			FindObj();

			//初期化時にAnimationを1度再生しておく（挙動がたまにおかしかったため）
			_panel_clear_anim_obj.SetActive( false );
			_panel_clear_anim_obj.SetActive( true );
			_panel_clear_anim_obj.SetActive( false );
			// When the panel effect calls back, CallInAnimPanel shows the cleared mark, so a mark
			// hidden below appears partway through the effect.
			_panel_clear_anim_obj.GetComponent<CallInAnimaton>().SetFunction( CallInAnimPanel );

			_line_clear_anim_obj.SetActive( false );
			_line_clear_anim_obj.SetActive( true );
			_line_clear_anim_obj.SetActive( false );

			_bingo_unit_data = bingo_unit_data;
			_icon_obj.GetComponent<SpriteRenderer>().sprite = bingo_unit_data._reward_data_cls.GetIconSprite();
			_text_message.SetText2( bingo_unit_data._message, 0, false );
			_text_reward.SetText( "x" + bingo_unit_data._reward_data_cls._obj_data._num, 0, false );

			// A square that is cleared and new, with is_get_reward_after false, is the one case
			// that hides the mark and leaves it for the panel effect callback to reveal; every
			// other cleared square shows it at once.
			if ( bingo_unit_data.IsClear() ) {
				//未獲得の場合
				if ( bingo_unit_data.IsNew() ) {
					//演出の再生方法によって演出の再生を行うかを変更。
					if ( is_get_reward_after ) {
						//1マス獲得ごとの演出の場合は最後に演出を行うため演出を行わない
						_clear_obj.SetActive( true );
					} else {
						//最後にまとめて演出を行う場合は演出の再生を行う
						_clear_obj.SetActive( false );
					}
				} else {
					//獲得済みかつ演出を行う場合すでに再生したことがあり演出は行わないで終わらす
					_clear_obj.SetActive( true );
				}
			} else {
				_clear_obj.SetActive( false );
			}
		}

		//詳細を開く関数を与える
		public void SetOpenDialog( BingoDetailDialog confirm )
		{
			// The lambda reads _bingo_unit_data when tapped, so the dialog opens with the data
			// from the latest Init.
			_detail_btn.SetActionFunction( () => { confirm.Open(_bingo_unit_data); } );
		}

		//ボタンのセルID取得
		public int GetUnitId()
		{
			return _bingo_unit_data._unit_id;
		}


		//1パネル、開放を行った際の演出
		public IEnumerator RewardAnimationCoroutine( string se_str )
		{
			_panel_clear_anim_obj.SetActive( true );
			// A null or empty sound name plays no sound effect.
			if ( se_str != null && se_str != "" ) {
				AudioManager.PlaySe( se_str );
			}
			Animator animator = _panel_clear_anim_obj.GetComponent<Animator>();
			// Polls once per frame until the first layer reaches normalized time 1, or until
			// SkipAnimPanel has deactivated the object.
			while( animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f && _panel_clear_anim_obj.activeSelf ) {
				yield return 0;
			}
			_panel_clear_anim_obj.SetActive( false );
		}
		//演出呼び出し関数
		public void CallInAnimPanel()
		{
			_clear_obj.SetActive( true );
		}
		//演出スキップ
		public void SkipAnimPanel()
		{
			// Shows the cleared mark even if the effect never reached its callback, so skipping
			// ends in the same state as a full play.
			_clear_obj.SetActive( true );
			if ( _panel_clear_anim_obj.activeSelf ) {
				_panel_clear_anim_obj.SetActive( false );
			}
		}


		//1ラインそろえた際の演出
		public IEnumerator RewardAnimationCoroutine_Line( string se_str )
		{
			_line_clear_anim_obj.SetActive( false );//一度falseにしておかないとAnimationが再生されない
			_line_clear_anim_obj.SetActive( true );
			Animator[] animator_ary = _line_clear_anim_obj.GetComponentsInChildren<Animator>();
			if ( se_str != null && se_str != "" ) {
				AudioManager.PlaySe( se_str );
			}

			bool is_anim = true;
			
			
			//演出
			while( is_anim ) {
				if ( !_line_clear_anim_obj.activeSelf ) {
					break;
				}
				
				// The yield comes before the check, so the effect stays on for at least one frame,
				// and an empty animator array ends the loop after that frame.
				yield return null;
				
				is_anim = false;
				foreach ( Animator animator in animator_ary ) {
					if ( animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f ) {
						is_anim = true;
						break;
					}
				}
			}
			
			//終了
			_line_clear_anim_obj.SetActive( false );
		}
		//1列演出をスキップする
		public void SkipAnimLine()
		{
			if ( _line_clear_anim_obj.activeSelf ) {
				_line_clear_anim_obj.SetActive( false );
			}
		}

		//全列達成の際の演出
		public IEnumerator RewardAnimationCoroutine_Comp( string se_str )
		{
			_line_clear_anim_obj.SetActive( false );//一度falseにしておかないとAnimationが再生されない
			_line_clear_anim_obj.SetActive( true );
		
			if ( se_str != null && se_str != "" ) {
				AudioManager.PlaySe( se_str );
			}

			Animator[] animator_ary = _line_clear_anim_obj.GetComponentsInChildren<Animator>();

			bool is_anim = true;
			// Like the line effect, this loop ends when a skip has deactivated the object, or
			// once every animator reads normalized time 1 or more.
			while( is_anim ) {
				if ( !_line_clear_anim_obj.activeSelf ) {
					break;
				}

				yield return null;
				
				is_anim = false;
				foreach ( Animator animator in animator_ary ) {
					if ( animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f ) {
						is_anim = true;
						break;
					}
				}
			}

			//終了
			_line_clear_anim_obj.SetActive( false );
		}
		//完成演出をスキップする
		public void SkipAnimComp()
		{
			if ( _line_clear_anim_obj.activeSelf ) {
				_line_clear_anim_obj.SetActive( false );
			}
		}

		//完成演出が終わっているかどうかを取得
		public bool IsEndCompAnim()
		{
			// The line and completion effects share this object, so this is also true after a line
			// effect ends or right after Init, since both leave it inactive.
			return !_line_clear_anim_obj.activeSelf;
		}

		public void SetCallAnimFunc( CallInAnimaton.CallInAnimFunc func )
		{
			// The callback goes to the object shared by the line and completion effects, not to
			// the panel effect object.
			_line_clear_anim_obj.GetComponent<CallInAnimaton>().SetFunction( func );
		}
	}
}
