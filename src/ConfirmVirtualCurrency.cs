using UnityEngine;

public class ConfirmVirtualCurrency : ConfirmBase
{
	[SerializeField]
	private TextUnit _text_free_num;
	[SerializeField]
	private TextUnit _text_pay_num;
	
	public void Init(int a_free,int a_pay)
	{
		_text_free_num.SetText(a_free.ToString());
		
		_text_pay_num.SetText(a_pay.ToString());
	}

	// Use this for initialization
	void Awake ()
	{
		// Unity calls these by name, so each one must forward to ConfirmBase itself.
		base.Awake ();
	}

	void Start ()
	{
		base.Start ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		base.Update ();
	}
}
