/*
 * Builds and runs one stage of the scout animation: a background, a black fade, a main animation
 * with crowd figures, a walking titan, a touch-reaction screen and a second loop effect. Init must
 * run before SetActive, CallTouch or Delete, because those use the units and components it
 * creates. Init shuffles the ids 0 to 6 and puts their textures into the crowd slots of the main
 * animation. SetActive(true) starts the sounds and playback. A touch goes to the touch-reaction
 * component, whose play-end event is forwarded to the caller's function.
 */
using UnityEngine;

public class Scout_1 : MonoBehaviour {


	//========================================================
	// 定数.
	//========================================================
	
	private const string	SSP_URL			= "_scout";
	private const string	SSP_URL2		= "_scout";

	private const string	_SE_NAME		= "se_0085";
	private const string	_SE_NAME_2		= "se_0089";

	/// <summary>
	/// Number of ids that GetRandomId shuffles; SetSDTexture reads entries 0 to 6 of the result.
	/// </summary>
	public const int SD_MATERIAL_NUM		= 7;

	/// <summary>
	/// The front row has one slot, the back row has three lookup paths (next line) and six texture
	/// slots (below); FindSD and SetSDTexture use these as loop bounds.
	/// </summary>
	private const int		SD_MURE_TEMAE_NUM	= 1;
	private const int		SD_MURE_OKU_NUM	= 3;
	private const int		SD_MURE_TEMAE_OBJ_NUM	= 1;
	private const int		SD_MURE_OKU_OBJ_NUM	= 6;


	//========================================================
	// メンバ変数
	//========================================================

	SSPUnit _ssp = new SSPUnit();

	SSPUnit _fade = new SSPUnit();


	Scout_Titan _titan;

	Scout_1_bg _ssp_bg;

	Scout_Rupin _rupin;

	Scout_Gekiatu_loop2 _gekiatu_loop2;


	/// <summary>
	/// FindSD appends to both lists on each Init call, so a second Init adds entries instead of
	/// replacing them.
	/// </summary>
	System.Collections.Generic.List<GameObject> _temae_atari_obj =  new System.Collections.Generic.List<GameObject>();
	System.Collections.Generic.List<GameObject> _oku_atari_obj =  new System.Collections.Generic.List<GameObject>();

	/// <summary>
	/// The caller's callback. It is stored only when the touch-reaction component is first created,
	/// and FuncTouchEnd calls it.
	/// </summary>
	Library_SpriteStudio.FunctionCallBackPlayEnd _touch_end_func;

	int _layer;


	//========================================================
	// SS読み込み.
	//========================================================

	public static void LoadSSP( MonoBehaviour mono, string ASSET_LOAD_KEY ){

		// 背景
		Scout_1_bg.LoadSSP(mono, ASSET_LOAD_KEY);

		// リップ画面.
		Scout_Rupin.LoadSSP(mono, ASSET_LOAD_KEY);

		// タイタン.
		Scout_Titan.LoadSSP(mono, ASSET_LOAD_KEY);

		// 激当loop2.
		Scout_Gekiatu_loop2.LoadSSP(mono, ASSET_LOAD_KEY);
	}



	//========================================================
	// 初期化.
	//========================================================

	// 初期化.
	public void Init( int layer, Library_SpriteStudio.FunctionCallBackPlayEnd end_func ) {

		// ************************************************
		// 背景.
		// ************************************************
		GameObject bg_obj = new GameObject();
		// The background component is created again on every Init, unlike the titan, touch and
		// loop components below, which are created only while their field is null.
		_ssp_bg = bg_obj.AddComponent<Scout_1_bg>();
		_ssp_bg.Init(layer);


		// ************************************************
		// タイタン.
		// ************************************************
		if (_titan == null) {

			GameObject titan_obj = new GameObject();
			_titan = titan_obj.AddComponent<Scout_Titan>();
			_titan.Init(layer);

			// 非アクティブ.
			_titan.gameObject.SetActive(false);
			// Hides both the host GameObject and the titan's sprite object; SetActive on this
			// class turns both back on when the titan is needed.
			_titan.SetActive(false);

		}



		// ************************************************
		// 黒フェード.
		// ************************************************
		{
			GameObject res_obj = GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>(SSP_URL, "scout_black_fade");
			// The fade and main units are reloaded on every Init call; both start hidden at the
			// origin, at scale 0.01, with the shared scout texture set.
			_fade.LoadFile_fromResourceObj( res_obj, false );
			_fade._obj.transform.position = Vector3.zero;
			_fade._obj.layer = layer;
			_fade._obj_ssp.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );
			_fade._obj.SetActive(false);
			_fade.SetTextureAll( Singleton<ScoutProductionSaveData>.GetInstance()._ssp_texture );
		}



