/*
 * Holds one looping effect animation. Init loads it once, places it at the origin on the given
 * layer at scale 0.01 with animation 0 set, and hides it; SetActive shows or hides it and Delete
 * releases it.
 */
using UnityEngine;

public class Scout_Gekiatu_loop2 : MonoBehaviour {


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

		// Only the first Init loads. Later calls reset position, animation, layer and visibility
		// on the same unit.
		if(_ssp._obj == null){
			GameObject res_obj = GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>(SSP_URL, "scout_gekiatu_roop2");
			_ssp.LoadFile_fromResourceObj(res_obj, false);
		}

		{
			_ssp._obj.transform.position = Vector3.zero;
			_ssp.AnimationPlay( 0, 0);
			_ssp._obj.layer = layer;
			_ssp._obj.SetActive(false);

			// 位置調整.
			_ssp._obj_ssp.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );
		}
	}


	//========================================================
	// アクティブ設定.
	//========================================================

	public void SetActive(bool active = true) {

		// Requires Init to have run, since _ssp._obj is null until then.
		_ssp._obj.SetActive(active);


	}


	// 破棄.
	public void Delete() {
		_ssp.Delete();
	}

}
