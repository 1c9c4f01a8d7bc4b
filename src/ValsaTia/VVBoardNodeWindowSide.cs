/*
 * Renders one side of the node window. Init wires the locked, unlocked and released sub-panels and
 * the close button. SetData first picks the sub-panel that matches the node state, then builds the
 * head reward's icon, category text and description. Non-character rewards take their icon from
 * the sprite array passed in by the window, matched by name, while character rewards load a
 * per-character icon instead. Init must run before SetData because the category lookup and the
 * close button use the manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using GameLib;
using Adv;

namespace ValsaTia
{
	public class VVBoardNodeWindowSide : MonoBehaviour {
		[SerializeField]
		UnityEngine.GameObject _spriteObj = null;
		[SerializeField]
		UnityEngine.GameObject _charaIconSpriteObj = null;
		[SerializeField]
		UnityEngine.SpriteRenderer _charaIconSpriteRenderer = null;

		[SerializeField]
		TextUnit _category = null;

		[SerializeField]
		TextUnit _explain = null;

		[SerializeField]
		TextUnit _cotegoryText = null;

		[SerializeField]
		TextUnit _titleText = null;

		[SerializeField]
		ButtonAction _closeBtn = null;

		[SerializeField]
		VVBoardNodeWindowSideReleased _release = null;
		[SerializeField]
		VVBoardNodeWindowSideLocked _lock = null;
		[SerializeField]
		VVBoardNodeWindowSideUnlocked _unlock = null;

		[SerializeField]
		UnityEngine.GameObject _unreleaseObj = null;
		ValsaTiaManager _manager;

		public void Init(ValsaTiaManager manager)
		{
			_lock.Init(manager);
			_unlock.Init(manager);
			_release.Init(manager);
			_manager = manager;

			_closeBtn.AddActionFunction2((aBtn) => {
				_manager.HideNodeInfoWindow();
			});
		}

		public void SetData(CharaGraph.NodeInfo nodeInfo, UnityEngine.Object[] _spriteAry)
		{
			var state = nodeInfo.State;
			// An UNLOCKED node that cannot be charged shows only the unreleased object, and no
			// sub-panel receives data. A state other than these three leaves the objects as they
			// were.
			switch (state) {
			case CharaGraph.NodeState.LOCKED:
				_lock.gameObject.SetActive(true);
				_release.gameObject.SetActive(false);
				_unlock.gameObject.SetActive(false);
				_unreleaseObj.SetActive(false);
				_lock.SetData(nodeInfo);
				break;
			case CharaGraph.NodeState.UNLOCKED:
				if (nodeInfo.canChargeNode()) {
					_lock.gameObject.SetActive(false);
					_release.gameObject.SetActive(false);
					_unlock.gameObject.SetActive(true);
					_unreleaseObj.SetActive(false);
					_unlock.SetData(nodeInfo);
				} else {
					_lock.gameObject.SetActive(false);
					_release.gameObject.SetActive(false);
					_unlock.gameObject.SetActive(false);
					_unreleaseObj.SetActive(true);
				}
				break;
			case CharaGraph.NodeState.RELEASED:
				_lock.gameObject.SetActive(false);
				_release.gameObject.SetActive(true);
				_unlock.gameObject.SetActive(false);
				_unreleaseObj.SetActive(false);
				_release.SetData(nodeInfo);
				break;
			}

			var headItemData = nodeInfo.HeadItemData;
			if(headItemData != null)
			{
				// spriteKey stays empty for character rewards and unknown types, which later skips
				// the icon lookup. For unknown types, explain keeps the placeholder text.
				string spriteKey = string.Empty;
				string itemKey = _manager.GetItemCategory(headItemData._type);
				string explain = "説明";
				// The count gets thousands separators; 12345 becomes '12,345' where the culture
				// uses commas.
				string num = string.Format("{0:#,0}", headItemData._num);
				if (headItemData._type == ObjectManager.OBJECT_TYPE_ITEM)
				{
					if (ItemManager.IsPositionChangeItem((int)headItemData._id))
					{
						spriteKey = "position";
					}
					else
					{
						spriteKey = "other";
					}
					ItemManager.ItemData essenseData = ItemManager.GetItemData((int)headItemData._id);
					explain = essenseData._item_name + " ×" + num;
				}
				else if (headItemData._type == ObjectManager.OBJECT_TYPE_G)
				{
					spriteKey = "gold";
					ItemManager.ItemData essenseData = ItemManager.GetItemData(4);
					explain = essenseData._item_name + " ×" + num;
				}
				else if (headItemData._type == ObjectManager.OBJECT_TYPE_VC)
				{
					spriteKey = "heart";
					ItemManager.ItemData essenseData = ItemManager.GetItemData(1);
					explain = essenseData._item_name + " ×" + num;
				}
				else if (headItemData._type == ObjectManager.OBJECT_TYPE_ADV)
				{
					// Story rewards use _extra as the episode number in both the key and the text.
					// For example, 3 gives the key 'story_03' and text that starts '第3話＠' before
					// the scenario title.
					spriteKey = string.Format("story_{0:D2}", headItemData._extra);
					var scenarioInfo = GameMgr.GetInstance().GetScenarioInfo(headItemData._id.ToString());
					explain = "第" + headItemData._extra.ToString() + "話＠" + scenarioInfo._title;
				}
				else if (headItemData._type == ObjectManager.OBJECT_TYPE_CHARA_ITEM)
				{
					if (ItemManager.IsPositionChangeItem((int)headItemData._id))
					{
						spriteKey = "position";
					}
					else
					{
						spriteKey = "parts";
					}
					ItemManager.ItemData essenseData = ItemManager.GetItemData((int)headItemData._id);
					explain = essenseData._item_name + " ×" + num;
				}
				else if (headItemData._type == ObjectManager.OBJECT_TYPE_CHARA_BOARD_PARAM)
				{
					spriteKey = "staminaplus";
					explain = "スタミナ ＋" + num;
				}
				else if (headItemData._type == ObjectManager.OBJECT_TYPE_RENTAL_POINT)
				{
					spriteKey = "rental";
					ItemManager.ItemData essenseData = ItemManager.GetItemData(13);
					explain = essenseData._item_name + " ×" + num;
				}
				else if (headItemData._type == ObjectManager.OBJECT_TYPE_CHARA)
				{
					// The id is split into chara_id, pose and costume parts. These select the
					// master data for the name and the appearance data for the costume line.
					var decoda = StdChara.CharaFormat((int)headItemData._id);
					GameLib.CharaMasterData charaMaster = GameLib.GameMgr.GetInstance().GetCharaMasterData(decoda["chara_id"]);
					StdChara.AppearanceData aData = GameLib.GameMgr.GetInstance().GetAppearanceData(decoda["chara_id"], decoda["pose"], decoda["costume"]);
					int rarity = headItemData._extra;
					if (rarity <= 0)
					{
						rarity = 2;
					}
					explain = charaMaster._name + System.Environment.NewLine + "衣装：" + aData._name;
				}
				if (headItemData._type == ObjectManager.OBJECT_TYPE_CHARA)
				{
					this._spriteObj.SetActive(false);
					this._charaIconSpriteObj.SetActive(true);

					// The previous icon is a copy instantiated below by this code, so it is
					// destroyed before being replaced. Without this step, each redisplay would
					// leave a sprite copy behind.
					if (this._charaIconSpriteRenderer.sprite != null)
					{
						UnityEngine.Object.Destroy(this._charaIconSpriteRenderer.sprite);
						this._charaIconSpriteRenderer.sprite = null;
					}

					var decoda = StdChara.CharaFormat((int)headItemData._id);
					var gmgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
					UnityEngine.Sprite sp = gmgr.Load2_chara_icon<UnityEngine.Sprite>(decoda["chara_id"], decoda["pose"], decoda["costume"]);
					// A copy is assigned rather than the loaded asset, so the Destroy above
					// removes only this copy.
					UnityEngine.Sprite icon = UnityEngine.Object.Instantiate<UnityEngine.Sprite>(sp);
					this._charaIconSpriteRenderer.sprite = icon;
				}
				else
				{
					this._spriteObj.SetActive(true);
					this._charaIconSpriteObj.SetActive(false);

					SpriteRenderer spriteRenderer = this._spriteObj.GetComponent<SpriteRenderer>();
					// With an empty key, the renderer keeps its previous sprite. With a key such
					// as 'icon_gold', the array is searched in order, and if nothing matches the
					// sprite is set to null.
					if (string.IsNullOrEmpty(spriteKey) == false)
					{
						spriteKey = "icon_" + spriteKey;
						Sprite sprite = null;
						for (int i = 0; i < _spriteAry.Length; i++)
						{
							if (_spriteAry[i].name == spriteKey)
							{
								sprite = UnityEngine.Object.Instantiate(_spriteAry[i]) as Sprite;
								break;
							}
						}

						spriteRenderer.sprite = sprite;
					}
				}
				// The text is written only when the node has head item data; otherwise the
				// previous node's category and description stay on screen.
				_category.SetText(itemKey);
				_explain.SetText2(explain);
			}
		}
	}
}
