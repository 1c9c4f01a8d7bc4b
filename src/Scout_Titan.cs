/*
 * Moves a titan animation across the screen. Init loads it once at (-4, -0.1). Each Update moves
 * it right, wraps it back to the left, and plays a sound near the end of each animation cycle.
 */
using UnityEngine;

public class Scout_Titan : MonoBehaviour {


	//========================================================
	// 定数.
	//========================================================
	
	private const string	SSP_URL			= "_scout";

	private const string	_SE_NAME		= "se_0084";

	//========================================================
	// メンバ変数.
	//========================================================
	SSPUnit _ssp = new SSPUnit();

	private float INIT_POS_X = -4f;
	private float INIT_POS_Y = -0.1f;

	/// <summary>
	/// True means the sound may still play in the current cycle. SetActive and the frames before
	/// the sound window set it; playing the sound clears it.
	/// </summary>
	private bool _se_flg = false;

	private float END_POS_X = 15.0f;	// この座標を超えたら折り返す.
	private float RESTART_POS_X = -12.0f;	// ここでタイタンは再生される.


					


	//========================================================
	// ssp読み込み.
	//========================================================
	public static void LoadSSP( MonoBehaviour mono, string ASSET_LOAD_KEY ){
	}


	//========================================================
	// 初期化.
	//========================================================
	public void Init( int layer ) {
		if ( _ssp._obj != null )return;

		GameObject res_obj = GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>(SSP_URL, "scout_titan");
		_ssp.LoadFile_fromResourceObj( res_obj, false );

		_ssp._obj.transform.position = new Vector3(INIT_POS_X, INIT_POS_Y, 0);
		_ssp.AnimationPlay( 0, 0);
		_ssp._obj.layer = layer;
		_ssp._obj_ssp.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );
		SetActive(false);

		_ssp.SetTextureAll( Singleton<ScoutProductionSaveData>.GetInstance()._ssp_texture );
	}

	void Update () {

		if(_ssp._obj == null){
			return;
		}

		// 配置.
		float posx = _ssp._obj.transform.position.x;
		float posy = _ssp._obj.transform.position.y;

		// The step shrinks as the first sub-animation progresses: progress 0 gives 0.005 per
		// Update, progress 0.5 gives 0.0025, and the last frame gives 0. The step is per Update
		// call, with no time scaling.
		float pos_present = _ssp._sub_ssspr_list[0].FrameNoNow / (float)_ssp._sub_ssspr_list[0].FrameNoEnd;

		float delta_posx = (1.0f - pos_present) * 0.01f * 0.5f;

		posx += delta_posx;
		if(posx > END_POS_X){
			// Past x = 15 the titan jumps back to x = -12, so it comes in again from the left.
			posx = RESTART_POS_X;
		}

		_ssp._obj.transform.position = new Vector3(posx, posy, 0);

		// With FrameNoEnd = 100, the sound plays once at frame 80 or later; earlier frames re-arm
		// the flag for the next cycle.
		if(_ssp._sub_ssspr_list[0].FrameNoNow >= _ssp._sub_ssspr_list[0].FrameNoEnd - 20){
			if(_se_flg == true){
				AudioManager.PlaySe(_SE_NAME, "titan");
				_se_flg = false;
			}
		}
		else{
			_se_flg = true;
		}
	}
	//========================================================
	// アクティブ設定.
	//========================================================
	public void SetActive(bool actinve = true) {
		if(_ssp._obj == null){
			return;
		}

		_ssp._obj.SetActive( actinve );
		// Showing arms the sound flag and hiding clears it.
		_se_flg = actinve;
	}

	// 破棄.
	public void Delete() {
		_ssp.Delete();
	}

}
