/*
 * Plays a two-stage scout animation after posting a scout request to the server. InitScene finds
 * the skip and screen buttons and starts SceneInitCoroutine, which sends the request, stores the
 * parsed result in GameMgr, loads the SSP asset and builds both animation units into _ssp_unit_map
 * before raising _is_end_get_response. IsStartSceneOK waits on that flag and on the asset load.
 * StartScene then plays the two animations in turn and loads the next scene. StartEndScene deletes
 * the units, and DestoryScene releases the asset, restores the BGM saved in StartScene and unloads
 * the sound effects.
 */
namespace Scout {
	using System.Collections;
	using System.Collections.Generic;
	using GameLib;
	using UnityEngine;

	/// <summary>
	/// mira専用
	/// </summary>
	public class ScoutMiraManager : CommonManager {
		/// <summary>
		/// PHP 本番
		/// </summary>
		public const string EXE_SCOUT_URL = "web/" + "scout/exe_goxgatya.php"; // Production
		/// <summary>
		/// Key under which the SSP asset is loaded, polled and released; SceneInitCoroutine,
		/// IsStartSceneOK and DestoryScene must all use the same string.
		/// </summary>
		private const string ASSET_LOAD_KEY = "ScoutMira";
		private const string SSP_NAME = "ssp_mirafoutain";

		/// <summary>
		/// Animation units keyed by animation name, filled by LoadAddSspUnitMap and emptied by
		/// DeleteSspUnitMap; PlaySspUnit indexes it directly, so a name that is not in the map
		/// throws KeyNotFoundException.
		/// </summary>
		private Dictionary<string, SSPUnit> _ssp_unit_map = new Dictionary<string, SSPUnit>();

		private bool _is_end_get_response;

		private ScoutResultData _result_data;

		private ButtonAction _button_skip;
		private ButtonAction _button_screen;
		/// <summary>
		/// Name of the BGM playing when StartScene ran, replayed in DestoryScene.
		/// </summary>
		private string play_bgm_str = string.Empty;

		/// <summary>
		/// Both SceneInitCoroutine and DestoryScene loop over this array, so each effect loaded
		/// here is also unloaded.
		/// </summary>
		private readonly string[] _load_se =
		{
			"se_5035",
		};

		#region Scene_Step_Init
		//----------------------------------------------------------
		// Scene_Step_Init
		//----------------------------------------------------------
		/// <summary>
		/// シーン遷移Init専用Corutine
		/// </summary>
		private IEnumerator SceneInitCoroutine() {
			foreach (string se in _load_se) {
				AudioManager.LoadSe(se);
			}
			AudioManager.StopBgm(0f);

			GameMgr game_mgr = GameMgr.GetInstance();
			GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();

			// Reads the pending play data and clears it from GameMgr; playData is dereferenced
			// below, so this scene needs GameMgr.ScoutPlayData set before it starts.
			ScoutPlayData playData = game_mgr.ScoutPlayData;
			HttpLoader http_loader = new HttpLoader();
			game_mgr.ScoutPlayData = null;

			var query1 = new Dictionary<string,object>();
			query1["scout_id"] = playData._scout_id;
			query1["try_num"] = playData._tryNum;
			query1["item_id"] = playData._useItemId;//使用したアイテム
			query1["is_vt"] = 1;

			http_loader.Startup();
			http_loader.AddRequest("php1", Common.GetWebServerURL(EXE_SCOUT_URL), query1, HttpRequest2.SIMPLE_MODE.NONE);
			http_loader.StartRequest();//HTTPのリクエストを実際に投げます
			// Polls once per frame until the request completes; yield return 0 and yield return
			// null both wait one frame.
			while(!http_loader.IsCmpAll()) {
				yield return 0;
			}
			
			// The response is handled before the asset load starts, so GameMgr.ScoutResultData and
			// _result_data are set before any animation unit exists.
			var ret_data = http_loader.GetResponceData("php1");

			//レスポンス取得
			onGetPHPResonse(ret_data);

			asset_mgr.StartLoadAsset_Ssp(this, SSP_NAME, ASSET_LOAD_KEY);
			while(!asset_mgr.IsEndLoadAsset(ASSET_LOAD_KEY)) {
				yield return null;
			}

			//アニメーションの作成
			LoadAddSspUnitMap("MiraFoutain_1");
			LoadAddSspUnitMap("MiraFoutain_2");

			// Set only once both animations are in the map, so IsStartSceneOK cannot let the main
			// scene begin in a frame between the asset load ending and this coroutine resuming.
			_is_end_get_response = true;
		}

