/*
 * Plays a short "reward received" notice. StartAnime fills in the icon and name text, activates
 * the _reward object and plays a sound effect. Update then watches the Animator and hides the
 * object again after the "scout_result_text" state has played through once. ChallengeRow calls
 * StartAnime from its receive-success callback.
 */
using UnityEngine;

namespace Challenge
{
	public class ChallengeRecieveReward : MonoBehaviour
	{
		public struct RecieveRewardData
		{
			public int		_icon_type;
			public int		_icon_id;
			public string	_icon_name;
			public string	_icon_num;
			public int		_icon_pose;
			public int		_icon_costume;
			public int		_icon_extra_data;
		}

		[SerializeField] private GameObject	_reward;
		[SerializeField] private Animator	_reward_anime;
		[SerializeField] private TextUnit	_reward_name;
		[SerializeField] private ObjectIcon	_reward_icon;

		// Update is called once per frame
		void Update()
		{
			// Nothing runs while the notice is hidden, so the Animator is only polled during a
			// notice.
			if(!_reward.activeSelf){return;}
			AnimatorStateInfo stateInfo = _reward_anime.GetCurrentAnimatorStateInfo(0);
			if (stateInfo.IsName("scout_result_text"))
			{
				// normalizedTime reaches 1.0 at the end of one pass of the state, so the notice
				// closes after exactly one play.
				if(stateInfo.normalizedTime >= 1.0f){
					_reward.SetActive(false);
				}
			}
		}

		public void StartAnime(RecieveRewardData get_data)
		{
			// Character rewards (type 1) show rarity from _icon_extra_data and only the name, at
			// size 76. Other types use size 96 and append "×" and the count, so name "Item" with
			// num "10" shows "Item×10".
			if(get_data._icon_type == 1)
			{
				_reward_icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_76, get_data._icon_id, get_data._icon_pose, get_data._icon_costume, ObjectIcon.FRAME.NOT_TOUCH);
				_reward_icon.SetRarity(get_data._icon_extra_data, 1);
				_reward_name.SetText(get_data._icon_name);
			}
			else
			{
				_reward_icon.SetIcon((ObjectIcon.TYPE)get_data._icon_type, ObjectIcon.SIZE.SIZE_96, get_data._icon_id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
				_reward_name.SetText(get_data._icon_name + "×" + get_data._icon_num);
			}
			_reward.SetActive(true);
			AudioManager.PlaySe("se_0107", "reward", false, null);
		}
	}
}
