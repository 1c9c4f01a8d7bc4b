/*
 * One item row in the favor dialog. Init stores the item id and the parent, wires the button to
 * set the parent's use_item_id and switch it to the USE_ITEM state, creates the icon on the first
 * call, and fills in the name, held count and effect value. UpdateData rewrites only the name and
 * count, so it can be called after the held count changes.
 */
using UnityEngine;

namespace Chara
{
	public class CharaFavorItemUnit : MonoBehaviour
	{
		[SerializeField] private GameObject _obj_icon;
		private ObjectIcon _icon;
		[SerializeField] private ButtonAction _button;
		[SerializeField] private TextUnit _text_name;
		[SerializeField] private TextUnit _text_convert;
		private int _item_id;
		private ConfirmCharaFavor _parent;

		public void Init(int a_item_id, ConfirmCharaFavor a_parent)
		{
			_item_id = a_item_id;
			_parent = a_parent;

			_button.SetDecisionState(ButtonAction.State.NONE);
			_button.SetActionFunction(() =>
			{
				_parent.use_item_id = _item_id;
				_parent.Change(ConfirmCharaFavor.STATE.USE_ITEM);
			});

			//アイコン
			if (_icon == null)
			{
				// The icon is created only while _icon is null, so calling Init again on the same
				// row reuses it.
				GameObject icon_obj = Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
				icon_obj.transform.parent = _obj_icon.transform;
				icon_obj.transform.localPosition = Vector3.zero;
				icon_obj.transform.localScale = Vector3.one;
				_icon = icon_obj.GetComponent<ObjectIcon>();

				_icon.SetLayer("ConfirmList", "front", 50);
			}

			ItemManager.ItemData item_data = ItemManager.GetItemData(_item_id);
			int num = UserItemHolder.GetInstance().GetItemNum(_item_id.ToString());
			_icon.SetIcon(item_data, ObjectIcon.SIZE.SIZE_120, ObjectIcon.FRAME.NOT_TOUCH);
			_text_name.SetText(item_data._item_name + "×" + num);
			_text_convert.SetText("(衣装P+" + item_data._effect + ")");
			UpdateData();
		}

		public void UpdateData()
		{
			ItemManager.ItemData item_data = ItemManager.GetItemData(_item_id);
			int num = UserItemHolder.GetInstance().GetItemNum(_item_id.ToString());
			_text_name.SetText(item_data._item_name + "×" + num);
		}
	}
}
