/*
 * Forwards mouse-down on this collider to the focus step given through Setup, which must be called
 * first.
 */
using UnityEngine;

public class TutorialPlaneColliderBehaviour : MonoBehaviour {

	TutorialFocusPlane _plane;
	
	public void Setup(TutorialFocusPlane plane) {
		_plane = plane;
	}

	private void OnMouseDown() {
		Common.Log2("test", 1);
		_plane.OnMouseDownCallback();
	}
}
