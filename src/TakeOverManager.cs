/*
 * Runs the hand-over setting screen. On Init it asks StdTakeOver whether a setting already exists,
 * then either shows the stored id with a tap-to-reset option or builds a fresh 8-character id from
 * a cryptographic random source. OnGUI draws the password and confirmation fields each frame while
 * _input is true and no error dialog is open, and picks its layout from _set_take_over_flg and
 * _pass_re_setting. The send button checks the two fields and calls exeTakeOver or exeReTakeOver.
 * The server replies come back through the public callbacks, which update the flags and labels
 * that OnGUI reads. Init must run before OnGUI, because it creates the scaler and sets _input.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using GameLib;
using TakeOver;
using UnityEngine;

public class TakeOverManager : MonoBehaviour
{
		[SerializeField]
		private TextUnit _takeover_id_text;
		[SerializeField]
		private GameObject _takeover_pass_chk_ok;
		[SerializeField]
		private GameObject _takeover_pass_chk_no;
		[SerializeField]
		private GameObject _confirm_error;
		[SerializeField]
		private TextUnit _confirm_error_text;
		[SerializeField]
		private ButtonAction _confirm_error_close;
		[SerializeField]
		private GameObject _confirm_send;
		[SerializeField]
		private TextUnit _confirm_send_text;
		[SerializeField]
		private TextUnit _confirm_send_text_detail_1;
		[SerializeField]
		private TextUnit _confirm_send_text_detail_2;
		[SerializeField]
		private TextUnit _confirm_send_text_detail_3;
		[SerializeField]
		private ButtonAction _confirm_send_close;
		[SerializeField]
		private ButtonAction _send_button;
		[SerializeField]
		private GUIStyle _gui_style;
		[SerializeField]
		private GameObject _re_pass_set_button;
		[SerializeField]
		private GameObject _re_pass_set_text;
		[SerializeField]
		private ButtonAction _re_pass_set;
		[SerializeField]
		private TextUnit _re_pass;
		[SerializeField]
		private TextUnit _re_pass1;
		[SerializeField]
		private TextUnit _re_pass2;
		[SerializeField]
		private TextUnit _re_pass3;
		[SerializeField]
		private TextUnit _re_pass4;
		[SerializeField]
		private ConfirmBase _obj;
		[SerializeField]
		private ButtonAction _close;
		[SerializeField]
		public Message _navi_message;
		private string[] _navi_messeage_text;
		private int _text_no;
		/// <summary>
		/// _takeover_id holds the locally generated id, used for a first-time setting;
		/// _set_take_over_id holds the id from the search reply and is what a re-setting sends.
		/// </summary>
		private string _takeover_id = string.Empty;
		private string _takeover_pass = string.Empty;
		private string _takeover_pass_chk = string.Empty;
		/// <summary>
		/// Init appends characters until _takeover_id reaches this length.
		/// </summary>
		private int _takeover_id_length = 8;
		/// <summary>
		/// The length of this alphabet, 35, is the count passed to RandomIndex when building the
		/// id.
		/// </summary>
		private string characters = "0123456789abcdefghijklmnopqrstuvwxz";
		/// <summary>
		/// _pass_re_setting is true while a new password is being entered for an existing setting;
		/// _set_take_over_flg is true while an existing setting is being shown.
		/// </summary>
		private bool _pass_re_setting;
		private bool _set_take_over_flg;
		private string _limit_date = "2015/02/09 14：50";
		private string _set_take_over_id = string.Empty;
		private string _set_take_over_limit = string.Empty;
		/// <summary>
		/// _error hides the text fields while the error dialog is open; while _input is false
		/// (before Init and after close), OnGUI draws nothing.
		/// </summary>
		private bool _error;
		private bool _input;
		private GuiScaler a_scaler;
		private Indicator _ind;
		private Font _font;
		protected HttpRequest2 _http = new HttpRequest2();
		public void Init()
		{
				_obj.On ();
				_pass_re_setting = false;
				_set_take_over_flg = false;
				// Only TakeOverSearchSuccessAction sets _set_take_over_flg to true, so this check
				// sees true only if that callback ran before the search call returned; otherwise a
				// new id is generated below, and the callback can still switch the screen later.
				TakeOver.StdTakeOver.exeTakeOverSetingSearch(this);
				if(_set_take_over_flg == true)
				{
						 _re_pass_set_button.SetActive(true);
						 _re_pass_set_text.SetActive(true);
						 _re_pass_set.SetActive(true);
						 _send_button._invalid_flg = true;
				}
				else
				{
					while (_takeover_id.Length < _takeover_id_length) _takeover_id += characters[RandomIndex(characters.Length)];
					// _takeover_id starts empty, so the loop above appends exactly eight
					// characters, each drawn with equal chance by RandomIndex.
					_takeover_id_text.SetText(_takeover_id);
				}
				// When every check passes, a re-setting sends the id from the search reply and a
				// first setting sends the generated id; the call's result, as text, becomes
				// _limit_date, which TakeOverSuccess may later replace with the server's
				// take_over_date.
				_send_button.SetActionFunction(delegate
                {
						// Every failure clears both fields and shows an error message, so the
						// player must re-enter both. _error stops OnGUI from drawing the fields
						// while the dialog is open.
						if(TakeOver.StdTakeOver.CheckEn(_takeover_pass) == false)
						{
								_takeover_pass = string.Empty;
								_takeover_pass_chk = string.Empty;
								_confirm_error.SetActive(true);
								_confirm_error_text.SetText("入力ﾃﾞｰﾀが正しくありません｡\r\n半角英数字6～12文字以内で入力してください｡");
								_error = true;
						}                       
						else if(_takeover_pass.Length < 6)
						{
								_takeover_pass = string.Empty;
								_takeover_pass_chk = string.Empty;
								_confirm_error.SetActive(true);
								_confirm_error_text.SetText("入力ﾃﾞｰﾀが正しくありません｡\r\n半角英数字6～12文字以内で入力してください｡");
								_error = true;
						}
						else if(_takeover_pass.Length > 12)
						{
								_takeover_pass = string.Empty;
								_takeover_pass_chk = string.Empty;
								_confirm_error.SetActive(true);
								_confirm_error_text.SetText("入力ﾃﾞｰﾀが正しくありません｡\r\n半角英数字6～12文字以内で入力してください｡");
								_error = true;
						}
						else if(_takeover_pass != _takeover_pass_chk)
						{
								_takeover_pass = string.Empty;
								_takeover_pass_chk = string.Empty;
								_confirm_error.SetActive(true);
								_confirm_error_text.SetText("入力ﾃﾞｰﾀが正しくありません｡\r\nﾊﾟｽﾜｰﾄﾞが一致しません｡");
								_error = true;
						}
						else if(_pass_re_setting == true)
						{
								//引継ぎ再設定
								_limit_date = TakeOver.StdTakeOver.exeReTakeOver(this, _set_take_over_id, _takeover_pass).ToString();
						}
						else
						{
								//引継ぎ設定
								_limit_date = TakeOver.StdTakeOver.exeTakeOver(this, _takeover_id, _takeover_pass).ToString();
						}
				});
				// Clearing _error lets OnGUI draw the emptied fields again on the next frame.
				_confirm_error_close.SetActionFunction (delegate
						{
								_confirm_error_close.OnMouseExit();
								_confirm_error.SetActive(false);
								_error = false;
						});
				// Clearing _set_take_over_flg stops OnGUI from forcing _pass_re_setting back to
				// false each frame, so the entry fields return.
				_re_pass_set.SetActionFunction (delegate
						{
								_pass_re_setting = true;
								_set_take_over_flg = false;
						});
				// Clearing _input first stops OnGUI from drawing fields in the frame before the
				// destroyed object is removed.
				_close.SetActionFunction (delegate
						{
								_input = false;
								_obj.Off ();
								Destroy (gameObject);
						});
				_input = true;
				// The scaler maps the standard-window coordinates used in OnGUI onto the current
				// screen and supplies the font scale; OnGUI dereferences it, so it must exist
				// before the first GUI pass.
				a_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT);
				// If the load fails, _font stays null and OnGUI keeps the default GUI font.
				_font = Resources.Load("FOT-NEWRODINPRON-DB") as Font;
		}

		/// <summary>
		/// Returns an index in 0..count-1 with equal chance by redrawing any byte at or above the
		/// largest multiple of count that fits in 256. For count 35, 256 % 35 is 11, so limit is
		/// 245: bytes 245 to 255 are drawn again, and the 245 accepted values give seven per index.
		/// </summary>
		private int RandomIndex(int count)
		{
				RandomNumberGenerator rng = RandomNumberGenerator.Create();
				byte[] buffer = new byte[1];
				int limit = 256 - (256 % count);
				do
				{
						rng.GetBytes(buffer);
				} while (buffer[0] >= limit);
				return buffer[0] % count;
		}

		public void Update()
		{
		}
		private void OnGUI()
		{
				TouchScreenKeyboard.hideInput = false;
				if(_input == true)
				{
						// Both branches rewrite button visibility and _invalid_flg every frame, so
						// whatever the callbacks set is re-applied from the two flags.
						if(_error == false)
						{
								if(_set_take_over_flg == false)
								{
										_re_pass_set_button.SetActive(false);
										_re_pass_set_text.SetActive(false);
										_re_pass_set.SetActive(false);
										_send_button._invalid_flg = false;
                            
										GUIStyle guiStyle = new GUIStyle();    
										guiStyle.fontSize = (int)(36.0f * a_scaler.GetScaleRate());
										guiStyle.normal.textColor = Color.white;
										guiStyle.alignment = TextAnchor.MiddleCenter;
										if(_font != null) guiStyle.font = _font;
										Rect rect = a_scaler.GetRect(157.0f, 357.0f, 525.0f, 50.0f);  //157,357,525,50
										// The field caps input at 12 characters, and the result
										// passes through SetNoLineBreakString before it is stored.
										_takeover_pass = ObretiaGUIText.TextField(rect, _takeover_pass, 12, guiStyle);
										_takeover_pass = a_scaler.SetNoLineBreakString(_takeover_pass);
                            
										// The confirmation field appears only once the first field
										// has text; emptying the first field hides it but keeps
										// its contents.
										if(_takeover_pass != string.Empty)
										{
												Rect rect2 = a_scaler.GetRect(155.0f, 340.0f, 525.0f, 50.0f); //155,340,525,50
												_takeover_pass_chk = ObretiaGUIText.TextField(rect2,  _takeover_pass_chk, 12, guiStyle);
												_takeover_pass_chk = a_scaler.SetNoLineBreakString(_takeover_pass_chk);
										}
								}
								else
								{
										_re_pass_set_button.SetActive(true);
										_re_pass_set_text.SetActive(true);
										_re_pass_set.SetActive(true);
										// While an existing setting is shown, _pass_re_setting is
										// forced false every frame; only the reset tap, which also
										// clears _set_take_over_flg, keeps it true.
										_pass_re_setting = false;
										_send_button._invalid_flg = true;
										_re_pass1.SetText ("ﾊﾟｽﾜｰﾄﾞは設定されています");
										_re_pass2.gameObject.SetActive(false);
										_re_pass3.gameObject.SetActive(false);
										_re_pass4.SetText ("(ﾀｯﾌﾟして再設定)");
								}

								//再設定処理
								if(_pass_re_setting == true)
								{
										// Re-setting mode hides the reset controls and sets
										// _invalid_flg false on the send button, then draws the
										// same two fields.
										_re_pass_set_button.SetActive(false);
										_re_pass_set_text.SetActive(false);
										_re_pass_set.SetActive(false);
										_send_button._invalid_flg = false;
                            
										GUIStyle guiStyle = new GUIStyle();    
										guiStyle.fontSize = (int)(36.0f * a_scaler.GetScaleRate());
										guiStyle.normal.textColor = Color.white;
										guiStyle.alignment = TextAnchor.MiddleCenter;
										if(_font != null) guiStyle.font = _font;
										Rect rect = a_scaler.GetRect(157.0f, 357.0f, 525.0f, 50.0f);  //157,357,525,50
										_takeover_pass = ObretiaGUIText.TextField(rect, _takeover_pass, 12, guiStyle);
										_takeover_pass = a_scaler.SetNoLineBreakString(_takeover_pass);
										if(_takeover_pass != string.Empty)
										{
												Rect rect2 = a_scaler.GetRect(155.0f, 340.0f, 525.0f, 50.0f); //155,340,525,50
												_takeover_pass_chk = ObretiaGUIText.TextField(rect2,  _takeover_pass_chk, 12, guiStyle);
												_takeover_pass_chk = a_scaler.SetNoLineBreakString(_takeover_pass_chk);
										}
								}								
						}
				}
		}

		// 引継ぎ設定検索 成功時コールバック
		public void TakeOverSearchSuccessAction(HttpRequest2 a_http)
		{
				// The reply switches to the existing-setting state only when it has a setting
				// entry; otherwise the generated id and empty fields stay as they were.
				Dictionary<string, object> data = a_http.GetReturnData();
				if (data.ContainsKey("setting"))
				{
						Dictionary<string, object> setting = (Dictionary<string, object>)data["setting"];

						_set_take_over_flg = true;
						_set_take_over_id = setting["id"].ToString();
						_set_take_over_limit = setting["take_over_date"].ToString();
						_limit_date = _set_take_over_limit;
						// The stored id replaces the generated one on screen, and it is the id a
						// later re-setting sends.
						_takeover_id_text.SetText(_set_take_over_id);
						_re_pass_set_button.SetActive(true);
						_re_pass_set_text.SetActive(true);
						_re_pass_set.SetActive(true);
						_send_button._invalid_flg = true;
						_re_pass1.SetText ("ﾊﾟｽﾜｰﾄﾞは設定されています");
						_re_pass2.gameObject.SetActive(false);
						_re_pass3.gameObject.SetActive(false);
						_re_pass4.SetText ("(ﾀｯﾌﾟして再設定)");
				}
		}

		// 引継ぎ設定検索 失敗時コールバック
		public void TakeOverSearchErrorAction(HttpRequest2 a_http)
		{
		}

		// 引継ぎ設定 成功時コールバック
		public void TakeOverSuccess(HttpRequest2 a_http)
		{
				Dictionary<string, object> data = a_http.GetReturnData();
				
				// Without a take_over_date key, _limit_date keeps the value set when the request
				// was sent; a null value becomes an empty string.
				if (data.ContainsKey("take_over_date"))
				{
						_limit_date = data["take_over_date"] != null ? data["take_over_date"].ToString() : string.Empty;
				}
				
				// Clearing both fields and setting the flag makes the next OnGUI pass show the
				// already-set layout instead of the inputs.
				_takeover_pass = string.Empty;
				_takeover_pass_chk = string.Empty;
				_set_take_over_flg = true;
				_re_pass_set_button.SetActive(true);
				_re_pass_set_text.SetActive(true);
				_re_pass_set.SetActive(true);
				_re_pass1.SetText ("ﾊﾟｽﾜｰﾄﾞは設定されています");
				_re_pass2.gameObject.SetActive(false);
				_re_pass3.gameObject.SetActive(false);
				_re_pass4.SetText ("(ﾀｯﾌﾟして再設定)");
		}

		// 引継ぎ設定 失敗時コールバック
		public void TakeOverError(HttpRequest2 a_http)
		{
		}
}
