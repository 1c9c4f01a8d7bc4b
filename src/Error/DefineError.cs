/*
 * Defines the error codes for the game's friend and injured-character features, and maps each code
 * to the Japanese message shown to the player. StdError reads this table to turn a code into
 * display text.
 */
using System.Collections.Generic;


namespace Error {
	public static class DefineError {
		/// <summary>
		/// Codes are grouped by feature in numeric blocks. 0 and 1 are general codes, 100 to 111
		/// cover friend search, release and requests, and 200 to 205 cover the injured list and
		/// treatment. StdError also accepts a raw int and casts it to this enum, so a number coming
		/// from elsewhere must match one of these values exactly.
		/// </summary>
		public enum ERROR_CODE {
			// 全体
			ERROR_UNKNOWN						= 0		//!< 汎用エラー
			, ERROR_NETWORK						= 1		//!< 通信汎用エラー
			
			// フレンド検索
			, ERROR_FRIEND_SEARCH_UNKNOWN				= 100	//!< 汎用エラー
			, ERROR_FRIEND_SEARCH_SAME_UUID				= 101	//!< 自分のuuid申請
			, ERROR_FRIEND_SEARCH_NOT_EXIST				= 102	//!< 該当者無し
			
			// フレンド解除
			, ERROR_FRIEND_RELEASE_UNKNOWN				= 103	//!< 汎用エラー
			
			// フレンド申請処理
			, ERROR_REQUEST_ALLOW_UNKNOWN				= 104	//!< 汎用エラー

			// フレンド否認処理
			, ERROR_REQUEST_DENY_UNKNOWN				= 105	//!< 汎用エラー

			// フレンド申請送信処理
			, ERROR_REQUEST_SEND_UNKNOWN				= 106	//!< 汎用エラー
			, ERROR_REQUEST_SEND_ALREADY_FRIEND			= 107	//!< 既にフレンド
			, ERROR_REQUEST_SEND_ALREADY_REQUEST		= 108	//!< 既に申請中
			, ERROR_REQUEST_SEND_OVER_FRIEND_MYSELF		= 109	//!< 自分のフレンドが上限超え
			, ERROR_REQUEST_SEND_OVER_FRIEND_TARGET		= 110	//!< 申請相手のフレンドが上限超え
			, ERROR_REQUEST_SEND_OVER_REQUEST			= 111	//!< 申請数が上限超え

			// けが人一覧
			, ERROR_INJURY_LIST_FRIEND_UNKNOWN			= 200	//!< 汎用エラー
			, ERROR_INJURY_LIST_FRIEND_NOT_EXIST		= 201	//!< フレンドいない

			// 治療
			, ERROR_FRIEND_TREATMENT_UNKNOWN			= 202	//!< 汎用エラー
			, ERROR_FRIEND_TREATMENT_LIMIT_OVER			= 203	//!< 治療回数オーバー
			, ERROR_FRIEND_TREATMENT_NOT_EXIST			= 204	//!< 対象のキャラがいない
			, ERROR_FRIEND_TREATMENT_ALREADY			= 205	//!< 対象のキャラがけが人ではない


		} ;
		
		/// <summary>
		/// Holds one entry per enum member, so every defined code has a message, and several codes
		/// share the same text. The embedded newlines are line breaks inside the displayed message.
		/// The field is public and not readonly, so other code can replace or add entries at
		/// runtime.
		/// </summary>
		public static Dictionary<ERROR_CODE, string> ERROR_MESSAGE = 
			new Dictionary<ERROR_CODE,string> 
			{
			{ERROR_CODE.ERROR_UNKNOWN, "予期せぬエラーが\n発生しました。"}
			, {ERROR_CODE.ERROR_NETWORK, "通信エラーが\n発生しました。"}
			, {ERROR_CODE.ERROR_FRIEND_SEARCH_UNKNOWN, "予期せぬエラーが\n発生しました。" }
			, {ERROR_CODE.ERROR_FRIEND_SEARCH_SAME_UUID, "該当するユーザーがいません。" }
			, {ERROR_CODE.ERROR_FRIEND_SEARCH_NOT_EXIST, "該当するユーザーがいません。" }
			, {ERROR_CODE.ERROR_FRIEND_RELEASE_UNKNOWN, "予期せぬエラーが\n発生しました。"}
			, {ERROR_CODE.ERROR_REQUEST_ALLOW_UNKNOWN, "予期せぬエラーが\n発生しました。"}
			, {ERROR_CODE.ERROR_REQUEST_DENY_UNKNOWN, "予期せぬエラーが\n発生しました。"}
			, {ERROR_CODE.ERROR_REQUEST_SEND_UNKNOWN, "予期せぬエラーが\n発生しました。"}
			, {ERROR_CODE.ERROR_REQUEST_SEND_ALREADY_FRIEND, "そのユーザはすでに\nフレンドになっています。"}
			, {ERROR_CODE.ERROR_REQUEST_SEND_ALREADY_REQUEST, "そのユーザは\nフレンド申請中です。"}
			, {ERROR_CODE.ERROR_REQUEST_SEND_OVER_FRIEND_MYSELF, "フレンド数が上限に達しており\nフレンド申請出来ません。"}
			, {ERROR_CODE.ERROR_REQUEST_SEND_OVER_FRIEND_TARGET, "申請相手のフレンド数、もしくは\n申請数が上限に達しており\n申請出来ませんでした。"}
			, {ERROR_CODE.ERROR_REQUEST_SEND_OVER_REQUEST, "申請相手のフレンド数、もしくは\n申請数が上限に達しており\n申請出来ませんでした。"}
			, {ERROR_CODE.ERROR_INJURY_LIST_FRIEND_UNKNOWN, "予期せぬエラーが\n発生しました。"}
			, {ERROR_CODE.ERROR_INJURY_LIST_FRIEND_NOT_EXIST, "該当する選手がいません。"}
			, {ERROR_CODE.ERROR_FRIEND_TREATMENT_UNKNOWN, "予期せぬエラーが\n発生しました。"}
			, {ERROR_CODE.ERROR_FRIEND_TREATMENT_LIMIT_OVER, "1日の治療回数を\n超えています。"}
			, {ERROR_CODE.ERROR_FRIEND_TREATMENT_NOT_EXIST, "該当する選手がいません。"}
			, {ERROR_CODE.ERROR_FRIEND_TREATMENT_ALREADY, "既に完治しています。"}
			
		};
	} ;
}
