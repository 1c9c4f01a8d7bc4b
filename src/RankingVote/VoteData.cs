/*
 * Holds vote data for the ranking vote: per-character ticket entries that are serialised into one
 * pipe-delimited string, and a used-vote count parsed from a tab-separated server reply and
 * treated as valid only within the clock hour in which it was stored.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using static HttpRequest2;
using LitJson;

namespace RankingVote
{
	class VoteCharaData
	{
		public int		chara_id;
		public int		ticket_id;
		public int		ticket_num;
		
		public VoteCharaData()
		{
			chara_id = 0;
			ticket_id = 0;
			ticket_num = 0;
		}

		/// <summary>
		/// Writes one entry as "|chara_id,ticket_id,ticket_num|"; for example 12, 3, 5 gives
		/// "|12,3,5|".
		/// </summary>
		public string GetWebData()
		{
            string buff = "|";
            buff += chara_id.ToString() + ",";
            buff += ticket_id.ToString() + ",";
			buff += ticket_num.ToString();
            buff += "|";

            return buff;
		}
	}

	class MultiVoteCharaData
	{
		/// <summary>
		/// Keyed by chara_id, so each character has at most one entry.
		/// </summary>
		Dictionary<int, VoteCharaData> vote_chara_list = null;

		public MultiVoteCharaData()
		{
			vote_chara_list = new Dictionary<int, VoteCharaData>();
		}

		/// <summary>
		/// Setting the same chara_id again overwrites all three values of its existing entry
		/// instead of adding a second one.
		/// </summary>
		public void Set(int in_chara_id=0, int in_ticket_id=0, int in_ticket_num=0)
		{
			if (vote_chara_list.ContainsKey(in_chara_id) != true)
			{
				vote_chara_list.Add(in_chara_id, new VoteCharaData());
			}
			vote_chara_list[in_chara_id].chara_id = in_chara_id;
			vote_chara_list[in_chara_id].ticket_id = in_ticket_id;
			vote_chara_list[in_chara_id].ticket_num = in_ticket_num;
		}

		/// <summary>
		/// Joins the entries in dictionary enumeration order, such as "|12,3,5||7,1,2|"; an empty
		/// list gives an empty string.
		/// </summary>
		public string GetWebData()
		{
			string ret = string.Empty;
			foreach (VoteCharaData vote_data in vote_chara_list.Values)
			{
				ret += vote_data.GetWebData();
			}

			return ret;
		}

		/// <summary>
		/// Returns the live dictionary, so a caller's changes affect this object.
		/// </summary>
		public Dictionary<int, VoteCharaData> GetData()
		{
			return vote_chara_list;
		}

		public void Reset()
		{
			vote_chara_list.Clear();
		}
	}

	public class VoteData
	{
		public int _today_vote_num;	// 今までに使った投票回数
		private DateTime _setDataDate;
		
		public VoteData() {}

		public void SetResponseStr(string resStr)
		{
			string[] split_res = resStr.Split('\t');
			// The used-vote count is read from the second tab-separated field; a reply with fewer
			// than two fields, or a second field that is not a number, throws.
			_today_vote_num = int.Parse(split_res[1]);

			_setDataDate = TimeManager.GetNowDateTime();
			// 現在日時の分秒を0にしておく
			_setDataDate = _setDataDate.AddSeconds(-_setDataDate.Second);
			_setDataDate = _setDataDate.AddMinutes(-_setDataDate.Minute);
		}
		
		public bool IsValid()
		{
			DateTime now = TimeManager.GetNowDateTime();
			
			// The stored time has its minutes and seconds removed, so data stored at 14:37:12
			// becomes valid from 14:00. At 14:59 the gap is 0.98 hours, which truncates to 0, so
			// it is valid; from 15:00 the gap is 1 or more, so it is invalid.
			if ((int)(now-_setDataDate).TotalHours != 0) return false;
			
			return true;
		}
	}
}
