/*
 * Plays a hit effect in two parts. A one-shot animation hides itself when it finishes and starts a
 * separate loop animation at index 4, whose own end goes to the caller's callback. Init loads both
 * units only if the first is missing. SetActive(true) shows the first part with a sound and
 * restarts it.
 */
using UnityEngine;

public class Scout_Atari_2 : MonoBehaviour {


	//========================================================
	// 定数.
	//========================================================
	
	private const string	SSP_URL			= "_scout";
	private const string	SSP_URL_2		= "_scout";

	private const int SSP_LOOP_NUM			= 4;


	private const string	_SE_NAME		= "se_0084";


	//========================================================
	// メンバ変数
	//========================================================

	SSPUnit _ssp = new SSPUnit();
	SSPUnit _ssp_loop = new SSPUnit();


	//========================================================
	// ssp読み込み.
	//========================================================
	public static void LoadSSP( MonoBehaviour mono, string ASSET_LOAD_KEY ){
	}


	//========================================================
	// 初期化.
	//========================================================

	// 初期化.
	public void Init( int layer, Library_SpriteStudio.FunctionCallBackPlayEnd func ) {

		// Both units load together here, so later Init calls reuse both.
		if(_ssp._obj == null){
			_ssp.LoadFile_fromResourceObj(GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>(SSP_URL, "scout_gekiatu"), false );

				_ssp_loop.LoadFile_fromResourceObj(GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>(SSP_URL, "scout_gekiatu_roop"), false );
		}

		{
			_ssp._obj.transform.position = Vector3.zero;
			_ssp.AnimationPlay( 0, 1);
			_ssp._obj.layer = layer;
			// ループ終了時のコールバック関数設定.
			// ループ演出でSDもテクスチャリセットするため
			_ssp._ssspr.FunctionPlayEnd = CallLoop;
			_ssp._obj.SetActive(false);//表示しない.

			// 位置調整.
			_ssp._obj_ssp.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );
		}

		{
			_ssp_loop._obj.transform.position = Vector3.zero;

			_ssp_loop._obj.layer = layer;
			// ループ終了時のコールバック関数設定.
			_ssp_loop._ssspr.FunctionPlayEnd = func;
			// The loop unit is not started here; CallLoop starts it when the first part finishes.
			_ssp_loop._obj.SetActive(false);

			// 位置調整.
			_ssp_loop._obj_ssp.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );
		}
	}

	// 破棄.
	public void Delete() {
		_ssp.Delete();
		_ssp_loop.Delete();
	}

	//========================================================
	// ループ終了時のfunc.
	//========================================================
	public bool CallLoop( GameObject obj ) {

		_ssp._obj.SetActive(false);
		// Hands off from the first part to the loop: the first is hidden before the loop is shown
		// and played.
		_ssp_loop._obj.SetActive(true);

		// ループ演出.
		_ssp_loop.AnimationPlay( 0, 4 );

		return true;
	}
	//========================================================
	// アクティブ設定.
	//========================================================

	public void SetActive(bool active = true) {

		// Hiding through SetActive affects only the first part; ActiveFalse hides both.
		_ssp._obj.SetActive(active);

		if(active == true){

			AudioManager.PlaySe(_SE_NAME, "atari_2");

			// 激当リセット演出再生.
			_ssp.AnimationPlay( 0, 1 );
		}

	}

	public void ActiveFalse(){

		_ssp._obj.SetActive( false );
		_ssp_loop._obj.SetActive( false );

	}

}
