/*
 * Confirmation dialog shown before a skill mix. Init fills in the input skills, the result name,
 * the current and after-mix heart counts, the success rate and a prompt. It then shows either the
 * free or the paid mix button. When the hearts would go negative, it shows a no-hearts message and
 * a shop button instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillMixerDialogComposition : ConfirmBase
{
	[SerializeField]
	private TextUnit _use_heart_or_free_text;

	[SerializeField]
	private TextUnit _heart_num_text;

	[SerializeField]
	private TextUnit _after_use_heart_num_text;

	[SerializeField]
	private TextUnit _success_rate_text;

	[SerializeField]
	private SkillRarityEmblem[] _use_skill_icon;

	[SerializeField]
	private TextUnit[] _use_skill_name_text;

	[SerializeField]
	private TextUnit _get_skill_name_text;

	[SerializeField]
	private ButtonAction _mix_btn;

	[SerializeField]
	private ButtonAction _mix_btn_pay;

	[SerializeField]
	private TextUnit _no_heart_text;

	[SerializeField]
	private ButtonAction _shop_btn;

	private ButtonAction _use_mix_btn;

	public void Init(List<SkillData> use_skill_data, string get_skill_name, int use_heart_num, int free_num, float success_rate, ButtonAction.DelegateFunc func)
	{
		// Assumes use_skill_data has no more entries than the icon and name arrays.
		for (int i = 0; i < use_skill_data.Count; i++)
		{
			_use_skill_icon[i].SetType(use_skill_data[i], true, SkillRarityEmblem.ICON_TYPE.SMALL);
			_use_skill_name_text[i].SetText(use_skill_data[i]._skill_name);
		}
		_get_skill_name_text.SetText(get_skill_name);
		UserItemHolder instance = Singleton<UserItemHolder>.GetInstance();
		// The count of item "1" is what the dialog shows as the current heart total.
		int itemNum = instance.GetItemNum("1");
		_heart_num_text.SetText(Common.GetValueCommaStr(itemNum));
		int num = itemNum;
		// Hearts are deducted only when no free mixes remain, e.g. 3 hearts, a cost of 5 and 0
		// free mixes give -2.
		if (free_num <= 0)
		{
			num -= use_heart_num;
		}
		_after_use_heart_num_text.SetText(Common.GetValueCommaStr(num));
		string text;
		if (free_num > 0)
		{
			text = "今日は無料であと#回合成できます。スキルを合成しますか？";
			text = text.Replace("#", free_num.ToString());
		}
		else
		{
			text = "ビーナスハート#個を消費してスキルを合成しますか？";
			text = text.Replace("#", use_heart_num.ToString());
		}
		_use_heart_or_free_text.SetText(text);
		string rate_text = "#%";
		// One decimal place, e.g. 12.34 becomes "12.3%".
		rate_text = rate_text.Replace("#", $"{success_rate:f1}");
		_success_rate_text.SetText(rate_text);
		// Both buttons are hidden first, then only the chosen one is shown.
		_mix_btn.gameObject.SetActive(false);
		_mix_btn_pay.gameObject.SetActive(false);
		if (free_num <= 0)
		{
			_use_mix_btn = _mix_btn_pay;
		}
		else
		{
			_use_mix_btn = _mix_btn;
		}
		_use_mix_btn.gameObject.SetActive(true);
		bool flag = true;
		// Marks the button invalid when no free mix is left and the hearts cannot cover the cost.
		if (free_num == 0 && itemNum < use_heart_num)
		{
			flag = false;
		}
		_use_mix_btn._invalid_flg = !flag;
		_use_mix_btn.SetActionFunction(delegate
		{
			func();
			// Clearing the action after the first press stops a second press from running func
			// again.
			_use_mix_btn.SetActionFunction(null);
		});
		_shop_btn.SetActionFunction(delegate
		{
			FadeManager.Instance.LoadLevel("shop", 0.2f, -0.2f);
		});
		// A negative after-mix count, as in the -2 example, hides the prompt and button and offers
		// the shop instead.
		if (num >= 0)
		{
			_use_heart_or_free_text.gameObject.SetActive(true);
			_use_mix_btn.gameObject.SetActive(true);
			_no_heart_text.gameObject.SetActive(false);
			_shop_btn.gameObject.SetActive(false);
		}
		else
		{
			_use_heart_or_free_text.gameObject.SetActive(false);
			_use_mix_btn.gameObject.SetActive(false);
			_no_heart_text.gameObject.SetActive(true);
			_shop_btn.gameObject.SetActive(true);
		}
	}
}
