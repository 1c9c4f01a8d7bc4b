/*
 * A scrolling-list cell that stands for one character by man id. Init makes the icon from a prefab
 * when none is assigned, registers the select callback and the id, and records the starting
 * favorite and house values. Tapping the cell sets StdCondition flags that ask for the detail
 * view. Press, drag and release are forwarded to the list camera for scrolling, except during a
 * scene tutorial. IsUpdateFavorite and IsUpdateHouse report changes since Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameLib;

public class ConditionCharaUnit : ButtonAction {
#region INSPECTOR
	[SerializeField] private GameObject _obj_icon = null;
	[SerializeField] private ObjectIcon _icon = null;
#endregion

	private ScrollControlListCamera _camera = null;
	private int _man_id = -1;
	private int _init_favorite = -1;
	private int _init_house = -1;

	/// <summary>
	/// SIZE_120 applies to an icon assigned in the inspector; Init switches to SIZE_96 when it
	/// creates the icon from the prefab.
	/// </summary>
	private ObjectIcon.SIZE _size = ObjectIcon.SIZE.SIZE_120;


	public ObjectIcon icon {
		get{ return _icon; }
	}


	public void Init(int a_man_id, ScrollControlListCamera a_camera, DelegateFunc2 a_func)
	{
		_camera = a_camera;

		_man_id = a_man_id;
		// The prefab instance is parented under _obj_icon at local origin and reused on later Init
		// calls.
		if(_icon == null) {
			GameObject obj = Instantiate(Resources.Load("Prefabs/chara_list/chara_list_Icon")) as GameObject;
			obj.transform.parent = _obj_icon.transform;
			obj.transform.localPosition = Vector3.zero;
			_icon = obj.GetComponent<ObjectIcon>();
			_size = ObjectIcon.SIZE.SIZE_96;
		}
		_icon.gameObject.SetActive(true);
		_icon.SetLayer("List", "middle", 0);
		AddSpriteRenderer(_icon.GetIconRenderer());
		// 選択したときのアクション
		{
			SetActionFunction2(a_func);
		}
		// キャラIDを登録
		SetUserParamObj(a_man_id);
		// 無効設定色
		_invalid = Color.white;
		// 決定音をデシオタに
		SetPlaySe("se_0008");

		// The true flag records the starting favorite and house values for the IsUpdate checks.
		UpdateData(true);
	}

	public void UpdateData(bool a_init=false) {
		StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);
		// Without data the starting values stay -1.
		if(a_init && chara_data != null) {
			_init_favorite = chara_data._favorite;
			_init_house = chara_data._house_id;
		}
		// Missing data marks the cell invalid and shows a placeholder character icon with id -1.
		if(chara_data == null) {
			_invalid_flg = true;
			_icon.SetIcon(ObjectIcon.TYPE.CHARA, _size, -1, 0);
		} else {
			_invalid_flg = false;
			SetActive(true);
			_icon.gameObject.SetActive(true);
			_icon.SetIcon(chara_data, _size, ObjectIcon.FRAME.TOUCH, true);
			_icon.SetRarity(chara_data);
			_icon.SetCondition(chara_data);
			_icon.SetPositionEx(chara_data);
			_icon.SetEventPointUp(chara_data);
		}
	}

	public void SetParam(ObjectIcon.PARAM a_param) {
		// ユーザーデータ
		StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);
		// 表示内容を更新
		_icon.SetParam(a_param, chara_data);
	}

	/// <summary>
	/// Compares against the value recorded at Init, so after a toggle on and back off it reports no
	/// change.
	/// </summary>
	public bool IsUpdateFavorite() {
		StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);
		return _init_favorite != chara_data._favorite;
	}

	public bool IsUpdateHouse() {
		StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);
		return _init_house != chara_data._house_id;
	}

	/// <summary>
	/// Cells with no id ignore taps; otherwise they set the flags that request the detail view for
	/// this id.
	/// </summary>
	public override void Action() {
		if(_man_id != -1) {
			// 選択音を再生
			base.Action();
			// 詳細表示
			StdCondition.setAppConfirmViewFlg(true);
			StdCondition.setSelectCharaManId(_man_id);
			OnMouseExit();
		}
	}
	/// <summary>
	/// Base press handling runs before the tutorial check; only the camera drag is suppressed
	/// during a tutorial.
	/// </summary>
	public override void OnMouseDown() {
		base.OnMouseDown();
		// チュートリアルの最中なら何もしない
		bool sceneTutorial = Singleton<SceneTutorialManager>.GetInstance().ShowSceneTutorial();
		if(sceneTutorial)
			return;

		if(_camera) {
			_camera.DragStart();
		}
	}
	public override void OnMouseUp() {
		base.OnMouseUp();
		// チュートリアルの最中なら何もしない
		bool sceneTutorial = Singleton<SceneTutorialManager>.GetInstance().ShowSceneTutorial();
		if(sceneTutorial)
			return;

		if(_camera) {
			_camera.DragRelease();
		}
	}

	public override void OnMouseDrag() {
		base.OnMouseDrag();
		// チュートリアルの最中なら何もしない
		bool sceneTutorial = Singleton<SceneTutorialManager>.GetInstance().ShowSceneTutorial();
		if(sceneTutorial)
			return;

		if(_camera) {
			// ドラッグで判定を無効に
			if(GetState() != State.NONE && _camera.IsButtonOutY()) {
				SetState(State.NONE);
			}
			_camera.Drag();
		}
	}


	// =========================================================================
	// MonoBehaviour
	// =========================================================================
	void Awake() {
		base.Awake();
	}

	// Use this for initialization
	void Start () {
		base.Start();
	}

	// Update is called once per frame
	void Update () {
		base.Update();
	}
}
