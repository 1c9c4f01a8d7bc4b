/*
 * A dialog for exchanging fan points for vote tickets. Open reads the fan cost of ticket id 1 from
 * the vote master data, fills the rate text template and caps the plus-minus control at the number
 * of tickets the points can buy. Each change from that control updates _change_num, the preview
 * texts and the button state. The change button then hands id 1 and the count to VoteManager.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RankingVote
{
	public class DialogChangeVote : ConfirmBase , PlusMinusBehaviour2.IEventCallback
	{
		[SerializeField]
		private TextUnit _fan_text = null;
		[SerializeField]
		private TextUnit _after_fan_text = null;
		[SerializeField]
		private TextUnit _ticket_num_text = null;
		[SerializeField]
		private TextUnit _after_ticket_num_text = null;
		[SerializeField]
		private TextUnit _use_fan_text = null;
		[SerializeField]
		private TextUnit _present_ticket_num_text = null;
		[SerializeField]
		private TextUnit _rate_text = null;
		[SerializeField]
		private ButtonAction _btn_change = null;
		[SerializeField]
		private PlusMinusBehaviour2 _plus_minus = null;

		private int _fan_point;
		private int _ticket_num;

		private int _change_num = 0;

		/// <summary>
		/// Must run before Open so the button and plus-minus callbacks are wired. It also starts
		/// the dialog hidden.
		/// </summary>
		public void Init()
		{
			Off();

			_btn_change.SetActionFunction (PushChangeBtn);

			_plus_minus.AddCallbackInterface(this);
		}

		public void Open(int fan_point,int ticket_num)
		{
			_change_num = 0;
			
			_fan_point = fan_point;
			_ticket_num = ticket_num;

			// 交換レート
			List<string> rate_val_ary = new List<string> ();
			int val = ((VoteManager)CommonManager.Instance).GetMasterData ().GetTicketData (1).use_fan;
			rate_val_ary.Add (Common.GetValueCommaStr(val));
			rate_val_ary.Add ("1");

			// 交換レート調整
			string adj_str = string.Empty;
			bool can_use_adj = true;
			int array_idx = 0;
			// Each brace-delimited placeholder in the template is replaced, in order, by the next
			// rate value, and the text inside the braces is dropped. For example, with a cost of
			// 500, "{x} pts → {y}" becomes "500 pts → 1".
			for(int i = 0 ; i < _rate_text._text.Length ; i++)
			{
				if(_rate_text._text[i] == '{')
				{
					adj_str += rate_val_ary[array_idx];
					array_idx++;
					can_use_adj = false;
				}
				else if(_rate_text._text[i] == '}')
				{
					can_use_adj = true;
				}
				else if(can_use_adj)
				{
					adj_str += _rate_text._text[i];
				}
			}
			_rate_text.SetText(adj_str);

			// Integer division rounds down: 2,500 points at 1,000 each allow 2 tickets.
			int change_frame = fan_point / val;

			_plus_minus.MaxVal = change_frame;
			_plus_minus.SetVal(0);
			_plus_minus.CalcMaxFrame();

			UpdateDrawObj();
			UpdateBtnState();

			On();
		}
		
		private void UpdateDrawObj()
		{
			int use_fan = ((VoteManager)CommonManager.Instance).GetMasterData ().GetTicketData (1).use_fan;

			// A preview example: 3 tickets at 1,000 each taken from 5,000 points shows 3,000 used
			// and 2,000 left.
			int change_fan = _change_num * use_fan;

			int after_fan = _fan_point - change_fan;

			_fan_text.SetText(Common.GetValueCommaStr(_fan_point));
			_after_fan_text.SetText(Common.GetValueCommaStr(after_fan));
			_use_fan_text.SetText(Common.GetValueCommaStr(change_fan));
			_ticket_num_text.SetText(Common.GetValueCommaStr(_ticket_num));
			_after_ticket_num_text.SetText(Common.GetValueCommaStr(_ticket_num + _change_num));
			_present_ticket_num_text.SetText("(投票券" + Common.GetValueCommaStr(_change_num) + "枚)");

		}
		
		
		private void PushChangeBtn()
		{
			((VoteManager)CommonManager.Instance).SetChangeVoteData(1,_change_num);
			((VoteManager)CommonManager.Instance).PushBuyTicketBtn();
		}

		private void UpdateBtnState()
		{
			// The button stays invalid until at least one ticket is chosen.
			bool can_change_flg = _change_num > 0;

			_btn_change._invalid_flg = !can_change_flg;
		}


		public void OnSetValue(int after, int before)
		{

		}

		public void OnChgValue(int after, int before,bool isEnd)
		{
			_change_num = _plus_minus.Val;

			UpdateBtnState();
			UpdateDrawObj();
		}
	}
}
