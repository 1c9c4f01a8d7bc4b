/// <summary>
/// Pairs a campaign ID with a free-form value string and can hold a reference to the matching
/// master record. CampaignDataM.CanCampaign compares this string with today's date string.
/// </summary>
public class CampaignDataI {
	private int _campaign_id;
	private string _val_str;
	private CampaignDataM _campain_data_m;


	//============================
	//
	// キャンペーンデータセット
	//
	//==========================
	public CampaignDataI(int campainId,string str) {
		_campaign_id = campainId;
		_val_str = str;
	}


	//============================
	//
	// キャンペーンデータM
	//
	//==========================
	public void SetDataM (CampaignDataM campain_data_m) {
		_campain_data_m = campain_data_m;
	}



	//============================
	//
	// 文字列を取得する
	//
	//==========================

	public string GetValStr() {
		return _val_str;
	}


	//============================
	//
	// キャンペーンID取得
	//
	//==========================
	public int GetCampaignId() {
		return _campaign_id;
	}


}
