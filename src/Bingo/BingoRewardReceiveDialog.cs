/*
 * Shows the rewards just received from a bingo card in a scroll list of BingoReceiveReward rows,
 * under a heading for a panel, a line or a completion. Open turns the dialog on, logs the list
 * camera's z position and enables the camera's components. Init sets the close button's sound,
 * picks the heading from REWARD_TYPE and refills the list; the row objects are built only on its
 * first call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Bingo
{
	/// <summary>
	/// ビンゴ報酬受け取りダイアログ
	/// </summary>
	public class BingoRewardReceiveDialog : ConfirmBase
	{
		/// <summary>
		/// Selects which of the three heading text objects Init shows.
		/// </summary>
		public enum REWARD_TYPE
		{
			PANEL,
			LINE,
			COMP,
		}
		
		//パネル報酬受取文
		private GameObject _panel_reward_obj;
		//ライン報酬受取文
		private GameObject _line_reward_obj;
		//コンプリート報酬受取文
		private GameObject _comp_reward_obj;
		
		//リスト最初に初期化するか
		private bool _is_first = true;
		//--------------------------------------------------------------------------
		public void Open()
		{
			On();
			
			GameObject camera_obj = Common.GetFindGameObj_formPath(gameObject, "detail/Scroll/ScrollList/Tab1/List Camera");
			Common.Log2("List Camera pos z:" + camera_obj.transform.position.z, 1);
			
			camera_obj.GetComponent<Camera>().enabled = true;
			camera_obj.GetComponent<CameraUtility>().enabled = true;
			camera_obj.GetComponent<ScrollControlListCamera>().enabled = true;
			camera_obj.GetComponent<BoxCollider2D>().enabled = true;
		}
		//------------------------------------------------------------------
		public void Init(List<RewardData> reward_data_list, REWARD_TYPE reward_type)
		{
			FindObj();
			
			// The close button sound is set again on every Init.
			_button_close.SetPlaySe("se_0001");
			// Each case shows one heading and hides the other two; a value outside the enum
			// matches no case and leaves the headings as they were.
			switch(reward_type)
			{
			case REWARD_TYPE.PANEL:
				_panel_reward_obj.SetActive(true);
				_line_reward_obj.SetActive(false);
				_comp_reward_obj.SetActive(false);
				break;
			case REWARD_TYPE.LINE:
				_panel_reward_obj.SetActive(false);
				_line_reward_obj.SetActive(true);
				_comp_reward_obj.SetActive(false);
				break;
			case REWARD_TYPE.COMP:
				_panel_reward_obj.SetActive(false);
				_line_reward_obj.SetActive(false);
				_comp_reward_obj.SetActive(true);
				break;
			}
			
			InitScrollList(reward_data_list);
		}
		//------------------------------------------------------------------
		protected void FindObj()
		{
			if(_panel_reward_obj == null)
			{
				_panel_reward_obj = Common.GetFindGameObj_formPath(gameObject, "detail/text/text_panel_reward");
			}
			if(_line_reward_obj == null)
			{
				_line_reward_obj = Common.GetFindGameObj_formPath(gameObject, "detail/text/text_line_reward");
			}
			if(_comp_reward_obj == null)
			{
				_comp_reward_obj = Common.GetFindGameObj_formPath(gameObject, "detail/text/text_complete_reward");
			}
		}
		//------------------------------------------------------------------
		protected void InitScrollList(List<RewardData> reward_data_list)
		{
			if(_scroll_list == null)
			{
				//リストスクロールオブジェ
				_scroll_list = Common.GetFindGameObj_formPath(gameObject, "detail/Scroll/ScrollList/Tab1/Window/List/List").GetComponent<ScrollControlList>();
			}
			
			_scroll_list.SetNum(0);
			//ベースオブジェクトの使用
			_scroll_list.SetUseBaseObject(true);
			//リストの反転
			_scroll_list.SetReverseOffset(0);
			
			// Nine base row objects are built only on the first call and reused after that.
			if(_is_first)
			{
			_is_first = false;
			//リストオブジェクト作成
			GameObject trophy_list_obj = (GameObject)Resources.Load("Prefabs/Bingo/BingoReceiveRewardRow");
				_scroll_list.CreateBaseObject(trophy_list_obj, 9, (a_self, a_temp)=>
				{
					BingoReceiveReward row = a_self.GetComponent<BingoReceiveReward>();
					// Items are cast to RewardData, matching the list built below from
					// reward_data_list.
					row.SetData((RewardData)a_temp);
				},
				(a_self, a_temp)=>
				{
					BingoReceiveReward row = a_self.GetComponent<BingoReceiveReward>();
					row.SetData((RewardData)a_temp);
				});
			}
			
			//リストの更新
			List<object> list_objs = new List<object>();
			foreach(RewardData reward_data in reward_data_list)
			{
			    list_objs.Add(reward_data);
			}
			_scroll_list.SetBaseObjectList(list_objs);
			_scroll_list.UpdatePos();
			_scroll_list.UpdateBaseObject();
			// The scroll bar is rescaled only after the rows are refreshed with the new contents.
			_scroll_list.GetBar().SetScale();
		}
	}
}
