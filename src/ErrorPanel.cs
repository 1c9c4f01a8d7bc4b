/*
 * Error dialog with a retry mode and a cancel mode. Setup chooses the mode by whether a retry
 * callback is given, shows the matching button group and wires the matching button through
 * ButtonAction. When clicked, a button runs its stored callback and then hides the panel.
 */
using UnityEngine;
using System;

public class ErrorPanel : MonoBehaviour 
{
	[SerializeField]
	protected GameObject _caseRetryObj;
	[SerializeField]
	protected GameObject _caseCancelObj;
	[SerializeField]
	protected GameObject _retry_btn;
	[SerializeField]
	protected GameObject _cancel_btn;
	[SerializeField]
	protected TextUnit _msg;
	[SerializeField]
	protected TextUnit _errorId;

	protected Action _click_func_retry;
	protected Action _click_func_cancel;

	// Use this for initialization
	void Start () 
	{
	}

	public void SetMsg(string msg)
	{
		if (string.IsNullOrEmpty(msg) == false)
		{
			_msg.SetText(msg);
		}
	}
	public void SetErrorCode(int errorId)
	{
		// The error id is shown after a fixed label.
		string error_text = "エラーコード：" + errorId.ToString();
		_errorId.SetText(error_text);
	}

    public void Setup(bool isRetry, Action retry_proc, Action cancel_proc)
	{
        _click_func_retry = retry_proc;
        _click_func_cancel = cancel_proc;

        // A null retry callback alone selects cancel mode. Only the chosen button is wired.
        if (retry_proc == null)
		{
			if (_caseRetryObj != null)
			{
				_caseRetryObj.SetActive(false);
				_caseCancelObj.SetActive(true);
			}
            var func = _cancel_btn.GetComponent<ButtonAction>();
            func.SetActionFunction(_onClickCancelBtn);
		}
		else
		{
			if (_caseRetryObj != null)
			{
				_caseRetryObj.SetActive(true);
				_caseCancelObj.SetActive(false);
			}
			var func = _retry_btn.GetComponent<ButtonAction>();
			func.SetActionFunction(_onClickRetryBtn);
		}
	}
	public void StartErrorPanel()
	{
		this.transform.gameObject.SetActive(true);
	}
	public void EndErrorPanel()
	{
		this.transform.gameObject.SetActive(false);
	}

	protected void _onClickRetryBtn()
	{
		// The callback runs before the panel is hidden, so the callback still sees it active.
		if (_click_func_retry != null)
		{
			_click_func_retry();
		}
		this.transform.gameObject.SetActive(false);
	}

	protected void _onClickCancelBtn()
	{
		if (_click_func_cancel != null)
		{
			_click_func_cancel();
		}
		this.transform.gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
