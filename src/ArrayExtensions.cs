/*
 * Adds extension methods on arrays, namely in-place multi-key sorts and null and index checks,
 * plus a null check on Unity objects. Each Sort overload takes two to five selector and direction
 * pairs and builds one comparison that tries the keys in order, returning at the first non-zero
 * result. The overloads differ only in how many keys they chain, so a change to the comparison
 * logic has to be made in each of them.
 */
using System;

public static class ArrayExtensions
{
    /// <summary>
    /// 配列を、複数アイテムを基準にして並び変えを行います。
    /// </summary>
    public static void Sort<TSource, TResult>(
                this TSource[] array,
                Func<TSource, TResult> selector1, bool descending_flg1,
                Func<TSource, TResult> selector2, bool descending_flg2)
                where TResult : IComparable
    {
        // Array.Sort is not a stable sort, so elements equal on every key may change relative
        // order; the selectors run on every comparison, so costly selectors are recomputed many
        // times.
        Array.Sort(array,
            (x, y) =>
            {
                int compare_flg;
                // Descending swaps the operands: for keys 3 and 5, 5.CompareTo(3) is positive, so
                // the element with 5 sorts first. A null key on the receiving side throws
                // NullReferenceException.
                compare_flg = descending_flg1 ? selector1(y).CompareTo(selector1(x)) : selector1(x).CompareTo(selector1(y));
                if (compare_flg != 0)
                {
                    return compare_flg;
                }

                // The last key's result is returned as is, so zero means the two elements tie on
                // both keys.
                compare_flg = descending_flg2 ? selector2(y).CompareTo(selector2(x)) : selector2(x).CompareTo(selector2(y));

                return compare_flg;
            });
    }

    /// <summary>
    /// All selectors share one TResult, so every key must be of the same comparable type, such as
    /// int for each.
    /// </summary>
    public static void Sort<TSource, TResult>(
                this TSource[] array,
                Func<TSource, TResult> selector1, bool descending_flg1,
                Func<TSource, TResult> selector2, bool descending_flg2,
                Func<TSource, TResult> selector3, bool descending_flg3)
                where TResult : IComparable
    {
        Array.Sort(array,
            (x, y) =>
            {
                int compare_flg;
                compare_flg = descending_flg1 ? selector1(y).CompareTo(selector1(x)) : selector1(x).CompareTo(selector1(y));
                if (compare_flg != 0)
                {
                    return compare_flg;
                }

                compare_flg = descending_flg2 ? selector2(y).CompareTo(selector2(x)) : selector2(x).CompareTo(selector2(y));
                if (compare_flg != 0)
                {
                    return compare_flg;
                }

                // Reached only when the first two keys tie.
                compare_flg = descending_flg3 ? selector3(y).CompareTo(selector3(x)) : selector3(x).CompareTo(selector3(y));

                return compare_flg;
            });
    }

    public static void Sort<TSource, TResult>(
                this TSource[] array,
                Func<TSource, TResult> selector1, bool descending_flg1,
                Func<TSource, TResult> selector2, bool descending_flg2,
                Func<TSource, TResult> selector3, bool descending_flg3,
                Func<TSource, TResult> selector4, bool descending_flg4)
                where TResult : IComparable
    {
        Array.Sort(array,
            (x, y) =>
            {
                int compare_flg;
                compare_flg = descending_flg1 ? selector1(y).CompareTo(selector1(x)) : selector1(x).CompareTo(selector1(y));
                if (compare_flg != 0)
                {
                    return compare_flg;
                }

                compare_flg = descending_flg2 ? selector2(y).CompareTo(selector2(x)) : selector2(x).CompareTo(selector2(y));
                if (compare_flg != 0)
                {
                    return compare_flg;
                }

                compare_flg = descending_flg3 ? selector3(y).CompareTo(selector3(x)) : selector3(x).CompareTo(selector3(y));
                if (compare_flg != 0)
                {
                    return compare_flg;
                }

                // The fourth key is consulted only after three ties.
                compare_flg = descending_flg4 ? selector4(y).CompareTo(selector4(x)) : selector4(x).CompareTo(selector4(y));

                return compare_flg;
            });
    }

    public static void Sort<TSource, TResult>(
                this TSource[] array,
                Func<TSource, TResult> selector1, bool descending_flg1,
                Func<TSource, TResult> selector2, bool descending_flg2,
                Func<TSource, TResult> selector3, bool descending_flg3,
                Func<TSource, TResult> selector4, bool descending_flg4,
                Func<TSource, TResult> selector5, bool descending_flg5)
                where TResult : IComparable
    {
        Array.Sort(array,
            (x, y) =>
            {
                int compare_flg;
                compare_flg = descending_flg1 ? selector1(y).CompareTo(selector1(x)) : selector1(x).CompareTo(selector1(y));
                if (compare_flg != 0)
                {
                    return compare_flg;
                }

                compare_flg = descending_flg2 ? selector2(y).CompareTo(selector2(x)) : selector2(x).CompareTo(selector2(y));
                if (compare_flg != 0)
                {
                    return compare_flg;
                }

                compare_flg = descending_flg3 ? selector3(y).CompareTo(selector3(x)) : selector3(x).CompareTo(selector3(y));
                if (compare_flg != 0)
                {
                    return compare_flg;
                }

                compare_flg = descending_flg4 ? selector4(y).CompareTo(selector4(x)) : selector4(x).CompareTo(selector4(y));
                if (compare_flg != 0)
                {
                    return compare_flg;
                }

                // With five keys, a single comparison can call up to ten selectors.
                compare_flg = descending_flg5 ? selector5(y).CompareTo(selector5(x)) : selector5(x).CompareTo(selector5(y));

                return compare_flg;
            });
    }

    /// <summary>
    /// 配列が無いか
    /// </summary>
    public static bool IsNull<TSource>(this TSource[] array)
    {
        // Checks only for a null reference; an empty array returns false.
        return array == null;
    }

    /// <summary>
    /// 添字が配列の範囲内か
    /// </summary>
    public static bool IsInRange<TSource>(this TSource[] array, int index)
    {
        // For a length-3 array, indexes 0 to 2 give true while -1 and 3 give false; a null array
        // gives false for any index, so callers can index safely after a true result.
        return array != null && 0 <= index && index < array.Length;
    }

    /// <summary>
    /// オブジェクトが無いか (破棄済みも無いとみなす)
    /// </summary>
    public static bool IsNull(this UnityEngine.Object obj)
    {
        // Unity's overloaded == is what makes destroyed objects compare equal to null here, since
        // obj is typed UnityEngine.Object; being an extension method, it can be called on a null
        // reference without throwing.
        return obj == null;
    }
}
