/*
 * A button inside a scrolling list. It forwards mouse down, drag and release to the list camera,
 * so a touch can become a scroll.
 */
using UnityEngine;

namespace Scenario {
	public class ScenarioMainUnitButton : ButtonAction
	{
		private ScrollControlListCamera _camera;


		public void Init(ScrollControlListCamera a_camera)
		{
			if (a_camera == null) {
				Common.Log2("aaa", 1);
			}
			_camera = a_camera;
		}

		public override void Action()
		{
			base.Action();
			// Right after the action runs, the base exit handling is called.
			OnMouseExit();
		}

		public override void OnMouseDown()
		{
			base.OnMouseDown();
			// When no camera is set, events only reach the base button.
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
				// After this, the button's press state stays NONE and the camera keeps taking the
				// drag.
				if (this.GetState() != State.NONE && _camera.IsButtonOutY( 0.1f )) {	//スクリーン座標Yで10％以上動いたらカメラを優先する
					this.SetState(State.NONE,false);
				}
				_camera.Drag();
			}
		}


		private void Awake()
		{
			base.Awake();
		}

		private void Start()
		{
			base.Start();
		}

		private void Update()
		{
			base.Update();
		}
	}
}
