/*
 * Fills the released-node panel. A story reward shows the scenario button, plus a new icon while
 * the user's record for that story is unread; any other reward shows the free object instead. The
 * button passes the stored node and scenario id to the manager, so it uses whatever SetData stored
 * last.
 */
using UnityEngine;

namespace ValsaTia
{
	public class VVBoardNodeWindowSideReleased : MonoBehaviour {
		[SerializeField]
		UnityEngine.GameObject _freeObj = null;

		[SerializeField]
		UnityEngine.GameObject _scenarioObj = null;

		[SerializeField]
		UnityEngine.GameObject _scenarioNewIcon = null;

		[SerializeField]
		ButtonAction _scenarioBtn = null;

		ValsaTiaManager _manager;

		CharaGraph.NodeInfo _nodeInfo;

		string _scenarioId = string.Empty;

		public void Init(ValsaTiaManager manager)
		{
			_manager = manager;

			_scenarioBtn.AddActionFunction2((aBtn) => {
				_manager.ToAdvScene(_nodeInfo, _scenarioId);
			});
		}

		public void SetData(CharaGraph.NodeInfo nodeInfo)
		{
			var itemData = nodeInfo.HeadItemData;
			if(itemData != null)
			{
				if (itemData._type == ObjectManager.OBJECT_TYPE_ADV)
				{
					_scenarioObj.SetActive(true);
					_scenarioBtn.gameObject.SetActive(true);
					_freeObj.SetActive(false);
					_scenarioId = itemData._id.ToString();

					var info = _manager.GetUserAdvInfo(_scenarioId);
					// A missing user record hides the new icon, the same as a record that has been
					// read.
					if (info != null && info._readFlg == false)
					{
						_scenarioNewIcon.SetActive(true);
					}
					else
					{
						_scenarioNewIcon.SetActive(false);
					}
				}
				else
				{
					_scenarioObj.SetActive(false);
					_scenarioBtn.gameObject.SetActive(false);
					_freeObj.SetActive(true);
				}
			}
			else
			{
				Common.Log2("node have no item", Common.LOGTYPE.ERROR);
			}

			_nodeInfo = nodeInfo;
		}
	}
}
