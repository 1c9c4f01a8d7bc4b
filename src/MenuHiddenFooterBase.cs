/*
 * Base class for the menu's hidden footers. Subclasses override FindObj to assign whichever of the
 * menu, back, scene-back and text components their prefab has, and every method null-checks them
 * because any of them may be left unassigned. Init must run first: it calls FindObj, sets the menu
 * button to hide this footer and call openMenuFunc, and hides both back buttons.
 */
using UnityEngine;

public partial class MenuHiddenFooterBase : MonoBehaviour
{
		protected ButtonAction2 _btnMenu;
		protected ButtonAction2 _btnBack;
		protected ButtonAction2 _btnSceneBack;
		protected Marquee2 _marquee;

		protected virtual void FindObj ()
		{
		}

		public void Init (ButtonAction2.DelegateFunc openMenuFunc)
		{
				FindObj ();

				//メニューボタンは全ヘッダー共通で使用
				if (_btnMenu != null) {
						_btnMenu.SetActionFunction (() => {
								//メニュー画面を閉じる
								this.gameObject.SetActive (false);
								openMenuFunc ();
						});
				}

				//戻るボタンは共通だが別々のオブジェクトのため(ふざけた話だ)、ここでnullチェック
				if (_btnBack != null) {
						_btnBack.gameObject.SetActive (false);
				}
				//シーンバックボタン
				if (_btnSceneBack != null) {
						// The default scene-back action goes to the previous screen;
						// SetReturnScene can replace it.
						_btnSceneBack.SetActionFunction (() => {
								//前画面に遷移
								FadeManager.Instance.GoBack( 0.2f );
						});
						_btnSceneBack.gameObject.SetActive (false);
				}
		}

		public void SetReturnScene (string scene)
		{
				//無いオブジェクトはreturn
				if (_btnSceneBack == null) {
						return;
				}

				// A null scene keeps the go-back behaviour; any other name loads that scene with
				// the same fade.
				_btnSceneBack.SetActionFunction ( () => {
					if( scene == null)
					{
						FadeManager.Instance.GoBack( 0.2f );
					}
					else
					{
						FadeManager.Instance.LoadLevel( scene, 0.2f, -0.2f );
					}
				});
		}

		public void SetReturnActionFunction (ButtonAction.DelegateFunc func)
		{
				//無いオブジェクトはreturn
				if (_btnBack == null) {
						return;
				}
				_btnBack.SetActionFunction (() => {
						func ();
				});
		}

		public virtual void EnableBtnBack ()
		{
				if (_btnBack != null) {
						_btnBack.gameObject.SetActive (true);
				}
				if (_btnSceneBack != null) {
						_btnSceneBack.gameObject.SetActive (false);
				}
		}

		/// <summary>
		/// The two back buttons are kept exclusive; InvalidBtnBack hides both.
		/// </summary>
		public virtual void EnableBtnSceneBack ()
		{
				if (_btnBack != null) {
						_btnBack.gameObject.SetActive (false);
				}
				if (_btnSceneBack != null) {
						_btnSceneBack.gameObject.SetActive (true);
				}
		}

		public void InvalidBtnBack ()
		{
				if (_btnBack != null) {
						_btnBack.gameObject.SetActive (false);
				}
				if (_btnSceneBack != null) {
						_btnSceneBack.gameObject.SetActive (false);
				}
		}

		public void SetMessageText (string message)
		{
				if (_marquee == null) {
						return;
				}

				_marquee.SetText (message);
		}
}
