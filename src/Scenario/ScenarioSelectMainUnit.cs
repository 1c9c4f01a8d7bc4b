/*
 * A category header button in the scenario list. SetData shows the category name and the open or
 * closed marker, and sets the action. Mouse events go to the list camera, so dragging on the
 * button scrolls the list.
 */
using UnityEngine;

namespace Scenario {
	public class ScenarioSelectMainUnit : ButtonAction
	{
		[SerializeField]
		private TextUnit _text_name;
		[SerializeField]
		private GameObject _obj_open;
		[SerializeField]
		private GameObject _obj_close;


		private ScrollControlListCamera _camera;


		public void Init(ScrollControlListCamera a_camera)
		{
			_camera = a_camera;

			// The press sound is set once, at Init.
			SetPlaySe("se_0001");
		}

		public void SetData(int a_category, bool a_open, ButtonAction.DelegateFunc a_callback = null)
		{
			string name = GameLib.GameMgr.GetInstance().GetScenarioCategory(a_category, -1);
			// A null category name is shown as empty text.
			_text_name.SetText((name == null) ? string.Empty : name);
			_obj_open.SetActive(a_open);
			_obj_close.SetActive(!a_open);
			SetActionFunction(a_callback);
			// Without a callback the button is marked invalid, so its validity always follows
			// whether it has an action.
			_invalid_flg = (a_callback == null);
		}

		public override void OnMouseDown()
		{
			base.OnMouseDown();
			if (_camera) _camera.DragStart();
		}

		public override void OnMouseUp()
		{
			base.OnMouseUp();
			if (_camera) _camera.DragRelease();
		}

		public override void OnMouseDrag()
		{
			base.OnMouseDrag();
			if (_camera) {
				if (this.GetState() != State.NONE && _camera.IsButtonOutY( 0.1f )) {	//スクリーン座標Yで10％以上動いたらカメラを優先する
					this.SetState(State.NONE,false);
				}
				_camera.Drag();
			}
		}
	}
}
