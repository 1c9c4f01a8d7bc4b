/*
 * Supplies the two StdChara.SORT values set in the Inspector, NONE unless changed, as the integer
 * sort IDs that ConfirmSortButtonBase compares and returns.
 */
using UnityEngine;

public class ConfirmSortButton : ConfirmSortButtonBase
{
	/// <summary>
	/// 昇順のソート
	/// </summary>
	[SerializeField]
	private StdChara.SORT	_sort_asc = StdChara.SORT.NONE;

	/// <summary>
	/// 降順のソート
	/// </summary>
	[SerializeField]
	private StdChara.SORT	_sort_desc = StdChara.SORT.NONE;
	
	public override int GetSortAsc(){
		return (int)_sort_asc;
	}
	
	public override int GetSortDesc(){
		return (int)_sort_desc;
	}
}
