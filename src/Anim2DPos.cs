/*
 * Each Update overwrites local x and y with the serialized _pos and keeps z, so animating _pos
 * moves the object.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class Anim2DPos : MonoBehaviour {
	[Tooltip("アニメーション用 2D座標設定")]
	[Header("アニメーション用 2D座標設定")]
	[SerializeField]
	private Vector2		_pos;

	private void Update(){
		Vector3 pos = gameObject.transform.localPosition;
		pos.x = _pos.x;
		pos.y = _pos.y;

		gameObject.transform.localPosition = pos;
	}
}
