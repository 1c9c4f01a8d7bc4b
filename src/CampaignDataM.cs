/*
 * Master record for a campaign, filled by reflection from a meta dictionary. It exposes its ID,
 * type, text, value, time range and image path, and CanCampaign decides whether the campaign may
 * be offered given the user's data for it. Only the first-day training type has a rule; every
 * other type, NONE included, returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class CampaignDataM {
	//============================
	//
	// 変数
	//
	//==========================
	private int _campaign_id;
	private CAMPAIGN_TYPE _campaign_type;
	private string _campaign_text;
	private int _campaign_val;
	private DateTime _start_time;
	private DateTime _end_time;
	private string _img_path;

	//============================
	//
	// タイプ
	//
	//==========================
	public enum CAMPAIGN_TYPE {
		NONE = 0,
		CAHRA_TRAINING_ONE_DAY_FIRST_BIG_SUCCESS = 1,//キャラ調整1日目ジャストの場合、経験値2倍
		CAHRA_TRAINING_BIG_SUCCESS_UP = 2,//キャラ調整成長獲得ジャストの場合、成長値2倍
	}


	public CampaignDataM() {

	}

	//============================
	//
	// マスタデータを取得する
	//
	//==========================
	public void  SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}

	//============================
	//
	// キャンペーンIDの取得
	//
	//==========================
	public int GetCampaignId() {
		return _campaign_id;
	}


	//============================
	//
	// キャンペーンタイプの取得
	//
	//==========================
	public CAMPAIGN_TYPE GetCampaignType() {
		return _campaign_type;
	}



	//============================
	//
	// キャンペーンテキストの取得
	//
	//==========================
	public string GetCampaignText() {
		return _campaign_text;
	}




	//============================
	//
	// キャンペーンvalの取得
	//
	//==========================
	public int GetCampaignVal() {
		return _campaign_val;
	}



	//============================
	//
	// キャンペーン開始時間
	//
	//==========================
	public DateTime GetStartTime() {
		return _start_time;
	}

	//============================
	//
	// キャンペーン終了時間
	//
	//==========================
	public DateTime GetEndTime() {
		return _end_time;
	}

	//============================
	//
	// キャンペーン画像パス
	//
	//==========================
	public string GetImgPath() {
		return _img_path;
	}




	//============================
	//
	// キャンペーンを出していいかどうか
	//
	//==========================
	public bool CanCampaign(CampaignDataI campaign_data_i) {

		CAMPAIGN_TYPE offer_campaign_type = GetCampaignType();

		switch(offer_campaign_type) {

			// For this type the campaign is offered when the user has no data for it yet, or when
			// the stored value string differs from today's date formatted as yyyyMMdd. A value
			// equal to today's string blocks it until the date changes.
			case CAMPAIGN_TYPE.CAHRA_TRAINING_ONE_DAY_FIRST_BIG_SUCCESS:
				if (campaign_data_i == null) {
					return true;
				}
				// 1日目がジャストの場合
				string now_time20131212 = TimeManager.GetNowTime("yyyyMMdd");
				if (campaign_data_i.GetValStr() != now_time20131212) {
					return true;
				}
				return false;
		}
		// Every type without a case reaches this line, including CAHRA_TRAINING_BIG_SUCCESS_UP.
		return false;
	}
}
