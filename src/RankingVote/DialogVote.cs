/*
 * A dialog for spending vote tickets on one character. SetTicketData stores ticket counts per
 * ticket id, and it must cover id 1 before Open, because Open, the previews and the vote button
 * read only that entry. Open shows the character and then caps the plus-minus control at the
 * smaller of two values: tickets held, or votes left today. The vote button passes the character,
 * id 1 and the chosen count to VoteManager.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RankingVote
{
	public class DialogVote : ConfirmBase , PlusMinusBehaviour2.IEventCallback
	{
		[SerializeField]
		private TextUnit _use_ticket_num_text = null;
		[SerializeField]
		private TextUnit _vote_num_text = null;
		[SerializeField]
		private TextUnit _today_vote_num_text = null;
		[SerializeField]
		private TextUnit _after_vote_num_text = null;
		[SerializeField]
		private TextUnit _chara_name_text = null;
		[SerializeField]
		private TextUnit _chara_name_furigana_text = null;
		[SerializeField]
		private ButtonAction _btn_vote = null;
		[SerializeField]
		private NaviChara _chara_obj = null;
		[SerializeField]
		private PlusMinusBehaviour2 _plus_minus = null;

		public class DialogTicketData
		{
			public int vote_num;
			public int ticket_num;
			public int today_vote_num;

			public int date_vote_max;

			public int use_ticket_num;
		}

		private int _chara_id;
		/// <summary>
		/// Keyed by ticket id; this dialog reads only id 1.
		/// </summary>
		private Dictionary<int,DialogTicketData> _ticket_data = new Dictionary<int,DialogTicketData>();
		
		public void Init()
		{
			Off();
			
			_btn_vote.SetActionFunction (PushVoteBtn);
			
			_plus_minus.AddCallbackInterface(this);
		}
		
		/// <summary>
		/// Overwrites the entry for the given id, creating it on first use, and resets the chosen
		/// count to 0.
		/// </summary>
		public void SetTicketData(int in_ticket_id,int in_vote_num,int in_ticket_num,int in_today_vote_num,int in_date_vote_max)
		{
			if(!_ticket_data.ContainsKey(in_ticket_id))
			{
				_ticket_data.Add(in_ticket_id,new DialogTicketData());
			}
			
			_ticket_data[in_ticket_id].vote_num = in_vote_num;
			_ticket_data[in_ticket_id].ticket_num = in_ticket_num;
			_ticket_data[in_ticket_id].today_vote_num = in_today_vote_num;
			_ticket_data[in_ticket_id].date_vote_max = in_date_vote_max;

			_ticket_data[in_ticket_id].use_ticket_num = 0;
		}



		public void Open(int chara_id)
		{

			GameLib.CharaMasterData chara_data = GameLib.GameMgr.GetInstance().GetCharaMasterData(chara_id);

			_chara_obj.SetChara(chara_id,0,0,StdChara.FACE.BASIC,false,false);
			_chara_id = chara_id;
			_chara_name_text.SetText(chara_data._name);
			_chara_name_furigana_text.SetText(chara_data._furigana);

			UpdateDrawObj();
			UpdateBtnState();


			int ticket_num = _ticket_data[1].ticket_num;

			// For example, with 10 tickets held, a daily cap of 5 and 3 votes already cast today,
			// at most 2 can be chosen.
			if (ticket_num > _ticket_data [1].date_vote_max - _ticket_data [1].today_vote_num)
			{
				ticket_num = _ticket_data [1].date_vote_max - _ticket_data [1].today_vote_num;
			}

			_plus_minus.MaxVal = ticket_num;
			_plus_minus.SetVal(0);
			_plus_minus.CalcMaxFrame();

			On();
		}
		
		private void UpdateDrawObj()
		{
			// Tickets held minus tickets chosen, so 10 held with 2 chosen shows 8. The
			// remaining-today text shows date_vote_max minus the chosen and already-cast counts,
			// for example 5 - (2 + 3) = 0.
			int after_vote_num = _ticket_data[1].ticket_num - _ticket_data[1].use_ticket_num;

			_vote_num_text.SetText(Common.GetValueCommaStr(_ticket_data[1].ticket_num));
			_use_ticket_num_text.SetText(Common.GetValueCommaStr(_ticket_data[1].use_ticket_num));

			int temp_val = _ticket_data [1].use_ticket_num + _ticket_data [1].today_vote_num;

			_today_vote_num_text.SetText(Common.GetValueCommaStr(_ticket_data[1].date_vote_max - temp_val));
			_after_vote_num_text.SetText(Common.GetValueCommaStr(after_vote_num));
		}


		private void PushVoteBtn()
		{
			((VoteManager)CommonManager.Instance).SetVoteCharaData(_chara_id,1,_ticket_data[1].use_ticket_num);
			((VoteManager)CommonManager.Instance).PushVoteBtn();
		}
		
		private void UpdateBtnState()
		{
			bool can_vote_flg = _ticket_data [1].use_ticket_num > 0;

			_btn_vote._invalid_flg = !can_vote_flg;
		}


		public void OnSetValue(int after, int before)
		{
			
		}
		
		/// <summary>
		/// Until isEnd is true, the stored count is before. The final after value is stored only
		/// once isEnd is true.
		/// </summary>
		public void OnChgValue(int after, int before,bool isEnd)
		{
			_ticket_data[1].use_ticket_num = before;

			if(isEnd)
			{
				_ticket_data[1].use_ticket_num = after;
			}

			UpdateBtnState();
			UpdateDrawObj();
		}

	}
}
