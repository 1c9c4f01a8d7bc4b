/*
 * Shows a navigator character line that matches the selected tab. AddNavi appends one message per
 * tab in tab order, Init sets up the character, and Update pushes the message at the current tab
 * index whenever that index changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeNaviControll : MonoBehaviour
{
	[SerializeField] private TabControl			_tab_controll;
	[SerializeField] private NaviChara			_navi_chara;
	private List<string>						_message = new List<string>();
	/// <summary>
	/// Starts at -1, so the first Update after messages exist always shows one.
	/// </summary>
	private int									_tab_id = -1;

	// Use this for initialization
	void Awake()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(int chara_id)
	{
		_navi_chara.SetChara(chara_id, 0, 0, StdChara.FACE.BASIC, false, false );
		_navi_chara._mouse_anim = true;		// タップ時のモーションを許可
	}

	/// <summary>
	/// 毎フレーム更新
	/// </summary>
	void Update()
	{
		int tab_id = _tab_controll.getTabIndex();
		// The tab index is used directly as the list index, so there must be a message for every
		// tab index that can be selected.
		if(_tab_id != tab_id && _message.Count > 0)
		{
			_navi_chara._msg.SetMessage(_message[tab_id]);
			_tab_id = tab_id;
		}
	}
	/// <summary>
	/// セリフを追加する
	/// </summary>
	public void AddNavi(string navi)
	{
		_message.Add(navi);
	}
}
