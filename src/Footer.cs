/*
 * Drives a footer with a default layout and a menu layout, selected by _type. Start runs Init
 * unless SetType has already run, and Init calls SetType, sets the return button's sound and, in
 * the default layout, shows the marquee. SetType switches the layout objects and points the
 * matching help button at _help_url and _help_id, or hides it. In the menu layout it also disables
 * the scene button for the current scene. SetReturnActionFunction ties the layout to the return
 * action: an action selects the default layout with the return button, and null hides the button
 * and selects the menu layout.
 */
using UnityEngine;
using System.Collections.Generic;

public class Footer : MonoBehaviour {

	//--------------------------------------------------------------
	//	有効画面念込み
	//--------------------------------------------------------------
	public enum TYPE
	{
		DEFAULT	= 0,
		MENU,
	}
	
	[SerializeField, Header("■タイプ設定")] private TYPE _type;
	[SerializeField, Header("■通常タイプ")] private GameObject _obj_default;
	[SerializeField, Header("■メニュータイプ")] private GameObject _obj_menu;
	[SerializeField] private Marquee _marquee;
	[SerializeField] protected ButtonReturn	_button_return		 = null;
	[SerializeField] protected Menu.ButtonMenu		_button_menu		 = null;
	[SerializeField] protected help.HelpButtonAction       _button_help         = null;
	[SerializeField] protected help.HelpButtonAction       _button_help_type_menu         = null;

	/// <summary>
	/// Set by Init and SetType; once it is true Start does nothing, so a SetType call before Start
	/// skips Init's marquee and return-button setup.
	/// </summary>
	bool _init_flg = false;

	//--------------------------------------------------------------
	//
	//--------------------------------------------------------------
	[SerializeField, Header("■マーキーフラグ")] private bool _marquee_flg = true;
	/// <summary>
	/// Init splits this on newlines into one marquee entry per line; an empty string hides the
	/// marquee.
	/// </summary>
	[SerializeField, Header("■マーキー文字列"), Multiline(4)] private string _marquee_text = string.Empty;
	public string marquee_text { get { return _marquee_text; } }
	/// <summary>
	/// An empty URL hides the help button of the active layout.
	/// </summary>
	[SerializeField, Header("■ヘルプURL")] private string _help_url = "web/html/help/help_menu.html";
	public string help_url
	{
		get	{	return	_help_url;	}
		set	{	_help_url	 = value;	}
	}
	[SerializeField, Header("■ヘルプid")] private int _help_id = -1;
	public int	help_id
	{
		get	{	return	_help_id;	}
		set	{	_help_id	 = value;	}
	}

	public void Start()
	{
		if(!_init_flg){
			Init(_type);
		}
	}
	//--------------------------------------------------------------
	//初期化
	//--------------------------------------------------------------
	public void Init( TYPE a_type )
	{
		SetType(a_type);

		if( _button_return != null )
		{
			_button_return.SetPlaySe( "se_0003" );
		}
		

		if(a_type == TYPE.DEFAULT)
		{

			if(_help_url != string.Empty){
				_button_help.gameObject.SetActive(true);
				_button_help.SetHelpUrl(_help_url);
				_button_help._id = _help_id;
			}
			else{
				_button_help.gameObject.SetActive(false);
			}

			if(_marquee_text != string.Empty){
				List<string> texts = Common.SplitText(_marquee_text, "\n");
				_marquee.gameObject.SetActive(true);
				SetMessageText(texts);
			}
			else{
				_marquee.gameObject.SetActive(false);
			}
			_init_flg = true;
		}
		else if(a_type == TYPE.MENU)
		{
			if(_help_url != string.Empty){
				_button_help_type_menu.gameObject.SetActive(true);
				_button_help_type_menu.SetHelpUrl(_help_url);
				_button_help_type_menu._id = _help_id;
			}
			else{
				_button_help_type_menu.gameObject.SetActive(false);
			}
			
			_init_flg = true;
		}
	}

	public void SetType(TYPE a_type)
	{
		_type = a_type;
		_obj_default.SetActive(a_type == TYPE.DEFAULT);
		_obj_menu.SetActive(a_type == TYPE.MENU);

		//ヘルプボタンを活発化させる
		if(_type == TYPE.DEFAULT)
		{
			if(_help_url != string.Empty){
				_button_help.gameObject.SetActive(true);
				_button_help.SetHelpUrl(_help_url);
				_button_help._id = _help_id;
			}
			else{
				_button_help.gameObject.SetActive(false);
			}
		}
		else if(a_type == TYPE.MENU)
		{
			if(_help_url != string.Empty){
				_button_help_type_menu.gameObject.SetActive(true);
				_button_help_type_menu.SetHelpUrl(_help_url);
				_button_help_type_menu._id = _help_id;
			}
			else{
				_button_help_type_menu.gameObject.SetActive(false);
			}

			//現在のシーン
			string currentScene = Application.loadedLevelName;
			// Without the "FooterMenu/motion_base" child, no scene button is changed.
			GameObject obj = Common.GetFindGameObj_formPath(gameObject, "FooterMenu/motion_base");
			if(obj != null){
				ButtonScene[] button_scene_all = obj.GetComponentsInChildren<ButtonScene>();
				
				// The owner room button is never changed. In "chara_list" or "condition" the
				// "chara_list" button is also invalid, so in "condition" both the "condition" and
				// "chara_list" buttons are invalid.
				foreach(ButtonScene buttonObj in button_scene_all){
					//オーナールームはそもそも
					if(buttonObj._scene == "ownerroom")		continue;

					//トレーニングボタンがキャラリストに来たときに無効に。
					if(currentScene == "chara_list" || currentScene == "condition"){
						if(buttonObj._scene == "chara_list"){
							buttonObj._invalid_flg = true;
							continue;
						}
					}
					buttonObj._invalid_flg = (buttonObj._scene == currentScene);
				}
			}
		}

		_init_flg = true;
	}
//--------------------------------------------------------------
	

	//--------------------------------------------------------------
	//
	//--------------------------------------------------------------
	// マーキーの参照を返す
	public Marquee GetMarquee()
	{
		return _marquee;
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
	///１文字列をテキストにセットする
	///自動でマーキーにして通常表示してくれる
	//--------------------------------------------------------------
	public void SetMessageText(string a_message)
	{
		List<string>    _buffer = new List<string>();
		_buffer.Add(a_message);
		
		SetMessageText(_buffer, false);
	}
	//--------------------------------------------------------------
	///複数文字列をテキストにセットする
	///自動でマーキーにして通常表示してくれる
	//--------------------------------------------------------------
	public void SetMessageText(List<string> a_message, bool a_edge = false)
	{
		// Does nothing without a marquee; _marquee_flg fills the argument that FooterBar fixes per
		// type.
		if( _marquee == null ){	return;	}
		_marquee.SetText(a_message, _marquee_flg, a_edge);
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
		// A non-null action shows the return button and the default layout; null hides the button
		// and selects the menu layout. SetType runs only when the layout actually changes.
		if(a_func != null){
			_button_return.gameObject.SetActive(true);
			if( _type == TYPE.MENU ){
				SetType(TYPE.DEFAULT);
			}
		}else{
			_button_return.gameObject.SetActive(false);
			if( _type == TYPE.DEFAULT ){
				SetType(TYPE.MENU);
			}
		}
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

	//--------------------------------------------------------------
	//タイプを設定
	//--------------------------------------------------------------
	public void setFooterType( TYPE _t = TYPE.MENU )
	{
		// Only stores the type, which Start and SetReturnActionFunction read; the layout objects
		// are not switched here.
		_type = _t;
	}
}
