/*
 * Runs the login bonus scene. InitScene asks the web server for the day's bonus list, Success
 * starts loading every reward icon, sound and title image, and IsStartSceneOK holds the scene
 * until all of them have finished. The bonuses are then shown one at a time in the key order of
 * the response, tracked by _loginBonusKeyId. ChangeBonusType fills the reward views for one bonus,
 * and FinishBonus moves to the next, leaving for the owner room once none remain. Each bonus plays
 * a Today animation and, when a next reward exists, a Future or Days view, while Update polls the
 * animator states every frame to fire sounds and switch views.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Login
{
public class LoginBonusManager : CommonManager {
	/// <summary>
	/// Which reward view is active: Today for the current reward, Future when the next reward and
	/// the special reward differ, and Days when they match or there is no special reward.
	/// </summary>
	public enum RewardState {
		Today,
		Future,
		Days
	}

	/// <summary>
	/// One key is shared by the HTTP request, the response lookup, the asset loads and their
	/// release in DestoryScene, so all of them must use the same string.
	/// </summary>
	private const string LOAD_CTRL_KEY = "login_bonus";

	[SerializeField]
	private GameObject	_textLoginBonus;

	[SerializeField]
	private GameObject	_todayReward;

	[SerializeField]
	private GameObject	_futures;

	[SerializeField]
	private GameObject	_futureReward;

	[SerializeField]
	private GameObject	_futureSameReward;

	[SerializeField]
	private LoginReward _todayRewardObj;

	[SerializeField]
	private LoginReward _tomorrowRewardObj;

	[SerializeField]
	private LoginReward _futureRewardObj;

	[SerializeField]
	private LoginReward _futureSameRewardObj;

	[SerializeField]
	private GameObject	_todayBGEffectNormal;

	[SerializeField]
	private GameObject	_todayBGEffectEvent;

	[SerializeField]
	private GameObject	_futureHinaNormal;

	[SerializeField]
	private GameObject	_futureHinaEvent;

	[SerializeField]
	private GameObject	_futureSameHinaNormal;

	[SerializeField]
	private GameObject	_futureSameHinaEvent;

	[SerializeField]
	private GameObject	_todayMotionBase1;

	[SerializeField]
	private GameObject	_todayMotionBase2;

	[SerializeField]
	private GameObject	_todayMotionBase3;

	[SerializeField]
	private GameObject	_futureSameMotionBase1;

	[SerializeField]
	private GameObject	_futureSameMotionBase2;

	[SerializeField]
	private GameObject	_futureSameTextMotionBase;

	[SerializeField]
	private GameObject	_futureSameHinaMotionBase;

	[SerializeField]
	private GameObject	_futureSpecialMotionBase1;

	[SerializeField]
	private GameObject	_futureSpecialMotionBase2;

	[SerializeField]
	private GameObject	_futureSpecialTextMotionBase;

	[SerializeField]
	private GameObject	_futureMotionBase1;

	[SerializeField]
	private GameObject	_futureMotionBase2;

	[SerializeField]
	private GameObject	_futureTextMotionBase;

	[SerializeField]
	private GameObject	_futureHinaMotionBase;

	[SerializeField]
	private GameObject	_eventLastDay;

	[SerializeField]
	private LoginFutureDate _futureDate;

	[SerializeField]
	private ButtonAction _skipBtn;

	[SerializeField]
	private ButtonAction _endBtn;

	/// <summary>
	/// Current view; Update, SkipAnime and isFinishTodayReward all branch on it.
	/// </summary>
	private RewardState _nowState;

	/// <summary>
	/// One-shot guards so each view's sound plays once per bonus; ChangeBonusType sets both back to
	/// true.
	/// </summary>
	private bool _today_se_call_flg;

	private bool _next_se_call_flg;

	/// <summary>
	/// Set once any bonus in the response has today data; IsStartSceneOK waits on it.
	/// </summary>
	private bool _isLoadEnd;

	/// <summary>
	/// True when the next reward shares the special reward's date and count, or when there is no
	/// special reward; Update then picks the Days view over Future.
	/// </summary>
	private bool _isSameFuture;

	/// <summary>
	/// True when the current bonus has no next reward. Only the Today view plays then, and the skip
	/// button ends the bonus instead of playing today-out.
	/// </summary>
	private bool _isNoTomorrow;

	private bool _isEndDate;

	/// <summary>
	/// Selects the event variants of the background effect and character objects in ChangeState.
	/// </summary>
	private bool _isEvent;

	/// <summary>
	/// Set when the bonus's parsed key equals the key count minus one; the end button then replaces
	/// the skip button.
	/// </summary>
	private bool _isLastBonus;

	/// <summary>
	/// Starts true in Success and stays true only if no bonus has today data; the scene then starts
	/// at once and exits.
	/// </summary>
	private bool _noBonusChk;

	/// <summary>
	/// A position in the key order of _loginBonusData, not a key value; it stays -1 until Success
	/// finds the first bonus with today data.
	/// </summary>
	private int _loginBonusKeyId = -1;

	/// <summary>
	/// Position of the first entry Success visits, which is 0 once the loop has run.
	/// </summary>
	private int _startLoginBonusKeyId = -1;

	/// <summary>
	/// The reward_data_ary part of the response, keyed by strings that ChangeBonusType also parses
	/// as integers.
	/// </summary>
	private Dictionary<string , object> _loginBonusData;

	/// <summary>
	/// Title images keyed by image id. Each value holds one "texture" entry that starts as a
	/// placeholder Texture and is replaced by onEndLoadImg when the download succeeds.
	/// </summary>
	private Dictionary<int, Dictionary<string, Texture>> _titleDataList = new Dictionary<int, Dictionary<string, Texture>>();
	
	/// <summary>
	/// Both buttons are wired before the request is sent. The two future animators are put into
	/// future-out straight away, so those views start in their out state until ChangeState plays
	/// them.
	/// </summary>
	public override void InitScene() {
		AudioManager.StopBgm(0.0f);

		_skipBtn.SetActionFunction(SkipAnime);
		_endBtn.SetActionFunction(FinishBonus);

		LoadBGAsset(LOAD_CTRL_KEY);

		HttpLoader loader = new HttpLoader();

		Dictionary<string, object> postData = new Dictionary<string, object>();

		loader.Startup();

		// Posts an empty body; Success reads the response under LOAD_CTRL_KEY.
		loader.AddRequest(LOAD_CTRL_KEY, Common.GetWebServerURL("web/login/exe_login_bonus.php"), postData,HttpRequest2.SIMPLE_MODE.NONE, true );
		loader.StartRequest();
		loader.SetCmpCallback(Success);


		Animator futureRewardAnim = _futureReward.GetComponent<Animator>();
		futureRewardAnim.Play("future-out", 0);

		Animator futureSameRewardAnim = _futureSameReward.GetComponent<Animator>();
		futureSameRewardAnim.Play("future-out", 0);
	}

	/// <summary>
	/// Walks every bonus in the response in key order, starting asset loads for its today, tomorrow
	/// and special rewards and queueing each title image once per image id. Entries without today
	/// data are counted but skipped, so positions stay aligned with the key array ChangeBonusType
	/// builds.
	/// </summary>
	private void Success(HttpLoader http_loader) {
		_noBonusChk = true;

		Dictionary<string, object> data = http_loader.GetResponceData(LOAD_CTRL_KEY);

		Dictionary<string, object> loginBonusData = (Dictionary<string, object>)(data["login_bonus_data"]);

		_loginBonusData = (Dictionary<string, object>)loginBonusData["reward_data_ary"];

		int loginBonusId = 0;
		foreach (string key in _loginBonusData.Keys) {

			Dictionary<string, object> info = (Dictionary<string, object>)_loginBonusData[key];

			Dictionary<string, object> reward_data = (Dictionary<string, object>)info["reward_data"];

            GameLib.GameAssetMgr lGameAssetMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();

			Dictionary<string, object> data1 = (Dictionary<string, object>)reward_data["today_data"];

			Dictionary<string, object> data2 = (Dictionary<string, object>)reward_data["tomorrow_data"];

			Dictionary<string, object> data3 = (Dictionary<string, object>)reward_data["special_data"];

			// This only runs on the first iteration, so the start position is always 0.
			if (_startLoginBonusKeyId == -1) {
				_startLoginBonusKeyId = loginBonusId;
			}

			// A bonus without today data loads nothing, but the position still advances to stay
			// aligned with ChangeBonusType's key array.
			if (data1 == null) {
				loginBonusId++;

				continue;
			}

			_noBonusChk = false;

			if (_loginBonusKeyId == -1) {
				_loginBonusKeyId = loginBonusId;
			}

			_isLoadEnd = true;

			// object_type 1 loads a character icon with its pose and costume, 2 loads the item
			// named by object_id, and 3 loads item 4 whatever object_id holds; any other type
			// loads nothing.
			if (int.Parse( data1["object_type"].ToString()) == 1) {
				lGameAssetMgr.StartLoadAsset_CharaIcon(this, int.Parse(data1["object_id"].ToString()), int.Parse(data1["object_pose"].ToString()), int.Parse(data1["object_costume"].ToString()), LOAD_CTRL_KEY);
			} else if (int.Parse(data1["object_type"].ToString()) == 2) {
	            lGameAssetMgr.StartLoadAsset_Item(this, int.Parse(data1["object_id"].ToString()), LOAD_CTRL_KEY);
			}else if (int.Parse( data1["object_type"].ToString()) == 3) {
	            lGameAssetMgr.StartLoadAsset_Item(this, 4, LOAD_CTRL_KEY);
			}

			// The special reward is only loaded when a next reward exists; an empty special_data
			// dictionary means there is no special reward.
			if (data2 != null) {
				string login_date = data2["object_id"].ToString();

				string type = data2["object_type"].ToString();

				if (int.Parse(data2["object_type"].ToString()) == 1) {
	            	lGameAssetMgr.StartLoadAsset_CharaIcon(this, int.Parse(data2["object_id"].ToString()), int.Parse(data2["object_pose"].ToString()), int.Parse(data2["object_costume"].ToString()), LOAD_CTRL_KEY);
				} else if (int.Parse(data2["object_type"].ToString()) == 2) {
	                lGameAssetMgr.StartLoadAsset_Item(this, int.Parse(data2["object_id"].ToString()), LOAD_CTRL_KEY);
				} else if (int.Parse(data2["object_type"].ToString()) == 3) {
	                lGameAssetMgr.StartLoadAsset_Item(this, 4, LOAD_CTRL_KEY);
				}

				if (data3.Count > 0) {
					if (int.Parse(data3["object_type"].ToString()) == 1) {
	                	lGameAssetMgr.StartLoadAsset_CharaIcon(this, int.Parse(data3["object_id"].ToString()), int.Parse(data3["object_pose"].ToString()), int.Parse(data3["object_costume"].ToString()), LOAD_CTRL_KEY);
					} else if (int.Parse(data3["object_type"].ToString()) == 2) {
	                    lGameAssetMgr.StartLoadAsset_Item(this, int.Parse(data3["object_id"].ToString()), LOAD_CTRL_KEY);
					} else if (int.Parse(data3["object_type"].ToString()) == 3) {
	                    lGameAssetMgr.StartLoadAsset_Item(this, 4, LOAD_CTRL_KEY);
					}
				}
			}

			// Loaded for each bonus with today data; DestoryScene unloads both.
			AudioManager.LoadSe("se_0072");
			AudioManager.LoadSe("se_0073");

			// Placeholder that onEndLoadImg replaces. While the entry still holds this plain
			// Texture rather than a Texture2D, ChangeTitle leaves the title alone.
			Texture texture = new Texture();
			Dictionary<string, Texture> DialogData = new Dictionary<string, Texture>();
			DialogData.Add("texture", texture);

			bool isLoad = true;

			// img_id is preferred, and login_bonus_id is used when img_id is null; ChangeBonusType
			// picks the id the same way, so the lookup keys match.
			object isBonusId = data1["img_id"];

			if (isBonusId == null) {
				isBonusId = data1["login_bonus_id"];
			}

			int bonusId = int.Parse(isBonusId.ToString());

			int dataCnt = _titleDataList.Keys.Count;
			// Bonuses that share an image id download it once, and later ones reuse the first
			// entry.
			foreach(var getkey in _titleDataList.Keys) {
				if (bonusId == getkey) {
					isLoad = false;

					break;
				}
			}

			if (isLoad) {
				_titleDataList.Add( bonusId, DialogData );

				string diaStr = string.Format("login_title/{0:d4}.png", isBonusId);

				string url = Common.GetDataServerURL(diaStr, "cmn/", null);

				DataLoaderMgr dataLoaderMgr = Singleton<DataLoaderMgr>.GetInstance();
				dataLoaderMgr.requestLoad(1, url, DialogData, onEndLoadImg );

				// The next bonus time is stored only when a new title image is queued, so bonuses
				// reusing an image id do not write it again.
				string bonusTimeStr = loginBonusData["next_login_bonus_time"].ToString();

				UserData.SetNextLoginBonusDate(TimeManager.String2DateTime(bonusTimeStr));
			}

			loginBonusId++;
		}
	}

	/// <summary>
	/// Download callback for title images. cbParam is the DialogData dictionary handed to
	/// requestLoad, and on success its "texture" entry is replaced by the loaded texture; on
	/// failure the placeholder stays.
	/// </summary>
	void onEndLoadImg(bool isSuccess, int type, string url , object loadingData , object cbParam )
	{
		if ( isSuccess )
		{
			IDictionary okDlgInfo = cbParam as IDictionary;

			Texture texture = loadingData as Texture;

			okDlgInfo["texture"] = texture;
		}
	}

	/// <summary>
	/// Polled before the scene starts. With no bonus it passes at once so that StartScene can exit.
	/// Otherwise it needs every asset, title image and sound load finished, the bonus data present,
	/// and the today animator sitting in today-stop.
	/// </summary>
	public override bool IsStartSceneOK() {
		if (_noBonusChk) {
			return true;
		}

		Animator anim = _todayReward.GetComponent<Animator>();
		AnimatorStateInfo currentState = anim.GetCurrentAnimatorStateInfo(0);

		DataLoaderMgr dataLoaderMgr = Singleton<DataLoaderMgr>.GetInstance();
		if (
			Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(LOAD_CTRL_KEY) == true
&&
			dataLoaderMgr.isLoadingEnd() == true
&&
			_loginBonusData != null
&&
			_isLoadEnd
&&
			AudioManager.instance.IsLoadingEnd()
&&
			currentState.IsName("today-stop")
		) {
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Exits to the owner room when there is no bonus; otherwise it shows the first bonus Success
	/// found and closes the loading panel.
	/// </summary>
	public override void StartScene() {
		if (_noBonusChk) {
			Exit();

			return;
		}

		SetupBG();

		_nowState = RewardState.Today;

		ChangeBonusType(_loginBonusKeyId);

		GameLib.GameMgr.GetInstance().EndLoadingPanelForce();
	}

	/// <summary>
	/// Each frame, fires the active view's sound once its main clip passes a set point. It then
	/// asks isFinishTodayReward whether the Today view has ended and, if so, switches to the next
	/// view.
	/// </summary>
	void Update() {
		base.Update();

		switch (_nowState) {
		case RewardState.Today:
			Animator anim = _todayReward.GetComponent<Animator>();
			AnimatorStateInfo currentState = anim.GetCurrentAnimatorStateInfo(0);

			// normalizedTime counts clip loops, so 0.85 means 85 percent through the first play of
			// today. The flag stops the sound firing again on later frames or loops.
			if (currentState.IsName("today") == true && currentState.normalizedTime >= 0.85f && _today_se_call_flg) {
				AudioManager.PlaySe("se_0072", "se1", false, null);

				_today_se_call_flg = false;
			}

			break;

		case RewardState.Future:
			anim = _futureReward.GetComponent<Animator>();
			currentState = anim.GetCurrentAnimatorStateInfo(0);

			if (currentState.IsName("future") == true && currentState.normalizedTime >= 0.6f && _next_se_call_flg) {
				AudioManager.PlaySe("se_0073", "se2", false, null);

				_next_se_call_flg = false;
			}

			break;

		case RewardState.Days:
			anim = _futureSameReward.GetComponent<Animator>();
			currentState = anim.GetCurrentAnimatorStateInfo(0);

			if (currentState.IsName("future") == true && currentState.normalizedTime >= 0.6f && _next_se_call_flg) {
				AudioManager.PlaySe("se_0073", "se2", false, null);

				_next_se_call_flg = false;
			}
			break;
		}

		// Only the Today branch of isFinishTodayReward returns true, so this switch fires once per
		// bonus. Afterwards _nowState is Future or Days, and those branches return false.
		if (isFinishTodayReward()) {
			if (_isNoTomorrow) {
				_nowState = RewardState.Today;
			} else {
				if (_isSameFuture) {
					_nowState = RewardState.Days;
				} else {
					_nowState = RewardState.Future;
				}
			}

			ChangeState(_nowState);
		}
	}

	/// <summary>
	/// Shows the bonus at position bonus_id in the key order. It fills the today, next and special
	/// reward views, sets the flags that steer Update and the skip logic, and restarts the Today
	/// view. It returns false when the position is past the last key, which FinishBonus turns into
	/// an exit, and it skips positions whose today data is null by recursing.
	/// </summary>
	private bool ChangeBonusType(int bonus_id) {
		_today_se_call_flg = true;

		_next_se_call_flg = true;

		// Set before the bound check, so even a false return leaves the view at Today and the
		// Future and Days branches of isFinishTodayReward stop calling FinishBonus.
		_nowState = RewardState.Today;

		// Dictionary key order is the order Success walked, so a position here names the same
		// bonus as it did there.
		string[] keyList = new string[_loginBonusData.Keys.Count];

		_loginBonusData.Keys.CopyTo( keyList, 0 );

		int loginBonusId = 0;

		// This checks the field, not the parameter. Every caller passes the field's value, and the
		// recursion below sets the field first, so it bounds bonus_id as well.
		if (_loginBonusKeyId < _loginBonusData.Keys.Count) {
			loginBonusId = int.Parse(keyList[bonus_id]);
		} else {
			return false;
		}

		// The key string is parsed and then turned back into a string, so every key must be an
		// integer.
		Dictionary<string, object> bonusInfo = (Dictionary<string, object>)_loginBonusData[loginBonusId.ToString()];

		Dictionary<string, object> rewardData = (Dictionary<string, object>)bonusInfo["reward_data"];

		int rewardCnt = int.Parse(rewardData["reward_count"].ToString());

		Dictionary<string, object> todayData = (Dictionary<string, object>)rewardData["today_data"];

		if (todayData == null) {
			// Moves the field to the next position and retries; the bound check ends the recursion
			// after the last key.
			_loginBonusKeyId = bonus_id + 1;
			return ChangeBonusType(_loginBonusKeyId);
		}

		Dictionary<string, object> tomorrowData = (Dictionary<string, object>)rewardData["tomorrow_data"];
		
		Dictionary<string, object> specialData = (Dictionary<string, object>)rewardData["special_data"];

		_isEndDate = bool.Parse(bonusInfo["end_date_flg"].ToString());

		_isEvent = false;

		// Compares the parsed key with the start position, which is 0. With keys "0" and "1", only
		// the second bonus counts as an event bonus, which gets its own title image and the event
		// effects.
		if (loginBonusId != _startLoginBonusKeyId) {
			int bonusId = int.Parse(todayData["login_bonus_id"].ToString());

			if (todayData["img_id"] != null) {
				bonusId = int.Parse(todayData["img_id"].ToString());
			}
			
			ChangeTitle(bonusId);

			_isEvent = true;
		}

		_isLastBonus = false;
		// For keys "0" to "2" the count is 3, so only key 2 is the last bonus.
		if (_loginBonusData.Keys.Count - 1 == loginBonusId) {
			_isLastBonus = true;
		}

		LoginReward.LoginRewardData today_data = new LoginReward.LoginRewardData();
		// A type 3 reward takes its name from GetObjectData2 rather than the response's
		// object_name; the same rule applies to the next and special rewards below.
		if (int.Parse(todayData["object_type"].ToString()) == 3) {
			GameLib.ObjectData objectData = GameLib.GameMgr.GetInstance().GetObjectData2(3, 0, -1, -1, 10000, false);
			
			today_data._name = objectData._object_name;
		}else{
			today_data._name = todayData["object_name"].ToString();
		}

		today_data._num = todayData["object_num"].ToString();
		today_data._type = int.Parse(todayData["object_type"].ToString());
		today_data._id = int.Parse(todayData["object_id"].ToString());
		today_data._costume = int.Parse(todayData["object_costume"].ToString());
		today_data._pose = int.Parse(todayData["object_pose"].ToString());
		_todayRewardObj.SetData(today_data);

		// Assumes there is no next reward until tomorrow_data shows otherwise; Update and both
		// skip handlers read this flag.
		_isNoTomorrow = true;
		if (tomorrowData != null) {
			_isNoTomorrow = false;

			LoginReward.LoginRewardData tomorrow_data = new LoginReward.LoginRewardData();
			if (int.Parse(tomorrowData["object_type"].ToString()) == 3) {
				GameLib.ObjectData objectData = GameLib.GameMgr.GetInstance().GetObjectData2(3, 0, -1, -1, 10000, false);
				
				tomorrow_data._name = objectData._object_name;
			}else{

				tomorrow_data._name = tomorrowData["object_name"].ToString();
			}

			tomorrow_data._num = tomorrowData["object_num"].ToString();
			tomorrow_data._type = int.Parse(tomorrowData["object_type"].ToString());
			tomorrow_data._id = int.Parse(tomorrowData["object_id"].ToString());
			tomorrow_data._costume = int.Parse(tomorrowData["object_costume"].ToString());
			tomorrow_data._pose = int.Parse(tomorrowData["object_pose"].ToString());
			_tomorrowRewardObj.SetData(tomorrow_data);

			// With no special reward the Days view is used, and it shows the next reward instead.
			_isSameFuture = true;
			if (specialData.Count > 0) {
				LoginReward.LoginRewardData special_data = new LoginReward.LoginRewardData();
				if (int.Parse(specialData["object_type"].ToString()) == 3) {
					GameLib.ObjectData objectData = GameLib.GameMgr.GetInstance().GetObjectData2(3, 0, -1, -1, 10000, false);
					
					special_data._name = objectData._object_name;
				}else{
					special_data._name = specialData["object_name"].ToString();
				}

				special_data._num = specialData["object_num"].ToString();
				special_data._type = int.Parse(specialData["object_type"].ToString());
				special_data._id = int.Parse(specialData["object_id"].ToString());
				special_data._costume = int.Parse(specialData["object_costume"].ToString());
				special_data._pose = int.Parse(specialData["object_pose"].ToString());
				_futureRewardObj.SetData(special_data);
				_futureSameRewardObj.SetData(special_data);

				// The views count as the same only when login_date and login_num_count both match
				// as strings.
				_isSameFuture = (tomorrowData["login_date"].ToString() == specialData["login_date"].ToString() && tomorrowData["login_num_count"].ToString() == specialData["login_num_count"].ToString());

				int withLastDate = 0;
				// A login_num_count of 0 marks a dated special reward, and the count is the whole
				// days from the next reward's login_date to the special's. Otherwise it is the
				// number of logins still needed, wrapped around the reward cycle. For example,
				// with reward_count 7, today at 5 and special at 2, 2 - 5 = -3, so the count
				// becomes 2 + (7 - 5) = 4.
				if (int.Parse(specialData["login_num_count"].ToString()) == 0) {
					DateTime begin = DateTime.Parse(specialData["login_date"].ToString());

					DateTime last = DateTime.Parse(tomorrowData["login_date"].ToString());

					// TimeSpan.Days truncates, so a gap of 2.5 days shows as 2.
					withLastDate = (begin - last).Days;
				} else {
					Common.Log2("reward_cnt :" + rewardCnt, 1);

					Common.Log2("today_data :" + todayData["login_num_count"].ToString(), 1);

					withLastDate = (int.Parse(specialData["login_num_count"].ToString()) - int.Parse(todayData["login_num_count"].ToString()));

					if (withLastDate <= 0) {
						withLastDate = int.Parse(specialData["login_num_count"].ToString()) + (rewardCnt - int.Parse(todayData["login_num_count"].ToString()));
					}
				}

				_futureDate.SetNum(withLastDate);
			} else {
				// Without a special reward the Days view shows the next reward, and _futureDate
				// keeps its earlier number.
				_futureSameRewardObj.SetData(tomorrow_data);
			}
		}

		// _nowState is Today here, so this always restarts the Today animations.
		ChangeState(_nowState);

		ChangeVisible(_todayReward, true);

		_skipBtn.gameObject.SetActive(true);
		_endBtn.gameObject.SetActive(false);

		return true;
	}

	/// <summary>
	/// Replaces the title sprite with the downloaded image for bonus_id. An id of 0, or one Success
	/// never queued, keeps the current sprite.
	/// </summary>
	private void ChangeTitle(int bonus_id) {
		if (bonus_id == 0) {
			return;
		}

		if (_titleDataList.ContainsKey( bonus_id )) {
			// If the download failed, the entry still holds the placeholder Texture and the
			// current title image is kept.
			Texture2D diaTex = _titleDataList[ bonus_id ][ "texture" ] as Texture2D;
			if (diaTex == null) {
				return;
			}

			// The sprite covers the whole texture and has a centered pivot.
			Sprite sprite = Sprite.Create(diaTex, new Rect(0,0,diaTex.width, diaTex.height),new Vector2(0.5f,0.5f));

			_textLoginBonus.GetComponent<SpriteRenderer>().sprite = sprite;
		}
	}

	/// <summary>
	/// Shows one view and starts its entry animations. Each branch also hides the character objects
	/// of the other views and picks the normal or event variant from _isEvent, so only one view's
	/// set is on at a time.
	/// </summary>
	private void ChangeState(RewardState type) {
		switch (type) {
		case RewardState.Today:
			_todayReward.SetActive(true);

			Animator anim = _todayReward.GetComponent<Animator>();
			anim.Play("today", 0);

			_todayMotionBase1.SetActive(true);
			Animator anim01 = _todayMotionBase1.GetComponent<Animator>();
			anim01.Play("item_motion", 0);

			_todayMotionBase2.SetActive(true);
			Animator anim02 = _todayMotionBase2.GetComponent<Animator>();
			anim02.Play("Fade_UpperIn", 0);

			_todayMotionBase3.SetActive(true);
			Animator todayAnim = _todayMotionBase3.GetComponent<Animator>();
			todayAnim.Play("text_get", 0);

			_textLoginBonus.SetActive(true);
			_textLoginBonus.GetComponent<Animator>().Play("text_login_bonus", 0);

			_skipBtn.SetActive(true);

			// The last-day marker shows only when the bonus has no next reward.
			_eventLastDay.SetActive(_isNoTomorrow);

			_futureHinaNormal.SetActive(false);
			_futureHinaEvent.SetActive(false);
			_futureSameHinaNormal.SetActive(false);
			_futureSameHinaEvent.SetActive(false);
			if (_isEvent) {
				_todayBGEffectNormal.SetActive(false);
				_todayBGEffectEvent.SetActive(true);
			}else{
				_todayBGEffectNormal.SetActive(true);
				_todayBGEffectEvent.SetActive(false);
			}

			break;

		case RewardState.Future:
			_todayReward.SetActive(false);
			_eventLastDay.SetActive(false);

			// The future views are shown by enabling their renderers, and ChangeVisible can hide
			// them again without deactivating their objects.
			ChangeVisible(_futureReward, true);

			Animator futureAnim = _futureReward.GetComponent<Animator>();
			futureAnim.Play("future", 0);

			_todayBGEffectNormal.SetActive(false);
			_todayBGEffectEvent.SetActive(false);
			_futureSameHinaNormal.SetActive(false);
			_futureSameHinaEvent.SetActive(false);
			if (_isEvent) {
				_futureHinaNormal.SetActive(false);
				_futureHinaEvent.SetActive(true);
			}else{
				_futureHinaNormal.SetActive(true);
				_futureHinaEvent.SetActive(false);
			}

			Animator Fanim01 = _futureSpecialMotionBase1.GetComponent<Animator>();
			Fanim01.Play("Fade_UpperIn");
			Animator Fanim02 = _futureSpecialMotionBase2.GetComponent<Animator>();
			Fanim02.Play("Fade_UpperIn");

			_futureSpecialTextMotionBase.SetActive(true);
			Animator Fanim03 = _futureSpecialTextMotionBase.GetComponent<Animator>();
			Fanim03.Play("Fade_UpperIn", 0);
			
			Animator Fanim04 = _futureMotionBase1.GetComponent<Animator>();
			Fanim04.Play("Fade_UpperIn");
			Animator Fanim05 = _futureMotionBase2.GetComponent<Animator>();
			Fanim05.Play("Fade_UpperIn");
			
			Animator Fanim07 = _futureHinaMotionBase.GetComponent<Animator>();
			Fanim07.Play("Fade_UpperIn");

			_futureTextMotionBase.SetActive(true);
			Animator Fanim08 = _futureTextMotionBase.GetComponent<Animator>();
			Fanim08.Play("Fade_UpperIn", 0);

			break;

		case RewardState.Days:
			_todayReward.SetActive(false);
			_eventLastDay.SetActive(false);

			ChangeVisible(_futureSameReward, true);

			Animator futureSameAnim = _futureSameReward.GetComponent<Animator>();
			futureSameAnim.Play("future", 0);

			_todayBGEffectNormal.SetActive(false);
			_todayBGEffectEvent.SetActive(false);
			_futureHinaNormal.SetActive(false);
			_futureHinaEvent.SetActive(false);
			if (_isEvent) {
				_futureSameHinaNormal.SetActive(false);
				_futureSameHinaEvent.SetActive(true);
			}else{
				_futureSameHinaNormal.SetActive(true);
				_futureSameHinaEvent.SetActive(false);
			}

			Animator FSanim01 = _futureSameMotionBase1.GetComponent<Animator>();
			FSanim01.Play("Fade_UpperIn");
			Animator FSanim02 = _futureSameMotionBase2.GetComponent<Animator>();
			FSanim02.Play("Fade_UpperIn");
			
			Animator FSanim04 = _futureSameHinaMotionBase.GetComponent<Animator>();
			FSanim04.Play("Fade_UpperIn");

			_futureSameTextMotionBase.SetActive(true);
			Animator FSanim05 = _futureSameTextMotionBase.GetComponent<Animator>();
			FSanim05.Play("Fade_UpperIn", 0);

			break;
		}

	}

	/// <summary>
	/// Skip button handler; each press moves the current view one step through main clip, stop
	/// state and out state.
	/// </summary>
	private void SkipAnime() {
		if (_nowState == RewardState.Today) {
			SkipToday();
		}else{
			SkipFuture();
		}
	}

	/// <summary>
	/// A first press during today jumps every today animation to its stop state. A press during
	/// today-stop plays today-out when a next reward exists, after which Update switches views.
	/// With no next reward, it shows the end button on the last bonus and otherwise goes straight
	/// to the next bonus.
	/// </summary>
	private void SkipToday() {
		Animator currentAnim = _todayReward.GetComponent<Animator>();
		AnimatorStateInfo currentState = currentAnim.GetCurrentAnimatorStateInfo(0);

		// currentState is read once before any Play call, so a single press never runs both
		// branches.
		if (currentState.IsName("today")) {
			_todayReward.SetActive(true);

			currentAnim.Play("today-stop", 0);

			_skipBtn.gameObject.SetActive(true);

			_todayMotionBase1.SetActive(true);
			Animator todayAnim = _todayMotionBase1.GetComponent<Animator>();
			todayAnim.Play("item_motion_stop", 0);

			_todayMotionBase2.SetActive(true);
			Animator anim02 = _todayMotionBase2.GetComponent<Animator>();
			anim02.Play("Fade_UpperIn--stop", 0);

			_todayMotionBase3.SetActive(true);
			Animator todayTextIn = _todayMotionBase3.GetComponent<Animator>();
			todayTextIn.Play("text_get2", 0);

			_textLoginBonus.SetActive(true);
			_textLoginBonus.GetComponent<Animator>().Play("text_login_bonus-stop", 0);
		}

		if (currentState.IsName("today-stop")) {
			if (_isNoTomorrow == false) {
				currentAnim.Play("today-out", 0);

				Animator anim = _textLoginBonus.GetComponent<Animator>();
				anim.Play("text_login_bonus-out", 0);

				_skipBtn.gameObject.SetActive(true);
			} else {
				if (_isLastBonus) {
					_endBtn.gameObject.SetActive(true);
					_skipBtn.gameObject.SetActive(false);
				} else {
					_skipBtn.gameObject.SetActive(true);
					// FinishBonus loads the next bonus's data and restarts its Today view before
					// the object is toggled.
					FinishBonus();

					_todayReward.SetActive(false);
					_todayReward.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Runs the same two steps as SkipToday for the Future or Days view. Once future-out starts,
	/// isFinishTodayReward calls FinishBonus when the clip ends.
	/// </summary>
	private void SkipFuture() {
		GameObject reward = null;

		if (_nowState == RewardState.Future) {
			reward = _futureReward;
		} else {
			reward = _futureSameReward;
		}
		
		Animator currentAnim = reward.GetComponent<Animator>();

		AnimatorStateInfo currentState = currentAnim.GetCurrentAnimatorStateInfo(0);
		
		if (currentState.IsName("future")) {
			currentAnim.Play("future-stop", 0);

			_skipBtn.gameObject.SetActive(true);

			if (_nowState == RewardState.Future) {
				Animator anim01 = _futureSpecialMotionBase1.GetComponent<Animator>();
				anim01.Play("Fade_UpperIn--stop");
				Animator anim02 = _futureSpecialMotionBase2.GetComponent<Animator>();
				anim02.Play("Fade_UpperIn--stop");
				
				_futureSpecialTextMotionBase.SetActive(true);
				Animator anim03 = _futureSpecialTextMotionBase.GetComponent<Animator>();
				anim03.Play("Fade_UpperIn--stop", 0);
				
				Animator anim04 = _futureMotionBase1.GetComponent<Animator>();
				anim04.Play("Fade_UpperIn--stop");
				Animator anim05 = _futureMotionBase2.GetComponent<Animator>();
				anim05.Play("Fade_UpperIn--stop");

				Animator anim07 = _futureHinaMotionBase.GetComponent<Animator>();
				anim07.Play("Fade_UpperIn--stop");
				
				_futureTextMotionBase.SetActive(true);
				Animator anim08 = _futureTextMotionBase.GetComponent<Animator>();
				anim08.Play("Fade_UpperIn--stop", 0);
				} else {
				Animator anim01 = _futureSameMotionBase1.GetComponent<Animator>();
				anim01.Play("Fade_UpperIn--stop");
				Animator anim02 = _futureSameMotionBase2.GetComponent<Animator>();
				anim02.Play("Fade_UpperIn--stop");
				
				Animator anim04 = _futureSameHinaMotionBase.GetComponent<Animator>();
				anim04.Play("Fade_UpperIn--stop");
				
				_futureSameTextMotionBase.SetActive(true);
				Animator anim05 = _futureSameTextMotionBase.GetComponent<Animator>();
				anim05.Play("Fade_UpperIn--stop", 0);
			}
		}else if (currentState.IsName("future-stop")) {
			if(_isNoTomorrow == false) {
				currentAnim.Play("future-out", 0);

				Animator anim = _textLoginBonus.GetComponent<Animator>();
				anim.Play("text_login_bonus-out", 0);

				_skipBtn.gameObject.SetActive(true);
			}else{
				if (_isLastBonus) {
					_endBtn.gameObject.SetActive(true);
					_skipBtn.gameObject.SetActive(false);
				} else {
					_endBtn.gameObject.SetActive(false);
					_skipBtn.gameObject.SetActive(true);
				}

			}
		}
	}

	/// <summary>
	/// Polled every frame by Update. Besides giving its result, it keeps the skip and end buttons
	/// in step with the animations, and in the Future and Days views it calls FinishBonus once the
	/// out clip has fully played. It returns true only when today-out is 90 percent done.
	/// </summary>
	private bool isFinishTodayReward() {
		if (_nowState == RewardState.Today) {
			Animator todayAnim = _todayReward.GetComponent<Animator>();
			AnimatorStateInfo todayState = todayAnim.GetCurrentAnimatorStateInfo(0);

			if (todayState.IsName("today-stop") && _isNoTomorrow) {
				// On the last bonus with no next reward, the end button appears halfway through
				// today-stop; before that point, or on other bonuses, the skip button stays.
				if (_isLastBonus && todayState.normalizedTime >= 0.5f) {
					_endBtn.gameObject.SetActive(true);
					_skipBtn.gameObject.SetActive(false);

					return false;
				} else {
					_endBtn.gameObject.SetActive(false);
					_skipBtn.gameObject.SetActive(true);
				}
			}else if (todayState.IsName("today-out") && todayState.normalizedTime >= 0.9f) {
				_skipBtn.gameObject.SetActive(true);
				_endBtn.gameObject.SetActive(false);

				return true;
			}
		}else if (_nowState == RewardState.Future) {
			Animator futureAnim = _futureReward.GetComponent<Animator>();
			AnimatorStateInfo futureState = futureAnim.GetCurrentAnimatorStateInfo(0);

			if (futureState.IsName("future-stop")) {
				if (_isLastBonus) {
					_endBtn.gameObject.SetActive(true);
					_skipBtn.gameObject.SetActive(false);
				} else {
					_endBtn.gameObject.SetActive(false);
					_skipBtn.gameObject.SetActive(true);
				}
			} else if (futureState.IsName("future-out") && futureState.normalizedTime >= 0.9f && futureState.normalizedTime >= 1.0f) {
				_skipBtn.gameObject.SetActive(true);
				_endBtn.gameObject.SetActive(false);

				FinishBonus();
			}
		}else if (_nowState == RewardState.Days) {
			Animator futureSameAnim = _futureSameReward.GetComponent<Animator>();
			AnimatorStateInfo futureSameState = futureSameAnim.GetCurrentAnimatorStateInfo(0);

			if (futureSameState.IsName("future-stop")) {
				if (_isLastBonus) {
					_endBtn.gameObject.SetActive(true);
					_skipBtn.gameObject.SetActive(false);
				} else {
					_endBtn.gameObject.SetActive(false);
					_skipBtn.gameObject.SetActive(true);
				}
			} else if (futureSameState.IsName("future-out") && futureSameState.normalizedTime >= 0.9f) {
				ChangeVisible(_futureSameReward, false);

				if (futureSameState.normalizedTime >= 1.0f) {
					_skipBtn.gameObject.SetActive(true);
					_endBtn.gameObject.SetActive(false);

					FinishBonus();
				}
			}
		}

		return false;
	}


	/// <summary>
	/// Advances to the next position. ChangeBonusType skips entries without today data and returns
	/// false past the last key, which leaves the scene.
	/// </summary>
	private void FinishBonus() {
		_loginBonusKeyId++;

		bool isNext = ChangeBonusType(_loginBonusKeyId);

		if (isNext == false) {
			Exit();
		}
	}

	/// <summary>
	/// Leaves for the ownerroom scene through FadeManager.
	/// </summary>
	private void Exit() {
		FadeManager.Instance.LoadLevel( "ownerroom" , 0.2f, -0.2f);
	}

	/// <summary>
	/// Toggles only the renderers under obj, leaving the GameObjects and their Animators active.
	/// </summary>
	private void ChangeVisible(GameObject obj, bool enable) {
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
		foreach (Renderer render in renderers) {
			render.enabled = enable;
		}
	}

	/// <summary>
	/// Undoes the loads from Success: both sounds and every asset loaded under LOAD_CTRL_KEY.
	/// </summary>
	public override void DestoryScene() {
		AudioManager.UnloadSe("se_0072");

		AudioManager.UnloadSe("se_0073");

        GameLib.GameAssetMgr lGameAssetMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();

		lGameAssetMgr.ReleaseAsset( LOAD_CTRL_KEY, false );
	}
}
}
