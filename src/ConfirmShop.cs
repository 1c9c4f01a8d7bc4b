/*
 * A dialog that exposes its message text and OK button through getters so callers fill and wire
 * them; lifecycle calls forward to ConfirmBase.
 */
using UnityEngine;

/// <summary>
/// 紹介文を含めたダイアログ
/// </summary>
public class ConfirmShop : ConfirmBase {

	[SerializeField] private TextUnit _text_message;    //紹介文
	[SerializeField] private ButtonAction _button_ok;

	public TextUnit GetTextMessage() { return _text_message; }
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
