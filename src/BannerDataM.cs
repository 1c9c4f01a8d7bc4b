/*
 * Combines a banner's period record and its company record into one read-only view. The period
 * record answers the time check and gives the start and end times, which are parsed from their
 * strings on every read. The company record gives the ID, image, sort order, transition and texts.
 */
using System;

public class BannerDataM {
	private BannerPeriodDataM _banner_period_data_m;
	private BannerCompanyDataM _banner_company_data_m;

	public BannerDataM(BannerPeriodDataM banner_period_data_m,BannerCompanyDataM banner_company_data_m) {
		_banner_period_data_m = banner_period_data_m;
		_banner_company_data_m = banner_company_data_m;
	}


	/**
	バナー掲載期間内か
	*/
	public bool IsInPeriod(DateTime dateTime)
	{
		return _banner_period_data_m.IsInPeriod(dateTime);
	}

	public int BannerId {get {return _banner_company_data_m._banner_id;}}
	public DateTime StartTime { get {return TimeManager.String2DateTime2(_banner_period_data_m._start_time); }}
	public DateTime EndTime { get {return TimeManager.String2DateTime2(_banner_period_data_m._end_time);} }
	public string ImgId {get {return _banner_company_data_m._img_id;} }
	/// <summary>
	/// True only when the stored flag is exactly 1; 0 or any other value reads as false.
	/// </summary>
	public bool ViewFlg {get {return _banner_company_data_m._view_flg == 1 ? true : false;}}
	public int ViewSort {get {return _banner_company_data_m._view_sort;}}
	public string Transition {get {return _banner_company_data_m._transition;}}
	public string EventText {get {return _banner_company_data_m._event_text;}}
	public string EventTitle { get { return _banner_company_data_m._event_title; } }

}
