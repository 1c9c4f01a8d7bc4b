/*
 * Drives a group of cursor sprites from a TransUnit2D. Awake attaches the TransUnit2D, seeds it
 * from the current transform and collects a SpriteRenderer from each _obj_cursor entry. Update
 * copies its state onto the transform and renderers, and the other methods set movement, layer and
 * sorting for all of them.
 */
using UnityEngine;

/// <summary>
/// タンクのカーソル
/// </summary>
public class Cursor : MonoBehaviour {

	/// カーソルのオブジェクト
	public GameObject[] _obj_cursor;

	/// 変更など検知
	TransUnit2D _trans;

	/// SpriteRenderer
	SpriteRenderer[] _renderer_cursor;

	/// trans管理
	public bool _trans_update_flg = true;

	/// 初期化
	void Awake () {

		gameObject.AddComponent<TransUnit2D> ();
		_trans = gameObject.GetComponent<TransUnit2D> ();
		_trans.SetPos(transform.position.x, transform.position.y);
		_trans.SetScale (Vector2.one);
		_trans.SetRotate (Vector3.zero);
		_trans.SetColor (Color.white);

		// Index i matches _obj_cursor[i]. The array is built once in Awake, so later changes to
		// _obj_cursor are not picked up.
		_renderer_cursor = new SpriteRenderer[_obj_cursor.Length];
		for(int v_i = 0; v_i < _obj_cursor.Length; v_i++){
			_renderer_cursor[v_i] = _obj_cursor[v_i].GetComponent<SpriteRenderer>();
		}

	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Position is copied only while TransUnit2D reports movement. Scale, rotation and colour
		// are written every frame, so direct edits to them are overwritten while _trans_update_flg
		// is true.
		if (_trans_update_flg) {
			//　更新
			if (_trans.IsMove ()) {
				transform.position = _trans.GetPos (gameObject);
			}
			transform.localScale = _trans.GetScale (gameObject);
			transform.eulerAngles = _trans.GetRotate (gameObject);
			for (int v_i = 0; v_i < _renderer_cursor.Length; v_i++) {
				_renderer_cursor [v_i].color = _trans.GetColor (gameObject);
			}
		}

	}

	/// <summary>
	/// Gets the trans.
	/// </summary>
	/// <returns>The trans.</returns>
	public TransUnit2D GetTrans(){
		return this._trans;
	}

	/// <summary>
	/// 指定位置へ移動する
	/// </summary>
	/// <param name="pos">移動先.</param>
	/// <param name="time">移動時間.</param>
	/// <param name="type">イージングの種類.</param>
	public void MoveTo(Vector2 pos, float time, iTween.EaseType type = iTween.EaseType.easeOutSine){

		// A time of zero or less jumps at once and keeps the current z instead of starting a
		// tween.
		if (time <= 0) {
			_trans.SetPos(pos);
			gameObject.transform.position = new Vector3(pos.x, pos.y, gameObject.transform.position.z);
			return;
		}
		
		_trans.MoveTo (this.gameObject, pos, time, type, iTween.LoopType.none);

	}

	/// <summary>
	/// レイヤの設定
	/// </summary>
	/// <param name="layer">Layer.</param>
	public void SetLayer(string layer)
	{
		gameObject.layer = LayerMask.NameToLayer(layer);
		for (int v_i = 0; v_i < _renderer_cursor.Length; v_i++) {
			_renderer_cursor[v_i].gameObject.layer = LayerMask.NameToLayer(layer);
		}
	}

	/// <summary>
	/// 指定objのレイヤ設定
	/// </summary>
	/// <param name="obj">Object.</param>
	public void SetLayer(GameObject obj){
		// Converts the object's layer index to its name and then passes it to the string overload.
		SetLayer(LayerMask.LayerToName(obj.layer));
	}

	/// <summary>
	/// ソートレイヤーと表示順を設定する
	/// </summary>
	public void SetSortingLayer(string name, int order){
		for (int v_i = 0; v_i < _renderer_cursor.Length; v_i++) {
			_renderer_cursor[v_i].sortingLayerName = name;
			_renderer_cursor[v_i].sortingOrder = order;
		}
	}

}
