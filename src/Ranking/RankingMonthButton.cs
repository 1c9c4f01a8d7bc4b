/*
 * Runs one of the two month tab buttons, either the current month or the previous month as set by
 * _prev_month_flg, each linked to the other through _other_btn. Awake and Init set the month and
 * enable a button only when the other month is the one showing. A press disables this button,
 * enables the other, updates the top month display, sets the this-month flag in RankingSaveData
 * and rebuilds the list through RankingMonth.ChangeRanking.
 */
using UnityEngine;
using GameLib;

namespace Ranking
{
	public class RankingMonthButton : MonoBehaviour
	{
		[SerializeField]
		private bool _prev_month_flg;

		[SerializeField]
		private GameObject _hide;

		[SerializeField]
		private GameObject _show;
		
		[SerializeField]
		private GameObject _month_image;
		
		[SerializeField]
		private GameObject _other_btn;
		
		[SerializeField]
		private GameObject _top_month;

		[SerializeField]
		private ButtonAction _button;
		
		private int _month;
		private bool _able_push_flg = true;

		//! Awake
		public void Awake ()
		{
			// TimeManager's clock supplies a first month, with AddMonths handling the year
			// boundary. Init later replaces it with the server's month.
			System.DateTime now = TimeManager.GetNowDateTime();
			
			if (_prev_month_flg) {
				EnablePush (SingletonMonoBehaviour<RankingSaveData>.Instance._this_month_flg);
				now = now.AddMonths (-1);
			} else {
				EnablePush (!SingletonMonoBehaviour<RankingSaveData>.Instance._this_month_flg);
			}
			
			_month = now.Month;
			
			// ちらつき防止用
			_month_image.GetComponent<RankingPrefabChange>().SetAlpha(1);
		}
		
		//! Update
		private void Update ()
		{
		}
		
		public void Init (int month)
		{
			_month = month;
			
			if (_prev_month_flg) {
				EnablePush (SingletonMonoBehaviour<RankingSaveData>.Instance._this_month_flg);
				// A month of 1 wraps round to 12, December of the previous year.
				_month--;
				if (_month < 1) _month = 12;
			} else {
				EnablePush (!SingletonMonoBehaviour<RankingSaveData>.Instance._this_month_flg);
			}
			
			// The image index is month - 1, so December (12) is index 11.
			_month_image.GetComponent<RankingPrefabChange>().Change(_month - 1);
			
			_button.SetActionFunction (() => {
				
				// Presses on a disabled button are ignored.
				if (!_able_push_flg) {
					return;
				}

				PushButton ();
			});
			
			// ちらつき防止用
			_month_image.GetComponent<RankingPrefabChange>().SetAlpha(1);
		}
		
		//-------------------------------------------------------
		private void PushButton ()
		{
			EnablePush (false);
			_other_btn.GetComponent<RankingMonthButton> ().EnablePush ();
			
			
			if (_prev_month_flg) { // カウントした月の変更
				_top_month.GetComponent<RankingThisMonthSelect> ().Change (_month - 1);
			} else {
				_top_month.GetComponent<RankingThisMonthSelect> ().Change (_month - 1);
			}
			
			// ChangeRanking reads this flag, so it must be set before the call.
			SingletonMonoBehaviour<RankingSaveData>.Instance._this_month_flg = !_prev_month_flg;
			SingletonMonoBehaviour<Ranking.RankingMonth>.Instance.ChangeRanking ();
		}
		
		//! ボタンを（停止する）
		public void EnablePush (bool enable_flg = true)
		{
			// Switches between the enabled and disabled visuals and updates the flag that gates
			// presses.
			if (enable_flg) { // 押せる
				_hide.SetActive (false);
				_show.SetActive (true);
				_able_push_flg = true;
			} else { // 停止
				_hide.SetActive (true);
				_show.SetActive (false);
				
 				_able_push_flg = false;
			}
		}
	}
}
