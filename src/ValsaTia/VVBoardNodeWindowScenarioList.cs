// system
using System.Collections.Generic;

// unity
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;


namespace ValsaTia
{
	public class VVBoardNodeWindowScenarioList : MonoBehaviour {
		ValsaTiaManager _manager;
		[SerializeField]
		ScrollControlList _scrollList = null;

		int _nowFavor = 0;
		int _nowVVVpt = 0;

		/// <summary>
		/// Starts true so the first Setup builds the list. SetDusty marks the list for a rebuild on
		/// the next Setup.
		/// </summary>
		bool _isDusty = true;

		public void Init(ValsaTiaManager manager)
		{
			_manager = manager;
		}

		public void Setup()
		{
			if(_isDusty)
			{
				List<string> list = _manager.GetScenarioIdList();
				_scrollList.RemoveObjectList();
				var obj = Resources.Load("Prefabs/ValsaTia/storyUnit");
				var gmgr = GameLib.GameMgr.GetInstance();

				// Each id gets one instantiated storyUnit prefab, appended at the current count
				// index. The old entries are cleared just above, so repeated rebuilds do not
				// stack.
				for (int i = list.Count, j = 0; j < i; ++j)
				{
					var scenarioInfo = gmgr.GetScenarioInfo(list[j].ToString());
					var data      = Instantiate(obj) as GameObject;
					VVBoardNodeWidnowAdvItemBehaviour advItem = data.GetComponent<VVBoardNodeWidnowAdvItemBehaviour>();
					_scrollList.SetObjectParam(ref data, _scrollList.GetNum());
					_scrollList.AddNum(data, -1f, -1f);
				}
				_isDusty = false;
			}
		}

		public void SetDusty()
		{
			_isDusty = true;
		}
	}
}
