/*
 * Shows the touch-reaction animation. Init loads it once, hides it and connects the caller's
 * callback to its play-end event; CallTouch plays a sound and restarts animation 1. Scout_1 passes
 * its FuncTouchEnd as that callback.
 */
using UnityEngine;

public class Scout_Rupin : MonoBehaviour {


	//========================================================
	// 定数.
	//========================================================
	
	private const string	SSP_URL			= "_scout";

	private const string	_SE_NAME		= "se_0083";


	//========================================================
	// メンバ変数.
	//========================================================

	SSPUnit _ssp = new SSPUnit();


	Library_SpriteStudio.FunctionCallBackPlayEnd _end_func;

	int _layer;



	//========================================================
	// ssp読み込み.
	//========================================================
	public static void LoadSSP( MonoBehaviour mono, string ASSET_LOAD_KEY ){
	}


	//========================================================
	// 初期化.
	//========================================================
	public void Init( int layer, Library_SpriteStudio.FunctionCallBackPlayEnd func ) {

		_end_func = func;

		_layer = layer;

		// The callback and layer are stored and applied on every Init, even when the unit is
		// already loaded.
		if(_ssp._obj == null){
			GameObject res_obj = GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>(SSP_URL, "scout_rupin");
			_ssp.LoadFile_fromResourceObj( res_obj, false );
		}

		{
			
			_ssp._obj.transform.position = Vector3.zero;
			_ssp._obj.layer = _layer;
			// ループ終了時のコールバック関数設定.
			_ssp._ssspr.FunctionPlayEnd = _end_func;

			// 位置調整.
			_ssp._obj_ssp.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );
			_ssp._obj.SetActive(false);
			_ssp.SetTextureAll( Singleton<ScoutProductionSaveData>.GetInstance()._ssp_texture );
		}
	}

	public void CallTouch(){
		AudioManager.PlaySe(_SE_NAME, "rupin");
		// Turning the object off and on again before AnimationPlay makes each touch start on a
		// freshly enabled object, even while an earlier touch is still playing.
		SetActive(false);
		SetActive(true);
		_ssp.AnimationPlay(0,1);

	}

	//========================================================
	// アクティブ設定.
	//========================================================

	public void SetActive(bool actinve = true) {

		// Does nothing until Init has loaded the unit.
		if(_ssp._obj == null){
			return;
		}

		
		// アクティブON
		_ssp._obj.SetActive(actinve);

	}


	// 破棄.
	public void Delete() {
		_ssp.Delete();
	}

}
