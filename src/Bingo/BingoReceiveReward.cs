/*
 * Fills one row of the reward-receive list. On first use it looks up its icon and text children,
 * then shows the reward's icon and a label built as name + "x" + count, so "Gem" with 3 gives
 * "Gemx3".
 */
using UnityEngine;

namespace Bingo
{
	/// <summary>
	/// ビンゴ報酬受け取りダイアログの報酬行
	/// </summary>
	public class BingoReceiveReward : MonoBehaviour
	{
		//アイコンオブジェクト
		private GameObject _icon_obj;
		//文字コンポーネント
		private TextUnit _text_reward;
		//------------------------------------------------------------------
		public void SetData(RewardData reward_data)
		{
			FindObj();

			//アイコン表示
			_icon_obj.GetComponent<SpriteRenderer>().sprite = reward_data.GetIconSprite();
			//名称
			_text_reward.SetText(reward_data._obj_data._object_name + "x" + reward_data._obj_data._num);
		}

		//------------------------------------------------------------------
		private void FindObj()
		{
			// Each lookup runs once; later SetData calls reuse the cached references when the list
			// refills this row.
			if(_icon_obj == null)
			{
				_icon_obj = Common.GetFindGameObj_formPath(gameObject, "icon/image");
			}
			if(_text_reward == null)
			{
				_text_reward = Common.GetFindGameObj_formPath(gameObject, "dytext_item").GetComponent<TextUnit>();
			}
		}
	}
}
