/*
 * Shows why a node is still locked by taking the node's first condition number and displaying the
 * manager's explanation text for it.
 */
using UnityEngine;

namespace ValsaTia
{
	public class VVBoardNodeWindowSideLocked : MonoBehaviour {
		[SerializeField]
		TextUnit _unlockText = null;

		ValsaTiaManager _manager;

		public void Init(ValsaTiaManager manager)
		{
			_manager = manager;
		}

		public void SetData(CharaGraph.NodeInfo nodeInfo)
		{
			int conditionNum  = nodeInfo.GetConditionNumber(0);
			string text = _manager.GetConditionUnlockExplain(conditionNum);

			_unlockText.SetText2(text);
		}
	}
}
