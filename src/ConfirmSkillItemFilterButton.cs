using UnityEngine;

/// <summary>フィルター ( ラベルの前が ON / OFF ) ボタン </summary>
public class ConfirmSkillItemFilterButton : ConfirmFilterButtonBase
{
	/// <summary>
	/// Set per button in the inspector; its value is compared with SkillItemSort.FILTER.
	/// </summary>
	[SerializeField] private Chara.SkillItemSort.FILTER _filter = Chara.SkillItemSort.FILTER.NONE;

	/// <summary>フィルター情報のIDを返します</summary>
	public override int GetFilter()
	{
		return (int)_filter;
	}
}
