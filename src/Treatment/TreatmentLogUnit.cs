/*
 * Drives one row of the treatment log list: a character icon, the owner's name, a time of day, and
 * a friend-request button whose state text follows the owner's friend state. Init must run before
 * SetChara, since Init fetches the child ObjectIcon and wires the button to the callback.
 */
using UnityEngine;
using Treatment;

namespace Treatment
{
	public class TreatmentLogUnit : MonoBehaviour
	{
		public delegate void DelegateFriendCallback(int a_user_id);
		
		[SerializeField] private GameObject _obj_icon = null;
		private ObjectIcon _icon = null;

		[SerializeField] private TextUnit _text_name = null;
		[SerializeField] private TextUnit _text_time = null;
		[SerializeField] private TextUnit _text_state = null;
		[SerializeField] private ButtonAction _button_friend = null;

		private int _owner_id = -1;

		public void Init (DelegateFriendCallback a_friend_callback)
		{
			if (_icon == null)
			{
				_icon = _obj_icon.GetComponentInChildren<ObjectIcon>();
			}

			_button_friend.SetDecisionState(ButtonAction.State.NONE);
			_button_friend.SetActionFunction(
				delegate()
				{
					// The owner id is read when the button is pressed, so it reflects the latest
					// SetOwner call rather than its value at Init.
					a_friend_callback(_owner_id);
				});
		}

		public void SetChara (int a_chara_id, int a_pose, int a_costume)
		{
			_icon.SetIcon (ObjectIcon.TYPE.CHARA_ICON,
				ObjectIcon.SIZE.SIZE_96, a_chara_id, a_pose, a_costume,
				ObjectIcon.FRAME.NOT_TOUCH);
		}

		public void SetOwner (int a_owner_id, string a_name, string a_time, int a_state)
		{
			_owner_id = a_owner_id;

			_text_name.SetText (a_name);

			System.DateTime dt = TimeManager.String2DateTime(a_time);
			// Shows only the hour and a two-digit minute, so 9:05 becomes 9時05分 and the date is
			// dropped.
			string st = string.Format("{0}時{1:D2}分", dt.Hour, dt.Minute);
			_text_time.SetText(st);

			SetState(a_state);
		}
		
		public int GetOwnerId()
		{
			return _owner_id;
		}

		public void SetState (int a_state)
		{
			// Only state 0 leaves the button usable. States 1 to 3 show their text, and any other
			// value shows nothing.
			_button_friend._invalid_flg = (a_state == 0)? false : true;

			if (a_state == 1)
			{
				_text_state.SetText ("既にフレンドです");
			}
			else if (a_state == 2)
			{
				_text_state.SetText ("既に申請中です");
			}
			else if (a_state == 3)
			{
				_text_state.SetText ("申請されています");
			}
			else
			{
				_text_state.SetText (string.Empty);
			}
		}

		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
	}
}
