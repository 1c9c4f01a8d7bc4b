/*
 * Plays a tap-to-open scout animation before moving to the result scene. InitScene starts a
 * coroutine that consumes GameMgr's play data, sends the draw request and stores the result and
 * character data. It then loads any sound effects the response names, plus the SSP asset group;
 * IsStartSceneOK waits for both. StartScene either jumps to the result scene when the server asks
 * to skip, or plays three SSP stages: start, a looping idle that reacts to taps, then open. Ending
 * the scene deletes the SSP units, and destroying it releases the assets and sounds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Scout
{
	public class ScoutVividTown : CommonManager
	{
		#region 定数
		public const string EXE_SCOUT_URL = "web/scout/exe_goxgatya.php";
		private const string ASSET_LOAD_KEY = "ScoutVividTown";
		private	const string SSP_NAME = "ssp_vividtown";
		/// <summary>
		/// The loop exits only when tap_count exceeds this, so with 10 the open clip starts on the
		/// 11th tap.
		/// </summary>
		private	const int CLICK_NUM = 10;
		#endregion

		[SerializeField]
		private ButtonAction _buttonSkip;

		private	bool	_isEndGetResponse;
		private	bool	_is_skip;
		GameLib.ScoutPlayData _playData;
		/// <summary>
		/// Holds the running touch reaction; a new tap stops it before starting another, so only
		/// one plays at a time.
		/// </summary>
		private	Coroutine	_touch_coroutine;

		public ScoutVividTown()
		{
		}

		#region オーバーライド

		private bool	_end_scene_flg = false;

		/// <summary>シーン開始からシーン終了までに呼ばれるメソッドが入る。（２都度Updateメソッドの１個目に呼ばれる）またコンストラクタ的に使われる</summary>
		public override void InitScene()
		{
			FadeManager.Instance._is_set_current_scene_name = false;

			StartCoroutine(sceneInitCoroutine());
		}

		/// <summary>シーン開始が出来るか</summary>
		public override bool IsStartSceneOK()
		{
			var asset_mgr = GameLib.GameAssetMgr.GetInstance();
			bool res_load	= asset_mgr.IsEndLoadAsset(ASSET_LOAD_KEY);
			// On a skip response _isEndGetResponse is set early, before any sound list is read.
			if(res_load && _isEndGetResponse){
				return true;
			}
			return false;
		}

		/// <summary>シーン開始が入った最初のフレームで通る</summary>
		public override void StartScene()
		{
			// A skip response bypasses the skip button and every animation.
			if(_is_skip){
				gotoNextScene();
				return;
			}

			if(_buttonSkip){
				_buttonSkip.SetActionFunction(()=>{
					gotoNextScene();
				});
			}

			// かげの一座ムービーを再生
			StartCoroutine(tmp_PlayVividTownSSPCoroutine());
		}

		/// <summary>かげの一座ムービーを再生。</summary>
		/// <returns>The VividTown SSP coroutine.</returns>
		IEnumerator tmp_PlayVividTownSSPCoroutine()
		{
			LoadAddSspUnitMap("vividtown_1_start");
			LoadAddSspUnitMap("vividtown_2_roop");
			LoadAddSspUnitMap("vividtown_3_touch");
			LoadAddSspUnitMap("vividtown_4_open");

			// The tap target is found at the child path btn_screen and is active only during the
			// looping stage.
			ButtonAction btnScreenAct = Common.GetFindGameObj_formPath(gameObject,"btn_screen").GetComponent<ButtonAction>();

			SSPUnit sspUnit = PlaySspUnit("vividtown_1_start");
			bool isEnd = false;
			// The end callback only sets a local flag, which the loop polls each frame.
			sspUnit._ssspr.FunctionPlayEnd	= (GameObject obj)=>{
				isEnd = true;
				return true;
			};
			while(!isEnd){
				yield return null;
			}
			StopAllSspUnit();

			// タップ待機アニメ再生
			sspUnit = PlaySspUnit("vividtown_2_roop", true);
			int tap_count	= 0;
			btnScreenAct.gameObject.SetActive(true);
			// Each tap restarts the touch clip, which returns to the loop when it finishes, and
			// counts toward CLICK_NUM.
			btnScreenAct.SetActionFunction(()=>{
				if(_touch_coroutine != null){
					StopCoroutine(_touch_coroutine);
				}
				_touch_coroutine	= StartCoroutine(tmp_PlayTouchSsp("vividtown_3_touch","vividtown_2_roop"));
				tap_count++;
			});

			while(true){
				if(tap_count > CLICK_NUM){
					break;
				}
				yield return null;
			}
			StopAllSspUnit();
			btnScreenAct.gameObject.SetActive(false);

			// 開けた状態を再生
			sspUnit = PlaySspUnit("vividtown_4_open");
			isEnd = false;
			sspUnit._ssspr.FunctionPlayEnd	= (GameObject obj)=>{
				isEnd = true;
				return true;
			};
			while(!isEnd){
				yield return null;
			}
			StopAllSspUnit();

			gotoNextScene();
		}

		/// <summary>SSPファイルを読み込み、辞書に追加。</summary>
		private Dictionary<string, SSPUnit> _ssp_unit_map = new Dictionary<string, SSPUnit>();
		/// <summary>
		/// Adds a stopped unit at the origin on the middle sorting layer; a name whose asset fails
		/// to load is left out of the map.
		/// </summary>
		void LoadAddSspUnitMap(string anim_name){
			GameObject obj = GameLib.GameAssetMgr.GetInstance().Load2_ssp<GameObject>(SSP_NAME, anim_name);
			if(obj == null){
				return;
			}
			SSPUnit a_unitssp = new SSPUnit();
			a_unitssp.LoadFile_fromResourceObj(obj);
			a_unitssp._obj.transform.position = Vector3.zero;
			a_unitssp.SetSortingLayer("middle", 30);
			a_unitssp.AnimationStop();
			_ssp_unit_map.Add(anim_name, a_unitssp);
		}

		/// <summary>
		/// AnimationPlay gets 0 as its second argument for looping clips and 1 for single plays.
		/// The unit is returned so callers can attach an end callback.
		/// </summary>
		SSPUnit PlaySspUnit(string anim_name, bool is_loop=false){
			SSPUnit a_unitssp = _ssp_unit_map[anim_name];
			if(a_unitssp == null){
				return null;
			}
			if(is_loop){
				a_unitssp.AnimationPlay(0, 0, -1, 0.0f);
			}else{
				a_unitssp.AnimationPlay(0, 1, -1, 0.0f);
			}
			return a_unitssp;
		}

		IEnumerator tmp_PlayTouchSsp(string action_ssp, string loop_ssp){
			SSPUnit touch_ssp = PlaySspUnit(action_ssp);
			bool isEnd = false;
			touch_ssp._ssspr.FunctionPlayEnd	= (GameObject obj)=>{
				isEnd = true;
				return true;
			};
			while(!isEnd){
				yield return null;
			}

			// Falls back to the loop clip and clears the handle so the next tap starts fresh.
			touch_ssp.AnimationStop();
			PlaySspUnit(loop_ssp, true);
			_touch_coroutine = null;
		}

		void StopAllSspUnit(){
			foreach (KeyValuePair<string, SSPUnit> sspUnit in _ssp_unit_map){
				sspUnit.Value.AnimationStop();
			}
		}

		void DeleteSspUnitMap(){
			foreach (KeyValuePair<string, SSPUnit> sspUnit in _ssp_unit_map){
				sspUnit.Value.Delete();
			}
			_ssp_unit_map.Clear();
		}

		/// <summary>ＳＳＰ再生終了時に呼ばれる</summary>
		private bool OnEndCallback(GameObject ObjectControl)
		{
			gotoNextScene();
			return true;
		}
		
		/// <summary>次のシーンへ</summary>
		void gotoNextScene()
		{
			StopCoroutine(tmp_PlayVividTownSSPCoroutine());
			FadeManager.Instance.LoadLevel("scout_result_0505", 0.2f, -0.2f);
		}

		/// <summary>リソースの読み込みや破棄が必要な場合の初期化に使用する。事前準備の基本処理設定</summary>
		public override void Preparation()
		{
		}

		/// <summary>遅延し開始直前に呼ばれる</summary>
		public override void StartBefore()
		{

		}

		/// <summary>シーン終了開始時に呼ばれる</summary>
		public override void StartEndScene()
		{
			StartCoroutine(EndSceneCoroutine());
		}

		/// <summary>シーン終了は行けるか</summary>
		public override bool IsEndSceneOK()
		{
			if(_end_scene_flg){
				return true;
			}
			return	false;
		}
		
		IEnumerator EndSceneCoroutine()
		{
			_end_scene_flg = false;
			// IsEndSceneOK stays false until the units are deleted and one frame has passed.
			DeleteSspUnitMap();
			yield return null;
			_end_scene_flg = true;
		}

		/// <summary>The coroutine of scene initialization processing.</summary>
		/// <returns>The init coroutine.</returns>
		IEnumerator	sceneInitCoroutine()
		{
			var game_mgr	= GameLib.GameMgr.GetInstance();
			var asset_mgr	= GameLib.GameAssetMgr.GetInstance();

			// スカウト通信データ
			var playData    = game_mgr.ScoutPlayData;

			// Each scene start uses its own loader. The play data is cleared from GameMgr right
			// after it is read, so it is consumed once.
			var http_loader	= new HttpLoader();

			game_mgr.ScoutPlayData = null;

			Dictionary<string, object> query1 = new Dictionary<string, object>();
			query1["scout_id"]	= playData._scout_id;
			query1["try_num"]	= playData._tryNum;
			query1["item_id"]	= playData._useItemId;
			query1["is_vt"]		= 1;	// かげの一座判定用
			query1["is_free"]		= playData._isFree ? 1 : 0;

			_playData	=	playData;

			http_loader.Startup();
			http_loader.AddRequest("php1", Common.GetWebServerURL(EXE_SCOUT_URL), query1, HttpRequest2.SIMPLE_MODE.NONE, true);
			http_loader.StartRequest();

			while (!http_loader.IsCmpAll()) { yield return 0; }
			
			var ret_data = http_loader.GetResponceData("php1");

			// The response is applied first so that _se_id_ary holds the parsed list before the
			// loop loads it; without se_id_ary_str it stays empty.
			onGetPHPResonse(ret_data);

			// ＳＥの読み込み
			for(int i=0;i<_se_id_ary.Length;i++){
				AudioManager.LoadSe(_se_id_ary[i]);
			}

			// SSPを読み込み開始
			asset_mgr.StartLoadAsset_Ssp(this,SSP_NAME, ASSET_LOAD_KEY);
			while(!asset_mgr.IsEndLoadAsset(ASSET_LOAD_KEY)){ yield return null; }
		}

		/// <summary>PHP通信の結果を反映する。シーン初期化コルーチンで使用される。</summary>
		void onGetPHPResonse(System.Collections.Generic.Dictionary<string, object> ret_data)
		{
			var asset_mgr	= GameLib.GameAssetMgr.GetInstance();
			var game_mgr	= GameLib.GameMgr.GetInstance();

			// スカウト用データにして結果に適用
			GameLib.ScoutResultData scout_result_data = new GameLib.ScoutResultData();
			scout_result_data.InitMetaData(ret_data["scout_result_data"]);
			game_mgr.ScoutResultData = scout_result_data;

			// キャラデータ
			IDictionary chara_data = (IDictionary)ret_data["chara_data"];
			game_mgr.SetCharaData(chara_data, true);

			_is_skip	= false;
			// A nonzero skip_production returns early, so no sound list is parsed in that case.
			if(ret_data.ContainsKey("skip_production")){
				if(int.Parse(ret_data["skip_production"].ToString()) != 0){
					// スキップ
					_is_skip	= true;
					_isEndGetResponse	= true;
					return;
				}
			}

			// ＳＥの準備
			if(ret_data.ContainsKey("se_id_ary_str")){
				string se_id_ary_str	= ret_data["se_id_ary_str"].ToString();
				// Example: "a,b" becomes two ids. DestoryScene unloads the same array and then
				// resets it.
				_se_id_ary	= se_id_ary_str.Split(new char[]{','});
			}

			_isEndGetResponse	= true;
		}

		string[]	_se_id_ary	= new string[]{};

		/// <summary>シーン破棄時の処理</summary>
		public override void DestoryScene()
		{
			// SSPを破棄
			var asset_mgr	= GameLib.GameAssetMgr.GetInstance();
			asset_mgr.ReleaseAsset(ASSET_LOAD_KEY);

			for(int a=0;a<_se_id_ary.Length;a++){
				AudioManager.UnloadSe(_se_id_ary[a]);
			}
			_se_id_ary = new string[]{};
		}
		#endregion

	}
}
