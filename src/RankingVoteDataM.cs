/*
 * Master rows for vote ranking periods, loaded from a local DB file. GetDataMList parses each
 * entry's times and numbers into one RankingVoteDataM. The period checks compare a given time
 * against the start and end times.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using LitJson;

public class RankingVoteDataM
{
	public int _ranking_id;//特別投票ランキングID
	public int _round_id;//タームID
	public int _limit_disp_num;//特別投票の表示人数に制限を設ける場合に設定される人数
	public int _date_vote_max;//日別最大投票数
	public string _html_img;//HTMLタグで特別投票上部に表示する画像
	public DateTime _announce_time;//発表日時
	public DateTime _start_time;//開始日時
	public DateTime _end_time;//終了日時

	
	/// <summary>
	/// Both bounds are inclusive, so a time equal to _start_time or _end_time counts as in period.
	/// </summary>
	public bool IsInPeriod(DateTime time)
	{
		return (_start_time.CompareTo(time) <= 0 && _end_time.CompareTo(time) >= 0);
	}
		
	/// <summary>
	/// True only strictly after _end_time, so IsEnd and IsInPeriod are never both true for the same
	/// time.
	/// </summary>
	public bool IsEnd(DateTime time)
	{
		return (_end_time.CompareTo(time) < 0);
	}

	public bool IsStart(DateTime time)
	{
		return (_start_time.CompareTo(time) <= 0);
	}

	public static List<RankingVoteDataM> GetDataMList()
	{
		List<RankingVoteDataM> data_ary = new List<RankingVoteDataM> ();

		int error;

		try
		{
			string file_path = Common.GetLocalInstallFilePath("db/ranking_vote_data_m.dat");

			// A missing file or a nonzero load error yields an empty list rather than an
			// exception.
			if(!System.IO.File.Exists(file_path))
			{
				return data_ary;
			}
			
			
			Dictionary<string , System.Object> data = ObretiaFile.LoadLocalDBFile_toDicionary(file_path,"YOUR_DB_KEY",out error);
			
			if(error != 0)
			{
				return data_ary;
			}
			
			foreach (KeyValuePair<string , System.Object> kv in data)
			{
				RankingVoteDataM data_m = new RankingVoteDataM();
				
				IDictionary<string, System.Object> dic = kv.Value as IDictionary<string, System.Object>;
				
				data_m._start_time = TimeManager.String2DateTime2(dic["start_time"].ToString());
				data_m._end_time = TimeManager.String2DateTime2(dic["end_time"].ToString());
				data_m._ranking_id = int.Parse(dic["ranking_id"].ToString());
				data_m._round_id = int.Parse(dic["round_id"].ToString());

				// limit_disp_num is optional; when it is absent the field stays 0.
				if(dic.ContainsKey("limit_disp_num"))
				{
					data_m._limit_disp_num = int.Parse(dic["limit_disp_num"].ToString());
				}

				data_m._date_vote_max = int.Parse(dic["date_vote_max"].ToString());
				data_m._html_img = dic["html_img"].ToString();

				data_m._announce_time = TimeManager.String2DateTime2(dic["announce_time"].ToString());

				data_ary.Add(data_m);
			}
		}
		catch(Exception)
		{
			
		}
		
		// Any parse failure, such as a missing key or a non-numeric value, is caught. It ends the
		// loop, and the method returns only the rows added before the failure.
		return data_ary;
	}

}
