/*
 * A ButtonAction holding a small character with one animation slot per ANIMATION_TYPE, each slot
 * with its own serialized parent object. SetSSP or the longer SetSdChara overload put an SSPUnit
 * into a slot, reparent its object under that slot's parent and set face and outfit textures. The
 * shorter SetSdChara only re-textures a slot that is already filled. ChangeAnimationType plays and
 * pauses the chosen slot and stops the others, while the Play, Stop, Pause and Check methods
 * forward to the slot's SSPUnit. Most entry points return early on NONE, but GetSSP does not.
 */
using UnityEngine;
using System;

namespace League
{
	public class LeagueCharaSd : ButtonAction {
		
		/// <summary>
		/// Non-NONE values double as indexes: RUN is 0, JUMP1 is 1 and JUMP2 is 2, matching both
		/// _ssp and _chara_parent.
		/// </summary>
		public enum ANIMATION_TYPE
		{
			NONE = -1,
			RUN,
			JUMP1,
			JUMP2,
		};

		/// <summary>
		/// Must equal the count of non-NONE ANIMATION_TYPE values, since _ssp is sized by it and
		/// indexed by the enum.
		/// </summary>
		public const int ANIMATION_NUM 	= 3;

		/// <summary>
		/// Needs at least ANIMATION_NUM entries in the same order as ANIMATION_TYPE.
		/// </summary>
		[SerializeField] private GameObject[]			_chara_parent;

		/// <summary>
		/// Only stored and returned by the accessors here; nothing in this class changes it on its
		/// own.
		/// </summary>
		private int				_random_wait_frame		= 0;
		public int				_pass_frame				= 0;
		
		public bool				_is_set					= false;


		private SSPUnit[] 		_ssp 					= new SSPUnit[ANIMATION_NUM];
		private ANIMATION_TYPE	_animation_type 		= ANIMATION_TYPE.NONE;

		/// <summary>
		/// ランダムな待機時間を取得する
		/// </summary>
		/// <returns>ランダムな待機時間</returns>
		public int GetRandomWaitFrame()
		{
			return _random_wait_frame;
		}
		/// <summary>
		/// ランダムな待機時間を設定する
		/// </summary>
		/// <param name="a_random_wait_frame">ランダムな待機時間</param>
		public void SetRandomWaitFrame(int a_random_wait_frame)
		{
			_random_wait_frame = a_random_wait_frame;
		}
		
		/// <summary>
		/// SSPデータを取得する
		/// </summary>
		/// <returns>SSPデータ</returns>
		public SSPUnit GetSSP(ANIMATION_TYPE a_animation_type = ANIMATION_TYPE.RUN)
		{
			// Casts straight to an index, so NONE (-1) would be out of range here.
			return _ssp[(int)a_animation_type];
		}
		/// <summary>
		/// キャラ親オブジェクトを取得する
		/// </summary>
		/// <returns>キャラ親オブジェクト</returns>
		public GameObject GetCharaParent(ANIMATION_TYPE a_animation_type = ANIMATION_TYPE.RUN)
		{
			GameObject chara_parent = null;
			
			// Anything outside the three animation types, including NONE, leaves the result null.
			switch(a_animation_type) {
				case ANIMATION_TYPE.RUN:
				case ANIMATION_TYPE.JUMP1:
				case ANIMATION_TYPE.JUMP2:
					chara_parent = _chara_parent[(int)a_animation_type];
					break;
			}
			
			return chara_parent;
		}
		/// <summary>
		/// 再生しているアニメーションタイプを取得する
		/// </summary>
		/// <returns>再生しているアニメーションタイプ</returns>
		public ANIMATION_TYPE GetAnimationType()
		{
			return _animation_type;
		}
		/// <summary>
		/// 再生しているアニメーションタイプを設定する
		/// </summary>
		/// <param name="a_animation_type">再生しているアニメーションタイプ</param>
		public void SetAnimationType(ANIMATION_TYPE a_animation_type)
		{
			_animation_type = a_animation_type;
		}

