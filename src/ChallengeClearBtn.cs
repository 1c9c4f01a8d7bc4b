/*
 * Tab button for switching between two challenge lists: pressing it shows its own selected look
 * and switches its paired button to the unselected look.
 */
using UnityEngine;

//LackBtn用のボタン
//ビンゴのデイリー、トータル、イベントの切り替え用
public class ChallengeClearBtn : ButtonAction
{
	[SerializeField]
	TextUnit _num;
	[SerializeField]
	GameObject _select_on;
	[SerializeField]
	GameObject _select_off;
	[SerializeField]
	ChallengeClearBtn _other_btn;

	public override void Action()
	{
		base.Action();
		_select_on.SetActive( true );
		_select_off.SetActive( false );
		_other_btn.StartActive();
	}

	public void StartActive()
	{
		_select_off.SetActive( true );
		_select_on.SetActive( false );
	}

	//数の表示
	public void SetNum( int num )
	{
		_num.SetText( num.ToString(), 0, false );
	}
}
