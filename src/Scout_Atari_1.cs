/*
 * Wraps one hit-effect animation. Init loads it once, hides it and hands the caller's callback to
 * its play-end event. SetActive(true) shows it, plays a sound and restarts animation 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scout_Atari_1 : MonoBehaviour {


	//========================================================
	// 定数.
	//========================================================
	
	private const string	SSP_URL			= "_scout";

	private const int SSP_LOOP_NUM			= 2;

	private const string	_SE_NAME		= "se_0081";
	private const string	_SE_NAME_2		= "se_0086";

	//========================================================
	// メンバ変数
	//========================================================

	SSPUnit _ssp = new SSPUnit();

	Library_SpriteStudio.FunctionCallBackPlayEnd _end_func;


	/// <summary>
	/// Init fills this with one true flag per entry of the frame list, so both lists stay the same
	/// length; each Init call appends six more of each.
	/// </summary>
	System.Collections.Generic.List<bool> _call_se_flg = new System.Collections.Generic.List<bool>();
	System.Collections.Generic.List<int> _call_se_frame = new System.Collections.Generic.List<int>();

	//========================================================
	// lateUpdate.
	//========================================================
	void Update() {
	}


	//========================================================
	// ssp読み込み.
	//========================================================
	public static void LoadSSP( MonoBehaviour mono, string ASSET_LOAD_KEY ){
	}


	//========================================================
	// 初期化.
	//========================================================
	public void Init( int layer, Library_SpriteStudio.FunctionCallBackPlayEnd func ) {



		{

			// Loading happens only once; later Init calls reuse the unit but still reset position,
			// layer, callback and textures.
			if( _ssp._obj == null ) {

				GameObject res_obj = GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>(SSP_URL, "scout_makasena");
				_ssp.LoadFile_fromResourceObj( res_obj, false );
			}

			_ssp._obj.transform.position = Vector3.zero;
			_ssp.AnimationPlay(0,0);
			_ssp._obj.layer = layer;
			// The caller's function runs when the animation ends. SetEndFunc does not change this;
			// it only stores a callback for EndFunc.
			_ssp._ssspr.FunctionPlayEnd = func;


			// 非表示にしてから.
			_ssp._obj.SetActive(false);

			_ssp.SetTextureAll( Singleton<ScoutProductionSaveData>.GetInstance()._ssp_texture );
			_ssp._obj_ssp.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );

			_call_se_frame.Add(5);
			_call_se_frame.Add(13);
			_call_se_frame.Add(21);
			_call_se_frame.Add(28);
			_call_se_frame.Add(34);
			_call_se_frame.Add(46);


			for(int i = 0; i < _call_se_frame.Count; i++){
				_call_se_flg.Add(true);
			}

		}

	}

	//========================================================
	// func更新.
	//========================================================
	public void SetEndFunc(Library_SpriteStudio.FunctionCallBackPlayEnd func){

		_end_func = func;

	}

	/// <summary>
	/// Forwards to the callback stored by SetEndFunc and reports true; _end_func stays null until
	/// SetEndFunc is called.
	/// </summary>
	private bool EndFunc(GameObject obj){
		_end_func(obj);
		return true;
	}


	// 破棄.
	public void Delete() {
		_ssp.Delete();
	}

	//========================================================
	// ループ終了時のfunc.
	//========================================================
	public bool CallLoop( GameObject obj ) {

		// Hides the effect and returns true, matching the play-end callback's signature.
		_ssp._obj.SetActive(false);

		return true;
	}
	//========================================================
	// アクティブ設定.
	//========================================================

	public void SetActive(bool active = true) {

		// Requires Init. Hiding only turns the object off, while showing also restarts the sound
		// and animation 1.
		_ssp._obj.SetActive(active);

		if(active == true){

			AudioManager.PlaySe(_SE_NAME, "atari_1");

			// 激当リセット演出再生.
			_ssp.AnimationPlay( 0, 1 );
		}

	}

	public void ActiveFalse(){

		_ssp._obj.SetActive( false );

	}

}
