/*
 * Defines the error codes as negative int enum values grouped by range: -10001 for general errors,
 * -20001 for helper startup, -21xxx for API, payment and authentication, and -30xxx for
 * initialization. A static dictionary pairs every member with Japanese display text, using
 * embedded newlines for line breaks, and ApiError.GetErrorMessage reads that text by key. Many
 * codes share the same generic unexpected-error text, so the message alone does not identify the
 * code.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AndAppUtil{
	/// <summary>
	/// The dictionary is filled by collection-initializer Add calls in the static initializer, so a
	/// repeated key there would make the first use of DefineError throw
	/// TypeInitializationException.
	/// </summary>
	public static class DefineError
	{
		// エラーコード
		public enum ERROR_CODE :int
		{
			// 一般
			ERROR_UNKNOWN                       = -10001,

			// SDKHelper起動エラー
			ERROR_SDK_HELPER_NOT_FOUND          = -20001,	// 連携しているSDKHelperがインストールされていない

			// API通信エラー（ERROR_API_XXXXX）
			ERROR_API_CONNECTION_FAILED			= -21000,	// 通信エラー（接続エラー）
			/// <summary>
			/// ApiError's int overload casts raw numbers straight to this enum, so each value must
			/// equal the number callers pass in; renumbering a member changes which message that
			/// number gets.
			/// </summary>
			ERROR_API_UNEXPECT_RESPONSE			= -21001,	// 通信エラー（想定外のレスポンス）
			ERROR_API_INVALID_RESPONSE			= -21002,	// 通信エラー（不正なレスポンス）
			ERROR_API_INVALID_PARAMETER			= -21003,	// 通信エラー（不正なパラメータ）
			ERROR_API_INTERNAL					= -21004,	// 通信エラー（サーバ処理エラー）
			ERROR_API_DUPLICATE_CLINET_ID       = -21005,	// ClientIDの重複起動
			/// <summary>
			/// Values jump from -21005 to -21014 because -21011 to -21013 are the payment codes
			/// below; enum members may share a value, and a reused value would become a duplicate
			/// dictionary key.
			/// </summary>
			ERROR_API_HELPER_CONNECTION_FAILED  = -21014,	// SDKHelperとの連携エラー（SDKHelperからAPIサーバーとの通信に失敗した）
			ERROR_API_CHECK_SUM                 = -21015,	// チェックサムの異常
			ERROR_API_SDK_NOT_COMPATIBILITY     = -21050,	// サーバーとの互換性がないSDK
			ERROR_API_HELPER_NOT_COMPATIBILITY  = -21051,	// サーバーとの互換性がないSDKHelper
			ERROR_API_PLAYER_NOT_FOUND          = -21071,	// 通信で使用したプレイヤーエントリIDはサーバー内で未登録と判定された
			
			// 課金エラー（ERROR_PAYMENT_XXXXX）
			ERROR_PAYMENT_CANCEL				= -21011,	// 課金キャンセル
			ERROR_PAYMENT_FAILED_SYNC			= -21012,	// 課金完了APIの通信に失敗
			ERROR_PAYMENT_FAILED_ASYNC			= -21013,	// 課金は成功しているが、サーバー側で処理に失敗
			/// <summary>
			/// Its text asks the user to restart the application, unlike the other payment codes,
			/// which show a payment-failure or cancellation text.
			/// </summary>
			ERROR_PAYMENT_UNCONSUME_PRODUCT_ID	= -21022,	// 未完了の決済がある
			ERROR_PAYMENT_LIMIT    				= -21032,	// 決済失敗(限度額オーバー)
			ERROR_PAYMENT_DUPLICATE				= -21042,	// 同じ商品の決済を既に実行中

			// 認証関連
			ERROR_AUTH_IdP_LINKED_PLAYER        = -21061,	// ログイン失敗(他プレイヤに使用されているアカウント)
			/// <summary>
			/// Of the two authentication codes, only the linked-player one has its own text; this
			/// one shows the generic unexpected-error message.
			/// </summary>
			ERROR_AUTH_INAPPID_NOT_FOUND        = -21062,	// 同じアプリケーションIDのプレイヤがサーバ上で未登録と判定された

			// 初期化系
			ERROR_INIT_UNINITIALIZED            = -30001,	// 初期化APIが呼び出されていない（初期化の成功が確認できていない場合）
			ERROR_INIT_DUPLICATE				= -30002,	// 初期化API呼び出し済み状態で再度初期化を実行した場合に返却される
			ERROR_INIT_INVALID_PARAMETER		= -30003,	// 不正な引数を指定
			ERROR_INIT_INVALID_RESPONSE			= -30004,	// 不正なレスポンス
			/// <summary>
			/// Unlike ERROR_API_CONNECTION_FAILED, which asks the user to check the network, this
			/// shows the same text as ERROR_SDK_HELPER_NOT_FOUND.
			/// </summary>
			ERROR_INIT_CONNECTION_FAILED		= -30005,	// 通信エラー（接続エラー）
			ERROR_INIT_INTERNAL					= -30010,	// サーバ処理エラー
		}

		// エラーコードに対するメッセージの設定
		public static Dictionary<DefineError.ERROR_CODE,string> ERROR_MESSAGE = new Dictionary<DefineError.ERROR_CODE, string>(){
			{ DefineError.ERROR_CODE.ERROR_UNKNOWN,						"予期せぬエラーが\n発生しました。" },
			{ DefineError.ERROR_CODE.ERROR_SDK_HELPER_NOT_FOUND,		"アプリケーションを終了して\nAndAppから起動してください。" },
			{ DefineError.ERROR_CODE.ERROR_API_CONNECTION_FAILED,		"サーバーとの通信に失敗しました。\nネットワーク接続環境を確認して\n再度お試しください。" },
			{ DefineError.ERROR_CODE.ERROR_API_UNEXPECT_RESPONSE,		"予期せぬエラーが\n発生しました。" },
			{ DefineError.ERROR_CODE.ERROR_API_INVALID_RESPONSE,		"予期せぬエラーが\n発生しました。" },
			{ DefineError.ERROR_CODE.ERROR_API_INVALID_PARAMETER,		"予期せぬエラーが\n発生しました。" },
			{ DefineError.ERROR_CODE.ERROR_API_INTERNAL,				"予期せぬエラーが\n発生しました。" },
			{ DefineError.ERROR_CODE.ERROR_API_DUPLICATE_CLINET_ID,		"アプリケーションを重複して\n起動することはできません。" },

			{ DefineError.ERROR_CODE.ERROR_API_HELPER_CONNECTION_FAILED,"予期せぬエラーが\n発生しました。" },
			{ DefineError.ERROR_CODE.ERROR_API_CHECK_SUM,				"ファイルが壊れている可能性があります\n再インストールして\n再度お試しください。" },
			{ DefineError.ERROR_CODE.ERROR_API_SDK_NOT_COMPATIBILITY,	"予期せぬエラーが\n発生しました。" },
			{ DefineError.ERROR_CODE.ERROR_API_HELPER_NOT_COMPATIBILITY,"古いバージョンの\nAndAppを使用されています\nAndAppを再起動してください。" },
			{ DefineError.ERROR_CODE.ERROR_API_PLAYER_NOT_FOUND,		"予期せぬエラーが\n発生しました\nAndAppを再起動してください。" },

			{ DefineError.ERROR_CODE.ERROR_PAYMENT_CANCEL,				"購入を取り消しました。" },
			{ DefineError.ERROR_CODE.ERROR_PAYMENT_FAILED_SYNC,			"決済処理に失敗しました。" },
			{ DefineError.ERROR_CODE.ERROR_PAYMENT_FAILED_ASYNC,		"決済処理に失敗しました。" },
			{ DefineError.ERROR_CODE.ERROR_PAYMENT_UNCONSUME_PRODUCT_ID,"未完了の決済があります。\nアプリケーションを\n再起動してください。" },
			{ DefineError.ERROR_CODE.ERROR_PAYMENT_LIMIT,				"決済処理に失敗しました。" },
			{ DefineError.ERROR_CODE.ERROR_PAYMENT_DUPLICATE,			"決済処理に失敗しました。" },

			{ DefineError.ERROR_CODE.ERROR_AUTH_IdP_LINKED_PLAYER,		"このデータは\n別のAndAppユーザーで\n利用されています。\n「NEW GAME」をお選びください。" },
			{ DefineError.ERROR_CODE.ERROR_AUTH_INAPPID_NOT_FOUND,		"予期せぬエラーが\n発生しました。" },

			{ DefineError.ERROR_CODE.ERROR_INIT_UNINITIALIZED,			"予期せぬエラーが\n発生しました。" },
			{ DefineError.ERROR_CODE.ERROR_INIT_DUPLICATE,				"予期せぬエラーが\n発生しました。" },
			{ DefineError.ERROR_CODE.ERROR_INIT_INVALID_PARAMETER,		"予期せぬエラーが\n発生しました。" },
			{ DefineError.ERROR_CODE.ERROR_INIT_INVALID_RESPONSE,		"予期せぬエラーが\n発生しました。" },
			{ DefineError.ERROR_CODE.ERROR_INIT_CONNECTION_FAILED,		"アプリケーションを終了して\nAndAppから起動してください。" },
			{ DefineError.ERROR_CODE.ERROR_INIT_INTERNAL,				"予期せぬエラーが\n発生しました。" },
		};

	}
}
