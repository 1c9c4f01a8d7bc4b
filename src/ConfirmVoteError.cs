using UnityEngine;

/// <summary>
/// Dialog showing a vote error title and message; the text is set through SetText before the dialog
/// is shown.
/// </summary>
public class ConfirmVoteError : ConfirmBase {

	[SerializeField] private TextUnit _text_title;	// タイトル
	[SerializeField] private TextUnit _text_message; // メッセージ

	/// <summary>
	/// テキストのセット
	/// </summary>
	public void SetText(string title,string message) {

		_text_title.SetText(title);
		_text_message.SetText(message);
	}


	// Use this for initialization
	private void Awake () {
		base.Awake();
	}

	private void Start () {
		base.Start();
	}

	// Update is called once per frame
	private void Update () {
		base.Update();
	}



}
