/*
 * Manager component that only holds a scroll list assigned in the inspector.
 */
using UnityEngine;

namespace Team
{
	/// <summary>
	/// 所属選手取得システム
	/// </summary>
	public class ScrollTeamChara : CommonManager
	{
        #region
        [SerializeField]
        ScrollControlList _scroll_list;
        #endregion
	}
}
