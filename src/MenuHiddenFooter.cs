/*
 * Common hidden footer: when the base Init calls FindObj, it finds its buttons and scrolling text
 * under "bar_black" and adds an owner room button that loads the "ownerroom" scene. The owner room
 * button and the two back buttons are shown exclusively: EnableOwnerroomBack hides both back
 * buttons, and enabling either back button hides the owner room one.
 */
using UnityEngine;

public class MenuHiddenFooter : MenuHiddenFooterBase
{
		private ButtonAction2 _btnOwnerroom;

		protected override void FindObj ()
		{
				//メニュー
				_btnMenu = Common.GetFindGameObj_formPath (gameObject, "bar_black/footerButton_menu").GetComponent<ButtonAction2> ();
				//戻る
				_btnBack = Common.GetFindGameObj_formPath (gameObject, "bar_black/footerButton_back").GetComponent<ButtonAction2> ();
				//テキスト
				_marquee = Common.GetFindGameObj_formPath (gameObject, "bar_black/Text").GetComponent<Marquee2> ();
				//戻る
				_btnSceneBack = Common.GetFindGameObj_formPath (gameObject, "bar_black/footerButton_sceneback").GetComponent<ButtonAction2> ();

				//オーナールーム(一時用)
				_btnOwnerroom = Common.GetFindGameObj_formPath (gameObject, "bar_black/footerButton_ownerroom").GetComponent<ButtonAction2> ();
				_btnOwnerroom.SetActionFunction (() => {
						FadeManager.GetInstance ().LoadLevel ("ownerroom", 0.2f, -0.2f);

				});
				_btnOwnerroom.gameObject.SetActive (true);
		}

		public void EnableOwnerroomBack ()
		{
				_btnOwnerroom.gameObject.SetActive (true);

				InvalidBtnBack ();
		}

		public override void EnableBtnBack ()
		{
				base.EnableBtnBack ();
				_btnOwnerroom.gameObject.SetActive (false);
		}

		public override void EnableBtnSceneBack ()
		{
				base.EnableBtnSceneBack ();

				_btnOwnerroom.gameObject.SetActive (false);
		}
}
