/*
 * Decides whether the current screen has a tutorial step the player has not yet seen, fetches that
 * step's script text, runs it, and then records the step as seen. Initialize groups the local
 * setting list by screen into _sceneList. ShowSceneTutorial or ShowSceneTutorialMidstream picks
 * the next pending step and starts LoadTutorialFile. Once IsTutorialFileLoadEnd is true,
 * StartSceneTutorial runs, and UpdateSceneTutorial is polled until it returns true. Progress per
 * screen name lives in GameMgr, while _scene_num and _sceneName carry the chosen step and screen
 * between these calls.
 */
using UnityEngine;
using System.Collections.Generic;

using GameLib;
using LitJson;

public class SceneTutorialManager : Singleton<SceneTutorialManager> {
	// tutorial交差方式
	public enum TERM_TYPE {
		OWNER_LEVEL,

		// end
		MAX_NUM
	};

	/// <summary>
	/// Per screen name, holds the step numbers as num_0, num_1, ... in file order, plus an optional
	/// owner_lv. Only Initialize fills it, and it is null until then, which is what isInitialized
	/// tests.
	/// </summary>
	private Dictionary<string, Dictionary<string, object>> _sceneList;
	private string _tutorialString;
	private bool _isLoadEnd;
	private GameObject _tutorialMainObj;
	private TutorialMain _tutorialMain;
	private bool _isHaveTutorial;
	/// <summary>
	/// Set when a Show call found a pending step; UpdateSceneTutorial writes progress only while it
	/// is true.
	/// </summary>
	private bool _updateFlg;
	private bool _midStreamFlg;
	/// <summary>
	/// Holds the step picked by the last successful CheckSceneHaveTutorial and is -1 before any. A
	/// check that finds nothing leaves it unchanged.
	/// </summary>
	private int _scene_num = -1;
	private string _sceneName = string.Empty;
	private Dictionary<string, object> _dataList;

	/// <summary>
	/// Write-only; it has no effect when no tutorial is running.
	/// </summary>
	public bool IsTutorialStop {
		set {
			if (_tutorialMain != null) {
				_tutorialMain.IsTutorialStop = value;
			}
		}
	}

	/// <summary>
	/// Must run before the other lookups, which read _sceneList without a null check. Rows of one
	/// screen must be adjacent, because a change of scene starts a new group, and a later group for
	/// the same screen replaces the earlier one.
	/// </summary>
	public void Initialize() {
		string file_path = Common.GetLocalInstallFilePath("tutorial/setting_list");
		string json = TextUtil.LoadTextFile(file_path);
		JsonData lst_data = JsonMapper.ToObject(json);
		_dataList = Common.JsonData2DictionaryEx(lst_data);
		// レベル等で条件が分かれているので、
		// まずは別系統のデータにきちんと整理する
		_sceneList = new Dictionary<string, Dictionary<string, object>>();
		Dictionary<string, object> dataDic = new Dictionary<string, object>();
		int counter = 0;
		string counterCheckScene = string.Empty;
		for (int i=0; i<_dataList.Count; i++) {
			Dictionary<string, object> tmpData = (Dictionary<string, object>)_dataList[i.ToString()];
			string scene = (string)tmpData["scene"];
			int num = (int)tmpData["num"];
			// 加算用
			if (counterCheckScene == string.Empty || counterCheckScene == scene) {
				dataDic["num_" + counter] = num;
				counter++;
			} else {
				// 一旦リセットして、このデータを登録
				counter = 0;
				dataDic = new Dictionary<string, object>();
				dataDic["num_" + counter] = num;
				counter++;
			}
			counterCheckScene = scene;

			// Assigned on every row, so all rows of a group share one dictionary; Add throws if a
			// second row of the same group carries owner_lv.
			_sceneList[scene] = dataDic;
			if (tmpData.ContainsKey("owner_lv")) {
				_sceneList[scene].Add("owner_lv", tmpData["owner_lv"]);
			}

		}

		// Starting true makes IsTutorialFileLoadEnd report no pending load before any fetch.
		_isLoadEnd = true;
		_tutorialString = string.Empty;
	}

