/*
 * Holds the player's campaign records from a tab-separated server response, keyed by campaign id,
 * along with the hour in which they were fetched. SetResponseData rebuilds the table and stamps
 * the time. GetCampaignDataI looks up one record. IsValid reports the data stale once the fetch
 * hour has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using GameLib;

namespace GameLib
{
	///<summary>
	// キャンペーンで使用するユーザーデータ
	///</summary>
	public class UserCampaignData
	{
		private DateTime _setDataDate;
		private Dictionary<int, CampaignDataI> _campaign_data_i_list;

		public UserCampaignData(){
		}

		//=================================================================
		// サーバからのデータ設定
		//=================================================================

		//---------------------------------------------
		// データ取得
		//---------------------------------------------
		public void SetResponseData(string responseStr)
		{
			GameMgr gameMgr = GameMgr.GetInstance();

			// レスポンスボディを返す
			string respBody = responseStr.ToString();
			// Only field 1 is read; it holds the campaign records.
			string[] respBodyArray = respBody.Split ('\t');

			// キャンペーンユーザーデータの取得
			string campaignDataStr = respBodyArray[1];
			_campaign_data_i_list = new Dictionary<int, CampaignDataI>();
			if( !string.IsNullOrEmpty ( campaignDataStr ) )
			{
				
				// Records are "id,log" joined by "|"; for example, "4,abc|9,x" gives entries for
				// campaigns 4 and 9.
				foreach (string _setData in campaignDataStr.Split('|')) {
					
					string[] userCampaignDataArray = _setData.Split (',');
					
					int _campaign_id = int.Parse (userCampaignDataArray [0]);
					string _log	= userCampaignDataArray [1];
					
					CampaignDataI campaign_data_i = new CampaignDataI( _campaign_id, _log );
					
					CampaignDataM tmp_campaign_data_m = gameMgr.GetCampaignDataM( campaign_data_i.GetCampaignId() );
									
					// A repeated campaign id makes Dictionary.Add throw an ArgumentException.
					_campaign_data_i_list.Add( _campaign_id, campaign_data_i );
				}			
			}
			
			//===========================================================================
			// データ取得した時刻の保持.
			//===========================================================================
			_setDataDate = TimeManager.GetNowDateTime(false);
			// Cuts the time back to the start of its hour: 14:37:52 becomes 14:00:00. Milliseconds
			// are left as they were.
			_setDataDate = _setDataDate.AddSeconds(-_setDataDate.Second);
			_setDataDate = _setDataDate.AddMinutes(-_setDataDate.Minute);		
		}


		//=====================================================================
		// ユーザーのキャンペーンデータ取得
		//=====================================================================
		public CampaignDataI GetCampaignDataI( int campaign_id )
		{
			// Returns null when the campaign has no record, so callers must check for it.
			if( _campaign_data_i_list.ContainsKey( campaign_id ) )
			{
				return _campaign_data_i_list[ campaign_id ];
			}
			return null;
		}

		
		//---------------------------------------------
		// データの有効性
		//---------------------------------------------
		public bool IsValid()
		{
			DateTime current_time = TimeManager.GetNowDateTime(false);
			
			TimeSpan span = current_time - _setDataDate;
			// TotalHours is truncated toward zero, so the data stays valid until the next hour
			// boundary. For example, with a stamp of 14:00, it is valid at 14:59 (0.98 h) and
			// stale at 15:00 (1.0 h).
			if( ((int)(span.TotalHours)) != 0 )
			{
				return false;
			}

			return true;
		}

	}
}
