/*
 * Fills one row of the bingo reward list with a reward's icon, its requirement message, a
 * name-times-count label and a cleared or not-cleared look. Child objects are looked up on first
 * use and reused whenever the row is refilled.
 */
using UnityEngine;

namespace Bingo
{
	public class BingoReward : MonoBehaviour
	{
		//スプライト
		private GameObject _icon_obj;
		//文字コンポーネント
		private TextUnit _text_message;
		private TextUnit _text_reward;
		//表示カラーObj
		private GameObject _clear_obj;
		private GameObject _not_clear_obj;
		//------------------------------------------------------------------
		public void SetData(RewardData reward_data)
		{
			FindObj();
			//アイコン
			_icon_obj.GetComponent<SpriteRenderer>().sprite = reward_data.GetIconSprite();

			//名称
			_text_message.SetText(reward_data._message);
			//アイテム数
			_text_reward.SetText(reward_data._obj_data._object_name + "x" + reward_data._obj_data._num);
			//カラー
			if(reward_data.IsClear())
			{
				// Exactly one of the two overlays is active, so a refilled row never shows both
				// the cleared and the not-cleared state.
				_clear_obj.SetActive(true);
				_not_clear_obj.SetActive(false);
			}
			else
			{
				_clear_obj.SetActive(false);
				_not_clear_obj.SetActive(true);
			}
		}
		//------------------------------------------------------------------
		private void FindObj()
		{
			// Each reference is found once; SetData calls this first, so the fields are ready
			// before use.
			if(_icon_obj == null)
			{
				_icon_obj = Common.GetFindGameObj_formPath(gameObject, "icon/image");
			}
			if(_text_message == null)
			{
				_text_message = Common.GetFindGameObj_formPath(gameObject, "dytext_requirement").GetComponent<TextUnit>();
			}
			if(_text_reward == null)
			{
				_text_reward = Common.GetFindGameObj_formPath(gameObject, "dytext_item").GetComponent<TextUnit>();
			}
			if(_clear_obj == null)
			{
				_clear_obj = Common.GetFindGameObj_formPath(gameObject, "display_complete");
			}
			if(_not_clear_obj == null)
			{
				_not_clear_obj = Common.GetFindGameObj_formPath(gameObject, "display_noncomplete");
			}
		}
	}
}
