/*
 * Sets up one division entry in the league screen. The division case decides which button group is
 * shown and how bright the grade display is. The division name appears either as digit sprites
 * with a "＋" or "部" label, or as plain text. The entry also shows the act cost and, for the
 * challenge and retry cases, gives the button a handler that records the choice in StdLeague and
 * moves the scene state. The Active methods each call InactiveAllCase first, so at most one button
 * group stays visible.
 */
using UnityEngine;
using System.Collections.Generic;

namespace League{
public class LeagueDivisionOne : MonoBehaviour{

/// <summary>
/// Holds the children this class looks up by name: grade_num with its "10" and "1" digit holders,
/// text_plus, text_bu, text_other, _dytext_challenge1, and a ColorSetter.
/// </summary>
[SerializeField]
private GameObject _grade_info_set;

[SerializeField]
private GameObject _case_challenge_set;
[SerializeField]	
private GameObject _case_retry_set;
[SerializeField]
private GameObject _case_cannot_challenge_set;

/// <summary>
/// Returns false without touching the UI when the case is NONE or either index is at or past the
/// end of its list; otherwise returns true.
/// </summary>
public bool SetDivisionData( DivisionData.DIVISION_CASE a_division_case, int a_league_idx, int a_division_idx) {
	List<LeagueData> league_data_list = StdLeague.GetLeagueList();
  	bool ret = true;

  	if (a_division_case == DivisionData.DIVISION_CASE.NONE) {
  		return false;
  	}

  	if (league_data_list.Count <= a_league_idx) {
  		return false;
  	}
  	if (league_data_list[a_league_idx]._division_list.Count <= a_division_idx) {
  		return false;
  	}

  	LeagueData league_data = league_data_list[a_league_idx];
  	DivisionData division_data = league_data._division_list[a_division_idx];

  	GameObject case_set = null;
	// case_set remembers which group was shown so the second switch can find its button;
	// SHORT_MAX_ACT hides every group and leaves case_set null.
	switch(a_division_case) {
	case DivisionData.DIVISION_CASE.CHALLENGE:
  		this.ActiveCaseChallenge();
  		case_set = _case_challenge_set;

	  	break;
	case DivisionData.DIVISION_CASE.RETRY:
  		this.ActiveCaseRetry();
  		case_set = _case_retry_set;
	  	break;
	case DivisionData.DIVISION_CASE.CANNOT_CHALLENGE:
  		this.ActiveCaseCannotChallenge();
  		case_set = _case_cannot_challenge_set;
	  	break;
	case DivisionData.DIVISION_CASE.SHORT_MAX_ACT:
  		this.InactiveAllCase();
	  	break;

  	default:
  		break;
	}

	// 部と+の分離
  	int division_num = -1;
  	// grade_num obj
  	GameObject tmp_tens = Common.GetFindGameObj( Common.GetFindGameObj( _grade_info_set, "grade_num"), "10");
  	GameObject tmp_ones = Common.GetFindGameObj( Common.GetFindGameObj( _grade_info_set, "grade_num"), "1");
  	// All digit holders and labels are hidden first, so nothing from an earlier call stays
  	// visible.
  	tmp_tens.SetActive(false);
  	tmp_ones.SetActive(false);
  	Common.GetFindGameObj( _grade_info_set, "text_plus").SetActive(false);
  	Common.GetFindGameObj( _grade_info_set, "text_bu").SetActive(false);
  	Common.GetFindGameObj( _grade_info_set, "text_other").SetActive(false);

  	// The number is parsed from the second character onward, so "＋12" gives 12; both digit holders
  	// then move 0.35 to the right to make room for the plus label.
  	if (division_data._name.IndexOf("＋") == 0) {
  		division_num = int.Parse( division_data._name.Substring( 1, division_data._name.Length-1) );
  		// grade_num obj の修正
  		Vector3 tmp_pos1 = tmp_tens.transform.localPosition;
  		tmp_tens.transform.localPosition = new Vector3( tmp_pos1.x + 0.35f, tmp_pos1.y, tmp_pos1.z);
  		Vector3 tmp_pos2 = tmp_ones.transform.localPosition;
  		tmp_ones.transform.localPosition = new Vector3( tmp_pos2.x + 0.35f, tmp_pos2.y, tmp_pos2.z);
  		Common.GetFindGameObj( _grade_info_set, "text_plus").SetActive(true);
  	}
  	else 
  	if (char.IsNumber(division_data._name, 0) && (division_data._name.IndexOf("部") == 1 ||
  	    (char.IsNumber(division_data._name, 1) && division_data._name.IndexOf("部") == 2))
  	) {
  		// The condition accepts one or two digits followed by "部"; dropping the last character
  		// leaves the number, so "3部" gives 3 and "12部" gives 12.
  		division_num = int.Parse( division_data._name.Substring( 0, division_data._name.Length-1) );
  		Common.GetFindGameObj( _grade_info_set, "text_bu").SetActive(true);
  	}
  	else {
  		// Any other name is shown as text, and division_num stays -1, so no digits are drawn.
  		TextUnit other_text = Common.GetFindGameObj( _grade_info_set, "text_other").GetComponent<TextUnit>();
  		other_text.SetText( division_data._name, 0, false);
  		other_text.gameObject.SetActive(true);
  	}

  	// division_num から桁数を算出する
  	if (division_num != -1) {

	  	Common.Log( "division_num = " + division_num); 
	  	// For 12 this gives tens 1 and ones 2, because integer division truncates before
	  	// FloorToInt sees the value.
	  	int tens = Mathf.FloorToInt(division_num/10);
	  	int ones = division_num % 10;

	  	// grade_num の10の桁
	  	if (tens > 0) {
		  	tmp_tens.SetActive(true);
		  	// The children named "0" to "9" act as digit sprites, and only the one matching the
		  	// digit stays on; a tens digit of 0 hides the whole tens holder instead.
		  	for( int i=0; i<10; i++) {
		  		bool act = false;
		  		if (i == tens) {
		  			act = true;
		  		}
		  		Common.GetFindGameObj( tmp_tens, i.ToString()).SetActive(act);
		  	}
		}
		else {
			tmp_tens.SetActive(false);
		}

	  	// grade_num の1の桁
	  	tmp_ones.SetActive(true);
	  	for( int i=0; i<10; i++) {
	  		bool act = false;
	  		if (i == ones) {
	  			act = true;
	  		}
	  		Common.GetFindGameObj( tmp_ones, i.ToString()).SetActive(act);
	  	}
	  }

	// 使用アクト数
  	int use_act = division_data._use_act;
	// The act cost is shown in every case that gets this far.
	TextUnit challenge_text = Common.GetFindGameObj( _grade_info_set, "_dytext_challenge1").GetComponent<TextUnit>();
	challenge_text.SetText( use_act.ToString(), 0, false);


	switch(a_division_case) {
	case DivisionData.DIVISION_CASE.CHALLENGE:
		// The handler keeps this call's league_data, division_data and indices. On tap it turns on
		// both masks, stores the selection and its ids, then switches to DIVISION_SELECT.
		Common.GetFindGameObj(case_set, "btn_challenge").GetComponent<ButtonAction>().SetActionFunction(()=>{
			Common.Log("challenge_button touch !!!!!!!");
			LeagueManager league_manager = (LeagueManager)CommonManager.Instance;
		  	league_manager.SetActiveMask1( true);
		  	league_manager.SetActiveMask2( true);
			StdLeague.SetSelectLeagueData( league_data );
			StdLeague.SetSelectDivisionData( division_data );

		  	((LeagueManager)CommonManager.Instance).SetSelectLeagueIdx( a_league_idx, league_data._league_id);
		  	((LeagueManager)CommonManager.Instance).SetSelectDivisionIdx( a_division_idx, division_data._division_id);

		  	StdLeague.SetLeagueSceneState( StdLeague.SCENE_STATE.DIVISION_SELECT);
		  	StdLeague.SetLeagueSceneState2( StdLeague.SCENE_STATE2.NONE);
		});
	  	break;
	case DivisionData.DIVISION_CASE.RETRY:
		// A retry stores the data in separate retry slots, sets no masks, and opens
		// CHALLENGE_DIALOG instead.
		Common.GetFindGameObj(case_set, "btn_retry").GetComponent<ButtonAction>().SetActionFunction(()=>{
			Common.Log("challenge_button touch !!!!!!!");

			StdLeague.SetRetryLeagueData( league_data );
			StdLeague.SetRetryDivisionData( division_data );

		  	StdLeague.SetLeagueSceneState( StdLeague.SCENE_STATE.CHALLENGE_DIALOG);
		  	StdLeague.SetLeagueSceneState2( StdLeague.SCENE_STATE2.NONE);
		});
	  	break;
	case DivisionData.DIVISION_CASE.CANNOT_CHALLENGE:
	  	break;
	case DivisionData.DIVISION_CASE.SHORT_MAX_ACT:
	  	break;

  	default:
  		break;
	}

	return ret;
}

/// <summary>
/// Returns false in every case; it is the only case that sets the grade display to full opacity.
/// </summary>
public bool ActiveCaseChallenge() {
  bool ret = false;
  this.InactiveAllCase();

  _case_challenge_set.SetActive(true);

  _grade_info_set.GetComponent<ColorSetter>().SetColor( new Color( 1f, 1f, 1f, 1f));

  return ret;
}

public bool ActiveCaseRetry() {
  bool ret = false;
  this.InactiveAllCase();

  _case_retry_set.SetActive(true);

  _grade_info_set.GetComponent<ColorSetter>().SetColor( new Color( 1f, 1f, 1f, 0.5f));

  return ret;
}

public bool ActiveCaseCannotChallenge() {
  bool ret = false;
  this.InactiveAllCase();

  _case_cannot_challenge_set.SetActive(true);

  _grade_info_set.GetComponent<ColorSetter>().SetColor( new Color( 1f, 1f, 1f, 0.5f));

  return ret;
}

public void InactiveAllCase() {

  _case_challenge_set.SetActive( false);
  _case_retry_set.SetActive( false);
  _case_cannot_challenge_set.SetActive( false);

  // The half alpha set here is the look that SHORT_MAX_ACT keeps.
  _grade_info_set.GetComponent<ColorSetter>().SetColor( new Color( 1f, 1f, 1f, 0.5f));
}



	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
}
