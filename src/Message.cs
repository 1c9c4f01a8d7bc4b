using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Message window text that types itself out one character at a time. IsMessageWait is true once
/// the whole text shows and the window waits for input; the end callback runs at that point.
/// </summary>
public class Message : MonoBehaviour
{
	public delegate void DelegateFunc();

	[SerializeField]
	private TextUnit _text = null;

	//!< 一文字の表示時間(秒)
	[SerializeField]
	private float _message_speed = 0.05f;

	//!< 表示し終えたら最初から表示し直す
	public bool _message_loop = false;

	private string[] _message_parts = new string[0];
	private int _message_line = 0;
	private int _disp_count = 0;
	private float _time = 0.0f;
	private bool _is_wait = true;
	private DelegateFunc _end_func = null;

	public void SetMessage(string a_text, bool a_moment = false, int a_line = 0)
	{
		SetMessage(a_text, null, a_moment, null, a_line);
	}

	public void SetMessage(string a_text, Dictionary<string, string> a_replace, bool a_moment = false, int a_line = 0)
	{
		SetMessage(a_text, a_replace, a_moment, null, a_line);
	}

	/// <summary>
	/// a_replace swaps each key found in the text for its value. a_line above 0 breaks a line after
	/// that many characters, as TextUnit.SetText2 does. With a_moment the whole text shows at once.
	/// </summary>
	public void SetMessage(string a_text, Dictionary<string, string> a_replace, bool a_moment, DelegateFunc a_func, int a_line = 0)
	{
		if (a_text == null)
		{
			a_text = string.Empty;
		}
		if (a_replace != null)
		{
			foreach (KeyValuePair<string, string> pair in a_replace)
			{
				a_text = a_text.Replace(pair.Key, pair.Value);
			}
		}

		_message_parts = SplitMessage(a_text);
		_message_line = a_line;
		_end_func = a_func;
		_time = 0.0f;
		_is_wait = false;
		_disp_count = 0;

		if (a_moment)
		{
			SkipMessage();
		}
		else
		{
			UpdateText();
		}
	}

	public void SetMessageCallback(DelegateFunc a_func)
	{
		_end_func = a_func;
	}

	/// <summary>
	/// Shows the rest of the text at once and ends the message.
	/// </summary>
	public void SkipMessage()
	{
		_disp_count = _message_parts.Length;
		UpdateText();
		MessageEnd();
	}

	public bool IsMessageWait()
	{
		return _is_wait;
	}

	/// <summary>
	/// Splits a text into its shown characters. A tag such as &lt;color=red&gt; is no character of
	/// its own: it stays with the character after it, or with the last one when it ends the text.
	/// </summary>
	public static string[] SplitMessage(string a_text)
	{
		List<string> parts = new List<string>();
		string tag = string.Empty;
		foreach (Match m in Regex.Matches(a_text, "<[^>]*>|.", RegexOptions.Singleline))
		{
			if (m.Value.StartsWith("<") && m.Value.Length > 1)
			{
				tag += m.Value;
				continue;
			}
			parts.Add(tag + m.Value);
			tag = string.Empty;
		}
		if (tag != string.Empty)
		{
			if (parts.Count > 0)
			{
				parts[parts.Count - 1] += tag;
			}
			else
			{
				parts.Add(tag);
			}
		}
		return parts.ToArray();
	}

	void Update()
	{
		if (_is_wait)
		{
			return;
		}

		_time += Time.deltaTime;
		int count = (_message_speed > 0.0f) ? (int)(_time / _message_speed) : _message_parts.Length;
		if (count > _disp_count)
		{
			_disp_count = System.Math.Min(count, _message_parts.Length);
			UpdateText();
		}
		if (_disp_count >= _message_parts.Length)
		{
			MessageEnd();
		}
	}

	private void MessageEnd()
	{
		if (_message_loop)
		{
			_time = 0.0f;
			_disp_count = 0;
			return;
		}
		_is_wait = true;
		if (_end_func != null)
		{
			_end_func();
		}
	}

	private void UpdateText()
	{
		if (_text == null)
		{
			_text = this.GetComponent<TextUnit>();
		}
		_text.SetText2(string.Join(string.Empty, _message_parts, 0, _disp_count), _message_line);
	}
}
