/*
 * Sets up the other-menu screen. AwakeAfter binds the contact button to open the contact form URL,
 * and StartBefore initializes the list and scrolls it in, but only when it is assigned and active.
 */
using GameLib;
using UnityEngine;


namespace Other
{
    public class OtherMenuManager : CommonManager
    {
        [SerializeField]
        private ScrollControl _scroll;

        [SerializeField]
        private ButtonAction _contact;


        public override void AwakeAfter()
        {
            // お問い合わせ
            _contact.SetActionFunction(() =>
            {
                _contact.OnMouseExit();

                // URLを生成
                string id = UserData.GetUserId().ToString();
                string url;
                string platform = ((int)Common.GetPlatformType()).ToString();
                url = Common.GetWebPageServerURL("web/contact/contact_input.php");
                // c_type=0 marks this entry point; the review dialog opens the same form with
                // c_type=2. The query parts follow in a fixed order: id, escaped platform integer,
                // binary version.
                url = Common.AddURLGetQuery(url, "c_type=0");
                url = Common.AddURLGetQuery(url, "id=" + id);
                url = Common.AddURLGetQuery(url, "platform=" + WWW.EscapeURL(platform));
                url = Common.AddURLGetQuery(url, "version=" + Common.GetBinVersion());
                // URLを開く
                Application.OpenURL(url);
            });
        }


        public override void StartBefore()
        {
            if (_scroll != null && _scroll.gameObject.activeSelf)
            {
                _scroll.Init();
                _scroll.ScrollIn(0.0f);
            }
        }
    }
}
