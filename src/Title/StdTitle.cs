/*
 * Holds title-screen constants: database type ids, input box layout and length limits. It also
 * provides chkTakeOver, which posts an id, password and takeover key to the takeover-check
 * endpoint. The request's callbacks go to the active TitleManager2.
 */
using UnityEngine;

namespace Title {
public class StdTitle{

	// DB種別
	public const int DB_TYPE_START = 0;						// スタートダッシュ
	public const int DB_TYPE_INVITE = 1;						// 招待

	//---------------------------------------------------------

	// command_inp_boxPos指定
	public const int INPUT_BOX_X		= 155;
	public const int INPUT_BOX_Y		= 258;
	public const int INPUT_BOX_2_X		= 155;
	public const int INPUT_BOX_2_Y		= 373;
	public const int INPUT_BOX_WIDTH	= 525;
	public const int INPUT_BOX_HEIGHT	= 50;
	public const int INPUT_FONT_SIZE	= 36;
	public const int INPUT_STRING_LIMIT	= 12;
	/// <summary>
	/// Length bounds for input, matching INPUT_STRING_LIMIT at the upper end.
	/// </summary>
	public const int MIN_LENGTH = 6;
	public const int MAX_LENGTH = 12;

	//---------------------------------------------------------

	/// <summary>
	/// 引継ぎチェック
	/// </summary>
	public static void chkTakeOver(string a_set_id, string a_set_pass, string a_takeover_key)
	{
			
		HttpRequest2 req = new HttpRequest2();
		req.Startup();

		req.Url = Common.GetWebServerURL("web/title/exe_title_takeover_check.php");
		req.Field["set_id"] = a_set_id;
		req.Field["set_pass"] = a_set_pass;
		req.Field["takeover_key"] = a_takeover_key;
		// Token checking is turned off for this request.
		req.ChkTokenFlg = false;
		// Needs CommonManager.Instance to be a TitleManager2 when the request is created. The
		// error handler is passed before the success handler.
		req.SetCallBack(
			((TitleManager2)CommonManager.Instance).TakeOverSearchErrorAction
			, ((TitleManager2)CommonManager.Instance).TakeOverSearchSuccessAction
		);
		req.ConnectionWithRequest();
	}

}
}
