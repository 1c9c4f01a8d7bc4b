/*
 * Opens the rule dialog when this object is pressed. Awake adds a ButtonAction with scale and
 * color feedback off, and the press runs OnMouseDown, then ResetState, then shows _dialog_rule.
 */
using UnityEngine;

namespace Ranking
{
public class RankingRuleBtn : MonoBehaviour {
	private ButtonAction _button;
	[SerializeField]
	private GameObject _ranking;
	[SerializeField]
	private GameObject _dialog_rule;

	// Use this for initialization
	void Awake () {		
		_button = gameObject.AddComponent<ButtonAction>();
		_button._scale_flg = false;
		_button._color_flg = false;
		_button.SetActionFunction( delegate ()
		                            {
			_button.OnMouseDown();
			PushButton ();
		});
	}
	
	// Update is called once per frame
	void Update () {
	
	}
		
	private void PushButton()
	{
		_button.ResetState ();
		
			
		_dialog_rule.SetActive (true);
	}
}
}