		// ************************************************
		// その他.
		// ************************************************
		{

			GameObject res_obj = GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>(SSP_URL, "scout_1");
			_ssp.LoadFile_fromResourceObj( res_obj, false );
			_ssp._obj.transform.position = Vector3.zero;
			_ssp._obj.layer = layer;
			_ssp._obj_ssp.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );
			_ssp._obj.SetActive(false);
			_ssp.SetTextureAll( Singleton<ScoutProductionSaveData>.GetInstance()._ssp_texture );

			// 関連オブジェ検索.
			FindSD();

			// SDにテクスチャセット.
			SetSDTexture();

		}

		// ************************************************
		// リップ木画面.
		// ************************************************
		if(_rupin == null) {

			GameObject rupin_obj = new GameObject();
			_rupin = rupin_obj.AddComponent<Scout_Rupin>();

			// Stored here rather than handed to Scout_Rupin directly; FuncTouchEnd wraps it so the
			// play-end callback gets its bool result.
			_touch_end_func = end_func;

			_rupin.Init(layer, FuncTouchEnd);

		}

		// ************************************************
		// 激当ループ2.
		// ************************************************
		if(_gekiatu_loop2 == null) {

			GameObject gekiatu_loop2_obj = new GameObject();
			_gekiatu_loop2 = gekiatu_loop2_obj.AddComponent<Scout_Gekiatu_loop2>();

			_gekiatu_loop2.Init(layer);
		}
	}

	// 破棄.
	public void Delete() {
	    // Releases every unit and sub-component; all of them must exist, so this is valid only
	    // after Init.
	    _ssp.Delete();
	    _fade.Delete();

		// タイタン.
		_titan.Delete();

		// 背景.
		_ssp_bg.Delete();

		// リップ画面.
		_rupin.Delete();

		// 激当ループ.
		_gekiatu_loop2.Delete();

	}

	// SDにテクスチャセット.
	private void SetSDTexture() {

		// The shuffled list has seven entries. Entry 0 fills the front figure's uniform slots
		// player_uf_01_NN. Entries 1 to 6 fill face slot player_KK_00 and uniform slots
		// player_uf_KK_NN, where KK is the entry number and NN is the uniform texture's index. For
		// example, if id_list[3] is 5, slot player_03_00 gets _tex_fase[5].
		System.Collections.Generic.List<int> id_list = GetRandomId();

		ScoutProductionSaveData save_data = Singleton<ScoutProductionSaveData>.GetInstance();

		// ------------------------------
		// 手前にセット.
		// ------------------------------
		for ( int i = 0; i < SD_MURE_TEMAE_NUM; ++i ) {
			// Positions past the end of the list or holding -1 are skipped, and that slot keeps
			// whatever texture it had.
			if ( i >= id_list.Count ) continue;
			int use_id = id_list[i];
			if ( use_id == -1 ) continue;

			System.Collections.Generic.List<Texture2D> tex_list = save_data.GetUniformTextureList( use_id );

			for ( int j = 0; j < tex_list.Count; ++j ) {
				string addr = string.Format( "player_uf_{0:D2}_{1:D2}", (i + 1), j );
				_ssp.SetTexture( addr, tex_list[j] );
			}
		}

		for ( int i = 0; i < SD_MURE_OKU_OBJ_NUM; ++i ) {
			int index = (i + 1);
			if ( index >= id_list.Count ) continue;
			int use_id = id_list[index];
			if ( use_id == -1 ) continue;

			_ssp.SetTexture(
				string.Format( "player_{0:D2}_00", (index) ),
				Singleton<ScoutProductionSaveData>.GetInstance()._tex_fase[use_id]
				);

			System.Collections.Generic.List<Texture2D> tex_list = save_data.GetUniformTextureList( use_id );

			for ( int j = 0; j < tex_list.Count; ++j ) {
				string addr = string.Format( "player_uf_{0:D2}_{1:D2}", (i + 1), j );
				_ssp.SetTexture( addr, tex_list[j] );
			}
		}
	}

	// ランダムIDリスト取得.
	private System.Collections.Generic.List<int> GetRandomId() {

		// Builds the ids 0 to 6, then on each pass moves one randomly chosen remaining id into the
		// result, so each id appears exactly once in shuffled order.
		System.Collections.Generic.List<int> tmp_list = new System.Collections.Generic.List<int>();

		for ( int i = 0; i < SD_MATERIAL_NUM; ++i ) {
			int id = -1;
			id = i;
			tmp_list.Add( id );
		}

		System.Collections.Generic.List<int> result_list = new System.Collections.Generic.List<int>();

		for ( int i = 0; i < SD_MATERIAL_NUM; ++i ) {
			int index = Random.Range( 0, tmp_list.Count - 1 );
			result_list.Add( tmp_list[index] );
			tmp_list.RemoveAt( index );
		}

		return result_list;
	}



	// SD関連検索.
	private void FindSD(){
		// The front path is camera/sd_mure_temae/sd_mure_01:temae_1; the back paths are sd_mure_11
		// to sd_mure_13 with oku_1. The found objects are appended in path order.
		for(int i = 0; i < SD_MURE_TEMAE_NUM; ++i){
			string addr = "camera/sd_mure_temae/sd_mure_0" + (i + 1) + ":temae_1";
			GameObject temae_obj = Common.GetFindGameObj_formPath(_ssp._obj, addr);

			addr += "_1";

			_temae_atari_obj.Add(temae_obj);


		}

		for(int i = 0; i < SD_MURE_OKU_NUM; ++i){
			string addr = "camera/sd_mure_oku/sd_mure_1" + (i + 1) + ":oku_1";
			GameObject oku_obj     = Common.GetFindGameObj_formPath(_ssp._obj, addr);

			addr += "_1";
			_oku_atari_obj.Add(oku_obj);
		}
	}

	// 指押したときに呼ばれる.
	public void CallTouch() {
		_rupin.CallTouch();
	}


	//========================================================
	// アクティブ設定.
	//========================================================
	public void SetActive(bool active = true, bool _titan_flg = true) {

		// アクティブON.
		if(active == true) {

			_ssp_bg.SetActive(true);

			AudioManager.PlaySe(_SE_NAME_2, "loop_se2", true);
			AudioManager.PlaySe(_SE_NAME,   "loop_se1", true);

			// 激当確定ならタイタンON

			// ランダム激当.
			if( Singleton<ScoutProductionSaveData>.GetInstance().GetNowAtariLv() >= 1 &&
				_titan_flg == true && Singleton<ScoutProductionSaveData>.GetInstance().IsAtariRandom()
				)
			{
				// The titan appears only when the current hit level is at least 1, the caller
				// passed _titan_flg true and the hit is a random one. The host object is enabled
				// so the titan's Update runs, and the off-then-on call re-arms its sound flag.
				_titan.gameObject.SetActive(true);
				_titan.SetActive(false);
				_titan.SetActive(true);
			}

			// 一回リセットしないと座標バグる.
			_ssp._obj.SetActive( false );
			// Turning the object off and on again before AnimationPlay makes playback start on a
			// freshly enabled object.
			_ssp._obj.SetActive( true );

			// 出現時再生.
			_ssp.AnimationPlay( 0, 0);


			// 黒フェード.
			_fade._obj.SetActive( false );
			_fade._obj.SetActive( true );
			_fade.AnimationPlay(0,1);

		}
		else {

			// SE停止.
			AudioManager.StopSe(_SE_NAME);
			AudioManager.StopSe(_SE_NAME_2);

			_titan.SetActive(false);
			_ssp._obj.SetActive(false);

			_gekiatu_loop2.SetActive(false);

			_ssp_bg.SetActive(false);

		}

		// Runs in both branches, so the touch screen stays hidden until CallTouch shows it.
		_rupin.SetActive(false);
	}


	//========================================================
	// ふぁんく.
	//========================================================
	private bool FuncTouchEnd(GameObject obj){
		// Forwards the touch screen's play-end event to the caller's callback and always reports
		// true.
		_touch_end_func(obj);
		return true;
	}
}
