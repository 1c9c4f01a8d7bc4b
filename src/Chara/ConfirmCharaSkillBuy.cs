/*
 * Runs a two-step purchase of a skill item for a CharaSkill screen. First comes a count picker
 * bounded by how many of the item the user holds, then a confirmation row with the price, then a
 * server request. Init wires both buttons and must come before Open; Open hides the effect, resets
 * the loading flag and shows the picker. After the request the parent's data is refreshed. On
 * success the popup plays an effect and closes when its animation ends; on error it closes and
 * asks the parent to show the server's message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Chara
{
public class ConfirmCharaSkillBuy : ConfirmBase
{
	[SerializeField] GameObject _obj_select_num;
	[SerializeField] GameObject _obj_select_skill;
	[SerializeField] SkillRarityEmblem _skill_rarity_select;
	[SerializeField] ButtonAction _button_select_num;
	[SerializeField] CharaSkillPlusMuinus _plus_minus;
	[SerializeField] GameObject _obj_buy_confirm;
	[SerializeField] GameObject[] _obj_buy_skill;
	[SerializeField] TextUnit _text_buy_total_price;
	[SerializeField] ButtonAction _button_buy;
	[SerializeField] GameObject _obj_effect;
	[SerializeField] AnimationCallback _anim_callback;
	
	private CharaSkill _parent;
	
	private SkillData _skill_data;
	private ItemManager.ItemData _item_data;
	
	private int _item_num;
	private int _max_num;

	private int _buy_num;
	
	private bool _isLoading;
	private HttpLoader _http_loader = new HttpLoader();
	
	public void Init(CharaSkill a_parent)
	{
		_parent = a_parent;
		
		_button_select_num.SetDecisionState(ButtonAction.State.NONE);
		_button_select_num.SetActionFunction(() => {
			ExeConfirm();
		});
		
		_button_buy.SetDecisionState(ButtonAction.State.NONE);
		_button_buy.SetActionFunction(() => {
			ExeBuy();
		});
		
		Stop();
		
		Off();
	}
	
	public void Open(SkillData a_skill_data)
	{
		_skill_data = a_skill_data;
		_skill_rarity_select.SetType(_skill_data, true, SkillRarityEmblem.ICON_TYPE.MIDDLE);
		Common.SetFindTextVal2(_obj_select_skill, "_dytext_item", _skill_data._skill_name);
		
		_item_data = ItemManager.GetItemData(_skill_data._item_id);
		
		// The upper bound is the user's held count of this item, looked up by its id as a string.
		_max_num = Singleton<UserItemHolder>.GetInstance().GetItemNum(_item_data._item_id.ToString());
		// The picker starts at 1 within the range 1 to _max_num, and each change passes the
		// converted value to UpdateNum.
		_plus_minus.Init(1, 1, _max_num, () => {
			var a_num = _plus_minus.GetConvert;
			UpdateNum(a_num);
		});
		
		_isLoading = false;
		
		Stop();
		
		_obj_select_num.SetActive(true);
		_obj_buy_confirm.SetActive(false);
		
		On();
	}
	
	public bool UpdateNum(int a_num)
	{
		// With nothing held it returns false and leaves _buy_num and the remaining-count text
		// unchanged.
		if(_max_num <= 0){
			return false;
		}
		// Clamps into 0.._max_num: with 3 held, a request for 5 becomes 3 and the text reads
		// (残：3→0).
		if(a_num > _max_num){
			a_num = _max_num;
		}
		if(a_num < 0){
			a_num = 0;
		}
		
		_buy_num = a_num;
		
		var num_str = "(残：" + _max_num + "→<color=#FFDD00>" + (_max_num - _buy_num) + "</color>)";
		Common.SetFindTextVal2(_obj_select_skill, "_dytext_item_num", num_str);
		
		return true;
	}
	
	public void Play(System.Action a_finish_callback = null)
	{
		// The callback is stored before the effect object is switched on, so it is in place when
		// the effect's animation finishes.
		_anim_callback.SetCallbackAnimationFinish(a_finish_callback);
		
		_obj_effect.SetActive(true);
		AudioManager.PlaySe("se_0107");
	}
	
	public void Stop()
	{
		_obj_effect.SetActive(false);
	}
	
	//=========================================================================================
	// obj_buy_confirm制御
	//=========================================================================================
	private void ExeConfirm()
	{
		_obj_select_num.SetActive(false);
		_obj_buy_confirm.SetActive(true);
		
		int gs_sum = 0;
		// Only the first row is filled and shown and every other row is hidden, so the total
		// equals that one row's price.
		for(int i = 0;i < _obj_buy_skill.Length;i++)
		{
			if(i == 0)
			{
				_obj_buy_skill[i].SetActive(true);
				
				{
					GameObject emblem_obj = Common.GetFindGameObj_formPath(_obj_buy_skill[i], "skill_rarity_emblem");
					if(emblem_obj != null){
						SkillRarityEmblem skill_rarity_emblem = emblem_obj.GetComponent<SkillRarityEmblem>();
						if(skill_rarity_emblem != null){
							skill_rarity_emblem.SetType(_skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL);
						}
					}
				}
				
				Common.SetFindTextVal2(_obj_buy_skill[i], "_dytext_item", _item_data._item_name + " × " + _buy_num);
				
				// The price is the per-item _g_ball times the count: 500 × 3 gives 1,500.
				int g_sum = _item_data._g_ball * _buy_num;
				Common.SetFindTextVal2(_obj_buy_skill[i], "_dytext_gold", g_sum.ToString("#,0"));
				
				gs_sum += g_sum;
			}else{
				_obj_buy_skill[i].SetActive(false);
			}
		}
		_text_buy_total_price.SetText(gs_sum.ToString(), 0, true);
	}
	
	//=========================================================================================
	// 購入処理
	//=========================================================================================
	private void ExeBuy()
	{
		// _isLoading drops repeat taps once the sale is sent, until the next Open.
		if(!_isLoading){
			GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);
			StartCoroutine(ExeBuyCoroutine());
		}
	}
	
	private IEnumerator ExeBuyCoroutine()
	{
		_isLoading = true;
		
		_http_loader.Startup();
		var p = new Dictionary<string, object>(){
			{ "item_id", _item_data._item_id },
			{ "num", _buy_num },
		};
		_http_loader.AddRequest("exe_chara_skill_buy", Common.GetWebServerURL("web/chara/exe_chara_skill_buy.php"), p, HttpRequest2.SIMPLE_MODE.NONE, true);
		_http_loader.StartRequest();
		
		while(!_http_loader.IsCmpAll()){
			yield return 0;
		}
		
		int error = 0;
		string error_msg = string.Empty;
		
		// The error code and message stay 0 and empty when the response lacks those keys; the key
		// names are used exactly as the server sends them.
		var ret_data = _http_loader.GetResponceData("exe_chara_skill_buy");
		if(ret_data.ContainsKey("error")){
			error = int.Parse(ret_data["error"].ToString());
		}
		if(ret_data.ContainsKey("error_messsage")){
			error_msg = ret_data["error_messsage"].ToString();
		}
		
		// The parent's data is refreshed with -1 whether or not the sale succeeded.
		_parent.UpdateData(-1);
		
		GameLib.GameMgr.GetInstance().EndIndicatorPanel();
		
		// Success plays the effect and closes when it finishes; failure closes at once and passes
		// the message to the parent.
		if(error == 0){
			Play(() => {
				Off();
			});
		}else{
			Off();
			_parent.OpenError(error_msg);
		}
	}

	#region ---[MonoBehaviour]---
	
	/// <summary>
	/// Each MonoBehaviour message forwards to ConfirmBase, since Unity calls these instead of the
	/// base ones.
	/// </summary>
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
