/*
 * Wraps one SSPUnit animation from the asset manager. LoadSSP starts the asset load, and that load
 * must finish before Init builds the animation; Play then runs it with the set loop count.
 * End-of-play callbacks go through the SpriteStudio play-end handler, and SetCallNextSspOnPlayEnd
 * chains a second instance that starts when this one ends. Update can also fire a one-time
 * callback when playback reaches a given fraction of its frames.
 */
using UnityEngine;

namespace Scout
{
	public class ScoutFirstSsp : MonoBehaviour {

		/// <summary>
		/// Fires its function once when the ratio passed in lies within rate ± rate_range. Example:
		/// rate 0.5 with range 0.05 fires for any ratio from 0.45 to 0.55. Later calls do nothing
		/// until ResetFlg.
		/// </summary>
		public class CallFuncRateTime {
			public delegate void CallFunc ();

			public CallFunc _func;

			float _rate;
			float _rate_range;
			bool _call_flg;
			public void Init ( CallFunc func , float rate , float rate_range ) {
				this._func = func;
				this._rate = rate;
				this._rate_range = rate_range;
				this._call_flg = false;
			}
			public bool CallFunction ( float rate ) {
				if ( this._func == null ) {
					return false;
				}

				if ( this._call_flg ) {
					return false;
				}

				if ( this._rate - this._rate_range > rate || this._rate + this._rate_range < rate ) {
					return false;
				}
				this._call_flg = true;
				this._func();
				return true;
			}

			public void ResetFlg(){
				this._call_flg = false;
			}
		}

		public void LoadSSP ( MonoBehaviour mono , string SSP_URL , string ASSET_LOAD_KEY ) 
		{
			_url = SSP_URL;
			Singleton< GameLib.GameAssetMgr >.GetInstance().StartLoadAsset_Ssp( mono, _url , ASSET_LOAD_KEY );
		}

		public void Init ( string prefab_name , int layer , GameObject view_obj = null ) 
		{
			// ロード
			GameObject prefab = Singleton< GameLib.GameAssetMgr >.GetInstance().Load2_ssp<GameObject>( _url , prefab_name  );
			_ssp.LoadFile_fromResourceObj (  prefab , false , view_obj );
			
			// 位置を設定
			_ssp._obj.transform.localPosition = Vector3.zero;
			
			// レイヤーを設定
			_ssp._obj.layer = layer;
			
			_ssp._obj_ssp.transform.localScale = new Vector3 ( 0.01f , 0.01f , 0.01f );

			_loop_num = 0;
			_active_after_stop_flg = true;
		}

		protected ScoutFirstSsp	_next_ssp;

		protected int _loop_num;

		protected bool _active_after_stop_flg;

		protected Library_SpriteStudio.FunctionCallBackPlayEnd _end_func;
		protected CallFuncRateTime	_call_func;

		protected bool _animation_flg;

		protected SSPUnit _ssp = new SSPUnit();

		string _url;

		void Update () {
			if ( this._call_func != null && this._animation_flg ) {
				// Current frame divided by the end frame. Once the callback fires, checking stops
				// until the next Play.
				float rate = this._ssp._ssspr.FrameNoNow / (float)this._ssp._ssspr.FrameNoEnd;
				bool ret_value = this._call_func.CallFunction ( rate );
				if ( ret_value )
				{
					this._animation_flg = false;
				}
			}
		}


		public void SetEndFunc ( Library_SpriteStudio.FunctionCallBackPlayEnd end_func ) {
			// Installs the function only if no handler is set yet. Otherwise it is kept in
			// _end_func, which only CallNextSspOn calls, so ResetEndFunc is needed first to
			// replace an installed handler.
			if ( this._ssp._ssspr.FunctionPlayEnd == null )
			{
				this._ssp._ssspr.FunctionPlayEnd = end_func;
				this._end_func = this._ssp._ssspr.FunctionPlayEnd;

			}else{
				this._end_func = end_func;
			}
		}
		public void ResetEndFunc()
		{
			this._ssp._ssspr.FunctionPlayEnd = null;
			this._end_func = null;
		}


		public void Delete(){
			this._ssp.Delete();
		}
		
		public void Play() {
			this._ssp.AnimationPlay ( 0 , _loop_num , -1 , 0 );
			this._animation_flg = true;
		}
		
		public void SetActive ( bool active = true ) {
			this._ssp._obj.SetActive ( active );
		}
		
		public void SetPosZ ( float z ) {
			this._ssp.SetPos_Z ( z );
		}

		public void SetLoopNum ( int loop_num ) {
			this._loop_num = loop_num;
		}

		public void SetTexture ( string target , Texture2D texture ) {
			this._ssp.SetTexture( target , texture );
		}

		public void SetFuncRateTime ( CallFuncRateTime.CallFunc func , float rate , float rate_range ) {
			if ( this._call_func == null ) {
				this._call_func = new CallFuncRateTime();
			}
			this._call_func.Init ( func , rate , rate_range );
		}
		public void ResetFuncRateTime () {
			// Needs SetFuncRateTime first, because _call_func stays null until then.
			this._call_func.ResetFlg();
		}
		
		public void SetNextSsp ( ScoutFirstSsp next_ssp )
		{
			this._next_ssp = next_ssp;
		}

		public void SetCallNextSspOnPlayEnd ( bool active_flg = true ) {
			this._active_after_stop_flg = active_flg;
			// The handler already installed is kept in _end_func and called after the next
			// animation starts.
			this._end_func = _ssp._ssspr.FunctionPlayEnd;

			this._ssp._ssspr.FunctionPlayEnd = this.CallNextSspOn ;
		}
		
		protected bool CallNextSspOn(GameObject obj)
		{
			this.SetActive(_active_after_stop_flg);
			// SetNextSsp must have been called before play ends.
			this._next_ssp.SetActive( true );
			this._next_ssp.Play();
			
			if ( _end_func != null ) {
				_end_func( obj );
			}
			
			return true;
		}


	}

}
