/*
 * Shows the confirmation dialog for running one or more training menus on a character, and sends
 * the chosen run to the server. Init must run first, because it stores the owner object and the
 * tutorial flag that Open and the button delegates read later. Open fills in the icons, the token
 * cost and the before and after parameters, then binds the buttons. A press either hands off to
 * the tutorial manager or calls ExeTraining. Its coroutine posts the request, updates shared user
 * data, waits for asset loading and passes the result back to the owning CharaTraining.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static StdChara;
using GameLib;
using GameLib.TrainingData;

namespace Chara{
//=============================================================================
public class ConfirmCharaTraining : ConfirmBase {
	[SerializeField] GameObject		_obj_icon;

	[SerializeField] NumberDisp 	_token;

	[SerializeField] TextUnit		_text_menu;		// ボタンに表示している文字
	[SerializeField] ButtonAction	_button_normal;
	[SerializeField] ButtonAction	_button_token;	// ジェムで実行
	[SerializeField] GameObject		_obj_button_token_ng;
	[SerializeField] TextUnit		_text_cost_token;
	[SerializeField] TextUnit		_text_cost_token_ng;	// 所持数が足りない時
	
	[SerializeField] TextUnit[]		_text_param_before;	// 修行前のパラメータ
	[SerializeField] TextUnit[]		_text_param_after_none;	// 修行後のパラメータ(変化なし)
	[SerializeField] TextUnit[]		_text_param_after;	// 修行後のパラメータ
	[SerializeField] TextUnit[]		_text_param_max;	// それぞれのパラメータの最大

	[SerializeField] GameObject[]	_obj_pram_max;	// 最大になるのかの有無

	[SerializeField] GameObject		_obj_confirm_token;		// ジェム使用の確認
	[SerializeField] ButtonAction	_button_confirm_close;	// ジェム使用の確認:閉じる
	[SerializeField] ButtonAction	_button_confirm_token;	// ジェム使用の確認:使用

	[SerializeField] TextUnit		_text_confirm_cost_token;	// 消費する数
	[SerializeField] TextUnit		_text_confirm_cost_before;	// 現状のジェム所持数
	[SerializeField] TextUnit		_text_confirm_cost_after;	// 修行後のジェム所持数

	/// <summary>
	/// Icons are keyed by position 0, 1, 2 and created only on demand, so the keys stay contiguous
	/// and the hide loop in Open can index them up to the count.
	/// </summary>
	private Dictionary<int, ObjectIcon>	_icon = new Dictionary<int, ObjectIcon>();
	private HttpLoader					_http_loader = new HttpLoader();

	private GameObject 	_btn_submit_obj = null;
	private GameObject 	_btn_submit_obj_campaign = null;

	private CampaignDataM _campaign_data_m = null;

	private 	object 	_object_param = null;
	private	 	bool 	_tutorial_flg = false;

	/// <summary>
	/// This stays set for the whole server round trip, so a second run started while a request is
	/// pending ends its coroutine at once.
	/// </summary>
	private bool _isUnderWebAccess = false;

	//---------------------------------------------------------------------------------
	//---------------------------------------------------------------------------------
	public ConfirmCharaTraining(){
	}

	//---------------------------------------------------------------------------------
	//---------------------------------------------------------------------------------
	public void Init(object a_object_param, bool a_tutorial_flg=false)
	{
		// Open casts this to CharaTraining, and in tutorial mode the buttons cast it to
		// TutorialCharaManager, so its runtime type decides which paths work.
		_object_param = a_object_param;
		_tutorial_flg = a_tutorial_flg;

		_obj_confirm_token.SetActive(false);

		// Both submit roots are looked up once here. Open switches between them and takes
		// _button_normal from whichever root is shown.
		_btn_submit_obj = Common.GetFindGameObj_formPath(gameObject, "Dialog/btn_submit");

		_btn_submit_obj_campaign = Common.GetFindGameObj_formPath(gameObject, "Dialog/btn_submit_campaign");
		if (_btn_submit_obj_campaign != null){
			_btn_submit_obj_campaign.SetActive(false);

		}

		Off();
	}

	//---------------------------------------------------------------------------------
	//---------------------------------------------------------------------------------
	public void Open(int a_man_id, List<TrainingMenuContainer> argMenuList)
	{
		CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(a_man_id);
		Open(chara_data, argMenuList);
	}

	//---------------------------------------------------------------------------------
	//---------------------------------------------------------------------------------
	public void Open(CharaDataEx a_chara_data, List<TrainingMenuContainer> argMenuList)
	{
		_campaign_data_m = null;

		// Only a CharaTraining owner can supply a campaign. With any other owner, the serialized
		// _button_normal and both submit roots are left as they are.
		if (_object_param.GetType() == typeof(CharaTraining)){
			CharaTraining chara_training = (CharaTraining)_object_param;

			_campaign_data_m = chara_training.GetTargetCampaignDataM();
			if (_campaign_data_m != null){
				_btn_submit_obj.SetActive(false);
				_btn_submit_obj_campaign.SetActive(true);
				Common.SetFindTextVal2(_btn_submit_obj_campaign, "_dytext_campaign_text", _campaign_data_m.GetCampaignText());

				GameObject btn_normal_obj = Common.GetFindGameObj_formPath(_btn_submit_obj_campaign, "btn_submit");
				// _button_normal is replaced with the button inside the visible root, so the
				// delegate bound below attaches to the button the player can actually press.
				_button_normal = btn_normal_obj.GetComponent<ButtonAction>();

			}else{
				_btn_submit_obj.SetActive(true);
				_btn_submit_obj_campaign.SetActive(false);
			
				GameObject btn_normal_obj = Common.GetFindGameObj_formPath(_btn_submit_obj, "btn_submit");
				_button_normal = btn_normal_obj.GetComponent<ButtonAction>();

			}
		}

		// 消費するアイテムがゲーム内通貨だった時用

		// 現在のゲーム内通過数
		int virtual_currancy_sum = GameMgr.GetInstance().GetVirtualCurrancySum();
		_token.updateDisp();

		// 必要なアイテム
		for (int i = 0; i < _icon.Count; i++)
		{
			// First hides every icon left over from the last call. The loop below re-shows only as
			// many icons as this list has.
			_icon[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < argMenuList.Count; i++)
		{
			if (_icon.ContainsKey(i) == false)
			{
				GameObject object_icon = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Common/Icon"));
				object_icon.transform.parent = _obj_icon.transform;
				// Icons sit side by side 1.01 units apart, so index 2 lands at x = 2.02.
				object_icon.transform.localPosition = new Vector3(i * 1.01f, 0.0f, 0.0f);
				_icon[i] = object_icon.GetComponent<ObjectIcon>();
				_icon[i].SetLayer("Confirm", "middle", 30);
			}
			_icon[i].gameObject.SetActive(true);
			_icon[i].SetIconTraining(argMenuList[i]._userData._menu, ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH);
		}

		// The token cost is a constant from Def, parsed as an int. With a balance of 120 and a
		// cost of 50, the confirm panel shows 120 before and 70 after.
		int virtual_currancy_cost = int.Parse(Def.GetConstData(Def.COST_TRAINING_NOT_FAILURE));
		_text_cost_token.SetText(virtual_currancy_cost.ToString(), 0, false);
		_text_cost_token_ng.SetText(virtual_currancy_cost.ToString(), 0, false);
		_text_confirm_cost_token.SetText(virtual_currancy_cost.ToString(), 0, false);

		_text_confirm_cost_before.SetText(virtual_currancy_sum.ToString(), 0, true);
		_text_confirm_cost_after.SetText((virtual_currancy_sum - virtual_currancy_cost).ToString(), 0, true);

		// 消費アイテムが足りているか
		if (virtual_currancy_sum >= virtual_currancy_cost)
		{
			// The token path is bound only when the balance covers the cost. Otherwise the token
			// button is hidden and the NG object is shown in its place.
			_button_token.gameObject.SetActive(true);
			_obj_button_token_ng.SetActive(false);

			_button_token.SetDecisionState(ButtonAction.State.NONE);
			_button_token.SetActionFunction(delegate()
			{
				// In tutorial mode a token press does nothing, and the tutorial flow continues
				// through the normal button or the confirm button.
				if (_tutorial_flg == true){
				} else {
					_obj_confirm_token.SetActive(true);

				}
			});

			_button_confirm_token.SetDecisionState(ButtonAction.State.NONE);
			_button_confirm_token.SetActionFunction(delegate()
			{
				if (_tutorial_flg == true){
					Off();
					((TutorialCharaManager)_object_param).OpenConfirmTrainingResult();

				} else {
					_obj_confirm_token.SetActive(false);
					// Token runs send flag 1 and no campaign, so campaign_id goes out as -1.
					ExeTraining(a_chara_data, argMenuList, 1, null);
				}
			});

			_button_confirm_close.SetDecisionState(ButtonAction.State.NONE);
			_button_confirm_close.SetActionFunction(delegate()
			{
				_obj_confirm_token.SetActive(false);
			});
		}
		else
		{
			_button_token.gameObject.SetActive(false);
			_obj_button_token_ng.SetActive(true);
		}

		_button_normal.SetDecisionState(ButtonAction.State.NONE);
		_button_normal.SetActionFunction(delegate()
		{
			if (_tutorial_flg == true){
				Off();
				((TutorialCharaManager)_object_param).OpenConfirmTrainingResult();

			} else {
				// Normal runs send flag 0 and the campaign read from the field at press time,
				// which Open has set for this call.
				ExeTraining(a_chara_data, argMenuList, 0, _campaign_data_m);
			}
		});

		// 消費するパラメータ
		int[] params_list = new int[]{ 0, 1, 2, 3};
		Dictionary<int, int> chara_param_before = new Dictionary<int, int>();
		foreach (int param in params_list)
		{
			// Each current value is the base plus the training bonus, keyed 0 to 3. That is why
			// the loop below can use i and params_list[i] for the same entry.
			chara_param_before[param] = a_chara_data._base_param[param] + a_chara_data.GetTrainingParam(param);
		}

		// 全体修行を考えたパラメータ
		Dictionary<int, int> chara_param = new Dictionary<int, int>();
		foreach (int param in params_list)
		{
			int plus_param = 0;
			foreach (TrainingMenuContainer menu_container in argMenuList)
			{
				TrainingMenuParam training_menu_param = menu_container._masterData;
				plus_param += training_menu_param._param[param];
			}
			// The bonuses of all menus in the list are summed per parameter before the limit is
			// applied once. For example, menus giving +3 and +4 pass 7 to GetBaseParamLimit.
			chara_param[param] = a_chara_data.GetBaseParamLimit(param, plus_param);
		}

		for (int i = 0; i < params_list.Length; i++)
		{
			_text_param_before[i].SetText(chara_param_before[i].ToString(), 0, false);
			// When the limited result equals the current value, the no-change text is shown
			// instead of the highlighted after text.
			if (chara_param_before[i] == chara_param[i]){
				_text_param_after[i].gameObject.SetActive(false);
				_text_param_after_none[i].gameObject.SetActive(true);
				_text_param_after_none[i].SetText(chara_param[i].ToString(), 0, false);

				
			}else{
				_text_param_after[i].gameObject.SetActive(true);
				_text_param_after[i].SetText(chara_param[i].ToString(), 0, false);
				_text_param_after_none[i].gameObject.SetActive(false);

			}
			_text_param_max[i].SetText("/" + a_chara_data.GetParamMax(params_list[i]), 0, false);

			// The max marker shows whether the post-training value counts as at the base limit.
			_obj_pram_max[i].SetActive(a_chara_data.IsBaseParamLimit(params_list[i], chara_param[params_list[i]]));
		}
		On();
	}

	//---------------------------------------------------------------------------------
	//---------------------------------------------------------------------------------
	public void ExeTraining(CharaDataEx a_chara_data, List<TrainingMenuContainer> argMenuList, int a_token_flg, CampaignDataM campaign_data_m)
	{
		// The indicator starts before the coroutine, and the coroutine ends it only once the
		// result is ready.
		GameMgr.GetInstance().StartIndicatorPanel(0.5f);
		StartCoroutine(ExeTrainingCoroutine(a_chara_data, argMenuList, a_token_flg, campaign_data_m));
	}

	//---------------------------------------------------------------------------------
	//---------------------------------------------------------------------------------
	private IEnumerator ExeTrainingCoroutine(CharaDataEx a_chara_data, List<TrainingMenuContainer> argMenuList, int a_token_flg, CampaignDataM campaign_data_m)
	{
		if (_isUnderWebAccess == true){
			yield break;
		}
		_isUnderWebAccess = true;


		List<int>							menuManIdList = new List<int>();
		int									chara_man_id = a_chara_data._man_id;
		TrainingUserData 					training_data = Singleton<UserDataManager>.GetInstance()._training;
		
		List<string>						ssp_name = new List<string>();
		
		// Collects script names for the result view and menu ids for the request.
		for (int i = 0; i < argMenuList.Count; i++)
		{
			TrainingMenuParam traningMenuParam = argMenuList[i]._masterData;
			ssp_name.Add(traningMenuParam._ssp_name);
			menuManIdList.Add(argMenuList[i]._userData._man_id);
		}
	
		_http_loader.Startup();

		int campaign_id = -1;
		if (campaign_data_m != null){
			campaign_id = campaign_data_m.GetCampaignId();
		}

		// training carries the menu ids joined with ','. campaign_id is -1 when there is no
		// campaign.
		_http_loader.AddRequest("exe_chara_training",
							   Common.GetWebServerURL("web/chara/exe_chara_training.php"),
							   new Dictionary<string, object>() {{"man_id"			, chara_man_id},
							   									 {"training"		, Common.JoinText(menuManIdList, ",")},
							   									 {"token_flg"		, a_token_flg},
							   									 {"campaign_id"     , campaign_id}});
        _http_loader.StartRequest();
        while (_http_loader.IsCmpAll() == false)
        {
            yield return 0;
        }
        
        Dictionary<string, object> ret_data = _http_loader.GetResponceData("exe_chara_training");

		TrainingResult resultData = null;
		
        // Once the request completes, the used menus are removed by id from the shared training
        // menu list.
        foreach (int man_id in menuManIdList)
        {
        	training_data._menu_list.Remove(man_id);
        }
		
        // Balance and campaign state are replaced only when the response carries them, and
        // campaign data is stored only for a CharaTraining owner.
        if (ret_data.ContainsKey("virtual_currancy_data") == true){
			GameMgr.GetInstance().SetVitrualCurrancyData(ret_data["virtual_currancy_data"]);
		}

		if (ret_data.ContainsKey("campaign_data") == true && _object_param.GetType() == typeof(CharaTraining)){
			UserCampaignData userCampaignData = new UserCampaignData();
			userCampaignData.SetResponseData(ret_data["campaign_data"].ToString());

			Singleton<UserDataManager>.GetInstance()._campaignData = userCampaignData;
		}

		// training_result is read without a key check, so the response must contain it.
		resultData = new TrainingResult(ret_data["training_result"]);
		
		training_data = Singleton<UserDataManager>.GetInstance()._training;
		
		// A staff id of -1 means no staff character. Otherwise that character's assets load under
		// the "CharaManager" tag, which the first wait below polls.
		if (resultData._staff_chara_id != -1)
		{
			CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData_fromCharaId(resultData._staff_chara_id);
			Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Chara(this, chara_data._chara_id, chara_data._pose, chara_data._costume, "CharaManager");
		}
		while (Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset("CharaManager") == false)
		{
			yield return 0;
		}
	
		while (GameMgr.GetInstance().IsLoading_Chara() == true)
		{
			yield return 0;
		}
		
		((CharaTraining)_object_param).OnItemUseCallback();
		
		// The dialog closes and the indicator ends before the owner opens the result view with the
		// result and the collected script names.
		Off();
		GameMgr.GetInstance().EndIndicatorPanel();
		((CharaTraining)_object_param).OpenConfirmTrainingResult(resultData, ssp_name);

		// Clearing the flag last lets a later press start a new request.
		_isUnderWebAccess = false;
	}



}

}
