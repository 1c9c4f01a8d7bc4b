/*
 * Fills in and shows a detail popup for one challenge. Awake hides the window, and SetData makes
 * it visible and writes the id, challenge text, end date, detail text, reward icon and reward name
 * from one DetailData. ChallengeRow builds that DetailData from its stored row and reaches this
 * component through ChallengeSceneManager.GetChallengeDetail.
 */
using UnityEngine;

namespace Challenge
{
	public class ChallengeDetail : MonoBehaviour
	{
		public class DetailData
		{
			public int		challenge_id;
			public string 	challenge_text;
			public string 	end_date;
			public string 	detail_text;
			public int		icon_id;
			public int		icon_type;
			public string 	name;
			public int		icon_pose;
			public int		icon_costume;
		}
		
		[SerializeField] private GameObject		_window;
		[SerializeField] private TextUnit		_challenge_id;
		[SerializeField] private TextUnit		_challenge_text;
		[SerializeField] private TextUnit		_end_date;
		[SerializeField] private TextUnit		_detail_text;
		[SerializeField] private ObjectIcon		_icon;
		[SerializeField] private TextUnit		_name;

		// Use this for initialization
		void Awake()
		{
			_window.SetActive(false);
		}

		/// <summary>
		/// Every call overwrites all fields shown in the popup, so the same instance can be reused
		/// for any row without clearing it first.
		/// </summary>
		public void SetData(DetailData detail_data)
		{
			_window.gameObject.SetActive(true);
			// メッセージをセットする
			_challenge_id.SetText(detail_data.challenge_id.ToString());
			_challenge_text.SetText(detail_data.challenge_text);
			_end_date.SetText(detail_data.end_date);
			_detail_text.SetText2(detail_data.detail_text);
			_icon.InitLayer();
			// Icon type 1 draws a character icon that uses pose and costume. Any other value is
			// cast straight to ObjectIcon.TYPE with pose and costume 0, so the caller must pass a
			// value that matches that enum.
			if(detail_data.icon_type == 1)
			{
				// キャラ
				_icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_76, detail_data.icon_id, detail_data.icon_pose, detail_data.icon_costume, ObjectIcon.FRAME.NOT_TOUCH);
			}
			else
			{
				// それ以外
				_icon.SetIcon((ObjectIcon.TYPE)detail_data.icon_type, ObjectIcon.SIZE.SIZE_76, detail_data.icon_id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
			}
			_name.SetText(detail_data.name);
		}
	}
}
