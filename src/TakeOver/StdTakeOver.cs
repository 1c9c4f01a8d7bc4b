/*
 * Sends account take-over requests and checks take-over input. exeTakeOver and exeReTakeOver post
 * the id, password, user id, take-over key and an expiry six months ahead to two server scripts
 * and return that expiry as text. exeTakeOverSetingSearch asks the server for the current setting.
 * Responses go to callbacks on the passed TakeOverManager, the error callback first and the
 * success callback second. CheckEn tests an id or password string.
 */
using UnityEngine;
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace TakeOver {
	public class StdTakeOver{

		//アイコン表示座標
		public const int INPUT_BOX_X = 157;
		public const int INPUT_BOX_Y = 357;
	
		//アイコン表示座標
		public const int INPUT_BOX_2_X = 155;
		public const int INPUT_BOX_2_Y = 340;
	
		//アイコンサイズ
		public const int INPUT_BOX_WIDTH = 525;
		public const int INPUT_BOX_HEIGHT = 50;

		//入力文字サイズ
		public const int INPUT_FONT_SIZE = 36;
	
		//入力文字制限
		public const int INPUT_STRING_LIMIT = 12;

		//文字制限
		public const int MIN_LENGTH = 6;
		public const int MAX_LENGTH = 12;
	
		//引き継ぎ回数制限
		public const int TAKE_OVER_LIMIT = 6;

		/// <summary>
		/// Last expiry sent, as "yyyy/MM/dd HH:mm:ss"; cleared and set again on each take-over
		/// call, before the server answers.
		/// </summary>
		public static string _limit_date = string.Empty;

		void Start () {

			
		}

		void Update () {
	
		}

		public static string exeTakeOver( TakeOverManager mgr ,string a_id, string a_pass ) {

			_limit_date = string.Empty;
			DateTime nowDateTime = TimeManager.GetNowDateTime( false ).AddMonths(6);

			HttpRequest2 req = new HttpRequest2();
			req.Startup();
			req.Url = Common.GetWebServerURL ("web/takeover/exe_takeover.php");
			req.Field["set_id"] = a_id;
			req.Field["set_pass"] = a_pass;
			req.Field["user_id"] = UserData.GetUserId();
			req.Field["takeover_key"] = UserData.GetTakeOverKey();
			// The field holds the DateTime itself, while the returned text is the formatted copy
			// below.
			req.Field["limit"] = nowDateTime;		//6ヶ月後
		
			_limit_date = nowDateTime.ToString( "yyyy/MM/dd HH:mm:ss" );
			
			req.ChkTokenFlg = true;
			req.SetCallBack(mgr.TakeOverError, mgr.TakeOverSuccess);
			req.ConnectionWithRequest();
			
			return _limit_date;
		}

		public static string exeReTakeOver( TakeOverManager mgr ,string a_id, string a_pass ) {
			
			_limit_date = string.Empty;
			DateTime nowDateTime = TimeManager.GetNowDateTime( false ).AddMonths(6);

			HttpRequest2 req = new HttpRequest2();
			req.Startup();
			req.Url = Common.GetWebServerURL ("web/takeover/exe_takeover_re.php");
			// Same request as exeTakeOver, with every field name prefixed re_.
			req.Field["re_set_id"] = a_id;
			req.Field["re_set_pass"] = a_pass;
			req.Field["re_user_id"] = UserData.GetUserId();
			req.Field["re_takeover_key"] = UserData.GetTakeOverKey();
			req.Field["re_limit"] = nowDateTime;		//6ヶ月後
			
			_limit_date = nowDateTime.ToString( "yyyy/MM/dd HH:mm:ss" );

			req.ChkTokenFlg = true;
			req.SetCallBack(mgr.TakeOverError, mgr.TakeOverSuccess);
			req.ConnectionWithRequest();
			
			return _limit_date;
		}

		public static void exeTakeOverSetingSearch( TakeOverManager mgr ) {

			HttpRequest2 req = new HttpRequest2();
			req.Startup();
			req.Url = Common.GetWebServerURL ("web/takeover/exe_takeover_search.php");
			req.Field["user_id"] = UserData.GetUserId();
			req.Field["takeover_key"] = UserData.GetTakeOverKey();
			req.Field["now_date"] = TimeManager.GetNowDateTime( false ).ToString("yyyy-MM-dd HH:mm:ss");
			req.ChkTokenFlg = true;
			req.SetCallBack(mgr.TakeOverSearchErrorAction, mgr.TakeOverSearchSuccessAction);
			req.ConnectionWithRequest();
		}

		/// <summary>
		/// Returns true only when every character is one UTF-8 byte, no full-width digit, letter,
		/// colon, hyphen or space appears, at least one ASCII letter or digit appears, and no ASCII
		/// punctuation appears. "abc123" passes, "abc-12" fails on the hyphen, and an empty string
		/// fails for lacking a letter or digit. Length limits are not checked here.
		/// </summary>
		public static bool CheckEn( string inChar ) {

			bool	bRet = true;
			
			//全角かどうか？
			string	ng1 = "[０-９Ａ-Ｚａ-ｚ：－　]";
			//英数字のみ
			string 	ok1 = "[a-zA-Z0-9]";
			//記号含む
			string 	ng2 = "[!-/:-@\\[-`{-~]";

			// 半角・全角合わせて何文字かに関係なくバイト数の確認を先にしておく
			int str_len		= inChar.Length;
			int	str_len_byte = Encoding.UTF8.GetByteCount ( inChar );	
			// The UTF-8 byte count equals the length only when every character is ASCII, so this
			// test alone rejects any non-ASCII text.
			if ( str_len != str_len_byte ){
				bRet = false;
			}

			//全角かどうか？
			if (Regex.IsMatch( inChar , ng1 )) {
				bRet = false;
			}
			
			//英数字のみ
			if (!Regex.IsMatch( inChar , ok1 )) {
				bRet = false;
			}
			
			//記号含む
			if (Regex.IsMatch( inChar , ng2 )) {
				bRet = false;
			}
			
			return bRet;
		}
	
	
	}
}
