/*
 * Terms-of-use agreement window. Init resets the agreement to unchecked, shows the yes/no confirm
 * and the web view, registers the button actions and opens _url. The OK button becomes active only
 * after the approval toggle is turned on. Agreeing records the read flag and opens the
 * light-setting dialog, while NG and close hide everything and reset the toggle.
 */
using UnityEngine;
using GameLib;


public class ConfirmConstitution : ConfirmBase
{

	[SerializeField] WebView _web_view = null;
	[SerializeField] ButtonAction _close_btn = null;

	[SerializeField] ConfirmBase _confirm = null;
	[SerializeField] ButtonAction _ok_btn = null;
	[SerializeField] GameObject _ok_btn_not_touch = null;
	[SerializeField] ButtonAction _ng_btn = null;
	[SerializeField] ButtonAction _approval_on = null;
	[SerializeField] ButtonAction _approval_off = null;
	[SerializeField] string _url = "web/html/terms/terms_of_use.html";

	/// <summary>
	/// Every serialized reference is used without a null check, so all of them must be assigned
	/// before Init is called.
	/// </summary>
	public void Init()
	{
		// The window starts unchecked: the live OK button is hidden and the non-touchable one is
		// shown.
		_ok_btn.gameObject.SetActive(false);
		_ok_btn_not_touch.SetActive(true);

		_approval_on.gameObject.SetActive(false);
		_approval_off.gameObject.SetActive(true);

		_confirm.On();
		_web_view.gameObject.SetActive(true);
		//同意書を表示
		_obj_confirm.SetActive(true);

		//イベント登録
		//ok
		_ok_btn.SetActionFunction( ()=>
		{
			//ウエブを消去
			_web_view.CloseWebView();
			_web_view.gameObject.SetActive(false);

			//yesnoを消去
			_confirm.Off();

			//確認書を消去
			// Agreeing does not run the close callback, which reopens the new-or-takeover choice.
			SetFunctionDisable(null);
			Off();

			//同意書を消去
			_obj_confirm.SetActive(false);
		
			// Set only on agreement. NG and close leave this flag untouched.
			UserData.SetReadConstitutionFlag( true );

			GameObject obj = Instantiate(Resources.Load("Prefabs/Other/DialogLightSetting_no_close")) as GameObject;
			LightSettingManager lightSetting = obj.GetComponent<LightSettingManager>();
			lightSetting.Init( false );
		}
		);

		//ng
		_ng_btn.SetActionFunction( ()=>
		{
			_approval_on.gameObject.SetActive(false);
			_approval_off.gameObject.SetActive(true);

			//ウエブを消去
			_web_view.CloseWebView();
			_web_view.gameObject.SetActive(false);

			//yesnoを消去
			_confirm.Off();

			//確認書を消去
			Off();
	
			//同意書を消去
			_obj_confirm.SetActive(false);
		}
		);

		//閉じるボタン
		_close_btn.SetActionFunction( ()=>
		{
			_approval_on.gameObject.SetActive(false);
			_approval_off.gameObject.SetActive(true);

			//ウエブを消去
			_web_view.gameObject.SetActive(false);
			_web_view.CloseWebView();

			//yesnoを消去
			_confirm.Off();

			//確認書を消去
			Off();

			//同意書を消去
			_obj_confirm.SetActive(false);
		}
		);

		//オン
		_approval_on.SetActionFunction( ()=>
		{
			_ok_btn.gameObject.SetActive(false);
			_ok_btn_not_touch.SetActive(true);
			_approval_on.gameObject.SetActive(false);
			_approval_off.gameObject.SetActive(true);
		}
		);

		//オフ
		_approval_off.SetActionFunction( ()=>
		{
			// The off button is what the user taps to check the box. Tapping it enables OK and
			// swaps in the on button, and tapping the on button reverses this.
			_ok_btn.gameObject.SetActive(true);
			_ok_btn_not_touch.SetActive(false);
			_approval_on.gameObject.SetActive(true);
			_approval_off.gameObject.SetActive(false);
		}
		);
		_web_view.OpenWebPageWindow (_url);
	}
		
	public string getUrl()
	{
		return _url;
	}

	// Use this for initialization
	void Awake ()
	{
		base.Awake();
	}

	void Start ()
	{
		base.Start();
	}
	
	// Update is called once per frame
	void Update ()
	{
		base.Update();
	}


}
