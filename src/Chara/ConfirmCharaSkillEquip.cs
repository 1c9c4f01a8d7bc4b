/*
 * Confirms equipping a skill item into one of a character's learned-skill slots, showing the
 * slot's current skill beside the skill the item would set. Open finds the slot by its managed id,
 * fills both sides and binds the equip button to the ids it was given. The button starts a request
 * that waits for the server and then for an asset load, before refreshing the CharaSkill parent
 * and closing. _isLoading blocks a second request while one is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Chara
{
public class ConfirmCharaSkillEquip : ConfirmBase
{
	[SerializeField] GameObject _obj_skill_update;
	[SerializeField] GameObject _obj_limit_over_after;
	[SerializeField] ButtonAction _button_equip_after;
	
	[Header("装備中")]
	[SerializeField] GameObject _obj_none_before;
	[SerializeField] GameObject _obj_set_before;
	[SerializeField] SkillRarityEmblem _skill_rarity_emblem_before;
	[SerializeField] TextUnit _text_skill_name_before;
	[SerializeField] TextUnit _text_skill_cost_before;
	
	[Header("上書き")]
	[SerializeField] SkillRarityEmblem _skill_rarity_emblem_after;
	[SerializeField] TextUnit _text_skill_name_after;
	[SerializeField] TextUnit _text_skill_cost_after;

	private CharaSkill _parent;
	
	private bool _isLoading;
	private HttpLoader _http_loader = new HttpLoader();
	
	public void Init(CharaSkill a_parent)
	{
		_parent = a_parent;
		
		Off();
	}
	
	public void Open(int a_man_id, int a_skill_man_id, ItemManager.ItemData a_item_data)
	{
		StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(a_man_id);
		
		SkillData lern_data = null;
		// Finds the learned skill whose _man_id matches. If none matches, the before side and the
		// update marker keep their earlier state.
		foreach(var skill_data in chara_data._lern_skill){
			if(skill_data._man_id == a_skill_man_id){
				lern_data = skill_data;
				break;
			}
		}
		if(lern_data != null){
			// A _skill_id of -1 is treated as an empty slot: the none panel shows and the update
			// marker is hidden.
			if(lern_data._skill_id == -1){
				_obj_none_before.SetActive(true);
				_obj_set_before.SetActive(false);
				_obj_skill_update.SetActive(false);
			}else{
				_obj_none_before.SetActive(false);
				_obj_set_before.SetActive(true);
				
				_skill_rarity_emblem_before.SetType(lern_data, true, SkillRarityEmblem.ICON_TYPE.SMALL);
				_text_skill_name_before.SetText(lern_data._skill_name);
				if(lern_data.IsActive){
					_text_skill_cost_before.gameObject.SetActive(true);
					_text_skill_cost_before.SetText(lern_data.ActiveData.GetCostStr());
				}else{
					_text_skill_cost_before.gameObject.SetActive(false);
				}
				
				_obj_skill_update.SetActive(true);
			}
		}
		
		// The new skill is looked up by using the item's _effect value as a skill id.
		SkillData new_skill_data = GameLib.GameMgr.GetInstance().GetSkillData(a_item_data._effect);
		
		_skill_rarity_emblem_after.SetType(new_skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL);
		_text_skill_name_after.SetText(new_skill_data._skill_name);
		if(new_skill_data.IsActive){
			_text_skill_cost_after.gameObject.SetActive(true);
			_text_skill_cost_after.SetText(new_skill_data.ActiveData.GetCostStr());
		}else{
			_text_skill_cost_after.gameObject.SetActive(false);
		}
		
		bool over_flg = false;
		_obj_limit_over_after.SetActive(over_flg);
		_button_equip_after.SetDecisionState(ButtonAction.State.NONE);
		// The closure captures this Open's ids, so the button equips with the values from the
		// latest Open.
		_button_equip_after.SetActionFunction(() => {
			ExeSkillEquip(a_man_id, a_skill_man_id, a_item_data._item_id);
		});
		
		On();
	}
	
	public void ExeSkillEquip(int a_man_id, int a_skill_man_id, int a_item_id)
	{
		if(!_isLoading){
			var chara_data = GameLib.GameMgr.GetInstance().GetCharaData(a_man_id);
			
			GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);
			// The server gets the character's _chara_id, while the managed id is kept for
			// refreshing the parent afterwards.
			StartCoroutine(ExeSkillEquipCoroutine(a_man_id, chara_data._chara_id, a_skill_man_id, a_item_id));
		}
	}
	
	private IEnumerator ExeSkillEquipCoroutine(int a_chara_man_id, int a_chara_id, int a_skill_man_id, int a_item_id)
	{
		_isLoading = true;
		
		_http_loader.Startup();
		var p = new Dictionary<string, object>(){
			{ "chara_id", a_chara_id },
			{ "skill_man_id", a_skill_man_id },
			{ "item_id", a_item_id },
		};
		_http_loader.AddRequest("exe_chara_skill_equip", Common.GetWebServerURL("web/chara/exe_chara_skill_equip.php"), p, HttpRequest2.SIMPLE_MODE.NONE, true);
		_http_loader.StartRequest();
		
		while(!_http_loader.IsCmpAll()){
			yield return 0;
		}
				
		// Also waits until the asset load under this label reports done before the parent is
		// refreshed.
		while(!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset("CharaSkillEquip")){
			yield return 0;
		}
		
		_parent.UpdateData(a_chara_man_id);
		_parent.SetStatus();
		
		Off();
		GameLib.GameMgr.GetInstance().EndIndicatorPanel();
		
		// The flag is cleared only after the popup closes and the indicator ends, so the next open
		// can start a new request.
		_isLoading = false;
	}

	#region ---[MonoBehaviour]---
	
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
