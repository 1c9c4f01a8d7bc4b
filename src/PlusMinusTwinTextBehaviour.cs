/*
 * Shows the new value from a PlusMinusBehaviour change callback in the after text; only that text
 * is written here.
 */
using UnityEngine;

// PlusMinusBehaviourの変更後の値をテキストに表示する
public class PlusMinusTwinTextBehaviour : MonoBehaviour, PlusMinusBehaviour.IEventCallback
{
	[SerializeField]	private PlusMinusBehaviour	plusMinusBh;
	// 変更前テキスト
	[SerializeField]	private TextUnit			_BeforText;
	// 変更後テキスト
	[SerializeField]	private TextUnit			_AfterText;

	// 変更後の値を表示する
	public void OnChgValue( int before, int after )
	{
		_AfterText.SetText( after.ToString() );
	}
}
