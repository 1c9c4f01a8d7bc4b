/*
 * Spins its GameObject about the Y axis at 15 degrees per second, whatever the frame rate.
 */
using UnityEngine;

public class RatateCube:MonoBehaviour {
	void Update() {
		transform.Rotate(0f, 15 * Time.deltaTime, 0f);
	}
}
