/*
 * A sort button with one ascending and one descending skill item key set in the inspector,
 * returned as ints through the base class overrides.
 */
using UnityEngine;

/// <summary>スキル並び順ソートボタン </summary>
public class ConfirmSkillItemSortButton : ConfirmSortButtonBase
{
	/// <summary>並び順を設定するためのインスペクタ・昇順</summary>
	[SerializeField] private Chara.SkillItemSort.SORT _sort_asc = Chara.SkillItemSort.SORT.NONE;

	/// <summary>並び順を設定するためのインスペクタ・降順</summary>
	[SerializeField] private Chara.SkillItemSort.SORT _sort_desc = Chara.SkillItemSort.SORT.NONE;

	public override int GetSortAsc() { return (int)_sort_asc; }

	public override int GetSortDesc() { return (int)_sort_desc; }
}
