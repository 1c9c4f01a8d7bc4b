/*
 * Dialog that lets the player pick a sort order for mixer skills and reports it back. Init lights
 * the button that matches the starting sort. It wires the decide button to sort the dictionary
 * values and pass both the sort and the resulting order to the callback. It then sends one result
 * straight away and hides the dialog. Each sort button calls SetSort when pressed, and the close
 * button rolls back to the sort recorded when the dialog was enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SkillMixer
{
	public class SkillMixerDialogSort : ConfirmBase
	{
		/// <summary>
		/// Receives the chosen sort and the ordering returned by SkillMixerSort.SortData.
		/// </summary>
		public delegate void DelegateFuncSort(SkillMixerSort.SORT a_sort, int[] a_sort_resut);

		protected DelegateFuncSort _action;

		[SerializeField]
		private SkillMixerDialogSortBtn[] _sort_list;

		[SerializeField]
		private ButtonAction _button;

		private SkillMixerSort.SORT _sort_now;

		private SkillMixerSort.SORT _sort_init;

		private Dictionary<int, MixerSkillData> _mixer_skill_data_dic;

		public void Init(SkillMixerSort.SORT a_sort, DelegateFuncSort a_action, Dictionary<int, MixerSkillData> a_mixer_skill_data_dic)
		{
			_action = a_action;
			_mixer_skill_data_dic = a_mixer_skill_data_dic;
			SkillMixerDialogSortBtn[] sort_list = _sort_list;
			foreach (SkillMixerDialogSortBtn skillMixerDialogSortBtn in sort_list)
			{
				skillMixerDialogSortBtn.SetDecisionState(ButtonAction.State.NONE);
				// _sort_now changes only when some button carries a_sort in either direction;
				// otherwise the previous value stays.
				if (skillMixerDialogSortBtn.GetSortAsc() == a_sort)
				{
					skillMixerDialogSortBtn.SetSortState(SkillMixerDialogSortBtn.SORT_STATE.ON, SkillMixerDialogSortBtn.ORDER_STATE.ASC);
					_sort_now = a_sort;
				}
				else if (skillMixerDialogSortBtn.GetSortDesc() == a_sort)
				{
					skillMixerDialogSortBtn.SetSortState(SkillMixerDialogSortBtn.SORT_STATE.ON, SkillMixerDialogSortBtn.ORDER_STATE.DESC);
					_sort_now = a_sort;
				}
				else
				{
					skillMixerDialogSortBtn.SetSortState(SkillMixerDialogSortBtn.SORT_STATE.OFF);
				}
			}
			_button.SetDecisionState(ButtonAction.State.NONE);
			_button.SetActionFunction(delegate
			{
				if (_action != null)
				{
					int[] sort_result = SkillMixerSort.SortData(GetSort(), new List<MixerSkillData>(_mixer_skill_data_dic.Values));
					_action(GetSort(), sort_result);
				}
				Off();
			});
			// The callback fires once here, before the dialog is shown, so the caller gets an
			// initial ordering.
			int[] array = SkillMixerSort.SortData(GetSort(), new List<MixerSkillData>(_mixer_skill_data_dic.Values));
			_action(GetSort(), array);
			SetFunctionEnable(delegate
			{
				// Snapshot taken on enable so that closing without deciding can restore it.
				_sort_init = _sort_now;
			});
			SetFunctionCloseButton(delegate
			{
				SetSort(_sort_init);
			});
			Off();
		}

		public void SetSort(SkillMixerSort.SORT a_sort)
		{
			// Turns off the button that was active. The newly pressed button has already switched
			// itself on in its Action, and disabled buttons are left untouched.
			if (_sort_now != a_sort)
			{
				SkillMixerDialogSortBtn[] sort_list = _sort_list;
				foreach (SkillMixerDialogSortBtn skillMixerDialogSortBtn in sort_list)
				{
					if (skillMixerDialogSortBtn.GetSortState() != SkillMixerDialogSortBtn.SORT_STATE.DISABLE && _sort_now == skillMixerDialogSortBtn.GetSort())
					{
						skillMixerDialogSortBtn.SetSortState(SkillMixerDialogSortBtn.SORT_STATE.OFF);
					}
				}
				_sort_now = a_sort;
			}
		}

		public SkillMixerSort.SORT GetSort()
		{
			return _sort_now;
		}

		/// <summary>
		/// Unity calls these private message methods on this component, so each one forwards to
		/// ConfirmBase.
		/// </summary>
		private void Awake()
		{
			base.Awake();
		}

		private void Start()
		{
			base.Start();
		}

		private void Update()
		{
			base.Update();
		}
	}
}
