/*
 * Callbacks given the page numbers before and after, when a paging animation starts and ends.
 */
using UnityEngine;

namespace Paging
{
    /// <summary>
    /// バナー表示中コールバック:Interface
    /// </summary>
    internal interface PagingElementCallBackInterface
    {
        void OnAnimationStart(int beforePage, int afterPage);

        void OnAnimationEnd(int beforePage, int afterPage);
    }
}