		/// <summary>
		/// レスポンス取得
		/// </summary>
		private void onGetPHPResonse(Dictionary<string,object> ret_data) {
			GameAssetMgr assetMgr = Singleton<GameAssetMgr>.GetInstance();
			GameMgr game_mgr = GameMgr.GetInstance();

			ScoutResultData result_data = new ScoutResultData();
			// The response must contain scout_result_data and chara_data; a missing key throws
			// KeyNotFoundException, which ends the coroutine with _is_end_get_response still
			// false, so IsStartSceneOK never returns true.
			result_data.InitMetaData(ret_data["scout_result_data"]);
			game_mgr.ScoutResultData = result_data;
			_result_data = result_data;

			System.Collections.IDictionary chara_data = (System.Collections.IDictionary)ret_data["chara_data"];
			game_mgr.SetCharaData(chara_data, true);
		}
		#endregion // Scene_Step_Init

		/// <summary>
		/// Either button may be absent, which leaves its field null; StartScene checks both before
		/// registering handlers.
		/// </summary>
		private void FindObj() {
			GameObject skipbtn = Common.GetFindGameObj_formPath(gameObject, "btnskip0");
			if(skipbtn != null) {
				_button_skip = skipbtn.GetComponent<ButtonAction>();
			}
			
			GameObject screenbtn = Common.GetFindGameObj_formPath(gameObject, "btn_screen");
			if (screenbtn != null) {
				_button_screen = screenbtn.GetComponent<ButtonAction>();
			}
		}

		#region Scene_Step_Main
		//----------------------------------------------------------
		// Scene_Step_Main
		//----------------------------------------------------------
		/// <summary>
		/// メインシーン開始前短時間で終わる初期化--必ず同期的かつ短時間で処理を終了させる事
		/// </summary>
		public override void InitScene() {
			FadeManager.Instance._is_set_current_scene_name = false;

			FindObj();

			// InitScene must finish quickly, so the network and asset work run in this coroutine,
			// and IsStartSceneOK is polled to learn when it is done.
			StartCoroutine(SceneInitCoroutine());
		}

		/// <summary>
		/// メインシーンを開始して良い状態かどうか.
		/// </summary>
		public override bool IsStartSceneOK() {
			GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
			bool is_end_load_asset = asset_mgr.IsEndLoadAsset(ASSET_LOAD_KEY);

			if(is_end_load_asset && _is_end_get_response) {
				return true;
			}
			return false;
		}

		bool _is_next_step;
		bool _is_step_skip;

		/// <summary>
		/// メインシーン
		/// </summary>
		public override void StartScene() {
			// The current BGM name is saved before stopping it, so DestoryScene can restart it.
			play_bgm_str = AudioManager.GetPlayBgm();
			AudioManager.StopBgm(0f);

			if(_button_skip) {
				// Skipping loads the next scene directly without stopping StartSSPCoroutine; if
				// the sequence also reaches its end, GotoNextScene runs a second time.
				_button_skip.SetActionFunction(delegate {
					GotoNextScene();
				});
			}

			if (_button_screen) {
				// The screen button gets a handler that does nothing.
				_button_screen.SetActionFunction(delegate {
				});
			}
			StartCoroutine(StartSSPCoroutine());
		}



		/// <summary>
		/// Plays MiraFoutain_1 to its end, then MiraFoutain_2, then loads the next scene; each
		/// stage waits until the unit's play-end callback sets _is_next_step, or until
		/// _is_step_skip is set.
		/// </summary>
		private IEnumerator StartSSPCoroutine() {

			_is_next_step = false;
			_is_step_skip = false;

			AudioManager.PlayBgm("bgm_0031", 0f);




			//低確率当たり
			SSPUnit ssp = PlaySspUnit("MiraFoutain_1");

			//アニメーション終了コールバックの登録
			ssp._ssspr.FunctionPlayEnd = delegate(GameObject obj) {
				// The callback only raises the flag; the loop below sees it on the next frame.
				_is_next_step = true;
				return true;
			};

			//アニメーション終了を待つ
			while(!_is_next_step && !_is_step_skip) {
				yield return null;
			}
			
			//アニメーション停止
			StopAllSspUnit();
			
			
			// Both flags are reset before the second stage; otherwise the true _is_next_step left
			// by stage one would end the second wait at once.
			_is_step_skip = false;
			_is_next_step = false;
			
			//高確率当たり
			ssp = PlaySspUnit("MiraFoutain_2");
			
			//アニメーション終了コールバックの登録
			ssp._ssspr.FunctionPlayEnd = delegate (GameObject obj) {
				_is_next_step = true;
				return true;
			};
			
			//アニメーション終了を待つ
			while (!_is_next_step && !_is_step_skip) {
				yield return null;
			}
			
			//アニメーション停止
			StopAllSspUnit();
			
			
			_is_step_skip = false;

			//最後のシーケンスでメインシーンへ

			GotoNextScene();
		}

