/*
 * Shows one day's login reward in the calendar, choosing the background, the claimed stamp and the
 * animation from the reward's state, and the icon from its type.
 */
using UnityEngine;

namespace Login
{
	public class LoginOnePanel : MonoBehaviour {

		[SerializeField]
		private ObjectIcon _icon;

		[SerializeField]
		private TextUnit _numText;

		[SerializeField]
		private GameObject _bg1;

		[SerializeField]
		private GameObject _bg2;

		[SerializeField]
		private GameObject _alreadyGet;

		[SerializeField]
		private GameObject _animationRoot;

		private Animator _getAnimator;

		public void SetData(Login.LoginManager.LoginBonusReward info){

			Animator animator 	= _animationRoot.GetComponent<Animator>();

			// Today's reward is checked first: it shows the second background without the stamp
			// and keeps the animator running, while already claimed days show the stamp with the
			// animator off and future days use the first background.
			if(info.IsTodayGet){
				_bg1.SetActive(false);
				_bg2.SetActive(true);
				_alreadyGet.SetActive(false);
				animator.enabled = true;


			}
			else if(info.IsAlreadyGot){
				_bg1.SetActive(false);
				_bg2.SetActive(true);
				_alreadyGet.SetActive(true);
				animator.enabled = false;
			}
			else{
				_bg1.SetActive(true);
				_bg2.SetActive(false);
				_alreadyGet.SetActive(false);
				animator.enabled = false;
			}

			Login.LoginManager.LoginBonusReward.OneReward one = info.RewardList[0];


			// Characters show no count; items show their count as ×N, e.g. ×5.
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
