/*
 * Result dialog for a skill mix. Init shows only the state object for the given grade and plays
 * its animation. It uses the two-line layout for GOOD and EXCELLENT and the single layout
 * otherwise. It then sets the skill name and, when a bonus item was granted, the item's name,
 * count and icon. IsEndAnim lets a caller poll until the grade animation has finished.
 */
using System;
using UnityEngine;

public class SkillMixerDialogResult : ConfirmBase
{
	public enum SuccessState
	{
		FAILURE,
		SUCCESS,
		GOOD,
		EXCELLENT
	}

	[SerializeField]
	private GameObject[] _success_state_obj;

	[SerializeField]
	private TextUnit _skill_name_text;

	[SerializeField]
	private TextUnit _item_name_text;

	[SerializeField]
	private GameObject _item_icon;

	[SerializeField]
	private TextUnit _skill_name_single_text;

	[SerializeField]
	private TextUnit _item_name_single_text;

	[SerializeField]
	private GameObject _item_single_icon;

	[SerializeField]
	private GameObject[] _greater_success;

	[SerializeField]
	private GameObject _normal_success;

	[SerializeField]
	private GameObject _failed_success;

	[SerializeField]
	private ButtonAction _ok_btn;

	/// <summary>
	/// Indexed by SuccessState value; GOOD and EXCELLENT share the same clip.
	/// </summary>
	private readonly string[] anim_name = new string[4]
	{
		"failed",
		"success",
		"greatest_success",
		"greatest_success"
	};

	public void Init(SuccessState success_state, string skill_name_str, int omake_item_id, int omake_item_num)
	{
		// Assumes _success_state_obj is indexed by SuccessState value, so exactly the matching
		// object stays active.
		for (int i = 0; i < _success_state_obj.Length; i++)
		{
			bool flag = i == (int)success_state;
			_success_state_obj[i].SetActive(flag);
			if (flag)
			{
				AnimStart((SuccessState)i);
			}
		}
		TextUnit textUnit;
		TextUnit textUnit2;
		GameObject gameObject;
		// Relies on the enum order, so both GOOD and EXCELLENT take this branch.
		if (success_state >= SuccessState.GOOD)
		{
			textUnit = _skill_name_text;
			textUnit2 = _item_name_text;
			gameObject = _item_icon;
			for (int j = 0; j < _greater_success.Length; j++)
			{
				_greater_success[j].SetActive(true);
			}
			_normal_success.SetActive(false);
			_failed_success.SetActive(false);
		}
		else
		{
			textUnit = _skill_name_single_text;
			textUnit2 = _item_name_single_text;
			gameObject = _item_single_icon;
			for (int k = 0; k < _greater_success.Length; k++)
			{
				_greater_success[k].SetActive(false);
			}
			// In the single layout, only SUCCESS shows the normal banner; FAILURE shows the failed
			// one.
			if (success_state == SuccessState.SUCCESS)
			{
				_normal_success.SetActive(true);
				_failed_success.SetActive(false);
			}
			else
			{
				_normal_success.SetActive(false);
				_failed_success.SetActive(true);
			}
		}
		textUnit.SetText(skill_name_str);
		string str = string.Empty;
		// With a count of 3, the label reads the item name followed by " ×3". A count of 0 or less
		// hides the label and leaves the icon as it was.
		if (omake_item_num > 0)
		{
			ItemManager.ItemData itemData = ItemManager.GetItemData(omake_item_id);
			str = itemData._item_name + " ×" + omake_item_num;
			(gameObject.GetComponent<Renderer>() as SpriteRenderer).sprite = SpriteManager.SetSprite(Resource.GetPath(Resource.Type.Item, Resource.Kind.Icon, omake_item_id), 0);
			textUnit2.gameObject.SetActive(true);
			textUnit2.SetText(str);
		}
		else
		{
			textUnit2.gameObject.SetActive(false);
		}
		_ok_btn.SetActionFunction(delegate
		{
			Off();
		});
	}

	public void AnimStart(SuccessState success_state)
	{
		_success_state_obj[(int)success_state].SetActive(true);
		Animator component = _success_state_obj[(int)success_state].GetComponent<Animator>();
		// Plays the named state from the start on layer 0.
		component.Play(anim_name[(int)success_state], 0);
	}

	/// <summary>
	/// normalizedTime reaches 1 at the end of the first play-through of the current state on layer
	/// 0 and keeps growing on looping clips, hence &gt;= rather than ==.
	/// </summary>
	public bool IsEndAnim(SuccessState success_state)
	{
		Animator component = _success_state_obj[(int)success_state].GetComponent<Animator>();
		return component.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f;
	}
}
