/*
 * Closes the rule dialog: a press shows the ranking object again and hides the dialog, with the
 * button's colour and scale effects turned off.
 */
using UnityEngine;
using GameLib;

namespace Ranking
{
	public class RankingDialogCloseBtn : MonoBehaviour
	{
		private ButtonAction _button;

		[SerializeField]
		private GameObject _ranking;

		[SerializeField]
		private GameObject _dialog_rule;

		void Awake ()
		{
			// ボタン設定
			_button = this.gameObject.AddComponent<ButtonAction> ();
			_button._color_flg = false;
			_button._scale_flg = false;
			_button.SetActionFunction (() => {
				// The press visuals are triggered here and then cleared by ResetState at the start
				// of PushButton.
				_button.OnMouseDown ();
				PushButton ();
			});
		}

		//! Update
		private void Update ()
		{

		}

		private void PushButton ()
		{
			_button.ResetState ();
			_ranking.SetActive (true);
			_dialog_rule.SetActive (false);
		}
	}
}
