/*
 * Collects pending data requests as one bit per UserDataManager.DataType in a static 64-bit mask,
 * reported as hex and cleared by Reset.
 */
using UnityEngine;

namespace GameLib
{
    /// <summary>
    /// リクエストを投げたいリストを溜めておく
    /// </summary>
    public static class DataRequestPool
    {
        //リクエストするフラグ。
        public static ulong _flag = 0;
        
        /// <summary>
        /// リクエストすべきものを指定する
        /// </summary>
        public static void SetFlag(UserDataManager.DataType dataType)
        {
            ulong bitMask = 1;
            // A type value of 3 sets bit 8 (0x8), and GetRequestFlag then returns "8". A ulong
            // shift uses only the low six bits of the count, so type values must stay below 64 to
            // get distinct bits.
            ulong setFlag = bitMask << (int)dataType;
            _flag = _flag | setFlag;
        }
        
        /// <summary>
        /// リクエストがあるかどうか
        /// </summary>
        public static bool IsExistRequest()
        {
            return (_flag != 0);
        }

        /// <summary>
        /// 外部通知用：リクエストフラグ文字列
        /// </summary>
        public static string GetRequestFlag()
        {
            return _flag.ToString("x");
        }
        
        /// <summary>
        /// リセットする
        /// </summary>
        public static void Reset()
        {
            _flag = 0;
        }
    }
}
