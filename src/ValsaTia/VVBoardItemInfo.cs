/*
 * Fills one board's info panel from its master data. SetBoardInfo chooses which item button to
 * show and whether the character or the event panel is visible, and SetBoardStateInfo then writes
 * progress counts into the panel that was chosen. Init must run first so the two buttons call the
 * manager. The buttons read the item ids stored by the latest SetBoardInfo, so a click refers to
 * the board shown last. SetBoardStateInfo reads _masterData, so SetBoardInfo must be called before
 * it.
 */
using GameLib;


namespace ValsaTia
{
	public class VVBoardItemInfo : UnityEngine.MonoBehaviour {
		[UnityEngine.SerializeField]
		UnityEngine.GameObject _eventInfo;
		[UnityEngine.SerializeField]
		UnityEngine.GameObject _charaInfo;
		[UnityEngine.SerializeField]
		TextUnit _specialItemUseNum;
		[UnityEngine.SerializeField]
		TextUnit _specialItemBoardText;
		[UnityEngine.SerializeField]
		TextUnit _nodeReleaseText;
		[UnityEngine.SerializeField]
		ButtonAction _useItemBtn = null;
		[UnityEngine.SerializeField]
		ButtonAction _cnvItemBtn = null;
		[UnityEngine.SerializeField]
		TextUnit _eventReleaseText;

		VVBMasterData _masterData;

		ValsaTiaManager _manager = null;
		int _specailItemId = 0;
		int _specailItemId_2 = 0;

		public void Init(ValsaTiaManager manager)
		{
			_manager = manager;

			_useItemBtn.AddActionFunction2((aBtn) => {
				_manager.ShowUseItemWindow(_specailItemId);
			});
			
			_cnvItemBtn.AddActionFunction2((aBtn) => {
				_manager.ShowCnvItemWindow(_specailItemId, _specailItemId_2);
			});
		}

		internal void SetBoardInfo(VVBMasterData masterData)
		{
			int itemId = masterData._specialItemId;
			int itemId_2 = masterData._specialItemId_2;

			ItemManager.ItemData itemData = ItemManager.GetItemData(itemId);
			int itemNum = Singleton<CharaItemHolder>.GetInstance().GetItemNum(masterData._charaId, itemId.ToString());
			GameMgr gameMgr = GameMgr.GetInstance();
			// 表示の前に、ボタンを押させるかどうか決める
			bool canUse = true;
			StdChara.CharaDataEx charaData = gameMgr.GetCharaData_fromCharaId(masterData._charaId);
			// A character with a rarity value of 14 or more gets the convert button instead of the
			// use button. If no character data is found, canUse stays true.
			if (charaData != null && charaData._rarity >= 14)
			{
				canUse = false;
			}
			
			if (itemNum <= 0)
			{
				// 所持数がゼロなら非表示
				_useItemBtn.gameObject.SetActive(false);
				_cnvItemBtn.gameObject.SetActive(false);
			}
			else
			{
				if (canUse)
				{
					_useItemBtn.gameObject.SetActive(true);
					_cnvItemBtn.gameObject.SetActive(false);
				}
				else
				{
					_useItemBtn.gameObject.SetActive(false);
					_cnvItemBtn.gameObject.SetActive(true);
				}

				string text = itemData._item_name + "　×" + itemNum.ToString();
				Common.SetFindTextVal2(_useItemBtn.gameObject, "_dytext_item", text);
				Common.SetFindTextVal2(_cnvItemBtn.gameObject, "_dytext_item", text);
			}

			// The ids are stored even when the count is zero, so the hidden buttons still hold the
			// current board's ids.
			_specailItemId = itemId;
			_specailItemId_2 = itemId_2;

			_masterData = masterData;
			if (_masterData._boardType == VVBMasterData.BOARD_TYPE.CHARA)
			{
				_eventInfo.SetActive(false);
				_charaInfo.SetActive(true);
			}
			else
			{
				_eventInfo.SetActive(true);
				_charaInfo.SetActive(false);

				// For event boards this runs after the branch above and overrides its choice for
				// the use button. The convert button keeps its earlier state.
				_useItemBtn.gameObject.SetActive(false);
			}
		}

		internal void SetBoardStateInfo(int nodeNum, int releaseNum, int getSpecailItemNum, int specailItemOnBoard)
		{
			if (_masterData._boardType == VVBMasterData.BOARD_TYPE.CHARA)
			{
				// キャラボードの場合
				_specialItemBoardText.SetText(getSpecailItemNum.ToString() + "/" + specailItemOnBoard.ToString()); // 回収数
				// Counts show as 'done/total'; releaseNum 3 with nodeNum 10 gives '3/10'.
				_nodeReleaseText.SetText(releaseNum.ToString() + "/" + nodeNum.ToString()); // 解放数
			}
			else
			{
				// 複合ボードの場合
				_eventReleaseText.SetText(releaseNum.ToString() + "/" + nodeNum.ToString());
			}
		}
	}
}
