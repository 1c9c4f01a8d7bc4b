/*
 * Keeps a list of child objects that a button toggles between shown and hidden. Add reparents each
 * object under _obj_list and lays the list out again. UpdatePosition hides everything while
 * closed; while open, it stacks each object downward from the offset by its interval and sums the
 * sizes into _length. Switch flips the state, redoes the layout, then calls the open or close
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

/** 開閉UIコンポーネント */
public class StoreContent: MonoBehaviour
{
	public enum STATE
	{
		CLOSE,		//!< 閉じている
		OPENING,	//!< 開いている途中
		OPEN,		//!< 開いている
	}

	/** コンテンツ */
	public struct Content {
		public GameObject	_obj;
		public float		_size;
		public float		_interval;
		public object		_usr_obj;
	}

	/** 初期化 */
	public void Init(float a_size, float a_interval = 0.0f, STATE a_state = STATE.CLOSE)
	{
		// Replaces the list, so contents added before Init are no longer laid out, though they
		// stay parented.
		_list		= new List<Content>();
		_length		= 0.0f;
		_state		= a_state;
		_part_size	= a_size;
		_interval	= a_interval;

		_button_switch.SetDecisionState(ButtonAction.State.NONE);
		_button_switch.SetUserParamObj(this);
		_button_switch.SetActionFunction2((ButtonAction a_self) => { Switch(); });
		_button_switch.SetPlaySe("se_0050");
	}

	/** 追加(通常サイズ) */
	public void Add(GameObject a_obj, object a_usr_obj = null)
	{
		Add(a_obj, _part_size, _interval, a_usr_obj);
	}

	/** 追加(カスタムサイズ) */
	public void Add(GameObject a_obj, float a_size, float a_interval, object a_usr_obj = null)
	{
		a_obj.transform.parent = _obj_list.transform;
		Common.SetLayer(a_obj, _obj_list);
		Content content;
		content._obj		= a_obj;
		content._size		= a_size;
		content._interval	= a_interval;
		content._usr_obj	= a_usr_obj;
		_list.Add(content);

		UpdatePosition();
	}

	/** コンテンツ一覧の取得 */
	public List<Content> GetContentList()
	{
		return _list;
	}

	/** 座標の更新（表示中なら同時に更新） */
	public void UpdatePosition()
	{
		_length = 0.0f;
		float pos = 0.0f;
		// Open with zero offset, intervals 1, 1, 1 put objects at y 0, -1 and -2, while sizes of
		// 1.5 make _length 4.5. In OPENING nothing is touched and _length stays 0.
		foreach(Content c in _list) {
			if(_state == STATE.CLOSE) {
				c._obj.SetActive(false);
			}else
			if(_state == STATE.OPEN) {
				c._obj.SetActive(true);
				c._obj.transform.localPosition = new Vector3(_offset.x, -(_offset.y + pos), 0);
				pos += c._interval;
				_length += c._size;
			}
		}
	}

	/** 表示座標のオフセット */
	public void SetOffset(Vector2 a_offset)
	{
		// Takes effect at the next UpdatePosition.
		_offset = a_offset;
	}

	/** 開閉の切り替え */
	public void Switch()
	{
		if(_state == STATE.CLOSE) {
			_state = STATE.OPEN;
		}else
		if(_state == STATE.OPEN) {
			_state = STATE.CLOSE;
		}
		UpdatePosition();
		// Callbacks run after the layout, so GetLength already reports the new length; OPENING is
		// left as it is.
		if(_state == STATE.OPEN && _callback_open != null) {
			Common.Log2("OPEN", 1);
			_callback_open();
		} else
		if(_state == STATE.CLOSE && _callback_close != null) {
			Common.Log2("CLOSE", 1);
			_callback_close();
		}
	}

	/** 現在サイズの取得 */
	public float GetLength()
	{
		return _length;
	}

	/** コールバック登録 */
	public void SetCallbackOpen(System.Action a_callback)
	{
		_callback_open = a_callback;
	}

	/** コールバック登録 */
	public void SetCallbackClose(System.Action a_callback)
	{
		_callback_close = a_callback;
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	[SerializeField]			ButtonAction	_button_switch;

	List<Content>				_list			= new List<Content>();
	Vector2						_offset			= Vector2.zero;
	[SerializeField]			GameObject		_obj_list;
	public float				_length;
	[SerializeField]			float			_part_size		= 1.0f;
	[SerializeField]			float			_interval		= 1.0f;
	STATE						_state;
	System.Action				_callback_open;
	System.Action				_callback_close;
}
