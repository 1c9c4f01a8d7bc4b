/*
 * Shows one giftable item as a list row: its icon, its description, its name with the owned count,
 * and a use button or a disabled button. Init builds the icon on the first call only, wires the
 * use button and, when a character id is given, calls UpdateData. UpdateData works out the count
 * and runs IsUse, which decides which button is shown. The button callback reads _num and
 * _object_param when it is tapped, so it uses whatever the latest UpdateData stored.
 */
using UnityEngine;

namespace Chara
{
	public class CharaItemUnit : MonoBehaviour {
		[SerializeField] private GameObject		_obj_icon		= null;
		[SerializeField] private TextUnit		_text_name		= null;
		[SerializeField] private TextUnit		_text_item_text	= null;
		[SerializeField] private ButtonAction	_button_none	= null;
		[SerializeField] private ButtonAction	_button_use		= null;		// おくる

		/// <summary>
		/// Created lazily in Init and kept for the unit's lifetime, so repeated Init calls only
		/// re-skin the same icon.
		/// </summary>
		private ObjectIcon	_icon;			// アイテムのアイコン
		/// <summary>
		/// Holds a TutorialCharaManager when the tutorial flag is set and a CharaPresent otherwise;
		/// the use callback and IsUse cast it to one of these.
		/// </summary>
		private object		_object_param;	// アイテムをクリックした時に渡すパラメータ
		/// <summary>
		/// Count last shown by UpdateData; -1 until UpdateData runs, and passed to the confirm
		/// dialog when the button is tapped.
		/// </summary>
		private int			_num = -1;
		/// <summary>
		/// Chosen per Init call; decides which of the two confirm paths the use button takes.
		/// </summary>
		private bool		_tutorial_flg;
		/// <summary>
		/// Set only in UpdateData's fallback branch; when true, the name gets the highlighted
		/// prefix.
		/// </summary>
		private bool		_chara_item;

		// -------------------------------------------------------
		// 初期化.
		// a_item_data	… アイテム名やアイコンを設定するのに必要なアイテムデータ
		// a_man_id		… 選手ID
		public void Init(ItemManager.ItemData a_item_data, int a_man_id, object a_object_param, bool a_tutorial_flg = false)
		{
			_object_param		= a_object_param;
			_tutorial_flg		= a_tutorial_flg;

			// アイコン
			if(_icon == null)
			{
				// The prefab is parented under _obj_icon and reset to its local origin so it sits
				// inside the row's icon slot.
				GameObject icon = Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
				icon.transform.parent			= _obj_icon.transform;
				icon.transform.localPosition	= Vector3.zero;

				_icon = icon.GetComponent<ObjectIcon>();

				_icon.SetLayer("List", "middle", 30);
			}
			_icon.SetIcon(a_item_data, ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH);

			// アイテム説明
			_text_item_text.SetText(a_item_data._item_text, 18, false);

			_button_use.SetDecisionState(ButtonAction.State.NONE);
			// The delegate captures a_item_data but reads StdChara._man_id and _num only when
			// tapped, so it follows later count changes for the same item.
			_button_use.AddActionFunction(delegate(){
				if(_tutorial_flg == true)
				{
					(_object_param as TutorialCharaManager).OpenConfirmCharaPresent();
				}
				else
				{
					(_object_param as CharaPresent).GetConfirmCharaPresent().Open(StdChara._man_id, a_item_data._item_id, _object_param as CharaPresent, null, _num);
				}
			});

// キャラが指定されている場合は更新する
if(a_man_id != -1)
{
	// Skipped when a_man_id is -1, which leaves the name and buttons untouched until the caller
	// runs UpdateData itself.
	UpdateData(a_item_data, a_man_id);
}

		}

		// -------------------------------------------------------
		// データの更新.
		// a_item_data		… アイテム名やアイコンを設定するのに必要なアイテムデータ
		// a_chara_data		… 所持数の取得に必要なキャラデータ
		public void UpdateData(ItemManager.ItemData a_item_data, int a_man_id)
		{
			// Resolves the character record by id and passes -1 as the count, which forces a
			// lookup in the overload below.
			UpdateData(a_item_data, GameLib.GameMgr.GetInstance().GetCharaData(a_man_id));
		}
		public void UpdateData(ItemManager.ItemData a_item_data, StdChara.CharaDataEx a_chara_data, int a_item_num = -1)
		{
			// A count of -1 means "look it up". The user's shared stock is read first, and only a
			// zero or negative result falls back to the character's own stock. Example: shared
			// stock 0 with 3 held by the character gives 3, and the item is marked character-only.
			if(a_item_num == -1)
			{
				a_item_num = Singleton<UserItemHolder>.GetInstance().GetItemNum(a_item_data._item_id.ToString());
				if(a_item_num <= 0)
				{
					a_item_num = Singleton<CharaItemHolder>.GetInstance().GetItemNum(a_chara_data._chara_id, a_item_data._item_id.ToString());
					_chara_item = (0 < a_item_num);
				}
			}
			_num = a_item_num;

			// アイテム名・所持数
			string name = a_item_data._item_name + " ×" + _num.ToString("#,0");
			if(_chara_item == true) name = "<color=#FF9999>[専用]</color>" + name;
			_text_name.SetText(name);

			// 使用ボタン
			if(IsUse(a_item_data, a_chara_data) == true)
			{
				_button_none.gameObject.SetActive(false);
				_button_use.gameObject.SetActive(true);
			}
			else
			{
				_button_none.gameObject.SetActive(true);
				_button_use.gameObject.SetActive(false);
			}
		}

		// -------------------------------------------------------
		// アイテムが使用できるかどうか判定.
		private bool IsUse(ItemManager.ItemData a_item_data, StdChara.CharaDataEx a_chara_data)
		{
			// ItemManager.GetUseNum decides from the item, the character and _num; zero or less
			// always disables the button.
			if(ItemManager.GetUseNum(a_item_data, a_chara_data, _num) <= 0)
			{
				return false;
			}

			// Item id 14 is usable only when CharaPresent.IsRarityFragment is set, a flag
			// CharaManager fills from the get_chara response.
			if(a_item_data._item_id == 14)
			{
				return (_object_param as CharaPresent).IsRarityFragment;
			}

			return true;
		}
	}
}
