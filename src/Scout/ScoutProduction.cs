/*
 * Runs the scout-draw presentation: it posts the scout request, stores the result, and then plays
 * one of four SSP animations, each with its own BGM. InitScene starts sceneInitCoroutine. Its
 * response handler records the results and the held item counts, starts the SSP asset load, and
 * sets _isAtari and _isLoadEnd. IsStartSceneOK waits for both the asset and that flag. StartScene
 * picks the animation from the scout count and _isAtari, and either the skip button or the
 * animation's end callback loads the next scene.
 */
namespace Scout {
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using GameLib;
	
	/// <summary>
	/// 演出用シーン
	/// </summary>
	public class ScoutProduction : CommonManager {
		/// <summary>
		/// PHP 本番
		/// </summary>
		public const string EXE_SCOUT_URL = "web/" + "scout/exe_scout.php";	// Production

		private const string ASSET_LOAD_KEY = "ScoutProduction";

		private const string SSP_NAME = "ssp_obretia1406_scout_anim01";	// Production

		/// <summary>
		/// Assigned in the inspector and may be unset, which StartScene checks.
		/// </summary>
		[SerializeField] private ButtonAction _buttonSkip;

		/// <summary>
		/// True when any result entry reports IsArari; it selects the anim01b and anim02b variants
		/// and their BGM.
		/// </summary>
		private bool _isAtari;

		private bool _isLoadEnd = false;

		/// <summary>
		/// Kept so StartScene can read _scoutNum after GameMgr's copy is cleared.
		/// </summary>
		private GameLib.ScoutPlayData _playData = null;

		private SSPUnit _ssp = null;

		/// <summary>
		/// シーン遷移に必要な読み込みと初期化を担当するコルーチンを開始
		/// </summary>
		private void ExeScout() {
			// The coroutine is started by its name string, so renaming sceneInitCoroutine requires
			// changing this string too.
			StartCoroutine("sceneInitCoroutine");
		}

		/// <summary>
		/// シーン遷移に必要な読み込みと初期化を担当するコルーチン
		/// </summary>
		private IEnumerator sceneInitCoroutine() {
			//初期化時処理
			HttpLoader _http_loader = new HttpLoader();
			GameMgr game_mgr = GameMgr.GetInstance();
			ScoutPlayData playData = game_mgr.ScoutPlayData;
			// GameMgr.ScoutPlayData must be set before InitScene; it is consumed and cleared here.
			game_mgr.ScoutPlayData = null;
			var query1 = new Dictionary<string,object>();
			query1["scout_id"] = playData._scout_id;
			query1["try_num"] = playData._tryNum;
			// The bool is sent as 1 or 0.
			query1["is_free"] = playData._isFree ? 1 : 0;
			query1["use_item_id"] = playData._useItemId;
			_playData = playData;

			_http_loader.Startup();
			_http_loader.AddRequest("php1", Common.GetWebServerURL(EXE_SCOUT_URL), query1, HttpRequest2.SIMPLE_MODE.NONE);
			_http_loader.StartRequest(); //<---- HTTPのリクエストを実際に投げます

			while(!_http_loader.IsCmpAll()) {
				yield return 0;
			}

			var ret_data = _http_loader.GetResponceData("php1");
			// レスポンス取得
			onGetPHPResonse(ret_data);

			yield break;
		}

		private void onGetPHPResonse(Dictionary<string, object> ret_data) {
			GameAssetMgr assetMgr = Singleton<GameAssetMgr>.GetInstance();
			GameMgr game_mgr = GameMgr.GetInstance();
			//結果
			ScoutResultData result_data = new ScoutResultData();
			result_data.InitMetaData(ret_data["scout_result_data"]);
			game_mgr.ScoutResultData = result_data;

			//キャラの登録
			System.Collections.IDictionary chara_data = (System.Collections.IDictionary)ret_data["chara_data"];
			game_mgr.SetCharaData(chara_data,true);
			// item_num_ary is optional; each entry's key becomes the item id string and its value
			// is unboxed to int, which throws InvalidCastException unless it is a boxed int.
			if (ret_data.ContainsKey("item_num_ary"))
			{
				var item_num = (System.Collections.IDictionary)ret_data["item_num_ary"];
				foreach (System.Collections.DictionaryEntry de in item_num)
				{
					Singleton<UserItemHolder>.GetInstance().SetItemNum(de.Key.ToString(), (int)de.Value, string.Empty);
				}
			}

			
			List<ScoutResultData.ScoutCharaData> list = result_data._getList;
			//上記はデータを詰め込む箇所なので、データが詰め込まれているかどうかのフラグ更新は最後のこのタイミングでしないとダメ
			_isLoadEnd = true;

			//アセットのロード
			assetMgr.StartLoadAsset_Ssp(this, SSP_NAME, ASSET_LOAD_KEY);

			// Example: three results with only the second reporting IsArari set _isAtari to true;
			// nothing resets it to false.
			for(var i=0; i<list.Count; i++) {
				if(list[i].IsArari) {
					_isAtari = true;
				}
			}

			GameMgr.GetInstance().StartLoad_CharaIcon();
			_isLoadEnd = true;
		}

