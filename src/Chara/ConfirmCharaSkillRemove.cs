/*
 * Confirms removing a skill from a character for a fixed virtual-currency cost, showing the
 * balance before and after, then sends the removal to the server. Open fills the display and binds
 * the remove button to the given ids. The request updates the stored currency data from the
 * response, waits for an asset load, refreshes the CharaSkill parent and closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Chara
{
public class ConfirmCharaSkillRemove : ConfirmBase
{
	[SerializeField] TextUnit _text_title;
	[SerializeField] RarityEmblem _rarity_emblem;
	[SerializeField] SkillRarityEmblem _skill_rarity_emblem;
	[SerializeField] TextUnit _text_skill_name;
	[SerializeField] TextUnit _text_skill_cost;
	[SerializeField] ButtonAction _button_remove;
	[SerializeField] TextUnit _text_virtual_currency_before;
	[SerializeField] TextUnit _text_virtual_currency_after;
	
	private CharaSkill _parent;
	
	private HttpLoader _http_loader = new HttpLoader();
	
	public void Init(CharaSkill a_parent)
	{
		_parent = a_parent;
		
		Off();
	}
	
	public void Open(int a_man_id, SkillData a_skill_data)
	{
		var chara_data = GameLib.GameMgr.GetInstance().GetCharaData(a_man_id);
		
		_text_title.SetText(chara_data._name + "のスキルをはずす");
		
		_rarity_emblem.SetRarity(chara_data);
		_skill_rarity_emblem.SetType(a_skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL);
		_text_skill_name.SetText(a_skill_data._skill_name);
		if(a_skill_data.IsActive){
			_text_skill_cost.gameObject.SetActive(true);
			_text_skill_cost.SetText(a_skill_data.ActiveData.GetCostStr());
		}else{
			_text_skill_cost.gameObject.SetActive(false);
		}
		
		int cur_sum = GameLib.GameMgr.GetInstance().GetVirtualCurrancySum();
		// The cost is a constant read as text and parsed, so a non-numeric value would make
		// int.Parse throw.
		int cost = int.Parse(GameLib.Def.GetConstData(GameLib.Def.COST_SKILL_REMOVE));
		
		_text_virtual_currency_before.SetText(cur_sum.ToString(), 0, true);
		// The after value is a plain subtraction and can go below zero: 20 held with a cost of 30
		// shows -10, and the button below is then marked invalid.
		_text_virtual_currency_after.SetText((cur_sum - cost).ToString(), 0, true);
		
		_button_remove._invalid_flg = cur_sum < cost;
		_button_remove.SetDecisionState(ButtonAction.State.NONE);
		_button_remove.SetActionFunction(() => {
			ExeSkillRemove(a_man_id, a_skill_data._man_id);
		});
		
		On();
	}
	
	public void ExeSkillRemove(int a_man_id, int a_skill_man_id)
	{
		var chara_data = GameLib.GameMgr.GetInstance().GetCharaData(a_man_id);
		
		GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);
		// The server gets the character's _chara_id, while the managed id is kept to refresh the
		// parent.
		StartCoroutine(ExeSkillRemoveCoroutine(a_man_id, chara_data._chara_id, a_skill_man_id));
	}
	
	private IEnumerator ExeSkillRemoveCoroutine(int a_chara_man_id, int a_chara_id, int a_skill_man_id)
	{
		_http_loader.Startup();
		var p = new Dictionary<string, object>(){
			{ "chara_id", a_chara_id },
			{ "skill_man_id", a_skill_man_id },
		};
		_http_loader.AddRequest("exe_chara_skill_remove", Common.GetWebServerURL("web/chara/exe_chara_skill_remove.php"), p, HttpRequest2.SIMPLE_MODE.NONE, true);
		_http_loader.StartRequest();
		
		while(!_http_loader.IsCmpAll()){
			yield return 0;
		}
		
		var ret_data = _http_loader.GetResponceData("exe_chara_skill_remove");
		
		// Currency data is replaced only when the response includes it; otherwise the stored
		// balance stays as it was.
		if(ret_data.ContainsKey("virtual_currancy_data")){
			GameLib.GameMgr.GetInstance().SetVitrualCurrancyData(ret_data["virtual_currancy_data"]);
		}
		
		// Waits for the asset load under this label to finish before the parent is refreshed and
		// the popup closes.
		while(!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset("CharaSkillRemove")){
			yield return 0;
		}
		
		_parent.UpdateData(a_chara_man_id);
		
		Off();
		// Ends the indicator panel started before the request, like the buy and equip flows.
		GameLib.GameMgr.GetInstance().EndIndicatorPanel();
	}
	
	#region MonoBehaviour
	void Awake()
	{
		base.Awake();
	}
	void Start() 
	{
		base.Start();
	}
	void Update() 
	{
		base.Update();
	}
	#endregion
}
}
