/*
 * Shows a bingo card's reward overview: the card's complete reward with its cleared state at the
 * top, and a scroll list below with one BingoReward row per line reward. Open turns the dialog on
 * and enables the list camera's components. Init fills the header and then the list, and can be
 * called again to refresh it, because the row objects are built only on the first call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Bingo
{
	//ビンゴ報酬一覧ダイアログ
	public class BingoRewardListDialog : ConfirmBase
	{
		//スプライト
		private GameObject _icon_obj;
		//表示カラーObj
		private GameObject _clear_obj;
		private GameObject _no_clear_obj;
		//文字コンポーネント
		private TextUnit _text_reward;
		private TextUnit _text_challenge;

		//リスト最初に初期化するか
		private bool _is_first = true;
		//--------------------------------------------------------------------------
		public void Open()
		{
			// After On(), the list camera and its scroll and collider components are enabled each
			// time the dialog opens.
			On();
			
			GameObject camera_obj = Common.GetFindGameObj_formPath(gameObject, "detail/Scroll/ScrollList/Tab1/List Camera");
			camera_obj.GetComponent<Camera>().enabled = true;
			camera_obj.GetComponent<CameraUtility>().enabled = true;
			camera_obj.GetComponent<ScrollControlListCamera>().enabled = true;
			camera_obj.GetComponent<BoxCollider2D>().enabled = true;
		}
		//------------------------------------------------------------------
		void FindObj()
		{
			if(_icon_obj == null)
			{
				_icon_obj = Common.GetFindGameObj_formPath(gameObject, "detail/complete_list/icon/image");
			}
			if(_text_challenge == null)
			{
				_text_challenge = Common.GetFindGameObj_formPath(gameObject, "detail/complete_list/dytext_requirement").GetComponent<TextUnit>();
			}
			if(_text_reward == null)
			{
				_text_reward = Common.GetFindGameObj_formPath(gameObject, "detail/complete_list/dytext_item").GetComponent<TextUnit>();
			}
			if(_clear_obj == null)
			{
				_clear_obj = Common.GetFindGameObj_formPath(gameObject, "detail/complete_list/display_complete");
			}
			if(_no_clear_obj == null)
			{
				_no_clear_obj = Common.GetFindGameObj_formPath(gameObject, "detail/complete_list/display_noncomplete");
			}
		}
		//------------------------------------------------------------------
		public void Init(BingoData bingo_data)
		{
			FindObj();

			//アイコン表示
			_icon_obj.GetComponent<SpriteRenderer>().sprite = bingo_data._reward_data_cls.GetIconSprite();
			//名称
			_text_reward.SetText(bingo_data._reward_data_cls._obj_data._object_name + "x" + bingo_data._reward_data_cls._obj_data._num);
			
			//ビンゴクリア条件
			_text_challenge.SetText("コンプリート達成");
			//クリア表示
			if(bingo_data.IsClear())
			{
				// Exactly one of the cleared and not-cleared overlays is shown, chosen by
				// bingo_data.IsClear().
				_clear_obj.SetActive(true);
				_no_clear_obj.SetActive(false);
			}
			else
			{
				_clear_obj.SetActive(false);
				_no_clear_obj.SetActive(true);
			}
			
			InitScrollList(bingo_data);
		}
		
		protected void InitScrollList(BingoData bingo_data)
		{
			// _scroll_list belongs to the base class and is looked up only once.
			if(_scroll_list == null)
			{
				//リストスクロールオブジェ
				_scroll_list = Common.GetFindGameObj_formPath(gameObject, "detail/Scroll/ScrollList/Tab1/Window/List/List").GetComponent<ScrollControlList>();
			}
			
			// The list is reset before each fill; the reverse offset of 1 set here differs from
			// the 0 used by the reward-receive dialog.
			_scroll_list.SetNum(0);
			//ベースオブジェクトの使用
			_scroll_list.SetUseBaseObject(true);
			//リストの反転
			_scroll_list.SetReverseOffset(1);
			
			// Row objects are created only on the first Init, sized to that card's line count.
			// Later calls reuse them even if the new card has a different number of lines.
			if(_is_first)
			{
			_is_first = false;
			//リストオブジェクト作成
			GameObject trophy_list_obj = (GameObject)Resources.Load("Prefabs/Bingo/BingoRewardRow");
				// Both callbacks fill a row from the BingoLineData bound to it, so every item
				// passed to SetBaseObjectList must be a BingoLineData or the cast throws.
				_scroll_list.CreateBaseObject(trophy_list_obj, bingo_data._line_data_list.Count, (a_self, a_temp)=>
				{
					BingoReward list_row = a_self.GetComponent<BingoReward>();
					list_row.SetData(((BingoLineData)a_temp)._reward_data_cls);
				},
				(a_self, a_temp)=>
				{
					BingoReward list_row = a_self.GetComponent<BingoReward>();
					list_row.SetData(((BingoLineData)a_temp)._reward_data_cls);
				});
			}
			
			//リストの更新
			List<object> list_objs = new List<object>();
			foreach(BingoLineData line_data in bingo_data._line_data_list)
			{
			    list_objs.Add(line_data);
			}
			// The data list is rebuilt on every call; positions are updated before the rows are
			// refreshed.
			_scroll_list.SetBaseObjectList(list_objs);
			_scroll_list.UpdatePos();
			_scroll_list.UpdateBaseObject();
		}
	}
}
