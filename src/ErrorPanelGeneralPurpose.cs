using System.Collections;
using UnityEngine;

/// <summary>
/// Message window with one OK button, on the prefab "Prefabs/Common/ErrorPanelGeneral-purpose".
/// </summary>
public class ErrorPanelGeneralPurpose : MonoBehaviour
{
	[SerializeField]
	protected TextUnit _msg;
	[SerializeField]
	protected GameObject _ok_btn;

	private bool _is_show_end = false;

	/// <summary>
	/// Shows a_msg in a new window (under a_parent when given) and waits until it is closed.
	/// </summary>
	public static IEnumerator StartMsgWnd_Coroutine(string a_msg, GameObject a_parent = null)
	{
		GameObject obj = Instantiate(Resources.Load("Prefabs/Common/ErrorPanelGeneral-purpose")) as GameObject;
		if (a_parent != null)
		{
			obj.transform.parent = a_parent.transform;
		}
		ErrorPanelGeneralPurpose panel = obj.GetComponent<ErrorPanelGeneralPurpose>();
		panel.Setup();
		panel.SetMsg(a_msg);
		panel.Show();

		while (panel.isShowEnd() == false)
		{
			yield return 0;
		}

		Destroy(obj);
	}

	public void Setup()
	{
		this.gameObject.SetActive(false);
	}

	public void SetMsg(string msg)
	{
		_msg.SetText(msg);
	}

	/// <summary>
	/// The OK button is wired here, so a panel shown without Setup still closes.
	/// </summary>
	public void Show()
	{
		ButtonAction btn = _ok_btn.GetComponent<ButtonAction>();
		btn.SetDecisionState(ButtonAction.State.NONE);
		btn.SetActionFunction(_onClickOkBtn);
		_is_show_end = false;
		this.gameObject.SetActive(true);
	}

	public bool isShowEnd()
	{
		return _is_show_end;
	}

	protected void _onClickOkBtn()
	{
		_is_show_end = true;
		this.gameObject.SetActive(false);
	}
}
