using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Counts and flags for the menus' notice icons and the owner room, filled from the replies'
/// "user_info" (a JSON string whose keys are the field names) and a few other reply keys.
/// </summary>
public class UserInfo : Singleton<UserInfo>
{
	/// スカウトパス(短時間スカウト券).
	public class ScoutPass
	{
		public DateTime ScoutPassEndTime = DateTime.MinValue;
		public bool CanScout = false;
	}

	// お知らせ.
	public int InformationNum = 0;
	public DateTime LastSawInformationTime = DateTime.MinValue;

	// ローカルキャッシュの有効期限.
	public DateTime LocalCacheValidTime = DateTime.MinValue;

	// 通知の件数.
	public int PresentNum = 0;
	public int PresentGeneralNum = 0;
	public int PresentAdministrationNum = 0;
	public int challengeNum = 0;
	public int BingoNum = 0;
	public int FriendOffsetNum = 0;
	public int notYetReadScenarioNum = 0;

	// フラグ.
	public int ReviewFlg = 0;
	public int VoteStartFlg = 0;
	public int VipLv = 0;
	public bool OpenBingoFlg = false;
	public bool OpenSkillMixerFlg = false;

	// 開放したアドベンチャー.
	public List<string> ReleaseAdv = new List<string>();

	// 経営(建物).
	public int ManageCompanyLv = 0;
	public int ManageStadiumLv = 0;
	public int ManageClubhouseLv = 0;
	public string ManageCompanyStartTime = null;
	public string ManageStadiumStartTime = null;
	public string ManageClubhouseStartTime = null;
	public string ManageCompanyRestTime = "0";
	public string ManageStadiumRestTime = "0";
	public string ManageClubhouseRestTime = "0";

	// レンタル報酬.
	public int rental_reward_read_flg = 0;
	public string rental_reward_data = null;

	public ScoutPass ScoutPassInst = new ScoutPass();

	// 負傷者数(キャラデータが変わったら数え直す).
	private int _injury_player_num = 0;
	private bool _is_injury_dusty = true;

	public int injuryPlayerNum {
		get {
			if( _is_injury_dusty ) {
				_injury_player_num = 0;
				foreach( StdChara.CharaDataEx chara in GameLib.GameMgr.GetInstance().GetCharaDataArray().Values ) {
					if( chara.GetInjury() != 0 ) {
						_injury_player_num++;
					}
				}
				_is_injury_dusty = false;
			}
			return _injury_player_num;
		}
	}

	/// キャラデータが変わった.
	public void SetInjuryPlayerNumDusty()
	{
		_is_injury_dusty = true;
	}

	/// 起動(リセット)時の初期化.
	public void Init()
	{
		InformationNum = 0;
		LastSawInformationTime = DateTime.MinValue;
		PresentNum = 0;
		PresentGeneralNum = 0;
		PresentAdministrationNum = 0;
		challengeNum = 0;
		BingoNum = 0;
		FriendOffsetNum = 0;
		notYetReadScenarioNum = 0;
		ReleaseAdv = new List<string>();
		ScoutPassInst = new ScoutPass();
		_is_injury_dusty = true;
	}

	/// <summary>
	/// Copies the "user_info" JSON into the fields of the same names; "scout_pass_end_time" and
	/// "can_scout" go to ScoutPassInst.
	/// </summary>
	public void SetUserInfo(string a_info_str)
	{
		Dictionary<string, object> info = Common.JsonData2DictionaryEx(LitJson.JsonMapper.ToObject(a_info_str));
		Common.SetMemberValue_fromMetaObj(this, info, new string[] { "ReleaseAdv", "ScoutPassInst" });
		if( info.ContainsKey("scout_pass_end_time") && info["scout_pass_end_time"] != null ) {
			ScoutPassInst.ScoutPassEndTime = TimeManager.String2DateTime(info["scout_pass_end_time"].ToString());
		}
		if( info.ContainsKey("can_scout") ) {
			ScoutPassInst.CanScout = int.Parse(info["can_scout"].ToString()) != 0;
		}
	}
}
