/*
 * Plays the final character-reveal stage: an entrance animation followed by a reward animation,
 * both dressed in the current character's face and uniform textures. Init loads both units hidden
 * and attaches CallAnime3 to the end of the entrance. SetActive(true) swaps in the textures, picks
 * the gold or silver markers, and starts the entrance through CallAnime2. When the entrance ends,
 * CallAnime3 switches to the reward animation and calls the caller's end callback. Update plays a
 * finishing sound once per entrance run, from frame 20 on.
 */
using UnityEngine;

public class Scout_2 : MonoBehaviour {

	//========================================================
	// 定数.
	//========================================================

	private const string	SSP_URL_2 = "_scout";
	private const string	SSP_URL_3 = "_scout";

	private const string _SE_NAME   = "se_0086";
	private const string _SE_NAME_2 = "se_0087";

	private const string _SE_NAME_3 = "se_0092";
	private const string _SE_NAME_4 = "se_0092";


	//========================================================
	// メンバ変数.
	//========================================================

	SSPUnit _ssp_scout3 = new SSPUnit();      // 紅きを待たず登場.
	SSPUnit _ssp_scout4 = new SSPUnit();      // ガチャ終了報酬獲得演出.

	Library_SpriteStudio.FunctionCallBackPlayEnd _end_func;

	/// <summary>
	/// Set once the frame-20 sound has played; CallAnime2 clears it so each new entrance run plays
	/// the sound once.
	/// </summary>
	private bool _se_finish_flg = false;

	SEData _se_data = new SEData();

	//========================================================
	// lateUpdate.
	//========================================================
	void Update() {

		// アニメが終わる直前ならサウンド再生.
		if(_ssp_scout3._ssspr.FrameNoNow >= 20 && _se_finish_flg == false){

			// Reads the entrance unit's sprite, so it relies on Init having loaded it. At frame 19
			// nothing plays; at frame 20 the sound starts and the flag blocks it on later frames.
			AudioManager.PlaySe(_SE_NAME_4, "come_out_finish2");
			_se_finish_flg = true;

		}

		_se_data.Update();

	}

	//========================================================
	// ssp読み込み.
	//========================================================
	public static void LoadSSP( MonoBehaviour mono, string ASSET_LOAD_KEY ){
	}


	//========================================================
	// 初期化.
	//========================================================

	// 初期化.
	public void Init( int layer, Library_SpriteStudio.FunctionCallBackPlayEnd end_func ) {

		Texture2D tex = Resources.Load<Texture2D>("League/player_uf" );

		// Kept for CallAnime3, which calls it when the entrance animation finishes.
		_end_func = end_func;


		ScoutProductionSaveData save_data = Singleton<ScoutProductionSaveData>.GetInstance();

		{

			GameObject res_obj = GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>(SSP_URL_2, "scout_3");
			_ssp_scout3.LoadFile_fromResourceObj( res_obj, false );
			_ssp_scout3._obj.transform.position = Vector3.zero;
			_ssp_scout3.AnimationPlay( 0, 1);
			_ssp_scout3._obj.layer = layer;
			_ssp_scout3._obj.SetActive(false);//表示しない.

			_ssp_scout3.SetTextureAll( Singleton<ScoutProductionSaveData>.GetInstance()._ssp_texture );

			// デフォで入ってるキャラを.0個目にいれておく
			System.Collections.Generic.List<Texture2D> tex_list = save_data.GetUniformTextureList( 0 );

			// Uniform textures for id 0 fill slots player_uf_00_NN. The same id also fills
			// player_uf_01_NN below, until SetActive replaces them.
			for ( int i = 0; i < tex_list.Count; ++i ) {
					string addr = string.Format( "player_uf_{0:D2}_{1:D2}", (0), i );
					_ssp_scout3.SetTexture( addr, tex_list[i] );
			}

			// アニメーション終了時コールバック関数.
			_ssp_scout3._ssspr.FunctionPlayEnd = CallAnime3;
			_ssp_scout3._obj_ssp.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );

			int id = 0;

			// ガチャシーン用作業のため、とりあえず演出svlist[0のSDでセットしておく.
			System.Collections.Generic.List<Texture2D> tex_list_2 =  save_data.GetUniformTextureList( id );

			for ( int i = 0; i < tex_list_2.Count; ++i ) {
				string addr = string.Format( "player_uf_{0:D2}_{1:D2}", (id + 1), i );
				_ssp_scout3.SetTexture( addr, tex_list_2[i] );
			}
		}

		{

			GameObject res_obj = GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>(SSP_URL_3, "scout_4");
			_ssp_scout4.LoadFile_fromResourceObj( res_obj, false );
			_ssp_scout4._obj.transform.position = Vector3.zero;
			_ssp_scout4.AnimationPlay( 0, 0);
			_ssp_scout4._obj.layer = layer;
			_ssp_scout4._obj.SetActive(false);

			_ssp_scout4.SetTextureAll( Singleton<ScoutProductionSaveData>.GetInstance()._ssp_texture );
			_ssp_scout4._obj_ssp.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );

