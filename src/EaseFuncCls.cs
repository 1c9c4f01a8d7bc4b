using UnityEngine;
using System;

/// <summary>
/// 数値が最小値から最大値に変化するまでの、変化の仕方を決めるイージングを計算するクラスのインターフェイス
/// </summary>
public abstract class EaseFuncCls
{
    //---------------------------------------------------------------
    /// <summary>
    /// イージング計算タイプ
    /// </summary>
    //---------------------------------------------------------------
    public enum Type
    {
        /// <summary>
        /// 単調増加
        /// </summary>
        Linear  = 1,
        /// <summary>
        /// 4次関数的に変化
        /// </summary>
        QuarticIn,
        /// <summary>
        /// 1/4円的に変化
        /// </summary>
        CircularIn,
    };

    //---------------------------------------------------------------
    /// <summary>
    /// イージング計算クラスを取得
    /// </summary>
    /// <param name="type">該当するタイプに応じて、Typeの名前のクラスを返す</param>
    /// <returns>イージング計算クラス</returns>
    //---------------------------------------------------------------
    public static EaseFuncCls GetEaseFuncCls(Type type)
    {
        // Returns null for any value outside the three cases, so callers must check.
        EaseFuncCls easeFuncCls=null;

        switch (type)
        {
            case Type.Linear:        easeFuncCls = new EaseLinear();     break;
            case Type.QuarticIn:     easeFuncCls = new EaseQuartic();    break;
            case Type.CircularIn:    easeFuncCls = new EaseCircular();   break;
        }
        return easeFuncCls;
    }


    //! イージング計算
    /*!
        数値が最小値から最大値に変化するに至る割合 t と、数値の最小値・最大値を受け取り、それに応じた計算結果を返す
        @param[in] t        : 数値が変化する割合
        @param[in] startVal : 数値の変化開始時の値
        @param[in] endVal   : 数値の変化終了時の値
        @retval    : 数値が変化する割合 t のときの数値
     */
    public abstract float func(
        float t             //!< 数値が最小値から最大値に変化するに至る割合 t
       ,float startVal      //!< 数値の最小値
       ,float endVal        //!< 数値の最大値
    );
};



public class EaseLinear : EaseFuncCls
{
    public override float func(
        float   t            //!< 数値が最小値から最大値に変化する割合 t
       ,float   startVal     //!< 数値の最小値
       ,float   endVal       //!< 数値の最大値
    ){
        // t is meant to run from 0 to 1; t=0.5 from 0 to 10 gives 5.
        float a = endVal-startVal;
        return (a*t+startVal);
    }

};

public class EaseQuartic : EaseFuncCls
{
    public override float func(
        float   t            //!< 数値が最小値から最大値に変化する割合
       ,float   startVal     //!< 数値の最小値
       ,float   endVal       //!< 数値の最大値
    ){
        float a = endVal-startVal;
        // Despite the name this is cubic: t=0.5 from 0 to 10 gives 1.25.
        return ( a * t * t * t + startVal);
    }

};

public class EaseCircular : EaseFuncCls
{
    public override float func(
        float t,             //!< 数値が最小値から最大値に変化する割合
        float startVal,      //!< 数値の最小値
        float endVal         //!< 数値の最大値
    ) {
        float a = endVal-startVal;

        // t is meant to run from 0 to 1; t past 1 makes the square root NaN.
        return (- a * (Mathf.Sqrt(1 - t * t) - 1) + startVal);
    }
};
