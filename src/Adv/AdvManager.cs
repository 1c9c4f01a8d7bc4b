/*
 * Runs one scenario scene. It fetches the scenario rows as JSON from the data server, and the
 * per-user state, reward value and word-replacement map from the web server. It then preloads
 * every character, background, sound, voice and image the rows reference, and plays the rows one
 * by one through the message and script components. _scenario_no is the shared cursor: Action
 * reaches it through Next, Skip through NextScenario, and Next does nothing until
 * IsStartSceneOK_Step2 has seen every load finish and set _isStep2End. LoadLevel ends the scene by
 * reporting completion to the server when needed, showing result, reward and unlock presentations
 * in turn, and fading to the next scene. Assets are loaded under ASSET_KEY so DestoryScene can
 * release them together.
 */
using GameLib;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Adv
{
	/// <summary>
	/// The three AdvChara slots in _chara are created once in InitScene and reused, and their list
	/// order decides the sorting layer, so the list is kept at the three entries named in
	/// UpdateCharaPriority.
	/// </summary>
	public class AdvManager : CommonManager
	{
		[SerializeField] private ScrollControl _scroll;
		[SerializeField] private GameObject _obj_confirm;
		[SerializeField] private ButtonAction _button_skip;
		[SerializeField] private AdvScript _script;
		[SerializeField] private AdvMessage _message;
		[SerializeField] private AdvBg _bg;
		[SerializeField] private AdvFade _fade;
		[SerializeField] private ConfirmAdvChoiceResult _confirm_choice_result;

		/// <summary>
		/// Filled from the get_scenario response and handed to the message component before every
		/// row; it stays null when the response has no replace_word_map or the server block is
		/// skipped in debug.
		/// </summary>
		private Dictionary<string, string>		_replace_word_map;

		private readonly string					ASSET_KEY 					= "AdvManager";
		private string							_adv_id						= string.Empty;
		private StdAdv.ScenarioInfo				_scenario_info				= null;
		private StdAdv.ScenarioUserInfo			_scenario_user_info			= null;
		/// <summary>
		/// One dictionary per scenario row, in the order the JSON object's values were enumerated;
		/// rows are read by key: chara, face, appearance, bg, serif, name, balloon, script and
		/// script_param0/1.
		/// </summary>
		private List<Dictionary<string,object>> _scenario_data 				= new List<Dictionary<string,object>>();
		private object							_scenario_base_data			= null;
		/// <summary>
		/// Set before the scenario text request, cleared by a successful onEndLoadScenario, and
		/// polled at the end of LoadDataCoroutine.
		/// </summary>
		private bool							_is_scenario_base_data_loading	= false;
		/// <summary>
		/// Index of the next row to play; NextScenario post-increments it, so once it reaches
		/// _scenario_data.Count, Next and NextScenario do nothing.
		/// </summary>
		private int								_scenario_no				= 0;
		private bool							_skip						= false;
		private	bool							_finish_flg					= false;
		private int								_chara_id					= 0;
		private int								_face						= 0;
		private string							_serif						= null;
		/// <summary>
		/// Only ever compared with zero: a nonzero value enables reward asset loading, the reward
		/// list in LoadLevelCoroutine and the end-of-scenario presentations.
		/// </summary>
		private int								_reward						= 0;
		private bool							_choice_result_flg			= false;
		private AdvSkillWakeup					_skill_wakeup				= null;
		private bool							_skill_wakeup_flg			= false;
		private AdvValsaTiaRelease			_vvb_release				= null;
		private bool							_vvb_release_flg			= false;
		private AdvItemGet						_item_get					= null;
		private ConfirmAdvInputName				_confirm_input				= null;
		private bool							_debug_status_enable		= false;

		public bool finish_flg { get { return _finish_flg; } }

		private List<AdvChara>					_chara						= new List<AdvChara>();
		private List<string>					_load_sound_se				= new List<string>();
		private HttpLoader						_http_loader				= new HttpLoader();

		/// <summary>
		/// Each entry is the dictionary passed as callback parameter for one image request;
		/// onEndLoadImg stores the loaded texture in it.
		/// </summary>
		private List<object>					_image_data_list 			= null;

		/// <summary>
		/// True while LoadDataCoroutine runs; IsStartSceneOK reports not ready until it clears.
		/// </summary>
		private bool							_loading_scenario			= false;
		/// <summary>
		/// Gate for Next: set only when IsStartSceneOK_Step2 sees every load done, and reset in
		/// InitScene.
		/// </summary>
		private bool							_isStep2End					= false; 
		
		public void LoadData()
		{
			StartCoroutine(LoadDataCoroutine());
		}

		/// <summary>
		/// Callback for the scenario text request: parses the text as a JSON object and appends
		/// each top-level value as one row, then clears the loading flag that LoadDataCoroutine
		/// waits on.
		/// </summary>
		private void onEndLoadScenario(bool isSuccess , int type , string url , object loadingData , object cbParam )
		{
			if(isSuccess)
			{
				string strTable = loadingData as string;
				JsonData jsonData = LitJson.JsonMapper.ToObject(strTable);
				Dictionary<string , object> dict = Common.JsonData2DictionaryEx(jsonData);

				foreach(object cur in dict.Values)
				{
					_scenario_data.Add((Dictionary<string, object>)cur);
				}

				_is_scenario_base_data_loading = false;
			}
		}

		//初期データを引っ張ってくる
		private IEnumerator LoadDataCoroutine()
		{
			// is_local is fixed to false, so the data-server branch always runs.
			bool is_local = false;
			_loading_scenario = true;

			if(!is_local)
			{
				//--------------------------------
				// クライアント側によせておくデータ
				//--------------------------------
				{
					_is_scenario_base_data_loading = true;

					// The file path is the adv id under scenario/, e.g. adv id 123 requests
					// scenario/123.
					string url = Common.GetDataServerURL("scenario/" + _adv_id,"",Common.ADV_FILE_CACHE_NO);

					Singleton<DataLoaderMgr>.GetInstance().requestLoad((int)DataLoaderMgr.DataType.TEXT,
											  				url,
											  				_scenario_base_data,
											  				new DataLoaderMgr.onEndCb(onEndLoadScenario));
					
					// Yields a single frame after issuing the request; completion is awaited later
					// through _is_scenario_base_data_loading, so the web-server request below runs
					// while the text is still loading.
					yield return 0;
				}
			}

			//--------------------------------
			// サーバー側に聞くデータ
			//--------------------------------
			if(StdAdv._isDebug != 1)
			{
				// When StdAdv._isDebug is 1 this whole block is skipped, leaving _scenario_info,
				// _scenario_user_info, _reward and _replace_word_map at their current values.
				_http_loader.Startup();
				Dictionary<string, object> query = new Dictionary<string, object>();
				query["adv_id"] = _adv_id;
				query["is_debug"] = StdAdv._isDebug.ToString();
				_http_loader.AddRequest("get_scenario", Common.GetWebServerURL("web/adv/get_scenario.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);
				_http_loader.StartRequest();
				while (!_http_loader.IsCmpAll()) { yield return null; }
				Dictionary<string, object> ret_data = _http_loader.GetResponceData("get_scenario");

				// Scenario info is read through GameMgr after the user request, polled each frame
				// until reading ends, then looked up by adv id.
				GameMgr.GetInstance().ReadScenarioInfoRequest(_adv_id, null);
				while (GameMgr.GetInstance().IsReadingScenarioInfo()) { yield return null; }
				_scenario_info = GameMgr.GetInstance().GetScenarioInfo(_adv_id);

				// Character and character-board scenarios record their best branch id; for
				// CHARA_BRANCH scenarios LoadLevelCoroutine compares the current id against it to
				// choose GOOD or BAD.
				if (_scenario_info._type == StdAdv.TYPE.CHARA || _scenario_info._type == StdAdv.TYPE.CHARA_BOARD) {
					StdAdv._best_scenario_id = _scenario_info._best_adv_id;
				}

				yield return null;

				// Each response key is optional; a missing key leaves the matching field
				// unchanged.
				if (ret_data.ContainsKey ("scenario_user")) {
					GameMgr.GetInstance().SetScenarioUserInfoData(ret_data["scenario_user"]);
					_scenario_user_info = GameMgr.GetInstance().GetScenarioUserInfoData(_adv_id);
				}
				if (ret_data.ContainsKey("reward")) {
					_reward = int.Parse(ret_data["reward"].ToString());
				}
				if (ret_data.ContainsKey("replace_word_map")) {
					_replace_word_map = new Dictionary<string, string> ();
					Dictionary<string, object> tmp = ret_data ["replace_word_map"] as Dictionary<string, object>;
					foreach (KeyValuePair<string, object> node in tmp) {
						// Keys come from a dictionary and the target map is new, so Add never
						// meets a duplicate; values are kept as strings.
						_replace_word_map.Add (node.Key, node.Value.ToString ());
					}
				}
			}

			// Waits for the scenario rows too, so IsStartSceneOK only passes once both requests
			// have completed.
			while(_is_scenario_base_data_loading)
			{
				yield return 0;
			}

			_loading_scenario = false;
		}

		//------------------------------
		// 画面初期化
		//------------------------------
		public override void InitScene()
		{
			// Reset so Next ignores input until the second loading step finishes again.
			_isStep2End = false;

			FadeManager.Instance._is_set_current_scene_name = false;

			// An empty adv id opens the error panel, but the rest of initialization still runs.
			if(string.IsNullOrEmpty (StdAdv._adv_id))
			{
				Singleton<GameLib.ErrorPanelCtrl>.GetInstance().StartErrorPanel_gotoTop(5001, null);
			}

			DelaySprite.RequestLoadImg("scenario/txtwin_center_Delay.png");
			DelaySprite.RequestLoadImg("scenario/txtwin_left_Delay.png");
			DelaySprite.RequestLoadImg("scenario/txtwin_none_Delay.png");
			DelaySprite.RequestLoadImg("scenario/txtwin_own_Delay.png");
			DelaySprite.RequestLoadImg("scenario/txtwin_right_Delay.png");

			// The global id is copied here, so later writes to StdAdv._adv_id in LoadLevel or Skip
			// do not change this scene's requests.
			_adv_id = StdAdv._adv_id;

			CrashReport.AddTyousaMsg("adv_id:" + _adv_id);

			// Starts the asynchronous load; the rest of InitScene runs in the same frame.
			LoadData();

			_button_skip.gameObject.SetActive(true);
			_button_skip.SetDecisionState(ButtonAction.State.NONE);
			_button_skip.SetActionFunction(Skip);

			_message.gameObject.SetActive(true);
			_message.SetMessageText(string.Empty);
			// The skip button is hidden and shown together with the message balloon.
			_message.AddBallonCloseFunc(()=>{ _button_skip.gameObject.SetActive(false); });
			_message.AddBallonOpenFunc (()=>{ _button_skip.gameObject.SetActive(true); });

			//キャラクター
			if(_chara.Count == 0)
			{
				// Slots are created only on the first initialization and reused afterwards; the
				// count of three matches the three sorting layers in UpdateCharaPriority.
				for(int i = 0; i < 3; i++)
				{
					var obj = Instantiate(Resources.Load("Prefabs/Adv/AdvChara")) as GameObject;
					obj.transform.parent = _scroll.GetSelectList().transform;
				
					var chara = obj.GetComponent<AdvChara>();
					_chara.Add(chara);
				}
			}

			_confirm_choice_result.Off();
			
			if(_scroll != null && _scroll.gameObject.activeSelf)
			{
				_scroll.Init(0, true);
				_scroll.ScrollIn(0);
			}
		}

		/// <summary>
		/// Ready once LoadDataCoroutine has finished both requests.
		/// </summary>
		public override bool IsStartSceneOK()
		{
			if(_loading_scenario) return false;


			return true;
		}

		public override void StartScene(){}

		// ---------------------------------------
		// 読み込んだコンフィグを元にロードを行う。
		// ---------------------------------------
		public override void InitScene_Step2()
		{
			// Scans every row once to collect unique asset ids, then starts all loads under
			// ASSET_KEY; IsStartSceneOK_Step2 waits for them.
			List<int> chara_id_list = new List<int>();
			List<int> bg_id_list = new List<int>();
			bool is_load_char_img = false;
			List<int> voice_id_list_type1 = new List<int>();
			List<int> voice_id_list_type2 = new List<int>();
			List<int> image_id_list = new List<int>();
			bool load_name_chenge = false;

			foreach (var node in _scenario_data)
			{
				//キャラクター
				{
					bool appd = false;
					if(node["chara"] == null || int.Parse(node["chara"].ToString()) == -1){
						appd = true;
					}else if(int.Parse(node["chara"].ToString()) == 101 && int.Parse(node["face"].ToString()) == -1){
						appd = true;
					}
					// The key packs chara and appearance as two four-digit fields: chara 12 with
					// appearance 3 gives 00120003, parsed as 120003. Rows with chara -1, or chara
					// 101 with face -1, are excluded.
					var key =  int.Parse (string.Format ("{0:D4}{1:D4}",int.Parse(node["chara"].ToString()) , int.Parse(node["appearance"].ToString()) ));
					if (chara_id_list.Contains(key)) {
						appd = true;
					}
					if(appd == false){
						chara_id_list.Add (key);
					}
				}

				//シーナリオで追加する画像
				{
					bool appd = false;
					// A row adds its chara id to the image list only when face is -1 and chara is
					// neither -1 nor 101; such ids are loaded as plain images rather than
					// characters.
					if(node["chara"] == null || int.Parse(node["face"].ToString()) != -1){
						 appd = true;
					}else if(int.Parse(node["chara"].ToString()) == -1 ){
						appd = true;
					}else if(int.Parse(node["chara"].ToString()) == 101 ){
						appd = true;
					}else if(image_id_list.Contains(int.Parse(node["chara"].ToString())) ){
						appd = true;
					}
					if(appd == false){
						image_id_list.Add(int.Parse(node["chara"].ToString()));
					}
				}

				//背景
				{
					bool appd = false;
					// Empty, -1 or repeated background ids are skipped.
					if(node["bg"] == null || node["bg"].ToString() == string.Empty){
						appd = true;
					}else if(int.Parse(node["bg"].ToString()) == -1 ){
						appd = true;
					}else if(bg_id_list.Contains(int.Parse(node["bg"].ToString())) ){
						appd = true;
					}
					if(appd == false){
						bg_id_list.Add(int.Parse(node["bg"].ToString()));
					}
				}

				//スクリプト
				if(node["script"] != null){
					StdAdv.SCRIPT_COMMAND com = StdAdv.GetCommand_fromString(node["script"].ToString());
					// Any SELECT_ITEM command triggers one load of all scenario item assets;
					// PLAY_BGM needs no preload.
					if(com == StdAdv.SCRIPT_COMMAND.SELECT_ITEM ){
						if(is_load_char_img == false){
							is_load_char_img = true;
						}
					}else if(com == StdAdv.SCRIPT_COMMAND.PLAY_BGM ){

					}else if(com == StdAdv.SCRIPT_COMMAND.PLAY_SE ){
						// SE ids go into a field rather than a local so DestoryScene can unload
						// the same set.
						string se_id = node["script_param0"].ToString();
						if(_load_sound_se.Contains(se_id) == false){
							_load_sound_se.Add(se_id);
						}
					}else if(com == StdAdv.SCRIPT_COMMAND.PLAY_VOICE ) {
						string voice_param = node["script_param0"].ToString();
						// The voice parameter is slash-separated with the voice id first. With two
						// parts the type comes from the second value: 345/4999 gives type 1,
						// 345/5000 gives type 2. With three parts the second value is the type
						// itself, and only types 1 and 2 are loaded. Any other part count loads
						// nothing.
						List<string> voice_params = Common.SplitText(voice_param,"/");
						if(voice_params.Count == 2){
							int voice_type = int.Parse(voice_params[1]) < 5000 ? 1 : 2;
							int voice_id = int.Parse(voice_params[0]);
							if(voice_type == 1){
								if(voice_id_list_type1.Contains(voice_id) == false){
									voice_id_list_type1.Add(voice_id);
								}
							}else if(voice_type == 2){
								if(voice_id_list_type2.Contains(voice_id) == false){
									voice_id_list_type2.Add(voice_id);
								}
							}
						}else if(voice_params.Count == 3){
							int voice_type = int.Parse(voice_params[1]);
							int voice_id = int.Parse(voice_params[0]);
							if(voice_type == 1){
								if(voice_id_list_type1.Contains(voice_id) == false){
									voice_id_list_type1.Add(voice_id);
								}
							}else if(voice_type == 2){
								if(voice_id_list_type2.Contains(voice_id) == false){
									voice_id_list_type2.Add(voice_id);
								}
							}
						}
					}else if(com == StdAdv.SCRIPT_COMMAND.NAME_CHANGE ){
						// Only remembered here; used below to create the name-input dialog during
						// the opening tutorial.
						load_name_chenge = true;
					}
				}
			}

			//キャラクター
			GameMgr.GetInstance().StartLoad_Chara_ToDisk_ToMemory(chara_id_list, ASSET_KEY);

			//背景
			foreach(int bg in bg_id_list)
			{
				Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Bg(this, bg, ASSET_KEY);
			}

			//こっちのちびキャラ
			if(is_load_char_img == true){
				Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_ScenarioItemAll(this, 0, ASSET_KEY);
			}
			//SE 
			foreach(string se_id in _load_sound_se)
			{
				AudioManager.LoadSe(se_id);
			}
			//voice
			foreach(int voice_id in voice_id_list_type1)
			{
				Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_CharaVoice(this, voice_id, 1, ASSET_KEY);
			}
			foreach(int voice_id in voice_id_list_type2)
			{
				Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_CharaVoice(this, voice_id, 2, ASSET_KEY);
			}

			//報酬画像
			if(_scenario_info != null)
			{
				// Reward assets are loaded only when the server returned a nonzero reward and the
				// scenario info names one.
				if(_reward != 0 && !string.IsNullOrEmpty(_scenario_info._reward))
				{
					ObjectManager.StartLoadAsset(_scenario_info._reward, this, ASSET_KEY);
				}
			}

			// Recreated on each call, with one dictionary per image request.
			_image_data_list = new List<object>();
			
			//■画像を読み込んでおく。
			foreach(var node in image_id_list)
			{
				Dictionary<string , object> tmpDict = new Dictionary <string , object>();
				_image_data_list.Add(tmpDict);

				// Image ids are zero-padded to four digits: id 7 loads scenario/0007.png from the
				// cmn/ folder.
				string tmpUrl = Common.GetDataServerURL(string.Format("scenario/{0:D4}.png",node ) , "cmn/" , null);
				
				Singleton<DataLoaderMgr>.GetInstance().requestLoad((int)DataLoaderMgr.DataType.IMG,
													  tmpUrl,
													  tmpDict,
													  new DataLoaderMgr.onEndCb(onEndLoadImg));
			}
			
			// One specific adv id during the opening tutorial also preloads the tutorial-clear
			// reward image through the same callback.
			if(Singleton<OpeningTutorial>.GetInstance().IsNowOpening()&&( _adv_id == "90010002" ) ){
				Dictionary<string , object> tmpDict = new Dictionary <string , object>();
				_image_data_list.Add(tmpDict);
				
				string tmpUrl = Common.GetDataServerURL(string.Format("scenario/tutorial_clear_reward.png" ) , "cmn/" , null);
				
				Singleton<DataLoaderMgr>.GetInstance().requestLoad((int)DataLoaderMgr.DataType.IMG,
														tmpUrl,
														tmpDict,
														new DataLoaderMgr.onEndCb(onEndLoadImg));
			}
			
			// The name-input dialog exists only in the tutorial and only if some row issues
			// NAME_CHANGE; otherwise GetConfirmInputName returns null.
			if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening() && load_name_chenge) {
				var obj_confirm_window = Resources.Load ("Prefabs/Adv/ConfirmInputName");
					var obj = Instantiate (obj_confirm_window) as GameObject;
				obj.transform.parent = _obj_confirm.transform;
				obj.transform.localPosition = Vector3.zero;
				_confirm_input = obj.GetComponent<ConfirmAdvInputName>();
				_confirm_input.Init();
			}
		}

		/// <summary>
		/// Polls audio, character, data-loader and ASSET_KEY asset loading; only when all are done
		/// does it set _isStep2End, which Next requires.
		/// </summary>
		public override bool IsStartSceneOK_Step2()
		{
			//音の読み込み
			if(!SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd() ) return false;

			if(GameMgr.GetInstance().IsLoading_Chara()) return false;

			//DataLoaderMgrの読み込み終わり待ち
			DataLoaderMgr loder_inst = Singleton<DataLoaderMgr>.GetInstance();
			if(loder_inst.isLoadingEnd() && Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(this.ASSET_KEY) == true)
			{
				_isStep2End = true; 
				return true;
			}

			return false;
		}
		
		public override void StartScene_Step2()
		{
			// Plays the first rows now that _isStep2End is set.
			Next();
		}

		//------------------------------
		// 画面破棄
		//------------------------------
		public override void DestoryScene()
		{
			// Clears the diagnostic message set in InitScene.
			CrashReport.AddTyousaMsg("");
			
			GameMgr.GetInstance().ReleaseChara();

			foreach(string se_id in _load_sound_se)
			{
				AudioManager.UnloadSe(se_id);
			}

			Singleton<GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_KEY);
		}

		#region img読みこみ
		/// <summary>
		/// Callback for scenario images: stores the texture under "img" in the dictionary passed as
		/// callback parameter and caches that dictionary under the request url; a failed load
		/// leaves the dictionary empty.
		/// </summary>
		private void onEndLoadImg(bool isSuccess , int type , string url , object loadingData , object cbParam )
		{
			if(isSuccess)
			{	
				Dictionary<string , object> userData = cbParam as Dictionary<string , object>;
				Texture tmpTex = loadingData as Texture;
				userData["img"] = tmpTex;

				Singleton<DataCache>.GetInstance().addData(url , userData);
			}
		}
		#endregion

		//******************************

		public AdvChara AddChara(int a_chara, int a_param)
		{
			// Chara -1, or 101 with face -1, means no figure is shown for this row.
			if(a_chara == -1) return null;
			if(a_chara == 101 && a_param == -1) return null;

			AdvChara.TYPE chara_type = AdvChara.TYPE.NONE;
			int	chara_id = 0;

			// A face value other than -1 makes a character identified by the chara_id part of
			// CharaFormat; face -1 makes an item identified by the raw value.
			if(a_param != -1)
			{
				chara_type = AdvChara.TYPE.CHARA;
				chara_id = StdChara.CharaFormat(a_chara)["chara_id"];
			}
			else
			{
				chara_type = AdvChara.TYPE.ITEM;
				chara_id = a_chara;
			}

			// A figure already on screen with the same type and id is reinitialized in place and
			// brought to the front.
			AdvChara chara = GetChara(chara_type, chara_id);
			if(chara != null)
			{
				chara.Init(chara_type, a_chara, a_param);
				UpdateCharaPriority(chara);

				return chara;
			}

			// Otherwise the first slot whose id is -1 is taken and placed off screen at once; when
			// all three slots are busy, null is returned.
			for(int i = 0; i < _chara.Count; i++)
			{
				if(_chara[i].GetId() == -1)
				{
					chara = _chara[i];
					chara.Init(chara_type, a_chara, a_param);
					chara.SetPos(StdAdv.POS.OUT, true);
					UpdateCharaPriority(chara);

					return chara;
				}
			}
			return null;
		}

		/// <summary>
		/// Moves the given slot to the end of _chara and reassigns sorting layers by list position,
		/// so the most recent figure is on the front layer and the oldest on the background layer;
		/// the indexing assumes at most three slots.
		/// </summary>
		public void UpdateCharaPriority(AdvChara a_chara)
		{
			_chara.Remove(a_chara);
			_chara.Add(a_chara);

			//------------
			// 優先度
			//------------
			string[] layer_list = new string[]{
				"background",
				"middle",
				"front"
			};

			for(int i = 0; i < _chara.Count; i++)
			{
				SpriteManager.SetSortingLayer(_chara[i].gameObject, layer_list[i]);
			}
		}

		/// <summary>
		/// True starts mouth animation on the given figure only, and not when the balloon is the
		/// MIND type; false stops it on every slot.
		/// </summary>
		public void SetCharaMouse(bool a_anime, AdvChara a_chara = null)
		{
			if(a_anime)
			{
				if(_message.GetBalloon() != StdAdv.BALLOON_TYPE.MIND && a_chara != null)
				{
					a_chara.SetMouthAnim(true);
				}
			}
			else
			{
				foreach(AdvChara chara in _chara)
				{
					chara.SetMouthAnim(false);
				}
			}
		}

		/// <summary>
		/// Handles a tap in priority order: a running script is completed first, then an unfinished
		/// message, and only a waiting message advances with a click sound. Ignored while skipping.
		/// </summary>
		public void Action()
		{
			if(_skip) return;

			if(_script.IsScriptRunning())
			{
				SkipScript();
			}
			else if(!_message.IsMessageWait())
			{
				SkipMessage();
			}
			else
			{
				AudioManager.PlaySe("se_0001");

				Next();
			}
		}

		public void SkipScript(){ _script.Comp(); }

		public void SkipMessage(){ _message.Comp(); }

		/// <summary>
		/// The skip flag is set before scanning, so repeated calls return early.
		/// </summary>
		public void Skip()
		{
			if(_skip) return;

			SetSkip(true);

			//次のシーンへ
			StdAdv.SCRIPT_COMMAND command = StdAdv.SCRIPT_COMMAND.NONE;
			string script_param0 = string.Empty;
			// Without a break, command and script_param0 end up holding the last row's values. The
			// SCENE and SCENARIO branches below therefore react only to the final row, or to the
			// NAME_CHANGE row the break stops on during the opening tutorial.
			for(int i = _scenario_no; i < _scenario_data.Count; i++)
			{
				command = (StdAdv.SCRIPT_COMMAND)(_scenario_data[i]["script"] == null ? -1 : (int)StdAdv.GetCommand_fromString(_scenario_data[i]["script"].ToString()));
				script_param0 = (_scenario_data[i]["script_param0"] == null ? string.Empty : _scenario_data[i]["script_param0"].ToString());
				if(Singleton<OpeningTutorial>.GetInstance().IsNowOpening() && command == StdAdv.SCRIPT_COMMAND.NAME_CHANGE) break;
			}
			
			// A SCENE command jumps to its parameter, falling back to StdAdv._next_scene and then
			// to FadeManager's back scene when that is null.
			if(command == StdAdv.SCRIPT_COMMAND.SCENE)
			{
				string next_scene = (script_param0 == null || script_param0 == string.Empty) ? (StdAdv._next_scene == null ? FadeManager.Instance.GetBackScene() : StdAdv._next_scene) : script_param0;
				((AdvManager)CommonManager.Instance).LoadLevel(next_scene);
			}
			else if(command == StdAdv.SCRIPT_COMMAND.SCENARIO)
			{
				// A SCENARIO command sets the next adv id and reloads the current level to play
				// it.
				StdAdv._adv_id = script_param0;
				((AdvManager)CommonManager.Instance).LoadLevel(Application.loadedLevelName);
			}
			else
			{
				//スキップしながら進める
				int skip_bg = -1;
				// Otherwise rows are played in skip mode; NextScenario returns the skip flag, so
				// the loop runs to the end of data or until a tutorial NAME_CHANGE row clears
				// skipping. The last background found is applied, and -1 is passed when none was
				// found.
				while(NextScenario(ref skip_bg, _skip)){}
				_bg.SetBg(skip_bg);
				// If skipping is still on, the last row's script and message are completed; after
				// a NAME_CHANGE stop they are left running for input.
				if(_skip)
				{
					SkipScript();
					SkipMessage();
				}
			}

		}

		/// <summary>
		/// Advances from the current row through every following row whose script result asks to
		/// continue, stopping after the first that does not or at the end of data.
		/// </summary>
		public void Next()
		{
			if(!_isStep2End) return;
			if(_scenario_data.Count <= _scenario_no) return;

			_message.SetWaitIcon(false);

			//背景だけは先読み
			int skip_bg = -1;
			// Each row may set a background, but only the last non -1 value is applied once the
			// loop ends, so intermediate backgrounds are never shown.
			while(NextScenario(ref skip_bg)){}
			
			//背景
			if(skip_bg != -1)
			{
				_bg.SetBg(skip_bg);
			}
			
		}

		/// <summary>
		/// Plays one row and advances the cursor. Returns false at the end of data; otherwise it
		/// returns the current skip flag in skip mode and the script component's result in normal
		/// mode, which both callers treat as continue to the next row.
		/// </summary>
		private bool NextScenario(ref int bg, bool a_skip = false)
		{
			if(_scenario_data.Count <= _scenario_no) return false;
			
			if(a_skip)
			{
				// In skip mode the previous row's script and message are finished before the new
				// row starts.
				SkipScript();
				SkipMessage();
			}

			Dictionary<string, object> itr = _scenario_data[_scenario_no++];
			
			//背景
			if(itr["bg"] != null && itr["bg"].ToString() != string.Empty && int.Parse(itr["bg"].ToString()) != -1)
			{
				bg = int.Parse(itr["bg"].ToString());
			}

			//キャラクター
			AdvChara chara = null;
				
			_chara_id = int.Parse(itr["chara"].ToString());
			int tmp_chara_id = _chara_id;
			
			_face = int.Parse(itr["face"].ToString());
			// For a character with a positive face, the id is rebuilt from the row's appearance,
			// replacing pose and costume through CharaFormat.
			if(tmp_chara_id > 0 && _face > 0){
				//chara_idから、pose,costumeを作る
				Dictionary<string , int> dictAppearance = StdChara.CharaAppearance( int.Parse(itr["appearance"].ToString()));

				tmp_chara_id = int.Parse(StdChara.CharaFormat(tmp_chara_id , dictAppearance["pose"] , dictAppearance["costume"]));

			}
			
			chara = AddChara(tmp_chara_id, _face);

			_serif = itr["serif"] != null ? itr["serif"].ToString() : string.Empty;
			string name = itr["name"] != null ? itr["name"].ToString() : string.Empty;
			StdAdv.BALLOON_TYPE balloon_type = (StdAdv.BALLOON_TYPE)(int.Parse(itr["balloon"].ToString()));

			//絶対適応
			_message.SetReplaceWordMap(_replace_word_map);

			_message.Next(chara, _serif, name, balloon_type);
			
			//スクリプト
			string script_command = itr["script"] != null ? itr["script"].ToString() : string.Empty;
			string script_param0 = itr["script_param0"] != null ? itr["script_param0"].ToString() : string.Empty;
			string script_param1 = itr["script_param1"] != null ? itr["script_param1"].ToString() : string.Empty;
			var script_end_flg = _script.Next(chara, script_command, script_param0, script_param1, a_skip);

			//スキップ終わるかどうか
			if(a_skip)
			{
				StdAdv.SCRIPT_COMMAND check = StdAdv.GetCommand_fromString(script_command);
				// During the opening tutorial a NAME_CHANGE row ends skipping so the player can
				// enter a name.
				if(Singleton<OpeningTutorial>.GetInstance().IsNowOpening() && check == StdAdv.SCRIPT_COMMAND.NAME_CHANGE){
					SetSkip(false);
				}
				return _skip;
			}
			return script_end_flg;
			
		}

		//******************************

		public AdvChara GetChara(AdvChara.TYPE a_type, int a_chara_id)
		{
			// Linear search over the slots, matching both type and id; returns null when none
			// match.
			for(int i = 0; i < _chara.Count; i++)
			{
				if(_chara[i].GetCharaType() != a_type) continue;
				if(_chara[i].GetId() != a_chara_id) continue;

				return _chara[i];
			}

			return null;
		}

		public AdvMessage GetMessage(){ return _message; }
		public AdvBg GetBg(){ return _bg; }
		public AdvFade GetFade(){ return _fade; }

		/// <summary>
		/// Returns a code from the last played row: -1 with no serif, 4 when chara is -1, and 1, 2
		/// or 3 for a character found at LEFT, CENTER or RIGHT. Any other case gives 0, including a
		/// face of 0 or less, a figure not found or another position.
		/// </summary>
		public int GetFuchi()
		{
			int fuchi = -1;

			if(_serif != string.Empty)
			{
				if(_chara_id == -1)
				{
					fuchi = 4;
				}
				else if(_face > 0)
				{
					AdvChara chara = GetChara(AdvChara.TYPE.CHARA, _chara_id);
					if(chara != null)
					{
						if(chara.GetPos() == StdAdv.POS.LEFT)
						{
							fuchi = 1;
						}
						else if(chara.GetPos() == StdAdv.POS.CENTER)
						{
							fuchi = 2;
						}
						else if(chara.GetPos() == StdAdv.POS.RIGHT)
						{
							fuchi = 3;
						}
						else fuchi = 0;
						
					}
					else fuchi = 0;
				}
				else fuchi = 0;
			}
			return fuchi;
		}
		
		public ConfirmAdvInputName GetConfirmInputName(){
			return _confirm_input;
		}
		
		
		/// <summary>
		/// Acts only on a change; the skip button is hidden while skipping and shown again
		/// otherwise.
		/// </summary>
		public void SetSkip(bool a_skip)
		{
			if(_skip != a_skip)
			{
				_skip = a_skip;

				if(_skip)
				{
					_button_skip.gameObject.SetActive(false);
				}
				else
				{
					_button_skip.gameObject.SetActive(true);
				}
			}
		}

		public bool GetSkip(){ return _skip; }
		//======================================
		public StdAdv.ScenarioUserInfo GetScenarioUserInfo(){ return _scenario_user_info; }
		//======================================

		public void LoadLevel(string a_next_scene, int a_select_index = -1, string a_next_adv_id = "")
		{
			// Marks the scene finished before the coroutine starts, so finish_flg is already true
			// during the end presentations.
			_finish_flg = true;

			// A nonempty next adv id is written to the global before the coroutine, which also
			// sends it to the server.
			if (a_next_adv_id != string.Empty) {
				StdAdv._adv_id = a_next_adv_id;
			}
			_message.SetWaitIcon(false);
			StartCoroutine(LoadLevelCoroutine(a_next_scene, a_select_index, a_next_adv_id));
		}

		/// <summary>
		/// Ends the scenario in a fixed order. It collects rewards and may report completion to the
		/// server, then shows the branch result, skill presentation, board-unlock presentation and
		/// reward dialog, each waiting for its own callback. Tutorial steps follow, and finally the
		/// fade to a_next_scene.
		/// </summary>
		private IEnumerator LoadLevelCoroutine(string a_next_scene, int a_select_index, string a_next_adv_id)
		{
			// コンプサーバー呼び出し
			List<GameLib.ObjectData> get_object_data = null;	// コンプリート報酬
			ConfirmAdvReward result_window = null;	// 報酬表示ダイアログ
			bool http_access = false;

			if (_reward != 0 && _scenario_info != null) {
				if (!string.IsNullOrEmpty (_scenario_info._reward)) {
					// Scenario rewards are decoded only when the server reported a nonzero reward.
					List<ObjectManager.ObjectData> temp_object_data = ObjectManager.DecodeObject (_scenario_info._reward);
					if (temp_object_data.Count > 0) {
						if (get_object_data == null) {
							get_object_data = new List<GameLib.ObjectData>();
						}
						for (var i = 0; i < temp_object_data.Count; i++) {
							get_object_data.Add (GameMgr.GetInstance ().GetObjectData2 (temp_object_data [i]._type, int.Parse (temp_object_data [i]._id.ToString ()), int.Parse (temp_object_data [i]._num.ToString ()), int.Parse (temp_object_data [i]._extra.ToString ()), 10000, true));
						}
					}
				}
			}
			// The completion request is always sent during the opening tutorial; otherwise only
			// for a choice index whose bit is not yet set in _select_state. Index 2 tests mask 4,
			// so a state of 5 skips the request and a state of 1 sends it.
			if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
			{
				// チュートリアル
				http_access = true;
			}
			else 
			if (_scenario_user_info != null)
			{
                // チャレンジモード（選択肢の選び方毎に完了シナリオがある）
                if (a_select_index != -1) {
					// 未クリアの場合、コンプに到達した時にクリアとそれに対する報酬の処理を行う
					if ((_scenario_user_info._select_state & (1 << a_select_index)) == 0) {
						http_access = true;
					}
				}
			}

			if (http_access) {
				string add_get_object = null;
				GameMgr.GetInstance().StartIndicatorPanel();
				_http_loader.Startup();
				_http_loader.AddRequest("exe_comp", Common.GetWebServerURL("web/adv/exe_comp.php"), new Dictionary<string, object>()
				{
					{"adv_id", _adv_id},
					{"select_index", a_select_index},
					{"next_adv_id", a_next_adv_id},
					{"is_debug", StdAdv._isDebug}
				}, HttpRequest2.SIMPLE_MODE.NONE, true);

				_http_loader.StartRequest();
				while (!_http_loader.IsCmpAll()) { yield return null; }
				Dictionary<string, object> ret_data = _http_loader.GetResponceData("exe_comp");
				
				// Objects returned by the server are added to the reward list with extra -1, and
				// their assets are loaded under the same key the following loop waits on.
				if (ret_data.ContainsKey("get_object")) {
					add_get_object = ret_data["get_object"].ToString();
					List<ObjectManager.ObjectData> temp_object_data = ObjectManager.DecodeObject (add_get_object);
					if (get_object_data == null) {
						get_object_data = new List<GameLib.ObjectData>();
						}
					for (var i = 0; i < temp_object_data.Count; i++) {
						get_object_data.Add (GameMgr.GetInstance ().GetObjectData2 (temp_object_data [i]._type, int.Parse (temp_object_data [i]._id.ToString ()), int.Parse (temp_object_data [i]._num.ToString ()), -1, 10000, true));
					}
				}
				if (add_get_object != null) {
				ObjectManager.StartLoadAsset(add_get_object, this, ASSET_KEY);
				}
				while (!Singleton<GameAssetMgr>.GetInstance ().IsEndLoadAsset ("AdvManager")) {
					yield return null;
				}

				GameLib.GameMgr.GetInstance().EndIndicatorPanel();
			}
			
			// The dialog is built whenever any reward exists but is opened only further down.
			if (get_object_data != null) {
				var obj_result = Instantiate (Resources.Load ("Prefabs/Confirm/DialogAdvReward")) as GameObject;
				result_window = obj_result.GetComponent<ConfirmAdvReward> ();
				result_window.Init(get_object_data);
			}

			if (_scenario_info != null) {
				if (_scenario_info._type == StdAdv.TYPE.CHARA_BRANCH) {
					// GOOD when this scenario is the recorded best branch id, BAD otherwise.
					ConfirmAdvChoiceResult.RESULT choice_result = (StdAdv._best_scenario_id == _adv_id) ? ConfirmAdvChoiceResult.RESULT.GOOD : ConfirmAdvChoiceResult.RESULT.BAD;
					_confirm_choice_result.Init (choice_result, () => {
						_choice_result_flg = true;
					});
					_confirm_choice_result.On ();
					while (!_choice_result_flg) {
						yield return null;
					}
				}
			}
			
			// The presentations below run only for a nonzero reward with scenario info; each one
			// blocks until its callback sets its flag.
			if(_reward != 0 && _scenario_info != null)
			{
				// スキル開花演出
				if(_scenario_info._reward_skill != -1)
				{
					// A reward skill of -1 means no skill presentation.
					var appearance_data = GameMgr.GetInstance().GetAppearanceData(_scenario_info._chara_id, StdChara.CharaFormat(_scenario_info._pose, _scenario_info._costume));
					var skill_data = GameMgr.GetInstance().GetSkillData(_scenario_info._reward_skill);
					
					var obj = Instantiate(Resources.Load("Prefabs/Adv/AdvSkillWakeup")) as GameObject;
					_skill_wakeup = obj.GetComponent<AdvSkillWakeup>();
					_skill_wakeup.Init(appearance_data._name, skill_data);
					_skill_wakeup.Play(()=>{ _skill_wakeup_flg = true; });

					while(!_skill_wakeup_flg) yield return null;
				}

				// 会話ボード解放演出
				if(_scenario_info.IsVVBRelease())
				{
					var obj = Instantiate(Resources.Load("Prefabs/Adv/AdvEventboard_open")) as GameObject;
					_vvb_release = obj.GetComponent<AdvValsaTiaRelease>();
					_vvb_release.Init(null);
					_vvb_release.Play(()=>{ _vvb_release_flg = true; });

					while(!_vvb_release_flg) yield return null;
				}

				// 報酬画面
				if(!string.IsNullOrEmpty(_scenario_info._reward) && result_window  != null)
				{
					// The reward dialog opens here only when the scenario itself defines a reward;
					// for one tutorial adv id it is opened in the branch below instead.
					bool button_flg = false;

					result_window.SetText("シナリオ読破報酬ゲットです！", "※報酬は受取BOXに送られます。");
					result_window.Open();
					
					result_window.SetFunctionCloseButton(() => {
						button_flg = true;
					});

					while(!button_flg) yield return null;
				}
			}
			
			
			//==============================================
			//チュートリアル
			//==============================================
			
			if(Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
			{
				// Two tutorial adv ids advance the opening tutorial: the first records an event
				// and moves to the scenario step; the second shows the reward dialog if one was
				// built, records events and ends the tutorial.
				if(_adv_id == "90010001"){
					AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_VEV , "tutorial_scenario" , 1 );
					
					Singleton<OpeningTutorial>.GetInstance().SetStartOpeningStep(OpeningTutorial.OpeningTutorialStep.StartScenario);
				}else if(_adv_id == "90010002" && result_window != null){
					
					bool button_flg = false;
					
					result_window.SetText("チュートリアルクリア報酬ゲットです！", string.Empty);
					result_window.Open();
					
					result_window.SetFunctionCloseButton(() => {
						button_flg = true;
					});
					
					while(!button_flg) yield return null;
					
					// PartyTrack用イベント発行
					AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_VEV , "tutorial_scenario_end" , 1 );
					int partytrack_event_id = Advertise.GetPartytrackEventID(Advertise.PARTYTRACK_EVENTTYPE.TUTORIAL);
					
					Advertise.PartyTrackEventObserve(partytrack_event_id);

					//チュートリアルシナリオ終わり
					Singleton<OpeningTutorial>.GetInstance().SetStartOpeningStep(OpeningTutorial.OpeningTutorialStep.End);
					
				}
			}
			
			// Always reached last, after every blocking presentation above has been closed.
			FadeManager.Instance.LoadLevel(a_next_scene , 0.8f , -0.2f);
		}
	}
}
