/*
 * A tutorial step that ends either when tapped or after a set number of update calls, with an
 * optional navigation balloon. The public Setup stores the row values and switches the "plane"
 * child's collider and darkening renderer. The private Setup then resets IsEnd and the frame
 * counter and shows or hides the balloon.
 */
using UnityEngine;

public class TutorialNormalPlane : TutorialPlane {
	[SerializeField]
	private bool _isNaviShow = false;
	[SerializeField]
	private Vector2 _naviPos = new Vector2(0,0);
	[SerializeField]
	private bool _isNaviRight = false;
	[SerializeField]
	private bool _isLongMsgBack = false;
	[SerializeField]
	private string _naviMsg = string.Empty;
	private GameObject _naviMsgObj;
	private int _naviId = 0;
	[SerializeField]
	private int _waitFrame = 0;
	private int _frameCounter = 0;
	private bool _isScreenTap;

	/// <summary>
	/// Creates the balloon holder only once, so repeated Setup calls reuse it.
	/// </summary>
	private void Init() {
		if (_naviMsgObj == null) {
			_naviMsgObj = Instantiate(Resources.Load("Prefabs/Tutorial/tutorial_nav")) as GameObject;
			_naviMsgObj.transform.SetParent(this.transform);
		}
	}

	public void Setup(bool isScreenTap,
	                  bool isDark, 
	                  int waitFrame,
	                  Vector2 naviPos,
	                  bool isNaviShow, 
	                  bool isNaviRight,
	                  bool isLongMsgBack,
	                  string msg,
	                  int navi_id) {

		_naviPos = naviPos;
		_isNaviShow = isNaviShow;
		_isNaviRight = isNaviRight;
		_isLongMsgBack = isLongMsgBack;
		_naviMsg = msg;
		_naviId = navi_id;
		_isScreenTap = isScreenTap;

		GameObject tapObj = Common.GetFindGameObj(this.gameObject, "plane");
		BoxCollider2D boxColl = tapObj.GetComponent<BoxCollider2D>();
		boxColl.enabled = _isScreenTap;
		MeshRenderer meshRender = tapObj.GetComponent<MeshRenderer>();
		meshRender.enabled = isDark;
		_waitFrame = waitFrame;

		Setup();
	}

	private void Setup() {
		Init();

		IsEnd = false;
		_frameCounter = 0;

		// ナビ設定
		if (_isNaviShow) {
			_naviMsgObj.SetActive(true);
			TutorialNavi script = _naviMsgObj.GetComponent<TutorialNavi>();
			script.Setup(_naviPos, _isNaviRight, _isLongMsgBack, _naviMsg, _naviId);
		} else {
			_naviMsgObj.SetActive(false);
		}
	}

	private void OnMouseDown() {
		if (!_isScreenTap) {
			return;
		}
		IsEnd = true;
	}

	/// <summary>
	/// In tap mode the step ends only through OnMouseDown. Otherwise IsEnd is set once the counter,
	/// checked before incrementing, has reached _waitFrame; waitFrame 2 ends on the third call and
	/// 0 on the first.
	/// </summary>
	public override void UpdateTutorial() {
		if (_isScreenTap) {
			return;
		}
		if (_frameCounter >= _waitFrame) {
			IsEnd = true;
		}
		_frameCounter++;
	}

}
