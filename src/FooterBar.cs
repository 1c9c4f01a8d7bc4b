/*
 * Footer wrapper that forwards return-scene and return-action calls to ButtonReturn, most of them
 * skipping when no button is assigned. Marquee text is passed on only after SetType has chosen
 * DEFAULT or OWNERROOM.
 */
using UnityEngine;
using System.Collections.Generic;

public class FooterBar : MonoBehaviour {

	//--------------------------------------------------------------
	//有効画面念込み
	//--------------------------------------------------------------
	public enum TYPE
	{
		NONE	= -1,
		DEFAULT	= 0,
		OWNERROOM,
	}

	[SerializeField] private Marquee		_marquee_text		 = null;
	[SerializeField] protected ButtonReturn	_button_return		 = null;
	[SerializeField] protected Menu.ButtonMenu		_button_menu		 = null;
	/// <summary>
	/// Starts as NONE, and in that state SetMessageText ignores all text.
	/// </summary>
	private TYPE		_type		 = TYPE.NONE; 

	//--------------------------------------------------------------
	//
	//--------------------------------------------------------------
	// マーキーの参照を返す
	public Marquee GetMarquee()
	{
		return _marquee_text;
	}
	//--------------------------------------------------------------
	//
	//--------------------------------------------------------------
	//表示
	public void SetDraw(bool a_draw)
	{
		gameObject.SetActive(a_draw);
	}
	//--------------------------------------------------------------
	//タイプを設定
	//--------------------------------------------------------------
	public void SetType(TYPE a_type )
	{
		_type = a_type;
	}
	//--------------------------------------------------------------
	///１文字列をテキストにセットする
	///自動でマーキーにして通常表示してくれる
	//--------------------------------------------------------------
	public void SetMessageText(string a_message)
	{
		List<string>    _buffer = new List<string>();
		_buffer.Add(a_message);
		
		SetMessageText(_buffer);
	}
	//--------------------------------------------------------------
	///複数文字列をテキストにセットする
	///自動でマーキーにして通常表示してくれる
	//--------------------------------------------------------------
	public void SetMessageText(List<string> a_message)
	{
		if( _marquee_text == null ){	return;	}
		// OWNERROOM passes true as the second SetText argument and DEFAULT passes false.
		if(_type == TYPE.OWNERROOM){
			_marquee_text.SetText(a_message, true, false);
		}
		else if(_type == TYPE.DEFAULT)
		{
			_marquee_text.SetText(a_message, false, false);
		}
	}
	
	/// <summary>
	/// 通常タイプを戻った時のシーン名
	/// </summary>
	/// <param name="a_scene">戻るシーンの名前</param>
	public void SetReturnScene(string a_scene){
		_button_return.SetReturnScene(a_scene);
	}
	/// <summary>
	/// 現在通常戻りtype設定されたscene_nameをロード
	/// </summary>
	public string GetReturnScene(){
		return _button_return.GetReturnScene();
	}
	/// <summary>
	/// 戻りボタンで戻るシーンを設定
	/// </summary>
	public void ResetReturnScene(string a_scene = null){
		if( _button_return == null ){	return;	}
		
		_button_return.ResetReturnScene(a_scene);
	}
	/// <summary>
	/// 戻りボタンで戻る時のアクションをぶち込める
	/// </summary>
	public void SetReturnActionFunction(ButtonAction.DelegateFunc a_func){
		if( _button_return == null ){	return;	}
		// Unlike Footer, this neither shows nor hides the return button and changes no layout.
		_button_return.SetReturnActionFunction(a_func);
	}
	/// <summary>
	/// 戻るボタンの決定状態を設定する
	/// </summary>
	/// <param name="state">State.</param>
	public void SetReturnDecisionState(ButtonAction.State a_state){
		if( _button_return == null ){	return;	}
		
		_button_return.SetReturnDecisionState(a_state);
	}
}
