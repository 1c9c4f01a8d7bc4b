/*
 * An error dialog whose SetText fills both the title and the message; its lifecycle methods only
 * forward to ConfirmBase.
 */
using UnityEngine;

public class ConfirmShopError : ConfirmBase {

	[SerializeField] private TextUnit _text_title;
	[SerializeField] private TextUnit _text_message;

	public void SetText(string title, string message) {
		_text_title.SetText(title);
		_text_message.SetText(message);
	}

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
