/*
 * Fills a league popup's title and detail text and attaches a callback to its close button; null
 * or empty inputs become empty text, and each ＠ in the detail becomes a line break.
 */
using UnityEngine;

using Menu;

#pragma warning disable 114	// メソッドの再定義警告をオフ

namespace League {
	public class LeaguePopUpWindow : MonoBehaviour {
		[SerializeField] private LeaguePopUpConfirm _popup_confirm;
		[SerializeField] private ButtonCloseDialog _popup_close_button;
		[SerializeField] private TextUnit _popup_title;
		[SerializeField] private TextUnit _popup_detail;


		public LeaguePopUpConfirm GetPopUpConfirm() {
			return _popup_confirm;
		}


		public delegate void Func(); // シンプルなデリゲート。引数なし, 返り値なし
		public void SetPopUpData2(string a_popup_title = "", string a_popup_detail = "", Func end_func = null) {
			// クローズボタンがクリックされた後、呼びたい処理を渡すのが場合によって異なりそう
			string title = string.Empty;
			string detail = string.Empty;

			if (string.IsNullOrEmpty(a_popup_title) == false) {
				title = a_popup_title;
			}

			if (string.IsNullOrEmpty(a_popup_detail) == false) {
				detail = a_popup_detail;
			}

			_popup_title.SetText(title);
			_popup_detail.SetText(detail.Replace("＠", "\n"));
			
			// The wrapper checks end_func for null, so the close button receives a delegate even
			// when no callback is given.
			_popup_close_button.SetFunctionCloseButton(delegate() {
				if (end_func != null) {
					end_func();
				}
				return;
			});
			
			
		}

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	} // class LeaguePopUpWindow : MonoBehaviour
} // namespace League
#pragma warning restore 114
