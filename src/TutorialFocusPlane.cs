using UnityEngine;

/// <summary>
/// Tutorial step that darkens the screen but for one rectangle or circle. A tap on that focus ends
/// the step; with isScreenTap a tap anywhere does. An arrow can point at the focus.
/// </summary>
public class TutorialFocusPlane : TutorialPlane
{
	private enum ArrowType
	{
		Arrow = 0,
		Finger = 1
	}

	private GameObject _naviMsgObj;
	private bool _isScreenTap;

	private void Init()
	{
		if (_naviMsgObj == null)
		{
			_naviMsgObj = Instantiate(Resources.Load("Prefabs/Tutorial/tutorial_nav")) as GameObject;
			_naviMsgObj.transform.SetParent(this.transform);
		}
	}

	/// <summary>
	/// focusPos is the focus centre and sizeWH its width and height, in world units.
	/// </summary>
	public void Setup(Vector2 focusPos,
	                  Vector2 sizeWH,
	                  bool isCircle,
	                  bool isScreenTap,
	                  bool isShowArrow,
	                  Vector2 naviPos,
	                  bool isNaviShow,
	                  bool isNaviRight,
	                  bool isLongMsgBack,
	                  string msg,
	                  int navi_id,
	                  int arrowType)
	{
		Init();

		IsEnd = false;
		_isScreenTap = isScreenTap;

		// Screen-wide collider; it takes taps only when any tap ends the step.
		GameObject tapObj = Common.GetFindGameObj(this.gameObject, "plane");
		tapObj.GetComponent<BoxCollider2D>().enabled = _isScreenTap;

		// フォーカス
		GameObject rectObj = Common.GetFindGameObj(this.gameObject, "focus_rect");
		GameObject circleObj = Common.GetFindGameObj(this.gameObject, "focus_circle");
		rectObj.SetActive(!isCircle);
		circleObj.SetActive(isCircle);
		GameObject focusObj = isCircle ? circleObj : rectObj;
		focusObj.transform.position = new Vector3(focusPos.x, focusPos.y, focusObj.transform.position.z);
		focusObj.transform.localScale = new Vector3(sizeWH.x, sizeWH.y, 1.0f);
		Common.Add_OR_GetComponent<TutorialPlaneColliderBehaviour>(focusObj).Setup(this);

		// 矢印
		Rect rect = new Rect(focusPos.x - sizeWH.x / 2, focusPos.y - sizeWH.y / 2, sizeWH.x, sizeWH.y);
		GameObject arrowObj = Common.GetFindGameObj(this.gameObject, "arrow");
		GameObject fingerObj = Common.GetFindGameObj(this.gameObject, "arrow_finger");
		arrowObj.SetActive(isShowArrow && arrowType != (int)ArrowType.Finger);
		fingerObj.SetActive(isShowArrow && arrowType == (int)ArrowType.Finger);
		if (isShowArrow)
		{
			if (arrowType == (int)ArrowType.Finger)
			{
				fingerObj.GetComponent<TutorialArrowFinger>().SetupWithRect(rect);
			}
			else
			{
				arrowObj.GetComponent<TutorialArrow>().SetupWithRect(rect);
			}
		}

		// ナビ設定
		if (isNaviShow)
		{
			_naviMsgObj.SetActive(true);
			TutorialNavi script = _naviMsgObj.GetComponent<TutorialNavi>();
			script.Setup(naviPos, isNaviRight, isLongMsgBack, msg, navi_id);
		}
		else
		{
			_naviMsgObj.SetActive(false);
		}
	}

	/// <summary>
	/// A tap on the focus (through TutorialPlaneColliderBehaviour).
	/// </summary>
	public void OnMouseDownCallback()
	{
		IsEnd = true;
	}

	private void OnMouseDown()
	{
		if (!_isScreenTap)
		{
			return;
		}
		IsEnd = true;
	}
}
