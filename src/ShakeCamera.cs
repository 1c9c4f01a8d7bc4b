/*
 * Shakes the object sideways around the x and y it had at Awake, for a few frames after
 * ShakeStart, keeping the current z.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour {

	// シェイク時間のカウンター
	int _shake_cnt = 0;

	// 揺れる幅
	float _shake_force = 0.1f;
	int _shake_cnt_max = 5;

	// 元の位置
	Vector2 _base_pos = new Vector2();


	void Awake() {


		// 揺れるまで継続するのでAwakeでの実行は必須.
		_base_pos = new Vector2(transform.position.x, transform.position.y);
	}

	void Update () {
		Shake();
	}

	void Shake() {

		if( isShake() == false ) return;

		float pos_x = _base_pos.x;
		float pos_y = _base_pos.y;
		float pos_z = transform.position.z;

		// 横方向に揺らす
		pos_x += ((_shake_cnt % 2) * 2 - 1) * _shake_cnt * _shake_force;
		// With count 5 and force 0.1, the offsets are +0.5, -0.4, +0.3, -0.2, +0.1, then 0, which
		// ends the shake back at the base position.
		transform.position = new Vector3(pos_x, pos_y, pos_z);

		--_shake_cnt;


	}


	// シェイク中判定
	bool isShake() {
		return _shake_cnt >= 0;
	}



	public void ShakeStart() {

		_shake_cnt = _shake_cnt_max;
	}
}