		/// <summary>
		/// SD用SSPを設定する
		/// </summary>
		/// <param name="a_ssp">SSP</param>
		public void SetSSP(SSPUnit a_ssp, Vector3 a_chara_position, Vector3 a_chara_scale, GameObject a_parent_obj, ANIMATION_TYPE a_animation_type = ANIMATION_TYPE.RUN)
		{
			// ANIMATION_TYPEがNONEの場合return
			if(a_animation_type == ANIMATION_TYPE.NONE) {
				return;
			}
			
			_ssp[(int)a_animation_type] = null;
			// Replaces the slot, and the character is parented, placed and scaled under the
			// parent that belongs to the given type.
			_ssp[(int)a_animation_type] = a_ssp;
			
			_animation_type = a_animation_type;

			// Position and scale go on the type's parent. The passed object is then set at that
			// parent's origin with unit scale, and its SSP_Parent child is scaled by 100, so the
			// caller's values decide where the character appears.
			GetCharaParent(a_animation_type).transform.localPosition = a_chara_position;
			GetCharaParent(a_animation_type).transform.localScale = a_chara_scale;
			a_parent_obj.transform.parent = GetCharaParent(a_animation_type).transform;
			a_parent_obj.transform.localPosition = new Vector3(0f,0f,0f);
			a_parent_obj.transform.localScale = new Vector3(1f,1f,1f);
			Common.GetFindGameObj(a_parent_obj,"SSP_Parent").transform.localScale = new Vector3(100f,100f,100f);
			_ssp[(int)a_animation_type].SetLayer(GetCharaParent(a_animation_type));
		}
		
		/// <summary>
		/// SD用キャラを設定する
		/// </summary>
		public void SetSdChara(Texture2D a_face_texture, Texture2D a_body_texture1, Texture2D a_body_texture2, ANIMATION_TYPE a_animation_type = ANIMATION_TYPE.RUN)
		{
			// ANIMATION_TYPEがNONEの場合return
			if(a_animation_type == ANIMATION_TYPE.NONE) {
				return;
			}
			
			// An empty slot is ignored; otherwise textures are applied and the RUN animation
			// starts, whichever type was passed.
			if(_ssp[(int)a_animation_type] != null) {
				// 顔テクスチャ設定
				if(a_face_texture != null) {
					_ssp[(int)a_animation_type].SetTexture( "player_00_00", a_face_texture );
				}
				
				// 服テクスチャ設定
				if(a_body_texture1 != null &&
				   a_body_texture2 != null) {
					_ssp[(int)a_animation_type].SetTexture( "player_uf_00_00", a_body_texture1 );
					_ssp[(int)a_animation_type].SetTexture( "player_uf_00_01", a_body_texture2 );
				}

				PlaySdChara(ANIMATION_TYPE.RUN);
			}
		}
		
		/// <summary>
		/// SD用キャラを設定する
		/// </summary>
		public void SetSdChara(SSPUnit a_sd_chara, Texture2D a_face_texture, Texture2D a_body_texture1, Texture2D a_body_texture2, Vector3 a_parent_position, Vector3 a_parent_scale, GameObject a_parent_obj, ANIMATION_TYPE a_animation_type = ANIMATION_TYPE.RUN)
		{
			// ANIMATION_TYPEがNONEの場合return
			if(a_animation_type == ANIMATION_TYPE.NONE) {
				return;
			}

			// Same placement as SetSSP plus the texture steps of the shorter overload, but this
			// overload starts no animation.
			_ssp[(int)a_animation_type] = null;
			_ssp[(int)a_animation_type] = a_sd_chara;
			
			_animation_type = a_animation_type;
			
			GetCharaParent(a_animation_type).transform.localPosition = a_parent_position;
			GetCharaParent(a_animation_type).transform.localScale = a_parent_scale;
			
			// 顔テクスチャ設定
			if(a_face_texture != null) {
				_ssp[(int)a_animation_type].SetTexture( "player_00_00", a_face_texture );
			}
			
			// 服テクスチャ設定
			if(a_body_texture1 != null &&
			   a_body_texture2 != null) {
				_ssp[(int)a_animation_type].SetTexture( "player_uf_00_00", a_body_texture1 );
				_ssp[(int)a_animation_type].SetTexture( "player_uf_00_01", a_body_texture2 );
			}

			// Like SetSSP, this overload uses the parent that belongs to the requested type.
			a_parent_obj.transform.parent = GetCharaParent(a_animation_type).transform;
			a_parent_obj.transform.localPosition = new Vector3(0f,0f,0f);
			a_parent_obj.transform.localScale = new Vector3(1f,1f,1f);
			Common.GetFindGameObj(a_parent_obj,"SSP_Parent").transform.localScale = new Vector3(100f,100f,100f);
			_ssp[(int)a_animation_type].SetLayer(GetCharaParent(a_animation_type));
		}
		
