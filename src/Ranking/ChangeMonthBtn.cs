/*
 * Toggles the ranking between this month and the previous month with a pair of buttons that refer
 * to each other through _other_btn. Awake attaches a ButtonAction with a sound effect to the _show
 * object. Init sets the month image, then either updates the top month label or enables the
 * previous-month button. A press disables this button, enables its partner, writes the month
 * choice to RankingWinpoint and reloads the records.
 */
using UnityEngine;

namespace Ranking
{
public class ChangeMonthBtn : MonoBehaviour {
    [SerializeField]
    private bool _prev_month_flg = false;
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
	
	private ButtonAction _button;
	private int _month;
	/// <summary>
	/// Guards the press callback, and EnablePush keeps it in step with which of _show and _hide is
	/// active.
	/// </summary>
	private bool _able_push_flg = true;
	
	// Use this for initialization
	private void Awake () {
		_button = _show.AddComponent<ButtonAction>();
		_button._scale_flg = false;
		_button.SetPlaySe ("se_0001");
		
		_button.SetActionFunction(() => {
			if(!_able_push_flg){
				return;
			}
			PushButton();
		});
		
		_month_image.GetComponent<RankingPrefabChange>().SetAlpha (1);
	}
		
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Init(int month)
	{
		_month = month;
		_month_image.GetComponent<RankingPrefabChange>().Change (_month - 1);
		
		if(!_prev_month_flg){
			_top_month.GetComponent<RankingThisMonthSelect>().Change (_month - 1);
		}
		else{
			EnablePush ();
		}
	}
		
	private void PushButton()
	{		
		EnablePush(false);
		_other_btn.GetComponent<ChangeMonthBtn>().EnablePush ();
		
		_top_month.GetComponent<RankingThisMonthSelect>().Change (_month-1);
		SingletonMonoBehaviour<RankingWinpoint>.Instance._this_month_flg = !_prev_month_flg;
		SingletonMonoBehaviour<RankingWinpoint>.Instance.LoadRecordData_ChangeMonth();
	}
	
	public void EnablePush(bool enable_flg = true)
	{
		if(enable_flg){
			_hide.SetActive (false);
			_show.SetActive (true);
			_able_push_flg = true;
		}
		else{
			_hide.SetActive (true);
			_show.SetActive (false);
			_able_push_flg = false;
		}
	}
}
}
