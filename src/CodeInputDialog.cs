/*
 * Fills a confirm dialog's scroll list with one CodeInputButton per data entry, and shows or hides
 * the dialog. The close button calls the callback stored by Setup, so Setup must run before
 * ShowCodeInputDialog.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using InformationList;

public class CodeInputDialog : ConfirmBase
{
	[SerializeField] public ScrollControlListCamera			_list_camera;
	private System.Action 									_callback;

	private Dictionary <int, string>						_code_data	= new Dictionary<int, string>();

	public int Setup(Dictionary<string, object> data, System.Action callback)
	{
		this._callback  = callback;
		// The inherited list count is cleared first, so each button gets its position from a count
		// that starts at 0.
		_scroll_list.SetNum(0);

		_scroll_list.SetCamera(_list_camera);
		int i = 0;

		foreach(string key in data.Keys)
		{
			// Each value must be a dictionary holding "event_name" and "url"; the keys are
			// ignored, and a missing entry throws.
			Dictionary<string, object> item = (Dictionary<string, object>)data[key];

			GameObject obj = GameObject.Instantiate(Resources.Load("Prefabs/InformationList/CodeInputButton")) as GameObject;
			obj.transform.parent			= _scroll_list.transform;
			_scroll_list.SetObjectParam(ref obj, _scroll_list.GetNum());

			CodeInputButton button			= obj.GetComponent<CodeInputButton>();
			button.Init(item["event_name"].ToString(),item["url"].ToString(), this);
			button.list_camera				= _list_camera;

			i++;
			_scroll_list.AddNum(obj, -1, -1);
		}

		ScrollControlListBar bar = _scroll_list.GetBar();
		if(bar != null){
			bar.SetScale();
		}

		// Returns how many buttons were added, for example 3 for three entries and 0 for empty
		// data.
		return i;
	}

	public void ShowCodeInputDialog()
	{
		this.gameObject.SetActive(true);
		_button_close.AddActionFunction(() =>
		{
			_callback();
		});
	}

	public void HideCodeInputDialog()
	{
		this.gameObject.SetActive(false);
	}
}
