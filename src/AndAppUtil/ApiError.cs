/*
 * Maps an error code, given as an int or as the enum, to display text from
 * DefineError.ERROR_MESSAGE, falling back to the ERROR_UNKNOWN text.
 */
using UnityEngine;

namespace AndAppUtil{
    // ERROR_CODEから、文言を取得するクラス
    public static class ApiError {

        // int型のエラーコードを変換して、エラー文言生成
        public static string GetErrorMessage(int a_error_code){
            // The cast accepts ints that match no member; the overload below handles them.
            return GetErrorMessage((DefineError.ERROR_CODE)a_error_code);
        }
        // ERROR_CODEのエラーコードを変換して、エラー文言生成
        public static string GetErrorMessage(DefineError.ERROR_CODE a_error_code){
            // 存在しないエラーコードは、想定のエラーコードに変換。
            if (!DefineError.ERROR_MESSAGE.ContainsKey(a_error_code)){
                a_error_code = DefineError.ERROR_CODE.ERROR_UNKNOWN;
            }
            return DefineError.ERROR_MESSAGE[a_error_code];
        }
    }
}
