/*
 * Fills the first view of a login bonus: after restarting the view's Animator, its panels show the
 * bonus's sorted rewards in day order.
 */
using UnityEngine;

using Login;

namespace Login
{
	public class LoginStep1 : MonoBehaviour {

		[SerializeField]
		private LoginOnePanel[]	_aryLoginPanel;

		public void SetData(LoginManager.LoginBonusInfo loginBonusInfo){
			Animator animator	= gameObject.GetComponent<Animator>();
			animator.Play(0);

			System.Collections.Generic.List<LoginManager.LoginBonusReward> ary = loginBonusInfo.RewardList;


			// Panels beyond the reward count are hidden, and rewards beyond the panel count are
			// not shown.
			for(int i = 0; i < _aryLoginPanel.Length; i++)
			{
				LoginOnePanel anUnit = _aryLoginPanel[i];
				if( i < ary.Count)
				{
					LoginManager.LoginBonusReward loginBonusReward = ary[i];
					anUnit.SetData(loginBonusReward);
					anUnit.gameObject.SetActive(true);
				}
				else
				{
					anUnit.gameObject.SetActive(false);
				}
			}


		}

	}
}
