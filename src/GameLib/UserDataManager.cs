/*
 * Single holder for per-feature player data received from the server. SetServerResponseData takes
 * a numeric DataType code and the raw response, builds the matching data object and stores it in
 * its field. ClearFormServer sets the field for a code back to null. A field stays null until its
 * data has been received.
 */
using GameLib;
using GameLib.ExpeditionData;
using GameLib.TrainingData;
using RankingVote;
using Shop;
using System;
using System.Collections.Generic;

namespace GameLib
{
	#region UserDataManager
	public class UserDataManager : Singleton<UserDataManager>
	{
		/// <summary>
		/// These numbers are the codes that callers pass as plain ints to both methods.
		/// </summary>
		public enum DataType
		{
			TRAINING = 1,
			EXPEDITION = 2,
			CAMPAIGN = 3,
			TEAM_EDIT = 4,
			TEAM_BATTLE = 5,
			SKILL_MIXER = 6,
			VOTE = 7,
			VIP = 8,
		}

		public ExditionUserData _expeditionData;

		public TrainingUserData _training;

	    public UserCampaignData _campaignData;

		public TeamEditData _teamEdit;

		public TeamBtlData _teamBattleData;

		public SkillMixer.GetResponseData _skillMixerData;

		public VoteData _voteData;

		public Shop.ShopManager.UserVipInfo _userVipInfo;

		/// <summary>
		/// A code that matches no enum value falls through the switch, so nothing is cleared.
		/// </summary>
		public void ClearFormServer(int clearDataType)
		{
			switch( (DataType)clearDataType ) {
				case DataType.TRAINING:	_training = null; break;
				case DataType.EXPEDITION: _expeditionData = null; break;
				case DataType.CAMPAIGN: _campaignData = null; break;
				case DataType.TEAM_EDIT: _teamEdit = null; break;
				case DataType.TEAM_BATTLE: _teamBattleData = null; break;
				case DataType.SKILL_MIXER: _skillMixerData = null; break;
				case DataType.VOTE: _voteData = null; break;
				case DataType.VIP: _userVipInfo = null; break;
			}
		}
		
		public void ClearAtBeforeMatch()
		{
		}

		public void SetServerResponseData(int dataType, System.Object responseDataStr)
		{
			// Each case builds the new object first and assigns it afterwards, so if parsing
			// throws, the previously stored data is kept.
			switch( (DataType)dataType ) {
			case DataType.TRAINING: {
				TrainingUserData training = new TrainingUserData(responseDataStr);
				_training = training;
				break;
			}
			case DataType.EXPEDITION: {
				ExditionUserData exditionData = new ExditionUserData(responseDataStr);
				_expeditionData = exditionData;
				break;
			}
			case DataType.CAMPAIGN: {
				UserCampaignData campaignData = new UserCampaignData();
				campaignData.SetResponseData(responseDataStr.ToString());
				_campaignData = campaignData;
				break;
			}
			case DataType.TEAM_EDIT: {
				string responseStr = responseDataStr.ToString();

				TeamEditData teamEdit = new TeamEditData();
				teamEdit.SetResponseStr(responseStr);
				_teamEdit = teamEdit;
				break;
			}
			case DataType.TEAM_BATTLE: {
				// Team battle is the only case that expects a dictionary; every other case reads
				// the response as text through ToString.
				var resHash = responseDataStr as Dictionary<string, System.Object>;
				TeamBtlData battleData = new TeamBtlData();
				
				battleData.SetResponseData(resHash);
				_teamBattleData = battleData;
				break;
			}
			case DataType.SKILL_MIXER: {
				SkillMixer.GetResponseData skillMixer = new SkillMixer.GetResponseData(responseDataStr.ToString());
				_skillMixerData = skillMixer;
				break;
			}
			case DataType.VOTE: {
				VoteData vote = new VoteData();
				vote.SetResponseStr(responseDataStr.ToString());
				_voteData = vote;
				break;
			}
			case DataType.VIP: {
				Shop.ShopManager.UserVipInfo userVip = new Shop.ShopManager.UserVipInfo(responseDataStr.ToString());
				_userVipInfo = userVip;
				break;
			}
			}
		}
	}
	#endregion UserDataManager
}