	private bool isInitialized() {
		if (_sceneList != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Works like CheckSceneHaveTutorial but changes no state. It returns true when any step number
	/// exceeds the player's recorded progress; for example, progress 1 with steps 1 and 3 gives
	/// true.
	/// </summary>
	public bool IsSceneHaveTutorial_fromSceneName(string sceneName) {
		if (_sceneList.ContainsKey(sceneName)) {
			// 自分のチュートリアルの消化数を見る
			GameMgr gameMgr = GameMgr.GetInstance();
			int dayoScenaNo = gameMgr.GetTutorialSceneNum(sceneName);
			Dictionary<string, object> dataSet = _sceneList[sceneName];

			// チュートリアル番が大きければ
			// シナリオが進んでいる
			// ただし、進んでいたら無理やり差し替える
			int counter = 0;
			// Walks every key but only counts when num_<counter> exists; the step is read by its
			// num_ key, so owner_lv is never read as a step.
			foreach (string key in dataSet.Keys) {
				if (dataSet.ContainsKey("num_" + counter)) {
					int num = (int)dataSet["num_" + counter];
					if (dayoScenaNo < num) {
						return true;
					}
				}
				counter++;
			}
		}

		return false;
	}

	/// <summary>
	/// Takes the first step in num_ order above the player's progress and stores it with the screen
	/// name for LoadTutorialFile and UpdateSceneTutorial. For example, progress 1 with steps 1, 3,
	/// 5 picks 3. When nothing is pending, only _isHaveTutorial is cleared.
	/// </summary>
	private bool CheckSceneHaveTutorial(string sceneName) {
		if (_sceneList.ContainsKey(sceneName)) {
			// 自分のチュートリアルの消化数を見る
			GameMgr gameMgr = GameMgr.GetInstance();
			int dayoScenaNo = gameMgr.GetTutorialSceneNum(sceneName);
			Dictionary<string, object> dataSet = _sceneList[sceneName];

			// チュートリアル番が大きければ
			// シナリオが進んでいる
			// ただし、進んでいたら無理やり差し替える
			int counter = 0;
			foreach (string key in dataSet.Keys) {
				if (dataSet.ContainsKey("num_" + counter)) {
					int num = (int)dataSet["num_" + counter];
					if (dayoScenaNo < num) {
						SetUpdateSceneNum(num);
						SetUpdateSceneName(sceneName);
						_isHaveTutorial = true;
						return true;
					}
				}
				counter++;
			}
		}

		_isHaveTutorial = false;
		return false;
	}

	/// <summary>
	/// Gate for recording progress. It is true when the screen has no owner_lv, or when owner_lv is
	/// at most the user's level; owner_lv 5 passes at level 5 and fails at level 4.
	/// </summary>
	private bool CheckTutorialTerm(string sceneName) {
		bool raiseFlg = false;
		Dictionary<string, object> dataSet = _sceneList[sceneName];
		if (dataSet.ContainsKey("owner_lv")) {
			int ownerLv = (int)dataSet["owner_lv"];
			if (ownerLv <= UserData.GetOwnerLv()) {
				raiseFlg = true;
			}
		} else {
			raiseFlg = true;
		}
		return raiseFlg;
	}

	public void LoadTutorialFile(string sceneName) {
		// テキストの読み込み
		string fileName = Common.GetTargetDataServerURL("tutorial/" + sceneName + "_" + _scene_num);
		// Stays false until onEndLoad runs, so StartSceneTutorial must wait for
		// IsTutorialFileLoadEnd.
		_isLoadEnd = false;

		DataLoaderMgr.GetInstance().requestLoad(
			(int)DataLoaderMgr.DataType.TEXT, fileName, sceneName, new DataLoaderMgr.onEndCb(this.onEndLoad));
	}

	public bool IsSceneHaveTutorial{
		get { return _isHaveTutorial; }
	}

	public bool IsTutorialFileLoadEnd() {
		return _isLoadEnd;
	}

	private void onEndLoad(bool isSuccess, int type, string url, object loadingData, object cbParam)
	{
		// Stores the loaded text and marks loading done whatever isSuccess says.
		_tutorialString = (string)loadingData;
		_isLoadEnd = true;
	}

	/// <summary>
	/// Maps the paired screens to a main and a sub name. For a paired screen, the sub must also
	/// have a pending step, or nothing plays. The sub is checked first, so the main screen's step
	/// and name end up in _scene_num and _sceneName. Returns true once a load has started.
	/// </summary>
	public bool ShowSceneTutorial() {
		string curSceneName = Application.loadedLevelName;
		string subSceneName = string.Empty;

		// 特殊系
		// リザルトのカットシーンも見ているので特殊系。入っていればメイン優先
		if (curSceneName == "scout_result_0505") {
			curSceneName = "scout_result_0505_v5";
			subSceneName = "scout_result_0505";
		} else if (curSceneName == "scout_result_0505_v5") {
			subSceneName = "scout_result_0505";
		} else if (curSceneName == "ownerroom_v5") {
			subSceneName = "ownerroom";
		} else if (curSceneName == "ownerroom") {
			curSceneName = "ownerroom_v5";
			subSceneName = "ownerroom";
		}

		SceneTutorialManager sceneTutorialMgr = SceneTutorialManager.GetInstance();
		// 初期化してない時はそもそも見れないぜ
		if (!sceneTutorialMgr.isInitialized()) {
			return false;
		}

		_updateFlg = false;

		if (!string.IsNullOrEmpty(subSceneName) && !sceneTutorialMgr.CheckSceneHaveTutorial(subSceneName)) {
			// 見るものがないようであればスルー
			return false;
		}

		// 見れるものがあったらカットインする情報を出してやる
		if (sceneTutorialMgr.CheckSceneHaveTutorial(curSceneName)) {
			// データ読み込みから。
			_updateFlg = true;
			LoadTutorialFile(curSceneName);
			return true;
		}

		// ほかのtutorialがこけることへの配慮
		return false;
	}

	/// <summary>
	/// Uses the same selection as ShowSceneTutorial, but on names with _midstream appended; for
	/// example, ownerroom becomes ownerroom_v5_midstream with sub ownerroom_midstream. A successful
	/// pick also raises _midStreamFlg.
	/// </summary>
	public bool ShowSceneTutorialMidstream() {
		string curSceneName = Application.loadedLevelName;
		string subSceneName = string.Empty;

		// 特殊系
		// リザルトのカットシーンも見ているので特殊系。入っていればメイン優先
		if (curSceneName == "scout_result_0505") {
			curSceneName = "scout_result_0505_v5";
			subSceneName = "scout_result_0505";
		} else if (curSceneName == "scout_result_0505_v5") {
			subSceneName = "scout_result_0505";
		} else if (curSceneName == "ownerroom_v5") {
			subSceneName = "ownerroom";
		} else if (curSceneName == "ownerroom") {
			curSceneName = "ownerroom_v5";
			subSceneName = "ownerroom";
		}

		curSceneName += "_midstream";
		// subSceneName stays empty for an unpaired screen, so the sub check runs only for the
		// paired ones; an unpaired screen needs a "_midstream" row of its own or nothing plays.
		if (!string.IsNullOrEmpty(subSceneName)) {
			subSceneName += "_midstream";
		}

		SceneTutorialManager sceneTutorialMgr = SceneTutorialManager.GetInstance();
		// 初期化してない時はそもそも見れないぜ
		if (!sceneTutorialMgr.isInitialized()) {
			return false;
		}

		_updateFlg = false;
		_midStreamFlg = false;

		if (!string.IsNullOrEmpty(subSceneName) && !sceneTutorialMgr.CheckSceneHaveTutorial(subSceneName)) {
			// 見るものがないようであればスルー
			return false;
		}

		// 見れるものがあったらカットインする情報を出してやる
		if (sceneTutorialMgr.CheckSceneHaveTutorial(curSceneName)) {
			// データ読み込みから。
			_updateFlg = true;
			_midStreamFlg = true;
			LoadTutorialFile(curSceneName);
			return true;
		}

		// ほかのtutorialがこけることへの配慮
		return false;
	}

	public Dictionary<string, Dictionary<string, object>> GetSceneList() {
		return _sceneList;
	}
	
	public bool GetMidStreamFlg() {
		return _midStreamFlg;
	}

	public void SetMidStreamFlg(bool flg) {
		_midStreamFlg = flg;
	}

	public bool GetUpdateFlg() {
		return _updateFlg;
	}

	public void SetUpdateFlg(bool flg) {
		_updateFlg = flg;
	}

	public int GetUpdateSceneNum() {
		return _scene_num;
	}

	public void SetUpdateSceneNum(int num) {
		_scene_num = num;
	}

	public string GetUpdateSceneName() {
		return _sceneName;
	}

	public void SetUpdateSceneName(string name) {
		_sceneName = name;
	}

	/// <summary>
	/// Needs the loaded text; it builds TutorialMain from its prefab, hands it the text and runs
	/// the first update at once.
	/// </summary>
	public void StartSceneTutorial() {
		_tutorialMainObj = GameObject.Instantiate(Resources.Load("Prefabs/Tutorial/TutorialMain")) as GameObject;
		_tutorialMain = _tutorialMainObj.GetComponent<TutorialMain>();
		_tutorialMain.SetData(_tutorialString);
		UpdateSceneTutorial();
	}

	/// <summary>
	/// Returns true only on the call where TutorialMain reports it has finished. That call records
	/// progress and destroys the object, so later calls return false until a new tutorial starts.
	/// </summary>
	public bool UpdateSceneTutorial() {
		if (_tutorialMain != null && _tutorialMain.UpdateTutorial()) {
			// 終わったよ
			GameMgr gameMgr = GameMgr.GetInstance();
			// シーン名とかいろいろ比較するものが必要なので
			string sceneName = _sceneName;
			string subSceneName = string.Empty;
			// Uses the name stored by the last successful check, falling back to the loaded level
			// name only when none was stored.
			if (sceneName == string.Empty) {
				sceneName = Application.loadedLevelName;
			}

			// 登録可能抜けはないかな
			if (sceneName == "scout_result_0505") {
				sceneName = "scout_result_0505_v5";
				subSceneName = "scout_result_0505";
			} else if (sceneName == "scout_result_0505_v5") {
				subSceneName = "scout_result_0505";
			} else if (sceneName == "ownerroom_v5") {
				subSceneName = "ownerroom";
			} else if (sceneName == "ownerroom") {
				sceneName = "ownerroom_v5";
				subSceneName = "ownerroom";
			}

			// Both names get the same _scene_num, each only if its owner-level term passes. A
			// _midstream name matches none of the pairs above, so only that name is recorded.
			if (_updateFlg) {
				if (CheckTutorialTerm(sceneName)) {
					gameMgr.SetTutorialSceneNum(sceneName, _scene_num);
				} 

				// いるなら必要
				if (!string.IsNullOrEmpty(subSceneName) && CheckTutorialTerm(subSceneName)) {
					gameMgr.SetTutorialSceneNum(subSceneName, _scene_num);
				}
			}

			GameObject.Destroy(_tutorialMainObj);
			_tutorialMainObj = null;
			_tutorialMain = null;
			return true;
		}
		return false;
	}
}
