/*
 * Holds the serialized parts of one story list entry (appearance, title text, button, lock and new
 * icons) together with its item data. It defines no methods.
 */
using UnityEngine;

namespace ValsaTia
{
	public class VVBoardNodeWidnowAdvItemBehaviour : MonoBehaviour {
		[SerializeField]
		UnityEngine.GameObject _appearanceObj = null;

		[SerializeField]
		TextUnit _scenarioName = null;

		[SerializeField]
		ButtonAction _btn = null;

		[SerializeField]
		UnityEngine.GameObject _btnLock = null;

		[SerializeField]
		UnityEngine.GameObject _newIcon = null;

		ConfirmVVVPt _confirmVVVPt;

		ItemManager.ItemData _itemData;
	}
}
