using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// サーバーステータスのコネクション情報
/// </summary>
public class DebugStatus : MonoBehaviour
{

    [SerializeField]
    private TextUnit _text_version;


	static bool _isStop = false;

	void Awake()
	{

	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		UpdateStatus();
	}

	/// <summary>
	/// ステータスの文字列更新を止める
	/// </summary>
	/// <value><c>true</c> if is stop; otherwise, <c>false</c>.</value>
	public static bool IsStop {
	    set { _isStop = value; }
	}


	static string _str2 = string.Empty;

	static List<string> _list = new List<string>();
	static public void AddString(string str)
	{
		// Keeps the last 20 lines and drops the oldest first.
		if (_list.Count >= 20)
		{
			_list.RemoveAt(0);
		} 
		_list.Add(str);
	}

	static string makeString()
	{
		string str = string.Empty;
		foreach (string value in _list)
		{
			str += value;
			str += System.Environment.NewLine;
		}
		return str;
	}

	/// <summary>
	/// 汎用的な文字列を登録する
	/// </summary>
	/// <param name="str">String.</param>
	static public void SetDebugString(string str)
	{
		if (_isStop) { return; }
		AddString(str);
	}

	/// <summary>
	/// 汎用的な文字列を登録する
	/// </summary>
	/// <param name="str">String.</param>
	static public void SetDebugString2(string str)
	{
		if (_isStop) { return; }
		// Assigns only when _str2 is not empty. Since it starts empty, this call never changes it.
		if (_str2 != string.Empty)
		{
			_str2 = str;
		}
	}

	/// <summary>
	/// ステータス更新
	/// </summary>
	public string UpdateStatus()
	{

        // Rebuilt every frame from UserData and the connection number, so the overlay always shows
        // the current values.
        string txt_version = "ver:2017-05-25 13:16:44";
		txt_version += "\nuser_id:" + UserData.GetUserId () + "" ;

        DebugConnectionFolder con = DebugConnectionFolder.GetInstance();
        int no = con.GetConnectionNo();
        txt_version += "\nconnection: dbg" + no.ToString();


        _text_version.SetText(txt_version);
        return txt_version;
	}

    /// <summary>
    /// おみくじのJingle読み込み時にコールバックで呼ぶ為のメソッド
    /// 完了すると再生する楽曲が切り替わるので.
    /// </summary>
    public void UpdateBgmName() {
        string txt_version = UpdateStatus();
        _text_version.SetText (txt_version);
    }


}
