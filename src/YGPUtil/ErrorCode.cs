/*
 * Defines the game player SDK error codes and their user-facing messages. DefineError holds the
 * code enum and a dictionary that maps each of the 13 codes to a Japanese message; several codes
 * share the same generic text. ApiError turns a raw integer or enum code into a message and falls
 * back to the ERROR_UNKNOWN text for any code that has no entry. Dictionary keys are enum members,
 * so any new code needs an enum member and a dictionary entry, or it will get the fallback
 * message.
 */
using System.Collections.Generic;

namespace YGPUtil {

    ///<summary>
    /// ゲームプレイヤーのエラーコード
    ///</summary>
    public static class DefineError {
        ///<summary>
        /// エラーコード実態
        ///</summary>
        public enum ERROR_CODE {
            ///<summary>予期せぬエラー</summary>
            ERROR_UNKNOWN = 300,

            ///<summary>ゲームプレイヤーからゲーム起動していない(Androidのみ)</summary>
            ERROR_SDK_HELPER_NOT_FOUND = 200,

            ///<summary>通信エラー</summary>
            ERROR_API_CONNECTION_FAILED = 201,

            ///<summary>SDK初期化が未完了</summary>
            ERROR_INIT_UNINITIALIZED = 203,

            ///<summary>初期化失敗</summary>
            ERROR_INIT_INVALID_PARAMETER = 204,

            ///<summary>Yahoo! ゲームプレイヤーが見つからない</summary>
            ERROR_API_PLAYER_NOT_FOUND = 205,

            ///<summary>決済エラー</summary>
            ERROR_PAYMENT_INVALID_PRODUCT_ID = 206,

            ///<summary>決済エラー</summary>
            ERROR_PAYMENT_INVALID_ORDER_ID = 207,

            ///<summary>決済タイムアウト</summary>
            ERROR_PAYMENT_TIMEOUT = 103,

            ///<summary>上限金額</summary>
            ERROR_PAYMENT_LIMIT = 107,

            ///<summary>ユーザー取消 - 検証失敗</summary>
            ERROR_PAYMENT_CANCEL1 = 110,

            ///<summary>ユーザー取消 - 拡張リスク対応</summary>
            ERROR_PAYMENT_CANCEL2 = 111,

            ///<summary>ユーザー認証に失敗</summary>
            ERROR_PAYMENT_FAILED_LOGIN = 401
        };

        ///<summary>
        /// エラーコードとメッセージの紐付け
        ///</summary>
        public static Dictionary<ERROR_CODE, string> ERROR_MESSAGE = new Dictionary<ERROR_CODE, string> {
            {ERROR_CODE.ERROR_UNKNOWN, "予期せぬエラーが\n発生しました。"},
            {ERROR_CODE.ERROR_SDK_HELPER_NOT_FOUND, "アプリケーションを終了して\nYahoo!ゲームプレイヤーから起動してください。"},
            {ERROR_CODE.ERROR_API_CONNECTION_FAILED, "サーバーとの通信に失敗しました。\nネットワーク接続環境を確認して\n再度お試しください。"},
            {ERROR_CODE.ERROR_INIT_UNINITIALIZED, "予期せぬエラーが\n発生しました。"},
            {ERROR_CODE.ERROR_INIT_INVALID_PARAMETER, "予期せぬエラーが\n発生しました。"},
            {ERROR_CODE.ERROR_API_PLAYER_NOT_FOUND, "予期せぬエラーが\n発生しました\nYahoo!ゲームプレイヤーを再起動してください。"},
            {ERROR_CODE.ERROR_PAYMENT_INVALID_PRODUCT_ID, "予期せぬエラーが\n発生しました。"},
            {ERROR_CODE.ERROR_PAYMENT_INVALID_ORDER_ID, "予期せぬエラーが\n発生しました。"},
            {ERROR_CODE.ERROR_PAYMENT_TIMEOUT, "決済処理に失敗しました。"},
            {ERROR_CODE.ERROR_PAYMENT_LIMIT, "決済処理に失敗しました。"},
            {ERROR_CODE.ERROR_PAYMENT_CANCEL1, "購入を取り消しました。"},
            {ERROR_CODE.ERROR_PAYMENT_CANCEL2, "購入を取り消しました。"},
            {ERROR_CODE.ERROR_PAYMENT_FAILED_LOGIN, "決済処理に失敗しました。"},
        };
    }

    /// <summary>
    /// Message lookup for error codes, with a fallback to the unknown-error text.
    /// </summary>
    public static class ApiError {
        public static string GetErrorMessage(int a_error_code) {
            // Casting any int succeeds even when no enum member has that value, so a code such as
            // 999 reaches the lookup and gets the fallback, while 110 gets its cancel message.
            return GetErrorMessage((DefineError.ERROR_CODE)a_error_code);
        }

        public static string GetErrorMessage(DefineError.ERROR_CODE a_error_code) {

            // Every enum member has an entry today, so only raw ints outside the enum take this
            // branch.
            if (!DefineError.ERROR_MESSAGE.ContainsKey(a_error_code)) {
                a_error_code = DefineError.ERROR_CODE.ERROR_UNKNOWN;
            }

            // ERROR_UNKNOWN must stay in the dictionary, or the fallback lookup throws
            // KeyNotFoundException.
            return DefineError.ERROR_MESSAGE[a_error_code];
        }
    }
}
