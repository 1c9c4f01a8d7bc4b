/*
 * Shows today's reward of a login bonus, the one SetData marked with IsTodayGet, as an icon and,
 * for items, a count, after restarting the view's Animator.
 */
using UnityEngine;

namespace Login
{
	public class LoginStep2 : MonoBehaviour {
		[SerializeField]
		private ObjectIcon _icon;
		
		[SerializeField]
		private TextUnit _numText;

		public void SetData(Login.LoginManager.LoginBonusInfo loginBonusInfo){
			Animator animator	= gameObject.GetComponent<Animator>();
			animator.Play(0);
			
			
			// RewardToday stays null until LoginManager.SetData has run for this bonus, so this
			// needs that data in place.
			Login.LoginManager.LoginBonusReward	reward = loginBonusInfo.RewardToday;
			Login.LoginManager.LoginBonusReward.OneReward one = reward.RewardList[0];


			if(one.Type == Login.LoginManager.LoginBonusReward.RewardType.Chara){
				_numText.gameObject.SetActive(false);
				_icon.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_120, one.Id, 0, 0, ObjectIcon.FRAME.NONE);
			}
			else if(one.Type == Login.LoginManager.LoginBonusReward.RewardType.Item){
				_numText.gameObject.SetActive(true);
				_numText.SetText("×" + one.Num.ToString(), 0);
				_icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_120, one.Id, 0, 0, ObjectIcon.FRAME.NONE);
			}
		}

		
	}
}
