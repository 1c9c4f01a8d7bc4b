/*
 * Runs the skill-mixing screen. A startup coroutine fetches the player's mixer settings from the
 * server and keeps only the passive skills the player owns. It then loads their assets and sounds,
 * builds one selectable unit per skill in a scroll list, and sets _is_startup_cmp so that
 * IsStartSceneOK lets the scene start. Pressing a mix button turns the per-unit counts into
 * _mix_data and opens a confirm dialog showing cost and success rate. Confirming posts the chosen
 * item ids, stores the reply in _mix_result_data, refreshes owned counts and hands off to
 * SkillMixerSSP for the animation. When the animation ends, SkillMixerSSP calls back AfterSSP,
 * which shows the result and rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GameLib;


namespace SkillMixer
{
	public class SkillMixerManager : CommonManager
	{
		/// <summary>
		/// Every asset load in this scene uses this key, so a single IsEndLoadAsset(ASSET_KEY)
		/// check waits for all of them together.
		/// </summary>
		private const string ASSET_KEY = "SkillMixer";
		/// <summary>
		/// The same id is used for the asset preload and for _navi_chara.SetChara, so the two stay
		/// in step.
		/// </summary>
		private const int NAVI_CHARA_ID = 5;

		[SerializeField] private ScrollControlList _scroll_list;
		[SerializeField] private ButtonAction _mix_btn;
		[SerializeField] private ButtonAction _mix_btn_pay;
		[SerializeField] private ButtonAction _sort_btn;
		[SerializeField] private SkillMixerDialogComposition _composition_dialog;
		[SerializeField] private SkillMixerDialogResult _resutl_dialog;
		[SerializeField] private SkillMixerDialogSort _sort_dialog;
		[SerializeField] private GameObject _no_skill_list;
		[SerializeField] private ButtonAction _screen_btn;
		[SerializeField] private GameObject _draw_obj;
		
		[SerializeField] private NaviChara _navi_chara;

		/// <summary>
		/// Every unit's plus/minus control is registered with this shared object in DrawSkillList,
		/// so its total and callbacks cover the whole list.
		/// </summary>
		private PlusMinusBehaviorShereData _plus_minus_shere_data;

		/// <summary>
		/// Keyed by item id. It is filled once at startup and afterwards only loses entries after a
		/// mix, so it never holds more entries than the scroll list has objects.
		/// </summary>
		public Dictionary<int, MixerSkillData> _mixer_skill_dic = new Dictionary<int, MixerSkillData>();			//所有者がもつ表示可能なスキルデータ
		/// <summary>
		/// Maps a resulting skill level to the divisor used for the success rate in OpenMixDialog.
		/// </summary>
		public Dictionary<int, int> _success_rate_dic = new Dictionary<int, int>(); 	//合成成功率テーブル
		
		/// <summary>
		/// Accumulates across CalcMixSkill calls, so it must be Reset after a cancel or a finished
		/// mix.
		/// </summary>
		private ExeMixData _mix_data = new ExeMixData();			//実行する合成情報
		/// <summary>
		/// Fields are overwritten only when the server reply carries them, so a missing key leaves
		/// the previous mix's value in place.
		/// </summary>
		private MixResultData _mix_result_data = new MixResultData();		//結果ダイアログ情報等


		private SkillMixerSort.SORT _sort;

		/// <summary>
		/// Set only at the very end of GetResponseDataCoroutine.
		/// </summary>
		private bool _is_startup_cmp;

		/// <summary>
		/// All of these are loaded during startup and unloaded in DestoryScene; se_0107 is the
		/// success sound in OpenResultDialog, and SkillMixerSSP plays the others.
		/// </summary>
		private readonly string[] _load_se = new string[] { "se_0021", "se_5072", "se_5073", "se_5075", "se_5076", "se_0107" };

		#region CommonManager
		public override void InitScene()
		{	
			_is_startup_cmp = false;

			// 合成成功テーブル
			List<MixerSkillRateDataM> mixerSkillRateDataM = MixerSkillRateDataM.GetDataMList();
			foreach (var mixerSkillRateData in mixerSkillRateDataM)
			{
				// Add throws on a repeated key, so each target level must appear once; a non-empty
				// table here also makes the startup coroutine ignore the server-supplied rates.
				_success_rate_dic.Add(mixerSkillRateData._target_lv, mixerSkillRateData._rate);
			}

			//通信失効に備えてデータ受信だけコルーチンで回し続ける
			GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(GetResponseDataCoroutine());
			
		}

		public override bool IsStartSceneOK()
		{
			// Both the shared menu and this scene's startup coroutine must have finished.
			if (!GameMgr.GetInstance().IsFinishInitMenu())
				return false;

			return _is_startup_cmp;
		}
		
		public override void StartScene() {}
		
		// シーン終了時
		public override void DestoryScene()
		{
			foreach (var se_key in _load_se)
				AudioManager.UnloadSe(se_key);
		}

		#endregion

		#region ローカル関数

		/// <summary>
		/// Each stage is polled once per frame before the next begins: server data, list building,
		/// asset load, sound load, result-dialog warm-up, then UI setup.
		/// </summary>
		private IEnumerator GetResponseDataCoroutine()
		{
			var asset_mgr = GameLib.GameAssetMgr.GetInstance();
			var game_mgr = GameMgr.GetInstance();

			GameMgr.GetInstance().RequestMenuResponse();

			var http_loader = new HttpLoader(); http_loader.Startup();							//通信開始
			var query = new Dictionary<string, object>();

			http_loader.AddRequest("get_skill_mixer_data", Common.GetWebServerURL("web/skill_mixer/get_skill_mixer_data.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);
			http_loader.StartRequest();
			while (!http_loader.IsCmpAll())
				yield return null;												//通信終了待ち

			GameMgr.GetInstance().InitStartMenu();
			GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);
			GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText("スキルを合成して強化しよう！");
			
			var res_data = http_loader.GetResponceData("get_skill_mixer_data");
			// The reply either nests the whole settings object under skill_mixer_data or gives the
			// values flat; the flat branch needs all three keys or the indexer throws.
			if (res_data.ContainsKey("skill_mixer_data"))
			{
				UserDataManager.GetInstance()._skillMixerData = new GetResponseData(res_data["skill_mixer_data"]);
			} else {
				UserDataManager.GetInstance()._skillMixerData = new GetResponseData();
				UserDataManager.GetInstance()._skillMixerData._free_num = int.Parse(res_data["free_num"].ToString());
				UserDataManager.GetInstance()._skillMixerData._success_rate_base = int.Parse(res_data["success_rate_base"].ToString());
				UserDataManager.GetInstance()._skillMixerData._use_heart_num = int.Parse(res_data["use_heart_num"].ToString());
			}

			// The server rates are used only when master data gave none; each entry is an object
			// holding target_lv and rate.
			if (res_data.ContainsKey("success_rate_data_ary") && _success_rate_dic.Count == 0)
			{
				var rate_temp_dic = (res_data["success_rate_data_ary"] as Dictionary<string, object>);
				foreach (var rate_data in rate_temp_dic.Values)
				{
					_success_rate_dic.Add(int.Parse((rate_data as Dictionary<string, object>)["target_lv"].ToString()), int.Parse((rate_data as Dictionary<string, object>)["rate"].ToString()));
				}
			}

			var skill_data_dic = game_mgr.GetSkillDataArray();
			foreach (var data in skill_data_dic.Values)
			{
				var skill_data = data;

				//パッシブは５Ｌｖ以下を表示
				if (skill_data.IsPassive && skill_data.PassiveData._skill_lv <= 5)
				{
					MixerSkillData temp = new MixerSkillData();
					temp._skill_data = skill_data;
					var item_num = UserItemHolder.GetInstance().GetItemNum(skill_data._item_id.ToString());

					//データは受信しているが所有者が持ってない場合は除外
					if (item_num <= 0)
						continue;

					temp._num = item_num;
					// Add throws if two listed skills share an item id.
					_mixer_skill_dic.Add(skill_data._item_id, temp);
				}
			}
			
			// The sprite animation, background, every skill icon and the navi character all load
			// under ASSET_KEY and are awaited by the loop below.
			asset_mgr.StartLoadAsset_Ssp(this, "ssp_skillmixer", ASSET_KEY);
			LoadBGAsset(ASSET_KEY);

			//スキルアイコンロード
			foreach (var item_id in _mixer_skill_dic.Keys)
			{
				asset_mgr.StartLoadAsset_Item(this, item_id, ASSET_KEY);
			}

			asset_mgr.StartLoadAsset_Chara_ToMemory(this, NAVI_CHARA_ID, 0, 0, ASSET_KEY);
			
			while(!asset_mgr.IsEndLoadAsset(ASSET_KEY))
				yield return null;

			//SE読み込み
			foreach (var se in _load_se)
				AudioManager.LoadSe(se);

			while(!(SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd()))
				yield return null;
			
			InitData();

			// Plays all four result animations once while the dialog is still active and waits for
			// every one to end before hiding it, so the scene is not ready until this finishes.
			_resutl_dialog.AnimStart(SkillMixerDialogResult.SuccessState.EXCELLENT);
			_resutl_dialog.AnimStart(SkillMixerDialogResult.SuccessState.FAILURE);
			_resutl_dialog.AnimStart(SkillMixerDialogResult.SuccessState.GOOD);
			_resutl_dialog.AnimStart(SkillMixerDialogResult.SuccessState.SUCCESS);

			while(!(_resutl_dialog.IsEndAnim(SkillMixerDialogResult.SuccessState.EXCELLENT) &&
				_resutl_dialog.IsEndAnim(SkillMixerDialogResult.SuccessState.FAILURE) &&
				_resutl_dialog.IsEndAnim(SkillMixerDialogResult.SuccessState.GOOD) &&
				_resutl_dialog.IsEndAnim(SkillMixerDialogResult.SuccessState.SUCCESS)))
				yield return null;
			
			_composition_dialog.gameObject.SetActive(false);
			_resutl_dialog.gameObject.SetActive(false);
			_sort_dialog.gameObject.SetActive(false);

			// These run after InitData because SetExeBtnActive reads _skillMixerData and
			// DrawSkillList registers units with _plus_minus_shere_data.
			SetExeBtnActive();
			SetupBG();
			DrawSkillList();

			// The sort dialog gets ExeSortFilter as its callback, then every list object is forced
			// active.
			_sort_dialog.Init(_sort, ExeSortFilter, _mixer_skill_dic);
			var obj_list = _scroll_list.GetObjectList();
			for (int i = 0; i < obj_list.Count; i++)
			{
				obj_list[i].gameObject.SetActive(true);
			}
			
			_is_startup_cmp = true;
			yield return 0;
		}

		// 初期化
		private void InitData()
		{
			//スクリーンをBLOCKから後ろに下げておく
			_screen_btn.gameObject.SetActive(false);
			
			// The callbacks below make both mix buttons usable only while the shared total is at
			// its maximum and disable them otherwise.
			_plus_minus_shere_data = new PlusMinusBehaviorShereData(0, 5);
			//MAX側コールバック
			_plus_minus_shere_data.SetMaxCallBack(() =>
			{
				_mix_btn._invalid_flg = false;
				_mix_btn_pay._invalid_flg = false;
			});
			//MAXでない側コールバック
			_plus_minus_shere_data.SetNotMaxCallBack(() =>
			{
				_mix_btn._invalid_flg = true;
				_mix_btn_pay._invalid_flg = true;
			});

			_mix_btn.SetActionFunction(() =>
			{
				_mix_btn.UpdateState();
				
				OpenMixDialog();
			});
			
			_mix_btn_pay.SetActionFunction(() =>
			{
				_mix_btn.UpdateState();
				
				OpenMixDialog();
			});

			_sort_btn.SetActionFunction(() =>
			{
				_sort_btn.UpdateState();

				_sort_dialog.On();
			});

			_composition_dialog.SetFunctionCloseButton(() => {
				// Without this reset, the next OpenMixDialog would append the same skills again
				// onto the cancelled selection.
				_mix_data.Reset(); 
				return;
			});
			
			//ナビキャラの初期化
			_navi_chara.SetChara(NAVI_CHARA_ID, 0, 0, StdChara.FACE.BASIC);
			
			//初期化時にはまだシーン名を取得できないためshareタグから所属レイヤーを取得し代入
			var layer_name = LayerMask.LayerToName(gameObject.layer);
			// AfterSSP becomes the end-of-animation callback and the screen button becomes the tap
			// target. The composition dialog's z is the base for the animations' depth.
			SkillMixerSSP.GetInstance().Init(layer_name, _composition_dialog.gameObject.transform.position.z, AfterSSP, _screen_btn);

		}

		//能力者ごとのスキルを元に一覧に出すスキル群の配置を行う
		private void DrawSkillList()
		{
			
			// With no owned skills, only the empty-list notice is shown and no units are created.
			if (_mixer_skill_dic.Count <= 0)
			{
				_no_skill_list.SetActive(true);
				return;
			}
			_no_skill_list.SetActive(false);
			
			foreach (var data in _mixer_skill_dic.Values)
			{
				var obj = Instantiate(Resources.Load("Prefabs/skill_mixer/CharaSkillcompotionUnit")) as GameObject;
				var script = obj.GetComponent<SkillCompositionUnit>();
				script.Init(data._skill_data, data._num);
				// Registering here is what lets the shared total and its callbacks see this unit's
				// count.
				_plus_minus_shere_data.AddPlusMinusBehaviour(script.GetPlusMinusBehaviour());
				// Places the object at the next slot index, then appends it.
				_scroll_list.SetObjectParam(ref obj, _scroll_list.GetNum());
				_scroll_list.AddNum(obj, -1, -1);
			}
		}

		//各スクロールの合成素材数初期化及びデータが変更されていればスキル群配置を更新
		private void ResetSkillList()
		{
			// Reuses the objects made by DrawSkillList. All are hidden, the first N are
			// re-initialised with the N remaining entries in dictionary order, and the sort then
			// re-shows exactly those; objects left from removed skills stay hidden.
			var preinstalled_skill_obj_list = _scroll_list.GetObjectList();
			for (int i = 0; i < preinstalled_skill_obj_list.Count; i++)
			{
				preinstalled_skill_obj_list[i].SetActive(false);
			}

			int num = 0;
			//所有素材と一覧に配置されているものに変更がない場合は配置済みのものを流用し素材数の初期化を行う
			foreach (var data in _mixer_skill_dic.Values)
			{
				// Indexing holds because the dictionary only loses entries after DrawSkillList.
				var obj = preinstalled_skill_obj_list[num];
				var preinstalled_skill_script = obj.GetComponent<SkillCompositionUnit>();

				preinstalled_skill_script.Init(data._skill_data, data._num); 
				num++;
			}

			// Clears the shared selection total to match the freshly re-initialised units.
			_plus_minus_shere_data._total_val = 0;
			
			int[] sort_result =  SkillMixerSort.SortData(_sort_dialog.GetSort(), new List<MixerSkillData>(_mixer_skill_dic.Values));
			ExeSortFilter(_sort_dialog.GetSort(), sort_result);
		}

		//全体の素材数を取得
		public int GetNumByAllUnit()
		{
			// Counts every object in the list, hidden ones included.
			int num = 0;

			var obj_list = _scroll_list.GetObjectList();
			for (int i = 0; i < obj_list.Count; i++)
			{
				num += obj_list[i].GetComponent<SkillCompositionUnit>().GetNum();
			}
			return num;
		}
		//合成ダイアログを開く
		public void OpenMixDialog()
		{
			CalcMixSkill();
			
			var skillMixeriData = UserDataManager.GetInstance()._skillMixerData;
			int cost = 0;
			
			// For example, GetTotalSkillLevel of 5 with use_heart_num 10 gives a cost of 50.
			cost =  _mix_data.GetTotalSkillLevel() * skillMixeriData._use_heart_num;

			//入手スキルの決定
			string get_skill_name = _mix_data._get_skill_data_list[0].PassiveData._skill_name;
			if (_mix_data._get_skill_data_list.Count > 1)
			{
				get_skill_name = "？？？？ Lv" + _mix_data._get_skill_lv;
			}
			// Worked example: base 3, total level 10 and a table entry of 60 give 3*10*100/60 =
			// 50. The product is formed before dividing, and a level missing from the table
			// throws.
			float rate = skillMixeriData._success_rate_base * _mix_data.GetTotalSkillLevel() * 100;

			rate /= _success_rate_dic[_mix_data._get_skill_lv];

			// ExeMix is the confirm callback.
			_composition_dialog.Init(_mix_data._use_skill_data_list, get_skill_name, cost, skillMixeriData._free_num, rate, ExeMix);
			_composition_dialog.On();
		}

		//合成に使用するスキルの決定
		public void CalcMixSkill()
		{
			var obj_list = _scroll_list.GetObjectList();
			// Adds each unit's skill once per selected copy, so counts of 2 and 3 give five
			// entries, then calls Mix on the accumulated list.
			for (int obj = 0; obj < obj_list.Count; obj++)
			{
				int num = obj_list[obj].GetComponent<SkillCompositionUnit>().GetNum();
				
				if (num == 0)
					continue;
				
				var data = obj_list[obj].GetComponent<SkillCompositionUnit>().GetSkillData();
				for (int i = 0; i < num; i++)
				{
					_mix_data.AddUseSkillId(data);
				}
			}
			_mix_data.Mix();
		}

		//合成確定
		private void ExeMix()
		{
			//フッターがビューに引っかからずネットに行ってしまうのでオフに。
			GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(false);
			// Runs on this MonoBehaviour, unlike the startup coroutine.
			StartCoroutine(GetMixResultDataCoroutine());  
		}

		// 合成実行
		private IEnumerator GetMixResultDataCoroutine()
		{
			GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();			

			var http_loader = new HttpLoader(); http_loader.Startup();
			var query = new Dictionary<string, object>();

			string item_list_str = string.Empty;
			for (int i = 0; i < _mix_data._use_skill_data_list.Count; i++)
			{
				item_list_str += _mix_data._use_skill_data_list[i]._item_id + ",";
			}

			// Joins the ids as "|id,id,...|", so 101,101,205 becomes "|101,101,205|". An empty
			// list gives Substring a length of -1 and throws, so a mix needs at least one skill.
			item_list_str = "|" + item_list_str.Substring(0, item_list_str.Length - 1) + "|";
			
			query["item_list"] = item_list_str;
			http_loader.AddRequest("exe_skill_mixer", Common.GetWebServerURL("web/skill_mixer/exe_skill_mixer.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);
			http_loader.StartRequest();
			while (!http_loader.IsCmpAll())
				yield return null;

			//受信処理			
			var res_data = http_loader.GetResponceData("exe_skill_mixer");

			//成功度判定
			SkillMixerDialogResult.SuccessState success_state = SkillMixerDialogResult.SuccessState.FAILURE;
			if (res_data.ContainsKey("result_type"))
			{
				// The integer result_type is cast straight to SuccessState.
				success_state = (SkillMixerDialogResult.SuccessState)(Int32.Parse(res_data["result_type"].ToString()));
				_mix_result_data._success_state = success_state;
			}

			//入手したスキル
			string skill_name = string.Empty;
			// A zero or missing id leaves _skill_data unchanged; OpenResultDialog shows an empty
			// name only when _skill_data is null.
			if (res_data.ContainsKey("result_skill_item_id") && Int32.Parse(res_data["result_skill_item_id"].ToString()) != 0)
			{
				var item_data = ItemManager.GetItemData(Int32.Parse(res_data["result_skill_item_id"].ToString()));
				if (item_data != null)
				{
					var skill_data = game_mgr.GetSkillData(item_data._effect);
					_mix_result_data._skill_data = skill_data;
				}
			}

			//おまけでもらえたアイテム
			int omake_item_id = 0;
			int omake_item_num = 0;

			// Both keys are required, and an icon is loaded only for a positive count; it is
			// awaited below.
			if (res_data.ContainsKey("omake_item_id") && res_data.ContainsKey("omake_item_num"))
			{
				omake_item_id = Int32.Parse(res_data["omake_item_id"].ToString());
				omake_item_num = Int32.Parse(res_data["omake_item_num"].ToString());

				_mix_result_data._omake_item_id = omake_item_id;
				_mix_result_data._omake_item_num = omake_item_num;
				
				if (omake_item_num > 0)
				{
					asset_mgr.StartLoadAsset_Item(this, omake_item_id, ASSET_KEY);
				}
			}
			
			//残りの無料合成回数
			if (res_data.ContainsKey("free_num"))
			{
				UserDataManager.GetInstance()._skillMixerData._free_num = Int32.Parse(res_data["free_num"].ToString());
			}

			// Recounts holdings: every entry is zeroed, then each chara-skill item still in the
			// dictionary gets its current count, and any with none left is removed. ResetSkillList
			// then shows only skills still held.
			foreach (var data in _mixer_skill_dic.Values)
			{
				data._num = 0;
			}
			var item_list = ItemManager.GetItemData_fromCategory(new ItemManager.CATEGORY[] { ItemManager.CATEGORY.CHARA_SKILL });
			for (int i = 0; i < item_list.Count; i++)
			{
				if (!_mixer_skill_dic.ContainsKey(item_list[i]._item_id))
					continue;
				
				var data = GameMgr.GetInstance().GetSkillData(item_list[i]._effect);
				var item_num = UserItemHolder.GetInstance().GetItemNum(item_list[i]._item_id.ToString());
				if (item_num <= 0)
				{
					_mixer_skill_dic.Remove(data._item_id);
					continue;
				}
				_mixer_skill_dic[data._item_id]._num = item_num;
			}
			while (!asset_mgr.IsEndLoadAsset(ASSET_KEY))
				yield return null;
			
			_composition_dialog.Off();
			// The scroll list stays hidden during the animation; AfterSSP brings it back.
			_draw_obj.SetActive(false); // スクロールリストを一時的に消す
			
			// Icons of the consumed skills go into the third animation before the first one
			// starts.
			SkillMixerSSP.GetInstance().SetSkillIcon(_mix_data._use_skill_data_list);
			SkillMixerSSP.GetInstance().StartSSP1();
		}

		//合成終了後に呼び出される
		public void OpenResultDialog()
		{
			//さっきオフにしたフッターを戻す
			GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(true);

			string skill_name = string.Empty;
			if (_mix_result_data._skill_data != null)
			{
				skill_name = _mix_result_data._skill_data._skill_name;
			}

			// The success sound plays for every state except FAILURE.
			if (_mix_result_data._success_state != SkillMixerDialogResult.SuccessState.FAILURE)
			{
				AudioManager.PlaySe("se_0107");
			}
			
			_resutl_dialog.Init(_mix_result_data._success_state, skill_name, _mix_result_data._omake_item_id, _mix_result_data._omake_item_num);
			
			_resutl_dialog.On();
		}

		//合成(ssp再生)終了後に呼び出される
		public void AfterSSP()
		{
			// Order matters here. The result dialog reads _mix_result_data, then _mix_data is
			// cleared before ResetSkillList re-sorts the refreshed dictionary. The button choice
			// is redone because the reply may have changed free_num.
			_draw_obj.SetActive(true); // スクロールリストを呼び戻す
			
			OpenResultDialog();
			_mix_data.Reset();
			ResetSkillList();
			SetExeBtnActive();
			
			// Both mix buttons start disabled because the selection total was just reset to 0.
			_mix_btn._invalid_flg = true;
			_mix_btn_pay._invalid_flg = true;
		}

		//合成ボタンが課金かどうか
		private void SetExeBtnActive()
		{
			var skillMixerData = UserDataManager.GetInstance()._skillMixerData;
			
			// A zero or negative free count shows the paid button instead.
			if (skillMixerData._free_num <= 0)
			{
				_mix_btn.gameObject.SetActive(false);
				_mix_btn_pay.gameObject.SetActive(true);
			}
			else
			{
				_mix_btn.gameObject.SetActive(true);
				_mix_btn_pay.gameObject.SetActive(false);
			}
		}

		//合成一覧ソート
		public void ExeSortFilter(SkillMixerSort.SORT a_sort, int[] a_sort_result)
		{
			_sort = a_sort;
			
			Dictionary<int, GameObject> obj_list_temp = new Dictionary<int, GameObject>();
			// Maps item id to object for the first Count objects, which hold the dictionary's
			// skills in order; a duplicate id would make Add throw.
			for (int i = 0; i < _mixer_skill_dic.Count; i++)
			{
				int item_id = _scroll_list.GetObjectList()[i].GetComponent<SkillCompositionUnit>().GetSkillData()._item_id;
				obj_list_temp.Add(item_id, _scroll_list.GetObjectList()[i]);
			}

			// Empties the list count and re-appends the objects in sorted order, each at the next
			// slot. Every id in a_sort_result must be a dictionary key or the lookups throw, and
			// objects not listed stay as they were.
			_scroll_list.SetNum(0);
			for (int i = 0; i < a_sort_result.Length; i++)
			{
				var data = _mixer_skill_dic[a_sort_result[i]];
				var obj = obj_list_temp[a_sort_result[i]];

				obj.SetActive(true);
				obj.transform.localPosition = _scroll_list.GetListPos(-1);
				_scroll_list.AddNum(obj, -1, -1);
			}

			var bar = _scroll_list.GetBar();
			if(bar != null) bar.SetScale();
			
			string sort_value = string.Empty;
			sort_value += SkillMixerSort.SORT_NAME[_sort];
			Common.SetFindTextVal(_sort_btn.transform.parent.gameObject, "_dytext_sort_type", sort_value);

			_sort_btn.gameObject.transform.parent.gameObject.SetActive(true);

			// Scrolls back to the top after each sort.
			_scroll_list.SetPosY_fromRate(0);
		}


		#endregion
	}
}
