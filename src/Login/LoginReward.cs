/*
 * Displays a reward's name and icon from a LoginRewardData value, choosing the icon type from the
 * numeric _type.
 */
using UnityEngine;

namespace Login
{
	public class LoginReward : MonoBehaviour{

		
		[SerializeField]
		private ObjectIcon _icon;

		[SerializeField]
		private TextUnit _nameText;

		void Awake () {
		}


		public struct LoginRewardData
		{
            public string _name;
            public string _num;
			public int _type;
			public int _id;
			public int _pose;
			public int _costume;
		}


		/// <summary>
		/// _type 1 shows the name alone and passes pose and costume to the character icon; 2 and 3
		/// append × and _num to the name for item and G icons. Any other type leaves text and icon
		/// unchanged, but the frame is still set to NOT_TOUCH.
		/// </summary>
		public void SetData(LoginRewardData in_data){
			string text = in_data._name;

			//キャラ
			if( in_data._type == 1)
			{
				_nameText.gameObject.SetActive(true);
				_nameText.SetText(text, 0);
				_icon.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_120, in_data._id, in_data._pose,in_data._costume, ObjectIcon.FRAME.NONE);
			}
			else if(in_data._type == 2)
			{
                text = text + "×" + in_data._num.ToString();
				_nameText.gameObject.SetActive(true);
				
				_nameText.SetText(text, 0);
				_icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_120, in_data._id, 0, 0, ObjectIcon.FRAME.NONE);
			}
			else if(in_data._type == 3)//G
			{
                text = text + "×" + in_data._num.ToString();
				_nameText.gameObject.SetActive(true);
				_nameText.SetText(text, 0);
				_icon.SetIcon(ObjectIcon.TYPE.G, ObjectIcon.SIZE.SIZE_120, in_data._id, 0, 0, ObjectIcon.FRAME.NONE);
			}

			_icon.SetFrame(ObjectIcon.FRAME.NOT_TOUCH,0,0);

		}

	}

}