			// ガチャキャラを部分一致させる.
			System.Collections.Generic.List<Texture2D> tex_list = save_data.GetNowCharaUniformTexutreList();
			for ( int i = 0; i < tex_list.Count; ++i ) {
				
				string addr = string.Format( "player_uf_{0:D2}_{1:D2}", (1), i );
				// The current character's uniform textures are written into the entrance unit's
				// player_uf_01_NN slots. SetActive later writes the same slot names in both units.
				_ssp_scout3.SetTexture( addr, tex_list[i] );
			}
		}

		// 保存.
		_se_data.Clear();
	}

	// 破棄.
	public void Delete(){

		_ssp_scout3.Delete();
		_ssp_scout4.Delete();
	}

	//========================================================
	// 1を呼んだ時の再生終了時コールバック.
	//========================================================
	private bool CallAnime2( GameObject obj ) {

		// 再生できてない対策.
		AudioManager.StopSe("come_out_finish2");
		// Stops any finishing sound still playing and clears the flag, so the frame-20 check in
		// Update fires again for this run.
		_se_finish_flg = false;

		// まとめて変数を保存データに突っ込む.
		_se_data.Clear();

		// comeoutを再生.
		_ssp_scout3._obj.SetActive(true);
		// Restarts the entrance animation at index 1; its end fires CallAnime3.
		_ssp_scout3.AnimationPlay(0, 1);

		return true;
	}

	//========================================================
	// 2を呼んだ時の再生終了時コールバック.
	//========================================================
	private bool CallAnime3( GameObject obj ) {

		// まとめて変数を保存データに突っ込む.
		_se_data.Clear();

		_ssp_scout3._obj.SetActive(false);
		_ssp_scout4._obj.SetActive(true);
		// The reward animation replaces the entrance before the caller's callback runs, so the
		// callback finds the reward already playing.
		_ssp_scout4.AnimationPlay(0, 0);

		_end_func( obj );

		return true;
	}

	// 激アツ, カクホなどのON設定.
	private void SetNext() {


		// A hit character shows the gold marker and gold sparkle, any other shows the silver ones.
		// Each pair is set so that exactly one of the two is active.
		if ( Singleton<ScoutProductionSaveData>.GetInstance().IsNowCharaAtari() ) {
			// 金.
			Common.GetFindGameObj(_ssp_scout3._obj, "kakuho_gold"  ).SetActive( true );
			Common.GetFindGameObj(_ssp_scout3._obj, "kakuho_silver").SetActive( false );

			Common.GetFindGameObj(_ssp_scout4._obj, "effect_kirakira_g"  ).SetActive( true );
			Common.GetFindGameObj(_ssp_scout4._obj, "effect_kirakira_s").SetActive( false );

			Common.GetFindGameObj(_ssp_scout4._obj, "kakuho_gold"  ).SetActive( true );
			Common.GetFindGameObj(_ssp_scout4._obj, "kakuho_silver").SetActive( false );
		}
		else {

			// 銀.
			Common.GetFindGameObj(_ssp_scout3._obj, "kakuho_gold"  ).SetActive( false );
			Common.GetFindGameObj(_ssp_scout3._obj, "kakuho_silver").SetActive( true );

			Common.GetFindGameObj(_ssp_scout4._obj, "effect_kirakira_g"  ).SetActive( false );
			Common.GetFindGameObj(_ssp_scout4._obj, "effect_kirakira_s").SetActive( true );

			Common.GetFindGameObj(_ssp_scout4._obj, "kakuho_gold"  ).SetActive( false );
			Common.GetFindGameObj(_ssp_scout4._obj, "kakuho_silver").SetActive( true );

		}
	}

	//========================================================
	// アクティブ設定.
	//========================================================
	public void SetActive(bool actinve = true) {

		ScoutProductionSaveData save_data = Singleton<ScoutProductionSaveData>.GetInstance();

		if(_ssp_scout3._obj == null){
		 // Returns here until Init has loaded the entrance unit. Only true is handled; hiding is
		 // done by ActiveFalse.
		 return;
		}

		// アクティブON
		if(actinve == true) {
			// キャラ獲得ssp用に用意したssp内のダミーテクスチャを取得したテクスチャに差し替える.
			_ssp_scout3.SetTexture( "player_01_00",   Singleton<ScoutProductionSaveData>.GetInstance().GetNowCharaTexFase() );

			// Both units get the same face texture in slot player_01_00 and, below, the same
			// uniform textures in player_uf_01_NN.
			_ssp_scout4.SetTexture( "player_01_00",   Singleton<ScoutProductionSaveData>.GetInstance().GetNowCharaTexFase() );

			// UFを変更してガチャ仕様にする
			System.Collections.Generic.List<Texture2D> tex_list_2 = save_data.GetNowCharaUniformTexutreList();
			for ( int i = 0; i < tex_list_2.Count; ++i ) {
				string addr = string.Format( "player_uf_{0:D2}_{1:D2}", (1), i );
				_ssp_scout3.SetTexture( addr, tex_list_2[i] );
				_ssp_scout4.SetTexture( addr, tex_list_2[i] );

			}
			// Markers are set before CallAnime2 starts playback, so the first visible frame
			// already shows the right colour.
			SetNext();
	
			CallAnime2(null);
		}
	}

	public void ActiveFalse(){

		//保存.
		_se_data.Clear();

		_ssp_scout3._obj.SetActive( false );
		_ssp_scout4._obj.SetActive( false );
	}

}