		/// <summary>
		/// アニメーションタイプを変更する
		/// </summary>
		/// <param name="a_animation_type">アニメーションタイプ</param>
		public void ChangeAnimationType(ANIMATION_TYPE a_animation_type)
		{
			// ANIMATION_TYPEがNONEの場合return
			if(a_animation_type == ANIMATION_TYPE.NONE) {
				return;
			}
			
			_animation_type = a_animation_type;
			
			// Calls into every slot, so all three must have been filled first. The chosen slot is
			// played then paused, and each other slot is stopped; for example, JUMP1 plays and
			// pauses slot 1 and stops slots 0 and 2.
			foreach(ANIMATION_TYPE animation_type in Enum.GetValues(typeof(ANIMATION_TYPE))) {
				if(animation_type == ANIMATION_TYPE.NONE) {
					continue;
				}
				
				if(animation_type == a_animation_type) {
					PlaySdChara(animation_type);
					PauseSdChara(true,animation_type);
				} else {
					StopSdChara(animation_type);
				}
			}
			
		}
		
		/// <summary>
		/// SDキャラを再生する
		/// </summary>
		public void PlaySdChara(ANIMATION_TYPE a_animation_type = ANIMATION_TYPE.RUN, int a_no = 0, int a_times_play = 0, int a_start_frame_no = -1, float a_rate_time = 0.0f )
		{
			// ANIMATION_TYPEがNONEの場合return
			if(a_animation_type == ANIMATION_TYPE.NONE) {
				return;
			}
			
			// Arguments go to AnimationPlay unchanged; the defaults are animation 0, times 0,
			// start frame -1 and rate 0.
			_ssp[(int)a_animation_type].AnimationPlay( a_no, a_times_play, a_start_frame_no, a_rate_time );
		}
		/// <summary>
		/// SDキャラを停止する
		/// </summary>
		public void StopSdChara(ANIMATION_TYPE a_animation_type = ANIMATION_TYPE.RUN)
		{
			// ANIMATION_TYPEがNONEの場合return
			if(a_animation_type == ANIMATION_TYPE.NONE) {
				return;
			}
			
			_ssp[(int)a_animation_type].AnimationStop();
		}
		/// <summary>
		/// SDキャラがキャラ再生しているかどうか
		/// </summary>
		/// <returns>再生中falseを返す</returns>
		public bool CheckPlaySdChara(ANIMATION_TYPE a_animation_type = ANIMATION_TYPE.RUN)
		{
			// ANIMATION_TYPEがNONEの場合false
			if(a_animation_type == ANIMATION_TYPE.NONE) {
				// NONE reports false here but true in CheckPauseSdChara.
				return false;
			}
			
			return _ssp[(int)a_animation_type].AnimationCheckPlay();
		}
		/// <summary>
		/// SDキャラのポーズ
		/// </summary>
		public void PauseSdChara(bool a_flag_switch,ANIMATION_TYPE a_animation_type = ANIMATION_TYPE.RUN)
		{
			// ANIMATION_TYPEがNONEの場合return
			if(a_animation_type == ANIMATION_TYPE.NONE) {
				return;
			}
			
			_ssp[(int)a_animation_type].AnimationPause(a_flag_switch);
		}
		/// <summary>
		/// SDキャラがポーズ中かどうか
		/// </summary>
		/// <returns>ポーズ中ならtrueを返す</returns>
		public bool CheckPauseSdChara(ANIMATION_TYPE a_animation_type = ANIMATION_TYPE.RUN)
		{
			// ANIMATION_TYPEがNONEの場合trueを返す
			if(a_animation_type == ANIMATION_TYPE.NONE) {
				return true;
			}
			
			return _ssp[(int)a_animation_type].AnimationCheckPause();
		}
	}
}