		/// <summary>
		/// 抽選結果最終遷移先
		/// </summary>
		private void GotoNextScene() {
			// The skip button and the normal end of the sequence both lead here.
			FadeManager.Instance.LoadLevel("scout_result_0505", 0.2f, -0.2f);
		}
		#endregion //Scene_Step_Main

		#region Scene_Step_End
		//----------------------------------------------------------
		// Scene_Step_End
		//----------------------------------------------------------
		public override void StartEndScene() {
			StartCoroutine(EndSceneCoroutine());
		}

		private bool _end_scene_flg;
		/// <summary>
		/// メインシーンのEndSceneを終了して良いかどうか
		/// </summary>
		public override bool IsEndSceneOK() {
			return _end_scene_flg;
		}

		/// <summary>
		/// 終了前シーケンス図のコルーチン
		/// </summary>
		private IEnumerator EndSceneCoroutine() {
			// IsEndSceneOK stays false until the units are deleted and one frame has passed.
			_end_scene_flg = false;
			//アニメーションアンロード
			DeleteSspUnitMap();

			yield return null;

			_end_scene_flg = true;
		}
		#endregion //Scene_Step_End

		#region Scene_Step_Destory
		//----------------------------------------------------------
		// Scene_Step_Destory
		//----------------------------------------------------------
		public override void DestoryScene() {
			GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
			// Releases the asset loaded under ASSET_LOAD_KEY in SceneInitCoroutine.
			asset_mgr.ReleaseAsset(ASSET_LOAD_KEY, false);
			AudioManager.PlayBgm(play_bgm_str, 0f, true);

			foreach (string se in _load_se) {
				AudioManager.UnloadSe(se);
			}
		}
		#endregion //Scene_Step_Destory	

		#region unique_func
		//----------------------------------------------------------
		// func
		//----------------------------------------------------------
		//アニメーションのロード
		private void LoadAddSspUnitMap(string anim_name) {
			// If loading returns null, the method returns without adding that name to the map.
			GameObject ssp_obj = Singleton<GameAssetMgr>.GetInstance().Load2_ssp<GameObject>(SSP_NAME, anim_name);
			if(ssp_obj == null) return;

			SSPUnit ssp_unit = new SSPUnit();
			ssp_unit.LoadFile_fromResourceObj(ssp_obj);
			// Units are placed at the origin on sorting layer middle, order 30, and stopped, so
			// nothing plays until PlaySspUnit.
			ssp_unit._obj.transform.position = Vector3.zero;
			ssp_unit.SetSortingLayer("middle", 30);
			ssp_unit.AnimationStop();
			// Dictionary.Add throws on a duplicate name, so each name can be loaded only once
			// until DeleteSspUnitMap clears the map.
			_ssp_unit_map.Add(anim_name, ssp_unit);
		}

		//アニメーションの再生
		private SSPUnit PlaySspUnit(string anim_name, bool is_loop = false) {
			SSPUnit ssp_unit = _ssp_unit_map[anim_name];
			if(ssp_unit == null) return null;

			// is_loop passes 0 as the second AnimationPlay argument, otherwise 1;
			// StartSSPCoroutine uses the default and passes 1.
			if(is_loop) {
				ssp_unit.AnimationPlay(0, 0);
			}else {
				ssp_unit.AnimationPlay(0, 1);
			}

			return ssp_unit;
		}

		/// <summary>
		/// 名前指定でのSSP再生
		/// </summary>
		/// <param name="anim_name"></param>
		/// <param name="is_loop"></param>
		private SSPUnit PlaySspUnitByName(string anim_name, string in_anim_name , bool is_loop = false)
		{
			// Same lookup as PlaySspUnit, but chooses the animation inside the unit by
			// in_anim_name instead of passing 0.
			SSPUnit ssp_unit = _ssp_unit_map[anim_name];
			if (ssp_unit == null) return null;

			if (is_loop)
			{
				ssp_unit.AnimationPlay(in_anim_name, 0);
			}
			else
			{
				ssp_unit.AnimationPlay(in_anim_name, 1);
			}

			return ssp_unit;
		}


		/// <summary>
		/// 読み込み済みSSPのAnimation全て停止
		/// </summary>
		private void StopAllSspUnit() {
			foreach(var map in _ssp_unit_map) {
				map.Value.AnimationStop();
			}
		}
		/// <summary>
		/// 読み込み済みSSP削除
		/// </summary>
		private void DeleteSspUnitMap() {
			foreach(var map in _ssp_unit_map) {
				map.Value.Delete();
			}
			// Clearing after deletion lets LoadAddSspUnitMap add the same names again.
			_ssp_unit_map.Clear();
		}
		#endregion // unique_func
	}
}
