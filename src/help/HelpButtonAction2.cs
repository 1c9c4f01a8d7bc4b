/*
 * A help button variant for ButtonAction2 that can build its own dialog. When no dialog is
 * assigned, Init loads a HelpConfirm prefab, places it under this button's parent and finds its
 * ConfirmBase, close button and WebView by path; otherwise it uses the serialized references.
 * Opening builds the same versioned URL, tagged with id and platform, as HelpButtonAction, places
 * the dialog at the button's world position and opens the web view. Close hides everything once
 * per opening and runs the optional callback.
 */
using UnityEngine;

using GameLib;

namespace help
{
    public class HelpButtonAction2 : ButtonAction2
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
        /// Optional callback run by each effective Close.
        /// </summary>
        protected ButtonAction2.DelegateFunc _close_action;
        /// <summary>
        /// Set by Close and cleared by ActionScene, so repeated close triggers act only once per
        /// opening.
        /// </summary>
        protected bool _is_close;

        protected bool _init;

        void Awake()
        {
            // The dialog can be null here, because Init creates it later from the prefab.
            if (_obj_confirm != null)
            {
                _obj_confirm.SetActive(false);
            }

            // ActionScene becomes the click action only when no action is registered yet, so
            // actions set up beforehand are kept.
            if (_actionList.Count == 0)
            {
                SetActionFunction(ActionScene);
            }
            base.Awake();
        }

        // Use this for initialization
        void Start()
        {
            // Init runs in Start, after every Awake, and is where a missing dialog gets created.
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

        /// <summary>
        /// ヘルプボタンは原則4.13から_obj_confirmへの参照は無しにし、プレファブから生成するようにする。
        /// </summary>
        public void Init()
        {
            if (_init)
                return;

            if (_obj_confirm == null)
            {
                // The prefab is loaded through Resources, so it must sit at
                // Prefabs/Help/HelpConfirm inside a Resources folder.
                GameObject obj = Resources.Load<GameObject>("Prefabs/Help/HelpConfirm");
                _obj_confirm = GameObject.Instantiate(obj);
                //親子関係
                _obj_confirm.transform.SetParent(gameObject.transform.parent, true);
                _obj_confirm.transform.position = _obj_confirm.transform.position;
                //Dialog0
                GameObject dialog = Common.GetFindGameObj_formPath(_obj_confirm, "Dialog0");
                _confirm = dialog.GetComponent<ConfirmBase>();
                //Dialog0/BtnClose
                GameObject closebtn = Common.GetFindGameObj_formPath(dialog, "BtnClose");
                _close_btn = closebtn.GetComponent<ButtonAction>();
                //WebView
                GameObject webview = Common.GetFindGameObj_formPath(_obj_confirm, "WebView");
                _web_view = webview.GetComponent<WebView>();
            }
            // The dialog is hidden whether it was created here or assigned, so it stays closed
            // until the first click.
            _obj_confirm.SetActive(false);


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

            // Unity's bool in the second test is also false for a destroyed button.
            if (_close_btn != null && _close_btn)
            {
                _close_btn.SetPlaySe("se_0002");
                _close_btn.SetActionFunction(
                    () =>
                    {
                        Close();
                    }
                );
            }

            _init = true;
        }

        public void ActionScene()
        {
            // Init is repeated here so a click before Start still has a dialog. After the first
            // run it returns immediately.
            Init();

            _close_btn.SetVisible(true);

            string url = _url;
            string postFix = string.Empty;

            //既存のポストフィックス付きならそれを後ろに付ける
            if (url.IndexOf("#") != -1)
            {
                // For _url "web/html/help/help_menu.html#a" with _id 5, the query gains v, then
                // id=5, then the platform, and "#a" is appended after them.
                postFix = url.Substring(url.IndexOf("#"));
                url = url.Substring(0, url.IndexOf("#"));
            }


            //違う起動でも始めの頭にはジャンプしてくれるように
            if (url.IndexOf("?") != -1)
            {
                // The v value is the current time to the second, so each opening's URL differs.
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

            url += postFix;

            ResetState();

            _obj_confirm.SetActive(true);


            // Unlike HelpButtonAction, the dialog is placed at this button's world position rather
            // than relative to the camera.
            _obj_confirm.transform.position = gameObject.transform.position;

            _confirm.On();
            // Cleared just before opening so that the next Close acts.
            _is_close = false;
            _web_view.OpenWebPageWindow(url);
        }

        private string GetHelpUrl(string now_scene)
        {
            string url = string.Empty;
            // "ownerroom" and unknown names give the help menu path, while "scout" and "shop" give
            // an empty string.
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
            // Applied on the next ActionScene, which rebuilds the URL from _url.
            _url = a_url;
        }

        public void SetCloseFunc(ButtonAction2.DelegateFunc set_func)
        {
            _close_action = set_func;
        }

        public void Close()
        {
            // Only the first close after an opening acts.
            if (_is_close)
                return;

            _confirm.Off();

            _web_view.CloseWebView();
            _obj_confirm.SetActive(false);

            if (_close_action != null)
                _close_action();

            _is_close = true;
        }

        /// <summary>
        ///  ヘルプ表示してるか
        /// </summary>
        public bool IsOpenConfirm()
        {
            // Reads the dialog's own active flag, not its state in the hierarchy. When no dialog
            // was assigned, Init must have run first, since _obj_confirm is only created there.
            return _obj_confirm.activeSelf;
        }
    }
}
