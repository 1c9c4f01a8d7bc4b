/*
 * Selects one tab out of a list, switching it on and the others off; OnValidate reapplies the
 * serialized index in the editor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
// ゲーム用Tabボタン.
public class TabControl : MonoBehaviour
{
	private List<ScrollControlButton> _tab_button_list = null;

	[SerializeField] private List<TabUnit> _tab_list = new List<TabUnit>();
	[SerializeField] private int _select_index = -1;
	private void OnValidate()
	{
		ChangeTab(_select_index);
	}
	public void ChangeTab(int a_index)
	{
		// An out-of-range index leaves the current selection unchanged.
		if (a_index < 0 || a_index >= _tab_list.Count)
		{
			// 設定値が狂っています.
			return;
		}
		_select_index = a_index;
		for (int i = 0; i < _tab_list.Count; i++)
		{
			if (_tab_list[i] != null)
			{
				var button = _tab_list[i].GetButton();
				if (button != null)
				{
					button.SetPlaySe("se_0050");
				}

				if (i == _select_index)
				{
					_tab_list[i].TabOn();
				}
				else
				{
					_tab_list[i].TabOff();
				}
			}
		}
	}

	public void SetTab(int a_index)
	{

		// The button list is built once from the tabs and then reused, and an index outside it
		// throws from the List indexer.
		if (_tab_button_list == null)
		{
			_tab_button_list = new List<ScrollControlButton>();
			foreach (var tab in _tab_list)
			{
				ScrollControlButton btn = tab.GetButton();
				_tab_button_list.Add(btn);
			}
		}

		_tab_button_list[a_index].Action();
	}

	public int getTabIndex()
	{
		return _select_index;
	}
}
