/*
 * On Awake, shows the current month's image as a zero-based index, or the previous month's image
 * when the saved this-month flag is off.
 */
using UnityEngine;
using System;

namespace Ranking
{
public class RankingThisMonthSelect : RankingPrefabChange
{
	// Use this for initialization
	private void Awake()
	{
		DateTime now = TimeManager.GetNowDateTime();
		if(!SingletonMonoBehaviour<RankingSaveData>.Instance._this_month_flg){
			now = now.AddMonths (-1);
		}
		Change(now.Month-1);
	}
}
}
