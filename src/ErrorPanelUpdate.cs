/*
 * Panel with one button that Start wires through ButtonAction to open a fixed URL with
 * Application.OpenURL. SetMsg, StartErrorPanel and EndErrorPanel set its text and show or hide it.
 */
using UnityEngine;

public class ErrorPanelUpdate : MonoBehaviour 
{
	[SerializeField]
	protected ButtonAction _btn;
	[SerializeField]
	protected TextUnit _msg;

	// Use this for initialization
	void Start () 
	{
		Setup();
	}

	public void SetMsg(string msg)
	{
		if (string.IsNullOrEmpty(msg) == false)
		{
			_msg.SetText(msg);
		}
	}

	public void Setup()
	{
		_btn.SetActionFunction(_onClickBtn);
	}
	public void StartErrorPanel()
	{
		this.transform.gameObject.SetActive(true);
	}
	public void EndErrorPanel()
	{
		this.transform.gameObject.SetActive(false);
	}

	protected void _onClickBtn()
	{
		Application.OpenURL("market://details?id=com.example.soccergame");
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
