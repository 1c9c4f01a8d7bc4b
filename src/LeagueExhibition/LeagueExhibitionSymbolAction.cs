/*
 * Makes a banner in the scrolling exhibition list act as a button. It forwards press, release and
 * drag to the ScrollControl so that dragging on a banner still scrolls the list. A tap selects
 * this banner's exhibition only while the list sits at rest. It then writes the id and act cost
 * into StdLeagueExhibition's static selection and switches from the select panel to the set panel.
 */
using UnityEngine;

namespace LeagueExhibition {
/// <summary>
/// 親善試合シンボルのボタンを実現するクラス
/// </summary>
public class LeagueExhibitionSymbolAction : ButtonAction
{
	//コンポーネントリスト
	[SerializeField]
	public ScrollControl _banner_camera;
	public LeagueExhibitionData _exhibition_data;
	public GameObject _exhibition_set;
	public GameObject _exhibition_select;

	//-------------------------
	// 継承メソッド
	//-------------------------

	// 最初に実行
	private void Awake() {
		base.Awake();
	}

	// 開始
	private void Start() {
		base.Start();
	}

	// 更新
	private void Update() {
		base.Update();
	}

	//オブジェクト上でマウスボタンを押した時
	private void OnMouseDown()
	{
		base.OnMouseDown();
		// Without this forwarding, touches that start on a banner would not reach the scroll
		// control and the list could not be dragged there.
		_banner_camera.OnMouseDown();
	}
	//オブジェクト上でマウスボタンを離した時
	private void OnMouseUp()
	{
		base.OnMouseUp();
		_banner_camera.OnMouseUp();
	}
	//マウスポインタがオブジェクトから離れた時に1回だけ呼び出される
	private void OnMouseExit()
	{
		base.OnMouseExit();
	}
	//マウスポインタがオブジェクトの上に来た時に1回だけ呼び出される
	private void OnMouseEnter()
	{
		base.OnMouseEnter();
	}
	//マウスポインタがオブジェクトの上にある間、毎フレーム呼び出される
	private void OnMouseOver()
	{
		base.OnMouseOver();
	}
	//オブジェクト上でドラッグした時
	private void OnMouseDrag()
	{
		base.OnMouseDrag();
		_banner_camera.OnMouseDrag();
	}

	/// <summary>
	/// ボタンの動作
	/// </summary>
	public override void Action()
	{
		base.Action();

		// コンポーネントリストが移動していたら選択しない
		var pos = _banner_camera.transform.localPosition.x;
		// This is an exact float comparison: any nonzero x offset, even a small leftover from
		// scrolling, blocks the selection.
		if( pos == 0 )
		{
			StdLeagueExhibition._select_exhibition = true;
			StdLeagueExhibition._select_exhibition_id = _exhibition_data._exhibition_id;
			StdLeagueExhibition._select_exhibition_use_act = _exhibition_data._use_act;
			_exhibition_select.SetActive( false );
			_exhibition_set.SetActive( true );
		}
	}
}
}