		/// <summary>
		/// メインシーン開始前短時間で終わる初期化--必ず同期的かつ短時間で処理を終了させる事
		/// </summary>
		public override void InitScene() {
			FadeManager.Instance._is_set_current_scene_name = false;

			ExeScout();
		}

		/// <summary>
		/// メインシーンを開始して良い状態かどうか。
		/// </summary>
		public override bool IsStartSceneOK() {
			GameAssetMgr assetMgr = Singleton<GameAssetMgr>.GetInstance();
			bool is_end_load_asset = assetMgr.IsEndLoadAsset(ASSET_LOAD_KEY);

			if(is_end_load_asset && _isLoadEnd) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// メインシーン
		/// </summary>
		public override void StartScene() {
			// ボタンのコールバック登録
			if(_buttonSkip) {
				_buttonSkip.SetActionFunction(() => {
					gotoNextScene();
				});
			}

			string bgmName = string.Empty;
			string sspName = string.Empty;

			//単発or複数 && アタリハズレ
			if(_playData._scoutNum <= 1) {
				//単発
				if(_isAtari) {
					sspName = "obretia1406_scout_anim01b";
					bgmName = "bgm_0009";
				}else {
					sspName = "obretia1406_scout_anim01a";
					bgmName = "bgm_0008";
				}
			}else {
				//複数
				//当たり
				if(_isAtari) {
					sspName = "obretia1406_scout_anim02b";
					bgmName = "bgm_0014";
				}else {
					//外れ
					sspName = "obretia1406_scout_anim02a";
					bgmName = "bgm_0013";
				}
			}

			//ムービー再生
			_ssp = new SSPUnit();
			// Loads the chosen animation from the asset preloaded under SSP_NAME and plays it once
			// (second argument 1); copying this object's layer makes cameras cull it the same way.
			_ssp.LoadFile_fromResourceObj(Singleton<GameAssetMgr>.GetInstance().Load2_ssp<GameObject>(SSP_NAME, sspName));
			_ssp._obj.transform.position = new Vector3(0f, 0f, 0f);
			_ssp.SetSortingLayer("middle", 30);
			_ssp.AnimationPlay(0, 1);
			_ssp._obj.layer = base.gameObject.layer;
			// The end callback leads to the same scene load as the skip button, so pressing skip
			// near the end can trigger LoadLevel twice.
			_ssp._ssspr.FunctionPlayEnd = OnEndCallback;

			AudioManager.PlayBgm(bgmName, 0f);
		}

		/// <summary>
		/// メインシーン終了するかどうか
		/// </summary>
		/// <param name="ObjectControl">SSPコントロール.</param>
		private bool OnEndCallback(GameObject ObjectControl) {
			//遷移先を
			gotoNextScene();
			return true;
		}

		/// <summary>
		/// このシーンが終了ののち、次シーンに移るとき
		/// </summary>
		private void gotoNextScene() {
			FadeManager.Instance.LoadLevel("scout_result_0505", 0.2f, -0.2f);
		}

		/// <summary>
		/// 読み込み処理
		/// </summary>
		public override void Preparation () {
		}

		/// <summary>
		/// 最初処理前必ず一度通る関数.
		/// </summary>
		public override void StartBefore() {

		}

		public override void StartEndScene() {
			StartCoroutine(EndSceneCoroutine());
		}

		private bool _end_scene_flg;
		public override bool IsEndSceneOK() {
			return _end_scene_flg;
		}
		/// <summary>
		/// Ends the scene coroutine.
		/// </summary>
		/// <returns>The scene coroutine.</returns>
		private IEnumerator EndSceneCoroutine() {
			_end_scene_flg = false;

			// _ssp is created in StartScene, so this coroutine expects StartScene to have run.
			_ssp.AnimationStop();
			_ssp.Delete();
			
			yield return null;
			_end_scene_flg = true;
		}

		/// <summary>
		/// シーンを開放した後の処理
		/// </summary>
		public override void DestoryScene() {
			var asset_mgr = Singleton<GameAssetMgr>.GetInstance();
			asset_mgr.ReleaseAsset(ASSET_LOAD_KEY, false);
		}
	}
}
