/*
 * Builds a footer with a return button, a help button, a scrolling marquee and a menu button.
 * Start calls Init only if Init has not already run. Init sets the return button's sound, shows or
 * hides the help button depending on whether a help URL is set, loads newline-separated marquee
 * text, and hooks the child "Footer/header_menu" so that pressing it opens a menu prefab. Each
 * open menu instance is kept in _menuWindowObj until the close callback passed to the menu
 * destroys it. Callers can later replace the marquee text, the return target and the help page
 * through the public setters.
 */
using UnityEngine;
using System.Collections.Generic;
using help;
using Menu;

namespace FooterNew
{
    public class FooterNew1 : MonoBehaviour 
    {
        [SerializeField]
        [Header("■マーキーフラグ")]
        private bool _marquee_flg = true;
        [SerializeField]
        private Marquee _marquee;
        [MultilineAttribute(4)]
        [SerializeField]
        [Header("■マーキー文字列")]
        private string _marquee_text = string.Empty;
        
        [SerializeField]
        protected ButtonReturn _button_return;

        [SerializeField]
        protected ButtonMenu _button_menu;

        [SerializeField]
        [Header("■ヘルプURL")]
        private string _help_url = "web/html/help/help_menu.html";
        [SerializeField]
        protected HelpButtonAction _button_help;
        [SerializeField]
        [Header("■ヘルプid")]
        private int _help_id = -1;

        [SerializeField]
        protected float _menu_z;

        /// <summary>
        /// Set at the end of Init, so a caller may run Init before Start without Start running it a
        /// second time.
        /// </summary>
        private bool _init_flg = false;

        private GameObject _menuWindowObj;
        
        public void Start()
        {
            if (!_init_flg)
            {
                Init();
            }
        }
        
        public void Init()
        {
            
            if (_button_return != null)
            {
                _button_return.SetPlaySe("se_0003");
            }
            //help
            if( _help_url != string.Empty )
            {
                //URLが有効であればヘルプボタンを表示するように。
                _button_help.gameObject.SetActive( true );
                _button_help.SetHelpUrl( _help_url );
                // The id is copied to the button only here, so a later change through the help_id
                // property reaches the button only if Init runs again.
                _button_help._id = _help_id;
            }
            else
            {
                //URLが設定されていないのであればヘルプボタンを表示しない。
                _button_help.gameObject.SetActive( false );
            }
            // With empty text the marquee's active state is left as the scene has it. Otherwise
            // Common.SplitText splits the text on newlines and the pieces are passed on as
            // separate messages.
            if( _marquee_text != string.Empty)
            {

                List<string> list = Common.SplitText(_marquee_text, "\n");
                _marquee.gameObject.SetActive(true);
                SetMessageText(list);
            }

            // If the path is not found, the menu button simply gets no action.
            GameObject footer_menu = Common.GetFindGameObj_formPath(gameObject ,"Footer/header_menu" );
            if( footer_menu != null )
            {
                ButtonAction button_action = footer_menu.GetComponent<ButtonAction>();
                button_action.SetActionFunction(onMenuBtnDown);
            }
            _init_flg = true;
        }

        private void onMenuBtnDown()
        {
            // Every press loads and instantiates a fresh copy of the prefab. _menuWindowObj holds
            // only the most recent instance, and that is the one onMenuClose destroys.
            _menuWindowObj = Instantiate(Resources.Load("Prefabs/Menu/MenuPrefab")) as GameObject;
            MenuInfoData menu = _menuWindowObj.GetComponent<MenuInfoData>();
            // The menu gets onMenuClose as its close callback, so the menu itself asks the footer
            // to destroy it.
            menu.InitUI(onMenuClose);
            
            Vector3 pos = _menuWindowObj.transform.position;
            // _menu_z is added to the prefab's own z position, not set as an absolute value.
            pos.z += _menu_z;
            _menuWindowObj.transform.position = pos;
            
            _menuWindowObj.SetActive(true);
        }

        private void onMenuClose()
        {
            // Once the menu is destroyed the reference is cleared, so a second close call does
            // nothing.
            if(_menuWindowObj != null)
            {
                Destroy(_menuWindowObj);
                _menuWindowObj = null; 
            }
        }
        
        //messageテキストの設定
        public void SetMessageText(string a_message )
        {
            // Wraps a single message in a one-element list and uses the default a_edge of false.
            List<string> str_list = new List<string>();
            str_list.Add(a_message);
            SetMessageText(str_list);
        }


        /// <summary>
        /// Returns silently when no marquee is assigned. _marquee_flg from the inspector is passed
        /// to the marquee together with a_edge.
        /// </summary>
        public void SetMessageText(List<string> a_message, bool a_edge = false)
        {
            if (_marquee == null)
            {
                return;
            }
            _marquee.SetText(a_message, _marquee_flg, a_edge);
        }
        
        public void SetReturnScene(string a_scene)
        {
            _button_return.SetReturnScene(a_scene);
        }
        
        public void SetReturnActionFunction(ButtonAction.DelegateFunc a_func)
        {
            _button_return.SetReturnActionFunction(a_func);
        }

        /// <summary>
        /// メニューボタンの表示非表示
        /// </summary>
        public void SetMenuBtnVisible(bool isVisible)
        {
            _button_menu.gameObject.SetActive(isVisible);
        }

        /// <summary>
        /// ヘルプボタンの表示非表示と、ヘルプページの設定
        /// </summary>
        public void SetHelpPage(string helpPage)
        {
            // Only the stored URL and the button's URL change here. The button's visibility stays
            // as Init set it.
            _help_url = helpPage;
            _button_help.SetHelpUrl (_help_url);
        }

        public string marquee_text
        {
            get { return _marquee_text; }
        }

        public string help_url
        {
            get { return _help_url; }
            set { _help_url = value; }
        }

        public int help_id
        {
            get { return _help_id; }
            set { _help_id = value; }
        }
    }
}
