/*
 * Shows a node's details in one of two side panels. Init passes the manager to both sides and
 * loads every sprite under the board icon folder once. SetData then activates the left or right
 * side and hands it the node along with that shared sprite array. Init must run before SetData,
 * since the sprite array is null until then.
 */
using System;
using System.Collections.Generic;

namespace ValsaTia
{
	public class VVBoardNodeWindow : UnityEngine.MonoBehaviour {
		[UnityEngine.SerializeField]
		UnityEngine.SpriteRenderer _sprite = null;

		[UnityEngine.SerializeField]
		TextUnit _category;
		
		[UnityEngine.SerializeField]
		TextUnit _explain;

		[UnityEngine.SerializeField]
		VVBoardNodeWindowSide _left = null;
		[UnityEngine.SerializeField]
		VVBoardNodeWindowSide _right = null;

		ValsaTiaManager _manager = null;
		List<long> _scenarioIdList = null;

		CharaGraph.NodeInfo _nodeInfo;

		Dictionary<string,UnityEngine.Object> _dict = null;
		UnityEngine.Object[] _spriteAry;

		public void Init(ValsaTiaManager manager, List<long> scenarioIdList)
		{
			_manager = manager;
			_scenarioIdList = scenarioIdList;

			_left.Init(manager);
			_right.Init(manager);

			_spriteAry = UnityEngine.Resources.LoadAll("Texture/Valsatia/vividbord_icon",typeof(UnityEngine.Sprite));
		}

		public void SetData(CharaGraph.NodeInfo nodeInfo, bool isLeft)
		{
			if(isLeft)
			{
				_left.gameObject.SetActive(true);
				_right.gameObject.SetActive(false);
				_left.SetData(nodeInfo, _spriteAry);
			}
			else
			{
				_left.gameObject.SetActive(false);
				_right.gameObject.SetActive(true);
				_right.SetData(nodeInfo, _spriteAry);
			}
		}
	}
}
