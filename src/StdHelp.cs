/*
 * Static helpers for the help screens. The two methods post a form request to a help endpoint with
 * token checking and route the reply to CommonManager.Instance cast to
 * helpdetail.HelpDetailManager, so they only work while that manager is the current instance;
 * otherwise the cast throws. _select_id and _select_name carry the chosen category into
 * HelpDetailManager.Init, and the two structs hold parsed rows.
 */
using System;
using UnityEngine;
using LitJson;


public class StdHelp
{
	public static int _select_id;
	public static string _select_name;


	public static void GetHelpSubCategory(int _category_id){
		
		// サブカテゴリのリストを取得.
		HttpRequest2 request = new HttpRequest2();
		request.Startup();
		
		request.Url = Common.RequestDomain + "web/help/get_help_subcategory.php";
		request.Field["category"] = _category_id;
		request.ChkTokenFlg = true;
		
		// 「CommonManager」のインスタンスに結果を返す
		request.SetCallBack(
			new Action<HttpRequest2>(((helpdetail.HelpDetailManager)CommonManager.Instance).GetSubCategoryFail),
			new Action<HttpRequest2>(((helpdetail.HelpDetailManager)CommonManager.Instance).GetSubCategorySuccess)
			);
		request.ConnectionWithRequest();
		
	}


	public static void GetHelpDetail(string _title){
		
		// 詳細を取得.
		HttpRequest2 request = new HttpRequest2();
		request.Startup();
		
		request.Url = Common.RequestDomain + "web/help/get_help_detail.php";
		request.Field["title"] = _title;
		request.ChkTokenFlg = true;
		
		// 「CommonManager」のインスタンスに結果を返す
		request.SetCallBack(
			new Action<HttpRequest2>(((helpdetail.HelpDetailManager)CommonManager.Instance).GetDetailFail),
			new Action<HttpRequest2>(((helpdetail.HelpDetailManager)CommonManager.Instance).GetDetailSuccess)
			);
		request.ConnectionWithRequest();
		
	}





	/// <summary>
	/// One help category row as read from the category response.
	/// </summary>
	public struct HelpCategoryList {
		public int 	_id;
		public string _name;
	}

	
	public struct HelpDetailList {
		public string _title;
		public string _detail;
		public string _img;
		public string _color;
	}


}
