/*
 * A button that opens a help web page inside a confirm dialog. Awake hides the dialog and makes
 * ActionScene the button's action. Init runs once, from Start or the first click, and wires the
 * click sounds and routes both the dialog's close button and _close_btn to Close. ActionScene
 * builds the page URL, shows and positions the dialog and opens the web view. Close hides both,
 * runs the optional close callback, and ignores repeat calls until the next opening.
 */
using UnityEngine;

using GameLib;

namespace help
{
    public class HelpButtonAction : ButtonAction
    {

        [SerializeField]
        private WebView _web_view;
        //ヘルプカテゴリのid          
        [SerializeField]
        public int _id = -1;

        [SerializeField]
        private string _url = "web/html/help/help_menu.html";
        //ヘルプカテゴリの名前
        [SerializeField]
        public string _name;

        private TextUnit _category_name;

        [SerializeField]
        private ButtonAction _close_btn;
        [SerializeField]
        private GameObject _obj_confirm;
        [SerializeField]
        private ConfirmBase _confirm;
        [SerializeField]
        private bool _dec_other_se_play_flg;

        /// <summary>
        /// Optional callback run on each effective Close.
        /// </summary>
        protected ButtonAction.DelegateFunc _close_action;
        /// <summary>
        /// Set by Close and cleared by ActionScene. Closing from both the dialog and the button
        /// therefore runs the callback once per opening.
        /// </summary>
        protected bool _is_close;

        /// <summary>
        /// Guards Init so sounds and close handlers are registered only once.
        /// </summary>
        protected bool _init;

        void Awake()
        {
            // The dialog starts hidden regardless of its state in the scene.
            _obj_confirm.SetActive(false);
            SetActionFunction(ActionScene);
            base.Awake();
        }

        // Use this for initialization
        void Start()
        {
            Init();
            base.Start();
        }

        // Update is called once per frame
        void Update()
        {
            base.Update();
        }

        public override void Action()
        {
            base.Action();
        }

        void OnMouseDown()
        {
            base.OnMouseDown();
        }

        void OnMouseUp()
        {
            base.OnMouseUp();
        }

        void OnMouseExit()
        {
            base.OnMouseExit();
        }

        void OnMouseEnter()
        {
            base.OnMouseEnter();
        }

        void OnMouseOver()
        {
            base.OnMouseOver();
        }

        void OnMouseDrag()
        {
            base.OnMouseDrag();
        }

        public void Init()
        {
            if (_init)
                return;

            SetPlaySe("se_0001");
            if (_dec_other_se_play_flg)
            {
                SetPlaySe("se_0008");
            }

            _confirm.SetFunctionCloseButton(() =>
             {
                 Close();
             }
            );

            // The second test uses Unity's overloaded bool, which is also false for a destroyed
            // object.
            if (_close_btn != null && _close_btn)
            {
                _close_btn.SetPlaySe("se_0002");
                _close_btn.SetActionFunction(() =>
                {
                    Close();
                }
                );
            }

            _init = true;
        }

        public void ActionScene()
        {
            // Calling Init here lets a click work even if Start has not run. After the first run
            // it returns at once.
            Init();

            _close_btn.SetVisible(true);

            string url = _url;
            string postFix = string.Empty;

            //既存のポストフィックス付きならそれを後ろに付ける
            if (url.IndexOf("#") != -1)
            {
                // Everything from the first '#' onward is held back and re-added at the end, so
                // the added query parameters come before the fragment.
                postFix = url.Substring(url.IndexOf("#"));
                url = url.Substring(0, url.IndexOf("#"));
            }


            //違う起動でも始めの頭にはジャンプしてくれるように
            if (url.IndexOf("?") != -1)
            {
                // The v value is the current time to the second, so the URL differs between
                // openings.
                url = url + @"&v=" + TimeManager.GetNowDateTime(false).ToString("yyyyMMddHHmmss");
            }
            else
            {
                url = url + @"?v=" + TimeManager.GetNowDateTime(false).ToString("yyyyMMddHHmmss");
            }
            // The default _id of -1 adds no id parameter.
            if (_id != -1)
            {
                if (url.IndexOf("?") != -1)
                {
                    url = url + @"&id=" + _id;
                }
                else
                {
                    url = url + @"?id=" + _id;
                }
            }


            //現在のプラットフォームを付加
            url = Common.AddURLGetQuery(url, "platform=" + WWW.EscapeURL(((int)Common.GetPlatformType()).ToString()));

            // For _url "web/html/help/help_menu.html#top" with _id 3, the result is the page path,
            // then "?v=" with the timestamp, "&id=3", the platform parameter from AddURLGetQuery,
            // and finally "#top".
            url += postFix;

            ResetState();

            _obj_confirm.SetActive(true);


            _obj_confirm.transform.position = new Vector3(0, 0, -2);

            Vector3 new_pos = new Vector3(0, 0, -20);
            // Screen point (0,0) is the bottom-left corner, and z = -20 is a distance along the
            // main camera's view axis, so the dialog follows the camera. This needs a camera
            // tagged MainCamera, or Camera.main is null.
            Vector3 world_pos = Camera.main.ScreenToWorldPoint(new_pos);
            _obj_confirm.transform.position = world_pos;

            _confirm.On();
            // Re-arms Close for this opening.
            _is_close = false;
            _web_view.OpenWebPageWindow(url);
        }

        private string GetHelpUrl(string now_scene)
        {
            string url = string.Empty;
            // Maps a scene name to a help page. "ownerroom" and unknown names get the help menu,
            // while "scout" and "shop" get an empty string.
            switch (now_scene)
            {
                case "ownerroom":
                    url = "web/html/help/help_menu.html";
                    break;
                case "scout":
                    url = string.Empty;
                    break;
                case "shop":
                    url = string.Empty;
                    break;
                default:
                    url = "web/html/help/help_menu.html";
                    break;
            }

            return url;

        }

        public void SetHelpUrl(string a_url)
        {
            // Takes effect on the next ActionScene, which rebuilds the URL from _url each time.
            _url = a_url;
        }

        public void SetCloseFunc(ButtonAction.DelegateFunc set_func)
        {
            _close_action = set_func;
        }

        public void Close()
        {
            // Only the first of several close triggers after an opening does anything.
            if (_is_close)
                return;

            _confirm.Off();

            _web_view.CloseWebView();
            _obj_confirm.SetActive(false);

            if (_close_action != null)
                _close_action();

            _is_close = true;
        }


    }
}
