/*
 * Error dialog built on the confirmation window. It exposes its message text and OK button so
 * callers can fill in the text and attach the OK action.
 */
using UnityEngine;

public class ConfirmError : ConfirmBase
{
	[SerializeField] private TextUnit _text_message = null;		// テキスト
	[SerializeField] private ButtonAction _button_ok = null;	// OKボタン

	public TextUnit GetTextMessage() { return _text_message; }
	public void SetTextMessage(string a_text, int a_line = 0) { _text_message.SetText(a_text, a_line, false); }
	public ButtonAction GetButtonOk() { return _button_ok; }

	void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		base.Start();
	}

	void Update()
	{
		base.Update();
	}
}
