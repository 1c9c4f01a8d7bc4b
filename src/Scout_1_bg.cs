/*
 * Loads the scout background animation once and places it at the origin on the given layer, at
 * scale 0.015, with animation 0 started. The caller then shows or hides it through SetActive.
 */
using UnityEngine;

public class Scout_1_bg : MonoBehaviour {


	//========================================================
	// 定数.
	//========================================================
	
	private const string	SSP_URL			= "_scout";


	//========================================================
	// メンバ変数.
	//========================================================

	SSPUnit _ssp = new SSPUnit();


	//========================================================
	// ssp読み込み.
	//========================================================
	public static void LoadSSP( MonoBehaviour mono, string ASSET_LOAD_KEY ){
	}


	//========================================================
	// 初期化.
	//========================================================
	public void Init( int layer ) {

		// A second Init on the same component returns here and keeps the first load.
		if( _ssp._obj != null ) return;

		{

			GameObject res_obj = GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>(SSP_URL, "scout_1_bg");
			_ssp.LoadFile_fromResourceObj( res_obj, false );
			_ssp._obj.transform.position = Vector3.zero;
			_ssp.AnimationPlay(0,0);
			_ssp._obj.layer = layer;


			_ssp.SetTextureAll( Singleton<ScoutProductionSaveData>.GetInstance()._ssp_texture );

			// 位置調整.
			_ssp._obj_ssp.transform.localScale = new Vector3( 0.015f, 0.015f, 0.015f );
		}
	}


	// 破棄.
	public void Delete() {
		_ssp.Delete();
	}


	//========================================================
	// アクティブ設定.
	//========================================================

	public void SetActive(bool active = true) {

		// Needs Init to have loaded the unit, since _ssp._obj is null before that.
		_ssp._obj.SetActive(active);

	}

}
