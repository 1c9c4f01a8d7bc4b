/*
 * Shows a popup for a received item. Init decodes the item string, creates the icon under the icon
 * anchor the first time it runs, writes the name and count, and leaves the popup hidden. Play
 * shows the popup, and its button appears only when the animation-finished callback fires. Stop
 * hides it. Init should run before Play, because Play relies on the button action set in Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace Adv
{
	/**
	 * @brief  手に入れたアイテムを表示します
	 *
	 */
	public class AdvItemGet : MonoBehaviour
	{
		[SerializeField] private GameObject _obj_icon;	//表示したいアイテムアイコン
		private ObjectIcon _icon;	//アイテムアイコン

		[SerializeField] private TextUnit _text_name;	//入手したアイテム名(前スピーカー部分)

		[SerializeField] private AnimationCallback _anim_callback;
		[SerializeField] private ButtonAction _button;


		/**
		 * @brief  初期化
		 *
		 * @param	a_object		アイテム名
		 */
		public void Init( string a_object, Action a_button_callback )
		{
			_button.SetDecisionState( ButtonAction.State.NONE );
			_button.SetActionFunction(
				delegate() {
					a_button_callback();
				}
				);

			_button.gameObject.SetActive( false );

			// The icon is created once and kept, so later Init calls only change its image.
			if ( _icon == null ) {
				GameObject obj = UnityEngine.Object.Instantiate( Resources.Load ("Prefabs/Common/Icon") ) as GameObject;
				obj.transform.parent = _obj_icon.transform;
				obj.transform.localPosition = Vector3.zero;
				_icon = obj.GetComponent<ObjectIcon>();
				_icon.SetLayer("Effect", "front", _icon.init_base_sorting_order );
			}

			//アイテム切り出し
			List<ObjectManager.ObjectData> obj_data = ObjectManager.DecodeObject( a_object);
			// Only the first decoded entry is displayed, and any further entries are ignored.
			_icon.SetIcon( obj_data[0], ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH );


			// Looks up the display data for that entry, and its name and count build the text
			// below.
			ObjectData _data = GameMgr.GetInstance().GetObjectData2( obj_data[0]._type, (int)obj_data[0]._id, (int)obj_data[0]._num, -1, 10000, false );

			//アイテム名
			_text_name.SetText( _data._object_name + "×" + _data._num , 0, false);

			Stop();
		}

		public void Play()
		{
			// The button stays hidden until the animation reports that it has finished, so it
			// can't be pressed while the animation is still playing.
			_button.gameObject.SetActive( false );
			_button.SetState( ButtonAction.State.NONE );

			_anim_callback.SetCallbackAnimationFinish(
				delegate()
				{
					_button.gameObject.SetActive(true);
				}
				);

			gameObject.SetActive(true);
		}

		public void Stop()
		{
			gameObject.SetActive( false );
		}
	}
}
