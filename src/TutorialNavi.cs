/*
 * Places one navigation balloon under this object, choosing the prefab by side and by long or
 * short style. Long balloons pass a font count of 22 and short ones 10. Only the first Setup
 * builds the balloon, and later calls leave it as it is.
 */
using UnityEngine;

public class TutorialNavi : MonoBehaviour {
	private GameObject _naviObj;

	public void Setup(Vector2 pos, bool isRight, bool isLongMsgBack, string msg, int navi_id) {
		string objName;
		int fontCnt = 10;
		if (!isLongMsgBack) {
			if (isRight) {
				objName = "tutorial_nav_right";
			} else {
				objName = "tutorial_nav_left";
			}
			fontCnt = 10;
		} else {
			if (isRight) {
				objName = "tutorial_nav_right_long";
			} else {
				objName = "tutorial_nav_left_long";
			}
			fontCnt = 22;
		}

		if (_naviObj == null) {
			_naviObj = Instantiate (Resources.Load ("Prefabs/Tutorial/" + objName)) as GameObject;
			TutorialNaviOneSide component = _naviObj.GetComponent<TutorialNaviOneSide> ();
			component.Setup (msg, fontCnt, navi_id);
			component.transform.localPosition = pos;
			_naviObj.transform.SetParent (this.transform);
		}
	}
}
